/*
 * Keeps the extension's environment settings: the path to the client executable, the cache
 * directory for downloaded review content and a get-started flag. The page draws its own window in
 * place of the default property grid. Because it inherits the waitable base page, closing it
 * signals whichever apply or cancel event was set before it opened.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    [Guid("F6F1463E-33D2-40E8-AC4B-12C9B352A29A")]
    public class OptionsEnvironmentPage : BaseWaitableOptionsPage, IEnvironmentOptions, IProfileManager
    {
        private OptionsEnvironmentPageWindow environmentPageWindow;

        private ILogger _log = new Logger(typeof(OptionsEnvironmentPage));

        /// <summary>
        /// This override replaces the standard control of the page with 
        /// the OptionsEnvironmentPageWindow control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // The window is built on first access and reused after that. It gets a
                // back-reference so it can read and write this page's properties.
                if (environmentPageWindow == null)
                {
                    environmentPageWindow = new OptionsEnvironmentPageWindow();
                    environmentPageWindow.EnvironmentPage = this;
                }
                return environmentPageWindow;
            }
        }

        /// <summary>
        /// Tests if client Collaborator exists, if not it automatically search it
        /// and assigns path to found it
        /// </summary>
        public void TrySetClientCcollabFullName()
        {
            // A path that is set but no longer exists counts as missing, so a moved executable is
            // searched for again. The search result is stored and logged whatever it turns out to
            // be.
            if (String.IsNullOrEmpty(ClientCcollabFullPath) || !File.Exists(ClientCcollabFullPath))
            {
                ClientCcollabFullPath = VSHelperUtils.SearchCCollabExe();
                _log.LogInfoMessage(string.Format(Resources.c_msg_SetClientCcollabFullNameAutomatically, ClientCcollabFullPath));
            }
        }

        public string ClientCcollabFullPath { get; set; }

        public string CacheInformationDirectory { get; set; }

        public bool IsGetStartedCompleted { get; set; }

    }
}
