using System;
using MellaRio;

// Element and attribute names of the worksheet part's rows (sheetData / row) and of the sheetProtection
// attributes, as the xlsx part writer and reader name them. Names WorksheetXmlWriter5 holds are referred to.

/// <summary>Element names of the cell table.</summary>
internal static class GenericElementNames
{
    public const string Table = WorksheetXmlWriter5.SheetDataElement;
    public const string Row = WorksheetXmlWriter5.RowElement;
}

/// <summary>Attribute names of a row element.</summary>
internal static class GenericAttributeNames
{
    public const string Index = WorksheetXmlWriter5.RowIndexAttr;
    public const string Format = WorksheetXmlWriter5.SpansTag;
    public const string Style = WorksheetXmlWriter5.StyleIndex;
    public const string Formatted = WorksheetXmlWriter5.CustomFormat;
    public const string Height = WorksheetXmlWriter5.RowHeight;
    public const string Collapsed = WorksheetXmlWriter5.Collapsed;
    public const string BadFontHeight = WorksheetXmlWriter5.CustomHeight;
    public const string ZeroHeight = WorksheetXmlWriter5.RowHiddenAttr;
    public const string OutlineLevel = WorksheetXmlWriter5.OutlineLevel;
    public const string SpaceAbove = WorksheetXmlWriter5.ThickTop;
    public const string SpaceBelow = WorksheetXmlWriter5.ThickBottom;
}

/// <summary>
/// The sheetProtection attributes and the protection flags they stand for, index for index
/// (index 0 is the contents flag, which the writer and reader handle apart). SheetProtectionType
/// holds only Objects, Scenarios and Content, so only these attributes are named.
/// </summary>
internal static class ProtectionConstants
{
    public static readonly SheetProtectionType[] ProtectionFlags =
        { SheetProtectionType.Content, SheetProtectionType.Objects, SheetProtectionType.Scenarios };
    public static readonly string[] SheetAttributeNames = { "sheet", "objects", "scenarios" };
    public static readonly bool[] SheetDefaultValues = { false, false, false };
    public static readonly string[] ChartAttributeNames = { "content", "objects" };
    public static readonly bool[] ChartDefaultValues = { false, false };
}
