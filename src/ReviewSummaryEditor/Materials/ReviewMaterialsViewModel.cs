/*
 * Builds the review materials view. For each SCM material of the review summary, it groups the
 * non-binary changed files into a ReviewNode folder tree, compresses each root and flattens the
 * tree depth-first into indented rows with alternating stripes. It also keeps a participant list
 * sorted by initials. Update computes all new data where it is called, compares it against the
 * displayed changelists, then posts the changes to the UI dispatcher between BeginUpdate and
 * EndUpdate. One Participants collection instance is handed to every changelist and row, so
 * in-place edits to it reach them all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.Wizards;
using Action = System.Action;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Materials
{
    public class ReviewMaterialsViewModel : ReviewBaseViewModel
	{
        /// <summary>
        /// These instances are edited in place by the update methods, so views bound to them see
        /// the changes.
        /// </summary>
        private ObservableCollection<Changelist> _changelists = new ObservableCollection<Changelist>();
        private ObservableCollection<Contributor> _participants = new ObservableCollection<Contributor>();


        public ReviewMaterialsViewModel()
            : base(true)
        {
        }

	    protected override void Update()
        {
            // Materials reads DataModel.ReviewSummary.scmMaterials, so nothing is built until a
            // summary is loaded.
            if (DataModel.ReviewSummary == null) return;

            //Generate items to view
            
            var newParticipants = GetParticipants();
            var newChangeLists = GetReviewChangeLists();
            // This check runs here, before the dispatcher call, against the Changelists currently
            // shown; the queued lambda only applies the result.
            var shouldUpdateReviewChangelists = ShouldUpdateReviewChangelists(newChangeLists);

            // BeginInvoke queues the apply step on the application's UI dispatcher and returns at
            // once. If BeginUpdate returns false, the computed data is dropped. EndUpdate runs in
            // finally, so it also runs when an update step throws. Participants are reconciled on
            // every run; changelists are rebuilt only when they differ.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                               {
                                   if (BeginUpdate())
                                   {
                                       try
                                       {
                                           //Update view
                                           if (shouldUpdateReviewChangelists) UpdateReviewChangelists(newChangeLists);
                                           UpdateParticipants(newParticipants);
                                       }
                                       finally
                                       {
                                           EndUpdate();
                                       }
                                   }
                               }));
        }

        private ReviewNode FindNode(ReviewNode parentNode, string shortPath)
        {
            // Returns null for a null parent; otherwise looks among the direct children only,
            // matching ShortPath with ordinal string equality.
            if (parentNode == null) return null;

            return parentNode.Children.Find(
                rn => string.Equals(rn.ShortPath, shortPath)
                );
        }

        /// <summary>
        /// Flattens the tree depth-first: a folder row, then its subfolders, then its files. A
        /// folder row is emitted only when CompressedPath is not blank, and level is raised after
        /// it so contents indent one step. For example, root "src" holding folder "a" (file x) and
        /// file y yields src at level 0, a at 1, x at 2 and y at 1, with stripes false, true,
        /// false, true.
        /// </summary>
        private void СonvertTreeToTable(ReviewNode rootNode, ref ObservableCollection<ChangelistItem> table, ref int level, ref bool isAlternateRow)
        {
            if (!String.IsNullOrWhiteSpace(rootNode.CompressedPath))
            {
                var node = new ChangelistItem
                {
                    Level = level,
                    Name = rootNode.CompressedPath,
                    IsAlternate = isAlternateRow,
                    Participants = Participants
                };
                isAlternateRow = !isAlternateRow;
                table.Add(node);
                level++;
            }
            foreach (var dirNode in rootNode.Children)
            {
                // Each subfolder gets a copy of level, so increments inside its recursion do not
                // shift the level of later siblings or of this folder's files.
                var localLevel = level;
                СonvertTreeToTable(dirNode, ref table, ref localLevel, ref isAlternateRow);
            }
            // Files come after all subfolders and share the level of the folder's children;
            // isAlternateRow is passed by ref throughout, so stripes alternate across the whole
            // table.
            foreach (var valueNode in rootNode.Values)
            {
                valueNode.IsAlternate = isAlternateRow;
                valueNode.Level = level;
                isAlternateRow = !isAlternateRow;
                table.Add(valueNode);
            }
        }

        private ObservableCollection<Contributor> GetParticipants()
        {
            var items = new ObservableCollection<Contributor>();
            foreach (var participant in DataModel.ReviewParticipants)
	        {
                items.Add(participant.user);
	        }
          // OrderBy is stable, so participants with equal initials keep their order from
          // DataModel.ReviewParticipants.
          return new ObservableCollection<Contributor>(items.OrderBy(pti => pti.initials));
        }

        private void UpdateParticipants(ObservableCollection<Contributor> newList)
        {
            // If the count changed, the list is refilled. Otherwise only positions whose id
            // differs are replaced, for example old [A,B] and new [A,C] replace just index 1. The
            // collection instance shared with changelists and rows stays the same.
            if (newList.Count != Participants.Count)
            {
                _participants.Clear();
                _participants.AddRange(newList);
            }
            else
            {
                for (int inx = 0; inx < newList.Count;inx++)
                {
                    var newVal = newList[inx];
                    var oldVal = _participants[inx];

                    if(newVal.id != oldVal.id)
                    {
                        _participants.RemoveAt(inx);
                        _participants.Insert(inx, newVal);
                    }
                }
            }
        }

        /// <summary>
        /// Takes one material's consolidated changelist, places each file row under a folder node
        /// built from its directory segments, then flattens the roots into table rows.
        /// </summary>
        private ObservableCollection<ChangelistItem> GetReviewMaterials(ScmMaterials materials)
        {
            // prepare the list of 'Materials' & 'Folders'
            var rootNodeList = new List<ReviewNode>();
            foreach (var file in materials.consolidatedChangelist.reviewSummaryFiles)
            {
                ChangeType changeType = ApiUtils.GetChangeType(file.changeType);
                // Binary files produce neither a row nor any folder nodes.
                if (changeType == ChangeType.cBinary) continue;

                var node = new ChangelistItem(file.annotation, file.latestVersionId, this)
                {
                    ReviewId = DataModel.ReviewId,
                    FileId = file.latestVersionId,
                    Name = Path.GetFileName(file.path),
                    AddedLinesCount = file.linesAdded,
                    ChangedLinesCount = file.linesModified,
                    ChangeType = changeType,
                    DeletedLinesCount = file.linesDeleted,
                    ReworkCount = file.numReworks,
                    Status = file.statusText,
                    Conversations = file.conversationSummarys,
                    Participants = Participants
                };

                // find list of folders
                string folderPath = PathHelper.NormalizePath(file.path, false);
                // get folder path
                folderPath = Path.GetDirectoryName(folderPath);
                // check if we have given folder in our list of root folders
                ReviewNode container = rootNodeList.Find(
                    rn => string.Equals(rn.FullPath, folderPath)
                    );
                // if we didn't find give folder
                // let's prepare the list of parent folders and link(create) folder;
                if (container == null)
                {
                    ReviewNode root = null;
                    string path = null;
                    // split path to get substrings/folders
                    // C:\redmineTest\DemoProjSuperSolution-MultiSCM-Redmine-SVN
                    // C:
                    // redmineTest
                    // DemoProjSuperSolution-MultiSCM-Redmine-SVN
                    folderPath = StringUtils.EmptyIfNull(folderPath);
                    // Each segment becomes one tree level; for example "C:\src\lib" splits into
                    // "C:", "src" and "lib".
                    string[] dirs = folderPath.Split(Path.DirectorySeparatorChar);
                    foreach(string dir in dirs)
                    {
                        // initialization
                        if (root == null)
                        {
                            // if root folder now yet parsed;
                            // let's find it and save it
                            root = rootNodeList.Find(
                               rn => string.Equals(rn.FullPath, dir)
                            );
                            // if folder is not exist 
                            // let's create it and link then
                            // rootNodeList(parent container) => current container;
                            if (root == null)
                            {
                                // A top-level node is built from the first segment alone, so later
                                // files under the same first segment find it by FullPath.
                                root = new ReviewNode(dir, dir);
                                rootNodeList.Add(root);
                            }
                            // let's save fulll path to the current folder; it'll be used for the next folder;
                            path = dir;
                            // go to the next folder creation;
                            continue;
                        }
                        // creat full path to the current folder;
                        path += Path.DirectorySeparatorChar + dir;

                        // try to find current folder
                        ReviewNode folder = FindNode(root, dir);
                        // if current folder is not exist
                        // let's create it and link then
                        // parent container => current container
                        if (folder == null)
                        {
                            // Nested nodes receive the accumulated path, such as "C:\src" and then
                            // "C:\src\lib", together with the segment name; FindNode matches that
                            // segment name on later files.
                            folder = new ReviewNode(path, dir);
                            root.AddChild(folder);
                        }
                        // current container => parent container;
                        root = folder;
                    }

                    // The deepest folder node reached by the walk receives the file row.
                    container = root;
                }

                container.AddValue(node);
            }

            // isAlternateRow is declared outside the loop, so striping continues from one root to
            // the next, while level restarts at 0 for each root.
            bool isAlternateRow = false;
            var table = new ObservableCollection<ChangelistItem>();
            foreach(var rootNode in rootNodeList)
            {
                rootNode.Compress(true); // compress path
                int level = 0;
                СonvertTreeToTable(rootNode, ref table, ref level, ref isAlternateRow);
            }

            return table;
        }

	    private Dictionary<ScmMaterials,ObservableCollection<ChangelistItem>> GetReviewChangeLists()
	    {
	        // Dictionary.Add throws if Materials yields the same key twice.
	        var result = new Dictionary<ScmMaterials, ObservableCollection<ChangelistItem>>();
	        foreach (var materials in Materials)
	        {
	            var node = GetReviewMaterials(materials);
	            result.Add(materials,node);
	        }
	        return result;
	    }

        /// <summary>
        /// Returns true if the number of materials differs, a material id has no displayed
        /// changelist, or an item count differs. It also returns true if any new row is not Equal
        /// to the displayed row at the same position; otherwise it returns false.
        /// </summary>
        private bool ShouldUpdateReviewChangelists(Dictionary<ScmMaterials, ObservableCollection<ChangelistItem>> newData)
	    {
	        if (Changelists.Count != newData.Keys.Count)
	            return true;
	        foreach (var materials in newData.Keys)
	        {
	            // Changelists are matched by ScmMaterialsId, so their order need not follow the
	            // dictionary's key order.
	            var root = Changelists.FirstOrDefault(cl => cl.ScmMaterialsId.Equals(materials.id));
	            if (root == null)
	                return true;
	            var oldItems = newData[materials];
	            var curItems = root.Items;
	            if (curItems.Count != oldItems.Count)
	                return true;
	            for (var i = 0; i < oldItems.Count; i++)
	            {
	                var cur = curItems[i];
	                var old = oldItems[i];
	                if (!cur.Equals(old))
	                    return true;
	            }

	        }
	        return false;
	    }

        /// <summary>
        /// Convert Date from string ("11/26/2010 12:03:56") to new format ("Friday, November 26, 2010 at 12:03:56 PM")
        /// </summary>
        /// <param name="sourceString"></param>
        /// <returns></returns>
        private string GetDateTimeString(string sourceString)
        {
            string result = null;
            // Returns null for null or whitespace input. DateTime.Parse uses the current culture,
            // and when parsing throws, the original string is returned unchanged.
            if (!string.IsNullOrWhiteSpace(sourceString))
            {
                try
                {
                    DateTime dt = DateTime.Parse(sourceString);
                    result = string.Format("{0} at {1}", dt.ToLongDateString(), dt.ToLongTimeString());
                }
                catch(Exception e)
                {
                    result = sourceString;
                }
            }

            return result;
        }

        private void UpdateReviewChangelists(Dictionary<ScmMaterials, ObservableCollection<ChangelistItem>> newData)
	    {
	        // The whole list is rebuilt, so every header and row comes from newData.
	        Changelists.Clear();
	        foreach (var materials in newData.Keys)
	        {
	            var l = new Changelist();
	            l.Items = newData[materials];
	            l.ScmMaterialsId = materials.id;
	            var h = new ChangelistHeader();
	            h.Source = materials.displayName;
	            h.Name = materials.consolidatedChangelist.name;
                h.Date = GetDateTimeString(materials.consolidatedChangelist.date);
	            h.Description = materials.consolidatedChangelist.description;
	            // Authors are joined in order; for example, x, y and z become "x; y; z".
	            foreach (var author in materials.consolidatedChangelist.authors)
	            {
	                if (String.IsNullOrEmpty(h.Author))
	                    h.Author = author;
	                else
	                    h.Author = string.Format("{0}; {1}", h.Author, author);
	            }
	            l.Header = h;
	            // Every changelist receives the same Participants instance that UpdateParticipants
	            // edits in place.
	            l.Participants = Participants;
	            Changelists.Add(l);
	        }
	    }

		public void DownloadFiles()
		{
		}

		public void DownloadDiffs()
		{
		}

		public void UpdloadFiles()
		{
            // Invalidate runs only when the wizard returns true.
            if (WizardsManager.RunUploadMaterialsWizard(DataModel.ReviewId))
            {
                Invalidate();
            }
		}

		public void UpdloadUrls()
		{
		}

		public void UpdloadLocalChanges()
		{                   
		}

        /// <summary>
        /// Returns scm materials, each changelist could corresponds to one material
        /// </summary>
        public List<ScmMaterials> Materials
        {
            get { return DataModel.ReviewSummary.scmMaterials; }
        }

        public ObservableCollection<Changelist> Changelists
        {
            get { return _changelists; }
            set { SetProperty(ref _changelists, value); }
        }

        public ObservableCollection<Contributor> Participants
        {
            get { return _participants; }
            set { SetProperty(ref _participants, value); }
        }
	}
}
