/*
 * An AxisTick with a fixed float value and an empty label, never reversed, created with
 * DmlChartValueType.None; SpaceLayoutSpan is a span that only reports the Space type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ScaledChartValue : AxisTick
{
    private float value;

    private bool visible;

    /// <summary>
    /// Ticks made without the flag are visible.
    /// </summary>
    public ScaledChartValue(int index, float value) : this(index, value, true)
    {

    }

    public ScaledChartValue(int index, float value, bool visible) : base(index, DmlChartValueType.None)
    {
        this.value = value;
        this.visible = visible;
    }

    internal override string Label()
    {
        return "";
    }

    internal override float Value()
    {
        return value;
    }

    internal override bool IsReversed()
    {
        return false;
    }

    internal override bool IsVisible()
    {
        return visible;
    }
}
internal class SpaceLayoutSpan : BasicLayoutSpan
{
    public override BasicLayoutSpanType SpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
