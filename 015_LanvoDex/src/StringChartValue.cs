/*
 * Wraps a text category as a chart data point that is never empty.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class StringChartValue : DataPoint2
{
    private readonly string label;

    public StringChartValue(int rank, string text)
        : base(rank, DmlChartValueType.String)
    {
        label = text;
    }

    internal override string GetLabel()
    {
        return label;
    }

    internal override float Value
    {
        // The position is 1-based: rank 0 gives 1 and rank 4 gives 5.
        get { return Rank + 1; }
    }

    internal override bool IsEmpty()
    {
        return false;
    }
}
