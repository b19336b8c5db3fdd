/*
 * Runs one install on the client PC and reports it through the Changed and Completed events. A VM
 * job copies every file of the VM's share folder with a BITS download job into a cache folder
 * named after the job's Guid. When BITS finishes, the job unzips VM.zip there and moves the folder
 * over any older copy in the vm folder. An OS job hands the whole work to UserDownloader and reads
 * its message and progress from the TaskDataPack they share. Failures set IsCompleted without
 * raising Completed, so callers must watch IsCompleted to drop failed jobs.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using SharpBits.Base;
using VMDS.Business.Entities;
using VMDS.Business.Processes;

namespace VMDS.Services.ClientService
{
    /// <summary>
    /// Одна операция клиента. VM: папка Share\VM\имя (с VM.zip) загружается через BITS в
    /// LocalStorage\cache, распаковывается и переносится в LocalStorage\vm\имя. OS: установку
    /// выполняет UserDownloader.
    /// Completed означает успешную установку; при ошибке задание только помечается IsCompleted и
    /// удаляется ClientServiceLogic при следующей проверке заданий.
    /// </summary>
    class DeployJob
    {
        private BitsManager manager;
        private BitsJob bits;
        /// <summary>
        /// The cache folder belongs to this job alone because of the Guid; it becomes the VM folder
        /// on success and is deleted on failure.
        /// </summary>
        private string tempPath;
        private string target;
        /// <summary>
        /// Set only for OS jobs; UserDownloader updates it, and Message and Progress read from it
        /// instead of the VM-only fields.
        /// </summary>
        private TaskDataPack osInfo;
        private UserDownloader downloader;
        private string _message;
        private int _progress;

        public Guid Id { get; private set; }
        public int VmOrOsId { get; private set; }
        public string VmOrOsName { get; private set; }
        public bool IsOS { get; private set; }
        public bool IsManual { get; private set; }
        /// <summary>
        /// The main service's task behind a VM job; it stays null for OS jobs, whose constructor
        /// takes no task.
        /// </summary>
        public Task Task { get; private set; }
        public bool IsCompleted { get; private set; }

        public string Message
        {
            get { return IsOS ? osInfo.CurrentOperation : _message; }
        }

        public int Progress
        {
            get { return IsOS ? osInfo.CurrentProgress : _progress; }
        }

        public event EventHandler Changed;
        public event EventHandler Completed;

        /// <summary>
        /// Бросает исключение, если папки VM в хранилище нет.
        /// </summary>
        public DeployJob(VM vm, Task task, string share, string localStorage, bool isManual)
        {
            Id = Guid.NewGuid();
            VmOrOsId = vm.Id;
            VmOrOsName = vm.Name;
            Task = task;
            IsManual = isManual;
            // Listing the share folder first means that a missing VM folder throws before any
            // cache folder or BITS job exists.
            string[] files = Directory.GetFiles(share + "\\VM\\" + vm.Name);
            // localStorage is joined without a separator, so it must end with a backslash; for
            // example, X:\store\ gives X:\store\cache\{Id} and X:\store\vm\{name}.
            tempPath = localStorage + "cache\\" + Id;
            target = localStorage + "vm\\" + vm.Name;
            Directory.CreateDirectory(tempPath);

            manager = new BitsManager();
            manager.OnJobModified += manager_OnJobModified;
            manager.OnJobTransferred += manager_OnJobTransferred;
            manager.OnJobError += manager_OnJobError;
            bits = manager.CreateJob("VMDS_" + vm.Name, JobType.Download);
            foreach (var file in files)
            {
                // Each file keeps its name inside the cache folder; VM.zip among them is what the
                // transfer handler unzips.
                bits.AddFile(file, tempPath + "\\" + new FileInfo(file).Name);
            }
            bits.Priority = ToBitsPriority(task.Priority);
            _message = "Ожидание загрузки";
            bits.Resume();
        }

        public DeployJob(OS os, string share, string localStorage)
        {
            Id = Guid.NewGuid();
            VmOrOsId = os.Id;
            VmOrOsName = os.Name;
            IsOS = true;
            osInfo = new TaskDataPack
            {
                ID = Id,
                VmID = os.Id,
                VmName = os.Name,
                CurrentOperation = "Загрузка " + os.Name
            };
            // Construction starts the OS install right away; downloader_Completed marks the job
            // done when UserDownloader reports the end.
            downloader = new UserDownloader(ClientServiceLogic.MS, osInfo);
            downloader.Completed += downloader_Completed;
            downloader.Setup(os);
        }

        /// <summary>
        /// Берёт приоритет задания с главного сервиса заново и передаёт его заданию BITS.
        /// </summary>
        public void UpdatePriority()
        {
            // Looks the task up by id among this machine's tasks; when the main service no longer
            // lists it, the previous Task and its priority are kept.
            var task = ClientServiceLogic.MS.GetMyTasks(Environment.MachineName).FirstOrDefault(x => x.Id == Task.Id);
            if (task != null)
                Task = task;
            bits.Priority = ToBitsPriority(Task.Priority);
        }

        private static JobPriority ToBitsPriority(TaskPriorities priority)
        {
            // Any priority other than High or Low maps to the BITS Normal priority.
            switch (priority)
            {
                case TaskPriorities.High:
                    return JobPriority.High;
                case TaskPriorities.Low:
                    return JobPriority.Low;
                default:
                    return JobPriority.Normal;
            }
        }

        /// <summary>
        /// Every state change goes through here, so subscribers get one Changed event per update,
        /// raised on whichever thread made the change.
        /// </summary>
        private void SetState(string message, int progress)
        {
            _message = message;
            _progress = progress;
            if (Changed != null)
                Changed(this, new EventArgs());
        }

        /// <summary>
        /// Keeps the last percentage and sets IsCompleted but raises no Completed, so subscribers
        /// see only a Changed carrying the error text.
        /// </summary>
        private void Fail(string message)
        {
            IsCompleted = true;
            SetState(message, _progress);
        }

        void manager_OnJobModified(object sender, NotificationEventArgs e)
        {
            var p = e.Job.Progress;
            string message = "Загрузка " + VmOrOsName;
            // Integer percent: 250 of 1000 bytes gives 25; a total of 0 gives 0 instead of a
            // division by zero.
            int progress = p.BytesTotal == 0 ? 0 : (int)(p.BytesTransferred * 100 / p.BytesTotal);
            // BITS сообщает о каждом блоке: подписчики узнают об изменении, только когда меняется процент.
            if (message != _message || progress != _progress)
                SetState(message, progress);
        }

        void manager_OnJobError(object sender, NotificationEventArgs e)
        {
            Logger.WriteLog("BITS error for " + VmOrOsName + ": " + e.Job.Error.Description, true);
            // Cancelling drops the job and its partial files from BITS before the cache folder
            // itself is deleted.
            e.Job.Cancel();
            Directory.Delete(tempPath, true);
            Fail("Ошибка загрузки");
        }

        void manager_OnJobTransferred(object sender, NotificationEventArgs e)
        {
            string zip = tempPath + "\\VM.zip";
            try
            {
                // Complete is the BITS step that hands the downloaded files over to their cache
                // paths; only after it can VM.zip be opened.
                e.Job.Complete();
                FastZipEvents events = new FastZipEvents();
                events.ProcessFile += (s, a) => SetState(string.Format("Распаковка {0}", a.Name), _progress);
                // Unzip progress replaces the download percentage and is reported at most every
                // 500 ms, while the message keeps the current file's name.
                events.Progress += (s, a) => SetState(_message, Convert.ToInt32(a.PercentComplete));
                events.ProgressInterval = TimeSpan.FromMilliseconds(500);
                // Entries are extracted into the cache folder beside VM.zip, which is then deleted
                // so that only the extracted files are moved.
                new FastZip(events).ExtractZip(zip, tempPath, "");
                File.Delete(zip);
                // An older install of the same VM is removed first because Directory.Move fails
                // when the target exists.
                if (Directory.Exists(target))
                    Directory.Delete(target, true);
                Directory.Move(tempPath, target);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unzipping " + VmOrOsName + " failed\n" + ex, true);
                // Removes the zip and any partly extracted files so that no cache folder is left
                // behind for this job.
                File.Delete(zip);
                if (Directory.Exists(tempPath))
                    Directory.Delete(tempPath, true);
                Fail("Ошибка распаковки");
                return;
            }
            IsCompleted = true;
            SetState("Установлено", 100);
            if (Completed != null)
                Completed(this, new EventArgs());
        }

        /// <summary>
        /// OS jobs finish only through this handler; the event arguments from UserDownloader are
        /// passed on unchanged.
        /// </summary>
        void downloader_Completed(object sender, EventArgs e)
        {
            IsCompleted = true;
            if (Completed != null)
                Completed(this, e);
        }
    }
}
