/// <summary>
/// Draws a pie-of-pie or bar-of-pie chart. The render override splits the points into a primary set
/// and a secondary set, and appends the secondary total to the primary set as one extra slice. It
/// then lays out two plot rectangles side by side and draws the primary pie. The secondary set is
/// drawn as a pie or a stacked bar, depending on IsPie, and two connector lines are added last. The
/// start angle is half the last primary sweep, and DrawConnectors treats the arc from -angle to
/// +angle as that last slice.
/// </summary>
internal class PieOfPieRenderer : ChartRendererBase
{
	private PieOfPieChart chart;

	public PieOfPieRenderer(ChartGroup group)
		: base(group)
	{
		chart = (PieOfPieChart)(object)group;
	}

	/// <summary>
	/// SplitPoints must run first, because ComputeStartAngle relies on the combined slice being the
	/// last primary point; the same angle then feeds the secondary pie and the connectors.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(ChartAxis axis, ChartElement element)
	{
		AxisLabel[] points = ycn().apti().asma();
		AxisLabel[] primaryPoints;
		AxisLabel[] secondaryPoints;
		SplitPoints(points, out primaryPoints, out secondaryPoints);
		AreaRenderer area = (AreaRenderer)(object)axis;
		System.Drawing.RectangleF primaryBounds;
		System.Drawing.RectangleF secondaryBounds;
		ComputePlotBounds(area, out primaryBounds, out secondaryBounds);
		LabelPlacer labelPlacer = new LabelPlacer(ycn(), element);
		double angle = ComputeStartAngle(primaryPoints, primaryBounds);
		DrawPieSlices(primaryPoints, primaryBounds, angle, area, labelPlacer);
		if (IsPie)
		{
			DrawPieSlices(secondaryPoints, secondaryBounds, angle, area, labelPlacer);
		}
		else
		{
			DrawBar(secondaryPoints, secondaryBounds, element);
		}
		DrawConnectors(angle, primaryBounds, secondaryBounds, element);
	}

	private void DrawConnectors(double angle, System.Drawing.RectangleF primaryBounds, System.Drawing.RectangleF secondaryBounds, ChartElement element)
	{
		System.Drawing.PointF fromTop;
		System.Drawing.PointF fromBottom;
		System.Drawing.PointF toTop;
		System.Drawing.PointF toBottom;
		// Below 90 the combined slice spans less than 180 degrees, so the lines start at the two
		// ends of its arc, which runs from -angle over 2*angle degrees.
		if (angle < 90.0)
		{
			ArcGeometry arc = new ArcGeometry(primaryBounds, 0.0 - angle, 2.0 * angle);
			fromTop = arc.amhn();
			fromBottom = arc.amhg();
			if (IsPie)
			{
				ComputeTangentPoints(secondaryBounds, fromTop, fromBottom, out toTop, out toBottom);
			}
			else
			{
				toTop = new System.Drawing.PointF(secondaryBounds.Left, secondaryBounds.Top);
				toBottom = new System.Drawing.PointF(secondaryBounds.Left, secondaryBounds.Bottom);
			}
		}
		else if (IsPie)
		{
			System.Drawing.RectangleF larger;
			System.Drawing.RectangleF smaller;
			if (primaryBounds.Height > secondaryBounds.Height)
			{
				larger = primaryBounds;
				smaller = secondaryBounds;
			}
			else
			{
				larger = secondaryBounds;
				smaller = primaryBounds;
			}
			fromTop = new System.Drawing.PointF((smaller.Left + smaller.Right) / 2f, smaller.Top);
			fromBottom = new System.Drawing.PointF((smaller.Left + smaller.Right) / 2f, smaller.Bottom);
			ComputeTangentPoints(larger, fromTop, fromBottom, out toTop, out toBottom);
		}
		else
		{
			fromTop = new System.Drawing.PointF(secondaryBounds.Left, secondaryBounds.Top);
			fromBottom = new System.Drawing.PointF(secondaryBounds.Left, secondaryBounds.Bottom);
			// The bar's left corners meet tangent points on the primary circle only when it is
			// taller than the bar; otherwise they meet the top and bottom of its vertical center
			// line.
			if (primaryBounds.Height > secondaryBounds.Height)
			{
				ComputeTangentPoints(primaryBounds, fromTop, fromBottom, out toTop, out toBottom);
			}
			else
			{
				toTop = new System.Drawing.PointF((primaryBounds.Left + primaryBounds.Right) / 2f, primaryBounds.Top);
				toBottom = new System.Drawing.PointF((primaryBounds.Left + primaryBounds.Right) / 2f, primaryBounds.Bottom);
			}
		}
		DrawConnectorLine(fromTop, toTop, element);
		DrawConnectorLine(fromBottom, toBottom, element);
	}

