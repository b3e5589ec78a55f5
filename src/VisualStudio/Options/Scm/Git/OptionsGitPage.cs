/*
 * Defines a Visual Studio options page holding one Git setting, whether to use the commit
 * verifier, which defaults to true. Its Windows Forms window is built lazily on first access.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Git
{
    [Guid("0FD42389-0943-4163-A7CA-FA97EA84640D")]
    public class OptionsGitPage : DialogPage, IGitScmOptions, Microsoft.VisualStudio.Shell.IProfileManager
    {
        private OptionsGitPageWindow _gitPageWindow = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // The window is created only on first access, and the same instance is returned on
                // every later call.
                if (_gitPageWindow == null)
                {
                    _gitPageWindow = new OptionsGitPageWindow();
                    // The back-reference is assigned before Initialize runs, so the window is
                    // already linked to this page when it initializes.
                    _gitPageWindow.OptionsGitPage = this;
                    _gitPageWindow.Initialize();
                }
                return _gitPageWindow;
            }
        }

        /// <summary>
        /// The attribute and the initializer both give true, so they agree on the default.
        /// </summary>
        [DefaultValueAttribute(true)]
        public bool UseCommitVerifier { get; set; } = true;
    }
}
