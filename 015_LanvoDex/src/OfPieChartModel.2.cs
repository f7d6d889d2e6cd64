/*
 * Adds the of-pie settings to PieChartModel as typed accessors over the shared attribute store:
 * the pie type, gap width, split mode and position, custom split indices, second pie size and
 * series lines.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;




using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class OfPieChartModel :PieChartModel {
    internal override DmlChartType ChartType()
    {
        return DmlChartType.OfPieChart;
    }
    /// <summary>
    /// The first slice angle is fixed here: the getter always returns 0 and the setter discards its
    /// argument.
    /// </summary>
    internal override int FirstSliceAngle()
    {
        return 0;
    }
    internal override void FirstSliceAngle(int A_0)
    {
    }
    internal OfPieType PieType()
    {
        return (OfPieType)this.Attributes().Get(DmlChartAttrs.OfPieType);
    }
    /// <summary>
    /// This overload stores its argument under the OfPieType key that PieType reads, not as an
    /// angle.
    /// </summary>
    internal void FirstSliceAngle(OfPieType A_0)
	{
		Attributes().Set(DmlChartAttrs.OfPieType, A_0);
	}
    /// <summary>
    /// Getters cast the stored object directly, so each one needs its key already set with a value
    /// of the matching type.
    /// </summary>
    internal int GapWidth()
    {
        return (int)this.Attributes().Get(DmlChartAttrs.GapWidth);
    }
    internal void GapWidth(int A_0)
    {
        this.Attributes().Set(DmlChartAttrs.GapWidth, A_0);
    }
    internal SplitType SplitMode()
    {
        return (SplitType)this.Attributes().Get(DmlChartAttrs.SplitType);
    }
    internal void SplitMode(SplitType A_0)
    {
        this.Attributes().Set(DmlChartAttrs.SplitType, A_0);
    }
    internal double SplitPosition()
    {
        return (double)this.Attributes().Get(DmlChartAttrs.SplitPos);
    }
    internal void SplitPosition(double A_0)
    {
        this.Attributes().Set(DmlChartAttrs.SplitPos, A_0);
    }
    internal int[] CustomSplit()
    {
        return (int[])this.Attributes().Get(DmlChartAttrs.CustSplit);
    }
    internal void CustomSplit(int[] A_0)
    {
        this.Attributes().Set(DmlChartAttrs.CustSplit, A_0);
    }
    internal int SecondPieSize()
    {
        return (int)this.Attributes().Get(DmlChartAttrs.SecondPieSize);
    }
    internal void SecondPieSize(int A_0)
    {
        this.Attributes().Set(DmlChartAttrs.SecondPieSize, A_0);
    }
    internal ChartLines SeriesLines()
    {
        return (ChartLines)this.Attributes().Get(DmlChartAttrs.SerLines);
    }}
