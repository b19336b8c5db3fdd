using System;
using VMDS.Settings;

namespace VMDS.Business.Processes
{
    /// <summary>
    /// Hands each line, with its time and kind, to Output (the console unless a program sets
    /// another ILogger).
    /// </summary>
    public static class Logger
    {
        public static ILogger Output = new ConsoleLogger();

        public static void WriteLog(string message, bool isError = false, bool isServer = false)
        {
            Output.Write(String.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}{3}", DateTime.Now,
                isServer ? "[server] " : "", isError ? "ERROR: " : "", message));
        }
    }
}
