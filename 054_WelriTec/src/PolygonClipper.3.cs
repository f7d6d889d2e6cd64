/*
 * Computes the union and intersection outlines of two polygons, and merges a list of polygons into
 * one by bridging their closest vertices. Both boolean operations first close the polygons.
 * MarkIntersections then tests every edge pair and collects the crossing and touching points for
 * each edge in a Contour, inserting them into the vertex lists only after all pairs are tested. If
 * no edge crosses, ResolveContainment decides by counting how many vertices of one polygon lie
 * inside the other. Otherwise TraceOutline walks one polygon and hops to the other at each
 * intersection vertex. Union works on the passed polygons themselves, while intersection marks and
 * walks the objects returned by Clone.
 */
using System.Collections;
using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

/// <summary>
/// Boolean operations (union and intersection) on polygon outlines.
/// </summary>
internal class PolygonClipper
{
    /// <summary>
    /// Joins two polygons into one outline, or keeps them apart if they don't touch.
    /// </summary>
    internal static PolygonList Union(Polygon subject, Polygon clip)
    {
        // When both inputs are null there is nothing to join, so an empty list comes back rather
        // than null.
        if (subject == null && clip == null) {
            return new PolygonList();
        }
        // When one side is null or has no vertices, the other is returned unchanged. For example,
        // a triangle united with an empty clip yields a list holding just that triangle.
        if (clip == null || clip.GetVertexCount() == 0) {
            return new PolygonList(subject);
        }
        if (subject == null || subject.GetVertexCount() == 0) {
            return new PolygonList(clip);
        }
        return MergePolygons(subject, clip);
    }

    /// <summary>
    /// Turns a list of polygons into a single polygon.
    /// </summary>
    internal static Polygon ReduceToPolygon(PolygonList polygons)
    {
        // With no polygons the result is an empty Polygon. With exactly one, that same object is
        // returned without any bridging.
        if (polygons.GetCount() == 0) {
            return new Polygon();
        }
        if (polygons.GetCount() == 1) {
            return polygons.GetPolygon(0);
        }
        return MergeAll(polygons);
    }

    /// <summary>
    /// Returns the region shared by both polygons.
    /// </summary>
    internal static Polygon Intersect(Polygon subject, Polygon clip)
    {
        // If either side is missing or has no vertices, there is no shared region, so an empty
        // Polygon is returned.
        if (subject == null || clip == null || clip.GetVertexCount() == 0 || subject.GetVertexCount() == 0) {
            return new Polygon();
        }
        return IntersectCore(subject, clip);
    }

    private static PolygonList MergePolygons(Polygon subject, Polygon clip)
    {
        // Both inputs are closed before marking, so the edge from the last vertex back to the
        // first is tested too; GetEdge wraps to it through WrapIndex. Marking inserts vertices
        // into these same objects.
        subject.SetClosed(true);
        clip.SetClosed(true);
        bool intersects = MarkIntersections(subject, clip);
        return Overlay(subject, clip, intersects);
    }

    /// <summary>
    /// Tests every edge of the subject against every edge of the clip and
    /// inserts the crossing points into both polygons.
    /// </summary>
    private static bool MarkIntersections(Polygon subject, Polygon clip)
    {
        // A polygon with fewer than three vertices reports no crossings, so Overlay falls back to
        // the containment test.
        if (subject.GetVertexCount() < 3 || clip.GetVertexCount() < 3) {
            return false;
        }

        // The Contour keeps, per original edge index, pending points and their distances from the
        // edge start. Nothing is inserted during the loops, so i and j keep referring to the
        // original vertices.
        Contour contour = new Contour(subject, clip);
        for (int i = 0; i < subject.GetVertexCount(); i++) {
            contour.SetSubjectStart(subject.GetVertex(i).GetPoint());
            contour.SetSubjectIndex(i);
            contour.SetSubjectNextIndex(subject.WrapIndex(i + 1));
            LineSegment subjectEdge = GetEdge(subject, i);
            for (int j = 0; j < clip.GetVertexCount(); j++) {
                contour.SetClipIndex(j);
                IntersectEdge(contour, subjectEdge);
            }
        }

        // Pending points are inserted into the subject first and then the clip. Each pass uses its
        // own per-edge lists, so the two insertions do not affect each other's indices.
        if (contour.HasIntersections()) {
            InsertPendingIntersections(contour, true);
            InsertPendingIntersections(contour, false);
        }
        return contour.HasIntersections();
    }

