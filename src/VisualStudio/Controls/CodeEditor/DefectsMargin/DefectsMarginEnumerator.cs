/*
 * Keeps one lazily created, process-wide registry that maps a normalized file path to the defects
 * margin shown for that file. Lookups normalize paths the same way registrations do, so paths that
 * normalize alike resolve to one entry.
 */
using System.Collections.Generic;
using System.Linq;
using RalneRex.Collaborator.Api.Utils;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsMargin
{
    class DefectsMarginEnumerator
    {
        static DefectsMarginEnumerator _defectsMarginEnumerator = null;
        public static DefectsMarginEnumerator Instance
        {
            get
            {
                if (_defectsMarginEnumerator == null)
                {
                    _defectsMarginEnumerator = new DefectsMarginEnumerator();
                }
                return _defectsMarginEnumerator;
            }
        }

        SortedDictionary<string, DefectsMarginEx> _defectsMarginMap = new SortedDictionary<string, DefectsMarginEx>();

        /// <summary>
        /// Rejects empty paths and keeps the first margin registered for a path; a second
        /// registration for the same file returns false and changes nothing.
        /// </summary>
        public bool AddItem(string filePath, DefectsMarginEx defectsMargin)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            string normalizedFilePath = PathHelper.NormalizePath(filePath, true);
            if (_defectsMarginMap.ContainsKey(normalizedFilePath))
            {
                return false;
            }

            _defectsMarginMap.Add(normalizedFilePath, defectsMargin);
            return true;
        }

        public void RemoveItem(string filePath)
        {
            string normalizedFilePath = PathHelper.NormalizePath(filePath, true);
            if(_defectsMarginMap.ContainsKey(normalizedFilePath))
            {
                _defectsMarginMap.Remove(normalizedFilePath);
            }
        }

        /// <summary>
        /// Returns a copy, ordered by normalized path.
        /// </summary>
        public List<DefectsMarginEx> GetMargins()
        {
            return _defectsMarginMap.Values.ToList();
        }

        /// <summary>
        /// The out value is set to null first, so it is null whenever the method returns false.
        /// </summary>
        public bool FindMarginPanel(string filePath, out DefectsMarginEx marginPanel)
        {
            marginPanel = null;
            if(string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            string normalizedFilePath = PathHelper.NormalizePath(filePath, true);
            if(_defectsMarginMap.ContainsKey(normalizedFilePath))
            {
                marginPanel = _defectsMarginMap[normalizedFilePath];
                return true;
            }

            return false;
        }
    }
}
