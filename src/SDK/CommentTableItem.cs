/*
 * Holds one review comment summary together with a link to the item before it, so items form a
 * chain that can be walked backward.
 */
using Json = RalneRex.Collaborator.Api.Json;

namespace RalneRex.Collaborator.SDK
{
    #region CommentTableItem
    public class CommentTableItem
    {
        private CommentTableItem _previousItem;
        private Json.Review.CommentSummary _commentSummary;

        public CommentTableItem PreviousItem
        {
            get { return _previousItem; }
        }

        public Json.Review.CommentSummary CommentSummary
        {
            get { return _commentSummary; }
        }

        /// <summary>
        /// A null previousItem leaves PreviousItem null, which ends the backward chain.
        /// </summary>
        public CommentTableItem(CommentTableItem previousItem,Json.Review.CommentSummary commentSummary)
        {
            _previousItem = previousItem;
            _commentSummary = commentSummary;
        }
    }
    #endregion    
}
