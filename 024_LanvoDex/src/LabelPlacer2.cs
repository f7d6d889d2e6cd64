/*
 * Places one chart data label per point or slice. It builds the label's layout node (text plus an
 * optional legend key), moves it so its bounds start at the origin, then shifts it to an anchor
 * chosen by chart type and label position. Every transform applied to the node is also applied to
 * labelBounds, so the two stay in step. The static factories turn a point, a marker or an ellipse
 * sector into anchors and all go through Create, which returns null when the point has no label or
 * it is deleted. Callers can then clamp the label into the plot area, attach it to the current
 * render group and draw a leader line for pie slices.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class LabelPlacer2
{
    /// <summary>
    /// Supplies the chart, its bounds and the render context; the Context property reads the
    /// context from here on every call.
    /// </summary>
    private readonly ChartRenderState renderState;
    private readonly DataLabelAccessor dataLabel;
    /// <summary>
    /// Group node that holds the label's text shape and, when shown, its legend key; every move is
    /// multiplied into its primary matrix.
    /// </summary>
    private readonly LayoutNode labelNode;
    private readonly double startAngle;
    private readonly double sweepAngle;
    /// <summary>
    /// NaN means the rotation has not been computed yet; the Rotation getter fills it on first read
    /// and returns the cached value afterwards.
    /// </summary>
    private double rotation = double.NaN;
    /// <summary>
    /// Current bounds of the label, kept equal to the node's bounds by transforming it alongside
    /// every matrix applied to the node.
    /// </summary>
    private RectangleF labelBounds;
    /// <summary>
    /// Box of the point's shape: a bar's rectangle, a bubble's box, a marker square or the ellipse
    /// box of a pie slice, depending on which factory was used.
    /// </summary>
    private RectangleF plotBounds;
    /// <summary>
    /// Anchor points from the factory; for pie sectors they lie on the slice's middle angle, and
    /// for points and markers both are the same point.
    /// </summary>
    private PointF anchorStart;
    private PointF anchorEnd;
    /// <summary>
    /// Only read by DrawLeaderLine, where a hidden label still gets a leader line even when leader
    /// lines are not switched on.
    /// </summary>
    private bool isHidden;
    /// <summary>
    /// Set when best-fit pie placement fails and the fallback point is used.
    /// </summary>
    private bool hasOverflow;

    private LabelPlacer2(ChartRenderState state, DataLabelAccessor label, LayoutNode node, RectangleF labelRect, RectangleF plotRect, PointF start, PointF end, double startAngleValue, double sweepAngleValue)
    {
        dataLabel = label;
        labelNode = node;
        labelBounds = labelRect;
        renderState = state;
        plotBounds = plotRect;
        anchorStart = start;
        anchorEnd = end;
        startAngle = startAngleValue;
        sweepAngle = sweepAngleValue;
    }

    /// <summary>
    /// Clamping runs before attaching, so the node is added to the current group at its final
    /// position.
    /// </summary>
    internal void ApplyLayout()
    {
        KeepInsideChart();
        AttachToGroup(Context.CurrentState());
    }

    internal void AttachToGroup(LayoutNode group)
    {
        // Does nothing when there is no label node or no group to add it to.
        if (labelNode == null || group == null)
        {
            return;
        }
        group.AddChild(labelNode);
    }

    internal void KeepInsideChart()
    {
        // labelBounds is relative to the chart, so it is shifted by the chart's origin to compare
        // it with the plot area, which starts at zero.
        TransformMatrix offset = new TransformMatrix();
        RectangleF chartBounds = renderState.GetChartBounds();
        offset.Translate(chartBounds.X, chartBounds.Y);
        RectangleF placed = offset.TransformRect(labelBounds);
        RectangleF area = new RectangleF(PointF.Empty, Context.PlotSize());
        float left = placed.Left - area.Left;
        float right = placed.Right - area.Right;
        float top = placed.Top - area.Top;
        float bottom = placed.Bottom - area.Bottom;
        // When shifting right to fix the left overflow, the right overflow is updated by the same
        // amount before it is checked. If the label is wider than the area, its right edge wins.
        // Example: area width 100, label from -10 to 120 gives left -10 and right 20; after the
        // shift by 10, right is 30, so the net shift is -20 and the label ends at 100.
        if (left < 0f)
        {
            TranslateBy(-left, 0f);
            right -= left;
        }
        if (right > 0f)
        {
            TranslateBy(-right, 0f);
        }
        // Vertical clamping works the same way: top is fixed first, then bottom, so a label taller
        // than the area ends up aligned to the bottom edge.
        if (top < 0f)
        {
            TranslateBy(0f, -top);
            bottom -= top;
        }
        if (bottom > 0f)
        {
            TranslateBy(0f, -bottom);
        }
    }

    /// <summary>
    /// Builds a translation that puts a label with its top-left at the origin next to the anchor,
    /// on the requested side. Example: a 40 by 10 label with default font size 10 (padding 15)
    /// placed Left is moved by (-55, -5). Its right edge then sits 15 units left of the anchor,
    /// centred vertically. Positions not listed leave the label's top-left on the anchor.
    /// </summary>
    internal TransformMatrix ComputeLabelOffset(PointF anchor, DmlChartDataLabelRenderPosition position)
    {
        TransformMatrix offset = new TransformMatrix();
        offset.Translate(anchor.X, anchor.Y);
        switch (position)
        {
            case DmlChartDataLabelRenderPosition.Center:
                offset.Translate(-labelBounds.Width / 2f, -labelBounds.Height / 2f);
                break;
            case DmlChartDataLabelRenderPosition.Left:
                offset.Translate(-(labelBounds.Width + LabelPadding), -labelBounds.Height / 2f);
                break;
            case DmlChartDataLabelRenderPosition.Right:
                offset.Translate(LabelPadding, -labelBounds.Height / 2f);
                break;
            case DmlChartDataLabelRenderPosition.Top:
                offset.Translate(-labelBounds.Width / 2f, -(labelBounds.Height + LabelPadding));
                break;
            case DmlChartDataLabelRenderPosition.Bottom:
                offset.Translate(-labelBounds.Width / 2f, LabelPadding);
                break;
        }
        return offset;
    }

    /// <summary>
    /// Single entry point for plain shifts, so that the node and labelBounds are updated together.
    /// </summary>
    internal void TranslateBy(float dx, float dy)
    {
        TransformMatrix offset = new TransformMatrix();
        offset.Translate(dx, dy);
        ApplyTransform(offset);
    }

    internal void ApplyTransform(TransformMatrix transform)
    {
        if (labelNode == null)
        {
            return;
        }
        // Gives the node an identity matrix first if it has none, so the multiply below always has
        // a target.
        if (labelNode.Primary() == null)
        {
            labelNode.Marker(new TransformMatrix());
        }
        labelNode.Primary().Multiply(transform);
        labelBounds = transform.TransformRect(labelBounds);
    }

    /// <summary>
    /// Anchors the label at given points with zero angles; bounds becomes plotBounds, for example a
    /// bar's rectangle.
    /// </summary>
    internal static LabelPlacer2 CreateAtPoint(ChartRenderState state, int index, ChartSeries series, RectangleF bounds, PointF start, PointF end)
    {
        return Create(state, series, index, bounds, start, end, 0d, 0d);
    }

    internal static LabelPlacer2 CreateForMarker(ChartRenderState state, int index, ChartSeries series, MarkerInfo marker)
    {
        PointF center = marker.GetCenter();
        // A square with the marker's size, centred on the marker, so bubble-style side placement
        // measures from the marker's edges.
        RectangleF bounds = new RectangleF(center.X - marker.GetSize() / 2f, marker.GetCenter().Y - marker.GetSize() / 2f, marker.GetSize(), marker.GetSize());
        return Create(state, series, index, bounds, marker.GetCenter(), marker.GetCenter(), 0d, 0d);
    }

    internal static LabelPlacer2 CreateWithBounds(ChartRenderState state, int index, ChartSeries series, RectangleF bounds, RectangleF outerBounds, double startAngleValue, double sweepAngleValue)
    {
        // The arc runs to half the sweep, so its end point lies on the ellipse at the slice's
        // middle angle. The start anchor is the ellipse centre and the end anchor is that rim
        // point.
        EllipseArc arc = new EllipseArc(bounds, startAngleValue, sweepAngleValue / 2d);
        PointF start = arc.GetCenter();
        PointF end = arc.GetPointAtEnd();
        // With a non-empty outer box, the start anchor moves to the other ellipse's rim at the
        // same angle, so the midpoint anchor falls between the two rings.
        if (!outerBounds.IsEmpty)
        {
            EllipseArc outerArc = new EllipseArc(outerBounds, startAngleValue, sweepAngleValue / 2d);
            start = outerArc.GetPointAtEnd();
        }
        double midAngle = AngleMath.NormalizeDegrees(startAngleValue + sweepAngleValue / 2d);
        bounds = SectorDrawer.InsetVertically(bounds, midAngle);
        return Create(state, series, index, bounds, start, end, startAngleValue, sweepAngleValue);
    }

    /// <summary>
    /// The returned array has one slot per point. Entries are skipped when the category or value is
    /// missing, and Create can return null, so trailing or individual slots may be null.
    /// </summary>
    internal static LabelPlacer2[] CreateForAll(ChartRenderState state, ChartSeries series, PointF[] points)
    {
        LabelPlacer2[] placers = new LabelPlacer2[points.Length];
        int pointIndex = 0;
        for (int index = 0; index < points.Length; index++)
        {
            AxisSegment category = series.GetCategoryValues().GetAt(index);
            AxisSegment value = series.GetValues().GetAt(index);
            if (category == null || value == null)
            {
                continue;
            }
            // The series index comes from the loop, but the point comes from pointIndex, which
            // only advances for accepted entries. The points array is therefore read in order, one
            // per accepted entry.
            placers[pointIndex] = Create(state, series, index, RectangleF.Empty, points[pointIndex], points[pointIndex], 0d, 0d);
            pointIndex++;
        }
        return placers;
    }

    private static LabelPlacer2 Create(ChartRenderState state, ChartSeries series, int index, RectangleF plotRect, PointF start, PointF end, double startAngleValue, double sweepAngleValue)
    {
        DataLabelAccessor label = GetDataLabel(state.GetChart(), series, index);
        // No label is produced when the point has no data label or the label is marked deleted.
        if (label == null || label.GetDelete())
        {
            return null;
        }
        // The group gets its own identity marker matrix so that later moves can be multiplied into
        // it; MoveTo relies on this.
        LayoutNode group = new LayoutNode();
        group.Marker(new TransformMatrix());
        DataLabelLayout layout = CreateLayout(label, state.GetContext());
        group.AddChild(layout.Shape());
        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF bounds = calculator.GetBounds(layout.Shape());
        // The text is shifted right by the key's right edge plus one default font size. The key is
        // shifted down by the height difference so its bottom lines up with the text's bottom.
        // Bounds are then recomputed over the whole group.
        if (label.GetShowLegendKey())
        {
            LayoutNode legendKey = CreateLegendKey(state.GetChart(), series, index, state.GetContext());
            RectangleF keyBounds = calculator.GetBounds(legendKey);
            layout.Shape().Primary().Translate(keyBounds.Right + state.GetContext().GetStyle().DefaultFontSize, 0f);
            group.AddChild(legendKey);
            legendKey.Marker(new TransformMatrix());
            legendKey.Primary().Translate(0f, bounds.Y + (layout.Bounds().Height - keyBounds.Height));
            bounds = calculator.GetBounds(group);
        }
        LabelPlacer2 placer = new LabelPlacer2(state, label, group, bounds, plotRect, start, end, startAngleValue, sweepAngleValue);
        // Moves the group so labelBounds starts at (0, 0); ComputeLabelOffset and the Edge-mode
        // translation below both measure from that origin.
        placer.TranslateBy(-bounds.X, -bounds.Y);
        var manualLayout = label.GetLayout();
        // Normal placement runs unless a manual layout is set, is not automatic, and at least one
        // of its modes is Edge.
        if (manualLayout == null || manualLayout.IsAuto() || (manualLayout.GetYMode() != LayoutMode.Edge && manualLayout.GetXMode() != LayoutMode.Edge))
        {
            placer.PlaceLabel(state.GetChart());
        }
        else
        {
            // The Edge layout gives X and Y as fractions of the plot size. The chart origin is
            // subtracted because KeepInsideChart adds it back. Example: plot width 500, X 0.2,
            // chart X 40 gives dx = 60, so the label sits at 100 in plot coordinates.
            RectangleF chartBounds = state.GetChartBounds();
            float dx = placer.Context.PlotSize().Width * (float)manualLayout.GetX() - chartBounds.X;
            float dy = placer.Context.PlotSize().Height * (float)manualLayout.GetY() - chartBounds.Y;
            placer.TranslateBy(dx, dy);
        }
        return placer;
    }

    private static DataLabelAccessor GetDataLabel(ChartBase chart, ChartSeries series, int index)
    {
        DataLabelAccessor label = null;
        // The series' own label collection takes precedence; the chart-level collection is used
        // only when the series has none.
        if (series.GetDataLabels() != null)
        {
            label = series.GetDataLabels().GetLabel(index);
        }
        else if (chart.GetDataLabels() != null)
        {
            label = chart.GetDataLabels().GetLabel(index);
        }
        if (label != null)
        {
            // The label's text is filled from the series each time it is looked up.
            label.AppendLabelText(series);
        }
        return label;
    }

    private static DataLabelLayout CreateLayout(DataLabelAccessor label, ChartContext3 context)
    {
        return DataLabelLayout.Create(label.GetText(), label.GetTextProperties(), label.GetShapeProperties(), context.StyleResolver().GetTextStyle().GetFontCache(), context.StyleResolver().GetTextStyle().GetTextMeasurer(), context.GetScale(), context, (FillStyle2)context.StyleResolver().GetLabelFill(), true);
    }

    private static LayoutNode CreateLegendKey(ChartBase chart, ChartSeries series, int index, ChartContext3 context)
    {
        // Per-point formats are used only for a chart with one axis group and one series;
        // otherwise the whole series format applies.
        bool perPointFormat = chart.Axes().GetGroups().Count == 1 && chart.GetSeriesList().Count == 1;
        AxisInfo format = perPointFormat ? series.GetDataPoints().GetPointFormat(index) : series.GetSeriesFormat();
        // The key is a square 1.2 times the default font size, for example 12 for font size 10.
        float keySize = context.StyleResolver().DefaultFontSize * 1.2f;
        RectangleF keyBounds = new RectangleF(0f, 0f, keySize, keySize);
        switch (chart.GetChartType())
        {
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                // Line-style charts get a line key three key sizes long, with its marker at 1.5
                // key sizes, its middle.
                return ChartFactory.BuildChart(true, true, series.GetIndex(), format, PointF.Empty, new PointF(keySize * 3f, 0f), new PointF(keySize * 1.5f, 0f), context);
            case DmlChartType.StockChart:
                return ChartFactory.BuildChart(index, format, PointF.Empty, context);
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                return ChartFactory.BuildChart(index, format, keyBounds, context);
            case DmlChartType.BubbleChart:
                return ChartFactory.BuildChart(index, (bool)chart.GetAttributes().GetValue(DmlChartAttrs.Bubble3D), format, keyBounds, context);
            default:
                return ChartFactory.BuildChart(series.GetIndex(), format, keyBounds, context);
        }
    }

    /// <summary>
    /// With a manual layout, the label is first shifted by the inner bounds that NumberFormatter
    /// computes from that layout. An Edge-mode layout stops here instead of being anchored by chart
    /// type.
    /// </summary>
    private void PlaceLabel(ChartBase chart)
    {
        var manualLayout = dataLabel.GetLayout();
        if (manualLayout != null)
        {
            RectangleF inner = NumberFormatter.ComputeInnerBounds(new RectangleF(PointF.Empty, Context.PlotSize()), manualLayout, Context);
            TranslateBy(inner.X, inner.Y);
            if (!manualLayout.IsAuto() && (manualLayout.GetYMode() == LayoutMode.Edge || manualLayout.GetXMode() == LayoutMode.Edge))
            {
                return;
            }
        }
        // Chart types not listed get no anchor move and keep their position relative to the
        // origin.
        switch (chart.GetChartType())
        {
            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
                PlaceAtAnchor(DataLabelPosition.Center);
                break;
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.StockChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                PlaceAtAnchor(DataLabelPosition.Right);
                break;
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                PlacePieLabel(chart);
                break;
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
                PlaceBarLabel((BarChart2)chart);
                break;
            case DmlChartType.BubbleChart:
                PlaceBubbleLabel();
                break;
        }
    }

    private void PlaceAtAnchor(DataLabelPosition defaultPosition)
    {
        // The enum's default value counts as unset, so the chart type's default position applies.
        DataLabelPosition position = dataLabel.GetLabelPosition() == default(DataLabelPosition) ? defaultPosition : dataLabel.GetLabelPosition();
        switch (position)
        {
            // Bottom, Center, Left and Top map to the matching side of anchorStart; every other
            // value, Right included, puts the label to the right.
            case DataLabelPosition.Bottom:
                MoveTo(anchorStart, DmlChartDataLabelRenderPosition.Bottom);
                break;
            case DataLabelPosition.Center:
                MoveTo(anchorStart, DmlChartDataLabelRenderPosition.Center);
                break;
            case DataLabelPosition.Left:
                MoveTo(anchorStart, DmlChartDataLabelRenderPosition.Left);
                break;
            case DataLabelPosition.Top:
                MoveTo(anchorStart, DmlChartDataLabelRenderPosition.Top);
                break;
            default:
                MoveTo(anchorStart, DmlChartDataLabelRenderPosition.Right);
                break;
        }
    }

    /// <summary>
    /// The anchor is taken from the bar's rectangle (plotBounds) and its start and end anchors.
    /// Stacked bars centre the label unless a position is given explicitly. Negative bars flip the
    /// side through AdjustForNegative.
    /// </summary>
    private void PlaceBarLabel(BarChart2 chart)
    {
        bool isColumn = chart.GetBarDirection() == BarDirection.Column;
        bool isStacked = chart.GetGrouping() == Grouping.PercentStacked || chart.GetGrouping() == Grouping.Stacked;
        PointF anchor;
        DmlChartDataLabelRenderPosition position;
        switch (dataLabel.GetLabelPosition())
        {
            case DataLabelPosition.Center:
                anchor = new PointF(plotBounds.X + plotBounds.Width / 2f, plotBounds.Y + plotBounds.Height / 2f);
                position = DmlChartDataLabelRenderPosition.Center;
                break;
            case DataLabelPosition.InsideBase:
                // For a column, x is the column's centre and y is the base anchor; for a
                // horizontal bar, the axes swap. The label goes above or to the right of the base.
                anchor = new PointF(isColumn ? plotBounds.X + plotBounds.Width / 2f : anchorStart.X, isColumn ? anchorStart.Y : plotBounds.Y + plotBounds.Height / 2f);
                position = AdjustForNegative(plotBounds, isColumn, isColumn ? DmlChartDataLabelRenderPosition.Top : DmlChartDataLabelRenderPosition.Right);
                break;
            case DataLabelPosition.InsideEnd:
                anchor = new PointF(isColumn ? plotBounds.X + plotBounds.Width / 2f : anchorEnd.X, isColumn ? anchorEnd.Y : plotBounds.Y + plotBounds.Height / 2f);
                position = AdjustForNegative(plotBounds, isColumn, isColumn ? DmlChartDataLabelRenderPosition.Bottom : DmlChartDataLabelRenderPosition.Left);
                break;
            // Unlisted positions, such as outside end, centre the label on stacked bars and put it
            // beyond the end anchor on other bars.
            default:
                if (isStacked)
                {
                    anchor = new PointF(plotBounds.X + plotBounds.Width / 2f, plotBounds.Y + plotBounds.Height / 2f);
                    position = DmlChartDataLabelRenderPosition.Center;
                }
                else
                {
                    anchor = new PointF(isColumn ? plotBounds.X + plotBounds.Width / 2f : anchorEnd.X, isColumn ? anchorEnd.Y : plotBounds.Y + plotBounds.Height / 2f);
                    position = AdjustForNegative(plotBounds, isColumn, isColumn ? DmlChartDataLabelRenderPosition.Top : DmlChartDataLabelRenderPosition.Right);
                }
                break;
        }
        if (!isStacked)
        {
            if (isColumn)
            {
                // A column compares with the label height, a bar below with the label width, when
                // deciding whether the label fits.
                if (Math.Abs(plotBounds.Bottom - anchor.Y) < labelBounds.Height)
                {
                    // Example: column bottom 200, anchor y 195 and label height 12 give a distance
                    // of 5, which is less than 12. The label moves to the column bottom, above it,
                    // or below it when the height is negative.
                    anchor = new PointF(anchor.X, plotBounds.Bottom);
                    position = plotBounds.Height < 0f ? DmlChartDataLabelRenderPosition.Bottom : DmlChartDataLabelRenderPosition.Top;
                }
            }
            else if (Math.Abs(plotBounds.Left - anchor.X) < labelBounds.Width)
            {
                // A horizontal bar is tested the same way against its left edge and the label
                // width.
                anchor = new PointF(plotBounds.Left, anchor.Y);
                position = plotBounds.Width < 0f ? DmlChartDataLabelRenderPosition.Left : DmlChartDataLabelRenderPosition.Right;
            }
        }
        MoveTo(anchor, position);
    }

    /// <summary>
    /// A negative rectangle height (column) or width (bar) means the bar grows the other way. Left
    /// and Right swap, Top and Bottom swap, and Center stays.
    /// </summary>
    private static DmlChartDataLabelRenderPosition AdjustForNegative(RectangleF bounds, bool isColumn, DmlChartDataLabelRenderPosition position)
    {
        bool isNegative = isColumn ? bounds.Height < 0f : bounds.Width < 0f;
        if (!isNegative)
        {
            return position;
        }
        switch (position)
        {
            case DmlChartDataLabelRenderPosition.Left:
                return DmlChartDataLabelRenderPosition.Right;
            case DmlChartDataLabelRenderPosition.Right:
                return DmlChartDataLabelRenderPosition.Left;
            case DmlChartDataLabelRenderPosition.Top:
                return DmlChartDataLabelRenderPosition.Bottom;
            case DmlChartDataLabelRenderPosition.Bottom:
                return DmlChartDataLabelRenderPosition.Top;
            default:
                return position;
        }
    }

    /// <summary>
    /// Places the label on the matching side or centre of the bubble's box; any other position
    /// centres it.
    /// </summary>
    private void PlaceBubbleLabel()
    {
        PointF anchor;
        DmlChartDataLabelRenderPosition position;
        switch (dataLabel.GetLabelPosition())
        {
            case DataLabelPosition.Bottom:
                anchor = new PointF(plotBounds.X + plotBounds.Width / 2f, plotBounds.Bottom);
                position = DmlChartDataLabelRenderPosition.Bottom;
                break;
            case DataLabelPosition.Left:
                anchor = new PointF(plotBounds.X, plotBounds.Y + plotBounds.Height / 2f);
                position = DmlChartDataLabelRenderPosition.Left;
                break;
            case DataLabelPosition.Right:
                anchor = new PointF(plotBounds.Right, plotBounds.Y + plotBounds.Height / 2f);
                position = DmlChartDataLabelRenderPosition.Right;
                break;
            case DataLabelPosition.Top:
                anchor = new PointF(plotBounds.X + plotBounds.Width / 2f, plotBounds.Y);
                position = DmlChartDataLabelRenderPosition.Top;
                break;
            default:
                anchor = new PointF(plotBounds.X + plotBounds.Width / 2f, plotBounds.Y + plotBounds.Height / 2f);
                position = DmlChartDataLabelRenderPosition.Center;
                break;
        }
        MoveTo(anchor, position);
    }

    private void PlacePieLabel(ChartBase chart)
    {
        bool isDoughnut = chart.GetChartType() == DmlChartType.DoughnutChart;
        PointF anchor;
        // With a manual layout, a doughnut uses the midpoint between its anchors and other pies
        // use the outside end point, whatever position is set.
        if (dataLabel.GetLayout() != null)
        {
            anchor = isDoughnut ? GetAnchorMidpoint() : GetOutsideEndPoint();
        }
        else
        {
            // A doughnut is always centred when there is no manual layout. For other pies,
            // positions not listed below, including best fit, go through GetBestFitPoint.
            DataLabelPosition position = isDoughnut ? DataLabelPosition.Center : dataLabel.GetLabelPosition();
            switch (position)
            {
                case DataLabelPosition.Center:
                    anchor = GetAnchorMidpoint();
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
        // Every pie anchor is a centre point, so the label is centred on it.
        MoveTo(anchor, DmlChartDataLabelRenderPosition.Center);
    }

    internal void DrawLeaderLine(SizeF size)
    {
        // Continues when leader lines are enabled on a label with a manual layout, or when the
        // label is hidden.
        bool showLines = dataLabel.GetLayout() != null && dataLabel.GetShowLeaderLines();
        if (!showLines && !IsHidden)
        {
            return;
        }
        // Clamping first makes the line meet the label where it will actually be drawn.
        KeepInsideChart();
        // The line starts on the slice's ellipse at Rotation.
        EllipseArc arc = new EllipseArc(plotBounds, 0d, Rotation);
        PointF arcPoint = arc.GetPointAtEnd();
        // The horizontal attachment height is the label top plus an extent measured from the
        // label's text properties.
        float lineY = labelBounds.Top + NumberFormatter.ResolveMeasureExtent(dataLabel.GetTextProperties(), Context, false);
        float gap = Context.StyleResolver().DefaultFontSize / 2f;
        PointF leftPoint = new PointF(labelBounds.Left - gap, lineY);
        PointF rightPoint = new PointF(labelBounds.Right + gap, lineY);
        float leftDistance = GeometryUtil.Distance(arcPoint, leftPoint);
        float rightDistance = GeometryUtil.Distance(arcPoint, rightPoint);
        // The side of the label nearer the rim point is chosen. outerPoint lies one gap further
        // out, and innerPoint lies one gap back, which lands exactly on the label's edge.
        bool leftIsNearer = leftDistance < rightDistance;
        float x = leftIsNearer ? leftPoint.X : rightPoint.X;
        PointF outerPoint = new PointF(x + (leftIsNearer ? -gap : gap), leftPoint.Y);
        PointF innerPoint = new PointF(x + (leftIsNearer ? gap : -gap), leftPoint.Y);
        // A bent line via outerPoint is used unless the angle at outerPoint is acute. In that case
        // a straight line goes to the centre of whichever of the top or bottom edge is nearer.
        if (!IsAcuteAngle(arcPoint, outerPoint, innerPoint))
        {
            AddLeaderLine(arc, new PointF[] { arcPoint, outerPoint, innerPoint });
            return;
        }
        PointF topPoint = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
        PointF bottomPoint = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
        float topDistance = GeometryUtil.Distance(arcPoint, topPoint);
        float bottomDistance = GeometryUtil.Distance(arcPoint, bottomPoint);
        PointF target = topDistance > bottomDistance ? bottomPoint : topPoint;
        AddLeaderLine(arc, new PointF[] { arcPoint, target });
    }

    private void AddLeaderLine(EllipseArc arc, params PointF[] points)
    {
        if (points.Length < 2)
        {
            return;
        }
        // The line is skipped when its first segment makes more than 90 degrees with the direction
        // from its first point to the ellipse centre, using AngleToCenter.
        if (AngleToCenter(arc, points[0], points[1]) > 90d)
        {
            return;
        }
        ChartPath path = ChartPath.FromPoints(points, false);
        NumberFormatter.RenderAxisGroups(path, dataLabel.GetLeaderLines(), null, (FillStyle2)Context.StyleResolver().GetLeaderLineFill(), dataLabel.GetIndex());
        Context.CurrentState().AddChild(path);
    }

    /// <summary>
    /// Returns whether the angle at vertex between the rays to first and second is under 90
    /// degrees. Example: first straight above and second straight right of vertex gives 90, which
    /// is not acute.
    /// </summary>
    private static bool IsAcuteAngle(PointF first, PointF vertex, PointF second)
    {
        double angle = Math.Atan2((double)(first.Y - vertex.Y), (double)(first.X - vertex.X)) - Math.Atan2((double)(second.Y - vertex.Y), (double)(second.X - vertex.X));
        angle = AngleMath.NormalizeDegrees(AngleMath.ToDegrees(angle));
        // Folds the normalised angle to 0 to 180, so the result does not depend on which ray comes
        // first.
        if (angle > 180d)
        {
            angle = 360d - angle;
        }
        return angle < 90d;
    }

    /// <summary>
    /// Compares the direction from start to the arc centre with the direction from end back to
    /// start.
    /// </summary>
    private static double AngleToCenter(EllipseArc arc, PointF start, PointF end)
    {
        PointF center = arc.GetCenter();
        double toCenter = Math.Atan2(center.Y - start.Y, (double)(center.X - start.X));
        double toEnd = Math.Atan2((double)(start.Y - end.Y), (double)(start.X - end.X));
        // The absolute difference of two atan2 results can be up to 360, so the value is folded
        // into 0 to 180.
        return 180d - Math.Abs(180d - AngleMath.ToDegrees(Math.Abs(toCenter - toEnd)));
    }

    private PointF GetAnchorMidpoint()
    {
        return new PointF((anchorStart.X + anchorEnd.X) / 2f, (anchorStart.Y + anchorEnd.Y) / 2f);
    }

    /// <summary>
    /// Shrinks the ellipse box by half the label size on each side, so a label centred on the arc
    /// end stays within the slice's box. Example: plot 200 by 100 with a 40 by 20 label gives a 160
    /// by 80 box inset by (20, 10).
    /// </summary>
    private PointF GetInsideEndPoint()
    {
        RectangleF inner = new RectangleF(plotBounds.X + labelBounds.Width / 2f, plotBounds.Y + labelBounds.Height / 2f, plotBounds.Width - labelBounds.Width, plotBounds.Height - labelBounds.Height);
        EllipseArc arc = new EllipseArc(inner, 0d, Rotation);
        return arc.GetPointAtEnd();
    }

    private PointF GetOutsideEndPoint()
    {
        // The rim point comes from an ellipse grown by the label padding on every side.
        RectangleF outer = new RectangleF(plotBounds.X - LabelPadding, plotBounds.Y - LabelPadding, plotBounds.Width + 2f * LabelPadding, plotBounds.Height + 2f * LabelPadding);
        EllipseArc arc = new EllipseArc(outer, 0d, Rotation);
        PointF arcPoint = arc.GetPointAtEnd();
        // The label centre is pushed half a label width and height away from the rim point,
        // depending on the angle's quadrant, so the label sits outside the rim. Example: Rotation
        // 0 gives angle 90, so dx is half the width and dy is 0; the centred label's left edge
        // then touches the rim point. At exactly 0 or 180, dx stays 0; at exactly 90 or 270, dy
        // stays 0.
        double angle = AngleMath.NormalizeDegrees(Rotation + 90d);
        float dx = 0f;
        float dy = 0f;
        if (angle > 0d && angle < 180d)
        {
            dx = labelBounds.Width / 2f;
        }
        else if (angle > 180d && angle < 360d)
        {
            dx = -labelBounds.Width / 2f;
        }
        if (angle >= 0d && angle < 90d)
        {
            dy = -labelBounds.Height / 2f;
        }
        else if (angle > 270d && angle <= 360d)
        {
            dy = -labelBounds.Height / 2f;
        }
        else if (angle > 90d && angle < 270d)
        {
            dy = labelBounds.Height / 2f;
        }
        return new PointF(arcPoint.X + dx, arcPoint.Y + dy);
    }

    private PointF GetBestFitPoint()
    {
        PointF placed;
        PointF fallback;
        // Best-fit search is delegated to LabelPlacer with this placer. On failure, its fallback
        // point is used and HasOverflow is set.
        if (!LabelPlacer.TryPlace(this, out placed, out fallback))
        {
            hasOverflow = true;
            return fallback;
        }
        return placed;
    }

    private void MoveTo(PointF anchor, DmlChartDataLabelRenderPosition position)
    {
        TransformMatrix offset = ComputeLabelOffset(anchor, position);
        // Assumes the node already has a primary matrix, which Create sets up before any placement
        // runs.
        labelNode.Primary().Multiply(offset);
        labelBounds = offset.TransformRect(labelBounds);
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    internal float LabelPadding
    {
        // Example: default font size 10 gives padding 15.
        get { return 1.5f * Context.StyleResolver().DefaultFontSize; }
    }

    internal float HalfPlotWidth
    {
        get { return plotBounds.Width / 2f; }
    }

    internal float HalfPlotHeight
    {
        get { return plotBounds.Height / 2f; }
    }

    internal PointF PlotCenter
    {
        get { return GeometryUtil.CenterOf(plotBounds); }
    }

    internal RectangleF PlotBounds
    {
        get { return plotBounds; }
    }

    internal RectangleF LabelBounds
    {
        get { return labelBounds; }
    }

    internal double StartAngle
    {
        get { return startAngle; }
    }

    internal double SweepAngle
    {
        get { return sweepAngle; }
    }

    internal double Rotation
    {
        get
        {
            // plotBounds and both angles are only set in the constructor, so the cached value does
            // not go stale.
            if (double.IsNaN(rotation))
            {
                rotation = SectorDrawer.InterpolateAngle(startAngle, sweepAngle, plotBounds);
            }
            return rotation;
        }
    }

    internal bool HasOverflow
    {
        get { return hasOverflow; }
    }

    private ChartContext3 Context
    {
        get { return renderState.GetContext(); }
    }
}
