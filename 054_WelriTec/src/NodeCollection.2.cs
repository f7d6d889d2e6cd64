/// <summary>
/// Keeps DirectoryEntry items in insertion order, addressed by uint index, and walks them as a
/// tree. Find starts from the entry named by entry 0's ChildId and follows LeftSiblingId and
/// RightSiblingId links through GetChild. ToStream writes every entry in index order, then pads
/// with blank entries until the length is a multiple of 512.
/// </summary>
internal class NodeCollection
{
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

    internal DirectoryEntry Find(string name)
    {
        // Entry 0 must exist; on an empty collection the ArrayList indexer throws.
        DirectoryEntry root = GetChild(this[0], this[0].ChildId);
        if (root == null)
        {
            return null;
        }

        return FindInTree(root, name);
    }

    private DirectoryEntry FindInTree(DirectoryEntry entry, string name)
    {
        if (entry.Name == name)
        {
            return entry;
        }

        DirectoryEntry left = GetChild(entry, entry.LeftSiblingId);
        if (left != null)
        {
            DirectoryEntry found = FindInTree(left, name);
            if (found != null)
            {
                return found;
            }
        }

        DirectoryEntry right = GetChild(entry, entry.RightSiblingId);
        if (right == null)
        {
            return null;
        }

        return FindInTree(right, name);
    }

    internal DirectoryEntry GetChild(DirectoryEntry parent, uint index)
    {
        // uint.MaxValue marks an absent link. Out-of-range and self-referencing indexes also give
        // null, so a walk cannot loop on an entry that points to itself.
        if (index == uint.MaxValue)
        {
            return null;
        }

        if (index >= entries.Count)
        {
            return null;
        }

        if (ReferenceEquals(parent, this[index]))
        {
            return null;
        }

        return this[index];
    }

    internal System.IO.MemoryStream ToStream()
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
        for (uint i = 0; i < entries.Count; i++)
        {
            this[i].Write(writer);
        }

        DirectoryEntry padding = new DirectoryEntry();
        while (stream.Length % 512 != 0)
        {
            padding.Write(writer);
        }

        // The returned stream's Position is left at its end.
        return stream;
    }

    private readonly System.Collections.ArrayList entries = new System.Collections.ArrayList();

    public NodeCollection()
    {
    }
}
