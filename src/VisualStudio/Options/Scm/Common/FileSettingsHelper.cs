/*
 * Builds unique options file names under `ScmFilesEnumerator.ProfilesPath` and writes options
 * there as text. The file starts with a '#' line holding the local date and time, followed by one
 * key=value line per entry.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils.ScmFiles;

#endregion

namespace RalneRex.Collaborator.VisualStudio.Options.Scm.Common
{
  public class FileSettingsHelper
  {
    public static string CANNOT_CREATE_FILE_MSG = "Cannot create file {0}";

    public static string CreateOptionsFileName()
    {
      // A GUID string without hyphens is 32 hex characters, so the name is 32 characters plus
      // ".options".
      string name = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".options";
      string fileName = ScmFilesEnumerator.ProfilesPath + Path.DirectorySeparatorChar + name;
      return fileName;
    }

    /// <summary>
    /// Only the profiles directory is created, not the directory of `filePath`. The StreamWriter
    /// overwrites any existing file. Any exception is logged and reported as false.
    /// </summary>
    public static bool CreateOptionsFile(string filePath, Dictionary<string, string> options)
    {
      try
      {
        string path = ScmFilesEnumerator.ProfilesPath;
        if (!Directory.Exists(path))
        {
          Directory.CreateDirectory(path);
        }
        StreamWriter writer = new StreamWriter(filePath);
        writer.WriteLine("#" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
        foreach (var option in options)
        {
          writer.WriteLine(option.Key + "=" + option.Value);
        }
        writer.Close();
      }
      catch (Exception ex)
      {
        new Logger(typeof(FileSettingsHelper)).LogException(ex);
        return false;
      }
      return true;
    }
  }
}
