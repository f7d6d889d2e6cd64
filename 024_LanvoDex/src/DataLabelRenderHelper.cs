/*
 * Builds and places the text labels drawn beside chart data points. Each static factory turns a
 * shape's geometry (a marker, a bar rectangle, a pie slice or bare points) into a rectangle, two
 * anchor points and an angle, then hands them to Create. Create looks up the label definition,
 * builds a shape group holding the text and an optional legend key, and calls Arrange. Arrange
 * picks a placement rule by chart type, and every rule ends in MoveTo, which adds translations to
 * the group's offset. AttachToGroup then adds the positioned group to the chart's root group.
 */
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class DataLabel
{
    #region Fields
    /// <summary>
    /// Slice mid-angle for pie-type labels, used by the arc helpers; the other factories pass 0.
    /// </summary>
    private readonly float angle;
    private readonly ChartContext context;
    private readonly DataSeries definition;
    /// <summary>
    /// Start anchor: the point itself, the pie centre, or the inner ring point of a doughnut slice.
    /// </summary>
    private PointF pntFrom;
    private RectangleF shapeRect;
    /// <summary>
    /// End anchor: the outer end of a bar or the outer edge of a pie slice; equal to pntFrom for
    /// markers and point lists.
    /// </summary>
    private PointF pntTo;
    /// <summary>
    /// Label bounds as measured before placement, including the legend key when one is shown.
    /// </summary>
    private RectangleF labelRect;
    #endregion

    private DataLabel(DataSeries definition, ShapeGroup group, RectangleF labelRect, ChartContext context,
        RectangleF shapeRect, PointF pntFrom, PointF pntTo, float angle)
    {
        this.definition = definition;
        this.group = group;
        this.labelRect = labelRect;
        this.context = context;
        this.shapeRect = shapeRect;
        this.pntFrom = pntFrom;
        this.pntTo = pntTo;
        this.angle = angle;
    }

    /// <summary>
    /// Gap between a label and its anchor, scaled by font size: a 10pt font gives 15.
    /// </summary>
    private float Margin
    {
        get
        {
            return 1.5f * context.GetTextSettings().FontSize;
        }
    }

    internal void AttachToGroup()
    {
        if (group != null)
        {
            context.GetRootGroup().AddChild(group);
        }
    }

    /// <summary>
    /// Angle is 0, so only bar, area, line and bubble rules can use this result.
    /// </summary>
    internal static DataLabel CreateLabel(int index, ChartSeries series, Chart chart, ChartContext context, RectangleF shapeRect, PointF pntFrom, PointF pntTo)
    {
        return Create(chart, series, index, context, shapeRect, pntFrom, pntTo, 0f);
    }

    internal static DataLabel CreateFromMarker(int index, ChartSeries series, Chart chart, ChartContext context, MarkerShape marker)
    {
        PointF center = marker.GetCenter();
        // Square of the marker's size centred on it: centre (50,40) and size 8 give (46,36,8,8).
        RectangleF rect = new RectangleF(center.X - marker.GetSize() / 2f, center.Y - marker.GetSize() / 2f, marker.GetSize(), marker.GetSize());
        return Create(chart, series, index, context, rect, center, center, 0f);
    }

    /// <summary>
    /// Used for pie slices; innerRect is empty except for doughnut holes.
    /// </summary>
    internal static DataLabel CreateFromBounds(int index, ChartSeries series, Chart chart, ChartContext context, RectangleF shapeRect, RectangleF innerRect, float startAngle, float sweepAngle)
    {
        // An arc over half the sweep ends at the slice's mid-angle, so its end point lies on the
        // outer edge midway across the slice.
        ArcPath outer = new ArcPath(shapeRect, startAngle, sweepAngle / 2f);
        PointF pntFrom = new PointF(shapeRect.X + shapeRect.Width / 2f, shapeRect.Y + shapeRect.Height / 2f);
        PointF pntTo = outer.GetEndPoint();
        // With a hole, the start anchor moves from the centre to the inner ring, so the midpoint
        // of the anchors falls inside the ring.
        if (!innerRect.IsEmpty)
        {
            ArcPath inner = new ArcPath(innerRect, startAngle, sweepAngle / 2f);
            pntFrom = inner.GetEndPoint();
        }

        // Mid-angle of the slice: start 30 and sweep 60 give 60.
        return Create(chart, series, index, context, shapeRect, pntFrom, pntTo, startAngle + sweepAngle / 2f);
    }

    /// <summary>
    /// pntFrom must hold one entry per point that has both a value and a category, in point order;
    /// entries stay null where Create returns null.
    /// </summary>
    internal static DataLabel[] CreateMany(ChartSeries series, Chart chart, ChartContext context, PointF[] pntFrom)
    {
        DataLabel[] items = new DataLabel[pntFrom.Length];
        int i = 0;
        for (int dlOrder = 0; dlOrder < series.GetPointCount(); dlOrder++)
        {
            AxisLabel value = series.GetValues().GetPoint(dlOrder);
            AxisLabel category = series.GetCategories().GetPoint(dlOrder);
            // Points lacking a value or category are skipped and do not consume an anchor, so i
            // can trail dlOrder while dlOrder still selects the label definition.
            if (value != null && category != null)
            {
                items[i] = Create(chart, series, dlOrder, context, RectangleF.Empty,
                    pntFrom[i], pntFrom[i], 0f);
                i++;
            }
        }

        return items;
    }

    /// <summary>
    /// Returns null when there is no definition for this point or it is marked deleted, so callers
    /// must expect null entries.
    /// </summary>
    private static DataLabel Create(Chart chart, ChartSeries series, int dlOrder, ChartContext context, RectangleF shapeRect, PointF pntFrom, PointF pntTo, float angle)
    {
        DataSeries definition = FindDefinition(chart, series, dlOrder);
        if (definition == null || definition.IsDeleted())
        {
            return null;
        }

        ShapeGroup group = new ShapeGroup();
        group.SetOffset(new LabelOffset());
        // Text starts at the group origin; the legend key, when shown, goes left of it.
        TextBlock2 text = CreateText(definition, context);
        group.AddChild(text.GetShape());
        RectangleF labelRect = text.GetBounds();

        if (definition.ShowLegendKey())
        {
            ShapeGroup legendKey = CreateLegendKey(chart, series, dlOrder, context);
            TextMeasurer measurer = new TextMeasurer();
            RectangleF keyRect = measurer.Measure(legendKey);
            // Shifts the text right past the key plus one font size of spacing.
            text.GetShape().GetOffset().Translate(keyRect.Right + context.GetTextSettings().FontSize, 0f);
            group.AddChild(legendKey);
            legendKey.SetOffset(new LabelOffset());
            // Moves the key down so its bottom lines up with the bottom of the text bounds.
            legendKey.GetOffset().Translate(0f, labelRect.Y + (labelRect.Height - keyRect.Height));
            // Re-measured over the whole group so placement accounts for the key and text
            // together.
            labelRect = measurer.Measure(group);
        }

        // Arrange runs right after construction, so every returned label is already positioned.
        DataLabel label = new DataLabel(definition, group, labelRect, context, shapeRect, pntFrom, pntTo, angle);
        label.Arrange(chart);
        return label;
    }

    /// <summary>
    /// Series-level labels take precedence; chart-level labels are consulted only when the series
    /// has none.
    /// </summary>
    private static DataSeries FindDefinition(Chart chart, ChartSeries series, int dlOrder)
    {
        DataSeries definition = null;
        if (series.GetDataLabels() != null)
        {
            definition = series.GetDataLabels().GetItem(dlOrder);
        }
        else if (chart.GetDataLabels() != null)
        {
            definition = chart.GetDataLabels().GetItem(dlOrder);
        }

        if (definition != null)
        {
            // Binds the series before CreateText, which reads it back through GetSeries.
            definition.SetSeries(series);
        }

        return definition;
    }

    private static TextBlock2 CreateText(DataSeries definition, ChartContext context)
    {
        return TextBlock2.Create(definition.GetTextProperties(), definition.GetSeries(), definition.GetNumberFormat(),
            context.GetTextSettings().GetFontInfo().GetFont(), context.GetRenderOptions(), context,
            (FillStyle)context.GetTextSettings().GetFill(), true);
    }

    private static ShapeGroup CreateLegendKey(Chart chart, ChartSeries series, int dlOrder, ChartContext context)
    {
        // With one chart group and one series, each point gets its own format; otherwise all keys
        // use the series format.
        bool varyColors = chart.GetPlotArea().GetChartGroups().Count == 1 && chart.GetSeriesList().Count == 1;
        LabelFormat format = varyColors ? series.GetPointFormats().GetItem(dlOrder) : series.GetFormat();
        float keySize = context.GetTextSettings().FontSize * 1.2f;
        RectangleF keyRect = new RectangleF(0f, 0f, keySize, keySize);

        switch (chart.GetChartType())
        {
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                // Line-style keys get points at 0, 1.5 and 3 key sizes along the x axis instead of
                // a square rectangle.
                return LabelFactory.CreateMarkerKey(true, true, series.GetIndex(), format, PointF.Empty,
                    new PointF(keySize * 3f, 0f), new PointF(keySize * 1.5f, 0f), context);
            case DmlChartType.StockChart:
                return LabelFactory.CreateMarkerKey(dlOrder, format, PointF.Empty, context);
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                return LabelFactory.CreateAreaKey(dlOrder, format, keyRect, context);
            case DmlChartType.BubbleChart:
                return LabelFactory.CreateMarkerKey(dlOrder, format, keyRect, context);
            default:
                return LabelFactory.CreateAreaKey(series.GetIndex(), format, keyRect, context);
        }
    }

    /// <summary>
    /// A manual layout offset is applied first; the type-specific rule below adds to it, since
    /// Translate calls accumulate.
    /// </summary>
    private void Arrange(Chart chart)
    {
        if (definition.GetLayout() != null)
        {
            RectangleF rect = LabelLayout.Resolve(new RectangleF(PointF.Empty, context.GetChartSize()), definition.GetLayout(), context);
            group.GetOffset().Translate(rect.X, rect.Y);
        }

        // Chart types not listed here get only the layout offset.
        switch (chart.GetChartType())
        {
            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
                ArrangeByPosition(DataLabelPosition.Center);
                return;
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.StockChart:
            case DmlChartType.RadarChart:
            case DmlChartType.ScatterChart:
                ArrangeByPosition(DataLabelPosition.Right);
                return;
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                ArrangePie(chart);
                return;
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
                ArrangeBar((BarChart2)(object)chart);
                return;
            case DmlChartType.BubbleChart:
                ArrangeBubble();
                return;
        }
    }

    private void ArrangeByPosition(DataLabelPosition defaultPosition)
    {
        // The enum's default value counts as unset and falls back to the chart type's default
        // side.
        DataLabelPosition position = definition.GetPosition() == default(DataLabelPosition)
            ? defaultPosition
            : definition.GetPosition();

        // Positions with no case here, such as InsideEnd, fall to Right; every case anchors at
        // pntFrom.
        switch (position)
        {
            case DataLabelPosition.Bottom:
                MoveTo(pntFrom, DataLabelRenderPosition.Bottom);
                return;
            case DataLabelPosition.Center:
                MoveTo(pntFrom, DataLabelRenderPosition.Center);
                return;
            case DataLabelPosition.Left:
                MoveTo(pntFrom, DataLabelRenderPosition.Left);
                return;
            case DataLabelPosition.Top:
                MoveTo(pntFrom, DataLabelRenderPosition.Top);
                return;
            default:
                MoveTo(pntFrom, DataLabelRenderPosition.Right);
                return;
        }
    }

    private void ArrangeBar(BarChart2 chart)
    {
        bool isColumn = chart.GetBarDirection() == BarDirection.Column;
        PointF pnt;
        DataLabelRenderPosition position;

        // Unlike the other rules, the default enum value here lands in the default branch rather
        // than meaning unset.
        switch (definition.GetPosition())
        {
            case DataLabelPosition.Center:
                pnt = new PointF(shapeRect.X + shapeRect.Width / 2f, shapeRect.Y + shapeRect.Height / 2f);
                position = DataLabelRenderPosition.Center;
                break;
            case DataLabelPosition.InsideBase:
                // Columns keep the bar's horizontal centre and take the base y from pntFrom;
                // horizontal bars take the base x and the vertical centre.
                pnt = new PointF(isColumn ? shapeRect.X + shapeRect.Width / 2f : pntFrom.X,
                    isColumn ? pntFrom.Y : shapeRect.Y + shapeRect.Height / 2f);
                position = ArrangeDataLabelInsideChartBorder(shapeRect, isColumn,
                    isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right);
                break;
            case DataLabelPosition.InsideEnd:
                pnt = new PointF(isColumn ? shapeRect.X + shapeRect.Width / 2f : pntTo.X,
                    isColumn ? pntTo.Y : shapeRect.Y + shapeRect.Height / 2f);
                position = ArrangeDataLabelInsideChartBorder(shapeRect, isColumn,
                    isColumn ? DataLabelRenderPosition.Bottom : DataLabelRenderPosition.Left);
                break;
            default:
                // Stacked bars centre the label in their segment; otherwise it sits just past the
                // bar's end.
                if (chart.GetGrouping() == Grouping.PercentStacked || chart.GetGrouping() == Grouping.Stacked)
                {
                    pnt = new PointF(shapeRect.X + shapeRect.Width / 2f, shapeRect.Y + shapeRect.Height / 2f);
                    position = DataLabelRenderPosition.Center;
                }
                else
                {
                    pnt = new PointF(isColumn ? shapeRect.X + shapeRect.Width / 2f : pntTo.X,
                        isColumn ? pntTo.Y : shapeRect.Y + shapeRect.Height / 2f);
                    position = ArrangeDataLabelInsideChartBorder(shapeRect, isColumn,
                        isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right);
                }
                break;
        }

        MoveTo(pnt, position);
    }

    /// <summary>
    /// A negative height for columns, or width for bars, means the bar runs the other way, so the
    /// side is mirrored: a column of height -20 turns Top into Bottom. Center passes through
    /// unchanged.
    /// </summary>
    private static DataLabelRenderPosition ArrangeDataLabelInsideChartBorder(RectangleF rectValue, bool barDirection, DataLabelRenderPosition position)
    {
        bool isNegative = barDirection ? rectValue.Height < 0f : rectValue.Width < 0f;
        if (!isNegative)
            return position;

        switch (position)
        {
            case DataLabelRenderPosition.Top:
                return DataLabelRenderPosition.Bottom;
            case DataLabelRenderPosition.Bottom:
                return DataLabelRenderPosition.Top;
            case DataLabelRenderPosition.Left:
                return DataLabelRenderPosition.Right;
            case DataLabelRenderPosition.Right:
                return DataLabelRenderPosition.Left;
        }

        return position;
    }

    /// <summary>
    /// Positions map to the bubble rectangle's edge midpoints; any other value centres the label on
    /// the bubble.
    /// </summary>
    private void ArrangeBubble()
    {
        PointF pnt;
        DataLabelRenderPosition position;

        switch (definition.GetPosition())
        {
            case DataLabelPosition.Bottom:
                pnt = new PointF(shapeRect.X + shapeRect.Width / 2f, shapeRect.Bottom);
                position = DataLabelRenderPosition.Bottom;
                break;
            case DataLabelPosition.Right:
                pnt = new PointF(shapeRect.Right, shapeRect.Y + shapeRect.Height / 2f);
                position = DataLabelRenderPosition.Right;
                break;
            case DataLabelPosition.Left:
                pnt = new PointF(shapeRect.X, shapeRect.Y + shapeRect.Height / 2f);
                position = DataLabelRenderPosition.Left;
                break;
            case DataLabelPosition.Top:
                pnt = new PointF(shapeRect.X + shapeRect.Width / 2f, shapeRect.Y);
                position = DataLabelRenderPosition.Top;
                break;
            default:
                pnt = new PointF(shapeRect.X + shapeRect.Width / 2f, shapeRect.Y + shapeRect.Height / 2f);
                position = DataLabelRenderPosition.Center;
                break;
        }

        MoveTo(pnt, position);
    }

    private void ArrangePie(Chart chart)
    {
        // Doughnut labels always use the ring midpoint, whatever position is set.
        bool isDoughnut = chart.GetChartType() == DmlChartType.DoughnutChart;
        PointF pnt;

        if (definition.GetLayout() != null)
        {
            // With a manual layout, non-doughnut labels start from the outer point so the layout
            // offset is relative to it.
            pnt = isDoughnut ? GetMidPoint() : GetOuterPoint();
        }
        else
        {
            DataLabelPosition position = isDoughnut ? DataLabelPosition.Center : definition.GetPosition();
            switch (position)
            {
                case DataLabelPosition.Center:
                    pnt = GetMidPoint();
                    break;
                case DataLabelPosition.OutsideEnd:
                    pnt = GetOuterPoint();
                    break;
                // Positions other than Center and OutsideEnd, including the default enum value,
                // use the inner point.
                default:
                    pnt = GetInnerPoint();
                    break;
            }
        }

        // Every pie rule centres the label on its chosen point.
        MoveTo(pnt, DataLabelRenderPosition.Center);
    }

    private PointF GetMidPoint()
    {
        return new PointF((pntFrom.X + pntTo.X) / 2f, (pntFrom.Y + pntTo.Y) / 2f);
    }

    /// <summary>
    /// Shrinks the pie by the label's size so a label centred on the arc stays inside it: a 200x200
    /// pie with a 40x20 label gives an arc box inset 20 and 10, sized 160x180.
    /// </summary>
    private PointF GetInnerPoint()
    {
        RectangleF rect = new RectangleF(shapeRect.X + labelRect.Width / 2f, shapeRect.Y + labelRect.Height / 2f,
            shapeRect.Width - labelRect.Width, shapeRect.Height - labelRect.Height);
        ArcPath arc = new ArcPath(rect, 0d, angle);
        return arc.GetEndPoint();
    }

    private PointF GetOuterPoint()
    {
        // Grows the pie by Margin on each side so the label clears the outer edge.
        RectangleF rect = new RectangleF(shapeRect.X - Margin, shapeRect.Y - Margin,
            shapeRect.Width + 2f * Margin, shapeRect.Height + 2f * Margin);
        ArcPath arc = new ArcPath(rect, 0d, angle);
        PointF pnt = arc.GetEndPoint();
        // A quarter turn ahead of the slice angle selects the side the label is pushed toward.
        float labelAngle = (angle + 90f) % 360f;
        float offsetX = 0f;
        float offsetY = 0f;

        // Angle 0 gives labelAngle 90, so the label moves right by half its width and offsetY
        // stays zero. A negative labelAngle matches no branch here or below, leaving both offsets
        // zero.
        if (labelAngle > 0f && labelAngle < 180f)
            offsetX = labelRect.Width / 2f;
        else if (labelAngle > 180f && labelAngle < 360f)
            offsetX = -labelRect.Width / 2f;

        // Exactly 90 and 270 leave offsetY at zero.
        if ((labelAngle >= 0f && labelAngle < 90f) || (labelAngle > 270f && labelAngle <= 360f))
            offsetY = -labelRect.Height / 2f;
        else if (labelAngle > 90f && labelAngle < 270f)
            offsetY = labelRect.Height / 2f;

        return new PointF(pnt.X + offsetX, pnt.Y + offsetY);
    }

    /// <summary>
    /// Adds to the existing offset rather than replacing it, so a layout offset from Arrange is
    /// kept.
    /// </summary>
    private void MoveTo(PointF pnt, DataLabelRenderPosition position)
    {
        group.GetOffset().Translate(pnt.X, pnt.Y - labelRect.Y / 2f);
        switch (position)
        {
            case DataLabelRenderPosition.Right:
                // Label 40x20 with Margin 15: moves 15 right and 10 up, centring it vertically
                // beside the point.
                group.GetOffset().Translate(Margin, -labelRect.Height / 2f);
                return;
            case DataLabelRenderPosition.Left:
                group.GetOffset().Translate(-(labelRect.Width + Margin), -labelRect.Height / 2f);
                return;
            case DataLabelRenderPosition.Top:
                group.GetOffset().Translate(-labelRect.Width / 2f, -(labelRect.Height + Margin));
                return;
            case DataLabelRenderPosition.Center:
                group.GetOffset().Translate(-labelRect.Width / 2f, -labelRect.Height / 2f);
                return;
            case DataLabelRenderPosition.Bottom:
                group.GetOffset().Translate(-labelRect.Width / 2f, Margin);
                return;
        }
    }

    /// <summary>
    /// Side of the anchor the label is drawn on, resolved from the definition's position by the
    /// Arrange rules.
    /// </summary>
    private enum DataLabelRenderPosition
    {
        Center = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
    }
}
