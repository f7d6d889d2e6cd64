/*
 * A chart value holding only a number: its kind is None, its label text is empty and HasValue
 * reports false, while Value still returns the stored float that CompareTo sorts by.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class UnlabeledChartValue : ChartValue
{
    private readonly float value;

    public UnlabeledChartValue(int order, float value) : base(order, DmlChartValueType.None)
    {
        this.value = value;
    }

    internal override string Text()
    {
        return "";
    }

    internal override float Value()
    {
        return value;
    }

    internal override bool HasValue()
    {
        return false;
    }
}
