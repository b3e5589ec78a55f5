/*
 * Supplies an options page whose UI is an OptionsRtcPageWindow, built the first time the page's
 * window is requested.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Rtc
{
    [Guid("531521BC-E3E8-40E4-A20B-B47DA456508B")]
    public class OptionsRtcPage : DialogPage
    {

        private OptionsRtcPageWindow _rtcPageWindow;

        /// <summary>
        /// Hidden from property browsing and designer serialization, so the window is not treated
        /// as a setting.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override IWin32Window Window
        {
            get
            {
                // Created once and reused, so every later request returns the same window.
                if (_rtcPageWindow == null)
                {
                    _rtcPageWindow = new OptionsRtcPageWindow();
                }
                return _rtcPageWindow;
            }
        }
    }
}
