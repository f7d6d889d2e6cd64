/*
 * Stores one chart axis's settings, such as position, crossing, tick marks, gridlines, label
 * placement and scaling, and works out layout decisions from them. The constructor fixes only the
 * axis type, so callers must supply the parent group, plot area and render context through
 * SetParentGroup, PlotArea and Layout before measuring labels or calling any member that goes
 * through ParentChart. FitsLabels measures every data point's label as a positioned shape and
 * compares the total against the plot area's length along the axis. ResolvedPosition and
 * ShouldDrawLabels combine Crosses with scale orientations to decide which side the axis sits on
 * and whether its labels are drawn. The text style and the measured text width are built on first
 * use and then cached.
 */
using System;
using System.Drawing;
using DmlChartAxisType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType;
using AxisPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition;
using TimeUnit = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TimeUnit;
using CrossBetween = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.CrossBetween;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

class ChartAxis2 : IPlotOptions
{
    #region var
    private const float LabelSpacing = 153000f;

    private readonly DmlChartAxisType axisType;
    private AxisTextStyle textStyle;
    private ChartGroup parentGroup;
    private RectangleF plotArea;
    private RenderContext3 layout;
    /// <summary>
    /// NaN means "not measured yet". MeasuredWidth fills this on its first call and keeps it, so
    /// later changes to TextMeasure or the layout do not refresh it.
    /// </summary>
    private float measuredWidth = float.NaN;
    private bool isDeleted;
    private bool isMirrored;
    private bool isReversed;

    private bool isLabelVisible;
    private int tickSkip;
    private AxisPosition position;
    private TimeUnit baseTimeUnit;
    private int labelSkip;
    private CrossBetween crossBetween;
    private Crosses crosses;
    private double crossesAt = 0.0;
    private bool hasMultiLevel;
    private AxisScaling scaling;
    private LabelAlignment labelAlignment = LabelAlignment.Left; 
    /// <summary>
    /// This is a percentage that LabelPadding divides by 200, so the default of 100 adds half the
    /// measured text width to the padding.
    /// </summary>
    private int labelScale = 100;
    private ShapeProperties majorGridlines;
    private TickMark majorTickMark = TickMark.Outside;
    private ShapeProperties minorGridlines;
    private TickMark minorTickMark = TickMark.Outside;
    private TimeUnit majorTimeUnit;
    private double minorUnit = double.NaN;
    private TimeUnit minorTimeUnit;
    private double maxValue = double.NaN;
    private bool isMidCategory = false;

    /// <summary>
    /// This object is created once per instance, but Clone copies its reference, so an axis and its
    /// clones share it, along with defaultLine and textMeasure.
    /// </summary>
    private readonly AxisScaleInfo scaleInfo = new AxisScaleInfo();

    private readonly ShapeProperties defaultLine = new ShapeProperties();
    private TickLabelPosition tickLabelPosition = TickLabelPosition.NextTo;
    private AxisTitle title;
    private int tickLabelOffset;
    private int tickMarkSkip;
    private ActionTarget axis;
    private readonly TextProperties textMeasure = new TextProperties();
    #endregion



    /// <summary>
    /// Only the axis type is set here. Until SetParentGroup and Layout are called, ParentChart,
    /// ResolvedPosition, ShouldDrawLabels, IsDateBased and MeasureLabels dereference null fields.
    /// </summary>
    public ChartAxis2(DmlChartAxisType axisType)
    {
        this.axisType = axisType;
    }

    internal bool IsLabelVisible
    {
        get
        {
            return this.isLabelVisible;
        }
        set
        {
            this.isLabelVisible = value;
        }
    }

    internal int TickSkip
    {
        get
        {
            return this.tickSkip;
        }
        set
        {
            this.tickSkip = value;
        }
    }

    internal AxisPosition Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    internal TimeUnit BaseTimeUnit
    {
        get
        {
            return this.baseTimeUnit;
        }
        set
        {
            this.baseTimeUnit = value;
        }
    }

    internal int LabelSkip
    {
        get
        {
            return this.labelSkip;
        }
        set
        {
            this.labelSkip = value;
        }
    }

    internal CrossBetween CrossBetween
    {
        get
        {
            return this.crossBetween;
        }
        set
        {
            this.crossBetween = value;
        }
    }

    internal Crosses Crosses
    {
        get
        {
            return this.crosses;
        }
        set
        {
            this.crosses = value;
        }
    }

    internal double CrossesAt
    {
        get
        {
            return this.crossesAt;
        }
        set
        {
            this.crossesAt = value;
        }
    }

    internal bool HasMultiLevel
    {
        get
        {
            return this.hasMultiLevel;
        }
        set
        {
            this.hasMultiLevel = value;
        }
    }

