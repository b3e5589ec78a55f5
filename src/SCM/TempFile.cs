/*
 * Owns one temporary file, created on disk by Path.GetTempFileName on the first FileName read.
 * Dispose deletes it, and a later read then creates a fresh one.
 */
using System;
using System.IO;

namespace RalneRex.Collaborator.SCM
{
	public class TempFile : IDisposable
	{
		private string _fileName;

		public TempFile()
			: base()
		{
		}

		public void Dispose()
		{
			if (_fileName != null)
			{
				File.Delete(_fileName);
				_fileName = null;
			}
		}

		public string ScmFileName
		{
			get;
			set;
		}

		public string FileName
		{
			get
			{
				if (_fileName == null)
				{
					_fileName = Path.GetTempFileName();
				}
				return _fileName;
			}
		}
	}
}
