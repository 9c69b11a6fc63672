/*
 * Holds an in-memory snapshot of expanded states keyed by node FullPath. SaveStates clears the
 * snapshot and records every node with children, recursively. It also remembers the parent path of
 * the first node given. ReplaceEntryName and ReplaceParentPaths rewrite the stored paths by string
 * replacement, so states can follow renamed or moved nodes. RestoreStates walks the given nodes
 * and sets Expanded wherever a FullPath equals a stored entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using Crownwood.DotNetMagic.Controls;
using JetBrains.Annotations;

namespace qualelia.View.Utility
{
    public class TreeExpandStateSerializer2
    {
        private readonly List<Entry> entries;
        private string parentPath;

        public TreeExpandStateSerializer2()
        {
            entries = new List<Entry>();
            parentPath = string.Empty;
        }

        public void SaveStates(IEnumerable<Node> nodes)
        {
            // Each save drops the previous snapshot.
            entries.Clear();
            parentPath = string.Empty;

            if (nodes == null)
                return;

            if (!nodes.Any())
                return;

            var firstNode = nodes.FirstOrDefault();

            // Only the first node's parent is used; for top-level nodes parentPath stays empty,
            // and ReplaceParentPaths then does nothing.
            if (firstNode?.Parent != null && !string.IsNullOrEmpty(firstNode.Parent.FullPath))
                parentPath = firstNode.Parent.FullPath;

            foreach (var node in nodes)
            {
                SaveState(node);
            }
        }

        private void SaveState([NotNull] Node node)
        {
            if (node.Nodes.Count == 0)
                return;

            AddEntry(node);

            // Calls the NodeCollection overload, which does not clear entries, unlike the public
            // overload.
            SaveStates(node.Nodes);
        }

        private void SaveStates([NotNull] NodeCollection nodes)
        {
            foreach (Node childNode in nodes)
            {
                SaveState(childNode);
            }
        }

        private void AddEntry([NotNull] Node node)
        {
            entries.Add(new Entry(node.FullPath, node.IsExpanded));
        }

        public void ReplaceEntryName(string oldName, string newName)
        {
            if (string.IsNullOrEmpty(oldName))
                return;

            if (string.IsNullOrEmpty(newName))
                return;

            if (oldName == newName)
                return;

            foreach (Entry entry in entries)
            {
                // Replaces every occurrence of oldName inside each stored path, not only whole
                // segments.
                entry.ReplacePath(oldName, newName);
            }
        }

        public void ReplaceParentPaths(string newParentPath)
        {
            if (string.IsNullOrEmpty(parentPath))
                return;

            if (string.IsNullOrEmpty(newParentPath))
                return;

            if (parentPath == newParentPath)
                return;

            foreach (Entry entry in entries)
            {
                entry.ReplacePath(parentPath, newParentPath);
            }

            // Later calls replace from this new parent path.
            parentPath = newParentPath;
        }

        public void RestoreStates(IEnumerable<Node> nodes)
        {
            if (nodes == null)
                return;

            if (!nodes.Any())
                return;

            foreach (var node in nodes)
            {
                RestoreState(node);
            }
        }

        private void RestoreState([NotNull] Node node)
        {
            if (node.Nodes.Count == 0)
                return;

            foreach (Entry entry in entries)
            {
                // If several entries share a path, the last one in the list decides.
                if (node.FullPath == entry.FullPath)
                    node.Expanded = entry.Expanded;
            }

            RestoreStates(node.Nodes);
        }

        private void RestoreStates([NotNull] NodeCollection nodes)
        {
            foreach (Node childNode in nodes)
            {
                RestoreState(childNode);
            }
        }
    }

    class Entry
    {
        public Entry(string fullPath, bool expanded)
        {
            FullPath = fullPath;
            Expanded = expanded;
        }

        public string FullPath { get; private set; }

        /// <summary>
        /// The expanded flag is fixed at save time; only the path can change.
        /// </summary>
        public bool Expanded { get; }

        public void ReplacePath(string oldPath, string newPath)
        {
            // Uses a plain string replace over the whole path.
            FullPath = FullPath.Replace(oldPath, newPath);
        }

        public override string ToString()
        {
            return FullPath + @" " + Expanded;
        }
    }
}