    internal AxisScaling Scaling
    {
        get
        {
            return this.scaling;
        }
        set
        {
            // A null value is ignored, so once a scaling is assigned it cannot be cleared through
            // this setter. The new scaling receives this axis through ahqe before it is stored.
            if (!(null == value))
            {
                value.ahqe(this);
                this.scaling = value;
            }
        }
    }

    internal LabelAlignment LabelAlignment
    {
        get
        {
            return this.labelAlignment;
        }
        set
        {
            this.labelAlignment = value;
        }
    }

    /// <summary>
    /// LabelScale and several settings below use a getter and setter overload pair instead of a
    /// property, with the same store-and-return behaviour.
    /// </summary>
    internal int LabelScale()
    {
        return this.labelScale;
    }

    internal void LabelScale(int value)
    {
        this.labelScale = value;
    }

    internal ShapeProperties MajorGridlines()
    {
        return this.majorGridlines;
    }

    internal void MajorGridlines(ShapeProperties value)
    {
        this.majorGridlines = value;
    }

    internal TickMark MajorTickMark()
    {
        return this.majorTickMark;
    }

    internal void MajorTickMark(TickMark value)
    {
        this.majorTickMark = value;
    }

    internal ShapeProperties MinorGridlines
    {
        get
        {
            return this.minorGridlines;
        }
        set
        {
            this.minorGridlines = value;
        }
    }

    internal TickMark MinorTickMark()
    {
        return this.minorTickMark;
    }

    internal void MinorTickMark(TickMark value)
    {
        this.minorTickMark = value;
    }

    internal TimeUnit MajorTimeUnit()
    {
        return this.majorTimeUnit;
    }

    internal void MajorTimeUnit(TimeUnit value)
    {
        this.majorTimeUnit = value;
    }

    internal double MinorUnit()
    {
        return this.minorUnit;
    }

    internal void MinorUnit(double value)
    {
        this.minorUnit = value;
    }

    internal TimeUnit MinorTimeUnit()
    {
        return this.minorTimeUnit;
    }

    internal void MinorTimeUnit(TimeUnit value)
    {
        this.minorTimeUnit = value;
    }

    internal double MaxValue()
    {
        return this.maxValue;
    }

    internal void MaxValue(double value)
    {
        this.maxValue = value;
    }

    internal bool IsMidCategory()
    {
        return isMidCategory;
    }

    internal void IsMidCategory(bool value)
    {
        this.isMidCategory = value;
    }

    internal AxisTitle Title()
    {
        return this.title;
    }

    internal void Title(AxisTitle value)
    {
        this.title = value;
    }

    internal AxisScaleInfo ScaleInfo()
    {
        return this.scaleInfo;
    }

    internal ShapeProperties DefaultLine()
    {
        return this.defaultLine;
    }

    internal TickLabelPosition TickLabelPosition
    {
        get
        {
            return this.tickLabelPosition;
        }
        set
        {
            this.tickLabelPosition = value;
        }
    }

    internal int TickLabelOffset
    {
        get
        {
            return this.tickLabelOffset;
        }
        set
        {
            this.tickLabelOffset = value;
        }
    }

    internal int TickMarkSkip
    {
        get
        {
            return this.tickMarkSkip;
        }
        set
        {
            this.tickMarkSkip = value;
        }
    }

    internal TextProperties TextMeasure()
    {
        return this.textMeasure;
    }

    /// <summary>
    /// This acts only when an action target is set and its ozh() is null. It then assigns a
    /// provider built by ChartDrawing.ajae. In every other case nothing changes.
    /// </summary>
    public void Reset()
    {
        if (this.Axis() != null && this.Axis().ozh() == null)
        {
            this.Axis().ozf(ChartDrawing.ajae(""));
        }
    }

    public ActionTarget Axis()
    {
        return this.axis;
    }

    public void SetAxis(ActionTarget value)
    {
        this.axis = value;
    }


    /// <summary>
    /// Each of the four positions maps to the matching title side, and any other AxisPosition value
    /// falls back to Top.
    /// </summary>
    public TitlePosition GetTitlePosition()
    {
        switch (this.Position)
        {
            case AxisPosition.Bottom:
                {
                    return TitlePosition.Bottom;
                }
            case AxisPosition.Left:
                {
                    return TitlePosition.Left;
                }
            case AxisPosition.Right:
                {
                    return TitlePosition.Right;
                }
            case AxisPosition.Top:
                {
                    return TitlePosition.Top;
                }
        }
        return TitlePosition.Top;
    }

    /// <summary>
    /// This returns false in every case. The stored isReversed flag is read through IsReversed2
    /// instead.
    /// </summary>
    public bool IsVisible()
    {
        return false;
    }

    public bool IsReversed()
    {
        return false;
    }