    private static void IntersectEdge(Contour contour, LineSegment subjectEdge)
    {
        // The clip edge's start point and next index are stored on the Contour because the
        // vertex-contact helpers read them from there.
        contour.SetClipStart(contour.GetClip().GetVertex(contour.GetClipIndex()).GetPoint());
        contour.SetClipNextIndex(contour.GetClip().WrapIndex(contour.GetClipIndex() + 1));
        LineSegment clipEdge = GetEdge(contour.GetClip(), contour.GetClipIndex());

        // A vertex touching the other edge counts as the contact for this pair, so the general
        // crossing test is skipped.
        if (HandleVertexContacts(subjectEdge, clipEdge, contour)) {
            return;
        }

        PointF[] result = new PointF[1];
        // The crossing point comes back through the one-element array. It is stored on the Contour
        // even when no crossing is found, and then ignored.
        bool found = LineSegment.FindIntersection(subjectEdge, clipEdge, result, true);
        contour.SetIntersection(result[0]);
        if (!found) {
            return;
        }
        // crossings at an edge end are picked up as the start of the following edge
        if (PointMath.PointsEqual(contour.GetIntersection(), clipEdge.GetEnd())) {
            return;
        }
        if (PointMath.PointsEqual(contour.GetIntersection(), subjectEdge.GetEnd())) {
            return;
        }

        // The same crossing is queued on both edges, each list ordered by distance from its own
        // edge's start.
        InsertByDistance(contour.GetSubjectPoints(contour.GetSubjectIndex()), contour.GetSubjectDistances(contour.GetSubjectIndex()), contour.GetSubjectStart(), result[0]);
        InsertByDistance(contour.GetClipPoints(contour.GetClipIndex()), contour.GetClipDistances(contour.GetClipIndex()), contour.GetClipStart(), result[0]);
        contour.SetIntersects(true);
    }

    private static bool HandleVertexContacts(LineSegment subjectEdge, LineSegment clipEdge, Contour contour)
    {
        bool touched = false;
        // Two separate checks are made rather than a short-circuit, so when each edge touches the
        // other's start vertex, both contacts get marked.
        if (TouchesStartVertex(subjectEdge, contour, true)) {
            touched = true;
        }
        if (TouchesStartVertex(clipEdge, contour, false)) {
            touched = true;
        }
        return touched;
    }

    /// <summary>
    /// Checks whether the edge runs through the start vertex of the other polygon's edge.
    /// </summary>
    private static bool TouchesStartVertex(LineSegment edge, Contour contour, bool isSubjectEdge)
    {
        // For a subject edge the probe is the clip edge's start, and for a clip edge it is the
        // subject edge's start.
        PointF point = isSubjectEdge ? contour.GetClipStart() : contour.GetSubjectStart();
        if (!edge.Contains(point)) {
            return false;
        }
        MarkVertexContact(edge, contour, isSubjectEdge);
        return true;
    }

    private static void MarkVertexContact(LineSegment edge, Contour contour, bool isSubjectEdge)
    {
        // The touched start vertex of the other polygon is marked as an intersection in place.
        contour.SetIntersects(true);

        ContourVertex vertex = isSubjectEdge
            ? contour.GetClip().GetVertex(contour.GetClipIndex())
            : contour.GetSubject().GetVertex(contour.GetSubjectIndex());
        vertex.SetVertexType(VertexType.Intersection);

        // If the touched vertex coincides with either end of the edge, the edge's own endpoint
        // vertex is marked instead of queuing a new point. The start end is checked first.
        if (MarkMatchingEndpoint(edge, contour, isSubjectEdge, true, vertex)) {
            return;
        }
        if (MarkMatchingEndpoint(edge, contour, isSubjectEdge, false, vertex)) {
            return;
        }

        // Otherwise the touched point lies inside the edge and is queued on it like an ordinary
        // crossing, measured from the edge's start.
        ArrayList points = isSubjectEdge
            ? contour.GetSubjectPoints(contour.GetSubjectIndex())
            : contour.GetClipPoints(contour.GetClipIndex());
        InsertByDistance(points,
            isSubjectEdge ? contour.GetSubjectDistances(contour.GetSubjectIndex()) : contour.GetClipDistances(contour.GetClipIndex()),
            isSubjectEdge ? contour.GetSubjectStart() : contour.GetClipStart(),
            isSubjectEdge ? contour.GetClipStart() : contour.GetSubjectStart());
    }

