using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.SDK;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class AddFilesCommandTests
    {
        private static string LocalFile(ApiServerFolder server, string name, string text)
        {
            string path = Path.Combine(server.Root, "..", Path.GetFileName(server.Root) + "-" + name);
            File.WriteAllText(path, text);
            return Path.GetFullPath(path);
        }

        private static string Content(int reviewId, int versionId)
        {
            ReviewFile file = Server.Instance.ReviewService.GetReviewFile(reviewId, versionId);
            var version = file.versions.Single(v => v.id == versionId);
            return File.ReadAllText(Server.Instance.DownloadManager.GetContent(reviewId, version));
        }

        [Fact]
        public void UploadsLocalFilesToANewReviewAndThenToTheSameReviewAgain()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                // A new review is made the way the wizard's last step makes one.
                var reviewService = Server.Instance.ReviewService;
                int reviewId = reviewService.CreateReview("Parser", reviewService.GetDefaultTemplate(reviewService.GetAvailableTemplates()).id);
                string parser = LocalFile(server, "parser.cs", "one\ntwo\n");
                var log = new Logger(GetType());

                Assert.True(AddFilesCommand.UploadFiles(reviewId, new List<string> { parser }, log, new ProgressMonitor("Upload", true), "First cut"));
                File.WriteAllText(parser, "one\n2\nthree\n");
                Assert.True(AddFilesCommand.UploadFiles(reviewId, new List<string> { parser }, log, new ProgressMonitor("Upload", true), "Second cut"));

                ReviewSummary summary = new ReviewDataModel(reviewId).GetReviewSummary(reviewId, true);
                Assert.Equal(new[] { "First cut", "Second cut" }, summary.scmMaterials.Select(m => m.consolidatedChangelist.description));
                ReviewSummaryFile first = summary.scmMaterials[0].consolidatedChangelist.reviewSummaryFiles.Single();
                ReviewSummaryFile second = summary.scmMaterials[1].consolidatedChangelist.reviewSummaryFiles.Single();
                Assert.Equal(parser, first.path);
                Assert.Equal(parser, second.path);
                Assert.Equal(1, second.numReworks);
                Assert.Equal(new[] { 1, 1, 0 }, new[] { second.linesAdded, second.linesModified, second.linesDeleted });
                Assert.Equal("one\ntwo\n", Content(reviewId, first.latestVersionId));
                Assert.Equal("one\n2\nthree\n", Content(reviewId, second.latestVersionId));
            }
        }

        [Fact]
        public async Task UploadFailsForAMissingReviewAndStopsWhenCancelled()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                var files = new List<string> { LocalFile(server, "a.txt", "a") };

                var refused = await Assert.ThrowsAnyAsync<Exception>(() => new AddFilesCommand(99, files, "x").ExecuteAsync(new ProgressMonitor("Upload")));
                Assert.Contains("99", refused.Message);
                Assert.False(AddFilesCommand.UploadFiles(99, files, new Logger(GetType()), new ProgressMonitor("Upload", true), "x"));

                int reviewId = Server.Instance.ReviewService.CreateReview("Cancelled", 7);
                var monitor = new ProgressMonitor("Upload", true);
                monitor.CancellationTokenSource.Cancel();
                Assert.False(await new AddFilesCommand(reviewId, files, "x").ExecuteAsync(monitor));
                Assert.Empty(Server.Instance.ReviewService.GetReviewSummary(reviewId, true).scmMaterials);
            }
        }
    }
}
