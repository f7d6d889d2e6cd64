// Written from its callers: the static fields of EnumTextConverter2 that its static constructor
// (EnumTextConverter2.WrapValue.cs) sets and the part writers read (SheetXmlWriter9/12, RowSetXmlWriter, DataTableWriter,
// WorksheetXmlWriter/2, PackageLoader, WorkbookPackageReader), declared nowhere. They are the fields of the twin
// CellTokenMapper (CellTokenMapper.cs: IsReady, IsActive, CachedValue1..4), set in the same order by its static
// constructor (CellTokenMapper.Paths.cs): one set of values, kept by CellTokenMapper.
internal partial class EnumTextConverter2
{
    internal static bool IsFirstRun
    {
        get { return CellTokenMapper.IsReady; }
        set { CellTokenMapper.IsReady = value; }
    }

    internal static bool IsLegacyMode
    {
        get { return CellTokenMapper.IsActive; }
        set { CellTokenMapper.IsActive = value; }
    }

    // The main namespace the part writers put on their root element.
    internal static string akpl
    {
        get { return CellTokenMapper.CachedValue1; }
        set { CellTokenMapper.CachedValue1 = value; }
    }

    internal static string ResolvedSuffix
    {
        get { return CellTokenMapper.CachedValue2; }
        set { CellTokenMapper.CachedValue2 = value; }
    }

    internal static string LeadingText
    {
        get { return CellTokenMapper.CachedValue3; }
        set { CellTokenMapper.CachedValue3 = value; }
    }

    internal static string akpo
    {
        get { return CellTokenMapper.CachedValue4; }
        set { CellTokenMapper.CachedValue4 = value; }
    }
}
