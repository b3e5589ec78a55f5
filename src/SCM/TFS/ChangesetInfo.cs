using System;
using System.Collections.Generic;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RalneRex.Collaborator.SCM.TFS
{
   /// <summary>
   /// Changeset data holding class.
   /// </summary>
   public class ChangesetInfo : BaseCommitInfo
   {
      /// <summary>
      /// Changelist object.
      /// </summary>
      private Changeset _сhangesetData;

      /// <summary>
      /// Initializes a new instance of the <see cref="ChangesetInfo"/> class.
      /// </summary>
      /// <param name="changesetData">Changeset object.</param>
      public ChangesetInfo(Changeset changesetData) : base(changesetData.ChangesetId.ToString())
      {
         // Name and identifier both come from ChangesetId, so DisplayName repeats the number, for
         // example "42 42".
         _сhangesetData = changesetData;
         Name = _сhangesetData.ChangesetId.ToString();
         Author = _сhangesetData.OwnerDisplayName;
         Date = _сhangesetData.CreationDate;
         Comment = _сhangesetData.Comment;
      }

      /// <summary>
      /// Gets changeset objext.
      /// </summary>
      public Changeset ChangesetData
      {
         get { return _сhangesetData; }
      }

      /// <summary>
      /// Set changes to this changeset.
      /// </summary>
      /// <param name="changes">Array of changes.</param>
      public void setChanges(Change[] changes)
      {
         // This replaces the Changes array on the wrapped changeset object itself, so everyone
         // holding that object sees the new array.
         _сhangesetData.Changes = changes;
      }

      /// <summary>
      /// Returns the list all changes.
      /// </summary>
      /// <returns>The list of all changes.</returns>
      internal List<Change> GetFiles()
      {
         // A new list is returned each time, so adding to or removing from it leaves the changeset
         // untouched.
         List<Change> changes = new List<Change>();
         changes.AddRange(_сhangesetData.Changes);
         return changes;
      }
   }
}
