namespace VMDS.GUIClient.ViewModels
{
    /// <summary>
    /// Memory size chosen in the start dialog.
    /// </summary>
    enum MemoryAllocationOption
    {
        Minimum,
        Meduim,
        Maximum,
        Custom
    }
}
