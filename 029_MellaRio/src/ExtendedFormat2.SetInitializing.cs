// Part written for the callers: the cell format's values as the readers, writers, ranges and the workbook ask
// for them (Get/Set/Is method names), each over the format's own property of the same meaning, and the
// initializing state CreateExtFormat sets while it registers a new format.
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class ExtendedFormat2
{
    // While set (a new format being registered), changes do not mark the workbook unsaved.
    private bool initializing;

    internal void SetInitializing(bool value)
    {
        initializing = value;
    }

    internal XlsWorkbook GetWorkbook()
    {
        return workbook;
    }

    internal XlsWorkbook GetParentWorkbook()
    {
        return workbook;
    }

    // The format's place in the workbook's format list.
    internal int GetIndex()
    {
        return GetExtendedIndex();
    }

    internal int GetExtendedFormatIndex()
    {
        return GetExtendedIndex();
    }

    public IFont GetFont()
    {
        return Font;
    }

    public IBorders GetBorders()
    {
        return Borders;
    }

    public string GetNumberFormat()
    {
        return NumberFormat;
    }

    public void SetFormatString(string value)
    {
        NumberFormat = value;
    }

    public void SetNumberFormatIndex(int value)
    {
        NumberFormatIndex = value;
    }

    public bool GetIncludeAlignment() { return IncludeAlignment; }
    public void SetIncludeAlignment(bool value) { IncludeAlignment = value; }
    public bool GetIncludeBorder() { return IncludeBorder; }
    public void SetIncludeBorder(bool value) { IncludeBorder = value; }
    public bool IncludesBorder() { return IncludeBorder; }
    public bool GetIncludeFont() { return IncludeFont; }
    public void SetIncludeFont(bool value) { IncludeFont = value; }
    public bool GetIncludeNumberFormat() { return IncludeNumberFormat; }
    public void SetIncludeNumberFormat(bool value) { IncludeNumberFormat = value; }
    public bool GetIncludePatterns() { return IncludePatterns; }
    public void SetIncludePatterns(bool value) { IncludePatterns = value; }
    public bool GetIncludeProtection() { return IncludeProtection; }
    public void SetIncludeProtection(bool value) { IncludeProtection = value; }

    public HorizontalAlignType GetHorizontalAlignment() { return HorizontalAlignment; }
    public void SetHorizontalAlignment(HorizontalAlignType value) { HorizontalAlignment = value; }
    public VerticalAlignType GetVerticalAlignment() { return VerticalAlignment; }
    public void SetVerticalAlignment(VerticalAlignType value) { VerticalAlignment = value; }
    public bool IsVerticalJustify() { return VerticalAlignment == VerticalAlignType.Justify; }
    public int GetRotation() { return Rotation; }
    public void SetRotation(int value) { Rotation = value; }
    public bool IsWrapText() { return WrapText; }
    public bool GetWrapText() { return WrapText; }
    public void SetWrapText(bool value) { WrapText = value; }
    public bool IsShrinkToFit() { return ShrinkToFit; }
    public void SetShrinkToFit(bool value) { ShrinkToFit = value; }
    public bool IsJustifyLast() { return JustifyLast; }
    public int GetIndent() { return IndentLevel; }
    public void SetIndent(int value) { IndentLevel = value; }
    // The file's reading-order number (0 context, 1 left to right, 2 right to left).
    public int GetReadingOrder() { return (int)ReadingOrder; }
    public void SetReadingOrder(ReadingOrderType value) { ReadingOrder = value; }

    public bool IsLocked() { return Locked; }
    public bool IsHidden() { return FormulaHidden; }
    public bool IsQuotePrefix() { return IsFirstSymbolApostrophe; }
    public bool GetIsFirstSymbolApostrophe() { return IsFirstSymbolApostrophe; }

    public ExcelPatternType GetFillPattern() { return FillPattern; }
    public void SetFillPattern(ExcelPatternType value) { FillPattern = value; }
    // The fill's foreground (pattern fgColor) and background (bgColor) colours.
    public void SetFillColor(Color value) { Color = value; }
    public void SetPatternColor(Color value) { PatternColor = value; }

    public OColor GetTopBorderOColor() { return TopBorderColor; }
    public OColor GetBottomBorderOColor() { return BottomBorderColor; }
    public OColor GetLeftBorderOColor() { return LeftBorderColor; }
    public OColor GetRightBorderOColor() { return RightBorderColor; }
    public OColor GetTopBorderColor() { return TopBorderColor; }
    public OColor GetBottomBorderColor() { return BottomBorderColor; }
    public OColor GetLeftBorderColor() { return LeftBorderColor; }
    public OColor GetRightBorderColor() { return RightBorderColor; }
    public OColor GetDiagonalBorderColor() { return DiagonalBorderColor; }
    public void SetTopBorderLineStyle(LineStyleType value) { TopBorderLineStyle = value; }
    public void SetBottomBorderLineStyle(LineStyleType value) { BottomBorderLineStyle = value; }
    public void SetLeftBorderLineStyle(LineStyleType value) { LeftBorderLineStyle = value; }
    public void SetRightBorderLineStyle(LineStyleType value) { RightBorderLineStyle = value; }
    public void SetDiagonalUp(bool value) { DiagonalUpVisible = value; }
    public void SetDiagonalDown(bool value) { DiagonalDownVisible = value; }
}
