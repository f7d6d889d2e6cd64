/*
 * Converts pairs of axis values to positions on a cartesian plot, sizes the plot margins to fit
 * axis labels, and draws axis lines, tick marks, gridlines and tick labels. Every position comes
 * from ValueToPoint, which scales each value by the plot size over the axis span and offsets it by
 * the left and top margins. LayoutChart sets the margins from measured label sizes, and the label
 * sizes are measured once and cached. The same rotation test, PrimaryLabelsRotated, decides both
 * how much room the primary labels take and how each label is placed and turned.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartRendererBase
{
    /// <summary>
    /// Start as SizeF.Empty so the first read of PrimaryLabelSize or SecondaryLabelSize measures
    /// the labels.
    /// </summary>
    private SizeF primaryLabelSizeCache;
    private SizeF secondaryLabelSizeCache;

    internal CartesianPlaneRenderer(AxisModel primaryAxis, AxisModel secondaryAxis, ChartLayout layout, RectangleF bounds, bool isPlotAreaRenderer)
        : base(primaryAxis, secondaryAxis, layout, bounds)
    {
        primaryLabelSizeCache = SizeF.Empty;
        secondaryLabelSizeCache = SizeF.Empty;
        SetStyle(isPlotAreaRenderer);
    }

    public override DmlChartPlaneType ChartPlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    private float SecondaryUnitSize
    {
        get { return PlotHeight / SecondaryAxis.ScaleSpan; }
    }

    private float PrimaryUnitSize
    {
        get { return PlotWidth / PrimaryAxis.ScaleSpan; }
    }

    /// <summary>
    /// Distance in axis units from the secondary axis start to its crossing point, measured from
    /// MaxScale when reversed. Example: scale 0..50 crossing at 10 gives 10, or 40 when reversed.
    /// </summary>
    private float SecondaryOriginOffset
    {
        get
        {
            float distance;
            if (SecondaryAxis.IsReverse)
                distance = SecondaryAxis.MaxScale - SecondaryAxis.CrossesAt;
            else
                distance = SecondaryAxis.CrossesAt - SecondaryAxis.MinScale;
            return Math.Abs(distance);
        }
    }

    private float SecondaryOriginRemainder
    {
        get { return SecondaryAxis.ScaleSpan - SecondaryOriginOffset; }
    }

    private float PrimaryOriginOffset
    {
        get
        {
            float distance;
            if (PrimaryAxis.IsReverse)
                distance = PrimaryAxis.MaxScale - PrimaryAxis.CrossesAt;
            else
                distance = PrimaryAxis.CrossesAt - PrimaryAxis.MinScale;
            return Math.Abs(distance);
        }
    }

    private float PrimaryOriginRemainder
    {
        get { return PrimaryAxis.ScaleSpan - PrimaryOriginOffset; }
    }

    /// <summary>
    /// Labels rotate when the widest label is wider than the space between the labels that get
    /// drawn. Example: width 60, interval 40, step 1 gives 60 &gt; 40, so they rotate.
    /// </summary>
    private bool PrimaryLabelsRotated
    {
        get { return PrimaryLabelWidth > PrimaryInterval * PrimaryLabelStep; }
    }

    private float SecondaryLabelWidth
    {
        get { return SecondaryLabelSize.Width; }
    }

    private float PrimaryLabelWidth
    {
        get { return PrimaryLabelSize.Width; }
    }

    private float PrimaryLabelHeight
    {
        get
        {
            if (!PrimaryLabelsRotated)
                return PrimaryLabelSize.Height;
            return GetRotatedExtent(PrimaryLabelSize);
        }
    }

    /// <summary>
    /// Spacing in pixels between major ticks over the plot height; the divisor is at least 1, so
    /// zero or one tick gives the whole height.
    /// </summary>
    private float SecondaryInterval
    {
        get { return PlotHeight / Math.Max(SecondaryAxis.MajorTicks.Length - 1, 1); }
    }

    private int SecondaryLabelStep
    {
        get { return CategoryMath.CalcLabelIntervalGap(SecondaryInterval, SecondaryAxis.TextProperties, Context); }
    }

    private float PrimaryInterval
    {
        get { return PlotWidth / Math.Max(PrimaryAxis.MajorTicks.Length - 1, 1); }
    }

    private int PrimaryLabelStep
    {
        get { return CategoryMath.CalcLabelIntervalGap(PrimaryInterval, PrimaryAxis.TextProperties, Context); }
    }

    /// <summary>
    /// When the axis crosses between categories, labels sit half an interval along, at the centre
    /// of each category rather than on the tick.
    /// </summary>
    private float PrimaryLabelOffset
    {
        get
        {
            if (!PrimaryAxis.IsCrossBetween) return 0f;
            return PrimaryInterval / 2f;
        }
    }

    private float SecondaryLabelOffset
    {
        get
        {
            if (!SecondaryAxis.IsCrossBetween) return 0f;
            return SecondaryInterval / 2f;
        }
    }

    private SizeF PrimaryLabelSize
    {
        get
        {
            // A cached size of zero width and height counts as unset, so labels that all measure
            // empty are measured again on each read.
            if (primaryLabelSizeCache.IsEmpty)
                primaryLabelSizeCache = MeasureLabels(PrimaryAxis.MajorTicks, PrimaryAxis);
            return primaryLabelSizeCache;
        }
    }

    private SizeF SecondaryLabelSize
    {
        get
        {
            if (secondaryLabelSizeCache.IsEmpty)
                secondaryLabelSizeCache = MeasureLabels(SecondaryAxis.MajorTicks, SecondaryAxis);
            return secondaryLabelSizeCache;
        }
    }

    public override PointF Origin()
    {
        return ValueToPoint(PrimaryAxis.CrossesAt, SecondaryAxis.CrossesAt);
    }

    /// <summary>
    /// When not transposed, first goes to the secondary axis and second to the primary. The result
    /// moves right and up by the label offsets so points line up with category centres.
    /// </summary>
    public override PointF ToChartPoint(float first, float second)
    {
        float primaryValue = IsTransposed ? first : second;
        float secondaryValue = IsTransposed ? second : first;
        PointF point = ValueToPoint(primaryValue, secondaryValue);
        return new PointF(point.X + PrimaryLabelOffset, point.Y - SecondaryLabelOffset);
    }

    /// <summary>
    /// Example: PlotWidth 400 and a span of 100 give 4 pixels per unit, so value 25 over MinScale 0
    /// maps to x = 100, or 300 when reversed, plus LeftMargin. Y is flipped unless reversed,
    /// because screen y grows downward.
    /// </summary>
    private PointF ValueToPoint(float primaryValue, float secondaryValue)
    {
        primaryValue -= PrimaryAxis.MinScale;
        secondaryValue -= SecondaryAxis.MinScale;

        float x;
        if (PrimaryAxis.IsReverse)
            x = PlotWidth - primaryValue * PrimaryUnitSize;
        else
            x = primaryValue * PrimaryUnitSize;
        x += LeftMargin;

        float y;
        if (SecondaryAxis.IsReverse)
            y = secondaryValue * SecondaryUnitSize;
        else
            y = PlotHeight - secondaryValue * SecondaryUnitSize;
        y += TopMargin;

        return new PointF(x, y);
    }

    /// <summary>
    /// Primary gridlines run the full height of the secondary range. Minor lines are drawn before
    /// major ones so the major lines are drawn last.
    /// </summary>
    protected override void DrawPrimaryAxisLines()
    {
        PointF start = ValueToPoint(PrimaryAxis.CrossesAt, SecondaryAxis.MinScale);
        PointF end = ValueToPoint(PrimaryAxis.CrossesAt, SecondaryAxis.MaxScale);

        if (PrimaryAxis.MinorGridlines != null)
            DrawGridlines(PrimaryAxis, start, end, true, false);
        if (PrimaryAxis.MajorGridlines != null)
            DrawGridlines(PrimaryAxis, start, end, true, true);
    }

    protected override void DrawSecondaryAxisLines()
    {
        PointF start = ValueToPoint(PrimaryAxis.MinScale, SecondaryAxis.CrossesAt);
        PointF end = ValueToPoint(PrimaryAxis.MaxScale, SecondaryAxis.CrossesAt);

        if (SecondaryAxis.MinorGridlines != null)
            DrawGridlines(SecondaryAxis, start, end, false, false);
        if (SecondaryAxis.MajorGridlines != null)
            DrawGridlines(SecondaryAxis, start, end, false, true);
    }

    /// <summary>
    /// Both coordinates of each tick are converted with the same value. Only X is used for primary
    /// lines and only Y for secondary lines, and the other coordinate comes from start and end.
    /// </summary>
    private void DrawGridlines(AxisModel axis, PointF start, PointF end, bool isPrimary, bool isMajor)
    {
        DataPoint[] ticks = isMajor ? axis.MajorTicks : axis.MinorTicks;
        AxisLine line = isMajor ? axis.MajorGridlines : axis.MinorGridlines;

        foreach (DataPoint tick in ticks)
        {
            PointF point = ValueToPoint(tick.Value, tick.Value);
            PointF from = isPrimary ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF to = isPrimary ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            DrawLine(from, to, line, isMajor);
        }
    }

    /// <summary>
    /// Draws the axis line across the whole primary range where the secondary axis crosses it, then
    /// a tick mark at every major tick.
    /// </summary>
    protected override void DrawPrimaryLabels()
    {
        PointF start = ValueToPoint(PrimaryAxis.MinScale, SecondaryAxis.CrossesAt);
        PointF end = ValueToPoint(PrimaryAxis.MaxScale, SecondaryAxis.CrossesAt);
        DrawLine(start, end, PrimaryAxis.LineFormat);

        for (int i = 0; i < PrimaryAxis.MajorTicks.Length; i++)
        {
            DataPoint tick = PrimaryAxis.MajorTicks[i];
            PointF anchor = ValueToPoint(tick.Value, SecondaryAxis.CrossesAt);

            float tickY;
            // Tick marks point up from the axis line when the axis is at the top and down
            // otherwise.
            if (PrimaryAxis.Position == AxisPosition.Top)
                tickY = anchor.Y - HorizontalTickLength;
            else
                tickY = anchor.Y + HorizontalTickLength;

            PointF tickEnd = new PointF(anchor.X, tickY);
            DrawLine(tickEnd, anchor, PrimaryAxis.LineFormat);

            // Only every PrimaryLabelStep-th tick gets a label. With step 2, ticks 0, 2, 4 and so
            // on are labelled.
            if (i % PrimaryLabelStep == 0)
            {
                DrawAxisTitle(tick, false);
            }
        }
    }

    protected override void DrawSecondaryLabels()
    {
        PointF start = ValueToPoint(PrimaryAxis.CrossesAt, SecondaryAxis.MinScale);
        PointF end = ValueToPoint(PrimaryAxis.CrossesAt, SecondaryAxis.MaxScale);
        DrawLine(start, end, SecondaryAxis.LineFormat);

        for (int i = 0; i < SecondaryAxis.MajorTicks.Length; i++)
        {
            DataPoint tick = SecondaryAxis.MajorTicks[i];
            PointF anchor = ValueToPoint(PrimaryAxis.CrossesAt, tick.Value);

            float tickX;
            if (SecondaryAxis.Position == AxisPosition.Left)
                tickX = anchor.X - VerticalTickLength;
            else
                tickX = anchor.X + VerticalTickLength;

            PointF tickEnd = new PointF(tickX, anchor.Y);
            DrawLine(tickEnd, anchor, SecondaryAxis.LineFormat);

            if (i % SecondaryLabelStep == 0)
            {
                DrawAxisTitle(tick, true);
            }
        }
    }

    /// <summary>
    /// Labels sit at the other axis's LabelAnchor value, not at its crossing point, and are then
    /// shifted by gaps, offsets and the label size.
    /// </summary>
    protected override void DrawAxisTitle(DataPoint point, bool isSecondary)
    {
        float primaryValue = isSecondary ? PrimaryAxis.LabelAnchor : point.Value;
        float secondaryValue = isSecondary ? point.Value : SecondaryAxis.LabelAnchor;
        AxisModel axis = isSecondary ? SecondaryAxis : PrimaryAxis;

        PointF anchor = ValueToPoint(primaryValue, secondaryValue);
        ShapeInfo label = point.CreateLabel(Context.DefaultTextStyle, axis.TextProperties, axis.LineFormat, Context);

        float y = anchor.Y;
        float x = anchor.X;

        if (isSecondary)
        {
            // Secondary labels are centred on the tick vertically. They sit left of the anchor by
            // their width plus the gap when the axis is on the opposite side, and right of it by
            // the gap otherwise.
            y += -SecondaryLabelOffset - label.Bounds.Height / 2f;
            x += axis.IsOnOppositeSide ? -(label.Bounds.Width + VerticalLabelGap) : VerticalLabelGap;
        }
        else
        {
            // Primary labels go below the anchor on the opposite side and above it otherwise.
            // Unrotated labels are centred on the tick, and rotated ones start or end at the tick.
            y += axis.IsOnOppositeSide ? HorizontalLabelGap : -(label.Bounds.Height + HorizontalLabelGap);
            if (PrimaryLabelsRotated)
                x += axis.IsOnOppositeSide ? PrimaryLabelOffset - label.Bounds.Width : PrimaryLabelOffset;
            else
                x += PrimaryLabelOffset - label.Bounds.Width / 2f;
        }

        PointF position = new PointF(x, y);
        // The shape is moved to the computed position. Rotation is set on the enclosing group, so
        // it turns the label about a point in these final coordinates.
        label.Shape.Transform.Translate(position.X, position.Y);

        ElementGroup2 group = new ElementGroup2();
        group.Add(label.Shape);

        // The pivot is the corner that touches the axis: the top-right corner when the axis is
        // on the opposite side, the bottom-left corner otherwise.
        if (!isSecondary && PrimaryLabelsRotated)
        {
            float pivotX = axis.IsOnOppositeSide ? position.X + label.Bounds.Width : position.X;
            float pivotY = axis.IsOnOppositeSide ? position.Y : position.Y + label.Bounds.Height;

            group.Transform = new AffineMatrix();
            group.Transform.RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        Context.TextLayer.Add(group);
    }

    /// <summary>
    /// Example: interval 100, 3 items and a 150 percent gap give 100 / 4.5, about 22.2. The primary
    /// interval is used when transposed, the secondary one otherwise.
    /// </summary>
    internal float GetScaleFactor(int count, int gapPercent)
    {
        float interval = IsTransposed ? PrimaryInterval : SecondaryInterval;
        return interval / (count + gapPercent / 100f);
    }

    /// <summary>
    /// Left and right margins are set first, then top and bottom, then both pairs are fitted to
    /// crossing axes and raised to their minimums.
    /// </summary>
    protected override void LayoutChart()
    {
        LayoutSecondaryMargins();
        LayoutPrimaryMargins();
        FitMargins();
    }

    private void FitMargins()
    {
        // A primary axis crossing inside the plot resizes the bottom margin when it is on the
        // opposite side, and the top margin otherwise.
        if (PrimaryAxis.CrossesInside)
        {
            if (PrimaryAxis.IsOnOppositeSide)
                BottomMargin = AdjustMargin(BottomMargin, Bounds.Height, SecondaryOriginOffset, SecondaryAxis.ScaleSpan, MinVerticalMargin);
            else
                TopMargin = AdjustMargin(TopMargin, Bounds.Height, SecondaryOriginRemainder, SecondaryAxis.ScaleSpan, MinVerticalMargin);
        }

        if (SecondaryAxis.CrossesInside)
        {
            if (SecondaryAxis.IsOnOppositeSide)
                LeftMargin = AdjustMargin(LeftMargin, Bounds.Width, PrimaryOriginOffset, PrimaryAxis.ScaleSpan, GetLabelOverhang(true));
            else
                RightMargin = AdjustMargin(RightMargin, Bounds.Width, PrimaryOriginRemainder, PrimaryAxis.ScaleSpan, GetLabelOverhang(false));
        }

        ClampMargins();
    }

    private void ClampMargins()
    {
        LeftMargin = Math.Max(LeftMargin, MinHorizontalMargin);
        RightMargin = Math.Max(RightMargin, MinHorizontalMargin);
        TopMargin = Math.Max(TopMargin, MinVerticalMargin);
        BottomMargin = Math.Max(BottomMargin, MinVerticalMargin);
    }

    /// <summary>
    /// Compares the margin's share of the total size with the origin's share of the span. Example:
    /// margin 40 of 400 is 0.1. With an origin share of 0.2 this returns the minimum. With 0.05 it
    /// returns 0.95 * 40 = 38.
    /// </summary>
    private static float AdjustMargin(float margin, float totalSize, float originDistance, float scaleSpan, float minimum)
    {
        float marginShare = margin / totalSize;
        float originShare = originDistance / scaleSpan;
        if (!(marginShare <= originShare))
        {
            return (1f - originShare) * margin;
        }
        return minimum;
    }

    private void LayoutPrimaryMargins()
    {
        if (PrimaryAxis.IsDeleted || PrimaryAxis.HideTickLabels)
            return;

        // Label room is the label height, rotated if needed, plus the gap. It goes on top unless
        // the axis is on the opposite side, which matches where DrawAxisTitle places the labels.
        float labelSpace = PrimaryLabelHeight + HorizontalLabelGap;
        TopMargin = PrimaryAxis.IsOnOppositeSide ? MinVerticalMargin : labelSpace;
        BottomMargin = PrimaryAxis.IsOnOppositeSide ? labelSpace : MinVerticalMargin;
    }

    private void LayoutSecondaryMargins()
    {
        // A deleted axis or one with hidden tick labels keeps its existing left and right margins,
        // but the overhang check below still runs.
        if (!SecondaryAxis.IsDeleted && !SecondaryAxis.HideTickLabels)
        {
            float labelSpace = SecondaryLabelWidth + VerticalLabelGap;
            LeftMargin = SecondaryAxis.IsOnOppositeSide ? labelSpace : MinHorizontalMargin;
            RightMargin = SecondaryAxis.IsOnOppositeSide ? MinHorizontalMargin : labelSpace;
        }

        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);

        // Repeats until both margins cover the edge label overhang. The overhang is read again
        // after each pass because it depends on PrimaryInterval and on the rotation test.
        while (LeftMargin < leftOverhang || RightMargin < rightOverhang)
        {
            LeftMargin = Math.Max(LeftMargin, leftOverhang);
            RightMargin = Math.Max(RightMargin, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// How far the first or last primary label reaches past the plot edge on one side. The left
    /// edge uses the first tick unless the axis is reversed.
    /// </summary>
    private float GetLabelOverhang(bool isLeft)
    {
        if (PrimaryAxis.IsDeleted || PrimaryAxis.HideTickLabels)
            return 0f;

        bool fromStart = isLeft ? !PrimaryAxis.IsReverse : PrimaryAxis.IsReverse;
        SizeF size = MeasureEdgeLabel(fromStart);

        // Unrotated labels centred on an edge tick spill half their width. In cross-between mode
        // labels sit inside categories, so nothing spills.
        if (!PrimaryLabelsRotated)
        {
            if (PrimaryAxis.IsCrossBetween)
                return 0f;
            return size.Width / 2f;
        }

        float extent = GetRotatedExtent(size);

        // A label rotated by -45 degrees reaches out on one side only, the right when the axis is
        // on the opposite side and the left otherwise, so the other side returns 0.
        if (PrimaryAxis.IsOnOppositeSide ? !isLeft : isLeft)
            return 0f;

        if (PrimaryAxis.IsCrossBetween)
            return extent - PrimaryInterval / 2f;
        return extent;
    }

    /// <summary>
    /// Starts at the first or last major tick and walks inward past ticks whose Kind is None, then
    /// measures the label of the tick it stops on.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        DataPoint[] ticks = PrimaryAxis.MajorTicks;
        int index = fromStart ? 0 : ticks.Length - 1;
        DataPoint point = ticks[index];

        if (fromStart)
        {
            while (point.Kind == DataPointKind.None && index < ticks.Length)
                point = ticks[index++];
        }
        else
        {
            while (point.Kind == DataPointKind.None && index >= 0)
                point = ticks[index--];
        }

        ShapeInfo label = point.CreateLabel(Context.DefaultTextStyle, PrimaryAxis.TextProperties, PrimaryAxis.LineFormat, Context);
        return label.Bounds.Size;
    }

    /// <summary>
    /// Width and height are maxima taken separately, so they can come from different labels. An
    /// empty array yields zero by zero.
    /// </summary>
    private SizeF MeasureLabels(DataPoint[] points, AxisModel axis)
    {
        float maxWidth = 0f;
        float maxHeight = 0f;

        for (int i = 0; i < points.Length; i++)
        {
            ShapeInfo label = points[i].CreateLabel(Context.DefaultTextStyle, axis.TextProperties, axis.LineFormat, Context);
            maxWidth = Math.Max(maxWidth, label.Bounds.Width);
            maxHeight = Math.Max(maxHeight, label.Bounds.Height);
        }

        return new SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// Extent of a box turned 45 degrees: width and height each scaled by 1 over the square root of
    /// 2, then added. Example: 60 by 20 gives about 42.4 + 14.1 = 56.6.
    /// </summary>
    private static float GetRotatedExtent(SizeF size)
    {
        float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }
}