	/// <summary>
	/// Each tangent length is sqrt(d² − r²), and the touch point is where a circle of that length
	/// around the external point crosses the target circle. The radius is taken as half the bounds
	/// width, and the length measured from top is reused for bottom.
	/// </summary>
	private static void ComputeTangentPoints(System.Drawing.RectangleF circleBounds, System.Drawing.PointF top, System.Drawing.PointF bottom, out System.Drawing.PointF topTangent, out System.Drawing.PointF bottomTangent)
	{
		System.Drawing.PointF center = new System.Drawing.PointF((circleBounds.Left + circleBounds.Right) / 2f, (circleBounds.Top + circleBounds.Bottom) / 2f);
		double distance = System.Math.Sqrt(System.Math.Pow(top.X - center.X, 2.0) + System.Math.Pow(top.Y - center.Y, 2.0));
		double tangentLength = System.Math.Sqrt(System.Math.Pow(distance, 2.0) - System.Math.Pow(circleBounds.Width / 2f, 2.0));
		System.Drawing.PointF[] topPoints = IntersectCircles(top, tangentLength, center, (double)circleBounds.Width / 2.0);
		System.Drawing.PointF[] bottomPoints = IntersectCircles(bottom, tangentLength, center, (double)circleBounds.Width / 2.0);
		// Y grows downward in System.Drawing, so the smaller Y is the upper touch point and the
		// larger Y is the lower one.
		topTangent = ((topPoints[0].Y < topPoints[1].Y) ? topPoints[0] : topPoints[1]);
		bottomTangent = ((bottomPoints[0].Y > bottomPoints[1].Y) ? bottomPoints[0] : bottomPoints[1]);
	}

	private void DrawConnectorLine(System.Drawing.PointF start, System.Drawing.PointF end, ChartElement element)
	{
		Annotation line = Annotation.__n5ef6fdf32513aa7cd11f72be(start, end);
		ChartMath.aifh(line, chart.lhh(), null, element.agsq().oex(), 0);
		element.agsp().igi(line);
	}

	/// <summary>
	/// For a pie with size 100, lhd() 75 and lhc() 100, secondSize is 75, gap is 100 and totalWidth
	/// is 450. In a 360-wide area scale is 0.8, giving size 80, secondSize 60 and totalWidth 360,
	/// so the centers land at Left+80 and Left+300.
	/// </summary>
	private void ComputePlotBounds(AreaRenderer area, out System.Drawing.RectangleF primaryBounds, out System.Drawing.RectangleF secondaryBounds)
	{
		float size = base.__n5feceb66ffc86f38d952786c(area.akim());
		float secondSize = size * (chart.lhd() / 100f);
		float gap = size * (chart.lhc() / 100f);
		if (!IsPie)
		{
			secondSize /= 2f;
		}
		float totalWidth = size * 2f + secondSize * 2f + gap;
		float scale = area.__n4a44dc15364204a80fe80e90().Width / totalWidth;
		if (!IsPie)
		{
			System.Drawing.RectangleF r = area.__n4a44dc15364204a80fe80e90();
			// A bar is also capped by height, so that four times its halved size fits the area's
			// height.
			scale = System.Math.Min(scale, r.Height / (secondSize * 4f));
		}
		// Scaling only ever shrinks the plots. gap is not rescaled, but nothing reads it after
		// totalWidth is set.
		if (scale < 1f)
		{
			size *= scale;
			secondSize *= scale;
			totalWidth *= scale;
		}
		System.Drawing.PointF center = area.__n73475cb40a568e8da8a045ce();
		float secondWidth = IsPie ? secondSize : secondSize * 2f;
		System.Drawing.PointF primaryCenter = new System.Drawing.PointF(area.__n4a44dc15364204a80fe80e90().Left + (area.__n4a44dc15364204a80fe80e90().Width - totalWidth) / 2f + size, center.Y);
		System.Drawing.PointF secondaryCenter = new System.Drawing.PointF(area.__n4a44dc15364204a80fe80e90().Left + (area.__n4a44dc15364204a80fe80e90().Width + totalWidth) / 2f - secondWidth, center.Y);
		primaryBounds = ChartRendererBase.yck(primaryCenter, size, size);
		secondaryBounds = ChartRendererBase.yck(secondaryCenter, secondWidth, secondSize);
	}

