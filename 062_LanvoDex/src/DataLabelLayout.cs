/*
 * Builds the drawing node for one chart data label and moves it next to the chart element it
 * describes. The static factories turn a bar, marker, slice or plotted point into element bounds,
 * a start and end point and an optional mid-angle, then hand them to Build. Build returns null
 * when no label applies or the label is deleted; otherwise it creates the text shape, can add a
 * legend key, measures the result and calls ApplyPosition. ApplyPosition picks a placement from
 * the chart type, and every placement ends in PlaceAt, which calls Translate on the node's parent
 * matrix. AttachShape adds the finished node to the context's current state.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabelLayout
{
    /// <summary>
    /// Mid-angle of a pie slice in degrees, used by the pie end-point helpers; the other factories
    /// pass 0.
    /// </summary>
    private readonly float angle;
    private readonly ChartContext2 context;
    private readonly DataLabel label;
    private readonly DocumentNode labelNode;
    /// <summary>
    /// Anchor points whose meaning depends on the factory: bar base and end, the marker center
    /// twice, or points on a slice bisector.
    /// </summary>
    private PointF startPoint;
    private RectangleF elementBounds;

    private PointF endPoint;
    /// <summary>
    /// Measured bounds of the label node, including the legend key when one is shown; the placement
    /// offsets are derived from its size.
    /// </summary>
    private RectangleF labelBounds;

    private DataLabelLayout(DataLabel dataLabel, DocumentNode node, RectangleF nodeBounds, ChartContext2 chartContext, RectangleF bounds, PointF start, PointF end, float midAngle) {
        this.label = dataLabel;
        this.labelNode = node;
        this.labelBounds = nodeBounds;
        this.context = chartContext;
        this.elementBounds = bounds;
        this.startPoint = start;
        this.endPoint = end;
        this.angle = midAngle;
    }

    /// <summary>
    /// Gap between the anchor and the label edge; with a font size of 10 it is 15.
    /// </summary>
    private float Spacing {
        get { return context.StyleResolver().FontSize * 1.5f; }
    }

    internal void AttachShape() {
        // Build never leaves the node null, so this test only matters for an instance built some
        // other way.
        if (labelNode != null) {
            context.CurrentState().Add3(labelNode);
        }
    }

    internal static DataLabelLayout Create(int index, ChartModel model, ChartGroup group, ChartContext2 chartContext, RectangleF bounds, PointF start, PointF end) {

        return Build(group, model, index, chartContext, bounds, start, end, 0);
    }

    internal static DataLabelLayout CreateCentered(int index, ChartModel model, ChartGroup group, ChartContext2 chartContext, PointMarker marker) {

        // Square with the marker's size centered on the marker; center (100,50) and size 8 give
        // (96,46,8,8).
        RectangleF rect = new RectangleF(marker.Center().X - marker.Size()/2, marker.Center().Y - marker.Size()/2,
                                         marker.Size(), marker.Size());
        return Build(group, model, index, chartContext, rect, marker.Center(), marker.Center(), 0);
    }

    /// <summary>
    /// Serves pie-like slices: both arcs sweep half the slice, so their end points lie on the
    /// slice's bisector.
    /// </summary>
    internal static DataLabelLayout CreateWithOffset(int index, ChartModel model, ChartGroup group, ChartContext2 chartContext, RectangleF bounds, RectangleF innerBounds, float startAngle, float sweepAngle) {
        PointF start;
        PointF end;

        EllipseArc outer = new EllipseArc(bounds, startAngle, sweepAngle/2);
        start = outer.MaxCorner;
        end = outer.EndPoint();
        // A non-empty inner rectangle, such as a doughnut hole, moves the start point from the
        // outer arc's MaxCorner to the inner arc's bisector point.
        if (!innerBounds.IsEmpty) {
            EllipseArc inner = new EllipseArc(innerBounds, startAngle, sweepAngle/2);
            start = inner.EndPoint();
        }
        // The mid-angle is the bisector direction; start 30 and sweep 60 give 60.
        return Build(group, model, index, chartContext, bounds, start, end, startAngle + sweepAngle/2);
    }

    /// <summary>
    /// Creates one layout per index at which both series have a value, and takes each position from
    /// points in the same order.
    /// </summary>
    internal static DataLabelLayout[] CreateAll(ChartModel model, ChartGroup group, ChartContext2 chartContext, PointF[] points) {
        ChartValue primary;
        ChartValue secondary;

        DataLabelLayout[] layouts = new DataLabelLayout[points.Length];
        // count indexes both layouts and points, so points needs one entry for every index with
        // two values; slots after count, and any where Build returns null, stay null.
        int count = 0;
        for (int i = 0; i < model.PointCount(); i++) {
            primary = model.PrimarySeries().GetValue(i);
            secondary = model.SecondarySeries().GetValue(i);

            if (primary != null && secondary != null) {
                layouts[count] = Build(
                    group, model, i, chartContext,
                    RectangleF.Empty, points[count], points[count], 0);
                count++;
            }
        }

        return layouts;
    }

    private static DataLabelLayout Build(ChartGroup group, ChartModel model, int index, ChartContext2 chartContext, RectangleF bounds, PointF start, PointF end, float midAngle)
    {
        DataLabel dataLabel = FindDataLabel(group, model, index);
        if (dataLabel == null) return null;
        if (dataLabel.GetDelete()) return null;

        // The fresh matrix gives this label its own transform, which ApplyPosition and PlaceAt
        // translate without touching other nodes.
        DocumentNode node = new DocumentNode();
        node.SetParent(new TransformMatrix());

        PlacedShape shape = CreateLabelShape(dataLabel, chartContext);
        node.Add3(shape.Shape);

        RectangleF nodeBounds = shape.Bounds;

        // The key goes on the left. The text shape moves right by the key's width plus one font
        // size, and the key moves down so the bottoms line up: text bounds Y 0 and height 20 with
        // a key height of 12 put the key at y 8.
        if (dataLabel.GetShowLegendKey()) {

            DocumentNode key = CreateLegendKey(group, model, index, chartContext);
            BoundsVisitor visitor = new BoundsVisitor();
            RectangleF keyBounds = visitor.MeasureBounds(key);

            shape.Shape.GetParent().Translate(keyBounds.Right + chartContext.StyleResolver().FontSize, 0);
            node.Add3(key);

            key.SetParent(new TransformMatrix());
            key.GetParent().Translate(0, nodeBounds.Y + (nodeBounds.Height - keyBounds.Height));

            // The bounds are measured again over text and key together, so the placement centers
            // the combined label.
            nodeBounds = visitor.MeasureBounds(node);
        }

        DataLabelLayout layout = new DataLabelLayout(dataLabel, node, nodeBounds, chartContext, bounds, start, end, midAngle);
        layout.ApplyPosition(group);
        return layout;
    }

    /// <summary>
    /// A title on the model takes precedence and is asked for a label at the index through
    /// GetOrCreate; otherwise the group's label collection is used, and with neither there is no
    /// label.
    /// </summary>
    private static DataLabel FindDataLabel(ChartGroup group, ChartModel model, int index) {
        DataLabel dataLabel;

        if (model.Title() != null) {
            dataLabel = model.Title().GetOrCreate(index);
        } else if (group.GetDataLabels() != null) {
            dataLabel = group.GetDataLabels().GetLabel(index);
        } else {
            dataLabel = null;
        }

        // The model is applied as the label's data source before it is returned, so GetText in
        // CreateLabelShape runs afterwards.
        if (dataLabel != null) {
            dataLabel.ApplyDataSource(model);
        }

        return dataLabel;
    }

    private static PlacedShape CreateLabelShape(DataLabel dataLabel, ChartContext2 chartContext) {
        return PlacedShape.Create(dataLabel.GetText(), dataLabel.GetTextProperties(), dataLabel.GetShapeProperties(),
                                  chartContext.StyleResolver().Theme().TextStyle(), chartContext.GapWidth(), chartContext,
                                  (ThemedShapeBase) chartContext.StyleResolver().ShapeTheme(), true);
    }

    private static DocumentNode CreateLegendKey(ChartGroup group, ChartModel model, int index, ChartContext2 chartContext) {
        // Per-point options are used only when the plot area has one chart group with one series;
        // otherwise the model-wide options are used.
        bool varyColors = group.PlotArea().ChartGroups().Count == 1 && group.GetSeriesList().Count == 1;
        DataLabelOptions options = varyColors ? model.Axes().GetItem(index) : model.Options();
        // The key is a square 1.2 times the font size.
        float size = chartContext.StyleResolver().FontSize * 1.2f;
        RectangleF rect = new RectangleF(0, 0, size, size);
        DmlChartType chartType = group.GetChartType();

        switch (chartType) {
            // Line-like charts get a short line three sizes long with its marker halfway along, at
            // 1.5 sizes.
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                return ShapeFactory.CreateLineShape(
                    true, true, model.Index(), options, PointF.Empty,
                    new PointF(size*3, 0), new PointF(size*1.5f, 0), chartContext);
            case DmlChartType.StockChart:
                return ShapeFactory.CreatePointShape(index, options, PointF.Empty, chartContext);
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                return ShapeFactory.CreatePathFromRectangle(index, options, rect, chartContext);
            case DmlChartType.BubbleChart:
                return ShapeFactory.CreateRectangleShape(index, options, rect, chartContext);
        }

        // Chart types not listed fall back to a filled rectangle built with the model's index
        // rather than the point index.
        return ShapeFactory.CreatePathFromRectangle(model.Index(), options, rect, chartContext);
    }

    private void ApplyPosition(ChartGroup group) {
        // A manual layout is resolved against a rectangle of the plot size at the origin, and its
        // position is translated first; the type-specific placement below then makes further
        // Translate calls on the same matrix.
        if (this.label.GetLayout() != null) {
            RectangleF rect = ChartLayoutHelper.ResolveRectangle(new RectangleF(PointF.Empty, context.PlotSize()), label.GetLayout(), context);
            labelNode.GetParent().Translate(rect.X, rect.Y);
        }

        DmlChartType chartType = group.GetChartType();
        switch (chartType) {
            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
                this.PositionWithDefault(DataLabelPosition.Center);
                return;
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.StockChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                this.PositionWithDefault(DataLabelPosition.Right);
                return;
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                this.PositionPie(group);
                return;
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
                this.PositionBar((BarChartGroup) group);
                return;
            // Surface charts get no further placement, and chart types not listed here also leave
            // the switch without one.
            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
                return;
            case DmlChartType.BubbleChart:
                this.PositionBubble();
                return;
        }
    }

    private void PositionWithDefault(DataLabelPosition fallback) {
        // The enum's default value counts as unset and is replaced by the chart type's fallback.
        DataLabelPosition position = label.GetPosition() == default(DataLabelPosition) ? fallback : label.GetPosition();
        switch (position) {
            case DataLabelPosition.Bottom:
                this.PlaceAt(startPoint, DataLabelRenderPosition.Bottom);
                break;
            case DataLabelPosition.Top:
                this.PlaceAt(startPoint, DataLabelRenderPosition.Top);
                break;
            case DataLabelPosition.Center:
                this.PlaceAt(startPoint, DataLabelRenderPosition.Center);
                break;
            case DataLabelPosition.Left:
                this.PlaceAt(startPoint, DataLabelRenderPosition.Left);
                break;
            // Every other position, including those used for bars or pies, puts the label to the
            // right of startPoint.
            default:
                this.PlaceAt(startPoint, DataLabelRenderPosition.Right);
                break;
        }
    }

    private void PositionBar(BarChartGroup group) {
        PointF point;
        DataLabelRenderPosition position;
        // Column means the value axis is vertical, so the anchor's Y comes from the bar's base or
        // end and its X from the bar's horizontal center; bar direction swaps the axes.
        bool isColumn = group.GetBarDirection() == BarDirection.Column;
        switch (label.GetPosition()) {
            case DataLabelPosition.Center:
                point = new PointF(elementBounds.X + elementBounds.Width/2, elementBounds.Y + elementBounds.Height/2);
                position = DataLabelRenderPosition.Center;
                break;

            // InsideBase anchors at startPoint and pushes the label into the bar; for columns Top
            // lifts it above the anchor, which sits on the bar's base.
            case DataLabelPosition.InsideBase:
                point = new PointF(isColumn ? elementBounds.X + elementBounds.Width/2 : startPoint.X,
                                   isColumn ? startPoint.Y : elementBounds.Y + elementBounds.Height/2);
                position = AdjustForNegative(elementBounds, isColumn, isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right);
                break;

            // InsideEnd anchors at endPoint and places the label back inside the bar.
            case DataLabelPosition.InsideEnd:
                point = new PointF(isColumn ? elementBounds.X + elementBounds.Width/2 : endPoint.X,
                                   isColumn ? endPoint.Y : elementBounds.Y + elementBounds.Height/2);
                position = AdjustForNegative(elementBounds, isColumn, isColumn ? DataLabelRenderPosition.Bottom : DataLabelRenderPosition.Left);
                break;

            default:
                // Stacked and percent-stacked bars center the label in the segment; other
                // groupings place it outside endPoint.
                if (group.GetGrouping() == Grouping.PercentStacked || group.GetGrouping() == Grouping.Stacked) {
                    point = new PointF(elementBounds.X + elementBounds.Width/2, elementBounds.Y + elementBounds.Height/2);
                    position = DataLabelRenderPosition.Center;
                } else {
                    point = new PointF(isColumn ? elementBounds.X + elementBounds.Width/2 : endPoint.X,
                                       isColumn ? endPoint.Y : elementBounds.Y + elementBounds.Height/2);
                    position = AdjustForNegative(elementBounds, isColumn, isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right);
                }
                break;
        }

        this.PlaceAt(point, position);
    }

    /// <summary>
    /// A negative extent means the bar grows the other way, so each side swaps with its opposite: a
    /// column of height -40 turns Top into Bottom. Center is never changed.
    /// </summary>
    private static DataLabelRenderPosition AdjustForNegative(RectangleF bounds, bool isColumn, DataLabelRenderPosition position) {
        bool negative = isColumn ? bounds.Height < 0 : bounds.Width < 0;
        if (negative) {
            switch (position) {
                case DataLabelRenderPosition.Left:
                    return DataLabelRenderPosition.Right;
                case DataLabelRenderPosition.Right:
                    return DataLabelRenderPosition.Left;
                case DataLabelRenderPosition.Top:
                    return DataLabelRenderPosition.Bottom;
                case DataLabelRenderPosition.Bottom:
                    return DataLabelRenderPosition.Top;
            }
        }

        return position;
    }

    /// <summary>
    /// Anchors at the middle of the chosen edge of the bubble's bounds, or at its center when no
    /// side is set.
    /// </summary>
    private void PositionBubble() {
        PointF point;
        DataLabelRenderPosition position;
        DataLabelPosition labelPosition = label.GetPosition();
        switch (labelPosition) {
            case DataLabelPosition.Bottom:
                point = new PointF(elementBounds.X + elementBounds.Width/2, elementBounds.Bottom);
                position = DataLabelRenderPosition.Bottom;
                this.PlaceAt(point, position);
                break;
            case DataLabelPosition.Top:
                point = new PointF(elementBounds.X + elementBounds.Width/2, elementBounds.Y);
                position = DataLabelRenderPosition.Top;
                this.PlaceAt(point, position);
                break;
            case DataLabelPosition.Left:
                point = new PointF(elementBounds.X, elementBounds.Y + elementBounds.Height/2);
                position = DataLabelRenderPosition.Left;
                this.PlaceAt(point, position);
                break;
            case DataLabelPosition.Right:
                point = new PointF(elementBounds.Right, elementBounds.Y + elementBounds.Height/2);
                position = DataLabelRenderPosition.Right;
                this.PlaceAt(point, position);
                break;
            default:
                point = new PointF(elementBounds.X + elementBounds.Width/2, elementBounds.Y + elementBounds.Height/2);
                position = DataLabelRenderPosition.Center;
                this.PlaceAt(point, position);
                break;
        }
    }

    private void PositionPie(ChartGroup group) {
        bool isDoughnut = group.GetChartType() == DmlChartType.DoughnutChart;
        PointF point;
        // A manual layout already moved the node, so this keeps the center of the doughnut ring or
        // the outside end for other pie types.
        if (label.GetLayout() != null) {
            point = isDoughnut ? GetMidPoint() : GetOutsideEndPoint();
        } else {
            // Doughnuts are always centered in the ring; for other pies every position except
            // Center and OutsideEnd falls back to the inside end.
            DataLabelPosition position = isDoughnut ? DataLabelPosition.Center : label.GetPosition();
            switch (position) {
                case DataLabelPosition.Center:
                    point = GetMidPoint();
                    break;
                case DataLabelPosition.OutsideEnd:
                    point = GetOutsideEndPoint();
                    break;
                default:
                    point = GetInsideEndPoint();
                    break;
            }
        }

        // The pie helpers compute the label's center, so the label is always centered on that
        // point.
        this.PlaceAt(point, DataLabelRenderPosition.Center);
    }

    /// <summary>
    /// With CreateWithOffset's points this is halfway along the bisector between the inner and
    /// outer arcs.
    /// </summary>
    private PointF GetMidPoint() {
        return new PointF(
            (startPoint.X + endPoint.X)/2, (startPoint.Y + endPoint.Y)/2);
    }

    /// <summary>
    /// The ellipse shrinks by half the label size on each side, so a label centered on the end
    /// point stays inside the slice: bounds 200 by 200 and a label 40 by 20 give a rectangle 160 by
    /// 180 offset by (20,10).
    /// </summary>
    private PointF GetInsideEndPoint() {
        RectangleF rect = new RectangleF(
            elementBounds.X + labelBounds.Width/2, elementBounds.Y + labelBounds.Height/2,
            elementBounds.Width - labelBounds.Width, elementBounds.Height - labelBounds.Height);

        // An arc from 0 sweeping angle ends on the ellipse in the mid-angle direction.
        EllipseArc arc = new EllipseArc(rect, 0, angle);
        return arc.EndPoint();
    }

    private PointF GetOutsideEndPoint() {
        EllipseArc arc;
        PointF point;

        // The ellipse grows by Spacing on every side, so the point lies one gap outside the pie.
        RectangleF rect = new RectangleF(elementBounds.X - Spacing, elementBounds.Y - Spacing,
                                         elementBounds.Width + 2*Spacing, elementBounds.Height + 2*Spacing);
        arc = new EllipseArc(rect, 0, angle);
        point = arc.EndPoint();

        // The direction is rotated by 90 degrees so its quadrant tells which side of the anchor
        // the label's center should move to. Angle 0 gives 90: the label moves half its width
        // right with no vertical shift. At exactly 0 or 180 there is no horizontal shift, and at
        // 90 or 270 no vertical shift. A negative result, such as -10 from angle -100, matches no
        // branch and leaves both offsets at zero.
        float direction = (angle + 90f) % 360f;
        float offsetX = 0f, offsetY = 0f;
        if (direction > 0 && direction < 180) {
            offsetX = labelBounds.Width/2;
        } else if (direction > 180 && direction < 360) {
            offsetX = -labelBounds.Width/2;
        }

        if ((direction >= 0 && direction < 90) || (direction > 270 && direction <= 360)) {
            offsetY = -labelBounds.Height/2;
        } else if (direction > 90 && direction < 270) {
            offsetY = labelBounds.Height/2;
        }

        return new PointF(point.X + offsetX, point.Y + offsetY);
    }

    private void PlaceAt(PointF point, DataLabelRenderPosition position) {
        // The first move sets the anchor and lowers Y by half the label's top offset; the switch
        // then places the label relative to that anchor.
        labelNode.GetParent().Translate(point.X, point.Y - labelBounds.Y/2);

        switch (position) {
            case DataLabelRenderPosition.Left:
                labelNode.GetParent().Translate(-(labelBounds.Width + Spacing), -labelBounds.Height/2);
                break;
            case DataLabelRenderPosition.Center:
                labelNode.GetParent().Translate(-labelBounds.Width/2, -labelBounds.Height/2);
                break;
            case DataLabelRenderPosition.Right:
                // With a font size of 10 and a label height of 20, the label moves 15 right and 10
                // up, so it sits beside the anchor centered vertically.
                labelNode.GetParent().Translate(Spacing, -labelBounds.Height/2);
                break;
            case DataLabelRenderPosition.Top:
                labelNode.GetParent().Translate(-labelBounds.Width/2, -(labelBounds.Height + Spacing));
                break;
            case DataLabelRenderPosition.Bottom:
                labelNode.GetParent().Translate(-labelBounds.Width/2, Spacing);
                break;
        }
    }

    /// <summary>
    /// Where the label sits relative to its anchor point, which is separate from the
    /// DataLabelPosition value set on the label.
    /// </summary>
    private enum DataLabelRenderPosition {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}
