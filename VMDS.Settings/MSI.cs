/*
 * Pulls the ProductVersion property out of an MSI package by opening it read-only through msi.dll,
 * querying its Property table and fetching the first record. Each native handle is closed in its
 * own finally, in reverse order of opening, and any nonzero return code becomes a Win32Exception
 * carrying that code.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace VMDS.Business.Processes
{
    /// <summary>
    /// Reads Windows Installer packages through msi.dll.
    /// </summary>
    public static class MSI
    {
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiOpenDatabase(string szDatabasePath, string szPersist, out IntPtr phDatabase);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiDatabaseOpenView(IntPtr hDatabase, string szQuery, out IntPtr phView);

        [DllImport("msi.dll")]
        private static extern uint MsiViewExecute(IntPtr hView, IntPtr hRecord);

        [DllImport("msi.dll")]
        private static extern uint MsiViewFetch(IntPtr hView, out IntPtr phRecord);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern uint MsiRecordGetString(IntPtr hRecord, uint iField, StringBuilder szValueBuf, ref uint pcchValueBuf);

        [DllImport("msi.dll")]
        private static extern uint MsiCloseHandle(IntPtr hAny);

        /// <summary>
        /// The ProductVersion property of the package at path; throws Win32Exception when the
        /// file cannot be read or has no such property.
        /// </summary>
        public static string GetVersionInfo(string path)
        {
            IntPtr db, view, record;
            // A null persist mode opens the database read-only, so the package file is not
            // changed.
            Check(MsiOpenDatabase(path, null, out db));
            try
            {
                Check(MsiDatabaseOpenView(db, "SELECT `Value` FROM `Property` WHERE `Property` = 'ProductVersion'", out view));
                try
                {
                    Check(MsiViewExecute(view, IntPtr.Zero));
                    // When no row matches, the fetch returns a nonzero code, so a package without
                    // ProductVersion throws here rather than returning null.
                    Check(MsiViewFetch(view, out record));
                    try
                    {
                        // The buffer holds 64 characters; on return, size holds the value's
                        // length, and a longer value makes the call fail with a nonzero code,
                        // which Check turns into an exception.
                        uint size = 64;
                        var value = new StringBuilder((int)size);
                        Check(MsiRecordGetString(record, 1, value, ref size));
                        return value.ToString();
                    }
                    finally
                    {
                        MsiCloseHandle(record);
                    }
                }
                finally
                {
                    MsiCloseHandle(view);
                }
            }
            finally
            {
                MsiCloseHandle(db);
            }
        }

        private static void Check(uint rc)
        {
            if (rc != 0)
                throw new Win32Exception((int)rc);
        }
    }
}
