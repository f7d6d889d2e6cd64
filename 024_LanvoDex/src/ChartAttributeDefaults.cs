/*
 * Holds one chart's attribute values in a HandlerHost, keyed by the integer value of each
 * DmlChartAttrs member, and fills it with starting values when an instance is built. Callers read
 * and overwrite entries through GetAttribute and SetAttribute. Both cast the enum to int, so a set
 * and a later get of the same member reach the same slot.
 */
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using SimpleTypes = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAttributeDefaults
{
    /// <summary>
    /// Created at field initialisation, so it already exists when the constructor calls
    /// SetupAttributes.
    /// </summary>
    private readonly HandlerHost m_attrs = new HandlerHost();

    /// <summary>
    /// Each reference-typed default (the AxisGroup objects, ArrayList, UpDownBarsFormat,
    /// BandFormats and the empty int array) is created anew here. Instances therefore never share
    /// these objects, and adding to one chart's series list leaves other charts untouched.
    /// </summary>
    private void SetupAttributes()
    {
        SetAttribute(DmlChartAttrs.AxIdX, (int)0);
        SetAttribute(DmlChartAttrs.AxIdY, (int)0);
        SetAttribute(DmlChartAttrs.AxIdZ, (int)0);
        // Data labels start as null rather than as an object, so readers of this member must
        // handle null.
        SetAttribute(DmlChartAttrs.DLbls, null);
        SetAttribute(DmlChartAttrs.DropLines, new AxisGroup());
        SetAttribute(DmlChartAttrs.IsDropLinesVisible, false);
        SetAttribute(DmlChartAttrs.HiLowLines, new AxisGroup());
        SetAttribute(DmlChartAttrs.IsHiLowLinesVisible, false);
        SetAttribute(DmlChartAttrs.SerLines, new AxisGroup());
        SetAttribute(DmlChartAttrs.GapDepth, 150);
        SetAttribute(DmlChartAttrs.GapWidth, 150);
        SetAttribute(DmlChartAttrs.Grouping, SimpleTypes.Grouping.Standard);
        SetAttribute(DmlChartAttrs.Series, new ArrayList());
        SetAttribute(DmlChartAttrs.VaryColors, false);
        SetAttribute(DmlChartAttrs.BarDir, SimpleTypes.BarDirection.Bar);
        SetAttribute(DmlChartAttrs.Shape, SimpleTypes.Shape.Box);
        SetAttribute(DmlChartAttrs.Overlap, (int)0);
        SetAttribute(DmlChartAttrs.Bubble3D, false);
        SetAttribute(DmlChartAttrs.BubbleScale, (int)0);
        SetAttribute(DmlChartAttrs.ShowNegBubbles, false);
        SetAttribute(DmlChartAttrs.SizeRepresents, SimpleTypes.SizeRepresents.Area);
        SetAttribute(DmlChartAttrs.FirstSliceAng, (int)0);
        SetAttribute(DmlChartAttrs.HoleSize, 10);
        SetAttribute(DmlChartAttrs.ShowMarker, false);
        SetAttribute(DmlChartAttrs.Smooth, false);
        SetAttribute(DmlChartAttrs.UpDownBars, new UpDownBarsFormat());
        SetAttribute(DmlChartAttrs.CustSplit, new int[0]);
        SetAttribute(DmlChartAttrs.OfPieType, SimpleTypes.OfPieType.Pie);
        SetAttribute(DmlChartAttrs.SecondPieSize, 75);
        // SplitPos starts as NaN. NaN compares unequal to itself, so code reading it must test
        // with double.IsNaN, not with ==.
        SetAttribute(DmlChartAttrs.SplitPos, (double)double.NaN);
        SetAttribute(DmlChartAttrs.SplitType, SimpleTypes.SplitType.Auto);
        SetAttribute(DmlChartAttrs.RadarStyle, SimpleTypes.RadarStyle.Standard);
        SetAttribute(DmlChartAttrs.ScatterStyle, SimpleTypes.ScatterStyle.None);
        SetAttribute(DmlChartAttrs.BandFmts, new BandFormats());
        SetAttribute(DmlChartAttrs.Wireframe, false);
    }

    internal object GetAttribute(DmlChartAttrs attr)
    {
        return this.m_attrs.GetValue((int)attr);
    }

    /// <summary>
    /// No type check is made here, so a reader must cast to the same type that was stored for that
    /// member.
    /// </summary>
    internal void SetAttribute(DmlChartAttrs attr, object value)
    {
        m_attrs.SetValue((int)attr, value);
    }

    internal ChartAttributeDefaults()
    {
        SetupAttributes();
    }
}
