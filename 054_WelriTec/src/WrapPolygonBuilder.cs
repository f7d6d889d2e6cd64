/*
 * Replaces each run of polygon vertices hidden behind other edges with at most one cut vertex,
 * editing the polygon in place. Generate runs Prepare, Trace and ApplyPaths in that order on one
 * instance. Prepare splits the outline into two chains between the lowest-Y and highest-Y
 * vertices. Trace walks the edges from the lowest-Y vertex and gathers consecutive hidden vertices
 * into WrapPath records, which ApplyPaths then removes and replaces. Polygons that are null or
 * have fewer than 4 vertices are left unchanged.
 */
using System;
using System.Collections;
using System.Drawing;


internal class WrapPolygonBuilder
{
	#region Instance fields
	private PolygonPath polygon;
	private int minYIndex;
	private int maxYIndex;
	private int vertexCount;
	/// <summary>
	/// True while Trace walks the chain from minYIndex to maxYIndex; it selects which segments and
	/// which side line ProcessEdge tests against.
	/// </summary>
	private bool firstSide;
	/// <summary>
	/// The run of hidden vertices being collected, or null between runs; each finished run is added
	/// to paths.
	/// </summary>
	private WrapPath currentPath;
	private ArrayList paths;
	private LineSegment[] firstSideSegments;
	private LineSegment[] secondSideSegments;
	private PointF minXPoint;
	private PointF maxXPoint;
	private LineEquation minXLine;
	private LineEquation maxXLine;
	#endregion

	#region Production
	internal static void Generate(PolygonPath polygon)
	{
		if (polygon == null || polygon.Count() < 4)
			return;
 
		WrapPolygonBuilder builder = new WrapPolygonBuilder();
		builder.polygon = polygon;
		builder.Build();
	}
	#endregion

