using RalneRex.Collaborator;
using RalneRex.Collaborator.Api;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    [Collection("server")]
    public class ConnectionCheckTests
    {
        private static bool Check(string url, string user, string password, out string errorText)
        {
            // The settings the Connection options page tests before they are applied.
            var settings = new ConnectionSettings { ServerURL = url, UserName = user, UserPassword = password };
            return Server.CheckConnectionSettings(settings, out errorText, VsClientInformation.Instance);
        }

        [Fact]
        public void ConnectionCheckRefusesAWrongPassword()
        {
            using (var server = new ApiServerFolder())
            {
                string errorText;
                Assert.False(Check(server.Url, "alice", "guess", out errorText));
                Assert.StartsWith("Login failed", errorText);
                Assert.True(Check(server.Url, "alice", "secret", out errorText));
                Assert.Equal(string.Empty, errorText);

                server.LogIn("alice", "guess");
                Assert.False(Server.Instance.Connected);
                server.LogIn("alice", "secret");
                Assert.True(Server.Instance.Connected);
            }
        }
    }
}
