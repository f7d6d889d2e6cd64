// Written from its callers: the chart data point, one point of a series (SheetCell) with its own data
// format (MS-XLS 2.4.74 DataFormat with xi = the point index yso, and the records after it, held by CellFormat12). The A
// chart code named it Region2, a second meaning of the cell range Region2 (Region2.cs); the B rendering
// (SheetXmlWriter2.3.2/.9.2, out) names it CellRecord2, a third meaning of that name, so it stands here under its own name.
// Its list is NodeList (ItemList2.cs, the B name of the list). Callers: NodeList (ctor, yso, yta(point), ytw), StyleFormat
// (Region targets: yta, yth, yti, ytf, ytg, the same members as the series' SetMerged/IsShrunk, ChartElement,
// ChartElementOrNull, FontBase, FontOrNull), the chart part writer SheetXmlWriter2 (.2 data points, .3/.4 data labels),
// the marker format ShapeFormat (Interior.cs) and the .xls reader BiffSheetReader.8 (out: yta(data format)).
// As the other rendering's TabState (Adapter/CurrentAdapter, ItemCount, FindAppearance): the
// data label yts()/ytt() (SheetXmlWriter2.3/.4; the .xls reader BiffSheetReader.8, out), the explosion RowSpan() and the
// marker format without creating it, ResolvedCellFormat() (SheetXmlWriter2.2). Not written: IsSkipped() (no member of
// the data format CellFormat12 tells which flag it reads).
internal class SeriesPoint
{
    private SheetCell cell;

    internal int yso;

    private CellFormat12 format;

    private StyleFormat binding;

    private AttributeSet label;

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

    // The point's explosion, else its series' (the other rendering's TabState.ItemCount; SheetCell.RowSpan).
    internal int RowSpan()
    {
        if (format != null && format.mww() != null)
        {
            return format.mww().mxk();
        }
        return cell.RowSpan();
    }

    internal ShapeFormat ResolvedCellFormat()
    {
        if (format == null)
        {
            return null;
        }
        return format.mwy();
    }

    internal ShapeFormat CellFormat()
    {
        return FormatOrCreate().mwx();
    }

    internal AttributeSet ytt()
    {
        return label;
    }

    // A new point label starts as a copy of its series' label, its flags not its own (they follow the series).
    internal AttributeSet yts()
    {
        if (label == null)
        {
            label = new AttributeSet(this, cell.SheetRows().Owner());
            if (cell.CommentsOrNull() != null)
            {
                label.abku(cell.Comments());
                label.abkj = false;
            }
        }
        return label;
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
