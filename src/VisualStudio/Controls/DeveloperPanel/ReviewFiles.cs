/*
 * Holds one review's file items in the order they were added and lets their counts be refreshed by
 * path.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System;
    using System.Collections.Generic;

    class ReviewFiles
    {
        List<ReviewFileItem> _reviewFiles = new List<ReviewFileItem>();

        public void AddFileItem(ReviewFileItem fileItem)
        {
            _reviewFiles.Add(fileItem);
        }

        public void ChangeFileAttributes(ReviewFileItem fileItem)
        {
            foreach (ReviewFileItem reviewFile in _reviewFiles)
            {
                // Compares full paths ignoring case under the current culture. Only the first
                // match is updated, and an unknown path changes nothing.
                if (string.Equals(reviewFile.FullPath, fileItem.FullPath, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    reviewFile.UpdateAttributes(fileItem);
                    return;
                }
            }
        }

        public List<ReviewFileItem> GetItems()
        {
            // Returns the internal list itself, so callers see later additions.
            return _reviewFiles;
        }
    }
}
