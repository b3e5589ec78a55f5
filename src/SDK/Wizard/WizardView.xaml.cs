/*
 * Code-behind of the wizard window. It swaps the page content and, on load, extends the glass
 * frame down over the title area, falling back to a white background if the DWM library is
 * missing. Once the handle exists it removes the frame icon, and it lets the left button drag the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace RalneRex.Collaborator.SDK.Wizard
{
    public partial class WizardView : Window
    {
        public WizardView()
        {
            InitializeComponent();
        }

        public void SetContent(UIElement content)
        {
            // Clearing first keeps at most one page in the panel; null leaves it empty.
            ContentPanel.Children.Clear();
            if (content != null)
            {
                ContentPanel.Children.Add(content);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IntPtr handle = new WindowInteropHelper(this).Handle;
                HwndSource source = HwndSource.FromHwnd(handle);
                // A transparent composition background lets the extended frame show through the
                // client area.
                source.CompositionTarget.BackgroundColor = Color.FromArgb(0, 0, 0, 0);

                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(handle);
                float dpiX = graphics.DpiX;
                float dpiY = graphics.DpiY;

                WinAPI.MARGINS margins = new WinAPI.MARGINS();
                margins.cxLeftWidth = 0;
                margins.cxRightWidth = 0;
                // The margin is in device pixels: title height in DIPs plus 5, scaled by the
                // horizontal DPI, e.g. 40 at 144 DPI gives 45×1.5 = 67.5, which Convert.ToInt32
                // rounds to 68.
                margins.cyTopHeight = Convert.ToInt32(((int)TitlePanel.ActualHeight + 5) * (dpiX / 96f));
                margins.cyBottomHeight = 0;

                WinAPI.DwmExtendFrameIntoClientArea(source.Handle, ref margins);
            }
            catch (DllNotFoundException)
            {
                // Reached when the DWM library cannot be loaded; a plain background is used
                // instead of glass.
                this.Background = Brushes.White;
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            WinAPIHelper.DisableButtons(this);
        }

        private void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                DragMove();
            }
        }
    }
}
