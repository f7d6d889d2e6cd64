// Written from its callers (for the chart text and cell readers/writers and the sheet views): names the
// callers give to members of the sheet list WorkbookContext (another WorkbookContext partial) under another name.
internal partial class WorkbookContext
{
    // The font at a FONT record index (the list rht() the readers fill; rid() is the one at 0): every call takes the font
    // index of a cell or chart text format and uses the result as a FontInfo2 (ViewNode.ResolveDisplay, CellFormat3, mtasm).
    internal FontInfo2 rgc(int index)
    {
        return (FontInfo2)fonts[index];
    }

    // The active sheet index: the .xlsb book view sets it from itabCur right after itabFirst (rgr(int), MS-XLSB BrtBookView),
    // and Worksheet2 moves it to another sheet when it hides the active one (rgt() == its index), as it moves the first
    // visible tab with rhw()/rgr(index).
    internal void rgj(int index)
    {
        SetActiveSheetIndex(index);
    }
}
