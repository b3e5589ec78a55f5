using System;
using System.IO;
using RalneRex.Collaborator;
using RalneRex.Collaborator.Api;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    /// <summary>
    /// Tests that share the process-wide server session run one after another.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection
    {
    }

    /// <summary>
    /// A review server's folder in a temp directory, laid out as an administrator would: two
    /// users, a template with a required custom field, and the server's settings.
    /// </summary>
    public sealed class ApiServerFolder : IDisposable
    {
        public ApiServerFolder()
        {
            Root = Path.Combine(Path.GetTempPath(), "collab-server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Write("users.json", @"[
  { ""id"": 1, ""login"": ""alice"", ""password"": ""secret"", ""fullName"": ""Alice Author"" },
  { ""id"": 2, ""login"": ""bob"", ""password"": ""pw"", ""fullName"": ""Bob Reviewer"" }
]");
            Write("templates.json", @"[
  { ""id"": 7, ""name"": ""Standard"",
    ""roles"": [ { ""name"": ""Author"", ""systemName"": ""author"" },
                 { ""name"": ""Reviewer"", ""systemName"": ""reviewer"", ""minimumRequiredInReview"": 1 } ],
    ""reviewCustomFields"": [ { ""title"": ""Risk"", ""customFieldType"": ""Select"", ""items"": [ ""Low"", ""High"" ], ""isRequired"": true } ] }
]");
            Write("server.json", @"{ ""version"": ""12.5"", ""defaultTemplateId"": 7 }");
        }

        public string Root { get; private set; }

        public string Url
        {
            get { return new Uri(Root).AbsoluteUri; }
        }

        public void Write(string name, string json)
        {
            File.WriteAllText(Path.Combine(Root, name), json);
        }

        /// <summary>
        /// Sets the session as the Connection page's Apply does on OK (the page itself, a
        /// DialogPage, needs WPF to be created).
        /// </summary>
        public void LogIn(string user, string password)
        {
            IServer server = Server.Instance;
            server.Connected = false;
            ISessionInfo sessionInfo = server.SessionInfo;
            sessionInfo.ServerURL = Url;
            sessionInfo.UserName = user;
            sessionInfo.UserPassword = password;
            VsClientInformation clientInformation = VsClientInformation.Instance;
            sessionInfo.ClientBuild = clientInformation.Build;
            sessionInfo.ClientGuid = clientInformation.Guid;
            sessionInfo.ClientVersion = clientInformation.Version;
            server.Connected = true;
        }

        public void Dispose()
        {
            Server.Instance.Connected = false;
            Directory.Delete(Root, true);
        }
    }
}
