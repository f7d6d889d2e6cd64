/// <summary>
/// Holds one chart axis's settings, such as tick marks, units, crossing, label position, gridlines,
/// title and line format, mostly behind paired get and set methods. Before layout, a caller hands
/// it the AxisCollection, the plot bounds and the RenderContext2. CrossingAxis finds the other axis
/// through the collection, and ResolvedPosition, ShouldSwapLabelEdges and IsDateAxis combine this
/// axis's settings with that axis's. Label sizes come from ChartHelper and the render context:
/// LabelHeight is measured once and cached, LabelExtent builds on it, and MeasureLabels lays out
/// every tick label so LabelsFitWithin can compare the total with the matching side of the plot.
/// Format is built on first use and rebuilt for each clone.
/// </summary>
internal class ChartAxis : ITitleSettings
{
    private const float LabelGap = 153000f;

    /// <summary>
    /// Fixed at construction; IsDateAxis compares it with the Value and Date kinds.
    /// </summary>
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType axisType;

    /// <summary>
    /// Null until Format() first runs; CloneAxis sets it back to null in the copy so the clone
    /// builds an instance of its own.
    /// </summary>
    private AxisFormat format;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment labelAlignment = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment.Left;

    /// <summary>
    /// Percent scale read by LabelExtent; the default 100 adds half a label height there.
    /// </summary>
    private int labelOffsetPercent = 100;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark majorTickMark = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark minorTickMark = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside;

    /// <summary>
    /// Both units start as NaN, not zero; any test for an unset unit must use double.IsNaN, because
    /// NaN never equals itself.
    /// </summary>
    private double majorUnit = double.NaN;

    private double minorUnit = double.NaN;

    /// <summary>
    /// Returned by LabelStyle(); IsReversedOrientation reads its Direction, and ResolvedPosition
    /// reads the crossing axis's copy of the same setting. MemberwiseClone in CloneAxis leaves the
    /// original and the clone sharing this object.
    /// </summary>
    private readonly AxisScaling scaling = new AxisScaling();

    private readonly AxisPath shapeProperties = new AxisPath();

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition tickLabelPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.NextTo;

    private readonly TextDefaults textDefaults = new TextDefaults();

    /// <summary>
    /// Must be set through AxisCollection(value) before CrossingAxis runs, and with it IsDateAxis,
    /// ResolvedPosition and ShouldSwapLabelEdges, because CrossingAxis calls apur on it directly.
    /// </summary>
    private AxisCollection axisCollection;

    /// <summary>
    /// Holds an empty rectangle until PlotBounds(value) runs; LabelsFitWithin and MeasureLabels
    /// read its Width and Height.
    /// </summary>
    private System.Drawing.RectangleF plotBounds;

    /// <summary>
    /// MeasureLabels calls agtj() on this directly, so ChartModel(value) has to come before any
    /// measuring.
    /// </summary>
    private RenderContext2 chartModel;

    private bool isDeleted;

    private bool isDualAxis;

    private IChartAxis titleHolder;

    private bool isLabelLocked;

    /// <summary>
    /// NaN means not measured yet; LabelHeight fills it once and nothing shown clears it
    /// afterwards.
    /// </summary>
    private float labelHeight = float.NaN;

    private bool isTitleVisible;

    private int axisId;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition axisPosition;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit baseTimeUnit;

    /// <summary>
    /// Besides its own getter, this value is the key CrossingAxis passes to the collection lookup.
    /// </summary>
    private int labelSkip;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween crossBetween;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses crosses;

    private double crossesAt;

    private bool isReversed;

    private LineFormat axisLine;

    private AxisPath majorGridlines;

    private AxisPath minorGridlines;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit majorTimeUnit;

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit minorTimeUnit;

    private bool isCrossingAuto;

    private AxisTitle title;

    private int tickMarkSkip;

    private int tickLabelSkip;

