// Stand-in for the review server client library's entry point (RalneRex.Collaborator.Api.Server)
// and its session: logging in checks the user and password against the users of the server's
// folder that the session's server URL names.
using System;
using System.Linq;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.Api
{
    /// <summary>
    /// What the client tells the server about itself.
    /// </summary>
    public interface IClientInformation
    {
        int Build { get; }

        string Guid { get; }

        string Version { get; }
    }

    public interface ISessionInfo
    {
        string ServerURL { get; set; }
        string UserName { get; set; }
        string UserPassword { get; set; }
        bool UseProxy { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyLogin { get; set; }
        string ProxyPassword { get; set; }
        int ClientBuild { get; set; }
        string ClientGuid { get; set; }
        string ClientVersion { get; set; }

        /// <summary>
        /// The version the server reported at login.
        /// </summary>
        string ServerVersion { get; }

        /// <summary>
        /// The id of the logged-in user, 0 when nobody is logged in.
        /// </summary>
        int UserId { get; }
    }

    /// <summary>
    /// Settings to try a connection with, apart from the session.
    /// </summary>
    public class ConnectionSettings
    {
        public string ServerURL { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyLogin { get; set; }
        public string ProxyPassword { get; set; }
    }

    public class SessionInfo : ISessionInfo
    {
        private static string _clientGuid;

        /// <summary>
        /// The client's GUID, as the running client's session has it.
        /// </summary>
        public static string ClientGuid
        {
            get { return _clientGuid; }
        }

        string ISessionInfo.ClientGuid
        {
            get { return _clientGuid; }
            set { _clientGuid = value; }
        }

        public string ServerURL { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyLogin { get; set; }
        public string ProxyPassword { get; set; }
        public int ClientBuild { get; set; }
        public string ClientVersion { get; set; }
        public string ServerVersion { get; internal set; }
        public int UserId { get; internal set; }
    }

    public interface IServer
    {
        ISessionInfo SessionInfo { get; }

        /// <summary>
        /// Setting true logs in with the session's settings (errors go to SessionService.Log);
        /// setting false logs out. Reads true while logged in with the current settings.
        /// </summary>
        bool Connected { get; set; }

        /// <summary>
        /// True when the session's server URL names a server folder on this machine.
        /// </summary>
        bool CanConnect { get; }

        bool IsLoggedIn { get; }

        ICommandExecutor CommandExecutor { get; }
        IReviewService ReviewService { get; }
        IUserService UserService { get; }
        IGroupService GroupService { get; }
        IServerInfoService ServerInfoService { get; }
        ISessionService SessionService { get; }
        IDiffViewerService DiffViewerService { get; }
        IDownloadManager DownloadManager { get; }
    }

    public class Server : IServer
    {
        private static readonly Server _instance = new Server();

        private readonly SessionInfo _sessionInfo = new SessionInfo();
        private readonly object _sync = new object();
        private readonly ReviewService _reviewService;
        private readonly UserService _userService;
        private readonly GroupService _groupService;
        private readonly ServerInfoService _serverInfoService;
        private readonly SessionService _sessionService = new SessionService();
        private readonly DiffViewerService _diffViewerService;
        private readonly CommandExecutor _commandExecutor;
        private readonly DownloadManager _downloadManager;
        private Login _login;

        private Server()
        {
            _reviewService = new ReviewService(this);
            _userService = new UserService(this);
            _groupService = new GroupService(this);
            _serverInfoService = new ServerInfoService(this);
            _diffViewerService = new DiffViewerService(this);
            _commandExecutor = new CommandExecutor(this);
            _downloadManager = new DownloadManager(this);
        }

        public static IServer Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Tries the settings without touching the session: the server must be reachable and the
        /// user and password must match one of its enabled users.
        /// </summary>
        public static bool CheckConnectionSettings(ConnectionSettings settings, out string errorText, IClientInformation clientInformation)
        {
            try
            {
                LogIn(settings.ServerURL, settings.UserName, settings.UserPassword, clientInformation == null ? 0 : clientInformation.Build);
                errorText = string.Empty;
                return true;
            }
            catch (ServerException e)
            {
                errorText = e.Message;
                return false;
            }
        }

        public ISessionInfo SessionInfo
        {
            get { return _sessionInfo; }
        }

        public bool Connected
        {
            get { return IsLoggedIn; }
            set
            {
                if (!value)
                {
                    LogOut();
                    return;
                }
                try
                {
                    EnsureLoggedIn();
                }
                catch (ServerException e)
                {
                    Report(_sessionService.Log, e.Message);
                }
            }
        }

        public bool CanConnect
        {
            get
            {
                try
                {
                    ServerFolder.Open(_sessionInfo.ServerURL);
                    return true;
                }
                catch (ServerException)
                {
                    return false;
                }
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                lock (_sync)
                {
                    return _login != null && _login.Matches(_sessionInfo);
                }
            }
        }

        public ICommandExecutor CommandExecutor
        {
            get { return _commandExecutor; }
        }

        public IReviewService ReviewService
        {
            get { return _reviewService; }
        }

        public IUserService UserService
        {
            get { return _userService; }
        }

        public IGroupService GroupService
        {
            get { return _groupService; }
        }

        public IServerInfoService ServerInfoService
        {
            get { return _serverInfoService; }
        }

        public ISessionService SessionService
        {
            get { return _sessionService; }
        }

        public IDiffViewerService DiffViewerService
        {
            get { return _diffViewerService; }
        }

        public IDownloadManager DownloadManager
        {
            get { return _downloadManager; }
        }

        /// <summary>
        /// The server's folder and the logged-in user; logs in first when the session changed.
        /// </summary>
        internal Login EnsureLoggedIn()
        {
            lock (_sync)
            {
                if (_login != null && _login.Matches(_sessionInfo))
                {
                    return _login;
                }
                _login = null;
                _sessionInfo.UserId = 0;
                _sessionInfo.ServerVersion = null;
                var login = LogIn(_sessionInfo.ServerURL, _sessionInfo.UserName, _sessionInfo.UserPassword, _sessionInfo.ClientBuild);
                _login = login;
                _sessionInfo.UserId = login.User.id;
                _sessionInfo.ServerVersion = login.Folder.Settings.version;
                _sessionService.Log.LogInfoMessage(string.Format("{0} logged in to {1}", login.User.login, login.Url));
                return login;
            }
        }

        /// <summary>
        /// Reports a service error through ShowError when the logger asks for it, else logs it.
        /// </summary>
        internal static void Report(ILogger log, string message)
        {
            if (log.IsShowErrorMessage)
            {
                log.ShowError(message);
            }
            else
            {
                log.LogError(message);
            }
        }

        private void LogOut()
        {
            lock (_sync)
            {
                _login = null;
                _sessionInfo.UserId = 0;
            }
        }

        private static Login LogIn(string serverUrl, string userName, string password, int clientBuild)
        {
            var folder = ServerFolder.Open(serverUrl);
            var settings = folder.Settings;
            if (clientBuild > 0 && clientBuild < settings.minimumClientBuild)
            {
                throw new ServerException(string.Format("The server needs client build {0} or later; this client is build {1}.",
                    settings.minimumClientBuild, clientBuild));
            }
            var user = folder.Users.FirstOrDefault(u => string.Equals(u.login, userName, StringComparison.OrdinalIgnoreCase));
            if (user == null || !string.Equals(user.password ?? string.Empty, password ?? string.Empty) || !user.enabled)
            {
                throw new ServerException("Login failed: unknown user name, wrong password or disabled user.");
            }
            return new Login(serverUrl, userName, password, folder, user);
        }

        /// <summary>
        /// A successful login: valid while the session keeps the same URL, user and password.
        /// </summary>
        internal sealed class Login
        {
            private readonly string _userName;
            private readonly string _password;

            public Login(string url, string userName, string password, ServerFolder folder, UserRecord user)
            {
                Url = url;
                _userName = userName;
                _password = password;
                Folder = folder;
                User = user;
            }

            public string Url { get; private set; }

            public ServerFolder Folder { get; private set; }

            public UserRecord User { get; private set; }

            public bool Matches(ISessionInfo session)
            {
                return session.ServerURL == Url && session.UserName == _userName && session.UserPassword == _password;
            }
        }
    }
}
