/*
 * Installs an operating system image on a background worker. It asks the main service for a share
 * path and copies the files of that OS's folder on the share into a new GUID-named cache folder
 * under local storage. It then extracts OS.zip there, deletes the zip, and moves the folder to the
 * OS's place in local storage, replacing any earlier copy. Copy and unzip progress and the current
 * step are written into the task data pack and pushed through ClientServiceLogic.ChangeTaskInfo.
 * Each failure is logged and ends the run; only a run that reaches the end raises Completed and
 * completes the task info.
 */
using System;
using System.ComponentModel;
using System.Threading;
using VMDS.Services.ClientService.MainServiceReference;
using System.ServiceModel.Activation;
using System.IO;
using VMDS.Business.Entities;
using VMDS.Settings;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using VMDS.Business.Processes;
using ICSharpCode.SharpZipLib.Core;

namespace VMDS.Services.ClientService
{
    class UserDownloader 
    {

        private BackgroundWorker worker;
        private FileCopier copier;
        private FastZip arciver;
        private OS _os;
        public OS Os { get { return _os; } }
        private Thread thread;
        private string _currentFile;

        
        public UserDownloader(IMainServiceContract mainService,TaskDataPack ti)
        {
            _ti = ti;
            ms = mainService;
            thread = Thread.CurrentThread;
            worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            copier = new FileCopier();
            copier.CopyProgress += new CopyProgressEventHandler(copier_CopyProgress);
            FastZipEvents events = new FastZipEvents();
            events.Progress += new ProgressHandler(events_Progress);
            events.ProcessFile += new ProcessFileHandler(events_ProcessFile);
            // Limits extraction progress events to about one every half second, which also limits
            // how often ChangeTaskInfo is called.
            events.ProgressInterval = TimeSpan.FromMilliseconds(500);
            arciver = new FastZip(events);

        }
        void events_ProcessFile(object sender, ScanEventArgs e)
        {
            _ti.CurrentOperation = string.Format("распаковка {0}", e.Name);
            ClientServiceLogic.ChangeTaskInfo(_ti);
        }

        void events_Progress(object sender, ProgressEventArgs e)
        {
            _ti.CurrentProgress = Convert.ToInt32(e.PercentComplete);
            ClientServiceLogic.ChangeTaskInfo(_ti);
        }

        public event EventHandler Completed;
        public void Setup(OS os)
        {
            // A call made while a run is in progress is ignored and its OS is not stored, so the
            // running install keeps its own target.
            if (worker.IsBusy)
                return;
            _os = os;
            worker.RunWorkerAsync();
        }
        IMainServiceContract ms;
        VMDS.Business.Entities.TaskDataPack _ti;
        void copier_CopyProgress(object sender, CopyProgressEventArgs e)
        {
            // Multiply before dividing to keep precision, e.g. 512 of 2048 bytes gives 25; an empty
            // file counts as copied.
            _ti.CurrentProgress = e.TotalFileSize == 0 ? 100 : (int)(e.TotalBytesTransferred * 100 / e.TotalFileSize);
            ClientServiceLogic.ChangeTaskInfo(_ti);
        } 

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Logger.WriteLog("Try to setup " + _os.Name,false,false);
            string path = "";
            string tempPath = "";
            // The storage path is joined directly with "cache\\" and @"OS\", so LocalStorage must
            // end in a backslash for these paths to fall inside it.
            string storage = new ClientConfiguration(@"d:\virtual\data\config.ini").LocalStorage;
            Guid folderName = Guid.NewGuid();
            try
            {
                path = ms.GetShareUNC();
                if (!Directory.Exists(path))
                {
                    Logger.WriteLog(path +" does not exists",true,false);
                    return;
                }
            }catch (Exception ex)
            {
                Logger.WriteLog("Unable to get share\n" + ex, true, false);
                return;
            }
            // With share path S and OS name Win7, the source folder becomes S\OS\Win7.
            string osRoot = path + @"\OS\";
            path = osRoot + _os.Name;
            // Both the share source and the local destination are checked, so a name such as ..\x,
            // which resolves outside the OS folder, is rejected before anything is copied.
            if (!IsInside(osRoot, path) || !IsInside(storage + @"OS\", storage + @"OS\" + _os.Name))
            {
                Logger.WriteLog("Invalid OS name " + _os.Name, true, false);
                return;
            }
            if (!Directory.Exists(path))
            {
                Logger.WriteLog(path + " does not exists", true, false);
                return;
            }
            tempPath =  storage + "cache\\" + folderName;
            try
            {
                Directory.CreateDirectory(tempPath);
            }catch
            {
                Logger.WriteLog("Unable to create dir "+tempPath,true,false);
                return;
            }
            // Only top-level files are copied, and subfolders are not. CurrentProgress restarts
            // from 0 for each file because the copier reports per file.
            foreach(string file in Directory.EnumerateFiles(path))
            {
                var fi = new FileInfo(file);
                string filename = fi.Name;
                _currentFile = filename;
                try
                {
                    Logger.WriteLog("Copying " + file,false,false);
                    copier.CopyFile(file, tempPath + "\\" + filename);
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Copying failed! \n" + ex, true, false);
                    return;
                }
            }
            try
            {
                Logger.WriteLog("unzipping...",false,false);
                // The copied files must include OS.zip, which is extracted next to them in the
                // same temporary folder.
                arciver.ExtractZip(tempPath + "\\OS.zip", tempPath, "");
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unzipping failed\n" + ex, true, false);
                return;
            }
            try
            {
                Logger.WriteLog("Delete temp files", false, false);
                File.Delete(tempPath + "\\OS.zip");
                string destination = storage + @"OS\" + _os.Name;
                if (!IsInside(storage + @"OS\", destination))
                {
                    Logger.WriteLog("Invalid OS name " + _os.Name, true, false);
                    return;
                }
                // Directory.Move fails if the destination exists, so any earlier install of this
                // OS is removed first.
                if (Directory.Exists(destination))
                    Directory.Delete(destination, true);
                Directory.Move(tempPath, destination);
                // Raised on the worker thread, before the task info is completed.
                if (Completed != null)
                    Completed(this, new EventArgs());
                Logger.WriteLog(_os.Name + " was installed", false, false);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Temp clear fail\n" + ex, true, false);
                return;
            }
            // Reached only when every step succeeded; each early return leaves the task info as it
            // was last reported.
            ClientServiceLogic.CompleteOrDeleteTaskInfo(_ti);
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks that the candidate lies strictly below
        /// the base, ignoring case. The appended backslash stops a sibling such as C:\OSX from
        /// matching the base C:\OS. A candidate equal to the base fails, because its trimmed form
        /// lacks that backslash. A path that GetFullPath rejects throws, and it counts as outside.
        /// </summary>
        private static bool IsInside(string baseDir, string candidate)
        {
            try
            {
                string root = Path.GetFullPath(baseDir).TrimEnd('\\') + "\\";
                string full = Path.GetFullPath(candidate).TrimEnd('\\');
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
