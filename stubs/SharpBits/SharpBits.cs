// Stand-in for SharpBITS (SharpBits.Base), the .NET wrapper of the Windows Background Intelligent
// Transfer Service (BITS), which Mono does not have. Only the members VMDS calls. Jobs copy their
// files on a background thread into temporary files that Complete() puts in place; a job yields to
// jobs of higher priority that are transferring; the jobs of every manager in the process are one
// list, as BITS keeps one list per machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SharpBits.Base
{
    /// <summary>
    /// A job keeps each file as a remote, local and temporary name, and Resume starts Transfer.
    /// Transfer sizes all files, copies them in 64 KB blocks and raises Modified after each block.
    /// It ends in Transferred or Error, or returns silently once Cancel has changed the state.
    /// JobState lacks the Queued, Connecting and TransientError states of BITS, so a job goes
    /// straight from Suspended to Transferring.
    /// </summary>
    public enum JobState { Suspended, Transferring, Transferred, Error, Acknowledged, Cancelled }

    /// <summary>
    /// As in BITS, a smaller value is a higher priority.
    /// </summary>
    public enum JobPriority { Foreground, High, Normal, Low }

    /// <summary>
    /// BITS also has Upload and UploadReply job types; this stub offers only Download.
    /// </summary>
    public enum JobType { Download }

    public class JobProgress
    {
        public ulong BytesTotal { get; internal set; }
        public ulong BytesTransferred { get; internal set; }
    }

    public class BitsJobs : Dictionary<Guid, BitsJob>
    {
    }

    public class BitsError
    {
        public string Description { get; internal set; }
    }

    public class NotificationEventArgs : EventArgs
    {
        public BitsJob Job { get; internal set; }
    }

    public class BitsManager : IDisposable
    {
        internal static readonly List<BitsJob> Jobs = new List<BitsJob>();

        public event EventHandler<NotificationEventArgs> OnJobModified;
        public event EventHandler<NotificationEventArgs> OnJobTransferred;
        public event EventHandler<NotificationEventArgs> OnJobError;

        public BitsJob CreateJob(string displayName, JobType jobType)
        {
            var job = new BitsJob(this, displayName);
            lock (Jobs)
                Jobs.Add(job);
            return job;
        }

        public BitsJobs EnumJobs()
        {
            var res = new BitsJobs();
            lock (Jobs)
                foreach (var job in Jobs)
                    res.Add(job.JobId, job);
            return res;
        }

        /// <summary>
        /// BITS releases its COM manager here; this stand-in holds none.
        /// </summary>
        public void Dispose()
        {
        }

        internal void Modified(BitsJob job) { Raise(OnJobModified, job); }
        internal void Transferred(BitsJob job) { Raise(OnJobTransferred, job); }
        internal void Failed(BitsJob job) { Raise(OnJobError, job); }

        private void Raise(EventHandler<NotificationEventArgs> handler, BitsJob job)
        {
            if (handler != null)
                handler(this, new NotificationEventArgs { Job = job });
        }
    }

    public class BitsJob
    {
        private readonly BitsManager manager;
        private readonly List<string[]> files = new List<string[]>();

        public Guid JobId { get; private set; }
        public string DisplayName { get; private set; }
        public JobState State { get; private set; }
        public JobPriority Priority { get; set; }
        public JobProgress Progress { get; private set; }
        /// <summary>
        /// Why the job is in the Error state.
        /// </summary>
        public BitsError Error { get; private set; }

        internal BitsJob(BitsManager manager, string displayName)
        {
            this.manager = manager;
            JobId = Guid.NewGuid();
            DisplayName = displayName;
            State = JobState.Suspended;
            Priority = JobPriority.Normal;
            Progress = new JobProgress();
        }

        public void AddFile(string remoteName, string localName)
        {
            files.Add(new[] { remoteName, localName, localName + ".bits.tmp" });
        }

        public void Resume()
        {
            // Only a Suspended job starts here; in BITS, Resume also retries a job in the Error
            // state, but in this stub an errored job stays in Error.
            if (State != JobState.Suspended)
                return;
            State = JobState.Transferring;
            new Thread(Transfer) { IsBackground = true }.Start();
        }

        public void Cancel()
        {
            State = JobState.Cancelled;
            Forget();
            foreach (var f in files)
                File.Delete(f[2]);
        }

        /// <summary>
        /// Ends a transferred job: its files get their own names.
        /// </summary>
        public void Complete()
        {
            foreach (var f in files)
            {
                File.Delete(f[1]);
                File.Move(f[2], f[1]);
            }
            State = JobState.Acknowledged;
            Forget();
        }

        private void Forget()
        {
            lock (BitsManager.Jobs)
                BitsManager.Jobs.Remove(this);
        }

        private bool HigherPriorityTransferring()
        {
            lock (BitsManager.Jobs)
                return BitsManager.Jobs.Exists(x => x.Priority < Priority && x.State == JobState.Transferring);
        }

        private void Transfer()
        {
            try
            {
                foreach (var f in files)
                    Progress.BytesTotal += (ulong)new FileInfo(f[0]).Length;
                var buffer = new byte[64 * 1024];
                foreach (var f in files)
                {
                    using (var input = new FileStream(f[0], FileMode.Open, FileAccess.Read))
                    using (var output = new FileStream(f[2], FileMode.Create, FileAccess.Write))
                    {
                        int read;
                        while (State == JobState.Transferring && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            Progress.BytesTransferred += (ulong)read;
                            manager.Modified(this);
                            while (State == JobState.Transferring && HigherPriorityTransferring())
                                Thread.Sleep(50);
                        }
                    }
                    if (State != JobState.Transferring)
                        return;
                }
                State = JobState.Transferred;
                manager.Transferred(this);
            }
            catch (Exception e)
            {
                if (State != JobState.Transferring)
                    return;
                Error = new BitsError { Description = e.Message };
                State = JobState.Error;
                manager.Failed(this);
            }
        }
    }
}
