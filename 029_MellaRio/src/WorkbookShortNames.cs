// Rest of SheetContext, Workbook2, WorkbookContext and Worksheet2: the short names their callers give to members these
// classes hold under other names (each one forwards to the member with the same type and role).
using System;
using System.Collections;

// The chart model (SheetContext.cs). Its getters are named in declaration order (puf ChartKind, pug GroupItems,
// puh Records, pui TextBlock, ..., pul Margins, pum BoundedValue, pun..pur the axes, put BinaryPart); its one-argument
// setters share a few names (ptd, ptj, ptz, pva, ...) as overloads by argument type.
internal partial class SheetContext
{
    // The chart's data reference record (CellStyleReader.ReadDataElements: new ReferenceRecord(), Caption, Address).
    internal ReferenceRecord pqx
    {
        get { return Reference; }
        set { Reference = value; }
    }

    // The chart type: ShapeCollection2.IsTextBased/IsConnector, RecordList5's switch over FunctionId.
    internal FunctionId puf() { return ChartKind; }

    internal void ptd(FunctionId value) { ChartKind = value; }

    // The chart groups (GroupItemCollection: krn(i), Count).
    internal GroupItemCollection pug() { return GroupItems; }

    // The series list (RecordList5 of CellEntry).
    internal RecordList5 puh() { return Records; }

    // The chart title (TextBlock2).
    internal TextBlock2 pui() { return TextBlock; }

    // The plot area (CellMargins: gray fill by default, auto-layout flags, inner position).
    internal CellMargins pul() { return Margins; }

    // The chart area (BoundedValue: its display is the default font of the other elements).
    internal BoundedValue pum() { return BoundedValue; }

    // The axes (ChartElementFormat): primary category and value (pun, puo), secondary value and category (pup, puq),
    // series axis (pur); the writers pass them as pairs.
    internal ChartElementFormat pun() { return DefaultFormat; }

    internal ChartElementFormat puo() { return NumberFormat; }

    internal ChartElementFormat pup() { return SecondaryNumberFormat; }

    internal ChartElementFormat puq() { return SecondaryDefaultFormat; }

    internal ChartElementFormat pur() { return TextFormat; }

    // The legend (BinaryPart: position mode, raw header).
    internal BinaryPart put() { return BinaryPart; }

    // The data table, if any (the writers return when it is null).
    internal NodeState puw() { return PeekNodeState(); }

    // The sheet the chart stands on (WriterFactory.Create(context.Workbook, sheet)).
    internal Worksheet2 ptj() { return Worksheet; }

    // The chart's page setup (PageSetup2: margins, header/footer records).
    internal PageSetup2 pvw() { return PageSetup; }

    // The chart's shapes (ShapeCollection), made on first use (puc) or as they are (pud, as ContentIndex peeks at a
    // sheet's CurrentSorting()).
    internal ShapeCollection puc() { return Shapes; }

    internal ShapeCollection pud() { return PeekShapes(); }

    // The chart groups as a field name (RecordList5/SheetXmlWriter.FormatValue: prp.krn(i), prp.Count).
    internal GroupItemCollection prp
    {
        get { return Groups; }
    }

    // The font basis list (MS-XLS Fbi records, read as LayoutCursor items; FindRowOrderItem looks them up by position).
    internal ArrayList pwd() { return RowOrder; }

    // The font cursor of a stored display position (FindRowOrderItem).
    internal LayoutCursor pto(int position) { return FindRowOrderItem(position); }

    // The pivot table a pivot chart is drawn from ("Sheet!name", MS-XLS SXViewLink, the "[file]" prefix dropped;
    // UpdateRanges finds the table by it), which Worksheet2.SetSheetName rewrites when the sheet is renamed.
    internal string ptk() { return ReferenceText; }

    internal void ptd(string value) { ReferenceText = value; }

    // The chart name (ShapeCollection2 finds a chart by it).
    internal string ptv() { return Key; }

    // The layout flags byte (bits 8 and 16: the plot area's position is stored).
    internal byte ptq() { return Flags; }

    internal void ptd(BlockMode value) { BlockMode = value; }

    internal void ptd(ContentMode value) { ContentMode = value; }

    internal void ptd(AlignKind value) { AlignKind = value; }

    // The same members under the readable names of the chart renderer (EntryIndexer), the BIFF chart reader/writer
    // (SpreadsheetRecordReader/Writer) and the image export callers.
    internal CellMargins PlotFrame() { return Margins; }

