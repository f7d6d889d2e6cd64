// Written from its callers (session 29, MR218): the chart data point, one point of a series (SheetCell) with its own data
// format (MS-XLS 2.4.74 DataFormat with xi = the point index yso, and the records after it, held by CellFormat12). The A
// chart code named it Region2, a second meaning of the cell range Region2 (Region2.cs); the B rendering
// (SheetXmlWriter2.3.2/.9.2, out) names it CellRecord2, a third meaning of that name, so it stands here under its own name.
// Its list is NodeList (ItemList2.cs, the B name of the list). Callers: NodeList (ctor, yso, yta(point), ytw), StyleFormat
// (Region targets: yta, yth, yti, ytf, ytg, the same members as the series' SetMerged/IsShrunk, ChartElement,
// ChartElementOrNull, FontBase, FontOrNull), the chart part writer SheetXmlWriter2 (.2 data points, .3/.4 data labels),
// the marker format ShapeFormat (Interior.cs) and the .xls reader BiffSheetReader.8 (out: yta(data format)).
// Not written: the data label ytt() (SheetXmlWriter2.3/.4), whose type AttributeSet is declared nowhere yet.
internal class SeriesPoint
{
    private SheetCell cell;

    internal int yso;

    private CellFormat12 format;

    private StyleFormat binding;

    internal SeriesPoint(SheetCell cell, int index)
    {
        this.cell = cell;
        this.yso = index;
    }

    internal SheetCell ysx()
    {
        return cell;
    }

    private CellFormat12 FormatOrCreate()
    {
        if (format == null)
        {
            format = new CellFormat12(this);
        }
        return format;
    }

    internal void yta(CellFormat12 value)
    {
        format = value;
    }

    internal void yta(SeriesPoint source)
    {
        if (source.format != null)
        {
            format = new CellFormat12(this);
            format.mwm(source.format);
        }
    }

    internal bool yta()
    {
        if (format == null)
        {
            return false;
        }
        return format.mxe();
    }

    internal void yta(bool value)
    {
        FormatOrCreate().mxf(value);
    }

    internal Animator yth()
    {
        return FormatOrCreate().mws();
    }

    internal Animator yti()
    {
        if (format == null)
        {
            return null;
        }
        return format.mwv();
    }

    internal StyleSource2 ytf()
    {
        return FormatOrCreate().mwt();
    }

    internal StyleSource2 ytg()
    {
        if (format == null)
        {
            return null;
        }
        return format.mwu();
    }

    internal ShapeFormat CellFormat()
    {
        return FormatOrCreate().mwx();
    }

    internal StyleFormat ytw()
    {
        if (binding == null)
        {
            binding = new StyleFormat(cell.SheetRows().Owner(), this, ConnectorKind.Region);
        }
        return binding;
    }
}