	/// <summary>
	/// The first pass counts the points that go to the second plot, so both arrays can be sized;
	/// the second pass fills them in their original order. For example, five points with the last
	/// two split off give four primary entries (three points plus the combined slice) and two
	/// secondary entries.
	/// </summary>
	private void SplitPoints(AxisLabel[] points, out AxisLabel[] primaryPoints, out AxisLabel[] secondaryPoints)
	{
		float total = Sum(points);
		int splitCount = 0;
		for (int i = 0; i < points.Length; i++)
		{
			if (IsInSecondPlot(points, i, total))
			{
				splitCount++;
			}
		}
		if (splitCount != 0)
		{
			primaryPoints = new AxisLabel[points.Length - splitCount + 1];
			secondaryPoints = new AxisLabel[splitCount];
		}
		else
		{
			primaryPoints = new AxisLabel[points.Length];
			// With nothing split off, the secondary array still gets one zero-valued point, so it
			// is never empty.
			secondaryPoints = new AxisLabel[1];
		}
		int primaryIndex = 0;
		int secondaryIndex = 0;
		for (int j = 0; j < points.Length; j++)
		{
			if (IsInSecondPlot(points, j, total))
			{
				secondaryPoints[secondaryIndex] = points[j];
				secondaryIndex++;
			}
			else
			{
				primaryPoints[primaryIndex] = points[j];
				primaryIndex++;
			}
		}
		if (splitCount != 0)
		{
			primaryPoints[primaryPoints.Length - 1] = new ChartPointValue(points.Length, Sum(secondaryPoints), null);
		}
		else
		{
			secondaryPoints[0] = new ChartPointValue(points.Length, 0.0, null);
		}
	}

