/*
 * One file under review: its review and file ids, its name and full path, and its defect and
 * comment counts.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    public class ReviewFileItem
    {
        public string FileName { get; set; }
        public string FullPath { get; set; }
        public int FileId { get; set; }
        public int ReviewId { get; set; }
        public int OpenedDefectsCount { get; set; }
        public int FixedDefectsCount { get; set; }
        public int CommentsCount { get; set; }

        /// <summary>
        /// Copies only the three counts and leaves the ids, name and path unchanged.
        /// </summary>
        public void UpdateAttributes(ReviewFileItem reviewFileItem)
        {
            OpenedDefectsCount = reviewFileItem.OpenedDefectsCount;
            FixedDefectsCount = reviewFileItem.FixedDefectsCount;
            CommentsCount = reviewFileItem.CommentsCount;
        }
    }
}
