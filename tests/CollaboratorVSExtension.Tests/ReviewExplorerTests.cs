using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.ReviewExplorer;
using RalneRex.Collaborator.SDK;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class ReviewExplorerTests
    {
        /// <summary>
        /// The explorer's view model as its window joins it, but made without its constructor (which
        /// reads the options of the package and builds WPF command links): only the server and the
        /// data model that GetReviewExplorerItems reads are set.
        /// </summary>
        private static ReviewExplorerViewModel ViewModel()
        {
            var model = (ReviewExplorerViewModel)FormatterServices.GetUninitializedObject(typeof(ReviewExplorerViewModel));
            typeof(BaseDataModel).GetField("_server", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, Server.Instance);
            model.DataModel = new ReviewDataModel(0);
            return model;
        }

        /// <summary>Update, the only caller, hands the items to the WPF dispatcher; so the private builder is called by reflection.</summary>
        private static List<ReviewExplorerItem> Items(ReviewExplorerViewModel model)
        {
            var items = (ObservableCollection<ReviewExplorerItem>)typeof(ReviewExplorerViewModel)
                .GetMethod("GetReviewExplorerItems", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(model, null);
            return items.ToList();
        }

        [Fact]
        public void ListsIncomingAndOutgoingReviewsAndCountsThoseTheFiltersHide()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("bob", "pw");
                int lexer = Server.Instance.ReviewService.CreateReview("Lexer", 7);
                Server.Instance.ReviewService.UpdateAssignments(lexer, new List<Assignment> { new Assignment { user = "1", role = Role.Reviewer } });
                server.LogIn("alice", "secret");
                int parser = Server.Instance.ReviewService.CreateReview("Parser", 7);
                ReviewExplorerViewModel model = ViewModel();
                model.IsShowIncomingReviews = true;
                model.IsShowOutgoingReviews = true;
                // Authors come from summaries fetched before, as by a review editor (after the filters: changing them clears the cache).
                Server.Instance.ReviewService.GetReviewSummary(lexer, true);

                List<ReviewExplorerItem> items = Items(model);
                Assert.Equal(new[] { lexer, parser }, items.Select(i => i.ReviewId));
                Assert.Equal(new[] { "Lexer", "Parser" }, items.Select(i => i.ReviewName));
                Assert.Equal(new[] { "Reviewer", "" }, items.Select(i => i.MyRole));
                Assert.Equal(new[] { "Bob Reviewer", null }, items.Select(i => i.Author));
                Assert.Equal(new[] { "(1)", "(1)" }, new[] { model.IncomingReviewStatusText, model.OutgoingReviewStatusText });

                model.IsShowIncomingReviews = false;
                Assert.Equal(new[] { parser }, Items(model).Select(i => i.ReviewId));
                Assert.Equal(new[] { "(1)", "(1)" }, new[] { model.IncomingReviewStatusText, model.OutgoingReviewStatusText });
            }
        }
    }
}
