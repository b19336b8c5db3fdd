using Microsoft.Win32;

namespace VMDS.Business.Processes
{
    /// <summary>
    /// An installed product, looked up by its name among the uninstall entries of the registry.
    /// </summary>
    public class SoftWare
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public string Productname { get; set; }
        public string ProductVersion { get; private set; }

        /// <summary>
        /// Reads ProductVersion again; it stays null when no entry has the name Productname.
        /// </summary>
        public void Update()
        {
            ProductVersion = null;
            foreach (string root in new[] { Uninstall, @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall" })
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(root))
                {
                    if (key == null)
                        continue;
                    foreach (string name in key.GetSubKeyNames())
                    {
                        using (RegistryKey entry = key.OpenSubKey(name))
                        {
                            if (entry != null && (entry.GetValue("DisplayName") as string) == Productname)
                            {
                                ProductVersion = entry.GetValue("DisplayVersion") as string;
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
