namespace VMDS.Business.Entities
{
    public partial class ClientPC
    {
    }
}