    /// <summary>
    /// If an end of the edge sits on the given vertex, marks the matching vertex of the edge's polygon.
    /// </summary>
    private static bool MarkMatchingEndpoint(LineSegment edge, Contour contour, bool isSubjectEdge, bool atStart, ContourVertex vertex)
    {
        PointF endpoint = atStart ? edge.GetStart() : edge.GetEnd();
        if (!PointMath.PointsEqual(endpoint, vertex.GetPoint())) {
            return false;
        }

        ContourVertex match = isSubjectEdge
            ? contour.GetSubject().GetVertex(atStart ? contour.GetSubjectIndex() : contour.GetSubjectNextIndex())
            : contour.GetClip().GetVertex(atStart ? contour.GetClipIndex() : contour.GetClipNextIndex());
        match.SetVertexType(VertexType.Intersection);
        // Snapping the matching vertex to the touched vertex's coordinates leaves both polygons
        // holding the same point at the contact.
        match.SetPoint(vertex.GetPoint());
        return true;
    }

    private static LineSegment GetEdge(Polygon polygon, int index)
    {
        // The edge runs from vertex index to its wrapped successor, so the last index gives the
        // closing edge back to vertex 0.
        return new LineSegment(polygon.GetVertex(index).GetPoint(), polygon.GetVertex(polygon.WrapIndex(index + 1)).GetPoint());
    }

    /// <summary>
    /// Inserts a crossing point so the list stays sorted by distance from the origin;
    /// a point at an already known distance is skipped.
    /// </summary>
    private static void InsertByDistance(ArrayList points, ArrayList distances, PointF origin, PointF point)
    {
        // Example: with distances [2, 5], a point at distance 3 is inserted at index 1, a point at
        // 5 is dropped as a duplicate, and a point at 7 is appended. The points and distances
        // lists are always changed together, so they stay the same length.
        float distance = PointMath.Distance(origin, point);
        bool placed = false;
        for (int i = 0; i < distances.Count; i++) {
            float current = (float) distances[i];
            if (distance < current) {
                points.Insert(i, new ContourVertex(point, VertexType.Intersection));
                distances.Insert(i, distance);
                placed = true;
                break;
            }
            if (distance == current) {
                placed = true;
                break;
            }
        }

        if (!placed) {
            points.Add(new ContourVertex(point, VertexType.Intersection));
            distances.Add(distance);
        }
    }

    private static void InsertPendingIntersections(Contour contour, bool isSubject)
    {
        Polygon polygon = isSubject ? contour.GetSubject() : contour.GetClip();
        // The count is read once, so the loop visits only the original vertices, even though
        // insertions make the polygon longer.
        int count = polygon.GetVertexCount();
        // Points for edge i belong right after vertex i, hence the starting offset of 1. Each
        // insertion shifts later vertices by its size. Example: if edge 0 gets 2 points, they go
        // to indices 1 and 2, original vertex 1 moves to index 3, and edge 1's points go in at 1 +
        // 3 = 4.
        int offset = 1;
        for (int i = 0; i < count; i++) {
            ArrayList points = isSubject ? contour.GetSubjectPoints(i) : contour.GetClipPoints(i);
            polygon.InsertPoints(i + offset, points);
            offset += points.Count;
        }
    }

