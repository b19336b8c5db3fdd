// Stand-in for BitsDownloadMgr.Interop.CopyManager, the COM class of the Windows BITS service
// (BackgroundCopyManager) as its interop assembly names it. VMDS only creates one; the jobs of the
// stand-in live in SharpBits.Base.BitsManager.
namespace BitsDownloadMgr.Interop
{
    public class CopyManager
    {
    }
}
