/*
 * Turns a shape's outline into stroked geometry by offsetting each drawn element and joining it to
 * the one before it. Widen either strokes the shape once or first splits the pen's dash array into
 * intervals and strokes once per interval. Stroke makes a fresh sprὉ state in ewj and lets the
 * shape visit this stroker, so each Visit method reads and updates that one shared state in
 * element order. Straight paths go through OffsetPath and curved contours through OffsetContour.
 * After each element is offset it is recorded on the state, and the next element's join reads that
 * record.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PathStroker : ElementVisitor
{
	public PathStroker()
	{
	}

	static PathStroker()
	{
		// Shared empty array that SplitDashes compares by reference, so a pen whose array is this
		// instance counts as having no dashes.
		ewl = new float[0];
	}

	internal static Shape2[] Widen(Shape2 shape)
	{
		PathStroker stroker = new PathStroker();
		return stroker.SplitDashes(shape);
	}

	internal static Shape2 Widen(Shape2 shape, float width)
	{
		PathStroker stroker = new PathStroker();
		// A single interval built with length 1 and the given width, so the shape is stroked once
		// without any dash splitting.
		return stroker.Stroke(shape, new DashInterval(1f, width));
	}

	private Shape2[] SplitDashes(Shape2 shape)
	{
		// Each early return below hands back the shape itself, unsplit: no pen, Inset alignment,
		// no dash values, the pair {0, 1}, round dots, or a dash array that fails validation.
		if (shape.ᜀ() == null)
		{
			return new Shape2[1] { shape };
		}
		if (shape.ᜀ().ᜆ() == PenAlignment.Inset)
		{
			return new Shape2[1] { shape };
		}
		if (shape.ᜀ().ᜊ() == null || shape.ᜀ().ᜊ().Length == 0 || shape.ᜀ().ᜊ() == ewl)
		{
			return new Shape2[1] { shape };
		}
		if (shape.ᜀ().ᜊ().Length == 2 && shape.ᜀ().ᜊ()[0] == 0f && shape.ᜀ().ᜊ()[1] == 1f)
		{
			return new Shape2[1] { shape };
		}
		if (shape.ᜀ().ᜍ() == DashStyle.Dot && shape.ᜀ().ᜇ() == DashCap.Round)
		{
			return new Shape2[1] { shape };
		}
		ArrayList intervals = new ArrayList();
		if (!TryGetDashIntervals(shape.ᜀ(), intervals))
		{
			return new Shape2[1] { shape };
		}
		// One stroked shape per interval. If the array held a single value, no interval is formed,
		// and the result is an empty array.
		ewk = new Shape2[intervals.Count];
		for (int i = 0; i < intervals.Count; i++)
		{
			ewk[i] = Stroke(shape, (DashInterval)intervals[i]);
		}
		return ewk;
	}

	private Shape2 Stroke(Shape2 shape, DashInterval interval)
	{
		Shape2 result;
		try
		{
			// The state must exist before the shape accepts the visitor, because every Visit
			// callback reads ewj.
			ewj = new sprὉ(shape, interval);
			((IVisitable)shape).ᜀ(this);
			result = ewj.ᜂ();
		}
		catch (Exception)
		{
			// Any exception during stroking yields an empty Shape2 instead of propagating.
			result = new Shape2();
		}
		return result;
	}

	public override void Visit(sprẓ element)
	{
		ewj.ᜁ(element);
	}

	public override void VisitSpan(sprẓ span)
	{
		// A join is attempted only when the span's ᜋ() exceeds 1 and span.ᜁ() holds.
		if (((Brush2)span).ᜋ() > 1 && span.ᜁ())
		{
			JoinSegments();
		}
	}

	public override void VisitPath(PathCommand path)
	{
		sprὉ state = ewj;
		// Advances the state's ᜋ counter before offsetting, using the offset distance taken from
		// ewj.ᜌ().ᜀ().
		state.ᜀ(state.ᜋ() + 1);
		PathCommand offsetPath = OffsetPath(path, ewj.ᜌ().ᜀ());
		if (offsetPath != null)
		{
			((Brush2)ewj.ᜁ()).ᜁ((IVisitable)offsetPath);
		}
	}

	public override void VisitContour(BezierCommand contour)
	{
		sprὉ state = ewj;
		state.ᜀ(state.ᜋ() + 1);
		BezierCommand[] contours = OffsetContour(contour, ewj.ᜌ().ᜀ());
		((Brush2)ewj.ᜁ()).ᜀ((IVisitable[])contours);
	}

	private void JoinSegments()
	{
		// ewj.ᜆ() selects the first-segment joins, and ewj.ᜉ() then picks the variant that treats
		// the previous element ewj.ᜅ() as a PathCommand.
		if (ewj.ᜆ())
		{
			JoinFirstSegment();
			return;
		}
		JoinNextSegment();
	}

	private void JoinFirstSegment()
	{
		if (ewj.ᜉ())
		{
			JoinLines();
			return;
		}
		JoinEdgesToFirst();
	}

	private void JoinNextSegment()
	{
		if (ewj.ᜉ())
		{
			JoinPathToEdges();
			return;
		}
		JoinEdgesToEdges();
	}

	private void JoinEdgesToEdges()
	{
		sprᰨ join = PathZalnenor.ᜀ(ewj.ᜊ(), ewj.ᜀ(), true);
		// When join.ᜅ() holds, no trimmed edges are stored. A single join point is added to the
		// current element instead.
		if (join.ᜅ())
		{
			sprẓ element = ewj.ᜁ();
			element.ᜃ(new PointF[1] { join.ᜁ() });
			return;
		}
		Edge[] firstEdges = join.ᜄ();
		Edge[] secondEdges = join.ᜃ();
		ewj.ᜁ(firstEdges);
		ewj.ᜀ(secondEdges);
	}

	private void JoinPathToEdges()
	{
		Edge[] edges = PathZalnenor.ᜀ((PathCommand)ewj.ᜅ(), ewj.ᜊ(), false);
		ewj.ᜁ(edges);
	}

	private void JoinEdgesToFirst()
	{
		Edge[] edges = PathZalnenor.ᜀ(ewj.ᜃ(), ewj.ᜀ(), true);
		ewj.ᜀ(edges);
	}

	private void JoinLines()
	{
		// Both the line in ewj.ᜃ() and the previous path need at least two points to form their
		// end segments.
		if (ewj.ᜃ().ᜀ().Count < 2)
		{
			return;
		}
		if (((PathCommand)ewj.ᜅ()).ᜀ().Count < 2)
		{
			return;
		}
		PathCommand previous = (PathCommand)ewj.ᜅ();
		LineSegment2 first = new LineSegment2((PointF)ewj.ᜃ().ᜀ()[0], (PointF)ewj.ᜃ().ᜀ()[1]);
		LineSegment2 last = new LineSegment2((PointF)previous.ᜀ()[previous.ᜀ().Count - 2], (PointF)previous.ᜀ()[previous.ᜀ().Count - 1]);
		PointF[] intersection = new PointF[1] { PointF.Empty };
		bool intersects = LineSegment2.ᜀ(first, last, intersection, true);
		if (!intersects)
		{
			return;
		}
		// Both the first point of ewj.ᜃ() and the last point of the previous path move to the
		// intersection, so the two offset lines meet at one corner.
		ewj.ᜃ().ᜀ()[0] = intersection[0];
		((PathCommand)ewj.ᜅ()).ᜀ()[previous.ᜀ().Count - 1] = intersection[0];
	}

	private PathCommand OffsetPath(PathCommand path, float offset)
	{
		int count = path.ᜀ().Count;
		// An empty path comes back unchanged and is not recorded on the state.
		if (count < 1)
		{
			return path;
		}
		PathCommand result;
		switch (count)
		{
		case 1:
			result = TranslatePoint(path);
			break;
		case 2:
			result = OffsetLine(path, offset);
			break;
		default:
			result = OffsetPolyline(path, count, offset);
			break;
		}
		RecordOffsetPath(path, result);
		return result;
	}

	private PathCommand TranslatePoint(PathCommand path)
	{
		PointF sourcePoint = PointF.Empty;
		PointF targetPoint = PointF.Empty;
		// The shift is the displacement between the last point of ewj.ᜇ() and that of ewj.ᜅ(). For
		// example, source (2,3) and target (5,1) move (10,10) to (13,8). If ewj.ᜅ() is not the
		// same kind as ewj.ᜇ(), targetPoint stays at (0,0).
		if ((object)ewj.ᜇ() is BezierCommand)
		{
			EdgeLoop sourceLoop = ((BezierCommand)(object)ewj.ᜇ()).ᜀ();
			sourcePoint = sourceLoop.ᜀ();
			if (ewj.ᜅ() is BezierCommand)
			{
				EdgeLoop targetLoop = ((BezierCommand)ewj.ᜅ()).ᜀ();
				targetPoint = targetLoop.ᜀ();
			}
		}
		else if ((object)ewj.ᜇ() is PathCommand)
		{
			PathCommand sourcePath = (PathCommand)(object)ewj.ᜇ();
			sourcePoint = (PointF)sourcePath.ᜀ()[sourcePath.ᜀ().Count - 1];
			if (ewj.ᜅ() is PathCommand)
			{
				PathCommand targetPath = (PathCommand)ewj.ᜅ();
				targetPoint = (PointF)targetPath.ᜀ()[targetPath.ᜀ().Count - 1];
			}
		}
		float dx = targetPoint.X - sourcePoint.X;
		float dy = targetPoint.Y - sourcePoint.Y;
		PointF origin = (PointF)path.ᜀ()[0];
		PointF moved = new PointF(origin.X + dx, origin.Y + dy);
		return new PathCommand(new PointF[1] { moved });
	}

	private PathCommand OffsetLine(PathCommand path, float offset)
	{
		PointF[] intersection = new PointF[1] { PointF.Empty };
		LineSegment2 line = new LineSegment2((PointF)path.ᜀ()[0], (PointF)path.ᜀ()[1]);
		if (IsReversed((PointF)path.ᜀ()[0], (PointF)path.ᜀ()[1]))
		{
			offset *= -1f;
		}
		// The shifted line is clipped by the lines line.ᜃ builds at each original endpoint, so the
		// offset segment spans the same stretch as the source.
		LineSegment2 shifted = line.ᜁ(offset);
		LineSegment2 startNormal = line.ᜃ((PointF)path.ᜀ()[0]);
		LineSegment2 endNormal = line.ᜃ((PointF)path.ᜀ()[1]);
		PointF[] pts = new PointF[2]
		{
			PointF.Empty,
			PointF.Empty
		};
		LineSegment2.ᜁ(shifted, startNormal, intersection);
		pts[0] = intersection[0];
		LineSegment2.ᜁ(shifted, endNormal, intersection);
		pts[1] = intersection[0];
		return new PathCommand(pts);
	}

	private PathCommand OffsetPolyline(PathCommand path, int count, float offset)
	{
		bool closed = ewj.ᜄ();
		// A last point that coincides with the first is dropped and the polyline is treated as
		// closed. The closed flag is written to the state only after the intersection step.
		if (Geometry.ᜀ((PointF)path.ᜀ()[0], (PointF)path.ᜀ()[count - 1]))
		{
			count--;
			closed = true;
		}
		ArrayList segments = new ArrayList(count);
		BuildOffsetSegments(path, segments, count, offset);
		PathCommand result = new PathCommand(IntersectSegments(path, (LineSegment2[])segments.ToArray(typeof(LineSegment2)), offset, count));
		ewj.ᜀ(closed);
		return result;
	}

	private void BuildOffsetSegments(PathCommand path, ArrayList segments, int count, float offset)
	{
		for (int i = 0; i < count; i++)
		{
			bool isLast = i == count - 1;
			// The final segment wraps from point count-1 back to point 0. Each segment's shift
			// direction comes from IsReversed.
			LineSegment2 segment = new LineSegment2((PointF)path.ᜀ()[i], (PointF)path.ᜀ()[isLast ? 0 : (i + 1)]);
			bool reversed = IsReversed((PointF)path.ᜀ()[i], (PointF)path.ᜀ()[isLast ? 0 : (i + 1)]);
			float distance = offset;
			if (reversed)
			{
				distance *= -1f;
			}
			segments.Add(segment.ᜁ(distance));
		}
	}

	private PointF[] IntersectSegments(PathCommand path, LineSegment2[] segments, float offset, int count)
	{
		PointF[] intersection = new PointF[1] { PointF.Empty };
		PointF[] result = new PointF[count];
		for (int i = 0; i < segments.Length; i++)
		{
			bool isLast = i == segments.Length - 1;
			bool isSecondLast = i == segments.Length - 2;
			// Vertex i+1 is the meeting point of offset segments i and i+1, and the last iteration
			// wraps to vertex 0. For an open path with count=4, i=0 and i=1 fill vertices 1 and 2.
			// At i=2, segment 2 is cut at point 3's end line, giving vertex 3. At i=3, segment 0
			// is cut at point 0's line, giving vertex 0.
			bool atOpenEnd = !ewj.ᜄ() && (isLast || isSecondLast);
			if (atOpenEnd)
			{
				LineSegment2 endNormal = new LineSegment2((PointF)path.ᜀ()[isLast ? 0 : (count - 2)], (PointF)path.ᜀ()[isLast ? 1 : (count - 1)]).ᜃ((PointF)path.ᜀ()[isLast ? 0 : (count - 1)]);
				LineSegment2.ᜁ(segments[isLast ? 0 : (count - 2)], endNormal, intersection);
			}
			else
			{
				bool intersects = LineSegment2.ᜀ(segments[i], segments[isLast ? 0 : (i + 1)], intersection, true);
				if (!intersects)
				{
					// When the two segments do not intersect, ResolveParallel computes the vertex
					// instead.
					ResolveParallel(path, offset, segments, i, intersection);
				}
			}
			result[isLast ? 0 : (i + 1)] = intersection[0];
		}
		return result;
	}

	private void ResolveParallel(PathCommand path, float offset, LineSegment2[] segments, int index, PointF[] intersection)
	{
		bool isLast = index == path.ᜀ().Count - 1;
		PointF start = (PointF)path.ᜀ()[index];
		ArrayList points = path.ᜀ();
		int nextIndex = isLast ? 0 : (index + 1);
		bool reversed = IsReversed(start, (PointF)points[nextIndex]);
		float distance = offset;
		// The sign is opposite to the one used in BuildOffsetSegments. The line built at the
		// original point is shifted by that distance and then cut with segments[index].
		if (!reversed)
		{
			distance *= -1f;
		}
		LineSegment2 shifted = segments[index].ᜁ(distance);
		LineSegment2 normal = shifted.ᜃ((PointF)path.ᜀ()[index]);
		LineSegment2.ᜁ(segments[index], normal.ᜁ(distance), intersection);
	}

	private BezierCommand[] OffsetContour(BezierCommand contour, float offset)
	{
		EdgeLoop loop = contour.ᜀ();
		Edge[] edges = loop.ᜁ();
		Edge[] offsetEdges = new Edge[edges.Length];
		for (int i = 0; i < edges.Length; i++)
		{
			offsetEdges[i] = OffsetEdge(edges[i], offset);
		}
		// The offset edges pass through PathZalnenor.ᜀ before being joined to the previous element
		// and turned into contours.
		PathZalnenor.ᜀ(offsetEdges);
		offsetEdges = JoinEdges(offsetEdges);
		return CreateContours(contour, offsetEdges);
	}

	private Edge OffsetEdge(Edge edge, float offset)
	{
		Edge result = default(Edge);
		LineSegment2 startTangent = new LineSegment2(edge.ᜁ(), edge.ᜂ());
		LineSegment2 endTangent = new LineSegment2(edge.ᜀ(), edge.ᜂ());
		LineSegment2 startNormal = startTangent.ᜃ(edge.ᜁ());
		LineSegment2 endNormal = endTangent.ᜃ(edge.ᜀ());
		PointF[] pts = new PointF[1] { PointF.Empty };
		float distance = offset;
		// Each outer point moves along the line built at it by the tangent's ᜃ. The sign for the
		// first point comes from the ᜁ→ᜂ direction and for the second from the ᜂ→ᜀ direction.
		if (IsReversed(edge.ᜁ(), edge.ᜂ()))
		{
			distance *= -1f;
		}
		startNormal.ᜀ(edge.ᜁ(), distance, pts);
		PointF start = pts[0];
		distance = offset;
		if (IsReversed(edge.ᜂ(), edge.ᜀ()))
		{
			distance *= -1f;
		}
		endNormal.ᜀ(edge.ᜀ(), distance, pts);
		PointF end = pts[0];
		PointF control = ComputeControlPoint(edge, startTangent, endTangent, start, end);
		result.ᜀ(start);
		result.ᜂ(end);
		result.ᜁ(control);
		return result;
	}

	private static PointF ComputeControlPoint(Edge edge, LineSegment2 startTangent, LineSegment2 endTangent, PointF start, PointF end)
	{
		PointF[] intersection = new PointF[1] { PointF.Empty };
		// When LineSegment2.ᜀ reports true for the two tangents, the middle point comes from
		// startTangent.ᜃ through edge.ᜂ() rather than from the line through the new end.
		bool parallel = LineSegment2.ᜀ(startTangent, endTangent);
		LineSegment2 startLine = startTangent.ᜄ(start);
		if (!parallel)
		{
			LineSegment2 endLine = endTangent.ᜄ(end);
			LineSegment2.ᜁ(startLine, endLine, intersection);
		}
		else
		{
			LineSegment2 controlNormal = startTangent.ᜃ(edge.ᜂ());
			LineSegment2.ᜁ(startLine, controlNormal, intersection);
		}
		return intersection[0];
	}

	private Edge[] JoinEdges(Edge[] edges)
	{
		// With no previous element recorded, there is nothing to join to.
		if (ewj.ᜅ() == null)
		{
			return edges;
		}
		Edge[] result;
		if (ewj.ᜉ())
		{
			result = JoinWithPreviousPath(edges);
		}
		else
		{
			result = JoinWithPreviousEdges(edges);
		}
		edges = result;
		return edges;
	}

	private Edge[] JoinWithPreviousEdges(Edge[] edges)
	{
		sprᰨ join = PathZalnenor.ᜀ(ewj.ᜀ(), edges, false);
		if (join.ᜅ())
		{
			AddJoinPoint(join, edges);
			return edges;
		}
		Edge[] previousEdges = join.ᜄ();
		Edge[] currentEdges = join.ᜃ();
		// The last previous edge takes its ᜂ point from the last current edge's ᜁ point, closing
		// the gap between them.
		previousEdges[previousEdges.Length - 1].ᜂ(currentEdges[currentEdges.Length - 1].ᜁ());
		ewj.ᜀ(previousEdges);
		if (currentEdges.Length != edges.Length)
		{
			edges = new Edge[currentEdges.Length];
		}
		// The current edges are copied in reverse order: [a,b,c] becomes [c,b,a]. The array is
		// reallocated only when the trimmed count differs.
		for (int i = 0; i < currentEdges.Length; i++)
		{
			edges[i] = currentEdges[currentEdges.Length - 1 - i];
		}
		return edges;
	}

	private void AddJoinPoint(sprᰨ join, Edge[] edges)
	{
		Edge[] arrPts = edges;
		bool currentOpen = false;
		// The final edge's ᜂ and ᜁ points, together with join.ᜁ(), produce the single point added
		// to the current element.
		PointF[] lastEdge = new PointF[2]
		{
			edges[edges.Length - 1].ᜂ(),
			edges[edges.Length - 1].ᜁ()
		};
		PointF point = PathZalnenor.ᜀ(arrPts, currentOpen, lastEdge, join.ᜁ());
		sprẓ element = ewj.ᜁ();
		element.ᜃ(new PointF[1] { point });
	}

	private Edge[] JoinWithPreviousPath(Edge[] edges)
	{
		Edge[] joined = PathZalnenor.ᜀ((PathCommand)ewj.ᜅ(), edges, false);
		if (joined.Length != edges.Length)
		{
			edges = new Edge[joined.Length];
		}
		// Same reversal as in JoinWithPreviousEdges, applied to the edges returned after joining
		// with the previous path.
		for (int i = 0; i < joined.Length; i++)
		{
			edges[i] = joined[joined.Length - 1 - i];
		}
		return edges;
	}

	private void RecordOffsetPath(PathCommand source, PathCommand offsetPath)
	{
		if (ewj.ᜅ() != null)
		{
			// Joins against the previous edges store the new edges and their last edge. Joins
			// against a previous path go through PathZalnenor directly. In both cases the offset
			// path and its source are then recorded.
			if (!ewj.ᜉ())
			{
				Edge[] edges = PathZalnenor.ᜀ(offsetPath, ewj.ᜀ(), true);
				ewj.ᜀ(edges);
				ewj.ᜀ((object)edges[edges.Length - 1]);
			}
			else
			{
				PathZalnenor.ᜀ(offsetPath, (PathCommand)ewj.ᜅ());
			}
		}
		ewj.ᜀ(offsetPath, source);
	}

	private BezierCommand[] CreateContours(BezierCommand source, Edge[] edges)
	{
		BezierCommand[] contours = new BezierCommand[edges.Length];
		for (int i = 0; i < edges.Length; i++)
		{
			// One BezierCommand per edge, built from its ᜁ, ᜂ and ᜀ points, and then recorded on
			// the state with the source contour.
			contours[i] = new BezierCommand(edges[i].ᜁ(), edges[i].ᜂ(), edges[i].ᜀ());
		}
		ewj.ᜀ(edges, contours, source);
		return contours;
	}

	private bool IsReversed(PointF start, PointF end)
	{
		float dx = end.X - start.X;
		float dy = end.Y - start.Y;
		// Gives the sign for an offset from the start→end direction, which is negated when ewj.ᜈ()
		// is false. A vertical direction counts as reversed when dy<0; otherwise it counts as
		// reversed when dx>0. For example, (0,0)→(3,1) is true, but false once negated.
		if (!ewj.ᜈ())
		{
			dx *= -1f;
			dy *= -1f;
		}
		if (dx == 0f)
		{
			return dy < 0f;
		}
		return dx > 0f;
	}

	private static bool TryGetDashIntervals(ImageSource pen, ArrayList intervals)
	{
		float previous = 0f;
		float halfWidth = pen.ᜀ() / 2f;
		bool inDash = false;
		for (int i = 0; i < pen.ᜊ().Length; i++)
		{
			float value = pen.ᜊ()[i];
			// Values must lie in [0,1] and never decrease, or the whole array is rejected.
			if (value < 0f || value > 1f || value < previous)
			{
				return false;
			}
			if (!inDash)
			{
				inDash = true;
			}
			else
			{
				// Consecutive values pair up into one interval, and an unpaired final value is
				// ignored. With pen.ᜀ()=4, the pair 0, 0.5 gives length 2, center 1 and shift -1,
				// and the pair 0.25, 0.75 gives length 2 and shift 0.
				float length = (value - previous) * pen.ᜀ();
				float center = pen.ᜀ() * (value + previous) / 2f;
				float shift = center - halfWidth;
				intervals.Add(new DashInterval(length, shift));
				inDash = false;
			}
			previous = value;
		}
		return true;
	}
}
