using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Utils.ScmFiles;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Common;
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

        [Fact]
        public void WizardReadsAGitConfigurationWrittenByTheOptionsPage()
        {
            // Written as the Git page's Add button writes a configuration.
            string fileName = FileSettingsHelper.CreateOptionsFileName();
            var properties = new Dictionary<string, string>
            {
                { "globalprovider", "git" }, { "scm", "git" },
                { "currentdirectory", ScmFileUtils.PreparePath("/src/parser/") }, { "gitexe", ScmFileUtils.PreparePath("/usr/bin/git") }
            };
            try
            {
                Assert.True(FileSettingsHelper.CreateOptionsFile(fileName, properties));

                // Found as the wizard finds the default configuration: by its name without extension.
                ScmFile file = new ScmFilesEnumerator().Files.Single(f => Path.GetFileNameWithoutExtension(f.FileName) == Path.GetFileNameWithoutExtension(fileName));
                Assert.Equal(ScmFileConstants.SCM_TYPE.SCM_GIT, ScmFileUtils.GetScmType(file));
                Assert.Equal("/src/parser", ScmFileUtils.NormalizePath(file.GetValue("currentdirectory")));
                Assert.Equal("/usr/bin/git", file.GetValue("gitexe", string.Empty));
            }
            finally
            {
                File.Delete(fileName);
            }
        }
    }
}
