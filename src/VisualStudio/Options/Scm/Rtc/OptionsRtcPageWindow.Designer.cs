using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.SCM;
using RalneRex.Collaborator.Api.SCM.RTC;
using RalneRex.Collaborator.Api.Utils.ScmFiles;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Common;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Rtc {
    [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase")]
    [SuppressMessage("Microsoft.Naming", "CA1709:XmlTagsShouldBeCapitalized")]
    public class OptionsRtcPageWindow : UserControl {

        #region private members

        // the source of configurations
        private readonly BindingSource _configurationBindingSource = new BindingSource();
        private readonly List<ConfigurationItem> _configurationItems = new List<ConfigurationItem>();

        private static readonly string c_msg_CannotAddEmptyRtcTeamRepositoryUriScmConfiguration =
            "Cannot add an empty SCM configuration." + Environment.NewLine +
            "Team Repository URI must be specified.";
        private static readonly string c_msg_CannotAddEmptyRtcUsernameScmConfiguration =
            "Cannot add an empty SCM configuration." + Environment.NewLine +
            "User name must be specified.";

        private static string c_msg_ConfigurationAlreadyExist =
            "RTC configuration with such parameters already exist." + Environment.NewLine +
            "To create a new configuration please specify unique parameters.";

        private static Logger _log = new Logger(typeof(OptionsRtcPageWindow));

        #endregion

        #region public members

        public OptionsRtcPageWindow() {
            InitializeComponent();

            var scmFilesEnumerator = new ScmFilesEnumerator();
            foreach (var scmFile in scmFilesEnumerator.Files)
            {
                if (ScmFileUtils.GetScmType(scmFile) == (ScmFileConstants.SCM_TYPE)ScmTypes.Rtc)
                {
                    AddConfiguration(scmFile, false);
                }
            }
            if (RtcConfigurationComboBox.Items.Count > 0) 
            {
                RtcConfigurationComboBox.SelectedIndex = 0;
            }
            
            _configurationBindingSource.DataSource = _configurationItems;

            RtcConfigurationComboBox.DisplayMember = "Caption";
            RtcConfigurationComboBox.DataSource = _configurationBindingSource;
        }

        #endregion

        #region Helper methods

        private bool AddConfiguration(ScmFile scmFile, bool selectComboBoxItem) 
        {
            if (!scmFile.Contains("rtc-team-repository-uri")) return false;
            var configurationItem = new ConfigurationItem();
            var teamRepositoryURI = scmFile.GetValue("rtc-team-repository-uri");
            configurationItem.Caption = ScmFileUtils.NormalizeUrl(teamRepositoryURI);
            configurationItem.FileInformation = scmFile;
            _configurationItems.Add(configurationItem);
            if (selectComboBoxItem) 
            {
                RtcConfigurationComboBox.SelectedItem = configurationItem;
            }
            return true;
        }

        private void ResetVisibleErrors() 
        {
            LoggerLabel.Text = string.Empty;
            AddConfigurationButton.BackColor = SystemColors.Control;
            SaveConfigurationButton.BackColor = SystemColors.Control;
            RemoveConfigurationButton.BackColor = SystemColors.Control;
            TestConnectionButton.BackColor = SystemColors.Control;
        }

        private void LogUserActionError(Button button, string errorMessage) 
        {
            button.BackColor = Color.PaleVioletRed;
            LoggerLabel.Text = errorMessage;
            _log.LogError(errorMessage);
        }

        private bool IsConfigurationExists(string teamRepositoryURI, string userName) 
        {
            // find if there is a configuration, that contains the same teamRepositoryURI and username
            foreach (ConfigurationItem configurationItem in _configurationItems) 
            {
                var scmFile = configurationItem.FileInformation;
                if (ScmFile.ContainsParameterValue(scmFile, "rtc-team-repository-uri", teamRepositoryURI)
                    && ScmFile.ContainsParameterValue(scmFile, "rtc-username", userName)) 
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        private void AddConfigurationButton_Click(object sender, EventArgs e) 
        {          
            ResetVisibleErrors();

            var teamRepositoryURI = RtcTeamRepositoryUriTextBox.Text;
            var userName = RtcUserNameTextBox.Text;
           
            // verify manadatory fields existance
            if (string.IsNullOrEmpty(teamRepositoryURI)) 
            {
                LogUserActionError(AddConfigurationButton, c_msg_CannotAddEmptyRtcTeamRepositoryUriScmConfiguration);
                return;
            }
            if (string.IsNullOrEmpty(userName)) 
            {
                LogUserActionError(AddConfigurationButton, c_msg_CannotAddEmptyRtcUsernameScmConfiguration);
                return;
            }
            // exit if configuration already exists
            if (IsConfigurationExists(teamRepositoryURI, userName)) 
            {
                LogUserActionError(AddConfigurationButton, c_msg_ConfigurationAlreadyExist);
                return;
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("globalprovider", "rtc");
            parameters.Add("scm", "rtc");
            parameters.Add("rtc-team-repository-uri", teamRepositoryURI);
            parameters.Add("rtc-username", userName);
            if (!string.IsNullOrEmpty(RtcPasswordTextBox.Text)) 
            {
                parameters.Add("rtc-password", CipherManager.Encrypt(RtcPasswordTextBox.Text));
            }

            // create options file
            var fileName = FileSettingsHelper.CreateOptionsFileName();
            FileSettingsHelper.CreateOptionsFile(fileName, parameters);

            var scmFile = new ScmFile(fileName, _log);
            scmFile.Properties = parameters;

            AddConfiguration(scmFile, true);

            // reset bindings to show changes on UI
            _configurationBindingSource.ResetBindings(true);
            RtcConfigurationComboBox.SelectedIndex = _configurationItems.Count() - 1;
            RefreshCommonScmOptions();
        }

        private void SaveConfigurationButton_Click(object sender, EventArgs e) 
        {
            ResetVisibleErrors();
            var configurationItem = RtcConfigurationComboBox.SelectedItem;

            if (configurationItem is ConfigurationItem) 
            {
                ConfigurationItem configuration = configurationItem as ConfigurationItem;
                // check editors content
                if (string.IsNullOrEmpty(RtcTeamRepositoryUriTextBox.Text)) 
                {
                    LogUserActionError(SaveConfigurationButton, c_msg_CannotAddEmptyRtcTeamRepositoryUriScmConfiguration);
                    return;
                }
                if (string.IsNullOrEmpty(RtcUserNameTextBox.Text)) 
                {
                    LogUserActionError(SaveConfigurationButton, c_msg_CannotAddEmptyRtcUsernameScmConfiguration);
                    return;
                }

                var scmFile = configuration.FileInformation;

                // cuch global settings
                string optionsFile = scmFile.FileName;

                scmFile.Properties["globalprovider"] = "rtc";
                scmFile.Properties["scm"] = "rtc";
                scmFile.Properties["rtc-team-repository-uri"] = RtcTeamRepositoryUriTextBox.Text;
                scmFile.Properties["rtc-username"] = RtcUserNameTextBox.Text;
                scmFile.Properties["rtc-password"] = CipherManager.Encrypt(RtcPasswordTextBox.Text);
                configuration.Caption = ScmFileUtils.NormalizeUrl(this.RtcTeamRepositoryUriTextBox.Text);

                // enter values that change
                var outputFile = new StreamWriter(optionsFile, false);
                outputFile.WriteLine("#" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                foreach (var entry in scmFile.Properties) 
                {
                    outputFile.WriteLine(entry.Key + "=" + entry.Value);
                }

                outputFile.Close();
                RtcConfigurationComboBox.SelectedItem = configuration;
                _configurationBindingSource.ResetBindings(true);
                RefreshCommonScmOptions();
            }
        }

        private void RemoveConfigurationButton_Click(object sender, EventArgs e) 
        {
            ResetVisibleErrors();
            var configurationItem = RtcConfigurationComboBox.SelectedItem;

            if (configurationItem is ConfigurationItem) 
            {
                ConfigurationItem config = configurationItem as ConfigurationItem;
                var fileName = config.FileInformation.FileName;

                _configurationItems.Remove(config);
                File.Delete(fileName);
                _configurationBindingSource.ResetBindings(true);
                if (RtcConfigurationComboBox.Items.Count > 0) 
                {
                    RtcConfigurationComboBox.SelectedIndex = 0; // select 1st item
                }

                else 
                {
                    // reset values
                    RtcTeamRepositoryUriTextBox.Text = String.Empty;
                    RtcUserNameTextBox.Text = String.Empty;
                    RtcPasswordTextBox.Text = String.Empty;
                }
                RefreshCommonScmOptions();
            }
        }

        // select another configuration
        private void RtcConfigurationComboBox_SelectedIndexChanged(object sender, EventArgs e) 
        {
            if (sender == null || !(sender is ComboBox)) return;

            var item = (sender as ComboBox).SelectedItem;
            if (!(item is ConfigurationItem)) return;

            var scmFile = (item as ConfigurationItem).FileInformation;
            // update values
            var teamRepositoryURI = scmFile.GetValue("rtc-team-repository-uri");
            string normalizedurl = ScmFileUtils.NormalizeUrl(teamRepositoryURI);
            RtcTeamRepositoryUriTextBox.Text = normalizedurl;
            var userName = scmFile.GetValue("rtc-username");
            RtcUserNameTextBox.Text = userName;
            
            var password = "";
            try {
              password = CipherManager.Decrypt(scmFile.GetValue("rtc-password", string.Empty));
            }
            catch (Exception) {
                password = scmFile.GetValue("rtc-password", string.Empty);
            }
            RtcPasswordTextBox.Text = password;
        }
        
        private void TestConnectionButton_Click(object sender, EventArgs e) 
        {
            ResetVisibleErrors();
            TestConnectionButton.Enabled = false;
            try {
                // try to connect to the RTC team repository using current parameters
                var teamRepositoryURI = ScmFileUtils.NormalizeUrl(RtcTeamRepositoryUriTextBox.Text);
                var userName = RtcUserNameTextBox.Text;
                var password = RtcPasswordTextBox.Text;
                var teamRepository = RtcTeamRepository.CreateConnection(teamRepositoryURI, userName, password);

                string error;
                if (teamRepository.Connect(out error))
                {
                    TestConnectionButton.BackColor = Color.PaleGreen;
                    LastSuccessfulLabel.Text = string.Format(Resources.c_label_LastRequestTime, DateTime.Now.ToString());
                    teamRepository.Disconnect();
                }
                else
                {
                    LastSuccessfulLabel.Text = string.Format(Resources.c_error_GenericConnectionError, error);
                    TestConnectionButton.BackColor = Color.PaleVioletRed;
                }

            }
            catch (Exception exception) 
            {
                _log.LogException(exception);
                LastSuccessfulLabel.Text = string.Format(Resources.c_error_GenericConnectionError, exception.Message);
                TestConnectionButton.BackColor = Color.PaleVioletRed;
            }
            finally 
            {
                TestConnectionButton.Enabled = true;
            }
        }
        
        
        private void AboutRTCLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            System.Diagnostics.Process.Start("http://support.example/docs/collaborator/vs-plugin-config");
        }

        #region Helper methods

        private void RefreshCommonScmOptions() 
        {
            var collaborator = CollaboratorPackage.Instance;
            collaborator.GetDialogPage<OptionsScmPage>().RefreshConfigurations();
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private LinkLabel AboutRTCLinkLabel;
        private TableLayoutPanel RtcConfigurationTableLayoutPanel;
        private Label RtcConfigurationLabel;
        private ComboBox RtcConfigurationComboBox;
        private GroupBox RtcEditorGroupBox;
        private TableLayoutPanel RtcEditorTableLayoutPanel;
        private Label RtcTeamRepositoryUriLabel;
        private TextBox RtcTeamRepositoryUriTextBox;
        private Label LastSuccessfulLabel;
        private Button AddConfigurationButton;
        private Button SaveConfigurationButton;
        private Button RemoveConfigurationButton;
        private Button TestConnectionButton;
        private Label RtcUserNameLabel;
        private TableLayoutPanel BaseTableLayoutPanel;
        private TableLayoutPanel RtcControlsTableLayoutPanel;
        private TextBox RtcUserNameTextBox;
        private Label RtcPasswordLabel;
        private TextBox RtcPasswordTextBox;
        private Label LoggerLabel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.RtcConfigurationTableLayoutPanel = new TableLayoutPanel();
            this.RtcConfigurationLabel = new Label();
            this.RtcConfigurationComboBox = new ComboBox();
            this.RtcEditorGroupBox = new GroupBox();
            this.RtcEditorTableLayoutPanel = new TableLayoutPanel();
            this.RtcTeamRepositoryUriLabel = new Label();
            this.RtcTeamRepositoryUriTextBox = new TextBox();
            this.RtcUserNameLabel = new Label();
            this.RtcUserNameTextBox = new TextBox();
            this.RtcPasswordLabel = new Label();
            this.RtcPasswordTextBox = new TextBox();
            this.RtcControlsTableLayoutPanel = new TableLayoutPanel();
            this.TestConnectionButton = new Button();
            this.AddConfigurationButton = new Button();
            this.SaveConfigurationButton = new Button();
            this.RemoveConfigurationButton = new Button();
            this.LastSuccessfulLabel = new Label();
            this.AboutRTCLinkLabel = new LinkLabel();
            this.BaseTableLayoutPanel = new TableLayoutPanel();
            this.LoggerLabel = new Label();
            this.RtcConfigurationTableLayoutPanel.SuspendLayout();
            this.RtcEditorGroupBox.SuspendLayout();
            this.RtcEditorTableLayoutPanel.SuspendLayout();
            this.RtcControlsTableLayoutPanel.SuspendLayout();
            this.BaseTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // RtcConfigurationTableLayoutPanel
            // 
            this.RtcConfigurationTableLayoutPanel.ColumnCount = 2;
            this.RtcConfigurationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.RtcConfigurationTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.RtcConfigurationTableLayoutPanel.Controls.Add(this.RtcConfigurationLabel, 0, 0);
            this.RtcConfigurationTableLayoutPanel.Controls.Add(this.RtcConfigurationComboBox, 1, 0);
            this.RtcConfigurationTableLayoutPanel.Dock = DockStyle.Fill;
            this.RtcConfigurationTableLayoutPanel.Location = new Point(3, 3);
            this.RtcConfigurationTableLayoutPanel.Name = "RtcConfigurationTableLayoutPanel";
            this.RtcConfigurationTableLayoutPanel.RowCount = 1;
            this.RtcConfigurationTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.RtcConfigurationTableLayoutPanel.Size = new Size(707, 27);
            this.RtcConfigurationTableLayoutPanel.TabIndex = 2;
            // 
            // RtcConfigurationLabel
            // 
            this.RtcConfigurationLabel.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.RtcConfigurationLabel.AutoSize = true;
            this.RtcConfigurationLabel.Location = new Point(3, 7);
            this.RtcConfigurationLabel.Name = "RtcConfigurationLabel";
            this.RtcConfigurationLabel.Size = new Size(72, 13);
            this.RtcConfigurationLabel.TabIndex = 0;
            this.RtcConfigurationLabel.Text = "Configuration:";
            this.RtcConfigurationLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // RtcConfigurationComboBox
            // 
            this.RtcConfigurationComboBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.RtcConfigurationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.RtcConfigurationComboBox.Location = new Point(93, 3);
            this.RtcConfigurationComboBox.Name = "RtcConfigurationComboBox";
            this.RtcConfigurationComboBox.Size = new Size(611, 21);
            this.RtcConfigurationComboBox.TabIndex = 1;
            this.RtcConfigurationComboBox.SelectedIndexChanged += new EventHandler(this.RtcConfigurationComboBox_SelectedIndexChanged);
            // 
            // RtcEditorGroupBox
            // 
            this.RtcEditorGroupBox.Controls.Add(this.RtcEditorTableLayoutPanel);
            this.RtcEditorGroupBox.Dock = DockStyle.Fill;
            this.RtcEditorGroupBox.Location = new Point(3, 36);
            this.RtcEditorGroupBox.Name = "RtcEditorGroupBox";
            this.RtcEditorGroupBox.Size = new Size(707, 441);
            this.RtcEditorGroupBox.TabIndex = 1;
            this.RtcEditorGroupBox.TabStop = false;
            this.RtcEditorGroupBox.Text = "Editor";
            // 
            // RtcEditorTableLayoutPanel
            // 
            this.RtcEditorTableLayoutPanel.ColumnCount = 2;
            this.RtcEditorTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 122F));
            this.RtcEditorTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.RtcEditorTableLayoutPanel.Controls.Add(this.RtcTeamRepositoryUriLabel, 0, 0);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.RtcTeamRepositoryUriTextBox, 1, 0);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.RtcUserNameLabel, 0, 1);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.RtcUserNameTextBox, 1, 1);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.RtcPasswordLabel, 0, 2);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.RtcPasswordTextBox, 1, 2);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.RtcControlsTableLayoutPanel, 0, 3);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.LastSuccessfulLabel, 0, 4);
            this.RtcEditorTableLayoutPanel.Controls.Add(this.LoggerLabel, 0, 5);
            this.RtcEditorTableLayoutPanel.Dock = DockStyle.Fill;
            this.RtcEditorTableLayoutPanel.Location = new Point(3, 16);
            this.RtcEditorTableLayoutPanel.Name = "RtcEditorTableLayoutPanel";
            this.RtcEditorTableLayoutPanel.RowCount = 6;
            this.RtcEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.RtcEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.RtcEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.RtcEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.RtcEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.RtcEditorTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.RtcEditorTableLayoutPanel.Size = new Size(701, 422);
            this.RtcEditorTableLayoutPanel.TabIndex = 0;
            // 
            // RtcTeamRepositoryUriLabel
            // 
            this.RtcTeamRepositoryUriLabel.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.RtcTeamRepositoryUriLabel.AutoSize = true;
            this.RtcTeamRepositoryUriLabel.Location = new Point(3, 8);
            this.RtcTeamRepositoryUriLabel.Name = "RtcTeamRepositoryUriLabel";
            this.RtcTeamRepositoryUriLabel.Size = new Size(112, 13);
            this.RtcTeamRepositoryUriLabel.TabIndex = 1;
            this.RtcTeamRepositoryUriLabel.Text = "Team Repository URI:";
            this.RtcTeamRepositoryUriLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // RtcTeamRepositoryUriTextBox
            // 
            this.RtcTeamRepositoryUriTextBox.Dock = DockStyle.Fill;
            this.RtcTeamRepositoryUriTextBox.Location = new Point(125, 5);
            this.RtcTeamRepositoryUriTextBox.Margin = new Padding(3, 5, 3, 3);
            this.RtcTeamRepositoryUriTextBox.Name = "RtcTeamRepositoryUriTextBox";
            this.RtcTeamRepositoryUriTextBox.Size = new Size(573, 20);
            this.RtcTeamRepositoryUriTextBox.TabIndex = 2;
            // 
            // RtcUserNameLabel
            // 
            this.RtcUserNameLabel.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.RtcUserNameLabel.AutoSize = true;
            this.RtcUserNameLabel.Location = new Point(3, 38);
            this.RtcUserNameLabel.Name = "RtcUserNameLabel";
            this.RtcUserNameLabel.Size = new Size(58, 13);
            this.RtcUserNameLabel.TabIndex = 3;
            this.RtcUserNameLabel.Text = "Username:";
            this.RtcUserNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // RtcUserNameTextBox
            // 
            this.RtcUserNameTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.RtcUserNameTextBox.Location = new Point(125, 35);
            this.RtcUserNameTextBox.Name = "RtcUserNameTextBox";
            this.RtcUserNameTextBox.Size = new Size(573, 20);
            this.RtcUserNameTextBox.TabIndex = 3;
            // 
            // RtcPasswordLabel
            // 
            this.RtcPasswordLabel.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.RtcPasswordLabel.AutoSize = true;
            this.RtcPasswordLabel.Location = new Point(3, 68);
            this.RtcPasswordLabel.Name = "RtcPasswordLabel";
            this.RtcPasswordLabel.Size = new Size(56, 13);
            this.RtcPasswordLabel.TabIndex = 5;
            this.RtcPasswordLabel.Text = "Password:";
            // 
            // RtcPasswordTextBox
            // 
            this.RtcPasswordTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this.RtcPasswordTextBox.Location = new Point(125, 65);
            this.RtcPasswordTextBox.Name = "RtcPasswordTextBox";
            this.RtcPasswordTextBox.Size = new Size(573, 20);
            this.RtcPasswordTextBox.TabIndex = 4;
            this.RtcPasswordTextBox.UseSystemPasswordChar = true;
            // 
            // RtcControlsTableLayoutPanel
            // 
            this.RtcControlsTableLayoutPanel.ColumnCount = 5;
            this.RtcEditorTableLayoutPanel.SetColumnSpan(this.RtcControlsTableLayoutPanel, 2);
            this.RtcControlsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            this.RtcControlsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.RtcControlsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.RtcControlsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.RtcControlsTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.RtcControlsTableLayoutPanel.Controls.Add(this.TestConnectionButton, 0, 0);
            this.RtcControlsTableLayoutPanel.Controls.Add(this.AddConfigurationButton, 2, 0);
            this.RtcControlsTableLayoutPanel.Controls.Add(this.SaveConfigurationButton, 3, 0);
            this.RtcControlsTableLayoutPanel.Controls.Add(this.RemoveConfigurationButton, 4, 0);
            this.RtcControlsTableLayoutPanel.Dock = DockStyle.Fill;
            this.RtcControlsTableLayoutPanel.Location = new Point(3, 93);
            this.RtcControlsTableLayoutPanel.Name = "RtcControlsTableLayoutPanel";
            this.RtcControlsTableLayoutPanel.RowCount = 1;
            this.RtcControlsTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.RtcControlsTableLayoutPanel.Size = new Size(695, 29);
            this.RtcControlsTableLayoutPanel.TabIndex = 0;
            // 
            // TestConnectionButton
            // 
            this.TestConnectionButton.Dock = DockStyle.Fill;
            this.TestConnectionButton.Location = new Point(3, 4);
            this.TestConnectionButton.Margin = new Padding(3, 4, 3, 4);
            this.TestConnectionButton.Name = "TestConnectionButton";
            this.TestConnectionButton.Size = new Size(94, 21);
            this.TestConnectionButton.TabIndex = 5;
            this.TestConnectionButton.Text = "Test Connection";
            this.TestConnectionButton.UseVisualStyleBackColor = true;
            this.TestConnectionButton.Click += new EventHandler(this.TestConnectionButton_Click);
            // 
            // AddConfigurationButton
            // 
            this.AddConfigurationButton.Dock = DockStyle.Fill;
            this.AddConfigurationButton.Location = new Point(488, 3);
            this.AddConfigurationButton.Name = "AddConfigurationButton";
            this.AddConfigurationButton.Size = new Size(64, 23);
            this.AddConfigurationButton.TabIndex = 6;
            this.AddConfigurationButton.Text = "Add";
            this.AddConfigurationButton.UseVisualStyleBackColor = true;
            this.AddConfigurationButton.Click += new EventHandler(this.AddConfigurationButton_Click);
            // 
            // SaveConfigurationButton
            // 
            this.SaveConfigurationButton.Dock = DockStyle.Fill;
            this.SaveConfigurationButton.Location = new Point(558, 3);
            this.SaveConfigurationButton.Name = "SaveConfigurationButton";
            this.SaveConfigurationButton.Size = new Size(64, 23);
            this.SaveConfigurationButton.TabIndex = 7;
            this.SaveConfigurationButton.Text = "Save";
            this.SaveConfigurationButton.UseVisualStyleBackColor = true;
            this.SaveConfigurationButton.Click += new EventHandler(this.SaveConfigurationButton_Click);
            // 
            // RemoveConfigurationButton
            // 
            this.RemoveConfigurationButton.Dock = DockStyle.Fill;
            this.RemoveConfigurationButton.Location = new Point(628, 3);
            this.RemoveConfigurationButton.Name = "RemoveConfigurationButton";
            this.RemoveConfigurationButton.Size = new Size(64, 23);
            this.RemoveConfigurationButton.TabIndex = 8;
            this.RemoveConfigurationButton.Text = "Remove";
            this.RemoveConfigurationButton.UseVisualStyleBackColor = true;
            this.RemoveConfigurationButton.Click += new EventHandler(this.RemoveConfigurationButton_Click);
            // 
            // LastSuccessfulLabel
            // 
            this.LastSuccessfulLabel.Anchor = ((AnchorStyles)((AnchorStyles.Left)));
            this.LastSuccessfulLabel.AutoSize = true;
            this.RtcEditorTableLayoutPanel.SetColumnSpan(this.LastSuccessfulLabel, 2);
            this.LastSuccessfulLabel.Location = new Point(3, 136);
            this.LastSuccessfulLabel.Name = "LastSuccessfulLabel";
            this.LastSuccessfulLabel.Size = new Size(163, 13);
            this.LastSuccessfulLabel.TabIndex = 4;
            this.LastSuccessfulLabel.Text = "Last Successful Request : Never";
            this.LastSuccessfulLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // AboutRTCLinkLabel
            // 
            this.AboutRTCLinkLabel.AutoSize = true;
            this.AboutRTCLinkLabel.Dock = DockStyle.Bottom;
            this.AboutRTCLinkLabel.Location = new Point(3, 487);
            this.AboutRTCLinkLabel.Name = "AboutRTCLinkLabel";
            this.AboutRTCLinkLabel.Size = new Size(707, 13);
            this.AboutRTCLinkLabel.TabIndex = 0;
            this.AboutRTCLinkLabel.TabStop = true;
            this.AboutRTCLinkLabel.Text = "About RTC Server Settings";
            this.AboutRTCLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.AboutRTCLinkLabel_LinkClicked);
            // 
            // BaseTableLayoutPanel
            // 
            this.BaseTableLayoutPanel.ColumnCount = 1;
            this.BaseTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.BaseTableLayoutPanel.Controls.Add(this.RtcConfigurationTableLayoutPanel, 0, 0);
            this.BaseTableLayoutPanel.Controls.Add(this.RtcEditorGroupBox, 0, 1);
            this.BaseTableLayoutPanel.Controls.Add(this.AboutRTCLinkLabel, 0, 2);
            this.BaseTableLayoutPanel.Dock = DockStyle.Fill;
            this.BaseTableLayoutPanel.Location = new Point(0, 0);
            this.BaseTableLayoutPanel.Name = "BaseTableLayoutPanel";
            this.BaseTableLayoutPanel.RowCount = 3;
            this.BaseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
            this.BaseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.BaseTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.BaseTableLayoutPanel.Size = new Size(713, 500);
            this.BaseTableLayoutPanel.TabIndex = 0;
            // 
            // LoggerLabel
            // 
            this.RtcEditorTableLayoutPanel.SetColumnSpan(this.LoggerLabel, 2);
            this.LoggerLabel.Dock = DockStyle.Top;
            this.LoggerLabel.Location = new Point(3, 160);
            this.LoggerLabel.Name = "LoggerLabel";
            this.LoggerLabel.Size = new Size(695, 46);
            this.LoggerLabel.TabIndex = 6;
            // 
            // OptionsRtcPageWindow
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.BaseTableLayoutPanel);
            this.Name = "OptionsRtcPageWindow";
            this.Size = new Size(713, 500);
            this.RtcConfigurationTableLayoutPanel.ResumeLayout(false);
            this.RtcConfigurationTableLayoutPanel.PerformLayout();
            this.RtcEditorGroupBox.ResumeLayout(false);
            this.RtcEditorTableLayoutPanel.ResumeLayout(false);
            this.RtcEditorTableLayoutPanel.PerformLayout();
            this.RtcControlsTableLayoutPanel.ResumeLayout(false);
            this.BaseTableLayoutPanel.ResumeLayout(false);
            this.BaseTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
        #region Private members

        private class ConfigurationItem 
        {
            public string Caption { get; set; }

            public ScmFile FileInformation { get; set; }
        }
    }
        #endregion
}
