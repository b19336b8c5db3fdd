/*
 * Copies a file in 1 MiB blocks and reports the running byte count after each written block, so a
 * caller can show progress for large files.
 */
using System;
using System.IO;

namespace VMDS.Business.Processes
{
    public delegate void CopyProgressEventHandler(object sender, CopyProgressEventArgs e);

    public class CopyProgressEventArgs : EventArgs
    {
        public long TotalFileSize { get; set; }
        public long TotalBytesTransferred { get; set; }
    }

    /// <summary>
    /// Copies one file in blocks, overwriting the target, and raises CopyProgress after each block.
    /// </summary>
    public class FileCopier
    {
        public event CopyProgressEventHandler CopyProgress;

        public void CopyFile(string source, string target)
        {
            byte[] buffer = new byte[1024 * 1024];
            using (FileStream input = new FileStream(source, FileMode.Open, FileAccess.Read))
            using (FileStream output = new FileStream(target, FileMode.Create, FileAccess.Write))
            {
                long done = 0;
                int read;
                // Read returns 0 only at the end of the file, which ends the loop; a short last
                // block is written with its real length, so a 2.5 MiB file gives blocks of 1, 1
                // and 0.5 MiB and three events.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    done += read;
                    if (CopyProgress != null)
                        CopyProgress(this, new CopyProgressEventArgs { TotalBytesTransferred = done, TotalFileSize = input.Length });
                }
            }
        }
    }
}
