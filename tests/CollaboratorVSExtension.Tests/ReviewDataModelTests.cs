/*
 * Reads review data through ReviewDataModel against a server folder made in each test. The first
 * test creates a review while logged in and marks the shared server as disconnected. It then
 * expects the model to log in again by itself when it fetches the summary. The second test expects
 * null, rather than an exception, for both reads of an id the server never issued.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class ReviewDataModelTests
    {
        [Fact]
        public void ModelLogsInAndReadsTheReviewSummaryFromTheServer()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                int reviewId = Server.Instance.ReviewService.CreateReview("Fix the parser", 7);
                // This makes the model perform its own login instead of reusing the connection
                // that created the review.
                Server.Instance.Connected = false;

                var model = new ReviewDataModel(reviewId);
                ReviewSummary summary = model.GetReviewSummary(reviewId, true);

                Assert.True(model.Server.IsLoggedIn);
                Assert.Equal("Fix the parser", summary.generalInfo.title);
                // A new review is expected to be in planning, with its creator as the author and
                // only participant.
                Assert.Equal(ReviewPhase.PLANNING, summary.reviewMovingOn.phase);
                Assert.True(summary.reviewMovingOn.authorRole);
                ReviewParticipant author = Assert.Single(summary.reviewParticipants);
                Assert.Equal("Alice Author", author.user.fullName);
                // The participant's id must match the session's user id, which ties the summary to
                // the login the model made.
                Assert.Equal(model.SessionInfo.UserId, author.user.id);
                Assert.Equal("Standard", summary.generalInfo.reviewTemplate.name);
            }
        }

        [Fact]
        public void SummaryIsNullForAReviewTheServerDoesNotHave()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                var model = new ReviewDataModel(42);

                Assert.Null(model.GetReviewSummary(42, true));
                Assert.Null(model.GetReviewInfo(42));
            }
        }
    }
}
