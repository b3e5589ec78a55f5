/*
 * Provides the review-level chat on top of the defect log view model. Each action calls the
 * server's ReviewService for the current review id and then calls Invalidate. Mark-read and accept
 * first check their CanX(true) guards. Only defects logged against the review itself and not tied
 * to a file count as accepted.
 */
using System;
using System.Windows.Threading;
using RalneRex.Collaborator.ReviewSummaryEditor.DefectLog;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
	class ReviewChatViewModel : DefectLogViewModel
	{
		protected override bool IsDefectAccepted(Api.Json.Review.DefectSummary defectSummary)
		{
		    var defectLogEntry = ReviewHelper.GetDefectLogEntry(DataModel.ReviewId, defectSummary.defectId);
		    // A defect with a review-type locator but a non-empty file path is rejected.
		    return Api.ApiUtils.GetLocatorType(defectLogEntry.locator.type) == Api.Json.Review.LocatorType.review &&
		           string.IsNullOrEmpty(defectLogEntry.filePath);
		}

        public override void MarkChatAsRead()
        {
            if (CanMarkChatAsRead(true))
            {
                Server.ReviewService.MarkReviewConversationRead(DataModel.ReviewId);
                Invalidate();
            }
        }
        public override void AcceptChat()
        {
            if (CanAcceptChat(true))
            {
                Server.ReviewService.AcceptReviewConversation(DataModel.ReviewId);
                Invalidate();
            }
        }

		public override void CreateComment(String comment)
		{
            Server.ReviewService.CreateReviewComment(DataModel.ReviewId, comment);
            Invalidate();
		}

		public override Int32 CreateDefect(String defectDescription)
		{
		    // Each custom field copies title into name and Values into value.
		    var customFields = new System.Collections.Generic.List<Api.Json.Review.CustomField>();
		    foreach (var field in DefectCustomFields)
		    {
		        var customField = new Api.Json.Review.CustomField();
		        customField.name = field.title;
		        customField.value = field.Values;
		        customFields.Add(customField);
		    }
            // clear before the Invalidate() call
            DefectCustomFields.Clear();

            // The custom fields are already cleared before this call, so they are gone even if the
            // server call throws.
            int result = Server.ReviewService.CreateReviewDefect(DataModel.ReviewId, defectDescription, customFields);
			Invalidate();
			return result;
		}
	}
}
