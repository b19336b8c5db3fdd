namespace VMDS.GUIClient.Model
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Controls;
    using ICSharpCode.SharpZipLib.Zip;
    using VMDS.Business.Processes;
    using VMDS.Data;
    using ICSharpCode.SharpZipLib.Core;

    /// <summary>
    /// Архивирование файлов виртуальной машины и копирование архива в сетевое хранилище
    /// </summary>
    class Deployer:INotifyPropertyChanged
    {
        public Deployer()
        {
            // Default status texts; callers may replace any of them before calling Start.
            this.MsgCopyError = "Ошибка копирования";
            this.MsgServiceConnectError = "Ошибка подключения к сервису";
            this.MsgStorageError = "Хранилище недоступно";
            this.MsgZipError = "Ошибка архивирования";
            this.MsgCopying = "Копирование...";
            this.MsgTempClear = "Удаление временных файлов";
            this.MsgZipping = "Архивируется ";
        }
        public  string MsgServiceConnectError { get; set; }
        /// <summary>
        /// Хранилище недоступно
        /// </summary>
        public string MsgStorageError { get; set; }
        /// <summary>
        /// Ошибка копирования файла
        /// </summary>
        public string MsgCopyError { get; set; }
        /// <summary>
        /// Ошибка архивирования 
        /// </summary>
        public string MsgZipError { get; set; }
        /// <summary>
        /// операция копирования 
        /// </summary>
        public string MsgCopying { get; set; }

        /// <summary>
        /// Очистка временных файлов 
        /// </summary>
        public string MsgTempClear { get; set; }

        /// <summary>
        /// Архивирование
        /// </summary>
        public string MsgZipping { get; set; }


        public string SubDirectory { get; set; }
        public string TargetName { get; set; }
        public string LocalPath { get; set; }
        public string CacheDirectory { get; set; }

        private string _opmsg; 
        /// <summary>
        /// Сообщение о текущей операции 
        /// </summary>
        public string OperMessage
        {
            get
            {
                return _opmsg;
            }
            set
            {
                _opmsg = value;
                // Raised on every assignment, even when the value is unchanged.
                OnProp("OperMessage");
            }
        }
        private int _opprog;
        public int OperProgress
        {
            get
            {
                return _opprog;
            }
            set
            {
                _opprog = value;
                OnProp("OperProgress");
            }
        }
   
        /// <summary>
        /// проверка существования сетевого хранилища, с созданием каталога виртуальной машины 
        /// </summary>
        private static bool CheckShare(string unc,string targetName)
        {
            // A blank share path, or one whose directory does not exist, returns false. Otherwise
            // the machine folder is created.
            if (!string.IsNullOrWhiteSpace(unc))
            {
                if (Directory.Exists(unc))
                {
                    Directory.CreateDirectory(unc + "\\" + targetName);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// проверка нужно ли создавать архив 
        /// </summary>
        /// <param name="path">путь к файлу</param>
        private static bool ZipRequired(string path)
        {
            // Case-insensitive, so "vm.ZIP" is copied as is; a file with no extension gets
            // archived.
            return (new FileInfo(path)).Extension.ToLower()!=".zip";
        }
        /// <summary>
        /// Запуск разворачивания архива 
        /// </summary>
        public void Start()
        {
            // SubDirectory is used twice: share S, SubDirectory A and TargetName B give the target
            // S\A\B\A.zip.
            string unc = ServiceLocator.MainService.GetShareUNC() + "\\" + this.SubDirectory;

            if (!CheckShare(unc,this.TargetName))
            {
                OperMessage = MsgStorageError; 
                // Thrown like the archiving failure below, so the caller does not go on as if the
                // upload succeeded.
                throw new DirectoryNotFoundException(MsgStorageError);
            }
            string share_path = "";
            string zip_path = LocalPath;
            bool zipRequired = ZipRequired(LocalPath);

            if (zipRequired)
            {
                FastZipEvents events = new FastZipEvents();

                // A new GUID name keeps repeated runs from overwriting each other's archives in
                // the cache.
                zip_path = CacheDirectory + "\\" + Guid.NewGuid() + ".zip";
                events.Progress += events_Progress;
                events.ProcessFile += events_ProcessFile;
                // A file that cannot be read fails the archiving; without this FastZip stops quietly
                // and leaves an archive that lacks the rest of the files.
                events.FileFailure += (o, f) => { throw f.Exception; };
                // Progress is reported at most every half second to limit UI updates.
                events.ProgressInterval = TimeSpan.FromMilliseconds(500);
                FastZip fz = new FastZip(events);
                // Archives the whole folder containing LocalPath, recursively and unfiltered, not
                // only that file.
                try
                {
                    //архивация файлов текущего каталога (с указанием полного пути 
                    fz.CreateZip(zip_path, new FileInfo(LocalPath).DirectoryName, true, (string)null, (string)null);
                }
                catch (Exception e)
                {
                    OperMessage = MsgZipError;
                    // Remove the partial archive, then rethrow so the caller sees the archiving
                    // failure.
                    if (System.IO.File.Exists(zip_path))
                    {
                        File.Delete(zip_path);
                    }
                    throw;
                }
            }
            
            OperMessage = MsgCopying;

            FileCopier copier = new FileCopier();
            //копирование конечного файла в сетевое хранилище 
            share_path = unc + "\\" + this.TargetName + "\\" + this.SubDirectory + ".zip";

            copier.CopyProgress += copier_CopyProgress;

            try
            {
                copier.CopyFile(zip_path, share_path);
            }
            catch (Exception ex)
            {

                // A copy failure sets the message, removes a temporary archive made here and
                // rethrows, so the caller sees the copy failure.
                OperMessage = MsgCopyError;
                if (zipRequired)
                {
                    File.Delete(zip_path);
                }
                throw;
            }
            // Only an archive created here is deleted; a supplied .zip file is left in place.
            if (zipRequired)
            {
                OperMessage = MsgTempClear;
                File.Delete(zip_path);
            }
        }

        private void events_ProcessFile(object sender, ICSharpCode.SharpZipLib.Core.ScanEventArgs e)
        {
            // Only the file name is shown, without its folder.
            this.OperMessage = MsgZipping + new FileInfo(e.Name).Name;
        }

        private void events_Progress(object sender, ICSharpCode.SharpZipLib.Core.ProgressEventArgs e)
        {
            // Convert.ToInt32 rounds rather than truncates, so 99.6 percent shows as 100.
            OperProgress = Convert.ToInt32(e.PercentComplete); 
        }

        private void copier_CopyProgress(object sender, CopyProgressEventArgs e)
        {
            // Multiplying before dividing keeps whole percents: 512 of 2048 bytes gives 51200 /
            // 2048 = 25.
            OperProgress = (int)(e.TotalBytesTransferred * 100 / e.TotalFileSize);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnProp(string name)
        {
            // Without subscribers the notification is skipped.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
