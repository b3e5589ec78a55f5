// Stand-in for the editor helper that the command-line client runs on its list of changed files
// (EditorStub.exe): it waits until it is ended; meanwhile the extension edits the list.
using System.Threading;

namespace RalneRex.Collaborator.EditorStub
{
    internal static class Program
    {
        /// <summary>
        /// The list file is the first argument; the caller reads it from this process's command
        /// line, so nothing here opens it.
        /// </summary>
        private static void Main(string[] args)
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
