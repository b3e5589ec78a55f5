/*
 * Base for commands that run the external ccollab tool. It builds a hidden process whose standard
 * output and error are logged line by line, and runs it to exit by polling. Problems are reported
 * to subscribers of ExecuteCommandMessage. Each Raise helper returns false, so a derived command
 * can report a message and fail in one statement, as in 'return RaiseExecuteError(...)'.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json;
using RalneRex.Collaborator.Api.Log;
using System;
using System.Diagnostics;
namespace RalneRex.Collaborator.Commands
{
    /// <summary>
    /// IsError and IsWarning are set one at a time by the helpers below; both are false for a plain
    /// message.
    /// </summary>
    public class ExecuteCommandMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
        public bool IsError { get; set; }
        public bool IsWarning { get; set; }
    }

    public abstract class CCollabCommand : BaseCommand
    {
        protected const string ERROR_CCOLLAB_PATH_IS_NOT_CONFIGURED = "Path to the ccollab.exe utility is incorrect not specified.";
        private const string ERROR_CCOLLAB_START_PROBLEM = "Unable to start ccollab.exe utility";
        private const string ERROR_CCOLLAB_EXECUTION_PROBLEM = "An exception occurred while executing ccollab.exe utility.\n\n{0}";
        
        public event EventHandler<ExecuteCommandMessageEventArgs> ExecuteCommandMessage;

        /// <summary>
        /// Sends nothing when there are no subscribers. The handler is read into a local once so
        /// the null check and the call see the same value.
        /// </summary>
        private void DoRaiseExecuteMessage(string message, Boolean isError, Boolean isWarning)
        {
            var executeCommandMessage = ExecuteCommandMessage;
            if (executeCommandMessage != null)
            {
                var args = new ExecuteCommandMessageEventArgs();
                args.Message = message;
                args.IsError = isError;
                args.IsWarning = isWarning;
                executeCommandMessage(this, args);
            }
        }

        protected Boolean RaiseExecuteMessage(string message)
        {
            DoRaiseExecuteMessage(message, false, false);
            return false;
        }

        protected Boolean RaiseExecuteError(string errorMessage)
        {
            DoRaiseExecuteMessage(errorMessage, true, false);
            return false;
        }

        protected Boolean RaiseExecuteWarning(string warningMessage)
        {
            DoRaiseExecuteMessage(warningMessage, false, true);
            return false;
        }
        
        /// <summary>
        /// Creates but does not start the process. UseShellExecute is turned off because redirected
        /// streams require it. When the debug logger is on, '--debug' goes before the given
        /// arguments, so 'a b' becomes '--debug a b'.
        /// </summary>
        protected Process CreateCCollabProcess(string ccollabPath, string arguments)
        {
            var ccollabProcess = new Process {
                StartInfo = {
                    RedirectStandardOutput = true,
                    RedirectStandardError  = true,
                    FileName               = ccollabPath,
                    WindowStyle            = ProcessWindowStyle.Hidden,
                    CreateNoWindow         = true
                }
            };

            if (Logger.IsDebugLoggerEnabled)
            {
                arguments = "--debug " + arguments;
            }
            
            ccollabProcess.StartInfo.Arguments              = arguments;
            ccollabProcess.StartInfo.UseShellExecute        = false;
            ccollabProcess.OutputDataReceived              += ccollabProcess_OutputDataReceived;
            ccollabProcess.ErrorDataReceived               += ccollabProcess_ErrorDataReceived;
            ccollabProcess.EnableRaisingEvents              = true;
            return ccollabProcess;
        }
        
        /// <summary>
        /// The isDisposed checks matter because disposal nulls the logger while asynchronous reads
        /// may still deliver lines.
        /// </summary>
        private void ccollabProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if(!isDisposed)
            {
                Log.LogError(e.Data);
            }
        }

        private void ccollabProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if(!isDisposed)
            {
                Log.LogInfoMessage(e.Data);
            }
        }
        
        /// <summary>
        /// Starts the process, begins the asynchronous reads, and blocks in 100 ms waits until it
        /// exits. Returns false after raising an error when starting fails or throws. A true result
        /// says only that the process ran, so callers check ExitCode themselves.
        /// </summary>
        protected Boolean ExecuteCCollabProcess(Process ccollabProcess)
        {
            try
            {
                if(!ccollabProcess.Start())
                {
                    return RaiseExecuteError(ERROR_CCOLLAB_START_PROBLEM);
                }
            }
            catch(Exception e)
            {
                return RaiseExecuteError(string.Format(ERROR_CCOLLAB_EXECUTION_PROBLEM, e.Message));
            }

            // These calls are valid only after Start; they route each line to the handlers above.
            ccollabProcess.BeginOutputReadLine();
            ccollabProcess.BeginErrorReadLine();

            while(!ccollabProcess.HasExited)
            {
                ccollabProcess.WaitForExit(100);
            }

            return true;
        }
    }
}