    /// <summary>
    /// Picks the polygon the outline walk starts on.
    /// </summary>
    private static bool FindStartVertex(Polygon subject, Polygon clip, int[] startIndex)
    {
        int subjectIndex = subject.GetExtremeIndex();
        int clipIndex = clip.GetExtremeIndex();
        bool useSubject;

        // An intersection at the subject's extreme vertex makes the walk start on the clip, and the
        // reverse; otherwise the vertex at the smaller X wins, and Y breaks a tie.
        if (subject.GetVertex(subjectIndex).GetVertexType() == VertexType.Intersection) {
            useSubject = false;
        } else if (clip.GetVertex(clipIndex).GetVertexType() == VertexType.Intersection) {
            useSubject = true;
        } else {
            PointF subjectPoint = subject.GetVertex(subjectIndex).GetPoint();
            PointF clipPoint = clip.GetVertex(clipIndex).GetPoint();
            // Example: subject (1, 5) against clip (1, 3) has equal X, so the lower Y wins and the
            // walk starts on the clip. When both X and Y are equal, the clip is chosen.
            if (subjectPoint.X < clipPoint.X) {
                useSubject = true;
            } else if (subjectPoint.X != clipPoint.X) {
                useSubject = false;
            } else {
                useSubject = subjectPoint.Y < clipPoint.Y;
            }
        }

        // The chosen index is passed back through the one-element array, and the bool says which
        // polygon it belongs to.
        startIndex[0] = useSubject ? subjectIndex : clipIndex;
        return useSubject;
    }

    private static PolygonList Overlay(Polygon subject, Polygon clip, bool intersects)
    {
        if (!intersects) {
            return ResolveContainment(subject, clip);
        }

        int[] startIndex = new int[1];
        bool fromSubject = FindStartVertex(subject, clip, startIndex);
        Polygon outline = TraceOutline(subject, clip, startIndex[0], fromSubject, false);
        // Complete is called on both inputs only after the walk has read their vertices.
        subject.Complete();
        clip.Complete();
        return new PolygonList(outline);
    }

    /// <summary>
    /// Walks along one polygon and switches to the other one at every intersection vertex.
    /// </summary>
    private static Polygon TraceOutline(Polygon subject, Polygon clip, int startIndex, bool fromSubject, bool skipFirstCheck)
    {
        Polygon start = fromSubject ? subject : clip;
        Polygon result = new Polygon();
        int index = startIndex;
        // The vertex count of both polygons together serves as a cap that ends the walk if the
        // start vertex is never reached again.
        int limit = subject.GetVertexCount() + clip.GetVertexCount();
        Polygon current = start;

        while (true) {
            ContourVertex vertex = current.GetVertex(index);
            // A vertex is added only if its point differs from both the last and the first point
            // collected. This keeps shared intersection points from appearing twice when the walk
            // switches polygons or comes back round.
            if (result.GetVertexCount() == 0
                || (!result.GetVertex(result.GetVertexCount() - 1).GetPoint().Equals(vertex.GetPoint())
                    && !result.GetVertex(0).GetPoint().Equals(vertex.GetPoint()))) {
                result.AddVertex(vertex);
            }

            index = (index != current.GetVertexCount() - 1) ? index + 1 : 0;

            // With skipFirstCheck set, the first step skips the stop tests and the switch, so a
            // walk that begins on an intersection vertex first moves along its own polygon.
            if (skipFirstCheck) {
                skipFirstCheck = false;
                continue;
            }
            if (index == startIndex && ReferenceEquals(current, start)) {
                break;
            }
            if (result.GetVertexCount() > limit) {
                break;
            }
            // Normal vertices keep the walk on the current polygon. Only intersection vertices
            // cause a switch.
            if (vertex.GetVertexType() == VertexType.Normal) {
                continue;
            }

            current = ReferenceEquals(current, subject) ? clip : subject;
            // The same vertex is looked up in the other polygon. A missing match (-1) ends the
            // walk, and otherwise the walk moves one step past it so it is not visited twice.
            index = current.IndexOf(vertex);
            if (index == startIndex && ReferenceEquals(current, start)) {
                break;
            }
            if (index == -1) {
                break;
            }

            index = (index != current.GetVertexCount() - 1) ? index + 1 : 0;
            if (index == startIndex && ReferenceEquals(current, start)) {
                break;
            }
        }

        result.Complete();
        return result;
    }

    /// <summary>
    /// Handles two polygons whose edges don't cross: one may lie inside the other.
    /// </summary>
    private static PolygonList ResolveContainment(Polygon subject, Polygon clip)
    {
        int contained = CountContainedVertices(subject, clip);
        // The subject is returned when at least one clip vertex lies inside it. Example: a small
        // square lying wholly inside a large one returns just the large square.
        if (contained == clip.GetVertexCount() || contained != 0) {
            return new PolygonList(subject);
        }

        contained = CountContainedVertices(clip, subject);
        // The test is then repeated with the roles swapped. When neither polygon holds a vertex of
        // the other, both are returned as separate outlines.
        if (contained == subject.GetVertexCount() || contained != 0) {
            return new PolygonList(clip);
        }

        return new PolygonList(subject, clip);
    }

