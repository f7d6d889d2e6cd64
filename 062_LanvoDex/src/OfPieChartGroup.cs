/*
 * Exposes the OfPie chart group's settings as getter and setter pairs over its attribute store.
 * Each pair reads and writes one DmlChartAttrs key and casts the stored object back to the
 * declared type on read. Setters store values without checking them. The first slice angle is
 * fixed at zero, and series lines are only readable here.
 */
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

class OfPieChartGroup : PieChartGroupBase
{
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart;
        }
    }

    /// <summary>
    /// Always reports 0 and discards assigned values, so setting a start angle on this group has no
    /// effect.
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

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType PieType()
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.OfPieType);
    }

    internal void PieType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType value)
    {
        Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.OfPieType, value);
    }

    internal int GapWidth()
    {
        // This is an unboxing cast, so a value stored as another numeric type, such as a long,
        // throws instead of converting.
        return (int)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapWidth);
    }

    internal void GapWidth(int value)
    {
        Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapWidth, value);
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType SplitMode()
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitType);
    }

    internal void SplitMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType value)
    {
        Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitType, value);
    }

    internal double SplitPosition()
    {
        // The stored value must be a boxed double. A boxed int here would throw on this cast.
        return (double)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitPos);
    }

    internal void SplitPosition(double value)
    {
        Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SplitPos, value);
    }

    internal int[] CustomSplits()
    {
        // A reference cast passes null through, so callers get null when no splits are stored.
        // They get whatever array GetValue yields otherwise.
        return (int[])Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.CustSplit);
    }

    internal void CustomSplits(int[] value)
    {
        Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.CustSplit, value);
    }

    internal int SecondPieSize()
    {
        return (int)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SecondPieSize);
    }

    internal void SecondPieSize(int value)
    {
        Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SecondPieSize, value);
    }

    /// <summary>
    /// Read-only through this class. There is no matching setter for the SerLines key.
    /// </summary>
    internal SeriesStyle SeriesLines()
    {
        return (SeriesStyle)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SerLines);
    }
}
