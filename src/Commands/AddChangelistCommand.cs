/*
 * Attaches a list of changesets to one review by running the ccollab command-line utility once per
 * changeset. Execute first resolves the ccollab path and tests the server connection. It then
 * builds the arguments for each changeset and runs the process in the given working directory.
 * Failed uploads are counted in FailedUploadCount while the remaining changesets still run.
 */
using System.Collections.Generic;
using System.Diagnostics;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;

namespace RalneRex.Collaborator.Commands
{
    internal class AddChangelistCommand : CCollabCommand
    {
        private int _reviewId;
        private List<string> _changesetIds;
        private string _workingDir;
        private ScmToken _scmToken;

        public AddChangelistCommand(int reviewId, List<string> changesetIds, string workingDir, ScmToken scmToken)
        {
            _reviewId = reviewId;
            _changesetIds = changesetIds;
            // Starts empty; a caller can set it before Execute, and it goes into every generated
            // argument string.
            SCMConnectionParameters = "";
            _workingDir = workingDir;
            _scmToken = scmToken;
        }

        public string SCMConnectionParameters { get; set; }
        public int FailedUploadCount { get; set; }

        public override bool Execute(IProgressMonitor progressMonitor)
        {
            // Reset on each call, so the count covers only this run.
            FailedUploadCount = 0;
            bool status = true;

            progressMonitor.WaitMessage = "Please wait while attaching changelists to review...";
            progressMonitor.Show();
            try
            {
                string ccollabCommand;
                // Both checks run once, before any upload; if either fails, Execute returns
                // whatever RaiseExecuteError returns.
                if (!CCollabHelper.PrepareCCollabPath(null, out ccollabCommand))
                    return RaiseExecuteError(ERROR_CCOLLAB_PATH_IS_NOT_CONFIGURED);

                if (!CCollabHelper.TestConnection(ccollabCommand))
                    return RaiseExecuteError("Unable to connect to the server using ccollab utility.");

                foreach (var changesetId in _changesetIds)
                {
                    string message = string.Format("Uploading changeset {0}", changesetId);
                    Log.LogInfoMessage(message);
                    progressMonitor.ProgressText = message;

                    string args;
                    CCollabHelper.CreateAddChangelistCommand(Log, _reviewId, SCMConnectionParameters, changesetId, _scmToken, out args);
                    Log.LogDebugMessage(string.Format("Generated {0} {1}", ccollabCommand, args));

                    Process process = CreateCCollabProcess(ccollabCommand, args);
                    // ccollab runs in the caller's working directory rather than the current
                    // process directory.
                    process.StartInfo.WorkingDirectory = _workingDir;
                    Log.LogDebugMessage(string.Format("Starting {0} {1} in {2}", ccollabCommand, args, _workingDir));
                    
                    // A false result ends the whole run at once: the remaining changesets are
                    // skipped, and FailedUploadCount does not count this one.
                    if (!ExecuteCCollabProcess(process))
                        return false;
                    
                    // A non-zero exit does not stop the loop. For example, with three changesets
                    // where the second fails, the third is still uploaded, FailedUploadCount ends
                    // at 1 and Execute returns false.
                    if (process.ExitCode != 0)
                    {
                        Log.LogError(string.Format("Uploading changelist {0} failed", changesetId));
                        ++FailedUploadCount;
                        status = false;
                    }
                }
                return status;
            }
            finally
            {
                // Runs on every exit path, including the early returns above.
                progressMonitor.Hide();
            }
        }
    }
}
