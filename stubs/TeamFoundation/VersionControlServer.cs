// Stand-in for the TFS client object model's version control service
// (Microsoft.TeamFoundation.VersionControl.Client): one server per project collection, holding
// that collection's changesets and shelvesets in memory, filled by a caller (a test); every query
// computes its answer from that data, and it holds no team projects or workspaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Client;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
    [Flags]
    public enum ChangeType
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Delete = 4,
        /// <summary>The value that TfsUtils reads as a branch.</summary>
        Branch = 1024
    }

    public enum ItemType
    {
        File,
        Folder
    }

    public enum RecursionType
    {
        OneLevel,
        Full
    }

    public class VersionControlServer
    {
        private readonly List<Changeset> _changesets = new List<Changeset>();
        private readonly List<Shelveset> _shelvesets = new List<Shelveset>();
        private readonly Dictionary<string, int> _itemIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        internal VersionControlServer(TfsTeamProjectCollection collection)
        {
            TeamProjectCollection = collection;
        }

        public TfsTeamProjectCollection TeamProjectCollection { get; }

        /// <summary>The unique name of the user signed in to the server; set by the caller that fills it.</summary>
        public string AuthorizedUser { get; set; }

        public Identity AuthorizedIdentity
        {
            get { return new Identity(AuthorizedUser); }
        }

        #region Filling the server

        /// <summary>Commits a new changeset, numbered after the last one; add its changes with Changeset.AddChange.</summary>
        public Changeset AddChangeset(string owner, string ownerDisplayName, string comment, DateTime creationDate)
        {
            var changeset = new Changeset(this, _changesets.Count + 1, owner, ownerDisplayName, comment, creationDate, new Change[0]);
            _changesets.Add(changeset);
            return changeset;
        }

        /// <summary>Creates a shelveset; add its changes with Shelveset.AddChange.</summary>
        public Shelveset AddShelveset(string name, string owner, string ownerDisplayName, string comment, DateTime creationDate)
        {
            var shelveset = new Shelveset(this, name, owner, ownerDisplayName, comment, creationDate);
            _shelvesets.Add(shelveset);
            return shelveset;
        }

        #endregion

        /// <summary>This stand-in holds no team projects.</summary>
        public TeamProject[] GetAllTeamProjects(bool refresh)
        {
            return new TeamProject[0];
        }

        public int GetLatestChangesetId()
        {
            return _changesets.Count;
        }

        public Changeset GetChangeset(int changesetId)
        {
            return Find(changesetId).Copy(true);
        }

        /// <summary>The changeset's changes ordered by server path: at most pageSize of them, those after lastItem when one is given.</summary>
        public Change[] GetChangesForChangeset(int changesetId, bool includeDownloadInfo, int pageSize, string lastItem)
        {
            return Find(changesetId).Changes
                .OrderBy(c => c.Item.ServerItem, StringComparer.OrdinalIgnoreCase)
                .SkipWhile(c => lastItem != null && StringComparer.OrdinalIgnoreCase.Compare(c.Item.ServerItem, lastItem) <= 0)
                .Take(pageSize)
                .ToArray();
        }

        public IEnumerable QueryHistory(string path, RecursionType recursion)
        {
            return QueryHistory(path, VersionSpec.Latest, 0, recursion, null, null, null, Int32.MaxValue, false, false);
        }

        /// <summary>
        /// The changesets, newest first and at most maxCount, that change the item at the path (or
        /// one below it, as the recursion says), owned by the user when one is given, from
        /// versionFrom to versionTo (an end left null is open); with their changes when asked.
        /// Items keep their paths here, so the version the path is read at, deletionId and slotMode
        /// change nothing.
        /// </summary>
        public IEnumerable QueryHistory(string path, VersionSpec version, int deletionId, RecursionType recursion, string user,
            VersionSpec versionFrom, VersionSpec versionTo, int maxCount, bool includeChanges, bool slotMode)
        {
            return _changesets
                .Where(cs => cs.Changes.Any(c => IsUnder(c.Item.ServerItem, path, recursion)))
                .Where(cs => user == null || String.Equals(cs.Owner, user, StringComparison.OrdinalIgnoreCase))
                .Where(cs => (versionFrom == null || versionFrom.Compare(cs) >= 0) && (versionTo == null || versionTo.Compare(cs) <= 0))
                .OrderByDescending(cs => cs.ChangesetId)
                .Take(maxCount)
                .Select(cs => cs.Copy(includeChanges))
                .ToArray();
        }

        /// <summary>This stand-in holds no workspaces.</summary>
        public Workspace[] QueryWorkspaces(string workspaceName, string workspaceOwner, string computer)
        {
            return new Workspace[0];
        }

        /// <summary>The shelvesets with the given name and owner; a null criterion matches any.</summary>
        public Shelveset[] QueryShelvesets(string shelvesetName, string shelvesetOwner)
        {
            return _shelvesets.Where(s => Matches(shelvesetName, s.Name) && Matches(shelvesetOwner, s.Owner)).ToArray();
        }

        public PendingSet[] QueryShelvedChanges(Shelveset shelveset)
        {
            return _shelvesets.Where(s => Matches(shelveset.Name, s.Name) && Matches(shelveset.Owner, s.Owner))
                .Select(s => new PendingSet(s.PendingChanges.ToArray()))
                .ToArray();
        }

        internal int ItemIdOf(string serverItem)
        {
            int itemId;
            if (!_itemIds.TryGetValue(serverItem, out itemId))
            {
                itemId = _itemIds.Count + 1;
                _itemIds.Add(serverItem, itemId);
            }
            return itemId;
        }

        /// <summary>The item's content at the version: that of its last change up to that changeset; null when it had none.</summary>
        internal string ContentAt(int itemId, int version)
        {
            Change last = _changesets.Where(cs => cs.ChangesetId <= version).SelectMany(cs => cs.Changes).LastOrDefault(c => c.Item.ItemId == itemId);
            return last == null ? null : last.Item.Content;
        }

        /// <summary>
        /// A pending change to the item, based on the item's latest changeset (none for an add).
        /// A shelved change with no content given keeps the base content.
        /// </summary>
        internal PendingChange NewPendingChange(string serverItem, string localItem, ChangeType changeType, bool shelved, string content)
        {
            int itemId = ItemIdOf(serverItem);
            int version = (changeType & ChangeType.Add) != 0 ? 0 :
                _changesets.Where(cs => cs.Changes.Any(c => c.Item.ItemId == itemId)).Select(cs => cs.ChangesetId).DefaultIfEmpty(0).Max();
            string shelvedContent = shelved ? content ?? ContentAt(itemId, version) ?? "" : null;
            return new PendingChange(this, serverItem, localItem, itemId, version, changeType, shelvedContent);
        }

        private Changeset Find(int changesetId)
        {
            if (changesetId < 1 || changesetId > _changesets.Count)
            {
                throw new ArgumentException(String.Format("Changeset {0} does not exist.", changesetId));
            }
            return _changesets[changesetId - 1];
        }

        private static bool IsUnder(string item, string path, RecursionType recursion)
        {
            path = path.TrimEnd('/');
            if (String.Equals(item, path, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (!item.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return recursion == RecursionType.Full || item.IndexOf('/', path.Length + 1) < 0;
        }

        private static bool Matches(string wanted, string value)
        {
            return wanted == null || String.Equals(wanted, value, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A version of the repository: a changeset, a date or the latest changeset.</summary>
    public abstract class VersionSpec
    {
        public static VersionSpec Latest { get; } = new LatestVersionSpec();

        /// <summary>Reads a changeset version, "C" and the changeset number, the form the extension writes.</summary>
        public static VersionSpec ParseSingleSpec(string versionSpec, string user)
        {
            int changesetId;
            if (versionSpec == null || versionSpec.Length < 2 || Char.ToUpperInvariant(versionSpec[0]) != 'C'
                || !Int32.TryParse(versionSpec.Substring(1), out changesetId))
            {
                throw new ArgumentException(String.Format("Invalid version specification '{0}'.", versionSpec));
            }
            return new ChangesetVersionSpec(changesetId);
        }

        /// <summary>Where the changeset lies against this version: below zero before it, zero at it, above zero after it.</summary>
        internal abstract int Compare(Changeset changeset);
    }

    internal sealed class LatestVersionSpec : VersionSpec
    {
        internal override int Compare(Changeset changeset)
        {
            return changeset.ChangesetId.CompareTo(changeset.VersionControlServer.GetLatestChangesetId());
        }
    }

    internal sealed class ChangesetVersionSpec : VersionSpec
    {
        private readonly int _changesetId;

        internal ChangesetVersionSpec(int changesetId)
        {
            _changesetId = changesetId;
        }

        internal override int Compare(Changeset changeset)
        {
            return changeset.ChangesetId.CompareTo(_changesetId);
        }
    }

    /// <summary>The version at a moment: changesets are placed by their creation date.</summary>
    public class DateVersionSpec : VersionSpec
    {
        private readonly DateTime _date;

        public DateVersionSpec(DateTime date)
        {
            _date = date;
        }

        internal override int Compare(Changeset changeset)
        {
            return changeset.CreationDate.CompareTo(_date);
        }
    }
}
