// Stand-in for the TFS client object model's connection classes (Microsoft.TeamFoundation.Client
// and .Framework.Common): configuration servers, their catalog of project collections and the
// collections' services, found by URL in an in-memory registry instead of over the network.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Microsoft.TeamFoundation.Client
{
    /// <summary>
    /// The TFS servers this stand-in knows, by URL, each with its project collections; a caller
    /// (a test) fills it. A URL that is not registered is refused like an unreachable server.
    /// </summary>
    public static class TfsServerRegistry
    {
        private static readonly Dictionary<string, List<TfsTeamProjectCollection>> _servers = new Dictionary<string, List<TfsTeamProjectCollection>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Adds a project collection to the server at the URL, registering the server if needed,
        /// and returns the collection's version control server to fill with data.
        /// </summary>
        public static VersionControlServer AddCollection(string serverUrl, string collectionName)
        {
            var serverUri = new Uri(serverUrl);
            List<TfsTeamProjectCollection> collections;
            if (!_servers.TryGetValue(Key(serverUri), out collections))
            {
                collections = new List<TfsTeamProjectCollection>();
                _servers.Add(Key(serverUri), collections);
            }
            var collection = new TfsTeamProjectCollection(serverUri, collectionName);
            collections.Add(collection);
            return collection.GetService<VersionControlServer>();
        }

        internal static List<TfsTeamProjectCollection> GetCollections(Uri serverUri)
        {
            List<TfsTeamProjectCollection> collections;
            if (!_servers.TryGetValue(Key(serverUri), out collections))
            {
                throw new WebException(String.Format("Unable to connect to the remote server {0}", serverUri), WebExceptionStatus.ConnectFailure);
            }
            return collections;
        }

        private static string Key(Uri serverUri)
        {
            return serverUri.AbsoluteUri.TrimEnd('/');
        }
    }

    public static class TfsConfigurationServerFactory
    {
        public static TfsConfigurationServer GetConfigurationServer(Uri uri)
        {
            return new TfsConfigurationServer(uri, new TfsClientCredentials());
        }
    }

    /// <summary>
    /// A connection to a registered server. Nothing is checked when it is created; every request
    /// fails with a WebException when no server is registered under its URL.
    /// </summary>
    public class TfsConfigurationServer : IDisposable
    {
        private readonly Uri _uri;

        public TfsConfigurationServer(Uri uri, TfsClientCredentials credentials)
        {
            _uri = uri;
        }

        /// <summary>The in-memory servers accept any caller: authenticating only reaches the server.</summary>
        public void EnsureAuthenticated()
        {
            TfsServerRegistry.GetCollections(_uri);
        }

        public void Authenticate()
        {
            TfsServerRegistry.GetCollections(_uri);
        }

        /// <summary>The catalog root, whose children are the server's project collections.</summary>
        public CatalogNode CatalogNode
        {
            get { return new CatalogNode(null, TfsServerRegistry.GetCollections(_uri).Select(c => c.CatalogNode).ToList()); }
        }

        public TfsTeamProjectCollection GetTeamProjectCollection(Guid collectionId)
        {
            TfsTeamProjectCollection collection = TfsServerRegistry.GetCollections(_uri).FirstOrDefault(c => c.InstanceId == collectionId);
            if (collection == null)
            {
                throw new ArgumentException(String.Format("No project collection {0} on {1}", collectionId, _uri));
            }
            return collection;
        }

        /// <summary>Nothing is held open.</summary>
        public void Dispose()
        {
        }
    }

    public class TfsTeamProjectCollection
    {
        private readonly VersionControlServer _versionControlServer;

        internal TfsTeamProjectCollection(Uri serverUri, string name)
        {
            InstanceId = Guid.NewGuid();
            Uri = new Uri(serverUri.AbsoluteUri.TrimEnd('/') + "/" + Uri.EscapeDataString(name));
            var properties = new Dictionary<string, string> { { "InstanceId", InstanceId.ToString() } };
            CatalogNode = new CatalogNode(new CatalogResource(CatalogResourceTypes.ProjectCollection, name, properties), new CatalogNode[0]);
            _versionControlServer = new VersionControlServer(this);
        }

        public Uri Uri { get; }

        internal Guid InstanceId { get; }

        internal CatalogNode CatalogNode { get; }

        /// <summary>The collection's service of the given type; version control is the only one.</summary>
        public T GetService<T>() where T : class
        {
            return _versionControlServer as T;
        }
    }

    public class CatalogNode
    {
        private readonly IList<CatalogNode> _children;

        internal CatalogNode(CatalogResource resource, IList<CatalogNode> children)
        {
            Resource = resource;
            _children = children;
        }

        public CatalogResource Resource { get; }

        /// <summary>The children (all descendants when recursing) whose resource has one of the given types.</summary>
        public ReadOnlyCollection<CatalogNode> QueryChildren(IEnumerable<Guid> resourceTypes, bool recurse, CatalogQueryOptions queryOptions)
        {
            List<Guid> types = resourceTypes.ToList();
            var found = new List<CatalogNode>();
            foreach (CatalogNode child in _children)
            {
                if (types.Contains(child.Resource.ResourceType))
                {
                    found.Add(child);
                }
                if (recurse)
                {
                    found.AddRange(child.QueryChildren(types, true, queryOptions));
                }
            }
            return found.AsReadOnly();
        }
    }

    public class CatalogResource
    {
        internal CatalogResource(Guid resourceType, string displayName, IDictionary<string, string> properties)
        {
            ResourceType = resourceType;
            DisplayName = displayName;
            Properties = properties;
        }

        internal Guid ResourceType { get; }

        public string DisplayName { get; }

        public IDictionary<string, string> Properties { get; }
    }

    /// <summary>The in-memory servers ask for no credentials; nothing is read from these.</summary>
    public class TfsClientCredentials
    {
    }

    public class WindowsCredential
    {
        public WindowsCredential(NetworkCredential credentials)
        {
        }
    }
}

namespace Microsoft.TeamFoundation.Framework.Common
{
    public enum CatalogQueryOptions
    {
        None
    }

    public static class CatalogResourceTypes
    {
        public static readonly Guid ProjectCollection = new Guid("0adb537b-b061-46df-bcb0-bb581f017826");
    }
}
