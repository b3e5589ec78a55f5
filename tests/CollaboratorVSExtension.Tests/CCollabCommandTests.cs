/*
 * Runs the command-line client against a server folder made fresh in each test, with its arguments
 * built by CCollabHelper and its process started and awaited through the protected members of
 * CCollabCommand, which the nested ClientRun exposes. Each test first sets the session's login
 * with ApiServerFolder.LogIn and only then runs the client's login command, so the client reads
 * whatever session is current at that moment. The Git test builds a two-commit repository with
 * WizardGitTests.Git and adds its head commit as a changelist. It then reads the review this
 * creates back through Server.Instance to check its description, file list and line counts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Commands;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// The command-line client as the commands run it: arguments made by CCollabHelper, the
    /// process made and awaited by CCollabCommand. (CCollabHelper.PrepareCCollabPath and
    /// ExecuceCCollabCommand, which AddChangelistCommand.Execute and TestConnection call first,
    /// name WPF types, so under Mono they fail when first called.)
    /// </summary>
    [Collection("server")]
    public class CCollabCommandTests
    {
        /// <summary>
        /// The executable is expected in the base directory of the application domain, beside the
        /// test assembly, and is not searched for on PATH.
        /// </summary>
        private static readonly string CCollab = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ccollab.exe");

        /// <summary>
        /// Runs the client the way AddChangelistCommand runs it for each changeset.
        /// </summary>
        private sealed class ClientRun : CCollabCommand
        {
            /// <summary>
            /// Returns the client's exit code. When ExecuteCCollabProcess returns false, the test
            /// fails and shows the last message that was raised through ExecuteCommandMessage
            /// during this run.
            /// </summary>
            public int Run(string arguments, string workingDirectory = null)
            {
                Process process = CreateCCollabProcess(CCollab, arguments);
                // Without a working directory the client runs in the test's current directory; the
                // Git test passes the repository so that the client finds the commit there.
                process.StartInfo.WorkingDirectory = workingDirectory ?? Environment.CurrentDirectory;
                string error = null;
                // The handler captures this call's own local, so the assertion below can only show
                // a message raised after this run began.
                ExecuteCommandMessage += (sender, e) => error = e.Message;
                Assert.True(ExecuteCCollabProcess(process), error);
                return process.ExitCode;
            }
        }

        [Fact]
        public void LogsInOnlyWithTheSessionsPassword()
        {
            using (var server = new ApiServerFolder())
            using (var client = new ClientRun())
            {
                // The session as the Connection page sets it, passed on as TestConnection does.
                server.LogIn("alice", "guess");
                // The wrong password makes the login exit nonzero, which shows that the login
                // command carries the session's password; after the session is replaced, the same
                // command succeeds.
                Assert.NotEqual(0, client.Run(CCollabHelper.CreateLoginCommand()));
                server.LogIn("alice", "secret");
                Assert.Equal(0, client.Run(CCollabHelper.CreateLoginCommand()));
                Assert.Equal(0, client.Run("logout"));
            }
        }

        [Fact]
        public void AddsAGitCommitToANewReview()
        {
            using (var server = new ApiServerFolder())
            using (var client = new ClientRun())
            {
                // The repository is a sibling path of the server folder rather than a folder
                // inside it, so it is deleted on its own at the end.
                string repository = server.Root + "-repo";
                Directory.CreateDirectory(repository);
                WizardGitTests.Git(repository, "init -q");
                WizardGitTests.Git(repository, "config user.name \"Al Author\"");
                WizardGitTests.Git(repository, "config user.email al@example.org");
                // The first commit holds two lines, so that the second commit can change one line,
                // add another and add a new file.
                File.WriteAllText(Path.Combine(repository, "parser.cs"), "one\ntwo\n");
                WizardGitTests.Git(repository, "add parser.cs");
                WizardGitTests.Git(repository, "commit -q -m First");
                // Going from "one\ntwo\n" to "one\n2\nthree\n" turns "two" into "2" (one line
                // modified) and appends "three" (one line added) with nothing removed, which gives
                // the 1, 1, 0 checked below.
                File.WriteAllText(Path.Combine(repository, "parser.cs"), "one\n2\nthree\n");
                File.WriteAllText(Path.Combine(repository, "lexer.cs"), "lex\n");
                WizardGitTests.Git(repository, "add parser.cs lexer.cs");
                WizardGitTests.Git(repository, "commit -q -m \"Parse numbers\"");
                // The helper trims git's output, so head is the bare commit id, with no trailing
                // newline, that the changelist builder receives.
                string head = WizardGitTests.Git(repository, "rev-parse HEAD");

                server.LogIn("alice", "secret");
                Assert.Equal(0, client.Run(CCollabHelper.CreateLoginCommand()));
                string arguments;
                Assert.True(CCollabHelper.CreateAddChangelistCommand(client.Log, 0, "", head, ScmToken.GIT, out arguments));
                // The client must run inside the repository so that it can read the commit it is
                // given.
                Assert.Equal(0, client.Run(arguments, repository));

                // Single requires the review made by the added changelist to be the user's only
                // action item.
                int reviewId = Server.Instance.UserService.GetActionItems().Single().reviewId;
                ReviewSummary summary = Server.Instance.ReviewService.GetReviewSummary(reviewId, true);
                ConsolidatedChangelist changelist = summary.scmMaterials.Single().consolidatedChangelist;
                Assert.Equal("Parse numbers", changelist.description);
                // The paths are sorted before the comparison because this test does not fix the
                // order in which the server lists the files.
                Assert.Equal(new[] { "lexer.cs", "parser.cs" }, changelist.reviewSummaryFiles.Select(f => f.path).OrderBy(p => p));
                ReviewSummaryFile parser = changelist.reviewSummaryFiles.Single(f => f.path == "parser.cs");
                Assert.Equal(new[] { 1, 1, 0 }, new[] { parser.linesAdded, parser.linesModified, parser.linesDeleted });
                Assert.Equal(0, client.Run("logout"));
                Directory.Delete(repository, true);
            }
        }
    }
}
