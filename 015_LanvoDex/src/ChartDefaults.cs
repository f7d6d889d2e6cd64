/*
 * Holds one chart's default settings in a key-to-value map that the constructor fills with a
 * starting value for each key it lists. GetAttribute and SetAttribute both go through the map's
 * own lookup and store overloads, so they share that one map. Values are stored as object, so a
 * caller must cast back to the type put in here: int for the axis IDs and sizes, bool for flags,
 * SimpleTypes enums for styles, or the reference objects.
 */
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

class ChartDefaults
{
    /// <summary>
    /// The one store for all settings; readonly keeps the reference fixed, though entries can still
    /// be changed through SetAttribute.
    /// </summary>
    private readonly AttributeMap attributes = new AttributeMap();
    /// <summary>
    /// Reference-typed defaults (GdiObjectPair, ArrayList, LayoutOptions, int[0]) are created fresh
    /// here, so changing one instance's list or pair does not reach another instance.
    /// </summary>
    internal ChartDefaults()
    {
        SetAttribute(DmlChartAttrs.AxIdX, 0);
        SetAttribute(DmlChartAttrs.AxIdY, 0);
        SetAttribute(DmlChartAttrs.AxIdZ, 0);
        // Data labels start as null rather than an empty object, so readers of this key must
        // handle null.
        SetAttribute(DmlChartAttrs.DLbls, null);
        SetAttribute(DmlChartAttrs.DropLines, new GdiObjectPair());
        SetAttribute(DmlChartAttrs.IsDropLinesVisible, false);
        SetAttribute(DmlChartAttrs.HiLowLines, new GdiObjectPair());
        SetAttribute(DmlChartAttrs.IsHiLowLinesVisible, false);
        SetAttribute(DmlChartAttrs.SerLines, new GdiObjectPair());
        SetAttribute(DmlChartAttrs.GapDepth, 150);
        SetAttribute(DmlChartAttrs.GapWidth, 150);
        SetAttribute(DmlChartAttrs.Grouping, SimpleTypes.Grouping.Standard);
        // Series starts as an empty ArrayList that each instance owns and can add to.
        SetAttribute(DmlChartAttrs.Series, new ArrayList());
        SetAttribute(DmlChartAttrs.VaryColors, false);
        SetAttribute(DmlChartAttrs.BarDir, SimpleTypes.BarDirection.Bar);
        SetAttribute(DmlChartAttrs.Shape, SimpleTypes.Shape.Box);
        SetAttribute(DmlChartAttrs.Overlap, 0);

        SetAttribute(DmlChartAttrs.Bubble3D, false);
        SetAttribute(DmlChartAttrs.BubbleScale, 0);
        SetAttribute(DmlChartAttrs.ShowNegBubbles, false);
        SetAttribute(DmlChartAttrs.SizeRepresents, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents.Area);

        SetAttribute(DmlChartAttrs.FirstSliceAng, 0);
        SetAttribute(DmlChartAttrs.HoleSize, 10);

        SetAttribute(DmlChartAttrs.ShowMarker, false);
        SetAttribute(DmlChartAttrs.Smooth, false);
        SetAttribute(DmlChartAttrs.UpDownBars, new LayoutOptions());
        // An empty array, not null, so code can loop over custom split points without a null
        // check.
        SetAttribute(DmlChartAttrs.CustSplit, new int[0]);
        SetAttribute(DmlChartAttrs.OfPieType, SimpleTypes.OfPieType.Pie);
        SetAttribute(DmlChartAttrs.SecondPieSize, 75);
        SetAttribute(DmlChartAttrs.SplitPos, 0);
        SetAttribute(DmlChartAttrs.SplitType, SimpleTypes.SplitType.Auto);

        SetAttribute(DmlChartAttrs.RadarStyle, SimpleTypes.RadarStyle.Standard);
        SetAttribute(DmlChartAttrs.ScatterStyle, SimpleTypes.ScatterStyle.None);

        // Like DLbls, band formats start as null.
        SetAttribute(DmlChartAttrs.BandFmts, null);
        SetAttribute(DmlChartAttrs.Wireframe, false);
    }
    /// <summary>
    /// Returns what the map's lookup gives for the key; the result must be cast by the caller.
    /// </summary>
    internal object GetAttribute(DmlChartAttrs key)
    {
        return this.attributes.__n6b86b273ff34fce19d6b804e(key);
    }
    internal void SetAttribute(DmlChartAttrs key, object value)
    {
        this.attributes.__n6b86b273ff34fce19d6b804e(key, value);
    }
}
