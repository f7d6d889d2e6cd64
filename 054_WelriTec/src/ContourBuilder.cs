/*
 * Rewrites a polygon's contour in place. Build walks the vertices from the lowest-Y vertex up one
 * chain to the highest-Y vertex, then down the other chain. Each run of vertices whose segment to
 * a guide line crosses another edge of its own chain is recorded as a path. The guide line goes
 * through the lowest point on the first chain and through the rightmost point on the second. Each
 * path's vertices are then removed and, unless its ends share a Y value, replaced by one
 * intersection point.
 */
using System.Collections;
using System.Drawing;

internal class ContourBuilder
{
	private PointPolygon polygon;

	private int lowIndex;

	private int highIndex;

	private int pointCount;

	private bool onFirstChain;

	private PolylinePath currentPath;

	private ArrayList paths;

	private LineSegment[] firstChainSegments;

	private LineSegment[] secondChainSegments;

	private PointF lowestPoint;

	private PointF rightmostPoint;

	private LineSegment2 lowestLine;

	private LineSegment2 rightmostLine;

	internal static void Build(PointPolygon polygon)
	{
		// Null input or fewer than four points returns without touching the polygon.
		if (polygon == null || polygon.Count() < 4)
		{
			return;
		}
		ContourBuilder builder = new ContourBuilder();
		builder.polygon = polygon;
		builder.Run();
	}

	private void Run()
	{
		Initialize();
		CollectPaths();
		ProcessPaths();
	}

	private void Initialize()
	{
		// Every index read below refers to the point order after this call.
		polygon.EnsureOrientation(true);
		lowIndex = polygon.IndexOfMinY();
		highIndex = polygon.IndexOfMaxY();
		pointCount = polygon.Count();
		// Each array holds the edges of one chain, running from one extreme vertex to the other.
		firstChainSegments = BuildSegments(lowIndex, highIndex);
		secondChainSegments = BuildSegments(highIndex, lowIndex);
		onFirstChain = true;
		currentPath = null;
		paths = new ArrayList();
		lowestPoint = polygon.GetPoint(polygon.IndexOfLowestPoint()).ToPointF();
		rightmostPoint = polygon.GetPoint(polygon.IndexOfMaxX()).ToPointF();
		lowestLine = LineSegment2.FromPoint(lowestPoint, false);
		rightmostLine = LineSegment2.FromPoint(rightmostPoint, false);
	}

	private void CollectPaths()
	{
		// Walks pointCount-1 edges from lowIndex. The last one, at i == pointCount-2, ends at the
		// vertex just before lowIndex, so a path still open then closes at lowIndex.
		for (int i = 0; i < pointCount - 1; i++)
		{
			int index = Wrap(lowIndex + i);
			int nextIndex = Wrap(index + 1);
			PointF point = polygon.GetPoint(index).ToPointF();
			PointF nextPoint = polygon.GetPoint(nextIndex).ToPointF();
			// The edge into the highest vertex is never tested; it ends the first chain instead.
			if (nextIndex != highIndex)
			{
				ProcessEdge(nextPoint, point, index, nextIndex, i == pointCount - 2);
				continue;
			}
			SwitchChain(nextPoint);
		}
	}

	private int Wrap(int index)
	{
		return polygon.WrapIndex(index);
	}

	private void SwitchChain(PointF point)
	{
		// A path still open at the top closes at the highest vertex, so no path spans both chains.
		if (currentPath != null)
		{
			currentPath.SetEndPoint(point);
			paths.Add(currentPath);
		}
		currentPath = null;
		onFirstChain = false;
	}

	private void ProcessEdge(PointF point, PointF previous, int previousIndex, int index, bool isLast)
	{
		// The chain offset plus one is the index of the chain edge ending at this vertex. For
		// example, lowIndex 0 and vertex 3 give 2+1=3, so CrossesAny skips segments 2 and 3, the
		// two edges touching the vertex.
		bool crossing = IsCrossing(point, onFirstChain ? (CountBetween(lowIndex, index) + 1) : (CountBetween(highIndex, index) + 1), onFirstChain ? firstChainSegments : secondChainSegments, onFirstChain ? lowestLine : rightmostLine);
		if (crossing)
		{
			if (currentPath == null)
			{
				StartPath(point, previous, index, previousIndex, isLast);
			}
			else
			{
				ExtendPath(point, index, isLast);
			}
		}
		else if (currentPath != null)
		{
			ClosePath(point);
		}
	}

	private void StartPath(PointF point, PointF previous, int index, int startIndex, bool isLast)
	{
		currentPath = new PolylinePath();
		currentPath.SetFirstChain(onFirstChain);
		// The start index is the vertex before the first crossing one; ReplacePath begins removing
		// just after it.
		currentPath.SetStartIndex(startIndex);
		currentPath.SetPreviousPoint(previous);
		currentPath.SetStartPoint(point);
		currentPath.AddPoint(point);
		PolylinePath path = currentPath;
		// Counts the crossing vertices added so far; ReplacePath removes exactly that many.
		path.SetPointCount(path.PointCount() + 1);
		if (isLast)
		{
			ClosePath(polygon.GetPoint(Wrap(index + 1)).ToPointF());
		}
	}

