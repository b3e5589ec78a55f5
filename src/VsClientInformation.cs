using RalneRex.Collaborator.Api;

namespace RalneRex.Collaborator
{
    /// <summary>
    /// An implementation of <see cref="IClientInformation"/> interface.
    /// Singleton.
    /// </summary>
    class VsClientInformation : IClientInformation
    {
        /// <summary>
        /// Lazily created on first access with no locking, so it assumes callers are on a single
        /// thread.
        /// </summary>
        private static VsClientInformation _instance = null;

        private readonly int _build;
        private readonly string _guid;
        private readonly string _version;

        /// <summary>
        /// C-tor.
        /// </summary>
        private VsClientInformation()
        {
            // Build number and version are fixed here and must be kept in step with the package
            // attribute and CollaboratorPackage.VersionString.
            _build      = 12502;
            _guid       = GuidList.guid_CollaboratorIntegration;
            _version    = "12.5.12502.0";
        }

        /// <summary>
        /// Returns a single object from type <see cref="VsClientInformation"/>.
        /// </summary>
        public static VsClientInformation Instance
        {
            // The first call creates the instance; later calls return the same object.
            get { return _instance ?? (_instance = new VsClientInformation()); }
        }

        /// <summary>
        /// Returns a client's build number.
        /// </summary>
        public int Build
        {
            get { return _build; }
        }

        /// <summary>
        /// Returns a client's Guid.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// Returns a client's version string.
        /// </summary>
        public string Version
        {
            get { return _version; }
        }
    }
}
