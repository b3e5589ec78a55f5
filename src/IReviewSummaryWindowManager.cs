/*
 * COM-visible contract, keyed by review ID, for opening and closing review editors, for setting
 * and reading a keep-open flag, and for fetching each review's data model.
 */
using System.Runtime.InteropServices;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator
{
    [Guid( "b72792de-470c-4de8-9eb5-24fecc7171cc" )]
    [ComVisible( true )]
    public interface IReviewSummaryWindowManager
    {
        void OpenReviewEditor( int reviewId );
        void CloseReviewEditor( int reviewId );
        void KeepReviewEditorOpened( int reviewId, bool shouldKeep );
        bool ShouldKeepReviewEditorOpened( int reviewId );
        ReviewDataModel GetReviewDataModel( int reviewId );
    }
}
