// Interface held by no folder: a defined name of a workbook or sheet (the name collections INameRanges/
// NameRangeCollection2 hold them), with the members its callers use: its name and index in the name table, the
// range it refers to, whether it belongs to a sheet (IsLocal, Worksheet; Scope = that sheet's name, or the
// workbook's), whether it is shown, and its formula text (Value).
namespace MellaRio.Core
{
    public interface INamedRange
    {
        string Name { get; }
        int Index { get; }
        IXLSRange RefersToRange { get; set; }
        IWorksheet Worksheet { get; }
        bool IsLocal { get; }
        string Scope { get; }
        bool Visible { get; }
        string Value { get; }
    }
}
