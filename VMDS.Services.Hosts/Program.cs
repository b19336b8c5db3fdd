using System;
using System.Threading;
using VMDS.Settings;

namespace VMDS.Services.Hosts
{
    /// <summary>
    /// Starts the main service ("main") or the client service of this PC ("client") and keeps it
    /// running until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "";
            if (mode == "main")
                new ManagerServiceHost().Open();
            else if (mode == "client")
                new ClientServiceHost(new ClientConfiguration(@"d:\virtual\data\config.ini").CsAddress);
            else
            {
                Console.WriteLine("VMDS.Services.Hosts.exe main|client");
                return 1;
            }
            Console.WriteLine("VMDS " + mode + " service started");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