    public ChartAxis(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType type)
    {
        axisType = type;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsTitleVisible() => isTitleVisible;

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsTitleVisible(bool value)
    {
        isTitleVisible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int AxisId() => axisId;

    [System.Runtime.CompilerServices.SpecialName]
    internal void AxisId(int value)
    {
        axisId = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition AxisPosition() => axisPosition;

    [System.Runtime.CompilerServices.SpecialName]
    internal void AxisPosition(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition value)
    {
        axisPosition = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit BaseTimeUnit() => baseTimeUnit;

    [System.Runtime.CompilerServices.SpecialName]
    internal void BaseTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit value)
    {
        baseTimeUnit = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int LabelSkip() => labelSkip;

    [System.Runtime.CompilerServices.SpecialName]
    internal void LabelSkip(int value)
    {
        labelSkip = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween CrossBetween() => crossBetween;

    [System.Runtime.CompilerServices.SpecialName]
    internal void CrossBetween(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween value)
    {
        crossBetween = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses Crosses() => crosses;

    [System.Runtime.CompilerServices.SpecialName]
    internal void Crosses(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses value)
    {
        crosses = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double CrossesAt() => crossesAt;

    [System.Runtime.CompilerServices.SpecialName]
    internal void CrossesAt(double value)
    {
        crossesAt = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsReversed() => isReversed;

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsReversed(bool value)
    {
        isReversed = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineFormat AxisLine() => axisLine;

    [System.Runtime.CompilerServices.SpecialName]
    internal void AxisLine(LineFormat value)
    {
        // A null argument is ignored and keeps the current line rather than clearing it, so
        // LineWidth goes on reporting the old line's width.
        if (value == null)
        {
            return;
        }
        // The new line gets agwl(this) before it is stored, so it is linked to this axis before
        // anything can read it back.
        value.agwl(this);
        axisLine = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment LabelAlignment() => labelAlignment;

    [System.Runtime.CompilerServices.SpecialName]
    internal void LabelAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LabelAlignment value)
    {
        labelAlignment = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int LabelOffsetPercent() => labelOffsetPercent;

    [System.Runtime.CompilerServices.SpecialName]
    internal void LabelOffsetPercent(int value)
    {
        labelOffsetPercent = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AxisPath MajorGridlines() => majorGridlines;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MajorGridlines(AxisPath value)
    {
        majorGridlines = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark MajorTickMark() => majorTickMark;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MajorTickMark(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark value)
    {
        majorTickMark = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AxisPath MinorGridlines() => minorGridlines;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MinorGridlines(AxisPath value)
    {
        minorGridlines = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark MinorTickMark() => minorTickMark;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MinorTickMark(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark value)
    {
        minorTickMark = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit MajorTimeUnit() => majorTimeUnit;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MajorTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit value)
    {
        majorTimeUnit = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double MajorUnit() => majorUnit;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MajorUnit(double value)
    {
        majorUnit = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit MinorTimeUnit() => minorTimeUnit;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MinorTimeUnit(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit value)
    {
        minorTimeUnit = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double MinorUnit() => minorUnit;

    [System.Runtime.CompilerServices.SpecialName]
    internal void MinorUnit(double value)
    {
        minorUnit = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsCrossingAuto() => isCrossingAuto;

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsCrossingAuto(bool value)
    {
        isCrossingAuto = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AxisTitle Title() => title;

    [System.Runtime.CompilerServices.SpecialName]
    internal void Title(AxisTitle value)
    {
        title = value;
    }

    /// <summary>
    /// Returns the scaling object, not a separate label style; its Direction decides whether the
    /// axis runs MaxMin.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal AxisScaling LabelStyle() => scaling;

    [System.Runtime.CompilerServices.SpecialName]
    internal AxisPath ShapeProperties() => shapeProperties;

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition TickLabelPosition() => tickLabelPosition;

    [System.Runtime.CompilerServices.SpecialName]
    internal void TickLabelPosition(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition value)
    {
        tickLabelPosition = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int TickMarkSkip() => tickMarkSkip;

    [System.Runtime.CompilerServices.SpecialName]
    internal void TickMarkSkip(int value)
    {
        tickMarkSkip = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int TickLabelSkip() => tickLabelSkip;

    [System.Runtime.CompilerServices.SpecialName]
    internal void TickLabelSkip(int value)
    {
        tickLabelSkip = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextDefaults TextDefaults() => textDefaults;

    /// <summary>
    /// Does nothing when there is no holder or when the holder's ogh() already returns something.
    /// Otherwise it hands ogf a value that ChartHelper.aigh builds from the string PdfNamedAction.b
    /// returns.
    /// </summary>
    public void ApplyTitleDefaults()
    {
        if (TitleHolder() == null)
        {
            return;
        }
        if (TitleHolder().ogh() != null)
        {
            return;
        }
        TitleHolder().ogf(ChartHelper.aigh(LanvoDex.Actions.PdfNamedAction.b("", 18)));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IChartAxis TitleHolder() => titleHolder;

    [System.Runtime.CompilerServices.SpecialName]
    public void TitleHolder(IChartAxis value)
    {
        titleHolder = value;
    }

    /// <summary>
    /// Maps each of the four axis positions to the title position of the same name; any other value
    /// falls back to Top.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition TitlePosition()
    {
        switch (AxisPosition())
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Left;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Bottom;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Right;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Top;
            default:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Top;
        }
    }

    /// <summary>
    /// IsLocked and IsHidden return false whatever the axis state.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked() => false;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHidden()
    {
        return false;
    }

    internal ChartAxis CloneAxis()
    {
        // MemberwiseClone copies fields shallowly, so scaling, shapeProperties, textDefaults, the
        // gridlines, the title and the axis line are all shared between the original and the
        // clone.
        ChartAxis clone = (ChartAxis)MemberwiseClone();
        // Clearing the copied reference makes clone.Format() build a new AxisFormat tied to the
        // clone; without this step both axes would hold one format object.
        clone.format = null;
        // clone.Format() is evaluated first and creates the clone's format, which is then passed
        // to rab on this axis's own format.
        Format().rab(clone.Format());
        return clone;
    }

    internal void AxisCollection(AxisCollection value)
    {
        axisCollection = value;
    }

    internal void PlotBounds(System.Drawing.RectangleF value)
    {
        plotBounds = value;
    }

    internal void ChartModel(RenderContext2 value)
    {
        chartModel = value;
    }

    /// <summary>
    /// Returns true when the summed label size is no larger than the matching plot side. For
    /// example, a required 1,333,000 against a plot height of 1,200,000 gives false.
    /// </summary>
    internal bool LabelsFitWithin(AxisTick[] ticks)
    {
        // Left and Right axes are measured against the plot height; all other positions are
        // measured against the width.
        double available = (IsVerticalAxis() ? plotBounds.Height : plotBounds.Width);
        double required = MeasureLabels(ticks);
        return available >= required;
    }

    /// <summary>
    /// Adds up one maximum-size slot for each tick plus a fixed spacing. On a vertical axis the
    /// slots are the tallest label, elsewhere the widest.
    /// </summary>
    private double MeasureLabels(AxisTick[] ticks)
    {
        // Both maxima start at the default text height, so short labels never count as smaller
        // than one line.
        float maxWidth = ChartHelper.aigb(TextDefaults(), chartModel, false);
        float maxHeight = maxWidth;
        // The host, metrics and color scheme are read once before the loop and reused for every
        // tick layout.
        ContextHost contextHost = chartModel.agtj().oez().odw();
        AxisMetrics metrics = chartModel.agtj().oez().odz();
        float availableWidth = plotBounds.Width;
        ColorScheme colorScheme = chartModel.agtj().ofa();
        AxisTick[] tickArray = ticks;
        // The spacing measures a new TextDefaults rather than this axis's own, then adds the fixed
        // 153000 gap.
        float spacing = ChartHelper.aigb(new TextDefaults(), chartModel, false) + 153000f;
        // Every label is laid out against the plot width as available width, on vertical axes too.
        foreach (AxisTick tick in tickArray)
        {
            LabelSource definition = ChartHelper.aigh(tick.__n6b86b273ff34fce19d6b804e());
            ElementLayout layout = ElementLayout.amov(definition, TextDefaults(), ShapeProperties(), contextHost, metrics, availableWidth, chartModel, colorScheme, true);
            maxWidth = System.Math.Max(layout.amoy().Width, maxWidth);
            maxHeight = System.Math.Max(layout.amoy().Height, maxHeight);
        }
        // Example: a vertical axis with 4 ticks, a tallest label of 250,000 and a default height
        // of 180,000 gives 4*250,000 + 180,000 + 153,000 = 1,333,000. An empty tick array leaves
        // only the spacing. A null array throws at the foreach.
        return (IsVerticalAxis() ? maxHeight : maxWidth) * (float)ticks.Length + spacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AxisFormat Format()
    {
        // Built on first access from this axis and reused after that; CloneAxis depends on this to
        // give each copy its own format.
        if (format == null)
        {
            format = AxisFormat.rab(this);
        }
        return format;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType AxisType() => axisType;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsVerticalAxis()
    {
        // Only Left and Right count as vertical. Top, Bottom and any other position return false.
        if (AxisPosition() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
        {
            return AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right;
        }
        return true;
    }

    /// <summary>
    /// The lookup key is the labelSkip value, so changing LabelSkip changes which axis is treated
    /// as the crossing one.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ChartAxis CrossingAxis() => axisCollection.apur(LabelSkip());

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDateAxis()
    {
        // Returns false whenever the crossing axis uses Midline, whatever this axis's own type is.
        if (CrossingAxis().CrossBetween() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween.Midline)
        {
            return false;
        }
        // Otherwise the result is true for both the Value and Date axis types and false for any
        // other type.
        if (axisType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Value)
        {
            return true;
        }
        return axisType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Date;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsTickLabelNone() => TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.None;

    /// <summary>
    /// Combines the resolved position with the label position and orientation. Example: resolved
    /// Left, MinMax and High gives false, while NextTo gives true. Resolved Right, MinMax and Low
    /// gives true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ShouldSwapLabelEdges()
    {
        // Left and Bottom count as the near edge, judged on the resolved position rather than the
        // stored one.
        bool atNearEdge = ResolvedPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left
            || ResolvedPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom;
        // High and Low swap meaning when this axis runs MaxMin, so "far" is Low there and High
        // otherwise.
        bool labelsAtFarSide = IsReversedOrientation()
            ? TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.Low
            : TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.High;
        bool labelsAtNearSide = IsReversedOrientation()
            ? TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.High
            : TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.Low;
        // On Right, Top or any other edge, the result is true only when the labels sit on the near
        // side.
        if (!atNearEdge)
        {
            return labelsAtNearSide;
        }
        // On Left or Bottom the result is true unless the labels sit on the far side; NextTo and
        // None also give true.
        if (!labelsAtFarSide)
        {
            return true;
        }
        // Reached only when the far-side flag is true. Both flags use the same orientation and
        // cannot both hold, so this returns false.
        return labelsAtNearSide;
    }

    /// <summary>
    /// Moves the stored position to the opposite edge when the crossing point lies at the other end
    /// of the crossing axis, judged by that axis's Direction.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition ResolvedPosition()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation direction = CrossingAxis().LabelStyle().Direction();
        // Min on a MaxMin crossing axis, or Max on a MinMax one, puts the crossing at the far end.
        // Example: Crosses Min, MaxMin and a stored Left resolves to Right.
        bool crossesAtFarEnd = (Crosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Min && direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin)
            || (Crosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Max && direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax);
        if (crossesAtFarEnd)
        {
            // Only Left and Bottom are moved here; a stored Right or Top falls through to the next
            // check unchanged.
            if (AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right;
            }
            if (AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top;
            }
        }
        // Min on MinMax or Max on MaxMin puts the crossing at the near end, which moves Right to
        // Left and Top to Bottom.
        bool crossesAtNearEnd = (Crosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Min && direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax)
            || (Crosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Max && direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin);
        if (crossesAtNearEnd)
        {
            if (AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left;
            }
            if (AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom;
            }
        }
        // Any other combination keeps the stored position, including Crosses values other than Min
        // and Max.
        return AxisPosition();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasNextToLabels() => TickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.NextTo;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsReversedOrientation() => LabelStyle().Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDeleted() => isDeleted;

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsDeleted(bool value)
    {
        isDeleted = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDualAxis() => isDualAxis;

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsDualAxis(bool value)
    {
        isDualAxis = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLabelLocked() => isLabelLocked;

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsLabelLocked(bool value)
    {
        isLabelLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float LabelHeight()
    {
        // Measured from this axis's TextDefaults on first call only; later changes to the text
        // defaults or the render context do not refresh the cached value.
        if (float.IsNaN(labelHeight))
        {
            labelHeight = ChartHelper.aigb(TextDefaults(), chartModel, false);
        }
        return labelHeight;
    }

    /// <summary>
    /// Divides by 4, so it returns a quarter of the height despite the name. A height of 400 gives
    /// 100.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal float HalfLabelHeight() => LabelHeight() / 4f;

    /// <summary>
    /// Adds the quarter height and the label height scaled by percent/200. With height 400 and
    /// percent 100: 100 + 400*0.5 = 300. With percent 0 only the 100 remains.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal float LabelExtent() => HalfLabelHeight() + LabelHeight() * ((float)LabelOffsetPercent() / 200f);

    [System.Runtime.CompilerServices.SpecialName]
    internal string TitleText()
    {
        // With no title, returns an empty string instead of null.
        if (Title() == null)
        {
            return "";
        }
        return Title().aaer();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double LineWidth()
    {
        // Reports 1.0 when no axis line has been set; otherwise it returns the line's own agwp()
        // value.
        if (AxisLine() == null)
        {
            return 1.0;
        }
        return AxisLine().agwp();
    }
}