    internal CellMargins OverlayNode() { return Margins; }

    // The plot area as the BIFF chart reader names it (AxisParent rectangle, Pos record; no fill when no frame is read).
    internal CellMargins GetView() { return Margins; }

    internal BoundedValue RootNode() { return BoundedValue; }

    internal TextBlock2 Title() { return TextBlock; }

    internal GroupItemCollection ChartItems
    {
        get { return GroupItems; }
    }

    internal GroupItemCollection ChartGroups() { return GroupItems; }

    internal RecordList5 Series() { return Records; }

    internal RecordList5 GetRecords() { return Records; }

    internal RecordList5 GetEntries() { return Records; }

    internal FunctionId GetFunctionId() { return ChartKind; }

    internal NodeState GetNodeState() { return NodeState; }

    internal BinaryPart Part() { return BinaryPart; }

    internal BinaryPart PartView() { return BinaryPart; }

    internal StyledCell ChartShape() { return StyledCell; }

    // The axes: the element formats by axis type (category = DefaultFormat, value = NumberFormat, series = TextFormat,
    // as ReplaceFormat pairs them; the writers pass them with axis type 0 and 1), primary and secondary.
    internal ChartElementFormat PrimaryCategoryAxis() { return DefaultFormat; }

    internal ChartElementFormat PrimaryValueAxis() { return NumberFormat; }

    internal ChartElementFormat SecondaryCategoryAxis() { return SecondaryDefaultFormat; }

    internal ChartElementFormat SecondaryValueAxis() { return SecondaryNumberFormat; }

    internal ChartElementFormat SeriesAxis() { return TextFormat; }

    internal GroupItemCollection SeriesList
    {
        get { return GroupItems; }
    }

    // The legend shown (IsContentShown: the legend entries are collected only then) and the data table shown
    // (IsSelected: the data table NodeState is collected only then), as the writers test them before writing
    // the legend (put) and the data table (puw).
    internal bool puz() { return IsContentShown; }

    internal bool pva() { return IsSelected; }

    // The legend under the renderer's names (WriteContent: its position mode becomes the side kind).
    internal bool HasDataTable() { return IsContentShown; }

    internal BinaryPart DataTableOrNull() { return PeekBinaryPart(); }

    internal BinaryPart DataTable() { return BinaryPart; }

    // The 3-D view (MS-XLS Chart3d, read field by field by SpreadsheetRecordReader.ProcessTwoFlagRecord: anRot, anElev, pcDist, pcHeight,
    // pcDepth, pcGap, then fPerspective (right-angle axes when clear) and f3DScaling), the sheet-properties flags
    // byte (ptd(byte), bits 8 and 16 as ptq() reads them) and the plot growth (MS-XLS PlotGrowth: two 16.16 fixed
    // values, ScaleX/ScaleY) under the setter names.
    internal void pva(int value) { Rotation = value; }

    internal void ptj(int value) { Elevation = value; }

    internal void ptz(short value) { Perspective = value; }

    internal void ptd(short value) { HeightPercent = value; }

    internal void ptm(int value) { DepthPercent = value; }

    internal void pve(int value) { GapWidth = value; }

    internal void pvw(bool value) { AutoScaling = value; }

    internal void pta(bool value) { RightAngleAxes = value; }

    internal int pvt() { return Rotation; }

    internal int pvv() { return Elevation; }

    internal int pvf() { return GapWidth; }

    internal void ptd(byte value) { Flags = value; }

    internal void ptd(double value) { ScaleX = value; }

    internal void ptz(double value) { ScaleY = value; }

    // The legend shown (set false when a chart starts, true when its legend is read; the getter of the same property is
    // puz(): getters and setters are named apart).
    internal void pva(bool value) { IsContentShown = value; }

    // More readable names of the BIFF chart reader/writer: the chart groups, the chart type (set without resetting
    // the defaults once the groups are read), the font basis list, the chart's shapes.
    internal GroupItemCollection AxisGroups() { return GroupItems; }

    internal GroupItemCollection ChartFormats
    {
        get { return GroupItems; }
    }

    internal FunctionId GetChartType() { return ChartKind; }

    internal void SetChartType(FunctionId value) { SetChartKind(value); }

    internal ArrayList Cursors() { return RowOrder; }

    internal ShapeCollection DrawingList() { return PeekShapes(); }