    private static int CountContainedVertices(Polygon container, Polygon polygon)
    {
        int count = 0;
        for (int i = 0; i < polygon.GetVertexCount(); i++) {
            if (container.ContainsPoint(polygon.GetVertex(i).GetPoint())) {
                count++;
            }
        }
        return count;
    }

    private static Polygon MergeAll(PolygonList polygons)
    {
        // The list is walked from its last index down to 1. Each merge removes two entries and
        // puts the joined polygon back at the front, so the list shrinks by one each time and ends
        // with the result at index 0.
        polygons.SetClosed(true);
        ArrayList list = new ArrayList(polygons.ToArray());
        for (int i = list.Count - 1; i > 0; i--) {
            MergeWithClosest(list, i);
        }
        return (Polygon) list[0];
    }

    /// <summary>
    /// Joins the polygon at the given index to the polygon closest to it.
    /// </summary>
    private static void MergeWithClosest(ArrayList polygons, int index)
    {
        // The polygon at index is paired with the other polygon whose vertex pair reports the
        // smallest distance.
        ClosestVertexPair pair = FindClosestPair(polygons, index);

        Polygon first = (Polygon) polygons[pair.GetFirstPolygonIndex()];
        Polygon second = (Polygon) polygons[pair.GetSecondPolygonIndex()];

        JoinAtClosestVertices(first, second, pair);

        polygons.RemoveAt(pair.GetFirstPolygonIndex());
        polygons.RemoveAt(pair.GetSecondPolygonIndex());

        // The first polygon now contains the second one's points and is put back at the front of
        // the list.
        polygons.Insert(0, first);
    }

    /// <summary>
    /// Links two polygons with a narrow bridge between their closest vertices.
    /// </summary>
    private static void JoinAtClosestVertices(Polygon first, Polygon second, ClosestVertexPair pair)
    {
        int firstIndex = pair.GetFirstVertexIndex();
        int secondIndex = pair.GetSecondVertexIndex();
        int firstPrevious = GetNeighborIndex(first, firstIndex, false);
        int firstNext = GetNeighborIndex(first, firstIndex, true);
        int secondPrevious = GetNeighborIndex(second, secondIndex, false);
        int secondNext = GetNeighborIndex(second, secondIndex, true);

        // Split points are taken on the edge from the first vertex towards its next neighbour and
        // on the edge from the second vertex towards its previous neighbour.
        PointF firstSplit = GetSplitPoint(GetSegment(first, firstIndex, firstNext));
        PointF secondSplit = GetSplitPoint(GetSegment(second, secondIndex, secondPrevious));

        LineSegment bridge = new LineSegment(first.GetVertex(firstIndex).GetPoint(), second.GetVertex(secondIndex).GetPoint());
        LineSegment splits = new LineSegment(firstSplit, secondSplit);
        bool sameDirection = LineSegment.SameDirection(bridge, splits);

        // When LineSegment.SameDirection reports the bridge and the split line as running the same
        // way, the split points are taken on the opposite neighbouring edges instead.
        if (sameDirection) {
            firstSplit = GetSplitPoint(GetSegment(first, firstIndex, firstPrevious));
            secondSplit = GetSplitPoint(GetSegment(second, secondIndex, secondNext));
        }

        // A split point is inserted only when it differs from PointF.Empty. Its position (before
        // or after the bridged vertex) follows the direction chosen above.
        if (firstSplit != PointF.Empty) {
            first.InsertVertex(sameDirection ? firstIndex : firstNext, new ContourVertex(firstSplit));
        }
        if (secondSplit != PointF.Empty) {
            second.InsertVertex(sameDirection ? secondNext : secondIndex, new ContourVertex(secondSplit));
        }

        // The next indices are recomputed because the inserted split vertices may have shifted
        // them. The second polygon's points starting at its next index are then spliced into the
        // first polygon after its bridged vertex.
        firstNext = GetNeighborIndex(first, firstIndex, true);
        secondNext = GetNeighborIndex(second, secondIndex, true);
        first.InsertPoints(firstNext, second.GetPointsFrom(secondNext));
    }

