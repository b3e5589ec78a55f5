// Stand-in for the review server's command-line client (ccollab.exe) as src/Commands runs it:
// [--debug] login URL USER PASSWORD, logout, and with --scm NAME --no-browser [--editor PATH]
// addchanges ID|new PATH and addchangelist ID|new CHANGELIST.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace RalneRex.Collaborator.CommandLine
{
    /// <summary>
    /// Reads the global options, then runs the command that follows them. Exits with 0 on
    /// success, otherwise with 1 and the reason on stderr.
    /// </summary>
    internal static class Program
    {
        private static readonly string[] _valueOptions =
            { "scm", "editor", "rtc-repository-uri", "rtc-username", "rtc-password" };
        private static readonly string[] _flagOptions = { "debug", "no-browser" };

        private static bool _debug;

        private static int Main(string[] args)
        {
            // The server library reports its warnings and errors through Trace.
            Trace.Listeners.Add(new ConsoleTraceListener(true));
            try
            {
                var options = new Dictionary<string, string>();
                int index = 0;
                for (; index < args.Length && args[index].StartsWith("--"); index++)
                {
                    string name = args[index].Substring(2);
                    if (_flagOptions.Contains(name))
                    {
                        options[name] = string.Empty;
                    }
                    else if (_valueOptions.Contains(name) && index + 1 < args.Length)
                    {
                        options[name] = args[++index];
                    }
                    else
                    {
                        throw new CommandLineException("Unknown option or missing value: " + args[index]);
                    }
                }
                _debug = options.ContainsKey("debug");
                string command = index < args.Length ? args[index] : string.Empty;
                string[] arguments = args.Skip(index + 1).ToArray();
                Run(command, arguments, options);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(_debug ? e.ToString() : e.GetBaseException().Message);
                return 1;
            }
        }

        /// <summary>
        /// Writes a progress line when --debug is given.
        /// </summary>
        public static void Debug(string message)
        {
            if (_debug)
            {
                Console.WriteLine(message);
            }
        }

        private static void Run(string command, string[] arguments, Dictionary<string, string> options)
        {
            switch (command)
            {
                case "login":
                    Expect(arguments, 3, "login URL USER PASSWORD");
                    Session.LogIn(arguments[0], arguments[1], arguments[2]);
                    Console.WriteLine("Logged in to {0} as {1}.", arguments[0], arguments[1]);
                    break;
                case "logout":
                    Expect(arguments, 0, "logout");
                    Session.LogOut();
                    Console.WriteLine("Logged out.");
                    break;
                case "addchanges":
                    Expect(arguments, 2, "addchanges ID|new PATH");
                    AddChanges(arguments[0], Path.GetFullPath(arguments[1]), options);
                    break;
                case "addchangelist":
                    Expect(arguments, 2, "addchangelist ID|new CHANGELIST");
                    Session.Connect();
                    var changeset = Scm.Open(options.GetValueOrDefault("scm"), Environment.CurrentDirectory).Commit(arguments[1]);
                    Uploader.Upload(arguments[0], changeset);
                    break;
                default:
                    throw new CommandLineException(string.Format("Unknown command '{0}'. Commands: login, logout, addchanges, addchangelist.", command));
            }
        }

        /// <summary>
        /// Lists the changed files under the path as localPath###scmPath lines, lets the editor
        /// change the list, and uploads the listed files that are among the changes.
        /// </summary>
        private static void AddChanges(string review, string path, Dictionary<string, string> options)
        {
            Session.Connect();
            var changeset = Scm.Open(options.GetValueOrDefault("scm"), path).LocalChanges(path);
            if (changeset.Files.Count == 0)
            {
                throw new CommandLineException("No changes found under " + path);
            }
            string listFile = Path.Combine(Path.GetTempPath(), "ccollab-changes-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                File.WriteAllLines(listFile, changeset.Files.Select(f => f.LocalPath + "###" + f.ScmPath), Encoding.Default);
                string editor = options.GetValueOrDefault("editor");
                if (!string.IsNullOrEmpty(editor))
                {
                    Debug(string.Format("Waiting for {0} \"{1}\"", editor, listFile));
                    using (var process = Process.Start(new ProcessStartInfo(editor, "\"" + listFile + "\"") { UseShellExecute = false }))
                    {
                        process.WaitForExit();
                    }
                }
                var listed = new HashSet<string>(File.ReadAllLines(listFile, Encoding.Default)
                    .Select(line => line.Split(new[] { "###" }, StringSplitOptions.None)[0].Trim().Trim('"'))
                    .Where(line => line.Length > 0), StringComparer.OrdinalIgnoreCase);
                changeset.Files.RemoveAll(f => !listed.Contains(f.LocalPath));
            }
            finally
            {
                File.Delete(listFile);
            }
            if (changeset.Files.Count == 0)
            {
                Console.WriteLine("No files left in the list; nothing uploaded.");
                return;
            }
            Uploader.Upload(review, changeset);
        }

        private static void Expect(string[] arguments, int count, string usage)
        {
            if (arguments.Length != count)
            {
                throw new CommandLineException("Usage: ccollab " + usage);
            }
        }

        private static string GetValueOrDefault(this Dictionary<string, string> options, string name)
        {
            string value;
            return options.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>
    /// A wrong command line or a refused request; the message is all the user needs.
    /// </summary>
    internal sealed class CommandLineException : Exception
    {
        public CommandLineException(string message) : base(message)
        {
        }
    }
}
