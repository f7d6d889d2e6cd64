/*
 * Builds the data label for one chart item and moves it into place beside that item. Each static
 * factory works out the item's bounds and anchor points, then passes them to CreateCore.
 * CreateCore finds the label settings, builds and measures the text, and adds a legend key when
 * one is asked for. PlaceLabel then picks a placement by chart type, and each placement ends in
 * MoveTo, which only adds translations to the content's transform. AttachContent must be called
 * afterwards to add the finished content to the chart context.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DataLabel2
{
    /// <summary>
    /// Angle at the middle of a pie slice, set by CreateAligned to startAngle plus half the sweep;
    /// the other factories pass 0. GetInsidePoint and GetOutsidePoint read it.
    /// </summary>
    private readonly float midAngle;
    private readonly ChartContext context;
    private readonly DataLabel label;
    private readonly ContentStream content;
    /// <summary>
    /// Bar placement reads startPoint as the base of the bar and endPoint as its tip.
    /// CreateFromBounds and CreateAll set both points to the same location.
    /// </summary>
    private PointF startPoint;
    /// <summary>
    /// Item bounds; for bars a negative Height (column) or Width (bar) marks a negative value, see
    /// AdjustForNegativeValue. CreateAll passes RectangleF.Empty.
    /// </summary>
    private RectangleF bounds;
    private PointF endPoint;
    /// <summary>
    /// Measured bounds of the label content, which include the legend key when one is shown; MoveTo
    /// offsets the label by these.
    /// </summary>
    private RectangleF labelBounds;
    /// <summary>
    /// Side of the anchor on which the label is drawn; Center centers the label on the anchor.
    /// </summary>
    private enum DataLabelRenderPosition
    {
        Center = 0,
        Left,
        Right,
        Top,
        Bottom,
    }
    private DataLabel2(DataLabel dataLabel, ContentStream labelContent, RectangleF textBounds, ChartContext chartContext, RectangleF itemBounds, PointF anchorStart, PointF anchorEnd, float angle)
    {
        label = dataLabel;
        content = labelContent;
        labelBounds = textBounds;
        context = chartContext;
        bounds = itemBounds;
        startPoint = anchorStart;
        endPoint = anchorEnd;
        midAngle = angle;
    }
    /// <summary>
    /// Space between an anchor and the label's edge, for example 15 units for a 10-point font;
    /// GetOutsidePoint also uses it to grow the pie ellipse.
    /// </summary>
    private float LabelGap
    {
        get { return 1.5f * context.GetTextSettings().FontSize; }
    }
    /// <summary>
    /// Placement only changes the transform, so this must run after creation for the label to
    /// appear in the chart.
    /// </summary>
    internal void AttachContent()
    {
        if (content != null)
        {
            context.GetContent().Add(content);
        }
    }
    /// <summary>
    /// Uses anchors supplied by the caller and a mid angle of 0; returns null when the point has no
    /// label or its label is deleted.
    /// </summary>
    internal static DataLabel2 Create(int index, ChartSeries series, ChartBase chart, ChartContext context, RectangleF bounds, PointF startPoint, PointF endPoint)
    {
        return CreateCore(chart, series, index, context, bounds, startPoint, endPoint, 0f);
    }
    /// <summary>
    /// Builds a square of side GetSize centred on the label centre, for example centre (50,40) and
    /// size 10 give (45,35,10,10); both anchors are that centre.
    /// </summary>
    internal static DataLabel2 CreateFromBounds(int index, ChartSeries series, ChartBase chart, ChartContext context, LabelBounds labelBounds)
    {
        PointF center = labelBounds.GetCenter();
        var itemBounds = new RectangleF(center.X - labelBounds.GetSize() / 2f, labelBounds.GetCenter().Y - labelBounds.GetSize() / 2f, labelBounds.GetSize(), labelBounds.GetSize());
        return CreateCore(chart, series, index, context, itemBounds, labelBounds.GetCenter(), labelBounds.GetCenter(), 0f);
    }
    /// <summary>
    /// Pie slices: the arc runs over half the sweep, and the mid angle is startAngle +
    /// sweepAngle/2, so start 30 with sweep 60 gives 60. A non-empty innerBounds (a doughnut hole)
    /// replaces the start anchor with the inner arc's point, which keeps GetRingMidPoint inside the
    /// ring.
    /// </summary>
    internal static DataLabel2 CreateAligned(int index, ChartSeries series, ChartBase chart, ChartContext context, RectangleF bounds, RectangleF innerBounds, float startAngle, float sweepAngle)
    {
        PointF start, end;
        ArcGeometry arc = new ArcGeometry(bounds, startAngle, sweepAngle / 2f);
        start = arc.GetCenter();
        end = arc.GetArcMidPoint();
        if (!innerBounds.IsEmpty)
        {
            start = new ArcGeometry(innerBounds, startAngle, sweepAngle / 2f).GetArcMidPoint();
        }
        return CreateCore(chart, series, index, context, bounds, start, end, startAngle + sweepAngle / 2f);
    }
    /// <summary>
    /// points has one entry for each series point whose category and value are both non-null;
    /// labelIndex advances only for those points. CreateCore is given pointIndex, so label lookup
    /// still uses the point's series index. An entry stays null when that label is deleted.
    /// </summary>
    internal static DataLabel2[] CreateAll(ChartSeries series, ChartBase chart, ChartContext context, PointF[] points)
    {
        var labels = new DataLabel2[points.Length];
        int labelIndex = 0, pointIndex = 0;
        while (pointIndex < series.GetPointCount())
        {
            DataValue category = series.GetCategoryValues().GetValue(pointIndex);
            DataValue value = series.GetValues().GetValue(pointIndex);
            if (category != null && value != null)
            {
                labels[labelIndex] = CreateCore(chart, series, pointIndex, context, RectangleF.Empty, points[labelIndex], points[labelIndex], 0f);
                labelIndex++;
            }
            pointIndex++;
        }
        return labels;
    }
    /// <summary>
    /// Order matters here: the text is measured before placement, because PlaceLabel and MoveTo
    /// offset the label by the measured bounds.
    /// </summary>
    private static DataLabel2 CreateCore(ChartBase chart, ChartSeries series, int index, ChartContext context, RectangleF bounds, PointF startPoint, PointF endPoint, float midAngle)
    {
        ContentStream labelContent;
        ChartLabel chartLabel;
        RectangleF textBounds;
        DataLabel dataLabel = FindDataLabel(chart, series, index);
        if (dataLabel == null || dataLabel.Delete)
        {
            return null;
        }
        labelContent = new ContentStream();
        // Gives the label content its own transform, which the layout offset and MoveTo translate.
        labelContent.SetTransform(new TransformMatrix2());
        chartLabel = CreateChartLabel(dataLabel, context);
        labelContent.Add(chartLabel.GetContent());
        textBounds = chartLabel.GetBounds();
        if (dataLabel.ShowLegendKey)
        {
            var legendKey = CreateLegendKey(chart, series, index, context);
            var measurer = new BoundsMeasurer();
            var keyBounds = measurer.Measure(legendKey);
            // Shifts the text right by the key's right edge plus a gap of one font size.
            chartLabel.GetContent().GetTransform().Translate(keyBounds.Right + context.GetTextSettings().FontSize, 0f);
            labelContent.Add(legendKey);
            legendKey.SetTransform(new TransformMatrix2());
            // Moves the key down by the text top plus the height difference, so the bottoms line
            // up; text Y 2, height 12 and key height 6 give 8.
            legendKey.GetTransform().Translate(0f, textBounds.Y + (textBounds.Height - keyBounds.Height));
            // Measures again so labelBounds covers both the key and the shifted text.
            textBounds = measurer.Measure(labelContent);
        }
        var result = new DataLabel2(dataLabel, labelContent, textBounds, context, bounds, startPoint, endPoint, midAngle);
        result.PlaceLabel(chart);
        return result;
    }
    /// <summary>
    /// Series-level labels win over chart-level ones. The chart collection is used only when the
    /// series has no collection at all, not when the series collection returns null for this index.
    /// </summary>
    private static DataLabel FindDataLabel(ChartBase chart, ChartSeries series, int index)
    {
        DataLabel dataLabel = null;
        if (series.GetDataLabels() != null)
        {
            dataLabel = series.GetDataLabels().GetLabel(index);
        }
        else if (chart.GetDataLabels() != null)
        {
            dataLabel = chart.GetDataLabels().GetLabel(index);
        }
        if (dataLabel != null)
        {
            dataLabel.ApplyTo(series);
        }
        return dataLabel;
    }
    private static ChartLabel CreateChartLabel(DataLabel dataLabel, ChartContext context)
    {
        return ChartLabel.Create(dataLabel.Text, dataLabel.TextProperties, dataLabel.ShapeProperties, context.GetTextSettings().GetFont().Clone(), context.GetTheme(), context, (ChartStyle)context.GetTextSettings().GetStyle(), true);
    }
    /// <summary>
    /// When the chart has one plot and one series, the key uses the data point's own drawing state;
    /// otherwise it uses the series' state. The key is a square of 1.2 times the font size.
    /// </summary>
    private static ContentStream CreateLegendKey(ChartBase chart, ChartSeries series, int index, ChartContext context)
    {
        bool varyByPoint;
        DrawingState state;
        float size;
        RectangleF keyBounds;
        DmlChartType chartType;
        varyByPoint = chart.GetPlotArea().GetCharts().Count == 1 && chart.GetSeries().Count == 1;
        if (varyByPoint)
        {
            state = series.GetDataPoints().GetDrawingState(index);
        }
        else
        {
            state = series.GetDrawingState();
        }
        size = context.GetTextSettings().FontSize * 1.2f;
        keyBounds = new RectangleF(0f, 0f, size, size);
        chartType = chart.GetChartType();
        switch (chartType)
        {
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                // Line-style types get a horizontal key three key sizes long, with an extra point
                // at its midpoint.
                return CurveEmitter.CreateKey(true, true, series.GetIndex(), state, PointF.Empty, new PointF(size * 3f, 0f), new PointF(size * 1.5f, 0f), context);
            case DmlChartType.StockChart:
                return CurveEmitter.CreateKey(index, state, PointF.Empty, context);
            case DmlChartType.BubbleChart:
                return CurveEmitter.CreateKey(index, state, keyBounds, context);
            // Pie-family keys are indexed by point, because each slice has its own fill; all other
            // types use the series index.
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                return CurveEmitter.CreateFillKey(index, state, keyBounds, context);
            default:
                return CurveEmitter.CreateFillKey(series.GetIndex(), state, keyBounds, context);
        }
    }
    /// <summary>
    /// Any manual layout offset is applied first, and the placement below adds to it. Chart types
    /// not listed get only the layout offset and no anchor move.
    /// </summary>
    private void PlaceLabel(ChartBase chart)
    {
        RectangleF layoutBounds;
        if (label.Layout != null)
        {
            layoutBounds = ShapeStyler.GetLayoutBounds(new RectangleF(PointF.Empty, context.PlotSize()), label.Layout, context);
            content.GetTransform().Translate(layoutBounds.X, layoutBounds.Y);
        }
        switch (chart.GetChartType())
        {
            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
                this.PlaceAtAnchor(DataLabelPosition.Center);
                break;
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.StockChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                this.PlaceAtAnchor(DataLabelPosition.Right);
                break;
            case DmlChartType.BubbleChart:
                PlaceBubbleLabel();
                break;
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                this.PlacePieLabel(chart);
                break;
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
                this.PlaceBarLabel((BarChart)chart);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The enum's default value counts as no position set, so the chart type's default is used. The
    /// label always anchors at startPoint, and any position not listed falls back to Right.
    /// </summary>
    private void PlaceAtAnchor(DataLabelPosition defaultPosition)
    {
        DataLabelPosition position;
        if (label.Position == default(DataLabelPosition))
        {
            position = defaultPosition;
        }
        else
        {
            position = label.Position;
        }
        switch (position)
        {
            case DataLabelPosition.Bottom:
                this.MoveTo(startPoint, DataLabelRenderPosition.Bottom);
                break;
            case DataLabelPosition.Center:
                this.MoveTo(startPoint, DataLabelRenderPosition.Center);
                break;
            case DataLabelPosition.Left:
                this.MoveTo(startPoint, DataLabelRenderPosition.Left);
                break;
            case DataLabelPosition.Top:
                this.MoveTo(startPoint, DataLabelRenderPosition.Top);
                break;
            default:
                this.MoveTo(startPoint, DataLabelRenderPosition.Right);
                break;
        }
    }
    /// <summary>
    /// For columns the value runs vertically and the label is centred horizontally on the bar; for
    /// horizontal bars it is the other way round.
    /// </summary>
    private void PlaceBarLabel(BarChart chart)
    {
        DataLabelRenderPosition renderPosition;
        PointF anchor;
        bool isColumn = chart.GetBarDirection() == BarDirection.Column;
        switch (label.Position)
        {
            case DataLabelPosition.Center:
                anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                renderPosition = DataLabelRenderPosition.Center;
                break;
            // Anchors at the base and draws the label toward the tip, so it sits inside the bar.
            case DataLabelPosition.InsideBase:
                anchor = new PointF((isColumn ? bounds.X + bounds.Width / 2f : startPoint.X), (isColumn ? startPoint.Y : bounds.Y + bounds.Height / 2f));
                renderPosition = isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right;
                renderPosition = AdjustForNegativeValue(bounds, isColumn, renderPosition);
                break;
            // Anchors at the tip and draws the label back toward the base.
            case DataLabelPosition.InsideEnd:
                anchor = new PointF((isColumn ? bounds.X + bounds.Width / 2f : endPoint.X), (isColumn ? endPoint.Y : bounds.Y + bounds.Height / 2f));
                renderPosition = isColumn ? DataLabelRenderPosition.Bottom : DataLabelRenderPosition.Left;
                renderPosition = AdjustForNegativeValue(bounds, isColumn, renderPosition);
                break;
            // Stacked and percent-stacked bars centre the label in the segment; other groupings
            // put it just past the tip.
            default:
                if (chart.GetGrouping() == Grouping.PercentStacked ||
                    chart.GetGrouping() == Grouping.Stacked)
                {
                    anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                    renderPosition = DataLabelRenderPosition.Center;
                }
                else
                {
                    anchor = new PointF((isColumn ? bounds.X + bounds.Width / 2f : endPoint.X), (isColumn ? endPoint.Y : bounds.Y + bounds.Height / 2f));
                    renderPosition = isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right;
                    renderPosition = AdjustForNegativeValue(bounds, isColumn, renderPosition);
                }
                break;
        }
        this.MoveTo(anchor, renderPosition);
    }
    /// <summary>
    /// A bar with a negative value runs the other way, so the chosen side is mirrored. For example,
    /// a column of height −20 with Bottom becomes Top, while Center never changes.
    /// </summary>
    private static DataLabelRenderPosition AdjustForNegativeValue(RectangleF itemBounds, bool isColumn, DataLabelRenderPosition position)
    {
        bool isNegative = isColumn ? itemBounds.Height < 0f : itemBounds.Width < 0f;
        if (!isNegative)
        {
            return position;
        }
        switch (position)
        {
            case DataLabelRenderPosition.Left: return DataLabelRenderPosition.Right;
            case DataLabelRenderPosition.Right: return DataLabelRenderPosition.Left;
            case DataLabelRenderPosition.Top: return DataLabelRenderPosition.Bottom;
            case DataLabelRenderPosition.Bottom: return DataLabelRenderPosition.Top;
            default: return position;
        }
    }
    /// <summary>
    /// An explicit side anchors at the middle of that edge of the bubble bounds and draws outward;
    /// any other position centres the label on the bubble.
    /// </summary>
    private void PlaceBubbleLabel()
    {
        PointF anchor;
        DataLabelRenderPosition renderPosition;
        switch (label.Position)
        {
            case DataLabelPosition.Bottom:
                anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Bottom);
                renderPosition = DataLabelRenderPosition.Bottom; break;
            case DataLabelPosition.Right:
                anchor = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
                renderPosition = DataLabelRenderPosition.Right; break;
            case DataLabelPosition.Left:
                anchor = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
                renderPosition = DataLabelRenderPosition.Left; break;
            case DataLabelPosition.Top:
                anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
                renderPosition = DataLabelRenderPosition.Top; break;
            default:
                anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                renderPosition = DataLabelRenderPosition.Center; break;
        }
        this.MoveTo(anchor, renderPosition);
    }
    /// <summary>
    /// A manual layout overrides Position: doughnuts use the ring midpoint and other pies use the
    /// outside point. Without a layout, doughnuts are always treated as Center. The label is always
    /// centred on the chosen anchor.
    /// </summary>
    private void PlacePieLabel(ChartBase chart)
    {
        PointF anchor;
        DataLabelPosition position;
        bool isDoughnut = chart.GetChartType() == DmlChartType.DoughnutChart;
        if (label.Layout != null)
        {
            if (isDoughnut)
            {
                anchor = GetRingMidPoint();
            }
            else
            {
                anchor = this.GetOutsidePoint();
            }
        }
        else
        {
            position = isDoughnut ? DataLabelPosition.Center : label.Position;
            switch (position)
            {
                case DataLabelPosition.Center:
                    anchor = GetRingMidPoint();
                    break;
                case DataLabelPosition.OutsideEnd:
                    anchor = this.GetOutsidePoint();
                    break;
                default:
                    anchor = GetInsidePoint();
                    break;
            }
        }
        this.MoveTo(anchor, DataLabelRenderPosition.Center);
    }
    /// <summary>
    /// Midpoint of the two anchors; for a pie whose start anchor is the centre, this is halfway
    /// along the radius.
    /// </summary>
    private PointF GetRingMidPoint()
    {
        return new PointF((startPoint.X + endPoint.X) / 2f, (startPoint.Y + endPoint.Y) / 2f);
    }
    /// <summary>
    /// Shrinks the bounds by half the label's width and height on each side, so a label centred on
    /// the arc point moves inward. Bounds 100×100 with a 20×10 label give a 80×90 rectangle offset
    /// by (10,5).
    /// </summary>
    private PointF GetInsidePoint()
    {
        var innerRect = new RectangleF(bounds.X + labelBounds.Width / 2f, bounds.Y + labelBounds.Height / 2f, bounds.Width - labelBounds.Width, bounds.Height - labelBounds.Height);
        var arc = new ArcGeometry(innerRect, 0, midAngle);
        return arc.GetArcMidPoint();
    }
    /// <summary>
    /// Grows the ellipse by LabelGap on every side, then pushes the point outward by half the label
    /// size. This puts the label's near edge, not its centre, by the arc.
    /// </summary>
    private PointF GetOutsidePoint()
    {
        var outerRect = new RectangleF(bounds.X - LabelGap, bounds.Y - LabelGap, bounds.Width + 2 * LabelGap, bounds.Height + 2 * LabelGap);
        var arc = new ArcGeometry(outerRect, 0, midAngle);
        var arcPoint = arc.GetArcMidPoint();
        // Rotates the angle by 90 so the quadrant tests below can pick the side; midAngle 0 gives
        // 90, which adds half the width in X and nothing in Y.
        float angle = (midAngle + 90) % 360;
        float offsetX = 0, offsetY = 0;
        if (angle > 0 && angle < 180)
        {
            offsetX = labelBounds.Width / 2;
        }
        else if (angle > 180 && angle < 360)
        {
            offsetX = -labelBounds.Width / 2;
        }

        // At exactly 90 or 270 there is no vertical shift, and at exactly 0 or 180 there is no
        // horizontal shift.
        if ((angle >= 0 && angle < 90) || (angle > 270 && angle <= 360))
        {
            offsetY = -labelBounds.Height / 2;
        }
        else if (angle > 90 && angle < 270)
        {
            offsetY = labelBounds.Height / 2;
        }

        return new PointF(arcPoint.X + offsetX, arcPoint.Y + offsetY);
    }
    /// <summary>
    /// The translations add to any layout offset already on the transform. The first step moves to
    /// the anchor, corrected by half the label's top offset, and the second places the label on the
    /// requested side. For example, a 40×10 label with a 10-point font drawn Right moves by (15,
    /// −5).
    /// </summary>
    private void MoveTo(PointF anchor, DataLabelRenderPosition renderPosition)
    {
        content.GetTransform().Translate(anchor.X, anchor.Y - labelBounds.Y / 2);
        switch (renderPosition)
        {
            default: break;
            case DataLabelRenderPosition.Right: content.GetTransform().Translate(LabelGap, -labelBounds.Height / 2); break;
            case DataLabelRenderPosition.Left: content.GetTransform().Translate(-(labelBounds.Width + LabelGap), -labelBounds.Height / 2); break;
            case DataLabelRenderPosition.Top: content.GetTransform().Translate(-labelBounds.Width / 2, -(labelBounds.Height + LabelGap)); break;
            case DataLabelRenderPosition.Center: content.GetTransform().Translate(-labelBounds.Width / 2, -labelBounds.Height / 2); break;
            case DataLabelRenderPosition.Bottom: content.GetTransform().Translate(-labelBounds.Width / 2, LabelGap); break;
        }
    }
}
