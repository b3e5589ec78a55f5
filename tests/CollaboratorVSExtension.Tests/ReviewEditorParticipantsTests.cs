using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.ReviewSummaryEditor.Participants;
using RalneRex.Collaborator.SDK;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// The participants tab's rows. Adding goes through dialogs (AddParticipant, AddSelfAs) and the
    /// add dialog's view model reads the summary through a WPF thread check, so only the row
    /// actions run here.
    /// </summary>
    [Collection("server")]
    public class ReviewEditorParticipantsTests
    {
        private static ReviewParticipant Participant(int reviewId, int userId)
        {
            return Server.Instance.ReviewService.GetReviewSummary(reviewId, true).reviewParticipants
                .SingleOrDefault(p => p.user != null && p.user.id == userId);
        }

        private static ParticipantsViewModel ViewModel(int reviewId)
        {
            var viewModel = new ParticipantsViewModel { DataModel = new ReviewDataModel(reviewId) };
            // Setting the model starts a refresh in the background (it needs WPF and ends at once
            // here); a role set while it runs is not sent, by design.
            Thread.Sleep(300);
            SpinWait.SpinUntil(() => !viewModel.IsUpdating, 10000);
            return viewModel;
        }

        [Fact]
        public void ChangesTheRoleOfAParticipantAndRemovesIt()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                int reviewId = Server.Instance.ReviewService.CreateReview("Parser rewrite", 7);
                Server.Instance.ReviewService.UpdateAssignments(reviewId,
                    new List<Assignment> { new Assignment { user = "2", role = Role.Reviewer } });
                var bob = new ParticipantTableItem(ViewModel(reviewId)) { UserId = 2, Name = "Bob Reviewer", Role = "Reviewer" };

                bob.Role = "Author";
                Assert.Equal("author", Participant(reviewId, 2).role.systemName);

                bob.Remove();
                Assert.Null(Participant(reviewId, 2));
                Assert.NotNull(Participant(reviewId, 1));
            }
        }

        [Fact]
        public void TakesAnUnassignedPoolSlot()
        {
            using (var server = new ApiServerFolder())
            {
                server.Write("groups.json", @"[ { ""guid"": ""g1"", ""title"": ""Core"", ""reviewPool"": true, ""members"": [ ""alice"" ] } ]");
                server.LogIn("alice", "secret");
                int reviewId = Server.Instance.ReviewService.CreateReview("Parser rewrite", 7);
                Server.Instance.ReviewService.UpdateAssignments(reviewId,
                    new List<Assignment> { new Assignment { poolGuid = "g1", role = Role.Reviewer } });
                // The row tells an unassigned slot by its user's id 0.
                ReviewParticipant slot = Participant(reviewId, 0);
                Assert.Equal("Core", slot.poolGroup.title);
                var take = new ParticipantActionsDescription(ViewModel(reviewId)) { ParticipantInfo = slot, TakeEnabled = true };

                take.TakeAssignement();
                Assert.Null(Participant(reviewId, 0));
                Assert.Equal("reviewer", Participant(reviewId, 1).role.systemName);
            }
        }
    }
}
