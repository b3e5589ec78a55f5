/*
 * A lazily created single handler whose OnReviewsChanged rebuilds the developer panel from the
 * current solution and review files through the shared view model.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    class ReviewEventsHandler
    {
        static ReviewEventsHandler _reviewEventsHandler;

        public static ReviewEventsHandler Instance
        {
            get
            {
                if (_reviewEventsHandler == null)
                {
                    _reviewEventsHandler = new ReviewEventsHandler();
                }

                return _reviewEventsHandler;
            }
        }

        public void OnReviewsChanged()
        {
            ReviewFilesManager manager = ReviewFilesManager.Instance;

            DeveloperPanelViewModel.Instance.UpdateReviewItems();
        }
    }
}
