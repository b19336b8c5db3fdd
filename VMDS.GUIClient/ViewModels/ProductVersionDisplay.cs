/*
 * Supplies the product version text for display: the constructor queries SoftWare for the product
 * named VMDS and prefixes the version it reports with a label.
 */
using VMDS.Business.Processes;

namespace VMDS.GUIClient.ViewModels
{
    class ProductVersionDisplay : BaseViewModel
    {
        private string _ver;
        public string Version
        {
            get { return _ver; }
            set { _ver = value; OnPropertyChanged(()=>Version); }
        }

        public ProductVersionDisplay()
        {
            var p = new SoftWare {Productname = "VMDS"};
            p.Update();
            Version = "Версия "+p.ProductVersion; 
        }
    }
}
