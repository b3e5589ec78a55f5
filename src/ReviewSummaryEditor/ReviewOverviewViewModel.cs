/*
 * Shows one review's summary in an editor panel and sends the user's edits back to the server.
 * Update takes the review summary and info from DataModel, builds the custom-field list, then on
 * the UI dispatcher runs InitData, UpdateData, UpdateReviewCustomFields and UpdateMainButtonsState
 * in that order. While it writes values from the server, it sets LockedObject to a per-property
 * token so that setters and the item-change handler skip their server edits. Any other change,
 * made through bindings or item events, goes out as an editReview request built by
 * CreateEditReviewRequest and sent by EditReviewData. The button handlers confirm with the user,
 * act through Server.ReviewService or the window manager service, and read their blocking reasons
 * from the summary of the last Update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.ReviewService;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Dialogs;
using Action = System.Action;
using GroupDescription = RalneRex.Collaborator.Api.Json.Group.GroupDescription;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    /// <summary>
    /// Binding source for the review overview panel; the tokens in LockedObject tell a setter
    /// whether a value came from a refresh (no edit) or from the user (edit sent to the server).
    /// </summary>
    public class ReviewOverviewViewModel : ReviewBaseViewModel
    {
        // status
        private bool _dataInitialized;

        private int _participantCount;
        private int _chatCount;
        private int _fileCount;
        private int _defectCount;
        private string _reviewPhaseName;
        private string _reviewTitle;
        /// <summary>
        /// The *Lock objects in this class are never used in lock statements; they are only
        /// identity tokens compared with LockedObject.
        /// </summary>
        private object _reviewTitleLock = new object();
        private string _reviewCreatedOn;
        private string _reviewCompletedOn;

        /// <summary>
        /// Nullable so that a review without a deadline keeps the date picker empty; clearing it
        /// sends no edit.
        /// </summary>
        private DateTime? _reviewDeadlineDate;
        private object _reviewDeadlineDateLock = new object();
        /// <summary>
        /// Default deadline length read from the server's global value; 0, whether missing or
        /// unparsable, keeps the deadline area hidden.
        /// </summary>
        private int _reviewDeadlineDays;
        private string _reviewDeadlineState;
        /// <summary>
        /// Fields of type Visibility with no initializer start as Visible, because Visible is the
        /// enum's zero value; the Collapsed ones start hidden until UpdateMainButtonsState runs.
        /// </summary>
        private Visibility _isDeadlineVisible;

        private string _reviewMyCurrentStatus;
        private string _reviewRole;

        /// <summary>
        /// Both formats take the review id as {0} and are shown by OnSaveToZipButtonClick.
        /// </summary>
        private const string MESSAGE_REVIEW_ARCHIVED_SUCCESS_FORMAT = "Review {0} was archived successfully.";
        private const string MESSAGE_REVIEW_ARCHIVED_FAIL_FORMAT = "Failed to archive review {0}.";

        private ObservableCollectionEx<CustomFieldDescription> _reviewCustomFields;
        private object _reviewCustomFieldsLock = new object();
        /// <summary>
        /// Re-entrancy guard for the ReviewTemplate setter; change notifications raised inside it
        /// can write back into the same setter, and those nested calls return at once.
        /// </summary>
        private bool _inSetReviewTemplate = false;

        private ReviewTemplate _reviewTemplate;
        private object _reviewTemplateLock = new object();
        private ObservableCollection<ReviewTemplate> _reviewAvailableTemplates = new ObservableCollection<ReviewTemplate>();

        private string _reviewGroup;
        private object _reviewGroupLock = new object();
        private List<string> _reviewAvailableGroups;

        private string _reviewRestrictAccess;
        private object _reviewRestrictAccessLock = new object();
        private List<string> _reviewRestrictAccessOptions;

        private bool _restrictUploadsDeletions;
        private object _restrictUploadsDeletionsLock = new object();

        private string _reviewWhyNotAllowedToCancel;

        private Visibility _detailsButtonVisibility;
        private Visibility _cancelButtonVisibility = Visibility.Collapsed;
        private Visibility _uncancelButtonVisibility = Visibility.Collapsed;
        private Visibility _deleteButtonVisibility;
        private Visibility _reopenButtonVisibility = Visibility.Collapsed;
        private Visibility _rejectButtonVisibility;
        private Visibility _saveToZipButtonVisibility = Visibility.Collapsed;
        private Visibility _copyReviewButtonVisibility;

        /// <summary>
        /// Snapshot taken by the latest Update that found data; the command handlers read the
        /// why-not-allowed reasons from it, so those reasons are only as fresh as the last refresh.
        /// </summary>
        private ReviewSummary _reviewSummary = null;
        private ReviewInfo _reviewInfo = null;

        public ReviewOverviewViewModel()
            : base(true)
        {
            // Item-level changes in this collection reach OnReviewCustomFieldsItemPropertyChanged,
            // which sends each one to the server.
            _reviewCustomFields = new ObservableCollectionEx<CustomFieldDescription>();
            _reviewCustomFields.ItemPropertyChanged += OnReviewCustomFieldsItemPropertyChanged;
        }

        protected override void DoDispose()
        {            
            // Removes the handler from the instance held now; it pairs with the subscription made
            // in the constructor.
            _reviewCustomFields.ItemPropertyChanged -= OnReviewCustomFieldsItemPropertyChanged;
            base.DoDispose();
        }        

        protected override void Update()
        {
            // Both parts are required; if either is still null, Update returns and the panel keeps
            // its earlier values.
            _reviewSummary = this.DataModel.ReviewSummary;
            _reviewInfo = this.DataModel.ReviewInfo;

            if (_reviewSummary == null || _reviewInfo == null)
            {
                return;
            }

            // Built on the calling thread before dispatching, so the closure below works on a
            // collection that is already complete.
            ObservableCollectionEx<CustomFieldDescription> newReviewCustomFields = GetReviewCustomFields();

            // The rest touches bound properties and message boxes, so it is queued to the UI
            // thread with BeginInvoke; Update returns before it runs.
            Application.Current.Dispatcher.BeginInvoke((Action)(delegate()
            {
                // The work runs only when BeginUpdate returns true, and EndUpdate in the finally
                // block runs even if a step throws.
                if (BeginUpdate())
                {                    
                    try
                    {
                        // Must come before UpdateData, which needs the deadline length and the
                        // template list loaded here.
                        InitData();
                        UpdateData();
                        UpdateReviewCustomFields(newReviewCustomFields);
                        UpdateMainButtonsState();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }));
        }

        // custom fields data
        private ObservableCollectionEx<CustomFieldDescription> GetReviewCustomFields()
        {
            // collection of CustomFieldDescription
            ObservableCollectionEx<CustomFieldDescription> newControlsCollection = new ObservableCollectionEx<CustomFieldDescription>();
            // Walks the template's field definitions, so the result keeps the template's order.
            foreach (CustomFieldSettings customField in _reviewSummary.generalInfo.reviewTemplate.reviewCustomFields)
            {
                // find custom field with the same name
                CustomFieldSettingsTarget customFieldValue = _reviewSummary.generalInfo.customFieldValue.Find(cfv => cfv.customFieldTitle == customField.title);
                // A template field with no stored value under the same title is left out, so the
                // result can have fewer items than the template.
                if (customFieldValue != null)
                {
                    CustomFieldDescription cf = new CustomFieldDescription(customField, customFieldValue.customFieldValue, null);
                    newControlsCollection.Add(cf);
                }
            }
            return newControlsCollection;
        }

        private void UpdateReviewCustomFields(ObservableCollectionEx<CustomFieldDescription> newReviewCustomFields)
        {
            // Marks these changes as coming from a refresh, so
            // OnReviewCustomFieldsItemPropertyChanged ignores the events they raise; it is reset
            // in finally.
            LockedObject = _reviewCustomFieldsLock;
            try
            {
                int controlCount = ReviewCustomFields.Count;
                int newControlCount = newReviewCustomFields.Count;

                // check if collection lengths are different or not
                if (controlCount != newControlCount)
                {
                    // A different count is taken as a new set of fields: the list is rebuilt, and
                    // each field's current value is sent to the server on its own, with the
                    // returned error stored on that field.
                    ReviewCustomFields.Clear();
                    foreach (CustomFieldDescription newReviewCustomField in newReviewCustomFields)
                    {
                        editReview request = CreateEditReviewRequest();

                        // only edit the current field, values for other fields are absent
                        request.customFields = new List<CustomField>();
                        request.customFields.Add(newReviewCustomField.GetChangedField());

                        String errorMessage;
                        this.EditReviewData(request, out errorMessage);
                        newReviewCustomField.ErrorMessage = errorMessage;

                        ReviewCustomFields.Add(newReviewCustomField);
                    }
                    return;
                }
                // Equal counts are matched by index, so an item is replaced only when it differs,
                // which keeps untouched controls bound as they are.
                for (int i = 0; i < newControlCount; i++)
                {
                    CustomFieldDescription oldReviewCustomField = this.ReviewCustomFields[i];

                    // CustomFieldDescription is changed in the ControlListField.xaml.cs - need to update
                    if (oldReviewCustomField.IsUpdateNeeded)
                    {
                        // A field flagged by its control is replaced with a copy of itself, so the
                        // list raises a replace notification and the control redraws.
                        CustomFieldDescription customField = new CustomFieldDescription(oldReviewCustomField);
                        // call CustomFieldDescription.PropertyChanged
                        this.ReviewCustomFields[i] = customField;
                    }
                    else
                    {
                        CustomFieldDescription newReviewCustomField = newReviewCustomFields[i];

                        // if not, need to check other properties
                        String newItemsStr = newReviewCustomField.items == null ? null : string.Join(string.Empty, newReviewCustomField.items.ToArray());
                        // The entries are joined with no separator, so lists whose joined text
                        // matches, such as ["a","bc"] and ["ab","c"], count as unchanged.
                        String newValuesStr = string.Join(string.Empty, newReviewCustomField.Values.ToArray());
                        bool newIsEnabled = newReviewCustomField.IsEnabled;

                        String oldItemsStr = oldReviewCustomField.items == null ? null : string.Join(string.Empty, oldReviewCustomField.items.ToArray());
                        String oldValuesStr = string.Join(string.Empty, oldReviewCustomField.Values.ToArray());
                        bool oldIsEnabled = oldReviewCustomField.IsEnabled;

                        bool isItemsChanged = !String.Equals(oldItemsStr, newItemsStr);
                        bool isValuesChanged = !String.Equals(oldValuesStr, newValuesStr);
                        bool isIsEnabledChanged = (oldIsEnabled != newIsEnabled);

                        // The server's version replaces the old item only when the items, values
                        // or enabled state differ.
                        if (isItemsChanged || isValuesChanged || isIsEnabledChanged)
                        {
                            // call ReviewCustomField.ItemsPropertyChanged
                            this.ReviewCustomFields[i] = newReviewCustomField;
                        }
                    }
                }
            }
            finally
            {
                LockedObject = null;
            }
        }

        private void OnReviewCustomFieldsItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events raised while UpdateReviewCustomFields is copying server data are not sent
            // back.
            if (LockedObject == _reviewCustomFieldsLock)
            {
                return;
            }
            // Only a CustomFieldChangedEventArgs carries a field to save; other property changes
            // are ignored.
            CustomFieldChangedEventArgs customFieldChangedEventArgs = e as CustomFieldChangedEventArgs;
            if (customFieldChangedEventArgs != null)
            {
                editReview request = CreateEditReviewRequest();

                // only edit the current field, values for other fields are absent
                request.customFields = new List<CustomField>();
                request.customFields.Add(customFieldChangedEventArgs.ChangedField);

                String errorMessage;
                this.EditReviewData(request, out errorMessage);
                // The result of the edit is stored on the field description that raised the
                // change, so the error shows next to that field.
                customFieldChangedEventArgs.CustomFieldDescription.ErrorMessage = errorMessage;
            }
        }

        private void InitDeadline()
        {
            String defaultDeadline = Server.ServerInfoService.GetSystemGlobalValue("review-deadline-default");
            if (string.IsNullOrWhiteSpace(defaultDeadline))
            {
                return;
            }
            // A value such as "7" gives 7 days; a text that does not parse sets the field to 0,
            // which hides the deadline.
            int.TryParse(defaultDeadline, out _reviewDeadlineDays);
        }

        private void InitAvailableTemplates()
        {
            List<ReviewTemplate> reviewTemplates = this.Server.ReviewService.GetAvailableTemplates();
            this.ReviewAvailableTemplates.Clear();
            // Only active templates are offered, sorted by name; the list is cleared first, so
            // calling this again after a template change reloads it.
            List<ReviewTemplate> availableTemplates = new List<ReviewTemplate>(reviewTemplates.Where(template => template.active).OrderBy(activeTemplate => activeTemplate.name));
            this.ReviewAvailableTemplates.AddRange(availableTemplates);
        }

        private void InitAvailableGroups()
        {
            // Loaded once; a non-empty list is kept on later refreshes.
            if (ReviewAvailableGroups != null && ReviewAvailableGroups.Count > 0)
            {
                return;
            }
            List<GroupDescription> groups = Server.GroupService.GetGroupList(DataModel.ReviewId);
            // A null reply from the server leaves the list unset, so the next InitData call would
            // try again only if _dataInitialized were still false.
            if (groups == null)
            {
                return;
            }
            List<string> availableGroups = new List<string>();
            foreach (GroupDescription group in groups)
            {
                availableGroups.Add(group.title);
            }
            // Titles are sorted with the default string comparer before being bound.
            availableGroups = new List<string>(availableGroups.OrderBy(availableGroup => availableGroup));
            this.ReviewAvailableGroups = availableGroups;
        }

        private void InitRestrictAccessOptions()
        {
            // Loaded once, like the group list; the options come from the server's allowed access
            // setting.
            if (ReviewRestrictAccessOptions != null && ReviewRestrictAccessOptions.Count > 0)
            {
                return;
            }
            string accessAllowed = Server.ServerInfoService.GetSystemGlobalValue("review-access-allowed");
            ReviewRestrictAccessOptions = ApiUtils.GetAccessPolicyDisplayList(accessAllowed);
        }

        protected void InitData()
        {
            // Runs its loaders only on the first Update that gets data; later refreshes skip them.
            if (_dataInitialized)
            {
                return;
            }
            InitDeadline();
            InitAvailableTemplates();
            InitAvailableGroups();
            InitRestrictAccessOptions();
            _dataInitialized = true;
        }

        /// <summary>
        /// Returns null for null or blank input; text that DateTime.Parse accepts under the current
        /// culture becomes "&lt;long date&gt; at &lt;long time&gt;", and any other text is returned
        /// as given.
        /// </summary>
        private String GetDateTimeString(String sourceString)
        {
            String dateTimeRes = null;
            if (!String.IsNullOrWhiteSpace(sourceString))
            {
                try
                {
                    DateTime date = DateTime.Parse(sourceString);
                    dateTimeRes = String.Format("{0} at {1}", date.ToLongDateString(), date.ToLongTimeString());
                }
                catch
                {
                    dateTimeRes = sourceString;
                }
            }
            return dateTimeRes;
        }

        /// <summary>
        /// Adds up the file counts of every changelist, skipping null changelists and file lists; a
        /// file that appears in two materials is counted twice.
        /// </summary>
        private int CalculateFilesCount()
        {
            int res = 0;

            foreach (ScmMaterials scmMaterial in _reviewSummary.scmMaterials)
            {
                if (scmMaterial.consolidatedChangelist != null && scmMaterial.consolidatedChangelist.reviewSummaryFiles != null)
                {
                    res += scmMaterial.consolidatedChangelist.reviewSummaryFiles.Count;
                }
            }

            return res;
        }

        /// <summary>
        /// The overall conversation counts as one chat if it has any comments; each file then adds
        /// its conversation count. For example, 5 overall comments plus files with 2 and 1
        /// conversations give 1 + 2 + 1 = 4.
        /// </summary>
        private int CalculateChatsCount()
        {
            int res = 0;

            if (_reviewSummary.overallConversation.comments.Count > 0)
            {
                res++;
            }
            foreach (ScmMaterials scmMaterial in _reviewSummary.scmMaterials)
            {
                if (scmMaterial.consolidatedChangelist != null && scmMaterial.consolidatedChangelist.reviewSummaryFiles != null)
                {
                    foreach (ReviewSummaryFile reviewSummaryFile in scmMaterial.consolidatedChangelist.reviewSummaryFiles)
                    {
                        if (reviewSummaryFile.conversationSummarys != null)
                        {
                            res += reviewSummaryFile.conversationSummarys.Count;
                        }
                    }
                }
            }

            return res;
        }

        protected void UpdateData()
        {
            // The current user's id, used below to find this user's role and assignment among the
            // participants.
            int userId = SessionInfo.UserId;

            // data from model
            ParticipantCount = DataModel.ReviewParticipants.Count();
            FileCount = CalculateFilesCount();
            DefectCount = _reviewSummary.defectLogEntrys.Count();
            ChatCount = CalculateChatsCount();

            // Each setter that would send an edit is given its token here, so copying server
            // values into it sends nothing back.
            LockedObject = _reviewTitleLock;
            try
            {
                ReviewTitle = _reviewSummary.generalInfo.title;
            }
            finally
            {
                LockedObject = null;
            }

            ReviewPhaseName = DataModel.ReviewPhase.ToString();

            // Takes the first participant entry for this user; if there is none, or the role is
            // blank, the "not participating" label is shown.
            String roleName = DataModel.ReviewParticipants.Where(f => f.user.id == userId).Select(p => p.role.name).FirstOrDefault();
            ReviewRole = String.IsNullOrWhiteSpace(roleName) ? Resources.c_label_NotParticipating : roleName;

            // Null when the user is not a participant, which makes ReviewMyCurrentStatusText show
            // the not-participating label.
            ReviewMyCurrentStatus = DataModel.ReviewParticipants.Where(f => f.user.id == userId).Select(p => p.assignmentState).FirstOrDefault();

            String createdOn = _reviewSummary.generalInfo.creationDate;
            ReviewCreatedOn = GetDateTimeString(createdOn);

            String completedOn = _reviewSummary.generalInfo.completionDate;
            // The blank case is handled here because GetDateTimeString would return null, and the
            // label shows N/A instead.
            ReviewCompletedOn = String.IsNullOrWhiteSpace(completedOn) ? Resources.c_label_NA : GetDateTimeString(completedOn);
       
            // With a length of 0 the deadline date and status text are not refreshed and keep
            // their earlier values.
            IsDeadlineVisible = _reviewDeadlineDays > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (IsDeadlineVisible == Visibility.Visible)
            {
                LockedObject = _reviewDeadlineDateLock;
                try
                {
                    ReviewDeadlineDate = _reviewInfo.deadline;
                }
                finally
                {
                    LockedObject = null;
                }
                // Built after the date is set so that the status text uses the new deadline.
                ReviewDeadlineState = ReviewDeadlineHelper.GetStatusText(ReviewDeadlineDate, _reviewDeadlineDays);
            }

            LockedObject = _reviewGroupLock;
            try
            {
                ReviewGroup = _reviewSummary.generalInfo.group.title;
            }
            finally
            {
                LockedObject = null;
            }

            LockedObject = _reviewTemplateLock;
            try
            {
                IReviewService reviewService = this.Server.ReviewService;
                // Loaded from the server on every refresh; the token sends the setter into its
                // branch that ensures the template is in ReviewAvailableTemplates.
                ReviewTemplate = reviewService.GetReviewTemplate(_reviewSummary.reviewId);
            }
            finally
            {
                LockedObject = null;
            }

            LockedObject = _reviewRestrictAccessLock;
            try
            {
                ReviewRestrictAccess = ApiUtils.GetAccessPolicyFriendlyName(_reviewInfo.accessPolicy);
            }
            finally
            {
                LockedObject = null;
            }

            LockedObject = _restrictUploadsDeletionsLock;
            try
            {
                RestrictUploadsDeletions = false;
            }
            finally
            {
                LockedObject = null;
            }

            // Shown in the panel; OnCancelButtonClick reads the same reason again from
            // _reviewSummary.
            ReviewWhyNotAllowedToCancel = _reviewSummary.generalInfo.whyNotAllowedToCancel;
        }

        protected void UpdateMainButtonsState()
        {
            // DeleteButton
            DeleteButtonVisibility = DataModel.ReviewPhase == ReviewPhase.COMPOSING
                ? Visibility.Visible
                : Visibility.Collapsed;

            // CancelButton
            CancelButtonVisibility = DataModel.ReviewPhase != ReviewPhase.COMPOSING && !ApiUtils.IsReviewPhaseTerminal(DataModel.ReviewPhase)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // UncancelButton - is not used in this version!
            UncancelButtonVisibility = Visibility.Collapsed;

            // ReopenButton
            ReopenButtonVisibility = DataModel.ReviewPhase == ReviewPhase.CANCELLED
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Reject Button
            RejectButtonVisibility = !ApiUtils.IsReviewPhaseTerminal(DataModel.ReviewPhase)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // SaveZipButton
            if (_reviewSummary.generalInfo.isAllowedArchiveReviewInAnyPhase)
            {
                SaveToZipButtonVisibility = Visibility.Visible;
            }
            else
            {
                SaveToZipButtonVisibility = ApiUtils.IsReviewPhaseTerminal(DataModel.ReviewPhase)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            // CopyReviewButton
            CopyReviewButtonVisibility = Visibility.Visible;
        }

        // binding
        public int ParticipantCount
        { 
            get
            {
                return _participantCount;
            }
            set
            {
                this.SetProperty(ref _participantCount, value, "ParticipantCount");
            }
        }

        public int ChatCount 
        { 
            get
            {
                return _chatCount;
            }
            set
            {
                this.SetProperty(ref _chatCount, value, "ChatCount");
            }
        }
        
        public int FileCount 
        { 
            get
            {
                return _fileCount;
            }
            set
            {
                this.SetProperty(ref _fileCount, value, "FileCount");
            }
        }
        
        public int DefectCount 
        { 
            get
            {
                return _defectCount;
            }
            set
            {
                this.SetProperty(ref _defectCount, value, "DefectCount");
            }
        }        

        public string ReviewPhaseName
        {
            get
            {
                return _reviewPhaseName;
            }
            set
            {
                this.SetProperty(ref _reviewPhaseName , value, "ReviewPhaseName");
            }
        }

        public string ReviewTitle
        {
            get
            {
                return _reviewTitle;
            }
            set
            {
                // A change is sent to the server only when SetProperty reports a new value and the
                // value did not come from UpdateData; a failed edit is reported in a message box.
                if (this.SetProperty(ref _reviewTitle, value, "ReviewTitle"))
                {
                    if (LockedObject != _reviewTitleLock)
                    {
                        editReview request = CreateEditReviewRequest();
                        request.title = value;
                        String errorMessage;
                        if (!this.EditReviewData(request, out errorMessage))
                        {
                            MessageBox.Show(errorMessage, Resources.c_title_Generic);
                        }
                    }
                }
            }
        }
        
        public string ReviewCreatedOn 
        { 
            get
            {
                return _reviewCreatedOn;
            }
            set
            {
                this.SetProperty(ref _reviewCreatedOn, value, "ReviewCreatedOn");
            }
        }

        public string ReviewCompletedOn 
        { 
            get
            {
                return _reviewCompletedOn;
            }
            set
            {
                this.SetProperty(ref _reviewCompletedOn, value, "ReviewCompletedOn");
            }
        }

        public DateTime? ReviewDeadlineDate
        {
            get
            {
                return _reviewDeadlineDate;
            }
            set
            {
                // A refresh writes this property with its token set, so only a date the user picks
                // reaches the branch below.
                if (this.SetProperty(ref _reviewDeadlineDate, value, "ReviewDeadlineDate"))
                {
                    // A cleared date sends no edit.
                    if (LockedObject != _reviewDeadlineDateLock && value.HasValue)
                    {
                        editReview request = CreateEditReviewRequest();
                        // The kind is made Unspecified so that the chosen date is sent as a
                        // wall-clock value and not converted between UTC and local time.
                        DateTime date = DateTime.SpecifyKind(value.Value, DateTimeKind.Unspecified);
                        request.deadline = date;
                        String errorMessage;
                        if (!this.EditReviewData(request, out errorMessage))
                        {
                            MessageBox.Show(errorMessage, Resources.c_title_Generic);
                        }
                    }
                }
            }
        }

        public string ReviewDeadlineState
        {
            get
            {
                return _reviewDeadlineState;
            }
            set
            {
                this.SetProperty(ref _reviewDeadlineState, value, "ReviewDeadlineState");
            }
        }

        public Visibility IsDeadlineVisible
        {
            get
            {
                return _isDeadlineVisible;
            }
            set
            {
                this.SetProperty(ref _isDeadlineVisible, value, "IsDeadlineVisible");
            }
        }
        
        public string ReviewMyCurrentStatus 
        { 
            get
            {
                return _reviewMyCurrentStatus;
            }
            set
            {
                if (this.SetProperty(ref _reviewMyCurrentStatus, value, "ReviewMyCurrentStatus"))
                {
                    // ReviewMyCurrentStatusText is computed from this value, so its change is
                    // raised here by name.
                    this.OnPropertyChanged("ReviewMyCurrentStatusText");
                }
            }
        }

        public string ReviewMyCurrentStatusText
        {
            get
            {
                // A null or blank status shows the not-participating label; otherwise the status
                // string is parsed into an assignment state and shown by its friendly name.
                if (String.IsNullOrWhiteSpace(ReviewMyCurrentStatus))
                {
                    return Resources.c_label_Participant_NotParticipate;
                }
                return String.Format(Resources.c_label_Participant_CurrentStatus,
                    ApiUtils.GetAssignmentStateFriendlyName(ApiUtils.GetAssignmentState(ReviewMyCurrentStatus)));
            }
        }
        
        public string ReviewRole 
        { 
            get
            {
                return _reviewRole;
            }
            set
            {
                this.SetProperty(ref _reviewRole, value, "ReviewRole");
            }
        }

        // custom fields
        public ReviewTemplate ReviewTemplate
        {
            get
            {
                return _reviewTemplate;
            }
            set
            {
                if (_inSetReviewTemplate)
                {
                    return;
                }
                // A null template is ignored, so the current template and list stay as they are.
                if (value == null)
                {
                    return;
                }
                _inSetReviewTemplate = true;
                try
                {
                    // The refresh branch: the server's template is made selectable, inserted at
                    // the top if the list lacks its id, and stored without sending an edit.
                    if (LockedObject == _reviewTemplateLock)
                    {
                        // check, if we add available template - usually during UI update
                        ReviewTemplate availableTemplate = null;
                        IEnumerable<ReviewTemplate> firstOrDefaultAvailableTemplate = ReviewAvailableTemplates.Where(t => t.id == value.id);
                        if (firstOrDefaultAvailableTemplate != null)
                        {
                            availableTemplate = firstOrDefaultAvailableTemplate.FirstOrDefault();
                        }
                        if (availableTemplate == null)
                        {
                            // not exists
                            ReviewAvailableTemplates.Insert(0, value);
                        }
                        SetProperty(ref _reviewTemplate, value, "ReviewTemplate");
                        return;
                    }
                    // The user branch acts only when the id differs, so choosing the same template
                    // again sends nothing.
                    if (_reviewTemplate.id != value.id)
                    {
                        // ask dialog
                        ReviewTemplate oldTemplate = _reviewTemplate;
                        // The new choice is stored before asking, so the combo box already shows
                        // it while the dialog is open.
                        SetProperty(ref _reviewTemplate, value, "ReviewTemplate");
                        if (MessageBox.Show(Resources.c_ask_ChangeReviewTemplate, Resources.c_title_ChangeReviewTemplate, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            // On No, the old template is put back at ContextIdle priority, after
                            // the current input and binding work has run, so that work cannot
                            // overwrite the restored selection.
                            Application.Current.Dispatcher.BeginInvoke((Action)(delegate()
                            {
                                // return old template in the UI
                                SetProperty(ref _reviewTemplate, oldTemplate, "ReviewTemplate");
                            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                            return;
                        }

                        editReview request = CreateEditReviewRequest();
                        request.templateId = value.id;
                        String errorMessage;

                        if (!EditReviewData(request, out errorMessage))
                        {
                            // If the edit fails, the error is shown and the new template stays
                            // selected in the panel.
                            MessageBox.Show(errorMessage, Resources.c_title_Generic);
                        }
                        else
                        {
                            var service = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
                            // After a successful switch, the window manager is told to keep this
                            // review's editor open, and the template list is reloaded.
                            service.KeepReviewEditorOpened(DataModel.ReviewId, true);
                            InitAvailableTemplates();
                        }
                    }
                }
                finally
                {
                    _inSetReviewTemplate = false;
                }
            }
        }

        public ObservableCollection<ReviewTemplate> ReviewAvailableTemplates
        {
            get
            {
                return _reviewAvailableTemplates;
            }
            set
            {
                SetProperty(ref _reviewAvailableTemplates, value, "ReviewAvailableTemplates");
            }
        }        
        
        public string ReviewGroup
        {
            get
            {
                return _reviewGroup;
            }
            set
            {
                // As with the title, only a user change sends an edit; the chosen group title is
                // turned into a group GUID for this review through ApiUtils.
                if (this.SetProperty(ref _reviewGroup, value, "ReviewGroup"))
                {
                    if (LockedObject != _reviewGroupLock)
                    {
                        editReview request = CreateEditReviewRequest();
                        request.groupGuid = ApiUtils.GetGroupGuid(value, DataModel.ReviewId, this.Server);
                        String errorMessage;
                        if (!this.EditReviewData(request, out errorMessage))
                        {
                            MessageBox.Show(errorMessage, Resources.c_title_Generic);
                        }
                    }
                }
            }
        }
        public List<string> ReviewAvailableGroups
        {
            get
            {
                return _reviewAvailableGroups;
            }
            set
            {
                this.SetProperty(ref _reviewAvailableGroups, value, "ReviewAvailableGroups");
            }
        }
        
        public string ReviewRestrictAccess 
        { 
            get
            {
                return _reviewRestrictAccess;
            }
            set
            {
                // Only a user change is sent; the friendly name picked in the UI is turned back
                // into an access policy value before the request.
                if (this.SetProperty(ref _reviewRestrictAccess, value, "ReviewRestrictAccess"))
                {
                    if (LockedObject != _reviewRestrictAccessLock)
                    {
                        editReview request = CreateEditReviewRequest();
                        request.accessPolicy = ApiUtils.GetAccessPolicy(value);
                        String errorMessage;
                        if (!this.EditReviewData(request, out errorMessage))
                        {
                            MessageBox.Show(errorMessage, Resources.c_title_Generic);
                        }
                    }
                }
            }
        }
        public List<string> ReviewRestrictAccessOptions
        {
            get
            {
                return _reviewRestrictAccessOptions;
            }
            set
            {
                this.SetProperty(ref _reviewRestrictAccessOptions, value, "ReviewRestrictAccessOptions");
            }
        }
        public bool RestrictUploadsDeletions 
        { 
            get
            {
                return _restrictUploadsDeletions;
            }
            set
            {
                // A plain binding value: no edit is sent here, and UpdateData resets it to false
                // on every refresh.
                this.SetProperty(ref _restrictUploadsDeletions, value, "RestrictUploadsDeletions");
            }                
        }

        public ObservableCollectionEx<CustomFieldDescription> ReviewCustomFields
        {
            get
            {
                return _reviewCustomFields;
            }
            set
            {
                // Replacing the collection raises a change notification, but the item handler
                // stays attached to the instance created in the constructor.
                SetProperty(ref _reviewCustomFields, value, "ReviewCustomFields");
            }
        }

        public string ReviewWhyNotAllowedToCancel
        {
            get
            {
                return _reviewWhyNotAllowedToCancel;
            }
            set
            {
                this.SetProperty(ref _reviewWhyNotAllowedToCancel, value, "ReviewWhyNotAllowedToCancel");
            }
        }

        public Visibility DetailsButtonVisibility
        {
            get
            {
                return _detailsButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _detailsButtonVisibility, value, "DetailsButtonVisibility");
            }
        }

        public Visibility CancelButtonVisibility
        {
            get
            {
                return _cancelButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _cancelButtonVisibility, value, "CancelButtonVisibility");
            }
        }

        public Visibility UncancelButtonVisibility
        {
            get
            {
                return _uncancelButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _uncancelButtonVisibility, value, "UncancelButtonVisibility");
            }
        }

        public Visibility DeleteButtonVisibility
        {
            get
            {
                return _deleteButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _deleteButtonVisibility, value, "DeleteButtonVisibility");
            }
        }

        public Visibility ReopenButtonVisibility
        {
            get
            {
                return _reopenButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _reopenButtonVisibility, value, "ReopenButtonVisibility");
            }
        }
        public Visibility RejectButtonVisibility
        {
            get
            {
                return _rejectButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _rejectButtonVisibility, value, "RejectButtonVisibility");
            }
        }
        
        public Visibility SaveToZipButtonVisibility
        {
            get
            {
                return _saveToZipButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _saveToZipButtonVisibility, value, "SaveToZipButtonVisibility");
            }
        }       

        public Visibility CopyReviewButtonVisibility
        {
            get
            {
                return _copyReviewButtonVisibility;
            }
            set
            {
                this.SetProperty(ref _copyReviewButtonVisibility, value, "CopyReviewButtonVisibility");
            }
        }
        // commands

        public void OnDetailsButtonClick()
        {
            // Asks before opening the server's detail report for this review.
            if (MessageBox.Show(Resources.c_ask_OpenReviewDetails, Resources.c_title_OpenReviewDetails, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }
            // Trailing slashes are trimmed from the server URL so the path joins with exactly one
            // slash; {0} receives the review id, and Process.Start opens the address with its
            // default handler.
            Process.Start(String.Format(DataModel.SessionInfo.ServerURL.TrimEnd('/') + "/go?page=ReviewDetailReport&formSubmittedreportConfig=0&reviewId={0}", DataModel.ReviewId));
        }

        public void OnSaveToZipButtonClick()
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // Nothing happens unless the user picks a folder and presses OK.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<int> reviewIds = new List<int>();
                reviewIds.Add(DataModel.ReviewId);

                DownloadManager downloadManager = new DownloadManager(Server);
                // The archive holds only this review, written into the chosen folder with the
                // NORMAL option; the returned flag picks the message shown.
                Boolean result = downloadManager.CreateArchive(reviewIds, folderBrowserDialog.SelectedPath, ArchiveOption.NORMAL);
                
                if (result)
                {
                    MessageBox.Show(String.Format(MESSAGE_REVIEW_ARCHIVED_SUCCESS_FORMAT, DataModel.ReviewId));
                    
                }
                else
                {
                    MessageBox.Show(String.Format(MESSAGE_REVIEW_ARCHIVED_FAIL_FORMAT, DataModel.ReviewId));
                }
            }
        }

        public void OnCancelButtonClick()
        {
            // With OKCancel, both the Cancel button and closing the box return Cancel, so the
            // review is left as it is.
            if (MessageBox.Show(Resources.c_ask_CancelReview, Resources.c_title_CancelReview, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }

            // An empty reason from the last refresh allows the cancel; otherwise the reason is
            // shown and nothing is sent.
            String isAllowedToCancel = _reviewSummary.generalInfo.whyNotAllowedToCancel;
            if (String.IsNullOrWhiteSpace(isAllowedToCancel))
            {
                Server.ReviewService.CancelReview(DataModel.ReviewId);
                var service = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
                // The editor for a cancelled review is closed through the window manager service.
                service.CloseReviewEditor(DataModel.ReviewId);
            }
            else
            {
                MessageBox.Show(String.Format(Resources.c_error_UnableCancelReview, isAllowedToCancel), Resources.c_title_CancelReview, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnUncancelButtonClick()
        {
            if (MessageBox.Show(Resources.c_ask_UncancelReview, Resources.c_title_UncancelReview, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }
            // As for cancel, a non-empty reason from the last refresh blocks the uncancel and is shown.
            String isAllowedToUncancel = _reviewSummary.generalInfo.whyNotAllowedToUncancel;
            if (String.IsNullOrWhiteSpace(isAllowedToUncancel))
            {
                // After an uncancel the editor stays open.
                Server.ReviewService.UncancelReview(DataModel.ReviewId);
            }
            else
            {
                MessageBox.Show(String.Format(Resources.c_error_UnableUncancelReview, isAllowedToUncancel), Resources.c_title_UncancelReview, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnDeleteButtonClick()
        {
            if (MessageBox.Show(Resources.c_ask_DeleteReview, Resources.c_title_DeleteReview, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }

            String isAllowedToDelete = null;
            if (String.IsNullOrWhiteSpace(isAllowedToDelete))
            {
                // After the delete the editor for this review is closed.
                Server.ReviewService.DeleteReview(DataModel.ReviewId);
                var service = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
                service.CloseReviewEditor(DataModel.ReviewId);
            }
            else
            {
                MessageBox.Show(String.Format(Resources.c_error_UnableDeleteReview, isAllowedToDelete), Resources.c_title_DeleteReview, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnReopenButtonClick()
        {
            if (MessageBox.Show(Resources.c_ask_ReopenReview, Resources.c_title_ReopenReview, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }

            String isAllowedToReopen = null;
            if (String.IsNullOrWhiteSpace(isAllowedToReopen))
            {
                // After a reopen the editor stays open; the buttons change only when the next
                // Update runs.
                Server.ReviewService.ReopenReview(DataModel.ReviewId);
            }
            else
            {
                MessageBox.Show(String.Format(Resources.c_error_UnableReopenReview, isAllowedToReopen), Resources.c_title_ReopenReview, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnRejectButtonClick()
        {
            if (MessageBox.Show(Resources.c_ask_RejectReview, Resources.c_title_RejectReview, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }
            // As with cancel, a non-empty reason from the last refresh blocks the reject and is
            // shown in an error box.
            String isAllowedToReject = _reviewSummary.generalInfo.whyNotAllowedToReject;
            if (String.IsNullOrWhiteSpace(isAllowedToReject))
            {
                // The user gives no reason; the generic text from the resources is sent with the
                // reject.
                String rejectReason = Resources.c_label_GenericRejectReason;
                Server.ReviewService.RejectReview(DataModel.ReviewId, rejectReason);
                var service = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
                // A rejected review's editor is closed, as after a cancel.
                service.CloseReviewEditor(DataModel.ReviewId);
            }
            else
            {
                MessageBox.Show(String.Format(Resources.c_error_UnableRejectReview, isAllowedToReject), Resources.c_title_RejectReview, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void OnCopyReviewButtonClick()
        {   
            // The using block disposes the dialog after it closes, whatever the result.
            using (CopyReviewDialogView copyReviewDialog = new CopyReviewDialogView())
            {
                var copyReviewDialogViewModel = new  CopyReviewDialogViewModel();
                copyReviewDialog.DataContext = copyReviewDialogViewModel;
                // The dialog's view model shares this editor's DataModel, so it copies the review
                // shown here.
                copyReviewDialogViewModel.DataModel = DataModel;
                copyReviewDialog.Owner = Application.Current.MainWindow;
                // Only a true result, which means the user confirmed, starts the copy.
                if (copyReviewDialog.ShowDialog() == true)
                {                 
                    copyReviewDialogViewModel.CopyReview();
                    if (copyReviewDialogViewModel.ShouldOpenNewReview)
                    {
                        var service = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
                        // The null-conditional call skips opening the new review if the window
                        // manager service cannot be obtained.
                        service?.OpenReviewEditor(copyReviewDialogViewModel.NewReviewId);
                    }
                    // Invalidate is called after every confirmed copy, whether or not a new editor
                    // was opened.
                    Invalidate();
                }
            }
        }  
    }
}
