// Stand-in for the TFS client object model's version control data
// (Microsoft.TeamFoundation.VersionControl.Client): changesets and their changes to items,
// shelvesets and identities, held in memory by the VersionControlServer stand-in; the types of
// team projects and workspaces, of which it holds none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    public class Identity
    {
        internal Identity(string uniqueName)
        {
            UniqueName = uniqueName;
        }

        public string UniqueName { get; }
    }

    /// <summary>The stand-in's server holds no team projects, so none is ever made.</summary>
    public class TeamProject
    {
        private TeamProject()
        {
        }

        public string Name { get; }

        public string ServerItem { get; }
    }

    public class Changeset
    {
        internal Changeset(VersionControlServer server, int changesetId, string owner, string ownerDisplayName, string comment, DateTime creationDate, Change[] changes)
        {
            VersionControlServer = server;
            ChangesetId = changesetId;
            Owner = owner;
            OwnerDisplayName = ownerDisplayName;
            Comment = comment;
            CreationDate = creationDate;
            Changes = changes;
        }

        public VersionControlServer VersionControlServer { get; }

        public int ChangesetId { get; }

        public string Owner { get; }

        public string OwnerDisplayName { get; }

        public string Comment { get; }

        public DateTime CreationDate { get; }

        public Change[] Changes { get; set; }

        /// <summary>
        /// Adds a change of the item at the server path to this changeset and returns the
        /// changeset. A file given no content keeps the content of its previous version (as a
        /// delete does); a path keeps its item id across changesets.
        /// </summary>
        public Changeset AddChange(string serverItem, ChangeType changeType, string content, ItemType itemType = ItemType.File)
        {
            int itemId = VersionControlServer.ItemIdOf(serverItem);
            if (content == null && itemType == ItemType.File)
            {
                content = VersionControlServer.ContentAt(itemId, ChangesetId - 1) ?? "";
            }
            var item = new Item(VersionControlServer, serverItem, itemId, itemType, content);
            Changes = Changes.Concat(new[] { new Change(changeType, item) }).ToArray();
            return this;
        }

        internal Changeset Copy(bool includeChanges)
        {
            return new Changeset(VersionControlServer, ChangesetId, Owner, OwnerDisplayName, Comment, CreationDate, includeChanges ? (Change[])Changes.Clone() : new Change[0]);
        }
    }

    public class Change
    {
        internal Change(ChangeType changeType, Item item)
        {
            ChangeType = changeType;
            Item = item;
        }

        public ChangeType ChangeType { get; }

        public Item Item { get; }
    }

    /// <summary>An item as one changeset left it.</summary>
    public class Item
    {
        internal Item(VersionControlServer server, string serverItem, int itemId, ItemType itemType, string content)
        {
            VersionControlServer = server;
            ServerItem = serverItem;
            ItemId = itemId;
            ItemType = itemType;
            Content = content;
        }

        public VersionControlServer VersionControlServer { get; }

        public string ServerItem { get; }

        public int ItemId { get; }

        public ItemType ItemType { get; }

        internal string Content { get; }

        public void DownloadFile(string localFileName)
        {
            File.WriteAllText(localFileName, Content);
        }
    }

    public class Shelveset
    {
        internal Shelveset(VersionControlServer server, string name, string owner, string ownerDisplayName, string comment, DateTime creationDate)
        {
            VersionControlServer = server;
            Name = name;
            Owner = owner;
            OwnerDisplayName = ownerDisplayName;
            Comment = comment;
            CreationDate = creationDate;
        }

        public VersionControlServer VersionControlServer { get; }

        public string Name { get; }

        internal string Owner { get; }

        public string OwnerDisplayName { get; }

        public string Comment { get; }

        public DateTime CreationDate { get; }

        internal List<PendingChange> PendingChanges { get; } = new List<PendingChange>();

        /// <summary>
        /// Shelves a change of the item at the server path, with its new content, and returns the
        /// shelveset. The change is based on the item's latest changeset (none for an add); given
        /// no content, it keeps the base content.
        /// </summary>
        public Shelveset AddChange(string serverItem, ChangeType changeType, string content)
        {
            PendingChanges.Add(VersionControlServer.NewPendingChange(serverItem, null, changeType, true, content));
            return this;
        }
    }

    public class PendingSet
    {
        internal PendingSet(PendingChange[] pendingChanges)
        {
            PendingChanges = pendingChanges;
        }

        public PendingChange[] PendingChanges { get; }
    }

    public class PendingChange
    {
        private readonly string _shelvedContent;

        internal PendingChange(VersionControlServer server, string serverItem, string localItem, int itemId, int version, ChangeType changeType, string shelvedContent)
        {
            VersionControlServer = server;
            ServerItem = serverItem;
            LocalItem = localItem;
            ItemId = itemId;
            Version = version;
            ChangeType = changeType;
            _shelvedContent = shelvedContent;
        }

        public VersionControlServer VersionControlServer { get; }

        public string ServerItem { get; }

        public string LocalItem { get; }

        public int ItemId { get; }

        /// <summary>The changeset the change is based on; 0 for a new item.</summary>
        public int Version { get; }

        public ChangeType ChangeType { get; }

        /// <summary>The change type in words: "add", "edit", "delete", or several joined, as "add, edit".</summary>
        public string ChangeTypeName
        {
            get { return ChangeType.ToString().ToLowerInvariant(); }
        }

        /// <summary>Writes the item's content at the base version to the file.</summary>
        public void DownloadBaseFile(string localFileName)
        {
            string content = VersionControlServer.ContentAt(ItemId, Version);
            if (content == null)
            {
                throw new InvalidOperationException(String.Format("{0} has no base version.", ServerItem));
            }
            File.WriteAllText(localFileName, content);
        }

        /// <summary>Writes the shelved content to the file.</summary>
        public void DownloadShelvedFile(string localFileName)
        {
            if (_shelvedContent == null)
            {
                throw new InvalidOperationException(String.Format("{0} is not shelved.", ServerItem));
            }
            File.WriteAllText(localFileName, _shelvedContent);
        }
    }

    /// <summary>The stand-in's server holds no workspaces, so none is ever made.</summary>
    public class Workspace
    {
        private Workspace()
        {
        }

        public WorkingFolder[] Folders
        {
            get { return new WorkingFolder[0]; }
        }

        public PendingChange[] GetPendingChanges()
        {
            return new PendingChange[0];
        }
    }

    /// <summary>A workspace's mapping; the stand-in holds no workspaces, so none is ever made.</summary>
    public class WorkingFolder
    {
        private WorkingFolder()
        {
        }

        public string LocalItem { get; }
    }
}
