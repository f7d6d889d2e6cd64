/*
 * Holds three small rendering helpers: a bounds adjuster that enlarges one builder value, a chart
 * point with no value, and a layout span of type Space.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

class BoundsExpander : BoundsAdjuster
{
    public override ActionValue Adjust(ActionValue value)
    {
        BoundsBuilder builder = new BoundsBuilder(value);
        // Adds jfo().aizm() to the value read by ajst() and stores it back; the returned
        // ActionValue keeps value.abih().
        builder.ajst(builder.ajst() + jfo().aizm());
        return new ActionValue(value.abih(), builder.ajsr());
    }

    /// <summary>
    /// The class has no fields, so a fresh instance is a complete copy.
    /// </summary>
    protected override BoundsAdjuster CreateCopy()
    {
        return new BoundsExpander();
    }
}

class ScaledChartSeries : DataPoint
{
    float spacing;
    bool visible;

    public ScaledChartSeries(int index, float spacing)
        : this(index, spacing, true)
    {
    }

    /// <summary>
    /// With DmlChartValueType.None, an empty label and HasValue false, the point contributes only
    /// its spacing and visibility.
    /// </summary>
    public ScaledChartSeries(int index, float spacing, bool visible) : base(index, DmlChartValueType.None)
    {
        this.spacing = spacing;
        this.visible = visible;
    }

    internal override string Label()
    {
        return "";
    }

    internal override float Spacing()
    {
        return spacing;
    }

    internal override bool HasValue()
    {
        return false;
    }

    internal override bool IsVisible()
    {
        return visible;
    }
}

class SpaceLayoutSpan : SpanLayoutBase
{
    public override BasicLayoutSpanType SpanType()
    {
        return BasicLayoutSpanType.Space;
    }
}