    internal ShapeCollection DrawingObjects() { return Shapes; }

    // The same 3-D view under the names the Chart3d record writer (ParameterBlock.ApplyFlags) reads, field by field:
    // anRot, anElev, pcDist, pcHeight, pcDepth, pcGap, then the auto-scaling and right-angle-axes flags.
    internal int GetWidth() { return Rotation; }

    internal int GetHeight() { return Elevation; }

    internal int GetDepthLimit() { return Perspective; }

    internal int GetStride() { return HeightPercent; }

    internal int GetCapacity() { return DepthPercent; }

    internal int GetMode() { return GapWidth; }

    internal bool IsAutoScaled() { return AutoScaling; }

    internal bool HasRightAngleAxes() { return RightAngleAxes; }

    // How blank cells are plotted (AlignKind: gap, zero, interpolated), the chart's shape on the sheet (StyledCell: its
    // offsets and size in pixels, the base of the 1/4000 element positions), the gap depth under the writers' name
    // (written when not 150, as pvf()), and the chart style (Zoom: 1 to 48, -1 when not set; 41-48 are the dark styles).
    internal AlignKind DisplayBlanksAs() { return AlignKind; }

    internal StyledCell GetShape() { return StyledCell; }

    internal StyledCell GetDrawing() { return StyledCell; }

    internal StyledCell GetViewport() { return StyledCell; }

    internal int GetZoomPercent() { return GapWidth; }

    internal int ptc() { return GetZoom(); }

    // A 3-D chart kind (IsFormKind): the XML parser then gives the plot-area fill to the walls, the writer writes the
    // series axis.
    internal bool pvz() { return IsFormKind; }

