/*
 * Builds the folder tree of changed files shown by a wizard step. Items are queued as (path,
 * status) pairs in ModifiedFiles through AddModifyItem. UpdateFileTree then finds the shortest
 * common directory and passes each file under SelectedLocation to ProcessFile. ProcessFile reuses
 * or creates folder nodes along the file's path and hangs a file node under the deepest one. The
 * finished roots are compressed, checked and expanded, then copied into the bound Nodes
 * collection, which replaces the previous tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps
{
   abstract class FileTreeBasedStep : LocationBasedStep
   {
      #region Fields

      /// <summary>
      /// Item1 is a possibly quoted full path and Item2 the status text; a non-empty Item2 sets the
      /// file node's final flag.
      /// </summary>
      private List<Tuple<string, string>> _modifiedFiles;

      /// <summary>
      /// The same collection instance is kept; UpdateFileTree clears and refills it rather than
      /// assigning a new one.
      /// </summary>
      private ObservableCollection<ChangedFileNode> _nodes = new ObservableCollection<ChangedFileNode>();

      private ChangedFileNode _selectedNode;

      #endregion Fields

      #region Constructors



      public FileTreeBasedStep(RalneRex.Collaborator.SDK.Wizard.WizardStepData wizardStepData) : base(wizardStepData)
      {
          _modifiedFiles = new List<Tuple<string, string>>();
      }

      #endregion Constructors

      #region Methods
      /// <summary>
      /// Searches only the direct children of parentNode, comparing CompressedPath ordinally and
      /// case-sensitively. A null parent gives null.
      /// </summary>
      private ChangedFileNode FindNode(ChangedFileNode parentNode, string shortPath)
      {
         if (parentNode == null)
         {
            return null;
         }

         return parentNode.Children.Find(rn => string.Equals(rn.CompressedPath, shortPath));
      }

      /// <summary>
      /// The trailing delimiter is trimmed first, so "c:\src\app\" yields "c:\src" rather than
      /// "c:\src\app".
      /// </summary>
      private string GetParentPath(string path)
      {
         return Path.GetDirectoryName(VSHelperUtils.RemoveTrailingPathDelimiter(path));
      }

      protected void ProcessFile(List<ChangedFileNode> nodes, string fullFileName, string fileStatus = null, string shortestPath = null, string selectedLocation = null)
      {
         string currentLocation = Path.GetDirectoryName(fullFileName);
         string workingfilePath = currentLocation;
         bool shouldCompress = !string.IsNullOrEmpty(shortestPath) && workingfilePath.StartsWith(shortestPath, StringComparison.CurrentCultureIgnoreCase);
         string shortModulePath = null;
         if (shouldCompress)
         {
            shortModulePath = GetParentPath(shortestPath) ?? string.Empty;
            workingfilePath = workingfilePath.Substring(shortModulePath.Length, workingfilePath.Length - shortModulePath.Length);
         }

         // Only root nodes are checked here, by exact ordinal match; otherwise the path is walked
         // folder by folder below.
         ChangedFileNode folderNode = nodes.Find(n => string.Equals(n.FullPath, workingfilePath));
         if (folderNode == null)
         {
            ChangedFileNode parentNode = null;
            // RemoveEmptyEntries drops the empty segment that the leading separator leaves after
            // the prefix is cut off.
            string[] folders = workingfilePath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            string currentDirFullPath = shortModulePath;
            foreach (string folder in folders)
            {
               // The cut-off prefix is put back, so every folder node still carries a full path.
               currentDirFullPath = string.IsNullOrEmpty(currentDirFullPath) ? folder : string.Format("{0}{1}{2}", currentDirFullPath, Path.DirectorySeparatorChar, folder);

               // make select important node
               bool isSelected = false;

               if (!string.IsNullOrEmpty(selectedLocation))
               {
                  isSelected = currentDirFullPath.Equals(selectedLocation, StringComparison.CurrentCultureIgnoreCase);
               }

               // The folder that equals the selected location gets the root-location label; all
               // other folders start with an empty compressed path.
               string compressedPath = isSelected ? Resources.c_label_RootLocationFolder : string.Empty;

               // The first folder is looked up among the roots and added as a new root if absent.
               // Each later folder is looked up among the previous node's children.
               if (parentNode == null)
               {
                  parentNode = nodes.Find(n => string.Equals(n.FullPath, currentDirFullPath));
                  if (parentNode == null)
                  {
                     parentNode = new ChangedFileNode(compressedPath, ChangedFileNode.ITEM_TYPE.FOLDER,
                        currentDirFullPath, folder, false);
                     nodes.Add(parentNode);
                  }
               }
               else
               {
                  ChangedFileNode childNode = FindNode(parentNode, folder);
                  if (childNode == null)
                  {
                     childNode = new ChangedFileNode(compressedPath,
                        ChangedFileNode.ITEM_TYPE.FOLDER,
                        currentDirFullPath,
                        folder, false);
                     parentNode.AddFolder(childNode);
                  }

                  parentNode = childNode;
               }
            }
            folderNode = parentNode;
         }

         var fileName = Path.GetFileName(fullFileName);
         // The status is passed where folders get their label, and the final flag is true only
         // when the status is non-empty.
         var fileNode = new ChangedFileNode(fileStatus,
            ChangedFileNode.ITEM_TYPE.FILE, fullFileName, fileName, !string.IsNullOrEmpty(fileStatus));

         folderNode.AddFile(fileNode);
      }

      /// <summary>
      /// Makes two passes over ModifiedFiles. The first collects distinct lowercased directories,
      /// logging and skipping paths with invalid symbols or paths that GetDirectoryName rejects.
      /// The second builds the tree from the files that pass.
      /// </summary>
      protected virtual void UpdateFileTree()
      {
         if (_modifiedFiles == null)
         {
            _modifiedFiles = new List<Tuple<string, string>>();
         }

         var dirs = new List<string>();
         foreach (Tuple<string, string> modifiedFile in _modifiedFiles)
         {
            string unquotedFullFile = VSHelperUtils.UnquoteString(modifiedFile.Item1);

            if (VSHelperUtils.IsContainIncorrectSymbols(unquotedFullFile))
            {
               Log.LogError(string.Format(Resources.c_error_SolutionItemPathContainIncorrectSymbols, modifiedFile.Item1));
               continue;
            }

            string dir;
            try
            {
               // Lowercasing makes directories that differ only in case count once; ProcessFile
               // compares against them case-insensitively.
               dir = Path.GetDirectoryName(unquotedFullFile).ToLower();
            }
            catch (Exception ex)
            {
               Log.LogError(string.Format(Resources.c_error_SolutionItemPathIsIncorrect, modifiedFile.Item1));
               Log.LogException(ex);
               continue;
            }

            if (!dirs.Contains(dir))
            {
               dirs.Add(dir);
            }
         }

         var nodes = new List<ChangedFileNode>();
         string shortestDir = dirs.Count == 0 ? string.Empty : dirs.Aggregate((min, cur) => min.Length < cur.Length ? min : cur);

         foreach (Tuple<string, string> modifiedFile in _modifiedFiles)
         {
            string fullFile = VSHelperUtils.UnquoteString(modifiedFile.Item1);
            if (VSHelperUtils.IsContainIncorrectSymbols(fullFile))
            {
               // Skipped without logging because the first pass already reported this path.
               continue;
            }
            // The initial SelectedLocation is an empty string, and StartsWith("") is true, so an
            // empty selection includes every file just as null does.
            if ((SelectedLocation == null) || fullFile.StartsWith(SelectedLocation, StringComparison.CurrentCultureIgnoreCase))
            {
               ProcessFile(nodes, fullFile, modifiedFile.Item2, shortestDir, SelectedLocation);
            }
         }

         // Clearing and refilling the existing collection keeps anything bound to Nodes pointing
         // at the same instance.
         Nodes.Clear();
         foreach (ChangedFileNode node in nodes)
         {
            node.Compress(false, true);
            node.CheckModifiedFiles();
            node.ExpandCheckedFolders();
            Nodes.Add(node);
         }
      }

      #endregion Methods

      #region Properties

      public ObservableCollection<ChangedFileNode> Nodes
      {
         get { return _nodes; }
         set
         {
            SetProperty(ref _nodes, value, "Nodes");
         }
      }

      /// <summary>
      /// If this is set to null, UpdateFileTree makes a new empty list before reading it.
      /// </summary>
      protected List<Tuple<string, string>> ModifiedFiles
      {
         get { return _modifiedFiles; }
         set { _modifiedFiles = value; }
      }

      /// <summary>
      /// Adds the item and the item type, used by item in the ModifiedFiles list
      /// </summary>
      /// <param name="item">Full path to the file, folder or shelveste</param>
      /// <param name="description">Item type.</param>
      protected void AddModifyItem(string item, string description)
      {
         _modifiedFiles.Add(new Tuple<string, string>(item, description));
      }


      public ChangedFileNode SelectedNode
      {
         get { return _selectedNode; }
         set
         {
            SetProperty(ref _selectedNode, value, "SelectedNode");
         }
      }
      #endregion Properties
   }
}
