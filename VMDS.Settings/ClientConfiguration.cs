/*
 * Exposes client settings as string properties that read and write named keys in an INI file on
 * every access, split between a connection section and a directories section. When the given path
 * does not exist yet, construction first creates a fixed local storage folder with its subfolders,
 * then writes a full set of defaults through those same properties. Default builds each list file
 * path from LocalStorage, which it reads back from the file. AddDirectorySecurity is a separate
 * static helper for directory permissions.
 */
using System.Collections.Generic;
using System.Security.AccessControl;
using System.IO;
using VMDS.Business.Processes;

namespace VMDS.Settings
{
    public class ClientConfiguration
    {
        /// <summary>
        /// INI section names used by the properties below: the two address properties use the
        /// first, all others use the second.
        /// </summary>
        private string connection = "Connection";
        private string directories = "Directories";
        /// <summary>
        /// Every property goes through this handle, so it must be assigned before any property or
        /// Default is used.
        /// </summary>
        private IniFile _ini;

        public string MsAddress
        {
            get
            {
                return _ini.IniReadValue(connection, "MainAddress");
            }
            set
            {
                _ini.IniWriteValue(connection, "MainAddress", value);
            }
        }
        public string CsAddress
        {
            get
            {
                return _ini.IniReadValue(connection, "LocalAddress");
            }
            set
            {
                _ini.IniWriteValue(connection, "LocalAddress", value);
            }
        }
        public string VmList
        {
            get
            {
                return _ini.IniReadValue(directories, "VmList");
            }
            set
            {
                _ini.IniWriteValue(directories, "VmList", value);
            }
        }
        public string InstalledVmList
        {
            get
            {
                return _ini.IniReadValue(directories, "InstalledVmList");
            }
            set
            {
                _ini.IniWriteValue(directories, "InstalledVmList", value);
            }
        }
        public string OsList
        {
            get
            {
                return _ini.IniReadValue(directories, "OsList");
            }
            set
            {
                _ini.IniWriteValue(directories, "OsList", value);
            }
        }
        public string InstalledOsList
        {
            get
            {
                return _ini.IniReadValue(directories, "InstalledOsList");
            }
            set
            {
                _ini.IniWriteValue(directories, "InstalledOsList", value);
            }
        }
        public string TaskList
        {
            get
            {
                return _ini.IniReadValue(directories, "TaskList");
            }
            set
            {
                _ini.IniWriteValue(directories, "TaskList", value);
            }
        }
        public string LocalStorage
        {
            get
            {
                return _ini.IniReadValue(directories, "LocalStorage");
            }
            set
            {
                _ini.IniWriteValue(directories, "LocalStorage", value);
            }
        }
        /// <summary>
        /// Stored under the key BitsJobList rather than JobList, so the key in the file and the
        /// property name differ.
        /// </summary>
        public string JobList
        {
            get
            {
                return _ini.IniReadValue(directories, "BitsJobList");
            }
            set
            {
                _ini.IniWriteValue(directories, "BitsJobList", value);
            }
        }

        /// <summary>
        /// Reads the directory's current access list, appends one allow or deny rule for the
        /// account, and writes the whole list back, so existing rules stay in place.
        /// </summary>
        public static void AddDirectorySecurity(string FileName, string Account, FileSystemRights Rights, AccessControlType ControlType)
        {
            // Create a new DirectoryInfo object.
            DirectoryInfo dInfo = new DirectoryInfo(FileName);

            // Get a DirectorySecurity object that represents the 
            // current security settings.
            DirectorySecurity dSecurity = dInfo.GetAccessControl();

            // Add the FileSystemAccessRule to the security settings. 
            dSecurity.AddAccessRule(new FileSystemAccessRule(Account, Rights, ControlType));

            // Set the new access settings.
            dInfo.SetAccessControl(dSecurity);
        }

        public ClientConfiguration(string path)
        {
            // Only a missing file triggers setup; the handle is assigned before Default because
            // Default's property setters write through it.
            if (!File.Exists(path))
            {
                string local = @"d:\virtual\";
                CheckDirectories(local);
                _ini = new IniFile(path);
                Default();
            }
            _ini = new IniFile(path);
        }

        /// <summary>
        /// The argument is joined to subfolder names by plain concatenation, so it needs a trailing
        /// backslash: d:\virtual\ plus data gives d:\virtual\data.
        /// </summary>
        private void CheckDirectories(string local)
        {
            Logger.WriteLog("Checking directories...", false, false);
            Logger.WriteLog("Create " + local, false, false);
            if (!Directory.Exists(local))
                Directory.CreateDirectory(local);

            // Subfolders that already exist are skipped without a log line.
            List<string> sub_dirs = new List<string>() { "data", "OS", "VM", "cache" };
            string subDir;
            foreach (string dir in sub_dirs)
            {
                subDir = local + dir;
                if (!Directory.Exists(subDir))
                {
                    Logger.WriteLog("Create " + subDir, false, false);
                    Directory.CreateDirectory(subDir);
                }
            }
        }

        public void Default()
        {
            // This must be set first, because each later path reads it back from the file and
            // appends a file name in the data subfolder that CheckDirectories creates, e.g.
            // d:\virtual\ plus data\vmlist.xml.
            LocalStorage = @"d:\virtual\";
            VmList = LocalStorage + "data\\vmlist.xml";
            JobList = LocalStorage + "data\\joblist.xml";
            TaskList = LocalStorage + "data\\tasklist.xml";
            MsAddress = "net.tcp://vmhost.example:1234/vmds";
            CsAddress = "net.tcp://localhost:2014/vmds_client";
            InstalledVmList = LocalStorage + "data\\inst_vms.xml";
            OsList = LocalStorage + "data\\oss.xml";
            InstalledOsList = LocalStorage + "data\\inst_oss.xml";
        }
    }
}
