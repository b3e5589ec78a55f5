/*
 * Acts as the source-control system for files that are under no version control, labelled
 * "Uploaded Files". One lazily created instance, returned by GetInstance, serves as both the
 * system and its own client configuration. Local paths become uncontrolled checkouts, and lookups
 * of versions and changelists yield null or empty lists. Capability queries report only diff
 * support. Requests for the user name, token aliases, configuration labels and server
 * configuration throw NotSupportedException.
 */
using System.Collections.Generic;
using System.Net;
using System;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SCM.Common;

namespace RalneRex.Collaborator.SCM.None
{
	public class NoneSystem : IScmSystem, IScmClientConfiguration
	{
		private static Logger _log = new Logger(typeof(NoneSystem));

		private static NoneSystem _noneSystem = null;

		/// <summary>
		/// Creates the instance on the first call and returns the same one afterwards; the private
		/// constructor leaves this as the only way to obtain it.
		/// </summary>
		public static NoneSystem GetInstance()
		{
			if (_noneSystem == null)
			{
				_noneSystem = new NoneSystem();
			}

			return _noneSystem;
		}

		private NoneSystem()
		{

		}

		public string GetName() { return "Uploaded Files";}
		public ScmToken GetToken() {return ScmToken.NONE;}
		public SortedSet<string> GetTokenAliases()
		{
			throw new NotSupportedException();
		}

		public string GetVendorName() { return "None"; }
		public string GetSubmittedAtomicChangelistsText() {return string.Empty;}
		public string GetLocalAtomicChangelistsText() { return string.Empty; }

		public bool IsSupportsSubmittedAtomicChangelists() { return false; }
		public bool IsSupportsCheckingAccessPermission() { return false; }

		public bool IsSupportsLocalAtomicChangelists() { return false; }
		public bool IsSupportsDiffs() { return true; }

		/// <summary>
		/// Both overloads ignore their arguments and return this instance.
		/// </summary>
		public IScmClientConfiguration GetClientConfiguration(IScmOptions options, IAskUser askUser) { return this; }
		public IScmClientConfiguration GetClientConfiguration(string checkout, IScmOptions options, IAskUser askUser) { return this; }
		public string FormatVersion(string versionNumber) { return string.IsNullOrWhiteSpace(versionNumber) ? "Uploaded" : versionNumber; }	// Null or blank version number, show friendly name
		/// <summary>
		/// Every changelist id is shown as "Uploaded", whatever its value.
		/// </summary>
		public string FormatChangelist(string changeId) { return "Uploaded"; }
		public string FormatClientConfiguration(IScmConnectionParameters connectionParams) { return ""; }

		public IScmConnectionParameterLabels GetClientConfigurationLabels()
		{
			throw new NotSupportedException();
		}

		public bool CanMapToServer(IScmConnectionParameters config) {return false;}
		public void InitializeServer(IScmServer server, IScmConnectionParameters connectionParams) { }

		public Tuple<string, string> GetNamedVersionDescription() { return null; }

		public void CheckAccessPermission(IScmOptions options, IAskUser askUser, string depotPath, string user, IPAddress host)
		{
			// Intentionally blank - this SCM system does not support this operation
		}

		public string GetDisplayableConfiguration()
		{
			return "(none)";
		}

		public IScmConnectionParameters GetServerConfiguration(IScmLocalCheckout checkout, IScmVersion version, IScmChangelist atomicChange)
		{
			throw new NotSupportedException();
		}

		public void LogStatus()
		{
			_log.LogDebugMessage("The \"none\" system has no special status information.");
		}

		#region IScmSystem Members
		public string GetUserName()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Passes the path as given to a new uncontrolled checkout on every call; no checkout is
		/// cached.
		/// </summary>
		public IScmLocalCheckout GetLocalCheckout(string path)
		{
			return new ScmUncontrolledLocalCheckout(this, path);
		}

		/// <summary>
		/// Returns null for every version spec, as GetChangelist does for every id.
		/// </summary>
		public IScmVersion GetVersion(Tuple<string> versionSpec)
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


		#endregion
	}

	/// <summary>
	/// Passes the local path as both path arguments of the base class, with the fixed description
	/// "Uncontrolled file" and State.UNCONTROLLED.
	/// </summary>
	class ScmUncontrolledLocalCheckout : ScmLocalCheckoutFile
	{
		public ScmUncontrolledLocalCheckout(IScmClientConfiguration clientConfig, string localPath)
			: base(clientConfig, localPath, localPath, "Uncontrolled file", State.UNCONTROLLED, false, null)
		{
		}
	}
}
