/*
 * Holds server-wide share and update paths in server_config.ini, which sits beside the entry
 * assembly's executable, and reads or writes that file on each property access. On first use of
 * the class, blank or missing values are replaced with default network paths.
 */
using System;
using System.Reflection;
using System.IO;
using VMDS.Business.Processes;

namespace VMDS.Settings
{
    public static class ServerConfiguration
    {
        private static string directories = "Directories";

        /// <summary>
        /// Static field initializers run before the static constructor body, so this handle already
        /// exists when that constructor reads Share.
        /// </summary>
        private static IniFile _ini = new IniFile(IniPath);

        public static string Share
        {
            get
            {
                return _ini.IniReadValue(directories, "Share");
            }
            set
            {
                _ini.IniWriteValue(directories, "Share", value);
            }
        }

        public static string UpdatePath
        {
            get
            {
                return _ini.IniReadValue(directories, "UpdatePath");
            }
            set
            {
                _ini.IniWriteValue(directories, "UpdatePath", value);
            }
        }

        private static string CurrentDir()
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        private static string IniPath
        {
            get
            {
                return CurrentDir() + "\\server_config.ini";
            }
        }

        static ServerConfiguration()
        {
            // Values that are empty or only whitespace count as unset and are overwritten.
            if (String.IsNullOrWhiteSpace(Share))
                Share = @"\\fileserver.example\fi\virtual";
            if (String.IsNullOrWhiteSpace(UpdatePath))
                UpdatePath = @"\\fileserver.example\FIles\Distr\VMDS";
        }
    }
}
