// Rest of Workbook2 (src/Workbook2.cs): the names the callers of its second rendering (Workbook3, out of the build) give
// to its members.
using System;

internal partial class Workbook2
{
    // Workbook3.BookModel(): the workbook options (Document()).
    internal WorkbookOptions2 acyd()
    {
        return options;
    }

    internal WorkbookOptions2 BookModel()
    {
        return options;
    }

    // Workbook3.InnerWorkbook(), which its callers type Workbook2: their sheet-list members are this class's.
    internal Workbook2 acym()
    {
        return this;
    }

    // Workbook3's ActiveSheet field (type OptionalPart, set to null on Reset as contentIndex is): the package content
    // index the .xlsx readers and writers keep.
    internal ContentIndex ActiveSheet
    {
        get { return contentIndex; }
        set { contentIndex = value; }
    }

    // Workbook3's IsExcel97()/IsExcelFormat() (both: file format is the default one), which its callers name aczl/aczk:
    // IsPendingState() here.
    internal bool aczl()
    {
        return IsPendingState();
    }

    internal bool aczk()
    {
        return IsPendingState();
    }

    // The names the callers that type the sheet list Workbook2 give its EXTERNSHEET table (WorkbookContext.rgr()) and
    // the workbook settings (the options, as GetSettings().IsDate1904()/SetDate1904 show).
    internal SheetReferenceTable rdz()
    {
        return sheets.rgr();
    }

    internal WorkbookOptions2 GetSettings()
    {
        return options;
    }

    // Index of the workbook's own linked-book entry (WorkbookContext.rgu()): the callers compare rdz().kjj(reference)
    // with it as the others compare rgr().kmb(reference) with rgu().
    internal int red()
    {
        return sheets.rgu();
    }

    // The screen resolution of the sheet list's cell-font metrics (WorkbookContext.GetDpi() and rii()), which the
    // point/twip conversions of the callers that type the sheet list Workbook2 read.
    internal int GetDpi()
    {
        return sheets.GetDpi();
    }

    internal int rfs()
    {
        return sheets.rii();
    }

    // The sheet list's formula codec (WorkbookContext.GetFormulaCodec(): SetSharedFormula, MatchesCellToken,
    // ReadDimensions, ParseCellFormula), which those callers reach as rew().
#if MELLARIO_FORMULACODEC_UNUSED // FormulaCodec's instance half (mellario.wpf.2.2.cs) is out, a repeat of CellFormulaCodec; called by no built file
    internal FormulaCodec rew()
    {
        return sheets.GetFormulaCodec();
    }
#endif

    // The sheet list (Sheets()) under the name the package readers and the formula evaluators give it
    // (Context.GetWorkbook().SetActiveSheetIndex(...), GetWorkbook().GetOwner().GetSettings()).
    internal WorkbookContext GetWorkbook()
    {
        return sheets;
    }

    // The package content index (contentIndex: Files, Updater) under the name the .xlsx part writers give it.
    internal ContentIndex ExternalData
    {
        get { return contentIndex; }
    }

    // The EXTERNSHEET table and the own linked-book index under the names the BIFF name/formula readers of another
    // rendering give them (ffa().wuw(reference) == ffe(), as the others compare rdz().kjj(reference) with red()).
    internal SheetReferenceTable ffa()
    {
        return sheets.rgr();
    }

    internal int ffe()
    {
        return sheets.rgu();
    }

    // Workbook3.Commit() (its members are named in declaration order: acyd BookModel, ..., acyi Commit): the sheet-data
    // writers call it before they write cells, the track-change edits after they change them.
    internal void acyi()
    {
        CommitChanges();
    }

    // The palette and the standard font's character width and padding per 256 characters (WorkbookContext.rgk(), rif(),
    // rie()) under the names the column-width and colour code that types the sheet list Workbook2 gives them.
    internal ColorPalette2 rdp()
    {
        return options.Styles();
    }

    internal int rfp()
    {
        return sheets.rif();
    }

    internal int rfo()
    {
        return sheets.rie();
    }

    // The EXTERNSHEET table (WorkbookContext.rgr()) and the palette under the names the reference writers and the BIFF
    // sheet reader give them.
    internal SheetReferenceTable GetReferenceTable()
    {
        return sheets.rgr();
    }

    internal SheetReferenceTable ReferenceTable()
    {
        return sheets.rgr();
    }

    internal ColorPalette2 GetPalette()
    {
        return options.Styles();
    }

    internal int GetSelfLinkIndex()
    {
        return sheets.rgu();
    }

    // The linked books (SUPBOOK list of Hyperlink3) that the sheet list holds, under the names the record, formula and
    // link files give them.
    internal NameCollection rds()
    {
        return sheets.GetExternalBooks();
    }

    internal NameCollection ExternalReferences()
    {
        return sheets.GetExternalBooks();
    }

    internal NameCollection GetExternalReferences()
    {
        return sheets.GetExternalBooks();
    }

    // The sheet list's members under the names the callers that type it Workbook2 give them (as ffa/ffe above; the
    // fonts fge() = rht() as RecordWriter2 shows): the workbook itself (fev, as EvaluationContext: ahgo(), ToBgrValue),
    // the palette (feu: qip() colours), the fonts, the cell formats (fgg: atsg(index) is a CellFormat7), the standard
    // font's character width, padding per 256 characters and padding (fgq, fgp, fgr: the column-width sums), the screen
    // resolution (fgt: the dpi MetafileImage takes), the defined names (fef: CellFormulaSource = CellRecord items) and
    // the token-to-text formula serializer (feb: lhu(position, tokens, row, column, ...) returns the text).
    internal Workbook2 fev()
    {
        return sheets.rgl();
    }

    internal ColorPalette2 feu()
    {
        return sheets.rgk();
    }

    internal System.Collections.ArrayList fge()
    {
        return sheets.rht();
    }

    internal CellFormatRecords fgg()
    {
        return sheets.rhv();
    }

    internal int fgq()
    {
        return sheets.rif();
    }

    internal int fgp()
    {
        return sheets.rie();
    }

    internal int fgr()
    {
        return sheets.rig();
    }

    internal int fgt()
    {
        return sheets.rii();
    }

    internal NamedRangeCollection fef()
    {
        return sheets.rft();
    }

    internal EncodingRouter feb()
    {
        return sheets.rfp();
    }
}
