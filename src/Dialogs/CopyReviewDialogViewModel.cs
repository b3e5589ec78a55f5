/*
 * Backs the copy-review dialog: setting DataModel loads the source review's summary from the
 * server and fills the title, group, template and access fields, and CopyReview asks the review
 * service to copy that review with the chosen title and option flags. A nonzero returned id counts
 * as success; it is stored in NewReviewId, logged, and shown in a ReviewCopiedDialogView bound to
 * this same view model, while zero is logged and shown in a message box. Error display on the
 * service log is switched on only for the duration of the copy call.
 */
using System.ComponentModel;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using System.Windows;
using GroupDescription = RalneRex.Collaborator.Api.Json.Group.GroupDescription;

namespace RalneRex.Collaborator.Dialogs
{
	public class CopyReviewDialogViewModel : ReviewBaseViewModel
	{
		// server can return incorrect review indexes. Not all reviews with a review index are displayed on the web client.
		const int INCORRECT_REVIEW_INDEX = 0;
		string _reviewTitle;
		GroupDescription _reviewGroup;
		string _reviewGroupTitle;
		ReviewTemplate _reviewTemplate;
		string _reviewTemplateName;
		string _reviewRestrictAccess;
		private bool _isCheckedParticipants;
		private bool _isCheckedCustomFieldsValues;
		private bool _isCheckedParticipantCustomFieldsValues;
		private bool _isCheckedMaterials;
		private bool _isRemoteSystemLinksChecked;
		private bool _shouldOpenNewReview;
		/// <summary>
		/// Stays 0 until a copy succeeds.
		/// </summary>
		private int _newReviewId;

		// MESSAGE formatter is {0}-OldReviewId {1}-NewReviewId
		private const string MESSAGE_COPY_REVIEW_SUCCESS_FORMAT = "Review with id {0} was copied successfully. New review id is {1}.";
		// MESSAGE formatter is {0}-OldReviewId
		private const string MESSAGE_COPY_REVIEW_FAILURE_FORMAT = "Failed to copy review with id {0}.";

		public CopyReviewDialogViewModel() : base(false)
		{
		}

		/// <summary>
		/// Only the setter is overridden, so each assignment reloads the form fields from the
		/// server through InitItems.
		/// </summary>
		public override ReviewDataModel DataModel
		{
			set
			{
				base.DataModel = value;
				InitItems();
			}
		}

		public string ReviewTitle
		{
			get { return _reviewTitle; }
			set
			{
				SetProperty(ref _reviewTitle, value);
			}
		}

		public GroupDescription ReviewGroup
		{
			get { return _reviewGroup; }
			set
			{
				SetProperty(ref _reviewGroup, value);
			}
		}

		public string ReviewGroupTitle
		{
			get { return _reviewGroupTitle; }
			set
			{
				SetProperty(ref _reviewGroupTitle, value);
			}
		}

		public ReviewTemplate ReviewTemplate
		{
			get { return _reviewTemplate; }
			set
			{
				SetProperty(ref _reviewTemplate, value);
			}
		}

		public string ReviewTemplateName
		{
			get { return _reviewTemplateName; }
			set
			{
				SetProperty(ref _reviewTemplateName, value);
			}
		}

		public string ReviewRestrictAccess
		{
			get { return _reviewRestrictAccess; }
			set
			{
				SetProperty(ref _reviewRestrictAccess, value);
			}
		}

		public bool IsCheckedParticipants
		{
			get { return _isCheckedParticipants; }
			set
			{
				SetProperty(ref _isCheckedParticipants, value);
			}
		}

		public bool IsCheckedCustomFieldsValues
		{
			get { return _isCheckedCustomFieldsValues; }
			set
			{
				SetProperty(ref _isCheckedCustomFieldsValues, value);
			}
		}

		public bool IsCheckedParticipantCustomFieldsValues
		{
			get { return _isCheckedParticipantCustomFieldsValues; }
			set
			{
				SetProperty(ref _isCheckedParticipantCustomFieldsValues, value);
			}
		}

		public bool IsCheckedMaterials
		{
			get { return _isCheckedMaterials; }
			set
			{
				SetProperty(ref _isCheckedMaterials, value);
			}
		}

