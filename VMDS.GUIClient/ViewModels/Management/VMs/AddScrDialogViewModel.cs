/*
 * Uploads a screenshot for the current VM from a dialog. The user picks a file, which is copied
 * into the store's share folder, and then the dialog hides itself by setting Visible to false.
 */
using System.IO;
using System.Windows.Input;
using VMDS.Business.Entities;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.Model;

namespace VMDS.GUIClient.ViewModels.Management.VMs
{
    class AddScrDialogViewModel : BaseViewModel
    {
        private string _path;
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
                ShowMessageBox(value);
                OnPropertyChanged(() => Path);
                // Raising Upload makes the view fetch a fresh command, so its enabled state is
                // checked again with the new path.
                OnPropertyChanged(() => Upload);
            }
        }

        private int _progress;
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                _progress = value;
                OnPropertyChanged(() => Progress);
            }
        }

        private bool _vis;
        public bool Visible
        {
            get
            {
                return _vis;
            }
            set
            {
                _vis = value;
                OnPropertyChanged(() => Visible);
            }
        }

        public ICommand Upload
        {
            get
            {
                return CreateUploadCommand();
            }
        }

        BaseCommand CreateUploadCommand()
        {
            return new BaseCommand(upload, () =>
            {
                // File.Exists returns false for a null or empty path, so Upload stays disabled
                // until an existing file is chosen and a VM is selected.
                return File.Exists(Path) && ManagerDataStore.Instance.CurrentVM != null;
            });
        }
        private void upload()
        {
            var scr = new ScreenShot();

            var file = new FileInfo(Path);

            // The file keeps its name. For example, C:\img\shot.png is copied to
            // ShareUNC\shot.png.
            var destPath = ManagerDataStore.Instance.ShareUNC + "\\" + file.Name;

            // File.Copy without the overwrite flag throws IOException if a file with that name
            // already exists in the share.
            File.Copy(Path, destPath);
            scr.FileName = destPath;
            scr.VMId = ManagerDataStore.Instance.CurrentVM.Id;
            
            ManagerDataStore.Instance.LoadData();

            Visible = false;
        }

        public AddScrDialogViewModel()
        {
            // The dialog starts visible. Only a completed upload sets Visible to false.
            Visible = true;
        }
    }
}
