/*
 * Holds a chart's attributes as values keyed by DmlChartAttrs in one AttributeBag. The constructor
 * seeds a default for each key it lists, and GetAttribute and SetAttribute pass straight through
 * to the bag, so callers read back these typed defaults until they overwrite them.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// The helper class that contains the attributes of a chart.
/// </summary>
internal class ChartAttributeStore
{
    /// <summary>
    /// Shared by the constructor and both accessors; values are stored as Object, so ints, bools
    /// and enums are boxed.
    /// </summary>
    private readonly AttributeBag _map = new AttributeBag();

    /// <summary>
    /// Constructor.
    /// </summary>
    internal ChartAttributeStore()
    {
        SetAttribute(DmlChartAttrs.AxIdX, 0);
        SetAttribute(DmlChartAttrs.AxIdY, 0);
        SetAttribute(DmlChartAttrs.AxIdZ, 0);
        // DLbls and BandFmts (below) are seeded as null, so code reading them must handle null
        // rather than expect an object.
        SetAttribute(DmlChartAttrs.DLbls, null);
        // Each store creates its own ChartLines, ArrayList, UpDownBars and int array, so changing
        // these objects on one chart never touches another chart's defaults.
        SetAttribute(DmlChartAttrs.DropLines, new ChartLines());
        SetAttribute(DmlChartAttrs.IsDropLinesVisible, false);
        SetAttribute(DmlChartAttrs.HiLowLines, new ChartLines());
        SetAttribute(DmlChartAttrs.IsHiLowLinesVisible, false);
        SetAttribute(DmlChartAttrs.SerLines, new ChartLines());
        // GetAttribute returns these as boxed ints: (int)GetAttribute(DmlChartAttrs.GapWidth)
        // yields 150, while unboxing it straight to long or double throws InvalidCastException.
        SetAttribute(DmlChartAttrs.GapDepth, 150);
        SetAttribute(DmlChartAttrs.GapWidth, 150);
        SetAttribute(DmlChartAttrs.Grouping, Grouping.Standard);
        SetAttribute(DmlChartAttrs.Series, new ArrayList());
        SetAttribute(DmlChartAttrs.VaryColors, false);
        SetAttribute(DmlChartAttrs.BarDir, BarDirection.Bar);
        SetAttribute(DmlChartAttrs.Shape, Shape.Box);
        SetAttribute(DmlChartAttrs.Overlap, 0);
        SetAttribute(DmlChartAttrs.Bubble3D, false);
        SetAttribute(DmlChartAttrs.BubbleScale, 0);
        SetAttribute(DmlChartAttrs.ShowNegBubbles, false);
        SetAttribute(DmlChartAttrs.SizeRepresents, SizeRepresents.Area);
        SetAttribute(DmlChartAttrs.FirstSliceAng, 0);
        SetAttribute(DmlChartAttrs.HoleSize, 10);
        SetAttribute(DmlChartAttrs.ShowMarker, false);
        SetAttribute(DmlChartAttrs.Smooth, false);
        SetAttribute(DmlChartAttrs.UpDownBars, new UpDownBars());
        // An empty int array, not null, so readers can take Length 0 without a null check.
        SetAttribute(DmlChartAttrs.CustSplit, new int[] { });
        SetAttribute(DmlChartAttrs.OfPieType, OfPieType.Pie);
        SetAttribute(DmlChartAttrs.SecondPieSize, 75);
        SetAttribute(DmlChartAttrs.SplitPos, 0);
        SetAttribute(DmlChartAttrs.SplitType, SplitType.Auto);
        SetAttribute(DmlChartAttrs.RadarStyle, RadarStyle.Standard);
        SetAttribute(DmlChartAttrs.ScatterStyle, ScatterStyle.None);
        SetAttribute(DmlChartAttrs.BandFmts, null);
        SetAttribute(DmlChartAttrs.Wireframe, false);
    }

    /// <summary>
    /// Returns an attribute of the chart.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    internal Object GetAttribute(DmlChartAttrs key)
    {
        return _map.Get(key);
    }

    /// <summary>
    /// Adds a certain attribute and value to a chart.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    internal void SetAttribute(DmlChartAttrs key, Object value)
    {
        _map.Set(key, value);
    }
}
