// Written from its callers: the chart data format, the holder of one series', point's or chart group's
// formats (MS-XLS 2.4.74 DataFormat and the records after it: LineFormat, AreaFormat, MarkerFormat, PieFormat, SerFmt,
// Chart3DBarShape). The A chart code named it CellRecord2, a second meaning of the cell record CellRecord2
// (CellRecord2.cs); the B rendering (ShapeFormat.2.cs, out) names it CellFormat12. Callers: SheetCell (the series),
// ChartFormat (the chart group's default data format), the marker format ShapeFormat (Interior.cs); the .xls reader
// BiffSheetReader.8 (out) fills it record by record: mwt LineFormat, mwx MarkerFormat, mws AreaFormat, mwz PieFormat,
// mwv/mwp/mxf the SerFmt flags (smoothed line, 3-D bubbles, shadow), mwm the Chart3DBarShape.
// Not written (no caller tells what they do): mxh() (ChartFormat's Initialize after making the default data format) and
// MarkChanged(object) (the marker format's change notice; StyleSource2 calls it mwm((object)null)).
internal class CellFormat12
{
    private object owner;

    private StyleSource2 lineFormat;

    private Animator areaFormat;

    private ShapeFormat markerFormat;

    private IndecydaRel pieFormat;

    private bool smoothed;

    private bool smoothedSet;

    private bool bubbles3D;

    private bool bubbles3DSet;

    private bool shadow;

    private HorizontalAlignment3 barShape;

    internal bool mwf;

    internal CellFormat12(object owner)
    {
        this.owner = owner;
    }

    internal Worksheet2 ParentSheet()
    {
        if (owner is SheetCell)
        {
            return ((SheetCell)owner).SheetRows().Owner();
        }
        if (owner is ChartFormat)
        {
            return ((ChartFormat)owner).GetOwner().GetOwner();
        }
        if (owner is SeriesPoint)
        {
            return ((SeriesPoint)owner).ysx().SheetRows().Owner();
        }
        return null;
    }

    internal StyleSource2 mwt()
    {
        if (lineFormat == null)
        {
            lineFormat = new StyleSource2(ParentSheet(), this);
        }
        return lineFormat;
    }

    internal StyleSource2 mwu()
    {
        return lineFormat;
    }

    internal Animator mws()
    {
        if (areaFormat == null)
        {
            areaFormat = new Animator(ParentSheet(), this);
        }
        return areaFormat;
    }

    internal Animator mwv()
    {
        return areaFormat;
    }

    internal ShapeFormat mwx()
    {
        if (markerFormat == null)
        {
            markerFormat = new ShapeFormat(owner, this);
        }
        return markerFormat;
    }

    internal ShapeFormat mwy()
    {
        return markerFormat;
    }

    internal IndecydaRel mwz()
    {
        if (pieFormat == null)
        {
            pieFormat = new IndecydaRel();
        }
        return pieFormat;
    }

    internal IndecydaRel mww()
    {
        return pieFormat;
    }

    internal bool mxa()
    {
        return smoothed;
    }

    internal void mwv(bool value)
    {
        smoothed = value;
        smoothedSet = true;
    }

    internal bool mxb()
    {
        return smoothedSet;
    }

    internal bool mxc()
    {
        return bubbles3D;
    }

    internal void mwp(bool value)
    {
        bubbles3D = value;
        bubbles3DSet = true;
    }

    internal bool mxd()
    {
        return bubbles3DSet;
    }

    internal bool mxe()
    {
        return shadow;
    }

    internal void mxf(bool value)
    {
        shadow = value;
    }

    internal HorizontalAlignment3 mwq()
    {
        return barShape;
    }

    internal void mwo(HorizontalAlignment3 value)
    {
        barShape = value;
    }

    internal void mwm(HorizontalAlignment3 value)
    {
        barShape = value;
    }

    internal void mwm(CellFormat12 source)
    {
        if (source.lineFormat != null)
        {
            mwt().CopyFrom(source.lineFormat);
        }
        if (source.areaFormat != null)
        {
            mws().muq(source.areaFormat);
        }
        if (source.markerFormat != null)
        {
            mwx().CopyFrom(source.markerFormat);
        }
        if (source.pieFormat != null)
        {
            mwz().mxk(source.pieFormat.mxk());
        }
        smoothed = source.smoothed;
        smoothedSet = source.smoothedSet;
        bubbles3D = source.bubbles3D;
        bubbles3DSet = source.bubbles3DSet;
        shadow = source.shadow;
        barShape = source.barShape;
        mwf = source.mwf;
    }
}
