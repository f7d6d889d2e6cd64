/*
 * Computes the union and difference of two polygons, and merges a set of contours into one
 * polygon. The boolean operations give both inputs the same orientation and find where their edges
 * cross or touch. They splice those points into both vertex lists in order along each edge, then
 * walk the lists, switching polygon at each shared non-Normal vertex, to trace the result outline.
 * With no crossings, counts of vertices lying inside the other polygon pick which input or inputs
 * come back. FindIntersections changes the polygons it receives, so Union edits its arguments
 * while Subtract traces clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Stateless helper; every member is static and all working state lives in the polygons and the
/// SweepStatus passed between calls.
/// </summary>
internal class PathClipper
{
    #region Boolean Operations (Production)

    // The union operation.
    internal static PolygonSet Combine(Polygon subject, Polygon clip)
    {
        // With both inputs null the union is empty; otherwise a null or vertex-less side is
        // dropped. For example, a null clip and a non-null subject returns the subject alone, and
        // an empty subject returns the clip alone.
        if ((subject == null) && (clip == null))
            return new PolygonSet();

        if ((clip == null) || (clip.VertexCount() == 0 && subject != null))
            return new PolygonSet(subject);
        if ((subject == null) || (subject.VertexCount() == 0))
            return new PolygonSet(clip);

        return Union(subject, clip);
    }
    // Merges all contours of the set into a single polygon.
    internal static Polygon MergeContours(PolygonSet contours)
    {
        // A single contour is returned directly, with no bridging done.
        if (contours.Count() == 0)
            return new Polygon();

        if (contours.Count() == 1)
            return contours.GetPolygon(0);

        return MergeAll(contours);
    }
    internal static Polygon Difference(Polygon subject, Polygon clip)
    {
        // Any null or vertex-less input yields a new empty polygon rather than null.
        if (subject == null || clip == null)
            return new Polygon();

        if (subject.VertexCount() == 0 || clip.VertexCount() == 0)
            return new Polygon();
        return Subtract(subject, clip);
    }
    private static PolygonSet Union(Polygon subject, Polygon clip)
    {
        // Both inputs get the same orientation before the sweep, so traversal along either outline
        // runs the same way when TraceResult switches between them.
        subject.Orient(true);
        clip.Orient(true);
        bool intersects = FindIntersections(subject, clip);
        return BuildUnion(subject, clip, intersects);
    }

    // For finding intersection points must call this method firstly
    private static bool FindIntersections(Polygon subject, Polygon clip)
    {
        // Under three vertices there is no area to intersect. Returning false sends the caller to
        // the containment test instead.
        if (subject.VertexCount() < 3)
            return false;

        SweepStatus status;
        int i;
        Edge subjectEdge;
        int entryIndex;

        if (clip.VertexCount() >= 3)
            status = new SweepStatus(subject, clip);

        else
            return false;

        // Every subject edge i to i+1 is paired with every clip edge. Found points are collected
        // per edge in lists held by the status, keyed by the edge's start index.
        for (i = 0; i < subject.VertexCount(); i++)
        {
            status.SetSubjectPoint(subject.GetVertex(i).GetPoint());
            status.SetSubjectIndex(i);
            status.SetNextSubjectIndex(subject.WrapIndex(i + 1));

            subjectEdge = GetEdge(subject, i);
            for (entryIndex = 0; entryIndex < clip.VertexCount(); entryIndex++)
            {
                status.SetClipIndex(entryIndex);
                ProcessEdgePair(status, subjectEdge);
            }
        }

        // Splicing waits until the sweep ends, so the vertex indexes used during the sweep stay
        // valid.
        if (status.HasIntersections())
        {
            InsertIntersections(status, true);
            InsertIntersections(status, false);
        }

        return status.HasIntersections();
    }
    private static void ProcessEdgePair(SweepStatus status, Edge subjectEdge)
    {
        status.SetClipPoint(status.GetClip().GetVertex(status.GetClipIndex()).GetPoint());
        status.SetNextClipIndex(status.GetClip().WrapIndex(status.GetClipIndex() + 1));
        Edge clipEdge = GetEdge(status.GetClip(), status.GetClipIndex());

        // When a vertex of one polygon lies on the other's edge, it has already been recorded as a
        // touching point, and the crossing test for this pair is skipped.
        if (MarkVerticesOnEdges(subjectEdge, clipEdge, status))
            return;

        PointF[] points = new PointF[1];
        bool intersects = Edge.Intersect(subjectEdge, clipEdge, points, true);
        status.SetIntersectionPoint(points[0]);

        if (!intersects)
            return;

        // A crossing at an edge's end point is skipped here. That point is the start vertex of the
        // next edge, and the next edge pair handles it.
        if (PointUtils.AreEqual(status.GetIntersectionPoint(), clipEdge.GetEnd()))
            return;

        if (PointUtils.AreEqual(status.GetIntersectionPoint(), subjectEdge.GetEnd()))
            return;

        // The same point is stored for both edges, each list kept sorted by distance from that
        // edge's own start point.
        InsertSorted(status.GetSubjectIntersections(status.GetSubjectIndex()), status.GetSubjectDistances(status.GetSubjectIndex()), status.GetSubjectPoint(), points[0]);
        InsertSorted(status.GetClipIntersections(status.GetClipIndex()), status.GetClipDistances(status.GetClipIndex()), status.GetClipPoint(), points[0]);

        status.SetHasIntersections(true);
    }
    private static bool MarkVerticesOnEdges(Edge subjectEdge, Edge clipEdge, SweepStatus status)
    {
        bool flag = false;

        // Both checks always run, with no early exit, so when each current vertex lies on the
        // other polygon's edge both get marked.
        if (MarkVertexOnEdge(subjectEdge, status, true))
            flag = true;

        if (MarkVertexOnEdge(clipEdge, status, false))
            flag = true;

        if (flag)
            return true;

        return false;
    }
    private static bool MarkVertexOnEdge(Edge edge, SweepStatus status, bool onSubject)
    {
        Edge target = edge;
        PointF pointF;
        // When the edge is the subject's, the point tested against it is the clip's current
        // vertex, and the reverse for a clip edge.
        if (onSubject)
            pointF = status.GetClipPoint();
        else
            pointF = status.GetSubjectPoint();

        if (target.Contains(pointF))
        {
            InsertTouchingVertex(edge, status, onSubject);
            return true;
        }

        return false;
    }
    private static void InsertTouchingVertex(Edge edge, SweepStatus status, bool onSubject)
    {
        // The vertex lying on the other polygon's edge is itself changed to the Intersection kind.
        status.SetHasIntersections(true);

        Vertex vertex;
        if (onSubject)
        {
            vertex = status.GetClip().GetVertex(status.GetClipIndex());
            vertex.SetKind(WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection);
        }
        else
        {
            vertex = status.GetSubject().GetVertex(status.GetSubjectIndex());
            vertex.SetKind(WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection);
        }

        // If the touching point equals either end of the edge, the matching endpoint vertex is
        // marked instead, and no new point is added to the edge.
        if (TryMatchEndpoint(edge, status, onSubject, true, vertex))
            return;

        if (TryMatchEndpoint(edge, status, onSubject, false, vertex))
            return;

        // Otherwise the touching point goes into the edge's own sorted list, to be spliced between
        // its endpoints later.
        if (onSubject)
        {
            InsertSorted(status.GetSubjectIntersections(status.GetSubjectIndex()), status.GetSubjectDistances(status.GetSubjectIndex()), status.GetSubjectPoint(), status.GetClipPoint());
        }
        else
        {
            InsertSorted(status.GetClipIntersections(status.GetClipIndex()), status.GetClipDistances(status.GetClipIndex()), status.GetClipPoint(), status.GetSubjectPoint());
        }
    }
    /// <summary>
    /// The atStart flag picks the edge's start vertex (current index) or its end vertex (next
    /// index) on the polygon that owns the edge.
    /// </summary>
    private static bool TryMatchEndpoint(Edge edge, SweepStatus status, bool onSubject, bool atStart, Vertex touching)
    {
        Vertex vertex;
        PointF pointF;
        if (!atStart)
            pointF = edge.GetEnd();
        else
            pointF = edge.GetStart();

        if (PointUtils.AreEqual(pointF, touching.GetPoint()))
        {
            if (!onSubject)
                vertex = status.GetClip().GetVertex(atStart ? status.GetClipIndex() : status.GetNextClipIndex());
            else
                vertex = status.GetSubject().GetVertex(atStart ? status.GetSubjectIndex() : status.GetNextSubjectIndex());

            vertex.SetKind(WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection);
            // Copying the point gives both polygons' vertices identical coordinates at the shared
            // location.
            vertex.SetPoint(touching.GetPoint());
            return true;
        }

        return false;
    }
    private static Edge GetEdge(Polygon polygon, int index)
    {
        return new Edge(polygon.GetVertex(index).GetPoint(), polygon.GetVertex(polygon.WrapIndex(index + 1)).GetPoint());
    }
    /// <summary>
    /// Keeps vertices in ascending order of distance from the origin point. For example, with
    /// distances [1, 3], a point at 2 is inserted at position 1, giving [1, 2, 3]. A second point
    /// at exactly 3 is dropped as a duplicate, since the float comparison is exact.
    /// </summary>
    private static void InsertSorted(ArrayList vertices, ArrayList distances, PointF origin, PointF point)
    {
        float distance = PointUtils.Distance(origin, point);
        bool flag = false;

        for (int i = 0; i < distances.Count; i++)
        {
            if (distance < (float)distances[i])
            {
                vertices.Insert(i, new Vertex(point, WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection));
                distances.Insert(i, distance);
                flag = true;
                break;
            }

            if (distance == (float)distances[i])
            {
                flag = true;
                break;
            }
        }

        if (flag)
            return;

        vertices.Add(new Vertex(point, WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection));
        distances.Add(distance);
    }
    private static void InsertIntersections(SweepStatus status, bool forSubject)
    {
        // Starting at 1 places edge i's points right after vertex i. Each insertion shifts later
        // vertices, so the offset grows by the number already inserted. For example, if vertex 0
        // gets two points at indexes 1 and 2, vertex 1 moves to index 3 and its points go in at 4.
        int offset = 1;
        Polygon polygon;

        if (forSubject)
            polygon = status.GetSubject();
        else
            polygon = status.GetClip();

        // The count is read before inserting, so the loop covers only the original vertices.
        int count = polygon.VertexCount();
        for (int i = 0; i < count; i++)
        {
            ArrayList arrayList = forSubject ? status.GetSubjectIntersections(i) : status.GetClipIntersections(i);
            polygon.InsertRange(i + offset, arrayList);
            offset += arrayList.Count;
        }
    }

    /// <summary>
    /// Returns true to start tracing on the subject, and writes the start index into startIndex[0].
    /// If the subject has no Intersection vertex, a clip that has one sends the trace to the
    /// subject. Otherwise the start vertex with the smaller X, then smaller Y, wins. If the subject
    /// has one, the trace starts on the clip.
    /// </summary>
    private static bool FindStartIndex(Polygon subject, Polygon clip, int[] startIndex)
    {
        bool result = false;
        int subjectStart = subject.GetStartIndex();
        int clipStart = clip.GetStartIndex();

        if (!subject.HasVertexOfKind(WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection))
        {
            if (clip.HasVertexOfKind(WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection))
            {
                result = true;
            }
            else
            {
                PointF pointF = subject.GetVertex(subjectStart).GetPoint();
                PointF pointF2 = clip.GetVertex(clipStart).GetPoint();

                if (pointF.X < pointF2.X)
                    result = true;
                else if (pointF.X == pointF2.X && pointF.Y < pointF2.Y)
                    result = true;
            }
        }

        startIndex[0] = ((!result) ? clipStart : subjectStart);

        return result;
    }
    private static PolygonSet BuildUnion(Polygon subject, Polygon clip, bool intersects)
    {
        if (!intersects)
        {
            return ResolveContainment(subject, clip);
        }
        // A one-element array serves as an output slot for the chosen start index.
        int[] startIndex = new int[1];
        bool fromSubject = FindStartIndex(subject, clip, startIndex);
        int start = startIndex[0];
        Polygon item = TraceResult(subject, clip, start, fromSubject, false);
        subject.Cleanup();
        clip.Cleanup();
        return new PolygonSet(item);
    }
    /// <summary>
    /// Walks vertices from startIndex and switches to the other polygon at each non-Normal vertex.
    /// There the same vertex is found with IndexOf, and the walk continues one step past it. The
    /// walk stops on returning to startIndex on the starting polygon.
    /// </summary>
    private static Polygon TraceResult(Polygon subjectPolygon, Polygon clipPolygon, int startIndex, bool fromSubject, bool skipFirstCheck)
    {
        Polygon start;
        if (!fromSubject)
            start = clipPolygon;
        else
            start = subjectPolygon;

        Polygon result = new Polygon();
        int i = startIndex;
        // Caps the result size so that a walk that never returns to its start still ends.
        int pointsCount = subjectPolygon.VertexCount() + clipPolygon.VertexCount();
        Polygon subject = start;

        while (true)
        {
            Vertex current = subject.GetVertex(i);
            PointF point = current.GetPoint();
            bool duplicate = false;
            if (result.VertexCount() != 0)
            {
                PointF lastPoint = result.GetVertex(result.VertexCount() - 1).GetPoint();
                PointF firstPoint = result.GetVertex(0).GetPoint();
                // Points equal to the current first or last result point are not added again.
                duplicate = lastPoint.Equals(point) || firstPoint.Equals(point);
            }

            if (!duplicate)
                result.AddVertex(current);

            if (i == subject.VertexCount() - 1)
                i = 0;
            else
                i++;

            // When set, the stop checks are skipped once, after the first vertex. This lets a walk
            // continue even when its first step would otherwise end it.
            if (skipFirstCheck)
            {
                skipFirstCheck = false;
                continue;
            }

            if (i == startIndex && subject == start)
                break;

            if (result.VertexCount() > pointsCount)
                break;

            if (current.GetKind() == WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Normal)
                continue;

            if (subject == subjectPolygon)
                subject = clipPolygon;
            else
                subject = subjectPolygon;

            i = subject.IndexOf(current);
            if (i == startIndex && subject == start)
                break;

            // The vertex was not found on the other polygon, so the walk cannot continue.
            if (i == -1)
                break;

            if (i == subject.VertexCount() - 1)
                i = 0;
            else
                i++;

            if (i == startIndex && subject == start)
                break;
        }
        result.Cleanup();
        return result;
    }
    private static PolygonSet ResolveContainment(Polygon subject, Polygon clip)
    {
        // Counts clip vertices inside the subject. Any such vertex returns the subject alone.
        int contained = CountContainedVertices(subject, clip);

        if (contained == clip.VertexCount())
            return new PolygonSet(subject);
        if (contained != 0)
            return new PolygonSet(subject);

        contained = CountContainedVertices(clip, subject);
        if (contained == subject.VertexCount())
            return new PolygonSet(clip);
        // No vertex of either polygon lies inside the other, so both are returned as separate
        // contours.
        if (contained == 0)
            return new PolygonSet(subject, clip);

        return new PolygonSet(clip);
    }
    private static int CountContainedVertices(Polygon container, Polygon polygon)
    {
        int count = 0;

        for (int i = 0; i < polygon.VertexCount(); i++)
        {
            if (!container.Contains(polygon.GetVertex(i).GetPoint()))
                continue;

            count++;
        }

        return count;
    }
    private static Polygon MergeAll(PolygonSet contours)
    {
        // The contours are arranged first. Each pass then joins the last contour to its nearest
        // partner, leaving one fewer contour, so index stays at the last position and the final
        // merged polygon ends at index 0.
        contours.Arrange(true);
        ArrayList arrayList = new ArrayList(contours.GetPolygons());

        for (int index = arrayList.Count - 1; index > 0; index--)
        {
            MergeLast(arrayList, index);
        }

        return (Polygon)arrayList[0];
    }
    private static void MergeLast(ArrayList polygons, int index)
    {
        ContourPair pair = FindClosestPair(polygons, index);
        Polygon target = (Polygon)polygons[pair.GetFirstIndex()];
        Polygon source = (Polygon)polygons[pair.GetSecondIndex()];

        Bridge(target, source, pair);

        polygons.RemoveAt(pair.GetFirstIndex());
        polygons.RemoveAt(pair.GetSecondIndex());
        // The merged target goes back at the front of the list.
        polygons.Insert(0, target);
    }
    private static void Bridge(Polygon target, Polygon source, ContourPair pair)
    {
        int targetIndex = pair.GetFirstVertexIndex();
        int sourceIndex = pair.GetSecondVertexIndex();
        // Neighbours wrap around, so index 0's previous vertex is the last one.
        int targetPrevious = NeighbourIndex(target, targetIndex, false);
        int targetNext = NeighbourIndex(target, targetIndex, true);
        int sourcePrevious = NeighbourIndex(source, sourceIndex, false);
        int sourceNext = NeighbourIndex(source, sourceIndex, true);
        Edge targetEdge = GetEdge(target, targetIndex, targetNext);
        Edge sourceEdge = GetEdge(source, sourceIndex, sourcePrevious);
        // Offset points are taken from the edge from the target vertex to its next vertex and the
        // edge from the source vertex to its previous vertex.
        PointF targetPoint = GetOffsetPoint(targetEdge);
        PointF sourcePoint = GetOffsetPoint(sourceEdge);
        Edge bridge = new Edge(target.GetVertex(targetIndex).GetPoint(), source.GetVertex(sourceIndex).GetPoint());
        Edge offsetBridge = new Edge(targetPoint, sourcePoint);
        // If the line between the two chosen vertices crosses the line between the offset points,
        // the opposite neighbouring edges are used instead.
        bool crosses = Edge.Crosses(bridge, offsetBridge);

        if (crosses)
        {
            targetEdge = GetEdge(target, targetIndex, targetPrevious);
            sourceEdge = GetEdge(source, sourceIndex, sourceNext);
            targetPoint = GetOffsetPoint(targetEdge);
            sourcePoint = GetOffsetPoint(sourceEdge);
        }

        // PointF.Empty is treated as "no offset point", and nothing is inserted for that side.
        if (targetPoint != PointF.Empty)
            target.InsertVertex(crosses ? targetIndex : targetNext, new Vertex(targetPoint));

        if (sourcePoint != PointF.Empty)
            source.InsertVertex(crosses ? sourceNext : sourceIndex, new Vertex(sourcePoint));

        // Neighbour indexes are recomputed because the insertions above may have shifted them. The
        // source's vertices from after sourceIndex are then spliced into the target after
        // targetIndex.
        targetNext = NeighbourIndex(target, targetIndex, true);
        sourceNext = NeighbourIndex(source, sourceIndex, true);
        target.InsertRange(targetNext, source.GetVerticesFrom(sourceNext));
    }

    private static ContourPair FindClosestPair(ArrayList polygons, int index)
    {
        ContourPair closest = null;
        for (int i = 0; i < polygons.Count; i++)
        {
            if (index == i)
                continue;

            // Scores the contour at index against each other contour. The strict less-than keeps
            // the earliest pair on a tie.
            ContourPair candidate = new ContourPair((Polygon)polygons[index], (Polygon)polygons[i], index, i);
            if (closest == null)
                closest = candidate;

            else if (candidate.GetDistance() < closest.GetDistance())
                closest = candidate;
        }

        return closest;
    }
    private static int NeighbourIndex(Polygon polygon, int index, bool next)
    {
        if (!next)
        {
            if (index == 0)
                return polygon.VertexCount() - 1;
            return index - 1;
        }
        if (index == polygon.VertexCount() - 1)
            return 0;
        return index + 1;
    }
    private static Edge GetEdge(Polygon polygon, int startIndex, int endIndex)
        => new Edge(polygon.GetVertex(startIndex).GetPoint(), polygon.GetVertex(endIndex).GetPoint());

    /// <summary>
    /// Offset distance used for bridge vertices when contours are merged.
    /// </summary>
    private static PointF GetOffsetPoint(Edge edge)
        => edge.GetOffsetPoint(0.002f);
    // The difference operation.
    private static Polygon Subtract(Polygon subject, Polygon clip)
    {
        // The originals are oriented in place, but intersections are spliced into clones, so the
        // caller's vertex lists are not expanded.
        subject.Orient(true);
        clip.Orient(true);
        Polygon SPolygon = subject.Clone();
        Polygon CPolygon = clip.Clone();
        bool intersects = FindIntersections(SPolygon, CPolygon);
        return BuildDifference(SPolygon, CPolygon, intersects, subject, clip);
    }

    private static Polygon BuildDifference(Polygon subjectCopy, Polygon clipCopy, bool intersects, Polygon subject, Polygon clip)
    {
        if (!intersects)
        {
            PolygonSet containment = ResolveContainment(subjectCopy, clipCopy);
            if (containment.Count() != 1)
                return new Polygon();

            if (containment.GetPolygon(0) == subjectCopy)
                return clip;

            return subject;
        }

        int[] array = new int[1];
        bool fromSubject = FindDifferenceStart(subjectCopy, clipCopy, array);
        // A start index of -1 means neither polygon has a usable Intersection vertex, and the
        // result is an empty polygon.
        if (array[0] == -1)
            return new Polygon();

        // The true flag skips the stop checks once, after the first vertex of the walk.
        Polygon result = TraceResult(subjectCopy, clipCopy, array[0], fromSubject, true);
        subjectCopy.Cleanup();
        clipCopy.Cleanup();
        return result;
    }
    private static bool FindDifferenceStart(Polygon subject, Polygon clip, int[] startIndex)
    {
        // Tries the subject first and returns true for it. Failing that, it searches the clip,
        // which may also leave -1.
        int index = FindExitIndex(subject, clip);

        if (index != -1)
        {
            startIndex[0] = index;
            return true;
        }

        startIndex[0] = FindExitIndex(clip, subject);

        return false;
    }
    /// <summary>
    /// Returns the first Intersection vertex whose next vertex is also an Intersection or lies
    /// inside the other polygon, or -1 if none qualifies.
    /// </summary>
    private static int FindExitIndex(Polygon polygon, Polygon other)
    {
        int result = -1;
        for (int i = 0; i < polygon.VertexCount(); i++)
        {
            if (polygon.GetVertex(i).GetKind() != WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection)
                continue;

            Vertex next = polygon.GetVertex(polygon.WrapIndex(i + 1));

            if (next.GetKind() == WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Intersection || other.Contains(next.GetPoint()))
            {
                result = i;

                break;
            }
        }

        return result;
    }
    #endregion
}