    /// <summary>
    /// MemberwiseClone is shallow, so all reference fields stay shared. textStyle is cleared so
    /// that result.TextStyle() builds a new style bound to the clone rather than reusing this
    /// axis's style. Both styles are then passed to rtw.
    /// </summary>
    internal ChartAxis2 Clone()
    {
        ChartAxis2 result = (ChartAxis2)base.MemberwiseClone();
        result.textStyle = null;
        this.TextStyle().rtw(result.TextStyle());
        return result;
    }

    internal void SetParentGroup(ChartGroup group)
    {
        this.parentGroup = group;
    }

    internal void PlotArea(RectangleF area)
    {
        this.plotArea = area;
    }

    internal void Layout(RenderContext3 context)
    {
        this.layout = context;
    }

    /// <summary>
    /// Vertical axes are compared against the plot height and horizontal ones against the width.
    /// For example, a width of 1,000,000 with 5 labels, each at most 150,000 wide, and a spacing of
    /// 20,000 + 153,000 needs 923,000, so the labels fit.
    /// </summary>
    internal bool FitsLabels(DataPoint[] points)
    {
        float num = this.IsVertical() ? this.plotArea.Height : this.plotArea.Width;
        double available = (double)num;
        double length = this.MeasureLabels(points);
        return available >= length;
    }

    /// <summary>
    /// Both maxima start at the axis's base text measure, so a label is never counted as smaller
    /// than that. The largest label extent is charged once per point, not each label's own size. An
    /// empty array returns only the spacing. Shapes are created with the plot width even for
    /// vertical axes.
    /// </summary>
    private double MeasureLabels(DataPoint[] points)
    {
        float maxHeight = ChartDrawing.aizy(this.TextMeasure(), this.layout, false);
        float maxWidth = maxHeight;
        ChartLayoutInfo layoutInfo = this.layout.ahnc().oya().owx();
        ChartAxisPlot axisPlot = this.layout.ahnc().oya().oxa();
        float width = this.plotArea.Width;
        ChartDataSeries series = this.layout.ahnc().oyb();
        foreach (DataPoint current in points)
        {
            ChartLabelProvider provider = ChartDrawing.ajae(current.__nd4735e3a265e16eee03f5971());
            PositionedShape shape = PositionedShape.Create(provider, this.TextMeasure(), this.DefaultLine(), layoutInfo, axisPlot, width, this.layout, series, true);
            RectangleF extent = shape.Extent();
            maxWidth = Math.Max(extent.Width, maxWidth);
            RectangleF extent2 = shape.Extent();
            maxHeight = Math.Max(extent2.Height, maxHeight);
        }
        // The spacing uses a fresh TextProperties instead of this axis's TextMeasure, plus a fixed
        // 153000 units.
        float spacing = ChartDrawing.aizy(new TextProperties(), this.layout, false) + 153000f;
        if (this.IsVertical())
        {
            return (double)(maxHeight * (float)points.Length + spacing);
        }
        return (double)(maxWidth * (float)points.Length + spacing);
    }

    /// <summary>
    /// The style is created on first request from this axis and reused afterwards. Clone relies on
    /// clearing the field to force a new one.
    /// </summary>
    internal AxisTextStyle TextStyle()
    {
        if (this.textStyle == null)
        {
            this.textStyle = AxisTextStyle.rtw(this);
        }
        return this.textStyle;
    }

    internal DmlChartAxisType AxisType()
    {
        return this.axisType;
    }

    internal bool IsVertical()
    {
        // Only Left and Right count as vertical. Top, Bottom and any other value are treated as
        // horizontal.
        return AxisPosition.Left == this.Position || AxisPosition.Right == this.Position;
    }

    /// <summary>
    /// The axis is looked up in the parent group by LabelSkip. This requires SetParentGroup to have
    /// been called first.
    /// </summary>
    internal ChartAxis2 ParentChart()
    {
        return this.parentGroup.aqoj(this.LabelSkip);
    }

    /// <summary>
    /// This is true only when the axis from ParentChart crosses Between and this axis is a Category
    /// or Date axis. A Value axis always gives false.
    /// </summary>
    internal bool IsDateBased()
    {
        return this.ParentChart().CrossBetween == CrossBetween.Between
            && (this.axisType == DmlChartAxisType.Category || this.axisType == DmlChartAxisType.Date);
    }

    internal bool HasNoTickLabels()
    {
        return this.TickLabelPosition == TickLabelPosition.None;
    }

