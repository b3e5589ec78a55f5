/*
 * A Visual Studio options page for TFS settings. It builds its WinForms window lazily, links the
 * window back to itself, and exposes a ShowOnlyCurrentUserData setting that defaults to true.
 */
using Microsoft.VisualStudio.Shell;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Tfs
{
    [Guid("897F1E84-B405-4ECA-843F-D093C28BBF5C")]
    public class OptionsTfsPage : DialogPage, ITfsScmOptions, IProfileManager
    {
        private OptionsTfsPageWindow _tfsPageWindow;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // The window is created and initialized on the first request, and every later
                // request returns that same instance.
                if (_tfsPageWindow == null)
                {
                    _tfsPageWindow = new OptionsTfsPageWindow();
                    _tfsPageWindow.OptionPage = this;
                    _tfsPageWindow.Initialize();
                }
                return _tfsPageWindow;
            }
        }

        /// <summary>
        /// DefaultValue only informs designers and settings persistence about the default; the
        /// initializer gives the property that value.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowOnlyCurrentUserData { get; set; } = true;
    }
}
