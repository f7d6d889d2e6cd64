// The defined-name list under the name of its other rendering NameRecordCollection (NameRecordCollection.cs, left out), with
// the names the formula encoders call: orz(sheet, name, ...) resolves a name to its extern-sheet and name indexes
// (ResolveExternal), EnsureNameAt finds the name in the sheet or the book, or adds it (IndexOf(sheet, name)).
global using NameRecordCollection = global::NamedRangeCollection;

internal partial class NamedRangeCollection
{
    internal int[] orz(int sheetIndex, string name, bool setFlags, bool create) => ResolveExternal(sheetIndex, name, setFlags, create);

    internal int EnsureNameAt(int sheetIndex, string name) => IndexOf(sheetIndex, name);

    // The name of a sheet (as ouo(name, sheetIndex)) under the name the callers that reach this list as Workbook2.fef() give it.
    internal CellRecord zui(string name, int sheetIndex) => FindByName(name, sheetIndex);
}
