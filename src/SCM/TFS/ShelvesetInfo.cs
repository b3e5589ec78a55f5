using System.Collections.Generic;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RalneRex.Collaborator.SCM.TFS
{
   /// <summary>
   /// Shelveset data holding class.
   /// </summary>
   public class ShelvesetInfo : BaseCommitInfo
   {
      /// <summary>
      /// Shelveset object.
      /// </summary>
      private Shelveset _shelvesetData;

      /// <summary>
      /// Initializes a new instance of the <see cref="ShelvesetInfo"/> class.
      /// </summary>
      /// <param name="shelvesetData">Shelveset object.</param>
      public ShelvesetInfo(Shelveset shelvesetData) : base(shelvesetData.Name)
      {
         // A shelveset has no number, so its name serves as the identifier and DisplayName shows
         // the name twice.
         _shelvesetData = shelvesetData;
         Name = _shelvesetData.Name;
         Author = _shelvesetData.OwnerDisplayName;
         Date = _shelvesetData.CreationDate;
         Comment = _shelvesetData.Comment;
      }

      /// <summary>
      /// Gets shelveset object.
      /// </summary>
      public Shelveset ShelvesetData
      {
         get { return _shelvesetData; }
      }

      /// <summary>
      /// Returns the list all changes.
      /// </summary>
      /// <returns>The list of all changes.</returns>
      public List<PendingChange> GetFiles()
      {
         List<PendingChange> changes = new List<PendingChange>();
         // This queries the server on every call, and the changes from all returned pending sets
         // are merged into one list.
         PendingSet[] lPendingSets = _shelvesetData.VersionControlServer.QueryShelvedChanges(_shelvesetData);
         foreach (PendingSet lSet in lPendingSets)
         {
            changes.AddRange(lSet.PendingChanges);
         }
         return changes;
      }
   }
}
