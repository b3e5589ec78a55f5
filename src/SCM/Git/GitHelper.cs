/*
 * Runs git as a hidden child process against a local repository to check whether a commit is on
 * any branch. The constructor looks up git.exe on the PATH. Initialize must then succeed: it
 * validates the repository folder and the configured executable and builds the shared Process,
 * which later commands reuse by changing only its arguments. CommitExist launches that process,
 * falling back to the PATH copy of git when the configured one is absent or fails to start. It
 * drains both output streams, waits with a bounded timeout and reports failures through
 * ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.SCM.Git
{
	class GitHelper
	{
		private ILogger _log = new Logger(typeof(GitHelper));

		private string _repositoryPath = string.Empty;
		private string _gitPath = string.Empty;
		/// <summary>
		/// Full path of git.exe found on the PATH at construction; it is the fallback when the
		/// configured executable is missing or cannot be started.
		/// </summary>
		private string _environmentGitPath = string.Empty;

		private static string c_msg_emptyRepositoryPath_error = "Git repository path is empty.";
		private static string c_msg_invalidRepositoryPath_errorTemplate = "Git repository path '{0}' does not exist.";
		private static string c_msg_incorrectExecutableFile_template = "Git configuration has incorrect file path to Git executable '{0}'.";
		private static string c_msg_cannotLaunchGit_error = "Cannot launch git executable file.";
		private static string c_msg_gitCommandExecutingTooManyTime = "Git command execution took too much time. Possibly a deadlock has occurred.";

		public GitHelper()
		{
			ErrorMessage = string.Empty;
			GetGitExecutableFile(out _environmentGitPath);
		}

		/// <summary>
		/// Reset to empty at the start of Initialize and CommitExist, so it describes only the
		/// latest call's failure.
		/// </summary>
		public string ErrorMessage { get; set; }

		private Process _gitProcess;

		/// <summary>
		/// Rebuilt on every successful Initialize. UseShellExecute must be false for standard
		/// output and error to be redirected, and the working directory makes git act on the chosen
		/// repository.
		/// </summary>
		private void InitializeGitProcess()
		{
			_gitProcess = new Process();
			_gitProcess.StartInfo.RedirectStandardOutput = true;
			_gitProcess.StartInfo.RedirectStandardError = true;
			_gitProcess.StartInfo.FileName = _gitPath;
			_gitProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			_gitProcess.StartInfo.CreateNoWindow = true;
			_gitProcess.StartInfo.Arguments = string.Empty;
			_gitProcess.StartInfo.UseShellExecute = false;
			_gitProcess.EnableRaisingEvents = true;
			_gitProcess.StartInfo.WorkingDirectory = _repositoryPath;
		}

		/// <summary>
		/// Clears the previous state first, so a failed call leaves no repository or git path set.
		/// The repository is checked before the executable. Returns false with ErrorMessage set, or
		/// true after building the process.
		/// </summary>
		public bool Initialize(string gitPath, string repositoryPath)
		{
			ErrorMessage = string.Empty;
			_repositoryPath = string.Empty;
			_gitPath = string.Empty;

			if (string.IsNullOrEmpty(repositoryPath))
			{
				ErrorMessage = c_msg_emptyRepositoryPath_error;
				return false;
			}
			else if (!Directory.Exists(repositoryPath))
			{
				ErrorMessage = string.Format(CultureInfo.InvariantCulture, c_msg_invalidRepositoryPath_errorTemplate, repositoryPath);
				return false;
			}
			
			
			// An unusable configured path is fatal only when no git was found on the PATH;
			// otherwise it is just logged and launching switches to the PATH copy.
			if (string.IsNullOrEmpty(gitPath) || !File.Exists(gitPath))
			{
				string currentErrorMessage = string.Format(c_msg_incorrectExecutableFile_template, gitPath);
				if (string.IsNullOrEmpty(_environmentGitPath))
				{
					ErrorMessage = currentErrorMessage;
					return false;
				}
				else
				{
					_log.LogWarningMessage(currentErrorMessage);
					// fall back to the git executable found on the PATH
					gitPath = string.Empty;
				}
			}

			_repositoryPath = repositoryPath;
			_gitPath = gitPath;
			InitializeGitProcess();
			return true;
		}

		public static bool GetGitExecutableFile(out string fullFileName)
		{
			fullFileName = string.Empty;

			List<string> paths = VSHelperUtils.GetEnvironmentPaths();
			if (VSHelperUtils.SearchFile(paths, "git.exe", out fullFileName))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Polls in 150 slices of 200 ms, so it waits up to 30,000 ms (30 s) in total before
		/// reporting that git is still running.
		/// </summary>
		private bool WaitGitProcessForExit()
		{
			const int c_waitAttempts = 150;
			const int c_waitSliceMs = 200;

			for (int i = 0; i < c_waitAttempts;++i)
			{
				if (_gitProcess.WaitForExit(c_waitSliceMs))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Wraps a value in double quotes for the Windows command line. Backslashes before a quote
		/// are doubled and the quote is escaped, and trailing backslashes are doubled so they don't
		/// escape the closing quote. For example a"b becomes "a\"b", C:\dir\ becomes "C:\dir\\",
		/// and null becomes "".
		/// </summary>
		private static string QuoteArgument(string value)
		{
			string escaped = Regex.Replace(value ?? string.Empty, "(\\\\*)\"", "$1$1\\\"");
			escaped = Regex.Replace(escaped, "(\\\\+)$", "$1$1");
			return "\"" + escaped + "\"";
		}

        /// <summary>
        /// Requires a successful Initialize, which creates the process. The return value says
        /// whether git ran to completion; result says whether the commit was found. Result is true
        /// only when git printed branch names, wrote nothing to standard error and exited with 0.
        /// For example, any text on standard error leaves result false even when branches were
        /// printed.
        /// </summary>
        public bool CommitExist(string commitId, out bool result)
        {
            ErrorMessage = string.Empty;
            result = false;
            _gitProcess.StartInfo.Arguments = string.Format(CultureInfo.InvariantCulture, "branch -a --contains {0}", QuoteArgument(commitId));

            // The empty-name check runs first, so Start is never called without a file name.
            // Switching to the PATH copy changes StartInfo, so later calls launch that copy
            // directly.
            if (_gitProcess.StartInfo.FileName.Length == 0 || !_gitProcess.Start())
            {
                _gitProcess.StartInfo.FileName = _environmentGitPath;
                if (_environmentGitPath.Length == 0 || !_gitProcess.Start())
                {
                    ErrorMessage = c_msg_cannotLaunchGit_error;
                    return false;
                }
            }

            // read git process output in the background so the timeout check below is reached
            Task<string> outputTask = _gitProcess.StandardOutput.ReadToEndAsync();
            Task<string> errorOutputTask = _gitProcess.StandardError.ReadToEndAsync();

            // wait a second for the process to exit
            bool processExit = _gitProcess.WaitForExit(1000);
            
            // in the case where not processExit - check process exit on 90% of max execution time
            if (!processExit && !WaitGitProcessForExit())
            {
                // Reached after roughly 31 s in all: the first 1000 ms wait plus up to 30,000 ms
                // of polling.
                ErrorMessage = c_msg_gitCommandExecutingTooManyTime;
                return false;
            }

            // The reads complete once git has exited and closed its streams.
            string output = outputTask.Result;
            string errorOutput = errorOutputTask.Result;

            result = output.Length > 0 && errorOutput.Length == 0 && _gitProcess.ExitCode == 0;

            return true;
        }
    }
}
