/*
 * Adds comments and defects through two view models: ReviewChatViewModel for the review-wide
 * conversation, and LineConversationControlViewModel for one line of one file version. BegunReview
 * adds a reviewer and ends the review's first phase before any defect is created. Each test then
 * reads the conversation back from the review summary or the review file to check text, line
 * number and defect state. The first test also moves its defect to the FIXED state through a
 * DefectTableItem that carries the id returned by CreateDefect.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.ReviewSummaryEditor;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.CodeEditor;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// Conversations: the review chat tab and a line of a file in the code editor. The defect rows
    /// are made by ReviewHelper through the package service (WPF), so the row is built here with
    /// the defect's id as ReviewHelper would.
    /// </summary>
    [Collection("server")]
    public class ReviewEditorChatTests
    {
        /// <summary>
        /// A review with a reviewer that has begun: defects can be opened from then on.
        /// </summary>
        private static int BegunReview()
        {
            int reviewId = Server.Instance.ReviewService.CreateReview("Parser rewrite", 7);
            Server.Instance.ReviewService.UpdateAssignments(reviewId,
                new List<Assignment> { new Assignment { user = "2", role = Role.Reviewer } });
            // Ends the phase a new review starts in; ReviewActivityType.ANY is passed as it
            // stands.
            Server.Instance.ReviewService.FinishReviewPhase(reviewId, ReviewActivityType.ANY);
            return reviewId;
        }

        [Fact]
        public void ChatTakesACommentAndADefectAndTheDefectIsMarkedFixed()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                int reviewId = BegunReview();
                var chat = new ReviewChatViewModel { DataModel = new ReviewDataModel(reviewId) };

                chat.CreateComment("Looks good so far");
                // CreateDefect returns the new defect's id, which is checked against the single
                // defect the summary lists.
                int defectId = chat.CreateDefect("The null check is missing");

                Conversation overall = Server.Instance.ReviewService.GetReviewSummary(reviewId, true).overallConversation;
                Assert.Contains(overall.comments, c => c.text == "Looks good so far");
                DefectSummary defect = Assert.Single(overall.defects);
                Assert.Equal(defectId, defect.defectId);
                // The summary's state is converted with ApiUtils.GetDefectState before it is
                // compared with the enum.
                Assert.Equal(DefectState.OPEN, ApiUtils.GetDefectState(defect.state));

                // Only Id is set on the row, and MarkFixed acts on that id.
                new DefectTableItem(chat, reviewId, 0) { Id = defectId }.MarkFixed();
                defect = Server.Instance.ReviewService.GetReviewSummary(reviewId, true).overallConversation.defects.Single();
                Assert.Equal(DefectState.FIXED, ApiUtils.GetDefectState(defect.state));
            }
        }

        [Fact]
        public void ALineOfAFileTakesACommentAndADefect()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                int reviewId = BegunReview();
                string path = Path.Combine(server.Root, "parser.cs");
                File.WriteAllText(path, "one\ntwo\nthree\n");
                Assert.True(AddFilesCommand.UploadFiles(reviewId, new List<string> { path }, new Logger(GetType()), new ProgressMonitor("Upload", true), "First cut"));
                // The version id of the only uploaded file selects the file version that the line
                // conversation attaches to.
                int versionId = Server.Instance.ReviewService.GetReviewSummary(reviewId, true)
                    .scmMaterials.Single().consolidatedChangelist.reviewSummaryFiles.Single().latestVersionId;
                ReviewFile file = Server.Instance.ReviewService.GetReviewFile(reviewId, versionId);
                var line = new LineConversationControlViewModel(versionId, file, 2) { DataModel = new ReviewDataModel(reviewId) };

                line.CreateComment("Why two?");
                line.CreateDefect("It should say 2");

                // Single requires the comment and the defect to land in one conversation for that
                // line.
                Conversation conversation = Server.Instance.ReviewService.GetReviewFile(reviewId, versionId).conversations.Single();
                Assert.Equal(2, conversation.originLocator.lineNumber);
                Assert.Contains(conversation.comments, c => c.text == "Why two?");
                Assert.Equal("It should say 2", conversation.defects.Single().text);
            }
        }
    }
}
