/*
 * Enumerates entries in two phases: first each set slot 1 to 16 of a BitPairSet, as an entry
 * holding its slot number and value, then each element of a cells array in order. One Index field
 * drives both phases; values from 17 up address the array at Index minus 17.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal struct CellEnumerator : IEnumerable<Entry>, IEnumerator<Entry> {
    internal BitPairSet Source;
    internal Entry[] Cells;
    internal int Index;
    internal Entry Element;
    internal CellEnumerator(CodeBackend backend, BitPairSet source, Entry[] cells) {
        this.Source = source;
        this.Cells = cells;
        this.Index = 0;
        this.Element = Entry.Empty;
    }
    internal CellEnumerator(TreeCursor cursor) {
        this.Source = cursor.GetRules();
        this.Cells = cursor.Table.kee[cursor.GetIndex()].kfq;
        this.Index = 0;
        this.Element = Entry.Empty;
    }
    public IEnumerator<Entry> GetEnumerator() {
        {
            return this;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        {
            return this;
        }
    }
    Entry System.Collections.Generic.IEnumerator<Entry>.Current {
        get {
            {
                return this.Element;
            }
        }
    }
    object System.Collections.IEnumerator.Current {
        get {
            {
                return this.Element;
            }
        }
    }
    public bool MoveNext() {
        // Index is raised before the test, so slots 1 to 16 are checked and the loop leaves Index
        // at 16.
        while (Index < 16) {
            Index++;
            if (Source.IsSlotSet((ushort)Index)) {
                Element.Set((ushort)Index, new OperandValue(Source.IsSlotValue((ushort)Index)));
                return true;
            }
        }
        // With two cells, Index 17 yields Cells[0], 18 yields Cells[1], and 19 ends; a null or
        // empty array ends at once.
        if (Cells != null && Index < Cells.Length + 17) {
            Index++;
            if (Index < Cells.Length + 17) {
                Element = Cells[Index - 17];
                return true;
            }
        }
        Element = Entry.Empty;
        return false;
    }
    public void Reset() {
        {
            this.Index = 0;
            this.Element = Entry.Empty;
            return;
        }
    }
    public void Dispose() {
        {
            return;
        }
    }
}
