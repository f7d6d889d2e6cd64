/*
 * Computes the union and the intersection of two polygons, and merges a set of polygons into a
 * single outline. Union and intersection orient both polygons the same way, find every point where
 * their edges cross or touch, and splice those points into the vertex lists as intersection
 * vertices. A walk then follows one polygon and switches to the other at each intersection vertex
 * to trace the result. When no edges meet, vertex containment counts decide the result instead.
 * Flatten joins the polygons of a set pairwise by their nearest vertices until one polygon
 * remains.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal class PolygonBoolean {
    /// <summary>
    /// Null or empty inputs return the other polygon as is. A null first with an empty second gives
    /// an empty set. Union changes the inputs themselves, because orientation and intersection
    /// vertices are applied to them in place.
    /// </summary>
    internal static PolygonSet Unite(Polygon first, Polygon second) {
        if (first == null && second == null) {
            return new PolygonSet();
        }
        if (second == null) {
            return new PolygonSet(first);
        }
        if (second.GetCount() == 0) {
            return first == null ? new PolygonSet() : new PolygonSet(first);
        }
        if (first == null) {
            return new PolygonSet(second);
        }
        if (first.GetCount() == 0) {
            return new PolygonSet(second);
        }
        return UniteCore(first, second);
    }

    /// <summary>
    /// A set of one returns its own polygon instance rather than a copy.
    /// </summary>
    internal static Polygon Flatten(PolygonSet set) {
        if (set.GetCount() == 0) {
            return new Polygon();
        }
        if (set.GetCount() == 1) {
            return set.GetPolygon(0);
        }
        return MergeAll(set);
    }

    /// <summary>
    /// Any null or empty input gives an empty polygon, since nothing can overlap it.
    /// </summary>
    internal static Polygon Intersect(Polygon first, Polygon second) {
        if (first == null) {
            return new Polygon();
        }
        if (second == null) {
            return new Polygon();
        }
        if (first.GetCount() == 0) {
            return new Polygon();
        }
        if (second.GetCount() == 0) {
            return new Polygon();
        }
        return IntersectCore(first, second);
    }

    private static PolygonSet UniteCore(Polygon first, Polygon second) {
        // Both polygons must share one orientation so that the walk in Traverse runs the same way
        // round each polygon.
        first.Orient(true);
        second.Orient(true);
        bool intersecting = FindIntersections(first, second);
        return BuildUnion(first, second, intersecting);
    }

    /// <summary>
    /// Fewer than three vertices makes no area, so such polygons are reported as not intersecting
    /// and are left unchanged. Every subject edge is tested against every clip edge. Found points
    /// are kept per edge in the builder and are only spliced in after the loops, so vertex indices
    /// stay fixed while edges are being compared.
    /// </summary>
    private static bool FindIntersections(Polygon subject, Polygon clip) {
        if (subject.GetCount() < 3) {
            return false;
        }
        if (clip.GetCount() < 3) {
            return false;
        }
        ChainBuilder builder = new ChainBuilder(subject, clip);
        for (int i = 0; i < subject.GetCount(); i++) {
            builder.SetSubjectPoint(subject.GetVertex(i).GetPoint());
            builder.SetSubjectIndex(i);
            builder.SetSubjectNextIndex(subject.WrapIndex(i + 1));
            LineSegment edge = GetEdge(subject, i);
            for (int j = 0; j < clip.GetCount(); j++) {
                builder.SetClipIndex(j);
                ProcessEdgePair(builder, edge);
            }
        }
        if (builder.HasIntersections()) {
            InsertIntersections(builder, true);
            InsertIntersections(builder, false);
        }
        return builder.HasIntersections();
    }

    /// <summary>
    /// The clip edge runs from clip vertex j to its wrapped successor. A touch, where a vertex lies
    /// on the other polygon's edge, is handled first and replaces the crossing test for this pair.
    /// </summary>
    private static void ProcessEdgePair(ChainBuilder builder, LineSegment subjectEdge) {
        builder.SetClipPoint(builder.GetClip().GetVertex(builder.GetClipIndex()).GetPoint());
        builder.SetClipNextIndex(builder.GetClip().WrapIndex(builder.GetClipIndex() + 1));
        LineSegment clipEdge = GetEdge(builder.GetClip(), builder.GetClipIndex());
        if (HandleTouching(subjectEdge, clipEdge, builder)) {
            return;
        }
        PointF[] array = new PointF[1];
        bool crossed = LineSegment.Intersect(subjectEdge, clipEdge, array, true);
        builder.SetIntersection(array[0]);
        if (!crossed) {
            return;
        }
        // A crossing at either edge's end is dropped. The same point is the start of the next
        // edge, so it is counted only once.
        if (GeometryHelper.PointsEqual(builder.GetIntersection(), clipEdge.GetEnd())) {
            return;
        }
        if (GeometryHelper.PointsEqual(builder.GetIntersection(), subjectEdge.GetEnd())) {
            return;
        }
        // The point is recorded on both edges, and each list is ordered by distance from that
        // edge's own start vertex.
        InsertSorted(builder.GetSubjectIntersections(builder.GetSubjectIndex()), builder.GetSubjectDistances(builder.GetSubjectIndex()), builder.GetSubjectPoint(), array[0]);
        InsertSorted(builder.GetClipIntersections(builder.GetClipIndex()), builder.GetClipDistances(builder.GetClipIndex()), builder.GetClipPoint(), array[0]);
        builder.SetHasIntersections(true);
    }

    private static bool HandleTouching(LineSegment subjectEdge, LineSegment clipEdge, ChainBuilder builder) {
        bool touching = false;
        // Both checks always run, with no short-circuit, so a vertex of each polygon can be marked
        // in the same pass.
        if (TryMarkTouch(subjectEdge, builder, true)) {
            touching = true;
        }
        if (TryMarkTouch(clipEdge, builder, false)) {
            touching = true;
        }
        return touching;
    }

    private static bool TryMarkTouch(LineSegment edge, ChainBuilder builder, bool onSubject) {
        // On the subject side, the current clip vertex is tested against the subject edge, and the
        // reverse on the clip side.
        if (edge.Contains(onSubject ? builder.GetClipPoint() : builder.GetSubjectPoint())) {
            MarkTouch(edge, builder, onSubject);
            return true;
        }
        return false;
    }

    private static void MarkTouch(LineSegment edge, ChainBuilder builder, bool onSubject) {
        builder.SetHasIntersections(true);
        // The touching vertex is itself marked as an intersection, so Traverse will switch
        // polygons there.
        Vertex vertex = onSubject ? builder.GetClip().GetVertex(builder.GetClipIndex()) : builder.GetSubject().GetVertex(builder.GetSubjectIndex());
        vertex.SetVertexType(VertexType.Intersection);
        if (MarkEndpoint(edge, builder, onSubject, true, vertex)) {
            return;
        }
        if (MarkEndpoint(edge, builder, onSubject, false, vertex)) {
            return;
        }
        // A touch in the middle of the edge adds the touching point to that edge's sorted list.
        if (onSubject) {
            InsertSorted(builder.GetSubjectIntersections(builder.GetSubjectIndex()), builder.GetSubjectDistances(builder.GetSubjectIndex()), builder.GetSubjectPoint(), builder.GetClipPoint());
        } else {
            InsertSorted(builder.GetClipIntersections(builder.GetClipIndex()), builder.GetClipDistances(builder.GetClipIndex()), builder.GetClipPoint(), builder.GetSubjectPoint());
        }
    }

    /// <summary>
    /// When the touching point equals the edge's start or end, the matching vertex of the edge's
    /// own polygon is marked and snapped to the exact same point. No extra vertex is inserted in
    /// that case.
    /// </summary>
    private static bool MarkEndpoint(LineSegment edge, ChainBuilder builder, bool onSubject, bool atStart, Vertex vertex) {
        PointF endpoint = atStart ? edge.GetStart() : edge.GetEnd();
        if (!GeometryHelper.PointsEqual(endpoint, vertex.GetPoint())) {
            return false;
        }
        Vertex target = onSubject
            ? builder.GetSubject().GetVertex(atStart ? builder.GetSubjectIndex() : builder.GetSubjectNextIndex())
            : builder.GetClip().GetVertex(atStart ? builder.GetClipIndex() : builder.GetClipNextIndex());
        target.SetVertexType(VertexType.Intersection);
        target.SetPoint(vertex.GetPoint());
        return true;
    }

    private static LineSegment GetEdge(Polygon polygon, int index) {
        return new LineSegment(polygon.GetVertex(index).GetPoint(), polygon.GetVertex(polygon.WrapIndex(index + 1)).GetPoint());
    }

    /// <summary>
    /// Keeps distances ascending, with the vertex list in step. For example, distances [2, 5] with
    /// a new 3 give [2, 3, 5]. A distance equal to a stored one counts as a duplicate and is
    /// skipped.
    /// </summary>
    private static void InsertSorted(ArrayList vertices, ArrayList distances, PointF origin, PointF point) {
        float distance = GeometryHelper.Distance(origin, point);
        bool handled = false;
        for (int i = 0; i < distances.Count; i++) {
            if (distance < (float)distances[i]) {
                vertices.Insert(i, new Vertex(point, VertexType.Intersection));
                distances.Insert(i, distance);
                handled = true;
                break;
            }
            if (distance == (float)distances[i]) {
                handled = true;
                break;
            }
        }
        if (!handled) {
            vertices.Add(new Vertex(point, VertexType.Intersection));
            distances.Add(distance);
        }
    }

    private static void InsertIntersections(ChainBuilder builder, bool subject) {
        Polygon polygon = subject ? builder.GetSubject() : builder.GetClip();
        // The points for edge i go right after vertex i. The offset grows by each earlier
        // insertion. For example, with two points on edge 0, original vertex 1 moves to index 3,
        // and edge 1's points go in at 1 + 3 = 4.
        int offset = 1;
        int count = polygon.GetCount();
        for (int i = 0; i < count; i++) {
            ArrayList intersections = subject ? builder.GetSubjectIntersections(i) : builder.GetClipIntersections(i);
            polygon.InsertVertices(i + offset, intersections);
            offset += intersections.Count;
        }
    }

    /// <summary>
    /// The chosen index is written into start[0]. If the start vertex of one polygon is an
    /// intersection, the walk begins on the other polygon. Otherwise it begins on the polygon whose
    /// start point has the smaller X, and equal X is settled by the smaller Y.
    /// </summary>
    private static bool FindUnionStart(Polygon first, Polygon second, int[] start) {
        int firstIndex = first.GetStartIndex();
        int secondIndex = second.GetStartIndex();
        bool fromFirst;
        if (first.StartVertexIs(VertexType.Intersection)) {
            fromFirst = false;
        } else if (second.StartVertexIs(VertexType.Intersection)) {
            fromFirst = true;
        } else {
            PointF point = first.GetVertex(firstIndex).GetPoint();
            PointF point2 = second.GetVertex(secondIndex).GetPoint();
            if (point.X < point2.X) {
                fromFirst = true;
            } else if (point.X != point2.X) {
                fromFirst = false;
            } else {
                fromFirst = point.Y < point2.Y;
            }
        }
        start[0] = fromFirst ? firstIndex : secondIndex;
        return fromFirst;
    }

    private static PolygonSet BuildUnion(Polygon first, Polygon second, bool intersecting) {
        if (!intersecting) {
            return ResolveContainment(first, second);
        }
        int[] start = new int[1];
        bool fromFirst = FindUnionStart(first, second, start);
        int index = start[0];
        Polygon result = Traverse(first, second, index, fromFirst, false);
        // Cleanup runs on both inputs after the walk, because they still hold the spliced
        // intersection vertices.
        first.Cleanup();
        second.Cleanup();
        return new PolygonSet(result);
    }

    /// <summary>
    /// Points equal to the last or the first appended point are skipped, so touch points shared by
    /// both polygons appear once. The walk ends on a return to the start index on the start
    /// polygon. The limit of combined vertex counts stops a walk that never returns, and an index
    /// of -1 means the vertex is missing from the other polygon.
    /// </summary>
    private static Polygon Traverse(Polygon first, Polygon second, int startIndex, bool fromFirst, bool skipFirstStop) {
        Polygon start = fromFirst ? first : second;
        Polygon result = new Polygon();
        int index = startIndex;
        int limit = first.GetCount() + second.GetCount();
        Polygon current = start;
        while (true) {
            Vertex vertex = current.GetVertex(index);
            if (result.GetCount() == 0
                || (!result.GetVertex(result.GetCount() - 1).GetPoint().Equals(vertex.GetPoint())
                    && !result.GetVertex(0).GetPoint().Equals(vertex.GetPoint()))) {
                result.AddVertex(vertex);
            }
            index = index != current.GetCount() - 1 ? index + 1 : 0;
            // The stop checks and any switch are skipped for the first vertex only, so a walk that
            // starts on an intersection vertex first moves along its own polygon.
            if (skipFirstStop) {
                skipFirstStop = false;
                continue;
            }
            if (index == startIndex && ReferenceEquals(current, start)) {
                break;
            }
            if (result.GetCount() > limit) {
                break;
            }
            if (vertex.GetVertexType() == VertexType.Normal) {
                continue;
            }
            // At a non-normal vertex, the walk moves to the other polygon at the position IndexOf
            // gives for this vertex and continues from the vertex after it.
            current = ReferenceEquals(current, first) ? second : first;
            index = current.IndexOf(vertex);
            if (index == startIndex && ReferenceEquals(current, start)) {
                break;
            }
            if (index == -1) {
                break;
            }
            index = index != current.GetCount() - 1 ? index + 1 : 0;
            if (index == startIndex && ReferenceEquals(current, start)) {
                break;
            }
        }
        result.Cleanup();
        return result;
    }

    /// <summary>
    /// The first polygon alone is returned if any vertex of the second lies inside it, not only
    /// when all of them do. The same test is then made the other way round. With no vertices inside
    /// either way, both polygons are returned as separate parts.
    /// </summary>
    private static PolygonSet ResolveContainment(Polygon first, Polygon second) {
        int inside = CountInside(first, second);
        if (inside == second.GetCount()) {
            return new PolygonSet(first);
        }
        if (inside != 0) {
            return new PolygonSet(first);
        }
        inside = CountInside(second, first);
        if (inside == first.GetCount()) {
            return new PolygonSet(second);
        }
        if (inside != 0) {
            return new PolygonSet(second);
        }
        return new PolygonSet(first, second);
    }

    private static int CountInside(Polygon container, Polygon polygon) {
        int count = 0;
        for (int i = 0; i < polygon.GetCount(); i++) {
            if (container.Contains(polygon.GetVertex(i).GetPoint())) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Each merge removes two polygons and inserts one, so the loop index always names the current
    /// last polygon. After the loop one polygon remains at position 0.
    /// </summary>
    private static Polygon MergeAll(PolygonSet set) {
        set.Orient(true);
        ArrayList polygons = new ArrayList(set.GetPolygons());
        for (int i = polygons.Count - 1; i > 0; i--) {
            MergeNearest(polygons, i);
        }
        return (Polygon)polygons[0];
    }

    private static void MergeNearest(ArrayList polygons, int index) {
        VertexPair pair = FindNearestPair(polygons, index);
        Polygon merged = (Polygon)polygons[pair.GetFirstIndex()];
        Polygon other = (Polygon)polygons[pair.GetSecondIndex()];
        Join(merged, other, pair);
        // Removing the first index before the second keeps the second index valid while the first
        // is the higher one. This holds when it is the last position passed in by MergeAll.
        polygons.RemoveAt(pair.GetFirstIndex());
        polygons.RemoveAt(pair.GetSecondIndex());
        polygons.Insert(0, merged);
    }

    /// <summary>
    /// A bridge joins the two nearest vertices. A point is placed just along one adjoining edge of
    /// each polygon, and the second polygon's vertices are then spliced in after the first vertex.
    /// </summary>
    private static void Join(Polygon first, Polygon second, VertexPair pair) {
        int firstIndex = pair.GetFirstVertexIndex();
        int secondIndex = pair.GetSecondVertexIndex();
        int firstPrevious = GetNeighborIndex(first, firstIndex, false);
        int firstNext = GetNeighborIndex(first, firstIndex, true);
        int secondPrevious = GetNeighborIndex(second, secondIndex, false);
        int secondNext = GetNeighborIndex(second, secondIndex, true);
        LineSegment firstEdge = GetSegment(first, firstIndex, firstNext);
        LineSegment secondEdge = GetSegment(second, secondIndex, secondPrevious);
        PointF firstPoint = GetOffsetPoint(firstEdge);
        PointF secondPoint = GetOffsetPoint(secondEdge);
        LineSegment bridge = new LineSegment(first.GetVertex(firstIndex).GetPoint(), second.GetVertex(secondIndex).GetPoint());
        LineSegment offsetBridge = new LineSegment(firstPoint, secondPoint);
        // If the bridge between the vertices crosses the bridge between the offset points, the
        // edges on the opposite sides are used instead, so the two bridges run side by side.
        bool crossed = LineSegment.Crosses(bridge, offsetBridge);
        if (crossed) {
            firstEdge = GetSegment(first, firstIndex, firstPrevious);
            secondEdge = GetSegment(second, secondIndex, secondNext);
            firstPoint = GetOffsetPoint(firstEdge);
            secondPoint = GetOffsetPoint(secondEdge);
        }
        if (firstPoint != PointF.Empty) {
            first.InsertVertex(crossed ? firstIndex : firstNext, new Vertex(firstPoint));
        }
        if (secondPoint != PointF.Empty) {
            second.InsertVertex(crossed ? secondNext : secondIndex, new Vertex(secondPoint));
        }
        // Neighbor indices are read again because the inserted offset vertices have shifted
        // positions.
        firstNext = GetNeighborIndex(first, firstIndex, true);
        secondNext = GetNeighborIndex(second, secondIndex, true);
        first.InsertVertices(firstNext, second.GetVerticesFrom(secondNext));
    }

    /// <summary>
    /// Ties keep the earlier candidate because the comparison is strict. With only one polygon in
    /// the list, the result is null.
    /// </summary>
    private static VertexPair FindNearestPair(ArrayList polygons, int index) {
        VertexPair nearest = null;
        for (int i = 0; i < polygons.Count; i++) {
            if (i == index) {
                continue;
            }
            VertexPair pair = new VertexPair((Polygon)polygons[index], (Polygon)polygons[i], index, i);
            if (nearest == null || pair.GetDistance() < nearest.GetDistance()) {
                nearest = pair;
            }
        }
        return nearest;
    }

    private static int GetNeighborIndex(Polygon polygon, int index, bool forward) {
        if (forward) {
            if (index == polygon.GetCount() - 1) {
                return 0;
            }
            return index + 1;
        }
        if (index == 0) {
            return polygon.GetCount() - 1;
        }
        return index - 1;
    }

    private static LineSegment GetSegment(Polygon polygon, int startIndex, int endIndex) {
        return new LineSegment(polygon.GetVertex(startIndex).GetPoint(), polygon.GetVertex(endIndex).GetPoint());
    }

    private static PointF GetOffsetPoint(LineSegment segment) {
        // The point lies a fixed 0.002 along the segment, as measured by GetPointAt.
        return segment.GetPointAt(0.002f);
    }

    private static Polygon IntersectCore(Polygon first, Polygon second) {
        first.Orient(true);
        second.Orient(true);
        // The clones receive the intersection vertices, so the inputs keep their original vertex
        // lists. They are still reoriented, and the originals are what a containment result
        // returns.
        Polygon firstCopy = first.Clone();
        Polygon secondCopy = second.Clone();
        bool intersecting = FindIntersections(firstCopy, secondCopy);
        return BuildIntersection(firstCopy, secondCopy, intersecting, first, second);
    }

    private static Polygon BuildIntersection(Polygon first, Polygon second, bool intersecting, Polygon originalFirst, Polygon originalSecond) {
        if (intersecting) {
            int[] start = new int[1];
            bool fromFirst = FindIntersectionStart(first, second, start);
            // If no intersection vertex on either polygon leads into the other, the overlap is
            // treated as empty.
            if (start[0] == -1) {
                return new Polygon();
            }
            Polygon result = Traverse(first, second, start[0], fromFirst, true);
            first.Cleanup();
            second.Cleanup();
            return result;
        }
        PolygonSet set = ResolveContainment(first, second);
        if (set.GetCount() != 1) {
            return new Polygon();
        }
        // ResolveContainment returns the containing polygon, so the intersection is the other one.
        // Two polygons in the set mean they are disjoint, which gives the empty polygon returned
        // above.
        if (ReferenceEquals(set.GetPolygon(0), first)) {
            return originalSecond;
        }
        return originalFirst;
    }

    /// <summary>
    /// A start found on the first polygon is preferred. Otherwise the second polygon is searched,
    /// and start[0] may end as -1.
    /// </summary>
    private static bool FindIntersectionStart(Polygon first, Polygon second, int[] start) {
        int index = FindEntryIndex(first, second);
        if (index != -1) {
            start[0] = index;
            return true;
        }
        start[0] = FindEntryIndex(second, first);
        return false;
    }

    private static int FindEntryIndex(Polygon polygon, Polygon other) {
        int result = -1;
        for (int i = 0; i < polygon.GetCount(); i++) {
            if (polygon.GetVertex(i).GetVertexType() != VertexType.Intersection) {
                continue;
            }
            Vertex next = polygon.GetVertex(polygon.WrapIndex(i + 1));
            // An entry point is an intersection vertex whose next vertex is also an intersection
            // or lies inside the other polygon. The walk from there therefore heads into the
            // overlap.
            if (next.GetVertexType() == VertexType.Intersection || other.Contains(next.GetPoint())) {
                result = i;
                break;
            }
        }
        return result;
    }
}
