/*
 * Builds the scale of one chart axis: it gathers the values plotted against it, turns them into
 * sorted data points and tick positions, and works out where it meets its partner axis and where
 * its labels go. Every setting is kept in one AxisDefaults store keyed by DmlChartAxisAttr, and
 * most properties just cast what that store holds. Callers must first supply the parent group,
 * plot bounds and render context, then feed values through RenderAxisTree. The first read of
 * DataPoints or Ticks builds the arrays and caches them. Value axes get a "nice" step, widened
 * until the measured labels fit the plot.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Collections;
using System.Drawing;

internal class ChartAxis : AxisBase
{
    /// <summary>
    /// Backing store for every axis setting; the getters below cast whatever object is stored under
    /// each DmlChartAxisAttr key.
    /// </summary>
    private readonly AxisDefaults attributes;
    private readonly DmlChartAxisType axisType;
    /// <summary>
    /// Added once to the total label length in MeasureLabels.
    /// </summary>
    private const float LabelPadding = 153000f;
    /// <summary>
    /// Cache filled on the first read of Ticks and never cleared, so later changes to the settings
    /// or values do not reach it.
    /// </summary>
    private ChartValueBase[] ticks;
    /// <summary>
    /// Cache filled on the first read of DataPoints and never cleared; MinValue, MaxValue and
    /// AxisLength all read from it.
    /// </summary>
    private ChartValueBase[] dataPoints;
    /// <summary>
    /// Category, date and series axes key collected values by their Position. Value axes use only
    /// keys 0 and 1, holding the smallest and largest value seen.
    /// </summary>
    private readonly Hashtable values = new Hashtable();
    private RenderContext2 renderContext;
    private ChartGroup parentGroup;
    /// <summary>
    /// Its height or width, as IsVertical picks, is the room BuildValuePoints lets the labels fill;
    /// its width also wraps each label in MeasureLabels.
    /// </summary>
    private RectangleF plotBounds;
    /// <summary>
    /// Kept apart from IsReversedOrientation, which comes from Scaling; in the code here only
    /// BuildValuePoints reads it.
    /// </summary>
    private bool isReversed;

    /// <summary>
    /// Only the type and an empty attribute store are set here; the parent group, plot bounds and
    /// render context must be supplied later before any derived member is read.
    /// </summary>
    public ChartAxis(DmlChartAxisType axisType)
    {
        this.axisType = axisType;
        this.attributes = new AxisDefaults();
    }

    /// <summary>
    /// This and the similar properties below are thin typed views over the attribute store: a
    /// getter casts the stored object and a setter overwrites it.
    /// </summary>
    internal bool Auto
    {
        get { return (bool) this.attributes.GetAxisAttribute(DmlChartAxisAttr.Auto); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.Auto, value); }
    }

    internal int AxisId
    {
        get { return (int) this.attributes.GetAxisAttribute(DmlChartAxisAttr.AxId); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.AxId, value); }
    }

    internal AxisPosition Position
    {
        get { return (AxisPosition) this.attributes.GetAxisAttribute(DmlChartAxisAttr.AxPos); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.AxPos, value); }
    }

    internal TimeUnit BaseTimeUnit
    {
        get { return (TimeUnit) this.attributes.GetAxisAttribute(DmlChartAxisAttr.BaseTimeUnit); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.BaseTimeUnit, value); }
    }

    internal int CrossAxis
    {
        get { return (int) this.attributes.GetAxisAttribute(DmlChartAxisAttr.CrossAx); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.CrossAx, value); }
    }

    internal CrossBetween CrossBetween
    {
        get { return (CrossBetween) this.attributes.GetAxisAttribute(DmlChartAxisAttr.CrossBetween); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.CrossBetween, value); }
    }

    internal Crosses Crosses
    {
        get { return (Crosses) this.attributes.GetAxisAttribute(DmlChartAxisAttr.Crosses); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.Crosses, value); }
    }

    internal double CrossesAt
    {
        get { return (double) this.attributes.GetAxisAttribute(DmlChartAxisAttr.CrossesAt); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.CrossesAt, value); }
    }

    internal bool IsDeleted
    {
        get { return (bool) this.attributes.GetAxisAttribute(DmlChartAxisAttr.Delete); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.Delete, value); }
    }

    internal DisplayUnits DisplayUnits
    {
        get { return (DisplayUnits) this.attributes.GetAxisAttribute(DmlChartAxisAttr.DispUnits); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.DispUnits, value); }
    }

    internal LabelAlignment LabelAlignment
    {
        get { return (LabelAlignment) this.attributes.GetAxisAttribute(DmlChartAxisAttr.LblAlgn); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.LblAlgn, value); }
    }

    internal int LabelOffset
    {
        get { return (int) this.attributes.GetAxisAttribute(DmlChartAxisAttr.LblOffset); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.LblOffset, value); }
    }

    internal GdiObjectPair MajorGridlines
    {
        get { return (GdiObjectPair) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MajorGridlines); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MajorGridlines, value); }
    }

    internal TickMark MajorTickMark
    {
        get { return (TickMark) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MajorTickMark); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MajorTickMark, value); }
    }

    internal GdiObjectPair MinorGridlines
    {
        get { return (GdiObjectPair) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MinorGridlines); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MinorGridlines, value); }
    }

    internal TickMark MinorTickMark
    {
        get { return (TickMark) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MinorTickMark); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MinorTickMark, value); }
    }

    internal TimeUnit MajorTimeUnit
    {
        get { return (TimeUnit) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MajorTimeUnit); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MajorTimeUnit, value); }
    }

    internal double MajorUnit
    {
        get { return (double) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MajorUnit); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MajorUnit, value); }
    }

    internal TimeUnit MinorTimeUnit
    {
        get { return (TimeUnit) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MinorTimeUnit); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MinorTimeUnit, value); }
    }

    internal double MinorUnit
    {
        get { return (double) this.attributes.GetAxisAttribute(DmlChartAxisAttr.MinorUnit); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.MinorUnit, value); }
    }

    internal bool NoMultiLevelLabels
    {
        get { return (bool) this.attributes.GetAxisAttribute(DmlChartAxisAttr.NoMultiLvlLbl); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.NoMultiLvlLbl, value); }
    }

    internal NumberFormat NumFormat
    {
        get { return (NumberFormat) this.attributes.GetAxisAttribute(DmlChartAxisAttr.NumFmt); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.NumFmt, value); }
    }

    /// <summary>
    /// The first read stores a new AxisScaling, so this never returns null and a read changes the
    /// attribute store; ShapeFormat and TextFormat below follow the same pattern.
    /// </summary>
    internal AxisScaling Scaling
    {
        get
        {
            if (this.attributes.GetAxisAttribute(DmlChartAxisAttr.Scaling) == null)
            {
                this.attributes.SetAxisAttribute(DmlChartAxisAttr.Scaling, new AxisScaling());
            }
            return (AxisScaling) this.attributes.GetAxisAttribute(DmlChartAxisAttr.Scaling);
        }
    }

    internal GdiObjectPair ShapeFormat
    {
        get
        {
            if (this.attributes.GetAxisAttribute(DmlChartAxisAttr.SpPr) == null)
            {
                this.attributes.SetAxisAttribute(DmlChartAxisAttr.SpPr, new GdiObjectPair());
            }
            return (GdiObjectPair) this.attributes.GetAxisAttribute(DmlChartAxisAttr.SpPr);
        }
    }

    internal TickLabelPosition TickLabelPosition
    {
        get { return (TickLabelPosition) this.attributes.GetAxisAttribute(DmlChartAxisAttr.TickLblPos); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.TickLblPos, value); }
    }

    internal int TickLabelSkip
    {
        get { return (int) this.attributes.GetAxisAttribute(DmlChartAxisAttr.TickLblSkip); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.TickLblSkip, value); }
    }

    internal int TickMarkSkip
    {
        get { return (int) this.attributes.GetAxisAttribute(DmlChartAxisAttr.TickMarkSkip); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.TickMarkSkip, value); }
    }

    internal TextProperties TextFormat
    {
        get
        {
            if (this.attributes.GetAxisAttribute(DmlChartAxisAttr.TxPr) == null)
            {
                this.attributes.SetAxisAttribute(DmlChartAxisAttr.TxPr, new TextProperties());
            }
            return (TextProperties) this.attributes.GetAxisAttribute(DmlChartAxisAttr.TxPr);
        }
    }

    /// <summary>
    /// Acts only when a title exists and its njw() returns null, so a second call, or a title that
    /// already has that value, leaves it as it is.
    /// </summary>
    public void ApplyTitleAction()
    {
        if ((this.Title != null) && (this.Title.njw() == null))
        {
            this.Title.nju(AxisMath.afaa(PdfNamedAction.b("", 15)));
        }
    }

    public ChartTitle Title
    {
        get { return (ChartTitle) this.attributes.GetAxisAttribute(DmlChartAxisAttr.Title); }
        set { this.attributes.SetAxisAttribute(DmlChartAxisAttr.Title, value); }
    }

    /// <summary>
    /// Maps the axis side to the same-named title side; any other Position falls back to Top.
    /// </summary>
    public TitlePosition TitlePosition
    {
        get
        {
            switch (this.Position)
            {
                case AxisPosition.Right:
                    return TitlePosition.Right;

                case AxisPosition.Top:
                    return TitlePosition.Top;

                case AxisPosition.Left:
                    return TitlePosition.Left;

                case AxisPosition.Bottom:
                    return TitlePosition.Bottom;
            }
            return TitlePosition.Top;
        }
    }

    /// <summary>
    /// Both flags are fixed at false for axes.
    /// </summary>
    public bool HasFixedLayout
    {
        get { return false; }
    }

    public bool IsOverlayHidden
    {
        get { return false; }
    }

    internal DmlChartAxisType AxisType
    {
        get { return this.axisType; }
    }

    internal bool IsVertical
    {
        get
        {
            if ((this.Position != AxisPosition.Left) && (this.Position != AxisPosition.Right))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// The partner axis is looked up through parentGroup by this axis's CrossAxis id, so
    /// ParentGroup must be called first or this throws NullReferenceException.
    /// </summary>
    internal ChartAxis CrossingAxis
    {
        get { return this.parentGroup.alkj(this.CrossAxis); }
    }

    /// <summary>
    /// True only when the partner axis sets CrossBetween.Between and this axis holds categories or
    /// dates; such axes get one extra boundary point so the data sit between ticks.
    /// </summary>
    internal bool IsDateOrCategory
    {
        get
        {
            if (this.CrossingAxis.CrossBetween != CrossBetween.Between)
            {
                return false;
            }
            return (this.axisType == DmlChartAxisType.Category) || (this.axisType == DmlChartAxisType.Date);
        }
    }

    /// <summary>
    /// Built lazily, so every value must be collected through RenderAxisTree before the first read.
    /// </summary>
    internal ChartValueBase[] DataPoints
    {
        get
        {
            if (this.dataPoints == null)
            {
                this.dataPoints = this.BuildDataPoints();
            }
            return this.dataPoints;
        }
    }

    /// <summary>
    /// Built from DataPoints on first read and cached the same way.
    /// </summary>
    internal ChartValueBase[] Ticks
    {
        get
        {
            if (this.ticks == null)
            {
                this.ticks = this.BuildTicks();
            }
            return this.ticks;
        }
    }

    internal float AxisLength
    {
        get { return Math.Abs(this.MaxValue - this.MinValue); }
    }

    /// <summary>
    /// These read the last and first cached data points. When a reversed category axis gets its
    /// boundary point at the front, MinValue is that boundary, not the smallest category.
    /// </summary>
    internal float MaxValue
    {
        get { return this.DataPoints[this.DataPoints.Length - 1].__n5feceb66ffc86f38d952786c(); }
    }

    internal float MinValue
    {
        get { return this.DataPoints[0].__n5feceb66ffc86f38d952786c(); }
    }

    /// <summary>
    /// Where the partner axis meets this one, taken from the partner's Crosses and CrossesAt
    /// settings rather than this axis's own.
    /// </summary>
    internal float CrossingValue
    {
        get
        {
            // When MathHelper.afsa reports true for the partner's CrossesAt, the Crosses choice
            // decides; Max and Min pick the axis ends, and anything else uses GetAutoZero.
            if (MathHelper.afsa(this.CrossingAxis.CrossesAt))
            {
                switch (this.CrossingAxis.Crosses)
                {
                    case Crosses.Max:
                        return this.MaxValue;

                    case Crosses.Min:
                        return this.MinValue;
                }
                return this.GetAutoZero();
            }
            switch (this.AxisType)
            {
                case DmlChartAxisType.Category:
                case DmlChartAxisType.Series:
                    // Category and series axes shift the explicit crossing by the first value; for
                    // example, CrossesAt 3 with MinValue 0 gives 2.
                    return ((((float) this.CrossingAxis.CrossesAt) + this.MinValue) - 1f);
            }
            return (float) this.CrossingAxis.CrossesAt;
        }
    }

    /// <summary>
    /// High and Low on the partner axis pin labels to this axis's ends; NextTo and any other choice
    /// keep them at the crossing point.
    /// </summary>
    internal float LabelAnchor
    {
        get
        {
            switch (this.CrossingAxis.TickLabelPosition)
            {
                case TickLabelPosition.High:
                    return this.MaxValue;

                case TickLabelPosition.Low:
                    return this.MinValue;

                case TickLabelPosition.NextTo:
                    return this.CrossingValue;
            }
            return this.CrossingValue;
        }
    }

    internal bool HasNoTickLabels
    {
        get { return (this.TickLabelPosition == TickLabelPosition.None); }
    }

    /// <summary>
    /// A reversed scale swaps the meaning of High and Low. For example, a Left axis with NextTo
    /// labels gives true, a Left axis with High gives false, and a Right axis with Low gives true.
    /// </summary>
    internal bool AreLabelsInside
    {
        get
        {
            bool isNearSide = (this.Position == AxisPosition.Left) || (this.Position == AxisPosition.Bottom);
            bool labelsFar = this.IsReversedOrientation
                ? (this.TickLabelPosition == TickLabelPosition.Low)
                : (this.TickLabelPosition == TickLabelPosition.High);
            bool labelsNear = this.IsReversedOrientation
                ? (this.TickLabelPosition == TickLabelPosition.High)
                : (this.TickLabelPosition == TickLabelPosition.Low);
            // On the left or bottom side, anything but the far position counts as inside; on the
            // other sides only the near position does.
            if (isNearSide && !labelsFar)
            {
                return true;
            }
            return labelsNear;
        }
    }

    internal bool LabelsNextToAxis
    {
        get { return (this.TickLabelPosition == TickLabelPosition.NextTo); }
    }

    internal bool IsReversedOrientation
    {
        get { return (this.Scaling.adpv() == Orientation.MaxMin); }
    }

    /// <summary>
    /// Set from outside; BuildValuePoints uses it to keep a maximum of exactly 1 from being rounded
    /// up.
    /// </summary>
    internal bool IsReversed
    {
        get { return this.isReversed; }
        set { this.isReversed = value; }
    }

    /// <summary>
    /// An empty code when no number format is set, so value and tick labels can still be built.
    /// </summary>
    private string FormatCode
    {
        get
        {
            if (this.NumFormat == null)
            {
                return "";
            }
            return this.NumFormat.xqv();
        }
    }

    /// <summary>
    /// These three setters supply state that CrossingAxis, BuildValuePoints and MeasureLabels read
    /// later; none of them clears the cached arrays.
    /// </summary>
    internal void ParentGroup(ChartGroup group)
    {
        this.parentGroup = group;
    }

    internal void PlotBounds(RectangleF bounds)
    {
        this.plotBounds = bounds;
    }

    internal void RenderContext(RenderContext2 context)
    {
        this.renderContext = context;
    }

    /// <summary>
    /// Collects the first count items of the main series and then, when error bars are given, of
    /// the upper and lower bar series, so the axis range also covers the bar ends. With null error
    /// bars only the main series counts.
    /// </summary>
    internal void RenderAxisTree(ChartDataSource source, ErrorBarSeries errorBars, int count)
    {
        this.CollectValues(source, count);
        if (errorBars == null)
        {
            return;
        }
        if (errorBars.HasPlusBar())
        {
            this.CollectValues(errorBars.UpperSeries, count);
        }
        if (errorBars.HasMinusBar())
        {
            this.CollectValues(errorBars.LowerSeries, count);
        }
    }

    private void CollectValues(ChartDataSource source, int count)
    {
        for (int i = 0; i < count; i++)
        {
            this.AddValue(source.GetItem(i));
        }
    }

    /// <summary>
    /// Null items are skipped.
    /// </summary>
    private void AddValue(ChartValueBase value)
    {
        if (value == null)
        {
            return;
        }
        switch (this.axisType)
        {
            case DmlChartAxisType.Category:
            case DmlChartAxisType.Date:
            case DmlChartAxisType.Series:
                // A later value at the same Position replaces an earlier one, so each position
                // holds one value.
                this.values[value.Position] = value;
                return;

            case DmlChartAxisType.Value:
                // Only the extremes are kept, so a value axis stores at most two entries. A single
                // value fills both keys with the same object.
                if ((this.values[0] == null) || (value.__n5feceb66ffc86f38d952786c() < ((ChartValueBase) this.values[0]).__n5feceb66ffc86f38d952786c()))
                {
                    this.values[0] = value;
                }
                if ((this.values[1] == null) || (value.__n5feceb66ffc86f38d952786c() > ((ChartValueBase) this.values[1]).__n5feceb66ffc86f38d952786c()))
                {
                    this.values[1] = value;
                }
                return;
        }
    }

    /// <summary>
    /// Hashtable.Values has no set order, so the copy is sorted by ChartValueBase's own ordering
    /// before date, value or boundary handling.
    /// </summary>
    private ChartValueBase[] BuildDataPoints()
    {
        ChartValueBase[] objArray = new ChartValueBase[this.values.Count];
        this.values.Values.CopyTo(objArray, 0);
        Array.Sort<ChartValueBase>(objArray);
        switch (this.axisType)
        {
            case DmlChartAxisType.Date:
                return this.BuildDatePoints(objArray);

            case DmlChartAxisType.Value:
                return this.BuildValuePoints(objArray);
        }
        return this.AppendBoundaryPoint(objArray);
    }

    /// <summary>
    /// Adds one boundary point past the last value for date or category axes that sit between
    /// ticks. On a reversed scale the values move up one slot and the new point takes index 0.
    /// </summary>
    private ChartValueBase[] AppendBoundaryPoint(ChartValueBase[] points)
    {
        if (this.IsDateOrCategory)
        {
            ChartValueBase[] result = new ChartValueBase[points.Length + 1];
            // The shift leaves slot 0 free on a reversed scale, or the last slot otherwise, for
            // the boundary point.
            points.CopyTo(result, this.IsReversedOrientation ? 1 : 0);
            int index = this.IsReversedOrientation ? 0 : (result.Length - 1);
            result[index] = new ConstantChartValue(index, this.GetBoundaryValue(points));
            return result;
        }
        return points;
    }

    /// <summary>
    /// Steps one MajorUnit (1 when unset) past the edge value, going backward on a reversed scale.
    /// For example, a last category value of 5 with no MajorUnit gives 6.
    /// </summary>
    private float GetBoundaryValue(ChartValueBase[] points)
    {
        ChartValueBase edge = this.IsReversedOrientation ? points[0] : points[points.Length - 1];
        float step = double.IsNaN(this.MajorUnit) ? 1f : ((float) this.MajorUnit);
        if (this.IsReversedOrientation)
        {
            step = -step;
        }
        // Date edges, and category edges whose point IsEmpty, are read as OLE Automation dates and
        // moved by AddTimeUnits instead of plain addition.
        if ((this.axisType == DmlChartAxisType.Date) || ((this.axisType == DmlChartAxisType.Category) && edge.IsEmpty()))
        {
            DateTime time = this.AddTimeUnits(DateTime.FromOADate((double) edge.__n5feceb66ffc86f38d952786c()), (double) step);
            return (float) time.ToOADate();
        }
        return edge.__n5feceb66ffc86f38d952786c() + step;
    }

    /// <summary>
    /// Spans from the value returned by Scaling.adpt() (or the first data value when that is NaN)
    /// to the value returned by Scaling.adpu() (or the last data value), placing a point every
    /// MajorUnit time units, default 1.
    /// </summary>
    private ChartValueBase[] BuildDatePoints(ChartValueBase[] points)
    {
        // NumFormat is dereferenced directly here, so date axes need a number format set.
        string format = this.NumFormat.xqv();
        double start = double.IsNaN(this.Scaling.adpt()) ? points[0].__n5feceb66ffc86f38d952786c() : this.Scaling.adpt();
        DateTime first = DateTime.FromOADate(start);
        double end = double.IsNaN(this.Scaling.adpu()) ? points[points.Length - 1].__n5feceb66ffc86f38d952786c() : this.Scaling.adpu();
        DateTime last = DateTime.FromOADate(end);
        double step = double.IsNaN(this.MajorUnit) ? 1.0 : ((float) this.MajorUnit);
        ArrayList list = new ArrayList();
        DateTime current = first;
        // Stops at the first step at or past the end. With a 7-day step over a 10-day span the
        // points fall at days 0, 7 and 14, so the last one may overshoot the end.
        while (current < last)
        {
            list.Add(current);
            current = this.AddTimeUnits(current, step);
        }
        // The final date, at or beyond the end, is always added, so the list never comes out
        // empty.
        list.Add(current);
        ChartValueBase[] result = new ChartValueBase[list.Count];
        for (int i = 0; i < result.Length; i++)
        {
            DateTime time = (DateTime) list[i];
            result[i] = new DataPointValue(i, time.ToOADate(), format);
        }
        return this.AppendBoundaryPoint(result);
    }

    /// <summary>
    /// Uses the major time unit whatever the caller; any unit other than Days or Years counts as
    /// months. Years and months truncate the amount, so 1.5 becomes 1.
    /// </summary>
    private DateTime AddTimeUnits(DateTime time, double amount)
    {
        switch (this.MajorTimeUnit)
        {
            case TimeUnit.Days:
                return time.AddDays(amount);

            case TimeUnit.Years:
                return time.AddYears((int) amount);
        }
        return time.AddMonths((int) amount);
    }

    /// <summary>
    /// Picks value-axis bounds and a step, then builds evenly spaced points. A range with no set
    /// bounds is rounded out to whole steps. Without a fixed MajorUnit, up to four tries widen the
    /// step until the labels fit. For example, a fixed minimum of 0, data up to 47 and no MajorUnit
    /// give step 5, a maximum of 50 and 11 points. Needs at least one collected value.
    /// </summary>
    private ChartValueBase[] BuildValuePoints(ChartValueBase[] points)
    {
        bool hasMin = !double.IsNaN(this.Scaling.adpt());
        bool hasMax = !double.IsNaN(this.Scaling.adpu());
        bool hasMajorUnit = !double.IsNaN(this.MajorUnit);
        double min;
        if (hasMin)
        {
            min = this.Scaling.adpt();
        }
        else
        {
            // With no set minimum, positive data start the axis at 0; otherwise the smallest value
            // is used.
            min = (points[0].__n5feceb66ffc86f38d952786c() > 0f) ? 0f : points[0].__n5feceb66ffc86f38d952786c();
        }
        double max = hasMax ? this.Scaling.adpu() : points[points.Length - 1].__n5feceb66ffc86f38d952786c();
        // A reversed axis whose maximum is exactly 1 treats that maximum as set, so it is not
        // rounded up.
        if (this.IsReversed && (max == 1.0))
        {
            hasMax = true;
        }
        double step = hasMajorUnit ? ((float) this.MajorUnit) : ComputeMajorUnit(min, max, hasMax);
        double available = this.IsVertical ? this.plotBounds.Height : this.plotBounds.Width;
        ChartValueBase[] result = null;
        // Only the first try adds a quarter-step margin when rounding the bounds; later tries
        // round the already rounded bounds to the wider step.
        for (int attempt = 0; attempt < 4; attempt++)
        {
            bool isFirst = attempt == 0;
            if (!hasMin)
            {
                min = FloorToStep(min, step, isFirst);
            }
            if (!hasMax)
            {
                max = CeilToStep(min, max, step, isFirst);
            }
            // Rounding absorbs small floating-point drift, so a span of 50 with step 5 gives 10
            // intervals and 11 points.
            int count = ((int) Math.Round((max - min) / step)) + 1;
            result = new ChartValueBase[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = new DataPointValue(i, min + (step * i), this.FormatCode);
            }
            // An explicit MajorUnit is never widened. Otherwise the points are kept once the
            // estimated label length fits the plot side; after four tries the last set is returned
            // even if it does not fit.
            if (hasMajorUnit || (available >= this.MeasureLabels(result)))
            {
                return result;
            }
            step = NextUnit(step);
        }
        return result;
    }

    /// <summary>
    /// Estimates the room the labels need as the largest label size times the label count, plus
    /// padding. It measures the height for vertical axes and the width otherwise, and needs the
    /// render context and plot bounds to be set.
    /// </summary>
    private double MeasureLabels(ChartValueBase[] labels)
    {
        // Both maxima start from the value AxisMath.afaa returns for the axis text format, so no
        // label is counted as smaller than that.
        float maxHeight = AxisMath.afaa(this.TextFormat, this.renderContext, false);
        float maxWidth = maxHeight;
        ChartDocument document = this.renderContext.adnl().nip().nho();
        float width = this.plotBounds.Width;
        ChartSeriesBase series = this.renderContext.adnl().niq();
        foreach (ChartValueBase label in labels)
        {
            SeriesNameSource text = AxisMath.afaa(label.GetText());
            TransformedShape shape = TransformedShape.Build(text, this.TextFormat, this.ShapeFormat, document, width, this.renderContext, series, true);
            RectangleF bounds = shape.Bounds();
            maxWidth = Math.Max(bounds.Width, maxWidth);
            RectangleF bounds2 = shape.Bounds();
            maxHeight = Math.Max(bounds2.Height, maxHeight);
        }
        // The padding is the value for default text properties plus LabelPadding, added once and
        // not per label.
        float padding = AxisMath.afaa(new TextProperties(), this.renderContext, false) + LabelPadding;
        if (this.IsVertical)
        {
            return (maxHeight * labels.Length) + padding;
        }
        return (maxWidth * labels.Length) + padding;
    }

    /// <summary>
    /// Category and date axes cross at their first value. Value axes cross at 0 when the range
    /// covers it: min -3 and max 8 give 0, while min 5 and max 20 give 5.
    /// </summary>
    private float GetAutoZero()
    {
        if ((this.AxisType == DmlChartAxisType.Category) || (this.AxisType == DmlChartAxisType.Date))
        {
            return this.MinValue;
        }
        if ((this.MinValue <= 0f) && (this.MaxValue >= 0f))
        {
            return 0f;
        }
        return this.MinValue;
    }

    /// <summary>
    /// Walks min, min+step, and so on until it reaches max plus the optional quarter-step margin.
    /// For example, min 0, max 7 and step 2 with margin need 7.5, which gives 8.
    /// </summary>
    private static double CeilToStep(double min, double max, double step, bool withMargin)
    {
        double margin = withMargin ? (step * 0.25) : 0.0;
        double value = 0.0;
        int i = 0;
        while (value < (max + margin))
        {
            value = min + (step * i);
            i++;
        }
        return value;
    }

    /// <summary>
    /// Walks 0, -step, -2·step until it drops to or below min minus the optional margin. For
    /// example, min -3 and step 2 with margin 0.5 give -4. Any min at or above the margin edge
    /// gives 0.
    /// </summary>
    private static double FloorToStep(double min, double step, bool withMargin)
    {
        double margin = withMargin ? (step * 0.25) : 0.0;
        double value = 0.0;
        int i = 0;
        while (value > (min - margin))
        {
            value = -step * i;
            i++;
        }
        // When MathHelper.afsa reports true for min, min is returned unchanged instead of the
        // walked value.
        if (MathHelper.afsa(min))
        {
            return min;
        }
        return value;
    }

    /// <summary>
    /// Moves a step up the 1-2-5 sequence within its power of ten: 1 becomes 2, 20 becomes 50, and
    /// any other mantissa jumps to the next power of ten, so 5 becomes 10. Mantissas are compared
    /// exactly.
    /// </summary>
    private static double NextUnit(double unit)
    {
        int exponent = (int) Math.Floor(Math.Log10(unit));
        double scale = Math.Pow(10.0, (double) exponent);
        double mantissa = unit / scale;
        if (mantissa == 1.0)
        {
            return (2.0 * scale);
        }
        if (mantissa == 2.0)
        {
            return (5.0 * scale);
        }
        return (10.0 * scale);
    }

    /// <summary>
    /// Picks a step of about a tenth of the range from the 1-2-5 sequence. For example, range 80
    /// gives mantissa 8 and step 10, while range 150 gives mantissa 1.5 and step 20.
    /// </summary>
    private static double ComputeMajorUnit(double min, double max, bool exactFit)
    {
        double range = Math.Abs((double) (max - min));
        int exponent = (int) Math.Log10(range);
        // Casting to int truncates toward zero, so a range below 1 needs one lower exponent: 0.5
        // first gets exponent 0, then -1, which leads to a step of 0.1.
        if ((range * Math.Pow(10.0, (double) exponent)) < 1.0)
        {
            exponent--;
        }
        double scale = Math.Pow(10.0, (double) exponent);
        double mantissa = range / scale;
        // When the maximum is fixed and the mantissa is exactly 1, 2 or 5, the range splits into
        // exactly ten steps: range 100 gives 10 here, against 20 without exactFit.
        if (exactFit && ((mantissa == 1.0) || (mantissa == 2.0) || (mantissa == 5.0)))
        {
            return (range / 10.0);
        }
        if ((mantissa >= 1.0) && (mantissa < 2.0))
        {
            return (2.0 * (scale / 10.0));
        }
        if ((mantissa >= 2.0) && (mantissa < 5.0))
        {
            return (5.0 * (scale / 10.0));
        }
        if ((mantissa >= 5.0) && (mantissa < 10.0))
        {
            return (10.0 * (scale / 10.0));
        }
        return (range / 10.0);
    }

    /// <summary>
    /// Date axes, and category axes whose first point IsEmpty, reuse the data-point array itself as
    /// their ticks.
    /// </summary>
    private ChartValueBase[] BuildTicks()
    {
        ChartValueBase first = this.DataPoints[0];
        if ((this.axisType == DmlChartAxisType.Date) || ((this.axisType == DmlChartAxisType.Category) && first.IsEmpty()))
        {
            return this.DataPoints;
        }
        double unit = this.MinorUnit;
        if (double.IsNaN(unit))
        {
            // With no MinorUnit, ticks come at half the spacing of the first two data points on
            // category axes and a fifth of it otherwise; this needs at least two data points.
            double distance = Math.Abs(this.DataPoints[1].__n5feceb66ffc86f38d952786c() - this.DataPoints[0].__n5feceb66ffc86f38d952786c());
            unit = (this.axisType == DmlChartAxisType.Category) ? (distance / 2.0) : (distance / 5.0);
        }
        // The tick count is rounded from axis length over unit. For example, length 50 with unit 2
        // gives 25 intervals and 26 ticks starting at MinValue.
        int count = (int) Math.Round(this.AxisLength / unit);
        ChartValueBase[] result = new ChartValueBase[count + 1];
        for (int i = 0; i <= count; i++)
        {
            result[i] = new DataPointValue(i, this.MinValue + (unit * i), this.FormatCode);
        }
        return result;
    }
}
