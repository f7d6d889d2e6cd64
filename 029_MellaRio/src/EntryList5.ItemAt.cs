// EntryList5 (the items of a pivot field): its members under the names the pivot readers/writers call.
using System.Collections;

internal partial class EntryList5
{
    internal ArrayList oqt
    {
        get { return Items; }
    }

    internal CellRecord4 oqu(int index) { return this[index]; }
    internal CellRecord4 oqu(string name) { return this[name]; }
    internal int oqu(CellRecord4 record) { return Append(record); }

    internal int oqv() { return Count(); }
    internal void oqv(int index) { RemoveAt(index); }

    // The same under the plain names of the pivot record writers and XML readers.
    internal CellRecord4 ItemAt(int index) { return this[index]; }
    internal CellRecord4 GetRecord(int index) { return this[index]; }
    internal CellRecord4 EntryAt(int index) { return this[index]; }
    internal int ItemCount() { return Count(); }
    internal int Add(CellRecord4 record) { return Append(record); }
}
