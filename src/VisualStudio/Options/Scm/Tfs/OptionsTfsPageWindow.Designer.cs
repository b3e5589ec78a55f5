namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Tfs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Api.Utils.ScmFiles;
    using Common;
    using Api.Log;
    using System.ComponentModel;
    using System.Windows.Forms;
    using RalneRex.Collaborator.SCM.TFS;
    using System.Drawing;
    using System.Diagnostics;
    using RalneRex.Collaborator.SDK;

    public partial class OptionsTfsPageWindow : UserControl
    {
        private Logger _log;

        private static string c_msg_CannotAddEmptyServerUrlScmConfiguration = "Cannot add an empty SCM configuration." + Environment.NewLine + "ServerURL must be specified.";
        private static string c_msg_ConfigurationAlreadyExist = "TFS configuration with such parameters already exist." + Environment.NewLine + "To create a new configuration please specify unique parameters.";

        private bool AddConfiguration(ScmFile scmFile, bool selectComboBoxItem)
        {
            if (!scmFile.Contains("tfscollection"))
            {
                return false;
            }

            ConfigurationItem item = new ConfigurationItem();
            string newCaption = scmFile.GetValue("tfscollection");
            item.Caption = ScmFileUtils.NormalizeUrl(newCaption);
            item.FileInformation = scmFile;
            _configurationItems.Add(item);

            if (selectComboBoxItem)
            {
                ConfigurationComboBox.SelectedItem = item;
            }

            return true;
        }

		#region ComboBox items

		private BindingSource _configurationBindingSource = new BindingSource();
		private List<ConfigurationItem> _configurationItems = new List<ConfigurationItem>();

		private class ConfigurationItem
		{
			public string Caption { get; set; }

			public ScmFile FileInformation { get; set; }
		}
		#endregion

		public OptionsTfsPageWindow()
		{
			InitializeComponent();

			_log = new Logger(GetType());

			ConfigurationComboBox.SelectedIndexChanged += ConfigurationComboBox_SelectedIndexChanged;

			//Read options form opt files
			foreach (ScmFile scmFile in new ScmFilesEnumerator().Files)
			{
				if (ScmFileUtils.GetScmType(scmFile) == ScmFileConstants.SCM_TYPE.TFS)
				{
					AddConfiguration(scmFile, false);
				}
			}

			if (ConfigurationComboBox.Items.Count > 0)
			{
				ConfigurationComboBox.SelectedIndex = 0;
			}

			_configurationBindingSource.DataSource = _configurationItems;
			ConfigurationComboBox.DisplayMember = "Caption";
			ConfigurationComboBox.DataSource = _configurationBindingSource;
		}

		public OptionsTfsPage OptionPage
		{
			get;
			set;
		}

		public void Initialize()
		{
			if (OptionPage != null)
			{
				showCurrentUserChangesCheckBox.Checked = OptionPage.ShowOnlyCurrentUserData;
			}
		}

        private void verifyCredentials(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new Exception(Resources.c_error_ServerUrlEmpty);
            }

            url = url.Replace(" ", "%20");
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                throw new Exception(Resources.c_error_ServerUrlInvalid);
            }
        }

		private void ResetVisibleErrors()
		{
			LoggerLabel.Text = string.Empty;
			AddConfigurationButton.BackColor = SystemColors.Control;
		}

		private void LogUserActionError(string errorMessage)
		{
			LoggerLabel.Text = errorMessage;
			_log.LogError(errorMessage);
		}

		private bool IsConfigurationExists(string repositoryPath, string localRepositoryPath)
		{
			foreach (var configItem in _configurationItems)
			{
				ScmFile scmFile = configItem.FileInformation;
				if (ScmFile.ContainsParameterValue(scmFile, "tfscollection", repositoryPath) &&
					ScmFile.ContainsParameterValue(scmFile, "currentdirectory", localRepositoryPath))
				{
					return true;
				}
			}

			return false;
		}

		private void RemoveConfigurationButton_Click(object sender, EventArgs e)
		{
			ResetVisibleErrors();
			object itemObject = ConfigurationComboBox.SelectedItem;
			if (itemObject is ConfigurationItem == false)
			{
				return;
			}
			var item = itemObject as ConfigurationItem;
			string filepath = item.FileInformation.FileName;
			_configurationItems.Remove(item);
			System.IO.File.Delete(filepath);

			_configurationBindingSource.ResetBindings(true);
			if (ConfigurationComboBox.Items.Count > 0)
			{
				ConfigurationComboBox.SelectedIndex = 0;
			}
			else
			{
				tfsEditorServerUrlTextBox.Text = string.Empty;
				tfsLocalPathTextBox.Text = string.Empty;
			}

			RefreshCommonScmOptions();
		}

		private void SaveConfigurationButton_Click(object sender, EventArgs e)
		{
			ResetVisibleErrors();
			object itemObject = ConfigurationComboBox.SelectedItem;
			if (itemObject is ConfigurationItem == false)
			{
				return;
			}
			var item = itemObject as ConfigurationItem;
			if (string.IsNullOrEmpty(tfsEditorServerUrlTextBox.Text))
			{
				DialogHelper.ShowMessage(Resources.c_msg_CannotEditEmptyServerUrlScmConfiguration, null);
				return;
			}
			ScmFile file = item.FileInformation;
			string filePath = file.FileName;

			file.Properties["globalprovider"] = "tfs";
			file.Properties["scm"] = "tfs";
			file.Properties["tfscollection"] = tfsEditorServerUrlTextBox.Text;
			file.Properties["currentdirectory"] = ScmFileUtils.PreparePath(tfsLocalPathTextBox.Text);
			item.Caption = tfsEditorServerUrlTextBox.Text;

			System.IO.StreamWriter writer = new System.IO.StreamWriter(filePath, false);

			writer.WriteLine("#" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
			foreach (KeyValuePair<string, string> parameter in file.Properties)
			{
				writer.WriteLine(parameter.Key + "=" + parameter.Value);
			}
			writer.Close();

			ConfigurationComboBox.SelectedItem = item;
			_configurationBindingSource.ResetBindings(true);
			RefreshCommonScmOptions();
		}

		private void AddConfigurationButton_Click(object sender, EventArgs e)
		{
			ResetVisibleErrors();
			string repositoryPath = tfsEditorServerUrlTextBox.Text;
			if (string.IsNullOrEmpty(repositoryPath))
			{
				LogUserActionError(c_msg_CannotAddEmptyServerUrlScmConfiguration);
				AddConfigurationButton.BackColor = Color.PaleVioletRed;
				return;
			}

			string localRepositoryPath = ScmFileUtils.PreparePath(tfsLocalPathTextBox.Text);
			if (IsConfigurationExists(repositoryPath, localRepositoryPath))
			{
				LogUserActionError(c_msg_ConfigurationAlreadyExist);
				AddConfigurationButton.BackColor = Color.PaleVioletRed;
				return;
			}

			Dictionary<string, string> parameters = new Dictionary<string, string>();

			parameters.Add("globalprovider", "tfs");
			parameters.Add("scm", "tfs");
			parameters.Add("tfscollection", repositoryPath);
			parameters.Add("currentdirectory", localRepositoryPath);

			string fileName = FileSettingsHelper.CreateOptionsFileName();
			if (!FileSettingsHelper.CreateOptionsFile(fileName, parameters))
			{
				_log.LogError(String.Format(FileSettingsHelper.CANNOT_CREATE_FILE_MSG, fileName));
				return;
			}
			ScmFile file = new ScmFile(fileName, _log);
			file.Properties = parameters;

			AddConfiguration(file, true);

			_configurationBindingSource.ResetBindings(true);

			ConfigurationComboBox.SelectedIndex = _configurationItems.Count() - 1; ;
			RefreshCommonScmOptions();
		}

		private bool IsTfsOnlineUrl(string fullUrl)
		{
			return TfsConnector.VerifyAuthentication(fullUrl);
		}

		private bool IsTfsUrl(string fullUrl)
		{
			int lastSlashPosition = fullUrl.LastIndexOf('/');
			if (lastSlashPosition < 1) //exclude http:// or https://... 
			{
				return false;
			}

			string baseUrl = fullUrl.Substring(0, lastSlashPosition);
			string collectionName = fullUrl.Substring(lastSlashPosition + 1);

			bool authenticated = TfsConnector.VerifyAuthentication(baseUrl);
			if (authenticated == false)
			{
				return false;
			}
			var vcServer = TfsConnector.GetCollectionVersionControlServer(baseUrl, collectionName, false);
			if (vcServer == null)
			{
				return false;
			}
			return true;
		}

		private bool IsTfsUrlAcceptable(string fullUrl)
		{
			verifyCredentials(fullUrl);

			if (IsTfsOnlineUrl(fullUrl))
			{
				return true;
			}

			if (IsTfsUrl(fullUrl))
			{
				return true;
			}

			return false;
		}

        private void TestConnectionButton_Click(object sender, EventArgs e)
		{
			ResetVisibleErrors();
			TestConnectionButton.BackColor = Color.PaleVioletRed;
			try
			{
				if (IsTfsUrlAcceptable(tfsEditorServerUrlTextBox.Text))
				{
					TestConnectionButton.BackColor = Color.PaleGreen;
					LastSuccessfulLabel.Text = string.Format(Resources.c_label_LastRequestTime, DateTime.Now.ToString());
				}
				else
				{
					TestConnectionButton.BackColor = Color.PaleVioletRed;
				}
			}
			catch (Exception exception)
			{
				_log.LogException(exception);
				TestConnectionButton.BackColor = Color.PaleVioletRed;
				LastSuccessfulLabel.Text = string.Format(Resources.c_error_GenericConnectionError, exception.Message);
			}
		}

        private void ChooseLocalPathButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog findFolderDialog = new FolderBrowserDialog();
			if (findFolderDialog.ShowDialog() == DialogResult.OK)
			{
				tfsLocalPathTextBox.Text = findFolderDialog.SelectedPath;
			}
		}

		private void ConfigurationComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (sender == null || sender is ComboBox == false)
			{
				return;
			}

			object itemObject = (sender as ComboBox).SelectedItem;
			if (itemObject is ConfigurationItem == false)
			{
				return;
			}

			ScmFile file = (itemObject as ConfigurationItem).FileInformation;

			string repositoryPath = ScmFileUtils.NormalizeUrl(file.GetValue("tfscollection"));
			tfsEditorServerUrlTextBox.Text = repositoryPath;

			tfsLocalPathTextBox.Text = ScmFileUtils.NormalizePath(file.GetValue("currentdirectory", string.Empty));
		}

		private void AboutTFSLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://support.example/docs/vs-plugin-config");
		}

		private void RefreshCommonScmOptions()
		{
			CollaboratorPackage.Instance.GetDialogPage<OptionsScmPage>().RefreshConfigurations();
		}

		private void showCurrentUserChangesCheckBox_CheckStateChanged(object sender, EventArgs e)
		{
			if (OptionPage == null || sender is CheckBox == false)
			{
				return;
			}
			var checkbox = sender as CheckBox;
			OptionPage.ShowOnlyCurrentUserData = checkbox.Checked;
		}
    }

    partial class OptionsTfsPageWindow
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._baseSplitContainer = new System.Windows.Forms.SplitContainer();
            this._configurationSplitContainer = new System.Windows.Forms.SplitContainer();
            this.topTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.showOnlyCurrentUserTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.showCurrentUserChangesCheckBox = new System.Windows.Forms.CheckBox();
            this.showCurrentUserChangesLabel = new System.Windows.Forms.Label();
            this.configurationTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tfsConfigurationLabel = new System.Windows.Forms.Label();
            this.ConfigurationComboBox = new System.Windows.Forms.ComboBox();
            this.tfsEditorGroupBox = new System.Windows.Forms.GroupBox();
            this.tfsEditorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.serverUrlLabel = new System.Windows.Forms.Label();
            this.tfsEditorServerUrlTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tfsChooseLocalPathTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tfsLocalPathTextBox = new System.Windows.Forms.TextBox();
            this.ChooseLocalPathButton = new System.Windows.Forms.Button();
            this.tfsControlsPanel = new System.Windows.Forms.Panel();
            this.TfsTestConnectionFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.TestConnectionButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.AddConfigurationButton = new System.Windows.Forms.Button();
            this.SaveConfigurationButton = new System.Windows.Forms.Button();
            this.RemoveConfigurationButton = new System.Windows.Forms.Button();
            this.LastSuccessfulLabel = new System.Windows.Forms.Label();
            this.LoggerLabel = new System.Windows.Forms.Label();
            this.AboutTFSLinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this._baseSplitContainer)).BeginInit();
            this._baseSplitContainer.Panel1.SuspendLayout();
            this._baseSplitContainer.Panel2.SuspendLayout();
            this._baseSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._configurationSplitContainer)).BeginInit();
            this._configurationSplitContainer.Panel1.SuspendLayout();
            this._configurationSplitContainer.Panel2.SuspendLayout();
            this._configurationSplitContainer.SuspendLayout();
            this.topTableLayoutPanel.SuspendLayout();
            this.showOnlyCurrentUserTableLayoutPanel.SuspendLayout();
            this.configurationTableLayoutPanel.SuspendLayout();
            this.tfsEditorGroupBox.SuspendLayout();
            this.tfsEditorTableLayoutPanel.SuspendLayout();
            this.tfsChooseLocalPathTableLayoutPanel.SuspendLayout();
            this.tfsControlsPanel.SuspendLayout();
            this.TfsTestConnectionFlowLayoutPanel.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _baseSplitContainer
            // 
            this._baseSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._baseSplitContainer.Location = new System.Drawing.Point(0, 0);
            this._baseSplitContainer.Name = "_baseSplitContainer";
            this._baseSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _baseSplitContainer.Panel1
            // 
            this._baseSplitContainer.Panel1.Controls.Add(this._configurationSplitContainer);
            // 
            // _baseSplitContainer.Panel2
            // 
            this._baseSplitContainer.Panel2.Controls.Add(this.AboutTFSLinkLabel);
            this._baseSplitContainer.Size = new System.Drawing.Size(713, 500);
            this._baseSplitContainer.SplitterDistance = 469;
            this._baseSplitContainer.TabIndex = 0;
            // 
            // _configurationSplitContainer
            // 
            this._configurationSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._configurationSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._configurationSplitContainer.IsSplitterFixed = true;
            this._configurationSplitContainer.Location = new System.Drawing.Point(0, 0);
            this._configurationSplitContainer.Name = "_configurationSplitContainer";
            this._configurationSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _configurationSplitContainer.Panel1
            // 
            this._configurationSplitContainer.Panel1.Controls.Add(this.topTableLayoutPanel);
            this._configurationSplitContainer.Panel1MinSize = 50;
            // 
            // _configurationSplitContainer.Panel2
            // 
            this._configurationSplitContainer.Panel2.Controls.Add(this.tfsEditorGroupBox);
            this._configurationSplitContainer.Panel2MinSize = 30;
            this._configurationSplitContainer.Size = new System.Drawing.Size(713, 469);
            this._configurationSplitContainer.SplitterDistance = 65;
            this._configurationSplitContainer.TabIndex = 0;
            // 
            // topTableLayoutPanel
            // 
            this.topTableLayoutPanel.ColumnCount = 1;
            this.topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.topTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.topTableLayoutPanel.Controls.Add(this.showOnlyCurrentUserTableLayoutPanel, 0, 0);
            this.topTableLayoutPanel.Controls.Add(this.configurationTableLayoutPanel, 0, 1);
            this.topTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.topTableLayoutPanel.Name = "topTableLayoutPanel";
            this.topTableLayoutPanel.RowCount = 2;
            this.topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.topTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.topTableLayoutPanel.Size = new System.Drawing.Size(713, 65);
            this.topTableLayoutPanel.TabIndex = 2;
            // 
            // showOnlyCurrentUserTableLayoutPanel
            // 
            this.showOnlyCurrentUserTableLayoutPanel.ColumnCount = 2;
            this.showOnlyCurrentUserTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.showOnlyCurrentUserTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.showOnlyCurrentUserTableLayoutPanel.Controls.Add(this.showCurrentUserChangesCheckBox, 1, 0);
            this.showOnlyCurrentUserTableLayoutPanel.Controls.Add(this.showCurrentUserChangesLabel, 0, 0);
            this.showOnlyCurrentUserTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.showOnlyCurrentUserTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.showOnlyCurrentUserTableLayoutPanel.Name = "showOnlyCurrentUserTableLayoutPanel";
            this.showOnlyCurrentUserTableLayoutPanel.RowCount = 1;
            this.showOnlyCurrentUserTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.showOnlyCurrentUserTableLayoutPanel.Size = new System.Drawing.Size(707, 26);
            this.showOnlyCurrentUserTableLayoutPanel.TabIndex = 2;
            // 
            // showCurrentUserChangesCheckBox
            // 
            this.showCurrentUserChangesCheckBox.AutoSize = true;
            this.showCurrentUserChangesCheckBox.Location = new System.Drawing.Point(133, 4);
            this.showCurrentUserChangesCheckBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this.showCurrentUserChangesCheckBox.Name = "showCurrentUserChangesCheckBox";
            this.showCurrentUserChangesCheckBox.Size = new System.Drawing.Size(262, 17);
            this.showCurrentUserChangesCheckBox.TabIndex = 0;
            this.showCurrentUserChangesCheckBox.Text = "Show shelvesets/changesets only for current user";
            this.showCurrentUserChangesCheckBox.UseVisualStyleBackColor = true;
            this.showCurrentUserChangesCheckBox.CheckStateChanged += new System.EventHandler(this.showCurrentUserChangesCheckBox_CheckStateChanged);
            // 
            // showCurrentUserChangesLabel
            // 
            this.showCurrentUserChangesLabel.Location = new System.Drawing.Point(3, 4);
            this.showCurrentUserChangesLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.showCurrentUserChangesLabel.Name = "showCurrentUserChangesLabel";
            this.showCurrentUserChangesLabel.Size = new System.Drawing.Size(124, 22);
            this.showCurrentUserChangesLabel.TabIndex = 1;
            this.showCurrentUserChangesLabel.Text = "Show user changes only:";
            // 
            // configurationTableLayoutPanel
            // 
            this.configurationTableLayoutPanel.ColumnCount = 2;
            this.configurationTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.configurationTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.configurationTableLayoutPanel.Controls.Add(this.tfsConfigurationLabel, 0, 0);
            this.configurationTableLayoutPanel.Controls.Add(this.ConfigurationComboBox, 1, 0);
            this.configurationTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.configurationTableLayoutPanel.Location = new System.Drawing.Point(3, 35);
            this.configurationTableLayoutPanel.Name = "configurationTableLayoutPanel";
            this.configurationTableLayoutPanel.RowCount = 1;
            this.configurationTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.configurationTableLayoutPanel.Size = new System.Drawing.Size(707, 27);
            this.configurationTableLayoutPanel.TabIndex = 1;
            // 
            // tfsConfigurationLabel
            // 
            this.tfsConfigurationLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tfsConfigurationLabel.Location = new System.Drawing.Point(3, 0);
            this.tfsConfigurationLabel.Name = "tfsConfigurationLabel";
            this.tfsConfigurationLabel.Size = new System.Drawing.Size(124, 22);
            this.tfsConfigurationLabel.TabIndex = 0;
            this.tfsConfigurationLabel.Text = "Configuration:";
            this.tfsConfigurationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ConfigurationComboBox
            // 
            this.ConfigurationComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfigurationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConfigurationComboBox.Location = new System.Drawing.Point(133, 3);
            this.ConfigurationComboBox.Name = "ConfigurationComboBox";
            this.ConfigurationComboBox.Size = new System.Drawing.Size(571, 21);
            this.ConfigurationComboBox.TabIndex = 1;
            // 
            // tfsEditorGroupBox
            // 
            this.tfsEditorGroupBox.Controls.Add(this.tfsEditorTableLayoutPanel);
            this.tfsEditorGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tfsEditorGroupBox.Location = new System.Drawing.Point(0, 0);
            this.tfsEditorGroupBox.Name = "tfsEditorGroupBox";
            this.tfsEditorGroupBox.Size = new System.Drawing.Size(713, 400);
            this.tfsEditorGroupBox.TabIndex = 3;
            this.tfsEditorGroupBox.TabStop = false;
            this.tfsEditorGroupBox.Text = "Editor";
            // 
            // tfsEditorTableLayoutPanel
            // 
            this.tfsEditorTableLayoutPanel.ColumnCount = 2;
            this.tfsEditorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.tfsEditorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tfsEditorTableLayoutPanel.Controls.Add(this.serverUrlLabel, 0, 0);
            this.tfsEditorTableLayoutPanel.Controls.Add(this.tfsEditorServerUrlTextBox, 1, 0);
            this.tfsEditorTableLayoutPanel.Controls.Add(this.label1, 0, 1);
            this.tfsEditorTableLayoutPanel.Controls.Add(this.tfsChooseLocalPathTableLayoutPanel, 1, 1);
            this.tfsEditorTableLayoutPanel.Controls.Add(this.tfsControlsPanel, 0, 2);
            this.tfsEditorTableLayoutPanel.Controls.Add(this.LastSuccessfulLabel, 0, 3);
            this.tfsEditorTableLayoutPanel.Controls.Add(this.LoggerLabel, 0, 4);
            this.tfsEditorTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tfsEditorTableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.tfsEditorTableLayoutPanel.Name = "tfsEditorTableLayoutPanel";
            this.tfsEditorTableLayoutPanel.RowCount = 5;
            this.tfsEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tfsEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tfsEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tfsEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tfsEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tfsEditorTableLayoutPanel.Size = new System.Drawing.Size(707, 381);
            this.tfsEditorTableLayoutPanel.TabIndex = 0;
            // 
            // serverUrlLabel
            // 
            this.serverUrlLabel.Location = new System.Drawing.Point(3, 0);
            this.serverUrlLabel.Name = "serverUrlLabel";
            this.serverUrlLabel.Size = new System.Drawing.Size(66, 22);
            this.serverUrlLabel.TabIndex = 0;
            this.serverUrlLabel.Text = "Server URL:";
            this.serverUrlLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tfsEditorServerUrlTextBox
            // 
            this.tfsEditorServerUrlTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.tfsEditorServerUrlTextBox.Location = new System.Drawing.Point(95, 1);
            this.tfsEditorServerUrlTextBox.Margin = new System.Windows.Forms.Padding(0, 1, 0, 8);
            this.tfsEditorServerUrlTextBox.Name = "tfsEditorServerUrlTextBox";
            this.tfsEditorServerUrlTextBox.Size = new System.Drawing.Size(612, 20);
            this.tfsEditorServerUrlTextBox.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(3, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 22);
            this.label1.TabIndex = 14;
            this.label1.Text = "Local Path:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tfsChooseLocalPathTableLayoutPanel
            // 
            this.tfsChooseLocalPathTableLayoutPanel.ColumnCount = 2;
            this.tfsChooseLocalPathTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tfsChooseLocalPathTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tfsChooseLocalPathTableLayoutPanel.Controls.Add(this.tfsLocalPathTextBox, 0, 0);
            this.tfsChooseLocalPathTableLayoutPanel.Controls.Add(this.ChooseLocalPathButton, 1, 0);
            this.tfsChooseLocalPathTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tfsChooseLocalPathTableLayoutPanel.Location = new System.Drawing.Point(95, 27);
            this.tfsChooseLocalPathTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tfsChooseLocalPathTableLayoutPanel.Name = "tfsChooseLocalPathTableLayoutPanel";
            this.tfsChooseLocalPathTableLayoutPanel.RowCount = 1;
            this.tfsChooseLocalPathTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tfsChooseLocalPathTableLayoutPanel.Size = new System.Drawing.Size(612, 27);
            this.tfsChooseLocalPathTableLayoutPanel.TabIndex = 11;
            // 
            // tfsLocalPathTextBox
            // 
            this.tfsLocalPathTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.tfsLocalPathTextBox.Location = new System.Drawing.Point(0, 1);
            this.tfsLocalPathTextBox.Margin = new System.Windows.Forms.Padding(0, 1, 0, 8);
            this.tfsLocalPathTextBox.Name = "tfsLocalPathTextBox";
            this.tfsLocalPathTextBox.Size = new System.Drawing.Size(542, 20);
            this.tfsLocalPathTextBox.TabIndex = 0;
            // 
            // ChooseLocalPathButton
            // 
            this.ChooseLocalPathButton.Location = new System.Drawing.Point(550, 0);
            this.ChooseLocalPathButton.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.ChooseLocalPathButton.Name = "ChooseLocalPathButton";
            this.ChooseLocalPathButton.Size = new System.Drawing.Size(62, 22);
            this.ChooseLocalPathButton.TabIndex = 1;
            this.ChooseLocalPathButton.Text = "Browse";
            this.ChooseLocalPathButton.UseVisualStyleBackColor = true;
            this.ChooseLocalPathButton.Click += new System.EventHandler(this.ChooseLocalPathButton_Click);
            // 
            // tfsControlsPanel
            // 
            this.tfsEditorTableLayoutPanel.SetColumnSpan(this.tfsControlsPanel, 2);
            this.tfsControlsPanel.Controls.Add(this.TfsTestConnectionFlowLayoutPanel);
            this.tfsControlsPanel.Controls.Add(this.flowLayoutPanel2);
            this.tfsControlsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tfsControlsPanel.Location = new System.Drawing.Point(0, 54);
            this.tfsControlsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tfsControlsPanel.Name = "tfsControlsPanel";
            this.tfsControlsPanel.Size = new System.Drawing.Size(707, 27);
            this.tfsControlsPanel.TabIndex = 12;
            // 
            // TfsTestConnectionFlowLayoutPanel
            // 
            this.TfsTestConnectionFlowLayoutPanel.Controls.Add(this.TestConnectionButton);
            this.TfsTestConnectionFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.TfsTestConnectionFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.TfsTestConnectionFlowLayoutPanel.Name = "TfsTestConnectionFlowLayoutPanel";
            this.TfsTestConnectionFlowLayoutPanel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.TfsTestConnectionFlowLayoutPanel.Size = new System.Drawing.Size(116, 27);
            this.TfsTestConnectionFlowLayoutPanel.TabIndex = 10;
            // 
            // TestConnectionButton
            // 
            this.TestConnectionButton.AutoSize = true;
            this.TestConnectionButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TestConnectionButton.Location = new System.Drawing.Point(3, 0);
            this.TestConnectionButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.TestConnectionButton.Name = "TestConnectionButton";
            this.TestConnectionButton.Size = new System.Drawing.Size(95, 23);
            this.TestConnectionButton.TabIndex = 6;
            this.TestConnectionButton.Text = "Test Connection";
            this.TestConnectionButton.UseVisualStyleBackColor = true;
            this.TestConnectionButton.Click += new System.EventHandler(this.TestConnectionButton_Click);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.AddConfigurationButton);
            this.flowLayoutPanel2.Controls.Add(this.SaveConfigurationButton);
            this.flowLayoutPanel2.Controls.Add(this.RemoveConfigurationButton);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(506, 0);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(201, 27);
            this.flowLayoutPanel2.TabIndex = 11;
            // 
            // AddConfigurationButton
            // 
            this.AddConfigurationButton.Location = new System.Drawing.Point(0, 0);
            this.AddConfigurationButton.Margin = new System.Windows.Forms.Padding(0);
            this.AddConfigurationButton.Name = "AddConfigurationButton";
            this.AddConfigurationButton.Size = new System.Drawing.Size(62, 22);
            this.AddConfigurationButton.TabIndex = 7;
            this.AddConfigurationButton.Text = "Add";
            this.AddConfigurationButton.UseVisualStyleBackColor = true;
            this.AddConfigurationButton.Click += new System.EventHandler(this.AddConfigurationButton_Click);
            // 
            // SaveConfigurationButton
            // 
            this.SaveConfigurationButton.Location = new System.Drawing.Point(69, 0);
            this.SaveConfigurationButton.Margin = new System.Windows.Forms.Padding(7, 0, 7, 0);
            this.SaveConfigurationButton.Name = "SaveConfigurationButton";
            this.SaveConfigurationButton.Size = new System.Drawing.Size(62, 22);
            this.SaveConfigurationButton.TabIndex = 8;
            this.SaveConfigurationButton.Text = "Save";
            this.SaveConfigurationButton.UseVisualStyleBackColor = true;
            this.SaveConfigurationButton.Click += new System.EventHandler(this.SaveConfigurationButton_Click);
            // 
            // RemoveConfigurationButton
            // 
            this.RemoveConfigurationButton.Location = new System.Drawing.Point(138, 0);
            this.RemoveConfigurationButton.Margin = new System.Windows.Forms.Padding(0);
            this.RemoveConfigurationButton.Name = "RemoveConfigurationButton";
            this.RemoveConfigurationButton.Size = new System.Drawing.Size(62, 22);
            this.RemoveConfigurationButton.TabIndex = 9;
            this.RemoveConfigurationButton.Text = "Remove";
            this.RemoveConfigurationButton.UseVisualStyleBackColor = true;
            this.RemoveConfigurationButton.Click += new System.EventHandler(this.RemoveConfigurationButton_Click);
            // 
            // LastSuccessfulLabel
            // 
            this.LastSuccessfulLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.LastSuccessfulLabel.AutoSize = true;
            this.tfsEditorTableLayoutPanel.SetColumnSpan(this.LastSuccessfulLabel, 2);
            this.LastSuccessfulLabel.Location = new System.Drawing.Point(3, 81);
            this.LastSuccessfulLabel.Name = "LastSuccessfulLabel";
            this.LastSuccessfulLabel.Size = new System.Drawing.Size(163, 40);
            this.LastSuccessfulLabel.TabIndex = 7;
            this.LastSuccessfulLabel.Text = "Last Successful Request : Never";
            this.LastSuccessfulLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LoggerLabel
            // 
            this.tfsEditorTableLayoutPanel.SetColumnSpan(this.LoggerLabel, 2);
            this.LoggerLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.LoggerLabel.Location = new System.Drawing.Point(3, 121);
            this.LoggerLabel.Name = "LoggerLabel";
            this.LoggerLabel.Size = new System.Drawing.Size(701, 46);
            this.LoggerLabel.TabIndex = 15;
            // 
            // AboutTFSLinkLabel
            // 
            this.AboutTFSLinkLabel.AutoSize = true;
            this.AboutTFSLinkLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.AboutTFSLinkLabel.Location = new System.Drawing.Point(0, 14);
            this.AboutTFSLinkLabel.Name = "AboutTFSLinkLabel";
            this.AboutTFSLinkLabel.Size = new System.Drawing.Size(196, 13);
            this.AboutTFSLinkLabel.TabIndex = 2;
            this.AboutTFSLinkLabel.TabStop = true;
            this.AboutTFSLinkLabel.Text = "About Team Foundation Server Settings";
            this.AboutTFSLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AboutTFSLinkLabel_LinkClicked);
            // 
            // OptionsTfsPageWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._baseSplitContainer);
            this.Name = "OptionsTfsPageWindow";
            this.Size = new System.Drawing.Size(713, 500);
            this._baseSplitContainer.Panel1.ResumeLayout(false);
            this._baseSplitContainer.Panel2.ResumeLayout(false);
            this._baseSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._baseSplitContainer)).EndInit();
            this._baseSplitContainer.ResumeLayout(false);
            this._configurationSplitContainer.Panel1.ResumeLayout(false);
            this._configurationSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._configurationSplitContainer)).EndInit();
            this._configurationSplitContainer.ResumeLayout(false);
            this.topTableLayoutPanel.ResumeLayout(false);
            this.showOnlyCurrentUserTableLayoutPanel.ResumeLayout(false);
            this.showOnlyCurrentUserTableLayoutPanel.PerformLayout();
            this.configurationTableLayoutPanel.ResumeLayout(false);
            this.tfsEditorGroupBox.ResumeLayout(false);
            this.tfsEditorTableLayoutPanel.ResumeLayout(false);
            this.tfsEditorTableLayoutPanel.PerformLayout();
            this.tfsChooseLocalPathTableLayoutPanel.ResumeLayout(false);
            this.tfsChooseLocalPathTableLayoutPanel.PerformLayout();
            this.tfsControlsPanel.ResumeLayout(false);
            this.TfsTestConnectionFlowLayoutPanel.ResumeLayout(false);
            this.TfsTestConnectionFlowLayoutPanel.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer _baseSplitContainer;
        private System.Windows.Forms.LinkLabel AboutTFSLinkLabel;
        private System.Windows.Forms.SplitContainer _configurationSplitContainer;
        private System.Windows.Forms.TableLayoutPanel configurationTableLayoutPanel;
        private System.Windows.Forms.Label tfsConfigurationLabel;
        private System.Windows.Forms.ComboBox ConfigurationComboBox;
        private System.Windows.Forms.GroupBox tfsEditorGroupBox;
        private System.Windows.Forms.TableLayoutPanel tfsEditorTableLayoutPanel;
        private System.Windows.Forms.Label serverUrlLabel;
        private System.Windows.Forms.TextBox tfsEditorServerUrlTextBox;
        private System.Windows.Forms.TableLayoutPanel tfsChooseLocalPathTableLayoutPanel;
        private System.Windows.Forms.TextBox tfsLocalPathTextBox;
        private System.Windows.Forms.Button ChooseLocalPathButton;
        private System.Windows.Forms.Label LastSuccessfulLabel;
        private System.Windows.Forms.Panel tfsControlsPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button AddConfigurationButton;
        private System.Windows.Forms.Button SaveConfigurationButton;
        private System.Windows.Forms.Button RemoveConfigurationButton;
        private System.Windows.Forms.FlowLayoutPanel TfsTestConnectionFlowLayoutPanel;
        private System.Windows.Forms.Button TestConnectionButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LoggerLabel;
        private System.Windows.Forms.TableLayoutPanel topTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel showOnlyCurrentUserTableLayoutPanel;
        private System.Windows.Forms.CheckBox showCurrentUserChangesCheckBox;
        private System.Windows.Forms.Label showCurrentUserChangesLabel;
    }
}
