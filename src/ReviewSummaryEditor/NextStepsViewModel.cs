/*
 * Drives the next-steps panel of a review summary by turning the review's phase, the user's
 * assignment state and the server's moving-on data into section visibilities, wait-option
 * visibilities, approve button wording and a list of blocking errors. The base class calls Update
 * when the data model is set, and Update refreshes sections, then waiting options, then errors on
 * the UI dispatcher inside a BeginUpdate/EndUpdate bracket. Action methods call the review or user
 * service and then Invalidate the view model, or refresh the shared data model after signing. A
 * value converter maps a ReviewActivityType to a radio button's checked state by comparing it with
 * the button's parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api.Json.Client;
using System.Windows.Data;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using Action = System.Action;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    /// <summary>
    /// Binds a group of radio buttons to one ReviewActivityType value, with each button passing an
    /// activity name as the converter parameter.
    /// </summary>
    public class RadioBoolToReviewActivityConverter: IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Checked when the bound value equals the type ApiUtils resolves from the parameter text.
        /// A null value, such as a WaitingState not yet read, leaves every button unchecked. A
        /// non-null value is cast directly, so it must be a ReviewActivityType.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return false;
            return ((ReviewActivityType)value) == ApiUtils.GetReviewActivityType(parameter.ToString());
        }

        /// <summary>
        /// Hands back the parameter itself whether value is true or false, so the bound property
        /// receives whatever the parameter holds.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return parameter;
        }
        #endregion
    }

    public class NextStepsViewModel : ReviewBaseViewModel
    {
        /// <summary>
        /// Outcome offered by the approve button in the inspecting section, chosen by
        /// GetCompletedButtonState from the review's open defects.
        /// </summary>
        public enum ApproveButtonState
        {
            SEND_TO_COMPLETED,
            SEND_TO_REWORK
        }

        /// <summary>
        /// Signature progress of a finished review, computed by GetElectronicSignatureState and
        /// reported to listeners. The explicit values start at 1.
        /// </summary>
        public enum ElectronicSignatureState
        {
            essWaitSignature = 1,
            essDeclined = 2,
            essSigned = 3,
            essChooseDecision = 4
        }

        /// <summary>
        /// Listeners receive the signature state from UpdateSectionsVisibility on each update in
        /// which the electronic signature section is visible.
        /// </summary>
        public delegate void ElectronicSignatureStateChanged(ElectronicSignatureState state);
        public event ElectronicSignatureStateChanged onElectronicSignatureStateChanged;

        /// <summary>
        /// Asks the base to run Update when a data model is set, and starts the button at the
        /// completed wording so the binding has text before the first update.
        /// </summary>
        public NextStepsViewModel()
            : base(performUpdateOnSetDataModel: true)
        {
            _approveButtonText = GetApproveButtonText(ApproveButtonState.SEND_TO_COMPLETED);
        }

        /// <summary>
        /// BeginInvoke queues the refresh on the UI thread without making the caller wait. When
        /// BeginUpdate returns false the whole refresh is skipped, and the finally block makes sure
        /// EndUpdate runs even if a step throws.
        /// </summary>
        protected override void Update()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (BeginUpdate())
                {
                    try
                    {
                        // Raises notifications for the phase-based getters and recomputes the
                        // approve button. The waiting and error steps then branch on those same
                        // getters.
                        UpdateSectionsVisibility();
                        UpdateWaitingState();
                        UpdateErrors();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }));
        }

        /// <summary>
        /// Has no property setter, so only the constructor and UpdateSectionsVisibility write it,
        /// each followed by a manual change notification.
        /// </summary>
        private string _approveButtonText;

        /// <summary>
        /// Every wait option starts visible and stays visible until UpdateWaitingState finds its
        /// key in a blocker dictionary.
        /// </summary>
        private System.Windows.Visibility _isWaitAnyOptionVisible = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _isWaitFileOptionVisible = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _isWaitPokeOptionVisible = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _isWaitAuthorOptionVisible = System.Windows.Visibility.Visible;
        /// <summary>
        /// Selected wait activity for the waiting section and for the approved section
        /// respectively. Each is null until UpdateWaitingState reads it from the user's assignment
        /// state.
        /// </summary>
        private ReviewActivityType? _waitingState;
        private ReviewActivityType? _approvedWaitingState;

        /// <summary>
        /// Set at the end of UpdateErrors from the count of completion-blocking errors.
        /// </summary>
        private bool _canMoveOn = false;

        /// <summary>
        /// _errorList feeds the UI, while _waitErrors and _completeErrors sort the same messages by
        /// kind. Only _completeErrors decides CanMoveOn.
        /// </summary>
        private ObservableCollection<string> _errorList = new ObservableCollection<string>();
        private ObservableCollection<string> _waitErrors = new ObservableCollection<string>();
        private ObservableCollection<string> _completeErrors = new ObservableCollection<string>();

        public ObservableCollection<string> ErrorList
        {
            get { return _errorList; }
            set { SetProperty(ref _errorList, value); }
        }



        /// <summary>
        /// Null when no summary is loaded, which makes the update steps return early and makes the
        /// signature checks fall back to waiting.
        /// </summary>
        private ReviewMovingOn ReviewMovingOn
        {
            get
            {
                if (DataModel.ReviewSummary == null)
                    return null;
                return DataModel.ReviewSummary.reviewMovingOn;
            }
        }

        /// <summary>
        /// Blank or whitespace messages are dropped, and each list holds a message at most once, so
        /// a reason repeated across dictionaries shows once. A wait error goes to the wait list
        /// only, even when isCompleteError is also true. Every kept message also goes to the
        /// combined list.
        /// </summary>
        private void AddError(string error, bool isWaitError, bool isCompleteError)
        {
            if (string.IsNullOrWhiteSpace(error))
                return;

            if (isWaitError)
            {
                if (!_waitErrors.Contains(error))
                    _waitErrors.Add(error);
            }
            else if (isCompleteError)
            {
                if (!_completeErrors.Contains(error))
                    _completeErrors.Add(error);
            }
            if (!_errorList.Contains(error))
                _errorList.Add(error);
        }

        /// <summary>
        /// Rebuilds all three lists on every update. With no moving-on data it returns before
        /// setting CanMoveOn, so CanMoveOn keeps its previous value. Only the first visible section
        /// counts, checked in the order planning, annotating, waiting, inspecting, approved. If
        /// none is visible, no errors are added and CanMoveOn becomes true.
        /// </summary>
        private void UpdateErrors()
        {
            _errorList.Clear();
            _waitErrors.Clear();
            _completeErrors.Clear();
            if (ReviewMovingOn == null)
                return;
            if (PlanningVisible == Visibility.Visible)
            {
                // In planning, the reason annotating is not allowed is reported along with the
                // finish blockers.
                AddError(ReviewMovingOn.whyNotAllowedToAnnotate, false, true);
                // Every call here passes the complete-error flag, so these messages count against
                // CanMoveOn.
                foreach (var item in ReviewMovingOn.whyNotAllowedToFinish.Values)
                    AddError(item, false, true);
            }
            else if (AnnotatingVisible == Visibility.Visible)
            {
                foreach (var item in ReviewMovingOn.whyNotAllowedToFinish.Values)
                    AddError(item, false, true);
            }
            else if (WaitingVisible == Visibility.Visible)
            {
                foreach (var item in ReviewMovingOn.whyNotAllowedToFinish.Values)
                    AddError(item, false, true);
            }
            else if (InspectingVisible == Visibility.Visible)
            {
                foreach (var item in ReviewMovingOn.whyNotAllowedToFinish.Values)
                    AddError(item, false, true);
            }
            else if (ApprovedVisible == Visibility.Visible)
                foreach (var item in ReviewMovingOn.whyNotAllowedToFinish.Values)
                    AddError(item, false, true);
            // Two finish reasons give a count of 2 and CanMoveOn false. An empty dictionary gives
            // true.
            CanMoveOn = _completeErrors.Count == 0;
        }

        /// <summary>
        /// Hides each wait option whose key appears in the relevant dictionary: the waiting section
        /// checks the wait blockers and the approved section checks the finish blockers. The
        /// selected option comes from the user's assignment state. In any other phase the options
        /// and selections keep their last values.
        /// </summary>
        private void UpdateWaitingState()
        {
            if (ReviewMovingOn == null)
                return;

            if (WaitingVisible == Visibility.Visible)
            {
                IsWaitAnyOptionVisible = ReviewMovingOn.whyNotAllowedToWait.ContainsKey("Any") ? Visibility.Collapsed : Visibility.Visible;
                IsWaitAuthorOptionVisible = ReviewMovingOn.whyNotAllowedToWait.ContainsKey("Author") ? Visibility.Collapsed : Visibility.Visible;
                IsWaitFileOptionVisible = ReviewMovingOn.whyNotAllowedToWait.ContainsKey("File") ? Visibility.Collapsed : Visibility.Visible;
                IsWaitPokeOptionVisible = ReviewMovingOn.whyNotAllowedToWait.ContainsKey("Poke") ? Visibility.Collapsed : Visibility.Visible;
                WaitingState = ApiUtils.GetReviewActivityType(DataModel.UserState);
            }
            else if (ApprovedVisible == Visibility.Visible)
            {
                IsWaitAnyOptionVisible = ReviewMovingOn.whyNotAllowedToFinish.ContainsKey("Any") ? Visibility.Collapsed : Visibility.Visible;
                IsWaitAuthorOptionVisible = ReviewMovingOn.whyNotAllowedToFinish.ContainsKey("Author") ? Visibility.Collapsed : Visibility.Visible;
                IsWaitFileOptionVisible = ReviewMovingOn.whyNotAllowedToFinish.ContainsKey("File") ? Visibility.Collapsed : Visibility.Visible;
                IsWaitPokeOptionVisible = ReviewMovingOn.whyNotAllowedToFinish.ContainsKey("Poke") ? Visibility.Collapsed : Visibility.Visible;
                ApprovedWaitingState = ApiUtils.GetReviewActivityType(DataModel.UserState);
            }

        }

        /// <summary>
        /// Shows a modal error naming the action and returns false when ErrorList has any entry,
        /// and the callers then skip their server call.
        /// </summary>
        private bool CheckForErrors(string actionName)
        {
            if (ErrorList.Count > 0)
            {
                MessageBox.Show(string.Format(Resources.c_error_UnableToExecuteNextStepsAction, actionName), Resources.c_title_MoveToNextPhase, MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Case-insensitive, so 'open' and 'Open' both match. A null state compares unequal and
        /// counts as not open.
        /// </summary>
        private bool IsOpenDefectState(string state)
        {
            return (string.Compare(state, "OPEN", true) == 0);
        }

        /// <summary>
        /// Returns SEND_TO_REWORK as soon as an open defect turns up, checking the overall
        /// conversation first and then the defect log. Otherwise, or when there is no summary, it
        /// returns SEND_TO_COMPLETED. One log entry in state 'Open' among closed ones gives
        /// SEND_TO_REWORK.
        /// </summary>
        private ApproveButtonState GetCompletedButtonState()
        {
            var state = ApproveButtonState.SEND_TO_COMPLETED;
            if (DataModel == null || DataModel.ReviewSummary == null)
                return state;
            if (DataModel.ReviewSummary.overallConversation != null && DataModel.ReviewSummary.overallConversation.defects != null)
                foreach (var defect in DataModel.ReviewSummary.overallConversation.defects)
                    if (IsOpenDefectState(defect.state))
                        return ApproveButtonState.SEND_TO_REWORK;

            if (DataModel.ReviewSummary.defectLogEntrys != null)
                foreach (var defect in DataModel.ReviewSummary.defectLogEntrys)
                    if (IsOpenDefectState(defect.defectSummary.state))
                        return ApproveButtonState.SEND_TO_REWORK;

            return state;
        }

        /// <summary>
        /// These getters read DataModel directly and have no backing fields, so these notifications
        /// are how the UI learns of new values. The approve wording is recomputed only while the
        /// inspecting section shows. The two description properties are plain auto-properties, so
        /// the explicit notifications below push them to the UI.
        /// </summary>
        private void UpdateSectionsVisibility()
        {
            OnPropertyChanged("PlanningVisible");
            OnPropertyChanged("InspectingVisible");
            OnPropertyChanged("ReworkAuthorVisible");
            OnPropertyChanged("ReworkNonAuthorVisible");
            OnPropertyChanged("CompletedVisible");
            OnPropertyChanged("CanceledVisible");
            OnPropertyChanged("RejectedVisible");
            OnPropertyChanged("AnnotatingVisible");
            OnPropertyChanged("WaitingVisible");
            OnPropertyChanged("NonParticipantVisible");
            OnPropertyChanged("ElectronicSignatureVisible");
            OnPropertyChanged("FinishedVisible");
            OnPropertyChanged("ApprovedVisible");
            OnPropertyChanged("CanDismissReview");
            if (InspectingVisible == Visibility.Visible)
            {
                if (DataModel.ReviewSummary != null)
                {
                    ApproveButtonState state = GetCompletedButtonState();
                    _approveButtonText = GetApproveButtonText(state);
                    ApproveButtonDescriptionBold = GetApproveButtonDescriptionBold(state);
                    ApproveButtonDescriptionUsual = GetApproveButtonDescriptionUsual(state);
                    OnPropertyChanged("ApproveButtonText");
                    OnPropertyChanged("ApproveButtonDescriptionBold");
                    OnPropertyChanged("ApproveButtonDescriptionUsual");
                }
            }
            if (ElectronicSignatureVisible == Visibility.Visible)
                onElectronicSignatureStateChanged(GetElectronicSignatureState());
        }



        /// <summary>
        /// Like the other phase getters, this works out visibility from the current DataModel each
        /// time it is read.
        /// </summary>
        public Visibility PlanningVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.PLANNING)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public Visibility AnnotatingVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.ANNOTATING)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shown only for a user whose assignment is DISCUSSED or NOT_STARTED. Waiting and approved
        /// users in the same phase get their own sections through the short state below.
        /// </summary>
        public Visibility InspectingVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.INSPECTING)
                    if (DataModel.UserState == AssignmentState.DISCUSSED || DataModel.UserState == AssignmentState.NOT_STARTED)
                        return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public Visibility WaitingVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.INSPECTING)
                    if (ApiUtils.GetAssignmentShortState(DataModel.UserState) == ApiUtils.AssignmentShortState.Waiting)
                        return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public Visibility ApprovedVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.INSPECTING)
                    if (ApiUtils.GetAssignmentShortState(DataModel.UserState) == ApiUtils.AssignmentShortState.Approved)
                        return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A finished review shows signing only when IsSignatureControlNeeded holds, meaning
        /// signatures are needed or already recorded.
        /// </summary>
        public Visibility ElectronicSignatureVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.FINISHED && IsSignatureControlNeeded())
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// During rework this and ReworkNonAuthorVisible are complementary, so one of the two shows
        /// in that phase depending on IsAuthor.
        /// </summary>
        public Visibility ReworkAuthorVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.REWORK && DataModel.IsAuthor)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public Visibility ReworkNonAuthorVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.REWORK && !DataModel.IsAuthor)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shown for every finished review, without the author and signature conditions that
        /// FinishedVisible applies.
        /// </summary>
        public Visibility CompletedVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.FINISHED)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public Visibility CanceledVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.CANCELED)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public Visibility RejectedVisible
        {
            get
            {
                if (DataModel.ReviewPhase == ReviewPhase.REJECTED)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A null role marks a non-participant, but this test is not applied in planning.
        /// </summary>
        public Visibility NonParticipantVisible
        {
            get
            {
                if (DataModel.ReviewPhase != ReviewPhase.PLANNING &&
                    DataModel.UserRole == null)
                    return System.Windows.Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only the author of a finished review sees this. When signing applies, it also waits for
        /// essSigned, so a declined signature keeps it collapsed.
        /// </summary>
        public Visibility FinishedVisible
        {
            get
            {
                if (!DataModel.ReviewPhase.Equals(ReviewPhase.FINISHED) || !DataModel.IsAuthor)
                    return System.Windows.Visibility.Collapsed;

                if (IsSignatureControlNeeded() &&
                    GetElectronicSignatureState() != ElectronicSignatureState.essSigned)
                    return System.Windows.Visibility.Collapsed;
                return System.Windows.Visibility.Visible;
            }
        }

        public System.Windows.Visibility IsWaitAnyOptionVisible
        {
            get { return _isWaitAnyOptionVisible; }
            set { SetProperty(ref _isWaitAnyOptionVisible, value); }
        }

        public System.Windows.Visibility IsWaitAuthorOptionVisible
        {
            get { return _isWaitAuthorOptionVisible; }
            set { SetProperty(ref _isWaitAuthorOptionVisible, value); }
        }

        public System.Windows.Visibility IsWaitFileOptionVisible
        {
            get { return _isWaitFileOptionVisible; }
            set { SetProperty(ref _isWaitFileOptionVisible, value); }
        }

        public System.Windows.Visibility IsWaitPokeOptionVisible
        {
            get { return _isWaitPokeOptionVisible; }
            set { SetProperty(ref _isWaitPokeOptionVisible, value); }
        }

        public bool CanMoveOn
        {
            get { return _canMoveOn; }
            set { SetProperty(ref _canMoveOn, value); }
        }

        /// <summary>
        /// Follows the summary's commitTodo flag, and is false when there is no summary.
        /// </summary>
        public bool CanDismissReview
        {
            get 
            {
                var summary = DataModel.ReviewSummary;
                return summary != null ? summary.commitTodo : false;
            }
        }

        public string ApproveButtonText
        {
            get { return _approveButtonText; }
        }

        public string ApproveButtonDescriptionBold { get; set; }
        public string ApproveButtonDescriptionUsual { get; set; }

        public ReviewActivityType? WaitingState
        {
            get { return _waitingState; }
            set { SetProperty(ref _waitingState, value); }
        }
        public ReviewActivityType? ApprovedWaitingState
        {
            get { return _approvedWaitingState; }
            set { SetProperty(ref _approvedWaitingState, value); }
        }

        /// <summary>
        /// BeginReview, ApproveReview, CompleteReview and SendReviewToInspection make the same
        /// FinishReviewPhase call with ANY. They differ only in the action name shown when errors
        /// block them.
        /// </summary>
        public void BeginReview()
        {
            if (CheckForErrors(Resources.c_action_BeginReivew))
            {
                Server.ReviewService.FinishReviewPhase(DataModel.ReviewId, ReviewActivityType.ANY);
                Invalidate();
            }
        }

        /// <summary>
        /// Moves to annotating without going through CheckForErrors.
        /// </summary>
        public void AnnotateReview()
        {
            Server.ReviewService.MoveReviewToAnnotatePhase(DataModel.ReviewId);
            Invalidate();
        }

        public void ApproveReview()
        {
            if (CheckForErrors(Resources.c_action_ApproveReview))
            {
                Server.ReviewService.FinishReviewPhase(DataModel.ReviewId, ReviewActivityType.ANY);
                Invalidate();
            }
        }

        public void CompleteReview()
        {
            if (CheckForErrors(Resources.c_action_CompleteReview))
            {
                Server.ReviewService.FinishReviewPhase(DataModel.ReviewId, ReviewActivityType.ANY);
                Invalidate();
            }
        }

        public void SendReviewToInspection()
        {
            if (CheckForErrors(Resources.c_action_SendReviewToInspection))
            {
                Server.ReviewService.FinishReviewPhase(DataModel.ReviewId, ReviewActivityType.ANY);
                Invalidate();
            }
        }

        /// <summary>
        /// Clears the user's commit to-do for this review through the user service rather than
        /// changing the phase.
        /// </summary>
        public void DismissReview()
        {
            if (CheckForErrors(Resources.c_action_DismissReview))
            {
                Server.UserService.DismissCommitTodo(DataModel.ReviewId);
                Invalidate();
            }
        }

        /// <summary>
        /// Waits on any activity directly, without the IsUpdating check that WaitForActivity
        /// applies.
        /// </summary>
        public void WaitReview()
        {
            Server.ReviewService.WaitOnPhase(DataModel.ReviewId, ReviewActivityType.ANY);
            Invalidate();
        }

        /// <summary>
        /// Returns while an update is running, so a call made while Update is applying state never
        /// reaches the server.
        /// </summary>
        private void WaitForActivity(ReviewActivityType activityType)
        {
            if (IsUpdating)
                return;
            Server.ReviewService.WaitOnPhase(DataModel.ReviewId, activityType);
            Invalidate();
        }

        public void WaitForAnyActivity()
        {
            WaitForActivity(ReviewActivityType.ANY);
        }

        public void WaitForAuthorActivity()
        {
            WaitForActivity(ReviewActivityType.AUTHOR);
        }

        public void WaitForFileActivity()
        {
            WaitForActivity(ReviewActivityType.FILE);
        }

        public void WaitForPokeActivity()
        {
            WaitForActivity(ReviewActivityType.POKE);
        }

        /// <summary>
        /// The 'Approve' fallback covers values outside the two enum members.
        /// </summary>
        private string GetApproveButtonText(ApproveButtonState state)
        {
            switch (state)
            {
                case ApproveButtonState.SEND_TO_COMPLETED:
                    return "SEND TO COMPLETED";
                case ApproveButtonState.SEND_TO_REWORK:
                    return "SEND TO REWORK";
                default:
                    return "Approve";
            }
        }

        /// <summary>
        /// Rework wording for SEND_TO_REWORK; any other state gets the completion wording.
        /// GetApproveButtonDescriptionUsual below picks the same way.
        /// </summary>
        private string GetApproveButtonDescriptionBold(ApproveButtonState state)
        {
            if (state == ApproveButtonState.SEND_TO_REWORK)
                return Resources.c_label_nextStep_reworkDescription_bold;
            else
                return Resources.c_label_nextStep_completeDescription_bold;
        }

        private string GetApproveButtonDescriptionUsual(ApproveButtonState state)
        {
            if (state == ApproveButtonState.SEND_TO_REWORK)
                return Resources.c_label_nextStep_reworkDescription_usual;
            else
                return Resources.c_label_nextStep_completeDescription_usual;
        }

        /// <summary>
        /// Uses the same state mapping and fallback as the button text.
        /// </summary>
        private string GetApproveNotificationText(ApproveButtonState state)
        {
            switch (state)
            {
                case ApproveButtonState.SEND_TO_COMPLETED:
                    return "COMPLETED";
                case ApproveButtonState.SEND_TO_REWORK:
                    return "REWORK phase";
                default:
                    return "Approve";
            }
        }

        /// <summary>
        /// True when a role in the review template matches the user's role and is marked
        /// requiredToSign. It expects the summary, its generalInfo and the template to be present.
        /// </summary>
        private bool IsCurentUserRequiredToSign()
        {
            var reviewTemplate = DataModel.ReviewSummary.generalInfo.reviewTemplate;
            foreach (RoleSettings role in reviewTemplate.roles)
                if (DataModel.UserRole == ApiUtils.GetRole(role.systemName) && role.requiredToSign)
                    return true;
            return false;
        }

        /// <summary>
        /// Order matters: a recorded SIGNED or DECLINED status (case-insensitive) holds for every
        /// user, and only after that does the user's duty to sign decide between choosing and
        /// waiting. With no moving-on data the state is waiting.
        /// </summary>
        private ElectronicSignatureState GetElectronicSignatureState()
        {
            var move = ReviewMovingOn;
            if (move == null)
                return ElectronicSignatureState.essWaitSignature;

            if (string.Compare(move.signatureStatus, "SIGNED", true) == 0)
                return ElectronicSignatureState.essSigned;
            if (string.Compare(move.signatureStatus, "DECLINED", true) == 0)
                return ElectronicSignatureState.essDeclined;

            if (!IsCurentUserRequiredToSign())
                return ElectronicSignatureState.essWaitSignature;
            return ElectronicSignatureState.essChooseDecision;
        }

        /// <summary>
        /// True when the server reports that signatures are needed, or when a signature was already
        /// signed or declined, so the outcome still shows when needsSignatures is false.
        /// </summary>
        private bool IsSignatureControlNeeded()
        {
            var move = ReviewMovingOn;
            if (move != null)
            {
                if (move.needsSignatures)
                    return true;
                var state = GetElectronicSignatureState();
                if (state == ElectronicSignatureState.essSigned || state == ElectronicSignatureState.essDeclined)
                    return true;
            }
            return false;
        }

        private void UpdateSummaryReviewModel()
        {
            // Refreshes this review's data model, which every view of the summary shares, so the
            // whole summary reflects the signature result.
            DataModel.Invalidate();
        }

        /// <summary>
        /// Sends the session's user name and password with the review id, then refreshes the shared
        /// data model instead of calling Invalidate.
        /// </summary>
        public void SignReview()
        {
            Server.ReviewService.ElectronicSignatureSignReview(this.DataModel.ReviewId, this.DataModel.SessionInfo.UserName, this.DataModel.SessionInfo.UserPassword);
            UpdateSummaryReviewModel();
        }

        /// <summary>
        /// Same credentials and refresh as SignReview, but records a decline.
        /// </summary>
        public void DeclineReview()
        {
            Server.ReviewService.ElectronicSignatureDeclineReview(this.DataModel.ReviewId, this.DataModel.SessionInfo.UserName, this.DataModel.SessionInfo.UserPassword);
            UpdateSummaryReviewModel();

        }
    }
}
