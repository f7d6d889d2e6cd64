// Rest of StringLengthComparer (src/StringLengthComparer.cs), written from its caller: the typed form EntryStorage's
// SortedList<String, IPlotSource> of a storage's children takes (the compound file's name order).
using System.Collections;
using System.Collections.Generic;

internal partial class StringLengthComparer : IComparer<string>
{
    public int Compare(string x, string y)
    {
        return ((IComparer)this).Compare(x, y);
    }
}
