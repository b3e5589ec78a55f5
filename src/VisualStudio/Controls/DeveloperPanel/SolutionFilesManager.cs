/*
 * Builds a flat list of SolutionFileItem entries by walking the DTE project tree of the open
 * solution. Update clears the list and adds the solution name with a null path. It then adds each
 * project, with its unique name as path, and every file found recursively, treating nested
 * sub-projects the same way as top-level ones. Contains answers whether any entry's normalized
 * name equals a given name, and GetItems hands out the list for path matching such as
 * GetSolutionFileFromScmPath.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio;

using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.Dialogs;

namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    /// <summary>
    /// FullPath holds a real file path for files, the unique name for projects, and null for the
    /// solution entry.
    /// </summary>
    class SolutionFileItem
    {
        public SolutionFileItem(string name, string path)
        {
            FileName = name;
            NormilizeName = PathHelper.NormalizePath(name, true);
            FullPath = path;
        }
        public string FileName 
        { 
            get; 
            private set; 
        }
        public string NormilizeName
        {
            get;
            private set;
        }
        public string FullPath
        {
            get;
            private set;
        }
    }


    class SolutionFilesManager
    {
        /// <summary>
        /// Created on first access, with no locking.
        /// </summary>
        private static SolutionFilesManager _instance = null;
        private List<SolutionFileItem> _solutionFileItems = new List<SolutionFileItem>();

        public SolutionFilesManager()
        { 
        }

        public static SolutionFilesManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new SolutionFilesManager();
                return _instance;
            }
        }

        /// <summary>
        /// A sub-project is added as its own entry and walked as a project; in that case the item's
        /// own child items are not walked. Otherwise files among the children are added and
        /// non-file children are searched recursively. The method always returns true.
        /// </summary>
        private bool loadSubItems(ProjectItem parentProjectItem)
        {
            Project subProject = parentProjectItem.SubProject;
            if (subProject != null)
            {
                _solutionFileItems.Add(new SolutionFileItem(subProject.Name, subProject.UniqueName));
                loadProjectItems(subProject);
                return true;
            }
            ProjectItems parentProjectItems = parentProjectItem.ProjectItems;
            if (parentProjectItems == null)
                return true;

            foreach (ProjectItem projectItem in parentProjectItems)
            {
                // Folders and other non-file items add no entry of their own, only their contents.
                if (VSSolutionExplorerHelper.IsFile(projectItem))
                {
                    string filePath = VSSolutionExplorerHelper.GetFullPathName(projectItem);
                    _solutionFileItems.Add(new SolutionFileItem(projectItem.Name, filePath));
                }
                else
                {
                    loadSubItems(projectItem);
                }
            }
            return true;
        }

        private bool loadProjectItems(Project project)
        {
            ProjectItems projectItems = project.ProjectItems;
            if (projectItems == null)
                return true;

            foreach (ProjectItem projectItem in projectItems)
            {
                if (VSSolutionExplorerHelper.IsFile(projectItem))
                {
                    string filePath = VSSolutionExplorerHelper.GetFullPathName(projectItem);
                    _solutionFileItems.Add(new SolutionFileItem(projectItem.Name, filePath));
                }
                else
                {
                    loadSubItems(projectItem);
                }
            }
            return true;
        }

        private void loadProjects(Projects projects)
        {
            if (projects == null)
                return;

            foreach (Project project in projects)
            {
                // The project whose unique name equals MISC_FILES_PROJECT_UNIQUE_NAME, compared
                // case-insensitively, is skipped along with all its items.
                if (string.Equals(project.UniqueName, VSSolutionExplorerHelper.MISC_FILES_PROJECT_UNIQUE_NAME, StringComparison.CurrentCultureIgnoreCase))
                    continue;
                string name = project.Name;
                _solutionFileItems.Add(new SolutionFileItem(name, project.UniqueName));
                loadProjectItems(project);
            }
        }

        public void Update()
        {
            var dte2 = (DTE2)Package.GetGlobalService(typeof(DTE));
            Solution solution = dte2.Solution;
            // Clearing first means repeated calls rebuild the list instead of adding duplicate
            // entries.
            _solutionFileItems.Clear();

            string name = VSSolutionExplorerHelper.GetSolutionName();
            // The solution entry has no path; GetSolutionFileFromScmPath matches such entries by
            // name only.
            _solutionFileItems.Add(new SolutionFileItem(name, null));
            loadProjects(solution.Projects);
        }

        /// <summary>
        /// Returns the internal list itself, so a later Update changes what callers already hold.
        /// </summary>
        public List<SolutionFileItem> GetItems()
        {
            return _solutionFileItems;
        }

        /// <summary>
        /// Linear, case-insensitive scan of normalized names. Those names are item, project or
        /// solution names, never full paths, and an empty list gives false.
        /// </summary>
        public bool Contains(string fileName)
        {
            string normilizedFileName = PathHelper.NormalizePath(fileName, true);
            foreach (var item in _solutionFileItems)
            {
                if (string.Equals(item.NormilizeName, normilizedFileName, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
