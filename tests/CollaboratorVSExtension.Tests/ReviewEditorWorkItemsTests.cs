/*
 * Links a review to an item of a remote system, refreshes the link after the system's data
 * changes, and then removes it. The template and the remote system are written into the server
 * folder before login. The remote system file is rewritten mid-test with a new status, so Refresh
 * has a change to pick up. AddWorkItemDialogViewModel supplies the system and the URL, the review
 * service adds the link, and a WorkItem built from the link as read back performs the refresh and
 * the removal.
 */
using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.ReviewSummaryEditor.WorkItems;
using RalneRex.Collaborator.SDK;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// Links to remote systems. WorkItemsViewModel holds a WPF Visibility and cannot be loaded
    /// here, so the links are added as its AddWorkItem does with the dialog's result, and refreshed
    /// and removed through WorkItem on a plain review view model.
    /// </summary>
    [Collection("server")]
    public class ReviewEditorWorkItemsTests
    {
        /// <summary>
        /// The {0} placeholder is filled with string.Replace, because the JSON's own braces would
        /// make string.Format fail.
        /// </summary>
        private const string Tracker = @"[ { ""id"": 3, ""title"": ""Tracker"", ""type"": ""Issue"",
    ""items"": [ { ""url"": ""https://tracker/1"", ""title"": ""Bug 1"", ""status"": ""{0}"" } ] } ]";

        [Fact]
        public void AddsRefreshesAndRemovesALink()
        {
            using (var server = new ApiServerFolder())
            {
                // Template 7 turns on remote system links and is the template id that CreateReview
                // receives below.
                server.Write("templates.json", @"[ { ""id"": 7, ""name"": ""Standard"", ""remoteSystemLinksEnabled"": true,
    ""roles"": [ { ""name"": ""Author"", ""systemName"": ""author"" } ] } ]");
                server.Write("remote-systems.json", Tracker.Replace("{0}", "open"));
                server.LogIn("alice", "secret");
                IReviewService reviews = Server.Instance.ReviewService;
                int reviewId = reviews.CreateReview("Parser rewrite", 7);
                var model = new ReviewDataModel(reviewId);

                var dialog = new AddWorkItemDialogViewModel { DataModel = model };
                // Single requires exactly one remote system to be offered, the one written from
                // Tracker.
                dialog.RemoteSystem = dialog.RemoteSystems.Single();
                dialog.Reference = "https://tracker/1";
                reviews.AddRemoteSystemLink(reviewId, dialog.Result.remoteSystem.id, dialog.Result.url);
                ReviewRemoteSystemItem link = reviews.GetRemoteSystemItems(reviewId).Single();
                Assert.Equal("Bug 1", link.title);
                Assert.Equal("open", link.status);

                server.Write("remote-systems.json", Tracker.Replace("{0}", "closed"));
                // WorkItem takes the link as read from the server, together with a plain review
                // view model on the same data model.
                var workItem = new WorkItem(link, new ReviewBaseViewModel(false) { DataModel = model });
                workItem.Refresh();
                Assert.Equal("closed", reviews.GetRemoteSystemItems(reviewId).Single().status);

                workItem.Remove();
                Assert.Empty(reviews.GetRemoteSystemItems(reviewId));
            }
        }
    }
}
