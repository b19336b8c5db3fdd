/*
 * Builds the virtual-machine list for the library view and tracks the selected machine, its
 * screenshots and which actions are allowed. The list joins Repozitory's online machines with the
 * offline ones whose Id is not already present, wraps each in a DisplayVM with icon and busy flag,
 * and sorts them by name. Setting CurrentVM reloads screenshots from a folder chosen by the
 * machine's online or offline state, then raises change notifications for the permission flags and
 * commands. Starting a setup subscribes to OperationsViewModel's operation list, and each change
 * there rechecks busy flags, reloads offline machines and refreshes the bindings.
 */
using VMDS.GUIClient.Helper;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using VMDS.Business.Entities;
using VMDS.GUIClient.Model;
using System.ComponentModel;
using VMDS.Settings;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace VMDS.GUIClient.ViewModels
{
	class VmLibraryViewModel:BaseViewModel
	{
 	   private bool _filByState;

		public bool FilterByState
		{
			get
			{ return _filByState;	}
			set
			{
				_filByState =value;
				OnPropertyChanged(() => FilterByState);
			}
		}
	    private ObservableCollection<DisplayVM> _vms;
	    /// <summary>
	    /// Thread that ran the constructor; screenshot additions are invoked on its dispatcher so
	    /// the bound collection is changed on that thread.
	    /// </summary>
	    private Thread thread;
		#region Формирование списка машин
		


		private void getVms()
		{
			var data = new ObservableCollection<VM>(Repozitory.OnlineVms);//Выбираем онлайн машины
			foreach (var vm in Repozitory.OfflineVms)
			{
				// Matching is by Id, so a machine both online and offline appears once, as its
				// online entry.
				if (data.SingleOrDefault(x => x.Id == vm.Id) == null)
				{
					data.Add(vm);
				}
			}
			var dvm = new ObservableCollection<DisplayVM>();
			foreach (var cvm in data)
			{
				var dev = new DisplayVM {Vm = cvm};
				SetIcon(dev);
				dev.Stop = Busy(dev);
				dvm.Add(dev);
			}
			var res = from vm in dvm orderby vm.Vm.Name select vm;
			VMs = new ObservableCollection<DisplayVM>(res);
		}

		private bool online(DisplayVM cvm)
		{
			if (cvm == null)
			{
				return false;
			}
			var vm = cvm.Vm;
			return vm != null && Repozitory.OnlineVms.Any(x => x.Id == vm.Id);
		}

		private bool offline(DisplayVM cvm)
		{
			if (cvm == null)
			{
				return false;
			}
			var vm = cvm.Vm;
			return vm != null && Repozitory.OfflineVms.Any(offlineVm => offlineVm.Id == vm.Id);
		}
		/// <summary>
		/// Besides returning the busy state, this writes the DisplayVM's Stop flag and LockMessage,
		/// so LockMessage reflects whichever machine was checked last, including by the CanSetup
		/// and CanStart getters.
		/// </summary>
		private bool Busy(DisplayVM cvm)
		{
			if (cvm == null)
			{
				return false;
			}
		    var res = OperationsViewModel.Instance.IsBusy(cvm.Vm);
			if (res)
			{
				LockMessage = "Идет установка. Операции недоступны";
				cvm.Stop = true;
			}
			else
			{
				LockMessage = "";
				cvm.Stop = false;
			}
			return res;

		}
		#endregion
		#region Свойства для блокировки кнопок
	    public bool CanSetup
	    { get { return online(_currVm)&&!Busy(_currVm); } }
		public bool CanStart
		{ get { return offline(_currVm)&&!Busy(_currVm); } }
		/// <summary>
		/// True only when the selected machine is both online and offline by Id and not busy.
		/// </summary>
		public bool CanReInstall
		{ get { return CanStart&&CanSetup; } }
		#endregion
		#region Свойства для MainView
		public ObservableCollection<DisplayVM> VMs
		{
			get
			{ return _vms;	}
			set
			{
				_vms = value;
				OnPropertyChanged(() => VMs);
			}
		}
		private ObservableCollection<Image> _imgs;
		public ObservableCollection<Image> Images
		{
			get
			{ return _imgs;	}
			set
			{
				_imgs = value;
				OnPropertyChanged(() => Images);
			}
		}
		#endregion

		#region Обновление скриншотов

		private BackgroundWorker scrupdater;
 
		

		private void updScr()
		{
			GetScreenshots(CurrentVM);
		}
		
		private Thread _t;
		/// <summary>
		/// Network share path fetched in the constructor; it stays null if that call fails, and
		/// null concatenates as empty text.
		/// </summary>
		string Share;
		/// <summary>
		/// Records the worker thread in _t and loads screenshots for the current selection.
		/// </summary>
		private void scrupdater_DoWork(object sender, DoWorkEventArgs e)
		{
			_t = Thread.CurrentThread;
			{
				GetScreenshots(CurrentVM);
			}
		}

		private void SetIcon(DisplayVM vm)
		{
			if (vm==null)
			{
				return;
			}
			string path ="";
			if (online(vm))
			{
				try
				{
					path = Share + "\\vm\\" + vm.Vm.Name;
				}
				catch
				{
				}
				
			}
			// Checked after the online branch, so a machine in both lists takes its icon from
			// local storage. If neither applies, path stays empty and the Directory.Exists check
			// returns.
			if (offline(vm))
			{
				try
				{
					var cliConf = new ClientConfiguration("d:\\virtual\\data\\config.ini");
					path = cliConf.LocalStorage+ "vm\\" + vm.Vm.Name;
				}
				catch
				{
				}
			   
			}
		if (!Directory.Exists(path)) return;
		    // The first file named icon with any extension is used, e.g. "icon.png" in the
		    // machine's "vm\Name" folder.
		    var file =Directory.EnumerateFiles(path, "icon.*").FirstOrDefault();
			if (file!=null)
			{vm.Icon = FileToBitmap(file);}	
		}
		BitmapImage FileToBitmap(string file)
		{
			// The file is read fully into memory before decoding, so the image keeps no handle on
			// the file. A file that cannot be read gives no image.
			var bytes = FileToByteArray(file);
			if (bytes == null) return null;
			var ms = new MemoryStream(bytes);
			var b = new BitmapImage();
			b.BeginInit();
			b.StreamSource = ms;
			b.EndInit();
			return b;
		}
		/// <summary>
		/// Returns null instead of throwing when the file cannot be opened or read; the length is
		/// cast to Int32 before reading.
		/// </summary>
		public byte[] FileToByteArray(string _FileName)
		{     
			byte[] _Buffer = null;  
			try
			{          
				// Open file for reading
				var _FileStream = new FileStream(_FileName, FileMode.Open, FileAccess.Read);
				// attach filestream to binary reader
				var _BinaryReader = new BinaryReader(_FileStream);                  
				// get total byte length of the file
				long _TotalBytes = new FileInfo(_FileName).Length;
				// read entire file into buffer
				_Buffer = _BinaryReader.ReadBytes((Int32) _TotalBytes); 
				// close file reader
				_FileStream.Close();
				_FileStream.Dispose();
				_BinaryReader.Close();
			}
			catch (Exception)
			{
			}          
			// return the byte data
			return _Buffer;
		}
		/// <summary>
		/// Online machines read from the local screenshot cache, offline ones from their local vm
		/// folder; if both hold, the offline folder wins as it is assigned last.
		/// </summary>
		private void GetScreenshots(DisplayVM vm)
		{
			if (vm==null)
			{
				return;
			}
			var cliConf = new ClientConfiguration("d:\\virtual\\data\\config.ini");
			string path="";
			if (online(vm))
			{
				try
				{
					path = cliConf.LocalStorage + "cache\\screenshots\\" + vm.Vm.Name;
				}
				catch
				{
				} 
			}
			if (offline(vm))
			{
				try
				{
					
					path = cliConf.LocalStorage+ "vm\\" + vm.Vm.Name ;
				}
				catch
				{
				}
			    
			}
			var extensions = new List<String>
			                 {
			                     "*.jpg"
			                     , "*.gif"
			                     , "*.png"
			                     , "*.bmp"
			                 };
		    var icon = path+ "\\icon.png" ;
			// A new collection replaces the old one before any additions, so screenshots from a
			// previous selection never mix in.
			ScreenShots = new ObservableCollection<Screenshot>();
			// The icon is added first so it leads the list, and this is checked before the
			// directory test.
			if (File.Exists(icon))
			{
				Dispatcher.FromThread(thread).Invoke(new Action(() => ScreenShots.Add(new Screenshot { Image = FileToBitmap(icon) })), DispatcherPriority.Render);
			}
		    if (!Directory.Exists(path)) return;
            foreach (var ext in extensions)
            {
                foreach (var file in Directory.EnumerateFiles(path, ext))
                {
					// Skips the path equal to the icon path, which the *.png pattern would
					// otherwise list a second time.
					if (file != icon)
					{
					    var scr = new Screenshot {Image = FileToBitmap(file)};
					    Dispatcher.FromThread(thread).Invoke(new Action(() => ScreenShots.Add(scr)), DispatcherPriority.Render);
					}
                }
            }
			OnPropertyChanged(()=>ScreenShots);
			OnPropertyChanged(()=>CurrentVM);
		}
		#endregion
		
		DisplayVM _currVm;
		 /// <summary>
		 /// Commands are built anew on each get, so notifying StartVm and SetupVm makes bound
		 /// controls fetch commands with fresh can-execute results.
		 /// </summary>
		 void Reflesh()
		{
			OnPropertyChanged(() => CurrentVM);
			OnPropertyChanged(() => CanSetup);
			OnPropertyChanged(() => CanStart);
			OnPropertyChanged(() => CanReInstall);
			OnPropertyChanged(() => StartVm);
			OnPropertyChanged(() => SetupVm);
		}
		public DisplayVM CurrentVM
		{
			get
			{ 
				return _currVm;
			}
			set
			{ 
				_currVm=value;
				// Screenshots load synchronously on the setter's thread before the notifications
				// are raised.
				updScr();
				Reflesh();
			}
		}
		 ObservableCollection<Screenshot> _scr;
		public ObservableCollection<Screenshot> ScreenShots
		{
			get
			{ return _scr;	}
			set
			{
				_scr = value;
				OnPropertyChanged(() => ScreenShots);
			}
		}

		 string _lmsg;
		 public string LockMessage
		 {
			 get
			 {  return _lmsg; }
			 set
			 {
				 _lmsg = value;
				 OnPropertyChanged(()=>LockMessage);
			 }
		 }
		 public ICommand GotoOperations
		 {
			 get {
				 return new BaseCommand(()=>{
				                             		(CrossWindowConnector.MainView as MainWindowViewModel).NavigationLink = CrossWindowConnector.Pages.Operations;
				                             }, null);}
		 }
		 public ICommand StartVm
		 {
			 // CanStart is false when nothing is selected, which keeps StartCurrentVm from reading
			 // a null CurrentVM.
			 get { return new BaseCommand(StartCurrentVm,() => CanStart); }
		 }

		 void StartCurrentVm()
		 {
			 StartDialogViewModel.Instance.VmName = CurrentVM.Vm.Name;
			 StartDialogViewModel.Instance.Visible = true;
		 }

		 public ICommand SetupVm
		 {
			 get { return new BaseCommand(SetupCurrentVm, () => CanSetup); }
		 }

		 void SetupCurrentVm()
		 {
			 OperationsViewModel.Instance.Setup(CurrentVM.Vm);
			 // Subscribed once, however many setups are started.
			 OperationsViewModel.Instance.Operations.CollectionChanged -= Operations_CollectionChanged;
			 OperationsViewModel.Instance.Operations.CollectionChanged += Operations_CollectionChanged;
			 Reflesh();
		 }

		 void Operations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		 {
			 // Recomputes each machine's Stop flag, and reloads offline machines so offline() and
			 // CanStart see the current set.
			 foreach (var vm in VMs) Busy(vm);
			 Repozitory.OfflineVms = ServiceLocator.ClientService.GetOfflineVMs();
			 Reflesh();
		 }
		 #region Конструктор
		 public VmLibraryViewModel()
		{ 
			// Registers this instance with CrossWindowConnector before the list is built.
			CrossWindowConnector.VmLib=this;
		  thread = Thread.CurrentThread;
				// A failure to reach the main service is swallowed, leaving Share null so online
				// icon paths start at "\vm\".
				try
				{
					Share = ServiceLocator.MainService.GetShareUNC();
				}
				catch (Exception)
				{
				}
			getVms();
		}
		#endregion
	}
}
