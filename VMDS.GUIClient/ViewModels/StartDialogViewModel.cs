/*
 * Drives the dialog that starts a local VM. The user picks a memory option: minimum, medium,
 * maximum or a custom amount. Start rewrites the VM's .vmx file with that memory, the host's core
 * count and an enabled shared folder, then launches VMware Player on it. CurrentMemory tracks the
 * chosen option and is set by whichever Is* property was last set true. Free physical memory is
 * read from a performance counter when an option's availability is checked, when MaxRAM is set and
 * again when the file is rewritten. Showing or hiding the dialog resets the options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Input;
using VMDS.GUIClient.Helper;
using VMDS.GUIClient.Model;
using VMDS.Business.Entities;
using VMDS.Settings;
using System.Diagnostics;

namespace VMDS.GUIClient.ViewModels
{
    class StartDialogViewModel : BaseViewModel
    {

        #region singleton

        private static StartDialogViewModel _inst;

        public static StartDialogViewModel Instance
        {
            // Created on first read and reused afterwards.
            get { return _inst ?? (_inst = new StartDialogViewModel()); }
        }

        #endregion

        #region prop.

        private bool _visible;

        public bool Visible
        {
            get { return _visible; }
            // Every set, whether showing or hiding, re-runs init, which resets the options against
            // current free memory. The three commands are re-raised so their can-execute checks
            // read free memory again.
            set { _visible = value; init(); OnPropertyChanged(() => Visible);  OnPropertyChanged(()=>DoMaximum); OnPropertyChanged(()=>DoMedium); OnPropertyChanged(()=>DoMinimum);}
        }
        private bool _exp;

        public bool Expanded
        {
            get { return _exp; }
            set { _exp = value; OnPropertyChanged(() => Expanded); }
        }

        /// <summary>
        /// Set only when one of the Is* flags becomes true; setting a flag to false leaves it
        /// unchanged.
        /// </summary>
        private MemoryAllocationOption CurrentMemory;

        private bool _imax;

        public bool IsMaximum
        {
            get { return _imax; }
            set { _imax = value; if (value) { CurrentMemory = MemoryAllocationOption.Maximum; } OnPropertyChanged(() => IsMaximum); }
        }

        private bool _imed;

        public bool IsMedium
        {
            get { return _imed; }
            set { _imed = value; if (value) { CurrentMemory = MemoryAllocationOption.Meduim; } OnPropertyChanged(() => IsMedium); }
        }

        private bool _imin;

        public bool IsMinimum
        {
            get { return _imin; }
            set { _imin = value; if (value) { CurrentMemory = MemoryAllocationOption.Minimum; } OnPropertyChanged(() => IsMinimum); }
        }

        private void SetAllocation(bool min, bool med, bool max,bool cust)
        {
            // Only one argument is true at each call site, so CurrentMemory ends at that option
            // whatever the order of the setters.
            IsMedium = med;
            IsMinimum = min;
            IsMaximum = max;
            IsCustom = cust;
        }

        public ICommand DoCustom
        {
            get { return new BaseCommand(()=> { SetAllocation(false, false, false,true); }); }
        }

        public ICommand DoMinimum 
        { 
            get
            {
                return new BaseCommand(() => { SetAllocation(true, false, false,false); });
            }
        }

        public ICommand DoMedium
        { 
            get
            {
                return new BaseCommand(() => { SetAllocation(false, true, false,false); }, () => CanMedium());
            }
        }

        public ICommand DoMaximum 
        {
            get { return new BaseCommand(() => { SetAllocation(false, false, true,false); }, () => CanMax()); }
        }

        public ICommand Start
        {
            get { return new BaseCommand(startvm); }
        }

        public ICommand Close
        {
            get { return new BaseCommand(() => { Visible = false; }); }
        }

        private string _name;

        public string VmName
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged(() => VmName); }
        }

        private int GetCores()
        {
            using (var mbs = new ManagementObjectSearcher("Select * from Win32_Processor"))
            using (var mbsList = mbs.Get())
            {
                int cores = 0;
                foreach (ManagementBaseObject mo in mbsList)
                    cores += int.Parse(mo["NumberOfCores"].ToString());
                return cores;
            }
        }

        private bool CanMax()
        {
            // Thresholds are in megabytes. Maximum needs at least 768 MB free, so that
            // ProcessVmxFile can give it 768 or 1024.
            return FreeRam() > 767;
        }

        private bool CanMedium()
        {
            // Medium is offered only when more than 256 MB is free; init also uses this check to
            // choose Medium over Minimum.
            return FreeRam() > 256;
        }

        private int FreeRam()
        {
            var counter=new PerformanceCounter
                         {
                             CategoryName = "Memory",
                             CounterName = "Available Bytes"
                         };
            // Converts bytes to megabytes and truncates: 805,306,368 available bytes gives 768.
            var freeMegabytes = (int)(counter.NextValue() / 1024f / 1024f);
            // A new counter is created and disposed on each call.
            counter.Dispose();

            return freeMegabytes;
        }

        //replaces some parameters in a .vmx file with the selected memory and the processor core count

        private void ProcessVmxFile(string vmx)
        {
            var lines = new List<String>(File.ReadAllLines(vmx));
            var newLines = new List<string>();

            foreach (var old in lines)
            {
                // Lines without a matched key are written back unchanged, and keys missing from
                // the file are not added.
                string line = old;

                if (old.Contains("memsize"))
                {
                    string newMem = "";

                    if (CurrentMemory == MemoryAllocationOption.Meduim)
                    {
                        int mem = FreeRam();

                        // Medium writes 512 when at least 512 MB is free. Otherwise it writes free
                        // memory rounded down to a multiple of 4, so 390 MB free gives 388.
                        if (mem >= 512)
                        {
                            newMem = "512";
                        }


                        if (mem < 512)
                        {
                            int m = mem % 4;
                            mem = mem - m;
                            newMem = mem.ToString();
                        }
                    }

                    // Free memory is read again here, not at selection time. Above 1023 this
                    // writes 1024, and from 768 to 1023 it writes 768. Below 768 it writes free
                    // memory rounded down to a multiple of 4, as Medium does below 512.
                    if (CurrentMemory == MemoryAllocationOption.Maximum)
                    {
                        int mem = FreeRam();
                        newMem = (mem - mem % 4).ToString();

                        if (mem > 767)
                        {
                            newMem = "768";
                        }

                        if (mem > 1023)
                        {
                            newMem = "1024";
                        }
                    }

                    if (CurrentMemory == MemoryAllocationOption.Minimum)
                    {
                        newMem = "256";
                    }

                    if (CurrentMemory == MemoryAllocationOption.Custom)
                    {
                        newMem = CustomRAM.ToString();
                    }

                    // The whole matching line is replaced, not just its value.
                    line = "memsize = \"" + newMem + "\"";
                }

                if (old.Contains("sharedFolder0.enabled"))
                {
                    // The shared folder is switched on whatever the file had before.
                    line = "sharedFolder0.enabled = \"TRUE\"";
                }

                if (old.Contains("numvcpus"))
                {
                    line = "numvcpus = \"" + GetCores() + "\"";
                }

                newLines.Add(line);
            }

            // The file is overwritten in place before the player is launched.
            File.WriteAllLines(vmx, newLines);
        }

        private void startvm()
        {
            var config = new ClientConfiguration(@"d:\virtual\data\config.ini");
            string vmloc = config.LocalStorage + "vm\\" + VmName;
        
            // The "*.vmx" pattern can also match longer extensions such as .vmxf, so the
            // exact-extension filter keeps only the .vmx file. SingleOrDefault throws if more than
            // one file remains and gives null if none does.
            string vmx =
                Directory.EnumerateFiles(vmloc, "*.vmx").SingleOrDefault(x => new FileInfo(x).Extension == ".vmx");

            if (vmx != null)
            {
                ProcessVmxFile(vmx);

                string playerPath = Repozitory.VMplayerPath + "\\vmplayer.exe";

                // The path is quoted so that spaces in it reach the player as one argument.
                Process.Start(playerPath, "\"" + vmx + "\"");
            }
            // Runs whether or not a .vmx file was found; hiding the dialog resets the options
            // through the Visible setter.
            Visible = false;
        }

        private int _cram;

        public int CustomRAM
        {
            get { return _cram; }
            set { _cram = value; OnPropertyChanged(() => CustomRAM); }
        }

        private int _mram;

        public int MaxRAM
        {
            get { return _mram; }
            set { _mram = value; OnPropertyChanged(() => MaxRAM); }
        }

        private bool _custom;

        public bool IsCustom
        {
            get { return _custom; }
            // Choosing Custom first refreshes MaxRAM from current free memory, then records the
            // option.
            set { _custom = value; if (value) { setmax(); CurrentMemory = MemoryAllocationOption.Custom; } OnPropertyChanged(() => IsCustom); }
        }
        #endregion

        #region init

        private void setmax()
        {
            int mem = FreeRam();
            // Rounds down to a multiple of 4: 1001 MB free gives 1000.
            int m = mem % 4;
            mem = mem - m;
            MaxRAM = mem;
        }

        private void init()
        {
            setmax();
            Expanded = false;
            IsMaximum = false;
            IsMedium = false;
            IsMinimum = false;
            IsCustom = false;

            // CustomRAM restarts at 64 each time the dialog is reset.
            CustomRAM = 64;

            // Defaults to Medium when more than 256 MB is free, otherwise to Minimum.
            if (CanMedium())
            {
                IsMedium = true;
            }
            else
            {
                IsMinimum = true;
            }
        }

        #endregion

        #region constr.

        public StartDialogViewModel()
        {
            init();
        }

        #endregion
    }
}
