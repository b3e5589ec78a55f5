/*
 * Runs the three TFS upload paths against the test server: changesets by id, shelvesets through
 * the wizard's uploader, and pending local changes. Each test then reads the review summary back
 * to check names, change types, line counts and stored versions. NewCollection registers a fresh
 * collection whose first changeset adds a.cs, so later edits have a base version to diff against.
 * Material and Versions read back the review's single SCM material and one file's version count
 * with its latest content. The class is in the "server" collection because the login and reviews
 * live in the global Server.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SCM;
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;
using Xunit;
using Action = RalneRex.Collaborator.Api.Json.Review.Action;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class TfsTests
    {
        private static VersionControlServer NewCollection()
        {
            // A GUID in the host keeps each test's collection apart from those registered by other
            // tests.
            var tfs = TfsServerRegistry.AddCollection("http://tfs-" + Guid.NewGuid().ToString("N") + ":8080/tfs", "Default");
            // Changeset 1 adds a.cs with the content "one\n". The edits in the tests below are
            // measured against this base.
            tfs.AddChangeset("dev\\ann", "Ann", "Parser", new DateTime(2020, 1, 2)).AddChange("$/P/a.cs", ChangeType.Add, "one\n");
            return tfs;
        }

        private static ConsolidatedChangelist Material(int reviewId)
        {
            // Single throws unless the review holds exactly one SCM material, so each test uploads
            // one set of changes.
            return Server.Instance.ReviewService.GetReviewSummary(reviewId, true).scmMaterials.Single().consolidatedChangelist;
        }

        /// <summary>How many versions the review holds of the file, and its latest content.</summary>
        private static string Versions(int reviewId, ReviewSummaryFile file)
        {
            // Versions returns "count:content". For example, "2:one\ntwo\n" means a base version
            // plus the edited one, with the edited text as the latest.
            ReviewFile reviewFile = Server.Instance.ReviewService.GetReviewFile(reviewId, file.latestVersionId);
            var latest = reviewFile.versions.Single(v => v.id == file.latestVersionId);
            // The download manager supplies a file path for the version's content, and that file
            // is read as text.
            return reviewFile.versions.Count + ":" + File.ReadAllText(Server.Instance.DownloadManager.GetContent(reviewId, latest));
        }

        [Fact]
        public void UploadsAChangesetWithItsBaseVersionsAndComment()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                VersionControlServer tfs = NewCollection();
                // Changeset 2 extends a.cs to two lines and adds b.cs.
                tfs.AddChangeset("dev\\ann", "Ann", "Two lines", new DateTime(2020, 1, 3))
                    .AddChange("$/P/a.cs", ChangeType.Edit, "one\ntwo\n").AddChange("$/P/b.cs", ChangeType.Add, "b\n");
                int reviewId = Server.Instance.ReviewService.CreateReview("TFS", 7);

                // The wizard's "by ids" search hands the uploader the server's changeset.
                var changesets = new List<ChangesetInfo> { new ChangesetInfo(tfs.GetChangeset(2)) };
                // No review was created with id 99 here, so the uploader must report failure by
                // returning false.
                Assert.False(AddChangesetsCommand.UploadChangesets(99, changesets, new Logger(GetType()), new ProgressMonitor("Upload", true)));
                Assert.True(AddChangesetsCommand.UploadChangesets(reviewId, changesets, new Logger(GetType()), new ProgressMonitor("Upload", true)));

                ConsolidatedChangelist material = Material(reviewId);
                // The material name is the changeset id as text, the description is the changeset
                // comment, and the author is the display name rather than the account.
                Assert.Equal(new[] { "2", "Two lines", "Ann" }, new[] { material.name, material.description, material.authors.Single() });
                ReviewSummaryFile a = material.reviewSummaryFiles.Single(f => f.path == "$/P/a.cs");
                ReviewSummaryFile b = material.reviewSummaryFiles.Single(f => f.path == "$/P/b.cs");
                Assert.Equal(new[] { "Edit", "Add" }, new[] { a.changeType, b.changeType });
                // Going from "one\n" to "one\ntwo\n" counts as one added line, with nothing
                // modified or deleted.
                Assert.Equal(new[] { 1, 0, 0 }, new[] { a.linesAdded, a.linesModified, a.linesDeleted });
                // The edited file holds two versions: the changeset 1 base and the new content.
                // The added b.cs below holds only one.
                Assert.Equal("2:one\ntwo\n", Versions(reviewId, a));
                Assert.Equal("1:b\n", Versions(reviewId, b));
            }
        }

        [Fact]
        public void UploadsAShelvesetOverItsBaseChangeset()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                VersionControlServer tfs = NewCollection();
                // The shelveset replaces a.cs's only line and adds c.cs, with no changeset of its
                // own.
                tfs.AddShelveset("wip", "dev\\ann", "Ann", "Not yet", new DateTime(2020, 1, 4))
                    .AddChange("$/P/a.cs", ChangeType.Edit, "1\n").AddChange("$/P/c.cs", ChangeType.Add, "c\n");
                int reviewId = Server.Instance.ReviewService.CreateReview("Shelved", 7);

                // The wizard's shelveset step lists the server's shelvesets; its last step hands them
                // to the uploader.
                var data = new ScmWizardData();
                // Passing null for both arguments lists every shelveset in the collection, which
                // is the single one added above.
                data.TfsData.ShelvesetsList.AddRange(tfs.QueryShelvesets(null, null).Select(s => new ShelvesetInfo(s)));
                Assert.True(new ReviewMaterialsUploader().Upload(data, reviewId, false));

                ConsolidatedChangelist material = Material(reviewId);
                Assert.Equal(new[] { "wip", "Not yet", "Ann" }, new[] { material.name, material.description, material.authors.Single() });
                ReviewSummaryFile a = material.reviewSummaryFiles.Single(f => f.path == "$/P/a.cs");
                ReviewSummaryFile c = material.reviewSummaryFiles.Single(f => f.path == "$/P/c.cs");
                Assert.Equal(new[] { "Edit", "Add" }, new[] { a.changeType, c.changeType });
                // Replacing the single line counts as one modified line, not as an addition plus a
                // deletion.
                Assert.Equal(new[] { 0, 1, 0 }, new[] { a.linesAdded, a.linesModified, a.linesDeleted });
                // The shelved edit is stored over the base content from changeset 1, giving two
                // versions.
                Assert.Equal("2:1\n", Versions(reviewId, a));
                Assert.Equal("1:c\n", Versions(reviewId, c));
            }
        }

        [Fact]
        public void UploadsPendingChangesAndReportsARefusedUpload()
        {
            using (var server = new ApiServerFolder())
            {
                server.LogIn("alice", "secret");
                int reviewId = Server.Instance.ReviewService.CreateReview("Pending", 7);
                // The changed-files step hands the uploader each pending change with its content in a
                // temp file.
                var change = new ChangedFileInformation { Action = Action.ADD, LocalPath = "d.cs", ScmFilePath = "$/P/d.cs", CurrentFileContent = new TempFile() };
                // The uploader reads each pending change's content from its temp file, so the text
                // must be written before the upload.
                File.WriteAllText(change.CurrentFileContent.FileName, "d\n");
                var changes = new List<ChangedFileInformation> { change };

                // An unknown review id makes the upload return false, as with changesets.
                Assert.False(AddTfsLocalChangesCommand.UploadLocalChanges("http://tfs:8080/tfs", "Ann", 99, changes, new Logger(GetType()), new ProgressMonitor("Upload", true)));
                Assert.True(AddTfsLocalChangesCommand.UploadLocalChanges("http://tfs:8080/tfs", "Ann", reviewId, changes, new Logger(GetType()), new ProgressMonitor("Upload", true)));
                Assert.Equal("1:d\n", Versions(reviewId, Material(reviewId).reviewSummaryFiles.Single()));
                // Local changes are grouped under a material whose display name is "Local files".
                Assert.Equal("Local files", Server.Instance.ReviewService.GetReviewSummary(reviewId, true).scmMaterials.Single().displayName);
                change.Dispose();
            }
        }

        [Fact]
        public void MapsOnlyPlainChangeTypesAndTheBranchValue()
        {
            // The combined Add | Edit flag value maps to CHANGED, the same as a plain Edit, and
            // None maps to UNKNOWN.
            var changeTypes = new[] { ChangeType.None, ChangeType.Add, ChangeType.Delete, ChangeType.Branch, ChangeType.Edit, ChangeType.Add | ChangeType.Edit };

            Assert.Equal(new[] { Action.UNKNOWN, Action.ADD, Action.DELETED, Action.BRANCHED, Action.CHANGED, Action.CHANGED },
                changeTypes.Select(TfsUtils.GetAction).ToArray());
        }
    }
}
