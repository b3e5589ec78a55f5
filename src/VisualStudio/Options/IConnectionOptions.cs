/*
 * Connection settings profile with a list of server endpoints, the selected endpoint, user
 * credentials, and an optional proxy with host, port and login. Apply takes a server URL and
 * reports its outcome as a bool.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    public interface IConnectionOptions : IProfileManager
    {
        void SetSelectedEndpoint(string serverUrl);
        string GetSelectedEndpoint();

        List<string> EndpointList { get; set; }

        string UserName { get; set; }
        string UserPassword { get; set; }

        bool UseProxy { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyLogin { get; set; }
        string ProxyPassword { get; set; }

        bool Apply(string serverUrl);
    }
}