    /// <summary>
    /// The near side is a resolved Left or Bottom, and the resolved side uses the other axis's
    /// orientation. When this axis's own scale runs MaxMin, High and Low swap meaning. A far-side
    /// axis draws labels only when the position maps to low. A near-side axis draws them unless it
    /// maps to high. So NextTo draws on the near side but not on the far side. For example, Left
    /// with High and MinMax returns false.
    /// </summary>
    internal bool ShouldDrawLabels()
    {
        bool onNearSide;
        if (this.ResolvedPosition() == AxisPosition.Left)
        {
            onNearSide = true;
        }
        else
        {
            onNearSide = (this.ResolvedPosition() == AxisPosition.Bottom);
        }
        bool atHigh;
        if (this.IsReversedOrientation())
        {
            atHigh = (this.TickLabelPosition == TickLabelPosition.Low);
        }
        else
        {
            atHigh = (this.TickLabelPosition == TickLabelPosition.High);
        }
        bool atLow;
        if (this.IsReversedOrientation())
        {
            atLow = (this.TickLabelPosition == TickLabelPosition.High);
        }
        else
        {
            atLow = (this.TickLabelPosition == TickLabelPosition.Low);
        }
        if (!onNearSide)
        {
            return atLow;
        }
        if (!atHigh)
        {
            return true;
        }
        return atLow;
    }

    /// <summary>
    /// Crosses Max on a MinMax scale, or Min on a MaxMin scale, moves Left to Right and Bottom to
    /// Top. The opposite pairings move Right to Left and Top to Bottom. For example, a Left axis
    /// crossing Max on a MinMax scale resolves to Right. Any other Crosses value, or an axis
    /// already on the target side, keeps Position.
    /// </summary>
    internal AxisPosition ResolvedPosition()
    {
        Orientation orientation = this.ParentChart().ScaleInfo().ahpm();
        if ((this.Crosses == Crosses.Max && orientation == Orientation.MinMax)
            || (this.Crosses == Crosses.Min && orientation == Orientation.MaxMin))
        {
            if (this.Position == AxisPosition.Left)
            {
                return AxisPosition.Right;
            }
            if (this.Position == AxisPosition.Bottom)
            {
                return AxisPosition.Top;
            }
        }
        if ((this.Crosses == Crosses.Min && orientation == Orientation.MinMax)
            || (this.Crosses == Crosses.Max && orientation == Orientation.MaxMin))
        {
            if (this.Position == AxisPosition.Right)
            {
                return AxisPosition.Left;
            }
            if (this.Position == AxisPosition.Top)
            {
                return AxisPosition.Bottom;
            }
        }
        return this.Position;
    }

    internal bool HasNextToLabels()
    {
        return TickLabelPosition.NextTo == this.TickLabelPosition;
    }

    /// <summary>
    /// Unlike ResolvedPosition, this checks this axis's own scale orientation, not the orientation
    /// from ParentChart.
    /// </summary>
    internal bool IsReversedOrientation()
    {
        return this.ScaleInfo().ahpm() == Orientation.MaxMin;
    }

    internal bool IsDeleted()
    {
        return this.isDeleted;
    }

    internal void IsDeleted(bool value)
    {
        this.isDeleted = value;
    }

    internal bool IsMirrored()
    {
        return this.isMirrored;
    }

    internal void IsMirrored(bool value)
    {
        this.isMirrored = value;
    }

    internal bool IsReversed2()
    {
        return this.isReversed;
    }

    internal void IsReversed(bool value)
    {
        this.isReversed = value;
    }

    /// <summary>
    /// The width is measured once with this axis's text properties and the current layout, so
    /// Layout must be set before the first call.
    /// </summary>
    internal float MeasuredWidth()
    {
        if (float.IsNaN(this.measuredWidth))
        {
            this.measuredWidth = ChartDrawing.aizy(this.TextMeasure(), this.layout, false);
        }
        return this.measuredWidth;
    }

    /// <summary>
    /// The inset is a quarter of the measured width, so a width of 400 gives 100.
    /// </summary>
    internal float LabelInset()
    {
        return this.MeasuredWidth() / 4f;
    }

    /// <summary>
    /// With a width of 400, a LabelScale of 100 gives 100 + 400 × 0.5 = 300, and 200 gives 100 +
    /// 400 = 500.
    /// </summary>
    internal float LabelPadding()
    {
        return this.LabelInset() + this.MeasuredWidth() * ((float)this.LabelScale() / 200f);
    }

    /// <summary>
    /// An axis without a title yields an empty string instead of null, so callers need no null
    /// check.
    /// </summary>
    internal string TitleText()
    {
        if (this.Title() == null)
        {
            return "";
        }
        return this.Title().aayh();
    }

    /// <summary>
    /// Without a scaling object the factor is 1.0, which leaves values unchanged.
    /// </summary>
    internal double ScalingFactor()
    {
        if (this.Scaling != null)
        {
            return this.Scaling.ahqi();
        }
        return 1.0;
    }
}
