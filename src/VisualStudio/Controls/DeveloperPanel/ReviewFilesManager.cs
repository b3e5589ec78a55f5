/*
 * A lazily created store of review file items grouped by review id. Per-review trackers add files
 * here and change their counts here. The developer panel reads the flattened list to build its
 * rows.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System.Collections.Generic;

    class ReviewFilesManager
    {
        SortedDictionary<int, ReviewFiles> _reviewInformation = new SortedDictionary<int, ReviewFiles>();
        static ReviewFilesManager _reviewFilesManager;

        public static ReviewFilesManager Instance
        {
            get
            {
                if (_reviewFilesManager == null)
                {
                    _reviewFilesManager = new ReviewFilesManager();
                }

                return _reviewFilesManager;
            }
        }

        public void AddFile(int reviewId, ReviewFileItem fileItem)
        {
            // A review's group is created when its first file is added.
            if(!_reviewInformation.ContainsKey(reviewId))
            {
                _reviewInformation.Add(reviewId, new ReviewFiles());
            }

            _reviewInformation[reviewId].AddFileItem(fileItem);
        }

        public void ChangeFileAttributes(int reviewId, ReviewFileItem fileItem)
        {
            if (!_reviewInformation.ContainsKey(reviewId))
            {
                // Updates for a review that has no files stored yet are ignored.
                return;
            }

            _reviewInformation[reviewId].ChangeFileAttributes(fileItem);
}

        public List<ReviewFileItem> GetItems()
        {
            // Builds a new list on each call, in ascending review id order, holding the same item
            // instances as the stored groups.
            List<ReviewFileItem> result = new List<ReviewFileItem>();
            foreach (int reviewKey in _reviewInformation.Keys)
            {
                var item = _reviewInformation[reviewKey];
                result.AddRange(item.GetItems());
            }
            return result;
        }
    }
}
