/*
 * Tracks the defects and comments of one review file version and shows or hides that file's glyph
 * margin. Update rebuilds two maps from review data: comments come from the server's review file
 * and are keyed by line, and defects come from the review summary's defect log and are keyed by
 * defect id. Each pass adds new entries and drops ones no longer reported. Through the WPF
 * dispatcher, it then collapses the margin when both maps are empty and shows it otherwise. A line
 * pending in PotentialChoosenLine is handed to the file's defects margin once that margin is
 * found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsMargin;
using Action = System.Action;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph
{
    internal class DefectsGlyphFileModel : ReviewBaseViewModel
    {
        private readonly string _filePath;
        private string _originalFilePath;
        private readonly int _fileVersionId;
        private bool _isEmpty;

        /// <summary>
        /// Keyed by line number, so several conversations on one line share a single comment glyph;
        /// being sorted, GetComments returns glyphs in ascending line order.
        /// </summary>
        private readonly SortedDictionary<int, GlyphItem> _commentsMap = new SortedDictionary<int, GlyphItem>();
        private readonly SortedDictionary<int, GlyphItem> _defectsMap = new SortedDictionary<int, GlyphItem>();

        public DefectsGlyphFileModel(string filePath, int fileVersionId, ReviewDataModel reviewDataModel, bool isUserFile)
            : base(true)
        {
            DataModel = reviewDataModel;
            _filePath = PathHelper.NormalizePath(filePath, true);
            _fileVersionId = fileVersionId;
            // -1 means no line is waiting to be selected; ShowGlyphMargin resets it to -1 once the
            // defects margin accepts the line.
            PotentialChoosenLine = -1;
            IsUserFile = isUserFile;
        }

        public bool IsUserFile
        {
            get;
            set;
        }

        public string FilePath
        {
            get { return _filePath; }
        }

        public string OriginalFilePath
        {
            get { return _originalFilePath; }
        }

        public int FileVersion
        {
            get { return _fileVersionId; }
        }

        public int PotentialChoosenLine { get; set; }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the map, though the
        /// GlyphItem objects themselves are shared.
        /// </summary>
        public List<GlyphItem> GetDefects()
        {
            return new List<GlyphItem>(_defectsMap.Values);
        }

        public List<GlyphItem> GetComments()
        {
            return new List<GlyphItem>(_commentsMap.Values);
        }

        /// <summary>
        /// Takes and caches the path of the first log entry whose current or original version id
        /// equals this file's version; while none matches, the path stays unset and the search
        /// repeats on the next update.
        /// </summary>
        private void FindOriginalFilePath()
        {
            if(!string.IsNullOrEmpty(_originalFilePath))
            {
                return;
            }

            foreach (var curStaff in DataModel.ReviewSummary.defectLogEntrys)
            {
                if (curStaff.fileVersionId == _fileVersionId || curStaff.originalFileVersionId == _fileVersionId)
                {
                    _originalFilePath = PathHelper.NormalizePath(curStaff.filePath, true);
                    break;
                }
            }
        }

        /// <summary>
        /// Collects, without duplicates, both version ids of each entry whose normalized path
        /// equals the original path: entries (A, 4, 2) and (A, 6, 4) give 4, 2, 6, so defects
        /// logged against earlier versions of the file are shown here too.
        /// </summary>
        private List<int> GetFileVersionsList()
        {
            var lstDefectLogEntrys = new List<int>();
            foreach (var curStaff in DataModel.ReviewSummary.defectLogEntrys)
            {
                string filePath = PathHelper.NormalizePath(curStaff.filePath, true);
                if (string.Equals(_originalFilePath, filePath))
                {
                    if (!lstDefectLogEntrys.Contains(curStaff.fileVersionId))
                    {
                        lstDefectLogEntrys.Add(curStaff.fileVersionId);
                    }
                    if (!lstDefectLogEntrys.Contains(curStaff.originalFileVersionId))
                    {
                        lstDefectLogEntrys.Add(curStaff.originalFileVersionId);
                    }
                }
            }
            return lstDefectLogEntrys;
        }

        /// <summary>
        /// Returns false when no glyph margin is registered for the path. Otherwise it refreshes
        /// the margin and sets its visibility from collapsed. The pending line is kept when the
        /// defects margin is missing or rejects it, so the next update tries again.
        /// </summary>
        private bool ShowGlyphMargin(string filePath, bool collapsed)
        {
            GlyphsMargin foundGlyphsMargin;
            if (!GlyphsMarginHelper.Instance.FindItem(filePath, out foundGlyphsMargin))
            {
                return false;
            }

            foundGlyphsMargin.Refresh();

            if (!collapsed && (System.Windows.Visibility.Visible != foundGlyphsMargin.VisualElement.Visibility))
            {
                foundGlyphsMargin.VisualElement.Visibility = System.Windows.Visibility.Visible;
            }

            if (collapsed && (foundGlyphsMargin.VisualElement.Visibility != System.Windows.Visibility.Collapsed))
            {
                foundGlyphsMargin.VisualElement.Visibility = System.Windows.Visibility.Collapsed;
            }

            DefectsMarginEx defectsMargin;
            if (PotentialChoosenLine > -1 && DefectsMarginEnumerator.Instance.FindMarginPanel(filePath, out defectsMargin))
            {
                if (defectsMargin.ChooseDefectItems(PotentialChoosenLine, false))
                {
                    PotentialChoosenLine = -1;
                }
            }

            return true;
        }

        /// <summary>
        /// Matching ignores case; any other state, including null, is drawn as an open defect.
        /// </summary>
        private GlyphsImageType.Type GetGlyphImageType(string state)
        {
            if (String.Equals(state, "FIXED", StringComparison.CurrentCultureIgnoreCase))
            {
                return GlyphsImageType.Type.FIXED_DEFECT;
            }
            else if (String.Equals(state, "COMMENT", StringComparison.CurrentCultureIgnoreCase))
            {
                return GlyphsImageType.Type.COMMENT;
            }
            else
            {
                return GlyphsImageType.Type.OPENED_DEFECT;
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate id, so UpdateDefects calls this only after checking
        /// that the key is absent.
        /// </summary>
        private void AddDefect(int defectId, int lineNumber, string state, string description)
        {
            var glyphItem = new GlyphItem(_filePath, lineNumber, GetGlyphImageType(state), description);
            _defectsMap.Add(defectId, glyphItem);
        }

        /// <summary>
        /// Prefers the locator recorded for this file version and falls back to the origin locator:
        /// with locators for versions 3 and 5 and this model at version 5, the version 5 line is
        /// used.
        /// </summary>
        private int GetLineNumber(Conversation conversation)
        {
            foreach (var loc in conversation.locators)
            {
                if (loc.versionId == _fileVersionId)
                {
                    return loc.locator.lineNumber;
                }
            }
            return conversation.originLocator.lineNumber;
        }

        /// <summary>
        /// Every known line starts out as stale and is struck off when a conversation still points
        /// at it; leftover keys are deleted. When the server returns no review file, the map is
        /// left exactly as it was.
        /// </summary>
        protected void UpdateComments()
        {
            var lostComments = new List<int>(_commentsMap.Keys);
            ReviewFile reviewFile = Server.ReviewService.GetReviewFile(DataModel.ReviewId, FileVersion);
            if(reviewFile == null)
            {
                return;
            }

            foreach (var conversation in reviewFile.conversations)
            {
                int cLineNumber = GetLineNumber(conversation);
                if (!_commentsMap.ContainsKey(cLineNumber))
                {
                    var ch = new GlyphItem(_filePath, cLineNumber, GlyphsImageType.Type.COMMENT, String.Empty);
                    _commentsMap.Add(cLineNumber, ch);
                }
                else
                {
                    lostComments.Remove(cLineNumber);
                }
            }
            if (lostComments.Count > 0)
            {
                foreach (int key in lostComments)
                {
                    _commentsMap.Remove(key);
                }
            }
        }

        /// <summary>
        /// Keeps only log entries whose original version id is in the file's version list. New
        /// defect ids get a glyph at the entry's locator line. Existing ones only get their state
        /// refreshed, so their line and title stay as first recorded. Ids not seen in this pass are
        /// removed.
        /// </summary>
        protected void UpdateDefects()
        {
            // The original path must be known first, because GetFileVersionsList compares entries
            // against it.
            FindOriginalFilePath();
            List<int> lstDefectLogEntrys = GetFileVersionsList();
            var lostDefects = new List<int>(_defectsMap.Keys);
            foreach (var curStaff in DataModel.ReviewSummary.defectLogEntrys)
            {
                if (!lstDefectLogEntrys.Contains(curStaff.originalFileVersionId))
                {
                    continue;
                }

                DefectSummary curDefect = curStaff.defectSummary;
                if (!_defectsMap.ContainsKey(curDefect.defectId))
                {
                    AddDefect(curDefect.defectId, curStaff.locator.lineNumber, curDefect.state, curDefect.text);
                }
                else
                {
                    lostDefects.Remove(curDefect.defectId);
                    _defectsMap[curDefect.defectId].State = GetGlyphImageType(curDefect.state);
                }
            }
            if (lostDefects.Count > 0)
            {
                foreach (int key in lostDefects)
                {
                    _defectsMap.Remove(key);
                }
            }
        }

        protected override void Update()
        {
            UpdateComments();
            UpdateDefects();
            _isEmpty = (_defectsMap.Count == 0) && (_commentsMap.Count == 0);
            // UI work is queued to the application dispatcher and BeginInvoke does not wait;
            // UpdateData runs only when BeginUpdate succeeds, and the finally block makes
            // EndUpdate follow even if UpdateData throws.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (BeginUpdate())
                {
                    try
                    {
                        UpdateData();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }));
        }

        protected virtual void UpdateData()
        {
            ShowGlyphMargin(FilePath, _isEmpty);
        }
    }
}
