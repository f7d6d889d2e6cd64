/// <summary>
/// Enumerates a node's entries in two phases: first the slots 1 to 16 whose mask has bit two set,
/// then each element of the value array in order. Position counts both phases on one scale, so
/// positions 17 and up map to array index position minus 17.
/// </summary>
internal struct EntryEnumerator2 : System.Collections.Generic.IEnumerable<ValueEntry>, System.Collections.Generic.IEnumerator<ValueEntry>
{
    internal SlotFlags mask;

    internal ValueEntry[] cells;

    internal int position;

    internal ValueEntry current;

    internal EntryEnumerator2(NodeTable table, SlotFlags flags, ValueEntry[] entries)
    {
        this.mask = flags;
        this.cells = entries;
        this.position = 0;
        this.current = ValueEntry.Empty;
    }

    internal EntryEnumerator2(TreeCursor cursor)
    {
        this.mask = cursor.Flags();
        this.cells = cursor.Store.Nodes[cursor.Index()].Values;
        this.position = 0;
        this.current = ValueEntry.Empty;
    }

    public System.Collections.Generic.IEnumerator<ValueEntry> GetEnumerator()
    {
        // Returning this boxes a copy of the struct, so the caller's own copy keeps its position.
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this;
    }

    ValueEntry System.Collections.Generic.IEnumerator<ValueEntry>.Current
    {
        get
        {
            return this.current;
        }
    }

    object System.Collections.IEnumerator.Current
    {
        get
        {
            return this.current;
        }
    }

    // The current entry, as HtmlWriter reads it between MoveNext calls.
    internal ValueEntry GetCurrent()
    {
        return current;
    }

    public bool MoveNext()
    {
        // Each pass moves to the next slot. A slot whose bit two is clear is skipped, and bit one
        // of a kept slot becomes its operand.
        while (this.position < 16)
        {
            this.position++;
            if (this.mask.IsBitTwoSet((ushort)this.position))
            {
                this.current.Set((ushort)this.position, new Operand(this.mask.IsBitOneSet((ushort)this.position)));
                return true;
            }
        }
        // With three cells, positions 17, 18 and 19 yield cells 0 to 2. Reaching 20 returns false,
        // as does every later call. A null array ends enumeration after the slots.
        if (this.cells != null && this.position < this.cells.Length + 17)
        {
            this.position++;
            if (this.position < this.cells.Length + 17)
            {
                this.current = this.cells[this.position - 17];
                return true;
            }
        }
        this.current = ValueEntry.Empty;
        return false;
    }

    public void Reset()
    {
        // Zero makes the next MoveNext start again at slot 1.
        this.position = 0;
        this.current = ValueEntry.Empty;
    }

    public void Dispose()
    {
    }
}
