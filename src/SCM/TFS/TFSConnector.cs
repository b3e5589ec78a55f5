using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Common;
using Microsoft.TeamFoundation.VersionControl.Client;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.SCM.TFS
{
   public static class TfsConnector
   {
      private static ILogger _log = new Logger(typeof(TfsConnector));

      /// <summary>
      /// Verify the capability of access to the TFS server.
      /// </summary>
      /// <param name="serverUrlString">The server URL.</param>
      /// <returns>True or false if authentication has succeed or not.</returns>
      public static bool VerifyAuthentication(string serverUrlString)
      {
         // Any failure, whether a bad URL, authentication or the catalog query, is logged and
         // reported as false.
         try
         {
            var serverUri = new Uri(serverUrlString);
            var currentWindowsCredential = new WindowsCredential(new NetworkCredential(String.Empty, String.Empty, String.Empty));
            var teamProjectCredentials = new TfsClientCredentials();
            var configurationServer = new TfsConfigurationServer(serverUri, teamProjectCredentials);
            configurationServer.EnsureAuthenticated();
            // Listing the project collections checks that the authenticated session can actually
            // read the catalog.
            configurationServer.Authenticate();
            var configGuidList = new List<Guid>();
            configGuidList.Add(CatalogResourceTypes.ProjectCollection);
            CatalogNode configCatalog = configurationServer.CatalogNode;
            configCatalog.QueryChildren(configGuidList, false, CatalogQueryOptions.None);
            // Dispose is skipped when an earlier step throws.
            configurationServer.Dispose();
         }
         catch (Exception exception)
         {
            _log.LogException(exception);
            return false;
         }

         return true;
      }

      /// <summary>
      /// Returns the VersionControlServer for TFS 2012 and TFS 2013
      /// </summary>
      /// <param name="tfsRootUri">The TFS root URI.</param>
      /// <param name="collectionName">The TFS collection name.</param>
      /// <param name="isVisualStudioOnline">Visua Studio Online address.</param>
      /// <returns></returns>
      public static VersionControlServer GetCollectionVersionControlServer(string tfsRootUri, string collectionName, bool isVisualStudioOnline)
      {
         // Get the global configuration server.
         TfsConfigurationServer configurationServer;
         CatalogNode catalogConfigurationNode;
         try
         {
            configurationServer = TfsConfigurationServerFactory.GetConfigurationServer(new Uri(tfsRootUri));

            // Get the catalog of team project collections
            catalogConfigurationNode = configurationServer.CatalogNode;
         }
         catch (Exception exception)
         {
            // Only failures in getting the configuration server are caught here; errors in the
            // catalog query below reach the caller.
            _log.LogError(String.Format("There are some problems when 'collaborator' plugin try to connect to server '{0}'", tfsRootUri));
            _log.LogException(exception);
            return null;
         }

         var tpcNodes = catalogConfigurationNode.QueryChildren(new[] { CatalogResourceTypes.ProjectCollection }, false, CatalogQueryOptions.None);

         foreach (CatalogNode node in tpcNodes)
         {
            String nodeDisplayName = node.Resource.DisplayName;
            // For Visual Studio Online the first collection found is used and collectionName is
            // ignored; otherwise names are compared ignoring case.
            if (isVisualStudioOnline || String.Equals(nodeDisplayName, collectionName, StringComparison.OrdinalIgnoreCase))
            {
               // Append the resource GUID to the catalog URL to get the
               // team project collection's connection URL.
               Guid tpcGuid = new Guid(node.Resource.Properties["InstanceId"]);
               return configurationServer.GetTeamProjectCollection(tpcGuid).GetService<VersionControlServer>();
            }
         }
         // Null means that no collection matched, and also that the connection failed in the block
         // above.
         return null;
      }

      /// <summary>
      /// Loads file content from particular address.
      /// </summary>
      /// <param name="baseFile">File local path.</param>
      /// <param name="fullServerUrl">TFS server url with collection name (if not Visual Studio Online).</param>
      /// <param name="serverUrl">TFS server url without collection name.</param>
      /// <param name="collectionName">Collection name (if not Visual Studio Online).</param>
      /// <param name="isVisualStudioOnline">False if it is TFS server.</param>
      /// <param name="itemName">Item path.</param>
      /// <returns></returns>
      public static bool LoadFileContent(string baseFile, string fullServerUrl, string serverUrl, string collectionName, bool isVisualStudioOnline, string itemName)
      {
         // The full URL is used for Visual Studio Online and the bare server URL for TFS. A null
         // result from this call is reported as false.
         var collectionVCS = GetCollectionVersionControlServer(isVisualStudioOnline? fullServerUrl : serverUrl, collectionName, isVisualStudioOnline);
         if (collectionVCS == null)
         {
            return false;
         }

         // Only the first change whose server path matches itemName exactly, including case, is
         // downloaded to baseFile.
         foreach (Changeset lChangeset in collectionVCS.QueryHistory(itemName, RecursionType.OneLevel).Cast<Changeset>())
         {
            foreach (Change lChange in collectionVCS.GetChangesForChangeset(lChangeset.ChangesetId, true, Int32.MaxValue, null))
            {
               if (lChange.Item.ServerItem.Equals(itemName))
               {
                  lChange.Item.DownloadFile(baseFile);
                  return true;
               }
            }
         }
         return false;
      }
   }
}
