/// <summary>
/// Refers to one entry of a CodeBackend by index, exposing the entry's children and managing its
/// reference count; Release frees the entry through FreeEntry once the count reaches zero.
/// </summary>
internal struct EntryHandle
{
    internal CodeBackend Table;
    internal int index;

    internal EntryHandle(CodeBackend table, int entryIndex)
    {
        Table = table;
        index = entryIndex;
    }

    internal OperandValue Node
    {
        get { return new OperandValue((byte)4, index); }
    }

    internal int Index
    {
        get { return index; }
    }

    internal int ChildCount
    {
        get { return Table.Entries[index].Children.Length; }
    }

    internal OperandValue this[int child]
    {
        get { return Table.Entries[index].Children[child]; }
    }

    internal ChildEntry GetChildEntry(int child)
    {
        return Table.CreateChildEntry(Table.Entries[index].Children[child]);
    }

    internal void AddRef()
    {
        // A count of int.MaxValue is never changed by AddRef or Release, so such an entry is never
        // freed.
        if (Table.Entries[index].RefCount != int.MaxValue)
        {
            Table.Entries[index].RefCount++;
        }
    }

    internal void Release()
    {
        if (Table.Entries[index].RefCount != int.MaxValue)
        {
            int remaining = --Table.Entries[index].RefCount;
            if (remaining == 0)
            {
                Table.FreeEntry(this);
            }
        }
        // Only this copy of the struct is invalidated; any other copies keep the old index.
        index = -1;
    }
}
