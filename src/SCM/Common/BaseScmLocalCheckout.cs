using RalneRex.Collaborator.SCM.Common;
namespace RalneRex.Collaborator.SCM.Common
{
    /// <summary>
    /// Immutable holder for one checked-out file's SCM facts; every getter returns exactly what the
    /// constructor was given, with no lookup or validation.
    /// </summary>
    public class BaseScmLocalCheckout : IScmLocalCheckout
    {
        private IScmClientConfiguration _clientConfiguration;
        private string _localPath;
        private string _depotPath;
        private string _localVersionName;
        private State _state;
        private bool _isLocallyModified;
        private IScmVersion _baseVersion;

        /// <summary>
        /// Null arguments are stored as given, so callers receive null back from the matching
        /// getter.
        /// </summary>
        public BaseScmLocalCheckout(IScmClientConfiguration clientConfig, string localPath, string serverPath, string localVersionName, State state, bool isLocallyModified, IScmVersion baseVersion)
        {
            _clientConfiguration = clientConfig;
            _localPath = localPath;
            _depotPath = serverPath;
            _localVersionName = localVersionName;
            _state = state;
            _isLocallyModified = isLocallyModified;
            _baseVersion = baseVersion;
        }
        /// <summary>
        /// Gets current client configuration (depot server, workspace name, etc.)
        /// </summary>
        public IScmClientConfiguration GetClientConfiguration()
        {
            // Returns the configuration the constructor was given, which may be null.
            return _clientConfiguration;
        }
        /// <summary>
        /// The path to the file on the users disk.  Can be anything that points to the file.
        /// Usually this will be a relative path like "PerforceUtil.py", but it might be an
        /// absolute path like "C:/src/cpython/main/Lib/PerforceUtil.py".  Often these two
        /// parameters will be the same (though one is relative to the repo root and the other
        /// relative to the current directory), but they needn't be the same.
        /// </summary>
        public string GetLocalPath()
        {
            return _localPath;
        }
        /// <summary>
        /// Retrieves the local content of the file.  Up to maxContentSize will be retrieved.
        /// </summary>
        public byte[] GetLocalContent( int maxContentSize )
        {
            // Returns null for every call, whatever maxContentSize is, so callers must treat a
            // null result as "no content available".
            return null;
        }
        /// <summary>
        /// This comes from the IScmObject interface.  This is the 
        /// location of the file in the depot - it is intentionally ambiguous
        /// about whether the location is local or on the server because the
        /// best result will vary from SCM to SCM.  Ideally, this should give the 
        /// location of the live content on the server.
        /// </summary>
        public string GetDepotPath()
        {
            return _depotPath;
        }
        public string GetLocalVersionName()
        {
            return _localVersionName;
        }
        public IScmVersion GetBaseVersion()
        {
            return _baseVersion;
        }
        public State GetState()
        {
            return _state;
        }
        public bool IsLocallyModified()
        {
            return _isLocallyModified;
        }
    }

    /// <summary>
    /// Adds nothing to the base class; the constructor passes every argument straight through.
    /// </summary>
    public class ScmLocalCheckoutFile : BaseScmLocalCheckout
    {
        public ScmLocalCheckoutFile(IScmClientConfiguration clientConfig, string localPath, string serverPath, string localVersionName, State state, bool isModified, IScmVersion baseVersion) : base(clientConfig, localPath, serverPath, localVersionName, state, isModified, baseVersion)
        {
        }
    }
}
