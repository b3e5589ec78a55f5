/*
 * Maps a TFS ChangeType to a review Action by exact comparison.
 */
using Microsoft.TeamFoundation.VersionControl.Client;
using RalneRex.Collaborator.Api.Json.Review; 

namespace RalneRex.Collaborator.SCM.TFS
{      
   public static class TfsUtils
   {
      public static Action GetAction(ChangeType changeType)
      {
         if (changeType == ChangeType.None) return Action.UNKNOWN;
         if (changeType == ChangeType.Add) return Action.ADD;
         if (changeType == ChangeType.Delete) return Action.DELETED;

         // Branch data is just a placeholder
         if ((int)changeType == 1024) return Action.BRANCHED;

         // Any value not equal to one checked above, including a combination such as Add with
         // Edit, becomes CHANGED.
         return Action.CHANGED;
      }
   }
}
