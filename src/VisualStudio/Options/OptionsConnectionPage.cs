using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// Connection options page in Visual Studio
    /// </summary>
    [Guid("BD27A573-F0EC-46AB-A71F-5B5FD73AB36E")]
    public class OptionsConnectionPage : DialogPage, IConnectionOptions, IProfileManager
    {
        /// <summary>
        /// Reference to window used as options page
        /// </summary>
        private OptionsConnectionPageWindow _connectionPageWindow;

        /// <summary>
        /// Constructor of connection page
        /// </summary>
        public OptionsConnectionPage()
        {
        }

        /// <summary>
        /// Window property reference
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                // The window is created once and reused for the life of the page. ConnectionPage
                // must be set before Initialize, because Initialize reads every value from the
                // page.
                if (_connectionPageWindow == null)
                {
                    _connectionPageWindow = new OptionsConnectionPageWindow();

                    _connectionPageWindow.ConnectionPage = this;
                    _connectionPageWindow.Initialize();
                }

                return _connectionPageWindow;
            }
        }

        /// <summary>
        /// Applies changes from user interface to service interface
        /// </summary>
        /// <param name="serverUrl">The server URL to be used</param>
        /// <returns>Always true</returns>
        public bool Apply(string serverUrl)
        {
            // Update Collaborator settings
            IServer server = Server.Instance;
            // The server is marked disconnected while its session values are replaced, and
            // connected again once they are all set.
            server.Connected = false;

            ISessionInfo sessionInfo = server.SessionInfo;
            // Moves the applied URL to the front, so HostsString saves it first and it is
            // preselected next time.
            SetSelectedEndpoint(serverUrl);
            sessionInfo.ServerURL = serverUrl;
            sessionInfo.UserName = UserName;
            sessionInfo.UserPassword = UserPassword;
            sessionInfo.UseProxy = UseProxy;
            sessionInfo.ProxyHost = ProxyHost;
            sessionInfo.ProxyPort = ProxyPort;
            sessionInfo.ProxyLogin = ProxyLogin;
            sessionInfo.ProxyPassword = ProxyPassword;

            // Client identity is sent along with the user's settings on every apply.
            VsClientInformation clientInformation = VsClientInformation.Instance;
            sessionInfo.ClientBuild = clientInformation.Build;
            sessionInfo.ClientGuid = clientInformation.Guid;
            sessionInfo.ClientVersion = clientInformation.Version;

            server.Connected = true;
            return true;
        }

        /// <summary>
        /// Event handler for options page being applied
        /// </summary>
        /// <param name="e">Options page arguments</param>
        protected override void OnApply(DialogPage.PageApplyEventArgs e)
        {
            // Take user input only if it is OK button pressed and it is not an auto save
            if (e.ApplyBehavior == DialogPage.ApplyKind.Apply)
            {
                // Only a real Apply copies the URL into the session. Other apply kinds still reach
                // the base handler below.
                string serverUrl = _connectionPageWindow.GetServerURL();
                Apply(serverUrl);
            }
            base.OnApply(e);
        }

        #region IConnectionOptions implementation
        #region Server credentials
        /// <summary>
        /// Username used to connect to Collaborator server
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Password used to connect to Collaborator server
        /// </summary>
        [TypeConverter(typeof(ProtectedPasswordConverter))]
        public string UserPassword { get; set; }
        #endregion Server credentials

        #region Proxy credentials
        /// <summary>
        /// Whether to use proxy server to connect to Collaborator server
        /// </summary>
        public bool UseProxy { get; set; }

        /// <summary>
        /// Host name for proxy server 
        /// </summary>
        public string ProxyHost { get; set; }

        /// <summary>
        /// Port number for proxy server
        /// </summary>
        public int ProxyPort { get; set; }

        /// <summary>
        /// Username used to connect to proxy server
        /// </summary>
        public string ProxyLogin { get; set; }

        /// <summary>
        /// Password used to connect to proxy server
        /// </summary>
        [TypeConverter(typeof(ProtectedPasswordConverter))]
        public string ProxyPassword { get; set; }
        #endregion Proxy credentials

        #region Endpoints
        private List<string> _endpointList = new List<string>();
        public List<string> EndpointList 
        { 
            get
            {
                return _endpointList;
            }

            set
            {
                _endpointList = value;
            }
        }

        /// <summary>
        /// Delimiter symbol, used for host list serialization
        /// </summary>
        private char _delimiterSymbol = ';';

        /// <summary>
        /// List of possible connection endpoints, saved in order by last used
        /// </summary>
        public string HostsString 
        {
            get
            {
                // Joins the entries with the delimiter, most recent first. For example, ["a", "b"]
                // gives "a;b" and an empty list gives "".
                string val = "";
                foreach (var host in _endpointList)
                {
                    val += host;
                    val += _delimiterSymbol;
                }

                if (val.Length > 0)
                {
                    // Drops the trailing delimiter added after the last entry.
                    val = val.Substring(0, val.Length - 1);
                }

                return val;
            }

            set
            {
                // Split always yields at least one element: "" gives [""] and "a;;b" gives ["a",
                // "", "b"]. Empty entries are kept here; the window skips them when it fills its
                // list.
                string[] hosts = value.Split(_delimiterSymbol);

                // Replaces the list contents in place, so a caller holding EndpointList sees the
                // new entries.
                _endpointList.Clear();
                _endpointList.AddRange(hosts);

                if (_endpointList.Count > 0)
                {
                    // Mark first endpoint as selected
                    SetSelectedEndpoint(_endpointList[0]);
                }
            }
        }

        /// <summary>
        /// Moves endpoints to the front of the list
        /// </summary>
        /// <param name="endpoint">Endpoint to be moved</param>
        public void SetSelectedEndpoint(string endpoint)
        {
            // Remove takes out only the first match. If the endpoint appeared only once before, it
            // appears exactly once afterwards, at index 0.
            if (_endpointList.Contains(endpoint))
            {
                _endpointList.Remove(endpoint);
            }

            // An endpoint not yet in the list is added here, so this method also records new
            // servers.
            _endpointList.Insert(0, endpoint);
        }

        /// <summary>
        /// Returns currently used endpoint
        /// </summary>
        /// <returns>Currently selected endpoint</returns>
        public string GetSelectedEndpoint()
        {
            if (_endpointList.Count > 0)
            {
                return _endpointList[0];
            }

            // null is returned only when the list is empty. After HostsString has been assigned,
            // the list always holds at least one entry.
            return null;
        }
        #endregion Endpoints
        #endregion IConnectionOptions implementation

        /// <summary>
        /// The page saves and loads its properties as strings through their converters: a password
        /// is saved encrypted for the current Windows user, and one saved before in plain text is
        /// read as it is.
        /// </summary>
        private class ProtectedPasswordConverter : StringConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType != typeof(string) || String.IsNullOrEmpty(value as string))
                    return base.ConvertTo(context, culture, value, destinationType);
                return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes((string)value), null, DataProtectionScope.CurrentUser));
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                try
                {
                    return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String((string)value), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception e) when (e is FormatException || e is CryptographicException)
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }
        }
    }
}
