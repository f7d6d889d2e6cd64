/*
 * Builds a chart data label as a shape group and moves it next to the chart element it describes.
 * Create finds the label for a series point, builds its text and optional legend key, measures
 * them and moves the group so its top-left sits at the origin. It then places the label, either
 * with the rules for the plot's chart type or with the label's manual layout fractions. Every move
 * goes through a matrix that is applied to both the group and labelBounds, so the two stay in
 * step. Callers can later call KeepInsideChart, Relayout and ArrangeForSize to clamp the label
 * into the chart, attach it and draw leader lines.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
internal class LabelLayout
{
	/// <summary>
	/// The chart whose context supplies the sizes, the plot and the offset used by every placement
	/// step.
	/// </summary>
	private readonly ChartModel chart;

	private readonly DataLabelAccessor dataLabel;

	/// <summary>
	/// The label's shape group; null only if a caller passes null, since Create always builds one.
	/// </summary>
	private readonly LayoutElement2 shapes;

	/// <summary>
	/// Measured label rectangle, updated by each transform applied to shapes so it always describes
	/// where the group now sits.
	/// </summary>
	private RectangleF labelBounds;

	/// <summary>
	/// Rectangle of the element being labelled: a bar, a marker square, a bubble, or the box of a
	/// pie slice's ellipse.
	/// </summary>
	private RectangleF anchorBounds;

	/// <summary>
	/// Anchor points whose use depends on the chart type: the data point, a bar's base and end, or
	/// the inner and outer points at a slice's middle angle.
	/// </summary>
	private PointF startPoint;

	private PointF endPoint;

	private readonly double startAngle;

	private readonly double sweepAngle;

	/// <summary>
	/// NaN marks "not yet computed"; the Rotation getter fills it in on first read and keeps that
	/// value afterwards.
	/// </summary>
	private double rotation = double.NaN;

	private bool mirrored;

	/// <summary>
	/// Set by GetBestFitPoint when LabelPlacer finds no position and the fallback is used.
	/// </summary>
	private bool overflowed;

	private LabelLayout(ChartModel chart, DataLabelAccessor dataLabel, LayoutElement2 shapes, RectangleF labelBounds, RectangleF anchorBounds, PointF startPoint, PointF endPoint, double startAngle, double sweepAngle)
	{
		this.dataLabel = dataLabel;
		this.shapes = shapes;
		this.labelBounds = labelBounds;
		this.chart = chart;
		this.anchorBounds = anchorBounds;
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.startAngle = startAngle;
		this.sweepAngle = sweepAngle;
	}

	/// <summary>
	/// Clamps first, so the shapes are attached at their final position.
	/// </summary>
	internal void Relayout()
	{
		KeepInsideChart();
		AttachShapes(Context.ahlp());
	}

	/// <summary>
	/// Does nothing if either the target or the label's shapes are null.
	/// </summary>
	internal void AttachShapes(LayoutElement2 target)
	{
		if (target != null && shapes != null)
		{
			target.Add3(shapes);
		}
	}

	/// <summary>
	/// Shifts the label the least distance needed to bring labelBounds inside a rectangle at the
	/// origin with size Context.ahlt(). labelBounds is compared after mapping through a matrix
	/// built from chart.aovt(), the same point that Create's manual branch subtracts. The left and
	/// top checks adjust the local right and bottom values by hand, because Translate does not
	/// refresh them. Example with chart width 100: left -10, right 110 gives a shift of +10, then
	/// right becomes 20, so the label moves -20. A label wider than the chart therefore ends flush
	/// with the right edge and overhangs on the left.
	/// </summary>
	internal void KeepInsideChart()
	{
		TransformMatrix2 transform = new TransformMatrix2();
		transform.alhe(chart.aovt().X, chart.aovt().Y);
		RectangleF bounds = transform.alhe(labelBounds);
		RectangleF chartBounds = new RectangleF(PointF.Empty, Context.ahlt());
		float left = bounds.Left - chartBounds.Left;
		float right = bounds.Right - chartBounds.Right;
		float top = bounds.Top - chartBounds.Top;
		float bottom = bounds.Bottom - chartBounds.Bottom;
		if (left < 0f)
		{
			Translate(0f - left, 0f);
			right -= left;
		}
		if (right > 0f)
		{
			Translate(0f - right, 0f);
		}
		if (top < 0f)
		{
			Translate(0f, 0f - top);
			bottom -= top;
		}
		if (bottom > 0f)
		{
			Translate(0f, 0f - bottom);
		}
	}

	/// <summary>
	/// The offsets assume labelBounds has its top-left at the origin, which Create sets up with its
	/// first Translate. Example with a 40x10 label and padding 12: Center shifts by (-20,-5) so the
	/// label's middle lands on the point; Right shifts by (12,-5); Top shifts by (-20,-22). Any
	/// other value leaves only the move to the point.
	/// </summary>
	internal TransformMatrix2 BuildLabelTransform(PointF point, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition position)
	{
		TransformMatrix2 transform = new TransformMatrix2();
		transform.alhe(point.X, point.Y);
		switch (position)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Center:
			transform.alhe((0f - labelBounds.Width) / 2f, (0f - labelBounds.Height) / 2f);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Bottom:
			transform.alhe((0f - labelBounds.Width) / 2f, LabelPadding);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Left:
			transform.alhe(0f - (labelBounds.Width + LabelPadding), (0f - labelBounds.Height) / 2f);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right:
			transform.alhe(LabelPadding, (0f - labelBounds.Height) / 2f);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top:
			transform.alhe((0f - labelBounds.Width) / 2f, 0f - (labelBounds.Height + LabelPadding));
			break;
		}
		return transform;
	}

	/// <summary>
	/// Routes through ApplyTransform, so the shapes and labelBounds move together.
	/// </summary>
	internal void Translate(float dx, float dy)
	{
		TransformMatrix2 transform = new TransformMatrix2();
		transform.alhe(dx, dy);
		ApplyTransform(transform);
	}

	/// <summary>
	/// When shapes is null, labelBounds is left unchanged as well, so the two never drift apart.
	/// </summary>
	internal void ApplyTransform(TransformMatrix2 transform)
	{
		if (shapes != null)
		{
			// If the static alhg check against null holds, a fresh matrix is installed before the
			// transform is combined into it.
			if (TransformMatrix2.alhg(shapes.Page(), (TransformMatrix2)null))
			{
				shapes.SetParentElement(new TransformMatrix2());
			}
			shapes.Page().alhg(transform);
			labelBounds = transform.alhe(labelBounds);
		}
	}

	/// <summary>
	/// Used for anchors that have no slice angles, so both angles are zero.
	/// </summary>
	internal static LabelLayout CreateAt(ChartModel chart, int index, ChartSeries series, RectangleF anchorBounds, PointF startPoint, PointF endPoint)
	{
		return Create(chart, series, index, anchorBounds, startPoint, endPoint, 0.0, 0.0);
	}

	/// <summary>
	/// Anchor is a square with side Offset() centered on the marker. For example, position (50,30)
	/// with offset 8 gives (46,26,8,8). Both anchor points are the marker position.
	/// </summary>
	internal static LabelLayout CreateForMarker(ChartModel chart, int index, ChartSeries series, PointMarker marker)
	{
		RectangleF bounds = new RectangleF(marker.Position().X - marker.Offset() / 2f, marker.Position().Y - marker.Offset() / 2f, marker.Offset(), marker.Offset());
		return Create(chart, series, index, bounds, marker.Position(), marker.Position(), 0.0, 0.0);
	}

	/// <summary>
	/// Builds the arc over half the sweep, so its points fall at the slice's middle angle; for a
	/// slice starting at 30 with sweep 60 that is 60. The end point is taken from the outer arc.
	/// The start point comes from the inner arc when innerBounds is not empty, otherwise from the
	/// outer arc's CornerPoint. The anchor rectangle is then replaced by GeometryUtil.jec of it and
	/// the normalized middle angle.
	/// </summary>
	internal static LabelLayout CreateRotated(ChartModel chart, int index, ChartSeries series, RectangleF anchorBounds, RectangleF innerBounds, double startAngle, double sweepAngle)
	{
		ArcBezierBuilder builder = new ArcBezierBuilder(anchorBounds, startAngle, sweepAngle / 2.0);
		PointF pointF = builder.CornerPoint();
		PointF pointF2 = builder.EndPoint();
		if (!innerBounds.IsEmpty)
		{
			ArcBezierBuilder innerBuilder = new ArcBezierBuilder(innerBounds, startAngle, sweepAngle / 2.0);
			pointF = innerBuilder.EndPoint();
		}
		double angle = MathUtil2.ajqy(startAngle + sweepAngle / 2.0);
		anchorBounds = GeometryUtil.jec(anchorBounds, angle);
		return Create(chart, series, index, anchorBounds, pointF, pointF2, startAngle, sweepAngle);
	}

	/// <summary>
	/// A point gets a layout only when both aqml() and aqmm() have an entry at its index. Filled
	/// entries are packed from the front of an array sized to points.Length, so skipped points
	/// leave trailing nulls. Create may also return null for a slot.
	/// </summary>
	internal static LabelLayout[] CreateForPoints(ChartModel chart, ChartSeries series, PointF[] points)
	{
		LabelLayout[] array = new LabelLayout[points.Length];
		int count = 0;
		for (int index = 0; index < points.Length; index++)
		{
			DataPoint first = series.aqml().atff(index);
			DataPoint second = series.aqmm().atff(index);
			if (first != null && second != null)
			{
				array[count] = Create(chart, series, index, RectangleF.Empty, points[count], points[count], 0.0, 0.0);
				count++;
			}
		}
		return array;
	}

	/// <summary>
	/// Returns null when no label exists for the point or when the label is marked Delete.
	/// </summary>
	private static LabelLayout Create(ChartModel chart, ChartSeries series, int index, RectangleF anchorBounds, PointF startPoint, PointF endPoint, double startAngle, double sweepAngle)
	{
		DataLabelAccessor label = FindDataLabel(chart.aovs(), series, index);
		if (label == null || label.Delete)
		{
			return null;
		}
		LayoutElement2 group = new LayoutElement2();
		group.SetParentElement(new TransformMatrix2());
		LabelLayout2 text = CreateLabelText(label, chart.aovr());
		group.Add3(text.Group());
		BoundsMeasurer measurer = new BoundsMeasurer();
		RectangleF bounds = measurer.MeasureBounds(text.Group());
		// With a legend key, the text moves right past the key plus a gap of ovw. The key moves
		// down so its bottom lines up with the text's bottom. The whole group is then measured
		// again.
		if (label.ShowLegendKey)
		{
			LayoutElement2 legendKey = CreateLegendKey(chart.aovs(), series, index, chart.aovr());
			RectangleF keyBounds = measurer.MeasureBounds(legendKey);
			text.Group().Page().alhe(keyBounds.Right + chart.aovr().ahlq().ovw, 0f);
			group.Add3(legendKey);
			legendKey.SetParentElement(new TransformMatrix2());
			legendKey.Page().alhe(0f, bounds.Y + (text.Bounds().Height - keyBounds.Height));
			bounds = measurer.MeasureBounds(group);
		}
		LabelLayout layout = new LabelLayout(chart, label, group, bounds, anchorBounds, startPoint, endPoint, startAngle, sweepAngle);
		// Puts the group's top-left at the origin, which BuildLabelTransform's offsets rely on.
		layout.Translate(0f - bounds.X, 0f - bounds.Y);
		// Automatic placement is used when there is no layout, when aozh() is true, or when aoze()
		// and aozb() are both nonzero. Otherwise the label goes to fractions of the chart size.
		// Example: size 400x300, aozf 0.25, aozg 0.1, aovt (20,10) gives a move of (80,20).
		if (label.Layout == null || label.Layout.aozh() || (label.Layout.aoze() != 0 && label.Layout.aozb() != 0))
		{
			layout.PlaceLabel(chart.aovs());
		}
		else
		{
			SizeF size = layout.Context.ahlt();
			float x = size.Width * (float)label.Layout.aozf() - chart.aovt().X;
			float y = size.Height * (float)label.Layout.aozg() - chart.aovt().Y;
			layout.Translate(x, y);
		}
		return layout;
	}

	/// <summary>
	/// Series-level labels win over plot-level ones. A found label gets WriteLabel(series) before
	/// it is returned; null is returned if neither level has one.
	/// </summary>
	private static DataLabelAccessor FindDataLabel(ChartBase plot, ChartSeries series, int index)
	{
		DataLabelAccessor label = null;
		if (series.aqms() != null)
		{
			label = series.aqms().ajay(index);
		}
		else if (plot.GetDataLabels() != null)
		{
			label = plot.GetDataLabels().ajay(index);
		}
		if (label != null)
		{
			label.WriteLabel(series);
		}
		return label;
	}

	private static LabelLayout2 CreateLabelText(DataLabelAccessor label, ChartContext context)
	{
		return LabelLayout2.Create(label.Text, label.TxPr, label.SpPr, context.ahlq().owu().ovr(), context.ahlq().owu().ovu(), context.ahlw(), context, (FillStyle)context.ahlq().owz(), true);
	}

	/// <summary>
	/// Per-point ranges from rtq(index) are used only when the plot area holds one plot and that
	/// plot holds one series; otherwise the series range aqmv() is used. The key box is 1.2*ovw
	/// square. Line-like charts get a key three boxes wide with its middle at 1.5 boxes; with ovw
	/// 10 that is 0 to 36, middle 18.
	/// </summary>
	private static LayoutElement2 CreateLegendKey(ChartBase plot, ChartSeries series, int index, ChartContext context)
	{
		bool singleSeries = plot.GetPlotArea().aqnh().Count == 1 && plot.GetSeries().Count == 1;
		AngleRange range;
		if (singleSeries)
		{
			range = series.aqmw().rtq(index);
		}
		else
		{
			range = series.aqmv();
		}
		float size = context.ahlq().ovw * 1.2f;
		RectangleF keyBounds = new RectangleF(0f, 0f, size, size);
		switch (plot.__n5feceb66ffc86f38d952786c())
		{
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
			return ChartElementFactory.wry(true, true, series.aqme(), range, PointF.Empty, new PointF(size * 3f, 0f), new PointF(size * 1.5f, 0f), context);
		case DmlChartType.StockChart:
			return ChartElementFactory.wry(index, range, PointF.Empty, context);
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			return ChartElementFactory.wry(index, range, keyBounds, context);
		case DmlChartType.BubbleChart:
			return ChartElementFactory.wry(index, (bool)plot.GetAttributes().anhu(DmlChartAttrs.Bubble3D), range, keyBounds, context);
		default:
			return ChartElementFactory.wry(series.aqme(), range, keyBounds, context);
		}
	}

	/// <summary>
	/// A manual layout first moves the label by the origin of the rectangle from
	/// ComputeLayoutRectangle.
	/// </summary>
	private void PlaceLabel(ChartBase plot)
	{
		if (dataLabel.Layout != null)
		{
			RectangleF layoutRect = ChartFormatHelper.ComputeLayoutRectangle(new RectangleF(PointF.Empty, Context.ahlt()), dataLabel.Layout, Context);
			Translate(layoutRect.X, layoutRect.Y);
		}
		// This test is the negation of the one in Create that chooses automatic placement.
		if (dataLabel.Layout != null && !dataLabel.Layout.aozh() && (dataLabel.Layout.aoze() == 0 || dataLabel.Layout.aozb() == 0))
		{
			return;
		}
		// Chart types not listed here leave the label where the steps above put it.
		switch (plot.__n5feceb66ffc86f38d952786c())
		{
		case DmlChartType.AreaChart:
		case DmlChartType.Area3DChart:
			PlaceAtAnchor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center);
			break;
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.StockChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
			PlaceAtAnchor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Right);
			break;
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			PlacePieLabel(plot);
			break;
		case DmlChartType.BarChart:
		case DmlChartType.Bar3DChart:
			PlaceBarLabel((BarChartPlot)plot);
			break;
		case DmlChartType.BubbleChart:
			PlaceBubbleLabel();
			break;
		}
	}

	private void PlaceAtAnchor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition defaultPosition)
	{
		// A Position of 0 means the label sets none, so the chart type's default is used.
		// Positions other than Center, Left, Top and Bottom fall through to Right.
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition position = ((dataLabel.Position == 0) ? defaultPosition : dataLabel.Position);
		switch (position)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center:
			MoveLabel(startPoint, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Center);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Left:
			MoveLabel(startPoint, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Left);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Top:
			MoveLabel(startPoint, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Bottom:
			MoveLabel(startPoint, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Bottom);
			break;
		default:
			MoveLabel(startPoint, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right);
			break;
		}
	}

	/// <summary>
	/// Stacked bars (Stacked or PercentStacked) center the label on the bar unless Center,
	/// InsideBase or InsideEnd is set. Non-stacked bars default to just beyond the bar's end,
	/// flipped by FlipForNegative when the bar has negative extent.
	/// </summary>
	private void PlaceBarLabel(BarChartPlot plot)
	{
		bool isColumn = plot.GetBarDirection() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column;
		bool isStacked = plot.GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked || plot.GetGrouping() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked;
		PointF point;
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition position;
		switch (dataLabel.Position)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center:
			point = new PointF(anchorBounds.X + anchorBounds.Width / 2f, anchorBounds.Y + anchorBounds.Height / 2f);
			position = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Center;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.InsideBase:
			point = new PointF(isColumn ? (anchorBounds.X + anchorBounds.Width / 2f) : startPoint.X, isColumn ? startPoint.Y : (anchorBounds.Y + anchorBounds.Height / 2f));
			position = FlipForNegative(anchorBounds, isColumn, isColumn ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top : LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right);
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.InsideEnd:
			point = new PointF(isColumn ? (anchorBounds.X + anchorBounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (anchorBounds.Y + anchorBounds.Height / 2f));
			position = FlipForNegative(anchorBounds, isColumn, isColumn ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Bottom : LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Left);
			break;
		default:
			if (isStacked)
			{
				point = new PointF(anchorBounds.X + anchorBounds.Width / 2f, anchorBounds.Y + anchorBounds.Height / 2f);
				position = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Center;
			}
			else
			{
				point = new PointF(isColumn ? (anchorBounds.X + anchorBounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (anchorBounds.Y + anchorBounds.Height / 2f));
				position = FlipForNegative(anchorBounds, isColumn, isColumn ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top : LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right);
			}
			break;
		}
		// If the chosen point lies closer to the bar's bottom edge (columns) or left edge (bars)
		// than the label's height or width, the label snaps to that edge instead. Example: bottom
		// 200, point.Y 190, label height 14 gives 10 < 14, so the point becomes (x,200) with Top,
		// or Bottom if the height is negative.
		if (!isStacked)
		{
			if (isColumn)
			{
				if (Math.Abs(anchorBounds.Bottom - point.Y) < labelBounds.Height)
				{
					point = new PointF(point.X, anchorBounds.Bottom);
					position = ((anchorBounds.Height < 0f) ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Bottom : LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top);
				}
			}
			else if (Math.Abs(anchorBounds.Left - point.X) < labelBounds.Width)
			{
				point = new PointF(anchorBounds.Left, point.Y);
				position = ((anchorBounds.Width < 0f) ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Left : LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right);
			}
		}
		MoveLabel(point, position);
	}

	/// <summary>
	/// Negative width or height means the bar runs the other way, so the side is swapped along that
	/// axis. Center is never changed.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition FlipForNegative(RectangleF bounds, bool isColumn, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition position)
	{
		bool negative = isColumn ? (bounds.Height < 0f) : (bounds.Width < 0f);
		if (negative)
		{
			switch (position)
			{
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Left:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Left;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Bottom;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Bottom:
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top;
			}
		}
		return position;
	}

	/// <summary>
	/// Named sides put the label just outside the matching edge of the anchor, measured from that
	/// edge's middle; every other position centers it on the anchor.
	/// </summary>
	private void PlaceBubbleLabel()
	{
		PointF pointF;
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition dmlChartDataLabelRenderPosition;
		switch (dataLabel.Position)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Left:
			pointF = new PointF(anchorBounds.X, anchorBounds.Y + anchorBounds.Height / 2f);
			dmlChartDataLabelRenderPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Left;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Top:
			pointF = new PointF(anchorBounds.X + anchorBounds.Width / 2f, anchorBounds.Y);
			dmlChartDataLabelRenderPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Top;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Bottom:
			pointF = new PointF(anchorBounds.X + anchorBounds.Width / 2f, anchorBounds.Bottom);
			dmlChartDataLabelRenderPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Bottom;
			break;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Right:
			pointF = new PointF(anchorBounds.Right, anchorBounds.Y + anchorBounds.Height / 2f);
			dmlChartDataLabelRenderPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Right;
			break;
		default:
			pointF = new PointF(anchorBounds.X + anchorBounds.Width / 2f, anchorBounds.Y + anchorBounds.Height / 2f);
			dmlChartDataLabelRenderPosition = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Center;
			break;
		}
		MoveLabel(pointF, dmlChartDataLabelRenderPosition);
	}

	/// <summary>
	/// The label is always centered on the chosen point. With a manual layout, doughnuts use the
	/// middle point and other pies the outside end. Without one, doughnuts are forced to Center,
	/// and unlisted positions use best fit.
	/// </summary>
	private void PlacePieLabel(ChartBase plot)
	{
		bool isDoughnut = plot.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
		PointF point;
		if (dataLabel.Layout != null)
		{
			point = (isDoughnut ? GetMidPoint() : GetOutsideEndPoint());
		}
		else
		{
			LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition position = (isDoughnut ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center : dataLabel.Position);
			switch (position)
			{
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.Center:
				point = GetMidPoint();
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.OutsideEnd:
				point = GetOutsideEndPoint();
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.DataLabelPosition.InsideEnd:
				point = GetInsideEndPoint();
				break;
			default:
				point = GetBestFitPoint();
				break;
			}
		}
		MoveLabel(point, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition.Center);
	}

	/// <summary>
	/// Runs only when leader lines are requested together with a manual layout, or when Mirrored is
	/// set. The label is clamped first so the line reaches its final spot. The line starts at the
	/// arc's point at Rotation on anchorBounds. It aims at the label's nearer side, at a height
	/// given by ComputeAxisMinimum below the top.
	/// </summary>
	internal void ArrangeForSize(SizeF size)
	{
		if ((dataLabel.Layout != null && dataLabel.ShowLeaderLines) || Mirrored)
		{
			KeepInsideChart();
			ArcBezierBuilder builder = new ArcBezierBuilder(anchorBounds, 0.0, Rotation);
			PointF pointF = builder.EndPoint();
			float result = labelBounds.Top + ChartFormatHelper.ComputeAxisMinimum(dataLabel.TxPr, Context, false);
			float num = Context.ahlq().ovw / 2f;
			PointF pointF2 = new PointF(labelBounds.Left - num, result);
			PointF pointF3 = new PointF(labelBounds.Right + num, result);
			float num2 = GeometryHelper2.Distance(pointF, pointF2);
			float num3 = GeometryHelper2.Distance(pointF, pointF3);
			bool leftIsCloser = num2 < num3;
			float result2 = (leftIsCloser ? pointF2.X : pointF3.X);
			// The elbow runs from ovw beyond the label's side to the side itself. Example with ovw
			// 8 and label left 100: the points are at x 92 and x 100.
			PointF pointF4 = new PointF(result2 + (leftIsCloser ? (0f - num) : num), pointF2.Y);
			PointF pointF5 = new PointF(result2 + (leftIsCloser ? num : (0f - num)), pointF2.Y);
			// If the angle at the elbow is acute, the line would fold back, so it goes straight to
			// the nearer of the label's top-center and bottom-center instead.
			if (IsAcuteAngle(pointF, pointF4, pointF5))
			{
				PointF pointF6 = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
				PointF pointF7 = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
				float num5 = GeometryHelper2.Distance(pointF, pointF6);
				float num6 = GeometryHelper2.Distance(pointF, pointF7);
				PointF point = ((num5 > num6) ? pointF7 : pointF6);
				DrawLeaderLine(builder, pointF, point);
			}
			else
			{
				DrawLeaderLine(builder, pointF, pointF4, pointF5);
			}
		}
	}

	/// <summary>
	/// Needs at least two points. The line is skipped when the angle between the first segment and
	/// the direction to the arc's CornerPoint exceeds 90. It is drawn into the same group that
	/// Relayout attaches shapes to.
	/// </summary>
	private void DrawLeaderLine(ArcBezierBuilder builder, params PointF[] points)
	{
		if (points.Length >= 2)
		{
			double angle = ComputeLeaderAngle(builder, points[0], points[1]);
			if (!(angle > 90.0))
			{
				LineShape line = LineShape.izr(points, false);
				ChartFormatHelper.RenderChartPart(line, dataLabel.LeaderLines, (ChartPictureOptions)null, (FillStyle)Context.ahlq().oxk(), dataLabel.Index);
				Context.ahlp().Add3(line);
			}
		}
	}

	/// <summary>
	/// The difference of the two directions goes through ajqx and then ajqy, and values above 180
	/// are reflected, so any angle is judged as its smaller side.
	/// </summary>
	private static bool IsAcuteAngle(PointF first, PointF vertex, PointF second)
	{
		double num = Math.Atan2(first.Y - vertex.Y, first.X - vertex.X) - Math.Atan2(second.Y - vertex.Y, second.X - vertex.X);
		num = MathUtil2.ajqy(MathUtil2.ajqx(num));
		if (num > 180.0)
		{
			num = 360.0 - num;
		}
		return num < 90.0;
	}

	private static double ComputeLeaderAngle(ArcBezierBuilder builder, PointF first, PointF second)
	{
		PointF pointF = builder.CornerPoint();
		double num = Math.Atan2(pointF.Y - first.Y, builder.CornerPoint().X - first.X);
		double num2 = Math.Atan2(first.Y - second.Y, first.X - second.X);
		// 180 - |180 - x| folds x in 0..360 into 0..180, so 270 becomes 90.
		return 180.0 - Math.Abs(180.0 - MathUtil2.ajqx(Math.Abs(num - num2)));
	}

	private PointF GetMidPoint()
	{
		return new PointF((startPoint.X + endPoint.X) / 2f, (startPoint.Y + endPoint.Y) / 2f);
	}

	/// <summary>
	/// Shrinks the anchor by half the label size on each side, so a label centered on the point
	/// stays inside. Example: anchor 200x200 with label 40x20 gives (x+20, y+10, 160, 180).
	/// </summary>
	private PointF GetInsideEndPoint()
	{
		RectangleF r = new RectangleF(anchorBounds.X + labelBounds.Width / 2f, anchorBounds.Y + labelBounds.Height / 2f, anchorBounds.Width - labelBounds.Width, anchorBounds.Height - labelBounds.Height);
		ArcBezierBuilder builder = new ArcBezierBuilder(r, 0.0, Rotation);
		return builder.EndPoint();
	}

	/// <summary>
	/// Grows the anchor by the padding on each side, then shifts the point by half the label size
	/// away from the slice. The normalized Rotation+90 picks the direction: in (0,180) dx is +w/2,
	/// in (180,360) it is -w/2; [0,90) or (270,360] gives dy -h/2, (90,270) gives +h/2. Exactly 0,
	/// 90, 180 or 270 leaves that axis unshifted; at 45 the shift is (+w/2,-h/2).
	/// </summary>
	private PointF GetOutsideEndPoint()
	{
		RectangleF rectangleF = new RectangleF(anchorBounds.X - LabelPadding, anchorBounds.Y - LabelPadding, anchorBounds.Width + 2f * LabelPadding, anchorBounds.Height + 2f * LabelPadding);
		ArcBezierBuilder builder = new ArcBezierBuilder(rectangleF, 0.0, Rotation);
		PointF pointF = builder.EndPoint();
		double angle = MathUtil2.ajqy(Rotation + 90.0);
		float dx = 0f;
		float dy = 0f;
		if (angle > 0.0 && angle < 180.0)
		{
			dx = labelBounds.Width / 2f;
		}
		else if (angle > 180.0 && angle < 360.0)
		{
			dx = (0f - labelBounds.Width) / 2f;
		}
		if ((angle >= 0.0 && angle < 90.0) || (angle > 270.0 && angle <= 360.0))
		{
			dy = (0f - labelBounds.Height) / 2f;
		}
		else if (angle > 90.0 && angle < 270.0)
		{
			dy = labelBounds.Height / 2f;
		}
		return new PointF(pointF.X + dx, pointF.Y + dy);
	}

	/// <summary>
	/// If LabelPlacer fails, the fallback position is still returned, and the miss is recorded in
	/// Overflowed.
	/// </summary>
	private PointF GetBestFitPoint()
	{
		PointF position;
		PointF fallback;
		if (LabelPlacer.TryGetPositions(this, out position, out fallback))
		{
			return position;
		}
		overflowed = true;
		return fallback;
	}

	/// <summary>
	/// Unlike ApplyTransform this has no null checks; it relies on Create having built the group
	/// and installed its matrix.
	/// </summary>
	private void MoveLabel(PointF point, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartDataLabelRenderPosition position)
	{
		TransformMatrix2 transform = BuildLabelTransform(point, position);
		shapes.Page().alhg(transform);
		labelBounds = transform.alhe(labelBounds);
	}

	internal bool Mirrored
	{
		get
		{
			return mirrored;
		}
		set
		{
			mirrored = value;
		}
	}

	/// <summary>
	/// Padding scales with the context's ovw; with ovw 8 it is 12.
	/// </summary>
	internal float LabelPadding
	{
		get
		{
			return 1.5f * Context.ahlq().ovw;
		}
	}

	internal float AnchorHalfWidth
	{
		get
		{
			return anchorBounds.Width / 2f;
		}
	}

	internal float AnchorHalfHeight
	{
		get
		{
			return anchorBounds.Height / 2f;
		}
	}

	internal PointF AnchorCenter
	{
		get
		{
			return GeometryHelper2.Center(anchorBounds);
		}
	}

	internal RectangleF AnchorBounds
	{
		get
		{
			return anchorBounds;
		}
	}

	internal RectangleF LabelBounds
	{
		get
		{
			return labelBounds;
		}
	}

	internal double StartAngle
	{
		get
		{
			return startAngle;
		}
	}

	internal double SweepAngle
	{
		get
		{
			return sweepAngle;
		}
	}

	/// <summary>
	/// Computed once from the angles and anchorBounds and then cached, so later changes to those
	/// inputs are not reflected.
	/// </summary>
	internal double Rotation
	{
		get
		{
			if (double.IsNaN(rotation))
			{
				rotation = GeometryUtil.jec(startAngle, sweepAngle, anchorBounds);
			}
			return rotation;
		}
	}

	internal bool Overflowed
	{
		get
		{
			return overflowed;
		}
	}

	private ChartContext Context
	{
		get
		{
			return chart.aovr();
		}
	}
}
