using System;
using System.Windows.Forms;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// Options control for the Environment page: where the command-line client is and which
    /// folder caches the review files. Every edit is written to the page at once.
    /// </summary>
    public class OptionsEnvironmentPageWindow : UserControl
    {
        private OptionsEnvironmentPage _environmentPage;

        public OptionsEnvironmentPageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page whose settings the control shows; setting it fills the controls.
        /// </summary>
        public OptionsEnvironmentPage EnvironmentPage
        {
            get
            {
                return _environmentPage;
            }
            set
            {
                // Filled before the page is kept, so filling writes nothing back to it.
                _environmentPage = null;
                ClientPathTextBox.Text = value.ClientCcollabFullPath;
                CacheDirectoryTextBox.Text = value.CacheInformationDirectory;
                _environmentPage = value;
            }
        }

        private void ClientPathTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_environmentPage != null)
            {
                _environmentPage.ClientCcollabFullPath = ClientPathTextBox.Text;
            }
        }

        private void CacheDirectoryTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_environmentPage != null)
            {
                _environmentPage.CacheInformationDirectory = CacheDirectoryTextBox.Text;
            }
        }

        /// <summary>
        /// Replaces a client path that names no file with the one found by searching.
        /// </summary>
        private void DetectClientButton_Click(object sender, EventArgs e)
        {
            _environmentPage.TrySetClientCcollabFullName();
            ClientPathTextBox.Text = _environmentPage.ClientCcollabFullPath;
        }

        private void BrowseClientButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.FileName = ClientPathTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ClientPathTextBox.Text = dialog.FileName;
                }
            }
        }

        private void BrowseCacheButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = CacheDirectoryTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    CacheDirectoryTextBox.Text = dialog.SelectedPath;
                }
            }
        }

        #region Component Designer generated code

        private TableLayoutPanel _layoutPanel;
        private Label ClientPathLabel;
        private TextBox ClientPathTextBox;
        private Button BrowseClientButton;
        private Button DetectClientButton;
        private Label CacheDirectoryLabel;
        private TextBox CacheDirectoryTextBox;
        private Button BrowseCacheButton;

        private void InitializeComponent()
        {
            this._layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ClientPathLabel = new System.Windows.Forms.Label();
            this.ClientPathTextBox = new System.Windows.Forms.TextBox();
            this.BrowseClientButton = new System.Windows.Forms.Button();
            this.DetectClientButton = new System.Windows.Forms.Button();
            this.CacheDirectoryLabel = new System.Windows.Forms.Label();
            this.CacheDirectoryTextBox = new System.Windows.Forms.TextBox();
            this.BrowseCacheButton = new System.Windows.Forms.Button();
            this._layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _layoutPanel
            // 
            this._layoutPanel.ColumnCount = 4;
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._layoutPanel.Controls.Add(this.ClientPathLabel, 0, 0);
            this._layoutPanel.Controls.Add(this.ClientPathTextBox, 1, 0);
            this._layoutPanel.Controls.Add(this.BrowseClientButton, 2, 0);
            this._layoutPanel.Controls.Add(this.DetectClientButton, 3, 0);
            this._layoutPanel.Controls.Add(this.CacheDirectoryLabel, 0, 1);
            this._layoutPanel.Controls.Add(this.CacheDirectoryTextBox, 1, 1);
            this._layoutPanel.Controls.Add(this.BrowseCacheButton, 2, 1);
            this._layoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._layoutPanel.AutoSize = true;
            this._layoutPanel.Name = "_layoutPanel";
            this._layoutPanel.RowCount = 2;
            // 
            // ClientPathLabel
            // 
            this.ClientPathLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ClientPathLabel.AutoSize = true;
            this.ClientPathLabel.Name = "ClientPathLabel";
            this.ClientPathLabel.Text = "Command-line client:";
            // 
            // ClientPathTextBox
            // 
            this.ClientPathTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ClientPathTextBox.Name = "ClientPathTextBox";
            this.ClientPathTextBox.TextChanged += new System.EventHandler(this.ClientPathTextBox_TextChanged);
            // 
            // BrowseClientButton
            // 
            this.BrowseClientButton.AutoSize = true;
            this.BrowseClientButton.Name = "BrowseClientButton";
            this.BrowseClientButton.Text = "Browse...";
            this.BrowseClientButton.Click += new System.EventHandler(this.BrowseClientButton_Click);
            // 
            // DetectClientButton
            // 
            this.DetectClientButton.AutoSize = true;
            this.DetectClientButton.Name = "DetectClientButton";
            this.DetectClientButton.Text = "Detect";
            this.DetectClientButton.Click += new System.EventHandler(this.DetectClientButton_Click);
            // 
            // CacheDirectoryLabel
            // 
            this.CacheDirectoryLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.CacheDirectoryLabel.AutoSize = true;
            this.CacheDirectoryLabel.Name = "CacheDirectoryLabel";
            this.CacheDirectoryLabel.Text = "Cache folder:";
            // 
            // CacheDirectoryTextBox
            // 
            this.CacheDirectoryTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CacheDirectoryTextBox.Name = "CacheDirectoryTextBox";
            this.CacheDirectoryTextBox.TextChanged += new System.EventHandler(this.CacheDirectoryTextBox_TextChanged);
            // 
            // BrowseCacheButton
            // 
            this.BrowseCacheButton.AutoSize = true;
            this.BrowseCacheButton.Name = "BrowseCacheButton";
            this.BrowseCacheButton.Text = "Browse...";
            this.BrowseCacheButton.Click += new System.EventHandler(this.BrowseCacheButton_Click);
            // 
            // OptionsEnvironmentPageWindow
            // 
            this.Controls.Add(this._layoutPanel);
            this.Name = "OptionsEnvironmentPageWindow";
            this.Size = new System.Drawing.Size(550, 290);
            this._layoutPanel.ResumeLayout(false);
            this._layoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
