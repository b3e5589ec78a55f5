/*
 * Describes one changed file: its content before and after the change as temporary files, its
 * review action, its local and source-control paths and its author. Disposing it deletes whichever
 * temp files are set.
 */
using System;
using RalneRex.Collaborator.Api.Json.Review;

namespace RalneRex.Collaborator.SCM
{
	public class ChangedFileInformation : AbstractScmUniqueElement, IDisposable
	{
		public ChangedFileInformation()
			: base()
		{
		}

		public TempFile BeforeFileContent
		{
			get;
			set;
		}
		
		public TempFile CurrentFileContent
		{
			get;
			set;
		}

		public RalneRex.Collaborator.Api.Json.Review.Action Action
		{
			get;
			set;
		}

		public string LocalPath
		{
			get;
			set;
		}

		public string ScmFilePath
		{
			get;
			set;
		}

		public string Author
		{
			get;
			set;
		}

		public void Dispose()
		{
			if (BeforeFileContent != null)
			{
				BeforeFileContent.Dispose();
			}
			if (CurrentFileContent != null)
			{
				CurrentFileContent.Dispose();
			}
		}
	}
}
