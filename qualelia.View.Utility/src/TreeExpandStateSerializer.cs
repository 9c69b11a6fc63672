/*
 * Saves and restores which tree nodes are expanded as a list of strings. Saving walks the nodes
 * depth first in pre-order and writes one line per node that has children: its FullPath, a tab,
 * and 1 if expanded or 0 if collapsed. Restoring strips the root's path prefix from each line and
 * splits the rest on the tree's PathSeparator. It then finds the node by matching Text level by
 * level and expands or collapses it. Each lookup starts from the previously matched node, which
 * fits the pre-order of the saved list.
 */
using System;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Controls;
using JetBrains.Annotations;

namespace qualelia.View.Utility
{
    public static class TreeExpandStateSerializer
    {
        [NotNull]
        public static List<string> SaveState(TreeControl tree)
        {
            var nodeStates = new List<string>();
            SaveNodesState(tree.Nodes, nodeStates);
            return nodeStates;
        }

        [NotNull]
        public static List<string> SaveState(Node node)
        {
            var nodeStates = new List<string>();
            SaveNodesState(node.Nodes, nodeStates);
            return nodeStates;
        }

        private static void SaveNodesState([NotNull] NodeCollection nodes, [NotNull] List<string> nodeStates)
        {
            foreach (Node childNode in nodes)
            {
                // Leaf nodes are skipped because they have nothing to expand.
                if (childNode.Nodes.Count > 0)
                {
                    //parent node might be collapsed from a previous save state run, but childnodes still expanded,
                    //so it should get saved. In a case both are collapsed, childnodes should get saved as collapsed state too
                    if (childNode.IsExpanded)
                        nodeStates.Add(childNode.FullPath + "\t" + 1);
                    else
                        nodeStates.Add(childNode.FullPath + "\t" + 0);
                    // Also recurses into collapsed nodes, so descendants keep their own state.
                    SaveNodesState(childNode.Nodes, nodeStates);
                }
            }
        }


        public static void RestoreState(TreeControl tree, IEnumerable<string> nodeStates)
        {
            // For the whole tree there is no prefix to strip, since paths already start at the top
            // level.
            RestoreNodesState(tree.Nodes, "", nodeStates);
        }

        public static void RestoreState(Node node, IEnumerable<string> nodeStates)
        {
            // Saved paths under a node start with its FullPath plus a separator, and that prefix
            // is stripped.
            RestoreNodesState(node.Nodes, node.FullPath, nodeStates);
        }

        private static void RestoreNodesState(NodeCollection rootNodes, string rootPath, IEnumerable<string> nodeStates)
        {
            // The +1 counts a one-character separator; rootPath "A\B" (length 3) gives 4 and
            // removes "A\B\".
            int prefixLength = !string.IsNullOrEmpty(rootPath) ? rootPath.Length + 1 : 0; // + 1 = delimiter
            var delimiter = new[] { rootNodes.TreeControl.PathSeparator };

            string[] lastParts = null;
            Node lastNode = null;

            foreach (string nodeState in nodeStates)
            {
                bool expanded;
                // Lines without a trailing tab and 0 or 1 are ignored.
                if (nodeState.EndsWith("\t" + 1))
                    expanded = true;
                else if (nodeState.EndsWith("\t" + 0))
                    expanded = false;
                else
                    continue;
                // The last two characters are the tab and the digit; something must be left after
                // the prefix. "A\B\C\t1" with prefix 4 leaves "C".
                if (prefixLength < nodeState.Length - 2) //amount of chars to remove from back where epanded appears
                {
                    string[] parts = nodeState.Substring(prefixLength, nodeState.Length - prefixLength - 2).Split(delimiter, StringSplitOptions.None); //amount of chars to remove from back

                    int partIndex = 0;
                    int nodeStartIndex = 0;
                    NodeCollection nodes = rootNodes;
                    if (lastNode != null)
                    {
                        // partIndex ends as the number of leading parts shared with the previous
                        // entry; [A,B,C] followed by [A,B,D] gives 2.
                        for (int
                                i = 0,
                                n = Math.Min(lastParts.Length, parts.Length);
                            i < n && parts[i] == lastParts[i];
                            i++, partIndex = i) { }

                        nodes = lastNode.Nodes;
                        nodeStartIndex = 0;
                        // Climbs from lastNode's children once for each part not shared. Each
                        // climb starts the search just after the node being left, so earlier
                        // siblings are not searched again. With [A,B,C] then [A,B,D], one climb
                        // searches B's children after C for "D".
                        for (int i = lastParts.Length - partIndex; i > 0; i--)
                        {
                            nodeStartIndex = nodes.ParentNode.Index + 1;
                            nodes = nodes.ParentNode.Parent != null ? nodes.ParentNode.Parent.Nodes : rootNodes;
                        }
                    }

                    while (true)
                    {
                        // find node
                        var node = GetNode(nodes, nodeStartIndex, parts, partIndex);

                        if (node != null)
                        {
                            // restore expand state
                            if (expanded)
                                node.Expand();
                            else
                                node.Collapse();

                            // set last processed node and path
                            lastNode = node;
                            lastParts = parts;
                            break;
                        }

                        // step back
                        partIndex--;

                        if (partIndex >= 0)
                        {
                            nodeStartIndex = nodes.ParentNode.Index + 1;
                            nodes = nodes.ParentNode.Parent != null ? nodes.ParentNode.Parent.Nodes : rootNodes;
                        }

                        if (partIndex < 0)
                            break;
                    }
                }
            }
        }

        private static Node GetNode([NotNull] NodeCollection nodes, int nodeStartIndex, [NotNull] string[] parts, int partIndex)
        {
            // Guards against reading past the parts array.
            if (partIndex >= parts.Length)
                return null;

            string part = parts[partIndex];

            for (int i = nodeStartIndex; i < nodes.Count; i++)
            {
                var node = nodes[i];

                if (node.Text == part)
                {
                    int nextPartIndex = partIndex + 1;

                    if (nextPartIndex == parts.Length)
                        return node;

                    // Nodes are matched by Text. If one match has no matching descendant, later
                    // siblings with the same text are tried, and the first full-path match wins.
                    var match = GetNode(node.Nodes, 0, parts, nextPartIndex);

                    if (match != null)
                        return match;
                }
            }

            return null;
        }
    }
}
