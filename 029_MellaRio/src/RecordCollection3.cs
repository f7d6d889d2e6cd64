/*
 * Keeps DirectoryEntry2 records in insertion order, addressed by a uint index, and treats their
 * LeftSibling and RightSibling values as links of a binary tree rooted at the Child of record 0.
 * FindRecord searches that tree depth-first for an exact name. A visited array stops any record
 * from being entered twice. Serialize writes every record in order and then appends default
 * entries until the length is a multiple of 512 bytes.
 */
using System;
using System.IO;
using System.Collections;

internal class RecordCollection3
{
    private readonly ArrayList records = new ArrayList();

    internal DirectoryEntry2 this[uint index]
    {
        get
        {
            return (DirectoryEntry2)this.records[(int)index];
        }
        set
        {
            this.records[(int)index] = value;
        }
    }

    internal int Count
    {
        get
        {
            return this.records.Count;
        }
    }

    internal void Add(DirectoryEntry2 entry)
    {
        this.records.Add(entry);
    }

    internal DirectoryEntry2 FindRecord(string name)
    {
        // Record 0 must exist, or the indexer throws; the search starts from the record that
        // record 0's Child points to, not from record 0 itself.
        DirectoryEntry2 root = this.ResolveRecord(this[0U], this[0U].Child);
        return this.SearchTree(root, name);
    }

    private DirectoryEntry2 SearchTree(DirectoryEntry2 node, string name)
    {
        return this.SearchTree(node, name, new bool[this.records.Count]);
    }

    /// <summary>
    /// Checks the node first, then the whole left subtree, then the right subtree, and returns the
    /// first match; null means no match.
    /// </summary>
    private DirectoryEntry2 SearchTree(DirectoryEntry2 node, string name, bool[] visited)
    {
        if (node.Name == name)
        {
            return node;
        }

        DirectoryEntry2 left = this.ResolveUnvisited(node, node.LeftSibling, visited);
        if (left != null)
        {
            DirectoryEntry2 found = this.SearchTree(left, name, visited);
            if (found != null)
            {
                return found;
            }
        }

        DirectoryEntry2 right = this.ResolveUnvisited(node, node.RightSibling, visited);
        if (right == null)
        {
            return null;
        }
        return this.SearchTree(right, name, visited);
    }

    private DirectoryEntry2 ResolveUnvisited(DirectoryEntry2 owner, uint index, bool[] visited)
    {
        DirectoryEntry2 entry = this.ResolveRecord(owner, index);
        // The visited array has one slot per record at the time the search began, so a record is
        // entered at most once even if links form a cycle.
        if (entry == null || index >= visited.Length || visited[index])
        {
            return null;
        }
        visited[index] = true;
        return entry;
    }

    internal DirectoryEntry2 ResolveRecord(DirectoryEntry2 owner, uint index)
    {
        // uint.MaxValue marks an absent link.
        if (index == uint.MaxValue || index >= this.records.Count)
        {
            return null;
        }

        DirectoryEntry2 entry = this[index];
        // A link that points back to its own owner counts as no link.
        if (object.ReferenceEquals(owner, entry))
        {
            return null;
        }
        return entry;
    }

    internal MemoryStream Serialize()
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream, System.Text.Encoding.Unicode);
        for (uint i = 0U; i < this.records.Count; i++)
        {
            this[i].Write(binaryWriter);
        }

        DirectoryEntry2 emptyEntry = new DirectoryEntry2();
        // Written with a fresh default entry each time, so the padding holds only empty records.
        while (memoryStream.Length % 512L != 0L)
        {
            emptyEntry.Write(binaryWriter);
        }
        return memoryStream;
    }
}
