namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System.Windows.Controls;

    /// <summary>
    /// Content of the developer panel: the files of the user's reviews that are in the open
    /// solution, one DeveloperPanelItemControl each.
    /// </summary>
    public partial class DeveloperPanelView : UserControl
    {
        private readonly DeveloperPanelViewModel _viewModel;

        public DeveloperPanelView(DeveloperPanelViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
        }

        public void SetShowFullPath(bool showFullPath)
        {
            _viewModel.SetShowFullPath(showFullPath);
        }

        public void SetSkipEmptyFilesProperty(bool skipEmptyFiles)
        {
            _viewModel.SetSkipEmptyFilesProperty(skipEmptyFiles);
        }
    }
}
