/*
 * Keeps the comment and defect lists of one review conversation in step with the review data model
 * for a WPF view. Update reloads the custom-field titles at once and queues UpdateData on the UI
 * dispatcher. UpdateData, which also runs when Conversation or ConversationProvider is set,
 * refreshes the custom fields, comments and defects unless IsUpdateDataLocked is set. Lists are
 * rebuilt when their length changes and otherwise patched item by item, so bound views keep their
 * unchanged rows. The Can... and IsValid... checks return true or optionally show the refusal
 * reason in a message box, and subclasses supply the server calls for accepting, marking read,
 * commenting and creating defects.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using System.Collections.ObjectModel;
using RalneRex.Collaborator.Api;
using Action = System.Action;

namespace RalneRex.Collaborator.VisualStudio.CodeEditor {
    public abstract class BaseConversationControlViewModel : RalneRex.Collaborator.SDK.ReviewBaseViewModel, RalneRex.Collaborator.SDK.IConversationControlViewModel {
        private string _conversationCaption;
        private Conversation _conversation;
        private ConversationProvider _conversationProvider;
        ObservableCollection<CommentTableItem> _commentList = new ObservableCollection<CommentTableItem>();
        ObservableCollection<DefectTableItem> _defectList = new ObservableCollection<DefectTableItem>();
        ObservableCollection<CustomFieldDescription> _defectCustomFields = new ObservableCollection<CustomFieldDescription>();
        List<string> _defectCustomFieldTitles = new List<string>();
        /// <summary>
        /// Stays -1 until the constructor sets it; GetFileLocator matches locators against this
        /// version.
        /// </summary>
        int _defaultFileVersion = -1;

        /// <summary>
        /// Display strings such as "Open (3)" built by UpdateDefectCount; the int fields below hold
        /// the raw tallies from CalculateDefectCount.
        /// </summary>
        private string _openBugCountText;
        private string _fixedBugCountText;
        private string _externalBugCountText;
        int _openBugCount;
        int _fixedBugCount;
        int _externalBugCount;

        int _openedDefectsCount;
        int _fixedDefectsCount;
        int _commentsCount;
        int _defaultLineNumber;

        /// <summary>
        /// Filters read by IsDefectAccepted; all three states start visible.
        /// </summary>
        bool _isOpenShown = true;
        bool _isFixedShown = true;
        bool _isExternalShown = true;

        public BaseConversationControlViewModel(int defaultFileVersion, Conversation conversation, ConversationProvider conversationProvider)
            : base(true) {
            this._defaultFileVersion = defaultFileVersion;
            _conversation = conversation;
            _conversationProvider = conversationProvider;
            Locator locator;
            // The line number is taken only when the version is positive, a conversation exists
            // and one of its locators matches that version; otherwise it is -1, so version 0 gives
            // -1 without reading any locators. The null test must come before GetFileLocator,
            // which reads _conversation.locators.
            _defaultLineNumber = (_defaultFileVersion > 0 && _conversation != null && GetFileLocator(out locator)) ? locator.lineNumber : -1;
        }

        public abstract void AcceptChat();

        public abstract void MarkChatAsRead();

        public abstract void CreateComment(string comment);

        public abstract int CreateDefect(string defectDescription);

        public int OpenedDefectsCount {
            get { return _openedDefectsCount; }
            set { SetProperty(ref _openedDefectsCount, value, "OpenedDefectsCount"); }
        }

        public int FixedDefectsCount {
            get { return _fixedDefectsCount; }
            set { SetProperty(ref _fixedDefectsCount, value, "FixedDefectsCount"); }
        }

        public int CommentsCount {
            get { return _commentsCount; }
            set { SetProperty(ref _commentsCount, value, "CommentsCount"); }
        }

        public int DefaultLineNumber {
            get { return _defaultLineNumber; }
            // Plain setter: unlike the other properties it raises no change notification.
            set { _defaultLineNumber = value; }
        }

        public Conversation Conversation {
            get {
                return _conversation;
            }
            // Setting the conversation refreshes all lists at once through UpdateData, unless
            // IsUpdateDataLocked is set.
            set {
                _conversation = value;
                UpdateData();
            }
        }

        public ConversationProvider ConversationProvider {
            get {
                return _conversationProvider;
            }
            set {
                _conversationProvider = value;
                UpdateData();
            }
        }

        public string ConversationCaption {
            get { return _conversationCaption; }
            set { SetProperty(ref _conversationCaption, value, "ConversationCaption"); }
        }

        protected int DefaultFileVersion {
            get { return _defaultFileVersion; }
        }

        protected override void Update() {
            // Returns without work while the data model has no review summary, since both refresh
            // steps read it.
            var reviewSummary = DataModel.ReviewSummary;
            if (reviewSummary == null)
                return;

            // Titles are refreshed on the calling thread. The list refresh is queued to the
            // application dispatcher, where it runs only if BeginUpdate returns true, and the
            // finally block reaches EndUpdate even if UpdateData throws.
            InitializeDefectCustomFieldTitles(reviewSummary);


            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                if (BeginUpdate()) {
                    try {
                        UpdateData();
                    } finally {
                        EndUpdate();
                    }
                }
            }));
        }
         
        private void InitializeDefectCustomFieldTitles(ReviewSummary reviewSummary) {
            var customFields = reviewSummary.generalInfo.reviewTemplate.defectCustomFields;
            // Only the count is compared, so a template with the same number of fields keeps the
            // cached titles. A new list is assigned through the property, so SetProperty receives
            // a new reference.
            if (_defectCustomFieldTitles.Count != customFields.Count) {
                var identifiers = new List<string>();
                identifiers.AddRange(customFields.Select(cfd => cfd.title));
                DefectCustomFieldTitles = identifiers;
            }
        }

        /// <summary>
        /// When true, UpdateData returns at once, including when it is run by the Conversation or
        /// ConversationProvider setters.
        /// </summary>
        protected bool IsUpdateDataLocked { get; set; }

        protected virtual void UpdateData() {
            if (IsUpdateDataLocked)
                return;

            UpdateDefectCustomFields();
            UpdateCommentList(false);
            UpdateDefectList(false);
        }

        private void UpdateDefectCustomFields() {
            var customFields = DataModel.ReviewSummary.generalInfo.reviewTemplate.defectCustomFields;
            // Reloaded from ReviewHelper only on a count mismatch. CreateDefect in the subclasses
            // clears this collection, so the next refresh refills it whenever the template has at
            // least one field.
            if (customFields.Count != DefectCustomFields.Count) {
                var actualCustomFields =
                    ReviewHelper.GetDefectCustomFields(DataModel.ReviewId);
                DefectCustomFields.Clear();
                DefectCustomFields.AddRange(actualCustomFields);
            }
        }

        private ObservableCollection<CommentTableItem> GetCommentList() {
            var commentTableItems = new ObservableCollection<CommentTableItem>();

            // Without a conversation the result is empty. Otherwise items follow
            // Conversation.comments in order, and each item is built with the one before it, the
            // first with null.
            if (Conversation == null)
                return commentTableItems;

            CommentTableItem prevItem = null;
            foreach (var commentSummary in Conversation.comments) {
                var commentItem = new CommentTableItem(prevItem, commentSummary);

                commentTableItems.Add(commentItem);
                prevItem = commentItem;
            }
            return commentTableItems;
        }

        private void UpdateCommentList(bool forceUpdate) {
            if (Conversation == null)
                return;

            var actualCommentList = GetCommentList();

            // A length change empties the list and refills it with every new item.
            if (forceUpdate || actualCommentList.Count != CommentList.Count())
                _commentList.Clear();

            if (actualCommentList.Count != CommentList.Count()) {
                foreach (var actualCommentTableItem in actualCommentList) {
                    _commentList.Add(actualCommentTableItem);
                }
            } else {
                for (int i = 0; i < actualCommentList.Count; i++) {
                    if (CommentList[i].CommentSummary.markedRead != actualCommentList[i].CommentSummary.markedRead) {
                        _commentList.RemoveAt(i);
                        _commentList.Insert(i, actualCommentList[i]);
                    }
                }
            }
            CommentsCount = _commentList.Count;
        }

        /// <summary>
        /// Virtual, so a subclass can return another set of defects; the default is the
        /// conversation's own defects, or an empty list.
        /// </summary>
        protected virtual List<DefectSummary> GetAllDefects() {
            return Conversation != null ? Conversation.defects : new List<DefectSummary>();
        }

        private ObservableCollection<DefectTableItem> GetDefectList() {
            var defectTableItems = new ObservableCollection<DefectTableItem>();

            if (Conversation == null)
                return defectTableItems;

            var allDefects = GetAllDefects();
            // Tallies are taken over all defects before the visibility filter, so the shown counts
            // do not change when a state is hidden.
            CalculateDefectCount(allDefects);

            foreach (var defectSummary in allDefects) {
                if (IsDefectAccepted(defectSummary)) {
                    var defectItem = ReviewHelper.CreateDefectItem(this, DataModel.ReviewId, defectSummary);
                    defectTableItems.Add(defectItem);
                }
            }

            // Sorted by Id, then striped: with four rows IsAlternate is false, true, false, true.
            var orderedDefects = new ObservableCollection<DefectTableItem>(defectTableItems.OrderBy(ti => ti.Id));
            bool alternate = false;

            foreach (var item in orderedDefects) {
                item.IsAlternate = alternate;
                alternate = !alternate;
            }
            return orderedDefects;
        }

        private void UpdateDefectList(bool forceUpdate) {
            var actualDefectList = GetDefectList();
            // A length change or a forced refresh from the visibility setters replaces the whole
            // list. Otherwise each index is compared with Equals and only differing items are
            // replaced.
            if (actualDefectList.Count != DefectList.Count() || forceUpdate) {
                _defectList.Clear();
                _defectList.AddRange(actualDefectList);
            } else {
                for (int i = 0; i < actualDefectList.Count; i++) {
                    var defectItem = actualDefectList[i];
                    var existingItem = _defectList[i];

                    if (!defectItem.Equals(existingItem)) {
                        _defectList.RemoveAt(i);
                        _defectList.Insert(i, defectItem);
                    }
                }
            }

            // Publishes the tallies from the last CalculateDefectCount run.
            UpdateDefectCount();
        }

        private void CalculateDefectCount(List<DefectSummary> allDefects) {
            // Counters are reset on each call; states other than EXTERNAL, FIXED and OPEN are not
            // counted.
            _openBugCount = 0;
            _fixedBugCount = 0;
            _externalBugCount = 0;
            foreach (var defect in allDefects) {
                switch (ApiUtils.GetDefectState(defect.state)) {
                    case RalneRex.Collaborator.Api.Json.Client.DefectState.EXTERNAL:
                        _externalBugCount++;
                        break;
                    case RalneRex.Collaborator.Api.Json.Client.DefectState.FIXED:
                        _fixedBugCount++;
                        break;
                    case RalneRex.Collaborator.Api.Json.Client.DefectState.OPEN:
                        _openBugCount++;
                        break;
                }
            }
        }

        private void UpdateDefectCount() {
            // Two open defects give "Open (2)". Only open and fixed also get integer properties;
            // the external tally is published only as text.
            OpenBugCount = string.Format("Open ({0})", _openBugCount);
            FixedBugCount = string.Format("Fixed ({0})", _fixedBugCount);
            ExternalBugCount = string.Format("External ({0})", _externalBugCount);
            OpenedDefectsCount = _openBugCount;
            FixedDefectsCount = _fixedBugCount;
        }

        protected virtual bool IsDefectAccepted(DefectSummary defectSummary) {
            switch (ApiUtils.GetDefectState(defectSummary.state)) {
                case RalneRex.Collaborator.Api.Json.Client.DefectState.EXTERNAL:
                    return IsExternalShown;
                case RalneRex.Collaborator.Api.Json.Client.DefectState.FIXED:
                    return IsFixedShown;
                case RalneRex.Collaborator.Api.Json.Client.DefectState.OPEN:
                    return IsOpenShown;
                // Defects in any other state are hidden whatever the toggles say.
                default:
                    return false;
            }
        }

        public ObservableCollection<CommentTableItem> CommentList {
            get { return _commentList; }
            set { SetProperty(ref _commentList, value, "CommentList"); }
        }

        public virtual bool CanAcceptChat(bool showError) {
            // An empty or null reason on the conversation means accepting is allowed; Conversation
            // must be non-null here.
            var errorText = Conversation.whyNotAllowedToAccept;
            if (string.IsNullOrEmpty(errorText))
                return true;

            if (showError)
                MessageBox.Show(errorText, Resources.c_title_Generic);

            return false;
        }

        public virtual bool CanMarkChatAsRead(bool showError) {
            var errorText = ConversationProvider.whyNotAllowedToMarkRead;
            if (string.IsNullOrEmpty(errorText)) {
                CommentTableItem lastItem = null;
                // Even when the provider gives no reason, marking read needs the last comment to
                // be unread. An empty list or a read last comment yields the no-unread-comments
                // message, and only the last comment is checked.
                if (_commentList.Count > 0)
                    lastItem = _commentList[_commentList.Count - 1];

                if (lastItem == null || lastItem.CommentSummary.markedRead)
                    errorText = Resources.c_msg_NoUnreadComments;
            }

            if (string.IsNullOrEmpty(errorText))
                return true;

            if (showError)
                MessageBox.Show(errorText, Resources.c_title_Generic);

            return false;
        }

        public virtual bool IsValidDefectDescription(string description, bool showError) {
            string errorText = null;

            // Null, empty or whitespace-only descriptions are rejected.
            if (string.IsNullOrWhiteSpace(description))
                errorText = Resources.c_error_DefectTextEmpty;

            if (string.IsNullOrEmpty(errorText))
                return true;

            if (showError)
                MessageBox.Show(errorText, Resources.c_title_Generic);

            return false;
        }

        public virtual bool CanCreateComment(string comment, bool showError) {
            var errorText = ConversationProvider.whyNotAllowedToCreateComment;
            // The provider's reason comes first; the empty-comment check runs only when there is
            // none.
            if (string.IsNullOrWhiteSpace(errorText) && string.IsNullOrWhiteSpace(comment)) {
                errorText = Resources.c_error_MessageEmpty;
            }

            if (string.IsNullOrEmpty(errorText))
                return true;

            if (showError)
                MessageBox.Show(errorText, Resources.c_title_Generic);

            return false;
        }

        public virtual bool CanCreateDefect(string defectDescription, bool showError) {
            var errorText = ConversationProvider.whyNotAllowedToCreateDefect;
            if (string.IsNullOrWhiteSpace(errorText)) {
                // An invalid description returns false at once, and IsValidDefectDescription has
                // already shown its own message when showError is true.
                if (!IsValidDefectDescription(defectDescription, showError))
                    return false;

                // The first custom field with null or no Values stops the scan, and its title goes
                // into the message.
                foreach (CustomFieldDescription customField in DefectCustomFields) {
                    if (customField.Values == null || customField.Values.Count == 0) {
                        errorText = string.Format(Resources.c_error_DefectCustomFieldEmpty, customField.title);
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(errorText))
                return true;

            if (showError)
                MessageBox.Show(errorText, Resources.c_title_Generic);

            return false;
        }

        public ObservableCollection<DefectTableItem> DefectList {
            get { return _defectList; }
            set { SetProperty(ref _defectList, value, "DefectList"); }
        }

        public ObservableCollection<CustomFieldDescription> DefectCustomFields {
            get { return _defectCustomFields; }
            set { SetProperty(ref _defectCustomFields, value, "DefectCustomFields"); }
        }

        public List<string> DefectCustomFieldTitles {
            get { return _defectCustomFieldTitles; }
            set { SetProperty(ref _defectCustomFieldTitles, value, "DefectCustomFieldTitles"); }
        }

        public string OpenBugCount {
            get { return _openBugCountText; }
            set { SetProperty(ref _openBugCountText, value, "OpenBugCount"); }
        }

        public string FixedBugCount {
            get { return _fixedBugCountText; }
            set { SetProperty(ref _fixedBugCountText, value, "FixedBugCount"); }
        }

        public string ExternalBugCount {
            get { return _externalBugCountText; }
            set { SetProperty(ref _externalBugCountText, value, "ExternalBugCount"); }
        }

        public bool IsOpenShown {
            get {
                return _isOpenShown;
            }
            set {
                // When SetProperty returns true, the defect list is rebuilt in full with the new
                // filter.
                if (SetProperty(ref _isOpenShown, value, "IsOpenShown"))
                    UpdateDefectList(true);
            }
        }

        public bool IsFixedShown {
            get {
                return _isFixedShown;
            }
            set {
                if (SetProperty(ref _isFixedShown, value, "IsFixedShown"))
                    UpdateDefectList(true);
            }
        }

        public bool IsExternalShown {
            get {
                return _isExternalShown;
            }
            set {
                if (SetProperty(ref _isExternalShown, value, "IsExternalShown"))
                    UpdateDefectList(true);
            }
        }

        /// <summary>
        /// Returns the locator of the first entry whose versionId equals the default file version,
        /// or null and false when none matches. _conversation must be non-null, which the
        /// constructors check before calling.
        /// </summary>
        protected bool GetFileLocator(out Locator locator) {
            locator = null;
            foreach (var l in _conversation.locators) {
                if (l.versionId == _defaultFileVersion) {
                    locator = l.locator;
                    return true;
                }
            }
            return false;
        }
    }

}
