/*
 * Holds process-wide client state in static properties: known VMs split into online and offline
 * lists, screenshots, the player path and an admin flag. GetVms merges both lists, with online VMs
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using VMDS.Business.Entities;
using VMDS.GUIClient.Helper;

namespace VMDS.GUIClient.Model
{
    static class Repozitory
    {

        static Repozitory()
        {
            OfflineVms = new List<VM>();
            OnlineVms = new List<VM>();
        }
        public static string VMplayerPath { get; set; }

        public static List<VM> OnlineVms { get; set; }

        public static List<VM> OfflineVms { get; set; }

        /// <summary>
        /// The static constructor does not set this, so it stays null until assigned, and
        /// GetScreenShots then returns null rather than an empty list.
        /// </summary>
        public static List<ScreenShot> ScreenShots { get; set; }

        public static bool AdmAvailable { get; set; }

        public static List<VM> GetVms()
        {
            List<VM> result = new List<VM>();
            result.AddRange(OnlineVms);
            result.AddRange(OfflineVms);
            return result;
        }

        public static List<ScreenShot> GetScreenShots(VM vm)
        {
            if (ScreenShots != null)
            {
                // Keeps only the screenshots whose VMId equals the given VM's Id, in a new list on
                // each call.
                return ScreenShots.Where(screenShot => screenShot.VMId == vm.Id).ToList();
            }

            return null;
        }
    }
}
