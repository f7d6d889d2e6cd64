// Rest of WorkbookContext (src/WorkbookContext.cs), from its callers: held members under the callers' names, the SST, the OLE counter, .xls book records.
using System;

internal partial class WorkbookContext
{
    // The workbook's shared string table (SST): the .xls and .xlsx readers fill it (InsertAt, ReportEntry), the sheets'
    // cell stores take it (Worksheet2(EntryTable2, WorkbookContext), Allocator.Host), string cells add and release entries.
    internal EntryTable2 rdt = new EntryTable2();

    internal EntryTable2 StringTable
    {
        get { return rdt; }
    }

    // The pivot cache list (PivotCaches()) as the compound-file writer reads it: null until one is made.
    internal ReferenceCollection riv()
    {
        return pivotCaches;
    }

    // The cell formats (XF list rhv()) under the names the format cursors, channel state and range style code give them.
    internal CellFormatRecords GetFormats()
    {
        return rhv();
    }

    internal CellFormatRecords CellFormats()
    {
        return rhv();
    }

    // The cell format at an XF index (rhx() is the one at 15, the default).
    internal CellFormat7 rhb(int index)
    {
        return rhv().GetFormat(index);
    }

    internal CellFormatRecords ExtendedFormats()
    {
        return rhv();
    }

    internal int RegisterFormat(CellFormat7 format)
    {
        return rhv().Register(format);
    }

    // The standard font (rid()) and a font by FONT record index (rgc()).
    internal FontInfo2 DefaultFont()
    {
        return rid();
    }

    internal FontInfo2 GetDefaultFont()
    {
        return rid();
    }

    // The font list (rht()) the .xlsb styles writer writes out.
    internal System.Collections.ArrayList GetFontInfos()
    {
        return fonts;
    }

    internal FontInfo2 GetFont(int index)
    {
        return rgc(index);
    }

    internal FontInfo2 FindFont(int index)
    {
        return rgc(index);
    }

    // A new sheet at the end of the list, over the shared string table (its index is the count before; Worksheet2 takes
    // it so): the .xls readers make one for each BOUNDSHEET record (rgm(name)), the XML readers one per sheet element
    // (rgm(name), or rgv() and then SetName). Returns its index (rgm(index) hands it out).
    internal int rgm(string name)
    {
        sheets.Add(new Worksheet2(rdt, this, name));
        return sheets.Count - 1;
    }

    internal int rgv()
    {
        sheets.Add(new Worksheet2(rdt, this));
        return sheets.Count - 1;
    }

    // The sheet at a position and the active and first visible sheet of the workbook window.
    internal Worksheet2 GetItem(int index)
    {
        return GetSheet(index);
    }

    internal int GetActiveIndex()
    {
        return GetActiveSheetIndex();
    }

    internal void SetActiveIndex(int index)
    {
        SetActiveSheetIndex(index);
    }

    internal void SetFirstVisibleSheet(int index)
    {
        SetFirstVisibleTab(index);
    }

    // The linked-book list (rgg()) as the package writer names it when it writes the external link parts.
    internal NameCollection Hyperlinks()
    {
        return hyperlinks;
    }

    // The workbook's own entry in the linked-book list (rgu()), as the reference formatters compare XTI book indexes with it.
    internal int GetCurrentBookIndex()
    {
        return rgu();
    }

    internal int GetInternalBookIndex()
    {
        return rgu();
    }

    // The formula encoders call it before encoding a reference (as CellFormulaEncoder.EncodeTextValue calls rgu()) and compare a book
    // index with it.
    internal int GetCurrentSheetIndex()
    {
        return rgu();
    }

    // The reference table (EXTERNSHEET XTI entries, rgr()) the .xlsb extern-sheet record writes out.
    internal SheetReferenceTable Addresses()
    {
        return rgr();
    }

    internal void SetLinks(NameCollection value)
    {
        SetNames(value);
    }