	private void ExtendPath(PointF point, int index, bool isLast)
	{
		currentPath.AddPoint(point);
		PolylinePath path = currentPath;
		path.SetPointCount(path.PointCount() + 1);
		if (isLast)
		{
			ClosePath(polygon.GetPoint(Wrap(index + 1)).ToPointF());
		}
	}

	private void ClosePath(PointF point)
	{
		currentPath.SetEndPoint(point);
		paths.Add(currentPath);
		currentPath = null;
	}

	private LineSegment[] BuildSegments(int fromIndex, int toIndex)
	{
		// With from 1 and to 4, CountBetween gives 2, so three segments are built: 1-2, 2-3 and
		// 3-4.
		int count = CountBetween(fromIndex, toIndex) + 1;
		int i = 0;
		LineSegment[] segments = new LineSegment[count];
		while (i < count)
		{
			int start = Wrap(fromIndex + i);
			int end = Wrap(fromIndex + i + 1);
			LineSegment segment = new LineSegment(polygon.GetPoint(start).ToPointF(), polygon.GetPoint(end).ToPointF());
			segments[i] = segment;
			i++;
		}
		return segments;
	}

	private int CountBetween(int fromIndex, int toIndex)
	{
		int count = 0;
		// Counts indices strictly between the two going forward; equal indices go all the way
		// round and give pointCount-1.
		int index = Wrap(fromIndex + 1);
		do
		{
			if (index == toIndex)
			{
				return count;
			}
			count++;
			index = Wrap(index + 1);
		}
		while (true);
	}

	private static bool IsCrossing(PointF point, int index, LineSegment[] segments, LineSegment2 guide)
	{
		LineSegment2 line = LineSegment2.FromPoint(point, true);
		PointF[] intersection = new PointF[1]
		{
			PointF.Empty
		};
		if (!LineSegment2.Intersect(guide, line, intersection, true))
		{
			return false;
		}
		return CrossesAny(new LineSegment(point, intersection[0]), index, segments);
	}

	private static bool CrossesAny(LineSegment segment, int index, LineSegment[] segments)
	{
		PointF[] intersection = new PointF[1]
		{
			PointF.Empty
		};
		for (int i = 0; i < segments.Length; i++)
		{
			if (i == index - 1 || i == index)
			{
				continue;
			}
			if (LineSegment.Intersects(segments[i], segment, intersection, true))
			{
				return true;
			}
		}
		return false;
	}

	private void ProcessPaths()
	{
		ArrayList processed = new ArrayList();
		foreach (PolylinePath path in paths)
		{
			AdjustStartIndex(path, processed);
			ReplacePath(path);
			processed.Add(path);
		}
	}

	private static void AdjustStartIndex(PolylinePath path, ArrayList processed)
	{
		foreach (PolylinePath previous in processed)
		{
			// Each earlier path at a lower index shifted this start down by its net removal, which
			// is PointCount-1 once ReplacePath has run.
			if (previous.StartIndex() < path.StartIndex())
			{
				path.SetStartIndex(path.StartIndex() - (previous.PointCount() - 1));
			}
		}
	}

	private void ReplacePath(PolylinePath path)
	{
		int index = Wrap(path.StartIndex() + 1);
		for (int i = 0; i < path.PointCount(); i++)
		{
			// Removing at the same index deletes consecutive points, because each removal shifts
			// the later points down.
			polygon.RemovePointAt(index);
		}
		if (GeometryMath2.AreEqual(path.EndPoint().Y, path.StartPoint().Y))
		{
			// No point is inserted, so the count is raised to keep PointCount-1 equal to the net
			// removal. For example, three removed points become 4, and 4-1 is 3.
			path.SetPointCount(path.PointCount() + 1);
			return;
		}
		// The X order of the ends, together with the chain, decides which end anchors the line and
		// which edge it meets.
		bool reversed = (path.EndPoint().X < path.StartPoint().X) ? path.IsFirstChain() : (!path.IsFirstChain());
		PointF anchor = reversed ? path.EndPoint() : path.StartPoint();
		LineSegment2 line = LineSegment2.FromPoint(anchor, true);
		PointF from = reversed ? path.NextPoint() : path.PreviousPoint();
		PointF to = reversed ? path.StartPoint() : path.EndPoint();
		LineSegment2 edge = new LineSegment2(from, to);
		PointF[] intersection = new PointF[1]
		{
			PointF.Empty
		};
		LineSegment2.GetIntersection(line, edge, intersection);
		polygon.InsertPathPoint(index, new PathPoint3(intersection[0]));
	}
}
