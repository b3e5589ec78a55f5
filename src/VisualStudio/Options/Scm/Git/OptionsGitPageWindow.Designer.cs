namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Git
{
    partial class OptionsGitPageWindow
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
            this.gitConfigurationTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gitConfigurationLabel = new System.Windows.Forms.Label();
            this.ConfigurationComboBox = new System.Windows.Forms.ComboBox();
            this.gitEditorGroupBox = new System.Windows.Forms.GroupBox();
            this.gitEditorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.gitRepositoryPathLabel = new System.Windows.Forms.Label();
            this.gitExePathLabel = new System.Windows.Forms.Label();
            this.gitRepositoryPathTextBox = new System.Windows.Forms.TextBox();
            this.RepositoryPathButton = new System.Windows.Forms.Button();
            this.gitExePathTextBox = new System.Windows.Forms.TextBox();
            this.ExePathButton = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.gitControlsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.AddConfigurationButton = new System.Windows.Forms.Button();
            this.SaveConfigurationButton = new System.Windows.Forms.Button();
            this.RemoveConfigurationButton = new System.Windows.Forms.Button();
            this.LoggerLabel = new System.Windows.Forms.Label();
            this.AboutGitLinkLabel = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.UseCommitVerifierLabel = new System.Windows.Forms.Label();
            this.UseCommitVerifierCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._baseSplitContainer)).BeginInit();
            this._baseSplitContainer.Panel1.SuspendLayout();
            this._baseSplitContainer.Panel2.SuspendLayout();
            this._baseSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._configurationSplitContainer)).BeginInit();
            this._configurationSplitContainer.Panel1.SuspendLayout();
            this._configurationSplitContainer.Panel2.SuspendLayout();
            this._configurationSplitContainer.SuspendLayout();
            this.gitConfigurationTableLayoutPanel.SuspendLayout();
            this.gitEditorGroupBox.SuspendLayout();
            this.gitEditorTableLayoutPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.gitControlsFlowLayoutPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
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
            this._baseSplitContainer.Panel1MinSize = 50;
            // 
            // _baseSplitContainer.Panel2
            // 
            this._baseSplitContainer.Panel2.Controls.Add(this.AboutGitLinkLabel);
            this._baseSplitContainer.Size = new System.Drawing.Size(628, 486);
            this._baseSplitContainer.SplitterDistance = 455;
            this._baseSplitContainer.TabIndex = 0;
            // 
            // _configurationSplitContainer
            // 
            this._configurationSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._configurationSplitContainer.Location = new System.Drawing.Point(0, 0);
            this._configurationSplitContainer.Name = "_configurationSplitContainer";
            this._configurationSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _configurationSplitContainer.Panel1
            // 
            this._configurationSplitContainer.Panel1.Controls.Add(this.gitConfigurationTableLayoutPanel);
            this._configurationSplitContainer.Panel1MinSize = 60;
            // 
            // _configurationSplitContainer.Panel2
            // 
            this._configurationSplitContainer.Panel2.Controls.Add(this.gitEditorGroupBox);
            this._configurationSplitContainer.Panel2MinSize = 30;
            this._configurationSplitContainer.Size = new System.Drawing.Size(628, 455);
            this._configurationSplitContainer.SplitterDistance = 60;
            this._configurationSplitContainer.TabIndex = 0;
            // 
            // gitConfigurationTableLayoutPanel
            // 
            this.gitConfigurationTableLayoutPanel.ColumnCount = 2;
            this.gitConfigurationTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.gitConfigurationTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.gitConfigurationTableLayoutPanel.Controls.Add(this.gitConfigurationLabel, 0, 1);
            this.gitConfigurationTableLayoutPanel.Controls.Add(this.ConfigurationComboBox, 1, 1);
            this.gitConfigurationTableLayoutPanel.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.gitConfigurationTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gitConfigurationTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.gitConfigurationTableLayoutPanel.Name = "gitConfigurationTableLayoutPanel";
            this.gitConfigurationTableLayoutPanel.RowCount = 2;
            this.gitConfigurationTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.gitConfigurationTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.gitConfigurationTableLayoutPanel.Size = new System.Drawing.Size(628, 60);
            this.gitConfigurationTableLayoutPanel.TabIndex = 1;
            // 
            // gitConfigurationLabel
            // 
            this.gitConfigurationLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.gitConfigurationLabel.Location = new System.Drawing.Point(3, 30);
            this.gitConfigurationLabel.Name = "gitConfigurationLabel";
            this.gitConfigurationLabel.Size = new System.Drawing.Size(84, 28);
            this.gitConfigurationLabel.TabIndex = 0;
            this.gitConfigurationLabel.Text = "Configuration:";
            this.gitConfigurationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ConfigurationComboBox
            // 
            this.ConfigurationComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfigurationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConfigurationComboBox.FormattingEnabled = true;
            this.ConfigurationComboBox.Location = new System.Drawing.Point(93, 33);
            this.ConfigurationComboBox.Name = "ConfigurationComboBox";
            this.ConfigurationComboBox.Size = new System.Drawing.Size(532, 21);
            this.ConfigurationComboBox.TabIndex = 1;

            // 
            // gitEditorGroupBox
            // 
            this.gitEditorGroupBox.Controls.Add(this.gitEditorTableLayoutPanel);
            this.gitEditorGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gitEditorGroupBox.Location = new System.Drawing.Point(0, 0);
            this.gitEditorGroupBox.Name = "gitEditorGroupBox";
            this.gitEditorGroupBox.Size = new System.Drawing.Size(628, 391);
            this.gitEditorGroupBox.TabIndex = 2;
            this.gitEditorGroupBox.TabStop = false;
            this.gitEditorGroupBox.Text = "Editor";
            // 
            // gitEditorTableLayoutPanel
            // 
            this.gitEditorTableLayoutPanel.ColumnCount = 3;
            this.gitEditorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
            this.gitEditorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.gitEditorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.gitEditorTableLayoutPanel.Controls.Add(this.gitRepositoryPathLabel, 0, 0);
            this.gitEditorTableLayoutPanel.Controls.Add(this.gitExePathLabel, 0, 1);
            this.gitEditorTableLayoutPanel.Controls.Add(this.gitRepositoryPathTextBox, 1, 0);
            this.gitEditorTableLayoutPanel.Controls.Add(this.RepositoryPathButton, 2, 0);
            this.gitEditorTableLayoutPanel.Controls.Add(this.gitExePathTextBox, 1, 1);
            this.gitEditorTableLayoutPanel.Controls.Add(this.ExePathButton, 2, 1);
            this.gitEditorTableLayoutPanel.Controls.Add(this.panel3, 1, 2);
            this.gitEditorTableLayoutPanel.Controls.Add(this.LoggerLabel, 0, 3);
            this.gitEditorTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gitEditorTableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.gitEditorTableLayoutPanel.Name = "gitEditorTableLayoutPanel";
            this.gitEditorTableLayoutPanel.RowCount = 4;
            this.gitEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.gitEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.gitEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.gitEditorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.gitEditorTableLayoutPanel.Size = new System.Drawing.Size(622, 372);
            this.gitEditorTableLayoutPanel.TabIndex = 0;
            // 
            // gitRepositoryPathLabel
            // 
            this.gitRepositoryPathLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.gitRepositoryPathLabel.Location = new System.Drawing.Point(3, 0);
            this.gitRepositoryPathLabel.Name = "gitRepositoryPathLabel";
            this.gitRepositoryPathLabel.Size = new System.Drawing.Size(89, 22);
            this.gitRepositoryPathLabel.TabIndex = 0;
            this.gitRepositoryPathLabel.Text = "Repository Path:";
            this.gitRepositoryPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gitExePathLabel
            // 
            this.gitExePathLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.gitExePathLabel.Location = new System.Drawing.Point(3, 27);
            this.gitExePathLabel.Name = "gitExePathLabel";
            this.gitExePathLabel.Size = new System.Drawing.Size(89, 22);
            this.gitExePathLabel.TabIndex = 1;
            this.gitExePathLabel.Text = "Git Exe:";
            this.gitExePathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gitRepositoryPathTextBox
            // 
            this.gitRepositoryPathTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.gitRepositoryPathTextBox.Location = new System.Drawing.Point(95, 1);
            this.gitRepositoryPathTextBox.Margin = new System.Windows.Forms.Padding(0, 1, 0, 8);
            this.gitRepositoryPathTextBox.Name = "gitRepositoryPathTextBox";
            this.gitRepositoryPathTextBox.Size = new System.Drawing.Size(457, 20);
            this.gitRepositoryPathTextBox.TabIndex = 2;
            // 
            // RepositoryPathButton
            // 
            this.RepositoryPathButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.RepositoryPathButton.Location = new System.Drawing.Point(560, 0);
            this.RepositoryPathButton.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.RepositoryPathButton.Name = "RepositoryPathButton";
            this.RepositoryPathButton.Size = new System.Drawing.Size(62, 22);
            this.RepositoryPathButton.TabIndex = 3;
            this.RepositoryPathButton.Text = "Browse";
            this.RepositoryPathButton.UseVisualStyleBackColor = true;
            this.RepositoryPathButton.Click += new System.EventHandler(this.RepositoryPathButton_Click);
            // 
            // gitExePathTextBox
            // 
            this.gitExePathTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.gitExePathTextBox.Location = new System.Drawing.Point(95, 28);
            this.gitExePathTextBox.Margin = new System.Windows.Forms.Padding(0, 1, 0, 8);
            this.gitExePathTextBox.Name = "gitExePathTextBox";
            this.gitExePathTextBox.Size = new System.Drawing.Size(457, 20);
            this.gitExePathTextBox.TabIndex = 4;
            // 
            // ExePathButton
            // 
            this.ExePathButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ExePathButton.Location = new System.Drawing.Point(560, 27);
            this.ExePathButton.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.ExePathButton.Name = "ExePathButton";
            this.ExePathButton.Size = new System.Drawing.Size(62, 22);
            this.ExePathButton.TabIndex = 5;
            this.ExePathButton.Text = "Browse";
            this.ExePathButton.UseVisualStyleBackColor = true;
            this.ExePathButton.Click += new System.EventHandler(this.ExePathButton_Click);
            // 
            // panel3
            // 
            this.gitEditorTableLayoutPanel.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.gitControlsFlowLayoutPanel);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(95, 54);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(527, 27);
            this.panel3.TabIndex = 6;
            // 
            // gitControlsFlowLayoutPanel
            // 
            this.gitControlsFlowLayoutPanel.Controls.Add(this.AddConfigurationButton);
            this.gitControlsFlowLayoutPanel.Controls.Add(this.SaveConfigurationButton);
            this.gitControlsFlowLayoutPanel.Controls.Add(this.RemoveConfigurationButton);
            this.gitControlsFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.gitControlsFlowLayoutPanel.Location = new System.Drawing.Point(326, 0);
            this.gitControlsFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.gitControlsFlowLayoutPanel.Name = "gitControlsFlowLayoutPanel";
            this.gitControlsFlowLayoutPanel.Size = new System.Drawing.Size(201, 27);
            this.gitControlsFlowLayoutPanel.TabIndex = 3;
            // 
            // AddConfigurationButton
            // 
            this.AddConfigurationButton.Location = new System.Drawing.Point(0, 0);
            this.AddConfigurationButton.Margin = new System.Windows.Forms.Padding(0);
            this.AddConfigurationButton.Name = "AddConfigurationButton";
            this.AddConfigurationButton.Size = new System.Drawing.Size(62, 22);
            this.AddConfigurationButton.TabIndex = 0;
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
            this.SaveConfigurationButton.TabIndex = 1;
            this.SaveConfigurationButton.Text = "Save";
            this.SaveConfigurationButton.UseVisualStyleBackColor = true;
            this.SaveConfigurationButton.Click += new System.EventHandler(this.SaveConfigurationButton_Click);
            // 
            // RemoveConfigurationButton
            // 
            this.RemoveConfigurationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoveConfigurationButton.Location = new System.Drawing.Point(138, 0);
            this.RemoveConfigurationButton.Margin = new System.Windows.Forms.Padding(0);
            this.RemoveConfigurationButton.Name = "RemoveConfigurationButton";
            this.RemoveConfigurationButton.Size = new System.Drawing.Size(62, 22);
            this.RemoveConfigurationButton.TabIndex = 2;
            this.RemoveConfigurationButton.Text = "Remove";
            this.RemoveConfigurationButton.UseVisualStyleBackColor = true;
            this.RemoveConfigurationButton.Click += new System.EventHandler(this.RemoveConfigurationButton_Click);
            // 
            // LoggerLabel
            // 
            this.LoggerLabel.BackColor = System.Drawing.SystemColors.Control;
            this.gitEditorTableLayoutPanel.SetColumnSpan(this.LoggerLabel, 2);
            this.LoggerLabel.Location = new System.Drawing.Point(3, 81);
            this.LoggerLabel.Name = "LoggerLabel";
            this.LoggerLabel.Size = new System.Drawing.Size(451, 46);
            this.LoggerLabel.TabIndex = 7;
            // 
            // AboutGitLinkLabel
            // 
            this.AboutGitLinkLabel.AutoSize = true;
            this.AboutGitLinkLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.AboutGitLinkLabel.Location = new System.Drawing.Point(0, 14);
            this.AboutGitLinkLabel.Name = "AboutGitLinkLabel";
            this.AboutGitLinkLabel.Size = new System.Drawing.Size(92, 13);
            this.AboutGitLinkLabel.TabIndex = 3;
            this.AboutGitLinkLabel.TabStop = true;
            this.AboutGitLinkLabel.Text = "About Git Settings";
            this.AboutGitLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AboutGitLinkLabel_LinkClicked);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.gitConfigurationTableLayoutPanel.SetColumnSpan(this.tableLayoutPanel1, 2);
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 105F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.UseCommitVerifierLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.UseCommitVerifierCheckBox, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(628, 30);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // UseCommitVerifierLabel
            // 
            this.UseCommitVerifierLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UseCommitVerifierLabel.Location = new System.Drawing.Point(3, 0);
            this.UseCommitVerifierLabel.Name = "UseCommitVerifierLabel";
            this.UseCommitVerifierLabel.Size = new System.Drawing.Size(99, 30);
            this.UseCommitVerifierLabel.TabIndex = 0;
            this.UseCommitVerifierLabel.Text = "Verify Commit IDs:";
            this.UseCommitVerifierLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UseCommitVerifierCheckBox
            // 
            this.UseCommitVerifierCheckBox.AutoSize = true;
            this.UseCommitVerifierCheckBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.UseCommitVerifierCheckBox.Location = new System.Drawing.Point(105, 0);
            this.UseCommitVerifierCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.UseCommitVerifierCheckBox.Name = "UseCommitVerifierCheckBox";
            this.UseCommitVerifierCheckBox.Size = new System.Drawing.Size(249, 30);
            this.UseCommitVerifierCheckBox.TabIndex = 1;
            this.UseCommitVerifierCheckBox.Text = "Verify that the specified commits exist in a Git repository before creating a rev" +
    "iew";
            this.UseCommitVerifierCheckBox.UseVisualStyleBackColor = true;
            this.UseCommitVerifierCheckBox.CheckStateChanged += new System.EventHandler(this.UseCommitVerifierCheckBox_CheckStateChanged);
            // 
            // OptionsGitPageWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._baseSplitContainer);
            this.Name = "OptionsGitPageWindow";
            this.Size = new System.Drawing.Size(628, 486);
            this._baseSplitContainer.Panel1.ResumeLayout(false);
            this._baseSplitContainer.Panel2.ResumeLayout(false);
            this._baseSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._baseSplitContainer)).EndInit();
            this._baseSplitContainer.ResumeLayout(false);
            this._configurationSplitContainer.Panel1.ResumeLayout(false);
            this._configurationSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._configurationSplitContainer)).EndInit();
            this._configurationSplitContainer.ResumeLayout(false);
            this.gitConfigurationTableLayoutPanel.ResumeLayout(false);
            this.gitEditorGroupBox.ResumeLayout(false);
            this.gitEditorTableLayoutPanel.ResumeLayout(false);
            this.gitEditorTableLayoutPanel.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.gitControlsFlowLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.SplitContainer _baseSplitContainer;
        private System.Windows.Forms.SplitContainer _configurationSplitContainer;
        private System.Windows.Forms.LinkLabel AboutGitLinkLabel;
        private System.Windows.Forms.TableLayoutPanel gitConfigurationTableLayoutPanel;
        private System.Windows.Forms.Label gitConfigurationLabel;
        private System.Windows.Forms.ComboBox ConfigurationComboBox;

        private System.Windows.Forms.GroupBox gitEditorGroupBox;
        private System.Windows.Forms.TableLayoutPanel gitEditorTableLayoutPanel;
        private System.Windows.Forms.Label gitRepositoryPathLabel;
        private System.Windows.Forms.Label gitExePathLabel;
        private System.Windows.Forms.TextBox gitRepositoryPathTextBox;
        private System.Windows.Forms.TextBox gitExePathTextBox;
        private System.Windows.Forms.Button RepositoryPathButton;
        private System.Windows.Forms.Button ExePathButton;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.FlowLayoutPanel gitControlsFlowLayoutPanel;
        private System.Windows.Forms.Button AddConfigurationButton;
        private System.Windows.Forms.Button SaveConfigurationButton;
        private System.Windows.Forms.Button RemoveConfigurationButton;
        private System.Windows.Forms.Label LoggerLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label UseCommitVerifierLabel;
        private System.Windows.Forms.CheckBox UseCommitVerifierCheckBox;
    }
}
