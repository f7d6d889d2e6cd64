/*
 * Holds chart attribute values keyed by DmlChartAttrs in an ObjectResolver and seeds a default for
 * each key the constructor lists. GetValue and SetValue pass straight through to the resolver's
 * Resolve and Store, so callers read and write the same entries the constructor seeds. Values are
 * stored as object, so readers must cast back to the type that was stored, such as int for the
 * axis ids or an enum for Grouping.
 */
using System.Collections;

internal class AttributeStore {
    internal object GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs key) => values.Resolve(key);
    internal void SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs key, object value) => values.Store(key, value);
    /// <summary>
    /// Initialised at its declaration, so it already exists when the constructor body makes its
    /// SetValue calls.
    /// </summary>
    private readonly ObjectResolver values = new ObjectResolver();
    /// <summary>
    /// Seeds the defaults in a fixed order; this constructor gives no entry to any key it does not
    /// list. Numeric defaults are stored as boxed int, so GapWidth holds 150 as an int, and
    /// unboxing it straight to float would throw InvalidCastException.
    /// </summary>
    internal AttributeStore() {
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ, 0);
        // DLbls here and BandFmts further down are seeded with null rather than an object, so
        // readers must handle null for those two keys.
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DLbls, null);
        // Each constructor call creates new ElementConfig, ArrayList, ChartElement2 and array
        // instances, so two stores never share these mutable defaults.
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines, new ElementConfig());
        // Visibility flags are separate keys from the line configs, so DropLines and HiLowLines
        // hold a config even while their flag is false.
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsDropLinesVisible, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HiLowLines, new ElementConfig());
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsHiLowLinesVisible, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SerLines, new ElementConfig());
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, 150);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapWidth, 150);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Standard);
        // Series starts as an empty non-generic ArrayList, so its items come back as object and
        // must be cast.
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Series, new ArrayList());
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.VaryColors, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BarDir, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Shape.Box);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Overlap, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Bubble3D, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BubbleScale, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowNegBubbles, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SizeRepresents, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SizeRepresents.Area);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.FirstSliceAng, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HoleSize, 10);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowMarker, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Smooth, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.UpDownBars, new ChartElement2());
        // CustSplit defaults to an empty int array rather than null, so callers can loop over it
        // without a null check.
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.CustSplit, new int[] { });
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.OfPieType, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType.Pie);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SecondPieSize, 75);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitPos, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitType, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Auto);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.RadarStyle, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle.Standard);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ScatterStyle, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ScatterStyle.None);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BandFmts, null);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Wireframe, false); }
}
