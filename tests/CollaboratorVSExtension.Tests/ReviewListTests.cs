using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class ReviewListTests
    {
        [Fact]
        public void WizardListsTheReviewsOfTheUsersActionItemsByNameAndId()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                int parser = Server.Instance.ReviewService.CreateReview("Parser", 7);
                int lexer = Server.Instance.ReviewService.CreateReview("Lexer: tokens", 7);

                // As ChooseReviewLogic.RefreshExistingReviews fills the wizard's list (the step itself,
                // a wizard step, holds a WPF view and cannot be loaded under Mono).
                List<ReviewInfo> reviews = Server.Instance.UserService.GetActionItems()
                    .Select(item => new ReviewInfo(ReviewHelper.GetReviewName(item), ReviewHelper.GetReviewId(item))).ToList();

                Assert.Equal(new[] { "Review #" + parser + ": Parser", "Review #" + lexer + ": Lexer: tokens" }, reviews.Select(r => r.Name));
                Assert.Equal(new[] { parser, lexer }, reviews.Select(r => r.Id));
            }
        }
    }
}
