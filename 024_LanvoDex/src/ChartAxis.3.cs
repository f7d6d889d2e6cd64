/*
 * Gathers data points from chart series into an index map, then builds sorted ticks, gridlines,
 * axis bounds and the crossing position from them, computing each on first use. Category, date and
 * series axes key points by their index, while value axes keep only two slots: slot 0 for the
 * lowest point and slot 1 for the highest. Ticks are cached once built, so TraverseTicks or
 * CopyTicksTo must run before Ticks, GridLines, Min, Max or Span is first read. Subclasses supply
 * AdjustTicks, and CreateFor picks the subclass from the axis type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;


internal abstract class ChartAxis
{
    internal readonly AxisModel Chart;

    private readonly IndexMap points;

    /// <summary>
    /// -1 means the visible ticks have not been counted yet; AdvanceTickCursor fills it in once.
    /// </summary>
    private int visibleCount = -1;

    private float max;

    /// <summary>
    /// Set by SetMax; while false, Max falls back to the last sorted tick.
    /// </summary>
    private bool hasMax;

    private float min;

    private bool hasMin;

    private DataPoint[] ticks;

    private DataPoint[] gridLines;

    /// <summary>
    /// The first call fixes the tick array, and points added afterwards are not reflected in it.
    /// </summary>
    internal DataPoint[] Ticks()
    {
        if (ticks == null)
        {
            ticks = BuildTicks();
        }
        return ticks;
    }

    internal DataPoint[] GridLines()
    {
        if (gridLines == null)
        {
            gridLines = BuildGridLines();
        }
        return gridLines;
    }

    internal float Span()
    {
        return Math.Abs(Max() - Min());
    }

    internal float Max()
    {
        if (hasMax)
        {
            return max;
        }
        // Without an explicit maximum and with no ticks at all, the axis reports 0.
        if (Ticks().Length >= 1)
        {
            return Ticks()[Ticks().Length - 1].Value();
        }
        return 0f;
    }

    internal void SetMax(float A_0)
    {
        max = A_0;
        hasMax = true;
    }

    internal float Min()
    {
        if (hasMin)
        {
            return min;
        }
        if (Ticks().Length >= 1)
        {
            return Ticks()[0].Value();
        }
        return 0f;
    }

    internal void SetMin(float A_0)
    {
        min = A_0;
        hasMin = true;
    }

    internal bool HasTicks()
    {
        return points.Count() > 0;
    }

    /// <summary>
    /// Counts the ticks not marked excluded on the first call and returns that cached count on
    /// every later call.
    /// </summary>
    internal int AdvanceTickCursor()
    {
        if (visibleCount < 0)
        {
            visibleCount = 0;
            DataPoint[] array = Ticks();
            foreach (DataPoint point in array)
            {
                if (!point.IsExcluded())
                {
                    visibleCount++;
                }
            }
        }
        return visibleCount;
    }

    internal float CrossValue()
    {
        // With no explicit crossing value, the cross mode decides: Max or Min of the other axis,
        // or otherwise the automatic rule.
        if (ByteConverter.IsUndefined(Chart.Options().CrossesAt()))
        {
            Crosses crosses = Chart.Options().CrossMode();
            if (crosses == Crosses.Max)
            {
                return Chart.CrossAxis().Max();
            }
            if (crosses == Crosses.Min)
            {
                return Chart.CrossAxis().Min();
            }
            return AutoCrossValue();
        }
        switch (AxisType())
        {
        case DmlChartAxisType.Category:
        case DmlChartAxisType.Series:
            // For category and series axes the crossing value counts positions from the other
            // axis's minimum, so crossesAt 3 with a minimum of 0 gives 2.
            return (float)Chart.Options().CrossesAt() + Chart.CrossAxis().Min() - 1f;
        }
        return (float)Chart.Options().CrossesAt();
    }

    internal float LabelOffset()
    {
        // High labels sit at Max and Low labels at Min; any other position puts them where the
        // axes cross.
        switch (Chart.Options().LabelPosition())
        {
        case TickLabelPosition.High:
            return Max();
        case TickLabelPosition.Low:
            return Min();
        default:
            return CrossValue();
        }
    }

    private DmlChartAxisType AxisType()
    {
        return Chart.GetAxisType();
    }

    protected abstract DataPoint[] AdjustTicks(DataPoint[] A_0);

    protected ChartAxis(AxisModel A_0)
    {
        points = new IndexMap();
        Chart = A_0;
    }

    internal static ChartAxis CreateFor(AxisModel A_0)
    {
        // Any axis type not listed falls back to a category axis.
        return A_0.GetAxisType() switch
        {
            DmlChartAxisType.Category => new CategoryAxis(A_0), 
            DmlChartAxisType.Date => new DateAxisHelper(A_0), 
            DmlChartAxisType.Series => new CategoryAxis(A_0), 
            DmlChartAxisType.Value => new AxisTickGenerator(A_0), 
            _ => new CategoryAxis(A_0), 
        };
    }

    /// <summary>
    /// Reads points 0 to A_2-1 from the series and from each included error-bar series, so error
    /// bars can widen the range.
    /// </summary>
    internal void TraverseTicks(DataSeries A_0, ErrorBarSettings A_1, int A_2)
    {
        AddSeries(A_0, A_2);
        if (A_1 != null)
        {
            if (A_1.IncludesPlus())
            {
                AddSeries(A_1.PlusSeries(), A_2);
            }
            if (A_1.IncludesMinus())
            {
                AddSeries(A_1.MinusSeries(), A_2);
            }
        }
    }

    internal void CopyTicksTo(ChartAxis A_0)
    {
        foreach (DataPoint item in points.Values())
        {
            A_0.AddPoint(item);
        }
    }

    private void AddSeries(DataSeries A_0, int A_1)
    {
        for (int i = 0; i < A_1; i++)
        {
            AddPoint(A_0.GetPoint(i));
        }
    }

    private void AddPoint(DataPoint A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        // Category, date and series points are stored by index, so a later point with the same
        // index replaces the earlier one.
        DmlChartAxisType dmlChartAxisType = AxisType();
        switch (dmlChartAxisType)
        {
        case DmlChartAxisType.Category:
        case DmlChartAxisType.Date:
        case DmlChartAxisType.Series:
            points.Set(A_0.Index(), A_0);
            return;
        case DmlChartAxisType.Value:
            break;
        default:
            return;
        }
        // An empty point is dropped once anything is stored, but the very first point is kept even
        // if it is empty.
        if (A_0.IsEmpty() && points.Count() > 0)
        {
            return;
        }
        // Value axes track only the extremes; for values 5, 2, 9 both slots first hold 5, then
        // slot 0 becomes 2 and slot 1 becomes 9. Ties keep the earlier point.
        DataPoint low = (DataPoint)points.Get(0);
        if (low == null || A_0.Value() < low.Value())
        {
            points.Set(0, A_0);
        }
        DataPoint high = (DataPoint)points.Get(1);
        if (high == null || A_0.Value() > high.Value())
        {
            points.Set(1, A_0);
        }
    }

    private DataPoint[] BuildTicks()
    {
        if (points.Count() > 0)
        {
            DataPoint[] array = new DataPoint[points.Count()];
            int num = 0;
            foreach (DataPoint item in points.Values())
            {
                array[num++] = item;
            }
            // Sorting relies on DataPoint's own ordering before subclasses adjust the ticks.
            Array.Sort(array);
            return AdjustTicks(array);
        }
        return new DataPoint[0];
    }

    protected DataPoint[] ExtendTicks(DataPoint[] A_0)
    {
        DataPoint[] array = A_0;
        // When the axis crosses between categories, one extra tick is added after the last tick,
        // or before the first when the axis is reversed.
        if (Chart.CrossBetween())
        {
            array = new DataPoint[A_0.Length + 1];
            A_0.CopyTo(array, Chart.IsReversed() ? 1 : 0);
            int index = Chart.IsReversed() ? 0 : array.Length - 1;
            float value = ExtraTickValue(A_0);
            bool flag = true;
            if (AxisType() == DmlChartAxisType.Date || A_0[0].HasValidFormat())
            {
                // For date-formatted ticks, the new tick's flag is true only when the base and
                // major time units match.
                flag = Chart.BaseTimeUnit() == Chart.MajorTimeUnit();
            }
            array[index] = new ValueElement(index, value, flag);
        }
        return array;
    }

    private float ExtraTickValue(DataPoint[] A_0)
    {
        DataPoint point;
        float num;
        if (Chart.IsReversed())
        {
            point = A_0[0];
        }
        else
        {
            point = A_0[A_0.Length - 1];
        }
        // With no tick offset set, the step is 1; when reversed it is negated, so a reversed first
        // value of 4 yields 3.
        num = double.IsNaN(Chart.TickOffset()) ? 1f : (float)Chart.TickOffset();
        if (Chart.IsReversed())
        {
            num = -num;
        }
        if (AxisType() == DmlChartAxisType.Date || (AxisType() == DmlChartAxisType.Category && point.HasValidFormat()))
        {
            // Date values are OLE Automation dates, so the extra tick lies one major time unit
            // past the edge tick.
            return (float)DateAxisHelper.AddUnits(DateTime.FromOADate(point.Value()), 1.0, Chart.MajorTimeUnit()).ToOADate();
        }
        return point.Value() + num;
    }

    private DataPoint[] BuildGridLines()
    {
        DataPoint first = Ticks()[0];
        // Date axes, and category axes whose values are dates, reuse the ticks as gridlines.
        if (AxisType() == DmlChartAxisType.Date)
        {
            return Ticks();
        }
        if (AxisType() == DmlChartAxisType.Category && first.HasValidFormat())
        {
            return Ticks();
        }
        double num = Chart.MajorUnit();
        // This reads the first two ticks, so at least two ticks must exist here.
        double num2 = Math.Abs(Ticks()[1].Value() - Ticks()[0].Value());
        if (double.IsNaN(num))
        {
            // Without a major unit, the step is half the first tick gap for category axes and a
            // fifth of it for value axes.
            num = ((AxisType() == DmlChartAxisType.Category) ? (num2 / 2.0) : (num2 / 5.0));
        }
        if (num < num2 / 100.0)
        {
            num = num2 / 100.0;
        }
        // With Min 0, Max 10 and a step of 2, this gives 5 intervals and 6 gridlines at 0, 2, 4,
        // 6, 8 and 10.
        int num3 = (int)Math.Round(Span() / num);
        DataPoint[] array = new DataPoint[num3 + 1];
        for (int i = 0; i <= num3; i++)
        {
            array[i] = new NumericChartValue(i, Min() + num * i, Chart.NumberFormat(), Chart.IsSourceLinked());
        }
        return array;
    }

    private float AutoCrossValue()
    {
        if (AxisType() == DmlChartAxisType.Category)
        {
            return Min();
        }
        if (AxisType() == DmlChartAxisType.Date)
        {
            return Min();
        }
        // A value axis crosses at zero when its range spans zero, otherwise at the end nearest
        // zero: -3 to 7 gives 0, 2 to 8 gives 2.
        if (Max() <= 0f)
        {
            return Max();
        }
        if (Min() >= 0f)
        {
            return Min();
        }
        return 0f;
    }
}
