// Rest of WorkbookContext (src/WorkbookContext.cs), written from its callers: the names the other renderings of the
// callers give to what the context holds (workbook, sheets, linked books, defined names, table styles), and the
// cell-font metrics (screen resolution, character width, padding) measured by TextHelpers.GetCellFontMetrics.
using System;

internal partial class WorkbookContext
{
    private ObjectNameCollection tableStyles;
    private int[] cellFontMetrics;
    private SheetReferenceTable externSheets = new SheetReferenceTable();
    private CellFormulaCodec cellFormulaCodec;
    private EncodingRouter formulaTextSerializer;

    internal Workbook2 rgl()
    {
        return workbook;
    }

    internal Workbook2 Workbook()
    {
        return workbook;
    }

    internal Workbook2 GetBook()
    {
        return workbook;
    }

    internal Workbook2 Book()
    {
        return workbook;
    }

    internal Worksheet2 rgm(int index)
    {
        return GetSheet(index);
    }

    internal Worksheet2 GetWorksheet(int index)
    {
        return GetSheet(index);
    }

    internal Worksheet2 Sheet(int index)
    {
        return GetSheet(index);
    }

    // Linked workbooks (the SUPBOOK list).
    internal NameCollection rgg()
    {
        return hyperlinks;
    }

    internal NameCollection GetLinks()
    {
        return hyperlinks;
    }

    internal NameCollection GetExternalBooks()
    {
        return hyperlinks;
    }

    internal NameCollection ExternalBooks()
    {
        return hyperlinks;
    }

    internal NameCollection GetNameCollection()
    {
        return hyperlinks;
    }

    internal NameCollection GetNames()
    {
        return hyperlinks;
    }

    internal NameCollection GetExternalLinks()
    {
        return hyperlinks;
    }

    internal void SetNames(NameCollection value)
    {
        hyperlinks = value;
    }

    internal void rfo(NameCollection value)
    {
        SetNames(value);
    }

    // The compound file the workbook was read from / is written into (the writers' rfo(new CompoundDocument2(rdw))
    // then rfv().Root()).
    internal CompoundDocument2 rfv()
    {
        return GetCompoundDocument();
    }

    internal void rfo(CompoundDocument2 document)
    {
        AttachDocument(document);
    }

    internal static Guid rdw
    {
        get { return StorageVersion; }
    }

    // The workbook's colour palette (Workbook2 keeps it in its options; the readers' Palette().SetColor(color, i + 8)
    // matches Workbook2.SetPaletteColor).
    internal ColorPalette2 Palette()
    {
        return workbook.Document().Styles();
    }

    internal ColorPalette2 GetColorTable()
    {
        return workbook.Document().Styles();
    }

    // CellFormat7.GetPaletteColor(index) reads workbook.rgk().phf(index).
    internal ColorPalette2 rgk()
    {
        return workbook.Document().Styles();
    }

    // The file version the workbook is held in (Workbook2.LoadStage), which the record writers write by.
    internal Session GetSession()
    {
        return workbook.LoadStage;
    }

    // The reference table (EXTERNSHEET entries) of formulas' 3-D references.
    internal SheetReferenceTable rgr()
    {
        return externSheets;
    }

    internal SheetReferenceTable GetReferenceTable()
    {
        return externSheets;
    }

    internal SheetReferenceTable GetExternSheets()
    {
        return externSheets;
    }

    internal SheetReferenceTable ExternSheets()
    {
        return externSheets;
    }

    // Defined names.
    internal NamedRangeCollection rft()
    {
        return namedRanges;
    }

    internal NamedRangeCollection NamedRanges
    {
        get { return namedRanges; }
    }

#if MELLARIO_FORMULACODEC_UNUSED // FormulaCodec's instance half (mellario.wpf.2.2.cs) is out, a repeat of CellFormulaCodec; called by no built file
    internal FormulaCodec FormulaCodec
    {
        get { return formulaCodec; }
    }
#endif

    // Formula text to token bytes of the cells (EncodeFormulaText, ParseFormulaFromReference).
    internal CellFormulaCodec rhn()
    {
        if (cellFormulaCodec == null)
            cellFormulaCodec = new CellFormulaCodec(this);
        return cellFormulaCodec;
    }

    // Token bytes back to formula text.
    internal EncodingRouter rfp()
    {
        if (formulaTextSerializer == null)
            formulaTextSerializer = new EncodingRouter(this);
        return formulaTextSerializer;
    }

    // Table styles of the workbook.
    internal ObjectNameCollection rix()
    {
        if (tableStyles == null)
            tableStyles = new ObjectNameCollection(this);
        return tableStyles;
    }

    internal ObjectNameCollection GetStyles()
    {
        return rix();
    }

    internal ObjectNameCollection GetTableStyles()
    {
        return rix();
    }

    internal ObjectNameCollection TableStyles()
    {
        return rix();
    }

    internal ObjectNameCollection NamedStyles()
    {
        return rix();
    }

    internal ObjectNameCollection Styles()
    {
        return rix();
    }

    internal ObjectNameCollection GetStyleCollection()
    {
        return rix();
    }

    // { dpiX, dpiY, character width, padding per 256 characters, padding } of the workbook's standard font.
    private int[] CellFontMetrics()
    {
        if (cellFontMetrics == null)
            cellFontMetrics = TextHelpers.GetCellFontMetrics(workbook);
        return cellFontMetrics;
    }

    internal int rii()
    {
        return CellFontMetrics()[0];
    }

    internal int GetDpiX()
    {
        return CellFontMetrics()[0];
    }

    internal int GetHorizontalDpi()
    {
        return CellFontMetrics()[0];
    }

    internal int GetResolution()
    {
        return CellFontMetrics()[0];
    }

    internal int rgm()
    {
        return CellFontMetrics()[1];
    }

    internal int GetDpi()
    {
        return CellFontMetrics()[1];
    }

    // The screen resolution CellLayout converts pixels and points with (the GetDpi() PartXmlLoader calls on the same context).
    internal int Dpi
    {
        get { return GetDpi(); }
    }

    internal int GetDpiY()
    {
        return CellFontMetrics()[1];
    }

    internal int GetVerticalDpi()
    {
        return CellFontMetrics()[1];
    }

    internal int rif()
    {
        return CellFontMetrics()[2];
    }

    internal int rie()
    {
        return CellFontMetrics()[3];
    }

    internal int rig()
    {
        return CellFontMetrics()[4];
    }
}
