/*
 * Keeps a single registry of DefectsGlyphFileModel objects keyed by file path, created on first
 * use of Instance. Every method normalizes its path argument with PathHelper.NormalizePath and
 * lower-cases it, so callers can pass paths that differ only in case. Models are added with
 * CreateFileModel, looked up with Contains and removed with RemoveFileModel, which also disposes
 * them.
 */
using System;
using System.Collections.Generic;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Api.Utils;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Differencing;
using RalneRex.Collaborator.VisualStudio.Utils;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.ComponentModelHost;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    class DefectsGlyphManager
    {
        #region static fields
        private static DefectsGlyphManager _instance = null;
        #endregion

        #region fields
        /// <summary>
        /// Keys are normalized, lower-cased paths; the same form is built in each method before the
        /// dictionary is touched.
        /// </summary>
        private SortedDictionary<string, DefectsGlyphFileModel> _fileModels = new SortedDictionary<string, DefectsGlyphFileModel>();
        #endregion

        #region static constructors and methods
        /// <summary>
        /// Created on first access, with no locking.
        /// </summary>
        public static DefectsGlyphManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DefectsGlyphManager();
                return _instance;
            }
        }
        #endregion

        #region constructor
        public DefectsGlyphManager()
        {
        }
        #endregion

        #region methods
        public bool Contains(string fileName, out DefectsGlyphFileModel glyphFileModel)
        {
            string normalizedFileName = PathHelper.NormalizePath(fileName, true).ToLower();
            bool contains = _fileModels.ContainsKey(normalizedFileName);
            glyphFileModel = contains ? _fileModels[normalizedFileName] : null;
            return contains;
        }

        public bool Contains(string fileName)
        {
            DefectsGlyphFileModel dummy = null;
            return Contains(fileName, out dummy);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key already exists, so creating a model
        /// twice for the same path fails instead of replacing the first one. Otherwise the method
        /// returns true.
        /// </summary>
        public bool CreateFileModel(string fileName, int fileVersionId, ReviewDataModel reviewDataModel, bool isUserFile, 
            out DefectsGlyphFileModel glyphFileModel)
        {
            string normalizedFileName = PathHelper.NormalizePath(fileName, true).ToLower();
            // The model receives the normalized, lower-cased name, not the caller's original
            // spelling.
            glyphFileModel = new DefectsGlyphFileModel(normalizedFileName, fileVersionId, reviewDataModel, isUserFile);
            _fileModels.Add(normalizedFileName, glyphFileModel);
            return true;
        }

        /// <summary>
        /// Removing a path that is not registered does nothing. A registered model is disposed
        /// before it leaves the dictionary.
        /// </summary>
        public void RemoveFileModel(string fileName)
        {
            string normalizedFileName = PathHelper.NormalizePath(fileName, true).ToLower();
            if (_fileModels.ContainsKey(normalizedFileName))
            {
                _fileModels[normalizedFileName].Dispose();
                _fileModels.Remove(normalizedFileName);
            }
        }
        #endregion
    }
}
