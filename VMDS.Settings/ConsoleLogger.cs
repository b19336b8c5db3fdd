/*
 * Implements ILogger by writing each message as one line to standard output.
 */
using System;

namespace VMDS.Settings
{
    public class ConsoleLogger : ILogger
    {
        public void Write(string msg)
        {
            System.Console.WriteLine(msg);
        }
    }
}
