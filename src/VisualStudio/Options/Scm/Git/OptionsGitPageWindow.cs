/*
 * Options page control that lists Git SCM configuration files and lets the user add, edit, save
 * and remove them, and switch commit verification on or off. At construction, LoadConfigurations
 * fills _configurationItems from the enumerated SCM files, and the combo box shows those items by
 * Caption through a BindingSource. Selecting an item copies its currentdirectory and gitexe values
 * into the two text boxes. Add, Save and Remove write, rewrite or delete the backing file, reset
 * the bindings, and call RefreshCommonScmOptions so the shared SCM page reloads. OptionsGitPage
 * must be assigned before Initialize is called, because Initialize reads UseCommitVerifier from
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils.ScmFiles;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Common;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Git
{
    public partial class OptionsGitPageWindow : UserControl
    {

        /// <summary>
        /// The combo box binds through this source rather than to the plain list, which raises no
        /// change events, so every change to _configurationItems is followed by
        /// ResetBindings(true).
        /// </summary>
        BindingSource _configurationBindingSource = new BindingSource();
        List<GitConfigurationItem> _configurationItems = new List<GitConfigurationItem>();

        private Logger _log;

        public OptionsGitPageWindow()
        {
            // Must run first, because every following line uses controls that it creates.
            InitializeComponent();

            _log = new Logger(this.GetType());
            // Subscribed before the data source is bound, so selections made from then on,
            // including any made when binding, fill the text boxes.
            ConfigurationComboBox.SelectedIndexChanged += new EventHandler(ConfigurationComboBox_SelectedIndexChanged);
            LoadConfigurations();

            _configurationBindingSource.DataSource = _configurationItems;

            // Set before DataSource so items show their Caption as soon as they are bound.
            ConfigurationComboBox.DisplayMember = "Caption";
            ConfigurationComboBox.DataSource = _configurationBindingSource;
        }

        /// <summary>
        /// Returns false and adds nothing when the file has no currentdirectory entry. Otherwise it
        /// appends an item captioned by the normalized path; callers must reset the bindings
        /// themselves, because adding to the list alone does not refresh the combo box.
        /// </summary>
        private bool AddGitConfiguration(ScmFile scmFile, bool selectComboBoxItem)
        {
            if (!scmFile.Contains("currentdirectory"))
            {
                return false;
            }
            
            string repositoryCurrentDirectory = ScmFileUtils.NormalizePath(scmFile.GetValue("currentdirectory"));

            GitConfigurationItem configurationItem = new GitConfigurationItem();
            configurationItem.Caption = ScmFileUtils.NormalizePath(repositoryCurrentDirectory);
            configurationItem.FileInformation = scmFile;
            _configurationItems.Add(configurationItem);

            // Loading passes false, so building the initial list does not move the selection.
            if (selectComboBoxItem) 
            {
                ConfigurationComboBox.SelectedItem = configurationItem;
            }

            return true;
        }

        /// <summary>
        /// Gets or sets the Git options page.
        /// </summary>
        public OptionsGitPage OptionsGitPage { get; set; }

        /// <summary>
        /// Initializes window's properties.
        /// </summary>
        public void Initialize()
        {
            UseCommitVerifierCheckBox.Checked = OptionsGitPage.UseCommitVerifier;
            // Setting Checked raises CheckStateChanged, which writes the same value back to
            // OptionsGitPage; Refresh repaints the box at once.
            UseCommitVerifierCheckBox.Refresh();
        }

        private static string c_msg_CannotAddEmptyRepositoryDirectoryScmConfiguration =
        "Cannot add an empty SCM configuration." + Environment.NewLine +
        "Local repository directory must be specified.";

        private static string c_msg_ConfigurationAlreadyExist =
            "Git configuration with such parameters already exist." + 
            "\nTo create a new configuration please specify unique parameters.";

        /// <summary>
        /// Undoes what a failed Add leaves behind: the message in LoggerLabel and the red Add
        /// button.
        /// </summary>
        private void ResetVisibleErrors()
        {
            LoggerLabel.Text = string.Empty;
            AddConfigurationButton.BackColor = SystemColors.Control;
        }

        /// <summary>
        /// The message is both shown to the user in the label and written to the log.
        /// </summary>
        private void LogUserActionError(string errorMessage)
        {
            LoggerLabel.Text = errorMessage;
            _log.LogError(errorMessage);
        }
        /// <summary>
        /// Removes the selected item from the list and deletes its file from disk. The first
        /// remaining item is then selected; when none remain, the text boxes are cleared by hand,
        /// because no selection change would clear them.
        /// </summary>
        private void RemoveConfigurationButton_Click(object sender, EventArgs e)
        {
            ResetVisibleErrors();

            object selectedItem = ConfigurationComboBox.SelectedItem;
            if (!(selectedItem is GitConfigurationItem))
            {
                return;
            }

            GitConfigurationItem selectedConfigurationItem = selectedItem as GitConfigurationItem;
            string fileNameToDelete = selectedConfigurationItem.FileInformation.FileName;
            
            _configurationItems.Remove(selectedConfigurationItem);
            File.Delete(fileNameToDelete);
            
            _configurationBindingSource.ResetBindings(true);

            if (ConfigurationComboBox.Items.Count > 0)
            {
                ConfigurationComboBox.SelectedIndex = 0;
            }
            else
            {
                gitRepositoryPathTextBox.Text = string.Empty;
                gitExePathTextBox.Text = string.Empty;
            }

            RefreshCommonScmOptions();
        }

        /// <summary>
        /// Rewrites the selected configuration's file in place. An empty repository path shows a
        /// message and saves nothing.
        /// </summary>
        private void SaveConfigurationButton_Click(object sender, EventArgs e)
        {
            ResetVisibleErrors();

            object selectedItem = ConfigurationComboBox.SelectedItem;
            if (!(selectedItem is GitConfigurationItem))
            {
                return;
            }

            GitConfigurationItem selectedConfigurationItem = selectedItem as GitConfigurationItem;
            if (string.IsNullOrEmpty(gitRepositoryPathTextBox.Text))
            {
                DialogHelper.ShowMessage(Resources.c_msg_CannotEditEmptyRepositoryDirectoryScmConfiguration, null);
                return;
            }

            ScmFile selectedFile = selectedConfigurationItem.FileInformation;
            string fileNameToSave = selectedFile.FileName;
            // Only these four keys are overwritten; any other properties the file already held are
            // kept and written out again.
            selectedFile.Properties["globalprovider"] = "git";
            selectedFile.Properties["scm"] = "git";
            selectedFile.Properties["currentdirectory"] = ScmFileUtils.PreparePath(gitRepositoryPathTextBox.Text);
            selectedFile.Properties["gitexe"] = ScmFileUtils.PreparePath(gitExePathTextBox.Text);
            
            // The false argument truncates the file, so it ends up with one timestamp comment line
            // followed by one key=value line per property.
            StreamWriter writer = new StreamWriter(fileNameToSave, false);
            writer.WriteLine("#" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());

            foreach (var prop in selectedFile.Properties)
            {
                writer.WriteLine(prop.Key + "=" + prop.Value);
            }
            writer.Close();

            // The caption takes the raw text box text, not the prepared path stored in the file.
            selectedConfigurationItem.Caption = gitRepositoryPathTextBox.Text;
            _configurationBindingSource.ResetBindings(true);

            RefreshCommonScmOptions();
        }

        /// <summary>
        /// Reports a duplicate only when a single item matches both the repository path and the git
        /// exe. The same repository with a different exe counts as new. Callers pass values that
        /// have already gone through PreparePath.
        /// </summary>
        private bool IsConfigurationExists(string repositoryPath, string gitExePath)
        {
            foreach (GitConfigurationItem item in _configurationItems)
            {
                ScmFile file = item.FileInformation;
                if (ScmFile.ContainsParameterValue(file, "currentdirectory", repositoryPath) && 
                    ScmFile.ContainsParameterValue(file, "gitexe", gitExePath))
                {
                    return true;
                }
            }
            return false;
        }
 
        /// <summary>
        /// Validates the input, rejects duplicates, writes a new options file holding the four
        /// keys, and then adds and selects the matching item. Each failed check marks the Add
        /// button red and explains why in the label.
        /// </summary>
        private void AddConfigurationButton_Click(object sender, EventArgs e)
        {
            ResetVisibleErrors();

            string repositoryPath = gitRepositoryPathTextBox.Text;
            if (string.IsNullOrEmpty(repositoryPath))
            {
                LogUserActionError(c_msg_CannotAddEmptyRepositoryDirectoryScmConfiguration);
                AddConfigurationButton.BackColor = Color.PaleVioletRed;
                return;
            }

            repositoryPath = ScmFileUtils.PreparePath(repositoryPath);
            string gitExePath = ScmFileUtils.PreparePath(gitExePathTextBox.Text);
            if (IsConfigurationExists(repositoryPath, gitExePath))
            {
                LogUserActionError(c_msg_ConfigurationAlreadyExist);
                AddConfigurationButton.BackColor = Color.PaleVioletRed;
                return;
            }

            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("globalprovider", "git");
            properties.Add("scm", "git");
            properties.Add("currentdirectory", repositoryPath);
            properties.Add("gitexe", gitExePath);

            // If the file cannot be created, the error goes only to the log, not to the label, and
            // no item is added.
            string fileName = FileSettingsHelper.CreateOptionsFileName();
            if (!FileSettingsHelper.CreateOptionsFile(fileName, properties))
            {
                _log.LogError(string.Format(FileSettingsHelper.CANNOT_CREATE_FILE_MSG, fileName));
                return;
            }

            ScmFile scmFile = new ScmFile(fileName, (ILogger)_log);
            scmFile.Properties = properties;
            AddGitConfiguration(scmFile, true);
            _configurationBindingSource.ResetBindings(true);
            // The new item is always appended, so Count-1 selects it; with two existing items,
            // that is index 2.
            ConfigurationComboBox.SelectedIndex = _configurationItems.Count() - 1;

            RefreshCommonScmOptions();
        }

        /// <summary>
        /// Only fills the text box; nothing is stored until Add or Save is clicked.
        /// </summary>
        private void ExePathButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = Resources.c_file_filter_Executables;
            openDialog.FilterIndex = 1;
            openDialog.Multiselect = false;

            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                gitExePathTextBox.Text = openDialog.FileName;
            }
        }

        private void RepositoryPathButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                gitRepositoryPathTextBox.Text = folderBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// Copies the selected file's paths into the text boxes. A file with no gitexe entry yields
        /// an empty exe box.
        /// </summary>
        private void ConfigurationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender == null || !(sender is ComboBox))
            {
                return;
            }

            object selectedItem = (sender as ComboBox).SelectedItem;
            if (!(selectedItem is GitConfigurationItem))
            {
                return;
            }

            GitConfigurationItem selectedConfigurationItem = selectedItem as GitConfigurationItem;
            ScmFile scmFile = selectedConfigurationItem.FileInformation;

            gitRepositoryPathTextBox.Text = ScmFileUtils.NormalizePath(scmFile.GetValue("currentdirectory"));
            gitExePathTextBox.Text = ScmFileUtils.NormalizePath(scmFile.GetValue("gitexe", string.Empty));
        }

        /// <summary>
        /// Pairs the caption shown in the combo box with the SCM file that backs it.
        /// </summary>
        private class GitConfigurationItem
        {
            public string Caption { get; set; }

            public ScmFile FileInformation { get; set; }
        }

        /// <summary>
        /// Keeps only files that GetScmType reports as Git, and AddGitConfiguration skips any of
        /// those that lack currentdirectory.
        /// </summary>
        private void LoadConfigurations()
        {
            ScmFilesEnumerator enumerator = new ScmFilesEnumerator();

            foreach (ScmFile file in enumerator.Files)
            {
                if (ScmFileUtils.GetScmType(file) == ScmFileConstants.SCM_TYPE.SCM_TYPE_GIT)
                {
                    AddGitConfiguration(file, false);
                }
            }

            if (ConfigurationComboBox.Items.Count > 0)
            {
                ConfigurationComboBox.SelectedIndex = 0;
            }
        }

        private void AboutGitLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://support.example/docs/collaborator/vs-plugin-config");
        }

        /// <summary>
        /// Refreshes configurations in SCM options.
        /// </summary>
        private void RefreshCommonScmOptions()
        {
            // Called after every add, save or remove, so the general SCM options page shows the
            // same set of files as this page.
            CollaboratorPackage.Instance.GetDialogPage<OptionsScmPage>().RefreshConfigurations();
        }

        /// <summary>
        /// Pushes the checkbox state to the options page. The change is ignored while
        /// OptionsGitPage is still unassigned.
        /// </summary>
        private void UseCommitVerifierCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (OptionsGitPage == null || !(sender is CheckBox))
            {
                return;
            }

            CheckBox checkBox = sender as CheckBox;
            OptionsGitPage.UseCommitVerifier = checkBox.Checked;
        }
    }
}
