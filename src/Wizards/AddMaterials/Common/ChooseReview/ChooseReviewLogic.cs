/*
 * Runs the last wizard step, which picks the review that gets the gathered materials. The review
 * is either a new one created on the server from a name and template, or one of the user's
 * existing reviews loaded from their action items. IsDataValid checks the name, then PrefinishStep
 * creates the review or copies the selected review's ID into _reviewId, which Finish passes to
 * ReviewMaterialsUploader. A review created here is tracked so it can be deleted if the wizard is
 * cancelled, the user switches to an existing review, or validation runs again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.SCM.RTC;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview
{
    public class ChooseReviewLogic : BaseAddMaterialsStep
    {
        /// <summary>
        /// AddLocalFilesLogic returns this as the next step when ScmWizardData has no predefined
        /// review ID.
        /// </summary>
        public static Guid ID = new Guid( "D08ED8D8-7BEF-4F42-B6B5-FAE4CB911143" );
        
        #region Data 

        private CreateReviewMode _createReviewMode;
        /// <summary>
        /// Default text for the create-new name; Activate overwrites it when an RTC work item is
        /// present.
        /// </summary>
        private string _newReviewName = Resources.c_step_default_review_name;
        private ObservableCollection<ReviewInfo> _existingReviews = new ObservableCollection<ReviewInfo>();
        private ReviewInfo _selectedReview;
        private bool _inSelectedReview;
        private List<ReviewTemplate> _templates;
        private ReviewTemplate _selectedTemplate;
        /// <summary>
        /// ID of the review Finish uploads to; it keeps its default of zero until PrefinishStep
        /// assigns a created or selected review.
        /// </summary>
        private int _reviewId;
        /// <summary>
        /// _isCreateNewReview records the mode seen by the last PrefinishStep call. Together with
        /// _IsReviewCreated it tells RemoveCreatedReview that a review made by this step still
        /// exists on the server.
        /// </summary>
        private bool _isCreateNewReview;
        private bool _IsReviewCreated;

        #endregion Data 

        #region Public Interface 

        /// <summary>
        /// Creates new instance of the ChooseReviewLogic class.
        /// </summary>
        public ChooseReviewLogic() : base(new WizardStepData
                                                 {
                                                     Caption = Resources.c_step_caption_choose_review,
                                                     Description = Resources.c_step_description_choose_review,
                                                     HelpUrl = "",
                                                     Id = ID,
                                                     WizardId = Guid.Empty
                                                 } )
        {
            // Templates are fetched when the step is constructed, so Server.ReviewService must
            // already be usable at that point.
            InitTemplates();
        }

        #endregion Public Interface

        #region BaseAddMaterialsStep Implementation

        public override void Activate()
        {
            if ( ScmWizardData.RtcData.Workitem != null )
            {
                RtcWorkItem workItem = ScmWizardData.RtcData.Workitem;
                // Joins identifier, description and URL with " - ", so identifier 17 with
                // description Crash on save gives "17 - Crash on save - " followed by the URL. The
                // result is then passed through StringUtils.Abbreviate with a limit of 255.
                string fullName = string.Format( "{0} - {1} - {2}", workItem.Identifier, workItem.Description, workItem.Url );

                NewReviewName = StringUtils.Abbreviate( fullName, 255 );
            }
        }

        #endregion BaseAddMaterialsStep

        #region WizardController Implementation

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new ChooseReviewView();
        }

        public override bool Finish( Guid currentStepId )
        {
            if ( IsStepId( currentStepId ) )
            {
                var reviewMaterialsUploader = new ReviewMaterialsUploader();
                // _reviewId is set only by PrefinishStep, which runs from IsDataValid. Validation
                // of this step must therefore succeed before Finish for the upload to reach the
                // chosen review.
                return reviewMaterialsUploader.Upload( ScmWizardData, _reviewId, true );
            }
            return base.Finish( currentStepId );
        }

        public override bool IsDataValid( Guid currentStepId )
        {
            if ( !IsStepId( currentStepId ) )
            {
                return true;
            }

            // Outside create mode ReviewName is the selected review's name, or empty when nothing
            // is selected, so the second check also catches a missing selection.
            if ( CreateReviewMode == CreateReviewMode.CreateNew )
            {
                if ( string.IsNullOrEmpty( ReviewName ) )
                {
                    ShowError( Resources.c_error_ReviewNameEmpty );
                    return false;
                }
            }
            else
            {
                if ( string.IsNullOrEmpty( ReviewName ) )
                {
                    ShowError( Resources.c_error_SelectExistingReview );
                    return false;
                }
            }

            // Validation has side effects: PrefinishStep may create or delete reviews on the
            // server, and false here means review creation failed.
            return PrefinishStep();
        }
        
        public override void Cancel()
        {
            // Deletes a review only if this step created it in create mode; a review picked from
            // the existing list is never deleted.
            RemoveCreatedReview();
        }

        public override Guid GetNextStepId( Guid currentStepId )
        {
            // Guid.Empty means no step follows, so this step ends the wizard through Finish.
            return Guid.Empty;
        }

        public override bool IsNextVisible( Guid currentStepId )
        {
            if ( IsStepId( currentStepId ) )
            {
                return false;
            }

            return base.IsFinishVisible( currentStepId );
        }

        public override bool IsFinishVisible( Guid currentStepId )
        {
            if ( IsStepId( currentStepId ) )
            {
                return true;
            }

            return base.IsFinishVisible( currentStepId );
        }

        #endregion WizardController Implementation

        #region Public Methods

        /// <summary>
        /// The select mode.
        /// </summary>
        public CreateReviewMode CreateReviewMode
        {
            get
            {
                return _createReviewMode;
            }

            set
            {
                SetProperty(ref _createReviewMode, value, "CreateReviewMode");
            }
        }

        /// <summary>
        /// The name of the new review.
        /// </summary>
        public String NewReviewName
        {
            get
            {
                return _newReviewName;
            }

            set
            {
                SetProperty( ref _newReviewName, value, "NewReviewName" );
            }
        }

        /// <summary>
        /// Gets a collection of existing Collaborator reviews.
        /// </summary>
        public ObservableCollection<ReviewInfo> ExistingReviews
        {
            get
            {
                return _existingReviews;
            }

            set
            {
                SetProperty( ref _existingReviews, value, "ExistingReviews" );
            }
        }

        /// <summary>
        /// The select review.
        /// </summary>
        public ReviewInfo SelectedReview
        {
            get
            {
                return _selectedReview;
            }

            set
            {
                // Re-entrancy guard: a set that arrives while an earlier set is still inside
                // SetProperty, for example from code the change triggers, is ignored. The finally
                // block clears the flag even if SetProperty throws.
                if (_inSelectedReview)
                {
                    return;
                }
                _inSelectedReview = true;
                try
                {
                    SetProperty( ref _selectedReview, value, "SelectedReview" );
                }
                finally
                {
                    _inSelectedReview = false;
                }
            }
        }

        /// <summary>
        /// Gets/sets a review template.
        /// </summary>
        public ReviewTemplate SelectedReviewTemplate
        {
            get
            {
                return _selectedTemplate;
            }

            set
            {
                SetProperty( ref _selectedTemplate, value, "SelectedReviewTemplate" );
            }
        }

        /// <summary>
        /// Gets/sets the list of the available templates.
        /// </summary>
        public List<ReviewTemplate> ReviewTemplates
        {
            get
            {
                return _templates;
            }

            set
            {
                SetProperty( ref _templates, value, "ReviewTemplates" );
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void InitTemplates()
        {
            // In the constructor _templates is still null, so the fetch always runs there.
            if ( ReviewTemplates != null && ReviewTemplates.Count > 0 )
            {
                return;
            }

            IReviewService arService = Server.ReviewService;
            ReviewTemplates = arService.GetAvailableTemplates();
            // The default is chosen from the list just fetched, so this must follow the assignment
            // above.
            SelectedReviewTemplate = arService.GetDefaultTemplate( ReviewTemplates);
        }
        
        private string ReviewName
        {
            get
            {
                if ( CreateReviewMode == CreateReviewMode.CreateNew )
                {
                    return NewReviewName;
                }

                if ( SelectedReview != null )
                {
                    return SelectedReview.Name;
                }

                return string.Empty;
            }
        } 

        #endregion Private Methods

        #region Handlers

        /// <summary>
        /// Occurs when user select other CreateReviewMode.
        /// </summary>
        public void OnCreateReviewModeChanged()
        {
            // Loads existing reviews lazily on the first switch to UseExisting. If that load
            // yields nothing, the next switch tries again because the list is still empty.
            if ( CreateReviewMode == CreateReviewMode.UseExisting && ExistingReviews.Count == 0 )
            {
                RefreshExistingReviews();
            }
        }
        
        /// <summary>
        /// Occurs when user double click to existing review.
        /// </summary>
        public void OnExistingReviewsDoubleClick()
        {
            if ( SelectedReview != null )
            {
                WizardController.Next();
            }
        }
        
        /// <summary>
        /// Refresh existing review list.
        /// </summary>
        public void RefreshExistingReviews()
        {
            // The list is cleared in place rather than replaced, so anything holding
            // ExistingReviews sees the change. When the server is disconnected the list is left
            // empty.
            _existingReviews.Clear();

            if ( !Server.Connected )
            {
                return;
            }

            IProgressMonitor monitor = new ProgressMonitor(Resources.c_title_Generic);
            monitor.WaitMessage 
                = "Please wait while Collaborator downloads a list of existing reviews...";
            monitor.Show();
            // The finally block hides the progress window on every exit, including a null result
            // and an exception from the server call.
            try
            {
                var items = Server.UserService.GetActionItems();
                if ( items == null )
                {
                    return;
                }

                foreach ( ActionItem item in items )
                {
                    _existingReviews.Add( new ReviewInfo( ReviewHelper.GetReviewName( item ), ReviewHelper.GetReviewId( item ) ) );
                }
            }
            finally
            {
                monitor.Hide();
            }
        }

        /// <summary>
        /// Remove created review if Wizard cancel.
        /// </summary>
        private void RemoveCreatedReview()
        {
            // Both flags must be set, meaning PrefinishStep made the review in create mode and it
            // has not been deleted yet; _reviewId is left unchanged.
            if ( _isCreateNewReview && _IsReviewCreated )
            {
                Server.ReviewService.DeleteReview( _reviewId );
                _IsReviewCreated = false;
            }
        }

        /// <summary>
        /// Runs before Finish process when 'Create New' mode has chosen.
        /// </summary>
        /// <returns>True if review is created successfully.</returns>
        private bool PrefinishStep()
        {
            // This runs before _isCreateNewReview is updated, so it sees the previous mode. If the
            // last validation created review 42 and the user has now switched to an existing
            // review, review 42 is deleted here.
            if ( CreateReviewMode != CreateReviewMode.CreateNew )
            {
                RemoveCreatedReview();
            }

            _isCreateNewReview = CreateReviewMode == CreateReviewMode.CreateNew;
            if (_isCreateNewReview)
            {
                // Deletes a review created by an earlier validation in create mode. Validating
                // again after going back and forth therefore replaces review 42 with a new one
                // instead of leaving both.
                RemoveCreatedReview();
                var arService = Server.ReviewService;

                // Error messages are forced on for the create call, and the previous setting is
                // restored in finally even if CreateReview throws.
                var isShowMessages = arService.Log.IsShowErrorMessage;
                arService.Log.IsShowErrorMessage = true;
                int result;
                try
                {
                    result = arService.CreateReview(ReviewName, SelectedReviewTemplate.id);
                }
                finally
                {
                    arService.Log.IsShowErrorMessage = isShowMessages;
                }
                // A result of zero counts as failure: no review is recorded and validation fails.
                if (result != 0)
                {
                    _reviewId = result;
                    _IsReviewCreated = true;
               }
                else
                {
                    return false;
                }
            }
            else
            {
                // SelectedReview is not null here, because IsDataValid already rejected the empty
                // ReviewName that a missing selection produces.
                _reviewId = SelectedReview.Id;
            }
            return true;
        }
        #endregion Handlers
    }
}
