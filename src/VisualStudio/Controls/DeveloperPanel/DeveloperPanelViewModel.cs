/*
 * Builds the developer panel's row list by pairing solution files with files under review. A
 * change to the solution files, the review files or either view option calls UpdateItems.
 * UpdateItems clears the bound observable collection, rebuilds it from SolutionFilesManager and
 * ReviewFilesManager, and then refreshes the file-count caption. A single lazily created instance
 * is used by the tool window and the review models. The display flags are read as each row is
 * built, so rows reflect a flag change only after a rebuild.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using RalneRex.Collaborator.Api.Log;
    using RalneRex.Collaborator.Api.Utils;
    using System.IO;
    using RalneRex.Collaborator.VisualStudio.Options;
    using RalneRex.Collaborator.VisualStudio.Utils;

    public class DeveloperPanelViewModel : INotifyPropertyChanged
    {
        private static DeveloperPanelViewModel _developerPanelViewModel;

        public static DeveloperPanelViewModel Instance
        {
            get
            {
                // Created on first access. Applying the two saved options triggers a full rebuild
                // each time, so the list is filled twice before the first caller gets the
                // instance.
                if (_developerPanelViewModel == null)
                {
                    _developerPanelViewModel = new DeveloperPanelViewModel();
                    // The saved view options are applied on first creation.
                    OptionsViewPage viewPage = CollaboratorPackage.Instance.GetDialogPage<OptionsViewPage>();
                    _developerPanelViewModel.SetShowFullPath(viewPage.ShowFullPath);
                    _developerPanelViewModel.SetSkipEmptyFilesProperty(viewPage.SkipEmptyFiles);
                }

                return _developerPanelViewModel;
            }
        }

        /// <summary>
        /// Read by AddItem and UpdateItems at build time, so every change to them is followed by a
        /// rebuild.
        /// </summary>
        private bool _showFullPath;
        private bool _skipEmptyFiles;
        private Logger _log = new Logger(typeof(DeveloperPanelViewModel));

        /// <summary>
        /// Bound by the view; UpdateItems and Clear mutate this same instance in place rather than
        /// replacing it.
        /// </summary>
        private ObservableCollection<DeveloperItem> _developerPanelItems = new ObservableCollection<DeveloperItem>();
        public ObservableCollection<DeveloperItem> DeveloperPanelItems
        {
            get
            {
                return _developerPanelItems;
            }

            set
            {
                _developerPanelItems = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _itemsCountString = String.Empty;
        public string ItemsCountCaption
        {
            get
            {
                return _itemsCountString;
            }
            set
            {
                _itemsCountString = value;
                OnPropertyChanged("ItemsCountCaption");
            }
        }

        public Visibility ShowFullPathVisibility
        {
            get
            {
                // Derived from _showFullPath. An assignment only raises the notification so
                // bindings re-read this getter; the assigned value itself is not stored.
                return _showFullPath ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                OnPropertyChanged("ShowFullPathVisibility");
            }
        }

        public Visibility SkipEmptyFilesVisibility
        {
            get
            {
                return _skipEmptyFiles ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                OnPropertyChanged("SkipEmptyFilesVisibility");
            }
        }

        public DeveloperPanelViewModel()
        {
        }

        public void Clear()
        {
            _developerPanelItems.Clear();
        }

        private void AddItem(string fullPath, ReviewFileItem reviewFileItem)
        {
            DeveloperItem item = new DeveloperItem();

            item.FileName = Path.GetFileName(fullPath);
            item.FullFilePath = fullPath;
            item.LinkText = _showFullPath ? item.FullFilePath : item.FileName;
            // Odd is decided before the add. The first row (index 0) is therefore Odd, and so are
            // rows 2, 4 and so on; the shading depends only on position.
            item.Odd = _developerPanelItems.Count % 2 == 0;
            item.ReviewId = reviewFileItem.ReviewId;
            item.FileId = reviewFileItem.FileId;
            item.OpenedDefectsCount = reviewFileItem.OpenedDefectsCount;
            item.FixedDefectsCount = reviewFileItem.FixedDefectsCount;
            item.CommentsCount = reviewFileItem.CommentsCount;
            _developerPanelItems.Add(item);
        }

        /// <summary>
        /// Returns false with developerItem left null when no row matches, including when the list
        /// is empty.
        /// </summary>
        public bool FindItemEndsWith(string neededString, out DeveloperItem developerItem)
        {
            developerItem = null;
            foreach (var item in this.DeveloperPanelItems)
            {
                string currentPath = PathHelper.NormalizePath(item.FullFilePath, true);
                // Suffix match on whole path segments of normalized paths; a short stored path such
                // as "a.cs" matches "dir/a.cs" but not "dir/ba.cs". The first match in list order wins.
                if (!String.IsNullOrEmpty(currentPath) && EndsWithPath(PathHelper.NormalizePath(neededString, true), currentPath))
                {
                    developerItem = item;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each side prefers its normalized full path and falls back to its name. They match when
        /// either path ends with the other on a segment boundary, so normalized "c:/src/proj/a.cs"
        /// and "proj/a.cs" match in either role. An empty side never matches.
        /// </summary>
        private bool CompareSolutionAndReviewItems(SolutionFileItem solutionItem, ReviewFileItem reviewFileItem)
        {
            string normalizedPath1 = solutionItem.NormilizeName;
            if (!String.IsNullOrEmpty(solutionItem.FullPath))
            {
                normalizedPath1 = PathHelper.NormalizePath(solutionItem.FullPath, true);
            }

            string normalizedPath2 = PathHelper.NormalizePath(reviewFileItem.FileName, true);
            if (!String.IsNullOrEmpty(reviewFileItem.FullPath))
            {
                normalizedPath2 = PathHelper.NormalizePath(reviewFileItem.FullPath, true);
            }
            if (String.IsNullOrEmpty(normalizedPath1) || String.IsNullOrEmpty(normalizedPath2))
            {
                return false;
            }
            return EndsWithPath(normalizedPath1, normalizedPath2) || EndsWithPath(normalizedPath2, normalizedPath1);
        }

        /// <summary>
        /// True when suffix ends path and either covers all of it or is preceded by a slash or
        /// backslash. For path "src/ba.cs" and suffix "a.cs" the preceding character is 'b', so the
        /// result is false; for "src/a.cs" it is '/', so the result is true.
        /// </summary>
        private static bool EndsWithPath(string path, string suffix)
        {
            if (!path.EndsWith(suffix))
            {
                return false;
            }
            if (path.Length == suffix.Length)
            {
                return true;
            }
            char previous = path[path.Length - suffix.Length - 1];
            return previous == '/' || previous == '\\';
        }

        /// <summary>
        /// Rebuilds from scratch on every call, so the work grows with solution files times review
        /// files. For each solution file, only the first matching review file that passes the
        /// empty-file filter becomes a row. While skipping is on, a matching review file with no
        /// defects or comments is passed over and the search continues to later review files.
        /// </summary>
        private void UpdateItems()
        {
            List<SolutionFileItem> solutionFileItems = SolutionFilesManager.Instance.GetItems();
            List<ReviewFileItem> reviewFileItems = ReviewFilesManager.Instance.GetItems();
            _developerPanelItems.Clear();

            foreach (var solutionItem in solutionFileItems)
            {
                foreach (var reviewItem in reviewFileItems)
                {
                    if (CompareSolutionAndReviewItems(solutionItem, reviewItem))
                    {
                        if (!_skipEmptyFiles || reviewItem.FixedDefectsCount != 0 || reviewItem.OpenedDefectsCount != 0 || reviewItem.CommentsCount != 0)
                        {
                            AddItem(solutionItem.FullPath, reviewItem);
                            break;
                        }
                    }
                }
            }

            // Formats the localized caption with the final row count after the rebuild.
            ItemsCountCaption = String.Format(Resources.c_label_FilesCount, _developerPanelItems.Count);
        }

        /// <summary>
        /// Does the same full rebuild as UpdateReviewItems; neither source is refreshed
        /// selectively.
        /// </summary>
        public void UpdateSolutionItems()
        {
            UpdateItems();
        }

        public void UpdateReviewItems()
        {
            UpdateItems();
        }

        /// <summary>
        /// Link text is fixed when a row is built, so the list is rebuilt for the new setting to
        /// show.
        /// </summary>
        public void SetShowFullPath(bool showFullPath)
        {
            _showFullPath = showFullPath;
            ShowFullPathVisibility = showFullPath ? Visibility.Visible : Visibility.Collapsed;
            UpdateItems();
        }

        /// <summary>
        /// The filter is applied in UpdateItems, so this rebuild adds or drops files that have no
        /// defects or comments.
        /// </summary>
        public void SetSkipEmptyFilesProperty(bool skipEmptyFiles)
        {
            _skipEmptyFiles = skipEmptyFiles;
            SkipEmptyFilesVisibility = skipEmptyFiles ? Visibility.Visible : Visibility.Collapsed;
            UpdateItems();
        }
    }
}
