/*
 * Exposes one process-wide copy manager, created once by the static field initializer and returned
 * unchanged by every read of the property.
 */
using BitsDownloadMgr.Interop;
using SharpBits.Base;

namespace VMDS.Services.ClientService
{
    static class BitsUtility
    {
        private static BitsDownloadMgr.Interop.CopyManager _copyManager = new BitsDownloadMgr.Interop.CopyManager();

        public static BitsDownloadMgr.Interop.CopyManager CopyManager
        {
            get { return _copyManager; }
        }

        public static void showBitsError(System.Runtime.InteropServices.COMException ex, string addlInfo)
        {
        }
    }
}
