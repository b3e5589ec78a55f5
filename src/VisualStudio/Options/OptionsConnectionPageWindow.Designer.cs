namespace RalneRex.Collaborator.VisualStudio.Options
{
    partial class OptionsConnectionPageWindow
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._targetUrlLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._serverUrlComboBox = new System.Windows.Forms.ComboBox();
            this._userNameLabel = new System.Windows.Forms.Label();
            this._userNameTextBox = new System.Windows.Forms.TextBox();
            this._userPasswordLabel = new System.Windows.Forms.Label();
            this._userPasswordTextBox = new System.Windows.Forms.TextBox();
            this._testConnectionButton = new System.Windows.Forms.Button();
            this._lastConnectionLabel = new System.Windows.Forms.Label();
            this._useProxyCheckBox = new System.Windows.Forms.CheckBox();
            this._proxyHostLabel = new System.Windows.Forms.Label();
            this._proxyPortLabel = new System.Windows.Forms.Label();
            this._proxyHostTextBox = new System.Windows.Forms.TextBox();
            this._proxyPortSpinEdit = new System.Windows.Forms.NumericUpDown();
            this._proxyLoginLabel = new System.Windows.Forms.Label();
            this._proxyLoginTextBox = new System.Windows.Forms.TextBox();
            this._proxyPasswordLabel = new System.Windows.Forms.Label();
            this._proxyPasswordTextBox = new System.Windows.Forms.TextBox();
            HelpLinkLabel = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._proxyPortSpinEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // _targetUrlLabel
            // 
            this._targetUrlLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._targetUrlLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._targetUrlLabel, 2);
            this._targetUrlLabel.Location = new System.Drawing.Point(3, 8);
            this._targetUrlLabel.Name = "_targetUrlLabel";
            this._targetUrlLabel.Size = new System.Drawing.Size(66, 13);
            this._targetUrlLabel.TabIndex = 0;
            this._targetUrlLabel.Text = "Server URL:";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._targetUrlLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._serverUrlComboBox, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._userNameLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._userNameTextBox, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._userPasswordLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._userPasswordTextBox, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._testConnectionButton, 2, 8);
            this.tableLayoutPanel1.Controls.Add(this._lastConnectionLabel, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this._useProxyCheckBox, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._proxyHostLabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._proxyPortLabel, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this._proxyHostTextBox, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this._proxyPortSpinEdit, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this._proxyLoginLabel, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this._proxyLoginTextBox, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this._proxyPasswordLabel, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this._proxyPasswordTextBox, 2, 7);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 10;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(432, 289);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _serverUrlComboBox
            // 
            this._serverUrlComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._serverUrlComboBox.FormattingEnabled = true;
            this._serverUrlComboBox.Location = new System.Drawing.Point(109, 3);
            this._serverUrlComboBox.Name = "_serverUrlComboBox";
            this._serverUrlComboBox.Size = new System.Drawing.Size(320, 21);
            this._serverUrlComboBox.TabIndex = 1;
            this._serverUrlComboBox.SelectedIndexChanged += new System.EventHandler(this.serverUrlComboBox_SelectedIndexChanged);
            this._serverUrlComboBox.TextUpdate += new System.EventHandler(this.serverUrlComboBox_TextUpdate);
            // 
            // _userNameLabel
            // 
            this._userNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._userNameLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._userNameLabel, 2);
            this._userNameLabel.Location = new System.Drawing.Point(3, 38);
            this._userNameLabel.Name = "_userNameLabel";
            this._userNameLabel.Size = new System.Drawing.Size(58, 13);
            this._userNameLabel.TabIndex = 2;
            this._userNameLabel.Text = "Username:";
            // 
            // _userNameTextBox
            // 
            this._userNameTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._userNameTextBox.Location = new System.Drawing.Point(109, 33);
            this._userNameTextBox.Name = "_userNameTextBox";
            this._userNameTextBox.Size = new System.Drawing.Size(320, 20);
            this._userNameTextBox.TabIndex = 3;
            this._userNameTextBox.TextChanged += new System.EventHandler(this.userNameTextBox_TextChanged);
            // 
            // _userPasswordLabel
            // 
            this._userPasswordLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._userPasswordLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._userPasswordLabel, 2);
            this._userPasswordLabel.Location = new System.Drawing.Point(3, 68);
            this._userPasswordLabel.Name = "_userPasswordLabel";
            this._userPasswordLabel.Size = new System.Drawing.Size(56, 13);
            this._userPasswordLabel.TabIndex = 4;
            this._userPasswordLabel.Text = "Password:";
            // 
            // _userPasswordTextBox
            // 
            this._userPasswordTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._userPasswordTextBox.Location = new System.Drawing.Point(109, 63);
            this._userPasswordTextBox.Name = "_userPasswordTextBox";
            this._userPasswordTextBox.Size = new System.Drawing.Size(320, 20);
            this._userPasswordTextBox.TabIndex = 5;
            this._userPasswordTextBox.UseSystemPasswordChar = true;
            this._userPasswordTextBox.TextChanged += new System.EventHandler(this.userPasswordTextBox_TextChanged);
            // 
            // _testConnectionButton
            // 
            this._testConnectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._testConnectionButton.Location = new System.Drawing.Point(332, 243);
            this._testConnectionButton.Name = "_testConnectionButton";
            this._testConnectionButton.Size = new System.Drawing.Size(97, 23);
            this._testConnectionButton.TabIndex = 6;
            this._testConnectionButton.Text = "Test Connection";
            this._testConnectionButton.UseVisualStyleBackColor = true;
            this._testConnectionButton.Click += new System.EventHandler(this.testConnectionButton_Click);
            // 
            // _lastConnectionLabel
            // 
            this._lastConnectionLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lastConnectionLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._lastConnectionLabel, 2);
            this._lastConnectionLabel.Location = new System.Drawing.Point(19, 273);
            this._lastConnectionLabel.Margin = new System.Windows.Forms.Padding(3);
            this._lastConnectionLabel.Name = "_lastConnectionLabel";
            this._lastConnectionLabel.Size = new System.Drawing.Size(158, 13);
            this._lastConnectionLabel.TabIndex = 7;
            this._lastConnectionLabel.Text = "Last Successful request : Never";
            // 
            // _useProxyCheckBox
            // 
            this._useProxyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._useProxyCheckBox.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._useProxyCheckBox, 2);
            this._useProxyCheckBox.Location = new System.Drawing.Point(3, 100);
            this._useProxyCheckBox.Name = "_useProxyCheckBox";
            this._useProxyCheckBox.Size = new System.Drawing.Size(74, 17);
            this._useProxyCheckBox.TabIndex = 8;
            this._useProxyCheckBox.Text = "Use Proxy";
            this._useProxyCheckBox.UseVisualStyleBackColor = true;
            this._useProxyCheckBox.CheckedChanged += new System.EventHandler(this.useProxyCheckBox_CheckedChanged);
            // 
            // _proxyHostLabel
            // 
            this._proxyHostLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._proxyHostLabel.AutoSize = true;
            this._proxyHostLabel.Enabled = false;
            this._proxyHostLabel.Location = new System.Drawing.Point(19, 128);
            this._proxyHostLabel.Name = "_proxyHostLabel";
            this._proxyHostLabel.Size = new System.Drawing.Size(59, 13);
            this._proxyHostLabel.TabIndex = 9;
            this._proxyHostLabel.Text = "Proxy host:";
            // 
            // _proxyPortLabel
            // 
            this._proxyPortLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._proxyPortLabel.AutoSize = true;
            this._proxyPortLabel.Enabled = false;
            this._proxyPortLabel.Location = new System.Drawing.Point(19, 158);
            this._proxyPortLabel.Name = "_proxyPortLabel";
            this._proxyPortLabel.Size = new System.Drawing.Size(57, 13);
            this._proxyPortLabel.TabIndex = 10;
            this._proxyPortLabel.Text = "Proxy port:";
            // 
            // _proxyHostTextBox
            // 
            this._proxyHostTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._proxyHostTextBox.Enabled = false;
            this._proxyHostTextBox.Location = new System.Drawing.Point(109, 123);
            this._proxyHostTextBox.Name = "_proxyHostTextBox";
            this._proxyHostTextBox.Size = new System.Drawing.Size(320, 20);
            this._proxyHostTextBox.TabIndex = 11;
            this._proxyHostTextBox.TextChanged += new System.EventHandler(this.proxyAddressTextBox_TextChanged);
            // 
            // _proxyPortSpinEdit
            // 
            this._proxyPortSpinEdit.Enabled = false;
            this._proxyPortSpinEdit.Location = new System.Drawing.Point(109, 153);
            this._proxyPortSpinEdit.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._proxyPortSpinEdit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._proxyPortSpinEdit.Name = "_proxyPortSpinEdit";
            this._proxyPortSpinEdit.Size = new System.Drawing.Size(120, 20);
            this._proxyPortSpinEdit.TabIndex = 12;
            this._proxyPortSpinEdit.Value = new decimal(new int[] {
            8888,
            0,
            0,
            0});
            this._proxyPortSpinEdit.ValueChanged += new System.EventHandler(this._proxyPortSpinEdit_ValueChanged);
            // 
            // _proxyLoginLabel
            // 
            this._proxyLoginLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._proxyLoginLabel.AutoSize = true;
            this._proxyLoginLabel.Enabled = false;
            this._proxyLoginLabel.Location = new System.Drawing.Point(19, 188);
            this._proxyLoginLabel.Name = "_proxyLoginLabel";
            this._proxyLoginLabel.Size = new System.Drawing.Size(61, 13);
            this._proxyLoginLabel.TabIndex = 13;
            this._proxyLoginLabel.Text = "Proxy login:";
            // 
            // _proxyLoginTextBox
            // 
            this._proxyLoginTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._proxyLoginTextBox.Enabled = false;
            this._proxyLoginTextBox.Location = new System.Drawing.Point(109, 183);
            this._proxyLoginTextBox.Name = "_proxyLoginTextBox";
            this._proxyLoginTextBox.Size = new System.Drawing.Size(320, 20);
            this._proxyLoginTextBox.TabIndex = 15;
            this._proxyLoginTextBox.TextChanged += new System.EventHandler(this.proxyLoginTextBox_TextChanged);
            // 
            // _proxyPasswordLabel
            // 
            this._proxyPasswordLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._proxyPasswordLabel.AutoSize = true;
            this._proxyPasswordLabel.Enabled = false;
            this._proxyPasswordLabel.Location = new System.Drawing.Point(19, 218);
            this._proxyPasswordLabel.Name = "_proxyPasswordLabel";
            this._proxyPasswordLabel.Size = new System.Drawing.Size(84, 13);
            this._proxyPasswordLabel.TabIndex = 14;
            this._proxyPasswordLabel.Text = "Proxy password:";
            // 
            // _proxyPasswordTextBox
            // 
            this._proxyPasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._proxyPasswordTextBox.Enabled = false;
            this._proxyPasswordTextBox.Location = new System.Drawing.Point(109, 213);
            this._proxyPasswordTextBox.Name = "_proxyPasswordTextBox";
            this._proxyPasswordTextBox.Size = new System.Drawing.Size(320, 20);
            this._proxyPasswordTextBox.TabIndex = 15;
            this._proxyPasswordTextBox.UseSystemPasswordChar = true;
            this._proxyPasswordTextBox.TextChanged += new System.EventHandler(this.proxyPasswordTextBox_TextChanged);
            // 
            // HelpLinkLabel
            // 
            this.HelpLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.HelpLinkLabel.AutoSize = true;
            this.HelpLinkLabel.Location = new System.Drawing.Point(6, 312);
            this.HelpLinkLabel.Name = "HelpLinkLabel";
            this.HelpLinkLabel.Size = new System.Drawing.Size(135, 13);
            this.HelpLinkLabel.TabIndex = 1;
            this.HelpLinkLabel.TabStop = true;
            this.HelpLinkLabel.Text = "About Collaborator Settings";
            this.HelpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HelpLinkLabel_LinkClicked);
            // 
            // OptionsConnectionPageWindow
            // 
            this.Controls.Add(this.HelpLinkLabel);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OptionsConnectionPageWindow";
            this.Size = new System.Drawing.Size(432, 328);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._proxyPortSpinEdit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _userNameLabel;
        private System.Windows.Forms.Label _userPasswordLabel;
        private System.Windows.Forms.TextBox _userPasswordTextBox;
        private System.Windows.Forms.TextBox _userNameTextBox;
        private System.Windows.Forms.Label _targetUrlLabel;
        private System.Windows.Forms.ComboBox _serverUrlComboBox;
        private System.Windows.Forms.Button _testConnectionButton;
        private System.Windows.Forms.Label _lastConnectionLabel;
        private System.Windows.Forms.LinkLabel HelpLinkLabel;
        private System.Windows.Forms.CheckBox _useProxyCheckBox;
        private System.Windows.Forms.Label _proxyHostLabel;
        private System.Windows.Forms.Label _proxyPortLabel;
        private System.Windows.Forms.TextBox _proxyHostTextBox;
        private System.Windows.Forms.NumericUpDown _proxyPortSpinEdit;
        private System.Windows.Forms.Label _proxyLoginLabel;
        private System.Windows.Forms.TextBox _proxyLoginTextBox;
        private System.Windows.Forms.Label _proxyPasswordLabel;
        private System.Windows.Forms.TextBox _proxyPasswordTextBox;

    }
}