	#region Methods
	private void Build()
	{
		Prepare();
		Trace();
		ApplyPaths();
	}
	private void Prepare()
	{
		this.polygon.EnsureOrientation(true);
		this.minYIndex = this.polygon.IndexOfMinY();
		this.maxYIndex = this.polygon.IndexOfMaxY();
		this.vertexCount = this.polygon.Count();
		// Each side is the chain of edges between the Y extremes; the second chain wraps back
		// around to minYIndex.
		this.firstSideSegments = BuildSegments(this.minYIndex, this.maxYIndex);
		this.secondSideSegments = BuildSegments(this.maxYIndex, this.minYIndex);
		this.firstSide = true;
		this.currentPath = (WrapPath) null;
		this.paths = new ArrayList();
		this.minXPoint = this.polygon.GetVertex(this.polygon.IndexOfMinX()).GetPoint();
		this.maxXPoint = this.polygon.GetVertex(this.polygon.IndexOfMaxX()).GetPoint();
		// Each side line passes through that side's extreme-X vertex, and the hidden test casts a
		// segment from a vertex toward it.
		this.minXLine = LineEquation.CreateUnitLine(this.minXPoint, false);
		this.maxXLine = LineEquation.CreateUnitLine(this.maxXPoint, false);
	}
	private void Trace()
	{
		// Walks vertexCount-1 edges starting at the lowest-Y vertex. The last edge walked ends at
		// the vertex just before minYIndex, so isLast closes any still-open run at minYIndex
		// itself.
		for (int index1 = 0; index1 < this.vertexCount - 1; ++index1)
		{
			int index2 = WrapIndex(this.minYIndex + index1);
			int index3 = WrapIndex(index2 + 1);
			PointF first = this.polygon.GetVertex(index2).GetPoint();
			PointF second = this.polygon.GetVertex(index3).GetPoint();
 
			// Reaching the highest-Y vertex closes any open run at that vertex and switches to the
			// second chain; that vertex itself is not tested.
			if (index3 == this.maxYIndex)
				SwitchSide(second);
			else
				ProcessEdge(second, first, index2, index3, index1 == this.vertexCount - 2);
		}
	}
	private int WrapIndex(int index)
	{
		return this.polygon.WrapIndex(index);
	}
	private void SwitchSide(PointF point)
	{
		if (this.currentPath != null)
		{
			this.currentPath.SetEndPoint(point);
			this.paths.Add(this.currentPath);
		}
		this.currentPath = (WrapPath) null;
		this.firstSide = false;
	}
	private void ProcessEdge(PointF point, PointF previous, int previousIndex, int index, bool isLast)
	{
		// The edge index is the vertex's distance along its chain. For example, the vertex two
		// steps after minYIndex gets 2, which is the end of segment 1 and the start of segment 2.
		if (IsHidden(point, this.firstSide ? this.CountEdges(this.minYIndex, index) + 1 : this.CountEdges(this.maxYIndex, index) + 1, this.firstSide ? this.firstSideSegments : this.secondSideSegments, this.firstSide ? this.minXLine : this.maxXLine))
		{
			if (this.currentPath == null)
				this.StartPath(point, previous, index, previousIndex, isLast);
			else
				this.ContinuePath(point, index, isLast);
		}
		else if (this.currentPath != null)
		{
			this.EndPath(point);
		}
	}
	private void StartPath(
	  PointF point,
	  PointF previous,
	  int index,
	  int previousIndex,
	  bool isLast)
	{
		// A run begins at the visible vertex just before the first hidden one; its start and
		// second points later decide where the replacement vertex goes.
		this.currentPath = new WrapPath();
		this.currentPath.SetFirstSide(this.firstSide);
		this.currentPath.SetStartIndex(previousIndex);
		this.currentPath.SetStartPoint(previous);
		this.currentPath.SetSecondPoint(point);
		this.currentPath.AddPoint(point);
		WrapPath wrapPath = this.currentPath;
		// The count is raised along with every AddPoint, so it tracks how many hidden vertices the
		// run holds.
		wrapPath.SetCount(wrapPath.GetCount() + 1);
		if (isLast)
			this.EndPath(this.polygon.GetVertex(this.WrapIndex(index + 1)).GetPoint());
	}
	private void ContinuePath(PointF point, int index, bool isLast)
	{
		this.currentPath.AddPoint(point);
		WrapPath wrapPath = this.currentPath;
		wrapPath.SetCount(wrapPath.GetCount() + 1);
		if (isLast)
			this.EndPath(this.polygon.GetVertex(this.WrapIndex(index + 1)).GetPoint());
	}
	private void EndPath(PointF point)
	{
		this.currentPath.SetEndPoint(point);
		this.paths.Add(this.currentPath);
		this.currentPath = (WrapPath) null;
	}
	private LineSegment[] BuildSegments(int fromIndex, int toIndex)
	{
		// CountEdges returns the step count minus one, so adding one gives the chain's edge count.
		// Example: from 0 to 3 in a 6-vertex polygon, CountEdges returns 2, and three segments
		// 0-1, 1-2 and 2-3 are built.
		int length = this.CountEdges(fromIndex, toIndex);
		++length;
		LineSegment[] lineSegmentArray = new LineSegment[length];

		for (int index1 = 0; index1 < length; ++index1)
		{
			int index2 = this.WrapIndex(fromIndex + index1);
			int index3 = this.WrapIndex(fromIndex + index1 + 1);
			LineSegment lineSegment = new LineSegment(this.polygon.GetVertex(index2).GetPoint(), this.polygon.GetVertex(index3).GetPoint());
			lineSegmentArray[index1] = lineSegment;
		}
		return lineSegmentArray;
	}
	private int CountEdges(int fromIndex, int toIndex)
	{
		int num1 = 0;
		int num2 = this.WrapIndex(fromIndex + 1);
		// Counts the vertices strictly between fromIndex and toIndex; adjacent indices give 0.
		for (; num2 != toIndex; ++num1)
			num2 = this.WrapIndex(num2 + 1);
		return num1;
	}
	private static bool IsHidden(
	  PointF point,
	  int edgeIndex,
	  LineSegment[] segments,
	  LineEquation sideLine)
	{
		// A point is hidden when the segment from it to the side line crosses some other edge of
		// its chain. If the two lines have no intersection, the point counts as visible.
		LineEquation crossLine = LineEquation.CreateUnitLine(point, true);
		PointF[] isec = new PointF[1]
		{
			PointF.Empty
		};
		if (!LineEquation.TryIntersect(sideLine, crossLine, isec, true))
			return false;
		return Crosses(new LineSegment(point, isec[0]), edgeIndex, segments);
	}
	private static bool Crosses(LineSegment segment, int edgeIndex, LineSegment[] segments)
	{
		PointF[] isec = new PointF[1]
		{
			PointF.Empty
		};
		for (int index = 0; index < segments.Length; ++index)
		{
			// Skips the two segments that meet at the point, since they touch the cast segment at
			// its start.
			if (index == edgeIndex - 1 || index == edgeIndex)
				continue;
			if (LineSegment.Intersects(segments[index], segment, isec, true))
				return true;
		}
		return false;
	}
	private void ApplyPaths()
	{
		ArrayList appliedPaths = new ArrayList();
		// Paths are applied in collection order, each against the polygon as already edited by the
		// earlier ones.
		foreach (WrapPath wrapPath in this.paths)
		{
			AdjustStartIndex(wrapPath, appliedPaths);
			this.ApplyPath(wrapPath);
			appliedPaths.Add(wrapPath);
		}
	}
	private static void AdjustStartIndex(WrapPath path, ArrayList appliedPaths)
	{
		foreach (WrapPath wrapPath in appliedPaths)
		{
			if (wrapPath.GetStartIndex() >= path.GetStartIndex())
				continue;
			// Each earlier run with a smaller start index left the polygon count-1 vertices
			// shorter, so this start index shifts down by that amount.
			path.SetStartIndex(path.GetStartIndex() - (wrapPath.GetCount() - 1));
		}
	}
	private void ApplyPath(WrapPath path)
	{
		int removeIndex = this.WrapIndex(path.GetStartIndex() + 1);
		// Removing repeatedly at the same index deletes count consecutive vertices after the start
		// vertex, wrapping as WrapIndex gives.
		for (int index = 0; index < path.GetCount(); ++index)
			this.polygon.RemoveAt(removeIndex);

		PointF startPoint = path.GetStartPoint();
		// When the start and second points share a Y value, no vertex is inserted. Raising count
		// by one keeps count-1 equal to the number of vertices removed, as AdjustStartIndex
		// expects. Example: 3 removed, none inserted, count becomes 4.
		if (GeometryHelper2.AreEqual(startPoint.Y, path.GetSecondPoint().Y))
		{
			path.SetCount(path.GetCount() + 1);
			return;
		}

		// Otherwise one cut vertex replaces the run, for a net loss of count-1 vertices. The line
		// through the start or second point, chosen by their X order and the side, is intersected
		// with the edge from the last hidden point to the end point, or from the end point to the
		// start point.
		bool fromStart = startPoint.X < path.GetSecondPoint().X ? path.IsFirstSide() : !path.IsFirstSide();
		PointF throughPoint = fromStart ? path.GetStartPoint() : path.GetSecondPoint();
		LineEquation crossLine = LineEquation.CreateUnitLine(throughPoint, true);
		PointF edgeStart = fromStart ? path.GetLastPoint() : path.GetEndPoint();
		PointF edgeEnd = fromStart ? path.GetEndPoint() : path.GetStartPoint();
		LineEquation edgeLine = new LineEquation(edgeStart, edgeEnd);
		PointF[] isec = new PointF[1]
		{
			PointF.Empty
		};
		LineEquation.Intersect(crossLine, edgeLine, isec);
		// The cut vertex takes the position of the first removed vertex.
		this.polygon.InsertAt(removeIndex, new PathVertex(isec[0]));
	}
	#endregion
}
