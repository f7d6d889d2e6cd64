/*
 * Builds the shapes of one chart slice and adds them to the context's current state: DrawSegment
 * makes it flat and DrawArcSlices extrudes it. DrawArcSlices splits the arc at 90-degree
 * boundaries and inserts a wall pair per part at indexes from NextWallIndex. It then appends outer
 * faces for parts starting in [0, 180), and finally the cap. The wall counters live on the
 * instance and carry over between calls. The static helpers sum small triangle areas along an arc
 * to find the angle that halves it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal sealed class GeometryUtil
{
	private readonly ChartSeries series;

	private readonly ChartContext context;

	/// <summary>
	/// Read together with backWallCount and wallCount to choose where the next wall pair is
	/// inserted.
	/// </summary>
	private int frontWallCount;

	private int backWallCount;

	private int wallCount;

	internal GeometryUtil(ChartSeries series, ChartContext context)
	{
		this.series = series;
		this.context = context;
	}

	/// <summary>
	/// With non-empty inner bounds the outline runs along the outer arc, across to the inner arc
	/// traced backwards, and back to the start, giving a ring segment. With empty inner bounds it
	/// closes through the outer arc's corner point instead.
	/// </summary>
	internal void DrawSegment(double startAngle, double sweepAngle, RectangleF outerBounds, RectangleF innerBounds, int pointIndex)
	{
		LineShape shape = new LineShape();
		PdfPath2 path = new PdfPath2();
		ArcBezierBuilder outerArc = new ArcBezierBuilder(outerBounds, startAngle, sweepAngle);
		path.AddSegments(outerArc);
		if (!innerBounds.IsEmpty)
		{
			// The negated sweep reverses the inner arc: start 30 with sweep 60 runs it from 90
			// back to 30, so the outline stays continuous.
			ArcBezierBuilder innerArc = new ArcBezierBuilder(innerBounds, startAngle + sweepAngle, 0.0 - sweepAngle);
			path.AddLine(outerArc.EndPoint(), innerArc.StartPoint());
			path.AddSegments(innerArc);
			path.AddLine(innerArc.EndPoint(), outerArc.StartPoint());
		}
		else
		{
			path.AddPolyline(new PointF[3]
			{
				outerArc.EndPoint(),
				outerArc.CornerPoint(),
				outerArc.StartPoint()
			});
		}
		path.SetClosed(true);
		shape.AddChild(path);
		ChartFormatHelper.RenderChartElement(shape, series.GetDataPoints().GetDataPoint(pointIndex), PrimaryStyle, pointIndex);
		context.CurrentState().AddChild(shape);
	}

	/// <summary>
	/// The bottom is the top shifted down by depth. Walls are inserted inside the loop, then the
	/// outer faces and finally the cap are appended.
	/// </summary>
	internal void DrawArcSlices(float depth, double startAngle, double sweepAngle, RectangleF bounds, int pointIndex)
	{
		AngleRange2 range = new AngleRange2(startAngle, sweepAngle);
		AngleRange2[] parts = SplitByQuadrant(range);
		TransformMatrix2 offset = new TransformMatrix2();
		offset.Translate(0f, depth);
		ArcBezierBuilder[] topArcs = new ArcBezierBuilder[parts.Length];
		// NaN marks that no front run has begun; DrawOuterFace draws nothing for a NaN start.
		double frontStart = double.NaN;
		double frontSweep = 0.0;
		// A front part that follows a back part, after the first front run, starts a second face.
		double wrapStart = double.NaN;
		double wrapSweep = 0.0;
		bool previousFront = false;
		for (int i = 0; i < parts.Length; i++)
		{
			AngleRange2 part = parts[i];
			// Parts starting outside [0, 180) use a vertically inset ellipse, and the bottom arc
			// is that inset shifted by depth.
			RectangleF topBounds = InsetForAngle(bounds, part.StartAngle);
			RectangleF bottomBounds = offset.TransformRectangle(topBounds);
			ArcBezierBuilder topArc = new ArcBezierBuilder(topBounds, part.StartAngle, part.SweepAngle);
			ArcBezierBuilder bottomArc = new ArcBezierBuilder(bottomBounds, part.StartAngle + part.SweepAngle, 0.0 - part.SweepAngle);
			DrawWalls(part, topArc, bottomArc, pointIndex);
			// Example: start 100, sweep 300 splits into (100,80), (180,90), (270,90), (0,40). The
			// first part opens the front run 100..180. (0,40) follows back parts, so it opens the
			// wrap run instead.
			if (part.StartAngle >= 0.0 && part.StartAngle < 180.0)
			{
				if (!double.IsNaN(wrapStart) || (!double.IsNaN(frontStart) && !previousFront && !MathUtil2.IsZero(part.SweepAngle)))
				{
					wrapSweep += part.SweepAngle;
					if (double.IsNaN(wrapStart))
					{
						wrapStart = part.StartAngle;
					}
				}
				else
				{
					frontSweep += part.SweepAngle;
					if (double.IsNaN(frontStart))
					{
						frontStart = part.StartAngle;
					}
				}
			}
			previousFront = part.StartAngle >= 0.0 && part.StartAngle < 180.0;
			topArcs[i] = topArc;
		}
		DrawOuterFace(bounds, offset, pointIndex, frontStart, frontSweep);
		DrawOuterFace(bounds, offset, pointIndex, wrapStart, wrapSweep);
		DrawCap(topArcs, pointIndex);
	}

	/// <summary>
	/// Each wall joins one edge of the top arc through both arcs' corner points to the matching
	/// bottom edge, shaded 50 for the start and 75 for the end. Parts starting in [90, 270) put the
	/// end wall first.
	/// </summary>
	private void DrawWalls(AngleRange2 range, ArcBezierBuilder topArc, ArcBezierBuilder bottomArc, int pointIndex)
	{
		LineShape[] walls = new LineShape[2];
		PointF[] startPoints = new PointF[4]
		{
			topArc.StartPoint(),
			topArc.CornerPoint(),
			bottomArc.CornerPoint(),
			bottomArc.EndPoint()
		};
		LineShape startWall = CreateWall(startPoints, pointIndex, 50f);
		PointF[] endPoints = new PointF[4]
		{
			topArc.EndPoint(),
			topArc.CornerPoint(),
			bottomArc.CornerPoint(),
			bottomArc.StartPoint()
		};
		LineShape endWall = CreateWall(endPoints, pointIndex, 75f);
		if (range.StartAngle >= 90.0 && range.StartAngle < 270.0)
		{
			walls[0] = endWall;
			walls[1] = startWall;
		}
		else
		{
			walls[0] = startWall;
			walls[1] = endWall;
		}
		// Zero-sweep parts, such as the one produced when the end lands exactly on a 90-degree
		// boundary, are neither inserted nor counted.
		if (MathUtil2.IsZero(range.SweepAngle))
		{
			return;
		}
		int index = NextWallIndex(range);
		context.CurrentState().InsertChildren(index, walls);
	}

	/// <summary>
	/// Trace from zero counters: a part at 300 gets index 0 and wallCount becomes 2. A part at 0
	/// gets 2, with front 2 and wallCount 4. A part at 90 gets 4 - (2 + 0) = 2, with back 2 and
	/// wallCount 6.
	/// </summary>
	private int NextWallIndex(AngleRange2 range)
	{
		int result = 0;
		if (range.StartAngle >= -90.0 && range.StartAngle < 90.0)
		{
			result = wallCount;
			frontWallCount += 2;
		}
		else if (range.StartAngle >= 90.0 && range.StartAngle < 270.0)
		{
			result = wallCount - (frontWallCount + backWallCount);
			backWallCount += 2;
		}
		else if (range.StartAngle >= 270.0)
		{
			result = wallCount - frontWallCount;
		}
		wallCount += 2;
		return result;
	}

	private LineShape CreateWall(PointF[] points, int pointIndex, float shade)
	{
		LineShape shape = LineShape.FromPoints(points, true);
		ChartFormatHelper.RenderChartElement(shape, series.GetDataPoints().GetDataPoint(pointIndex), SecondaryStyle, pointIndex);
		// The styled fill is replaced by ArcPresenter.WithDuration of that fill and the shade
		// value.
		shape.SetFill(ArcPresenter.WithDuration(shape.GetFill(), shade));
		ChartFormatHelper.ConfigureLineJoin(shape);
		return shape;
	}

	private void DrawOuterFace(RectangleF bounds, TransformMatrix2 offset, int pointIndex, double startAngle, double sweepAngle)
	{
		if (!double.IsNaN(startAngle))
		{
			// Full bounds are used because every run starts in [0, 180), where InsetForAngle
			// applies no inset.
			RectangleF topBounds = bounds;
			RectangleF bottomBounds = offset.TransformRectangle(topBounds);
			LineShape shape = CreateOuterFace(topBounds, bottomBounds, startAngle, sweepAngle);
			ChartFormatHelper.RenderChartElement(shape, series.GetDataPoints().GetDataPoint(pointIndex), SecondaryStyle, pointIndex);
			shape.SetFill(ArcPresenter.ScaleBoundsDown(shape.GetFill(), true, RectangleF.Union(topBounds, bottomBounds)));
			context.CurrentState().AddChild(shape);
		}
	}

	private static LineShape CreateOuterFace(RectangleF topBounds, RectangleF bottomBounds, double startAngle, double sweepAngle)
	{
		ArcBezierBuilder topArc = new ArcBezierBuilder(topBounds, startAngle, sweepAngle);
		ArcBezierBuilder bottomArc = new ArcBezierBuilder(bottomBounds, startAngle + sweepAngle, 0.0 - sweepAngle);
		LineShape shape = new LineShape();
		PdfPath2 path = new PdfPath2();
		path.AddSegments(topArc);
		path.AddLine(topArc.EndPoint(), bottomArc.StartPoint());
		path.AddSegments(bottomArc);
		path.AddLine(bottomArc.EndPoint(), topArc.StartPoint());
		path.SetClosed(true);
		shape.AddChild(path);
		return shape;
	}

	/// <summary>
	/// SplitByQuadrant always returns at least one part, so arcs[0] exists. The bevel join is set
	/// after ConfigureLineJoin, so it is the last join applied here.
	/// </summary>
	private void DrawCap(ArcBezierBuilder[] arcs, int pointIndex)
	{
		LineShape shape = new LineShape();
		PdfPath2 path = new PdfPath2();
		path.SetClosed(true);
		shape.AddChild(path);
		for (int i = 0; i < arcs.Length; i++)
		{
			ArcBezierBuilder arc = arcs[i];
			path.AddSegments(arc);
		}
		path.AddPolyline(new PointF[3]
		{
			arcs[arcs.Length - 1].EndPoint(),
			arcs[0].CornerPoint(),
			arcs[0].StartPoint()
		});
		ChartFormatHelper.RenderChartElement(shape, series.GetDataPoints().GetDataPoint(pointIndex), SecondaryStyle, pointIndex);
		ChartFormatHelper.ConfigureLineJoin(shape);
		shape.GetLine().SetLineJoin(LineJoin.Bevel);
		context.CurrentState().AddChild(shape);
	}

	/// <summary>
	/// The start is taken modulo 360, keeping its sign, and the sweep is cut at each multiple of
	/// 90. Example: start 300, sweep 270 gives end 570, quadrants 3 to 6, and parts (300,60),
	/// (0,90), (90,90), (180,30).
	/// </summary>
	private static AngleRange2[] SplitByQuadrant(AngleRange2 range)
	{
		double start = range.StartAngle % 360.0;
		double end = start + range.SweepAngle;
		int firstQuadrant = (int)Math.Floor(start / 90.0);
		int lastQuadrant = (int)Math.Floor(end / 90.0);
		if (firstQuadrant != lastQuadrant)
		{
			AngleRange2[] parts = new AngleRange2[lastQuadrant - firstQuadrant + 1];
			double partStart = start;
			int quadrant = firstQuadrant;
			while (quadrant <= lastQuadrant)
			{
				double partEnd = (quadrant + 1) * 90;
				if (partEnd > end)
				{
					partEnd = end;
				}
				// partStart is wrapped while partEnd is not, and the modulo corrects the sweep: in
				// the example 450 - 0 = 450 becomes 90.
				parts[quadrant - firstQuadrant] = new AngleRange2(partStart, (partEnd - partStart) % 360.0);
				partStart = partEnd % 360.0;
				quadrant++;
			}
			return parts;
		}
		return new AngleRange2[1]
		{
			new AngleRange2(start, range.SweepAngle)
		};
	}

	/// <summary>
	/// Example: width 200, height 100 gives inset (1 - 0.5) * 100 / 6 ≈ 8.33, so y moves down 8.33
	/// and height becomes 83.33. Equal sides give inset 0.
	/// </summary>
	internal static RectangleF InsetForAngle(RectangleF bounds, double angle)
	{
		if (angle < 0.0 || angle >= 180.0)
		{
			float inset = (1f - bounds.Height / bounds.Width) * bounds.Height / 6f;
			return new RectangleF(bounds.X, bounds.Y + inset, bounds.Width, bounds.Height - inset * 2f);
		}
		return bounds;
	}

	/// <summary>
	/// Entry i is the Heron's-formula area of the triangle through the start, end and corner points
	/// of the 1-degree arc at startAngle + i.
	/// </summary>
	internal static double[] ComputeTriangleAreas(double startAngle, RectangleF bounds)
	{
		double[] array = new double[360];
		double angle = startAngle;
		for (int i = 0; i < 360; i++)
		{
			ArcBezierBuilder arc = new ArcBezierBuilder(bounds, angle, 1.0);
			PointF start = arc.StartPoint();
			PointF end = arc.EndPoint();
			PointF corner = arc.CornerPoint();
			double side1 = Math.Sqrt(Math.Pow(end.X - start.X, 2.0) + Math.Pow(end.Y - start.Y, 2.0));
			double side2 = Math.Sqrt(Math.Pow(end.X - corner.X, 2.0) + Math.Pow(end.Y - corner.Y, 2.0));
			double side3 = Math.Sqrt(Math.Pow(corner.X - start.X, 2.0) + Math.Pow(corner.Y - start.Y, 2.0));
			double halfPerimeter = (side1 + side2 + side3) / 2.0;
			array[i] = Math.Sqrt(halfPerimeter * (halfPerimeter - side1) * (halfPerimeter - side2) * (halfPerimeter - side3));
			angle++;
		}
		return array;
	}

	/// <summary>
	/// Sweeps of 10 or more use 1-degree steps with count equal to the ceiling of the sweep, so
	/// 25.5 gives 26 steps and the last one passes the end. Smaller sweeps use ten equal steps; 4
	/// gives steps of 0.4. A zero sweep yields a single 0.
	/// </summary>
	internal static double[] ComputeAreaSteps(double startAngle, double sweepAngle, RectangleF bounds)
	{
		if (MathUtil2.IsZero(sweepAngle))
		{
			return new double[1];
		}
		double step;
		int count;
		if (sweepAngle >= 10.0)
		{
			step = 1.0;
			count = (int)Math.Ceiling(sweepAngle);
		}
		else
		{
			step = sweepAngle / 10.0;
			count = 10;
		}
		double[] array = new double[count];
		double angle = startAngle;
		for (int i = 0; i < count; i++)
		{
			ArcBezierBuilder arc = new ArcBezierBuilder(bounds, angle, step);
			PointF start = arc.StartPoint();
			PointF end = arc.EndPoint();
			PointF corner = arc.CornerPoint();
			double side1 = Math.Sqrt(Math.Pow(end.X - start.X, 2.0) + Math.Pow(end.Y - start.Y, 2.0));
			double side2 = Math.Sqrt(Math.Pow(end.X - corner.X, 2.0) + Math.Pow(end.Y - corner.Y, 2.0));
			double side3 = Math.Sqrt(Math.Pow(corner.X - start.X, 2.0) + Math.Pow(corner.Y - start.Y, 2.0));
			double halfPerimeter = (side1 + side2 + side3) / 2.0;
			array[i] = Math.Sqrt(halfPerimeter * (halfPerimeter - side1) * (halfPerimeter - side2) * (halfPerimeter - side3));
			angle += step;
		}
		return array;
	}

	/// <summary>
	/// If MathUtil2.AreClose finds width and height close within 1.0, the bisector is returned.
	/// Otherwise areas are summed until half the total is reached, and the angle is taken at the
	/// end of that step. With 90 steps reaching half at index 40, the result is start + 41.
	/// </summary>
	internal static double ComputeAngleAt(double startAngle, double sweepAngle, RectangleF bounds)
	{
		if (MathUtil2.AreClose(bounds.Width, bounds.Height, 1.0))
		{
			return MathUtil2.NormalizeAngle(startAngle + sweepAngle / 2.0);
		}
		double[] areas = ComputeAreaSteps(startAngle, sweepAngle, bounds);
		double total = 0.0;
		for (int i = 0; i < areas.Length; i++)
		{
			total += areas[i];
		}
		double half = total / 2.0;
		double accumulated = 0.0;
		int index = 0;
		while (index < areas.Length)
		{
			accumulated += areas[index];
			if (accumulated >= half)
			{
				break;
			}
			index++;
		}
		double offset = (index + 1) * (sweepAngle / areas.Length);
		return MathUtil2.NormalizeAngle(startAngle + offset);
	}

	/// <summary>
	/// Walls, outer faces and the cap use this secondary style; DrawSegment alone uses the primary
	/// one.
	/// </summary>
	private ChartAxisSet SecondaryStyle
	{
		get
		{
			return context.StyleResolver().GetSecondary();
		}
	}

	private ChartAxisSet PrimaryStyle
	{
		get
		{
			return context.StyleResolver().GetPrimary();
		}
	}
}
