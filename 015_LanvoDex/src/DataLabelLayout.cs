/*
 * Builds and places the drawing for one chart data label: its text, with an optional legend key to
 * its left, placed next to a point or bar, marker, bubble or pie slice. The public factories each
 * reduce their source to a bounds rectangle, a start point, an end point and an angle, then hand
 * off to CreateCore. CreateCore finds the label, builds the shape and calls ApplyPosition, which
 * picks a placement rule by chart type. Every rule ends in MoveLabel, which shifts the shape
 * relative to an anchor point. AttachShape is called afterwards to add the placed shape to the
 * context's drawing.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
partial class DataLabelLayout {
	/// <summary>
	/// Side of the anchor point that MoveLabel puts the label on; Center centres the label on the
	/// anchor.
	/// </summary>
	private enum DataLabelRenderPosition {
		Center,
		Left,
		Right,
		Top,
		Bottom
	}
	private readonly float angle;
	private readonly RenderContext2 context;
	private readonly DataLabel label;
	/// <summary>
	/// For bars, startPoint is the base and endPoint the tip; for pie slices they lie on the inner
	/// and outer edge along the slice's bisector.
	/// </summary>
	private PointF startPoint;
	private RectangleF bounds;
	private PointF endPoint;
	private RectangleF shapeBounds;
	/// <summary>
	/// Field alij holds the shape that every positioning step moves; it is set only here.
	/// </summary>
	private DataLabelLayout(DataLabel label, DrawingElement shape, RectangleF shapeBounds, RenderContext2 context, RectangleF bounds, PointF startPoint, PointF endPoint, float angle) {
		this.label = label;
		alij = shape;
		this.shapeBounds = shapeBounds;
		this.context = context;
		this.bounds = bounds;
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.angle = angle;
	}
	/// <summary>
	/// Spacing between the anchor and the label, for example 12 when nhr is 8.
	/// </summary>
	private float GetGap() {
		return 1.5f * context.adnl().nhr;
	}
	internal void AttachShape() {
		if (alij != null) {
			context.adnk().hvf(alij);
		}
	}
	internal static DataLabelLayout Create(int index, ChartSeries series, ChartModel chart, RenderContext2 context, RectangleF bounds, PointF startPoint, PointF endPoint) {
		return CreateCore(chart, series, index, context, bounds, startPoint, endPoint, 0f);
	}
	/// <summary>
	/// Builds a square of side iam centred on the marker, e.g. centre (10,20) and size 6 give
	/// (7,17,6,6); start and end are both the centre.
	/// </summary>
	internal static DataLabelLayout CreateFromMarker(int index, ChartSeries series, ChartModel chart, RenderContext2 context, Marker2 marker) {
		RectangleF markerBounds;
		PointF center = marker.ial();
		markerBounds = new RectangleF(center.X - marker.iam() / 2f, marker.ial().Y - marker.iam() / 2f, marker.iam(), marker.iam());
		return CreateCore(chart, series, index, context, markerBounds, marker.ial(), marker.ial(), 0f);
	}
	/// <summary>
	/// The arc covers half the sweep, so its points lie on the slice's bisector: start 30 and sweep
	/// 60 give an arc to 60, and 60 becomes the angle. When inner bounds are given, the start point
	/// moves onto the inner ring.
	/// </summary>
	internal static DataLabelLayout CreateFromBounds(int index, ChartSeries series, ChartModel chart, RenderContext2 context, RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle) {
		ArcGeometry2 outerArc = new ArcGeometry2(outerBounds, startAngle, sweepAngle / 2f);
		PointF start = outerArc.aimj();
		PointF end = outerArc.aimd();
		if (!innerBounds.IsEmpty) {
			ArcGeometry2 innerArc = new ArcGeometry2(innerBounds, startAngle, sweepAngle / 2f);
			start = innerArc.aimd();
		}
		return CreateCore(chart, series, index, context, outerBounds, start, end, startAngle + sweepAngle / 2f);
	}
	/// <summary>
	/// Only points where both x and y values exist use up an entry of points, so points must list
	/// those values in order. Slots whose label is missing or deleted stay null.
	/// </summary>
	internal static DataLabelLayout[] CreateAll(ChartSeries series, ChartModel chart, RenderContext2 context, PointF[] points) {
		DataLabelLayout[] layouts = new DataLabelLayout[points.Length];
		int pointIndex = 0;
		for (int i = 0; i < series.aljt(); i++) {
			ChartValueBase xValue = series.aljq().anww(i);
			ChartValueBase yValue = series.aljr().anww(i);
			if (xValue != null && yValue != null) {
				layouts[pointIndex] = CreateCore(chart, series, i, context, RectangleF.Empty, points[pointIndex], points[pointIndex], 0f);
				pointIndex++;
			}
		}
		return layouts;
	}
	/// <summary>
	/// Returns null when no label applies or it is marked deleted, so callers must check for null.
	/// shapeBounds is measured on the text alone before the key is added, and is measured again
	/// afterwards.
	/// </summary>
	private static DataLabelLayout CreateCore(ChartModel chart, ChartSeries series, int index, RenderContext2 context, RectangleF bounds, PointF startPoint, PointF endPoint, float angle) {
		DataLabel label = FindDataLabel(chart, series, index);
		if (label == null || label.GetDelete()) {
			return null;
		}
		DrawingElement shape = new DrawingElement();
		shape.Next(new TransformMatrix());
		TransformedShape text = BuildText(label, context);
		shape.hvf((IDrawable)text.Drawing());
		RectangleF shapeBounds = text.Bounds();
		if (label.GetShowLegendKey()) {
			DrawingElement legendKey = BuildLegendKey(chart, series, index, context);
			BoundsCalculator2 calculator = new BoundsCalculator2();
			RectangleF keyBounds = calculator.__n785f3ec7eb32f30b90cd0fcf(legendKey);
			// Shifts the text right by the key width plus nhr, leaving room for the key at x = 0.
			text.Drawing().Source().agyn(keyBounds.Right + context.adnl().nhr, 0f);
			shape.hvf(legendKey);
			legendKey.Next(new TransformMatrix());
			// Lines up the key's bottom with the bottom of the text bounds.
			legendKey.Source().agyn(0f, shapeBounds.Y + (shapeBounds.Height - keyBounds.Height));
			shapeBounds = calculator.__n785f3ec7eb32f30b90cd0fcf(shape);
		}
		DataLabelLayout layout = new DataLabelLayout(label, shape, shapeBounds, context, bounds, startPoint, endPoint, angle);
		layout.ApplyPosition(chart);
		return layout;
	}
	/// <summary>
	/// A label list on the series wins; the chart-level list is read only when the series has none.
	/// WriteLabel runs on the found label before it is returned.
	/// </summary>
	private static DataLabel FindDataLabel(ChartModel chart, ChartSeries series, int index) {
		DataLabel label = null;
		if (series.aljw() != null) {
			label = series.aljw().afcc(index);
		} else if (chart.iax() != null) {
			label = chart.iax().afcc(index);
		}
		if (label != null) {
			label.WriteLabel(series);
		}
		return label;
	}
	private static TransformedShape BuildText(DataLabel label, RenderContext2 context) {
		return TransformedShape.Build(label.GetText(), label.GetTextProperties(), label.GetShapeProperties(), context.adnl().nip().nho(), context.adnr(), context, (ChartSeriesBase)context.adnl().niu(), true);
	}
	private static DrawingElement BuildLegendKey(ChartModel chart, ChartSeries series, int index, RenderContext2 context) {
		// With exactly one entry in each of these chart lists, the key uses that point's own slice
		// style; otherwise it uses the series style.
		bool useSliceStyle = chart.ias().alkj().Count == 1 && chart.iau().Count == 1;
		ChartSlice slice = useSliceStyle ? series.alka()[index] : series.aljz();
		float size = context.adnl().nhr * 1.2f;
		RectangleF keyBounds = new RectangleF(0f, 0f, size, size);
		switch (chart.__n5feceb66ffc86f38d952786c()) {
		case DmlChartType.StockChart:
			return LabelFactory.tyx(index, slice, PointF.Empty, context);
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
			// Line-like keys are a segment three key sizes long, with its middle point at 1.5 key
			// sizes.
			return LabelFactory.tyx(true, true, series.aljk(), slice, PointF.Empty, new PointF(size * 3f, 0f), new PointF(size * 1.5f, 0f), context);
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			return LabelFactory.tyw(index, slice, keyBounds, context);
		case DmlChartType.BubbleChart:
			return LabelFactory.tyx(index, slice, keyBounds, context);
		default:
			return LabelFactory.tyw(series.aljk(), slice, keyBounds, context);
		}
	}
	/// <summary>
	/// A manual layout first moves the shape to the layout rectangle. The type-based placement that
	/// follows adds its own offsets on top, since MoveLabel's second call passes relative offsets.
	/// Chart types not listed are left unplaced.
	/// </summary>
	private void ApplyPosition(ChartModel chart) {
		if (label.GetLayout() != null) {
			RectangleF layoutBounds = AxisMath.afaa(new RectangleF(PointF.Empty, context.adno()), label.GetLayout(), context);
			alij.Source().agyn(layoutBounds.X, layoutBounds.Y);
		}
		switch (chart.__n5feceb66ffc86f38d952786c()) {
		case DmlChartType.AreaChart:
		case DmlChartType.Area3DChart:
			PositionAt(DataLabelPosition.Center);
			break;
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.StockChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
			PositionAt(DataLabelPosition.Right);
			break;
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			PositionPieLabel(chart);
			break;
		case DmlChartType.BarChart:
		case DmlChartType.Bar3DChart:
			PositionBarLabel((BarChart2)chart);
			break;
		case DmlChartType.BubbleChart:
			PositionBubbleLabel();
			break;
		}
	}
	private void PositionAt(DataLabelPosition defaultPosition) {
		// The enum's default value counts as unset and falls back to the chart type's default. Any
		// position other than Top, Left, Center and Bottom is drawn to the right.
		DataLabelPosition position = label.GetPosition() == default(DataLabelPosition) ? defaultPosition : label.GetPosition();
		switch (position) {
		case DataLabelPosition.Top:
			MoveLabel(startPoint, DataLabelRenderPosition.Top);
			break;
		case DataLabelPosition.Left:
			MoveLabel(startPoint, DataLabelRenderPosition.Left);
			break;
		case DataLabelPosition.Center:
			MoveLabel(startPoint, DataLabelRenderPosition.Center);
			break;
		case DataLabelPosition.Bottom:
			MoveLabel(startPoint, DataLabelRenderPosition.Bottom);
			break;
		default:
			MoveLabel(startPoint, DataLabelRenderPosition.Right);
			break;
		}
	}
	private void PositionBarLabel(BarChart2 chart) {
		bool isColumn = chart.ibe() == BarDirection.Column;
		PointF point;
		DataLabelRenderPosition position;
		switch (label.GetPosition()) {
		case DataLabelPosition.Center:
			point = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			position = DataLabelRenderPosition.Center;
			break;
		case DataLabelPosition.InsideBase:
			// InsideBase anchors at the base along the value axis and at the bar's middle across
			// it.
			point = new PointF(isColumn ? (bounds.X + bounds.Width / 2f) : startPoint.X, isColumn ? startPoint.Y : (bounds.Y + bounds.Height / 2f));
			position = AdjustForNegative(bounds, isColumn, isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right);
			break;
		case DataLabelPosition.InsideEnd:
			point = new PointF(isColumn ? (bounds.X + bounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (bounds.Y + bounds.Height / 2f));
			position = AdjustForNegative(bounds, isColumn, isColumn ? DataLabelRenderPosition.Bottom : DataLabelRenderPosition.Left);
			break;
		default:
			// Labels on stacked bars without an explicit position go to the segment centre, since
			// the next segment sits on the tip.
			if (chart.ibh() == Grouping.PercentStacked || chart.ibh() == Grouping.Stacked) {
				point = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
				position = DataLabelRenderPosition.Center;
			} else {
				point = new PointF(isColumn ? (bounds.X + bounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (bounds.Y + bounds.Height / 2f));
				position = AdjustForNegative(bounds, isColumn, isColumn ? DataLabelRenderPosition.Top : DataLabelRenderPosition.Right);
			}
			break;
		}
		MoveLabel(point, position);
	}
	/// <summary>
	/// A negative height (column) or width (bar) means the bar grows the other way, so the side is
	/// mirrored; Center is never changed.
	/// </summary>
	private static DataLabelRenderPosition AdjustForNegative(RectangleF barBounds, bool isColumn, DataLabelRenderPosition position) {
		bool isNegative = isColumn ? barBounds.Height < 0f : barBounds.Width < 0f;
		if (!isNegative) {
			return position;
		}
		switch (position) {
		case DataLabelRenderPosition.Left:
			return DataLabelRenderPosition.Right;
		case DataLabelRenderPosition.Right:
			return DataLabelRenderPosition.Left;
		case DataLabelRenderPosition.Top:
			return DataLabelRenderPosition.Bottom;
		case DataLabelRenderPosition.Bottom:
			return DataLabelRenderPosition.Top;
		default:
			return position;
		}
	}
	private void PositionBubbleLabel() {
		PointF point;
		DataLabelRenderPosition position;
		switch (label.GetPosition()) {
		case DataLabelPosition.Bottom:
			point = new PointF(bounds.X + bounds.Width / 2f, bounds.Bottom);
			position = DataLabelRenderPosition.Bottom;
			break;
		case DataLabelPosition.Left:
			point = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
			position = DataLabelRenderPosition.Left;
			break;
		case DataLabelPosition.Right:
			point = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
			position = DataLabelRenderPosition.Right;
			break;
		case DataLabelPosition.Top:
			point = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
			position = DataLabelRenderPosition.Top;
			break;
		default:
			point = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			position = DataLabelRenderPosition.Center;
			break;
		}
		MoveLabel(point, position);
	}
	/// <summary>
	/// Doughnut labels ignore the stored position and sit midway between the rings; with a manual
	/// layout, other pies anchor at the outside point. Every pie label is centred on its anchor.
	/// </summary>
	private void PositionPieLabel(ChartModel chart) {
		bool isDoughnut = chart.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
		PointF point;
		if (label.GetLayout() != null) {
			point = isDoughnut ? GetMidPoint() : GetOutsidePoint();
		} else {
			DataLabelPosition position = isDoughnut ? DataLabelPosition.Center : label.GetPosition();
			switch (position) {
			case DataLabelPosition.Center:
				point = GetMidPoint();
				break;
			case DataLabelPosition.OutsideEnd:
				point = GetOutsidePoint();
				break;
			default:
				point = GetInsidePoint();
				break;
			}
		}
		MoveLabel(point, DataLabelRenderPosition.Center);
	}
	private PointF GetMidPoint() {
		return new PointF((startPoint.X + endPoint.X) / 2f, (startPoint.Y + endPoint.Y) / 2f);
	}
	/// <summary>
	/// Shrinks bounds by half the label size on each side so the centred label stays inside: bounds
	/// 200x200 and a 40x10 label give 160x190 offset by (20,5).
	/// </summary>
	private PointF GetInsidePoint() {
		RectangleF innerBounds = new RectangleF(bounds.X + shapeBounds.Width / 2f, bounds.Y + shapeBounds.Height / 2f, bounds.Width - shapeBounds.Width, bounds.Height - shapeBounds.Height);
		ArcGeometry2 arc = new ArcGeometry2(innerBounds, 0d, angle);
		return arc.aimd();
	}
	private PointF GetOutsidePoint() {
		// The arc grows by the gap on every side, so the anchor sits just outside the slice.
		RectangleF outerBounds = new RectangleF(bounds.X - GetGap(), bounds.Y - GetGap(), bounds.Width + 2f * GetGap(), bounds.Height + 2f * GetGap());
		ArcGeometry2 arc = new ArcGeometry2(outerBounds, 0d, angle);
		PointF arcPoint = arc.aimd();
		// Turns the angle so that each offset pushes the label away from the pie. Angle 0 gives 90
		// and an offset of half the width to the right; angle 90 gives 180 and an offset of half
		// the height down. A negative sum keeps a negative remainder, which falls in no range, so
		// no offset applies.
		float direction = (angle + 90f) % 360f;
		float offsetX = 0f;
		float offsetY = 0f;
		if (direction > 0f && direction < 180f) {
			offsetX = shapeBounds.Width / 2f;
		} else if (direction > 180f && direction < 360f) {
			offsetX = -shapeBounds.Width / 2f;
		}
		if ((direction >= 0f && direction < 90f) || (direction > 270f && direction <= 360f)) {
			offsetY = -shapeBounds.Height / 2f;
		} else if (direction > 90f && direction < 270f) {
			offsetY = shapeBounds.Height / 2f;
		}
		return new PointF(arcPoint.X + offsetX, arcPoint.Y + offsetY);
	}
	private void MoveLabel(PointF point, DataLabelRenderPosition position) {
		// Moves the shape to the anchor, less half of the text's top offset; the switch then adds
		// the offset for the side. For a 40x10 label with Y = 0 centred on (100,50), the result is
		// (80,45).
		alij.Source().agyn(point.X, point.Y - shapeBounds.Y / 2f);
		switch (position) {
		case DataLabelRenderPosition.Center:
			alij.Source().agyn(-shapeBounds.Width / 2f, -shapeBounds.Height / 2f);
			break;
		case DataLabelRenderPosition.Left:
			alij.Source().agyn(-(shapeBounds.Width + GetGap()), -shapeBounds.Height / 2f);
			break;
		case DataLabelRenderPosition.Right:
			alij.Source().agyn(GetGap(), -shapeBounds.Height / 2f);
			break;
		case DataLabelRenderPosition.Top:
			alij.Source().agyn(-shapeBounds.Width / 2f, -(shapeBounds.Height + GetGap()));
			break;
		case DataLabelRenderPosition.Bottom:
			alij.Source().agyn(-shapeBounds.Width / 2f, GetGap());
			break;
		}
	}
}
