using System;
using Microsoft.Win32;

namespace VMDS.GUIClient.Model
{
    /// <summary>
    /// Start checks, run before the main window: fills the Repozitory values its view models read.
    /// </summary>
    static class Checker
    {
        public static void LoadCheck()
        {
            // Management is offered only when the main service answers.
            Repozitory.AdmAvailable = ServiceLocator.Check();
            try
            {
                var client = ServiceLocator.ClientService;
                Repozitory.OnlineVms = client.GetOnlineVMs();
                Repozitory.OfflineVms = client.GetOfflineVMs();
            }
            catch (Exception)
            {
                // Without the client service the lists stay as they are (empty at the start).
            }
            Repozitory.VMplayerPath = PlayerPath();
        }

        /// <summary>
        /// Folder of vmplayer.exe from the VMware Player install entry (a 32-bit program), without a
        /// trailing backslash; null when the player is not installed.
        /// </summary>
        private static string PlayerPath()
        {
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\VMware, Inc.\VMware Player"))
            {
                return key == null ? null : ((string)key.GetValue("InstallPath", "")).TrimEnd('\\');
            }
        }
    }
}
