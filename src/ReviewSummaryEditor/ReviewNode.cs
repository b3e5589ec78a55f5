/*
 * Builds a tree of path nodes that each hold ChangelistItem values, and can shorten it by folding
 * chains of value-less single-child nodes into one node. Compress works bottom-up: it recurses
 * into the children first, so each child's CompressedPath and contents are already final when the
 * parent absorbs it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalneRex.Collaborator.Api.Json;
using RalneRex.Collaborator.ReviewSummaryEditor.Materials;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    public class ReviewNode
    {
        private readonly string _fullPath;
        private readonly string _shortPath;
        /// <summary>
        /// Starts equal to the short path and grows as Compress appends folded descendants,
        /// separated by the platform directory separator.
        /// </summary>
        private string _compressedPath;
        private List<ReviewNode> _children = new List<ReviewNode>();
        private List<ChangelistItem> _values = new List<ChangelistItem>();

        public ReviewNode(string fullPath, string shortPath)
        {
            _children = new List<ReviewNode>();
            _values = new List<ChangelistItem>();
            _fullPath = fullPath;
            _shortPath = shortPath;
            _compressedPath = shortPath;
        }

        public void AddChild(ReviewNode child)
        {
            _children.Add(child);
        }

        public void Compress(Boolean shouldSort)
        {
            foreach (ReviewNode node in _children)
            {
                node.Compress(shouldSort);
            }

            // If no values and only one child, compress it
            if (Children.Count == 1 && Values.Count == 0)
            {
                ReviewNode child = _children[0];

                // Example: a holds only b, b holds only c, and c holds values. c is unchanged, b
                // becomes "b/c" with c's values, and then a becomes "a/b/c" with those values.
                _compressedPath += Path.DirectorySeparatorChar + child.CompressedPath;
                _children.Clear();
                foreach (ReviewNode subchild in child.Children)
                {
                    AddChild(subchild);
                }

                foreach (ChangelistItem value in child.Values)
                {
                    AddValue(value);
                }
            }

            if (shouldSort)
            {
                _values.Sort((x, y) => String.Compare(x.Name, y.Name));
                // Children are ordered by their short path, not their compressed path, and values
                // are ordered by Name.
                _children.Sort((x, y) => String.Compare(x._shortPath, y.ShortPath));
            }
        }

        public void AddValue(ChangelistItem value)
        {
            _values.Add(value);
        }

        public string FullPath => _fullPath;

        public string ShortPath => _shortPath;

        public string CompressedPath => _compressedPath;

        public List<ReviewNode> Children => _children;

        public List<ChangelistItem> Values => _values;
    }
}
