// Rest of PropertyBag (src/OutlineBuilder.cs): the names its CopyOptions callers give to its fields, in field order.
using System.Collections;

internal partial class PropertyBag
{
    // Same workbook: no index maps needed (Cell3.9, Track.2, FormulaRecord2, FormulaCell.2).
    internal bool zpd { get { return IsDetached; } set { IsDetached = value; } }

    internal bool axcr { get { return IsDetached; } set { IsDetached = value; } }

    internal bool SameWorkbook { get { return IsDetached; } set { IsDetached = value; } }

    // Source index -> target index of copied formats and items (Cell3.9, Track.2).
    internal Hashtable zpe { get { return LocalTable; } set { LocalTable = value; } }

    internal Hashtable FormatMap { get { return LocalTable; } set { LocalTable = value; } }

    internal CopyFlag zpf { get { return DefaultTarget; } set { DefaultTarget = value; } }

    // Defined-name index map written into formula tokens (FormulaRecord2, FormulaCell.2, ResourceEntry, FormulaExpression.GetContextSheet).
    internal Hashtable zpg { get { return Registry; } set { Registry = value; } }

    internal Hashtable axcu { get { return Registry; } set { Registry = value; } }

    internal Hashtable NameMap { get { return Registry; } set { Registry = value; } }

    internal bool zph { get { return IsLocked; } set { IsLocked = value; } }

    // Sheet reference index map (FormulaExpression.GetContextSheet with zpn; ResourceEntry.MatchesEntry with NameMap).
    internal Hashtable zpm { get { return Lookup; } set { Lookup = value; } }

    internal Hashtable SheetMap { get { return Lookup; } set { Lookup = value; } }

    internal Hashtable zpn { get { return Cache; } set { Cache = value; } }
}
