using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Text;

namespace RalneRex.Collaborator.SDK
{
    /// <summary>
    /// Extension methods that read process details; the command line comes from a WMI query rather
    /// than from the Process object.
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// Gets parent process of current process
        /// </summary>        
        /// <returns>Returns parent process id if successfully retrieved, returns -1 if unable to get process</returns>
        public static int GetParentProcessId(this Process process)
        {
            // Yields -1 rather than throwing when no parent process is found.
            var parentProcess = WinAPIHelper.GetParentProcess(process);
            return parentProcess != null ? parentProcess.Id : -1;
        }        

        /// <summary>
        /// Get command line of current process
        /// </summary>        
        /// <returns>command of of current process</returns>
        public static string GetCommandLine(this Process process)
        {
            var commandLine = new StringBuilder();
            // The result begins and ends with a space, and each WMI result row is followed by one.
            // A process with no match gives a single space.
            commandLine.Append(" ");

            using (var searcher =
                new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + process.Id))
            {
                var commandLineLst = searcher.Get();
                foreach (var item in commandLineLst)
                {
                    commandLine.Append(item["CommandLine"]);
                    commandLine.Append(" ");
                }
            }

            return commandLine.ToString();
        }

        /// <summary>
        /// Parse command line into single chunks
        /// </summary>        
        /// <returns>list of command line chunks</returns>
        public static List<string> ParseCommandLine(string commandLine)
        {
            // Quoted runs keep their spaces. Splitting `a "b c" d` on quotes gives ["a ", "b c", "
            // d"]. Even indexes lie outside quotes and are split on spaces, so the result is [a, b
            // c, d]. An empty string gives an empty list.
            return commandLine.Split(new[] { '"' }).Select((element, index) => index % 2 == 0  // If even index
                            ? element.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)  // Split the item
                            : new string[] { element }) // Keep the entire item
                        .SelectMany(element => element).ToList();
        }
    }
}
