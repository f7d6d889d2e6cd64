/*
 * Collects data points for one chart axis and derives its sorted entries, tick marks, bounds and
 * crossing position from them. A factory picks the subclass from the axis kind, and each subclass
 * supplies BuildTicks. Category, date and series axes keep every point by its index. Value axes
 * keep only the lowest and highest points. Entries and tick marks are built on first read and
 * cached, so all points must be added through WriteAxis or CopyEntriesTo before Entries,
 * TickMarks, Minimum or Maximum is first called.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal abstract class ChartAxis
{
    private float maximum;
    private bool hasMaximum;
    private float minimum;
    private bool hasMinimum;
    /// <summary>
    /// Both arrays stay null until first read and are never rebuilt after that.
    /// </summary>
    private DataPoint[] entries;
    private DataPoint[] tickMarks;

    internal readonly ChartAxis2 chart;

    protected abstract DataPoint[] BuildTicks(DataPoint[] points);

    /// <summary>
    /// A value of -1 means the entries have not been counted yet.
    /// </summary>
    private int currentIndex = -1;
    /// <summary>
    /// On value axes only keys 0 (lowest) and 1 (highest) are used; on other axes the key is the
    /// point's own index.
    /// </summary>
    private readonly RecordTable entryTable = new RecordTable();


    protected ChartAxis(ChartAxis2 axis)
    {
        chart = axis;
    }

    /// <summary>
    /// Any kind not listed falls back to a category axis.
    /// </summary>
    internal static ChartAxis Create(ChartAxis2 axis)
    {
        switch (axis.AxisKind())
        {
            case DmlChartAxisType.Value:
                return new AxisTickGenerator(axis);
            case DmlChartAxisType.Date:
                return new DateAxisScaler(axis);
            case DmlChartAxisType.Category:
            case DmlChartAxisType.Series:
                return new CategoryAxis(axis);
        }

        return new CategoryAxis(axis);
    }

    /// <summary>
    /// Adds the plus and minus error values after the series points, so that on value axes the
    /// bounds also cover error bars. A null format adds only the series points.
    /// </summary>
    internal void WriteAxis(DataPointList points, AxisFormat format, int count)
    {
        this.AddPoints(points, count);
        if (format == null)
            return;

        if (format.HasPlusValues())
            this.AddPoints(format.PlusValues(), count);
        if (format.HasMinusValues())
            this.AddPoints(format.MinusValues(), count);
    }

    /// <summary>
    /// On a value axis the target receives only the current lowest and highest points.
    /// </summary>
    internal void CopyEntriesTo(ChartAxis target)
    {
        foreach (DataPoint point in entryTable.GetValues())
            target.AddPoint(point);
    }

    private void AddPoints(DataPointList points, int count)
    {
        for (int index = 0; index < count; ++index)
            this.AddPoint(points.GetPoint(index));
    }

    /// <summary>
    /// A later point with the same index replaces the earlier one. On value axes a blank point is
    /// kept only while the table is empty. Ties keep the earlier point because the comparisons are
    /// strict. Example: values 3, -2 and 7 leave -2 in slot 0 and 7 in slot 1.
    /// </summary>
    private void AddPoint(DataPoint point)
    {
        if (point == null)
            return;
        switch (this.AxisType())
        {
            case DmlChartAxisType.Category:
            case DmlChartAxisType.Date:
            case DmlChartAxisType.Series:
                entryTable.SetItem(point.GetIndex(), point);
                return;
            case DmlChartAxisType.Value:
                break;
            default:
                return;
        }

        if (point.IsBlank() && entryTable.GetCount() > 0)
            return;

        DataPoint lowest = (DataPoint)entryTable.GetItem(0);
        if (lowest == null || point.GetValue() < lowest.GetValue())
            entryTable.SetItem(0, point);

        DataPoint highest = (DataPoint)entryTable.GetItem(1);
        if (highest == null || point.GetValue() > highest.GetValue())
            entryTable.SetItem(1, point);
    }

    /// <summary>
    /// An empty table returns an empty array without calling BuildTicks.
    /// </summary>
    private DataPoint[] BuildEntries()
    {
        if (entryTable.GetCount() <= 0)
            return new DataPoint[0];
        DataPoint[] points = new DataPoint[entryTable.GetCount()];
        int num = 0;
        foreach (DataPoint point in entryTable.GetValues())
            points[num++] = point;
        Array.Sort<DataPoint>(points);
        return this.BuildTicks(points);
    }

    /// <summary>
    /// Only date-style charts get one extra point past the last entry, or before the first when the
    /// orientation is reversed. In that case the copy is shifted by one to free slot 0. Example: 4
    /// points, not reversed, are copied to slots 0 to 3, and the new point goes in slot 4. The
    /// points array must be non-empty.
    /// </summary>
    protected DataPoint[] AddTick(DataPoint[] points)
    {
        DataPoint[] result = points;
        if (chart.IsDateAxis())
        {
            result = new DataPoint[points.Length + 1];
            points.CopyTo((Array)result, chart.IsReversedOrientation() ? 1 : 0);

            int index = chart.IsReversedOrientation() ? 0 : result.Length - 1;
            float value = GetBoundaryValue(points);
            bool flag = true;
            // For date axes, or when the first point is missing, the flag holds only when the
            // major and base time units match.
            if (this.AxisType() == DmlChartAxisType.Date || points[0].IsMissing())
                flag = chart.MajorTimeUnit() == chart.BaseTimeUnit();

            result[index] = new NumericSeriesItem(index, value, flag);
        }

        return result;
    }

    /// <summary>
    /// Steps one major unit past the end point, using 1 when no major unit is set, and steps
    /// backward when reversed. Example: the last value is 10 with no major unit, giving 11.
    /// Date-like points instead advance one base time unit on their OLE date.
    /// </summary>
    private float GetBoundaryValue(DataPoint[] points)
    {
        DataPoint point = chart.IsReversedOrientation() ? points[0] : points[points.Length - 1];

        float step;
        if (!double.IsNaN(chart.MajorUnit()))
        {
            step = (float)chart.MajorUnit();
        }
        else
        {
            step = 1f;
        }

        if (chart.IsReversedOrientation())
            step = -step;

        if (this.AxisType() == DmlChartAxisType.Date || (this.AxisType() == DmlChartAxisType.Category && point.IsMissing()))
        {
            DateTime date = DateAxisScaler.AddUnits(DateTime.FromOADate((double)point.GetValue()), 1.0, chart.BaseTimeUnit());
            return (float)date.ToOADate();
        }

        return point.GetValue() + step;
    }

    /// <summary>
    /// Date-like axes reuse the entries as ticks. Otherwise the step is the minor unit, or the gap
    /// between the first two entries divided by 2 (category) or 5 (other axes), and never less than
    /// a hundredth of that gap. Example: entries 0 and 10 on a value axis give step 2, count 5 and
    /// ticks 0, 2, 4, 6, 8, 10.
    /// </summary>
    private DataPoint[] BuildTickMarks()
    {
        DataPoint first = this.Entries()[0];
        if (this.AxisType() == DmlChartAxisType.Date || (this.AxisType() == DmlChartAxisType.Category && first.IsMissing()))
            return this.Entries();

        double step = chart.MinorUnit();
        double range = Math.Abs(this.Entries()[1].GetValue() - this.Entries()[0].GetValue());
        if (double.IsNaN(step))
            step = this.AxisType() == DmlChartAxisType.Category ? range / 2.0 : range / 5.0;
        if (step < range / 100.0)
            step = range / 100.0;

        int count = (int)Math.Round(this.Span() / step);
        DataPoint[] ticks = new DataPoint[count + 1];
        for (int index = 0; index <= count; ++index)
        {
            ticks[index] = new ChartNumericValue(index, this.Minimum() + step * index, chart.GetTitleText(), chart.GetScale());
        }

        return ticks;
    }

    /// <summary>
    /// A value axis crosses at 0 when its range spans zero, and otherwise at the end nearest zero.
    /// Example: -5..20 gives 0, 3..20 gives 3, and -8..-1 gives -1.
    /// </summary>
    private float GetAutoCrossing()
    {
        if (this.AxisType() == DmlChartAxisType.Category || this.AxisType() == DmlChartAxisType.Date)
            return this.Minimum();
        if (this.Maximum() <= 0.0f)
            return this.Maximum();
        return this.Minimum() >= 0.0f ? this.Minimum() : 0.0f;
    }

    /// <summary>
    /// Points added after this first call are not reflected.
    /// </summary>
    [SpecialName]
    internal DataPoint[] Entries()
    {
        if (this.entries == null)
            this.entries = this.BuildEntries();
        return this.entries;
    }

    [SpecialName]
    internal DataPoint[] TickMarks()
    {
        if (this.tickMarks == null)
            this.tickMarks = this.BuildTickMarks();
        return this.tickMarks;
    }

    [SpecialName]
    internal float Span()
    {
        return Math.Abs(this.Maximum() - this.Minimum());
    }

    /// <summary>
    /// An explicit maximum wins. Otherwise the last entry's value is used, or 0 when there are no
    /// entries.
    /// </summary>
    [SpecialName]
    internal float Maximum()
    {
        if (!this.hasMaximum)
            return this.Entries().Length >= 1 ? this.Entries()[this.Entries().Length - 1].GetValue() : this.maximum;
        return this.maximum;
    }

    [SpecialName]
    internal void SetMaximum(float value)
    {
        this.maximum = value;
        this.hasMaximum = true;
    }

    /// <summary>
    /// Mirrors Maximum, using the first entry.
    /// </summary>
    [SpecialName]
    internal float Minimum()
    {
        if (!this.hasMinimum)
            return this.Entries().Length >= 1 ? this.Entries()[0].GetValue() : this.minimum;
        return this.minimum;
    }

    [SpecialName]
    internal void SetMinimum(float value)
    {
        this.minimum = value;
        this.hasMinimum = true;
    }

    [SpecialName]
    internal bool HasEntries()
    {
        return this.entryTable.GetCount() > 0;
    }

    /// <summary>
    /// Counts the entries that have a value, once, and caches the result.
    /// </summary>
    [SpecialName]
    internal int CurrentIndex()
    {
        if (this.currentIndex < 0)
        {
            this.currentIndex = 0;
            foreach (DataPoint point in this.Entries())
            {
                if (point.HasValue())
                    ++this.currentIndex;
            }
        }

        return this.currentIndex;
    }

    /// <summary>
    /// Reads the cross axis's settings. Without an explicit crossing value it uses the Crosses
    /// choice. An explicit value on category or series axes is treated as 1-based. Example:
    /// CrossesAt 3 with a minimum of 0 gives 2.
    /// </summary>
    [SpecialName]
    internal float CrossesPosition()
    {
        if (MathHelper2.IsUndefined(this.chart.GetCrossAxis().CrossesAt()))
        {
            switch (this.chart.GetCrossAxis().Crosses())
            {
                case Crosses.Max:
                    return this.chart.ShapeProperties().Maximum();
                case Crosses.Min:
                    return this.chart.ShapeProperties().Minimum();
                default:
                    return this.GetAutoCrossing();
            }
        }

        switch (this.AxisType())
        {
            case DmlChartAxisType.Category:
            case DmlChartAxisType.Series:
                return (float)this.chart.GetCrossAxis().CrossesAt() + this.chart.ShapeProperties().Minimum() - 1.0f;
            default:
                return (float)this.chart.GetCrossAxis().CrossesAt();
        }
    }

    /// <summary>
    /// Labels sit at an end of the axis for High or Low, and otherwise follow the crossing
    /// position.
    /// </summary>
    [SpecialName]
    internal float LabelPosition()
    {
        switch (this.chart.GetCrossAxis().TickLabelPosition())
        {
            case TickLabelPosition.High:
                return this.Maximum();
            case TickLabelPosition.Low:
                return this.Minimum();
            default:
                return this.CrossesPosition();
        }
    }

    [SpecialName]
    private DmlChartAxisType AxisType()
    {
        return this.chart.AxisKind();
    }
}
