/*
 * Models a pie-of-pie chart on top of the pie model. It reports OfPieChart as its type, pins the
 * first slice angle at 0, and exposes the split, gap, second-pie size and series-line settings
 * stored in the chart's attribute table.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class OfPieChartModel : PieChartModel
{
    #region 属性

    internal override DmlChartType ChartType
    {
        get
        {
            return DmlChartType.OfPieChart;
        }
    }

    /// <summary>
    /// The setter discards its value, so FirstSliceAngle reads 0 whatever is assigned and the
    /// FirstSliceAng attribute is not touched here.
    /// </summary>
    internal override int FirstSliceAngle
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType OfPieType
    {
        get
        {
            return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType)GetAttributes().GetValue(DmlChartAttrs.OfPieType);
        }
        set
        {
            GetAttributes().SetValue(DmlChartAttrs.OfPieType, value);
        }
    }

    /// <summary>
    /// Value-type getters unbox the stored object, so an attribute holding null or another type
    /// throws instead of yielding a default.
    /// </summary>
    internal int GapWidth
    {
        get
        {
            return (int)GetAttributes().GetValue(DmlChartAttrs.GapWidth);
        }
        set
        {
            GetAttributes().SetValue(DmlChartAttrs.GapWidth, value);
        }
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType SplitType
    {
        get
        {
            return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType)GetAttributes().GetValue(DmlChartAttrs.SplitType);
        }
        set
        {
            GetAttributes().SetValue(DmlChartAttrs.SplitType, value);
        }
    }

    internal double SplitPos
    {
        get
        {
            return (double)GetAttributes().GetValue(DmlChartAttrs.SplitPos);
        }
        set
        {
            GetAttributes().SetValue(DmlChartAttrs.SplitPos, value);
        }
    }

    /// <summary>
    /// This is a reference cast, so a stored null comes back as null rather than throwing.
    /// </summary>
    internal int[] CustSplit
    {
        get
        {
            return (int[])GetAttributes().GetValue(DmlChartAttrs.CustSplit);
        }
        set
        {
            GetAttributes().SetValue(DmlChartAttrs.CustSplit, value);
        }
    }

    internal int SecondPieSize
    {
        get
        {
            return (int)GetAttributes().GetValue(DmlChartAttrs.SecondPieSize);
        }
        set
        {
            GetAttributes().SetValue(DmlChartAttrs.SecondPieSize, value);
        }
    }

    /// <summary>
    /// Read-only here; the value is stored under the SerLines attribute key.
    /// </summary>
    internal ElementConfig SeriesLines
    {
        get
        {
            return (ElementConfig)GetAttributes().GetValue(DmlChartAttrs.SerLines);
        }
    }

    #endregion
}
