/*
 * Holds TreeNode entries in an ArrayList and treats them as a tree whose links are entry indices.
 * Entry 0's klh field gives the start node, and each node's kln and klq fields give two child
 * indices. FindByName walks that tree depth-first and resolves every link through LocateAt.
 * Serialize writes all entries in list order, then pads the stream to a multiple of 512 bytes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

[DefaultMember("Item")]
class EntryList3
{
    readonly ArrayList entries = new ArrayList();

    /// <summary>
    /// The uint index is cast to int, so indices above int.MaxValue become negative and the
    /// ArrayList throws.
    /// </summary>
    internal TreeNode this[uint index]
    {
        get
        {
            return (TreeNode)entries[(int)index];
        }
        set
        {
            entries[(int)index] = value;
        }
    }

    internal int Count()
    {
        return entries.Count;
    }

    internal void Add(TreeNode node)
    {
        entries.Add(node);
    }

    internal TreeNode FindByName(string name)
    {
        // Entry 0 is only a holder for the start index, and an empty list makes this indexer throw
        // rather than return null.
        TreeNode start = this.LocateAt(this[0u], this[0u].klh);
        if (start == null)
        {
            return null;
        }
        return this.FindInSubtree(start, name);
    }

    private TreeNode FindInSubtree(TreeNode node, string name)
    {
        return this.FindInSubtree(node, name, new HashSet<TreeNode>());
    }

    private TreeNode FindInSubtree(TreeNode node, string name, HashSet<TreeNode> visited)
    {
        // The visited set stops cycles in the index links from recursing forever, and a node
        // reached a second time yields null for that branch.
        if (!visited.Add(node))
        {
            return null;
        }
        if (node.klp == name)
        {
            return node;
        }
        TreeNode left = this.LocateAt(node, node.kln);
        if (left != null)
        {
            TreeNode found = this.FindInSubtree(left, name, visited);
            if (found != null)
            {
                return found;
            }
        }
        TreeNode right = this.LocateAt(node, node.klq);
        if (right == null)
        {
            return null;
        }
        return this.FindInSubtree(right, name, visited);
    }

    internal TreeNode LocateAt(TreeNode node, uint index)
    {
        if (index == uint.MaxValue)
        {
            return null;
        }
        if ((long)index >= this.entries.Count)
        {
            return null;
        }
        // A link that points back to its own node counts as no link, so a self-reference ends the
        // walk there.
        if (node == this[index])
        {
            return null;
        }
        return this[index];
    }

    internal MemoryStream Serialize()
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(memoryStream, Encoding.Unicode);
        uint num = 0u;

        while ((long)num < this.entries.Count)
        {
            this[num].klu(writer);
            num += 1u;
        }
        TreeNode padding = new TreeNode();
        // Each pass writes one default TreeNode, and the loop ends only when the length lands
        // exactly on a multiple of 512.
        while (memoryStream.Length % 512L != 0L)
        {
            padding.klu(writer);
        }
        return memoryStream;
    }
}
