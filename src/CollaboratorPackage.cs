/*
 * Registers the Collaborator package with Visual Studio, together with its tool windows, options
 * pages and menu commands, and serves as the service that opens and closes per-review summary
 * windows. Construction publishes Instance and offers the package itself as
 * SReviewSummaryWindowManager. Initialize then copies the logger and connection options into the
 * shared server session, wires menu commands to their handlers, and subscribes to theme, solution
 * and window-activation events, which Dispose later releases. Review summary windows are
 * tool-window instances keyed by review id, and each is bound to a ReviewDataModel cached per id
 * here. Opening or closing one of them notifies the Review Explorer's view model, and a separate
 * list records which review ids should keep their editor open.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.ReviewExplorer;
using RalneRex.Collaborator.SCM.RTC;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor;
using RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.VisualStudio.Options.Scm;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Git;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Mercurial;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Rtc;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Tfs;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.Wizards;
using RalneRex.Collaborator.SDK.Wizard;
using System.ComponentModel.Design;

namespace RalneRex.Collaborator
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </summary>
    // This attribute tells the registration utility (regpkg.exe) that this class needs
    // to be registered as package.
    [PackageRegistration(UseManagedResourcesOnly = true)]

    // In order to appear in Visual Studio's Help About box, Package must have this attribute
    // set
    [InstalledProductRegistration("#110", "#111", "12.5.12502.0", IconResourceID = 400)]

    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource("Menus.ctmenu", 1)]

    #region Standard toolwindows registration

    // This attribute registers a tool window exposed by this package.
    // It is passed at the VS "Window\Reviews" menu item.
    // The user can choose whether to show this window or not in View/other windows.
    [ProvideToolWindow(typeof(ReviewExplorerWindow),
      Window = GuidList.vsWindowKindSolutionExplorer,
      Style = VsDockStyle.Tabbed)]

    #endregion

    #region ToolWindows registration


    // This attribute registers toolwindow that will dock the review summary in
    // VS window
    [ProvideToolWindow(
                        typeof(ReviewSummaryWindow),
                        MultiInstances = true,
                        Transient = false,
                        DocumentLikeTool = true
                      )]

    // The developer panel, opened by its command and kept across sessions.
    [ProvideToolWindow(typeof(DeveloperPanelWindow))]

    #endregion

    #region Services registration
    // Services are registered with the VS shell.
    [ProvideService(
                        typeof(SReviewSummaryWindowManager)
                  )]
    #endregion

    #region Option pages
    [ProvideOptionPageAttribute(typeof(OptionsConnectionPage),
        "Collaborator", "Connection",
        0, 0, true, new string[] { "Change sample general options (C#)" }
    )]
    [ProvideOptionPageAttribute(typeof(OptionsLoggerPage),
        "Collaborator", "Logger",
        0, 0, true, 0
    )]
    [ProvideOptionPageAttribute(typeof(OptionsEnvironmentPage),
        "Collaborator", "Environment",
        0, 0, true, 0
    )]
    [ProvideOptionPageAttribute(typeof(OptionsViewPage),
        "Collaborator", "View",
        0, 0, true, 0
    )]
    [ProvideOptionPageAttribute(typeof(OptionsScmPage),
        "Collaborator", "SCM",
        0, 0, true, 0
    )]
    [ProvideOptionPageAttribute(typeof(OptionsGitPage),
        @"Collaborator\SCM", "Git",
        0, 0, true, 0
    )]
    [ProvideOptionPageAttribute(typeof(OptionsMercurialPage),
        @"Collaborator\SCM", "Mercurial",
        0, 0, true, 0
    )]
    [ProvideOptionPageAttribute(typeof(OptionsTfsPage),
        @"Collaborator\SCM", "TFS",
        0, 0, true, 0
    )]
    [ProvideOptionPageAttribute(typeof(OptionsRtcPage),
        @"Collaborator\SCM", "RTC",
        0, 0, true, 0
    )]
    #endregion
    [Guid(GuidList.guid_CollaboratorIntegration)]
    public sealed class CollaboratorPackage : Package, IReviewSummaryWindowManager, SReviewSummaryWindowManager
    {
        // Set by the constructor, so it refers to the package once the shell has created it.
        // WizardsManager reaches dialog pages through it, so that code relies on the package
        // already being constructed.
        public static CollaboratorPackage Instance { get; private set; }

        // Logger tagged with this package's type, used for the build report and for failures to
        // create or frame windows.
        private RalneRex.Collaborator.Api.Log.ILogger _log;
        // Text the progress monitor shows while OpenReviewEditor finds or creates a review summary
        // window.
        private const string OPEN_REVIEW_WAIT_MESSAGE = "Please wait while Collaborator opens a review...";
       
        // Data models keyed by review id, filled lazily by GetReviewDataModel. Nothing in this
        // class removes entries, so reopening a review reuses its earlier model. The sorted
        // dictionary keeps the ids in ascending order.
        private readonly IDictionary<int, ReviewDataModel> _reviewDataModels =
                    new SortedDictionary<int, ReviewDataModel>();
        
        // Review ids whose editors should stay open. KeepReviewEditorOpened stores each id at most
        // once, and ShouldKeepReviewEditorOpened only tests membership.
        private readonly IList<int> _reviewIdToKeepOpened = new List<int>();

        /////////////////////////////////////////////////////////////////////////////
        //
        /////////////////////////////////////////////////////////////////////////////
        public CollaboratorPackage()
        {
            // Published first, so anything reached from Initialize or later commands can use
            // CollaboratorPackage.Instance.
            Instance = this;

            // The following AddService call passes a callback instead of an instance, so the
            // service object is produced on first request. It also passes promote as true, so the
            // service is offered through the shell's global container and not only this package's.
            _log = new RalneRex.Collaborator.Api.Log.Logger(this.GetType());

            ((IServiceContainer)this).AddService(typeof(SReviewSummaryWindowManager), 
                CreateReviewSummaryWindowService, true);
        }

        /////////////////////////////////////////////////////////////////////////////
        // Called by the shell once the package is sited: applies the saved options, registers
        // the menu commands and subscribes to the shell's events.
        /////////////////////////////////////////////////////////////////////////////
        protected override void Initialize()
        {
            // Runs before anything else so the base Package completes its own setup before this
            // method requests services.
            base.Initialize();

            // Runs before any command is registered, so the logger switches and session settings
            // from the options pages are in place before the first menu command can fire.
            InitializeDefaultServerCredentials();

            // If the command service is absent, no menu commands are added, but the theme,
            // solution and window events below are still hooked up.
            var commandService = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                // Review Explorer command, which may run the Get Started wizard before showing the
                // explorer. The developer panel command follows with its own command set.
                AddMenuCommand(commandService, GuidList.guidRalneRex_VisualStudioAddinCmdSet,
                    (int)VSCollaboratorConstants.cmdCollaboratorWnd, ShowReviewExplorer);
                AddMenuCommand(commandService, GuidList.guid_OpenCollaboratorDeveloperWindow,
                    (int)VSCollaboratorConstants.cmdCollaboratorDeveloperWnd, ShowDeveloperWindow);

                // The main-menu commands share one command group, and each id maps to a static
                // MainMenuHandler method.
                Guid menuGroup = GuidList.collaborator_vs_toolbar_menu_group;
                AddMenuCommand(commandService, menuGroup,
                    VSCollaboratorConstants.collaborator_menu_add_materials_command_id, MainMenuHandler.AddMaterials_Handler);
                AddMenuCommand(commandService, menuGroup,
                    VSCollaboratorConstants.collaborator_menu_show_scm_options_command_id, MainMenuHandler.ShowScmOptions_Handler);
                AddMenuCommand(commandService, menuGroup,
                    VSCollaboratorConstants.collaborator_menu_launch_configuration_dialog_command_id, MainMenuHandler.ShowConfigurationDialog_Handler);
                AddMenuCommand(commandService, menuGroup,
                    VSCollaboratorConstants.collaborator_menu_show_tool_window_command_id, MainMenuHandler.ShowToolWindow_Handler);

                // Code-editor context-menu commands. Each attaches the same BeforeQueryStatus
                // handler, which runs before the menu is displayed and can change whether the item
                // is visible or enabled.
                Guid editorGroup = GuidList.codeEditor_collaborator_group;
                AddMenuCommand(commandService, editorGroup,
                    VSCollaboratorConstants.codeEditor_collaborator_addDefect_id, CodeEditorPopupMenuHandler.AddDefect_Handler)
                    .BeforeQueryStatus += CodeEditorPopupMenuHandler.MenuCommand_BeforeQueryStatusHandler;
                AddMenuCommand(commandService, editorGroup,
                    VSCollaboratorConstants.codeEditor_collaborator_addComment_id, CodeEditorPopupMenuHandler.AddComment_Handler)
                    .BeforeQueryStatus += CodeEditorPopupMenuHandler.MenuCommand_BeforeQueryStatusHandler;
                AddMenuCommand(commandService, editorGroup,
                    VSCollaboratorConstants.codeEditor_collaborator_openCollaboratorFile_id, CodeEditorPopupMenuHandler.OpenCollaboratorFile_Handler)
                    .BeforeQueryStatus += CodeEditorPopupMenuHandler.MenuCommand_BeforeQueryStatusHandler;
                AddMenuCommand(commandService, editorGroup,
                    VSCollaboratorConstants.codeEditor_collaborator_openUserFile_id, CodeEditorPopupMenuHandler.OpenSolutionFile_Handler)
                    .BeforeQueryStatus += CodeEditorPopupMenuHandler.MenuCommand_BeforeQueryStatusHandler;
            }

            // Static event, removed again in Dispose when disposing is true.
            VSColorTheme.ThemeChanged += VSColorTheme_ThemeChanged;

            // Kept in a field because Dispose needs it to unadvise the solution events sink.
            _solution = GetService(typeof(SVsSolution)) as IVsSolution;
            if (_solution != null)
            {
                _solutionEventsHandler = new SolutionEventsHandler();
                // The returned cookie identifies this subscription. Dispose passes it to
                // UnadviseSolutionEvents and treats zero as not subscribed.
                _solution.AdviseSolutionEvents(_solutionEventsHandler, out _solutionEventsCookie);

                // A solution opened before the package loaded raised no event: list it now.
                object isOpen;
                // The property comes back as an object. Only a successful call that yields boolean
                // true counts as an open solution.
                if (ErrorHandler.Succeeded(_solution.GetProperty((int)__VSPROPID.VSPROPID_IsSolutionOpen, out isOpen))
                    && isOpen is bool && (bool)isOpen)
                {
                    _solutionEventsHandler.OnAfterOpenSolution(null, 0);
                }
            }

            // The events object is kept in a field: the shell stops raising events on it once it
            // is collected.
            var dte = GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
                _windowEvents = dte.Events.WindowEvents;
                // Every window activation in the IDE is forwarded to RtcUtils, and Dispose removes
                // this handler.
                _windowEvents.WindowActivated += RtcUtils.WindowEvents_WindowActivated;
            }
        }

        // Creates an OleMenuCommand for the group and id and adds it to the service. It returns
        // the command so callers can attach BeforeQueryStatus handlers.
        private static OleMenuCommand AddMenuCommand(OleMenuCommandService commandService, Guid commandGroup,
                                                     int commandId, EventHandler handler)
        {
            var command = new OleMenuCommand(handler, new CommandID(commandGroup, commandId));
            commandService.AddCommand(command);
            return command;
        }

        // Hard-coded. The same string appears in the InstalledProductRegistration attribute and in
        // VsClientInformation, so a version change has to touch all three.
        public static string VersionString()
        {
            return "12.5.12502.0";
        }

        // Set in Initialize when the shell supplies a solution service, and used only to advise
        // and unadvise solution events.
        private IVsSolution _solution;
        /////////////////////////////////////////////////////////////////////////////
        //
        /////////////////////////////////////////////////////////////////////////////
        public static string BuildInfo()
        {
            // Builds a multi-line report with one labelled line per value: first the hard-coded
            // version, then the assembly's full name, build number, runtime, processor
            // architecture, trust, GAC flag and location. InitializeDefaultServerCredentials logs
            // it at startup.
            Assembly assembly = null;
            string sInfo = "";

            assembly = Assembly.GetAssembly(typeof(CollaboratorPackage));

            if (assembly != null)
            {
                sInfo += "Version " + VersionString();
                sInfo += Environment.NewLine;

                sInfo += "Assembly: " + assembly.FullName + Environment.NewLine;
                // Build is the third component of the assembly version; an assembly version of
                // 12.5.12502.0 gives 12502.
                sInfo += "Build Number: " + assembly.GetName().Version.Build + Environment.NewLine;
                sInfo += "Runtime: " + assembly.ImageRuntimeVersion + Environment.NewLine;
                sInfo += "Architecture: " + assembly.GetName().ProcessorArchitecture + Environment.NewLine;
                sInfo += "Full Trust: " + assembly.IsFullyTrusted + Environment.NewLine;
                sInfo += "From GAC: " + assembly.GlobalAssemblyCache + Environment.NewLine;
                sInfo += "Location: " + assembly.Location + Environment.NewLine;
            }
            else
            {
                // Returned instead of a partial report, so callers always receive a non-empty
                // string.
                return "Plugin version information is not available";
            }

            return sInfo;
        }

        /////////////////////////////////////////////////////////////////////////////
        //
        /////////////////////////////////////////////////////////////////////////////
        private void InitializeDefaultServerCredentials()
        {
            // Switches each of the five log message types (error, exception, warning, information
            // and debug) on or off from its setting on the Logger options page.
            var loggerPage = GetDialogPage<OptionsLoggerPage>();
            RalneRex.Collaborator.Api.Log.Logger.EnableLoggerType(
                        loggerPage.EnableErrors, RalneRex.Collaborator.Api.Log.LogMessageType.Error);
            RalneRex.Collaborator.Api.Log.Logger.EnableLoggerType(
                        loggerPage.EnableExceptions, RalneRex.Collaborator.Api.Log.LogMessageType.Exception);
            RalneRex.Collaborator.Api.Log.Logger.EnableLoggerType(
                        loggerPage.EnableWarnings, RalneRex.Collaborator.Api.Log.LogMessageType.Warning);
            RalneRex.Collaborator.Api.Log.Logger.EnableLoggerType(
                        loggerPage.EnableInformation, RalneRex.Collaborator.Api.Log.LogMessageType.Information);
            RalneRex.Collaborator.Api.Log.Logger.EnableLoggerType(
                        loggerPage.EnableDebug, RalneRex.Collaborator.Api.Log.LogMessageType.Debug);
            
            // Writes the plugin name and the whole BuildInfo report as a single information
            // message.
            _log.LogInfoMessage(string.Format("{0} - {1}"
                      , Resources.c_name_CollaboratorPlugin
                      , BuildInfo()));

            OptionsConnectionPage page = GetDialogPage<OptionsConnectionPage>();

            // The session object is shared through Server.Instance. Copying the Connection page
            // values into it here gives code that later reads the session the saved endpoint,
            // credentials and proxy settings.
            RalneRex.Collaborator.Api.ISessionInfo sessionInfo = RalneRex.Collaborator.Api.Server.Instance.SessionInfo;
            sessionInfo.ServerURL = page.GetSelectedEndpoint();
            sessionInfo.UserName = page.UserName;
            sessionInfo.UserPassword = page.UserPassword;
            sessionInfo.UseProxy = page.UseProxy;
            sessionInfo.ProxyHost = page.ProxyHost;
            sessionInfo.ProxyPort = page.ProxyPort;
            sessionInfo.ProxyLogin = page.ProxyLogin;
            sessionInfo.ProxyPassword = page.ProxyPassword;

            // Client identity comes from the VsClientInformation singleton: build 12502, the
            // package GUID and the same version literal as VersionString.
            VsClientInformation clientInformation = VsClientInformation.Instance;
            sessionInfo.ClientBuild = clientInformation.Build;
            sessionInfo.ClientGuid = clientInformation.Guid;
            sessionInfo.ClientVersion = clientInformation.Version;
        }

        /////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Shows or creates a review explorer pane
        /// </summary>
        public bool ShowReviewExplorerToolWindow()
        {
            // Instance id 0 makes the Review Explorer a single window, found if it already exists
            // and created otherwise.
            var reviewExplorerPane = FindToolWindow(typeof(ReviewExplorerWindow), 0, false);
            if (reviewExplorerPane == null)
            {
                reviewExplorerPane = (ToolWindowPane)CreateToolWindow(typeof(ReviewExplorerWindow), 0);

                // Returns false only when creation fails. A failing Show call throws through
                // ThrowOnFailure instead.
                if (reviewExplorerPane == null)
                {
                    _log.LogError("Failed to create a Review Explorer pane");
                    return false;
                }
            }

            ErrorHandler.ThrowOnFailure(
                        ((IVsWindowFrame)reviewExplorerPane.Frame).Show());

            return true;
        }

        private void ShowReviewExplorer(object sender, EventArgs e)
        {
            IEnvironmentOptions options = OptionsManager.Instance.EnvironmentOptions;
            // The Get Started wizard runs only until it has been completed once, and a true result
            // marks it completed. The explorer is shown whether or not the wizard ran or
            // succeeded.
            if (!options.IsGetStartedCompleted && WizardsManager.RunGetStartedWizard(true))
            {
                options.IsGetStartedCompleted = true;
            }

            ShowReviewExplorerToolWindow();
        }
        
        private void ShowDeveloperWindow(object sender, EventArgs eventArgs)
        {
            // Same find-or-create pattern as the Review Explorer, with instance id 0. If creation
            // fails, the failure is logged and the command does nothing more.
            var topLevelWindow = FindToolWindow(typeof(DeveloperPanelWindow), 0, false);
            if (topLevelWindow == null)
            {
                topLevelWindow = (ToolWindowPane)CreateToolWindow(typeof(DeveloperPanelWindow), 0);

                if (topLevelWindow == null)
                {
                    _log.LogError("Failed to create a developer pane");
                    return;
                }
            }

            ErrorHandler.ThrowOnFailure(
                        ((IVsWindowFrame)topLevelWindow.Frame).Show());
        }

        /////////////////////////////////////////////////////////////////////////////
        //
        /////////////////////////////////////////////////////////////////////////////
        private void VSColorTheme_ThemeChanged(ThemeChangedEventArgs e)
        {
            // Forwards the shell's theme change to ColorThemeManager, so subscribers to its event
            // are notified.
            ColorThemeManager.ThemeChangedFireEvent();
        }

        // Typed wrapper over Package.GetDialogPage. The page is requested by the same type it is
        // cast to, so the cast holds. WizardsManager reaches it through Instance.
        internal TOptionsPage GetDialogPage<TOptionsPage>() where TOptionsPage : DialogPage
        {
            return (TOptionsPage)GetDialogPage(typeof(TOptionsPage));
        }

        ////////////////////////////////////////////////////////////////////////////
        private object CreateReviewSummaryWindowService(IServiceContainer container, Type serviceType)
        {
            // Service callback: the package itself is the SReviewSummaryWindowManager service. It
            // is returned only for this package's container and that exact service type; every
            // other request gets null.
            if (container != this) { return null; }

            if (typeof(SReviewSummaryWindowManager) == serviceType) { return this; }

            return null;
        }

        private void InitializeSummaryView(ToolWindowPane reviewSummaryPane, int reviewId)
        {
            // Binds the pane's ReviewSummaryView to the cached data model for the review, then
            // titles the frame, for example "Review #42" for id 42. OpenReviewEditor calls this
            // only when it has just created the pane.
            var reviewSummaryView = reviewSummaryPane.Content as RalneRex.Collaborator.ReviewSummaryEditor.ReviewSummaryView;

            var reviewDataModel = GetReviewDataModel(reviewId);

            reviewSummaryView.DataModel = reviewDataModel;

            // Without a frame the view keeps its data model, but no caption is set.
            var frame = reviewSummaryPane.Frame as IVsWindowFrame;
            if (frame == null)
            {
                _log.LogError("Failed to find the window frame for Review #" + reviewId);
                return;
            }

            frame.SetProperty((int)__VSFPROPID.VSFPROPID_Caption, "Review #" + reviewId);   
        }

        ////////////////////////////////////////////////////////////////////////////
        // Opens SummaryViewWindow for a particular review
        ////////////////////////////////////////////////////////////////////////////
        public void OpenReviewEditor(int reviewId)
        {
            // Nothing is opened unless the connection check passes.
            if (!CCollabHelper.VerifyConnection(null))
            {
                return;
            }

            // The progress monitor is shown before the window lookup and hidden in the finally
            // block, so it also closes on the early return or when an exception is thrown.
            RalneRex.Collaborator.Api.IProgressMonitor progressMonitor =
                new RalneRex.Collaborator.Api.ProgressMonitor(Resources.c_title_Generic, false);
            progressMonitor.WaitMessage = OPEN_REVIEW_WAIT_MESSAGE;
            progressMonitor.Show();
            
            try
            {
                // The review id is used as the tool-window instance id, so each review has at most
                // one summary window while several reviews can be open at once. An existing window
                // is only shown again and keeps its data model.
                var reviewSummaryPane = FindToolWindow(typeof(ReviewSummaryWindow), reviewId, false);
                if (reviewSummaryPane == null)
                {
                    reviewSummaryPane = (ToolWindowPane)CreateToolWindow(typeof (ReviewSummaryWindow), reviewId);

                    if (reviewSummaryPane == null)
                    {
                        _log.LogError("Failed to create the view for Review #" + reviewId);
                        return;
                    }

                    InitializeSummaryView(reviewSummaryPane, reviewId);
                }

                ((IVsWindowFrame)reviewSummaryPane.Frame).Show();
                
            }
            finally
            {
                progressMonitor.Hide();
            }
            
            // Reached only after a window was found or created. If the Review Explorer is open,
            // its view model is told which review was opened; this cast assumes its DataContext is
            // a ReviewExplorerViewModel.
            var reviewExplorerPane = FindToolWindow(typeof (ReviewExplorerWindow), 0, false);
            if (reviewExplorerPane != null)
            {
                var reviewExplorerViewModel =
                    (ReviewExplorerViewModel)((FrameworkElement)reviewExplorerPane.Content).DataContext;

                reviewExplorerViewModel.OnOpenReviewEditor(reviewId);
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        // Closes SummaryViewWindow for a particular review
        ////////////////////////////////////////////////////////////////////////////
        public void CloseReviewEditor(int reviewId)
        {
            // Closing tolerates absence: a missing summary window or explorer is simply skipped.
            // The review's data model stays in the cache.
            var reviewSummaryPane = FindToolWindow(typeof(ReviewSummaryWindow), reviewId, false);

            if (reviewSummaryPane != null)
            {
                var frame = (IVsWindowFrame) reviewSummaryPane.Frame;
                frame.CloseFrame(0x10100u);
            }

            // Whether or not a summary window was found, an open Review Explorer has its view
            // model invalidated.
            var reviewExplorerPane = FindToolWindow(typeof(ReviewExplorerWindow), 0, false);
            if (reviewExplorerPane != null)
            {
                var reviewExplorerViewModel = (BaseViewModel)((FrameworkElement)reviewExplorerPane.Content).DataContext;
                reviewExplorerViewModel.Invalidate();
            }
        }

        // Adds or removes the id. Repeating either call changes nothing, so the list never holds
        // duplicates.
        public void KeepReviewEditorOpened(int reviewId, bool shouldKeep)
        {
            if (shouldKeep)
            {
                if (!_reviewIdToKeepOpened.Contains(reviewId))
                    _reviewIdToKeepOpened.Add(reviewId);
            }
            else
            {
                if (_reviewIdToKeepOpened.Contains(reviewId))
                    _reviewIdToKeepOpened.Remove(reviewId);
            }
        }

        public bool ShouldKeepReviewEditorOpened(int reviewId)
        {
            return _reviewIdToKeepOpened.Contains(reviewId);
        }

        //////////////////////////////////////////////////////////////////////////////
        // Returns the ReviewDataModel for particular review
        //////////////////////////////////////////////////////////////////////////////
        public ReviewDataModel GetReviewDataModel(int reviewId)
        {
            // Lazily creates one ReviewDataModel per id. The first call for id 42 adds a new
            // model, and every later call for 42 returns that same instance, so every caller
            // asking for a review shares its state.
            if (!_reviewDataModels.ContainsKey(reviewId))
            {
                var dataModel = new ReviewDataModel(reviewId);

                _reviewDataModels.Add(reviewId, dataModel);
            }

            return _reviewDataModels[reviewId];
        }


        ////////////////////////////////////////////////////////////////////////////
        //
        ////////////////////////////////////////////////////////////////////////////
        protected override void Dispose(bool disposing)
        {
            // Solution events are unadvised whenever the cookie is nonzero, even when disposing is
            // false. Resetting the cookie to zero makes a repeated Dispose skip this call.
            if (_solutionEventsCookie != 0)
            {
                _solution.UnadviseSolutionEvents(_solutionEventsCookie);
                _solutionEventsCookie = 0;
            }
            _solutionEventsHandler = null;

            // The theme and window-activation handlers are removed only on an explicit dispose.
            if (disposing)
            {
                VSColorTheme.ThemeChanged -= VSColorTheme_ThemeChanged;
                if (_windowEvents != null)
                {
                    _windowEvents.WindowActivated -= RtcUtils.WindowEvents_WindowActivated;
                    _windowEvents = null;
                }
            }

            base.Dispose(disposing);
        }

        // Solution events sink registered in Initialize and dropped in Dispose.
        private SolutionEventsHandler _solutionEventsHandler;
        // Zero means no solution events subscription is active.
        private uint _solutionEventsCookie;
        // Unsubscribed and cleared in Dispose.
        private EnvDTE.WindowEvents _windowEvents;
    }
}
