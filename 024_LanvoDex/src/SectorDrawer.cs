/// <summary>
/// Builds and queues the paths for one slice of an elliptical chart: either a flat arc segment, or
/// an arc extruded by a depth into side faces, outer rim faces and a top face. DrawArcSpan splits
/// the arc at 90-degree boundaries, builds a top arc on bounds that ComputeInnerBounds may shrink
/// and a bottom arc shifted by the depth, and groups spans starting in [0,180) into at most two rim
/// runs. Every path is styled through ChartGeometry.DrawChartPart with the series writer's entry
/// for the point index. The face counters persist across calls on one instance, so the order of
/// DrawArcSpan calls changes the indices queued with side faces. The static helpers split arcs and
/// measure small triangles along an arc to find an angle.
/// </summary>
internal class SectorDrawer
{
	private readonly ChartSeries series;

	private readonly RenderContext3 context;
	
	/// <summary>
	/// Face counters grow by two per queued span and are never reset in this class.
	/// </summary>
	private int frontFaces;

	private int backFaces;

	private int totalFaces;

	internal SectorDrawer(ChartSeries series, RenderContext3 context)
	{
		this.series = series;
		this.context = context;
	}

	private CategorySeriesData SideFill
	{
		get
		{
			return context.ᜄ().ᜃ();
		}
	}

	/// <summary>
	/// Used only by DrawArcSegment; DrawTopFace fills with SideFill.
	/// </summary>
	private CategorySeriesData TopFill
	{
		get
		{
			return context.ᜄ().jgu();
		}
	}

