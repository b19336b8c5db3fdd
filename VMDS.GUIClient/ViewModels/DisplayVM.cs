/*
 * View model that shows one VM with an icon and a stop state. IconVisible is the inverse of Stop:
 * its setter writes Stop, and the Stop setter raises change notifications for both properties, so
 * bindings on either one stay in sync.
 */
using System.Windows.Media.Imaging;
using VMDS.Business.Entities;

namespace VMDS.GUIClient.ViewModels
{
    class Screenshot
    {
        public BitmapImage Image { get; set; }
    }

    class DisplayVM : BaseViewModel
    {
        private BitmapImage _img;
    
        public BitmapImage Icon
        {
            get { return _img; }
            set
            {
                _img = value;
                OnPropertyChanged(() => Icon);
            }
        }


        private VM _vm;

        public VM Vm
        {
            get { return _vm; }
            set
            {
                _vm = value;
                OnPropertyChanged(() => Vm);
            }
        }

        private bool _stop = false;

        public bool Stop
        {
            get { return _stop; }
            set
            {
                _stop = value;
                OnPropertyChanged(() => Stop);
                // Needed because IconVisible has no field of its own; without this line, bindings
                // to IconVisible would not refresh when Stop changes.
                OnPropertyChanged(() => IconVisible);
            }
        }

        public bool IconVisible
        {
            get { return !Stop; }
            set { Stop = !value; }
        }
    }
}
