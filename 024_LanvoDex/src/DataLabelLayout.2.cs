/*
 * Places a chart data label, plus an optional legend key, relative to its data point and keeps it
 * inside the chart element. The static Create* factories find the point's DataPointLabel, build a
 * TreeNode holding the text box and optional key, and measure it. They then construct the layout
 * and move it by the chart-type rule in PositionForChart or by a fractional position. Each move
 * goes through MoveBy, ApplyOffset or PlaceAt, which update the node's parent matrix and the
 * cached labelBounds together. Callers later use PlaceWithinBounds, AttachToGroup or ApplyLayout,
 * and LayoutLeaderLine, which adds a connector line to the same Element.agsp() group.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class DataLabelLayout
{
#region Fields
	/// <summary>
	/// Supplies the chart element (Element), the offset from host.aocq() used to test and place
	/// labels, and the chart group from host.aocp().
	/// </summary>
	private readonly ChartHost host;

	/// <summary>
	/// The point's label settings, whose akke, akkh and akkl values choose how the label is placed
	/// and whether a legend key is added.
	/// </summary>
	private readonly DataPointLabel label;

	/// <summary>
	/// Start and sweep of the slice for arc labels; CreateForPoint, CreateFromMarker and
	/// CreateForPoints pass 0 for both.
	/// </summary>
	private readonly double startAngle;

	private readonly double sweepAngle;

	/// <summary>
	/// Set to NaN in the constructor so that MidAngleValue computes the value on first read and
	/// caches it.
	/// </summary>
	private double midAngle;

	/// <summary>
	/// The label's own measured box. It is moved with the node on every offset, so it always
	/// describes where the label is drawn.
	/// </summary>
	private RectangleF labelBounds;

	/// <summary>
	/// The area the label is placed against: a bar, bubble or marker rectangle, or the pie bounds
	/// returned by LabelPlacer.ile. It is not moved with the label.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Anchor points taken from the caller: the two ends of the slice's mid ray for arcs, the
	/// marker centre twice for markers. MidAnchor averages them.
	/// </summary>
	private PointF startPoint;

	private PointF endPoint;

	private bool isVisible;

	/// <summary>
	/// Set only by BestFitPoint, when IntersectionTool.amon reports no best point and its fallback
	/// point is used.
	/// </summary>
	private bool hasFallbackAnchor;
#endregion

	private DataLabelLayout(ChartHost chartHost, DataPointLabel dataLabel, TreeNode node, RectangleF labelRect, RectangleF boundsRect, PointF start, PointF end, double startAngleValue, double sweepAngleValue)
	{
		midAngle = double.NaN;
		label = dataLabel;
		labelNode = node;
		labelBounds = labelRect;
		host = chartHost;
		bounds = boundsRect;
		startPoint = start;
		endPoint = end;
		startAngle = startAngleValue;
		sweepAngle = sweepAngleValue;
	}

	internal void ApplyLayout()
	{
		// Clamping runs before the node is added to the group, so the group receives the label at
		// its final position.
		PlaceWithinBounds();
		AttachToGroup(Element.agsp());
	}

	internal void AttachToGroup(TreeNode group)
	{
		// Does nothing when either side is missing.
		if (group == null || labelNode == null)
		{
			return;
		}
		group.igi((ChartComponent)labelNode);
	}

	internal void PlaceWithinBounds()
	{
		// The label box is shifted by the host offset before the test, so the edges are compared
		// in the element's coordinates, against an area that starts at the origin and has the size
		// Element.agst().
		Matrix2 offset = new Matrix2();
		offset.aknx(host.aocq().X, host.aocq().Y);
		RectangleF placed = offset.aknx(labelBounds);
		RectangleF area = new RectangleF(PointF.Empty, Element.agst());
		float left = placed.Left - area.Left;
		float right = placed.Right - area.Right;
		float top = placed.Top - area.Top;
		float bottom = placed.Bottom - area.Bottom;
		// The left check runs before the right one, and top before bottom. So when the label is
		// larger than the area, the right and bottom corrections win. Example: area width 100,
		// label width 120 at left -5. It first moves +5, then -20, which leaves its right edge at
		// 100.
		if (left < 0f)
		{
			MoveBy(0f - left, 0f);
			// Subtracts the move just made from the right overshoot, so the right-edge test sees
			// the shifted label.
			right -= left;
		}
		if (right > 0f)
		{
			MoveBy(0f - right, 0f);
		}
		if (top < 0f)
		{
			MoveBy(0f, 0f - top);
			// Same adjustment for the bottom overshoot after a downward move.
			bottom -= top;
		}
		if (bottom > 0f)
		{
			MoveBy(0f, 0f - bottom);
		}
	}

	internal Matrix2 ComputeLabelOffset(PointF anchor, DmlChartDataLabelRenderPosition position)
	{
		// The anchor goes in first and the case-specific amount second. Each case passes
		// label-size offsets so that the named side of the label faces the anchor, with
		// LabelPadding as the gap.
		Matrix2 offset = new Matrix2();
		offset.aknx(anchor.X, anchor.Y);
		switch (position)
		{
		case DmlChartDataLabelRenderPosition.Top:
			// Top passes minus half the width and minus height plus padding. With a 40x20 label
			// and padding 12, that is (-20, -32), so the label's bottom sits 12 above the anchor.
			offset.aknx((0f - labelBounds.Width) / 2f, (0f - (labelBounds.Height + LabelPadding)));
			break;
		case DmlChartDataLabelRenderPosition.Left:
			offset.aknx(0f - (labelBounds.Width + LabelPadding), (0f - labelBounds.Height) / 2f);
			break;
		case DmlChartDataLabelRenderPosition.Bottom:
			offset.aknx((0f - labelBounds.Width) / 2f, LabelPadding);
			break;
		case DmlChartDataLabelRenderPosition.Center:
			offset.aknx((0f - labelBounds.Width) / 2f, (0f - labelBounds.Height) / 2f);
			break;
		case DmlChartDataLabelRenderPosition.Right:
			offset.aknx(LabelPadding, (0f - labelBounds.Height) / 2f);
			// Any position not handled here leaves only the anchor offset, so the label's top-left
			// corner sits on the anchor.
			break;
		}
		return offset;
	}

	internal void MoveBy(float dx, float dy)
	{
		// A fresh matrix built from just the delta, then applied like any other offset.
		Matrix2 offset = new Matrix2();
		offset.aknx(dx, dy);
		ApplyOffset(offset);
	}

	internal void ApplyOffset(Matrix2 offset)
	{
		if (labelNode == null)
		{
			return;
		}
		// When the static aknz check against null holds, a new Matrix2 is assigned first, so the
		// composition below has a target.
		if (Matrix2.aknz(labelNode.Parent, (Matrix2)null))
		{
			labelNode.Parent = new Matrix2();
		}
		labelNode.Parent.aknz(offset);
		// labelBounds is transformed by the same matrix as the node, so the two stay in step.
		labelBounds = offset.aknx(labelBounds);
	}

	internal static DataLabelLayout CreateForPoint(ChartHost host, int index, ChartData data, RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		return Create(host, data, index, bounds, startPoint, endPoint, 0.0, 0.0);
	}

	internal static DataLabelLayout CreateFromMarker(ChartHost host, int index, ChartData data, MarkerInfo marker)
	{
		PointF center = marker.imh();
		// A square of side imi() centred on imh(). For centre (50,40) and size 10 the bounds are
		// (45,35,10,10).
		RectangleF bounds = new RectangleF(center.X - marker.imi() / 2f, marker.imh().Y - marker.imi() / 2f, marker.imi(), marker.imi());
		return Create(host, data, index, bounds, marker.imh(), marker.imh(), 0.0, 0.0);
	}

	internal static DataLabelLayout CreateForArc(ChartHost host, int index, ChartData data, RectangleF outerBounds, RectangleF innerBounds, double startAngle, double sweepAngle)
	{
		// Both arcs use half the sweep, so amhm and amhg are read at the slice's middle direction.
		ArcGeometry outerArc = new ArcGeometry(outerBounds, startAngle, sweepAngle / 2.0);
		PointF startPoint = outerArc.amhm();
		PointF endPoint = outerArc.amhg();
		if (!innerBounds.IsEmpty)
		{
			ArcGeometry innerArc = new ArcGeometry(innerBounds, startAngle, sweepAngle / 2.0);
			// For a ring, the start point moves to the inner arc, so the two points span only the
			// ring's thickness.
			startPoint = innerArc.amhg();
		}
		// For start 30 and sweep 60, the value passed to aixu is 60.
		double angle = AngleMath.aixu(startAngle + sweepAngle / 2.0);
		outerBounds = LabelPlacer.ile(outerBounds, angle);
		return Create(host, data, index, outerBounds, startPoint, endPoint, startAngle, sweepAngle);
	}

	internal static DataLabelLayout[] CreateForPoints(ChartHost host, ChartData data, PointF[] points)
	{
		DataLabelLayout[] layouts = new DataLabelLayout[points.Length];
		int count = 0;
		// Only indexes with non-null labels from both apth() and apti() get an entry. count packs
		// those entries at the front of the array, and any slots left over stay null.
		for (int index = 0; index < points.Length; index++)
		{
			AxisLabel firstLabel = data.apth().asly(index);
			AxisLabel secondLabel = data.apti().asly(index);
			if (firstLabel != null && secondLabel != null)
			{
				layouts[count] = Create(host, data, index, RectangleF.Empty, points[count], points[count], 0.0, 0.0);
				count++;
			}
		}
		return layouts;
	}

	private static DataLabelLayout Create(ChartHost host, ChartData data, int index, RectangleF bounds, PointF startPoint, PointF endPoint, double startAngle, double sweepAngle)
	{
		// Returns null when no label exists for this index or when akkd() holds, so callers must
		// expect null.
		DataPointLabel label = FindDataLabel(host.aocp(), data, index);
		if (label == null || label.akkd())
		{
			return null;
		}
		TreeNode node = new TreeNode();
		// The node gets its own matrix at once, so later MoveBy and PlaceAt calls always have a
		// parent to compose onto.
		node.Parent = new Matrix2();
		LabelBox box = CreateLabelBox(label, host.aoco());
		node.igi((ChartComponent)box.amoa());
		ShapeFactory shapes = new ShapeFactory();
		// Measures the text box alone. This size is used when the key is added, and again below if
		// no key is added.
		RectangleF labelBounds = shapes.__nf5ca38f748a1d6eaf726b8a4((ChartComponent)box.amoa());
		if (label.akkl())
		{
			TreeNode legendKey = CreateLegendKey(host.aocp(), data, index, host.aoco());
			RectangleF keyBounds = shapes.__nf5ca38f748a1d6eaf726b8a4((ChartComponent)legendKey);
			// Shifts the text box right by the key's right edge plus odj, so the key sits to its
			// left with a gap of odj.
			box.amoa().Parent.aknx(keyBounds.Right + host.aoco().agsq().odj, 0f);
			node.igi((ChartComponent)legendKey);
			legendKey.Parent = new Matrix2();
			Matrix2 keyOffset = legendKey.Parent;
			// The key's vertical offset is labelBounds.Y plus box.amob().Height minus the key
			// height. For Y 2, height 30 and key height 12, that gives 20.
			keyOffset.aknx(0f, labelBounds.Y + (box.amob().Height - keyBounds.Height));
			// Measures again over the whole node, so labelBounds covers both key and text.
			labelBounds = shapes.__nf5ca38f748a1d6eaf726b8a4((ChartComponent)node);
		}
		DataLabelLayout layout = new DataLabelLayout(host, label, node, labelBounds, bounds, startPoint, endPoint, startAngle, sweepAngle);
		// Moves the measured box so its top-left corner is at the origin before any placement.
		layout.MoveBy(0f - labelBounds.X, 0f - labelBounds.Y);
		// The default placement runs when there is no akkh value, when aofw() holds, or when both
		// aogd() and aoga() are non-zero. Otherwise the label goes to a fractional position in the
		// element.
		if (label.akkh() == null || label.akkh().aofw() || (label.akkh().aogd() != 0 && label.akkh().aoga() != 0))
		{
			layout.PositionForChart(host.aocp());
		}
		else
		{
			// For an element 400 wide, aogc 0.25 and host X offset 30, the label moves by 70
			// horizontally.
			float x = layout.Element.agst().Width * (float)label.akkh().aogc() - host.aocq().X;
			float y = layout.Element.agst().Height * (float)label.akkh().aoge() - host.aocq().Y;
			layout.MoveBy(x, y);
		}
		return layout;
	}

	private static DataPointLabel FindDataLabel(ChartGroup group, ChartData data, int index)
	{
		DataPointLabel label = null;
		// A label collection on the series takes priority over the group's DataLabels. When the
		// series has one, the group's collection is not consulted.
		if (data.aptn() != null)
		{
			label = data.aptn().aihu(index);
		}
		else if (group.DataLabels != null)
		{
			label = group.DataLabels.aihu(index);
		}
		if (label != null)
		{
			// Passes the data to the found label before returning it.
			label.akkp(data);
		}
		return label;
	}

	private static LabelBox CreateLabelBox(DataPointLabel label, ChartElement element)
	{
		return LabelBox.amny(label.akku(), label.akkp(), label.akkt(), element.agsq().oeh().ode(), element.agsq().oeh().odh(), element.agsw(), element, (ChartStyleFactory)element.agsq().oem(), true);
	}

	private static TreeNode CreateLegendKey(ChartGroup group, ChartData data, int index, ChartElement element)
	{
		// Per-point styling is used only when the layout's apuc() has exactly one entry and the
		// group has exactly one series. Otherwise the series style aptq() is used.
		bool singleSeries = group.Layout.apuc().Count == 1 && group.Series.Count == 1;
		ChartStyleSet style = singleSeries ? data.aptr().raj(index) : data.aptq();
		// With odj 10 the key is 12 square, and the line-type keys are drawn between x 0 and x 36,
		// with the midpoint given as 18.
		float size = element.agsq().odj * 1.2f;
		RectangleF keyBounds = new RectangleF(0f, 0f, size, size);
		DmlChartType chartType = group.__n5feceb66ffc86f38d952786c();
		switch (chartType)
		{
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
			return LabelFactory.vyv(true, true, data.apta(), style, PointF.Empty, new PointF(size * 3f, 0f), new PointF(size * 1.5f, 0f), element);
		case DmlChartType.StockChart:
			return LabelFactory.vyv(index, style, PointF.Empty, element);
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			return LabelFactory.vyv(index, style, keyBounds, element);
		case DmlChartType.BubbleChart:
			return LabelFactory.vyv(index, (bool)group.Attributes.amor(DmlChartAttrs.Bubble3D), style, keyBounds, element);
		default:
			return LabelFactory.vyv(data.apta(), style, keyBounds, element);
		}
	}

	private void PositionForChart(ChartGroup group)
	{
		if (label.akkh() != null)
		{
			// Applies the ChartMath.aifh offset, computed from akkh over the element's area,
			// before any chart-type placement.
			RectangleF offset = ChartMath.aifh(new RectangleF(PointF.Empty, Element.agst()), label.akkh(), Element);
			MoveBy(offset.X, offset.Y);
		}
		// Mirrors the condition in Create: with this akkh setting the label keeps only the offset
		// above and skips the chart-type rule.
		if (label.akkh() != null && !label.akkh().aofw() && (label.akkh().aogd() == 0 || label.akkh().aoga() == 0))
		{
			return;
		}
		// Chart types not listed here get no further placement.
		switch (group.__n5feceb66ffc86f38d952786c())
		{
		case DmlChartType.AreaChart:
		case DmlChartType.Area3DChart:
			PlaceAroundAnchor(DataLabelPosition.Center);
			break;
		case DmlChartType.LineChart:
		case DmlChartType.Line3DChart:
		case DmlChartType.StockChart:
		case DmlChartType.RadarChart:
		case DmlChartType.ScatterChart:
			PlaceAroundAnchor(DataLabelPosition.Right);
			break;
		case DmlChartType.PieChart:
		case DmlChartType.Pie3DChart:
		case DmlChartType.DoughnutChart:
		case DmlChartType.OfPieChart:
			PlaceForPie(group);
			break;
		case DmlChartType.BarChart:
		case DmlChartType.Bar3DChart:
			PlaceForBar((BarChartRenderer)(object)group);
			break;
		case DmlChartType.BubbleChart:
			PlaceForBubble();
			break;
		}
	}

	private void PlaceAroundAnchor(DataLabelPosition fallback)
	{
		// The label's akke value wins unless it is the enum default, in which case the chart
		// type's fallback is used.
		DataLabelPosition position = ((label.akke() == default(DataLabelPosition)) ? fallback : label.akke());
		// Every case anchors at startPoint. Values other than Top, Left, Center and Bottom fall to
		// Right.
		switch (position)
		{
		case DataLabelPosition.Top:
			PlaceAt(startPoint, DmlChartDataLabelRenderPosition.Top);
			break;
		case DataLabelPosition.Left:
			PlaceAt(startPoint, DmlChartDataLabelRenderPosition.Left);
			break;
		case DataLabelPosition.Center:
			PlaceAt(startPoint, DmlChartDataLabelRenderPosition.Center);
			break;
		case DataLabelPosition.Bottom:
			PlaceAt(startPoint, DmlChartDataLabelRenderPosition.Bottom);
			break;
		default:
			PlaceAt(startPoint, DmlChartDataLabelRenderPosition.Right);
			break;
		}
	}

	private void PlaceForBar(BarChartRenderer bar)
	{
		bool isColumn = bar.ine() == BarDirection.Column;
		// Stacked and percent-stacked bars both count as stacked. Their default label goes to the
		// centre of the segment, and they skip the edge check below.
		bool isStacked = bar.inh() == Grouping.PercentStacked || bar.inh() == Grouping.Stacked;
		PointF anchor;
		DmlChartDataLabelRenderPosition position;
		switch (label.akke())
		{
		case DataLabelPosition.Center:
			anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			position = DmlChartDataLabelRenderPosition.Center;
			break;
		case DataLabelPosition.InsideBase:
			// InsideBase anchors at startPoint on the value axis and at the middle of the bar
			// across it, with the label facing inward.
			anchor = new PointF(isColumn ? (bounds.X + bounds.Width / 2f) : startPoint.X, isColumn ? startPoint.Y : (bounds.Y + bounds.Height / 2f));
			position = FlipForNegative(bounds, isColumn, isColumn ? DmlChartDataLabelRenderPosition.Top : DmlChartDataLabelRenderPosition.Right);
			break;
		case DataLabelPosition.InsideEnd:
			anchor = new PointF(isColumn ? (bounds.X + bounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (bounds.Y + bounds.Height / 2f));
			position = FlipForNegative(bounds, isColumn, isColumn ? DmlChartDataLabelRenderPosition.Bottom : DmlChartDataLabelRenderPosition.Left);
			break;
		default:
			// This default branch covers OutsideEnd and any other value not handled above.
			if (isStacked)
			{
				anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
				position = DmlChartDataLabelRenderPosition.Center;
			}
			else
			{
				anchor = new PointF(isColumn ? (bounds.X + bounds.Width / 2f) : endPoint.X, isColumn ? endPoint.Y : (bounds.Y + bounds.Height / 2f));
				position = FlipForNegative(bounds, isColumn, isColumn ? DmlChartDataLabelRenderPosition.Top : DmlChartDataLabelRenderPosition.Right);
			}
			break;
		}
		if (!isStacked)
		{
			if (isColumn)
			{
				// If the anchor lies within one label height of the bar's bottom, the label is
				// moved to the bottom edge. For a bottom at 300, an anchor at 290 and a label 14
				// high, 10 < 14 triggers the move.
				if (Math.Abs(bounds.Bottom - anchor.Y) < labelBounds.Height)
				{
					anchor = new PointF(anchor.X, bounds.Bottom);
					position = (bounds.Height < 0f) ? DmlChartDataLabelRenderPosition.Bottom : DmlChartDataLabelRenderPosition.Top;
				}
			}
			else if (Math.Abs(bounds.Left - anchor.X) < labelBounds.Width)
			{
				anchor = new PointF(bounds.Left, anchor.Y);
				position = (bounds.Width < 0f) ? DmlChartDataLabelRenderPosition.Left : DmlChartDataLabelRenderPosition.Right;
			}
		}
		PlaceAt(anchor, position);
	}

	private static DmlChartDataLabelRenderPosition FlipForNegative(RectangleF barBounds, bool isColumn, DmlChartDataLabelRenderPosition position)
	{
		// A bar with negative height (column) or negative width (horizontal) points the other way,
		// so facing sides are swapped. Center is returned unchanged.
		bool isNegative = isColumn ? (barBounds.Height < 0f) : (barBounds.Width < 0f);
		if (!isNegative)
		{
			return position;
		}
		switch (position)
		{
		case DmlChartDataLabelRenderPosition.Top:
			return DmlChartDataLabelRenderPosition.Bottom;
		case DmlChartDataLabelRenderPosition.Left:
			return DmlChartDataLabelRenderPosition.Right;
		case DmlChartDataLabelRenderPosition.Bottom:
			return DmlChartDataLabelRenderPosition.Top;
		case DmlChartDataLabelRenderPosition.Right:
			return DmlChartDataLabelRenderPosition.Left;
		default:
			return position;
		}
	}

	private void PlaceForBubble()
	{
		PointF anchor;
		DmlChartDataLabelRenderPosition position;
		// Each named side anchors at the middle of that edge of the bubble bounds. Any other value
		// centres the label on the bubble.
		switch (label.akke())
		{
		case DataLabelPosition.Top:
			anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
			position = DmlChartDataLabelRenderPosition.Top;
			break;
		case DataLabelPosition.Left:
			anchor = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
			position = DmlChartDataLabelRenderPosition.Left;
			break;
		case DataLabelPosition.Bottom:
			anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Bottom);
			position = DmlChartDataLabelRenderPosition.Bottom;
			break;
		case DataLabelPosition.Right:
			anchor = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
			position = DmlChartDataLabelRenderPosition.Right;
			break;
		default:
			anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			position = DmlChartDataLabelRenderPosition.Center;
			break;
		}
		PlaceAt(anchor, position);
	}

	private void PlaceForPie(ChartGroup group)
	{
		bool isDoughnut = group.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
		PointF anchor;
		if (label.akkh() != null)
		{
			// With an akkh value set, a doughnut label goes to the middle of the two anchor points
			// and any other pie label goes outside the slice, whatever akke says.
			anchor = isDoughnut ? MidAnchor() : OutsideEndPoint();
		}
		else
		{
			// Doughnuts always use the middle of the two anchor points. Pies follow akke, and
			// anything other than Center, InsideEnd and OutsideEnd uses the best fit.
			DataLabelPosition position = isDoughnut ? DataLabelPosition.Center : label.akke();
			switch (position)
			{
			case DataLabelPosition.Center:
				anchor = MidAnchor();
				break;
			case DataLabelPosition.InsideEnd:
				anchor = InsideEndPoint();
				break;
			case DataLabelPosition.OutsideEnd:
				anchor = OutsideEndPoint();
				break;
			default:
				anchor = BestFitPoint();
				break;
			}
		}
		// Every anchor chosen above is the label's centre.
		PlaceAt(anchor, DmlChartDataLabelRenderPosition.Center);
	}

	internal void LayoutLeaderLine(SizeF size)
	{
		// Returns early only when the label is not visible and either akkh is null or akks() is
		// false.
		if ((label.akkh() == null || !label.akks()) && !IsVisible)
		{
			return;
		}
		// Clamps the label first, so the line is measured from its final position.
		PlaceWithinBounds();
		ArcGeometry arc = new ArcGeometry(bounds, 0.0, MidAngleValue);
		PointF arcPoint = arc.amhg();
		float top = labelBounds.Top + ChartMath.aifg(label.akkp(), Element, false);
		float gap = Element.agsq().odj / 2f;
		PointF leftPoint = new PointF(labelBounds.Left - gap, top);
		PointF rightPoint = new PointF(labelBounds.Right + gap, top);
		float leftDistance = PointMath.siw(arcPoint, leftPoint);
		float rightDistance = PointMath.siw(arcPoint, rightPoint);
		// Attaches the line to whichever side point is nearer to the slice's edge point. Each side
		// point is half of odj outside the label.
		bool useLeft = leftDistance < rightDistance;
		float x = useLeft ? leftPoint.X : rightPoint.X;
		// On the left the elbow is a further gap outward and the end a gap inward. On the right
		// both are mirrored.
		PointF elbow = new PointF(x + (useLeft ? (0f - gap) : gap), leftPoint.Y);
		PointF end = new PointF(x + (useLeft ? gap : (0f - gap)), leftPoint.Y);
		// If the arc point, elbow and end form an angle under 90 at the elbow, a straight line is
		// drawn to the nearer of the label's top and bottom midpoints instead of the bent line.
		if (IsSharpAngle(arcPoint, elbow, end))
		{
			PointF topPoint = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
			PointF bottomPoint = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
			float topDistance = PointMath.siw(arcPoint, topPoint);
			float bottomDistance = PointMath.siw(arcPoint, bottomPoint);
			PointF target = (topDistance > bottomDistance) ? bottomPoint : topPoint;
			DrawLeaderLine(arc, arcPoint, target);
		}
		else
		{
			DrawLeaderLine(arc, arcPoint, elbow, end);
		}
	}

	private void DrawLeaderLine(ArcGeometry arc, params PointF[] points)
	{
		if (points.Length < 2)
		{
			return;
		}
		// Lines whose first segment makes more than 90 with the direction to the arc start point
		// are not drawn.
		double angle = AngleBetween(arc, points[0], points[1]);
		if (angle > 90.0)
		{
			return;
		}
		Annotation line = Annotation.igr(points, false);
		ChartMath.aifh(line, label.akkr(), (Brush2)null, (ChartStyleFactory)Element.agsq().oex(), label.akkg());
		// Added to the same group that ApplyLayout attaches the label node to.
		Element.agsp().igi((ChartComponent)line);
	}

	private static bool IsSharpAngle(PointF first, PointF vertex, PointF last)
	{
		// The difference of the two directions seen from the vertex is passed through
		// AngleMath.aixt, then aixu.
		double angle = Math.Atan2(first.Y - vertex.Y, first.X - vertex.X) - Math.Atan2(last.Y - vertex.Y, last.X - vertex.X);
		angle = AngleMath.aixu(AngleMath.aixt(angle));
		if (angle > 180.0)
		{
			// Values above 180 become 360 minus the value, so 270 becomes 90, which is not under
			// 90 and gives false.
			angle = 360.0 - angle;
		}
		return angle < 90.0;
	}

	private static double AngleBetween(ArcGeometry arc, PointF first, PointF second)
	{
		PointF arcStart = arc.amhm();
		double arcAngle = Math.Atan2(arcStart.Y - first.Y, arc.amhm().X - first.X);
		double lineAngle = Math.Atan2(first.Y - second.Y, first.X - second.X);
		// Folds the value into 0 to 180. For 300 it gives 180 - 120 = 60.
		return 180.0 - Math.Abs(180.0 - AngleMath.aixt(Math.Abs(arcAngle - lineAngle)));
	}

	private PointF MidAnchor()
	{
		return new PointF((startPoint.X + endPoint.X) / 2f, (startPoint.Y + endPoint.Y) / 2f);
	}

	private PointF InsideEndPoint()
	{
		// Shrinks the bounds by half the label size on each side, so a label centred on the point
		// stays inside. For bounds (0,0,200,200) and a 40x20 label, the result is (20,10,160,180).
		RectangleF inner = new RectangleF(bounds.X + labelBounds.Width / 2f, bounds.Y + labelBounds.Height / 2f, bounds.Width - labelBounds.Width, bounds.Height - labelBounds.Height);
		ArcGeometry arc = new ArcGeometry(inner, 0.0, MidAngleValue);
		return arc.amhg();
	}

	private PointF OutsideEndPoint()
	{
		// Grows the bounds by LabelPadding on every side before the mid-angle point is taken.
		RectangleF outer = new RectangleF(bounds.X - LabelPadding, bounds.Y - LabelPadding, bounds.Width + 2f * LabelPadding, bounds.Height + 2f * LabelPadding);
		ArcGeometry arc = new ArcGeometry(outer, 0.0, MidAngleValue);
		PointF point = arc.amhg();
		double angle = AngleMath.aixu(MidAngleValue + 90.0);
		float dx = 0f;
		float dy = 0f;
		// At exactly 0 or 180 there is no horizontal shift, and at exactly 90 or 270 there is no
		// vertical shift. For 45 the shift is half the width to the right and half the height up.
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
		return new PointF(point.X + dx, point.Y + dy);
	}

	private PointF BestFitPoint()
	{
		PointF bestPoint;
		PointF fallbackPoint;
		if (!IntersectionTool.amon(this, out bestPoint, out fallbackPoint))
		{
			hasFallbackAnchor = true;
			return fallbackPoint;
		}
		return bestPoint;
	}

	private void PlaceAt(PointF anchor, DmlChartDataLabelRenderPosition position)
	{
		Matrix2 offset = ComputeLabelOffset(anchor, position);
		// Composes onto the existing parent matrix and moves labelBounds the same way. Unlike
		// ApplyOffset, it does not check labelNode or create a parent first.
		labelNode.Parent.aknz(offset);
		labelBounds = offset.aknx(labelBounds);
	}

	internal bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	internal float LabelPadding
	{
		get
		{
			// With odj 8, the padding is 12.
			return 1.5f * Element.agsq().odj;
		}
	}

	internal float HalfWidth
	{
		get
		{
			return bounds.Width / 2f;
		}
	}

	internal float HalfHeight
	{
		get
		{
			return bounds.Height / 2f;
		}
	}

	internal PointF Center
	{
		get
		{
			return PointMath.siw(bounds);
		}
	}

	internal RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal RectangleF LabelBounds
	{
		get
		{
			return labelBounds;
		}
	}

	internal double StartAngleValue
	{
		get
		{
			return startAngle;
		}
	}

	internal double SweepAngleValue
	{
		get
		{
			return sweepAngle;
		}
	}

	internal double MidAngleValue
	{
		get
		{
			if (double.IsNaN(midAngle))
			{
				// Computed from the start angle, the sweep and the current bounds on first read,
				// then reused.
				midAngle = LabelPlacer.ile(startAngle, sweepAngle, bounds);
			}
			return midAngle;
		}
	}

	internal bool HasFallbackAnchor
	{
		get
		{
			return hasFallbackAnchor;
		}
	}

	private ChartElement Element
	{
		get
		{
			return host.aoco();
		}
	}
}
