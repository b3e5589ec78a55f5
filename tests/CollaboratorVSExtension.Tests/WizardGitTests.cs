using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.SCM.Git;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// The Git commits step checks the typed commit ids against the repository through GitHelper
    /// (the step itself derives from the WPF wizard step and cannot be loaded under Mono).
    /// </summary>
    public class WizardGitTests
    {
        private static readonly string GitExecutable = Environment.GetEnvironmentVariable("PATH")
            .Split(Path.PathSeparator).Select(dir => Path.Combine(dir, "git")).First(File.Exists);

        /// <summary>Runs git in the repository and returns its output; used by the ccollab tests too.</summary>
        internal static string Git(string repository, string arguments)
        {
            var startInfo = new ProcessStartInfo(GitExecutable, arguments)
            {
                WorkingDirectory = repository,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process git = Process.Start(startInfo))
            {
                string output = git.StandardOutput.ReadToEnd();
                git.WaitForExit();
                Assert.Equal(0, git.ExitCode);
                return output.Trim();
            }
        }

        [Fact]
        public void FindsACommitOfTheRepositoryButNotAnUnknownOne()
        {
            string repository = Path.Combine(Path.GetTempPath(), "wizard-git-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(repository);
            try
            {
                Git(repository, "init -q");
                Git(repository, "-c user.name=Alice -c user.email=alice@example.invalid commit -q --allow-empty -m first");
                string commit = Git(repository, "rev-parse HEAD");

                var gitHelper = new GitHelper();
                Assert.True(gitHelper.Initialize(GitExecutable, repository), gitHelper.ErrorMessage);
                bool exists;
                Assert.True(gitHelper.CommitExist(commit, out exists));
                Assert.True(exists);
                Assert.True(gitHelper.CommitExist(new string('0', 40), out exists));
                Assert.False(exists);
            }
            finally
            {
                Directory.Delete(repository, true);
            }
        }
    }
}
