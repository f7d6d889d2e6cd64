/*
 * Models one chart axis: its settings live in a keyed attribute bag, and from the data ticks fed
 * to it the axis derives the tick scale used to place values, gridlines and labels. Callers first
 * hand it the axis collection, plot bounds and render context through Axes, PlotBounds and
 * Context, then push ticks through PopulateTicks. The first read of SortedTicks, MinValue,
 * MaxValue or Length builds the scale and caches it. Value axes get a rounded scale whose step is
 * widened, unless a major unit is set, until the measured labels fit the plot. Date axes step
 * through calendar units, and category or date axes that cross between categories gain one extra
 * end tick. Crossing and label positions are then worked out from the settings of the axis named
 * by CrossAxisId.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAxis : ChartObject
{
    /// <summary>
    /// Fixed amount added to the label spacing in MeasureLabels before the total is compared with
    /// the plot length.
    /// </summary>
    private const float LabelSpacing = 153000f;

    /// <summary>
    /// Collected ticks. Category, date and series axes key each tick by its Key, so a repeated key
    /// replaces the earlier tick. Value axes use only keys 0 and 1, holding the smallest and
    /// largest tick seen.
    /// </summary>
    private readonly Hashtable ticks = new Hashtable();

    /// <summary>
    /// Backing store for every axis setting: each property reads and writes one DmlChartAxisAttr
    /// slot. The Scaling, ShapeProperties and TextProperties getters fill their slot with a new
    /// default object on first read.
    /// </summary>
    private readonly AttributeBag attributes;

    private readonly DmlChartAxisType axisType;

    /// <summary>
    /// Built on first read of MajorTicks and never reset in this class, so ticks added later are
    /// not reflected.
    /// </summary>
    private AxisTick[] majorTicks;

    /// <summary>
    /// Built on first read of SortedTicks and never reset in this class. MajorTicks, MinValue,
    /// MaxValue and Length all depend on it.
    /// </summary>
    private AxisTick[] sortedTicks;

    /// <summary>
    /// Needed by MeasureLabels for text measurement and the chart font, so it must be set before a
    /// value axis builds its ticks.
    /// </summary>
    private RenderContext context;

    /// <summary>
    /// Used only to resolve CrossAxis by id, so it must be set before any crossing, label-position
    /// or end-tick logic runs.
    /// </summary>
    private AxisCollection axes;

    /// <summary>
    /// The height of this area (vertical axis) or its width (horizontal axis) is the room the
    /// labels must fit in when a value scale is chosen.
    /// </summary>
    private RectangleF plotBounds;

    /// <summary>
    /// Within this class it is read only by BuildValueTicks. There, together with an automatic
    /// maximum of exactly 1, it makes the maximum count as fixed.
    /// </summary>
    private bool isReversed;

    public ChartAxis(DmlChartAxisType type)
    {
        axisType = type;
        attributes = new AttributeBag();
    }

    internal bool IsAutomatic
    {
        get
        {
            return (bool)attributes.GetValue(DmlChartAxisAttr.Auto);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.Auto, value);
        }
    }

    internal int AxisId
    {
        get
        {
            return (int)attributes.GetValue(DmlChartAxisAttr.AxId);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.AxId, value);
        }
    }

    internal AxisPosition Position
    {
        get
        {
            return (AxisPosition)attributes.GetValue(DmlChartAxisAttr.AxPos);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.AxPos, value);
        }
    }

    internal TimeUnit BaseTimeUnit
    {
        get
        {
            return (TimeUnit)attributes.GetValue(DmlChartAxisAttr.BaseTimeUnit);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.BaseTimeUnit, value);
        }
    }

    internal int CrossAxisId
    {
        get
        {
            return (int)attributes.GetValue(DmlChartAxisAttr.CrossAx);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.CrossAx, value);
        }
    }

    internal CrossBetween CrossBetween
    {
        get
        {
            return (CrossBetween)attributes.GetValue(DmlChartAxisAttr.CrossBetween);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.CrossBetween, value);
        }
    }

    internal Crosses Crosses
    {
        get
        {
            return (Crosses)attributes.GetValue(DmlChartAxisAttr.Crosses);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.Crosses, value);
        }
    }

    internal double CrossesAt
    {
        get
        {
            return (double)attributes.GetValue(DmlChartAxisAttr.CrossesAt);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.CrossesAt, value);
        }
    }

    internal bool IsDeleted
    {
        get
        {
            return (bool)attributes.GetValue(DmlChartAxisAttr.Delete);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.Delete, value);
        }
    }

    internal DisplayUnitSettings DisplayUnits
    {
        get
        {
            return (DisplayUnitSettings)attributes.GetValue(DmlChartAxisAttr.DispUnits);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.DispUnits, value);
        }
    }

    internal LabelAlignment LabelAlign
    {
        get
        {
            return (LabelAlignment)attributes.GetValue(DmlChartAxisAttr.LblAlgn);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.LblAlgn, value);
        }
    }

    internal int LabelOffset
    {
        get
        {
            return (int)attributes.GetValue(DmlChartAxisAttr.LblOffset);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.LblOffset, value);
        }
    }

    internal AxisLine MajorGridlines
    {
        get
        {
            return (AxisLine)attributes.GetValue(DmlChartAxisAttr.MajorGridlines);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MajorGridlines, value);
        }
    }

    internal TickMark MajorTickMark
    {
        get
        {
            return (TickMark)attributes.GetValue(DmlChartAxisAttr.MajorTickMark);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MajorTickMark, value);
        }
    }

    internal AxisLine MinorGridlines
    {
        get
        {
            return (AxisLine)attributes.GetValue(DmlChartAxisAttr.MinorGridlines);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MinorGridlines, value);
        }
    }

    internal TickMark MinorTickMark
    {
        get
        {
            return (TickMark)attributes.GetValue(DmlChartAxisAttr.MinorTickMark);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MinorTickMark, value);
        }
    }

    /// <summary>
    /// Picks the calendar unit AddTimeUnits steps by; anything other than Days or Years counts as
    /// months.
    /// </summary>
    internal TimeUnit MajorTimeUnit
    {
        get
        {
            return (TimeUnit)attributes.GetValue(DmlChartAxisAttr.MajorTimeUnit);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MajorTimeUnit, value);
        }
    }

    /// <summary>
    /// NaN means no fixed step: value axes then choose one with GetMajorUnit, and the date and
    /// end-tick code fall back to 1.
    /// </summary>
    internal double MajorUnit
    {
        get
        {
            return (double)attributes.GetValue(DmlChartAxisAttr.MajorUnit);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MajorUnit, value);
        }
    }

    internal TimeUnit MinorTimeUnit
    {
        get
        {
            return (TimeUnit)attributes.GetValue(DmlChartAxisAttr.MinorTimeUnit);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MinorTimeUnit, value);
        }
    }

    /// <summary>
    /// NaN makes BuildMajorTicks derive the step from the gap between the first two sorted ticks.
    /// </summary>
    internal double MinorUnit
    {
        get
        {
            return (double)attributes.GetValue(DmlChartAxisAttr.MinorUnit);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.MinorUnit, value);
        }
    }

    internal bool NoMultiLevelLabels
    {
        get
        {
            return (bool)attributes.GetValue(DmlChartAxisAttr.NoMultiLvlLbl);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.NoMultiLvlLbl, value);
        }
    }

    internal NumberFormatInfo2 NumberFormat
    {
        get
        {
            return (NumberFormatInfo2)attributes.GetValue(DmlChartAxisAttr.NumFmt);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.NumFmt, value);
        }
    }

    /// <summary>
    /// Created on first read so callers can use Minimum, Maximum and Orientation without a null
    /// check. A NaN Minimum or Maximum makes the tick builders compute that end themselves.
    /// </summary>
    internal ScalingOptions Scaling
    {
        get
        {
            if (attributes.GetValue(DmlChartAxisAttr.Scaling) == null)
            {
                attributes.SetValue(DmlChartAxisAttr.Scaling, new ScalingOptions());
            }
            return (ScalingOptions)attributes.GetValue(DmlChartAxisAttr.Scaling);
        }
    }

    internal AxisLine ShapeProperties
    {
        get
        {
            if (attributes.GetValue(DmlChartAxisAttr.SpPr) == null)
            {
                attributes.SetValue(DmlChartAxisAttr.SpPr, new AxisLine());
            }
            return (AxisLine)attributes.GetValue(DmlChartAxisAttr.SpPr);
        }
    }

    internal TickLabelPosition TickLabelPlacement
    {
        get
        {
            return (TickLabelPosition)attributes.GetValue(DmlChartAxisAttr.TickLblPos);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.TickLblPos, value);
        }
    }

    internal int TickLabelSkip
    {
        get
        {
            return (int)attributes.GetValue(DmlChartAxisAttr.TickLblSkip);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.TickLblSkip, value);
        }
    }

    internal int TickMarkSkip
    {
        get
        {
            return (int)attributes.GetValue(DmlChartAxisAttr.TickMarkSkip);
        }
        set
        {
            attributes.SetValue(DmlChartAxisAttr.TickMarkSkip, value);
        }
    }

    internal TextBody TextProperties
    {
        get
        {
            if (attributes.GetValue(DmlChartAxisAttr.TxPr) == null)
            {
                attributes.SetValue(DmlChartAxisAttr.TxPr, new TextBody());
            }
            return (TextBody)attributes.GetValue(DmlChartAxisAttr.TxPr);
        }
    }

    public void ApplyDefaultTitle()
    {
        // A title that exists but has no text gets an empty one; an axis with no title is left
        // untitled.
        if (this.Title != null && this.Title.Text == null)
        {
            this.Title.Text = TextMeasurer.CreateFromText("");
        }
    }

    public ChartTitle Title
    {
        get
        {
            return (ChartTitle)attributes.GetValue(DmlChartAxisAttr.Title);
        }

        set
        {
            attributes.SetValue(DmlChartAxisAttr.Title, value);
        }
    }

    public TitlePosition TitlePosition
    {
        get
        {
            switch (this.Position)
            {
            case AxisPosition.Bottom:
                return TitlePosition.Bottom;
            case AxisPosition.Left:
                return TitlePosition.Left;
            case AxisPosition.Right:
                return TitlePosition.Right;
            case AxisPosition.Top:
                return TitlePosition.Top;
            // Positions outside the four sides fall back to a top title.
            default:
                return TitlePosition.Top;
            }
        }
    }

    public bool IsAutoTitleDeleted
    {
        get
        {
            return false;
        }
    }

    public bool HasMultiLevelLabels
    {
        get
        {
            return false;
        }
    }

    internal DmlChartAxisType AxisType
    {
        get
        {
            return axisType;
        }
    }

    internal bool IsVertical
    {
        get
        {
            if (Position != AxisPosition.Left)
            {
                return Position == AxisPosition.Right;
            }

            return true;
        }
    }

    internal ChartAxis CrossAxis
    {
        get
        {
            // Looks the crossing axis up by CrossAxisId in the collection set through Axes, which
            // must have been set first.
            return axes.GetById(CrossAxisId);
        }
    }

    internal bool IsDateOrCategory
    {
        get
        {
            // True only when the crossing axis crosses between categories and this axis is a
            // category or date axis. This is the condition under which AppendEndTick adds an extra
            // slot.
            if (CrossAxis.CrossBetween != CrossBetween.Between)
            {
                return false;
            }

            if (axisType == DmlChartAxisType.Category)
            {
                return true;
            }

            return axisType == DmlChartAxisType.Date;
        }
    }

    internal AxisTick[] SortedTicks
    {
        get
        {
            // Needs at least one collected tick when first built.
            if (sortedTicks == null)
            {
                sortedTicks = BuildSortedTicks();
            }

            return sortedTicks;
        }
    }

    internal AxisTick[] MajorTicks
    {
        get
        {
            if (majorTicks == null)
            {
                majorTicks = this.BuildMajorTicks();
            }

            return majorTicks;
        }
    }

    internal float Length
    {
        get
        {
            // Reading Length, MaxValue or MinValue builds SortedTicks if needed, so ticks, bounds
            // and context must already be in place.
            return Math.Abs(MaxValue - MinValue);
        }
    }

    internal float MaxValue
    {
        get
        {
            return SortedTicks[SortedTicks.Length - 1].Value;
        }
    }

    internal float MinValue
    {
        get
        {
            return SortedTicks[0].Value;
        }
    }

    internal float CrossPosition
    {
        get
        {
            // A CrossesAt that ColorMath.IsZero treats as zero falls back to the Crosses setting,
            // so an explicit crossing at zero also takes this path.
            if (ColorMath.IsZero(CrossAxis.CrossesAt))
            {
                switch (CrossAxis.Crosses)
                {
                case Crosses.Max:
                    return MaxValue;
                case Crosses.Min:
                    return MinValue;
                default:
                    return this.GetDefaultCrossPosition();
                }
            }

            switch (AxisType)
            {
            case DmlChartAxisType.Category:
            case DmlChartAxisType.Series:
                // For category and series axes, CrossesAt counts categories from 1. With MinValue
                // 1 and CrossesAt 3 the result is 3; with MinValue 0 it is 2.
                return (float)CrossAxis.CrossesAt + MinValue - 1f;
            default:
                return (float)CrossAxis.CrossesAt;
            }
        }
    }

    internal float LabelPosition
    {
        get
        {
            // High and Low pin the labels to the ends of this axis. NextTo and any other placement
            // follow the crossing point.
            switch (CrossAxis.TickLabelPlacement)
            {
            case TickLabelPosition.High:
                return MaxValue;
            case TickLabelPosition.Low:
                return MinValue;
            case TickLabelPosition.NextTo:
                return CrossPosition;
            default:
                return CrossPosition;
            }
        }
    }

    internal bool HasNoLabels => TickLabelPlacement == TickLabelPosition.None;

    internal bool IsLabelOutside
    {
        get
        {
            // Reversed orientation swaps which end High and Low mean. Left and bottom axes have
            // outside labels unless the labels sit at the far end; right and top axes have them
            // only when the labels sit at the near end.
            bool isLeftOrBottom = Position == AxisPosition.Left || Position == AxisPosition.Bottom;
            bool atFarEnd = IsReversedOrientation
                ? TickLabelPlacement == TickLabelPosition.Low
                : TickLabelPlacement == TickLabelPosition.High;
            bool atNearEnd = IsReversedOrientation
                ? TickLabelPlacement == TickLabelPosition.High
                : TickLabelPlacement == TickLabelPosition.Low;
            if (isLeftOrBottom && !atFarEnd)
            {
                return true;
            }

            return atNearEnd;
        }
    }

    internal bool IsLabelNextTo => TickLabelPlacement == TickLabelPosition.NextTo;

    internal bool IsReversedOrientation => Scaling.Orientation == Orientation.MaxMin;

    internal bool IsReversed
    {
        get
        {
            return isReversed;
        }
        set
        {
            isReversed = value;
        }
    }

    private string FormatCode
    {
        get
        {
            // A missing number format gives an empty format code.
            if (NumberFormat != null)
            {
                return NumberFormat.FormatCode;
            }

            return "";
        }
    }

    /// <summary>
    /// Axes, PlotBounds and Context only store their argument; call them before the tick properties
    /// are first read.
    /// </summary>
    internal void Axes(AxisCollection value)
    {
        axes = value;
    }

    internal void PlotBounds(RectangleF value)
    {
        plotBounds = value;
    }

    internal void Context(RenderContext value)
    {
        context = value;
    }

    internal void PopulateTicks(TickSet tickSet, TickSettings settings, int count)
    {
        // The same count of indexes is read from the main set and from each optional primary and
        // secondary set.
        this.AddTicks(tickSet, count);
        if (settings != null)
        {
            if (settings.HasPrimaryTicks)
            {
                this.AddTicks(settings.PrimaryTicks, count);
            }

            if (settings.HasSecondaryTicks)
            {
                this.AddTicks(settings.SecondaryTicks, count);
            }
        }
    }

    private void AddTicks(TickSet tickSet, int count)
    {
        for (int i = 0; i < count; i++)
        {
            this.AddTick(tickSet.GetTick(i));
        }
    }

    private void AddTick(AxisTick tick)
    {
        // Null ticks are skipped.
        if (tick == null)
        {
            return;
        }

        switch (axisType)
        {
        case DmlChartAxisType.Category:
        case DmlChartAxisType.Date:
        case DmlChartAxisType.Series:
            // A later tick with the same key replaces the earlier one.
            ticks[tick.Key] = tick;
            break;
        case DmlChartAxisType.Value:
            // Value axes keep only the extremes. Feeding ticks 5, -3 and 8 leaves -3 under key 0
            // and 8 under key 1, and a single tick fills both keys. Axis types not listed here add
            // nothing.
            if (ticks[0] == null || tick.Value < ((AxisTick)ticks[0]).Value)
            {
                ticks[0] = tick;
            }

            if (ticks[1] == null || tick.Value > ((AxisTick)ticks[1]).Value)
            {
                ticks[1] = tick;
            }
            break;
        }
    }

    private AxisTick[] BuildSortedTicks()
    {
        // Needs at least one collected tick; the order comes from AxisTick's own comparison.
        AxisTick[] array = new AxisTick[ticks.Count];
        ticks.Values.CopyTo(array, 0);
        Array.Sort(array);
        // Date axes rebuild a calendar sequence and value axes a rounded scale. Category and
        // series axes keep their collected ticks plus a possible end tick.
        switch (axisType)
        {
        case DmlChartAxisType.Date:
            return BuildDateTicks(array);
        case DmlChartAxisType.Value:
            return this.BuildValueTicks(array);
        default:
            return AppendEndTick(array);
        }
    }

    private AxisTick[] AppendEndTick(AxisTick[] values)
    {
        AxisTick[] array;
        // Example: three categories valued 1, 2 and 3 with no MajorUnit become 1, 2, 3, 4.
        // Reversed orientation instead shifts them one slot right and puts the extra tick, valued
        // 0, at index 0.
        if (IsDateOrCategory)
        {
            array = new AxisTick[values.Length + 1];
            values.CopyTo(array, IsReversedOrientation ? 1 : 0);
            if (!IsReversedOrientation)
            {
                array[array.Length - 1] = new ValueTick(array.Length - 1, GetEndTickValue(values));
            }
            else
            {
                array[0] = new ValueTick(0, GetEndTickValue(values));
            }
        }
        else
        {
            array = values;
        }

        return array;
    }

    private float GetEndTickValue(AxisTick[] values)
    {
        // The end tick is the last tick, or the first when reversed, and the step runs backwards
        // when reversed.
        AxisTick endTick = (IsReversedOrientation ? values[0] : values[values.Length - 1]);
        float step = double.IsNaN(MajorUnit) ? 1f : (float)MajorUnit;
        if (IsReversedOrientation)
        {
            step = 0f - step;
        }

        // Date axes and date-valued categories step in calendar units on the OLE Automation date
        // value, so a month step adds a calendar month rather than a fixed number of days.
        if (axisType == DmlChartAxisType.Date || (axisType == DmlChartAxisType.Category && endTick.IsDate))
        {
            return (float)this.AddTimeUnits(DateTime.FromOADate(endTick.Value), step).ToOADate();
        }

        return endTick.Value + step;
    }

    private AxisTick[] BuildDateTicks(AxisTick[] values)
    {
        // Requires NumberFormat to be set, unlike the FormatCode property, which copes with a
        // missing format.
        string text = NumberFormat.FormatCode;
        // Fixed scaling bounds take precedence over the data range.
        double min = double.IsNaN(Scaling.Minimum) ? values[0].Value : Scaling.Minimum;
        DateTime start = DateTime.FromOADate(min);
        double max = double.IsNaN(Scaling.Maximum) ? values[values.Length - 1].Value : Scaling.Maximum;
        DateTime end = DateTime.FromOADate(max);
        double step = double.IsNaN(MajorUnit) ? 1d : (float)MajorUnit;
        ArrayList arrayList = new ArrayList();
        DateTime date = start;
        // The loop stops at the first step that is not before end, and that step is still added,
        // so the last tick may pass the maximum. With monthly steps from a month's first day to
        // the middle of the third month, four ticks result, the last one on the first day of the
        // fourth month.
        while (date < end)
        {
            arrayList.Add(date);
            date = this.AddTimeUnits(date, step);
        }

        arrayList.Add(date);
        AxisTick[] result = new AxisTick[arrayList.Count];
        for (int i = 0; i < result.Length; i++)
        {
            DateTime current = (DateTime)arrayList[i];
            result[i] = new AxisLabel(i, current.ToOADate(), text);
        }

        return AppendEndTick(result);
    }

    private DateTime AddTimeUnits(DateTime date, double amount)
    {
        DateTime result;
        // Only Days uses the fractional amount; Years and the month fallback truncate it to an
        // int.
        switch (MajorTimeUnit)
        {
        case TimeUnit.Days:
            result = date.AddDays(amount);
            break;
        case TimeUnit.Years:
            result = date.AddYears((int)amount);
            break;
        default:
            result = date.AddMonths((int)amount);
            break;
        }

        return result;
    }

    private AxisTick[] BuildValueTicks(AxisTick[] values)
    {
        bool hasMin = !double.IsNaN(Scaling.Minimum);
        bool hasMax = !double.IsNaN(Scaling.Maximum);
        bool hasMajorUnit = !double.IsNaN(MajorUnit);
        // Without a fixed minimum, the scale starts at 0 when all data is positive and otherwise
        // at the smallest value.
        double min = hasMin ? Scaling.Minimum : (values[0].Value > 0f ? 0f : values[0].Value);
        double max = hasMax ? Scaling.Maximum : values[values.Length - 1].Value;
        // A reversed axis whose automatic maximum is exactly 1 keeps 1 as if it were fixed, so
        // GetAxisMax does not extend it and GetMajorUnit takes its fixed-maximum branch.
        if (IsReversed && max == 1.0)
        {
            hasMax = true;
        }

        double majorUnit = hasMajorUnit ? (float)MajorUnit : GetMajorUnit(min, max, hasMax);
        double available = (IsVertical ? plotBounds.Height : plotBounds.Width);
        AxisTick[] array = null;
        // Up to four attempts. The first pads the automatic ends by a quarter step, and each
        // failed fit moves to the next coarser step through NextMajorUnit. Each attempt recomputes
        // the ends from the previous attempt's values, and after the last attempt its array is
        // used even if it does not fit.
        for (int attempt = 0; attempt < 4; attempt++)
        {
            bool firstAttempt = attempt == 0;
            if (!hasMin)
            {
                min = GetAxisMin(min, majorUnit, firstAttempt);
            }

            if (!hasMax)
            {
                max = GetAxisMax(min, max, majorUnit, firstAttempt);
            }

            // Example: min 0, max 10 and step 2 give round(5) + 1 = 6 labels at 0, 2, 4, 6, 8 and
            // 10.
            int count = (int)Math.Round((max - min) / majorUnit) + 1;
            array = new AxisTick[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = new AxisLabel(i, min + majorUnit * (double)i, FormatCode);
            }

            // A fixed major unit is never widened, so its first array is kept.
            if (hasMajorUnit)
            {
                return array;
            }

            if (available >= this.MeasureLabels(array))
            {
                return array;
            }

            majorUnit = NextMajorUnit(majorUnit);
        }

        return array;
    }

    private double MeasureLabels(AxisTick[] labels)
    {
        // Both running maxima start from the line width of the axis text properties, then grow to
        // the largest label bounds.
        float maxHeight = TextMeasurer.MeasureLineWidth(TextProperties, context, false);
        float maxWidth = maxHeight;
        FontHandle font = context.Chart.TextStyle.Font;
        float width = plotBounds.Width;
        BinderBase binder = context.Chart.Binder;
        foreach (AxisTick label in labels)
        {
            SeriesLayout text = TextMeasurer.CreateFromText(label.Text);
            LabelLayout layout = LabelLayout.Create(text, TextProperties, ShapeProperties, font, width, context, binder, true);
            RectangleF bounds = layout.GetBounds();
            maxWidth = Math.Max(bounds.Width, maxWidth);
            bounds = layout.GetBounds();
            maxHeight = Math.Max(bounds.Height, maxHeight);
        }

        // The result is the largest label extent times the label count, plus one default line
        // width and LabelSpacing. Vertical axes use label heights, horizontal ones label widths.
        float spacing = TextMeasurer.MeasureLineWidth(new TextBody(), context, false) + LabelSpacing;
        if (IsVertical)
        {
            return maxHeight * labels.Length + spacing;
        }

        return maxWidth * labels.Length + spacing;
    }

    private float GetDefaultCrossPosition()
    {
        // Category and date axes cross at their first value. Value and series axes cross at 0 when
        // their range spans it and otherwise at the minimum: a range of -5 to 10 gives 0, 3 to 10
        // gives 3, and -10 to -2 gives -10.
        if (AxisType == DmlChartAxisType.Category)
        {
            return MinValue;
        }

        if (AxisType == DmlChartAxisType.Date)
        {
            return MinValue;
        }

        if (!(MinValue <= 0f))
        {
            return MinValue;
        }

        if (MaxValue >= 0f)
        {
            return 0f;
        }

        return MinValue;
    }

    private static double GetAxisMax(double min, double max, double majorUnit, bool addPadding)
    {
        // Steps up from min until the value reaches or passes max plus the optional quarter-step
        // padding: min 0, max 9 and step 2 with padding give 10. The value starts at 0 and is
        // tested before the first step, so when max plus padding is 0 or below the result is 0,
        // which lifts an all-negative automatic scale to zero.
        double padding = (addPadding ? (majorUnit * 0.25) : 0.0);
        double v = 0.0;
        for (int i = 0; v < max + padding; i++)
        {
            v = min + majorUnit * (double)i;
        }

        return v;
    }

    private static double GetAxisMin(double min, double majorUnit, bool addPadding)
    {
        // Steps down from 0 in whole units until the value reaches or passes below min minus the
        // padding: min -7 and step 2 with padding give -8. A min that ColorMath.IsZero treats as
        // zero is returned unchanged, and a min above the padding leaves the result at 0.
        double padding = (addPadding ? (majorUnit * 0.25) : 0.0);
        double v = 0.0;
        int step = 0;
        while (v > min - padding)
        {
            v = (0.0 - majorUnit) * (double)step;
            step++;
        }

        if (ColorMath.IsZero(min))
        {
            return min;
        }

        return v;
    }

    private static double NextMajorUnit(double unit)
    {
        // Moves along the 1, 2, 5 sequence within the step's power of ten: 1 gives 2 and 20 gives
        // 50. Any other leading value gives ten times the power, so both 5 and 3 give 10.
        int exponent = (int)Math.Floor(Math.Log10(unit));
        double magnitude = Math.Pow(10.0, exponent);
        double fraction = unit / magnitude;
        if (fraction == 1.0)
        {
            return 2.0 * magnitude;
        }

        if (fraction == 2.0)
        {
            return 5.0 * magnitude;
        }

        return 10.0 * magnitude;
    }

    private static double GetMajorUnit(double min, double max, bool hasFixedMax)
    {
        double range = Math.Abs(max - min);
        // The loop lowers the truncated exponent until the range divided by that power is at least
        // 1, so the fraction lies between 1 and 10. Examples: a range of 9 gives a step of 1, 37
        // gives 5, and 100 gives 20.
        int exponent = (int)Math.Log10(range);
        double magnitude;
        while (range / Math.Pow(10.0, exponent) < 1.0)
        {
            exponent--;
        }

        magnitude = Math.Pow(10.0, exponent);
        double fraction = range / magnitude;
        // With a fixed maximum, a range that is exactly 1, 2 or 5 times its power of ten is split
        // into ten steps, so a fixed range of 100 gets 10 instead of 20.
        if (hasFixedMax)
        {
            if (fraction == 1.0 || fraction == 2.0 || fraction == 5.0)
            {
                return range / 10.0;
            }
        }

        if (fraction >= 1.0 && fraction < 2.0)
        {
            return 2.0 * (magnitude / 10.0);
        }

        if (fraction >= 2.0 && fraction < 5.0)
        {
            return 5.0 * (magnitude / 10.0);
        }

        if (fraction >= 5.0 && fraction < 10.0)
        {
            return 10.0 * (magnitude / 10.0);
        }

        return range / 10.0;
    }

    private AxisTick[] BuildMajorTicks()
    {
        // Date axes and date-valued categories reuse the sorted ticks unchanged.
        AxisTick first = SortedTicks[0];
        if (axisType == DmlChartAxisType.Date)
        {
            return SortedTicks;
        }

        if (axisType == DmlChartAxisType.Category && first.IsDate)
        {
            return SortedTicks;
        }

        // Without a MinorUnit, the step is the gap between the first two sorted ticks, halved for
        // category axes and divided by five otherwise, so at least two sorted ticks are then
        // needed.
        double step = MinorUnit;
        if (double.IsNaN(step))
        {
            step = Math.Abs(SortedTicks[1].Value - SortedTicks[0].Value);
            step = ((axisType != DmlChartAxisType.Category) ? (step / 5.0) : (step / 2.0));
        }

        // Example: value ticks from 0 to 10 every 2 give a step of 0.4, a count of round(25) = 25,
        // and 26 ticks starting at MinValue.
        int count = (int)Math.Round(Length / step);
        AxisTick[] array = new AxisTick[count + 1];
        for (int i = 0; i < count + 1; i++)
        {
            array[i] = new AxisLabel(i, MinValue + step * (double)i, FormatCode);
        }

        return array;
    }
}
