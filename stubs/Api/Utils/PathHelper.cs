// Stand-in for the review server client library's path helper
// (RalneRex.Collaborator.Api.Utils.PathHelper).
using System.IO;
using System.Text.RegularExpressions;

namespace RalneRex.Collaborator.Api.Utils
{
    public static class PathHelper
    {
        /// <summary>
        /// Uses this system's separator throughout, drops doubled and trailing separators and,
        /// when asked, lower-cases the path so that paths can be compared.
        /// </summary>
        public static string NormalizePath(string path, bool toLowerCase)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            string separator = Path.DirectorySeparatorChar.ToString();
            string normalized = path.Trim().Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
            bool unc = normalized.StartsWith(separator + separator);
            normalized = Regex.Replace(normalized, Regex.Escape(separator) + "{2,}", separator);
            if (unc)
            {
                normalized = separator + normalized;
            }
            if (normalized.Length > 1 && normalized.EndsWith(separator) && !normalized.EndsWith(":" + separator))
            {
                normalized = normalized.TrimEnd(Path.DirectorySeparatorChar);
            }
            return toLowerCase ? normalized.ToLowerInvariant() : normalized;
        }
    }
}
