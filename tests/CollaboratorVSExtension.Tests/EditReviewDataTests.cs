/*
 * Edits a review through a subclass of ReviewBaseViewModel. Each change builds a fresh request
 * with CreateEditReviewRequest, sets only the changed title or custom field on it, and sends it
 * with EditReviewData, which returns success and gives back an error message. Custom field changes
 * arrive through the PropertyChanged event of a CustomFieldDescription that RiskField builds from
 * the review's template and current values. Assigning the field's Values therefore sends a request
 * and writes the server's message back onto the field. One test checks that accepted edits show up
 * in a freshly read summary; the other checks that refused edits return the server's reason and
 * leave the review as it was.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.SDK;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class EditReviewDataTests
    {
        /// <summary>
        /// Edits the review the way the review overview's view model does: one request per
        /// changed title or custom field.
        /// </summary>
        private sealed class OverviewModel : ReviewBaseViewModel
        {
            public OverviewModel(int reviewId) : base(false)
            {
                DataModel = new ReviewDataModel(reviewId);
            }

            /// <summary>
            /// Holds the outcome of the latest edit only; each call overwrites it.
            /// </summary>
            public bool Succeeded { get; private set; }

            /// <summary>
            /// Only SetTitle sets this; custom field edits put their message on the field
            /// description instead.
            /// </summary>
            public string Error { get; private set; }

            public void SetTitle(string title)
            {
                editReview request = CreateEditReviewRequest();
                request.title = title;
                string errorMessage;
                Succeeded = EditReviewData(request, out errorMessage);
                Error = errorMessage;
            }

            public void OnCustomFieldChanged(object sender, PropertyChangedEventArgs e)
            {
                // The cast requires the event to carry CustomFieldChangedEventArgs; any other
                // PropertyChangedEventArgs throws InvalidCastException here.
                var args = (CustomFieldChangedEventArgs)e;
                editReview request = CreateEditReviewRequest();
                // Only the changed field is sent, so each change makes one request.
                request.customFields = new List<CustomField> { args.ChangedField };
                string errorMessage;
                Succeeded = EditReviewData(request, out errorMessage);
                // The tests read the outcome from the field; after an accepted edit it is expected
                // to be an empty string.
                args.CustomFieldDescription.ErrorMessage = errorMessage;
            }
        }

        private static CustomFieldDescription RiskField(OverviewModel model)
        {
            ReviewGeneralInfo info = model.DataModel.GetReviewSummary(model.DataModel.ReviewId, true).generalInfo;
            // Single requires the template to define exactly one review custom field; that field's
            // current values are then matched by its title.
            CustomFieldSettings settings = info.reviewTemplate.reviewCustomFields.Single();
            var field = new CustomFieldDescription(settings, info.customFieldValue.Single(v => v.customFieldTitle == settings.title).customFieldValue, null);
            // The handler is attached after construction, so building the field sends nothing and
            // only later property changes send edits.
            field.PropertyChanged += model.OnCustomFieldChanged;
            return field;
        }

        [Fact]
        public void EditsTheTitleAndACustomFieldOfTheReview()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                var model = new OverviewModel(Server.Instance.ReviewService.CreateReview("Draft", 7));

                model.SetTitle("Parser rewrite");
                Assert.True(model.Succeeded);
                CustomFieldDescription risk = RiskField(model);
                // Assigning Values is expected to raise PropertyChanged and so send the edit
                // before the next line checks Succeeded.
                risk.Values = new List<string> { "High" };
                Assert.True(model.Succeeded);
                Assert.Equal(string.Empty, risk.ErrorMessage);

                ReviewGeneralInfo info = model.DataModel.GetReviewSummary(model.DataModel.ReviewId, true).generalInfo;
                Assert.Equal("Parser rewrite", info.title);
                Assert.Equal(new[] { "High" }, info.customFieldValue.Single(v => v.customFieldTitle == "Risk").customFieldValue);
            }
        }

        [Fact]
        public void RefusedEditsReturnTheServersReason()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                var model = new OverviewModel(Server.Instance.ReviewService.CreateReview("Draft", 7));

                // A title made of one space is refused by the server as having no title.
                model.SetTitle(" ");
                Assert.False(model.Succeeded);
                Assert.Equal("A review needs a title.", model.Error);

                CustomFieldDescription risk = RiskField(model);
                // A value outside the field's allowed choices is refused, and the summary read
                // afterwards still has the original title and no Risk value.
                risk.Values = new List<string> { "Huge" };
                Assert.False(model.Succeeded);
                Assert.Equal("Risk must be one of: Low, High.", risk.ErrorMessage);
                ReviewGeneralInfo info = model.DataModel.GetReviewSummary(model.DataModel.ReviewId, true).generalInfo;
                Assert.Equal("Draft", info.title);
                Assert.Empty(info.customFieldValue.Single().customFieldValue);
            }
        }
    }
}
