/*
 * Builds PathGeometry2 objects for drawing primitives: Bézier point lists, elliptic arcs,
 * ellipses, rectangles, rounded rectangles, cardinal splines and point lists tagged with
 * GdiPathPointType. Most methods create one geometry, add one PathBuilder4 to it, and then fill
 * that builder with PointListElement line runs and arc elements. Arc elements come either from
 * ArcCalculator/ArcBezierBuilder (added with AddElements) or from CreateArc (added as an
 * ArcPathBuilder after StartPoint is set). Splines pass through CardinalSplinePath,
 * SmoothCurvePath and ComputeBezierSegment before reaching OpenBezierPath. Tagged point lists go
 * through GdiPathFromPoints, which groups runs of the same type and hands each run to AddSegment.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

/// <summary>
/// All members are static and no fields are kept, so calls share no state.
/// </summary>
internal class GraphicsPathFactory
    {
	internal static PathGeometry2 BezierPath(PointF[] points, bool closed)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = PathBuilder4.FromPoints(points, closed);
	  geometry.Add(path);
	  return geometry;
	}

	/// <summary>
	/// Same as BezierPath, except the builder comes from PathBuilder4.FromPointsChecked.
	/// </summary>
	internal static PathGeometry2 ClosedBezierPath(PointF[] points, bool closed)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = PathBuilder4.FromPointsChecked(points, closed);
	  geometry.Add(path);
	  return geometry;
	}

	/// <summary>
	/// Adds one PathBuilder4 per figure to a single geometry; an empty figures array yields a
	/// geometry with no builders.
	/// </summary>
	internal static PathGeometry2 BezierPaths(PointF[][] figures, bool closed)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PointF[][] allFigures = figures;
	  for (int index = 0; index < allFigures.Length; index++)
	  {
	    PointF[] figure = allFigures[index];
	    PathBuilder4 path = PathBuilder4.FromPoints(figure, closed);
	    geometry.Add(path);
	  }
	  return geometry;
	}

	internal static PathGeometry2 ClosedBezierPaths(PointF[][] figures, bool closed)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PointF[][] allFigures = figures;
	  for (int index = 0; index < allFigures.Length; index++)
	  {
	    PointF[] figure = allFigures[index];
	    PathBuilder4 path = PathBuilder4.FromPointsChecked(figure, closed);
	    geometry.Add(path);
	  }
	  return geometry;
	}

	internal static PathGeometry2 OpenBezierPath(PointF[] points)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = PathBuilder4.FromOpenPoints(points);
	  geometry.Add(path);
	  return geometry;
	}

	/// <summary>
	/// Builds the same way as OpenBezierPath, with the same FromOpenPoints call.
	/// </summary>
	internal static PathGeometry2 ClosedOpenBezierPath(PointF[] points)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = PathBuilder4.FromOpenPoints(points);
	  geometry.Add(path);
	  return geometry;
	}

	internal static PathGeometry2 ArcPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // ArcCalculator turns the two points into the arc's Bézier elements, which are appended to
	  // the builder.
	  ArcBezierBuilder arc = new ArcCalculator().CalculateArc(bounds, startPoint, endPoint);
	  path.AddElements(arc);
	  return geometry;
	}

	internal static PathGeometry2 ArcSweepPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // The builder's StartPoint must be taken from the arc before the arc is added, so the path
	  // begins where the arc begins.
	  ArcPathBuilder arc = CreateArc(bounds, startPoint, endPoint);
	  path.StartPoint = arc.StartPoint();
	  path.Add(arc);
	  return geometry;
	}

	/// <summary>
	/// Converts two points into start and sweep angles about the centre of bounds. For example,
	/// with the centre at (0,0), start (1,0) gives 0 and end (0,1) gives -π/2; the end is below the
	/// start, so π·2 is added and the sweep becomes 3π/2 (270).
	/// </summary>
	private static ArcPathBuilder CreateArc(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
	  SizeF halfSize = new SizeF(bounds.Width / 2f, bounds.Height / 2f);
	  PointF center = new PointF(bounds.X + halfSize.Width, bounds.Y + halfSize.Height);
	  // The Y difference is taken as center minus point, which flips screen Y so that angles grow
	  // upward.
	  float startAngle = (float) System.Math.Atan2((double) (center.Y - startPoint.Y), (double) (startPoint.X - center.X));
	  float endAngle = (float) System.Math.Atan2((double) (center.Y - endPoint.Y), (double) (endPoint.X - center.X));
	  ArcPathBuilder arc = new ArcPathBuilder();
	  arc.Center(bounds.Location);
	  arc.Radius(bounds.Size);
	  arc.StartAngle((float) MathUtil.ToDegrees(startAngle));
	  // Atan2 returns values in [-π, π]; adding one full turn keeps the sweep in [0, 2π).
	  if (endAngle < startAngle)
	    endAngle += (float) (2.0 * System.Math.PI);
	  float sweep = endAngle - startAngle;
	  // Equal angles give a zero sweep, which becomes a full 360 circle instead of an empty arc;
	  // EllipsePath depends on this.
	  if (sweep != 0f)
	    arc.SweepAngle((float) MathUtil.ToDegrees(sweep));
	  else
	    arc.SweepAngle(360f);
	  return arc;
	}

	internal static PathGeometry2 EllipseArcPath(RectangleF bounds, float startAngle, float sweepAngle)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // Here the angles are passed directly, and no point-to-angle conversion takes place.
	  ArcBezierBuilder arc = new ArcBezierBuilder(bounds, (double) startAngle, (double) sweepAngle);
	  path.AddElements(arc);
	  return geometry;
	}

	internal static PathGeometry2 RectanglePath(RectangleF bounds)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  ArcBezierBuilder arc = new ArcBezierBuilder(bounds);
	  path.AddElements(arc);
	  return geometry;
	}

	internal static PathGeometry2 EllipsePath(RectangleF bounds)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // Both points are PointF.Empty, so the start and end angles are equal and CreateArc produces
	  // a 360 sweep.
	  ArcPathBuilder arc = CreateArc(bounds, PointF.Empty, PointF.Empty);
	  path.StartPoint = arc.StartPoint();
	  path.Add(arc);
	  return geometry;
	}

	internal static PathGeometry2 CounterclockwiseArcPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  ArcBezierBuilder arc = new ArcCalculator().CalculateArc(bounds, startPoint, endPoint, PsArcRotationDirection.Counterclockwise);
	  path.AddElements(arc);
	  // After the arc, a two-point line run goes to arc.FarCorner() and then to
	  // arc.PointAtStartAngle().
	  PointListElement lines = new PointListElement();
	  lines.Points.Add(arc.FarCorner());
	  lines.Points.Add(arc.PointAtStartAngle());
	  path.Add(lines);
	  return geometry;
	}

	internal static PathGeometry2 ClosedArcSweepPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // Same arc as ArcSweepPath; the tail below then closes it.
	  ArcPathBuilder arc = CreateArc(bounds, startPoint, endPoint);
	  path.StartPoint = arc.StartPoint();
	  path.Add(arc);
	  PointListElement lines = new PointListElement();
	  // The line run ends at path.StartPoint, which was set from the arc above, and IsClosed marks
	  // the figure closed.
	  lines.Points.Add(arc.EdgePoint());
	  lines.Points.Add(path.StartPoint);
	  path.Add(lines);
	  path.IsClosed = true;
	  return geometry;
	}

	internal static PathGeometry2 ClosedEllipseArcPath(RectangleF bounds, float startAngle, float sweepAngle)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // Angles are taken directly, and the same FarCorner/PointAtStartAngle line run follows as in
	  // CounterclockwiseArcPath.
	  ArcBezierBuilder arc = new ArcBezierBuilder(bounds, (double) startAngle, (double) sweepAngle);
	  path.AddElements(arc);
	  PointListElement lines = new PointListElement();
	  lines.Points.Add(arc.FarCorner());
	  lines.Points.Add(arc.PointAtStartAngle());
	  path.Add(lines);
	  return geometry;
	}

	internal static PathGeometry2 ArcEndPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  ArcBezierBuilder arc = new ArcCalculator().CalculateArc(bounds, startPoint, endPoint, PsArcRotationDirection.Counterclockwise);
	  path.AddElements(arc);
	  PointListElement lines = new PointListElement();
	  // A single-point line run goes from the arc to its PointAtStartAngle.
	  lines.Points.Add(arc.PointAtStartAngle());
	  path.Add(lines);
	  return geometry;
	}

	internal static PathGeometry2 ArcStartPath(RectangleF bounds, PointF startPoint, PointF endPoint)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  ArcPathBuilder arc = CreateArc(bounds, startPoint, endPoint);
	  path.StartPoint = arc.StartPoint();
	  path.Add(arc);
	  PointListElement lines = new PointListElement();
	  // A line run goes back to the start point set from the arc.
	  lines.Points.Add(path.StartPoint);
	  path.Add(lines);
	  return geometry;
	}

	/// <summary>
	/// Draws each side as a line between corner arcs; each corner arc fits in a cornerSize box at
	/// that corner. For example, bounds (0,0,100,50) with corner (20,10) give a top line from
	/// (10,0) to (90,0), then a top-right arc in box (80,0,20,10) from (90,0) to (100,5).
	/// </summary>
	internal static PathGeometry2 RoundedRectanglePath(RectangleF bounds, SizeF cornerSize)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // Half the corner size is where each straight side stops short of the corner.
	  SizeF halfCorner = new SizeF(cornerSize.Width / 2f, cornerSize.Height / 2f);
	  PointListElement topLine = new PointListElement();
	  topLine.Points.Add(new PointF(bounds.Left + halfCorner.Width, bounds.Top));
	  topLine.Points.Add(new PointF(bounds.Right - halfCorner.Width, bounds.Top));
	  path.Add(topLine);
	  // One ArcCalculator serves all four corners, in clockwise screen order: top-right,
	  // bottom-right, bottom-left, top-left.
	  ArcCalculator calculator = new ArcCalculator();
	  ArcBezierBuilder topRight = calculator.CalculateArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right - halfCorner.Width, bounds.Top), new PointF(bounds.Right, bounds.Top + halfCorner.Height));
	  path.AddElements(topRight);
	  PointListElement rightLine = new PointListElement();
	  rightLine.Points.Add(new PointF(bounds.Right, bounds.Bottom - halfCorner.Height));
	  path.Add(rightLine);
	  ArcBezierBuilder bottomRight = calculator.CalculateArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right, bounds.Bottom - halfCorner.Height), new PointF(bounds.Right - halfCorner.Width, bounds.Bottom));
	  path.AddElements(bottomRight);
	  PointListElement bottomLine = new PointListElement();
	  bottomLine.Points.Add(new PointF(bounds.Left + halfCorner.Width, bounds.Bottom));
	  path.Add(bottomLine);
	  ArcBezierBuilder bottomLeft = calculator.CalculateArc(new RectangleF(bounds.Left, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left + halfCorner.Width, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom - halfCorner.Height));
	  path.AddElements(bottomLeft);
	  PointListElement leftLine = new PointListElement();
	  leftLine.Points.Add(new PointF(bounds.Left, bounds.Top + halfCorner.Height));
	  path.Add(leftLine);
	  ArcBezierBuilder topLeft = calculator.CalculateArc(new RectangleF(bounds.Left, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left, bounds.Top + halfCorner.Height), new PointF(bounds.Left + halfCorner.Width, bounds.Top));
	  path.AddElements(topLeft);
	  return geometry;
	}

	internal static PathGeometry2 RoundedRectangleArcsPath(RectangleF bounds, SizeF cornerSize)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  SizeF halfCorner = new SizeF(cornerSize.Width / 2f, cornerSize.Height / 2f);
	  // Here the path start replaces the first point of the top line, and the corner arcs come
	  // from CreateArc.
	  path.StartPoint = new PointF(bounds.Left + halfCorner.Width, bounds.Top);
	  PointListElement topLine = new PointListElement();
	  topLine.Points.Add(new PointF(bounds.Right - halfCorner.Width, bounds.Top));
	  path.Add(topLine);
	  ArcPathBuilder topRight = CreateArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right - halfCorner.Width, bounds.Top), new PointF(bounds.Right, bounds.Top + halfCorner.Height));
	  path.Add(topRight);
	  PointListElement rightLine = new PointListElement();
	  rightLine.Points.Add(new PointF(bounds.Right, bounds.Bottom - halfCorner.Height));
	  path.Add(rightLine);
	  ArcPathBuilder bottomRight = CreateArc(new RectangleF(bounds.Right - cornerSize.Width, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Right, bounds.Bottom - halfCorner.Height), new PointF(bounds.Right - halfCorner.Width, bounds.Bottom));
	  path.Add(bottomRight);
	  PointListElement bottomLine = new PointListElement();
	  bottomLine.Points.Add(new PointF(bounds.Left + halfCorner.Width, bounds.Bottom));
	  path.Add(bottomLine);
	  ArcPathBuilder bottomLeft = CreateArc(new RectangleF(bounds.Left, bounds.Bottom - cornerSize.Height, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left + halfCorner.Width, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom - halfCorner.Height));
	  path.Add(bottomLeft);
	  PointListElement leftLine = new PointListElement();
	  leftLine.Points.Add(new PointF(bounds.Left, bounds.Top + halfCorner.Height));
	  path.Add(leftLine);
	  ArcPathBuilder topLeft = CreateArc(new RectangleF(bounds.Left, bounds.Top, cornerSize.Width, cornerSize.Height), new PointF(bounds.Left, bounds.Top + halfCorner.Height), new PointF(bounds.Left + halfCorner.Width, bounds.Top));
	  path.Add(topLeft);
	  return geometry;
	}

	internal static PathGeometry2 SmoothCurvePath(PointF[] points, int offset, int segmentCount, float tension)
	{
	  PathGeometry2 geometry;
	  // n segments need 3n+1 points because neighbouring segments share an end point. For example,
	  // 2 segments give 7 points.
	  PointF[] bezierPoints = new PointF[segmentCount * 3 + 1];
	  int position = 0;
	  for (int index = offset; index < offset + segmentCount; index++)
	  {
	    PointF[] segment = ComputeBezierSegment(points, index, tension);
	    bezierPoints[position ++] = segment[0];
	    bezierPoints[position ++] = segment[1];
	    bezierPoints[position ++] = segment[2];
	    // This slot is written without advancing, because the next segment's start point is the
	    // same point and overwrites it; the last write stays as the final end point.
	    bezierPoints[position] = segment[3];
	  }
	  geometry = OpenBezierPath(bezierPoints);
	  return geometry;
	}

	/// <summary>
	/// Builds a closed spline: wrapped holds the last point, then all points, then the first two
	/// again, so segment n ends back at the first point. An empty array throws at
	/// points[points.Length - 1].
	/// </summary>
	internal static PathGeometry2 CardinalSplinePath(PointF[] points, float tension)
	{
	  int count = points.Length;
	  PointF[] wrapped = new PointF[points.Length + 3];
	  points.CopyTo(wrapped, 1);
	  wrapped[0] = points[points.Length - 1];
	  wrapped[points.Length + 1] = wrapped[1];
	  wrapped[points.Length + 2] = wrapped[2];
	  // Starting at offset 1 skips the prepended last point, which serves only as the neighbour
	  // for the first tangent.
	  return SmoothCurvePath(wrapped, 1, count, tension);
	}

	/// <summary>
	/// Makes the cubic segment from points[index] to points[index + 1], with tangents taken from
	/// the neighbours. For example, points (0,0),(3,0),(6,3) at index 0 with tension 0.5 give a
	/// start tangent of (1.5,0) and a first control point of (0.5,0); the end tangent (3,1.5) gives
	/// a second control point of (2,-0.5).
	/// </summary>
	private static PointF[] ComputeBezierSegment(PointF[] points, int index, float tension)
	{
	  PointF[] segment = new PointF[4];
	  int previous = index - 1;
	  // At the first point there is no earlier neighbour, so the point itself is used.
	  if (previous < 0)
	    previous = 0;
	  int current = index;
	  int next = index + 1;
	  int afterNext = index + 2;
	  // Near the end, the next point stands in for the missing one after it.
	  if (afterNext > points.Length - 1)
	    afterNext = next;
	  PointF startPoint = points[current];
	  PointF endPoint = points[next];
	  PointF startTangent = new PointF(tension * (points[next].X - points[previous].X), tension * (points[next].Y - points[previous].Y));
	  PointF endTangent = new PointF(tension * (points[afterNext].X - points[current].X), tension * (points[afterNext].Y - points[current].Y));
	  // Each control point lies one third of its tangent away from its end point: after the start,
	  // before the end.
	  PointF firstControl = new PointF((startTangent.X + 3f * startPoint.X) / 3f, (startTangent.Y + 3f * startPoint.Y) / 3f);
	  PointF secondControl = new PointF((3f * endPoint.X - endTangent.X) / 3f, (3f * endPoint.Y - endTangent.Y) / 3f);
	  segment[0] = startPoint;
	  segment[1] = firstControl;
	  segment[2] = secondControl;
	  segment[3] = endPoint;
	  return segment;
	}

	/// <summary>
	/// Groups consecutive points of the same type into runs. For example, Start, Line, Line,
	/// Bezier, Bezier, Bezier give a polyline p0..p2 and a Bézier run p2..p5, so p2 is shared.
	/// </summary>
	internal static PathGeometry2 GdiPathFromPoints(PointF[] points, GdiPathPointType[] types, bool closed)
	{
	  PathGeometry2 geometry = new PathGeometry2();
	  PathBuilder4 path = new PathBuilder4();
	  geometry.Add(path);
	  // The closed flag is set on the builder before any runs are added.
	  path.IsClosed = closed;
	  ArrayList segment = null;
	  GdiPathPointType currentType = GdiPathPointType.Start;
	  for (int index = 0; index < points.Length; index++)
	  {
	    // A change from a line or Bézier run to another type, a Start point included, flushes that
	    // run first.
	    if (currentType != GdiPathPointType.Start && currentType != types[index])
	    {
	      AddSegment(path, segment, currentType);
	      segment = new ArrayList();
	      // The last point of the flushed run begins the next run, so the two runs join.
	      if (index > 0)
	        segment.Add(points[index - 1]);
	    }
	    // A Start point opens a new segment once the pending run is flushed.
	    if (types[index] == GdiPathPointType.Start)
	      segment = new ArrayList();
	    // Until a Start point or a type change creates a list, points are not collected.
	    if (segment != null)
	      segment.Add(points[index]);
	    currentType = types[index];
	    // The last point flushes whatever run is still pending.
	    if (index == points.Length - 1)
	      AddSegment(path, segment, currentType);
	  }
	  return geometry;
	}

	private static void AddSegment(PathBuilder4 path, ArrayList segment, GdiPathPointType type)
	{
	  // A null run adds nothing.
	  if (segment == null)
	    return;
	  // Only Line and Bezier runs become path elements; other types, such as a Start point alone,
	  // add nothing.
	  switch (type)
	  {
	    case GdiPathPointType.Line:
	      path.AddPolyline((PointF[]) segment.ToArray(typeof(PointF)));
	      break;
	    case GdiPathPointType.Bezier:
	      path.AddBeziers((PointF[]) segment.ToArray(typeof(PointF)));
	      break;
	  }
	}
    }
