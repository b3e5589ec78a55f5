/*
 * Drives the external ccollab tool to gather a review's pending changes, hands the parsed file
 * list to subscribers, then lets ccollab finish the upload. Execute starts ccollab with arguments
 * built by CCollabHelper. It then watches for a child of that process carrying the returned stub
 * executable name, whose command line gives the path of a temporary changes file. That file is
 * parsed into local/SCM path pairs and raised through ChangedFilesParsed. Finish must come after
 * Execute; it writes the chosen lines back into that same file, kills the stub and waits for
 * ccollab's exit code.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
namespace RalneRex.Collaborator.Commands
{
    /// <summary>
    /// Carries the parsed pairs to ChangedFilesParsed subscribers; each tuple holds a local path as
    /// Item1 and an SCM path as Item2.
    /// </summary>
    public class ChangedFilesParsedEventArgs : EventArgs
    {
        public List<Tuple<string, string>> Files { get; set; }
    }

    public class AddChangesCommand : CCollabCommand
    {
        private ScmToken _scmToken;

        private int _reviewId;
        private string _changesPath;
        /// <summary>
        /// Path of the temporary changes file read from the stub's command line. It stays empty
        /// when ccollab exits before a stub is found, which makes Finish skip its work.
        /// </summary>
        private string _changesFileName;

        public event EventHandler<ChangedFilesParsedEventArgs> ChangedFilesParsed;

        /// <summary>
        /// Set only when a child of _ccollabProcess with the stub name and a non-blank command line
        /// is found; Finish and Dispose kill it.
        /// </summary>
        private Process _editorStubProcess;
        private Process _ccollabProcess;

        public AddChangesCommand(int reviewId, string changesPath, ScmToken scmToken)
        {
            _scmToken = scmToken;
            _reviewId = reviewId;
            _changesPath = changesPath;
        }

        /// <summary>
        /// Runs the base disposal first, which sets isDisposed so the output handlers and the
        /// polling loop in Execute stop. It then kills and releases whichever of the two processes
        /// is still held.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if(disposing)
            {
                if (_ccollabProcess != null)
                {
                    if (!_ccollabProcess.HasExited)
                    {
                        _ccollabProcess.Kill();
                    }
                    _ccollabProcess.Dispose();
                    _ccollabProcess = null;
                }

                
                if (_editorStubProcess != null)
                {
                    if (!_editorStubProcess.HasExited)
                    {
                        _editorStubProcess.Kill();
                    }
                    _editorStubProcess.Dispose();
                    _editorStubProcess = null;
                }
            }
        }
        
        /// <summary>
        /// Reads the changes file line by line and keeps the first two '###'-separated fields of
        /// each line, trimmed, ignoring any further fields. For example, 'C:\src\a.cs ###
        /// //depot/a.cs' gives the pair (C:\src\a.cs, //depot/a.cs). Blank lines, lines with fewer
        /// than two non-empty fields, and a missing or empty file name add nothing, so the result
        /// may be empty but is never null.
        /// </summary>
        private List<Tuple<string, string>> ParseChangesFile(string fileName)
        {
            var result = new List<Tuple<string, string>>();
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return result;
            }

            var lines = File.ReadLines(fileName);
            foreach(String line in lines)
            {
                if(string.IsNullOrWhiteSpace(line)) continue;

                string[] separator = {"###"};
                var values = line.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length > 1)
                {
                    string localPath = values[0].Trim();
                    string scmPath = values[1].Trim();

                    result.Add(Tuple.Create(localPath, scmPath));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true only when at least one subscriber received the list, so Execute reports
        /// failure if nobody is listening. The handler is copied to a local first so the null check
        /// and the call see the same value.
        /// </summary>
        private Boolean OnChangedFilesParsed(List<Tuple<string, string>> filesToProcess)
        {
            EventHandler<ChangedFilesParsedEventArgs> preparingPendingChanges = ChangedFilesParsed;
            if (preparingPendingChanges != null)
            {
                var args = new ChangedFilesParsedEventArgs();
                args.Files = filesToProcess;
                preparingPendingChanges(this, args);
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Returns false after raising an error or warning on any failure. A true result means the
        /// parsed list reached a subscriber and Finish is expected next.
        /// </summary>
        public override Boolean Execute(IProgressMonitor progressMonitor)
        {
            progressMonitor.WaitMessage = "Getting changes from SCM...";
            progressMonitor.Show();
            var commandLine = string.Empty;
            var isEditorStubStarted = false;
            try
            {
                string ccollabPath;
                // Configuration and connectivity are checked before anything is launched.
                if (!CCollabHelper.PrepareCCollabPath(null, out ccollabPath))
                {
                    return RaiseExecuteError("Path to 'ccollab' utility is not configured properly.");
                }
                
                if (!CCollabHelper.TestConnection(ccollabPath))
                {
                    return RaiseExecuteError("Unable to connect to the server using 'ccollab' utility.");
                }

                string arguments, editorStubExecutableName;
                var isSuccess = CCollabHelper.CreateAddChangesCommand(Log, _reviewId, ccollabPath, _changesPath, _scmToken, out arguments, out editorStubExecutableName);
                if (!isSuccess)
                {
                    return RaiseExecuteError("Unable to prepare 'EditorStub' utility.\nContact support.");
                }

                Log.LogDebugMessage(string.Format("Generated {0} {1}", ccollabPath, arguments));

                _ccollabProcess = CreateCCollabProcess(ccollabPath, arguments);
                Log.LogDebugMessage(string.Format("Starting {0} {1}", ccollabPath, arguments));
                try
                {
                    if(!_ccollabProcess.Start())
                    {
                        return RaiseExecuteError("Unable to start 'ccollab' utility");
                    }
                }
                catch (Exception e)
                {
                    return RaiseExecuteError(string.Format("An Exception occured while executing 'ccollab' utility.\n\n{0}", e.Message));
                }

                // Output and error lines are read asynchronously into the log by the handlers
                // wired in CreateCCollabProcess.
                _ccollabProcess.BeginOutputReadLine();
                _ccollabProcess.BeginErrorReadLine();

                // Repeatedly scans processes with the stub's executable name until one whose
                // parent is this ccollab process reports a non-blank command line. Disposal,
                // cancellation or ccollab's exit also ends the search.
                while (!isDisposed && !progressMonitor.HasCanceled && !_ccollabProcess.HasExited && !isEditorStubStarted)
                {
                    Process[] allUsers = Process.GetProcessesByName(editorStubExecutableName);
                    foreach (Process process in allUsers)
                    {
                        var processId = Collaborator.SDK.ProcessHelper.GetParentProcessId(process);
                        if (processId == _ccollabProcess.Id)
                        {
                            commandLine = Collaborator.SDK.ProcessHelper.GetCommandLine(process);
                            if (!string.IsNullOrWhiteSpace(commandLine))
                            {
                                isEditorStubStarted = true;
                                _editorStubProcess = process;
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The progress display is hidden on every exit path, including the early error
                // returns above.
                progressMonitor.Hide();
            }
            
            if (isDisposed)
            {
                return false;
            }
            
            _changesFileName = string.Empty;
            // While ccollab is still running the stub must have been found. If ccollab has already
            // exited these checks are skipped, and the empty file name leads to the 'Unable to
            // detect changes' warning below.
            if (!_ccollabProcess.HasExited)
            {
                if (_editorStubProcess == null)
                {
                    return RaiseExecuteWarning("'EditorStub' utility not started.\nContact support.");
                }
            
                if (!isEditorStubStarted)
                {
                    return RaiseExecuteWarning("Unable to get 'EditorStub' utility arguments.\n'EditorStub' utility started incorrectly. Contact support.");
                }
                

                var arguments = (List<String>)null;
                arguments = Collaborator.SDK.ProcessHelper.ParseCommandLine(commandLine);
                // The second parsed command-line token is taken as the changes file path, so at
                // least two tokens are needed.
                if (arguments == null || arguments.Count < 2)
                {
                    return RaiseExecuteWarning("Unable to get 'EditorStub' arguments.\n'EditorStub' utility started incorrectly. Contact support.");
                }
            
                _changesFileName = arguments[1];
                if (!File.Exists(_changesFileName))
                {
                    return RaiseExecuteWarning("Unable to find changes temporary file.\n'EditorStub' utility started incorrectly. Contact support.");
                }
            }
            
            var filesToProcess = ParseChangesFile(_changesFileName);
            if(filesToProcess.Count == 0)
            {
                return RaiseExecuteWarning("Unable to detect changes.\nMake sure you have staged your changes to the SCM correctly.");
            }
            
            return OnChangedFilesParsed(filesToProcess);
        }

        /// <summary>
        /// Returns true without doing anything when Execute did not get as far as locating the stub
        /// and its file. Otherwise the given lines replace the file's contents before the stub is
        /// killed, so the file is complete by the time the stub has ended. It then waits, showing
        /// progress, for ccollab to exit and treats exit code 0 as success.
        /// </summary>
        public Boolean Finish(IProgressMonitor progressMonitor, List<string> files)
        {
            if (_ccollabProcess == null || _editorStubProcess == null || !File.Exists(_changesFileName))
            {
                return true;
            }

            File.WriteAllLines(_changesFileName, files, Encoding.Default);

            _editorStubProcess.Kill();
            _editorStubProcess.WaitForExit();

            progressMonitor.WaitMessage = "Please wait while uploading changes to the server...";
            progressMonitor.Show();
            try
            {
                while (!_ccollabProcess.HasExited)
                {
                    _ccollabProcess.WaitForExit(100);
                }
            }
            finally
            {
                progressMonitor.Hide();
            }
            
            // RaiseExecuteError always returns false, so a nonzero exit code yields false after
            // the error is raised.
            return _ccollabProcess.ExitCode == 0 || RaiseExecuteError("Uploading changes failed.");
        }
    }
}
