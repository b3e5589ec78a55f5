using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane,
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("d20150bf-e911-4f3a-a9c0-85f64b707be5")]
    public class ReviewSummaryWindow : ToolWindowPane
    {
        /// <summary>
        /// Passes null as the service provider to the MPF base constructor.
        /// </summary>
        public ReviewSummaryWindow()
            : base(null)
        {
            // Icon for the window tab comes from bitmap resource 401, image index 1 in that strip.
            this.BitmapResourceID = 401;
            this.BitmapIndex = 1;
            // A new view is created per pane instance; the package sets its data model and caption
            // after creation.
            this.Content = new RalneRex.Collaborator.ReviewSummaryEditor.ReviewSummaryView();
        }
    }
}
