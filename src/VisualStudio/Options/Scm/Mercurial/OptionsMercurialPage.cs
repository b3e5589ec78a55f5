/*
 * Supplies a Visual Studio options page whose window control is created on first request and then
 * reused.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Mercurial
{
    [Guid("3199FEB4-747B-4D0A-901D-5C0B57368B96")]
    public class OptionsMercurialPage : DialogPage
    {
        private OptionsMercurialPageWindow _mercurialPageWindow;

        /// <summary>
        /// These attributes hide the property from property browsing and designer serialization,
        /// because it returns a control rather than a setting.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window => _mercurialPageWindow ?? (_mercurialPageWindow = new OptionsMercurialPageWindow());
    }
}
