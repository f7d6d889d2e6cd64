/*
 * Stores one chart's drawing attributes in a single attribute map and seeds that map with default
 * values when the encoder is created. The constructor writes each default through the same setter
 * that callers use later, so later writes simply overwrite these seeded values. Attr_Get and
 * Attr_SetAttr only pass through to the map, so no value is checked or converted on the way in or
 * out.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System.Collections;
using SimpleTypes = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CalcChartDmlChartEncoder
{
    /// <summary>
    /// Holds the attribute values for this encoder instance alone; the constructor fills it before
    /// any caller can read it.
    /// </summary>
    private readonly ChartAttributeMap m_attrs = new ChartAttributeMap();
    internal CalcChartDmlChartEncoder()
    {
        // All three axis ids start at 0, before any real axis ids are assigned.
        this.Attr_SetAttr(DmlChartAttrs.AxIdX, 0);
        this.Attr_SetAttr(DmlChartAttrs.AxIdY, 0);
        this.Attr_SetAttr(DmlChartAttrs.AxIdZ, 0);

        // Data labels start as null, so a reader of this attribute must allow for no labels at
        // all.
        this.Attr_SetAttr(DmlChartAttrs.DLbls, null);

        // Drop lines and high-low lines get a style object up front, but their visibility flags
        // start false, so they are not meant to be drawn until a flag is turned on.
        this.Attr_SetAttr(DmlChartAttrs.DropLines, new SeriesStyle());
        this.Attr_SetAttr(DmlChartAttrs.IsDropLinesVisible, false);

        this.Attr_SetAttr(DmlChartAttrs.HiLowLines, new SeriesStyle());
        this.Attr_SetAttr(DmlChartAttrs.IsHiLowLinesVisible, false);

        this.Attr_SetAttr(DmlChartAttrs.SerLines, new SeriesStyle());

        // Gap depth and gap width both default to 150.
        this.Attr_SetAttr(DmlChartAttrs.GapDepth, 150);

        this.Attr_SetAttr(DmlChartAttrs.GapWidth, 150);

        this.Attr_SetAttr(DmlChartAttrs.Grouping, SimpleTypes.Grouping.Standard);

        // Each encoder gets its own new series list, so series added to one chart never appear in
        // another.
        this.Attr_SetAttr(DmlChartAttrs.Series, new ArrayList());

        this.Attr_SetAttr(DmlChartAttrs.VaryColors, false);

        this.Attr_SetAttr(DmlChartAttrs.BarDir, SimpleTypes.BarDirection.Bar);
        this.Attr_SetAttr(DmlChartAttrs.Shape, SimpleTypes.Shape.Box);
        this.Attr_SetAttr(DmlChartAttrs.Overlap, 0);

        this.Attr_SetAttr(DmlChartAttrs.Bubble3D, false);
        this.Attr_SetAttr(DmlChartAttrs.BubbleScale, 0);
        this.Attr_SetAttr(DmlChartAttrs.ShowNegBubbles, false);
        this.Attr_SetAttr(DmlChartAttrs.SizeRepresents, SimpleTypes.SizeRepresents.Area);

        this.Attr_SetAttr(DmlChartAttrs.FirstSliceAng, 0);
        this.Attr_SetAttr(DmlChartAttrs.HoleSize, 10);

        this.Attr_SetAttr(DmlChartAttrs.ShowMarker, false);
        this.Attr_SetAttr(DmlChartAttrs.Smooth, false);

        this.Attr_SetAttr(DmlChartAttrs.UpDownBars, new DmlUpDownBars());

        // Custom split starts as an empty array, not null, so code reading it can loop over it
        // without a null check.
        this.Attr_SetAttr(DmlChartAttrs.CustSplit, new int[0]);
        this.Attr_SetAttr(DmlChartAttrs.OfPieType, SimpleTypes.OfPieType.Pie);
        this.Attr_SetAttr(DmlChartAttrs.SecondPieSize, 75);
        this.Attr_SetAttr(DmlChartAttrs.SplitPos, 0);
        this.Attr_SetAttr(DmlChartAttrs.SplitType, SimpleTypes.SplitType.Auto);

        this.Attr_SetAttr(DmlChartAttrs.RadarStyle, SimpleTypes.RadarStyle.Standard);
        this.Attr_SetAttr(DmlChartAttrs.ScatterStyle, SimpleTypes.ScatterStyle.None);

        this.Attr_SetAttr(DmlChartAttrs.BandFmts, null);

        this.Attr_SetAttr(DmlChartAttrs.Wireframe, false);
    }

    internal object Attr_Get(DmlChartAttrs attr)
    {
        // Returns whatever the map holds for the attribute, unchanged.
        return this.m_attrs.GetAttr(attr);
    }

    internal void Attr_SetAttr(DmlChartAttrs attr, object val)
    {
        // Replaces any earlier value for the attribute, including one of the constructor defaults.
        this.m_attrs.SetAttr(attr, val);
    }
}
