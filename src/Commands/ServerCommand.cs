/*
 * Base for commands that talk to the Collaborator server through the shared Api.Server instance
 * captured at construction. Besides access to its command executor and session info, it offers
 * helpers for uploads. These produce lowercase MD5 hashes of files, zip archives whose entries are
 * named by those hashes, and unique temporary zip names, and they block on an upload task.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading.Tasks;
namespace RalneRex.Collaborator.Commands
{
    public abstract class ServerCommand : BaseCommand
    {
        private IServer _server;

        public ServerCommand()
        {
            _server = Api.Server.Instance;
        }

        protected IServer Server { get { return _server; } }
        protected ICommandExecutor CommandExecutor { get { return Server.CommandExecutor; } }
        protected ISessionInfo SessionInfo { get { return Server.SessionInfo; } }

        /// <summary>
        /// Returns the 32-character lowercase hex MD5 of the file's bytes. A null or empty name
        /// hashes an empty byte array instead of opening a file, which gives the name of the empty
        /// entry CreateZipArchive adds.
        /// </summary>
        protected string GetMD5HashFromFile(string fileName)
        {
            String result = string.Empty;
            using (var md5 = MD5.Create())
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    result = BitConverter.ToString(md5.ComputeHash(new byte[0])).Replace("-", String.Empty);
                }
                else
                {
                    using (var stream = File.OpenRead(fileName))
                    {
                        result = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", String.Empty);
                    }
                }
            }
            return result.ToLower();
        }

        /// <summary>
        /// Each dictionary key becomes an entry name and each value is the path whose contents it
        /// holds. On cancellation the method returns early; the using block still closes the
        /// archive with the entries written so far, and the empty-content entry is not added.
        /// </summary>
        protected void CreateZipArchive(string zipFileName, Dictionary<string, string> files, IProgressMonitor progressMonitor)
        {
            using (var storeZipArchive = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    if (progressMonitor != null && progressMonitor.HasCanceled)
                    {
                        return;
                    }

                    storeZipArchive.CreateEntryFromFile(file.Value, file.Key);
                }

                // Always add empty file
                var md5 = GetMD5HashFromFile(null);
                // Skipped when some file already has empty contents, since that hash is then
                // already an entry name and should appear only once.
                if (!files.ContainsKey(md5))
                {
                    storeZipArchive.CreateEntry(md5);
                }
            }
        }

        /// <summary>
        /// Polls every 250 ms instead of awaiting, so the caller is blocked until the upload
        /// completes or the user cancels. True means the upload completed and reported success;
        /// a failure is logged and shown.
        /// </summary>
        protected static bool WaitForUpload(Task<bool> task, ILogger log, IProgressMonitor progressMonitor)
        {
            // This check catches a task that has already faulted by this point; a failure raised
            // later in the upload is checked after the wait below.
            if (task.Exception != null)
            {
                log.LogException(task.Exception);
                // The task's exception is an AggregateException; its inner exception carries the
                // message shown to the user.
                log.ShowError(task.Exception.InnerException.Message);
                return false;
            }

            while (!task.IsCompleted && !progressMonitor.HasCanceled)
            {
                System.Threading.Thread.Sleep(250);
            }

            if (progressMonitor.HasCanceled)
            {
                // Signals the monitor's token so the running upload can stop, and returns without
                // waiting for the task to end.
                progressMonitor.CancellationTokenSource.Cancel();
                return false;
            }

            if (task.Exception != null)
            {
                log.LogException(task.Exception);
                log.ShowError(task.Exception.InnerException.Message);
                return false;
            }

            // A task that was cancelled, or that returned false, counts as failure.
            return task.Status == TaskStatus.RanToCompletion && task.Result;
        }

        /// <summary>
        /// Gives a path like &lt;temp&gt;\store-&lt;guid&gt;.zip in the user's temp folder, unique
        /// per call.
        /// </summary>
        protected string GetTempZipArchiveName()
        {
            string tempPath = Path.GetTempPath();
            string tempFileName = string.Format("store-{0}.zip", Guid.NewGuid().ToString());
            return Path.Combine(tempPath, tempFileName);
        }

        /// <summary>
        /// Guards against repeated disposal here as well, then lets the base mark the command
        /// disposed before dropping the server reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }
            
            if(disposing)
            {
                base.Dispose(true);
                _server = null;
            }
        }
    }
}
