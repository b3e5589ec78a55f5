/*
 * Static helpers that drive an external command-line client executable. They check the server
 * connection, find and check the client path, build argument strings for login and for adding
 * changes or changelists, and run the executable as a child process. When the connection or the
 * path is bad, the user gets a Yes/No message box and may be sent to the matching options page.
 * TestConnection combines CreateLoginCommand with ExecuceCCollabCommand. CreateAddChangesCommand
 * uses ExtractEditorStub and GetScmName to place a stub executable that it passes as the --editor
 * argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.VisualStudio.Utils;
using Application = System.Windows.Application;
using Resources = RalneRex.Collaborator.Resources;

namespace RalneRex.Collaborator.Commands
{
    class CCollabHelper
    {
        /// <summary>
        /// Returns true at once when Server.Instance reports a connection. Otherwise it logs a
        /// warning if a logger is given, offers to open the connection options page, and returns
        /// false whatever the user answers, so the caller's action does not continue after the
        /// settings page opens.
        /// </summary>
        public static bool VerifyConnection(ILogger log)
        {
            if ( Server.Instance.Connected )
                return true;
            var errorMessage = Resources.c_ask_ConnectionSettingsInvalid;
            if ( log != null )
                log.LogWarningMessage( errorMessage );
            if ( System.Windows.MessageBox.Show( Application.Current.MainWindow, errorMessage, Resources.c_title_Generic, MessageBoxButton.YesNo, MessageBoxImage.Asterisk ) == MessageBoxResult.Yes)
            {
                CollaboratorPackage.Instance.ShowOptionPage( typeof( OptionsConnectionPage ) );
            }
            return false;
        }

        /// <summary>
        /// Runs the login command hidden and waits for its exit code. If that first login fails, it
        /// runs logout and a second login, and returns the result of the second login. The exit
        /// code of logout is ignored.
        /// </summary>
        public static bool TestConnection( string ccollabFullPath)
        {
            // try login first
            if (ExecuceCCollabCommand( ccollabFullPath, CreateLoginCommand(), true, true, false ))
            {
                return true;
            }
            // logout and repeat
            ExecuceCCollabCommand(ccollabFullPath, "logout", true, true, false);
            return ExecuceCCollabCommand(ccollabFullPath, CreateLoginCommand(), true, true, false);
        }

        /// <summary>
        /// Lets the environment options page fill in the client path through
        /// TrySetClientCcollabFullName, then reads it back into ccollabPath. The out value is set
        /// even when the method returns false, so it may hold an empty or missing path. On failure
        /// it logs an error, offers to open the environment page, and returns false.
        /// </summary>
        public static bool PrepareCCollabPath( ILogger log, out string ccollabPath)
        {
            var info = CollaboratorPackage.Instance.GetDialogPage<OptionsEnvironmentPage>();
            info.TrySetClientCcollabFullName();
            ccollabPath = info.ClientCcollabFullPath;
            if (String.IsNullOrEmpty(ccollabPath) || !File.Exists(ccollabPath))
            {
                if (log != null)
                {
                    log.LogError(Resources.c_error_CcollabPathEmpty);
                }
                if (System.Windows.MessageBox.Show(Application.Current.MainWindow, String.Format(Resources.c_ask_CcollabPathIncorrect, ccollabPath), Resources.c_title_Generic, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    CollaboratorPackage.Instance.ShowOptionPage( typeof( OptionsEnvironmentPage ) );
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes the same check as the overload above. When the user answers Yes, it calls
        /// optionsWaiter.ConfigureAndRestart for the environment page instead of opening the page
        /// directly. optionsWaiter is used only on that Yes path.
        /// </summary>
        public static bool PrepareCCollabPath(OptionsWaiter optionsWaiter, ILogger log, out string ccollabPath)
        {
            OptionsEnvironmentPage info = CollaboratorPackage.Instance.GetDialogPage<OptionsEnvironmentPage>();
            info.TrySetClientCcollabFullName();
            ccollabPath = info.ClientCcollabFullPath;
            if (String.IsNullOrEmpty(ccollabPath) || !File.Exists(ccollabPath))
            {
                if (log != null)
                    log.LogError(Resources.c_error_CcollabPathEmpty);
                if ( System.Windows.MessageBox.Show( Application.Current.MainWindow, String.Format( Resources.c_ask_CcollabPathIncorrect, ccollabPath ), Resources.c_title_Generic, MessageBoxButton.YesNo, MessageBoxImage.Asterisk ) == MessageBoxResult.Yes)
                {
                    optionsWaiter.ConfigureAndRestart<OptionsEnvironmentPage>();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds "login &lt;url&gt; &lt;user&gt; &lt;password&gt;" from the current session info.
        /// Both user name and password go through VSHelperUtils.NormilizePassword, while the server
        /// URL is inserted unchanged.
        /// </summary>
        public static string CreateLoginCommand()
        {
            var sessionInfo = Server.Instance.SessionInfo;
            var username = VSHelperUtils.NormilizePassword( sessionInfo.UserName );
            var password = VSHelperUtils.NormilizePassword( sessionInfo.UserPassword );
            return $"login {sessionInfo.ServerURL} {username} {password}";
        }

        /// <summary>
        /// If a file already exists at destinationFileName, returns true and leaves it untouched.
        /// Otherwise it writes the embedded EditorStub resource bytes there. Any exception from
        /// File.Exists or WriteAllBytes is caught; its message comes back through errorMessage and
        /// the method returns false.
        /// </summary>
        private static bool ExtractEditorStub(string destinationFileName, out string errorMessage)
        {
            errorMessage = String.Empty;
            try
            {
                if (File.Exists(destinationFileName))
                {
                    return true;
                }
                File.WriteAllBytes(destinationFileName, Resources.EditorStub);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the token to the name that follows --scm. Only Mercurial, Git and Rtc have names;
        /// any other token gives two double quotes, which passes an explicitly empty argument on
        /// the command line.
        /// </summary>
        private static string GetScmName( ScmToken scmToken )
        {
            switch ( scmToken )
            {
                case ScmToken.Mercurial:
                    return "mercurial";
                case ScmToken.Git:
                    return "git";
                case ScmToken.Rtc:
                    return "rtc";
                default:
                    // scm type is not specified
                    return "\"\"";
            }
        }

        /// <summary>
        /// Builds addchanges arguments for review reviewId, or for "new" when reviewId is zero or
        /// negative (0 gives "new", 42 gives "42"). It prefers EditorStub.exe next to the client
        /// executable; if that is absent, it extracts the stub into the temp folder under a
        /// tick-count name. editorStubProcessName receives the chosen file name without ".exe".
        /// After ten failed extractions it returns false with both out strings empty.
        /// </summary>
        public static bool CreateAddChangesCommand(ILogger log, int reviewId, string ccollabPath, string changesPath, ScmToken scmToken, out string command, out string editorStubProcessName )
        {
            editorStubProcessName = String.Empty;
            command = String.Empty;
            var strReviewId = reviewId > 0 ? reviewId.ToString() : "new";

            // Adds a trailing delimiter to the client's folder so that "EditorStub.exe" can be
            // appended directly.
            var transactionFileParent = VSHelperUtils.AddTrailingPathDelimiter( Path.GetDirectoryName( ccollabPath ) );
            string editorStubFileName;
            int ntry = 0;
            // trying to find and use editor stub in cCollab's folder
            editorStubFileName = transactionFileParent + "EditorStub.exe";
            if (File.Exists(editorStubFileName))
            {
                editorStubProcessName = @"EditorStub";
            }
            else
            {
                // Each pass picks a fresh name from Environment.TickCount. If a file with that
                // name already exists, the pass ends without counting as a failure and the loop
                // tries again. Only extraction failures raise ntry, and a successful extraction
                // breaks out with ntry below ten.
                do
                {
                    // trying to find and use editor stub in temp folder
                    editorStubProcessName = String.Format(@"EditorStub_{0}", Environment.TickCount);
                    editorStubFileName = Path.GetTempPath() + editorStubProcessName + @".exe";
                    if (!File.Exists(editorStubFileName))
                    {
                        string errorMessage;
                        // extracting editor stub from resources
                        if (ExtractEditorStub(editorStubFileName, out errorMessage))
                        {
                            break;
                        }
                        ntry++;
                        if (log != null)
                        {
                            log.LogError(String.Format("Unable to extract EditorStub utility: {0}", errorMessage));
                        }
                    }
                }
                while (ntry < 10);
            }

            // ntry reaches 10 only after ten extraction failures. When the stub is found beside
            // the client, ntry stays at 0 and this check passes.
            if (ntry >= 10)
            {
                editorStubProcessName = String.Empty;
                command = String.Empty;
                return false;
            }

            string scmName = GetScmName( scmToken );

            // Both paths go through VSHelperUtils.Quotify. For example, with Git and review 42 the
            // text reads: --scm git --no-browser --editor <stub path> addchanges 42 <changes
            // path>.
            command = $@"--scm {scmName} --no-browser --editor {VSHelperUtils.Quotify( editorStubFileName )} addchanges {strReviewId} {VSHelperUtils.Quotify( changesPath )}";
            return true;
        }

        /// <summary>
        /// Builds addchangelist arguments without any editor stub. scmConnectionParameters is
        /// inserted verbatim between --no-browser and addchangelist. This method always returns
        /// true and does not use log.
        /// </summary>
        public static bool CreateAddChangelistCommand(ILogger log, int reviewId, string scmConnectionParameters, string changelistId, ScmToken scmToken, out string command)
        {
            string scmName = GetScmName( scmToken );
            var strReviewId = reviewId > 0 ? reviewId.ToString() : "new";
            command = $@"--scm {scmName} --no-browser {scmConnectionParameters} addchangelist {strReviewId} {changelistId}";
            return true;
        }

        /// <summary>
        /// Starts the executable directly, without the shell, with command as its argument string.
        /// Hidden runs get no window; visible runs get a normal window and, if asked, are moved to
        /// the monitor that shows the main window. With waitForExit it blocks and succeeds only on
        /// exit code 0; without it, true means only that the process started. Disposing the Process
        /// object does not end a process that is still running.
        /// </summary>
        public static bool ExecuceCCollabCommand(string ccollabFullPath, string command, bool isHidden, bool waitForExit, bool moveToWorkScreen)
        {
            using ( var cCollabProcess = new Process() )
            {
                cCollabProcess.StartInfo.UseShellExecute = false;
                cCollabProcess.StartInfo.FileName = ccollabFullPath;
                if ( isHidden )
                    cCollabProcess.StartInfo.CreateNoWindow = true;
                else
                    cCollabProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                cCollabProcess.StartInfo.Arguments = command;

                if ( !cCollabProcess.Start() )
                    return false;

                if ( moveToWorkScreen && !isHidden )
                {
                    var handle = cCollabProcess.MainWindowHandle;
                    // Finds the screen from the handle of the Visual Studio main window, so the
                    // child window opens beside the IDE.
                    var screen = System.Windows.Forms.Screen.FromHandle( new System.Windows.Interop.WindowInteropHelper( Application.Current.MainWindow ).Handle );
                    WinAPIHelper.MoveToMonitor( cCollabProcess, screen, 5000 );
                }

                if ( waitForExit )
                {
                    cCollabProcess.WaitForExit();
                    return cCollabProcess.ExitCode == 0;
                }
                return true;
            }            
        }
    }
}
