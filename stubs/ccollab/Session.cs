// Stand-in for the command-line client's saved login: the server URL, user and password kept in
// a small file in the user's profile between calls.
using System;
using System.IO;
using RalneRex.Collaborator.Api;

namespace RalneRex.Collaborator.CommandLine
{
    internal static class Session
    {
        private static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "RalneRex", "Collaborator", "ccollab.session");
            }
        }

        /// <summary>
        /// Checks the user and password against the server, as the client library does, and keeps
        /// them for the later calls.
        /// </summary>
        public static void LogIn(string url, string user, string password)
        {
            string errorText;
            var settings = new ConnectionSettings { ServerURL = url, UserName = user, UserPassword = password };
            if (!Server.CheckConnectionSettings(settings, out errorText, null))
            {
                throw new CommandLineException(errorText);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, new[] { url, user, password });
        }

        public static void LogOut()
        {
            File.Delete(FilePath);
        }

        /// <summary>
        /// Logs the client library in with the kept session.
        /// </summary>
        public static void Connect()
        {
            if (!File.Exists(FilePath))
            {
                throw new CommandLineException("Not logged in: run 'ccollab login URL USER PASSWORD' first.");
            }
            string[] lines = File.ReadAllLines(FilePath);
            IServer server = Server.Instance;
            server.SessionInfo.ServerURL = lines[0];
            server.SessionInfo.UserName = lines[1];
            server.SessionInfo.UserPassword = lines[2];
            server.Connected = true;
            if (!server.Connected)
            {
                throw new CommandLineException(string.Format("Unable to log in to {0} as {1}.", lines[0], lines[1]));
            }
            Program.Debug(string.Format("Logged in to {0} as {1}", lines[0], lines[1]));
        }
    }
}