    // Image export under the callers' names (SaveToStream/SaveToFile/ToBitmap by argument types).
    internal void SaveToImage(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { SaveToStream(stream, setting); }

    internal void SaveToImage(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format) { SaveToStream(stream, format); }

    internal void SaveToImage(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { SaveToFile(fileName, setting); }

    internal System.Drawing.Bitmap SaveToImage(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { return ToBitmap(setting); }

    internal void ToImage(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { SaveToStream(stream, setting); }

    internal void ToImage(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format) { SaveToStream(stream, format); }

    internal void ToImage(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { SaveToFile(fileName, setting); }

    internal System.Drawing.Bitmap ToImage(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { return ToBitmap(setting); }

    internal void SaveTo(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { SaveToStream(stream, setting); }

    internal void SaveTo(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format) { SaveToStream(stream, format); }

    internal void SaveTo(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { SaveToFile(fileName, setting); }

    internal void ptd(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { SaveToStream(stream, setting); }

    internal System.Drawing.Bitmap ptd(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) { return ToBitmap(setting); }
}

// The sheet (Worksheet2.cs) under its callers' short names: jvf the sheet list (Records()), jvg the workbook
// (Document()), jxq its index in the workbook (Count(): set to the sheet's position, as rgm(sheet.Count()) reads it).
internal partial class Worksheet2
{
    internal WorkbookContext jvf() { return Records(); }

    internal Workbook2 jvg() { return Document(); }

    internal Workbook2 ParentBook() { return Document(); }

    internal Workbook2 GetApplication() { return Document(); }

    // The sheet's visibility as the readers set it (state 1 hidden: (false, false); 2 very hidden: (false, true)).
    internal void jvd(bool visible, bool veryHidden) { SetVisibilityState(visible, veryHidden); }

    internal int jxq() { return Count(); }

    internal int GetIndex() { return Count(); }

    // Right-to-left (bit 64 of the sheet's window options, MS-XLS WINDOW2 fRightToLeft; the flags default to 0xB6 as
    // WINDOW2's): the table renderer mirrors X when it is set. IsGridShown() is the accessor of that bit.
    internal bool jwa() { return IsGridShown(); }

    internal int Index() { return Count(); }

    // The sheet's pivot tables (RecordParser4.ReadDocument walks them, SheetXmlReader makes one over them).
    internal PivotTableList jtp
    {
        get { return Colors2(); }
    }

    // The sheet's shape lists by kind, as ShapeCollection adds to and removes from them: pictures (PictureShape),
    // text boxes (SheetRecord3), check boxes (VisibilityController), OLE objects (EmbeddedObject).
    internal RecordCollection2 PictureList() { return GetRecordItems(); }

    internal RecordCollection2 PictureShapes() { return GetRecordItems(); }

    internal ItemCollection5 EmbeddedObjects() { return GetItems5(); }

    internal ItemCollection5 GetEmbeddedObjects() { return GetItems5(); }

    internal ItemCollection3 TextBoxes() { return GetItems3(); }

    internal Shapes2 CheckBoxes() { return GetShapes2(); }

    internal ItemCollection5 OleObjects() { return GetItems5(); }

    internal ItemCollection5 jwl() { return GetItems5(); }

    internal ItemCollection5 jwm() { return CurrentItems5(); }

    // The sheet's named regions (RecordList8 of SheetRegion) and its drawing shapes (ShapeCollection).
    internal RecordList8 Regions() { return GetRecordList(); }

    internal RecordList8 GetRegions() { return GetRecordList(); }

    internal System.Drawing.Color GetTabColor() { return TabColor(); }

    internal int GetSheetIndex() { return Count(); }

    internal int SheetIndexValue() { return Count(); }

    internal string GetSheetName() { return SheetName(); }

    // The sheet's cells (Context(): the Allocator, GetCell/GetCellFlagged).
    internal Allocator GetCells() { return Context(); }

    internal ShapeCollection GetShapes() { return Sorting(); }

    // The sheet's page setup (ActiveCell(): the chart's for a chart sheet, else the sheet's own).
    internal PageSetup2 jwz() { return ActiveCell(); }

    internal PageSetup2 PageSetup() { return ActiveCell(); }
}

// The sheet list (WorkbookContext) under its callers' names.
internal partial class WorkbookContext
{
    internal Worksheet2 GetAt(int index) { return GetSheet(index); }

    // The compound file the workbook was read from (Root().Find/Contains).
    internal CompoundDocument2 GetStorage() { return GetCompoundDocument(); }

    internal Workbook2 Owner() { return workbook; }

    // The EXTERNSHEET table the formula tokens index (rgr()).
    internal SheetReferenceTable GetSheetReferences() { return rgr(); }

    // The running number of the regions the sheets' region lists make (RecordList8 counts it up and names the new
    // region with it).
    internal int rfg;

    // The cell formats: find-or-add of a cell's format, index returned (rhv().AddFormat), and the default cell format
    // (XF 15, which UpsertRecord compares a new format with).
    internal int rfl(CellFormat7 format) { return rhv().AddFormat(format); }

    internal CellFormat7 rhx() { return rhv()[15]; }

    internal int AddFormat(CellFormat7 format) { return rhv().AddFormat(format); }

    internal CellFormat7 GetFormat(int index) { return rhv().GetFormat(index); }

    internal Worksheet2 SheetAt(int index) { return GetSheet(index); }

    internal int ActiveSheetIndex() { return activeSheetIndex; }

    // The sheet of a name (sheet names compare without case, as SheetContext.UpdateRanges compares them), or null.
    internal Worksheet2 FindByName(string name)
    {
        foreach (Worksheet2 sheet in sheets)
        {
            if (string.Compare(sheet.SheetName(), name, true) == 0)
            {
                return sheet;
            }
        }
        return null;
    }

    internal Worksheet2 GetByName(string name) { return FindByName(name); }

    internal Worksheet2 FindWorksheet(string name) { return FindByName(name); }

    internal Worksheet2 FindSheet(string name) { return FindByName(name); }

    internal int GetSheetCount() { return Count; }

    // The own book's index in the linked-book list (rgu()), under the formula evaluators' name.
    internal int CurrentBookIndex() { return rgu(); }

    // The standard font's digit width and cell padding under the names of the column-width readers
    // (((width * 8 + padding) / 8 + 1) * 8).
    internal int MaxDigitWidth() { return GetMaxDigitWidth(); }

    internal int CharacterWidth() { return GetMaxDigitWidth(); }

    internal int CellPadding() { return GetPadding(); }

    // The active sheet and the first visible tab (WINDOW1 itabCur at offset 10, itabFirst at 12, as MellaRio.2 writes
    // them; SetActiveSheetIndex/rgr(int) set them).
    internal int rgt() { return activeSheetIndex; }

    internal int rhw() { return firstVisibleTab; }

    // The owner of the formula being parsed (a FormulaCell4 or a PivotCache2, or null): the parsers set it around a
    // parse (Workbook2.rcx/SetActiveFormula), the token encoders resolve names against it.
    private object formulaSource;

    internal void SetFormulaSource(object owner) { formulaSource = owner; }

    internal object GetFormulaSource() { return formulaSource; }

    internal object GetCurrentOwner() { return formulaSource; }

    internal object rfn() { return formulaSource; }

    // The sheet list itself, under the name the pivot writers give it after GetWorkbook().
    internal WorkbookContext GetContext() { return this; }
}

// The workbook (Workbook2.cs) under its callers' names: the sheet list's members (rgg the linked books, GetSheet) and
// the file-format test (adcb: the Excel 2007 grid, 16383 columns instead of 255, as IsPendingState()).
internal partial class Workbook2
{
    internal NameCollection rgg() { return sheets.rgg(); }

    internal Worksheet2 GetSheet(int index) { return sheets.GetSheet(index); }

    internal WorkbookContext GetBook() { return sheets; }

    // The workbook options (Document(); Options().Settings() is their number-format context).
    internal WorkbookOptions2 Options() { return options; }

    internal WorkbookContext GetContext() { return sheets; }

    // The owner of the formula being parsed, kept by the sheet list (WorkbookContext.GetFormulaSource()).
    internal void rcx(object owner) { sheets.SetFormulaSource(owner); }

    internal void SetActiveFormula(object owner) { sheets.SetFormulaSource(owner); }

    internal object rfn() { return sheets.GetFormulaSource(); }

    // More of the sheet list's members under the same names on the workbook (the formula decoders' EXTERNSHEET table,
    // defined names and sheets; the codec; the font metrics; the style lists; the cell formats).
    internal SheetReferenceTable rgr() { return sheets.rgr(); }

    internal NamedRangeCollection rft() { return sheets.rft(); }

    internal Worksheet2 rgm(int index) { return sheets.rgm(index); }

#if MELLARIO_FORMULACODEC_UNUSED // FormulaCodec's instance half (mellario.wpf.2.2.cs) is out, a repeat of CellFormulaCodec; called by no built file
    internal FormulaCodec GetFormulaCodec() { return sheets.GetFormulaCodec(); }
#endif

    internal int GetMaxDigitWidth() { return sheets.GetMaxDigitWidth(); }

    internal int GetVerticalDpi() { return sheets.GetVerticalDpi(); }

    // The vertical resolution under the names the row-height conversions give it (points * rdr() / 72 = pixels).
    internal int rdr() { return sheets.GetVerticalDpi(); }

    internal int DpiY() { return sheets.GetVerticalDpi(); }

    // The table styles (fhi(): the owner TableStyle is made over) under the names the table-style factories give them.
    internal NamedItemCollection3 GetTableStyles() { return fhi(); }

    internal NamedItemCollection3 GetStyleCollection() { return fhi(); }

    internal CellFormatRecords Formats() { return sheets.Formats(); }

    internal bool adcb() { return IsPendingState(); }

    // The package content index of the file the workbook was read from (contentIndex), as the .xlsb/.xlsx package
    // writer copies the unread parts from it.
    internal ContentIndex Original
    {
        get { return contentIndex; }
    }

    internal bool IsBiffFormat() { return !IsPendingState(); }

    internal bool IsLegacyFormat() { return !IsPendingState(); }

    // The sheet list under the formula evaluators' name, and the file's full path (FilePath()).
    internal WorkbookContext GetWorksheets() { return sheets; }

    internal string GetFullPath() { return FilePath(); }

    internal string FileName() { return FilePath(); }
}

// Written from its callers: the pivot tables of one sheet (Worksheet2.Colors2(), made with the sheet; each
// CellRangeScanner keeps it as Book). Its callers read the owning sheet as rob / Sheet / Worksheet / Parent / Owner
// and the tables by index as roc(i) / GetItem(i).
internal partial class PivotTableList : CollectionBase
{
    private Worksheet2 sheet;

    internal PivotTableList(Worksheet2 sheet)
    {
        this.sheet = sheet;
    }

    internal Worksheet2 rob
    {
        get { return sheet; }
    }

    internal Worksheet2 Sheet
    {
        get { return sheet; }
    }

    internal Worksheet2 Worksheet
    {
        get { return sheet; }
    }

    internal Worksheet2 Parent
    {
        get { return sheet; }
    }

    internal Worksheet2 Owner
    {
        get { return sheet; }
    }

    internal int Add(CellRangeScanner table)
    {
        return List.Add(table);
    }

    internal CellRangeScanner roc(int index)
    {
        return (CellRangeScanner)List[index];
    }

    internal CellRangeScanner GetItem(int index)
    {
        return (CellRangeScanner)List[index];
    }

    internal CellRangeScanner GetAt(int index)
    {
        return (CellRangeScanner)List[index];
    }

    internal CellRangeScanner ScannerAt(int index)
    {
        return (CellRangeScanner)List[index];
    }

    // roc(table): the readers add a table they made over this list (as WorkbookRecordParser calls Add).
    internal int roc(CellRangeScanner table)
    {
        return List.Add(table);
    }
}

// The chart's group list (GroupItemCollection.cs) under its callers' names: the group at an index (krn, ItemAt, GetAt,
// GetItem, GetGroup), the first enabled or disabled one (GetFirst/GetGroup(bool): FindFirst), get-or-make at an index
// and add (kro: AddNew/Add), and the chart that owns it.
internal partial class GroupItemCollection
{
    internal ChartOptions krn(int index) { return this[index]; }

    internal ChartOptions ItemAt(int index) { return this[index]; }

    internal ChartOptions GetAt(int index) { return this[index]; }

    internal ChartOptions GetItem(int index) { return this[index]; }

    internal ChartOptions GetGroup(int index) { return this[index]; }

    internal ChartOptions GetGroup(bool enabled) { return FindFirst(enabled); }

    internal ChartOptions GetFirst(bool enabled) { return FindFirst(enabled); }

    internal ChartOptions kro(int index) { return AddNew(index); }

    internal int kro(ChartOptions item) { return Add(item); }

    internal SheetContext GetContext() { return GetOwner(); }

    internal SheetContext krn() { return GetOwner(); }

    internal SheetContext GetSheetContext() { return GetOwner(); }
}

// The sheet's shape and region lists (Worksheet2.GetItems5/GetItems3/GetRecordItems/GetRecordList) under the names
// ShapeCollection and the region readers give their add, remove and item-at.
internal partial class ItemCollection5
{
    internal void Add(EmbeddedObject item) { AddItem(item); }

    internal void Remove(EmbeddedObject item) { RemoveItem(item); }
}

internal partial class ItemCollection3
{
    internal int Add(SheetRecord3 item) { return AddItem(item); }

    internal void Remove(SheetRecord3 item) { RemoveItem(item); }
}

internal partial class RecordCollection2
{
    internal int Add(PictureShape picture) { return AddItem(picture); }

    internal void Remove(PictureShape picture) { RemoveItem(picture); }

    internal PictureShape GetShape(int index) { return this[index]; }

    internal PictureShape GetItem(int index) { return this[index]; }
}

internal partial class RecordList8
{
    internal int Add(SheetRegion region) { return Append(region); }

    internal SheetRegion GetAt(int index) { return this[index]; }

    internal SheetRegion RegionAt(int index) { return this[index]; }

    internal SheetRegion GetRegion(int index) { return this[index]; }

    internal SheetRegion rpb(int index) { return this[index]; }

    internal CellFormat7 rpb(int row, int column) { return GetCell(row, column); }
}

// The package content index (ContentIndex.cs) under the names the package writer (SpreadsheetPackageWriter) gives its
// members: the project part path (ActivePath), the part pairs (Children), the source-package reader (ExportOptions),
// a folder link, the parts already read (ContainsName: not copied again), the merge of read entries.
internal partial class ContentIndex
{
    internal string ProjectPath
    {
        get { return ActivePath; }
        set { ActivePath = value; }
    }

    internal ArrayList FilePairs
    {
        get { return Children; }
    }

    internal EmbeddedStreamReader Reader
    {
        get { return ExportOptions; }
    }

    internal LinkInfo FindLink(string name) { return FindFolder(name); }

    internal bool IsGenerated(string name) { return ContainsName(name); }

    internal void AddEntries(ICollection entries) { MergeCollection(entries); }
}

// The sheet's cell store (Allocator.cs): the three-argument GetCell of the formula evaluators and list readers, which
// use the cell at once (so false makes it when missing), with GetCell(row, column)'s other flags.
internal partial class Allocator
{
    internal Cell GetCell(int row, int column, bool existingOnly)
    {
        return aeca.GetOrCreateCell(row, column, existingOnly, false, false);
    }
}