	internal void DrawArcSegment(double startAngle, double sweepAngle, System.Drawing.RectangleF outerBounds, System.Drawing.RectangleF innerBounds, int pointIndex)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		EllipticalArc2 outerArc = new EllipticalArc2(outerBounds, startAngle, sweepAngle);
		figure.ᜀ(outerArc);
		if (!innerBounds.IsEmpty)
		{
			// Starting at start+sweep with a negated sweep makes the inner arc run backwards. With
			// start 30 and sweep 60 it goes from 90 back to 30, so the outline goes out along the
			// outer arc and returns along the inner one.
			EllipticalArc2 innerArc = new EllipticalArc2(innerBounds, startAngle + sweepAngle, 0 - sweepAngle);
			figure.ᜁ(outerArc.EndPoint, innerArc.StartPoint);
			figure.ᜀ(innerArc);
			figure.ᜁ(innerArc.EndPoint, outerArc.StartPoint);
		}
		else
		{
			// With no inner bounds the figure closes through the outer arc's CornerPoint, giving a
			// wedge instead of a ring slice.
			figure.ᜃ(new System.Drawing.PointF[3]
			{
				outerArc.EndPoint,
				outerArc.CornerPoint,
				outerArc.StartPoint
			});
		}
		figure.ᜀ(true);
		path.ᜁ(figure);
		ChartGeometry.DrawChartPart(path, series.Writer.ᜀ(pointIndex), TopFill, pointIndex);
		context.ᜅ().ᜁ(path);
	}

	internal void DrawArcSpan(float depth, double startAngle, double sweepAngle, System.Drawing.RectangleF bounds, int pointIndex)
	{
		// Example: start 80, sweep 120 splits into (80,10), (90,90) and (180,20).
		ArcSpan[] spans = SplitByQuadrant(new ArcSpan(startAngle, sweepAngle));
		TransformMatrix3 offset = new TransformMatrix3();
		offset.ᜀ(0f, depth);
		EllipticalArc2[] topArcs = new EllipticalArc2[spans.Length];
		// NaN marks that no front run has started yet; DrawOuterFace skips a run whose start is
		// still NaN.
		double frontStart = double.NaN;
		double frontSweep = 0.0;
		// A front span that follows a back span, after the first front run, starts a second rim.
		double wrapStart = double.NaN;
		double wrapSweep = 0.0;
		bool previousFront = false;
		for (int i = 0; i < spans.Length; i++)
		{
			ArcSpan span = spans[i];
			System.Drawing.RectangleF topBounds = ComputeInnerBounds(bounds, span.Start);
			System.Drawing.RectangleF bottomBounds = offset.ᜀ(topBounds);
			EllipticalArc2 topArc = new EllipticalArc2(topBounds, span.Start, span.Sweep);
			// The bottom arc is reversed, so its EndPoint lies at span.Start and its StartPoint at
			// the span's end.
			EllipticalArc2 bottomArc = new EllipticalArc2(bottomBounds, span.Start + span.Sweep, 0.0 - span.Sweep);
			DrawSideFaces(span, topArc, bottomArc, pointIndex);
			if (span.Start >= 0.0 && span.Start < 180.0)
			{
				// Once the wrap run has started, it absorbs every later front span. Example: start
				// 150, sweep 240 gives spans (150,30), (180,90), (270,90), (0,30). The front run
				// is 150..180 and the wrap run is 0..30.
				if (!double.IsNaN(wrapStart) || (!double.IsNaN(frontStart) && !previousFront && !MathUtil.ᜀ(span.Sweep)))
				{
					wrapSweep += span.Sweep;
					if (double.IsNaN(wrapStart))
					{
						wrapStart = span.Start;
					}
				}
				else
				{
					frontSweep += span.Sweep;
					if (double.IsNaN(frontStart))
					{
						frontStart = span.Start;
					}
				}
			}
			// This is updated after the span is classified, so the check above compares against
			// the previous span.
			previousFront = span.Start >= 0.0 && span.Start < 180.0;
			topArcs[i] = topArc;
		}
		// Side faces are queued inside the loop, then the rim runs, then the top face.
		DrawOuterFace(bounds, offset, pointIndex, frontStart, frontSweep);
		DrawOuterFace(bounds, offset, pointIndex, wrapStart, wrapSweep);
		DrawTopFace(topArcs, pointIndex);
	}

	private void DrawSideFaces(ArcSpan span, EllipticalArc2 topArc, EllipticalArc2 bottomArc, int pointIndex)
	{
		PdfPath2[] faces = new PdfPath2[2];
		System.Drawing.PointF[] startPoints = new System.Drawing.PointF[4]
		{
			topArc.StartPoint,
			topArc.CornerPoint,
			bottomArc.CornerPoint,
			bottomArc.EndPoint
		};
		PdfPath2 startFace = CreateSideFace(startPoints, pointIndex, 50f);
		System.Drawing.PointF[] endPoints = new System.Drawing.PointF[4]
		{
			topArc.EndPoint,
			topArc.CornerPoint,
			bottomArc.CornerPoint,
			bottomArc.StartPoint
		};
		PdfPath2 endFace = CreateSideFace(endPoints, pointIndex, 75f);
		// Spans starting in [90,270) put the end face first and the start face second.
		if (span.Start >= 90.0 && span.Start < 270.0)
		{
			faces[0] = endFace;
			faces[1] = startFace;
		}
		else
		{
			faces[0] = startFace;
			faces[1] = endFace;
		}
		// When MathUtil.ᜀ holds for the sweep, both faces are built but never queued, and
		// NextPatternIndex is not called, so the counters stay unchanged.
		if (!MathUtil.ᜀ(span.Sweep))
		{
			int patternIndex = NextPatternIndex(span);
			context.ᜅ().ᜀ(patternIndex, faces);
		}
	}

	/// <summary>
	/// Returns an index from the counters, then bumps them. Trace: a span at 30 returns 0, so
	/// front=2 and total=2. A span at 90 then returns 2-(2+0)=0, so back=2 and total=4. A span at
	/// 270 then returns 4-2=2, so total=6. A start below -90 returns 0 and only raises totalFaces.
	/// </summary>
	private int NextPatternIndex(ArcSpan span)
	{
		int result = 0;
		if (span.Start >= -90.0 && span.Start < 90.0)
		{
			result = totalFaces;
			frontFaces += 2;
		}
		else if (span.Start >= 90.0 && span.Start < 270.0)
		{
			result = totalFaces - (frontFaces + backFaces);
			backFaces += 2;
		}
		else if (span.Start >= 270.0)
		{
			result = totalFaces - frontFaces;
		}
		totalFaces += 2;
		return result;
	}

	/// <summary>
	/// Shade is 50 for the face at the span start and 75 for the face at its end.
	/// </summary>
	private PdfPath2 CreateSideFace(System.Drawing.PointF[] points, int pointIndex, float shade)
	{
		PdfPath2 path = PdfPath2.ᜀ(points, true);
		ChartGeometry.DrawChartPart(path, series.Writer.ᜀ(pointIndex), SideFill, pointIndex);
		path.ᜀ(BarElementBuilder.ᜀ(path.ᜈ(), shade));
		ChartGeometry.ApplyLineStyle(path);
		return path;
	}

	private void DrawOuterFace(System.Drawing.RectangleF bounds, TransformMatrix3 offset, int pointIndex, double startAngle, double sweepAngle)
	{
		// A NaN start means that run is absent. Front runs start in [0,180), where
		// ComputeInnerBounds returns the bounds unchanged, so the full bounds match the top arcs.
		if (!double.IsNaN(startAngle))
		{
			System.Drawing.RectangleF topBounds = bounds;
			System.Drawing.RectangleF bottomBounds = offset.ᜀ(topBounds);
			PdfPath2 path = CreateRingPath(topBounds, bottomBounds, startAngle, sweepAngle);
			ChartGeometry.DrawChartPart(path, series.Writer.ᜀ(pointIndex), SideFill, pointIndex);
			path.ᜀ(BarElementBuilder.ᜀ(path.ᜈ(), true, System.Drawing.RectangleF.Union(topBounds, bottomBounds)));
			context.ᜅ().ᜁ(path);
		}
	}

	/// <summary>
	/// Traces the top arc forward, joins to the bottom arc at the end angle, runs the bottom arc
	/// back, and joins again to the top start.
	/// </summary>
	private static PdfPath2 CreateRingPath(System.Drawing.RectangleF topBounds, System.Drawing.RectangleF bottomBounds, double startAngle, double sweepAngle)
	{
		EllipticalArc2 topArc = new EllipticalArc2(topBounds, startAngle, sweepAngle);
		EllipticalArc2 bottomArc = new EllipticalArc2(bottomBounds, startAngle + sweepAngle, 0.0 - sweepAngle);
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		figure.ᜀ(topArc);
		figure.ᜁ(topArc.EndPoint, bottomArc.StartPoint);
		figure.ᜀ(bottomArc);
		figure.ᜁ(bottomArc.EndPoint, topArc.StartPoint);
		figure.ᜀ(true);
		path.ᜁ(figure);
		return path;
	}

	/// <summary>
	/// At least one arc is required, since the first and last arcs are read to close the outline.
	/// </summary>
	private void DrawTopFace(EllipticalArc2[] arcs, int pointIndex)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		figure.ᜀ(true);
		path.ᜁ(figure);
		foreach (EllipticalArc2 arc in arcs)
		{
			figure.ᜀ(arc);
		}
		figure.ᜃ(new System.Drawing.PointF[3]
		{
			arcs[arcs.Length - 1].EndPoint,
			arcs[0].CornerPoint,
			arcs[0].StartPoint
		});
		ChartGeometry.DrawChartPart(path, series.Writer.ᜀ(pointIndex), SideFill, pointIndex);
		ChartGeometry.ApplyLineStyle(path);
		path.ᜀ().ᜀ(System.Drawing.Drawing2D.LineJoin.Bevel);
		context.ᜅ().ᜁ(path);
	}

	private static ArcSpan[] SplitByQuadrant(ArcSpan span)
	{
		// The C# remainder keeps the sign, so a negative start stays negative here.
		double start = span.Start % 360.0;
		double end = start + span.Sweep;
		int firstQuadrant = (int)System.Math.Floor(start / 90.0);
		int lastQuadrant = (int)System.Math.Floor(end / 90.0);
		if (firstQuadrant == lastQuadrant)
		{
			return new ArcSpan[1]
			{
				new ArcSpan(start, span.Sweep)
			};
		}
		ArcSpan[] result = new ArcSpan[lastQuadrant - firstQuadrant + 1];
		double current = start;
		int quadrant = firstQuadrant;
		while (quadrant <= lastQuadrant)
		{
			double boundary = (double)(quadrant + 1) * 90.0;
			if (boundary > end)
			{
				boundary = end;
			}
			// The remainder keeps full pieces whole. Example: start 90, sweep 360 ends at 450; the
			// piece from 0 to 450 gets sweep 450%360=90. The last piece is (90,0).
			result[quadrant - firstQuadrant] = new ArcSpan(current, (boundary - current) % 360.0);
			current = boundary % 360.0;
			quadrant++;
		}
		return result;
	}

	internal static System.Drawing.RectangleF ComputeInnerBounds(System.Drawing.RectangleF bounds, double angle)
	{
		// Angles in [0,180), and NaN, keep the bounds unchanged.
		if (!(angle < 0.0) && !(angle >= 180.0))
		{
			return bounds;
		}
		// Example: a 200x100 rectangle gives inset (1-0.5)*100/6 ≈ 8.33, shrinking the height to
		// about 83.33 around the same centre. Square bounds give no inset.
		float inset = (1f - bounds.Height / bounds.Width) * bounds.Height / 6f;
		return new System.Drawing.RectangleF(bounds.X, bounds.Y + inset, bounds.Width, bounds.Height - inset * 2f);
	}

	/// <summary>
	/// Gives 360 one-degree steps from startAngle. Each value is Heron's formula applied to the
	/// triangle formed by the step arc's start, end and CornerPoint.
	/// </summary>
	internal static double[] ComputeTriangleAreas(double startAngle, System.Drawing.RectangleF bounds)
	{
		double[] areas = new double[360];
		double angle = startAngle;
		for (int i = 0; i < areas.Length; i++)
		{
			EllipticalArc2 arc = new EllipticalArc2(bounds, angle, 1.0);
			System.Drawing.PointF start = arc.StartPoint;
			System.Drawing.PointF end = arc.EndPoint;
			System.Drawing.PointF corner = arc.CornerPoint;
			double sideA = System.Math.Sqrt(System.Math.Pow(end.X - start.X, 2.0) + System.Math.Pow(end.Y - start.Y, 2.0));
			double sideB = System.Math.Sqrt(System.Math.Pow(end.X - corner.X, 2.0) + System.Math.Pow(end.Y - corner.Y, 2.0));
			double sideC = System.Math.Sqrt(System.Math.Pow(corner.X - start.X, 2.0) + System.Math.Pow(corner.Y - start.Y, 2.0));
			double semiPerimeter = (sideA + sideB + sideC) / 2.0;
			areas[i] = System.Math.Sqrt(semiPerimeter * (semiPerimeter - sideA) * (semiPerimeter - sideB) * (semiPerimeter - sideC));
			angle += 1.0;
		}
		return areas;
	}

	internal static double[] ComputeSegmentAreas(double startAngle, double sweepAngle, System.Drawing.RectangleF bounds)
	{
		if (MathUtil.ᜀ(sweepAngle))
		{
			return new double[1];
		}
		double step;
		int count;
		// Short sweeps use ten equal steps, e.g. sweep 4 gives 0.4-degree steps. Longer sweeps use
		// ceil(sweep) one-degree steps, so 45.5 gives 46 steps covering 46 degrees.
		if (sweepAngle < 10.0)
		{
			step = sweepAngle / 10.0;
			count = 10;
		}
		else
		{
			step = 1.0;
			count = (int)System.Math.Ceiling(sweepAngle);
		}
		double[] areas = new double[count];
		double angle = startAngle;
		for (int i = 0; i < count; i++)
		{
			EllipticalArc2 arc = new EllipticalArc2(bounds, angle, step);
			System.Drawing.PointF start = arc.StartPoint;
			System.Drawing.PointF end = arc.EndPoint;
			System.Drawing.PointF corner = arc.CornerPoint;
			double sideA = System.Math.Sqrt(System.Math.Pow(end.X - start.X, 2.0) + System.Math.Pow(end.Y - start.Y, 2.0));
			double sideB = System.Math.Sqrt(System.Math.Pow(end.X - corner.X, 2.0) + System.Math.Pow(end.Y - corner.Y, 2.0));
			double sideC = System.Math.Sqrt(System.Math.Pow(corner.X - start.X, 2.0) + System.Math.Pow(corner.Y - start.Y, 2.0));
			double semiPerimeter = (sideA + sideB + sideC) / 2.0;
			areas[i] = System.Math.Sqrt(semiPerimeter * (semiPerimeter - sideA) * (semiPerimeter - sideB) * (semiPerimeter - sideC));
			angle += step;
		}
		return areas;
	}

	internal static double ComputeSectorArea(double startAngle, double sweepAngle, System.Drawing.RectangleF bounds)
	{
		// When MathUtil.ᜀ holds for width, height and 1.0, the plain midpoint start+sweep/2 is
		// passed to MathUtil.ᜃ.
		if (MathUtil.ᜀ(bounds.Width, bounds.Height, 1.0))
		{
			return MathUtil.ᜃ(startAngle + sweepAngle / 2.0);
		}
		double[] areas = ComputeSegmentAreas(startAngle, sweepAngle, bounds);
		double half = 0.0;
		for (int i = 0; i < areas.Length; i++)
		{
			half += areas[i];
		}
		half /= 2.0;
		double total = 0.0;
		int index = 0;
		// Stops at the first step where the running sum reaches half the total.
		while (true)
		{
			if (index < areas.Length)
			{
				total += areas[index];
				if (total >= half)
				{
					break;
				}
				index++;
				continue;
			}
			break;
		}
		// Example: a sweep of 40 gives 40 steps. If half is reached at index 24, the offset is
		// 25*40/40=25, so start+25 is passed to MathUtil.ᜃ.
		double offset = (double)(index + 1) * (sweepAngle / (double)areas.Length);
		return MathUtil.ᜃ(startAngle + offset);
	}
}
