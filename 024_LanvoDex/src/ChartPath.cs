/*
 * Builds and positions one data label for one chart data point, and can draw a leader line from
 * the point to the label. A static Create overload, or CreateAll, turns a point's geometry into a
 * ChartPath through CreateCore. CreateCore builds the label's shape group, optionally with a
 * legend key, moves it so its bounds start at the origin, then places it from a manual layout or a
 * per-chart-type rule. Each later move goes through the label node's matrix and labelBounds
 * together, so labelBounds always tracks where the label ends up. Callers then use Arrange, which
 * clamps the label into the chart area and attaches it, and DrawLeaderLine, which is gated by
 * IsClipped or leader-line settings.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartPath
{
    /// <summary>
    /// The element whose Page() supplies the render context and whose Bounds offset the label
    /// relative to the chart area.
    /// </summary>
    private readonly PlacedElement element;
    private readonly DataLabelAccessor dataLabel;
    /// <summary>
    /// Shape group holding the label text and optional legend key; every placement step is applied
    /// to its matrix.
    /// </summary>
    private readonly ShapeGroup2 labelNode;
    /// <summary>
    /// Rotation and offset are zero for every non-pie overload; for pie sectors they feed ArcAngle.
    /// </summary>
    private readonly double rotation;
    private readonly double offset;
    /// <summary>
    /// NaN means not yet computed; ArcAngle fills it on first use and then reuses it.
    /// </summary>
    private double arcAngle = double.NaN;
    /// <summary>
    /// Current label rectangle, kept in step with labelNode's matrix by ApplyTransform and
    /// PlaceLabel.
    /// </summary>
    private RectangleF labelBounds;
    /// <summary>
    /// Geometry of the data point: a bar rectangle, a square around a marker, the inner pie bounds,
    /// or empty for CreateAll.
    /// </summary>
    private RectangleF pointBounds;
    private PointF startPoint;
    private PointF endPoint;
    /// <summary>
    /// Set from outside through IsClipped(bool); it is one of the two conditions that let
    /// DrawLeaderLine draw.
    /// </summary>
    private bool clipped;
    /// <summary>
    /// Set only by GetBestFitPoint when the solver call reports false.
    /// </summary>
    private bool fallback;

    private ChartPath(PlacedElement element, DataLabelAccessor dataLabel, ShapeGroup2 labelNode, RectangleF labelBounds, RectangleF pointBounds, PointF startPoint, PointF endPoint, double rotation, double offset)
    {
        this.dataLabel = dataLabel;
        this.labelNode = labelNode;
        this.labelBounds = labelBounds;
        this.element = element;
        this.pointBounds = pointBounds;
        this.startPoint = startPoint;
        this.endPoint = endPoint;
        this.rotation = rotation;
        this.offset = offset;
    }

    /// <summary>
    /// Clamps before attaching, so the node passed to the parent already carries its final shift.
    /// </summary>
    internal void Arrange()
    {
        KeepWithinChart();
        ApplyNode(Context().ᜅ());
    }

    /// <summary>
    /// Does nothing when either node is null, so a label without a node is never passed on.
    /// </summary>
    internal void ApplyNode(ShapeGroup2 parent)
    {
        if (labelNode != null && parent != null)
        {
            parent.ᜁ(labelNode);
        }
    }

    internal void KeepWithinChart()
    {
        TransformMatrix3 transform;
        RectangleF placed;
        RectangleF chartArea;
        float left;
        float right;
        float top;
        float bottom;
        RectangleF elementBounds;

        // The label rectangle is carried by the element's X and Y into the same space as chartArea
        // before overhangs are measured.
        transform = new TransformMatrix3();
        elementBounds = element.Bounds;
        transform.ᜀ(elementBounds.X, elementBounds.Y);
        placed = transform.ᜀ(labelBounds);
        chartArea = new RectangleF(PointF.Empty, Context().ᜃ());
        // Overhangs are measured before any shift, and the left and top shifts carry over to the
        // right and bottom overhangs. A label no larger than the chart area ends fully inside it.
        // Example: chart width 300 and label right edge 320 gives a shift of -20.
        left = placed.Left - chartArea.Left;
        right = placed.Right - chartArea.Right;
        top = placed.Top - chartArea.Top;
        bottom = placed.Bottom - chartArea.Bottom;
        if (left < 0f)
        {
            Translate(-left, 0f);
            right -= left;
        }
        if (right > 0f)
        {
            Translate(-right, 0f);
        }
        if (top < 0f)
        {
            Translate(0f, -top);
            bottom -= top;
        }
        if (bottom > 0f)
        {
            Translate(0f, -bottom);
        }
    }

    /// <summary>
    /// Returns a matrix that starts at the anchor and then shifts by an amount set by the position.
    /// Example with a 40 by 10 label and padding p: Center shifts by (-20, -5), Right by (p, -5),
    /// Top by (-20, -(10 + p)). A position outside these five cases keeps only the anchor offset.
    /// </summary>
    internal TransformMatrix3 BuildLabelTransform(PointF anchor, DmlChartDataLabelRenderPosition position)
    {
        TransformMatrix3 transform;

        transform = new TransformMatrix3();
        transform.ᜀ(anchor.X, anchor.Y);
        switch (position)
        {
        case DmlChartDataLabelRenderPosition.Top:
            transform.ᜀ(-labelBounds.Width / 2f, -(labelBounds.Height + LabelPadding()));
            break;
        case DmlChartDataLabelRenderPosition.Left:
            transform.ᜀ(-(labelBounds.Width + LabelPadding()), -labelBounds.Height / 2f);
            break;
        case DmlChartDataLabelRenderPosition.Center:
            transform.ᜀ(-labelBounds.Width / 2f, -labelBounds.Height / 2f);
            break;
        case DmlChartDataLabelRenderPosition.Right:
            transform.ᜀ(LabelPadding(), -labelBounds.Height / 2f);
            break;
        case DmlChartDataLabelRenderPosition.Bottom:
            transform.ᜀ(-labelBounds.Width / 2f, LabelPadding());
            break;
        }
        return transform;
    }

    internal void Translate(float dx, float dy)
    {
        TransformMatrix3 transform;

        transform = new TransformMatrix3();
        transform.ᜀ(dx, dy);
        ApplyTransform(transform);
    }

    /// <summary>
    /// Leaves both matrix and bounds untouched when labelNode is null. If the null check on the
    /// node's matrix holds, a new matrix is set before the transform is combined into it.
    /// </summary>
    internal void ApplyTransform(TransformMatrix3 transform)
    {
        if (labelNode != null)
        {
            if (TransformMatrix3.ᜁ(labelNode.ᜀ(), (TransformMatrix3)null))
            {
                labelNode.ᜀ(new TransformMatrix3());
            }
            labelNode.ᜀ().ᜁ(transform);
            // The same transform is applied to labelBounds so later clamping and anchoring see the
            // moved rectangle.
            labelBounds = transform.ᜀ(labelBounds);
        }
    }

    /// <summary>
    /// Overload for points that already have a rectangle and explicit start and end points, such as
    /// bars.
    /// </summary>
    internal static ChartPath Create(PlacedElement element, int index, ChartSeries series, RectangleF pointBounds, PointF startPoint, PointF endPoint)
    {
        return CreateCore(element, series, index, pointBounds, startPoint, endPoint, 0.0, 0.0);
    }

    /// <summary>
    /// Builds a square of side Scale centred on Origin, and uses Origin as both start and end.
    /// Example: Origin (100, 50) and Scale 8 give bounds (96, 46, 8, 8).
    /// </summary>
    internal static ChartPath Create(PlacedElement element, int index, ChartSeries series, ScaledPoint point)
    {
        RectangleF bounds;
        PointF origin;

        origin = point.Origin;
        bounds = new RectangleF(origin.X - point.Scale / 2f, point.Origin.Y - point.Scale / 2f, point.Scale, point.Scale);
        return CreateCore(element, series, index, bounds, point.Origin, point.Origin, 0.0, 0.0);
    }

    /// <summary>
    /// For pie-type sectors, the arc is built with half the offset so its end point lies at the
    /// middle of the sector span.
    /// </summary>
    internal static ChartPath Create(PlacedElement element, int index, ChartSeries series, RectangleF pieBounds, RectangleF explodedBounds, double rotation, double offset)
    {
        EllipticalArc2 arc;
        PointF startPoint;
        PointF endPoint;
        EllipticalArc2 explodedArc;
        double angle;

        arc = new EllipticalArc2(pieBounds, rotation, offset / 2.0);
        startPoint = arc.CornerPoint;
        endPoint = arc.EndPoint();
        // An exploded sector replaces the start point with the end point of the same arc over the
        // exploded bounds.
        if (!explodedBounds.IsEmpty)
        {
            explodedArc = new EllipticalArc2(explodedBounds, rotation, offset / 2.0);
            startPoint = explodedArc.EndPoint();
        }
        // The point bounds handed on are recomputed by ComputeInnerBounds from the middle angle,
        // while the raw rotation and offset are kept for ArcAngle.
        angle = MathUtil.ᜃ(rotation + offset / 2.0);
        pieBounds = SectorDrawer.ComputeInnerBounds(pieBounds, angle);
        return CreateCore(element, series, index, pieBounds, startPoint, endPoint, rotation, offset);
    }

    /// <summary>
    /// Returns an array as long as points. A slot is filled only for indices where both primary and
    /// secondary data exist, so trailing slots stay null, and CreateCore may also yield null.
    /// </summary>
    internal static ChartPath[] CreateAll(PlacedElement element, ChartSeries series, PointF[] points)
    {
        ChartPath[] paths;
        int count;
        int index;
        DataPoint2 primary;
        DataPoint2 secondary;

        paths = new ChartPath[points.Length];
        count = 0;
        index = 0;
        primary = null;
        secondary = null;
        for (; index < points.Length; )
        {
            primary = series.PrimaryData().ᜀ(index);
            secondary = series.SecondaryData().ᜀ(index);
            if (primary != null && secondary != null)
            {
                // Points are read with count, not index, so the n-th point in the array goes to
                // the n-th index that has both data values.
                paths[count] = CreateCore(element, series, index, RectangleF.Empty, points[count], points[count], 0.0, 0.0);
                count++;
            }
            index++;
        }
        return paths;
    }

    /// <summary>
    /// Returns null when no label is defined for the index or the label is marked deleted.
    /// Otherwise it builds the group, shifts its bounds to start at the origin, and then either
    /// applies the manual layout offset or lets PositionLabel place it.
    /// </summary>
    private static ChartPath CreateCore(PlacedElement element, ChartSeries series, int index, RectangleF pointBounds, PointF startPoint, PointF endPoint, double rotation, double offset)
    {
        DataLabelAccessor label;
        ShapeGroup2 group;
        PlacedShape shape;
        BoundsCalculator2 calculator;
        RectangleF bounds;
        ChartPath path;

        label = GetDataLabel(element.Layout(), series, index);
        if (label == null)
        {
            return null;
        }
        if (label.Delete)
        {
            return null;
        }
        group = new ShapeGroup2();
        group.ᜀ(new TransformMatrix3());
        shape = CreateLabelShape(label, element.Page());
        group.ᜁ(shape.Content());
        calculator = new BoundsCalculator2();
        bounds = calculator.ᜁ(shape.Content());
        // With a legend key, the text is moved right by the key's right edge plus the page's jfw
        // value, the key is lowered by the text height minus the key height, and the bounds are
        // measured again over the whole group. Example: text height 14, key height 10, bounds.Y 0
        // give a key offset of 4.
        if (label.ShowLegendKey)
        {
            ShapeGroup2 legendKey;
            RectangleF keyBounds;
            TransformMatrix3 keyTransform;

            legendKey = CreateLegendKey(element.Layout(), series, index, element.Page());
            keyBounds = calculator.ᜁ(legendKey);
            shape.Content().ᜀ().ᜀ(keyBounds.Right + element.Page().ᜄ().jfw, 0f);
            group.ᜁ(legendKey);
            legendKey.ᜀ(new TransformMatrix3());
            keyTransform = legendKey.ᜀ();
            keyTransform.ᜀ(0f, bounds.Y + (shape.Bounds.Height - keyBounds.Height));
            bounds = calculator.ᜁ(group);
        }
        path = new ChartPath(element, label, group, bounds, pointBounds, startPoint, endPoint, rotation, offset);
        // Moves the group so its bounds start at (0, 0); all later placement offsets are relative
        // to that origin.
        path.Translate(-bounds.X, -bounds.Y);
        if (label.Layout != null && !label.Layout.ᜀ() && ((int)label.Layout.ᜅ() == 0 || (int)label.Layout.ᜁ() == 0))
        {
            float x;
            float y;

            // Layout values are taken as fractions of the chart-area size and then made relative
            // to the element. Example: width 400, value 0.25, element X 20 give x = 80.
            x = path.Context().ᜃ().Width * (float)label.Layout.ᜈ() - element.Bounds.X;
            y = path.Context().ᜃ().Height * (float)label.Layout.ᜉ() - element.Bounds.Y;
            path.Translate(x, y);
        }
        else
        {
            path.PositionLabel(element.Layout());
        }
        return path;
    }

    /// <summary>
    /// The series format is used whenever series.Format() is non-null, even if it yields no label
    /// for this index; the chart-level source is tried only when series.Format() is null.
    /// </summary>
    private static DataLabelAccessor GetDataLabel(ChartModel chart, ChartSeries series, int index)
    {
        DataLabelAccessor label;

        label = null;
        if (series.Format() != null)
        {
            label = series.Format().ᜀ(index);
        }
        else if (chart.ᜑ() != null)
        {
            label = chart.ᜑ().ᜀ(index);
        }
        if (label == null)
        {
            return null;
        }
        label.ApplyLabelText(series);
        return label;
    }

    private static PlacedShape CreateLabelShape(DataLabelAccessor label, RenderContext3 context)
    {
        return PlacedShape.Create(label.Text, label.TextProperties(), label.ShapeProperties, context.ᜄ().ᜑ().ᜁ(), context.ᜄ().ᜑ().ᜀ(), context.ᜈ(), context, (FillStyle)context.ᜄ().ᜍ(), true);
    }

    private static ShapeGroup2 CreateLegendKey(ChartModel chart, ChartSeries series, int index, RenderContext3 context)
    {
        bool singlePoint;
        ChartColorScheme colors;
        float size;
        RectangleF keyBounds;
        DmlChartType chartType;

        singlePoint = chart.gyw().ᜁ().Count == 1 && chart.ᜏ().Count == 1;
        colors = ((singlePoint) ? series.Writer().ᜀ(index) : series.Labels());
        size = context.ᜄ().jfw * 1.2f;
        keyBounds = new RectangleF(0f, 0f, size, size);
        chartType = chart.ᜀ();
        switch (chartType)
        {
        case DmlChartType.AreaChart:
        case DmlChartType.Area3DChart:
        case DmlChartType.BarChart:
        case DmlChartType.Bar3DChart:
        case DmlChartType.SurfaceChart:
        case DmlChartType.Surface3DChart:
            return ChartShapeBuilder.BuildRectangleChart(series.SeriesIndex(), colors, keyBounds, context);
        case DmlChartType.LineChart:
        case DmlChartType.Line3DChart:
        case DmlChartType.RadarChart:
        case DmlChartType.ScatterChart:
            return ChartShapeBuilder.BuildLineSeries(true, true, series.SeriesIndex(), colors, PointF.Empty, new PointF(size * 3f, 0f), new PointF(size * 1.5f, 0f), context);
        case DmlChartType.StockChart:
            return ChartShapeBuilder.BuildPointChart(index, colors, PointF.Empty, context);
        case DmlChartType.PieChart:
        case DmlChartType.Pie3DChart:
        case DmlChartType.DoughnutChart:
        case DmlChartType.OfPieChart:
            return ChartShapeBuilder.BuildRectangleChart(index, colors, keyBounds, context);
        case DmlChartType.BubbleChart:
            return ChartShapeBuilder.BuildBoundedChart(index, (bool)chart.ᜐ().ᜀ(DmlChartAttrs.Bubble3D), colors, keyBounds, context);
        }
        return ChartShapeBuilder.BuildRectangleChart(series.SeriesIndex(), colors, keyBounds, context);
    }

    /// <summary>
    /// Any layout offset is applied first. If the layout meets the same checks as in CreateCore,
    /// type-based placement is skipped. Chart types not listed in the switch keep the label where
    /// it is.
    /// </summary>
    private void PositionLabel(ChartModel chart)
    {
        RectangleF offsetBounds;

        if (dataLabel.Layout != null)
        {
            offsetBounds = ChartGeometry.OffsetRectangle(new RectangleF(PointF.Empty, Context().ᜃ()), dataLabel.Layout, Context());
            Translate(offsetBounds.X, offsetBounds.Y);
        }
        // This repeats the test in CreateCore. PositionLabel is reached only when that test fails,
        // so for calls from there this return is not taken.
        if (dataLabel.Layout != null && !dataLabel.Layout.ᜀ() && ((int)dataLabel.Layout.ᜅ() == 0 || (int)dataLabel.Layout.ᜁ() == 0))
        {
            return;
        }
        switch (chart.ᜀ())
        {
        case DmlChartType.LineChart:
        case DmlChartType.Line3DChart:
        case DmlChartType.StockChart:
        case DmlChartType.RadarChart:
        case DmlChartType.ScatterChart:
            PlaceAtPoint(DataLabelPosition.Right);
            return;
        case DmlChartType.PieChart:
        case DmlChartType.Pie3DChart:
        case DmlChartType.DoughnutChart:
        case DmlChartType.OfPieChart:
            PlacePieLabel(chart);
            return;
        case DmlChartType.AreaChart:
        case DmlChartType.Area3DChart:
            PlaceAtPoint(DataLabelPosition.Center);
            break;
        case DmlChartType.BarChart:
        case DmlChartType.Bar3DChart:
            PlaceBarLabel((sprở)chart);
            return;
        case DmlChartType.BubbleChart:
            PlaceBubbleLabel();
            return;
        }
    }

    /// <summary>
    /// Position 0 counts as unset and uses the chart type's default. Any value other than Bottom,
    /// Center, Left and Top is placed to the right, and every case anchors at startPoint.
    /// </summary>
    private void PlaceAtPoint(DataLabelPosition defaultPosition)
    {
        DataLabelPosition position;

        position = ((dataLabel.Position != 0) ? dataLabel.Position : defaultPosition);
        switch (position)
        {
        case DataLabelPosition.Bottom:
            PlaceLabel(startPoint, DmlChartDataLabelRenderPosition.Bottom);
            break;
        case DataLabelPosition.Center:
            PlaceLabel(startPoint, DmlChartDataLabelRenderPosition.Center);
            break;
        case DataLabelPosition.Left:
            PlaceLabel(startPoint, DmlChartDataLabelRenderPosition.Left);
            break;
        case DataLabelPosition.Top:
            PlaceLabel(startPoint, DmlChartDataLabelRenderPosition.Top);
            break;
        default:
            PlaceLabel(startPoint, DmlChartDataLabelRenderPosition.Right);
            break;
        }
    }

    /// <summary>
    /// Picks an anchor on the bar from the label position and the bar direction, and mirrors the
    /// side for negative bars. For non-stacked bars, when the anchor sits closer to the base edge
    /// than the label's own height or width, the label is moved to the base edge instead. Example:
    /// Bottom 200, anchor Y 195, label height 12 give |5| &lt; 12, so the anchor moves to Y 200
    /// with Top, or Bottom if the height is negative.
    /// </summary>
    private void PlaceBarLabel(sprở chart)
    {
        bool isColumn;
        bool isStacked;
        PointF anchor;
        DmlChartDataLabelRenderPosition position;

        isColumn = chart.ᜈ() == BarDirection.Column;
        isStacked = chart.ᜇ() == Grouping.PercentStacked || chart.ᜇ() == Grouping.Stacked;
        switch (dataLabel.Position)
        {
        case DataLabelPosition.Center:
            anchor = new PointF(pointBounds.X + pointBounds.Width / 2f, pointBounds.Y + pointBounds.Height / 2f);
            position = DmlChartDataLabelRenderPosition.Center;
            break;
        case DataLabelPosition.InsideBase:
            anchor = new PointF(isColumn ? (pointBounds.X + pointBounds.Width / 2f) : startPoint.X, isColumn ? startPoint.Y : (pointBounds.Y + pointBounds.Height / 2f));
            position = isColumn ? DmlChartDataLabelRenderPosition.Top : DmlChartDataLabelRenderPosition.Right;
            position = FlipForNegative(pointBounds, isColumn, position);
            break;
        case DataLabelPosition.InsideEnd:
            anchor = new PointF(isColumn ? (pointBounds.X + pointBounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (pointBounds.Y + pointBounds.Height / 2f));
            position = isColumn ? DmlChartDataLabelRenderPosition.Bottom : DmlChartDataLabelRenderPosition.Left;
            position = FlipForNegative(pointBounds, isColumn, position);
            break;
        default:
            // Stacked bars default to the centre of the segment; other bars default to just beyond
            // the bar end.
            if (isStacked)
            {
                anchor = new PointF(pointBounds.X + pointBounds.Width / 2f, pointBounds.Y + pointBounds.Height / 2f);
                position = DmlChartDataLabelRenderPosition.Center;
            }
            else
            {
                anchor = new PointF(isColumn ? (pointBounds.X + pointBounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (pointBounds.Y + pointBounds.Height / 2f));
                position = isColumn ? DmlChartDataLabelRenderPosition.Top : DmlChartDataLabelRenderPosition.Right;
                position = FlipForNegative(pointBounds, isColumn, position);
            }
            break;
        }
        // Stacked bars skip this check, so a centred label in a thin segment can spill past the
        // segment.
        if (!isStacked)
        {
            if (isColumn)
            {
                if (Math.Abs(pointBounds.Bottom - anchor.Y) < labelBounds.Height)
                {
                    anchor = new PointF(anchor.X, pointBounds.Bottom);
                    position = (pointBounds.Height < 0f) ? DmlChartDataLabelRenderPosition.Bottom : DmlChartDataLabelRenderPosition.Top;
                }
            }
            else if (Math.Abs(pointBounds.Left - anchor.X) < labelBounds.Width)
            {
                anchor = new PointF(pointBounds.Left, anchor.Y);
                position = (pointBounds.Width < 0f) ? DmlChartDataLabelRenderPosition.Left : DmlChartDataLabelRenderPosition.Right;
            }
        }
        PlaceLabel(anchor, position);
    }

    /// <summary>
    /// Negative height for columns, or negative width for bars, mirrors the side; Center and any
    /// other position come back unchanged.
    /// </summary>
    private static DmlChartDataLabelRenderPosition FlipForNegative(RectangleF bounds, bool isColumn, DmlChartDataLabelRenderPosition position)
    {
        DmlChartDataLabelRenderPosition current;

        if ((isColumn && bounds.Height < 0f) || (!isColumn && bounds.Width < 0f))
        {
            current = position;
            switch (current)
            {
            case DmlChartDataLabelRenderPosition.Top:
                return DmlChartDataLabelRenderPosition.Bottom;
            case DmlChartDataLabelRenderPosition.Left:
                return DmlChartDataLabelRenderPosition.Right;
            case DmlChartDataLabelRenderPosition.Right:
                return DmlChartDataLabelRenderPosition.Left;
            case DmlChartDataLabelRenderPosition.Bottom:
                return DmlChartDataLabelRenderPosition.Top;
            }
        }
        return position;
    }

    /// <summary>
    /// Anchors at the matching edge midpoint of the bubble bounds, and the render position pushes
    /// the label outward from there. Unset or other positions centre the label on the bubble.
    /// </summary>
    private void PlaceBubbleLabel()
    {
        PointF anchor;
        DmlChartDataLabelRenderPosition position;
        DataLabelPosition labelPosition;

        labelPosition = dataLabel.Position;
        switch (labelPosition)
        {
        case DataLabelPosition.Bottom:
            anchor = new PointF(pointBounds.X + pointBounds.Width / 2f, pointBounds.Bottom);
            position = DmlChartDataLabelRenderPosition.Bottom;
            break;
        case DataLabelPosition.Right:
            anchor = new PointF(pointBounds.Right, pointBounds.Y + pointBounds.Height / 2f);
            position = DmlChartDataLabelRenderPosition.Right;
            break;
        case DataLabelPosition.Top:
            anchor = new PointF(pointBounds.X + pointBounds.Width / 2f, pointBounds.Y);
            position = DmlChartDataLabelRenderPosition.Top;
            break;
        case DataLabelPosition.Left:
            anchor = new PointF(pointBounds.X, pointBounds.Y + pointBounds.Height / 2f);
            position = DmlChartDataLabelRenderPosition.Left;
            break;
        default:
            anchor = new PointF(pointBounds.X + pointBounds.Width / 2f, pointBounds.Y + pointBounds.Height / 2f);
            position = DmlChartDataLabelRenderPosition.Center;
            break;
        }
        PlaceLabel(anchor, position);
    }

    /// <summary>
    /// The render position is always Center, so each helper returns where the label's centre should
    /// go. With a layout, doughnuts use the midpoint and other pies the outside end. Without one, a
    /// doughnut is forced to InsideBase, which falls through to best fit.
    /// </summary>
    private void PlacePieLabel(ChartModel chart)
    {
        PointF anchor;
        DataLabelPosition position;
        bool isDoughnut;

        isDoughnut = chart.ᜀ() == DmlChartType.DoughnutChart;
        if (dataLabel.Layout != null)
        {
            anchor = isDoughnut ? GetMidPoint() : GetOutsideEndPoint();
        }
        else
        {
            position = isDoughnut ? DataLabelPosition.InsideBase : dataLabel.Position;
            switch (position)
            {
            case DataLabelPosition.Center:
                anchor = GetMidPoint();
                break;
            case DataLabelPosition.InsideEnd:
                anchor = GetInsideEndPoint();
                break;
            case DataLabelPosition.OutsideEnd:
                anchor = GetOutsideEndPoint();
                break;
            default:
                anchor = GetBestFitPoint();
                break;
            }
        }
        PlaceLabel(anchor, DmlChartDataLabelRenderPosition.Center);
    }

    /// <summary>
    /// Draws only when a layout exists and leader lines are enabled, or when the label was flagged
    /// as clipped. The label is clamped again first so the line ends at its final position.
    /// </summary>
    internal void DrawLeaderLine(SizeF size)
    {
        EllipticalArc2 arc;
        PointF anchor;
        float lineY;
        float gap;
        PointF leftPoint;
        PointF rightPoint;
        float leftDistance;
        float rightDistance;
        bool nearLeft;
        float edgeX;
        PointF first;
        PointF second;
        PointF top;
        PointF bottom;
        float topDistance;
        float bottomDistance;
        PointF target;

        if (!((dataLabel.Layout != null && dataLabel.ShowLeaderLines()) || IsClipped()))
        {
            return;
        }
        KeepWithinChart();
        // The anchor is the end point of an arc over the point bounds at ArcAngle, the same angle
        // used to place pie labels.
        arc = new EllipticalArc2(pointBounds, 0.0, ArcAngle());
        anchor = arc.EndPoint();
        lineY = labelBounds.Top + ChartGeometry.GetChartValue(dataLabel.TextProperties(), Context(), false);
        gap = Context().ᜄ().jfw / 2f;
        leftPoint = new PointF(labelBounds.Left - gap, lineY);
        rightPoint = new PointF(labelBounds.Right + gap, lineY);
        leftDistance = GeometryHelper3.GetDistance(anchor, leftPoint);
        rightDistance = GeometryHelper3.GetDistance(anchor, rightPoint);
        nearLeft = leftDistance < rightDistance;
        // The line aims at the nearer side of the label. Example: label Left 100 and gap 3 give
        // first at x 94 and second at x 100, so the elbow lies two gaps outside the edge and runs
        // back to it.
        edgeX = nearLeft ? leftPoint.X : rightPoint.X;
        first = new PointF(edgeX + (nearLeft ? -gap : gap), leftPoint.Y);
        second = new PointF(edgeX + (nearLeft ? gap : -gap), leftPoint.Y);
        // The elbow is used unless the angle at the first point is acute. In that case a straight
        // line goes to the top or bottom centre, whichever is nearer, and a tie chooses the top.
        if (!IsAcuteAngle(anchor, first, second))
        {
            DrawLeaderPath(arc, new PointF[]{ anchor, first, second });
        }
        else
        {
            top = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
            bottom = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
            topDistance = GeometryHelper3.GetDistance(anchor, top);
            bottomDistance = GeometryHelper3.GetDistance(anchor, bottom);
            if (topDistance > bottomDistance)
            {
                target = bottom;
            }
            else
            {
                target = top;
            }
            DrawLeaderPath(arc, new PointF[]{ anchor, target });
        }
    }

    /// <summary>
    /// Fewer than two points draw nothing. The angle between the arc's corner direction and the
    /// first segment must not exceed 90, so a leader that would double back is dropped; a NaN angle
    /// still passes.
    /// </summary>
    private void DrawLeaderPath(EllipticalArc2 arc, params PointF[] points)
    {
        PointF first;
        PointF second;
        double angle;
        PdfPath2 path;

        if (points.Length < 2)
        {
            return;
        }
        first = points[0];
        second = points[1];
        angle = GetAngleBetween(arc, first, second);
        if (!(angle > 90.0))
        {
            path = PdfPath2.ᜀ(points, false);
            ChartGeometry.DrawPlotSeries(path, dataLabel.LeaderLines(), (IBrushStyle)null, (FillStyle)Context().ᜄ().ᜉ(), dataLabel.Index);
            Context().ᜅ().ᜁ(path);
        }
    }

    /// <summary>
    /// Measures the angle at vertex between the rays to first and second, folds values above 180
    /// into 360 minus the value, and returns true below 90.
    /// </summary>
    private static bool IsAcuteAngle(PointF first, PointF vertex, PointF second)
    {
        double angle;

        angle = Math.Atan2(first.Y - vertex.Y, first.X - vertex.X) - Math.Atan2(second.Y - vertex.Y, second.X - vertex.X);
        angle = MathUtil.ᜃ(MathUtil.ᜄ(angle));
        if (angle > 180.0)
        {
            angle = 360.0 - angle;
        }
        return angle < 90.0;
    }

    private static double GetAngleBetween(EllipticalArc2 arc, PointF first, PointF second)
    {
        double arcAngle;
        double lineAngle;

        arcAngle = Math.Atan2(arc.CornerPoint.Y - first.Y, arc.CornerPoint.X - first.X);
        lineAngle = Math.Atan2(first.Y - second.Y, first.X - second.X);
        // The fold 180 - |180 - x| maps x and 360 - x to the same result, so the direction of turn
        // does not matter.
        return 180.0 - Math.Abs(180.0 - MathUtil.ᜄ(Math.Abs(arcAngle - lineAngle)));
    }

    /// <summary>
    /// Plain average of startPoint and endPoint.
    /// </summary>
    private PointF GetMidPoint()
    {
        return new PointF((startPoint.X + endPoint.X) / 2f, (startPoint.Y + endPoint.Y) / 2f);
    }

    /// <summary>
    /// The bounds are shrunk by half the label size on each side, so a label centred on the arc end
    /// stays inside the sector. Example: bounds 200 wide and a label 40 wide give an inner width of
    /// 160 starting 20 in.
    /// </summary>
    private PointF GetInsideEndPoint()
    {
        RectangleF innerBounds;
        EllipticalArc2 arc;

        innerBounds = new RectangleF(pointBounds.X + labelBounds.Width / 2f, pointBounds.Y + labelBounds.Height / 2f, pointBounds.Width - labelBounds.Width, pointBounds.Height - labelBounds.Height);
        arc = new EllipticalArc2(innerBounds, 0.0, ArcAngle());
        return arc.EndPoint();
    }

    /// <summary>
    /// The bounds are grown by the padding on every side, and the arc end is then moved by half the
    /// label size away from the pie, so the label's near edge, not its centre, lies on the padded
    /// arc.
    /// </summary>
    private PointF GetOutsideEndPoint()
    {
        RectangleF outerBounds;
        EllipticalArc2 arc;
        PointF point;
        double angle;
        float dx;
        float dy;

        outerBounds = new RectangleF(pointBounds.X - LabelPadding(), pointBounds.Y - LabelPadding(), pointBounds.Width + 2f * LabelPadding(), pointBounds.Height + 2f * LabelPadding());
        arc = new EllipticalArc2(outerBounds, 0.0, ArcAngle());
        point = arc.EndPoint();
        angle = MathUtil.ᜃ(ArcAngle() + 90.0);
        dx = 0f;
        dy = 0f;
        // dx stays zero exactly at 0, 180 and 360, and dy exactly at 90 and 270, where the shifted
        // angle points straight along an axis.
        if (angle > 0.0 && angle < 180.0)
        {
            dx = labelBounds.Width / 2f;
        }
        else if (angle > 180.0 && angle < 360.0)
        {
            dx = -labelBounds.Width / 2f;
        }
        if ((angle >= 0.0 && angle < 90.0) || (angle > 270.0 && angle <= 360.0))
        {
            dy = -labelBounds.Height / 2f;
        }
        else if (angle > 90.0 && angle < 270.0)
        {
            dy = labelBounds.Height / 2f;
        }
        return new PointF(point.X + dx, point.Y + dy);
    }

    /// <summary>
    /// When the solver call reports false, its second out value is used and fallback is set so
    /// IsFallback can report it.
    /// </summary>
    private PointF GetBestFitPoint()
    {
        PointF fitted;
        PointF alternative;

        if (!TangentSolver.ᜀ(this, out fitted, out alternative))
        {
            fallback = true;
            return alternative;
        }
        return fitted;
    }

    /// <summary>
    /// Unlike ApplyTransform, this does not check for a null node or matrix, so it needs the group
    /// built by CreateCore.
    /// </summary>
    private void PlaceLabel(PointF anchor, DmlChartDataLabelRenderPosition position)
    {
        TransformMatrix3 transform;

        transform = BuildLabelTransform(anchor, position);
        labelNode.ᜀ().ᜁ(transform);
        labelBounds = transform.ᜀ(labelBounds);
    }

    internal bool IsClipped()
    {
        return clipped;
    }

    internal void IsClipped(bool value)
    {
        clipped = value;
    }

    /// <summary>
    /// Used as the gap between the anchor and the label, and to grow the pie bounds for outside-end
    /// labels.
    /// </summary>
    internal float LabelPadding()
    {
        return 1.5f * Context().ᜄ().jfw;
    }

    internal float HalfWidth()
    {
        return pointBounds.Width / 2f;
    }

    internal float HalfHeight()
    {
        return pointBounds.Height / 2f;
    }

    internal PointF Center()
    {
        return GeometryHelper3.GetCenter(pointBounds);
    }

    internal RectangleF PointBounds()
    {
        return pointBounds;
    }

    internal RectangleF LabelBounds()
    {
        return labelBounds;
    }

    internal double Rotation()
    {
        return rotation;
    }

    internal double Offset()
    {
        return offset;
    }

    internal bool IsFallback()
    {
        return fallback;
    }

    private RenderContext3 Context()
    {
        return element.Page();
    }

    /// <summary>
    /// Computed once from rotation, offset and pointBounds; NaN marks the cached value as not yet
    /// set.
    /// </summary>
    internal double ArcAngle()
    {
        if (double.IsNaN(arcAngle))
        {
            arcAngle = SectorDrawer.ComputeSectorArea(rotation, offset, pointBounds);
        }
        return arcAngle;
    }
}
