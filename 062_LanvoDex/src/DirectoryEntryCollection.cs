/*
 * Keeps directory entries in insertion order, addressed by uint index, and turns the sibling ids
 * stored in each entry into entries of the same list. FindByName searches the tree under the first
 * entry's child, and SerializeToStream writes every entry and pads the result to whole 512-byte
 * sectors.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class DirectoryEntryCollection
{

    private readonly ArrayList entries = new ArrayList();

    internal DirectoryEntry this[uint index]
    {
        get
        {
            return (DirectoryEntry)entries[(int)index];
        }
        set
        {
            entries[(int)index] = value;
        }
    }

    internal int Count
    {
        get
        {
            return entries.Count;
        }
    }

    internal void Add(DirectoryEntry entry)
    {
        entries.Add(entry);
    }

    /// <summary>
    /// Entry 0 must exist; the search covers its child and that child's sibling links only, never
    /// the child ids of deeper entries.
    /// </summary>
    internal DirectoryEntry FindByName(string name)
    {
        DirectoryEntry v = ResolveReference(this[0], this[0].ChildId);
        return FindInTree(v, name);
    }

    private DirectoryEntry FindInTree(DirectoryEntry entry, string name)
    {
        if (entry == null)
        {
            return null;
        }
        if (entry.Name == name)
        {
            return entry;
        }
        DirectoryEntry v = ResolveReference(entry, entry.LeftSiblingId);
        if (v != null)
        {
            DirectoryEntry found = FindInTree(v, name);
            if (found != null)
            {
                return found;
            }
        }
        DirectoryEntry v2 = ResolveReference(entry, entry.RightSiblingId);
        if (v2 != null)
        {
            DirectoryEntry v3 = FindInTree(v2, name);
            if (v3 != null)
            {
                return v3;
            }
        }
        return null;
    }

    internal DirectoryEntry ResolveReference(DirectoryEntry entry, uint id)
    {
        // An id of 0xFFFFFFFF, an id past the end, or an id pointing back to the given entry
        // resolves to null, which ends the recursion in FindInTree.
        if ((id != 0xFFFFFFFF) && (id >= 0) && (id < entries.Count) && (entry != this[id]))
        {
            return this[id];
        }
        return null;
    }

    internal MemoryStream SerializeToStream()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter wr = new BinaryWriter(ms, System.Text.Encoding.Unicode);

        for (uint i = 0; i < entries.Count; ++i)
        {
            this[i].WriteEntry(wr);
        }

        // Blank entries are appended until the length is a multiple of 512, so output that is
        // already an exact multiple gets no padding.
        DirectoryEntry v = new DirectoryEntry();
        while (ms.Length % 512 != 0)
        {
            v.WriteEntry(wr);
        }
        return ms;
    }
}