		public bool IsRemoteSystemLinksChecked
		{
			get { return _isRemoteSystemLinksChecked; }
			set
			{
				SetProperty(ref _isRemoteSystemLinksChecked, value);
			}
		}

		public bool ShouldOpenNewReview
		{
			get { return _shouldOpenNewReview; }
			set
			{
				SetProperty(ref _shouldOpenNewReview, value);
			}
		}

		public int NewReviewId
		{
			get { return _newReviewId; }
			set
			{
				SetProperty(ref _newReviewId, value);
			}
		}

		void InitItems()
		{
			InitGeneralInfo();
		}

		void InitGeneralInfo()
		{
			// The Set helpers below skip null or empty values, so a field the server leaves out
			// keeps whatever value it held before.
			ReviewGeneralInfo generalInfo = Server.ReviewService.GetReviewSummary(DataModel.ReviewId, true).generalInfo;
			SetTitle(generalInfo.title);
			SetGroup(generalInfo.group);
			SetTemplate(generalInfo.reviewTemplate);
			SetRestrictAccess(generalInfo.reviewAccess);
		}

		internal void CopyReview()
		{
			int oldReviewId = DataModel.ReviewId;
			// An id of 0 only logs the failure message here; control still continues to the copy
			// call.
			if(oldReviewId == INCORRECT_REVIEW_INDEX)
			{
				string message = string.Format(MESSAGE_COPY_REVIEW_FAILURE_FORMAT, oldReviewId);
				Log.LogError(message);
			}
			IReviewService reviewService = Server.ReviewService;
			// The earlier IsShowErrorMessage value is saved and restored in finally, so service
			// errors are shown during the copy and the log's previous mode returns even if
			// CopyReview throws.
			bool saveLogMode = reviewService.Log.IsShowErrorMessage;
			reviewService.Log.IsShowErrorMessage = true;
			int newReviewId;
			try
			{
				newReviewId = reviewService.CopyReview(
					oldReviewId, ReviewTitle, IsCheckedParticipants,
					IsCheckedCustomFieldsValues, IsCheckedParticipantCustomFieldsValues,
					IsCheckedMaterials, IsRemoteSystemLinksChecked);
			}
			finally
			{
				reviewService.Log.IsShowErrorMessage = saveLogMode;
			}
			// The service reports failure as 0; for example, a result of 57 when copying review 12
			// gives "Review with id 12 was copied successfully. New review id is 57."
			bool reviewCopied = newReviewId != 0;
			if(reviewCopied)
			{
				ShowSuccessMessage(oldReviewId, newReviewId);
			}
			else
			{
				ShowFailureMessage(oldReviewId);
			}
		}

		void ShowFailureMessage(int oldReviewId)
		{
			string message = string.Format(MESSAGE_COPY_REVIEW_FAILURE_FORMAT, oldReviewId);
			Log.LogError(message);
			MessageBox.Show(message);
		}

		void ShowSuccessMessage(int oldReviewId, int newReviewId)
		{
			// Set before the copied dialog opens, because that dialog uses this view model as its
			// DataContext.
			NewReviewId = newReviewId;
			string message = string.Format(MESSAGE_COPY_REVIEW_SUCCESS_FORMAT, oldReviewId, newReviewId);
			Log.LogInfoMessage(message);

			var copiedDialog = new ReviewCopiedDialogView(message)
				{
					DataContext = this,
				};
			// ShowDialog blocks until the user closes the dialog, so CopyReview returns only
			// afterwards.
			copiedDialog.ShowDialog();
		}

		void SetTitle(string title)
		{
			if(!string.IsNullOrEmpty(title))
			{
				ReviewTitle = title;
			}
		}

		void SetGroup(GroupDescription group)
		{
			if(group != null)
			{
				ReviewGroup = group;
				// The group object and its title are kept in separate properties, and both are
				// updated together.
				ReviewGroupTitle = group.title;
			}
		}

		void SetTemplate(ReviewTemplate reviewTemplate)
		{
			if(reviewTemplate != null)
			{
				ReviewTemplate = reviewTemplate;
				ReviewTemplateName = reviewTemplate.name;
			}
		}

		void SetRestrictAccess(string reviewAccess)
		{
			if(!string.IsNullOrEmpty(reviewAccess))
			{
				ReviewRestrictAccess = reviewAccess;
			}
		}
	}
}
