/*
 * Computes the union of two polygons and can fold a result of several polygons back into one ring.
 * Combine screens out null and empty inputs. Union then orients both rings, and FindIntersections
 * records edge crossings in a Contour2, sorted along each edge, before splicing them into both
 * polygons. TraceOutline walks from whichever extreme vertex has the smaller X, switching rings at
 * intersection vertices. ToPolygon and MergeAll join several polygons by cutting narrow bridges
 * between them, and the input polygons are modified in place along the way.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal class PolygonBooleanZalnenor
{
	/// <summary>
	/// Clip is checked before subject, so when both exist but have no vertices the subject comes
	/// back; only two non-empty polygons reach Union.
	/// </summary>
	internal static ClipResult Combine(Polygon subject, Polygon clip)
	{
		if (subject == null && clip == null)
		{
			return new ClipResult();
		}
		if (clip == null)
		{
			return new ClipResult(subject);
		}
		if (clip.VertexCount() == 0)
		{
			return new ClipResult(subject);
		}
		if (subject == null)
		{
			return new ClipResult(clip);
		}
		if (subject.VertexCount() == 0)
		{
			return new ClipResult(clip);
		}
		return Union(subject, clip);
	}

	/// <summary>
	/// Two or more polygons are merged into a single ring by MergeAll.
	/// </summary>
	internal static Polygon ToPolygon(ClipResult result)
	{
		if (result.PolygonCount() == 0)
		{
			return new Polygon();
		}
		if (result.PolygonCount() == 1)
		{
			return result.GetPolygon(0);
		}
		return MergeAll(result);
	}

	/// <summary>
	/// Both rings get the same orientation because the trace walks each one forward;
	/// FindIntersections then adds vertices to subject and clip themselves.
	/// </summary>
	private static ClipResult Union(Polygon subject, Polygon clip)
	{
		subject.EnsureOrientation(true);
		clip.EnsureOrientation(true);
		bool intersecting = FindIntersections(subject, clip);
		return TraceOutline(subject, clip, intersecting);
	}

	/// <summary>
	/// Crossings are collected for all edge pairs before any are spliced in, so the loop indices
	/// keep addressing the original vertices.
	/// </summary>
	private static bool FindIntersections(Polygon subject, Polygon clip)
	{
		if (subject.VertexCount() < 3)
		{
			return false;
		}
		if (clip.VertexCount() < 3)
		{
			return false;
		}
		Contour2 contour = new Contour2(subject, clip);
		int i;
		for (i = 0; i < subject.VertexCount(); i++)
		{
			contour.SetSubjectPoint(subject.GetVertex(i).GetPoint());
			// Edge i runs from vertex i to the next vertex, wrapping from the last vertex to
			// vertex 0.
			LineSegment subjectEdge = NextEdge(subject, i, contour.SubjectPoint());
			for (int j = 0; j < clip.VertexCount(); j++)
			{
				IntersectEdges(contour, subjectEdge, i, j);
			}
		}
		if (contour.IsIntersecting())
		{
			InsertIntersections(contour, true);
			InsertIntersections(contour, false);
		}
		return contour.IsIntersecting();
	}

	/// <summary>
	/// When an edge's start vertex lies on the other edge, that touch is recorded instead and the
	/// crossing test is skipped for this pair.
	/// </summary>
	private static void IntersectEdges(Contour2 contour, LineSegment subjectEdge, int subjectIndex, int clipIndex)
	{
		PointF[] intersection = new PointF[1];
		contour.SetClipPoint(contour.Clip().GetVertex(clipIndex).GetPoint());
		LineSegment clipEdge = NextEdge(contour.Clip(), clipIndex, contour.ClipPoint());
		if (HandleTouchingEdges(subjectEdge, clipEdge, contour, subjectIndex, clipIndex))
		{
			return;
		}
		bool found = LineSegment.IntersectsWithSegments(subjectEdge, clipEdge, intersection, true);
		contour.SetIntersectionPoint(intersection[0]);
		if (found)
		{
			PointF point = contour.IntersectionPoint();
			// A crossing at an edge's end vertex is dropped; that vertex starts the following
			// edge, where the touching check can see it.
			if (point.Equals(subjectEdge.End()) || point.Equals(clipEdge.End()))
			{
				return;
			}
			AddIntersection(contour.SubjectVertices(subjectIndex), contour.SubjectLambdas(subjectIndex), contour.SubjectPoint(), intersection[0]);
			AddIntersection(contour.ClipVertices(clipIndex), contour.ClipLambdas(clipIndex), contour.ClipPoint(), intersection[0]);
			contour.SetIntersecting(true);
		}
	}

	private static bool HandleTouchingEdges(LineSegment subjectEdge, LineSegment clipEdge, Contour2 contour, int subjectIndex, int clipIndex)
	{
		if (MarkTouchingVertex(subjectEdge, contour, true, subjectIndex))
		{
			return true;
		}
		if (MarkTouchingVertex(clipEdge, contour, false, clipIndex))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// For the subject edge this asks whether the clip vertex lies on it, then marks subject vertex
	/// index as an intersection and records the clip vertex on that edge; the clip case mirrors it.
	/// </summary>
	private static bool MarkTouchingVertex(LineSegment edge, Contour2 contour, bool isSubject, int index)
	{
		if (!edge.ContainsPoint(isSubject ? contour.ClipPoint() : contour.SubjectPoint()))
		{
			return false;
		}
		Vertex vertex;
		if (isSubject)
		{
			vertex = contour.Subject().GetVertex(index);
		}
		else
		{
			vertex = contour.Clip().GetVertex(index);
		}
		vertex.SetVertexType(VertexType.Intersection);
		AddIntersection(isSubject ? contour.SubjectVertices(index) : contour.ClipVertices(index), isSubject ? contour.SubjectLambdas(index) : contour.ClipLambdas(index), isSubject ? contour.SubjectPoint() : contour.ClipPoint(), isSubject ? contour.ClipPoint() : contour.SubjectPoint());
		contour.SetIntersecting(true);
		return true;
	}

	private static LineSegment NextEdge(Polygon polygon, int index, PointF start)
	{
		if (index >= polygon.VertexCount() - 1)
		{
			return new LineSegment(start, polygon.GetVertex(0).GetPoint());
		}
		return new LineSegment(start, polygon.GetVertex(index + 1).GetPoint());
	}

	/// <summary>
	/// Keeps vertices and lambdas in step, sorted by distance from the edge start, ignoring a
	/// distance already present. Example: lambdas 2 and 5 with a new 3 give 2, 3, 5; another 5 adds
	/// nothing.
	/// </summary>
	private static void AddIntersection(ArrayList vertices, ArrayList lambdas, PointF start, PointF point)
	{
		float lambdaValue = GeometryUtil2.Distance(start, point);
		bool inserted = false;
		for (int i = 0; i < lambdas.Count; i++)
		{
			if (lambdaValue < (float)(lambdas[i]))
			{
				vertices.Insert(i, new Vertex(point, VertexType.Intersection));
				lambdas.Insert(i, lambdaValue);
				inserted = true;
				break;
			}
			if (lambdaValue == (float)(lambdas[i]))
			{
				inserted = true;
				break;
			}
		}
		if (!inserted)
		{
			vertices.Add(new Vertex(point, VertexType.Intersection));
			lambdas.Add(lambdaValue);
		}
	}

	/// <summary>
	/// Each original vertex has been shifted right by every point inserted before it, so i + offset
	/// lands just after it. Example: two points after vertex 0 take positions 1 and 2, offset
	/// becomes 3, and vertex 1, now at 3, gets its points from 4. Count is read before inserting,
	/// so only original vertices are visited.
	/// </summary>
	private static void InsertIntersections(Contour2 contour, bool subjectSide)
	{
		int offset = 1;
		Polygon polygon = ((!subjectSide) ? contour.Clip() : contour.Subject());
		int count = polygon.VertexCount();
		for (int i = 0; i < count; i++)
		{
			ArrayList vertices = ((!subjectSide) ? contour.ClipVertices(i) : contour.SubjectVertices(i));
			polygon.InsertVertices(i + offset, vertices);
			offset += vertices.Count;
		}
	}

	/// <summary>
	/// Smaller X wins, ties go to smaller Y, and an exact tie picks the clip; the index returns
	/// through the one-element array.
	/// </summary>
	private static bool FindStart(Polygon subject, Polygon clip, int[] startIndex)
	{
		bool result = false;
		int subjectIndex = subject.ExtremeVertexIndex();
		int clipIndex = clip.ExtremeVertexIndex();
		PointF subjectPoint = subject.GetVertex(subjectIndex).GetPoint();
		PointF clipPoint = clip.GetVertex(clipIndex).GetPoint();
		result = ((subjectPoint.X < clipPoint.X) ? true : (subjectPoint.X == clipPoint.X && subjectPoint.Y < clipPoint.Y));
		startIndex[0] = (result ? subjectIndex : clipIndex);
		return result;
	}

	private static ClipResult TraceOutline(Polygon subject, Polygon clip, bool intersecting)
	{
		if (!intersecting)
		{
			return ResolveContainment(subject, clip);
		}
		int[] startIndex = new int[1];
		bool startOnSubject = FindStart(subject, clip, startIndex);
		int start = startIndex[0];
		Polygon startPolygon = (startOnSubject ? subject : clip);
		Polygon outline = new Polygon();
		int index = start;
		// Caps the outline at the combined vertex count, ending a walk that never gets back to the
		// start.
		int limit = subject.VertexCount() + clip.VertexCount();
		Polygon current = startPolygon;
		while (true)
		{
			Vertex vertex = current.GetVertex(index);
			outline.AddVertex(vertex);
			index = ((index == current.VertexCount() - 1) ? 0 : (index + 1));
			if (index == start && ReferenceEquals(current, startPolygon))
			{
				break;
			}
			if (outline.VertexCount() > limit)
			{
				break;
			}
			if (vertex.GetVertexType() == VertexType.Normal)
			{
				continue;
			}
			// At an intersection the walk moves to the other ring and continues after the matching
			// vertex; if IndexOf finds none, the outline so far is kept.
			current = (ReferenceEquals(current, subject) ? clip : subject);
			index = current.IndexOf(vertex);
			if (index == -1)
			{
				break;
			}
			index = ((index == current.VertexCount() - 1) ? 0 : (index + 1));
			if (index == start && ReferenceEquals(current, startPolygon))
			{
				break;
			}
		}
		outline.Close();
		return new ClipResult(outline);
	}

	/// <summary>
	/// If any clip vertex lies inside subject, only subject is returned, and likewise the other way
	/// round; otherwise both are kept as separate polygons.
	/// </summary>
	private static ClipResult ResolveContainment(Polygon subject, Polygon clip)
	{
		int contained = CountContainedVertices(subject, clip);
		if (contained == clip.VertexCount())
		{
			return new ClipResult(subject);
		}
		if (contained != 0)
		{
			return new ClipResult(subject);
		}
		contained = CountContainedVertices(clip, subject);
		if (contained == subject.VertexCount())
		{
			return new ClipResult(clip);
		}
		if (contained != 0)
		{
			return new ClipResult(clip);
		}
		return new ClipResult(subject, clip);
	}

	private static int CountContainedVertices(Polygon container, Polygon polygon)
	{
		int count = 0;
		for (int i = 0; i < polygon.VertexCount(); i++)
		{
			if (container.Contains(polygon.GetVertex(i).GetPoint()))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Each merge removes two polygons and puts one back at the front, so index keeps pointing at
	/// the last entry and one polygon is left at position 0.
	/// </summary>
	private static Polygon MergeAll(ClipResult result)
	{
		result.EnsureOrientation(true);
		ArrayList polygons = new ArrayList((ICollection)result.Polygons());
		for (int index = polygons.Count - 1; index > 0; index--)
		{
			MergePolygonAt(polygons, index);
		}
		return (Polygon)(polygons[0]);
	}

	/// <summary>
	/// The polygon at index is joined with the polygon giving the shortest bridge, and the result
	/// replaces both in the list.
	/// </summary>
	private static void MergePolygonAt(ArrayList polygons, int index)
	{
		PolygonBridge bridge = FindBridge(polygons, index);
		Polygon first = (Polygon)(polygons[bridge.FirstPolygonIndex()]);
		Polygon second = (Polygon)(polygons[bridge.SecondPolygonIndex()]);
		JoinPolygons(first, second, bridge);
		polygons.RemoveAt(bridge.FirstPolygonIndex());
		polygons.RemoveAt(bridge.SecondPolygonIndex());
		polygons.Insert(0, first);
	}

	/// <summary>
	/// Widens the bridge into a keyhole: a new vertex goes a small step along an edge next to each
	/// bridge vertex, and the other ring is spliced in between. If the bridge crosses the line
	/// joining the two new points, the opposite edges are used so the bridge sides do not cross.
	/// </summary>
	private static void JoinPolygons(Polygon first, Polygon second, PolygonBridge bridge)
	{
		int firstIndex = bridge.FirstVertexIndex();
		int secondIndex = bridge.SecondVertexIndex();
		int firstPrevious = NeighbourIndex(first, firstIndex, false);
		int firstNext = NeighbourIndex(first, firstIndex, true);
		int secondPrevious = NeighbourIndex(second, secondIndex, false);
		int secondNext = NeighbourIndex(second, secondIndex, true);
		LineSegment firstEdge = Edge(first, firstIndex, firstNext);
		LineSegment secondEdge = Edge(second, secondIndex, secondPrevious);
		PointF firstPoint = PointNearStart(firstEdge);
		PointF secondPoint = PointNearStart(secondEdge);
		bool crossing = LineSegment.Intersects(new LineSegment(first.GetVertex(firstIndex).GetPoint(), second.GetVertex(secondIndex).GetPoint()), new LineSegment(firstPoint, secondPoint));
		if (crossing)
		{
			firstEdge = Edge(first, firstIndex, firstPrevious);
			secondEdge = Edge(second, secondIndex, secondNext);
			firstPoint = PointNearStart(firstEdge);
			secondPoint = PointNearStart(secondEdge);
		}
		if (firstPoint != PointF.Empty)
		{
			first.InsertVertex(crossing ? firstIndex : firstNext, new Vertex(firstPoint));
		}
		if (secondPoint != PointF.Empty)
		{
			second.InsertVertex(crossing ? secondNext : secondIndex, new Vertex(secondPoint));
		}
		// The insertions shifted indices, so the neighbours are read again before second's ring,
		// from the vertex after its bridge index, goes in.
		firstNext = NeighbourIndex(first, firstIndex, true);
		secondNext = NeighbourIndex(second, secondIndex, true);
		first.InsertVertices(firstNext, second.GetVerticesFrom(secondNext));
	}

	/// <summary>
	/// Keeps the first shortest bridge; a tie favours the earlier polygon.
	/// </summary>
	private static PolygonBridge FindBridge(ArrayList polygons, int index)
	{
		PolygonBridge best = null;
		for (int i = 0; i < polygons.Count; i++)
		{
			if (index == i)
			{
				continue;
			}
			PolygonBridge candidate = new PolygonBridge((Polygon)(polygons[index]), (Polygon)(polygons[i]), index, i);
			if (best == null || candidate.Length() < best.Length())
			{
				best = candidate;
			}
		}
		return best;
	}

	private static int NeighbourIndex(Polygon polygon, int index, bool forward)
	{
		if (forward)
		{
			if (index == polygon.VertexCount() - 1)
			{
				return 0;
			}
			return index + 1;
		}
		if (index == 0)
		{
			return polygon.VertexCount() - 1;
		}
		return index - 1;
	}

	private static LineSegment Edge(Polygon polygon, int fromIndex, int toIndex)
	{
		return new LineSegment(polygon.GetVertex(fromIndex).GetPoint(), polygon.GetVertex(toIndex).GetPoint());
	}

	/// <summary>
	/// Takes the point IntersectAt returns for the parameter 0.002 on the segment.
	/// </summary>
	private static PointF PointNearStart(LineSegment segment)
	{
		return segment.IntersectAt(0.002f);
	}
}