    // The compound file (rfv()/rfo()) as the OLE object code names it: the embedded objects' storages go into its root.
    internal CompoundDocument2 GetEmbeddingStorage()
    {
        return rfv();
    }

    internal void SetEmbeddingStorage(CompoundDocument2 document)
    {
        rfo(document);
    }

    // The root storage id a new one is made with (rdw, as SpreadsheetWriter2 and PivotCache2 make it).
    internal static Guid StorageClassId
    {
        get { return rdw; }
    }

    // The last OLE object number given out: the .xls reader raises it to the highest number read (rfm()/rfk()), new and
    // copied OLE objects take the next one.
    private int objectCounter;

    internal int rfm()
    {
        return objectCounter;
    }

    internal void rfk(int value)
    {
        objectCounter = value;
    }

    internal int ObjectCounter()
    {
        return objectCounter;
    }

    internal void ObjectCounter(int value)
    {
        objectCounter = value;
    }

    internal int GetObjectCounter()
    {
        return objectCounter;
    }

    internal void SetObjectCounter(int value)
    {
        objectCounter = value;
    }

    // Workbook-global .xls records the reader keeps for the writer (SheetSerializer): OBPROJ (0xD3) and OBNOMACROS (0x1BD)
    // present, USESELFS (0x160), CODENAME (0x1BA), BOOKBOOL (0xDA) and the USERBVIEW (0x1A9) record bodies.
    private bool hasVbaProject;

    private bool hasNoMacrosRecord;

    private bool usesElfs;

    private string codeName;

    private ushort bookBool;

    private System.Collections.ArrayList userViews = new System.Collections.ArrayList();

    internal void SetHasVbaProject(bool value)
    {
        hasVbaProject = value;
    }

    internal bool HasMacros()
    {
        return hasVbaProject;
    }

    internal void SetHasExtensionRecord(bool value)
    {
        hasNoMacrosRecord = value;
    }

    internal bool HasMacroSignature()
    {
        return hasNoMacrosRecord;
    }

    internal void SetUsesElfs(bool value)
    {
        usesElfs = value;
    }

    internal bool UsesSelfReferences()
    {
        return usesElfs;
    }

    internal void SetCodeName(string value)
    {
        codeName = value;
    }

    internal string CodeName()
    {
        return codeName;
    }

    internal void SetBookBool(ushort value)
    {
        bookBool = value;
    }

    internal ushort BookOptions()
    {
        return bookBool;
    }

    internal System.Collections.ArrayList UserViews()
    {
        return userViews;
    }

    // The highest list (table) id read from the .xls feature headers.
    internal int MaxListId;

    // The screen resolution (rii()) the drawing XML writers divide pixel lengths by (SheetXmlWriter3 passes rii() there).
    internal int GetUnitSize()
    {
        return rii();
    }

    // The table styles (rix()), which own the NamedStyle table-style templates the chart style factory builds.
    internal ObjectNameCollection GetStyleOwner()
    {
        return rix();
    }

    // The built-in document properties (ria()) the core-properties part reader fills.
    internal PropertyRegistry GetRegistry()
    {
        return ria();
    }

    // The two drawing groups (SheetDrawingGroup(), ris()) as the .xls reader passes them to ReadDrawingGroup (MSODRAWINGGROUP 0xEB,
    // header/footer pictures 0x866).
    internal ChunkSet DrawingGroup()
    {
        return SheetDrawingGroup();
    }

    internal ChunkSet HeaderFooterDrawingGroup()
    {
        return ris();
    }

    // Measures the standard font again after it changed (the readers call it before they compute column widths from
    // rif()/rig(); CellFormat7 after it replaces font 0).
    internal void rih()
    {
        cellFontMetrics = TextHelpers.GetCellFontMetrics(workbook);
    }

    internal void MeasureStandardFont()
    {
        rih();
    }

    // The .xls reader's step after the fonts, formats and styles are read (SheetRecordReader3 calls rih() there).
    internal void FinishFormats()
    {
        rih();
    }
}
