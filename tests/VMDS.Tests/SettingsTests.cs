/*
 * Tests the client and server configuration classes: the client one against config.ini in a fresh
 * current folder, and the server one by running this test assembly as a program. Main is that
 * program's entry point and prints the share and update paths the server configuration resolves.
 */
using System;
using System.Diagnostics;
using System.IO;
using VMDS.Business.Processes;
using VMDS.Settings;
using Xunit;

namespace VMDS.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Run as a program by ServerConfigurationWritesDefaultsWhenBlank, so that the entry
        /// assembly that ServerConfiguration reads exists.
        /// </summary>
        static void Main()
        {
            Console.Write(ServerConfiguration.Share + "|" + ServerConfiguration.UpdatePath);
        }

        private static string Temp()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ClientConfigurationCreatesFoldersAndDefaultsOnlyForAMissingFile()
        {
            string old = Directory.GetCurrentDirectory();
            // A fresh current folder, so config.ini and the relative d:\virtual folders start out
            // missing.
            Directory.SetCurrentDirectory(Temp());
            try
            {
                var cfg = new ClientConfiguration("config.ini");
                Assert.True(Directory.Exists(@"d:\virtual\cache"));
                Assert.Equal(@"d:\virtual\data\vmlist.xml", cfg.VmList);
                Assert.Equal("net.tcp://vmhost.example:1234/vmds", cfg.MsAddress);
                Assert.Equal(@"d:\virtual\data\joblist.xml", new IniFile("config.ini").IniReadValue("Directories", "BitsJobList"));

                // The value is set before reloading to check that it is saved and kept, and the
                // cache folder is deleted to check that an existing file skips folder creation.
                cfg.MsAddress = "net.tcp://other:1/x";
                Directory.Delete(@"d:\virtual\cache");
                cfg = new ClientConfiguration("config.ini");
                Assert.Equal("net.tcp://other:1/x", cfg.MsAddress);
                Assert.False(Directory.Exists(@"d:\virtual\cache"));
            }
            finally
            {
                Directory.SetCurrentDirectory(old);
            }
        }

        [Fact]
        public void ServerConfigurationWritesDefaultsWhenBlank()
        {
            string exe = typeof(SettingsTests).Assembly.Location;
            string ini = Path.GetDirectoryName(exe) + "\\server_config.ini";
            // UpdatePath is left blank so the test can check that the default fills it.
            File.WriteAllText(ini, "[Directories]\nShare=/srv/share\nUpdatePath=\n");

            // Runs this test assembly under mono so its Main is the entry point; stdout is read
            // before waiting so a full pipe cannot stall the child process.
            var p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();

            // Share is kept from the file, while the blank UpdatePath gets the default and is
            // written back to the ini.
            Assert.Equal(@"/srv/share|\\fileserver.example\FIles\Distr\VMDS", output);
            Assert.Equal(@"\\fileserver.example\FIles\Distr\VMDS", new IniFile(ini).IniReadValue("Directories", "UpdatePath"));
        }
    }
}
