using System;
using System.Windows.Forms;

using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;

using System.Drawing;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// User control used as Connection options page window
    /// </summary>
    public partial class OptionsConnectionPageWindow : UserControl
    {
        private Color _testConnectionDefaultColor;

        /// <summary>
        /// Reference to parent connection page
        /// </summary>
        private OptionsConnectionPage _connectionPage;

        private Logger _log;

        /// <summary>
        /// Constructor for connection page window
        /// </summary>
        public OptionsConnectionPageWindow()
        {
            InitializeComponent();

            // Kept so that editing the server URL can return the button to its neutral colour
            // after a test has tinted it red or green.
            _testConnectionDefaultColor = _testConnectionButton.BackColor;

            _log = new Logger(GetType());
        }

        /// <summary>
        /// Reference to connection page object
        /// </summary>
        public OptionsConnectionPage ConnectionPage
        {
            set
            {
                _connectionPage = value;
            }

            get
            {
                return _connectionPage;
            }
        }
        
        /// <summary>
        /// Initializes window when it is first shown
        /// </summary>
        public void Initialize()
        {
            // Each assignment below raises the control's change event. Those handlers write the
            // same value back to the page, and the CheckedChanged handler also enables or disables
            // the proxy controls to match.
            _useProxyCheckBox.Checked = _connectionPage.UseProxy;
            _userNameTextBox.Text = _connectionPage.UserName;
            _userPasswordTextBox.Text = _connectionPage.UserPassword;
            _proxyHostTextBox.Text = _connectionPage.ProxyHost;
            try
            {
                // NumericUpDown throws when the value lies outside 1..65535. For example, a stored
                // port of 0 falls back to the minimum of 1, and ValueChanged then writes 1 back to
                // the page.
                _proxyPortSpinEdit.Value = _connectionPage.ProxyPort;
            }
            catch (ArgumentOutOfRangeException)
            {
                _proxyPortSpinEdit.Value = _proxyPortSpinEdit.Minimum;
            }
            _proxyLoginTextBox.Text = _connectionPage.ProxyLogin;
            _proxyPasswordTextBox.Text = _connectionPage.ProxyPassword;

            var list = _connectionPage.EndpointList;
            foreach (var endpoint in list)
            {
                // Empty entries are skipped. An empty HostsString splits into a single empty
                // entry, which would otherwise show as a blank item.
                if (!String.IsNullOrEmpty(endpoint))
                {
                    _serverUrlComboBox.Items.Add(endpoint);
                }
            }

            if (_serverUrlComboBox.Items.Count > 0)
            {
                // Selecting the first item raises SelectedIndexChanged, which marks it as the
                // selected endpoint. That item is already at the front of the page list.
                _serverUrlComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Event handler for username text box
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void userNameTextBox_TextChanged(object sender, EventArgs e)
        {
            ConnectionPage.UserName = _userNameTextBox.Text;
        }

        /// <summary>
        /// Event handler for password text box
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void userPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            ConnectionPage.UserPassword = _userPasswordTextBox.Text;
        }

        /// <summary>
        /// Event handler for changing selected server
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void serverUrlComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen URL moves to the front of the page list, so the most recently used server
            // is stored first.
            var endpoint = _serverUrlComboBox.SelectedItem.ToString();

            if (!ConnectionPage.EndpointList.Contains(endpoint))
            {
                ConnectionPage.EndpointList.Add(endpoint);
            }

            ConnectionPage.SetSelectedEndpoint(endpoint);
        }

        /// <summary>
        /// Event handler for editing text of combo box
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void serverUrlComboBox_TextUpdate(object sender, EventArgs e)
        {
            _testConnectionButton.BackColor = _testConnectionDefaultColor;
        }

        /// <summary>
        /// Event handler for Test Connection button
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void testConnectionButton_Click(object sender, EventArgs e)
        {
            // Any typed URL is added as an item and selected first, so it is remembered as
            // recently used even if the test then fails.
            UpdateEndpointList();

            // Starts red so that every path that does not reach success, including a thrown
            // exception, leaves the button red.
            _testConnectionButton.BackColor = Color.PaleVioletRed;

            try
            {
                // Check that everything is in place
                if (string.IsNullOrWhiteSpace(_serverUrlComboBox.Text))
                {
                    // Validation failures are thrown so that the catch below shows the message in
                    // the status label and logs it.
                    throw new Exception(Resources.c_error_ServerUrlEmpty);
                }

                if (!Uri.IsWellFormedUriString(_serverUrlComboBox.Text, UriKind.Absolute))
                {
                    throw new Exception(Resources.c_error_ServerUrlInvalid);
                }

                if (string.IsNullOrWhiteSpace(_userNameTextBox.Text))
                {
                    throw new Exception(Resources.c_error_UserNameEmpty);
                }

                // Create connection options
                ConnectionSettings connectionOptions = new ConnectionSettings 
                {
                    ServerURL = GetServerURL(),
                    UserName = ConnectionPage.UserName,
                    UserPassword = ConnectionPage.UserPassword,
                    UseProxy = ConnectionPage.UseProxy,
                    ProxyHost = ConnectionPage.ProxyHost,
                    ProxyPort = ConnectionPage.ProxyPort,
                    ProxyLogin = ConnectionPage.ProxyLogin,
                    ProxyPassword = ConnectionPage.ProxyPassword
                };

                string errorText;
                // errorText is shown only when the check returns false.
                bool result = Server.CheckConnectionSettings(connectionOptions, out errorText, VsClientInformation.Instance);
                if (result == true)
                {
                    _testConnectionButton.BackColor = Color.PaleGreen;
                    _lastConnectionLabel.Text = string.Format(Resources.c_label_LastRequestTime, DateTime.Now.ToString());
                }
                else
                {
                    _testConnectionButton.BackColor = Color.PaleVioletRed;
                    _lastConnectionLabel.Text = string.Format(Resources.c_error_GenericConnectionError, errorText);
                }
            }
            catch (Exception exception)
            {
                _testConnectionButton.BackColor = Color.PaleVioletRed;
                _lastConnectionLabel.Text = string.Format(Resources.c_error_GenericConnectionError, exception.Message);
                _log.LogException(exception);
            }
        }

        #region Proxy options event handlers
        /// <summary>
        /// Event handler for help link
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void HelpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://support.vendor.example/docs/collaborator/vs-plugin-config");
        }

        /// <summary>
        /// Event handler for user proxy checkbox
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void useProxyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Proxy fields stay editable only while the proxy is in use. Their values are kept on
            // the page even when they are disabled.
            bool useProxy = _useProxyCheckBox.Checked;
            ConnectionPage.UseProxy = useProxy;

            _proxyHostLabel.Enabled = useProxy;
            _proxyHostTextBox.Enabled = useProxy;

            _proxyPortLabel.Enabled = useProxy;
            _proxyPortSpinEdit.Enabled = useProxy;

            _proxyLoginLabel.Enabled = useProxy;
            _proxyLoginTextBox.Enabled = useProxy;

            _proxyPasswordLabel.Enabled = useProxy;
            _proxyPasswordTextBox.Enabled = useProxy;
        }

        /// <summary>
        /// Event handler for proxy address text box
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void proxyAddressTextBox_TextChanged(object sender, EventArgs e)
        {
            ConnectionPage.ProxyHost = _proxyHostTextBox.Text;
        }

        /// <summary>
        /// Event handler for proxy port text box
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void _proxyPortSpinEdit_ValueChanged(object sender, EventArgs e)
        {
            // The control is limited to 1..65535, so the cast always fits in an int.
            ConnectionPage.ProxyPort = (int) _proxyPortSpinEdit.Value;
        }

        /// <summary>
        /// Event handler for proxy login text box
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void proxyLoginTextBox_TextChanged(object sender, EventArgs e)
        {
            _connectionPage.ProxyLogin = _proxyLoginTextBox.Text;
        }

        /// <summary>
        /// Event handler for proxy password text box
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void proxyPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            _connectionPage.ProxyPassword = _proxyPasswordTextBox.Text;
        }
        #endregion Proxy options event handlers

        /// <summary>
        /// Returns value for service URL text box
        /// </summary>
        /// <returns>URL for Collaborator service</returns>
        public string GetServerURL()
        {
            return _serverUrlComboBox.Text;
        }

        /// <summary>
        /// Makes the combo box text a list item and selects it. Selecting a different index makes
        /// SelectedIndexChanged move the URL to the front of the page list.
        /// </summary>
        private void UpdateEndpointList()
        {
            // Items.Contains compares case-sensitively, so two URLs that differ only in letter
            // case become separate entries.
            var text = _serverUrlComboBox.Text;
            if (!_serverUrlComboBox.Items.Contains(text))
            {
                var index = _serverUrlComboBox.Items.Add(text);
                _serverUrlComboBox.SelectedIndex = index;
            }
            else
            {
                var index = _serverUrlComboBox.Items.IndexOf(text);
                _serverUrlComboBox.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Event handler for control destruction
        /// </summary>
        /// <param name="disposing">True, if this object was removed</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
