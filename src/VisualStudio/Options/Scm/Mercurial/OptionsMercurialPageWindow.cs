/*
 * Keeps a list of Mercurial configurations for a Visual Studio options page, where each
 * configuration is backed by a key=value settings file on disk. At construction,
 * ReadConfigurations pulls every Mercurial-typed file from ScmFilesEnumerator into
 * _configurationItems, which feeds the combo box through _configurationBindingSource. Selecting an
 * item copies its repository and executable paths into the two text boxes. Add, Save and Remove
 * then create, rewrite or delete the backing file, call ResetBindings so the combo box sees the
 * list change, and ask the common SCM options page to refresh. Validation errors from Add show in
 * LoggerLabel and turn the Add button red until ResetVisibleErrors runs at the next button action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Linq;
using System.Security.Principal;
using System.Security.AccessControl;
using System.IO;
using System.Collections;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils.ScmFiles;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Common;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Mercurial
{
	public class OptionsMercurialPageWindow : UserControl
	{
		/// <summary>
		/// Pairs the text shown in the combo box with the parsed settings file it came from;
		/// Caption is the display member bound in the constructor.
		/// </summary>
		private class ConfigurationItem
		{
			public string Caption { get; set; }
			public ScmFile FileInformation { get; set; }
		}

		private static string c_msg_CannotAddEmptyRepositoryDirectoryScmConfiguration = "Cannot add an empty SCM configuration." + Environment.NewLine + "Local repository directory must be specified.";
		private static string c_msg_ConfigurationAlreadyExist = "Mercurial configuration with such parameters already exist." + Environment.NewLine + "To create a new configuration please specify unique parameters.";

		private Logger _log = null;

		/// <summary>
		/// Sits between _configurationItems and the combo box; a plain List raises no change
		/// events, so every edit to the list is followed by ResetBindings(true).
		/// </summary>
		private BindingSource _configurationBindingSource = new BindingSource();
		private List<ConfigurationItem> _configurationItems = new List<ConfigurationItem>();

		private IContainer components = null;
		private SplitContainer _baseSplitContainer;
		private LinkLabel AboutMercurialLinkLabel;
		private SplitContainer _configurationSplitContainer;
		private TableLayoutPanel _configurationTableLayoutPanel;
		private Label _configurationLabel;
		private ComboBox ConfigurationComboBox;
		private GroupBox mercurialEditorGroupBox;
		private TableLayoutPanel mercurialEditorTableLayoutPanel;
		private Label mercurialRepositoryPathLabel;
		private Label mercurialExeLabel;
		private Button BrowseRepositoryPathButton;
		private Button BrowseExeFileButton;
		private TextBox mercurialRepositoryPathTextBox;
		private TextBox mercurialExePathTextBox;
		private Panel panel2;
		private FlowLayoutPanel mercurialControlsFlowLayoutPanel;
		private Button AddConfigurationButton;
		private Button SaveConfigurationButton;
		private Button RemoveConfigurationButton;
		private Label LoggerLabel;

		/// <summary>
		///		Constructor
		/// </summary>
		public OptionsMercurialPageWindow()
		{
			// Controls must exist before the event subscription and ReadConfigurations touch the
			// combo box.
			InitializeComponent();

			_log = new Logger(this.GetType());

			ConfigurationComboBox.SelectedIndexChanged += ConfigurationComboBox_SelectedIndexChanged;

			// Runs before the combo box gets its data source, so the item-count check inside
			// ReadConfigurations finds no items on this first call.
			ReadConfigurations();
			_configurationBindingSource.DataSource = _configurationItems;
			ConfigurationComboBox.DisplayMember = "Caption";
			ConfigurationComboBox.DataSource = _configurationBindingSource;
		}

		/// <summary>
		/// Clears the message text and the red Add button colour left by a previous failed Add;
		/// each button handler calls it first.
		/// </summary>
		private void ResetVisibleErrors()
		{
			LoggerLabel.Text = string.Empty;
			AddConfigurationButton.BackColor = SystemColors.Control;
		}

		private void LogUserActionError(string errorMessage)
		{
			// view log error in the window log
			LoggerLabel.Text = errorMessage;

			// dump error to log file
			_log.LogError(errorMessage);
		}

		/// <summary>
		/// Appends an ScmFile wrapped in a ConfigurationItem and returns false without adding
		/// anything when the file has no currentdirectory key. The caption is the normalized
		/// repository path. The list change is not pushed to the binding source here, so callers
		/// run ResetBindings afterwards.
		/// </summary>
		private bool AddConfiguration(ScmFile scmFile, bool selectComboBoxItem)
		{
			if (scmFile.Contains("currentdirectory") == false)
			{
				return false;
			}

			ConfigurationItem item = new ConfigurationItem();
			string workDirectoryPath = ScmFileUtils.NormalizePath(scmFile.GetValue("currentdirectory"));
			item.Caption = workDirectoryPath;
			item.FileInformation = scmFile;

			_configurationItems.Add(item);

			if (selectComboBoxItem == true)
			{
				ConfigurationComboBox.SelectedItem = item;
			}

			return true;
		}

		private void ReadConfigurations()
		{
			ScmFilesEnumerator enumerator = new ScmFilesEnumerator();
			IEnumerable<ScmFile> scmFiles = enumerator.Files;

			foreach (ScmFile scmFile in scmFiles)
			{
				// Only files whose type is Mercurial are kept; files for other SCM types in the
				// same enumeration are skipped.
				ScmFileConstants.SCM_TYPE scmType = ScmFileUtils.GetScmType(scmFile);
				if (scmType == ScmFileConstants.SCM_TYPE.Mercurial)
				{
					AddConfiguration(scmFile, false);
				}
			}

			if (ConfigurationComboBox.Items.Count > 0)
			{
				ConfigurationComboBox.SelectedIndex = 0;
			}

			_configurationBindingSource.ResetBindings(true);
		}

		/// <summary>
		/// Removes the selected item from the list and deletes its settings file, whose path is
		/// FileInformation.FileName.
		/// </summary>
		private void RemoveConfigurationButton_Click(object sender, EventArgs e)
		{
			ResetVisibleErrors();

			object item = ConfigurationComboBox.SelectedItem;
			if (item is ConfigurationItem)
			{
				ConfigurationItem configItem = item as ConfigurationItem;
				string workDirectoryPath = configItem.FileInformation.FileName;

				_configurationItems.Remove(configItem);

				File.Delete(workDirectoryPath);

				_configurationBindingSource.ResetBindings(true);

				// Selecting the first remaining item fires SelectedIndexChanged, which reloads the
				// text boxes; when no items remain, nothing fires, so the boxes are cleared
				// directly.
				if (ConfigurationComboBox.Items.Count > 0)
				{
					ConfigurationComboBox.SelectedIndex = 0;
				}
				else
				{
					mercurialRepositoryPathTextBox.Text = string.Empty;
					mercurialExePathTextBox.Text = string.Empty;
				}

				RefreshCommonScmOptions();
			}
		}

		/// <summary>
		/// Copies the text box values into the selected item's ScmFile properties, then rewrites
		/// the whole file: first a # line with the current date and time, then one key=value line
		/// per property. Passing false to StreamWriter truncates the old content. An empty
		/// repository path stops the save and shows a message box rather than the LoggerLabel text.
		/// </summary>
		private void SaveConfigurationButton_Click(object sender, EventArgs e)
		{
			ResetVisibleErrors();

			object item = ConfigurationComboBox.SelectedItem;
			if (item is ConfigurationItem)
			{
				ConfigurationItem configItem = item as ConfigurationItem;

				// check values
				if (string.IsNullOrEmpty(mercurialRepositoryPathTextBox.Text))
				{
					DialogHelper.ShowMessage(Resources.c_msg_CannotEditEmptyRepositoryDirectoryScmConfiguration, null);
					return;
				}

				// update values
				ScmFile scmFile = configItem.FileInformation;
				string workDirectoryPath = scmFile.FileName;
				scmFile.Properties["globalprovider"] = "mercurial";
				scmFile.Properties["scm"] = "mercurial";
				scmFile.Properties["currentdirectory"] = ScmFileUtils.PreparePath(mercurialRepositoryPathTextBox.Text);
				scmFile.Properties["mercurialexe"] = ScmFileUtils.PreparePath(mercurialExePathTextBox.Text);
				configItem.Caption = mercurialRepositoryPathTextBox.Text;

				StreamWriter outputStream = new StreamWriter(workDirectoryPath, false);
				outputStream.WriteLine("#" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
				foreach (KeyValuePair<string, string> parameter in scmFile.Properties)
				{
					outputStream.WriteLine(parameter.Key + "=" + parameter.Value);
				}
				outputStream.Close();

				_configurationBindingSource.ResetBindings(true);

				RefreshCommonScmOptions();
			}
		}

		/// <summary>
		/// Returns true when any item already holds both the given currentdirectory and
		/// mercurialexe values, as checked by ScmFile.ContainsParameterValue; a match on only one
		/// of the two keys does not count. Callers pass paths already run through PreparePath.
		/// </summary>
		private bool IsConfigurationExists(string repositoryPath, string exePath)
		{
			foreach (ConfigurationItem configItem in _configurationItems)
			{
				ScmFile scmFile = configItem.FileInformation;
				if (
					(ScmFile.ContainsParameterValue(scmFile, "currentdirectory", repositoryPath) == true) &&
					(ScmFile.ContainsParameterValue(scmFile, "mercurialexe", exePath) == true)
					)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Validates the repository path, rejects duplicate configurations, writes a new settings
		/// file through FileSettingsHelper, then adds and selects the new item. Example: a
		/// repository path of C:\repo with an empty exe box yields four properties, with
		/// globalprovider and scm set to mercurial, and currentdirectory and mercurialexe set to
		/// the PreparePath results of C:\repo and of the empty string.
		/// </summary>
		private void AddConfigurationButton_Click(object sender, EventArgs e)
		{
			ResetVisibleErrors();

			string repositoryPath = mercurialRepositoryPathTextBox.Text;
			if (string.IsNullOrEmpty(repositoryPath))
			{
				LogUserActionError(c_msg_CannotAddEmptyRepositoryDirectoryScmConfiguration);
				AddConfigurationButton.BackColor = Color.PaleVioletRed;
				return;
			}

			repositoryPath = ScmFileUtils.PreparePath(repositoryPath);
			string exePath = ScmFileUtils.PreparePath(mercurialExePathTextBox.Text);

			if (IsConfigurationExists(repositoryPath, exePath) == true)
			{
				LogUserActionError(c_msg_ConfigurationAlreadyExist);
				AddConfigurationButton.BackColor = Color.PaleVioletRed;
				return;
			}

			Dictionary<string, string> properties = new Dictionary<string, string>();
			properties.Add("globalprovider", "mercurial");
			properties.Add("scm", "mercurial");
			properties.Add("currentdirectory", repositoryPath);
			properties.Add("mercurialexe", exePath);

			string optionsFilePath = FileSettingsHelper.CreateOptionsFileName();

			// If the file cannot be created, the failure goes only to the log file and no item is
			// added.
			if (FileSettingsHelper.CreateOptionsFile(optionsFilePath, properties) == false)
			{
				_log.LogError(string.Format(FileSettingsHelper.CANNOT_CREATE_FILE_MSG, optionsFilePath));
				return;
			}

			// The in-memory properties are taken from the dictionary just written rather than read
			// back from disk.
			ScmFile newScmFile = new ScmFile(optionsFilePath, _log);
			newScmFile.Properties = properties;

			AddConfiguration(newScmFile, true);

			_configurationBindingSource.ResetBindings(true);

			// AddConfiguration appended the item at the end, so selecting the last index after the
			// binding refresh fires SelectedIndexChanged and loads the stored values into the text
			// boxes.
			ConfigurationComboBox.SelectedIndex = (_configurationItems.Count() - 1);

			RefreshCommonScmOptions();
		}

		private void BrowseRepositoryPathButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				mercurialRepositoryPathTextBox.Text = folderBrowserDialog.SelectedPath;
			}
		}

		private void BrowseExeFileButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = Resources.c_file_filter_Executables;
			openFileDialog.FilterIndex = 1;
			openFileDialog.Multiselect = false;

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				mercurialExePathTextBox.Text = openFileDialog.FileName;
			}
		}

		/// <summary>
		/// Loads the selected item's currentdirectory and mercurialexe values, passed through
		/// NormalizePath, into the text boxes; mercurialexe falls back to an empty string when the
		/// key is absent. A sender that is not a ComboBox, or a selection that is not a
		/// ConfigurationItem, is ignored.
		/// </summary>
		private void ConfigurationComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ((sender == null) || ((sender is ComboBox) == false))
			{
				return;
			}

			ComboBox comboBox = sender as ComboBox;

			object item = comboBox.SelectedItem;
			if ((item is ConfigurationItem) == false)
			{
				return;
			}

			ConfigurationItem configItem = item as ConfigurationItem;
			ScmFile scmFile = configItem.FileInformation;

			mercurialRepositoryPathTextBox.Text = ScmFileUtils.NormalizePath(scmFile.GetValue("currentdirectory"));
			mercurialExePathTextBox.Text = ScmFileUtils.NormalizePath(scmFile.GetValue("mercurialexe", string.Empty));
		}

		/// <summary>
		///		Link clicked for the help in mercurial configuration window
		/// </summary>
		/// <param name="sender">Who calls</param>
		/// <param name="e">Arguments</param>
		private void AboutMercurialLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            System.Diagnostics.Process.Start("http://support.ralnerex.com/docs/collaborator/vs-plugin-config");
		}

		/// <summary>
		/// Asks the package's OptionsScmPage to reload its configurations, so the common SCM page
		/// reflects each add, save or remove made here; this depends on
		/// CollaboratorPackage.Instance being set.
		/// </summary>
		private void RefreshCommonScmOptions()
		{
			CollaboratorPackage package = CollaboratorPackage.Instance;
			OptionsScmPage page = package.GetDialogPage<OptionsScmPage>();
			page.RefreshConfigurations();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. An upper split holds the configuration combo box. An editor group
		/// holds a four-row table with the path boxes, browse buttons, the Add/Save/Remove row and
		/// LoggerLabel. A bottom panel holds the help link. Layout stays suspended while children
		/// are added and is resumed at the end.
		/// </summary>
		private void InitializeComponent()
		{
			this._baseSplitContainer = new SplitContainer();
			this._configurationSplitContainer = new SplitContainer();
			this._configurationTableLayoutPanel = new TableLayoutPanel();
			this._configurationLabel = new Label();
			this.ConfigurationComboBox = new ComboBox();
			this.mercurialEditorGroupBox = new GroupBox();
			this.mercurialEditorTableLayoutPanel = new TableLayoutPanel();
			this.mercurialRepositoryPathLabel = new Label();
			this.mercurialExeLabel = new Label();
			this.mercurialRepositoryPathTextBox = new TextBox();
			this.BrowseRepositoryPathButton = new Button();
			this.mercurialExePathTextBox = new TextBox();
			this.BrowseExeFileButton = new Button();
			this.panel2 = new Panel();
			this.mercurialControlsFlowLayoutPanel = new FlowLayoutPanel();
			this.AddConfigurationButton = new Button();
			this.SaveConfigurationButton = new Button();
			this.RemoveConfigurationButton = new Button();
			this.AboutMercurialLinkLabel = new LinkLabel();
			this.LoggerLabel = new Label();
			((ISupportInitialize)(this._baseSplitContainer)).BeginInit();
			this._baseSplitContainer.Panel1.SuspendLayout();
			this._baseSplitContainer.Panel2.SuspendLayout();
			this._baseSplitContainer.SuspendLayout();
			((ISupportInitialize)(this._configurationSplitContainer)).BeginInit();
			this._configurationSplitContainer.Panel1.SuspendLayout();
			this._configurationSplitContainer.Panel2.SuspendLayout();
			this._configurationSplitContainer.SuspendLayout();
			this._configurationTableLayoutPanel.SuspendLayout();
			this.mercurialEditorGroupBox.SuspendLayout();
			this.mercurialEditorTableLayoutPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			this.mercurialControlsFlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// _baseSplitContainer
			//
			this._baseSplitContainer.Dock = DockStyle.Fill;
			this._baseSplitContainer.Location = new Point(0, 0);
			this._baseSplitContainer.Name = "_baseSplitContainer";
			this._baseSplitContainer.Orientation = Orientation.Horizontal;
			this._baseSplitContainer.Panel1.Controls.Add(this._configurationSplitContainer);
			this._baseSplitContainer.Panel2.Controls.Add(this.AboutMercurialLinkLabel);
			this._baseSplitContainer.Panel2.ImeMode = ImeMode.NoControl;
			this._baseSplitContainer.Size = new Size(585, 487);
			this._baseSplitContainer.SplitterDistance = 457;
			this._baseSplitContainer.TabIndex = 0;
			//
			// _configurationSplitContainer
			//
			this._configurationSplitContainer.Dock = DockStyle.Fill;
			this._configurationSplitContainer.Location = new Point(0, 0);
			this._configurationSplitContainer.Name = "_configurationSplitContainer";
			this._configurationSplitContainer.Orientation = Orientation.Horizontal;
			this._configurationSplitContainer.Panel1.Controls.Add(this._configurationTableLayoutPanel);
			this._configurationSplitContainer.Panel1MinSize = 30;
			this._configurationSplitContainer.Panel2.Controls.Add(this.mercurialEditorGroupBox);
			this._configurationSplitContainer.Panel2MinSize = 30;
			this._configurationSplitContainer.Size = new Size(585, 457);
			this._configurationSplitContainer.SplitterDistance = 40;
			this._configurationSplitContainer.TabIndex = 0;
			//
			// _configurationTableLayoutPanel
			//
			this._configurationTableLayoutPanel.ColumnCount = 2;
			this._configurationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
			this._configurationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this._configurationTableLayoutPanel.Controls.Add(this._configurationLabel, 0, 0);
			this._configurationTableLayoutPanel.Controls.Add(this.ConfigurationComboBox, 1, 0);
			this._configurationTableLayoutPanel.Dock = DockStyle.Fill;
			this._configurationTableLayoutPanel.Location = new Point(0, 0);
			this._configurationTableLayoutPanel.Name = "_configurationTableLayoutPanel";
			this._configurationTableLayoutPanel.RowCount = 1;
			this._configurationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this._configurationTableLayoutPanel.Size = new Size(585, 40);
			this._configurationTableLayoutPanel.TabIndex = 1;
			//
			// _configurationLabel
			//
			this._configurationLabel.Dock = DockStyle.Top;
			this._configurationLabel.Location = new Point(3, 0);
			this._configurationLabel.Name = "_configurationLabel";
			this._configurationLabel.Size = new Size(84, 28);
			this._configurationLabel.TabIndex = 0;
			this._configurationLabel.Text = "Configuration:";
			this._configurationLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// ConfigurationComboBox
			//
			this.ConfigurationComboBox.Dock = DockStyle.Fill;
			this.ConfigurationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ConfigurationComboBox.FormattingEnabled = true;
			this.ConfigurationComboBox.Location = new Point(93, 3);
			this.ConfigurationComboBox.Name = "ConfigurationComboBox";
			this.ConfigurationComboBox.Size = new Size(489, 21);
			this.ConfigurationComboBox.TabIndex = 1;
			//
			// mercurialEditorGroupBox
			//
			this.mercurialEditorGroupBox.Controls.Add(this.mercurialEditorTableLayoutPanel);
			this.mercurialEditorGroupBox.Dock = DockStyle.Fill;
			this.mercurialEditorGroupBox.Location = new Point(0, 0);
			this.mercurialEditorGroupBox.Name = "mercurialEditorGroupBox";
			this.mercurialEditorGroupBox.Size = new Size(585, 413);
			this.mercurialEditorGroupBox.TabIndex = 2;
			this.mercurialEditorGroupBox.TabStop = false;
			this.mercurialEditorGroupBox.Text = "Editor";
			//
			// mercurialEditorTableLayoutPanel
			//
			this.mercurialEditorTableLayoutPanel.ColumnCount = 3;
			this.mercurialEditorTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
			this.mercurialEditorTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.mercurialEditorTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.mercurialRepositoryPathLabel, 0, 0);
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.mercurialExeLabel, 0, 1);
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.mercurialRepositoryPathTextBox, 1, 0);
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.BrowseRepositoryPathButton, 2, 0);
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.mercurialExePathTextBox, 1, 1);
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.BrowseExeFileButton, 2, 1);
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.panel2, 1, 2);
			this.mercurialEditorTableLayoutPanel.Controls.Add(this.LoggerLabel, 0, 3);
			this.mercurialEditorTableLayoutPanel.Dock = DockStyle.Fill;
			this.mercurialEditorTableLayoutPanel.Location = new Point(3, 16);
			this.mercurialEditorTableLayoutPanel.Name = "mercurialEditorTableLayoutPanel";
			this.mercurialEditorTableLayoutPanel.RowCount = 4;
			this.mercurialEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
			this.mercurialEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
			this.mercurialEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
			this.mercurialEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.mercurialEditorTableLayoutPanel.Size = new Size(579, 394);
			this.mercurialEditorTableLayoutPanel.TabIndex = 0;
			//
			// mercurialRepositoryPathLabel
			//
			this.mercurialRepositoryPathLabel.Dock = DockStyle.Top;
			this.mercurialRepositoryPathLabel.Location = new Point(3, 0);
			this.mercurialRepositoryPathLabel.Name = "mercurialRepositoryPathLabel";
			this.mercurialRepositoryPathLabel.Size = new Size(89, 22);
			this.mercurialRepositoryPathLabel.TabIndex = 0;
			this.mercurialRepositoryPathLabel.Text = "Repository Path:";
			this.mercurialRepositoryPathLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// mercurialExeLabel
			//
			this.mercurialExeLabel.Dock = DockStyle.Top;
			this.mercurialExeLabel.Location = new Point(3, 27);
			this.mercurialExeLabel.Name = "mercurialExeLabel";
			this.mercurialExeLabel.Size = new Size(89, 22);
			this.mercurialExeLabel.TabIndex = 1;
			this.mercurialExeLabel.Text = "Mercurial Exe:";
			this.mercurialExeLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// mercurialRepositoryPathTextBox
			//
			this.mercurialRepositoryPathTextBox.Dock = DockStyle.Top;
			this.mercurialRepositoryPathTextBox.Location = new Point(95, 1);
			this.mercurialRepositoryPathTextBox.Margin = new Padding(0, 1, 0, 8);
			this.mercurialRepositoryPathTextBox.Name = "mercurialRepositoryPathTextBox";
			this.mercurialRepositoryPathTextBox.Size = new Size(414, 20);
			this.mercurialRepositoryPathTextBox.TabIndex = 4;
			//
			// BrowseRepositoryPathButton
			//
			this.BrowseRepositoryPathButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BrowseRepositoryPathButton.Location = new Point(517, 0);
			this.BrowseRepositoryPathButton.Margin = new Padding(8, 0, 0, 0);
			this.BrowseRepositoryPathButton.Name = "BrowseRepositoryPathButton";
			this.BrowseRepositoryPathButton.Size = new Size(62, 22);
			this.BrowseRepositoryPathButton.TabIndex = 2;
			this.BrowseRepositoryPathButton.Text = "Browse";
			this.BrowseRepositoryPathButton.UseVisualStyleBackColor = true;
			this.BrowseRepositoryPathButton.Click += new EventHandler(this.BrowseRepositoryPathButton_Click);
			//
			// mercurialExePathTextBox
			//
			this.mercurialExePathTextBox.Dock = DockStyle.Top;
			this.mercurialExePathTextBox.Location = new Point(95, 28);
			this.mercurialExePathTextBox.Margin = new Padding(0, 1, 0, 8);
			this.mercurialExePathTextBox.Name = "mercurialExePathTextBox";
			this.mercurialExePathTextBox.Size = new Size(414, 20);
			this.mercurialExePathTextBox.TabIndex = 5;
			//
			// BrowseExeFileButton
			//
			this.BrowseExeFileButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.BrowseExeFileButton.Location = new Point(517, 27);
			this.BrowseExeFileButton.Margin = new Padding(8, 0, 0, 0);
			this.BrowseExeFileButton.Name = "BrowseExeFileButton";
			this.BrowseExeFileButton.Size = new Size(62, 22);
			this.BrowseExeFileButton.TabIndex = 3;
			this.BrowseExeFileButton.Text = "Browse";
			this.BrowseExeFileButton.UseVisualStyleBackColor = true;
			this.BrowseExeFileButton.Click += new EventHandler(this.BrowseExeFileButton_Click);
			//
			// panel2
			//
			this.mercurialEditorTableLayoutPanel.SetColumnSpan(this.panel2, 2);
			this.panel2.Controls.Add(this.mercurialControlsFlowLayoutPanel);
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new Point(95, 54);
			this.panel2.Margin = new Padding(0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(484, 27);
			this.panel2.TabIndex = 6;
			//
			// mercurialControlsFlowLayoutPanel
			//
			this.mercurialControlsFlowLayoutPanel.Controls.Add(this.AddConfigurationButton);
			this.mercurialControlsFlowLayoutPanel.Controls.Add(this.SaveConfigurationButton);
			this.mercurialControlsFlowLayoutPanel.Controls.Add(this.RemoveConfigurationButton);
			this.mercurialControlsFlowLayoutPanel.Dock = DockStyle.Right;
			this.mercurialControlsFlowLayoutPanel.Location = new Point(283, 0);
			this.mercurialControlsFlowLayoutPanel.Margin = new Padding(0);
			this.mercurialControlsFlowLayoutPanel.Name = "mercurialControlsFlowLayoutPanel";
			this.mercurialControlsFlowLayoutPanel.Size = new Size(201, 27);
			this.mercurialControlsFlowLayoutPanel.TabIndex = 3;
			//
			// AddConfigurationButton
			//
			this.AddConfigurationButton.Location = new Point(0, 0);
			this.AddConfigurationButton.Margin = new Padding(0);
			this.AddConfigurationButton.Name = "AddConfigurationButton";
			this.AddConfigurationButton.Size = new Size(62, 22);
			this.AddConfigurationButton.TabIndex = 0;
			this.AddConfigurationButton.Text = "Add";
			this.AddConfigurationButton.UseVisualStyleBackColor = true;
			this.AddConfigurationButton.Click += new EventHandler(this.AddConfigurationButton_Click);
			//
			// SaveConfigurationButton
			//
			this.SaveConfigurationButton.Location = new Point(69, 0);
			this.SaveConfigurationButton.Margin = new Padding(7, 0, 7, 0);
			this.SaveConfigurationButton.Name = "SaveConfigurationButton";
			this.SaveConfigurationButton.Size = new Size(62, 22);
			this.SaveConfigurationButton.TabIndex = 1;
			this.SaveConfigurationButton.Text = "Save";
			this.SaveConfigurationButton.UseVisualStyleBackColor = true;
			this.SaveConfigurationButton.Click += new EventHandler(this.SaveConfigurationButton_Click);
			//
			// RemoveConfigurationButton
			//
			this.RemoveConfigurationButton.Location = new Point(138, 0);
			this.RemoveConfigurationButton.Margin = new Padding(0);
			this.RemoveConfigurationButton.Name = "RemoveConfigurationButton";
			this.RemoveConfigurationButton.Size = new Size(62, 22);
			this.RemoveConfigurationButton.TabIndex = 2;
			this.RemoveConfigurationButton.Text = "Remove";
			this.RemoveConfigurationButton.UseVisualStyleBackColor = true;
			this.RemoveConfigurationButton.Click += new EventHandler(this.RemoveConfigurationButton_Click);
			//
			// AboutMercurialLinkLabel
			//
			this.AboutMercurialLinkLabel.AutoSize = true;
			this.AboutMercurialLinkLabel.Dock = DockStyle.Bottom;
			this.AboutMercurialLinkLabel.Location = new Point(0, 13);
			this.AboutMercurialLinkLabel.Name = "AboutMercurialLinkLabel";
			this.AboutMercurialLinkLabel.Size = new Size(122, 13);
			this.AboutMercurialLinkLabel.TabIndex = 2;
			this.AboutMercurialLinkLabel.TabStop = true;
			this.AboutMercurialLinkLabel.Text = "About Mercurial Settings";
			this.AboutMercurialLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.AboutMercurialLinkLabel_LinkClicked);
			//
			// LoggerLabel
			//
			this.mercurialEditorTableLayoutPanel.SetColumnSpan(this.LoggerLabel, 2);
			this.LoggerLabel.Dock = DockStyle.Top;
			this.LoggerLabel.Location = new Point(3, 81);
			this.LoggerLabel.Name = "LoggerLabel";
			this.LoggerLabel.Size = new Size(503, 46);
			this.LoggerLabel.TabIndex = 7;
			//
			// OptionsMercurialPageWindow
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._baseSplitContainer);
			this.Name = "OptionsMercurialPageWindow";
			this.Size = new Size(585, 487);
			this._baseSplitContainer.Panel1.ResumeLayout(false);
			this._baseSplitContainer.Panel2.ResumeLayout(false);
			this._baseSplitContainer.Panel2.PerformLayout();
			((ISupportInitialize)(this._baseSplitContainer)).EndInit();
			this._baseSplitContainer.ResumeLayout(false);
			this._configurationSplitContainer.Panel1.ResumeLayout(false);
			this._configurationSplitContainer.Panel2.ResumeLayout(false);
			((ISupportInitialize)(this._configurationSplitContainer)).EndInit();
			this._configurationSplitContainer.ResumeLayout(false);
			this._configurationTableLayoutPanel.ResumeLayout(false);
			this.mercurialEditorGroupBox.ResumeLayout(false);
			this.mercurialEditorTableLayoutPanel.ResumeLayout(false);
			this.mercurialEditorTableLayoutPanel.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.mercurialControlsFlowLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
