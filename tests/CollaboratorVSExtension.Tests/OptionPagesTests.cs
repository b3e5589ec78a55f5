/*
 * Drives each options page's WinForms window in-process, without the IDE hosting it. NewPage
 * builds the page object while skipping the shell-dependent base constructor, and the test assigns
 * that page to a window. Control and Click then reach the window's private controls and click
 * handlers through reflection. Each test changes control values or fires a handler. It then checks
 * that the change reached the page properties or the configuration files on disk, or that bad
 * input was reported through a label's text or a button's colour. The class is in the "server"
 * collection because Server.Instance is global, and xUnit does not run tests of one collection in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Microsoft.TeamFoundation.Client;
using RalneRex.Collaborator;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Utils.ScmFiles;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.VisualStudio.Options.Scm;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Common;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Git;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Mercurial;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Rtc;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Tfs;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// The option pages' WinForms windows, filled from their pages and applied back, each with one
    /// mistake its code checks for.
    /// </summary>
    [Collection("server")]
    public class OptionPagesTests
    {
        /// <summary>
        /// An option page as far as it can be made here: DialogPage's own constructor needs the
        /// shell (WPF), so the page's constructor runs until it reaches it, which sets its fields.
        /// </summary>
        private static T NewPage<T>() where T : class
        {
            // GetUninitializedObject allocates the instance without running any constructor. The
            // constructor is then invoked as a method on this existing object, so the object
            // survives even if that constructor throws.
            var page = (T)FormatterServices.GetUninitializedObject(typeof(T));
            // Field initializers run before the base constructor call, so the page's own fields
            // are already set when DialogPage's constructor fails. That failure is swallowed here
            // and the partly built page is still returned.
            try
            {
                // This finds the parameterless constructor of any visibility. If the type has
                // none, GetConstructor returns null and the NullReferenceException from Invoke is
                // not caught, so the test fails at once.
                typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                    .Invoke(page, null);
            }
            catch (TargetInvocationException)
            {
            }
            return page;
        }

        /// <summary>
        /// Field names are the designer's control names. Renaming a control makes GetField return
        /// null, and this line then fails with a NullReferenceException.
        /// </summary>
        private static TControl Control<TControl>(object window, string name)
        {
            return (TControl)window.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
        }

        /// <summary>
        /// This calls the handler directly with a null sender and empty args, the same way a click
        /// would, but without showing the form. Anything the handler throws arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static void Click(object window, string handler)
        {
            window.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(window, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs a handler that ends by asking the package to refresh the SCM page: the package is
        /// not hosted here, so only that last step fails.
        /// </summary>
        private static void ClickBeforeScmRefresh(object window, string handler)
        {
            // Record.Exception returns the failure instead of rethrowing it. Because of the
            // reflective call, the handler's own exception is the InnerException.
            var failure = Record.Exception(() => Click(window, handler));
            // Any failure other than the final refresh's NullReferenceException fails the test,
            // and the full exception text becomes the assertion message.
            Assert.True(failure == null || failure.InnerException is NullReferenceException, failure?.ToString());
        }

        [Fact]
        public void ConnectionPageTestsTheServerAndAppliesTheSession()
        {
            using (var server = new ApiServerFolder())
            using (var window = new OptionsConnectionPageWindow())
            {
                var page = NewPage<OptionsConnectionPage>();
                page.EndpointList = new List<string> { server.Url };
                page.UserName = "alice";
                page.UserPassword = "secret";
                window.ConnectionPage = page;
                window.Initialize();
                // Initialize fills the URL combo from page.EndpointList, so the single endpoint
                // comes back unchanged.
                Assert.Equal(server.Url, window.GetServerURL());

                var urlBox = Control<ComboBox>(window, "_serverUrlComboBox");
                var status = Control<Label>(window, "_lastConnectionLabel");
                // A URL of only whitespace must be reported with the same empty-URL error as a
                // blank box.
                urlBox.Text = " ";
                Click(window, "testConnectionButton_Click");
                Assert.Contains(Resources.c_error_ServerUrlEmpty, status.Text);

                urlBox.Text = server.Url;
                Click(window, "testConnectionButton_Click");
                // PaleGreen is the colour the handler gives the button after a successful
                // connection test.
                Assert.Equal(Color.PaleGreen, Control<Button>(window, "_testConnectionButton").BackColor);

                // Apply logs in the global Server.Instance with the page's user name. Later tests
                // see this shared session, which is why the class shares the "server" collection.
                page.Apply(window.GetServerURL());
                Assert.True(Server.Instance.Connected);
                Assert.Equal("alice", Server.Instance.SessionInfo.UserName);
                Assert.Equal(server.Url, page.GetSelectedEndpoint());

                // The page saves its properties as their converters write them.
                TypeConverter saving = TypeDescriptor.GetProperties(typeof(OptionsConnectionPage))["ProxyPassword"].Converter;
                // The saved string must not contain the password in clear. It must convert back to
                // the same value, and a value the converter never wrote passes through unchanged,
                // so older plain-text settings still load.
                string saved = saving.ConvertToInvariantString("proxy secret");
                Assert.DoesNotContain("proxy secret", saved);
                Assert.Equal("proxy secret", saving.ConvertFromInvariantString(saved));
                Assert.Equal("saved in plain text", saving.ConvertFromInvariantString("saved in plain text"));
            }
        }

        [Fact]
        public void EnvironmentPageReplacesAClientPathThatNamesNoFile()
        {
            using (var window = new OptionsEnvironmentPageWindow())
            {
                var page = NewPage<OptionsEnvironmentPage>();
                // The path is chosen so that it names no file, which makes the page's detection
                // replace it.
                page.ClientCcollabFullPath = "/no/such/folder/ccollab.exe";
                window.EnvironmentPage = page;
                var pathBox = Control<TextBox>(window, "ClientPathTextBox");
                // Assigning EnvironmentPage alone fills the text box, without an Initialize call.
                Assert.Equal(page.ClientCcollabFullPath, pathBox.Text);

                // Editing the text box writes straight through to the page property, with no Apply
                // step.
                Control<TextBox>(window, "CacheDirectoryTextBox").Text = "/tmp/review-cache";
                Assert.Equal("/tmp/review-cache", page.CacheInformationDirectory);

                // Detection may find no client at all, so the page value can become null. The box
                // then shows an empty string, which is why the comparison coalesces.
                Click(window, "DetectClientButton_Click");
                Assert.NotEqual("/no/such/folder/ccollab.exe", page.ClientCcollabFullPath);
                Assert.Equal(page.ClientCcollabFullPath ?? string.Empty, pathBox.Text);
            }
        }

        [Fact]
        public void ScmPageSetsTheDefaultConfigurationAndForgetsAVanishedOne()
        {
            // This writes a git configuration file for the page to list. Its file name without
            // extension is the key the page stores as its default.
            string fileName = FileSettingsHelper.CreateOptionsFileName();
            FileSettingsHelper.CreateOptionsFile(fileName, new Dictionary<string, string>
                { { "scm", "git" }, { "currentdirectory", "/work/repo" } });
            string key = Path.GetFileNameWithoutExtension(fileName);
            // The finally block removes the configuration file even when an assertion fails, so it
            // cannot leak into the file counts of other tests.
            try
            {
                using (var window = new OptionsScmPageWindow())
                {
                    var page = NewPage<OptionsScmPage>();
                    page.DefaultConfigurationFileName = "vanished";
                    page.UseOpenSolutionPath = true;
                    window.OptionPage = page;
                    window.Initialize();
                    // Initialize clears a default that names no existing configuration, so
                    // "vanished" becomes an empty string.
                    Assert.Equal("", page.DefaultConfigurationFileName);
                    var useSolutionPath = Control<CheckBox>(window, "UseSolutionPathCheckBox");
                    Assert.True(useSolutionPath.Checked);

                    var combo = Control<ComboBox>(window, "ConfigurationsComboBox");
                    // The item type is not referenced here, so each combo item is matched by
                    // reading its FileName property through reflection. First throws if the file
                    // written above was not listed.
                    combo.SelectedItem = combo.Items.Cast<object>()
                        .First(item => key == (string)item.GetType().GetProperty("FileName").GetValue(item));
                    Click(window, "SetAsDefaultButton_Click");
                    Assert.Equal(key, page.DefaultConfigurationFileName);

                    // Unchecking the box writes through to the page at once.
                    useSolutionPath.CheckState = CheckState.Unchecked;
                    Assert.False(page.UseOpenSolutionPath);
                }
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void GitPageWritesTheConfigurationTheUploadWizardReads()
        {
            // The GUID makes the path unique, so the configuration this test writes can be picked
            // out by its currentdirectory value among all existing files.
            string repository = Path.Combine(Path.GetTempPath(), "git-page-" + Guid.NewGuid().ToString("N"));
            using (var window = new OptionsGitPageWindow())
            {
                var page = NewPage<OptionsGitPage>();
                page.UseCommitVerifier = true;
                window.OptionsGitPage = page;
                window.Initialize();
                var verifier = Control<CheckBox>(window, "UseCommitVerifierCheckBox");
                Assert.True(verifier.Checked);
                verifier.CheckState = CheckState.Unchecked;
                Assert.False(page.UseCommitVerifier);

                // The first click runs with no repository path, so the handler refuses it and
                // writes a message into LoggerLabel.
                Click(window, "AddConfigurationButton_Click");
                Assert.NotEqual(string.Empty, Control<Label>(window, "LoggerLabel").Text);

                Control<TextBox>(window, "gitRepositoryPathTextBox").Text = repository;
                Control<TextBox>(window, "gitExePathTextBox").Text = "/usr/bin/git";
                // With both paths filled, the handler writes the configuration and then fails only
                // at its final SCM-page refresh.
                ClickBeforeScmRefresh(window, "AddConfigurationButton_Click");
            }

            // Read as WizardsManager reads the configuration files for the upload wizard.
            ScmFile written = new ScmFilesEnumerator().Files
                .Single(file => ScmFile.ContainsParameterValue(file, "currentdirectory", ScmFileUtils.PreparePath(repository)));
            // PreparePath is applied to the repository path before the search above, so the
            // comparison matches the stored value. The same utilities then read back the SCM type
            // and the git executable.
            try
            {
                Assert.Equal(ScmFileConstants.SCM_TYPE.SCM_GIT, ScmFileUtils.GetScmType(written));
                Assert.Equal("/usr/bin/git", written.GetValue("gitexe", string.Empty));
            }
            finally
            {
                // Written.FileName is the configuration created by the click, so deleting it keeps
                // later enumerations unchanged.
                File.Delete(written.FileName);
            }
        }

        [Fact]
        public void MercurialPageRefusesAConfigurationWithoutRepository()
        {
            using (var window = new OptionsMercurialPageWindow())
            {
                // The file count is taken before the click, so a refused configuration can be
                // shown to have written nothing.
                int before = new ScmFilesEnumerator().Files.Count();
                Click(window, "AddConfigurationButton_Click");
                Assert.NotEqual(string.Empty, Control<Label>(window, "LoggerLabel").Text);
                Assert.Equal(before, new ScmFilesEnumerator().Files.Count());
            }
        }

        [Fact]
        public void TfsPageChecksTheCollectionUrlAndKeepsItsOption()
        {
            // The second connection check expects success for exactly the collection URL formed
            // from this registration's address and name.
            TfsServerRegistry.AddCollection("http://tfs.options.invalid:8080/tfs", "Main");
            using (var window = new OptionsTfsPageWindow())
            {
                var page = NewPage<OptionsTfsPage>();
                page.ShowOnlyCurrentUserData = true;
                window.OptionPage = page;
                window.Initialize();
                var onlyMine = Control<CheckBox>(window, "showCurrentUserChangesCheckBox");
                Assert.True(onlyMine.Checked);
                onlyMine.CheckState = CheckState.Unchecked;
                Assert.False(page.ShowOnlyCurrentUserData);

                var url = Control<TextBox>(window, "tfsEditorServerUrlTextBox");
                var button = Control<Button>(window, "TestConnectionButton");
                // A string that is not a URL must turn the button PaleVioletRed rather than throw
                // out of the handler.
                url.Text = "not a url";
                Click(window, "TestConnectionButton_Click");
                Assert.Equal(Color.PaleVioletRed, button.BackColor);
                url.Text = "http://tfs.options.invalid:8080/tfs/Main";
                Click(window, "TestConnectionButton_Click");
                Assert.Equal(Color.PaleGreen, button.BackColor);
            }
        }

        [Fact]
        public void RtcPageRefusesAConfigurationWithoutRepositoryUri()
        {
            using (var window = new OptionsRtcPageWindow())
            {
                // Only the user name is filled, so the missing repository URI is the one reason
                // left for the refusal.
                int before = new ScmFilesEnumerator().Files.Count();
                Control<TextBox>(window, "RtcUserNameTextBox").Text = "alice";
                Click(window, "AddConfigurationButton_Click");
                Assert.NotEqual(string.Empty, Control<Label>(window, "LoggerLabel").Text);
                Assert.Equal(before, new ScmFilesEnumerator().Files.Count());
            }
        }
    }
}
