/*
 * Holds one chart series' data points in an IndexMap keyed by each point's waf, along with a value
 * type, a fixed flag, a destination string and a position. Normalize turns a numeric series into a
 * string series by copying each point into a ChartPoint. CompactValues renumbers the first
 * Position slots and drops points whose wai is NaN.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartValueSeries
{
    private readonly bool isFixed;
    private string destination;
    private DmlChartValueType valueType;
    private IndexMap values;
    private int position;

    public ChartValueSeries(DmlChartValueType valueType, bool isFixed)
    {
        this.valueType = valueType;
        this.isFixed = isFixed;
        values = new IndexMap();
    }

    public IndexMap Values
    {
        get { return values; }
    }

    public string Destination
    {
        get { return destination; }
        // An assignment is kept only if BitFlags.aawg accepts it and aawb matches neither
        // "General" nor "@"; otherwise the earlier value stays.
        set
        {
            if (BitFlags.aawg(value) && !BitFlags.aawb(value, "General") && !BitFlags.aawb(value, "@"))
            {
                destination = value;
            }
        }
    }

    public bool IsFixed
    {
        get { return isFixed; }
    }

    public DmlChartValueType ValueType
    {
        get { return valueType; }
    }

    public int Count
    {
        get { return values.aocb; }
    }

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public void AddItem(DataPoint point)
    {
        if (point != null)
        {
            values.aoby(point.waf, point);
        }
    }

    internal void Normalize()
    {
        // Non-numeric series are left unchanged; the rebuilt map keeps every original key.
        if (valueType == DmlChartValueType.Numeric)
        {
            valueType = DmlChartValueType.String;
            IndexMap converted = new IndexMap();
            IndexMap.kk entry = values.aobz;
            while (entry.aocf())
            {
                DataPoint point = (DataPoint)entry.aock;
                DataPoint copy = new ChartPoint(point.waf, point.yqd, point.wah);
                converted.aoby(entry.aocj, copy);
            }

            values = converted;
        }
    }

    internal void CompactValues()
    {
        IndexMap compacted = new IndexMap();
        int next = 0;
        // Empty slots still advance next, but NaN points do not. With Position 4 and slots A(1),
        // B(NaN), null, D(2), A lands at 0 and D at 2, and Position becomes 3. Slots at or past
        // Position are dropped.
        for (int index = 0; index < Position; index++)
        {
            if (values[index] != null && float.IsNaN(((DataPoint)values[index]).wai))
            {
                continue;
            }

            if (values[index] != null)
            {
                compacted.aoby(next, values[index]);
            }

            next++;
        }

        Position = next;
        values = compacted;
    }
}
