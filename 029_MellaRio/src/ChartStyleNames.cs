// Written from its callers: names the chart, sheet and style readers/writers give to members of ShapeColorFormat,
// ControlHost, CellFormat2, Worksheet2, WorkbookOptions2, SheetContext and Allocator (forwarders to their own members).

// The colour format (ColorFormat.cs). Its one-argument setters share one name by argument type (as FillColorSettings'
// armb(Color)/armb(int) in the same file): mxf(Color) the colour (the readers set the border colour or white),
// mxf(ShapeColorFormat) the copy (StyledCell2 copies a node's format into another); mxe() the colour, which the chart
// writers pass with the surface (GetSurface) and the fill information (mxi: ColorInfo, whose aygw() is the fill mode).
internal partial class ShapeColorFormat
{
    internal System.Drawing.Color mxe() { return Color(); }

    internal void mxf(System.Drawing.Color value) { Color(value); }

    internal void mxf(ShapeColorFormat source) { CopyFrom(source); }

    internal CellFormat2 mxi() { return ColorInfo(); }
}

// The walls/floor host (ControlHost.cs): mxq() its surface record (the twin writers pass pul().GetSurface() in the same
// place; WorksheetXmlParser sets its fill colour with aoko as it does on GetSurface()), mxs() its overlay (the member
// that follows GetSurface/SetSurface/CopyFrom in declaration order).
internal partial class ControlHost
{
    internal ElementRecord mxq() { return GetSurface(); }

    internal ChartItem mxs() { return GetOverlay(); }
}

// The fill information: aygw() the fill mode (callers compare it with FillKind.Solid, or cast it to int and test 0).
internal partial class CellFormat2
{
    internal FillKind aygw() { return GetMode(); }
}

// The sheet's workbook under the name the column-width, period and record code gives it (RecordParser2.3 assigns it to
// a Workbook2; CellRenderer.3 reads the workbook's fgr/fgq/fgg from it).
internal partial class Worksheet2
{
    internal Workbook2 xlv() { return Document(); }
}

// The 1904 date system flag under the name the callers pass as DateConverter.anfe(date, is1904)'s second argument.
internal partial class WorkbookOptions2
{
    internal bool abzi() { return isDate1904; }
}

// The chart under the names the chart-to-image renderer (EntryIndexer) gives it: Kind() its chart kind (switched on
// FunctionId.Macro/Module/Dialog, passed to IsFormType and ToColorCode(FunctionId)), TitleSource() the title if made
// (tested for null before Title(), which makes it), Parent() the sheet list, whose Workbook() the renderer keeps as
// its Workbook2 and passes to FillColorPalette(Workbook2).
internal partial class SheetContext
{
    internal FunctionId Kind() { return ChartKind; }

    internal TextBlock2 TitleSource() { return PeekTextBlock(); }

    internal WorkbookContext Parent() { return Workbook; }
}

// The sheet's page setup under the name the BIFF sheet reader (Reader.cs) gives it: the cell store's PageSetup2, which
// Worksheet2.ActiveCell() returns for a worksheet.
internal partial class Allocator
{
    internal PageSetup2 GetPageSetup() { return Comments(); }
}

// The BIFF sheet reader's name for the sheet's WSBOOL options (optionFlags, default 0x04C1 as MS-XLS WsBool: auto
// breaks, row sums below, column sums right, outline symbols).
internal partial class Worksheet2
{
    internal short WsBoolFlags
    {
        get { return optionFlags; }
        set { optionFlags = value; }
    }
}
