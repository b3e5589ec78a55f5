/*
 * Lets the user choose which SCM configuration is the default, in a WinForms options panel.
 * RefreshConfigurationsList rebuilds the entries from the SCM files an enumerator finds. It adds a
 * synthetic "Automatic Definition" entry first, then one display item for each file of a
 * recognized type, and binds the items to a combo box through a BindingSource. The owning options
 * page (OptionPage) supplies and stores the default's file name and the use-solution-path flag, so
 * it must be set before Initialize. Selecting an entry shows its description, and Set as Default
 * moves the single default flag and writes the file name back to the page.
 */
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils.ScmFiles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace RalneRex.Collaborator.VisualStudio.Options.Scm
{
    public class OptionsScmPageWindow : UserControl
    {
        private Logger _log;
        private BindingSource _configurationBindingSource = new BindingSource();
        /// <summary>
        /// Parsed SCM files, in the same order as their items. It has no entry for the automatic
        /// item, so after a refresh its indexes run one behind _configurationItems.
        /// </summary>
        private List<ScmFile> _configurations = new List<ScmFile>();
        /// <summary>
        /// The combo box's data. Item 0 is the automatic entry, followed by one item for each
        /// accepted file.
        /// </summary>
        private List<ScmConfigurationItem> _configurationItems = new List<ScmConfigurationItem>();
        public OptionsScmPage OptionPage
        {
            private get; set;
        }
        /// <summary>
        /// Each template takes one {0} argument, filled in by GenerateScmItemDescription.
        /// </summary>
        private static string DESCRIPTION_GENERATION_ERROR = "Something went wrong. ScmConfigurationItem is null.";
        private static string DESCRIPTION_IS_DEFAULT_TEMPLATE = "Is Default Configuration: {0}";
        private static string DESCRIPTION_SCM_TYPE_TEMPLATE = "SCM Type: {0}";
        private static string DESCRIPTION_LOCAL_REPOSITORY_PATH_TEMPLATE = "Local Repository Path: {0}";
        private static string DESCRIPTION_SERVER_URL_TEMPLATE = "Server URL: {0}";

        public OptionsScmPageWindow()
        {
            InitializeComponent();
            _log = new Logger(GetType());
            // The handler keeps the description label and the Set as Default button in step with
            // the selection.
            ConfigurationsComboBox.SelectedIndexChanged += ConfigurationComboBox_SelectedIndexChanged;
            _configurationBindingSource.DataSource = _configurationItems;
            // Combo box text comes from ScmConfigurationItem.Caption, which is computed on every
            // read.
            ConfigurationsComboBox.DisplayMember = "Caption";
            ConfigurationsComboBox.DataSource = _configurationBindingSource;
        }

        /// <summary>
        /// Builds a multi-line description, one line for each known value. The SCM type line is
        /// always present, while the default, path and URL lines appear only when set. For example,
        /// a non-default Git item with path C:\repo and no URL gives "SCM Type: Git", a newline,
        /// then "Local Repository Path: C:\repo".
        /// </summary>
        private string GenerateScmItemDescription(ScmConfigurationItem scmItem)
        {
            string description = string.Empty;

            // A null item is logged and yields an empty string instead of throwing.
            if (scmItem == null)
            {
                _log.LogError(DESCRIPTION_GENERATION_ERROR);
                return description;
            }

            if (scmItem.IsDefault)
            {
                description += string.Format(DESCRIPTION_IS_DEFAULT_TEMPLATE, scmItem.IsDefault ? bool.TrueString : bool.FalseString) + Environment.NewLine;
            }
            description += string.Format(DESCRIPTION_SCM_TYPE_TEMPLATE, scmItem.ScmType);

            if (!string.IsNullOrEmpty(scmItem.LocalRepositoryPath))
            {
                description += Environment.NewLine + string.Format(DESCRIPTION_LOCAL_REPOSITORY_PATH_TEMPLATE, scmItem.LocalRepositoryPath);
            }

            if (!string.IsNullOrEmpty(scmItem.ServerUrl))
            {
                description += Environment.NewLine + string.Format(DESCRIPTION_SERVER_URL_TEMPLATE, scmItem.ServerUrl);
            }

            return description;
        }

        /// <summary>
        /// Adds the entry that stands for automatic detection, with the user profile folder as its
        /// path. It is the default only when the page holds no default file name. It has no
        /// FileName, so it never matches a saved name.
        /// </summary>
        private void AddAutomaticDefinitionConfiguration()
        {
            ScmConfigurationItem configurationItem = new ScmConfigurationItem();
            configurationItem.ScmType = "Automatic Definition";
            configurationItem.LocalRepositoryPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            string defaultConfigurationFileName = OptionPage.DefaultConfigurationFileName;
            // Shows this entry's description right away when it is the default, because nothing
            // else is selected yet.
            if ((defaultConfigurationFileName == null) || (defaultConfigurationFileName.Length == 0))
            {
                configurationItem.IsDefault = true;
                SelectedScmItemDescription.Text = GenerateScmItemDescription(configurationItem);
            }

            _configurationItems.Add(configurationItem);
        }

        /// <summary>
        /// Converts one SCM file into a display item. It returns false, adding nothing, for any
        /// type other than Git, Mercurial, TFS or RTC. The item's identity is the file name without
        /// its extension, and a saved default name matches it case-insensitively under the current
        /// culture.
        /// </summary>
        private bool AddConfiguration(ScmFile scmFile)
        {
            ScmConfigurationItem configurationItem = new ScmConfigurationItem();
            configurationItem.IsDefault = false;

            ScmFileConstants.SCM_TYPE scmType = ScmFileUtils.GetScmType(scmFile);
            if (scmType == ScmFileConstants.SCM_TYPE.GIT)
            {
                configurationItem.ScmType = "Git";
            }
            else if (scmType == ScmFileConstants.SCM_TYPE.MERCURIAL)
            {
                configurationItem.ScmType = "Mercurial";
            }
            else if (scmType == ScmFileConstants.SCM_TYPE.TFS)
            {
                configurationItem.ScmType = "TFS";
                // Only TFS and RTC items get a server URL, each read from its own key and
                // normalized.
                if (scmFile.Contains("tfscollection"))
                {
                    string tfsUrl = scmFile.GetValue("tfscollection");
                    configurationItem.ServerUrl = ScmFileUtils.NormalizeUrl(tfsUrl);
                }
            }
            else if (scmType == ScmFileConstants.SCM_TYPE.TEAM_REPOSITORY)
            {
                configurationItem.ScmType = "RTC";
                if (scmFile.Contains("rtc-team-repository-uri"))
                {
                    string rtcUrl = scmFile.GetValue("rtc-team-repository-uri");
                    configurationItem.ServerUrl = ScmFileUtils.NormalizeUrl(rtcUrl);
                }
            }
            else
            {
                return false;
            }

            if (scmFile.Contains("currentdirectory"))
            {
                string currentDirectoryPath = scmFile.GetValue("currentdirectory");
                configurationItem.LocalRepositoryPath = ScmFileUtils.NormalizePath(currentDirectoryPath);
            }

            configurationItem.FileName = System.IO.Path.GetFileNameWithoutExtension(scmFile.FileName);
            var OptionsPageProperties = OptionPage;
            string defaultConfigurationFileName = OptionsPageProperties.DefaultConfigurationFileName;
            // An empty or null saved name leaves the item non-default, so the automatic entry
            // keeps the default.
            if ((defaultConfigurationFileName != null) && (0 < defaultConfigurationFileName.Length))
            {
                configurationItem.IsDefault = string.Equals(defaultConfigurationFileName, configurationItem.FileName, StringComparison.CurrentCultureIgnoreCase);
            }
            _configurations.Add(scmFile);
            _configurationItems.Add(configurationItem);
            if (configurationItem.IsDefault)
            {
                SelectedScmItemDescription.Text = GenerateScmItemDescription(configurationItem);
            }

            return true;
        }

        /// <summary>
        /// Reports whether the page's saved default name matches any enumerated file, comparing
        /// names without extension. A missing page or a null name counts as no match.
        /// </summary>
        private bool ContainsDefaultTemplate(ScmFilesEnumerator profilesFileEnumerator)
        {
            if (OptionPage == null || OptionPage.DefaultConfigurationFileName == null)
            {
                return false;
            }
            string defaultConfigurationFileName = OptionPage.DefaultConfigurationFileName;
            foreach (ScmFile scmFile in profilesFileEnumerator.Files)
            {
                string fileName = System.IO.Path.GetFileNameWithoutExtension(scmFile.FileName);
                if (string.Equals(defaultConfigurationFileName, fileName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the index of the first default item, or 0 when none is flagged. After a refresh,
        /// 0 is the automatic entry. For example, [Automatic, Git(default)] gives 1.
        /// </summary>
        public int GetDefaultConfigurationIndex()
        {
            int defaultIndex = 0;

            for (int index = 0; index < _configurationItems.Count; index++)
            {
                ScmConfigurationItem configurationItem = _configurationItems[index];
                if (configurationItem.IsDefault)
                {
                    return index;
                }
            }

            return defaultIndex;
        }

        /// <summary>
        /// Rebuilds both lists from scratch, then rebinds.
        /// </summary>
        public void RefreshConfigurationsList()
        {
            _configurations.Clear();
            _configurationItems.Clear();
            ScmFilesEnumerator scmFileEnumerator = new ScmFilesEnumerator();
            // A saved default that no longer matches a file is cleared to "", so
            // AddAutomaticDefinitionConfiguration marks the automatic entry as default. Selecting
            // the automatic entry via Set as Default stores its null FileName, and the next
            // refresh ends up here and resets it to "".
            if(!ContainsDefaultTemplate(scmFileEnumerator))
            {
                if (OptionPage != null)
                {
                    OptionPage.DefaultConfigurationFileName = "";
                }
            }
            // Added before the files so that it always sits at index 0.
            AddAutomaticDefinitionConfiguration();
            foreach (ScmFile scmFile in scmFileEnumerator.Files)
            {
                AddConfiguration(scmFile);
            }

            // The items live in a plain List that raises no change events, so the binding must be
            // reset for the combo box to see the new contents.
            _configurationBindingSource.ResetBindings(true);
            // Moving the position changes the combo box selection, which runs the selection
            // handler to update the description and button.
            _configurationBindingSource.Position = GetDefaultConfigurationIndex();
        }

        /// <summary>
        /// OptionPage must already be set. Setting Checked here can raise CheckStateChanged, which
        /// writes the same value back to the page.
        /// </summary>
        public void Initialize()
        {
            UseSolutionPathCheckBox.Checked = OptionPage.UseOpenSolutionPath;
            RefreshConfigurationsList();
        }

        private void ConfigurationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the label first, so a selection that is not a configuration item leaves it
            // blank.
            SelectedScmItemDescription.Text = string.Empty;

            if (sender == null || !(sender is ComboBox))
            {
                return;
            }

            ComboBox comboBox = sender as ComboBox;
            object item = comboBox.SelectedItem;
            if (!(item is ScmConfigurationItem))
            {
                return;
            }

            ScmConfigurationItem configurationItem = item as ScmConfigurationItem;
            SelectedScmItemDescription.Text = GenerateScmItemDescription(configurationItem);
            // The button is enabled only for items that are not already the default.
            SetAsDefaultButton.Enabled = !configurationItem.IsDefault;
        }

        private void AboutScmLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://support.example/docs/collaborator/vs-plugin-config");
        }

        /// <summary>
        /// Makes the selected item the only default and saves its FileName on the page.
        /// </summary>
        private void SetAsDefaultButton_Click(object sender, EventArgs e)
        {
            object item = ConfigurationsComboBox.SelectedItem;
            if (!(item is ScmConfigurationItem))
            {
                return;
            }

            ScmConfigurationItem selectedConfigurationItem = item as ScmConfigurationItem;
            OptionPage.DefaultConfigurationFileName = selectedConfigurationItem.FileName;
            // Clearing every flag first keeps exactly one default among the items.
            foreach (ScmConfigurationItem configurationItem in _configurationItems)
            {
                configurationItem.IsDefault = false;
            }

            selectedConfigurationItem.IsDefault = true;

            // Rebinding refreshes the captions, so the "(default)" marker moves to the new item.
            _configurationBindingSource.ResetBindings(true);
            SetAsDefaultButton.Enabled = false;
        }

        private void UseSolutionPathCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            // Ignored until a page is attached.
            if (OptionPage == null || !(sender is CheckBox))
            {
                return;
            }

            CheckBox checkBox = sender as CheckBox;
            OptionPage.UseOpenSolutionPath = checkBox.Checked;
        }

        // Boilerplate code
        #region Component Designer generated code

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
            // With disposing false, only base cleanup runs; the designer components are left
            // alone.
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
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.UseSolutionPathCheckBox = new System.Windows.Forms.CheckBox();
            this.UseSolutionPathLabel = new System.Windows.Forms.Label();
            this._baseSplitContainer = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ScmComboBoxPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ConfigurationsLabel = new System.Windows.Forms.Label();
            this.ConfigurationsComboBox = new System.Windows.Forms.ComboBox();
            this.SelectedScmItemDescription = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SetAsDefaultButton = new System.Windows.Forms.Button();
            this.AboutScmLinkLabel = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._baseSplitContainer)).BeginInit();
            this._baseSplitContainer.Panel1.SuspendLayout();
            this._baseSplitContainer.Panel2.SuspendLayout();
            this._baseSplitContainer.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.ScmComboBoxPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.UseSolutionPathCheckBox, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.UseSolutionPathLabel, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(541, 24);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // UseSolutionPathCheckBox
            // 
            this.UseSolutionPathCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.UseSolutionPathCheckBox.AutoSize = true;
            this.UseSolutionPathCheckBox.Location = new System.Drawing.Point(98, 3);
            this.UseSolutionPathCheckBox.Name = "UseSolutionPathCheckBox";
            this.UseSolutionPathCheckBox.Size = new System.Drawing.Size(277, 18);
            this.UseSolutionPathCheckBox.TabIndex = 3;
            this.UseSolutionPathCheckBox.Text = "Always use open solution path as local SCM directory";
            this.UseSolutionPathCheckBox.UseVisualStyleBackColor = true;
            this.UseSolutionPathCheckBox.CheckStateChanged += new System.EventHandler(this.UseSolutionPathCheckBox_CheckStateChanged);
            // 
            // UseSolutionPathLabel
            // 
            this.UseSolutionPathLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UseSolutionPathLabel.Location = new System.Drawing.Point(0, 0);
            this.UseSolutionPathLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.UseSolutionPathLabel.Name = "UseSolutionPathLabel";
            this.UseSolutionPathLabel.Size = new System.Drawing.Size(92, 24);
            this.UseSolutionPathLabel.TabIndex = 4;
            this.UseSolutionPathLabel.Text = "Use Solution Path:";
            this.UseSolutionPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this._baseSplitContainer.Panel1.Controls.Add(this.tableLayoutPanel2);
            // 
            // _baseSplitContainer.Panel2
            // 
            this._baseSplitContainer.Panel2.Controls.Add(this.AboutScmLinkLabel);
            this._baseSplitContainer.Size = new System.Drawing.Size(547, 342);
            this._baseSplitContainer.SplitterDistance = 313;
            this._baseSplitContainer.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(547, 313);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ScmComboBoxPanel);
            this.panel1.Controls.Add(this.SelectedScmItemDescription);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 33);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(541, 277);
            this.panel1.TabIndex = 5;
            // 
            // ScmComboBoxPanel
            // 
            this.ScmComboBoxPanel.Controls.Add(this.tableLayoutPanel1);
            this.ScmComboBoxPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ScmComboBoxPanel.Location = new System.Drawing.Point(0, 0);
            this.ScmComboBoxPanel.Name = "ScmComboBoxPanel";
            this.ScmComboBoxPanel.Size = new System.Drawing.Size(541, 30);
            this.ScmComboBoxPanel.TabIndex = 6;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ConfigurationsLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ConfigurationsComboBox, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(541, 30);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // ConfigurationsLabel
            // 
            this.ConfigurationsLabel.AutoSize = true;
            this.ConfigurationsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfigurationsLabel.Location = new System.Drawing.Point(0, 0);
            this.ConfigurationsLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 5);
            this.ConfigurationsLabel.Name = "ConfigurationsLabel";
            this.ConfigurationsLabel.Size = new System.Drawing.Size(92, 25);
            this.ConfigurationsLabel.TabIndex = 8;
            this.ConfigurationsLabel.Text = "Configurations:";
            this.ConfigurationsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ConfigurationsComboBox
            // 
            this.ConfigurationsComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfigurationsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConfigurationsComboBox.FormattingEnabled = true;
            this.ConfigurationsComboBox.Location = new System.Drawing.Point(98, 3);
            this.ConfigurationsComboBox.Name = "ConfigurationsComboBox";
            this.ConfigurationsComboBox.Size = new System.Drawing.Size(440, 21);
            this.ConfigurationsComboBox.TabIndex = 9;
            // 
            // SelectedScmItemDescription
            // 
            this.SelectedScmItemDescription.Location = new System.Drawing.Point(0, 30);
            this.SelectedScmItemDescription.Name = "SelectedScmItemDescription";
            this.SelectedScmItemDescription.Size = new System.Drawing.Size(538, 139);
            this.SelectedScmItemDescription.TabIndex = 10;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.SetAsDefaultButton);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 253);
            this.panel2.Margin = new System.Windows.Forms.Padding(3, 3, 30, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(541, 24);
            this.panel2.TabIndex = 11;
            // 
            // SetAsDefaultButton
            // 
            this.SetAsDefaultButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.SetAsDefaultButton.Location = new System.Drawing.Point(445, 0);
            this.SetAsDefaultButton.Name = "SetAsDefaultButton";
            this.SetAsDefaultButton.Size = new System.Drawing.Size(96, 24);
            this.SetAsDefaultButton.TabIndex = 12;
            this.SetAsDefaultButton.Text = "Set as Default";
            this.SetAsDefaultButton.UseVisualStyleBackColor = true;
            this.SetAsDefaultButton.Click += new System.EventHandler(this.SetAsDefaultButton_Click);
            // 
            // AboutScmLinkLabel
            // 
            this.AboutScmLinkLabel.AutoSize = true;
            this.AboutScmLinkLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.AboutScmLinkLabel.Location = new System.Drawing.Point(0, 12);
            this.AboutScmLinkLabel.Name = "AboutScmLinkLabel";
            this.AboutScmLinkLabel.Size = new System.Drawing.Size(102, 13);
            this.AboutScmLinkLabel.TabIndex = 13;
            this.AboutScmLinkLabel.TabStop = true;
            this.AboutScmLinkLabel.Text = "About SCM Settings";
            this.AboutScmLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AboutScmLinkLabel_LinkClicked);
            // 
            // OptionsScmPageWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._baseSplitContainer);
            this.Name = "OptionsScmPageWindow";
            this.Size = new System.Drawing.Size(547, 342);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this._baseSplitContainer.Panel1.ResumeLayout(false);
            this._baseSplitContainer.Panel2.ResumeLayout(false);
            this._baseSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._baseSplitContainer)).EndInit();
            this._baseSplitContainer.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ScmComboBoxPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer _baseSplitContainer;
        private System.Windows.Forms.LinkLabel AboutScmLinkLabel;
        private System.Windows.Forms.Panel ScmComboBoxPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label ConfigurationsLabel;
        private System.Windows.Forms.ComboBox ConfigurationsComboBox;
        private System.Windows.Forms.Label SelectedScmItemDescription;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button SetAsDefaultButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox UseSolutionPathCheckBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label UseSolutionPathLabel;

        #endregion
    }

    /// <summary>
    /// A display model for one combo box entry. Its Caption joins the non-empty parts with "; ".
    /// </summary>
    class ScmConfigurationItem
    {
        /// <summary>
        /// Appends postfix, preceded by "; " only when the string already has text. A null or empty
        /// postfix leaves the string unchanged. The caller must pass a non-null originalString.
        /// </summary>
        private string AddNamePostfix(string originalString, string postfix)
        {
            if (string.IsNullOrEmpty(postfix))
            {
                return originalString;
            }

            if (0 < originalString.Length)
            {
                originalString += "; ";
            }

            return originalString + postfix;
        }


        public string ScmType { get; set; }
        public string FileName { get; set; }
        public string LocalRepositoryPath { get; set; }
        public string ServerUrl { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Built from the default marker, type, path and URL in that order. For example, a default
        /// Git item at C:\repo with no URL reads "(default); Git; C:\repo".
        /// </summary>
        public string Caption
        {
            get
            {
                string caption = string.Empty;

                if (IsDefault)
                {
                    caption = AddNamePostfix(caption, "(default)");
                }
                caption = AddNamePostfix(caption, ScmType);
                caption = AddNamePostfix(caption, LocalRepositoryPath);
                caption = AddNamePostfix(caption, ServerUrl);

                return caption;
            }
            // The setter discards its value, so the caption always reflects the other properties.
            set { }
        }
    }
}
