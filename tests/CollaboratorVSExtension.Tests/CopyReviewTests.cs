/*
 * Copies a review through CopyReviewDialogViewModel and checks which parts reach the copy,
 * depending on its three check boxes. Copy sets the boxes and notes the highest review id among
 * the user's action items. It then runs the copy and returns the summary for the new highest id,
 * so each copy must receive an id above every earlier review. The test builds a source review with
 * a second participant, a custom field value and one uploaded file. It copies that review once
 * with participants and fields, and once with materials only.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.Dialogs;
using RalneRex.Collaborator.SDK;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class CopyReviewTests
    {
        private static ReviewSummary Copy(int reviewId, bool participants, bool customFields, bool materials)
        {
            // As the review overview's Copy button: the dialog's model over the review's data model.
            var model = new CopyReviewDialogViewModel { DataModel = new ReviewDataModel(reviewId) };
            model.IsCheckedParticipants = participants;
            model.IsCheckedCustomFieldsValues = customFields;
            model.IsCheckedMaterials = materials;
            // The copy is identified as the new highest id; if no review was added, the NotEqual
            // check below fails the test.
            int before = Server.Instance.UserService.GetActionItems().Max(i => i.reviewId);
            // The copy is made before its success dialog opens; what that WPF window does here
            // is no part of the copy.
            Record.Exception(() => model.CopyReview());
            int copy = Server.Instance.UserService.GetActionItems().Max(i => i.reviewId);
            Assert.NotEqual(before, copy);
            return Server.Instance.ReviewService.GetReviewSummary(copy, true);
        }

        [Fact]
        public void CopiesTheTitleAndTheCheckedParts()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                var reviewService = Server.Instance.ReviewService;
                int reviewId = reviewService.CreateReview("Parser", 7);
                // A second participant lets a copy that keeps participants be told apart from one
                // that does not.
                reviewService.UpdateAssignments(reviewId, new List<Assignment> { new Assignment { user = "2", role = Role.Reviewer } });
                reviewService.EditReview(reviewId, new editReview { customFields = new List<CustomField> { new CustomField { name = "Risk", value = new List<string> { "High" } } } });
                string file = Path.Combine(server.Root, "parser.cs");
                File.WriteAllText(file, "one\n");
                // UploadFiles reports its success as a bool; the single file becomes the material
                // that the second copy is checked for.
                Assert.True(AddFilesCommand.UploadFiles(reviewId, new List<string> { file }, new Logger(GetType()), new ProgressMonitor("Upload", true), "First cut"));

                ReviewSummary withPeople = Copy(reviewId, true, true, false);
                Assert.Equal("Parser", withPeople.generalInfo.title);
                Assert.Equal(new[] { "Alice Author", "Bob Reviewer" }, withPeople.reviewParticipants.Select(p => p.user.fullName).OrderBy(n => n));
                Assert.Equal(new[] { "High" }, withPeople.generalInfo.customFieldValue.Single(v => v.customFieldTitle == "Risk").customFieldValue);
                // With materials unchecked, the copy has no SCM materials at all.
                Assert.Empty(withPeople.scmMaterials);

                ReviewSummary withMaterials = Copy(reviewId, false, false, true);
                // Without participants, the copy keeps only one participant, the logged-in user
                // who made it, and its Risk field is present but holds no value.
                Assert.Equal("Alice Author", withMaterials.reviewParticipants.Single().user.fullName);
                Assert.Empty(withMaterials.generalInfo.customFieldValue.Single(v => v.customFieldTitle == "Risk").customFieldValue);
                // The material's path is the full local path of the uploaded file.
                Assert.Equal(file, withMaterials.scmMaterials.Single().consolidatedChangelist.reviewSummaryFiles.Single().path);
            }
        }
    }
}
