/*
 * A set of static helpers for the extension. One group searches the WPF visual tree and forces
 * editor glyph margins to redraw. Another finds ccollab.exe by scanning each PATH directory in
 * order, and another compares files by SHA-256 digest. The rest quote, unquote and normalise paths
 * and passwords. The methods share no state apart from the constant executable name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EnvDTE;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Text.Editor;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin;
using RalneRex.Collaborator.Api.Utils;
using System.IO;
using System.Security.Cryptography;

namespace RalneRex.Collaborator.VisualStudio.Utils
{
    class VSHelperUtils
    {
        private static readonly string _clientCcollabName = "ccollab.exe";

        /// <summary>
        /// Search down the tree for a child by its type T
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // Searches depth-first in pre-order: each child is tested before its own subtree
                // is searched, and that subtree before the next sibling, so the first match in
                // that order wins. Returns null when depObj is null or nothing matches.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)(object)child;
                    }

                    T childItem = FindVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Forces the active editor's glyph margin to repaint by toggling its visibility from
        /// Visible to Hidden and back. Returns false if any service, view or margin along the way
        /// is missing, and true even when the margin was not visible and nothing was toggled.
        /// </summary>
        public static bool UpdateActiveGlyphMargin_DEPRECATED()
        {
            var textManager = (IVsTextManager)Package.GetGlobalService(typeof(SVsTextManager));
            if (textManager == null)
                return false;

            IVsTextView textView = null;
            textManager.GetActiveView(1, null, out textView);
            if (textView == null)
                return false;

            var data = textView as IVsUserData;
            if (data == null)
                return false;

            // Key passed to IVsUserData.GetData to obtain the view's WPF host, which is then cast
            // to IWpfTextViewHost.
            var key = new Guid("8C40265E-9FDB-4f54-A0FD-EBB72B7D0476");
            object r;
            data.GetData(ref key, out r);
            if (r == null)
                return false;

            var wpfTextViewHost = (IWpfTextViewHost)r;
            if (wpfTextViewHost == null)
                return false;

            var margin = wpfTextViewHost.GetTextViewMargin("Glyph");
            if (margin == null)
                return false;

            if (margin.VisualElement.Visibility == System.Windows.Visibility.Visible)
            {
                margin.VisualElement.Visibility = System.Windows.Visibility.Hidden;
                margin.VisualElement.Visibility = System.Windows.Visibility.Visible;
            }

            return true;
        }

        /// <summary>
        /// Looks up the margin registered for the normalised path and refreshes it. Returns false
        /// when no margin is registered for that file.
        /// </summary>
        public static bool RedrawGlyphsMargin(string filePath)
        {
            string normalizedFilePath = PathHelper.NormalizePath(filePath, true);

            GlyphsMargin margin;
            if (!GlyphsMarginHelper.Instance.FindItem(normalizedFilePath, out margin))
            {
                return false;
            }
            margin.Refresh();
            return true;
        }

        public static List<string> GetEnvironmentPaths()
        {
            string path = System.Environment.GetEnvironmentVariable("PATH");
            char[] separator = { ';' };
            // Splits on semicolons and drops empty entries, so "C:\a;;C:\b;" gives two paths.
            List<string> paths = new List<string>(path.Split(separator, StringSplitOptions.RemoveEmptyEntries));
            return paths;
        }

        /// <summary>
        /// Returns the full name of the first ccollab.exe found along PATH, or null when there is
        /// none.
        /// </summary>
        public static string SearchCCollabExe()
        {
            var environmentPaths = GetEnvironmentPaths();
            string fullFileName;
            SearchFile(environmentPaths, _clientCcollabName, out fullFileName);
            return fullFileName;
        }

        /// <summary>
        /// Checks directories in list order and returns on the first hit. Null or empty entries are
        /// skipped, and a null list returns false.
        /// </summary>
        public static bool SearchFile(List<string> paths, string fileName, out string fullFileName)
        {
            fullFileName = null;

            if (paths == null)
            {
                return false;
            }

            foreach (var path in paths)
            {
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }

                var directory = new System.IO.DirectoryInfo(path);
                if (SearchFile(directory, fileName, out fullFileName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at files directly in the directory, not in subdirectories, and matches names
        /// case-insensitively. A missing directory counts as a miss rather than an error.
        /// </summary>
        private static bool SearchFile(System.IO.DirectoryInfo directory, string fileName, out string fullFileName)
        {
            fullFileName = null;
            if (!directory.Exists)
            {
                return false;
            }

            foreach (var file in new List<System.IO.FileInfo>(directory.GetFiles()))
            {
                if (string.Equals(fileName, file.Name, StringComparison.OrdinalIgnoreCase))
                {
                    fullFileName = file.FullName;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The hash comes back as BitConverter text: uppercase hex pairs joined by hyphens. Any
        /// error opening or reading the file returns false with an empty hash.
        /// </summary>
        public static bool GetFileSha256Hash(string filePath, out string hash)
        {
            hash = string.Empty;
            SHA256 hasher = SHA256.Create();
            try
            {
                FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                fs.Position = 0;
                byte[] hashValue = hasher.ComputeHash(fs);
                hash = BitConverter.ToString(hashValue);
                fs.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Files count as equal only when both hash successfully and the digests match. An empty
        /// name or an unreadable file gives false.
        /// </summary>
        public static bool IsSameContent(string fileName1, string fileName2)
        {
            string file1 = PathHelper.NormalizePath(fileName1, true);
            string file2 = PathHelper.NormalizePath(fileName2, true);
            if (string.IsNullOrEmpty(fileName1) || string.IsNullOrEmpty(fileName2))
            {
                return false;
            }

            string hashFile1, hashFile2;
            if (!GetFileSha256Hash(file1, out hashFile1) ||
                !GetFileSha256Hash(file2, out hashFile2))
            {
                return false;
            }

            return string.Equals(hashFile1, hashFile2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Wraps the password in double quotes when it contains a space or is empty, so an empty
        /// password becomes two quote characters and a b becomes "a b".
        /// </summary>
        public static string NormilizePassword(string password)
        {
            if (password.Contains(" ") || password.Length == 0)
            {
                password = "\"" + password + "\"";
            }
            return password;
        }

        /// <summary>
        /// Quotes only when the path has a space and neither starts nor ends with a quote, so
        /// C:\Program Files becomes "C:\Program Files". Blank input becomes an empty string.
        /// </summary>
        public static string Quotify(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            if (path.Contains(" ") && !path.StartsWith("\"") && !path.EndsWith("\""))
            {
                return string.Format("\"{0}\"", path);
            }

            return path;
        }

        /// <summary>
        /// Strips one pair of surrounding quotes. A lone quote character is kept because the length
        /// must exceed one.
        /// </summary>
        public static string UnquoteString(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            int strLen = path.Length;
            if (strLen > 1 && path[0] == '\"' && path[strLen - 1] == '\"')
            {
                path = path.Substring(1, strLen - 2);
            }
            return path;
        }

        public static bool IsContainIncorrectSymbols(string path)
        {
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Normalises the path, then makes sure it ends with a backslash, so C:\dir becomes
        /// C:\dir\. Blank input gives an empty string.
        /// </summary>
        public static string AddTrailingPathDelimiter(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            string correctPath = PathHelper.NormalizePath(path, false);
            if (!correctPath.EndsWith(@"\"))
            {
                correctPath += @"\";
            }

            return correctPath;
        }

        public static string RemoveTrailingPathDelimiter(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            // Trims separators from both ends, so C:\dir\ becomes C:\dir.
            return path.Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Two blank paths count as equal, and one blank against one non-blank does not. Otherwise
        /// both get a trailing backslash, so C:\dir and C:\dir\ compare equal, ignoring case.
        /// </summary>
        public static bool IsSamePath(string path1, string path2)
        {
            bool isPath1Empty = string.IsNullOrWhiteSpace(path1);
            bool isPath2Empty = string.IsNullOrWhiteSpace(path2);
            if (isPath1Empty && isPath2Empty)
            {
                return true;
            }

            if (isPath1Empty || isPath2Empty)
            {
                return false;
            }

            string fullpath1 = AddTrailingPathDelimiter(path1);
            string fullpath2 = AddTrailingPathDelimiter(path2);

            return fullpath1.Equals(fullpath2, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
