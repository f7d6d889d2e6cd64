// Rest of SheetReferenceTable (another partial among the written files): the entry at a reference index under the name CellRefCodec gives it.
using System;

internal partial class SheetReferenceTable
{
    // klz(index), as GetEntry/GetReference/wuu.
    internal CellAddress GetItem(int index) { return klz(index); }
}
