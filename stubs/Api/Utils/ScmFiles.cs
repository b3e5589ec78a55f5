// Stand-in for the review server client library's SCM configuration files
// (RalneRex.Collaborator.Api.Utils.ScmFiles): "key=value" files in a profiles folder, one per
// configured repository, which the SCM option pages write and the wizards read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.Api.Utils.ScmFiles
{
    public class ScmFileConstants
    {
        /// <summary>
        /// The SCM a configuration file is for; each kind has several spellings.
        /// </summary>
        public enum SCM_TYPE
        {
            NONE = 0,
            SCM_GIT = 1,
            GIT = SCM_GIT,
            SCM_TYPE_GIT = SCM_GIT,
            SCM_MERCURIAL = 2,
            MERCURIAL = SCM_MERCURIAL,
            Mercurial = SCM_MERCURIAL,
            SCM_TFS = 3,
            TFS = SCM_TFS,
            SCM_RTC = 4,
            TEAM_REPOSITORY = SCM_RTC
        }
    }

    public enum ScmTypes
    {
        Rtc = (int)ScmFileConstants.SCM_TYPE.SCM_RTC
    }

    /// <summary>
    /// One configuration file: "#" lines are comments, every other line is key=value.
    /// </summary>
    public class ScmFile
    {
        private readonly string _fileName;

        public ScmFile(string fileName, ILogger log)
        {
            _fileName = fileName;
            Properties = new Dictionary<string, string>();
            if (!File.Exists(fileName))
            {
                return;
            }
            try
            {
                foreach (string line in File.ReadAllLines(fileName))
                {
                    int separator = line.IndexOf('=');
                    if (line.TrimStart().StartsWith("#") || separator <= 0)
                    {
                        continue;
                    }
                    Properties[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
            catch (IOException e)
            {
                log.LogException(e);
            }
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public Dictionary<string, string> Properties { get; set; }

        public bool Contains(string key)
        {
            return Properties.ContainsKey(key);
        }

        public string GetValue(string key)
        {
            return GetValue(key, null);
        }

        public string GetValue(string key, string defaultValue)
        {
            string value;
            return Properties.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// True when the file has the key with this value (case ignored).
        /// </summary>
        public static bool ContainsParameterValue(ScmFile file, string key, string value)
        {
            return file.Contains(key) && string.Equals(file.GetValue(key), value, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class ScmFilesEnumerator
    {
        private readonly Logger _log = new Logger(typeof(ScmFilesEnumerator));

        /// <summary>
        /// The folder the configuration files live in.
        /// </summary>
        public static string ProfilesPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "RalneRex", "Collaborator", "profiles");
            }
        }

        /// <summary>
        /// The .options files of the profiles folder, by name.
        /// </summary>
        public IEnumerable<ScmFile> Files
        {
            get
            {
                if (!Directory.Exists(ProfilesPath))
                {
                    return new List<ScmFile>();
                }
                return Directory.GetFiles(ProfilesPath, "*.options")
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Select(f => new ScmFile(f, _log))
                    .ToList();
            }
        }
    }

    public static class ScmFileUtils
    {
        public static ScmFileConstants.SCM_TYPE GetScmType(ScmFile file)
        {
            string scm = file.GetValue("scm", file.GetValue("globalprovider", string.Empty)).ToLowerInvariant();
            switch (scm)
            {
                case "git":
                    return ScmFileConstants.SCM_TYPE.SCM_GIT;
                case "mercurial":
                case "hg":
                    return ScmFileConstants.SCM_TYPE.SCM_MERCURIAL;
                case "tfs":
                    return ScmFileConstants.SCM_TYPE.SCM_TFS;
                case "rtc":
                    return ScmFileConstants.SCM_TYPE.SCM_RTC;
                default:
                    return ScmFileConstants.SCM_TYPE.NONE;
            }
        }

        /// <summary>
        /// A path as it is written into a configuration file: trimmed, with forward slashes.
        /// </summary>
        public static string PreparePath(string path)
        {
            return (path ?? string.Empty).Trim().Replace('\\', '/');
        }

        /// <summary>
        /// A path read from a configuration file, with this system's separators and no trailing
        /// separator.
        /// </summary>
        public static string NormalizePath(string path)
        {
            return PathHelper.NormalizePath(path, false);
        }

        public static string NormalizeUrl(string url)
        {
            return (url ?? string.Empty).Trim().TrimEnd('/');
        }
    }
}
