/*
 * Plain data for one row of the developer panel: file name, path and link text, review and file
 * ids, the alternate-row flag and defect and comment counts.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    public class DeveloperItem
    {
        public int ReviewId { get; set; }
        public int FileId { get; set; }
        public string FileName { get; set; }
        public string FullFilePath { get; set; }
        public string LinkText { get; set; }
        public bool Odd { get; set; }
        public int OpenedDefectsCount { get; set; }
        public int FixedDefectsCount { get; set; }
        public int CommentsCount { get; set; }
    }
}
