/*
 * Describes Team Foundation Server to the SCM layer through fixed answers: its name, vendor,
 * token, changelist labels and which features it supports. One shared instance serves as both the
 * system and its own client configuration, so configuration requests hand back that same object.
 * Version and changelist formatting passes values through unchanged, and lookups for local
 * checkouts, versions and changelists return null or empty lists.
 */
using System.Collections.Generic;
using System.Net;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.SCM.TFS
{
   public class TfsSystem : IScmSystem, IScmClientConfiguration
   {
      private static Logger _log = new Logger(typeof(TfsSystem));
      private static TfsSystem _tfsSystem = null;

      /// <summary>
      /// Creates the instance on first call and returns that same object on every later call.
      /// </summary>
      public static TfsSystem GetInstance()
      {
         if (_tfsSystem == null)
         {
            _tfsSystem = new TfsSystem();
         }
         return _tfsSystem;
      }

      private TfsSystem()
      {
         // Don't allow external instantiation as this is a singleton.
      }

      #region IScmSystem Members

      public string GetName()
      {
         return "Team Foundation Server";
      }

      public ScmToken GetToken()
      {
         return ScmToken.TFS_v100;
      }

      public SortedSet<string> GetTokenAliases()
      {
         // No aliases: callers get a new, empty set on each call.
         return new SortedSet<string>();
      }

      public string GetVendorName()
      {
         return "Microsoft";
      }

      public string GetSubmittedAtomicChangelistsText()
      {
         return "Changesets";
      }

      public string GetLocalAtomicChangelistsText()
      {
         return "Shelvesets";
      }

      public bool IsSupportsSubmittedAtomicChangelists()
      {
         return true;
      }

      public bool IsSupportsCheckingAccessPermission()
      {
         return false;
      }

      public bool IsSupportsLocalAtomicChangelists()
      {
         return true;
      }

      public bool IsSupportsDiffs()
      {
         return true;
      }

      public IScmClientConfiguration GetClientConfiguration(IScmOptions options, IAskUser askUser)
      {
         // Delegates with a null checkout; the overload below ignores all its arguments anyway.
         return GetClientConfiguration(null, options, askUser);
      }

      #endregion

      #region IScmSystem Members

      /// <summary>
      /// Returns the shared instance itself, because TfsSystem also implements
      /// IScmClientConfiguration.
      /// </summary>
      public IScmClientConfiguration GetClientConfiguration(string checkout, IScmOptions options, IAskUser askUser)
      {
         return this;
      }

      #endregion

      #region IScmClientConfiguration Members

      /// <summary>
      /// Version numbers and changelist ids are shown exactly as given.
      /// </summary>
      public string FormatVersion(string versionNumber)
      {
         return versionNumber;
      }   
      
      public string FormatChangelist(string changeId)
      {
         return changeId;
      }

      public string FormatClientConfiguration(IScmConnectionParameters connectionParams)
      {
         // The display text is whatever GetConfigA returns from the connection parameters.
         return connectionParams.GetConfigA();
      }

      public IScmConnectionParameterLabels GetClientConfigurationLabels()
      {
         throw new System.NotImplementedException();
      }

      public bool CanMapToServer(IScmConnectionParameters config)
      {
         // Every configuration, including null, is accepted without inspection.
         return true;
      }
      
      public void InitializeServer(IScmServer server, IScmConnectionParameters connectionParams)
      {
         // Titles the server with the system name and clears its matching patterns.
         server.Title = GetName();
         server.ScmMatchingPatterns = null;
      }

      public System.Tuple<string, string> GetNamedVersionDescription()
      {
         // Item1 labels the path and Item2 the version.
         return new System.Tuple<string, string>("Server path", "Version");
      }

      /// <summary>
      /// Permission checks do nothing, matching IsSupportsCheckingAccessPermission returning false.
      /// </summary>
      public void CheckAccessPermission(IScmOptions options, IAskUser askUser, string depotPath, string user, IPAddress host)
      {
         // Nothing here
      }

      public string GetDisplayableConfiguration()
      {
         return "(none)";
      }

      public IScmConnectionParameters GetServerConfiguration(IScmLocalCheckout checkout, IScmVersion version, IScmChangelist atomicChange)
      {
         throw new System.NotImplementedException();
      }

      #endregion

      public void LogStatus()
      {
         // Writes one debug line and nothing else.
         _log.LogDebugMessage("The \"none\" system has no special status information.");
      }

      public string GetUserName()
      {
         throw new System.NotImplementedException();
      }

      /// <summary>
      /// Lookups below find nothing: null for single items, a new empty list for collections.
      /// </summary>
      public IScmLocalCheckout GetLocalCheckout(string path)
      {
         return null;
      }

      public IScmVersion GetVersion(System.Tuple<string> versionSpec)
      {
         return null;
      }

      public List<IScmLocalCheckout> GetModifiedFiles(string directory)
      {
         return new List<IScmLocalCheckout>();
      }  

      public List<IScmChangelist> GetLocalChangelists()
      {
         return new List<IScmChangelist>();
      }

      public IScmChangelist GetChangelist(string id)
      {
         return null;
      }

      public IScmSystem GetScmSystem()
      {
         return this;
      }
   }
}
