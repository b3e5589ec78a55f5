namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel.Design;
    using Microsoft.Win32;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.Shell;
    using RalneRex.Collaborator.SDK;
    using RalneRex.Collaborator.Api.Log;

    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("8B423E4C-4E93-4ED9-972E-20CA5D8B4209")]
    public class DeveloperPanelWindow : ToolWindowPane
    {
        private ReviewDeveloperModel _reviewDeveloperModel;
        DeveloperPanelView _developerPanelView;

        /// <summary>
        /// Standard constructor for the tool window.
        /// </summary>
        public DeveloperPanelWindow() :
            base(null)
        {
            // Set the window title reading it from the resources.
            this.Caption = Resources.c_title_DeveloperPanel;
            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the offset in the bitmap strip. Each image in
            // the strip being 16x16.
            this.BitmapResourceID = 401;
            this.BitmapIndex = 1;
            _reviewDeveloperModel = new ReviewDeveloperModel();
            // Review data model at index 0 from the summary-window manager service; the cast
            // result is used directly, so the service must be registered.
            _reviewDeveloperModel.DataModel = (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager).GetReviewDataModel(0);
            // The view shares the singleton view model, so option changes reach every place that
            // uses it.
            _developerPanelView = new DeveloperPanelView(DeveloperPanelViewModel.Instance);
            this.Content = _developerPanelView;
        }

        public void SetShowFullPathProperty(bool showFullPath)
        {
            _developerPanelView.SetShowFullPath(showFullPath);
        }

        public void SetSkipEmptyFilesProperty(bool skipEmptyFiles)
        {
            _developerPanelView.SetSkipEmptyFilesProperty(skipEmptyFiles);
        }
    }
}
