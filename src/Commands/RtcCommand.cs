/*
 * Runs an RTC command through ccollab with repository, user and output-file options and reports
 * success from ccollab's exit code. The caller sets the properties before Execute. The ccollab
 * path, repository URI, user name, command text and output file name are checked in that order,
 * and the first missing one raises an error. Password is not checked, so an empty one is passed as
 * ''.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json;
namespace RalneRex.Collaborator.Commands
{
    class RtcCommand : CCollabCommand
    {
        private const string ERROR_TEAM_REPOSITORY_URI_IS_NOT_SPECIFIED = "Team Repository URI is not specified.";
        private const string ERROR_USER_NAME_IS_NOT_SPECIFIED = "RTC User name is not specified.";
        private const string ERROR_COMMAND_TEXT_IS_NOT_SPECIFIED = "Text of RTC command is not specified.";
        private const string ERROR_OUTPUT_FILE_NAME_IS_NOT_SPECIFIED = "Output file name is not specified.";
        private const string ERROR_RTC_COMMAND_EXECUTION = "An exception occurred while executing RTC command";

        public string TeamRepositoryURI { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string CommandText { get; set; }
        public string OutputFileName { get; set; }

        /// <summary>
        /// The progress display is shown for the whole run and hidden in finally on every path.
        /// </summary>
        public override bool Execute(IProgressMonitor progressMonitor)
        {
            progressMonitor.Show();
            try
            {
                string ccollabPath;
                if(!CCollabHelper.PrepareCCollabPath(null, out ccollabPath))
                {
                    return RaiseExecuteError(ERROR_CCOLLAB_PATH_IS_NOT_CONFIGURED);
                }

                if (string.IsNullOrEmpty(TeamRepositoryURI))
                {
                    return RaiseExecuteError(ERROR_TEAM_REPOSITORY_URI_IS_NOT_SPECIFIED);
                }
                if (string.IsNullOrEmpty(Username))
                {
                    return RaiseExecuteError(ERROR_USER_NAME_IS_NOT_SPECIFIED);
                }
                if (string.IsNullOrEmpty(CommandText))
                {
                    return RaiseExecuteError(ERROR_COMMAND_TEXT_IS_NOT_SPECIFIED);
                }
                if (string.IsNullOrEmpty(OutputFileName))
                {
                    return RaiseExecuteError(ERROR_OUTPUT_FILE_NAME_IS_NOT_SPECIFIED);
                }

                var arguments = PrepareArguments();
                // A second argument string with '****' in place of the password is built only for
                // the debug log, so the real password goes only to the process.
                var loggedArguments = PrepareArguments("****");
                Log.LogDebugMessage(string.Format("Generated {0} {1}", ccollabPath, loggedArguments));

                var ccollabProcess = CreateCCollabProcess(ccollabPath, arguments);
                Log.LogDebugMessage(string.Format("Starting {0} {1}", ccollabPath, loggedArguments));

                if (!ExecuteCCollabProcess(ccollabProcess))
                {
                    return false;
                }
                
                // ExecuteCCollabProcess returns true for any exit, so a nonzero exit code is
                // checked here.
                if (ccollabProcess.ExitCode != 0)
                {
                    return RaiseExecuteError(ERROR_RTC_COMMAND_EXECUTION); 
                }
            }
            finally
            {
                progressMonitor.Hide();
            }

            return true;
        }

        private string PrepareArguments()
        {
            return PrepareArguments(Password);
        }

        /// <summary>
        /// Puts each value except CommandText in single quotes; CommandText is inserted as is, so
        /// it can carry its own switches. With URI R, user U, password P, command cmd and output
        /// out.txt the result is --scm rtc --rtc-repository-uri 'R' --rtc-username 'U'
        /// --rtc-password 'P' cmd --o 'out.txt'.
        /// </summary>
        private string PrepareArguments(string password)
        {
            return string.Format("--scm rtc --rtc-repository-uri '{0}' --rtc-username '{1}' --rtc-password '{2}' {3} --o '{4}'",
                TeamRepositoryURI,
                Username,
                password,
                CommandText,
                OutputFileName);
        }
    }
}
