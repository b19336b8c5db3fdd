using System.Windows;

namespace VMDS.GUIClient.Model
{
    /// <summary>
    /// Holds the splash window shown from the start until the main window has loaded.
    /// </summary>
    static class Splasher
    {
        public static Window Splash { get; set; }

        public static void ShowSplash()
        {
            Splash.Show();
        }

        public static void CloseSplash()
        {
            Splash.Close();
        }
    }
}
