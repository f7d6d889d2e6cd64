/*
 * Walks one node's entries in two phases: first the explicit items array from its last element to
 * its first, then slots 16 down to 1 of a BitPairSet. Only the slots the set marks are yielded.
 * One position counter drives both phases. Values above 17 index items at position minus 17.
 * GetEnumerator returns a boxed copy of the struct, so a foreach advances that copy and not the
 * original.
 */
using System.Collections.Generic;

internal struct EntryEnumerator : IEnumerable<Entry>, IEnumerator<Entry>
{
    internal BitPairSet table;
    internal Entry[] items;
    internal int position;
    internal Entry current;

    internal EntryEnumerator(CodeBackend backend, BitPairSet table, Entry[] items)
    {
        this.table = table;
        this.items = items;
        this.position = 0x11 + ((this.items == null) ? 0 : this.items.Length);
        this.current = Entry.Empty;
    }

    internal EntryEnumerator(TreeCursor cursor)
    {
        this.table = cursor.GetRules();
        this.items = cursor.Table.Nodes[cursor.GetIndex()].Entries;
        this.position = 0x11 + ((this.items == null) ? 0 : this.items.Length);
        this.current = Entry.Empty;
    }

    public IEnumerator<Entry> GetEnumerator()
    {
        return this;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this;
    }

    Entry System.Collections.Generic.IEnumerator<Entry>.Current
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

    public bool MoveNext()
    {
        // Example: with 3 items, position starts at 20 and yields items[2], items[1] and items[0],
        // then drops to 17 for the slot scan.
        if (this.position > 0x11)
        {
            this.position--;
            this.current = this.items[this.position - 0x11];
            return true;
        }
        while (this.position > 1)
        {
            this.position--;
            if (this.table.IsSlotSet((ushort) this.position))
            {
                // The key is the slot number, and the value is built from the set's value bit for
                // that slot.
                this.current.Set((ushort) this.position, new OperandValue(this.table.IsSlotValue((ushort) this.position)));
                return true;
            }
        }
        this.current = Entry.Empty;
        return false;
    }

    public void Reset()
    {
        this.position = 0x11 + ((this.items == null) ? 0 : this.items.Length);
        this.current = Entry.Empty;
    }

    public void Dispose()
    {
        this.items = null;
    }
}
