/*
 * Node of a checkable tree of changed items (solution, projects, folders, files), bindable through
 * Prism's BindableBase. Builders attach children with AddFolder or AddFile, which set the
 * back-pointer and per-kind counts. Compress then merges single-folder chains and orders children,
 * and CheckModifiedFiles and the expand methods set the initial UI state. Check marks are
 * tri-state: setting one pushes the value down to every descendant and recomputes each ancestor
 * from its children, so the tree stays consistent after any single change.
 */
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.IO;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps
{
    // For Solution Root, Project, Folder. No children for file.
    public class ChangedFileNode : BindableBase
    {
        public enum ITEM_TYPE
        {
            UNKNOWN,
            SOLUTION,
            PROJECT,
            PROJECT_VC,
            PROJECT_CS,
            PROJECT_VB,
            FOLDER,
            FILE
        }

        /// <summary>
        /// Back-pointer set only by AddFolder and AddFile. It is null for the root, which is what
        /// stops upward check propagation and root compression.
        /// </summary>
        private ChangedFileNode _parent;

        /// <summary>
        /// Tri-state: true, false, or null for a partly checked folder.
        /// </summary>
        private bool? _isChecked = false;
        private bool _isExpanded;
        private bool _isFileModified;
        private ITEM_TYPE _itemType;
        private string _additionalText;
        private string _fullPath;
        private string _compressedPath;
        /// <summary>
        /// Counts of the children added as folders and as files. Compress relies on them to detect
        /// a folder whose only child is a folder.
        /// </summary>
        private int _foldersCount;
        private int _filesCount;

        private List<ChangedFileNode> _children = new List<ChangedFileNode>();

        public ChangedFileNode(string additionalText, ITEM_TYPE itemType, string fullPath, string compressedPath, bool isFileModified)
        {
            _itemType = itemType;
            _additionalText = additionalText;
            _fullPath = fullPath;
            _compressedPath = compressedPath;
            _isFileModified = isFileModified;
        }

        public string Text
        {
            // Shows the compressed path alone, or with the extra text in parentheses, so src and x
            // give "src (x)".
            get { return string.IsNullOrWhiteSpace(_additionalText) ? _compressedPath : string.Format("{0} ({1})", _compressedPath, _additionalText); }
        }

        public string ImagePath
        {
            // Returns pack URIs into the extension's own resources. Folders switch icon with
            // IsExpanded and files pick one by extension, case-insensitively. Anything else,
            // including plain PROJECT and UNKNOWN, gets the unknown-item icon.
            get
            {
                switch (_itemType)
                {
                    case ITEM_TYPE.SOLUTION: return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_solution_16_16.png";
                    case ITEM_TYPE.PROJECT_VC: return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_vc_project_16_16.png";
                    case ITEM_TYPE.PROJECT_CS: return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_cs_project_16_16.png";
                    case ITEM_TYPE.PROJECT_VB: return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_vb_project_16_16.png";
                    case ITEM_TYPE.FOLDER: return IsExpanded ? "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_opened_folder_16_16.png" : "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_close_folder_16_16.png";
                    case ITEM_TYPE.FILE:
                        {
                            if (_fullPath.EndsWith(".h", StringComparison.CurrentCultureIgnoreCase))
                                return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_vc_h_16_16.png";

                            if (_fullPath.EndsWith(".cpp", StringComparison.CurrentCultureIgnoreCase))
                                return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_vc_cpp_16_16.png";

                            if (_fullPath.EndsWith(".cs", StringComparison.CurrentCultureIgnoreCase))
                                return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_cs_file_16_16.png";

                            if (_fullPath.EndsWith(".sln", StringComparison.CurrentCultureIgnoreCase))
                                return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_solution_16_16.png";

                            break;
                        }
                };

                return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SolutionItems/vs_unknown_item_16_16.png";
            }
        }

        public string FullPath
        {
            get { return _fullPath; }
        }

        public string CompressedPath
        {
            get { return _compressedPath; }
        }

        public List<ChangedFileNode> Children
        {
            get { return _children; }
            private set { _children = value; }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            // Goes through SetIsChecked so that a user click cascades to children and parents. The
            // change event is raised there.
            set { SetIsChecked(value, true, true); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // SetProperty reports whether the value changed. Only then does a folder
                // re-announce ImagePath, because its icon depends on expansion.
                if (this.SetProperty(ref _isExpanded, value, "IsExpanded"))
                {
                    if (this.ItemType == ITEM_TYPE.FOLDER)
                    {
                        OnPropertyChanged("ImagePath");
                    }
                }
            }
        }

        public bool IsFileModified
        {
            get { return _isFileModified; }
        }

        public ITEM_TYPE ItemType
        {
            get { return _itemType; }
        }

        public void AddFolder(ChangedFileNode folderNode)
        {
            folderNode._parent = this;
            _children.Add(folderNode);
            _foldersCount++;
        }

        public void AddFile(ChangedFileNode fileNode)
        {
            fileNode._parent = this;
            _children.Add(fileNode);
            _filesCount++;
        }

        /// <summary>
        /// Comparing with the stored value first ends the recursion once nothing changes. A
        /// definite value is copied down with updateParent false, so children do not each
        /// re-evaluate this node mid-loop. An indeterminate null is never pushed down, and the
        /// parent is recomputed once afterwards.
        /// </summary>
        protected void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value != _isChecked)
            {
                _isChecked = value;
                if (updateChildren && _isChecked.HasValue)
                    Children.ForEach(c => c.SetIsChecked(_isChecked, true, false));

                if (updateParent && _parent != null)
                    _parent.UpdateCheckState();

                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// With no children the result stays null. For example, children true, true give true, and
        /// true, false give null. The result is applied without touching the children, then carries
        /// on up to this node's parent.
        /// </summary>
        protected void UpdateCheckState()
        {
            // If all values are the same then assign that value to self; otherwise indeterminate.
            bool? bIsThisAllChecked = null;
            for (int i = 0; i < Children.Count; ++i)
            {
                bool? bIsCurrentChecked = Children[i].IsChecked;
                if (0 == i)
                {
                    bIsThisAllChecked = bIsCurrentChecked;
                }
                else
                {
                    if (bIsThisAllChecked != bIsCurrentChecked)
                    {
                        bIsThisAllChecked = null;
                        break;
                    }
                }
            }

            SetIsChecked(bIsThisAllChecked, false, true);
        }

        /// <summary>
        /// Runs only on FOLDER nodes and compresses children first, so a chain a→b→c collapses
        /// bottom-up: b absorbs c as b\c, then a absorbs b as a\b\c. The root merges only when
        /// comressRootNode is true.
        /// </summary>
        public void Compress(bool comressRootNode, bool shouldSort)
        {
            if (ItemType != ITEM_TYPE.FOLDER)
            {
                return;
            }

            _children.ForEach(c => c.Compress(comressRootNode, shouldSort));

            // A folder with exactly one folder child and no files takes over that child's full
            // path and adopts its children. Re-adding them rebuilds the parent pointers and
            // counts.
            if ((_parent != null || comressRootNode) && _foldersCount == 1 && _filesCount == 0)
            {
                ChangedFileNode childFolderNode = _children[0];
                _compressedPath += Path.DirectorySeparatorChar + childFolderNode.CompressedPath;
                _fullPath = childFolderNode.FullPath;
                _children.Clear();
                _filesCount = 0;
                _foldersCount = 0;
                foreach (ChangedFileNode em in childFolderNode.Children)
                {
                    if (em.ItemType == ITEM_TYPE.FOLDER)
                    {
                        AddFolder(em);
                    }
                    else
                    {
                        AddFile(em);
                    }
                }
            }

            // Reorders the children so files come before folders. Each group is optionally sorted
            // by CompressedPath with culture-sensitive string.Compare.
            if (_children.Count > 1)
            {
                List<ChangedFileNode> files = new List<ChangedFileNode>();
                List<ChangedFileNode> folders = new List<ChangedFileNode>();
                foreach (ChangedFileNode em in _children)
                {
                    if (em.ItemType == ITEM_TYPE.FOLDER)
                    {
                        folders.Add(em);
                    }
                    else
                    {
                        files.Add(em);
                    }
                }

                if (shouldSort)
                {
                    files.Sort((x, y) => string.Compare(x.CompressedPath, y.CompressedPath));
                    folders.Sort((x, y) => string.Compare(x.CompressedPath, y.CompressedPath));
                }

                _children.Clear();
                _filesCount = 0;
                _foldersCount = 0;
                foreach (ChangedFileNode file in files)
                {
                    AddFile(file);
                }

                foreach (ChangedFileNode folder in folders)
                {
                    AddFile(folder);
                }
            }
        }

        /// <summary>
        /// Checks every modified descendant through the IsChecked setter, so each check also
        /// updates its ancestors' tri-state.
        /// </summary>
        public void CheckModifiedFiles()
        {
            foreach (ChangedFileNode child in _children)
            {
                if (child.IsFileModified)
                {
                    child.IsChecked = true;
                }
                child.CheckModifiedFiles();
            }
        }

        /// <summary>
        /// Works post-order: a child's subtree is handled first, then this node expands when that
        /// child is checked or partly checked, so checked items end up visible.
        /// </summary>
        public void ExpandCheckedFolders()
        {
            foreach (ChangedFileNode child in _children)
            {
                child.ExpandCheckedFolders();
                if (!child.IsChecked.HasValue || child.IsChecked.Value)
                {
                    if (child._parent != null)
                    {
                        child._parent.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Expands this node and every descendant, folders and files alike.
        /// </summary>
        public void ExpandAll()
        {
            IsExpanded = true;
            _children.ForEach(c => c.ExpandAll());
        }
    }
}