    private static ClosestVertexPair FindClosestPair(ArrayList polygons, int index)
    {
        ClosestVertexPair closest = null;
        for (int i = 0; i < polygons.Count; i++) {
            if (i == index) {
                continue;
            }

            ClosestVertexPair candidate = new ClosestVertexPair((Polygon) polygons[index], (Polygon) polygons[i], index, i);
            // The strict comparison keeps the earliest polygon when two distances are equal.
            if (closest == null || candidate.GetDistance() < closest.GetDistance()) {
                closest = candidate;
            }
        }
        return closest;
    }

    /// <summary>
    /// Returns the index of the next (forward) or previous vertex, wrapping around.
    /// </summary>
    private static int GetNeighborIndex(Polygon polygon, int index, bool forward)
    {
        // Example with 5 vertices: going forward from 4 gives 0, and going back from 0 gives 4.
        if (forward) {
            if (index == polygon.GetVertexCount() - 1) {
                return 0;
            }
            return index + 1;
        }

        if (index == 0) {
            return polygon.GetVertexCount() - 1;
        }
        return index - 1;
    }

    private static LineSegment GetSegment(Polygon polygon, int from, int to)
    {
        return new LineSegment(polygon.GetVertex(from).GetPoint(), polygon.GetVertex(to).GetPoint());
    }

    private static PointF GetSplitPoint(LineSegment segment)
    {
        // The point is the one GetPointAt returns for the fixed parameter 0.002 along the segment.
        return segment.GetPointAt(0.002f);
    }

    private static Polygon IntersectCore(Polygon subject, Polygon clip)
    {
        subject.SetClosed(true);
        clip.SetClosed(true);
        // Marking and walking run on the objects returned by Clone. The originals passed in are
        // what the no-crossing case hands back.
        Polygon subjectCopy = subject.Clone();
        Polygon clipCopy = clip.Clone();
        bool intersects = MarkIntersections(subjectCopy, clipCopy);
        return IntersectOverlay(subjectCopy, clipCopy, intersects, subject, clip);
    }

    private static Polygon IntersectOverlay(Polygon subject, Polygon clip, bool intersects, Polygon originalSubject, Polygon originalClip)
    {
        if (!intersects) {
            PolygonList contained = ResolveContainment(subject, clip);
            // Any result other than a single polygon means neither polygon holds a vertex of the
            // other, so they share no region.
            if (contained.GetCount() != 1) {
                return new Polygon();
            }
            // the outer polygon won, so the shared region is the inner one
            if (ReferenceEquals(contained.GetPolygon(0), subject)) {
                return originalClip;
            }
            return originalSubject;
        }

        int[] startIndex = new int[1];
        bool fromSubject = FindEntryVertex(subject, clip, startIndex);
        // When neither polygon has a usable entry vertex, the intersection is empty.
        if (startIndex[0] == -1) {
            return new Polygon();
        }

        // skipFirstCheck is true, so the walk leaves the entry vertex along its own polygon
        // towards the successor that FindEntryIndex checked.
        Polygon outline = TraceOutline(subject, clip, startIndex[0], fromSubject, true);
        subject.Complete();
        clip.Complete();
        return outline;
    }

    private static bool FindEntryVertex(Polygon subject, Polygon clip, int[] startIndex)
    {
        // The subject is searched first. Only if it has no entry vertex is the clip searched, and
        // false then tells the caller the index belongs to the clip.
        int index = FindEntryIndex(subject, clip);
        if (index != -1) {
            startIndex[0] = index;
            return true;
        }
        startIndex[0] = FindEntryIndex(clip, subject);
        return false;
    }

    /// <summary>
    /// Finds an intersection vertex whose successor is also an intersection or lies inside the other polygon.
    /// </summary>
    private static int FindEntryIndex(Polygon polygon, Polygon other)
    {
        // The first qualifying vertex in index order is returned, and -1 is returned when none
        // qualifies.
        for (int i = 0; i < polygon.GetVertexCount(); i++) {
            if (polygon.GetVertex(i).GetVertexType() != VertexType.Intersection) {
                continue;
            }

            ContourVertex next = polygon.GetVertex(polygon.WrapIndex(i + 1));
            if (next.GetVertexType() == VertexType.Intersection || other.ContainsPoint(next.GetPoint())) {
                return i;
            }
        }
        return -1;
    }
}
