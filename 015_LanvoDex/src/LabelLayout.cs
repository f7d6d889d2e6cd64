internal partial class LabelLayout
{
  /// <summary>
  /// Angle in degrees for pie labels, set to the slice's mid angle by CreateFromBounds and 0 by
  /// every other factory; OutsidePoint reduces it modulo 360.
  /// </summary>
  private readonly float angle;
  private readonly ChartRenderContext context;
  private readonly DataLabelAccessor dataLabel;
  /// <summary>
  /// Anchor points and target rectangle come from the factory that built this layout; Arrange reads
  /// them to pick where the label group goes.
  /// </summary>
  private System.Drawing.PointF startPoint;
  private System.Drawing.RectangleF targetBounds;
  private System.Drawing.PointF endPoint;
  /// <summary>
  /// Measured size of the label text, or of text plus legend key when a key is shown; MoveTo and
  /// the pie helpers offset by its width and height.
  /// </summary>
  private System.Drawing.RectangleF labelBounds;

  /// <summary>
  /// Only the static factories call this, through Create, which calls Arrange right after it, so a
  /// layout is placed as soon as it exists.
  /// </summary>
  private LabelLayout(
    DataLabelAccessor dataLabel,
    ChartSeriesElement group,
    System.Drawing.RectangleF labelBounds,
    ChartRenderContext context,
    System.Drawing.RectangleF targetBounds,
    System.Drawing.PointF startPoint,
    System.Drawing.PointF endPoint,
    float angle)
  {
    this.dataLabel = dataLabel;
    this.allq = group;
    this.labelBounds = labelBounds;
    this.context = context;
    this.targetBounds = targetBounds;
    this.startPoint = startPoint;
    this.endPoint = endPoint;
    this.angle = angle;
  }

  /// <summary>
  /// Gap between label and anchor: 1.5 times the style resolver's nhr value, so with nhr = 2 the
  /// margin is 3.
  /// </summary>
  private float LabelMargin() => 1.5f * this.context.StyleResolver().nhr;

  /// <summary>
  /// Does nothing when allq is null; otherwise it hands the label group to the current state's hvi.
  /// </summary>
  internal void AttachGroup()
  {
    PathElement2 element = this.allq;
    if (element == null)
      return;
    this.context.CurrentState().hvi(element);
  }

  /// <summary>
  /// Passes the given bounds and both points through unchanged, with angle 0.
  /// </summary>
  internal static LabelLayout CreateAtPoints(
    int index,
    DataPoint point,
    DmlChartBase chart,
    ChartRenderContext context,
    System.Drawing.RectangleF bounds,
    System.Drawing.PointF start,
    System.Drawing.PointF end)
  {
    return LabelLayout.Create(chart, point, index, context, bounds, start, end, 0.0f);
  }

  /// <summary>
  /// Builds a square of side marker.Scale centred on marker.Origin, and uses the origin as both
  /// start and end point. Example: Origin (50, 20) with Scale 8 gives the rectangle (46, 16, 8, 8).
  /// </summary>
  internal static LabelLayout CreateFromMarker(
    int index,
    DataPoint point,
    DmlChartBase chart,
    ChartRenderContext context,
    Anchor marker)
  {
    return LabelLayout.Create(chart, point, index, context, new System.Drawing.RectangleF(new System.Drawing.RectangleF(marker.Origin, System.Drawing.SizeF.Empty).Location.X - marker.Scale / 2f, new System.Drawing.RectangleF(marker.Origin, System.Drawing.SizeF.Empty).Location.Y - marker.Scale / 2f, marker.Scale, marker.Scale), marker.Origin, marker.Origin, 0.0f);
  }

  /// <summary>
  /// Pie slices: the arc is built with half the sweep, matching the angle startAngle + sweepAngle /
  /// 2 that is passed on to Create. With arcBounds set, only the start point is taken from that arc
  /// and end stays PointF.Empty. Without arcBounds, start is the arc's FarCorner and end its
  /// PointAtEndAngle, both taken from bounds.
  /// </summary>
  internal static LabelLayout CreateFromBounds(
    int index,
    DataPoint point,
    DmlChartBase chart,
    ChartRenderContext context,
    System.Drawing.RectangleF bounds,
    System.Drawing.RectangleF arcBounds,
    float startAngle,
    float sweepAngle)
  {
    System.Drawing.PointF start;
    System.Drawing.PointF end = System.Drawing.PointF.Empty;
    if (!arcBounds.IsEmpty)
    {
      ArcBezierBuilder arc = new ArcBezierBuilder(arcBounds, (double) startAngle, (double) (sweepAngle / 2f));
      start = new System.Drawing.PointF(arc.PointAtEndAngle().X, arc.PointAtEndAngle().Y);
    }
    else
    {
      ArcBezierBuilder arc = new ArcBezierBuilder(bounds, (double) startAngle, (double) (sweepAngle / 2f));
      start = arc.FarCorner();
      end = arc.PointAtEndAngle();
    }
    return LabelLayout.Create(chart, point, index, context, bounds, start, end, startAngle + sweepAngle / 2f);
  }

  /// <summary>
  /// Creates one layout per value index where both GetLabels().aoaf and GetBubbleSizes().aoaf
  /// return non-null. Positions are used in order, so positions[k] belongs to the k-th such index.
  /// Entries stay null when Create returns null or when fewer indices qualify than there are
  /// positions.
  /// </summary>
  internal static LabelLayout[] CreateAll(
    DataPoint point,
    DmlChartBase chart,
    ChartRenderContext context,
    System.Drawing.PointF[] positions)
  {
    LabelLayout[] layouts = new LabelLayout[positions.Length];
    int layoutIndex = 0;
    int valueIndex = 0;
    while (valueIndex < point.GetValueCount())
    {
      if (point.GetLabels().aoaf(valueIndex) != null && point.GetBubbleSizes().aoaf(valueIndex) != null)
      {
        // The bounds are empty and the position serves as both start and end point, with angle 0.
        layouts[layoutIndex] = LabelLayout.Create(chart, point, valueIndex, context, System.Drawing.RectangleF.Empty, positions[layoutIndex], positions[layoutIndex], 0.0f);
        ++layoutIndex;
      }
      ++valueIndex;
    }
    return layouts;
  }

  /// <summary>
  /// Returns null when no data label is found or the label is marked Delete. Otherwise it builds
  /// the group, adds the text and an optional legend key, measures it, then constructs and arranges
  /// the layout.
  /// </summary>
  private static LabelLayout Create(
    DmlChartBase chart,
    DataPoint point,
    int index,
    ChartRenderContext context,
    System.Drawing.RectangleF bounds,
    System.Drawing.PointF start,
    System.Drawing.PointF end,
    float angle)
  {
    DataLabelAccessor label = LabelLayout.GetDataLabel(chart, point, index);
    if (label == null)
      return null;
    if (!label.Delete)
    {
      ChartSeriesElement group = new ChartSeriesElement();
      group.Data = new TransformMatrix();
      ChartLabel text = LabelLayout.CreateLabel(label, context);
      group.hvi(text.aivu());
      System.Drawing.RectangleF labelBounds = text.aivv();
      // With a legend key, the text is pushed right past the key by the key's right edge plus nhr.
      // The key is then offset so its bottom lines up with the text's bottom: labelBounds.Y +
      // (labelHeight - keyHeight). Example: text Y 0, height 12, key height 6 gives a key offset
      // of 6.
      if (label.ShowLegendKey)
      {
        ChartSeriesElement legendKey = LabelLayout.CreateLegendKey(chart, point, index, context);
        BoundsCalculator3 calculator = new BoundsCalculator3();
        System.Drawing.RectangleF keyBounds = calculator.Measure(legendKey);
        text.aivu().Effect.ahbe(keyBounds.Right + context.StyleResolver().nhr, 0.0f);
        group.hvi(legendKey);
        legendKey.Data = new TransformMatrix();
        legendKey.Effect.ahbe(0.0f, labelBounds.Y + (labelBounds.Height - keyBounds.Height));
        // Re-measured over the whole group so later placement centres text and key together rather
        // than only the text.
        labelBounds = calculator.Measure(group);
      }
      LabelLayout layout = new LabelLayout(label, group, labelBounds, context, bounds, start, end, angle);
      layout.Arrange(chart);
      return layout;
    }
    return null;
  }

  /// <summary>
  /// A format on the data point wins over the chart-level data labels. AppendLabelText runs on
  /// whichever label is found.
  /// </summary>
  private static DataLabelAccessor GetDataLabel(DmlChartBase chart, DataPoint point, int index)
  {
    DataLabelAccessor label = null;
    if (point.GetFormat() != null)
      label = point.GetFormat().GetOrCreate(index);
    else if (chart.GetDataLabels() != null)
      label = chart.GetDataLabels().GetOrCreate(index);
    if (label != null)
      label.AppendLabelText(point);
    return label;
  }

  private static ChartLabel CreateLabel(DataLabelAccessor label, ChartRenderContext context)
  {
    return ChartLabel.aivu(label.Text, label.TextFormat, label.ShapeProperties, context.StyleResolver().nip().nho(), context.GapWidth(), context, context.StyleResolver().niu(), true);
  }

  private static ChartSeriesElement CreateLegendKey(DmlChartBase chart, DataPoint point, int index, ChartRenderContext context)
  {
    // With exactly one series item on the axes and one series in the list, the key uses the
    // per-point style from pvs(index); otherwise it uses the point's options.
    bool singleSeries = chart.GetAxes().GetSeriesItems().Count == 1 && chart.GetSeriesList().Count == 1;
    ParseState2 style = singleSeries ? point.GetRenderer().pvs(index) : point.GetOptions();
    // Key side is 1.2 times nhr; with nhr = 2 the key is a 2.4 square.
    float size = context.StyleResolver().nhr * 1.2f;
    System.Drawing.RectangleF keyBounds = new System.Drawing.RectangleF(0.0f, 0.0f, size, size);
    switch (chart.GetChartType())
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart:
        // Line-like charts get a short curve of length 3 × size from the origin, with 1.5 × size
        // as its middle point.
        return ShapeFactory2.CreateCurve(true, true, point.GetIndex(), style, System.Drawing.PointF.Empty, new System.Drawing.PointF(size * 3f, 0.0f), new System.Drawing.PointF(size * 1.5f, 0.0f), context);
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart:
        return ShapeFactory2.CreatePointShape(index, style, System.Drawing.PointF.Empty, context);
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart:
        // Pie-family keys pass the value index, while the default case passes point.GetIndex().
        return ShapeFactory2.CreateRectangle(index, style, keyBounds, context);
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart:
        return ShapeFactory2.CreateSizedRectangle(index, style, keyBounds, context);
      default:
        return ShapeFactory2.CreateRectangle(point.GetIndex(), style, keyBounds, context);
    }
  }

  /// <summary>
  /// A manual Layout on the label is resolved against a rectangle of plot size at the origin and
  /// applied before the chart-type switch. Chart types not listed in the switch get no further
  /// placement call.
  /// </summary>
  private void Arrange(DmlChartBase chart)
  {
    if (this.dataLabel.Layout != null)
    {
      System.Drawing.RectangleF layoutBounds = TextLayoutHelper.ComputeBounds(new System.Drawing.RectangleF(System.Drawing.PointF.Empty, this.context.PlotSize()), this.dataLabel.Layout, this.context);
      this.allq.Effect.ahbe(layoutBounds.X, layoutBounds.Y);
    }
    switch (chart.GetChartType())
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart:
        this.ArrangeAt(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart:
        this.ArrangeAt(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Right);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart:
        this.ArrangePie(chart);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart:
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart:
        // BarChart and Bar3DChart are handled as BarChart2 through this cast.
        this.ArrangeBar((BarChart2) (object) chart);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart:
        this.ArrangeBubble();
        break;
    }
  }

  /// <summary>
  /// When the label's Position is the enum default, the chart-type fallback is used instead. Every
  /// position not matched below, including OutsideEnd and BestFit-style values, ends up Right of
  /// startPoint.
  /// </summary>
  private void ArrangeAt(
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition fallback)
  {
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition position = this.dataLabel.Position == default(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition) ? fallback : this.dataLabel.Position;
    switch (position)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Bottom:
        this.MoveTo(this.startPoint, LabelLayout.DataLabelRenderPosition.Bottom);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center:
        this.MoveTo(this.startPoint, LabelLayout.DataLabelRenderPosition.Center);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Left:
        this.MoveTo(this.startPoint, LabelLayout.DataLabelRenderPosition.Left);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Top:
        this.MoveTo(this.startPoint, LabelLayout.DataLabelRenderPosition.Top);
        break;
      default:
        this.MoveTo(this.startPoint, LabelLayout.DataLabelRenderPosition.Right);
        break;
    }
  }

  /// <summary>
  /// Center uses the centre of targetBounds. InsideBase anchors at startPoint and InsideEnd at
  /// endPoint along the value axis, centred across the bar. For a column the X comes from the bar
  /// centre and the Y from the point; horizontal bars use the reverse.
  /// </summary>
  private void ArrangeBar(BarChart2 chart)
  {
    bool isColumn = chart.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column;
    System.Drawing.PointF point;
    LabelLayout.DataLabelRenderPosition position;
    switch (this.dataLabel.Position)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center:
        point = new System.Drawing.PointF(this.targetBounds.X + this.targetBounds.Width / 2f, this.targetBounds.Y + this.targetBounds.Height / 2f);
        position = LabelLayout.DataLabelRenderPosition.Center;
        break;
      // Default render sides are Top or Right at the base; FlipForNegative swaps them for bars
      // drawn with negative size.
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.InsideBase:
        point = new System.Drawing.PointF(isColumn ? this.targetBounds.X + this.targetBounds.Width / 2f : this.startPoint.X, isColumn ? this.startPoint.Y : this.targetBounds.Y + this.targetBounds.Height / 2f);
        position = LabelLayout.FlipForNegative(this.targetBounds, isColumn, isColumn ? LabelLayout.DataLabelRenderPosition.Top : LabelLayout.DataLabelRenderPosition.Right);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.InsideEnd:
        point = new System.Drawing.PointF(isColumn ? this.targetBounds.X + this.targetBounds.Width / 2f : this.endPoint.X, isColumn ? this.endPoint.Y : this.targetBounds.Y + this.targetBounds.Height / 2f);
        position = LabelLayout.FlipForNegative(this.targetBounds, isColumn, isColumn ? LabelLayout.DataLabelRenderPosition.Bottom : LabelLayout.DataLabelRenderPosition.Left);
        break;
      // Any other position, OutsideEnd included, centres the label for stacked and percent-stacked
      // groupings. Otherwise it goes just past endPoint, Top for columns and Right for bars,
      // flipped when the bar is negative.
      default:
        if (chart.GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked || chart.GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked)
        {
          point = new System.Drawing.PointF(this.targetBounds.X + this.targetBounds.Width / 2f, this.targetBounds.Y + this.targetBounds.Height / 2f);
          position = LabelLayout.DataLabelRenderPosition.Center;
          break;
        }
        point = new System.Drawing.PointF(isColumn ? this.targetBounds.X + this.targetBounds.Width / 2f : this.endPoint.X, isColumn ? this.endPoint.Y : this.targetBounds.Y + this.targetBounds.Height / 2f);
        position = LabelLayout.FlipForNegative(this.targetBounds, isColumn, isColumn ? LabelLayout.DataLabelRenderPosition.Top : LabelLayout.DataLabelRenderPosition.Right);
        break;
    }
    this.MoveTo(point, position);
  }

  /// <summary>
  /// Columns check the height and bars check the width. Example: a column with height -30 turns Top
  /// into Bottom, so the label stays outside the bar's end. Center is returned unchanged.
  /// </summary>
  private static LabelLayout.DataLabelRenderPosition FlipForNegative(
    System.Drawing.RectangleF bounds,
    bool isColumn,
    LabelLayout.DataLabelRenderPosition position)
  {
    bool negative = isColumn ? bounds.Height < 0f : bounds.Width < 0f;
    if (!negative)
      return position;
    switch (position)
    {
      case LabelLayout.DataLabelRenderPosition.Left:
        return LabelLayout.DataLabelRenderPosition.Right;
      case LabelLayout.DataLabelRenderPosition.Right:
        return LabelLayout.DataLabelRenderPosition.Left;
      case LabelLayout.DataLabelRenderPosition.Top:
        return LabelLayout.DataLabelRenderPosition.Bottom;
      case LabelLayout.DataLabelRenderPosition.Bottom:
        return LabelLayout.DataLabelRenderPosition.Top;
      default:
        return position;
    }
  }

  /// <summary>
  /// The label is placed against the matching edge midpoint of targetBounds, offset outward by
  /// MoveTo. Unmatched positions centre it on the bubble.
  /// </summary>
  private void ArrangeBubble()
  {
    System.Drawing.PointF point;
    LabelLayout.DataLabelRenderPosition position;
    switch (this.dataLabel.Position)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Bottom:
        point = new System.Drawing.PointF(this.targetBounds.X + this.targetBounds.Width / 2f, this.targetBounds.Bottom);
        position = LabelLayout.DataLabelRenderPosition.Bottom;
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Left:
        point = new System.Drawing.PointF(this.targetBounds.X, this.targetBounds.Y + this.targetBounds.Height / 2f);
        position = LabelLayout.DataLabelRenderPosition.Left;
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Right:
        point = new System.Drawing.PointF(this.targetBounds.Right, this.targetBounds.Y + this.targetBounds.Height / 2f);
        position = LabelLayout.DataLabelRenderPosition.Right;
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Top:
        point = new System.Drawing.PointF(this.targetBounds.X + this.targetBounds.Width / 2f, this.targetBounds.Y);
        position = LabelLayout.DataLabelRenderPosition.Top;
        break;
      default:
        point = new System.Drawing.PointF(this.targetBounds.X + this.targetBounds.Width / 2f, this.targetBounds.Y + this.targetBounds.Height / 2f);
        position = LabelLayout.DataLabelRenderPosition.Center;
        break;
    }
    this.MoveTo(point, position);
  }

  /// <summary>
  /// Doughnuts always use the segment midpoint. Other pies with a manual Layout use OutsidePoint.
  /// Without a Layout, Center uses the midpoint, OutsideEnd uses OutsidePoint and every other
  /// position uses InsidePoint. In all cases the label is centred on the chosen point.
  /// </summary>
  private void ArrangePie(DmlChartBase chart)
  {
    bool isDoughnut = chart.GetChartType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
    System.Drawing.PointF point;
    if (this.dataLabel.Layout != null)
    {
      point = isDoughnut ? this.SegmentMidpoint() : this.OutsidePoint();
    }
    else
    {
      switch (isDoughnut ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center : this.dataLabel.Position)
      {
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center:
          point = this.SegmentMidpoint();
          break;
        case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.OutsideEnd:
          point = this.OutsidePoint();
          break;
        default:
          point = this.InsidePoint();
          break;
      }
    }
    this.MoveTo(point, LabelLayout.DataLabelRenderPosition.Center);
  }

  /// <summary>
  /// Average of startPoint and endPoint, as set by CreateFromBounds.
  /// </summary>
  private System.Drawing.PointF SegmentMidpoint()
  {
    return new System.Drawing.PointF((this.startPoint.X + this.endPoint.X) / 2f, (this.startPoint.Y + this.endPoint.Y) / 2f);
  }

  /// <summary>
  /// targetBounds is shrunk by half the label size on each side, so a label centred on the point at
  /// this angle stays within the original ellipse. Example: a 100×80 target and a 20×10 label give
  /// a 80×70 rectangle inset by 10 and 5.
  /// </summary>
  private System.Drawing.PointF InsidePoint()
  {
    return new ArcBezierBuilder(new System.Drawing.RectangleF(this.targetBounds.X + this.labelBounds.Width / 2f, this.targetBounds.Y + this.labelBounds.Height / 2f, this.targetBounds.Width - this.labelBounds.Width, this.targetBounds.Height - this.labelBounds.Height), 0.0, this.angle).PointAtEndAngle();
  }

  /// <summary>
  /// The ellipse grows by LabelMargin on every side. The label is then shifted half its size away
  /// from the anchor, based on the quarter the angle falls in.
  /// </summary>
  private System.Drawing.PointF OutsidePoint()
  {
    System.Drawing.RectangleF outerBounds = new System.Drawing.RectangleF(this.targetBounds.X - this.LabelMargin(), this.targetBounds.Y - this.LabelMargin(), this.targetBounds.Width + 2f * this.LabelMargin(), this.targetBounds.Height + 2f * this.LabelMargin());
    System.Drawing.PointF anchor = new ArcBezierBuilder(outerBounds, 0.0, this.angle).PointAtEndAngle();
    // Example: angle 0 gives direction 90, so offsetX = +width/2 and offsetY = 0; angle 90 gives
    // direction 180, so offsetX = 0 and offsetY = +height/2. A negative angle leaves a negative
    // remainder that matches no range below, so both offsets stay zero.
    float direction = (this.angle + 90f) % 360f;
    float offsetX = 0.0f;
    float offsetY = 0.0f;
    // Directions of exactly 0, 180 or 360 leave offsetX at zero, keeping labels at the top or
    // bottom horizontally centred.
    if (direction > 0f && direction < 180f)
      offsetX = this.labelBounds.Width / 2f;
    else if (direction > 180f && direction < 360f)
      offsetX = -this.labelBounds.Width / 2f;
    // Exactly 90 and 270 leave offsetY at zero, so labels at the far left or right stay vertically
    // centred.
    if (direction >= 0f && direction < 90f || direction > 270f && direction <= 360f)
      offsetY = -this.labelBounds.Height / 2f;
    else if (direction > 90f && direction < 270f)
      offsetY = this.labelBounds.Height / 2f;
    return new System.Drawing.PointF(anchor.X + offsetX, anchor.Y + offsetY);
  }

  /// <summary>
  /// The first call passes the anchor point. The switch then passes a second offset that sets which
  /// side of the point the label lies on. Example: width 40, height 12, margin 3, Left gives (-43,
  /// -6), so the label's right edge sits 3 left of the point, vertically centred.
  /// </summary>
  private void MoveTo(System.Drawing.PointF point, LabelLayout.DataLabelRenderPosition position)
  {
    this.allq.Effect.ahbe(point.X, point.Y - this.labelBounds.Y / 2f);
    switch (position)
    {
      case LabelLayout.DataLabelRenderPosition.Center:
        this.allq.Effect.ahbe((float) (-(double) this.labelBounds.Width / 2.0), (float) (-(double) this.labelBounds.Height / 2.0));
        break;
      case LabelLayout.DataLabelRenderPosition.Left:
        this.allq.Effect.ahbe((float) (-((double) this.labelBounds.Width + (double) this.LabelMargin())), (float) (-(double) this.labelBounds.Height / 2.0));
        break;
      case LabelLayout.DataLabelRenderPosition.Right:
        this.allq.Effect.ahbe(this.LabelMargin(), (float) (-(double) this.labelBounds.Height / 2.0));
        break;
      case LabelLayout.DataLabelRenderPosition.Top:
        this.allq.Effect.ahbe((float) (-(double) this.labelBounds.Width / 2.0), (float) (-((double) this.labelBounds.Height + (double) this.LabelMargin())));
        break;
      // Bottom is the only value reaching this default: the label is centred horizontally and
      // starts one margin below the point.
      default:
        this.allq.Effect.ahbe((float) (-(double) this.labelBounds.Width / 2.0), this.LabelMargin());
        break;
    }
  }

  /// <summary>
  /// Side of the anchor point that the label group occupies; used only by MoveTo. ArrangeAt,
  /// ArrangeBar, ArrangeBubble and ArrangePie turn the label's DataLabelPosition into one of these
  /// values.
  /// </summary>
  private enum DataLabelRenderPosition
  {
    Center,
    Left,
    Right,
    Top,
    Bottom,
  }
}
