/*
 * Works with the solution loaded in Visual Studio through the DTE automation model and the
 * IVsSolution service. It opens a solution file, reports the solution name and directory, and
 * collects the file paths that make up the solution. GetSolutionFiles lists the solution file
 * first, then for each project other than the miscellaneous-files project it adds the project
 * file. It then uses the recursive GetProjectItemsFileNames to add the project's file items and
 * nested projects. Items count as files only when IsFile matches their Kind.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using EnvDTE;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.VisualStudio.Options;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using EnvDTE80;

namespace RalneRex.Collaborator.VisualStudio.Utils
{
    internal class VSSolutionExplorerHelper
    {
        #region External objects

        public static bool LoadExistingSolution(String solutionPath)
        {
            // A null or empty path returns false before any service is fetched. True means only
            // that the path was handed to Solution.Open.
            if (String.IsNullOrEmpty(solutionPath))
            {
                return false;
            }

            var _applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE2;
            _applicationObject.Solution.Open(solutionPath);
            return true;
        }

        #endregion

        #region solution solution

        public static string MISC_FILES_PROJECT_UNIQUE_NAME = "<MiscFiles>";

        public static string GetSolutionName()
        {
            string pbstrSolutionDirectory;
            string pbstrUserOptsFile;
            string pbstrSolutionFile;
            IVsSolution solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            solution.GetSolutionInfo(out pbstrSolutionDirectory, out pbstrSolutionFile, out pbstrUserOptsFile);
            // Keeps only the file name, so a solution file at C:\src\App.sln gives App.sln.
            pbstrSolutionFile = Path.GetFileName(pbstrSolutionFile);
            return pbstrSolutionFile;
        }

        /// <summary>
        /// Returns current solution full path.
        /// </summary>
        /// <param name="solutionPath">Current solution full path</param>
        /// <returns>true if solution full path is not empty else false</returns>
        public static bool GetSolutionPath(out string solutionPath)
        {
            solutionPath = null;
            IVsSolution vsSolution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
            if (vsSolution == null)
                return false;
            string solutionDirectory, solutionFile, userOptsFile;
            // The first out value of GetSolutionInfo is the solution directory, so solutionPath
            // ends up holding the directory, not the solution file. Any result other than S_OK
            // returns false.
            int isSolutionOpenedResult = vsSolution.GetSolutionInfo(out solutionPath, out solutionFile, out userOptsFile);
            if (isSolutionOpenedResult != VSConstants.S_OK)
            {
                return false;
            }
            solutionPath = VSHelperUtils.AddTrailingPathDelimiter(solutionPath);
            // True only when a non-empty directory remains after the delimiter is added.
            return !String.IsNullOrEmpty(solutionPath);
        }


        /// <summary>
        /// IsFile treats items with this Kind value as file items and compares it ignoring case. It
        /// is a writable static, so reassigning it changes IsFile for every caller.
        /// </summary>
        public static string VC_FILE_2013 = @"{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";

        public static bool IsFile(ProjectItem projectItem)
        {
            if (projectItem == null)
                return false;
            string description = projectItem.Kind;
            if (String.IsNullOrEmpty(description))
                return false;
            return String.Equals(description, VC_FILE_2013, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Unlike GetProjectItemFileName, this returns the first file name for any item kind, not
        /// just file items.
        /// </summary>
        public static string GetFullPathName(ProjectItem projectItem)
        {
            if (projectItem == null)
                return null;
            if (projectItem.get_FileNames((short)0) != null)
                return projectItem.get_FileNames((short)0);
            return null;
        }

        private static string GetProjectItemFileName(ProjectItem projectItem)
        {
            if (!IsFile(projectItem))
                return null;
            if (projectItem.get_FileNames((short)0) != null)
                return projectItem.get_FileNames((short)0);
            return null;
        }

        /// <summary>
        /// Walks the item tree depth-first and appends each file-kind item's first file name.
        /// Folders are recursed into but not added; a solution folder's project is added and
        /// recursed into.
        /// </summary>
        private static void GetProjectItemsFileNames(ProjectItem parentProjectItem, List<string> fileNames)
        {
            if (parentProjectItem == null)
                return;
            // A name is returned only for items IsFile accepts. Folders and other kinds add
            // nothing here but are still walked below.
            string fileName = GetProjectItemFileName(parentProjectItem);
            if (!String.IsNullOrEmpty(fileName))
                fileNames.Add(fileName);

            // A project inside a solution folder is an item of the folder: its file and items
            // come from the project itself.
            Project subProject = parentProjectItem.SubProject;
            if (subProject != null)
                fileNames.Add(subProject.FileName);

            ProjectItems childProjectItems = subProject != null ? subProject.ProjectItems : parentProjectItem.ProjectItems;
            if (childProjectItems == null)
                return;

            foreach (ProjectItem childProjectItem in childProjectItems)
            {
                GetProjectItemsFileNames(childProjectItem, fileNames);
            }
        }

        public static List<string> GetSolutionFiles()
        {
            var filesList = new List<string>();
            var dte2 = Package.GetGlobalService(typeof(DTE)) as DTE2;
            var dteSolution = dte2.Solution;

            // A closed solution yields an empty list. Otherwise the solution file is always the
            // first entry.
            if (!dteSolution.IsOpen)
                return filesList;

            filesList.Add(dteSolution.FileName);

            foreach (Project solutionProject in dteSolution.Projects)
            {
                // Skip misc files
                if (String.Equals(solutionProject.UniqueName, MISC_FILES_PROJECT_UNIQUE_NAME, StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }
                // Each project file comes before its items, which are added depth-first. Names are
                // not deduplicated.
                filesList.Add(solutionProject.FileName);
                foreach (ProjectItem projectItem in solutionProject.ProjectItems)
                {
                    GetProjectItemsFileNames(projectItem, filesList);
                }
            }
            return filesList;
        }

        #endregion
    }
}
