/*
 * Builds PdfPath2 geometry from drawing primitives: polylines, arcs, ellipses, arc-plus-line
 * shapes, rounded rectangles, closed cardinal splines and runs of typed GDI path points. Each
 * factory method creates a new PdfPath2, adds a PathFigure2 to it and fills that figure, so calls
 * share no state. Arcs come from one of two sources. One is ArcBuilder or the EllipticalArc2
 * constructors, added through AddArc. The other is the private CreateEllipticalArc, whose
 * EllipticalArc is added as a plain content element after the figure's start point is set from it.
 * Splines become cubic Bezier points through GetBezierSegment, and typed points are grouped into
 * line or Bezier runs through AddSegment.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class PathFactory
{
	/// <summary>
	/// The flag goes unchanged to PathFigure2.CreateClosed, and the returned path holds just this
	/// one figure.
	/// </summary>
	internal static PdfPath2 CreateClosedPath(PointF[] points, bool closed)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = PathFigure2.CreateClosed(points, closed);
		path.Add(figure);
		return path;
	}

	internal static PdfPath2 CreateOpenPath(PointF[] points, bool closed)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = PathFigure2.CreateOpen(points, closed);
		path.Add(figure);
		return path;
	}

	/// <summary>
	/// Each inner point array becomes its own figure in the same path, in array order; an empty
	/// outer array gives a path with no figures.
	/// </summary>
	internal static PdfPath2 CreateClosedPaths(PointF[][] figures, bool closed)
	{
		PdfPath2 path = new PdfPath2();
		foreach (PointF[] points in figures)
		{
			PathFigure2 figure = PathFigure2.CreateClosed(points, closed);
			path.Add(figure);
		}
		return path;
	}

	internal static PdfPath2 CreateOpenPaths(PointF[][] figures, bool closed)
	{
		PdfPath2 path = new PdfPath2();
		foreach (PointF[] points in figures)
		{
			PathFigure2 figure = PathFigure2.CreateOpen(points, closed);
			path.Add(figure);
		}
		return path;
	}

	internal static PdfPath2 CreateClosedPath(PointF[] points)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = PathFigure2.CreateClosed(points);
		path.Add(figure);
		return path;
	}

	internal static PdfPath2 CreateOpenPath(PointF[] points)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = PathFigure2.CreateClosed(points);
		path.Add(figure);
		return path;
	}

	internal static PdfPath2 CreateArcPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		// ArcBuilder derives the arc from the rectangle and the two points; no start point is set
		// here, unlike the CreateEllipticalArc-based methods.
		EllipticalArc2 arc = new ArcBuilder().CreateArc(bounds, startPoint, endPoint);
		figure.AddArc(arc);
		return path;
	}

	internal static PdfPath2 CreateSectorPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		EllipticalArc arc = CreateEllipticalArc(bounds, startPoint, endPoint);
		// The EllipticalArc is added as a plain content element, so the figure's start point is
		// taken from the arc before it is appended.
		figure.SetStartPoint(arc.StartPoint());
		((ContentElementCollection)figure).Add(arc);
		return path;
	}

	/// <summary>
	/// Turns two points on an ellipse into a start angle and a positive sweep, both in degrees.
	/// Example: bounds (-10,-10,20,20) give center (0,0); start (10,0) gives 0 and end (0,-10)
	/// gives 90, so the sweep is 90. The computed center and half-sizes feed only the angles, while
	/// the arc itself receives the rectangle's location and size.
	/// </summary>
	private static EllipticalArc CreateEllipticalArc(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		SizeF radii = new SizeF(bounds.Width / 2f, bounds.Height / 2f);
		PointF center = new PointF(bounds.X + radii.Width, bounds.Y + radii.Height);
		// Y is subtracted from the center because screen Y grows downward, so angles rise
		// counterclockwise on screen; Atan2 returns radians in the range -π to π.
		float startAngle = (float)Math.Atan2(center.Y - startPoint.Y, startPoint.X - center.X);
		float endAngle = (float)Math.Atan2(center.Y - endPoint.Y, endPoint.X - center.X);
		EllipticalArc arc = new EllipticalArc();
		arc.Center(bounds.Location);
		arc.Radii(bounds.Size);
		arc.StartAngle((float)MathUtil.ToDegrees(startAngle));
		// Wrapping the end by a full turn keeps the sweep in [0, 2π). Example: start 0 and end
		// (0,10) give -π/2, which becomes 3π/2, a 270-degree sweep.
		if (endAngle < startAngle)
		{
			endAngle += (float)Math.PI * 2f;
		}
		float sweepAngle = endAngle - startAngle;
		// Equal start and end angles mean the whole ellipse, so a zero sweep becomes 360 degrees
		// instead of an empty arc.
		if (sweepAngle != 0f)
		{
			arc.SweepAngle((float)MathUtil.ToDegrees(sweepAngle));
		}
		else
		{
			arc.SweepAngle(360f);
		}
		return arc;
	}

	internal static PdfPath2 CreateArcPathByAngles(RectangleF bounds, float startAngle, float sweepAngle)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		EllipticalArc2 arc = new EllipticalArc2(bounds, startAngle, sweepAngle);
		figure.AddArc(arc);
		return path;
	}

	internal static PdfPath2 CreateEllipsePath(RectangleF bounds)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		EllipticalArc2 arc = new EllipticalArc2(bounds);
		figure.AddArc(arc);
		return path;
	}

	internal static PdfPath2 CreateEllipseBezierPath(RectangleF bounds)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		// With both points empty, the two angles are equal, so CreateEllipticalArc always returns
		// a 360-degree sweep: a full ellipse.
		EllipticalArc arc = CreateEllipticalArc(bounds, PointF.Empty, PointF.Empty);
		figure.SetStartPoint(arc.StartPoint());
		((ContentElementCollection)figure).Add(arc);
		return path;
	}

	internal static PdfPath2 CreatePieSlicePath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		// The arc is built counterclockwise, and a polyline then runs from its end to the arc's
		// CornerPoint and back to its StartPoint.
		EllipticalArc2 arc = new ArcBuilder().CreateArc(bounds, startPoint, endPoint, PsArcRotationDirection.Counterclockwise);
		figure.AddArc(arc);
		PointPath lines = new PointPath();
		lines.GetDefault().Add(arc.CornerPoint());
		lines.GetDefault().Add(arc.StartPoint());
		((ContentElementCollection)figure).Add(lines);
		return path;
	}

	internal static PdfPath2 CreateClosedSectorPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		EllipticalArc arc = CreateEllipticalArc(bounds, startPoint, endPoint);
		figure.SetStartPoint(arc.StartPoint());
		((ContentElementCollection)figure).Add(arc);
		PointPath lines = new PointPath();
		// After the arc, lines go to the arc's BottomRight and back to the figure's start, and the
		// figure is then marked closed.
		lines.GetDefault().Add(arc.BottomRight());
		lines.GetDefault().Add(figure.GetStartPoint());
		((ContentElementCollection)figure).Add(lines);
		figure.SetClosed(true);
		return path;
	}

	internal static PdfPath2 CreateEllipseWithLines(RectangleF bounds, float startAngle, float sweepAngle)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		EllipticalArc2 arc = new EllipticalArc2(bounds, startAngle, sweepAngle);
		figure.AddArc(arc);
		PointPath lines = new PointPath();
		lines.GetDefault().Add(arc.CornerPoint());
		lines.GetDefault().Add(arc.StartPoint());
		((ContentElementCollection)figure).Add(lines);
		return path;
	}

	internal static PdfPath2 CreateCounterclockwiseArc(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		EllipticalArc2 arc = new ArcBuilder().CreateArc(bounds, startPoint, endPoint, PsArcRotationDirection.Counterclockwise);
		figure.AddArc(arc);
		PointPath lines = new PointPath();
		// A single line returns from the arc's end to its StartPoint, joining the two arc ends
		// with a chord.
		lines.GetDefault().Add(arc.StartPoint());
		((ContentElementCollection)figure).Add(lines);
		return path;
	}

	internal static PdfPath2 CreateArcWithEndpoint(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		EllipticalArc arc = CreateEllipticalArc(bounds, startPoint, endPoint);
		figure.SetStartPoint(arc.StartPoint());
		((ContentElementCollection)figure).Add(arc);
		PointPath lines = new PointPath();
		// The line target is read back from the figure, which equals the arc's StartPoint set just
		// above.
		lines.GetDefault().Add(figure.GetStartPoint());
		((ContentElementCollection)figure).Add(lines);
		return path;
	}

	internal static PdfPath2 CreateRoundedRectanglePath(RectangleF bounds, SizeF cornerSize)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		// The corner size is the full ellipse per corner, so its halves are how far each straight
		// edge stops short of a corner. Example: bounds (0,0,100,50) with corners (20,10) give
		// halves (10,5). The top edge then runs (10,0) to (90,0), and the top-right arc sits in
		// (80,0,20,10) and runs from (90,0) to (100,5).
		SizeF sizeF = new SizeF(cornerSize.Width / 2f, cornerSize.Height / 2f);
		PointPath lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Left + sizeF.Width, bounds.Top));
		lines.GetDefault().Add(new PointF(bounds.Right - sizeF.Width, bounds.Top));
		((ContentElementCollection)figure).Add(lines);
		// One ArcBuilder serves all four corners. The outline runs top edge, top-right arc, right
		// edge, bottom-right arc, bottom edge, bottom-left arc, left edge, top-left arc, ending
		// where the top edge began.
		ArcBuilder arcBuilder = new ArcBuilder();
		EllipticalArc2 value = arcBuilder.CreateArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right - sizeF.Width, bounds.Top), new PointF(bounds.Right, bounds.Top + sizeF.Height));
		figure.AddArc(value);
		lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Right, bounds.Bottom - sizeF.Height));
		((ContentElementCollection)figure).Add(lines);
		EllipticalArc2 value2 = arcBuilder.CreateArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right, bounds.Bottom - sizeF.Height), new PointF(bounds.Right - sizeF.Width, bounds.Bottom));
		figure.AddArc(value2);
		lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Left + sizeF.Width, bounds.Bottom));
		((ContentElementCollection)figure).Add(lines);
		EllipticalArc2 value3 = arcBuilder.CreateArc(new RectangleF(bounds.Left, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left + sizeF.Width, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom - sizeF.Height));
		figure.AddArc(value3);
		lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Left, bounds.Top + sizeF.Height));
		((ContentElementCollection)figure).Add(lines);
		EllipticalArc2 value4 = arcBuilder.CreateArc(new RectangleF(bounds.Left, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left, bounds.Top + sizeF.Height), new PointF(bounds.Left + sizeF.Width, bounds.Top));
		figure.AddArc(value4);
		return path;
	}

	internal static PdfPath2 CreateRoundedRectangleBezier(RectangleF bounds, SizeF cornerSize)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		SizeF sizeF = new SizeF(cornerSize.Width / 2f, cornerSize.Height / 2f);
		// The top edge's first point is set as the figure start, so the first polyline holds only
		// its far end; the corners follow in the same order as in CreateRoundedRectanglePath.
		figure.SetStartPoint(new PointF(bounds.Left + sizeF.Width, bounds.Top));
		PointPath lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Right - sizeF.Width, bounds.Top));
		((ContentElementCollection)figure).Add(lines);
		EllipticalArc value = CreateEllipticalArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right - sizeF.Width, bounds.Top), new PointF(bounds.Right, bounds.Top + sizeF.Height));
		((ContentElementCollection)figure).Add(value);
		lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Right, bounds.Bottom - sizeF.Height));
		((ContentElementCollection)figure).Add(lines);
		EllipticalArc value2 = CreateEllipticalArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right, bounds.Bottom - sizeF.Height), new PointF(bounds.Right - sizeF.Width, bounds.Bottom));
		((ContentElementCollection)figure).Add(value2);
		lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Left + sizeF.Width, bounds.Bottom));
		((ContentElementCollection)figure).Add(lines);
		EllipticalArc value3 = CreateEllipticalArc(new RectangleF(bounds.Left, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left + sizeF.Width, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom - sizeF.Height));
		((ContentElementCollection)figure).Add(value3);
		lines = new PointPath();
		lines.GetDefault().Add(new PointF(bounds.Left, bounds.Top + sizeF.Height));
		((ContentElementCollection)figure).Add(lines);
		EllipticalArc value4 = CreateEllipticalArc(new RectangleF(bounds.Left, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left, bounds.Top + sizeF.Height), new PointF(bounds.Left + sizeF.Width, bounds.Top));
		((ContentElementCollection)figure).Add(value4);
		return path;
	}

	/// <summary>
	/// Each of the count segments starting at startIndex needs index+1 inside the array, since
	/// GetBezierSegment clamps only the outer neighbours.
	/// </summary>
	internal static PdfPath2 CreateSplineBezierPath(PointF[] points, int startIndex, int count, float tension)
	{
		// Consecutive segments share an end point, so count segments need 3·count+1 points.
		// Example: 2 segments give 7 points.
		PointF[] bezierPoints = new PointF[count * 3 + 1];
		int position = 0;
		for (int index = startIndex; index < startIndex + count; index++)
		{
			PointF[] segment = GetBezierSegment(points, index, tension);
			bezierPoints[position++] = segment[0];
			bezierPoints[position++] = segment[1];
			bezierPoints[position++] = segment[2];
			// The position is not advanced after the end point, so the next segment's start, the
			// same input point, overwrites it and the shared point is stored once.
			bezierPoints[position] = segment[3];
		}
		return CreateClosedPath(bezierPoints);
	}

	internal static PdfPath2 CreateCardinalSplinePath(PointF[] points, float tension)
	{
		// Builds a closed spline. For three points the wrapped array is [p2,p0,p1,p2,p0,p1], and
		// segments 1 to 3 run p0→p1, p1→p2, p2→p0 with neighbours taken across the wrap. An empty
		// array throws IndexOutOfRangeException at points[points.Length - 1].
		int count = points.Length;
		PointF[] extended = new PointF[points.Length + 3];
		points.CopyTo(extended, 1);
		extended[0] = points[points.Length - 1];
		extended[points.Length + 1] = extended[1];
		extended[points.Length + 2] = extended[2];
		return CreateSplineBezierPath(extended, 1, count, tension);
	}

	private static PointF[] GetBezierSegment(PointF[] points, int index, float tension)
	{
		PointF[] segment = new PointF[4];
		// Clamping the neighbours reuses the nearest valid point at the array edges, which
		// shortens the tangent there instead of reading outside the array.
		int previous = index - 1;
		if (previous < 0)
		{
			previous = 0;
		}
		int current = index;
		int next = index + 1;
		int afterNext = index + 2;
		if (afterNext > points.Length - 1)
		{
			afterNext = next;
		}
		PointF start = points[current];
		PointF end = points[next];
		// Each tangent is the chord between a point's two neighbours scaled by tension, so tension
		// 0 gives straight lines.
		PointF startTangent = new PointF(tension * (points[next].X - points[previous].X), tension * (points[next].Y - points[previous].Y));
		PointF endTangent = new PointF(tension * (points[afterNext].X - points[current].X), tension * (points[afterNext].Y - points[current].Y));
		// The inner control points sit one third of a tangent from each end. Example: points
		// (0,0),(3,0),(6,0), tension 0.5 and index 1 give a start tangent of 3 and an end tangent
		// of 1.5 (afterNext clamped to 2), so the controls are (4,0) and (5.5,0).
		PointF control1 = new PointF((startTangent.X + 3f * start.X) / 3f, (startTangent.Y + 3f * start.Y) / 3f);
		PointF control2 = new PointF((3f * end.X - endTangent.X) / 3f, (3f * end.Y - endTangent.Y) / 3f);
		segment[0] = start;
		segment[1] = control1;
		segment[2] = control2;
		segment[3] = end;
		return segment;
	}

	internal static PdfPath2 CreatePathFromGdiPoints(PointF[] points, GdiPathPointType[] types, bool closed)
	{
		PdfPath2 path = new PdfPath2();
		PathFigure2 figure = new PathFigure2();
		path.Add(figure);
		// The whole point list becomes one figure, and the flag only marks it closed; Start points
		// inside the list do not begin new figures.
		figure.SetClosed(closed);
		ArrayList segmentPoints = null;
		// Starting in the Start state stops the first point from flushing a run that does not
		// exist yet.
		GdiPathPointType currentType = GdiPathPointType.Start;
		for (int index = 0; index < points.Length; index++)
		{
			// A type change flushes the pending run, and the new run is seeded with the previous
			// point so it joins the last one. Example: Start, Line, Line, Bezier, Bezier, Bezier
			// gives lines p0–p2, then Beziers p2–p5.
			if (currentType != GdiPathPointType.Start && currentType != types[index])
			{
				AddSegment(figure, segmentPoints, currentType);
				segmentPoints = new ArrayList();
				if (index > 0)
				{
					segmentPoints.Add(points[index - 1]);
				}
			}
			// A Start point opens a new run once the pending run is flushed.
			if (types[index] == GdiPathPointType.Start)
			{
				// Any list begun by a flush just above is replaced, so the Start point begins an
				// unseeded run. If the array does not begin with Start, no list exists yet, and
				// points are skipped until a type change or Start creates one.
				segmentPoints = new ArrayList();
			}
			if (segmentPoints != null)
			{
				segmentPoints.Add(points[index]);
			}
			currentType = types[index];
			// The last point always flushes the pending run, because no later type change would.
			if (index == points.Length - 1)
			{
				AddSegment(figure, segmentPoints, currentType);
			}
		}
		return path;
	}

	private static void AddSegment(PathFigure2 figure, ArrayList segmentPoints, GdiPathPointType type)
	{
		// A null list means no run was ever started, so nothing is added.
		if (segmentPoints == null)
		{
			return;
		}
		// Only Line and Bezier runs add geometry; a run tagged with any other type, such as a
		// trailing lone Start, is dropped.
		switch (type)
		{
		case GdiPathPointType.Line:
			figure.AddLines((PointF[])segmentPoints.ToArray(typeof(PointF)));
			break;
		case GdiPathPointType.Bezier:
			figure.AddBeziers((PointF[])segmentPoints.ToArray(typeof(PointF)));
			break;
		}
	}
}
