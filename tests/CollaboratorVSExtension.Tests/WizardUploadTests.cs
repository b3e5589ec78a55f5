/*
 * Builds wizard data holding a commit description and one local file, uploads it to a freshly
 * created review, and then reads the review summary back from the server. The test passes only if
 * the upload reports success and the server holds one changelist carrying that description and
 * file path.
 */
using System;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// The add materials wizard's last step hands what the steps gathered in ScmWizardData to
    /// ReviewMaterialsUploader, which uploads it to the chosen review.
    /// </summary>
    [Collection("server")]
    public class WizardUploadTests
    {
        private static ConsolidatedChangelist UploadedChangelist(int reviewId)
        {
            // Single() throws unless the summary holds exactly one set of SCM materials, so a
            // second upload to the review would fail here.
            return Server.Instance.ReviewService.GetReviewSummary(reviewId, true).scmMaterials.Single().consolidatedChangelist;
        }

        [Fact]
        public void UploadsTheChosenLocalFilesToANewReview()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                int reviewId = Server.Instance.ReviewService.CreateReview("Docs", 7);
                string notes = server.Root + "-notes.txt";
                File.WriteAllText(notes, "read me\n");
                var data = new ScmWizardData();
                data.FilesData.CommitDescription = "Supporting Documents";
                data.FilesData.LocalFiles.Add(notes);

                // Upload returns a bool; the checks below run only after it reports true.
                Assert.True(new ReviewMaterialsUploader().Upload(data, reviewId, false));

                ConsolidatedChangelist changelist = UploadedChangelist(reviewId);
                Assert.Equal("Supporting Documents", changelist.description);
                // The stored path must equal the local path exactly as it was added.
                Assert.Equal(notes, changelist.reviewSummaryFiles.Single().path);
            }
        }
    }
}
