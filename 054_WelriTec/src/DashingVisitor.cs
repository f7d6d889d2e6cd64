/*
 * Splits a shape stroked with a compound-array pen into separate strokes, one per band. Each
 * stroke follows a copy of the geometry shifted sideways by that band's distance from the centre
 * line. SplitStrokes turns the pen's compound array into DashInterval bands. CreateStroke then
 * walks the element once per band with this visitor, which offsets polylines and three-point
 * Bézier segments and joins each offset piece to the one before it. All per-walk data lives in the
 * state field, which CreateStroke replaces before each walk, so the visit callbacks only work
 * inside a CreateStroke call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal class DashingVisitor : ShapeVisitor
{
	/// <summary>
	/// Per-walk working data: the current band, the output being built, the previously offset piece
	/// and the first piece of the figure.
	/// </summary>
	DashState state;
	/// <summary>
	/// Holds the last array built by SplitStrokes, which is also the array it returns.
	/// </summary>
	DrawingElement[] strokes;

	/// <summary>
	/// Shared empty array that SplitStrokes compares by reference; other empty arrays are caught by
	/// its separate Length check.
	/// </summary>
	internal static readonly float[] EmptyDashes = new float[] {};

	internal static DrawingElement[] Dash(DrawingElement element)
	{
		DashingVisitor penFinalizer = new DashingVisitor();
		return penFinalizer.SplitStrokes(element);
	}

	/// <summary>
	/// Builds one stroke shifted by the given offset with band width 1, skipping all the
	/// compound-array checks of SplitStrokes.
	/// </summary>
	internal static DrawingElement DashWithOffset(DrawingElement element, float offset)
	{
		DashingVisitor penFinalizer = new DashingVisitor();
		return penFinalizer.CreateStroke(element, new DashInterval(1f, offset));
	}

	/// <summary>
	/// Returns the element unchanged when there is nothing to split: no pen, no or trivial compound
	/// array, a round-capped dot pen, an inset pen, or a compound array that BuildIntervals
	/// rejects. Otherwise it returns one stroke per band.
	/// </summary>
	private DrawingElement[] SplitStrokes(DrawingElement element)
	{
		if (element.GetPen() == null || element.GetPen().GetCompoundArray() == null || element.GetPen().GetCompoundArray() == EmptyDashes || (element.GetPen().GetCompoundArray().Length == 2 && element.GetPen().GetCompoundArray()[0] == 0f && element.GetPen().GetCompoundArray()[1] == 1f))
		{
			return new DrawingElement[]{element};
		}
		if (element.GetPen().GetCompoundArray().Length == 0)
		{
			return new DrawingElement[]{element};
		}
		if (element.GetPen().GetDashStyle() == DashStyle.Dot && element.GetPen().GetDashCap() == DashCap.Round)
		{
			return new DrawingElement[]{element};
		}
		if (element.GetPen().GetAlignment() == PenAlignment.Inset)
		{
			return new DrawingElement[]{element};
		}
		System.Collections.ArrayList arrayList = new ArrayList();
		if (BuildIntervals(element.GetPen(), arrayList))
		{
			strokes = new DrawingElement[arrayList.Count];
			for (int i = 0; i < arrayList.Count; i++)
			{
				strokes[i] = CreateStroke(element, (DashInterval)arrayList[i]);
			}
			return strokes;
		}
		return new DrawingElement[]{element};
	}

	/// <summary>
	/// Any exception during the walk turns this band into an empty DrawingElement, so one bad band
	/// does not stop the others.
	/// </summary>
	private DrawingElement CreateStroke(DrawingElement element, DashInterval interval)
	{
		try
		{
			state = new DashState(element, interval);
			((IVisitable)element).Accept(this);
			return state.GetResult();
		}
		catch (Exception)
		{
			return new DrawingElement();
		}
	}

	public override void VisitOutput(BrushTransform output)
	{
		state.SetOutput(output);
	}

	/// <summary>
	/// Only closed targets with at least two children get their last offset piece joined back to
	/// the first.
	/// </summary>
	public override void VisitTarget(BrushTransform target)
	{
		if (((ElementContainer)target).GetCount() > 1)
		{
			if (target.IsClosed())
			{
				FinishFigure();
			}
		}
	}

	/// <summary>
	/// The index counts every visited piece, whether polyline or curve set.
	/// </summary>
	public override void VisitPolyline(CurvePath path)
	{
		state.SetIndex(state.GetIndex() + 1);
		CurvePath offsetPath = OffsetPath(path, state.GetInterval().GetOffset());
		if (offsetPath != null)
		{
			((ElementContainer)state.GetOutput()).Add(offsetPath);
		}
	}

	public override void VisitCurveSet(CurveSet curveSet)
	{
		state.SetIndex(state.GetIndex() + 1);
		CurveSet[] curveSets = OffsetCurveSet(curveSet, state.GetInterval().GetOffset());
		((ElementContainer)state.GetOutput()).Add(curveSets);
	}

	/// <summary>
	/// Chooses the join by the kinds of the figure's first and last pieces, giving four cases of
	/// line or curve at each end.
	/// </summary>
	private void FinishFigure()
	{
		if (state.IsFirstLine())
		{
			FinishFromLine();
		}
		else
		{
			FinishFromCurve();
		}
	}

	private void FinishFromLine()
	{
		if (state.IsLastLine())
		{
			JoinLines();
		}
		else
		{
			JoinCurveToLine();
		}
	}

	private void FinishFromCurve()
	{
		if (state.IsLastLine())
		{
			JoinLineToCurve();
		}
		else
		{
			this.JoinCurves();
		}
	}

	/// <summary>
	/// If the first and last curve runs cross, the crossing point is appended to the output.
	/// Otherwise both runs are replaced by the parts SplitPath returns.
	/// </summary>
	private void JoinCurves()
	{
		SplitResult split = CurveClipper.SplitPath(state.GetFirstSegments(), state.GetLastSegments(), true);
		if (split.Intersects())
		{
			state.GetOutput().AppendPoints(new PointF[]{split.GetIntersection()});
			return;
		}
		BezierSegment[] array = split.GetFirstPart();
		BezierSegment[] array2 = split.GetSecondPart();
		state.SetFirstSegments(array);
		state.SetLastSegments(array2);
	}

	private void JoinLineToCurve()
	{
		BezierSegment[] array = CurveClipper.SubdivideSegments((CurvePath)state.GetLastOffset(), state.GetFirstSegments(), false);
		state.SetFirstSegments(array);
	}

	private void JoinCurveToLine()
	{
		BezierSegment[] array = CurveClipper.SubdivideSegments(state.GetFirstPath(), state.GetLastSegments(), true);
		state.SetLastSegments(array);
	}

	/// <summary>
	/// Both paths need at least two points. The first path's first edge and the last path's final
	/// edge are extended to their intersection, and both end points are moved onto it so the closed
	/// outline has a sharp corner.
	/// </summary>
	private void JoinLines()
	{
		if (state.GetFirstPath().GetPoints().Count >= 2 && ((CurvePath)state.GetLastOffset()).GetPoints().Count >= 2)
		{
			CurvePath lastPath = (CurvePath)state.GetLastOffset();
			LineSegment2 firstLine = new LineSegment2((PointF)state.GetFirstPath().GetPoints()[0], (PointF)state.GetFirstPath().GetPoints()[1]);
			LineSegment2 lastLine = new LineSegment2((PointF)lastPath.GetPoints()[lastPath.GetPoints().Count - 2], (PointF)lastPath.GetPoints()[lastPath.GetPoints().Count - 1]);
			PointF[] array = new PointF[]{PointF.Empty};
			if (LineSegment2.TryIntersect(firstLine, lastLine, array, true))
			{
				state.GetFirstPath().GetPoints()[0] = array[0];
				((CurvePath)state.GetLastOffset()).GetPoints()[lastPath.GetPoints().Count - 1] = array[0];
			}
		}
	}

	/// <summary>
	/// Dispatches on point count. An empty path is returned as is and is not recorded in the state.
	/// One point is translated, two points are offset as a single line, and three or more are
	/// offset as a polyline with mitred corners. Every non-empty result is then joined to the
	/// previous piece.
	/// </summary>
	private CurvePath OffsetPath(CurvePath path, float distance)
	{
		CurvePath result = null;
		int num = path.GetPoints().Count;
		if (num < 1)
		{
			return path;
		}
		if (num == 2)
		{
			result = OffsetLine(path, distance);
		}
		else if (num == 1)
		{
			result = TranslatePoint(path);
		}
		else
		{
			result = OffsetPolyline(path, num, distance);
		}
		ConnectPath(path, result);
		return result;
	}

	/// <summary>
	/// Moves the lone point by the same displacement the previous piece's last point received when
	/// it was offset. With no recorded previous piece both points stay empty, so the point does not
	/// move.
	/// </summary>
	private CurvePath TranslatePoint(CurvePath path)
	{
		System.Drawing.PointF point = PointF.Empty;
		System.Drawing.PointF point2 = PointF.Empty;
		if (state.GetLastSource() is CurveSet)
		{
			point = ((CurveSet)state.GetLastSource()).GetGeometry().GetLastPoint();
			if (state.GetLastOffset() is CurveSet)
			{
				point2 = ((CurveSet)state.GetLastOffset()).GetGeometry().GetLastPoint();
			}
		}
		else if (state.GetLastSource() is CurvePath)
		{
			CurvePath sourcePath = (CurvePath)state.GetLastSource();
			point = (PointF)sourcePath.GetPoints()[sourcePath.GetPoints().Count - 1];
			if (state.GetLastOffset() is CurvePath)
			{
				CurvePath offsetPath = (CurvePath)state.GetLastOffset();
				point2 = (PointF)offsetPath.GetPoints()[offsetPath.GetPoints().Count - 1];
			}
		}
		float num = point2.X - point.X;
		float num2 = point2.Y - point.Y;
		System.Drawing.PointF point3 = (PointF)path.GetPoints()[0];
		System.Drawing.PointF point4 = new PointF(point3.X + num, point3.Y + num2);
		return new CurvePath(new System.Drawing.PointF[]{point4});
	}

	/// <summary>
	/// The offset line is cut by the perpendiculars at the original end points, so the result has
	/// the same length and its ends sit directly beside the original ends.
	/// </summary>
	private CurvePath OffsetLine(CurvePath path, float distance)
	{
		System.Drawing.PointF[] array = new PointF[]{PointF.Empty};
		if (IsReversedDirection((PointF)path.GetPoints()[0], (PointF)path.GetPoints()[1]))
		{
			distance *= -1f;
		}
		LineSegment2 line = new LineSegment2((PointF)path.GetPoints()[0], (PointF)path.GetPoints()[1]);
		LineSegment2 offsetLine = line.Offset(distance);
		LineSegment2 startNormal = line.PerpendicularAt((PointF)path.GetPoints()[0]);
		LineSegment2 endNormal = line.PerpendicularAt((PointF)path.GetPoints()[1]);
		System.Drawing.PointF[] array2 = new PointF[]{PointF.Empty,PointF.Empty};
		LineSegment2.Intersect(offsetLine, startNormal, array);
		array2[0] = array[0];
		LineSegment2.Intersect(offsetLine, endNormal, array);
		array2[1] = array[0];

		return new CurvePath(array2);
	}

	/// <summary>
	/// A path whose first and last points are equal is treated as closed and loses the duplicate
	/// end point. The closed flag is written to the state only after IntersectOffsetLines has run,
	/// so that call reads the flag as it stood before this path.
	/// </summary>
	private CurvePath OffsetPolyline(CurvePath path, int count, float distance)
	{
		bool closed = state.IsClosed();
		if (GeometryMath2.PointsEqual((PointF)path.GetPoints()[0], (PointF)path.GetPoints()[count - 1]))
		{
			count--;
			closed = true;
		}
		ArrayList lines = new ArrayList(count);
		CollectOffsetLines(path, lines, count, distance);
		CurvePath result = new CurvePath(IntersectOffsetLines(path, (LineSegment2[])lines.ToArray(typeof(LineSegment2)), distance, count));
		state.SetClosed(closed);
		return result;
	}

	/// <summary>
	/// Builds count offset edges; the last edge runs from point count-1 back to point 0, so a
	/// closing edge always exists even for open paths.
	/// </summary>
	private void CollectOffsetLines(CurvePath path, ArrayList lines, int count, float distance)
	{
		for (int i = 0; i < count; i++)
		{
			bool isLast = i == count - 1;
			LineSegment2 line = new LineSegment2((PointF)path.GetPoints()[i], (PointF)path.GetPoints()[(!isLast)?i + 1:0]);
			bool flag = this.IsReversedDirection((PointF)path.GetPoints()[i], (PointF)path.GetPoints()[(!isLast)?i + 1:0]);
			float num = distance;
			if (flag)
			{
				num *= -1f;
			}
			lines.Add((object)line.Offset(num));
		}
	}

	/// <summary>
	/// result[i+1] is the corner where edges i and i+1 meet, and the last edge writes result[0].
	/// For an open path, the last two iterations instead place the two ends on perpendiculars.
	/// Example with 3 points: i=0 gives result[1] from edges 0 and 1, i=1 gives result[2] on the
	/// perpendicular at point 2, and i=2 gives result[0] on the perpendicular at point 0. The
	/// closing edge goes unused.
	/// </summary>
	private System.Drawing.PointF[] IntersectOffsetLines(CurvePath path, LineSegment2[] lines, float distance, int count)
	{
		System.Drawing.PointF[] array = new PointF[]{PointF.Empty};
		System.Drawing.PointF[] result = new PointF[count];
		for (int i = 0; i < lines.Length; i++)
		{
			bool flag = i == lines.Length - 1;
			bool flag2 = i == lines.Length - 2;
			bool isOpenEnd = !state.IsClosed() && (flag || flag2);
			if (isOpenEnd)
			{
				LineSegment2 normal = new LineSegment2((PointF)path.GetPoints()[flag?0:count - 2], (PointF)path.GetPoints()[flag?1:count - 1]).PerpendicularAt((PointF)path.GetPoints()[flag?0:count - 1]);
				LineSegment2.Intersect(lines[flag?0:count - 2], normal, array);
			}
			else if (!LineSegment2.TryIntersect(lines[i], lines[flag?0:i + 1], array, true))
			{
				this.IntersectWithPerpendicular(path, distance, lines, i, array);
			}
			result[flag?0:i + 1] = array[0];
		}
		return result;
	}

	private void IntersectWithPerpendicular(CurvePath path, float distance, LineSegment2[] lines, int index, System.Drawing.PointF[] result)
	{
		if (this.IsReversedDirection((PointF)path.GetPoints()[index], (index == path.GetPoints().Count - 1)?((PointF)path.GetPoints()[0]):((PointF)path.GetPoints()[index + 1])))
		{
			distance *= -1f;
		}
		LineSegment2 ptr1 = lines[index].Offset(distance);
		ptr1 = ptr1.PerpendicularAt((PointF)path.GetPoints()[index]);
		LineSegment2.Intersect(lines[index], ptr1.Offset(distance), result);
	}

	/// <summary>
	/// Each segment is offset on its own, then JoinSegments connects neighbours, and the run is
	/// clipped against the previous piece before it is converted and recorded.
	/// </summary>
	private CurveSet[] OffsetCurveSet(CurveSet curveSet, float distance)
	{
		BezierSegment[] array = curveSet.GetGeometry().GetSegments();
		BezierSegment[] array2 = new BezierSegment[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array2[i] = this.OffsetSegment(array[i], distance);
		}
		CurveClipper.JoinSegments(array2);
		array2 = ConnectToLast(array2);
		return this.ToCurveSets(curveSet, array2);
	}

	/// <summary>
	/// The start point is moved along the start normal and the end point along the end normal. Each
	/// side gets its own sign from IsReversedDirection: start-to-control for the start,
	/// control-to-end for the end.
	/// </summary>
	private BezierSegment OffsetSegment(BezierSegment segment, float distance)
	{
		System.Drawing.PointF result = default(System.Drawing.PointF);
		float num = distance;
		if (this.IsReversedDirection(segment.StartPoint(), segment.ControlPoint()))
		{
			num *= -1f;
		}
		LineSegment2 startLine = new LineSegment2(segment.StartPoint(), segment.ControlPoint());
		LineSegment2 endLine = new LineSegment2(segment.EndPoint(), segment.ControlPoint());
		LineSegment2 startNormal = startLine.PerpendicularAt(segment.StartPoint());
		LineSegment2 endNormal = endLine.PerpendicularAt(segment.EndPoint());
		System.Drawing.PointF[] array = new PointF[]{PointF.Empty};
		startNormal.MoveAlong(segment.StartPoint(), num, array);
		result = array[0];
		num = distance;
		if (this.IsReversedDirection(segment.ControlPoint(), segment.EndPoint()))
		{
			num *= -1f;
		}
		endNormal.MoveAlong(segment.EndPoint(), num, array);
		System.Drawing.PointF point = array[0];
		var pointF = FindControlPoint(segment, startLine, endLine, result, point);
		var result1 = new BezierSegment();
		result1.OriginPoint(result);
		result1.StartPoint(point);
		result1.EndPoint(pointF);
		return result1;
	}

	/// <summary>
	/// The new control point is where lines parallel to the original start and end tangents cross
	/// when drawn through the new end points, which keeps the tangent directions. When the tangents
	/// are parallel, the perpendicular to the start tangent at the original control point is used
	/// instead.
	/// </summary>
	private static System.Drawing.PointF FindControlPoint(BezierSegment segment, LineSegment2 startLine, LineSegment2 endLine, System.Drawing.PointF start, System.Drawing.PointF end)
	{
		System.Drawing.PointF[] array = new PointF[]{PointF.Empty};
		bool flag = LineSegment2.AreParallel(startLine, endLine);
		LineSegment2 ptr1 = startLine.ParallelThrough(start);
		LineSegment2 ptr2;
		if (!flag)
		{
			ptr2 = endLine.ParallelThrough(end);
			LineSegment2.Intersect(ptr1, ptr2, array);
		}
		else
		{
			ptr2 = startLine.PerpendicularAt(segment.ControlPoint());
			LineSegment2.Intersect(ptr1, ptr2, array);
		}
		return array[0];
	}

	private BezierSegment[] ConnectToLast(BezierSegment[] segments)
	{
		if (state.GetLastOffset() != null)
		{
			if (state.IsLastLine())
			{
				segments = this.ClipAgainstLastLine(segments);
			}
			else
			{
				segments = ClipAgainstLastCurve(segments);
			}
		}
		return segments;
	}

	/// <summary>
	/// If the runs cross, the crossing closes the join and the segments stay as they were.
	/// Otherwise the previous run is trimmed and its last segment is made to meet the new run. The
	/// new run is then returned in reverse order, overwriting the passed array when the length
	/// matches.
	/// </summary>
	private BezierSegment[] ClipAgainstLastCurve(BezierSegment[] segments)
	{
		var split = CurveClipper.SplitPath(state.GetLastSegments(), segments, false);
		if (split.Intersects())
		{
			this.CloseAtIntersection(split, segments);
			return segments;
		}
		var array = split.GetFirstPart();
		var array2 = split.GetSecondPart();
		array[array.Length - 1].StartPoint(array2[array2.Length - 1].StartPoint());
		state.SetLastSegments(array);
		if (array2.Length != segments.Length)
		{
			segments = new BezierSegment[array2.Length];
		}
		for (int i = 0; i < array2.Length; i++)
		{
			segments[i] = array2[array2.Length - 1 - i];
		}
		return segments;
	}

	private void CloseAtIntersection(SplitResult split, BezierSegment[] segments)
	{
		BezierSegment[] array = segments;
		bool flag = false;
		System.Drawing.PointF point = CurveClipper.FindRayIntersection(array, flag, new PointF[]{segments[segments.Length - 1].ControlPoint(),segments[segments.Length - 1].StartPoint()}, split.GetIntersection());
		state.GetOutput().AppendPoints(new PointF[]{point});
	}

	/// <summary>
	/// Returns the subdivided segments in reverse order, reusing the input array when the count
	/// matches.
	/// </summary>
	private BezierSegment[] ClipAgainstLastLine(BezierSegment[] segments)
	{
		BezierSegment[] array = CurveClipper.SubdivideSegments((CurvePath)state.GetLastOffset(), segments, false);
		if (array.Length != segments.Length)
		{
			segments = new BezierSegment[array.Length];
		}
		for (int i = 0; i < array.Length; i++)
		{
			segments[i] = array[array.Length - 1 - i];
		}
		return segments;
	}

	/// <summary>
	/// A previous line piece has its end points aligned with the new path. A previous curve run is
	/// subdivided against the new path, and its final segment becomes the last offset.
	/// </summary>
	private void ConnectPath(CurvePath sourcePath, CurvePath offsetPath)
	{
		if (state.GetLastOffset() != null)
		{
			if (state.IsLastLine())
			{
				CurveClipper.AlignEndpoints(offsetPath, (CurvePath)state.GetLastOffset());
			}
			else
			{
				BezierSegment[] array = CurveClipper.SubdivideSegments(offsetPath, state.GetLastSegments(), true);
				state.SetLastSegments(array);
				state.SetLastOffset((object)array[array.Length - 1]);
			}
		}
		state.AddPath(offsetPath, sourcePath);
	}

	private CurveSet[] ToCurveSets(CurveSet source, BezierSegment[] segments)
	{
		CurveSet[] array = new CurveSet[segments.Length];
		for (int i = 0; i < segments.Length; i++)
		{
			array[i] = new CurveSet(segments[i].StartPoint(), segments[i].ControlPoint(), segments[i].EndPoint());
		}
		state.AddCurves(segments, array, source);
		return array;
	}

	/// <summary>
	/// Decides the sign of the offset from the edge direction: true when the edge points right, or,
	/// for a vertical edge, when it points up. A reversed state flips the vector first. Example:
	/// (0,0)→(5,0) gives true, so the distance is negated, while (0,0)→(0,5) gives false.
	/// </summary>
	private bool IsReversedDirection(System.Drawing.PointF from, System.Drawing.PointF to)
	{
		float num = to.X - from.X;
		float num2 = to.Y - from.Y;
		if (state.IsReversed())
		{
			num *= -1f;
			num2 *= -1f;
		}
		if (num == 0f)
		{
			return num2 < 0f;
		}
		return num > 0f;
	}

	/// <summary>
	/// Reads the compound array as start/end pairs of width fractions, and an odd trailing entry is
	/// ignored. Any value outside 0 to 1, or smaller than the one before it, rejects the whole
	/// array. Each band gets thickness (end-start)·width and offset equal to its centre minus half
	/// the width. Example: width 10 with [0, 0.25, 0.75, 1] gives two bands of 2.5, at offsets
	/// -3.75 and 3.75.
	/// </summary>
	private static bool BuildIntervals(BrushOperation pen, System.Collections.ArrayList intervals)
	{
		float num = 0f;
		float num2 = pen.GetWidth() / 2f;
		bool flag = false;
		for (int i = 0; i < pen.GetCompoundArray().Length; i++)
		{
			float num3 = pen.GetCompoundArray()[i];
			if (num3 < 0f || num3 > 1f || num3 < num)
			{
				return false;
			}
			if (flag)
			{
				float a = (num3 - num) * pen.GetWidth();
				float c = pen.GetWidth() * (num3 + num) / 2f;
				float b = c - num2;
				intervals.Add(new DashInterval(a, b));
				flag = false;
			}
			else
			{
				flag = true;
			}
			num = num3;
		}
		return true;
	}
}
