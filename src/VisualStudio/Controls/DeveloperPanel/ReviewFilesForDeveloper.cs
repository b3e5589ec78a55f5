/*
 * Mirrors the files of one review together with their defect and comment counts. The constructor
 * loads the review's data model and syncs once. Each UpdateFiles call reads the review summary and
 * counts conversation states per file. It adds files not yet known, updates changed counts and
 * passes both kinds of change to ReviewFilesManager. It then drops local files that have left the
 * summary. Files are keyed by normalized path, and the boolean result tells ReviewDeveloperModel
 * whether the panel needs a rebuild.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System.Collections.Generic;
    using System.IO;
    using RalneRex.Collaborator.Api.Json.Review;
    using RalneRex.Collaborator.Api.Log;
    using RalneRex.Collaborator.Api.Utils;
    using RalneRex.Collaborator.SDK;
    using RalneRex.Collaborator.VisualStudio.Utils;

    class ReviewFilesForDeveloper
    {
        int _reviewId;
        RalneRex.Collaborator.SDK.ReviewDataModel _reviewDataModel;
        List<ReviewFileItem> _reviewFiles = new List<ReviewFileItem>();

        public ReviewFilesForDeveloper(int reviewId)
        {
            _reviewId = reviewId;
            _reviewDataModel = CollaboratorPackage.Instance.GetReviewDataModel(_reviewId);

            UpdateFiles();
        }

        /// <summary>
        /// Uses an exact ordinal comparison on normalized paths, unlike the case-insensitive match
        /// in ReviewFiles.
        /// </summary>
        private bool FindLocalFullPathItem(string fullPath, out ReviewFileItem resultReviewFileItem)
        {
            resultReviewFileItem = null;
            foreach (ReviewFileItem reviewFile in _reviewFiles)
            {
                if (string.Equals(fullPath, reviewFile.FullPath))
                {
                    resultReviewFileItem = reviewFile;
                    return true;
                }
            }
            return false;
        }

        private bool FindRemoteFullPathItem(string fullPath)
        {
            // Calls GetReviewSummary on every call, so the removal pass in UpdateFiles requests
            // the summary once per tracked file.
            var reviewSummary = _reviewDataModel.GetReviewSummary(_reviewId, true);

            foreach (ScmMaterials scmMaterial in reviewSummary.scmMaterials)
            {
                foreach (ReviewSummaryFile file in scmMaterial.consolidatedChangelist.reviewSummaryFiles)
                {
                    // Normalized the same way UpdateFiles stores FullPath, so the two strings can
                    // be compared directly.
                    string currentPath = PathHelper.NormalizePath(file.path, true);
                    if (string.Equals(fullPath, currentPath))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// States are compared ignoring case, and any other state is not counted. For conversations
        /// in states DEFECT_OPEN, chatting, DEFECT_FIXED and DEFECT_OPEN, the result is 2 opened, 1
        /// fixed and 1 comment.
        /// </summary>
        private void GetFileDefectInformation(ReviewSummaryFile reviewFile, out int openedDefects, out int fixedDefects, out int comments)
        {
            openedDefects = 0;
            fixedDefects = 0;
            comments = 0;
            for (int i = 0, count = reviewFile.conversationSummarys.Count; i < count; i++)
            {
                string defectState = reviewFile.conversationSummarys[i].state;
                if (string.Equals(defectState, "DEFECT_OPEN", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    openedDefects++;
                }
                else if (string.Equals(defectState, "DEFECT_FIXED", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    fixedDefects++;
                }
                else if (string.Equals(defectState, "CHATTING", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    comments++;
                }
            }
        }

        public bool UpdateFiles()
        {
            bool result = false;
            var reviewSummary = _reviewDataModel.GetReviewSummary(_reviewId, true);
            foreach (ScmMaterials scmMaterial in reviewSummary.scmMaterials)
            {
                foreach (ReviewSummaryFile file in scmMaterial.consolidatedChangelist.reviewSummaryFiles)
                {
                    int openedDefects, fixedDefects, comments;
                    GetFileDefectInformation(file, out openedDefects, out fixedDefects, out comments);
                    
                    string currentPath = PathHelper.NormalizePath(file.path, true);
                    ReviewFileItem localReviewFile = null;
                    if (!FindLocalFullPathItem(currentPath, out localReviewFile))
                    {
                        result = true;
                        ReviewFileItem reviewFileItem = new ReviewFileItem();
                        reviewFileItem.FullPath = currentPath;
                        // FileName is only the last segment of the raw path, normalized like
                        // FullPath; FileId takes the file's latest version id.
                        reviewFileItem.FileName = PathHelper.NormalizePath(Path.GetFileName(file.path), true);
                        reviewFileItem.ReviewId = _reviewId;
                        reviewFileItem.FileId = file.latestVersionId;
                        reviewFileItem.OpenedDefectsCount = openedDefects;
                        reviewFileItem.FixedDefectsCount = fixedDefects;
                        reviewFileItem.CommentsCount = comments;
                        _reviewFiles.Add(reviewFileItem);
                        // The same instance goes into both lists, so later count changes made to
                        // it are also seen through ReviewFilesManager.
                        ReviewFilesManager.Instance.AddFile(_reviewId, reviewFileItem);
                    }
                    else if (localReviewFile.OpenedDefectsCount != openedDefects ||
                            localReviewFile.FixedDefectsCount != fixedDefects ||
                            localReviewFile.CommentsCount != comments)
                    {
                        // The counts differ from the last sync, so the local item is overwritten
                        // and the change is passed on.
                        result = true;
                        localReviewFile.OpenedDefectsCount = openedDefects;
                        localReviewFile.FixedDefectsCount = fixedDefects;
                        localReviewFile.CommentsCount = comments;
                        ReviewFilesManager.Instance.ChangeFileAttributes(_reviewId, localReviewFile);
                    }
                }
            }

            // Walking backward lets RemoveAt run without shifting entries that have not been
            // visited yet.
            for (int index = _reviewFiles.Count - 1; index >= 0; index--)
            {
                var item = _reviewFiles[index];
                if (!FindRemoteFullPathItem(item.FullPath))
                {
                    result = true;
                    _reviewFiles.RemoveAt(index);
                }
            }
            // True when any file was added, changed or removed; a pass that finds no differences
            // returns false.
            return result;
        }
    }
}
