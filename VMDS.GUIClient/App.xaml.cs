/*
 * Starts the client: shows a splash screen, runs Checker.LoadCheck, then builds the application,
 * whose constructor opens the main window and runs the message loop.
 */
using System;
using System.Windows;
using VMDS.GUIClient.Model;
using VMDS.GUIClient.Views;

namespace VMDS.GUIClient {
    internal class App : Application
    {
        [STAThread]
        static void Main()
        {
            Splasher.Splash = new VmdsSplashScreen();
            Splasher.ShowSplash();
            Checker.LoadCheck();
            new App();
        }

        public App()
        {
            StartupUri = new Uri("Views/MainWindow.xaml", UriKind.Relative);

            // Run blocks until the application shuts down, so Main does not return before then.
            Run();
        }
    }
}
