// Rest of SheetContext (the chart model, SheetContext.cs), written from its callers: the names the chart readers, writers
// and renderer give to its sheet-properties flags (MS-XLS ShtProps), how blank cells are plotted, its dirty state, and
// its shapes, series, chart groups and legend.
internal partial class SheetContext
{
    // The sheet-properties flags byte (Flags: bit 1 series laid out by hand, 2 plot visible only, 4 not sized with the window,
    // 8 and 16 the plot area laid out by hand): ChartAnchorRecord sets 8 and 16 when it reads a manual plot-area layout,
    // the ShtProps record (ReadFrom) takes it as its options and stores them back.
    internal byte GetFlags() { return Flags; }

    internal void SetFlags(byte value) { Flags = value; }

    internal int GetOptions() { return Flags; }

    internal void SetOptions(byte value) { Flags = value; }

    // Plot visible cells only (bit 2 of the flags, the accessor IsWindowProtected): the XML chart reader clears it when a
    // chart starts and sets it from its element; the renderer skips hidden points when it is set.
    internal void ptu(bool value) { IsWindowProtected = value; }

    internal bool PlotVisibleOnly() { return IsWindowProtected; }

    // How blank cells are plotted (AlignKind: gap, zero, interpolated), as DisplayBlanksAs().
    internal AlignKind GetBlankDisplay() { return AlignKind; }

    // The dirty state SetDirty sets (the XML chart writer clears it when the part is written).
    internal bool IsDirty() { return isDirty; }

    // The chart's drawing shapes (made on first use, as the sheet's GetShapes() is Sorting()), its series list
    // (RecordList5: the series formula references) and its chart groups (GroupItemCollection of ChartOptions).
    internal ShapeCollection GetShapes() { return Shapes; }

    internal RecordList5 GetSeries() { return Records; }

    internal GroupItemCollection GetItems() { return GroupItems; }

    // The legend (BinaryPart) its entry list (PageCollection) makes its entries (CellRef(BinaryPart, level)) over.
    internal BinaryPart GetDocument() { return BinaryPart; }

    // The tab color of the chart's sheet (Worksheet2.TabColor()), which the sheet-properties records write (MS-XLSB
    // BrtWsProp and BrtCsProp brtcolorTab).
    internal System.Drawing.Color jsy() { return Worksheet.TabColor(); }

    // Image export under the group shape renderer's name (the chart saved as an EMF and drawn as a picture), as
    // SaveToImage/ToImage/SaveTo (another SheetContext partial).
    internal void Save(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format) { SaveToStream(stream, format); }
}
