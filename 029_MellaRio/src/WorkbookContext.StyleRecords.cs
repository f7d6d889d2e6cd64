// Rest of WorkbookContext (src/WorkbookContext.cs), written from its callers: the index of the workbook's own entry
// (kind Internal) in the linked-book list rgg(), which the SUPBOOK reader sets (RecordParser4.ReadEmbeddedWorkbook: rge) and the formula
// and reference codecs compare EXTERNSHEET book indexes with (rgu).
using System;

internal partial class WorkbookContext
{
    private int internalBookIndex = -1;

    internal void rge(int index)
    {
        internalBookIndex = index;
    }

    // Before any was read or made, the own entry is added as the reader adds it when the file has none (ReadCellRecords).
    internal int rgu()
    {
        if (internalBookIndex < 0)
        {
            Hyperlink3 link = new Hyperlink3(RecordKind2.Internal);
            internalBookIndex = rgg().Count;
            rgg().AddEntry(link);
        }
        return internalBookIndex;
    }

    // The workbook's cell formats (XF records: RecordCollection4.PF.M4.cs, class CellFormatRecords), made on first use.
    private CellFormatRecords cellFormats;

    internal CellFormatRecords rhv()
    {
        if (cellFormats == null)
        {
            cellFormats = new CellFormatRecords(this);
        }
        return cellFormats;
    }

    internal CellFormatRecords StyleRecords()
    {
        return rhv();
    }

    internal CellFormatRecords GetCellFormats()
    {
        return rhv();
    }

    // The same list under the name the record parsers and the sheet serializer call it (Formats().Add/GetItem/Register).
    internal CellFormatRecords Formats()
    {
        return rhv();
    }

    // The workbook's fonts (FontInfo2, in FONT record order; the readers add them, the cell formats index them).
    private System.Collections.ArrayList fonts = new System.Collections.ArrayList();

    internal System.Collections.ArrayList rht()
    {
        return fonts;
    }

    internal System.Collections.ArrayList GetFonts()
    {
        return fonts;
    }

    internal System.Collections.ArrayList Fonts()
    {
        return fonts;
    }

    // The defined names (NAME records: GetNamedRanges()) under the names the formula parsers and record readers give them
    // (Names().Find(name), ItemAt(i), Add(record, false)).
    internal NamedRangeCollection DefinedNames()
    {
        return namedRanges;
    }

    internal NamedRangeCollection Names()
    {
        return namedRanges;
    }

    // The workbook that owns these sheets (GetWorkbook()) under the name the package readers and formula decoders give
    // it (GetOwner().GetSettings(), GetOwner().GetFullPath()).
    internal Workbook2 GetOwner()
    {
        return workbook;
    }

    // The standard font (the first FONT record; before any is read, one made from the option defaults as FontInfo2's
    // own constructor makes it), which the cell formats copy and compare with and the header measuring uses.
    internal FontInfo2 rid()
    {
        if (fonts.Count == 0)
        {
            return new FontInfo2(this, null, false);
        }
        return (FontInfo2)fonts[0];
    }

    // The workbook's 1904 date system flag (its options), which the formula evaluators read through the sheet list.
    internal bool IsDate1904()
    {
        return workbook.Document().IsDate1904();
    }

    // The index of the workbook's own linked-book entry (rgu()) under the names the formula evaluators and reference
    // builders give it.
    internal int GetSelfIndex()
    {
        return rgu();
    }

    internal int GetSelfBookIndex()
    {
        return rgu();
    }

    internal int GetBookIndex()
    {
        return rgu();
    }

    // The workbook settings (its options), the palette (rgk()) and the standard font's maximum digit width and padding
    // in pixels (rif(), rig()) under the names the record serializers, colour code and column-width code give them.
    internal WorkbookOptions2 GetSettings()
    {
        return workbook.GetSettings();
    }

    internal ColorPalette2 GetPalette()
    {
        return rgk();
    }

    internal int GetMaxDigitWidth()
    {
        return rif();
    }

    internal int GetPadding()
    {
        return rig();
    }

    // The workbook window's active sheet and first visible sheet tab (WINDOW1 itabCur/itabFirst; workbookView
    // activeTab/firstSheet), which the readers set (rfj/rgr(int) in the BIFF readers) and the formula encoders read.
    private int activeSheetIndex;

    private int firstVisibleTab;

    internal void SetActiveSheetIndex(int index)
    {
        activeSheetIndex = index;
    }

    internal int GetActiveSheetIndex()
    {
        return activeSheetIndex;
    }

    internal void rfj(int index)
    {
        activeSheetIndex = index;
    }

    internal void SetFirstVisibleTab(int index)
    {
        firstVisibleTab = index;
    }

    internal int GetFirstVisibleTab()
    {
        return firstVisibleTab;
    }

    internal void rgr(int index)
    {
        firstVisibleTab = index;
    }

    // Iterative calculation on or off (the options' IsCalculated flag), as the workbook XML reader sets it (calcPr iterate).
    internal void SetIterationEnabled(bool value)
    {
        workbook.Document().IsCalculated(value);
    }
}
