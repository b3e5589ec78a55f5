using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm
{
    /// <summary>
    /// SCM settings page: the default SCM configuration file, chosen in OptionsScmPageWindow, and
    /// whether the open solution's folder is the local SCM directory.
    /// </summary>
    [Guid("6B0F7C1D-2E4A-4B8C-9D3E-5F6A7B8C9D0E")]
    public class OptionsScmPage : DialogPage, IScmOptions, IProfileManager
    {
        private OptionsScmPageWindow _scmPageWindow;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // The page must be set before Initialize, which reads it.
                if (_scmPageWindow == null)
                {
                    _scmPageWindow = new OptionsScmPageWindow();
                    _scmPageWindow.OptionPage = this;
                    _scmPageWindow.Initialize();
                }
                return _scmPageWindow;
            }
        }

        /// <summary>
        /// Name, without extension, of the SCM configuration file the upload wizard uses; empty for
        /// automatic detection.
        /// </summary>
        public string DefaultConfigurationFileName { get; set; }

        public bool UseOpenSolutionPath { get; set; }

        /// <summary>
        /// Rereads the configuration files after an SCM page has written one.
        /// </summary>
        public void RefreshConfigurations()
        {
            if (_scmPageWindow != null)
            {
                _scmPageWindow.RefreshConfigurationsList();
            }
        }
    }
}
