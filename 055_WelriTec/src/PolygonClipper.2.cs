/*
 * Computes the union and the difference of two polygons by tracing vertices. Every edge of one
 * polygon is tested against every edge of the other. Each crossing is inserted into both vertex
 * lists in order of distance along its edge. The combined lists are then walked, switching to the
 * other polygon at each intersection vertex. When no edges cross, counts of contained vertices
 * decide the result instead. ExtractPolygon turns a result holding several polygons into one by
 * bridging each into its closest neighbour. Subtract searches and traces on clones of its inputs,
 * while Union passes the inputs themselves.
 */
using System.Collections;
using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal class PolygonClipper
{
    /// <summary>
    /// Both null gives an empty result. If second is null or has no vertices, first is returned as
    /// is, even when first is null. If first is null or empty, second is returned.
    /// </summary>
    internal static ClipResult Union(Polygon first, Polygon second)
    {
        if (first == null && second == null)
        {
            return new ClipResult();
        }
        if (second == null || second.GetVertexCount() == 0)
        {
            return new ClipResult(first);
        }
        if (first == null || first.GetVertexCount() == 0)
        {
            return new ClipResult(second);
        }
        return UnionCore(first, second);
    }

    /// <summary>
    /// With a single polygon, that polygon object itself is returned rather than a copy. Two or
    /// more are merged into one by MergePolygons.
    /// </summary>
    internal static Polygon ExtractPolygon(ClipResult result)
    {
        if (result.GetPolygonCount() == 0)
        {
            return new Polygon();
        }
        if (result.GetPolygonCount() == 1)
        {
            return result.GetPolygon(0);
        }
        return MergePolygons(result);
    }

    /// <summary>
    /// A null or empty polygon on either side gives a new empty polygon, so an empty second also
    /// yields empty rather than first.
    /// </summary>
    internal static Polygon Subtract(Polygon first, Polygon second)
    {
        if (first == null || first.GetVertexCount() == 0)
        {
            return new Polygon();
        }
        if (second == null || second.GetVertexCount() == 0)
        {
            return new Polygon();
        }
        return SubtractCore(first, second);
    }

    /// <summary>
    /// Prepare(true) runs on both inputs before the search, because the search and the trace rely
    /// on the vertex lists it leaves.
    /// </summary>
    private static ClipResult UnionCore(Polygon first, Polygon second)
    {
        first.Prepare(true);
        second.Prepare(true);
        bool hasIntersections = FindIntersections(first, second);
        return BuildUnion(first, second, hasIntersections);
    }

    /// <summary>
    /// Fewer than three vertices on either side ends the search with no intersections. Contour2
    /// carries the current edge indices, the start points and one insertion list with one distance
    /// list per edge. Insertions are merged only after every pair is tested, so the indices used
    /// inside the loops still refer to the original vertices.
    /// </summary>
    private static bool FindIntersections(Polygon first, Polygon second)
    {
        Contour2 contour;
        if (first.GetVertexCount() < 3 || second.GetVertexCount() < 3)
        {
            return false;
        }
        contour = new Contour2(first, second);
        for (int i = 0; i < first.GetVertexCount(); i++)
        {
            contour.SetStartPointA(first.GetVertex(i).GetPoint());
            contour.SetIndexA(i);
            contour.SetNextIndexA(first.WrapIndex(i + 1));
            LineSegment edgeA = GetEdge(first, i);
            for (int j = 0; j < second.GetVertexCount(); j++)
            {
                contour.SetIndexB(j);
                ProcessEdgePair(contour, edgeA);
            }
        }
        if (contour.HasIntersections())
        {
            // Polygon A's insertions are merged before polygon B's, each with its own running
            // offset.
            MergeInsertions(contour, true);
            MergeInsertions(contour, false);
        }
        return contour.HasIntersections();
    }

    /// <summary>
    /// A vertex of one polygon lying on the other edge is handled as a touching point, and no
    /// crossing test follows. A crossing that falls exactly on the end of either edge is not
    /// inserted here. That point is the start vertex of the next edge, so it is reached again by
    /// the touching check for that pair.
    /// </summary>
    private static void ProcessEdgePair(Contour2 contour, LineSegment edgeA)
    {
        contour.SetStartPointB(contour.GetPolygonB().GetVertex(contour.GetIndexB()).GetPoint());
        contour.SetNextIndexB(contour.GetPolygonB().WrapIndex(contour.GetIndexB() + 1));
        LineSegment edgeB = GetEdge(contour.GetPolygonB(), contour.GetIndexB());
        if (HandleTouchingPoints(edgeA, edgeB, contour))
        {
            return;
        }
        // The one-element array receives the crossing point from IntersectsWithSegments.
        PointF[] intersection = new PointF[1];
        bool intersects = LineSegment.IntersectsWithSegments(edgeA, edgeB, intersection, true);
        // The point is stored on the contour even when the segments do not intersect.
        contour.SetIntersectionPoint(intersection[0]);
        if (!intersects)
        {
            return;
        }
        if (GeometryUtil2.PointsEqual(contour.GetIntersectionPoint(), edgeB.End()))
        {
            return;
        }
        if (GeometryUtil2.PointsEqual(contour.GetIntersectionPoint(), edgeA.End()))
        {
            return;
        }
        // The same crossing goes into both edges' lists, each ordered by distance from that edge's
        // own start point.
        InsertSorted(contour.GetInsertionsA(contour.GetIndexA()), contour.GetDistancesA(contour.GetIndexA()), contour.GetStartPointA(), intersection[0]);
        InsertSorted(contour.GetInsertionsB(contour.GetIndexB()), contour.GetDistancesB(contour.GetIndexB()), contour.GetStartPointB(), intersection[0]);
        contour.SetHasIntersections(true);
    }

    /// <summary>
    /// Both calls always run, so when each start vertex lies on the other edge, both are marked in
    /// one pass.
    /// </summary>
    private static bool HandleTouchingPoints(LineSegment edgeA, LineSegment edgeB, Contour2 contour)
    {
        bool touchesA = HandleTouchingPoint(edgeA, contour, true);
        bool touchesB = HandleTouchingPoint(edgeB, contour, false);
        return touchesA || touchesB;
    }

    /// <summary>
    /// For edge A the tested point is B's start vertex, and for edge B it is A's start vertex.
    /// </summary>
    private static bool HandleTouchingPoint(LineSegment edge, Contour2 contour, bool isEdgeA)
    {
        PointF point = isEdgeA ? contour.GetStartPointB() : contour.GetStartPointA();
        if (edge.ContainsPoint(point))
        {
            MarkTouchingVertex(edge, contour, isEdgeA);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The touching vertex is marked as an intersection. If it coincides with an endpoint of the
    /// edge, that endpoint is marked as well and nothing is inserted. Otherwise a new intersection
    /// vertex at the touching point is queued on the edge.
    /// </summary>
    private static void MarkTouchingVertex(LineSegment edge, Contour2 contour, bool isEdgeA)
    {
        contour.SetHasIntersections(true);
        Vertex vertex = isEdgeA ? contour.GetPolygonB().GetVertex(contour.GetIndexB()) : contour.GetPolygonA().GetVertex(contour.GetIndexA());
        vertex.SetType(VertexType.Intersection);
        if (MarkCoincidentEndpoint(edge, contour, isEdgeA, true, vertex))
        {
            return;
        }
        if (MarkCoincidentEndpoint(edge, contour, isEdgeA, false, vertex))
        {
            return;
        }
        ArrayList insertions = isEdgeA ? contour.GetInsertionsA(contour.GetIndexA()) : contour.GetInsertionsB(contour.GetIndexB());
        InsertSorted(insertions, isEdgeA ? contour.GetDistancesA(contour.GetIndexA()) : contour.GetDistancesB(contour.GetIndexB()), isEdgeA ? contour.GetStartPointA() : contour.GetStartPointB(), isEdgeA ? contour.GetStartPointB() : contour.GetStartPointA());
    }

    /// <summary>
    /// The start endpoint is checked before the end endpoint. The endpoint vertex takes the
    /// touching vertex's exact point, so both polygons hold identical coordinates there.
    /// </summary>
    private static bool MarkCoincidentEndpoint(LineSegment edge, Contour2 contour, bool isEdgeA, bool atStart, Vertex vertex)
    {
        PointF endpoint = atStart ? edge.Start() : edge.End();
        if (!GeometryUtil2.PointsEqual(endpoint, vertex.GetPoint()))
        {
            return false;
        }
        Vertex coincident = isEdgeA
            ? contour.GetPolygonA().GetVertex(atStart ? contour.GetIndexA() : contour.GetNextIndexA())
            : contour.GetPolygonB().GetVertex(atStart ? contour.GetIndexB() : contour.GetNextIndexB());
        coincident.SetType(VertexType.Intersection);
        coincident.SetPoint(vertex.GetPoint());
        return true;
    }

    /// <summary>
    /// The edge runs from the vertex at index to its successor, wrapping from the last vertex to
    /// vertex 0.
    /// </summary>
    private static LineSegment GetEdge(Polygon polygon, int index)
    {
        return new LineSegment(polygon.GetVertex(index).GetPoint(), polygon.GetVertex(polygon.WrapIndex(index + 1)).GetPoint());
    }

    /// <summary>
    /// Distances stay in ascending order, and a point at a distance already present is dropped as a
    /// duplicate. Example: with distances [2, 5], a distance of 3 is inserted at position 1, giving
    /// [2, 3, 5]. A distance of 5 is ignored, and a distance of 7 is appended.
    /// </summary>
    private static void InsertSorted(ArrayList vertices, ArrayList distances, PointF start, PointF point)
    {
        float distance = GeometryUtil2.Distance(start, point);
        bool found = false;
        for (int i = 0; i < distances.Count; i++)
        {
            if (distance < (float)distances[i])
            {
                vertices.Insert(i, new Vertex(point, VertexType.Intersection));
                distances.Insert(i, distance);
                found = true;
                break;
            }
            if (distance == (float)distances[i])
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            vertices.Add(new Vertex(point, VertexType.Intersection));
            distances.Add(distance);
        }
    }

    /// <summary>
    /// Offset starts at 1, so edge i's insertions land right after vertex i, and it grows by each
    /// batch inserted. Example: edge 0 queues two points, which go to positions 1 and 2. Original
    /// vertex 1 moves to position 3, and edge 1's points then start at position 4. Count is read
    /// before the loop, so only the original edges are visited.
    /// </summary>
    private static void MergeInsertions(Contour2 contour, bool isPolygonA)
    {
        int offset = 1;
        Polygon polygon = isPolygonA ? contour.GetPolygonA() : contour.GetPolygonB();
        int count = polygon.GetVertexCount();
        for (int i = 0; i < count; i++)
        {
            ArrayList insertions = isPolygonA ? contour.GetInsertionsA(i) : contour.GetInsertionsB(i);
            polygon.InsertVertices(i + offset, insertions);
            offset += insertions.Count;
        }
    }

    /// <summary>
    /// The chosen index is handed back through the one-element array, and the return value tells
    /// which polygon it belongs to.
    /// </summary>
    private static bool ChooseUnionStart(Polygon first, Polygon second, int[] startIndex)
    {
        bool startWithFirst;
        int firstIndex = first.GetLeftmostIndex();
        int secondIndex = second.GetLeftmostIndex();
        // When the first polygon's leftmost vertex is an intersection, tracing starts on the second
        // polygon, and the reverse also holds. Only when neither is one does the leftmost vertex decide.
        if (first.GetVertex(firstIndex).GetVertexType() == VertexType.Intersection)
        {
            startWithFirst = false;
        }
        else if (second.GetVertex(secondIndex).GetVertexType() == VertexType.Intersection)
        {
            startWithFirst = true;
        }
        else
        {
            PointF firstPoint = first.GetVertex(firstIndex).GetPoint();
            PointF secondPoint = second.GetVertex(secondIndex).GetPoint();
            if (firstPoint.X < secondPoint.X)
            {
                startWithFirst = true;
            }
            else if (firstPoint.X != secondPoint.X)
            {
                startWithFirst = false;
            }
            else
            {
                // For equal X the lower Y wins. Example: leftmost vertices (1,4) and (1,2) give 4
                // < 2 false, so tracing starts on the second polygon.
                startWithFirst = firstPoint.Y < secondPoint.Y;
            }
        }
        startIndex[0] = startWithFirst ? firstIndex : secondIndex;
        return startWithFirst;
    }

    private static ClipResult BuildUnion(Polygon first, Polygon second, bool hasIntersections)
    {
        if (!hasIntersections)
        {
            return ResolveContainment(first, second);
        }
        int[] startIndex = new int[1];
        bool startWithFirst = ChooseUnionStart(first, second, startIndex);
        int start = startIndex[0];
        Polygon outline = TraceOutline(first, second, start, startWithFirst, false);
        // Both inputs are normalized after the trace, which itself only reads them.
        first.Normalize();
        second.Normalize();
        return new ClipResult(outline);
    }

    /// <summary>
    /// Walks one polygon's vertices and, at each non-Normal vertex, finds that vertex in the other
    /// polygon and continues after it. A point equal to the last or the first point already added
    /// is skipped. The loop ends on returning to the start index in the start polygon, when the
    /// outline grows beyond the combined vertex count, or when a switch finds no matching vertex.
    /// With skipFirstCheck set, the first step bypasses every check, so the starting vertex does
    /// not switch polygons.
    /// </summary>
    private static Polygon TraceOutline(Polygon first, Polygon second, int startIndex, bool startWithFirst, bool skipFirstCheck)
    {
        Polygon startPolygon = startWithFirst ? first : second;
        Polygon outline = new Polygon();
        int index = startIndex;
        int limit = first.GetVertexCount() + second.GetVertexCount();
        Polygon current = startPolygon;
        while (true)
        {
            Vertex vertex = current.GetVertex(index);
            if (outline.GetVertexCount() == 0
                || (!outline.GetVertex(outline.GetVertexCount() - 1).GetPoint().Equals(vertex.GetPoint())
                    && !outline.GetVertex(0).GetPoint().Equals(vertex.GetPoint())))
            {
                outline.AddVertex(vertex);
            }
            // Advances with wrap-around, from the last index back to 0.
            index = (index != current.GetVertexCount() - 1) ? index + 1 : 0;
            if (skipFirstCheck)
            {
                skipFirstCheck = false;
                continue;
            }
            if (index == startIndex && current == startPolygon)
            {
                break;
            }
            if (outline.GetVertexCount() > limit)
            {
                break;
            }
            if (vertex.GetVertexType() == VertexType.Normal)
            {
                continue;
            }
            current = (current == first) ? second : first;
            // A result of -1 means the vertex is absent from the other polygon, which ends the
            // trace below.
            index = current.IndexOf(vertex);
            if (index == startIndex && current == startPolygon)
            {
                break;
            }
            if (index == -1)
            {
                break;
            }
            index = (index != current.GetVertexCount() - 1) ? index + 1 : 0;
            if (index == startIndex && current == startPolygon)
            {
                break;
            }
        }
        outline.Normalize();
        return outline;
    }

    /// <summary>
    /// Runs only when no edges cross. If all or some of second's vertices lie in first, first alone
    /// is returned. Otherwise first's vertices are counted inside second. All inside gives second,
    /// none gives both polygons, and a partial count gives second.
    /// </summary>
    private static ClipResult ResolveContainment(Polygon first, Polygon second)
    {
        int count = CountContainedVertices(first, second);
        if (count == second.GetVertexCount())
        {
            return new ClipResult(first);
        }
        if (count != 0)
        {
            return new ClipResult(first);
        }
        count = CountContainedVertices(second, first);
        if (count == first.GetVertexCount())
        {
            return new ClipResult(second);
        }
        if (count == 0)
        {
            return new ClipResult(first, second);
        }
        return new ClipResult(second);
    }

    private static int CountContainedVertices(Polygon container, Polygon polygon)
    {
        int result = 0;
        for (int i = 0; i < polygon.GetVertexCount(); i++)
        {
            if (container.ContainsPoint(polygon.GetVertex(i).GetPoint()))
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// Each pass merges the last list entry into its closest polygon and shrinks the list by one.
    /// Passes continue until only index 0 is left.
    /// </summary>
    private static Polygon MergePolygons(ClipResult result)
    {
        result.Prepare(true);
        ArrayList arrayList = new ArrayList(result.GetPolygons());
        int num = arrayList.Count - 1;
        while (num > 0)
        {
            MergeLast(arrayList, num);
            num--;
        }
        return (Polygon)arrayList[0];
    }

    /// <summary>
    /// The polygon at index is paired with its closest neighbour. Both entries are removed, and the
    /// polygon that received the other's vertices is put back at the front.
    /// </summary>
    private static void MergeLast(ArrayList polygons, int index)
    {
        PolygonConnection connection = FindClosestConnection(polygons, index);
        Polygon firstPolygon = (Polygon)polygons[connection.GetFirstPolygonIndex()];
        Polygon secondPolygon = (Polygon)polygons[connection.GetSecondPolygonIndex()];
        ConnectPolygons(firstPolygon, secondPolygon, connection);
        polygons.RemoveAt(connection.GetFirstPolygonIndex());
        polygons.RemoveAt(connection.GetSecondPolygonIndex());
        polygons.Insert(0, firstPolygon);
    }

    /// <summary>
    /// Joins two polygons through their closest vertices. An extra point is taken on an adjacent
    /// edge of each, via GetOffsetPoint. If the direct bridge and the bridge between those points
    /// cross, the other neighbouring edges are used instead. An offset equal to PointF.Empty is not
    /// inserted. Finally, second's vertices from secondNext on are spliced into first after
    /// firstVertex.
    /// </summary>
    private static void ConnectPolygons(Polygon first, Polygon second, PolygonConnection connection)
    {
        int firstVertex = connection.GetFirstVertexIndex();
        int secondVertex = connection.GetSecondVertexIndex();
        int firstPrevious = GetAdjacentIndex(first, firstVertex, false);
        int firstNext = GetAdjacentIndex(first, firstVertex, true);
        int secondPrevious = GetAdjacentIndex(second, secondVertex, false);
        int secondNext = GetAdjacentIndex(second, secondVertex, true);
        LineSegment firstSegment = GetSegment(first, firstVertex, firstNext);
        LineSegment secondSegment = GetSegment(second, secondVertex, secondPrevious);
        PointF firstOffset = GetOffsetPoint(firstSegment);
        PointF secondOffset = GetOffsetPoint(secondSegment);
        LineSegment bridge = new LineSegment(first.GetVertex(firstVertex).GetPoint(), second.GetVertex(secondVertex).GetPoint());
        LineSegment offsetBridge = new LineSegment(firstOffset, secondOffset);
        bool crosses = LineSegment.Intersects(bridge, offsetBridge);
        if (crosses)
        {
            firstSegment = GetSegment(first, firstVertex, firstPrevious);
            secondSegment = GetSegment(second, secondVertex, secondNext);
            firstOffset = GetOffsetPoint(firstSegment);
            secondOffset = GetOffsetPoint(secondSegment);
        }
        if (firstOffset != PointF.Empty)
        {
            first.InsertVertex(crosses ? firstVertex : firstNext, new Vertex(firstOffset));
        }
        if (secondOffset != PointF.Empty)
        {
            second.InsertVertex(crosses ? secondNext : secondVertex, new Vertex(secondOffset));
        }
        // The neighbours are recomputed here because the insertions above can shift indices.
        firstNext = GetAdjacentIndex(first, firstVertex, true);
        secondNext = GetAdjacentIndex(second, secondVertex, true);
        first.InsertVertices(firstNext, second.GetVerticesFrom(secondNext));
    }

    /// <summary>
    /// Compares polygons[index] with every other entry and keeps the smallest GetDistance, with
    /// ties keeping the earlier one. MergeLast calls this only while at least two polygons remain,
    /// so a connection is found.
    /// </summary>
    private static PolygonConnection FindClosestConnection(ArrayList polygons, int index)
    {
        PolygonConnection closest = null;
        for (int i = 0; i < polygons.Count; i++)
        {
            if (index == i)
            {
                continue;
            }
            PolygonConnection connection = new PolygonConnection((Polygon)polygons[index], (Polygon)polygons[i], index, i);
            if (closest == null || connection.GetDistance() < closest.GetDistance())
            {
                closest = connection;
            }
        }
        return closest;
    }

    /// <summary>
    /// Example: with 5 vertices, the previous index of 0 is 4 and the next index of 4 is 0.
    /// </summary>
    private static int GetAdjacentIndex(Polygon polygon, int index, bool next)
    {
        if (!next)
        {
            if (index == 0)
            {
                return polygon.GetVertexCount() - 1;
            }
            return index - 1;
        }
        if (index == polygon.GetVertexCount() - 1)
        {
            return 0;
        }
        return index + 1;
    }

    private static LineSegment GetSegment(Polygon polygon, int startIndex, int endIndex)
    {
        return new LineSegment(polygon.GetVertex(startIndex).GetPoint(), polygon.GetVertex(endIndex).GetPoint());
    }

    /// <summary>
    /// Returns what IntersectAt gives for 0.002f on the segment.
    /// </summary>
    private static PointF GetOffsetPoint(LineSegment segment)
    {
        return segment.IntersectAt(0.002f);
    }

    /// <summary>
    /// The search and the trace run on clones, so the prepared originals can still be returned as
    /// they are when no edges cross.
    /// </summary>
    private static Polygon SubtractCore(Polygon first, Polygon second)
    {
        first.Prepare(true);
        second.Prepare(true);
        Polygon firstCopy = first.Clone();
        Polygon secondCopy = second.Clone();
        bool hasIntersections = FindIntersections(firstCopy, secondCopy);
        return BuildDifference(firstCopy, secondCopy, hasIntersections, first, second);
    }

    /// <summary>
    /// Without crossings, a single-polygon containment result equal to first returns
    /// originalSecond, and any other single result returns originalFirst. Two separate polygons
    /// give an empty polygon.
    /// </summary>
    private static Polygon BuildDifference(Polygon first, Polygon second, bool hasIntersections, Polygon originalFirst, Polygon originalSecond)
    {
        if (!hasIntersections)
        {
            ClipResult containment = ResolveContainment(first, second);
            if (containment.GetPolygonCount() == 1)
            {
                if (containment.GetPolygon(0) == first)
                {
                    return originalSecond;
                }
                return originalFirst;
            }
            return new Polygon();
        }
        int[] startIndex = new int[1];
        bool startWithFirst = ChooseDifferenceStart(first, second, startIndex);
        // A value of -1 means neither polygon has a usable intersection vertex, so the result is
        // empty.
        if (startIndex[0] == -1)
        {
            return new Polygon();
        }
        Polygon result = TraceOutline(first, second, startIndex[0], startWithFirst, true);
        first.Normalize();
        second.Normalize();
        return result;
    }

    /// <summary>
    /// First is searched before second, and the return value is true only when the start vertex
    /// lies in first.
    /// </summary>
    private static bool ChooseDifferenceStart(Polygon first, Polygon second, int[] startIndex)
    {
        int index = FindStartVertex(first, second);
        if (index != -1)
        {
            startIndex[0] = index;
            return true;
        }
        startIndex[0] = FindStartVertex(second, first);
        return false;
    }

    /// <summary>
    /// Returns the first intersection vertex whose successor is also an intersection or lies inside
    /// other. The successor index wraps to 0, and -1 is returned when no vertex qualifies.
    /// </summary>
    private static int FindStartVertex(Polygon polygon, Polygon other)
    {
        for (int i = 0; i < polygon.GetVertexCount(); i++)
        {
            if (polygon.GetVertex(i).GetVertexType() != VertexType.Intersection)
            {
                continue;
            }
            Vertex next = polygon.GetVertex(polygon.WrapIndex(i + 1));
            if (next.GetVertexType() == VertexType.Intersection || other.ContainsPoint(next.GetPoint()))
            {
                return i;
            }
        }
        return -1;
    }
}