	/// <summary>
	/// SplitPoints calls this twice for each point, so both passes must give the same answers for
	/// the counts to match the fills.
	/// </summary>
	private bool IsInSecondPlot(AxisLabel[] points, int index, float total)
	{
		switch (chart.lhe())
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Custom:
			return PointTransform.aavt(chart.lhg(), points[index].waf());
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Percentage:
			// A value of 5 out of a total of 200 is 2.5 percent, so it goes to the second plot
			// when lhf() is above 2.5.
			return points[index].wai() / total * 100f < chart.lhf();
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Value:
			return points[index].wai() < chart.lhf();
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Auto:
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.SplitType.Position:
		default:
			if (double.IsNaN(chart.lhf()))
			{
				chart.__n5feceb66ffc86f38d952786c(2.0);
			}
			// This takes the last (int)lhf() points: with six points and a count of 2, indices 4
			// and 5 go to the second plot.
			return index >= points.Length - (int)chart.lhf();
		}
	}

	/// <summary>
	/// Slices are drawn back to back, with angle moving on by each sweep. Each slice's style is
	/// looked up by the point's waf() value rather than its array position.
	/// </summary>
	private void DrawPieSlices(AxisLabel[] points, System.Drawing.RectangleF bounds, double startAngle, AreaRenderer area, LabelPlacer labelPlacer)
	{
		float radius = bounds.Width / 2f;
		float total = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			total += points[i].wai();
		}
		double angle = startAngle;
		double[] sweeps = ChartRendererBase.__n5feceb66ffc86f38d952786c(angle, points, total, bounds);
		for (int j = 0; j < sweeps.Length; j++)
		{
			int index = points[j].waf();
			ChartStyleSet style = ycn().aptr().raj(index);
			Matrix2 transform = ChartRendererBase.__n5feceb66ffc86f38d952786c(angle, sweeps[j], radius, radius, style.ydc(), area);
			System.Drawing.RectangleF sliceBounds = transform.aknx(bounds);
			if (!AngleMath.aixr(sweeps[j]))
			{
				labelPlacer.ile(angle, sweeps[j], sliceBounds, System.Drawing.RectangleF.Empty, index);
			}
			DataLabelLayout layout = DataLabelLayout.CreateForArc(lgu(), index, ycn(), sliceBounds, bounds, angle, sweeps[j]);
			base.__n5feceb66ffc86f38d952786c(layout);
			angle += sweeps[j];
		}
	}

	/// <summary>
	/// Stacks the segments from the top, with heights in proportion to the values. For bounds
	/// height 120 and values 10, 20 and 30, the total is 60 and scale is 2, so the segments are 20,
	/// 40 and 60 tall.
	/// </summary>
	private void DrawBar(AxisLabel[] points, System.Drawing.RectangleF bounds, ChartElement element)
	{
		float total = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			total += points[i].wai();
		}
		float[] heights = new float[points.Length];
		float scale = bounds.Height / total;
		for (int j = 0; j < points.Length; j++)
		{
			heights[j] = points[j].wai() * scale;
		}
		float top = bounds.Top;
		for (int k = 0; k < heights.Length; k++)
		{
			int index = points[k].waf();
			ChartStyleSet style = ycn().aptr().raj(index);
			System.Drawing.RectangleF rectangle = System.Drawing.RectangleF.FromLTRB(bounds.Left, top, bounds.Right, top + heights[k]);
			Annotation segment = Annotation.igt(rectangle);
			ChartMath.aifh(segment, style, element.agsq().oep(), index);
			element.agsp().igi(segment);
			top += heights[k];
		}
	}

	private static float Sum(AxisLabel[] points)
	{
		float total = 0f;
		foreach (AxisLabel point in points)
		{
			total += point.wai();
		}
		return total;
	}

	/// <summary>
	/// The sweeps are computed from angle 0, and half of the last one is returned. For a last sweep
	/// of 60 the pie starts at 30, so over a full turn the last slice covers -30 to 30.
	/// </summary>
	private static double ComputeStartAngle(AxisLabel[] points, System.Drawing.RectangleF bounds)
	{
		float total = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			total += points[i].wai();
		}
		double[] sweeps = ChartRendererBase.__n5feceb66ffc86f38d952786c(0.0, points, total, bounds);
		return sweeps[sweeps.Length - 1] / 2.0;
	}

	/// <summary>
	/// Returns no points when the circles are too far apart or one lies inside the other. For
	/// radius 4 at (5,0) and radius 3 at (0,0), along is 3.2 and height is 2.4, which gives
	/// (1.8,-2.4) and (1.8,2.4).
	/// </summary>
	private static System.Drawing.PointF[] IntersectCircles(System.Drawing.PointF center1, double radius1, System.Drawing.PointF center2, double radius2)
	{
		double dx = center2.X - center1.X;
		double dy = center2.Y - center1.Y;
		double distance = System.Math.Sqrt(dy * dy + dx * dx);
		if (distance > radius1 + radius2)
		{
			return new System.Drawing.PointF[0];
		}
		if (distance < System.Math.Abs(radius1 - radius2))
		{
			return new System.Drawing.PointF[0];
		}
		double along = (radius1 * radius1 - radius2 * radius2 + distance * distance) / (2.0 * distance);
		double baseX = center1.X + dx * along / distance;
		double baseY = center1.Y + dy * along / distance;
		double height = System.Math.Sqrt(radius1 * radius1 - along * along);
		double offsetX = (0.0 - dy) * (height / distance);
		double offsetY = dx * (height / distance);
		return new System.Drawing.PointF[2]
		{
			new System.Drawing.PointF((float)(baseX + offsetX), (float)(baseY + offsetY)),
			new System.Drawing.PointF((float)(baseX - offsetX), (float)(baseY - offsetY))
		};
	}

	private bool IsPie
	{
		get
		{
			return chart.lhb() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.OfPieType.Pie;
		}
	}
}
