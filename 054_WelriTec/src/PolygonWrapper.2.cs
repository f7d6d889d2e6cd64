/*
 * Computes the union of two polygons by tracing their outlines, and joins a set of separate
 * polygons into one outline. Wrap handles null or empty inputs, then Union gives both polygons the
 * same orientation, splits their edges at crossings and touching vertices through one shared
 * ClipContext, and walks the combined boundary, switching polygon at each intersection vertex.
 * When no edges cross, the result is one polygon holding the other, or both unchanged. Flatten
 * repeatedly splices the last polygon of a set into its nearest neighbour until one remains. Both
 * paths modify the polygons they are given.
 */
#region Using Directives
using System.Collections;
using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;
#endregion

///<summary>
///Helper methods for combining polygons into their union.
///</summary>
internal class PolygonWrapper
{
    /// <summary>
    /// Returns the union of subject and clip as a set of one or two polygons, falling back to the
    /// non-empty input when the other is null or empty.
    /// </summary>
    internal static PolygonSet Wrap(Polygon subject, Polygon clip)
    {
        if (subject == null && clip == null)
        {
            return new PolygonSet();
        }
        if (clip == null || clip.GetCount() == 0)
        {
            return new PolygonSet(subject);
        }
        if (subject == null || subject.GetCount() == 0)
        {
            return new PolygonSet(clip);
        }

        return Union(subject, clip);
    }

    /// <summary>
    /// Joins a set into one polygon: an empty set gives a new empty polygon, a single polygon is
    /// returned as it stands, and larger sets go through Merge.
    /// </summary>
    internal static Polygon Flatten(PolygonSet set)
    {
        if (set.GetCount() == 0)
        {
            return new Polygon();
        }
        if (set.GetCount() == 1)
        {
            return set.GetPolygon(0);
        }

        return Merge(set);
    }

    /// <summary>
    /// Both inputs are changed in place: reoriented here and given extra intersection vertices by
    /// LinkIntersections.
    /// </summary>
    static PolygonSet Union(Polygon subject, Polygon clip)
    {
        //bring both polygons into the same orientation before any operations
        subject.EnsureOrientation(true);
        clip.EnsureOrientation(true);

        // Tracing relies on the vertices inserted here, so this must run before PerformOperation.
        bool intersecting = LinkIntersections(subject, clip);

        return PerformOperation(subject, clip, intersecting);
    }

    static bool LinkIntersections(Polygon subject, Polygon clip)
    {
        // With fewer than three vertices there is no area to cross, so the pair is reported as not
        // intersecting and handled by ResolveContainment.
        if (subject.GetCount() < 3 || clip.GetCount() < 3)
        {
            return false;
        }

        ClipContext context = new ClipContext(subject, clip);
        // Every subject edge is tested against every clip edge; the per-edge lists in the context
        // are indexed by the original vertex positions, so nothing is inserted into the polygons
        // until both loops finish.
        for (int i = 0; i < subject.GetCount(); i++)
        {
            context.SetSubjectPoint(subject.GetNode(i).GetPoint());
            Edge subjectSegment = CreateEdge(subject, i, context.GetSubjectPoint());
            for (int j = 0; j < clip.GetCount(); j++)
            {
                LinkSegments(context, subjectSegment, i, j);
            }
        }

        if (context.IsModified())
        {
            //insert intersections as new vertices
            InsertIntersections(context, true);
            InsertIntersections(context, false);
        }

        // The modified flag is set by both vertex touches and proper crossings, so either one
        // switches PerformOperation to tracing.
        return context.IsModified();
    }

    static void LinkSegments(ClipContext context,
        Edge subjectSegment,
        int subjectIndex,
        int clipIndex)
    {
        // Edge.Intersect fills this one-element array; only the first reported point is used.
        PointF[] intersections = new PointF[1];

        context.SetClipPoint(context.GetClip().GetNode(clipIndex).GetPoint());
        Edge clipSegment = CreateEdge(context.GetClip(), clipIndex, context.GetClipPoint());

        //a vertex lying on the other segment is linked directly
        if (TouchesVertex(subjectSegment, clipSegment, context, subjectIndex, clipIndex))
        {
            return;
        }

        bool found = Edge.Intersect(subjectSegment, clipSegment, intersections, true);
        // The context keeps the last point found even when there is none, so it is set before the
        // found check.
        context.SetIntersection(intersections[0]);
        if (!found)
        {
            return;
        }

        //intersections at the end of a segment are skipped
        if (context.GetIntersection().Equals(clipSegment.GetEnd()) ||
            context.GetIntersection().Equals(subjectSegment.GetEnd()))
        {
            // An end point is the start vertex of the next edge in the same polygon, and
            // TouchesVertex examines that vertex when the next edge is paired, so skipping it here
            // keeps one crossing from being recorded twice.
            return;
        }

        // The same point is recorded on both edges, each list ordered by distance from that edge's
        // own start vertex.
        AddIntersection(context.GetSubjectIntersections(subjectIndex),
            context.GetSubjectDistances(subjectIndex),
            context.GetSubjectPoint(),
            intersections[0]);
        AddIntersection(context.GetClipIntersections(clipIndex),
            context.GetClipDistances(clipIndex),
            context.GetClipPoint(),
            intersections[0]);
        //mark that we added vertices
        context.SetModified(true);
    }

    /// <summary>
    /// Short-circuits: once the clip vertex is found on the subject edge, the subject vertex is not
    /// tested against the clip edge for this pair.
    /// </summary>
    static bool TouchesVertex(Edge subjectSegment,
        Edge clipSegment,
        ClipContext context,
        int subjectIndex,
        int clipIndex)
    {
        return MarkVertex(subjectSegment, context, true, subjectIndex) ||
            MarkVertex(clipSegment, context, false, clipIndex);
    }

    static bool MarkVertex(Edge segment, ClipContext context, bool self, int index)
    {
        // When self is true, the clip's current vertex is tested against the subject edge, and the
        // point is stored on the subject's list for that edge. When self is false, the roles swap.
        // The touching vertex of the other polygon is also marked as an intersection so the trace
        // switches polygons there.
        if (!segment.Contains(self ? context.GetClipPoint() : context.GetSubjectPoint()))
        {
            return false;
        }

        Polygon other = self ? context.GetClip() : context.GetSubject();
        PointF touch = self ? context.GetClipPoint() : context.GetSubjectPoint();
        for (int k = 0; k < other.GetCount(); k++)
        {
            // Only the first vertex with an equal point is marked; later duplicates of the same
            // point keep their type.
            if (other.GetNode(k).GetPoint() == touch)
            {
                other.GetNode(k).SetVertexType(VertexType.Intersection);
                break;
            }
        }

        ArrayList intersections = self ? context.GetSubjectIntersections(index) : context.GetClipIntersections(index);
        AddIntersection(intersections,
            self ? context.GetSubjectDistances(index) : context.GetClipDistances(index),
            self ? context.GetSubjectPoint() : context.GetClipPoint(),
            self ? context.GetClipPoint() : context.GetSubjectPoint());
        //mark that we added vertices
        context.SetModified(true);
        return true;
    }

    /// <summary>
    /// Builds the edge from start to the following vertex, wrapping the last index back to vertex
    /// 0; for a four-vertex polygon, index 3 yields an edge ending at node 0.
    /// </summary>
    static Edge CreateEdge(Polygon polygon, int index, PointF start)
    {
        if (index < polygon.GetCount() - 1)
        {
            return new Edge(start, polygon.GetNode(index + 1).GetPoint());
        }

        return new Edge(start, polygon.GetNode(0).GetPoint());
    }

    static void AddIntersection(ArrayList temp,
        ArrayList distances,
        PointF start,
        PointF status)
    {
        //keep intersections ordered by their distance from the segment start
        float distance = PointMath.Distance(start, status);

        // Distances are kept in ascending order, so the first larger value marks the insert
        // position; with distances [1.0, 3.0], a new 2.0 is inserted at position 1 in both lists.
        for (int j = 0; j < distances.Count; j++)
        {
            if (distance < (float)distances[j])
            {
                //insert it into intersection list
                temp.Insert(j, new IntersectionNode(status, VertexType.Intersection));
                distances.Insert(j, distance);
                return;
            }

            //this intersection is already known
            if (distance == (float)distances[j])
            {
                return;
            }
        }

        //no closer intersection found, add it to the end
        temp.Add(new IntersectionNode(status, VertexType.Intersection));
        distances.Add(distance);
    }

    /// <summary>
    /// Splices each edge's intersection list into the polygon right after the vertex that starts
    /// the edge.
    /// </summary>
    static void InsertIntersections(ClipContext set, bool self)
    {
        int offset = 1;
        Polygon poly = self ? set.GetSubject() : set.GetClip();
        // The count is taken before any insertion, so the loop visits only the original vertices.
        int count = poly.GetCount();

        for (int i = 0; i < count; i++)
        {
            ArrayList current = self ? set.GetSubjectIntersections(i) : set.GetClipIntersections(i);
            //intersections follow the vertex that starts their segment
            poly.InsertRange(i + offset, current);
            // Vertex i now sits at i + offset - 1, so the offset grows by every node added; if
            // vertex 0 gets two nodes at positions 1 and 2, vertex 1 moves to 3 and its nodes go
            // in from 4.
            offset += current.Count;
        }
    }

    /// <summary>
    /// Chooses where tracing starts: the leftmost vertex of the two polygons, which lies on the
    /// outline of the union; index[0] receives its position and the return value tells whether it
    /// belongs to subject.
    /// </summary>
    static bool CycleIntersections(Polygon subject, Polygon clip, int[] index)
    {
        bool self;

        //find which polygon is left most
        int i = subject.GetLeftmostIndex(), j = clip.GetLeftmostIndex();
        PointF left = subject.GetNode(i).GetPoint(), right = clip.GetNode(j).GetPoint();

        if (left.X < right.X)
        {
            self = true;
        }
        else if (left.X == right.X)
        {
            // On equal X the lower Y picks subject; equal points pick clip.
            self = left.Y < right.Y;
        }
        else
        {
            self = false;
        }

        index[0] = self ? i : j;
        return self;
    }

    static PolygonSet PerformOperation(Polygon subject,
        Polygon clip,
        bool intersecting)
    {
        if (!intersecting)
        {
            //polygons don't cross, one may contain the other
            return ResolveContainment(subject, clip);
        }

        //get index on comparing polygons
        int[] index = new int[1];
        bool self = CycleIntersections(subject, clip, index);

        int start = index[0];
        Polygon first = self ? subject : clip;
        Polygon main = first;
        Polygon resultPolygon = new Polygon();
        int current = start;
        // The combined vertex count, taken after insertion, bounds the result so a trace that
        // never returns to its start still stops.
        int end = subject.GetCount() + clip.GetCount();

        while (true)
        {
            //add current vertex to result polygon
            IntersectionNode currentNeighbor = main.GetNode(current);
            resultPolygon.Add(currentNeighbor);
            //move current index and wrap around
            current = current != main.GetCount() - 1 ? current + 1 : 0;

            // Tracing ends only on returning to the start vertex of the polygon it began on, since
            // the same index in the other polygon is a different vertex.
            if (current == start && main == first)
            {
                break;
            }
            if (resultPolygon.GetCount() > end)
            {
                break;
            }
            // Normal vertices keep the walk on the current polygon; only intersection vertices
            // switch. Both polygons share one orientation, so stepping forward in either follows
            // the outline the same way.
            if (currentNeighbor.GetVertexType() == VertexType.Normal)
            {
                continue;
            }

            //switch to other polygon at the intersection
            main = main == subject ? clip : subject;
            // The matching node was already added from the other polygon, so the walk continues
            // one step past it; a node missing from the other polygon ends the trace.
            current = main.IndexOf(currentNeighbor);
            if (current == -1)
            {
                break;
            }
            current = current != main.GetCount() - 1 ? current + 1 : 0;

            if (current == start && main == first)
            {
                break;
            }
        }

        //return new polygon
        resultPolygon.Close();
        return new PolygonSet(resultPolygon);
    }

    static PolygonSet ResolveContainment(Polygon subject, Polygon clip)
    {
        //clip lies inside subject
        if (CountInside(subject, clip) != 0)
        {
            return new PolygonSet(subject);
        }

        //subject lies inside clip
        if (CountInside(clip, subject) != 0)
        {
            return new PolygonSet(clip);
        }

        // Neither contains the other, so both are returned as separate polygons.
        return new PolygonSet(subject, clip);
    }

    /// <summary>
    /// Counts how many vertices of candidate the container reports as inside, using the container's
    /// own Contains test.
    /// </summary>
    static int CountInside(Polygon container, Polygon candidate)
    {
        int count = 0;
        for (int i = 0; i < candidate.GetCount(); i++)
        {
            if (container.Contains(candidate.GetNode(i).GetPoint()))
            {
                count++;
            }
        }

        return count;
    }

    static Polygon Merge(PolygonSet result)
    {
        result.Normalize(true);
        ArrayList resultPolygons = new ArrayList(result.GetPolygons());
        // Each pass removes two polygons and adds one, so i is always the last index; with three
        // polygons, i = 2 leaves two and i = 1 leaves the single polygon at index 0.
        for (int i = resultPolygons.Count - 1; 0 < i; i--)
        {
            Operate(resultPolygons, i);
        }

        return (Polygon)resultPolygons[0];
    }

    static void Operate(ArrayList resultPolygons, int index)
    {
        // The polygon at index is always the first of the pair, and its partner is the other
        // polygon with the smallest GetDistance.
        IntersectionPair source = FindClosestPair(resultPolygons, index);
        Polygon s1 = (Polygon)resultPolygons[source.GetFirstIndex()];
        Polygon s2 = (Polygon)resultPolygons[source.GetSecondIndex()];
        Operate(s1, s2, source);
        // The first index is the last position and so the larger one; removing it before the
        // second keeps the second index valid.
        resultPolygons.RemoveAt(source.GetFirstIndex());
        resultPolygons.RemoveAt(source.GetSecondIndex());
        // The joined polygon returns at the front, leaving the next last polygon for the following
        // pass.
        resultPolygons.Insert(0, s1);
    }

    static void Operate(Polygon polyA, Polygon polyB, IntersectionPair set)
    {
        int indexA = set.GetFirstVertex();
        int indexB = set.GetSecondVertex();
        // Neighbour indices on both sides of each chosen vertex, wrapping at the ends.
        int previousA = LowerBound(polyA, indexA, false);
        int nextA = LowerBound(polyA, indexA, true);
        int previousB = LowerBound(polyB, indexB, false);
        int nextB = LowerBound(polyB, indexB, true);

        // By default A is bridged toward its next vertex and B toward its previous one, giving a
        // point on each edge via MinimumPoint.
        Edge subject = CreateEdge(polyA, indexA, nextA);
        Edge clip = CreateEdge(polyB, indexB, previousB);
        PointF pointA = MinimumPoint(subject);
        PointF pointB = MinimumPoint(clip);

        //take the other side if the connecting segments cross
        bool crossed = Edge.Intersects(
            new Edge(polyA.GetNode(indexA).GetPoint(), polyB.GetNode(indexB).GetPoint()),
            new Edge(pointA, pointB));
        if (crossed)
        {
            subject = CreateEdge(polyA, indexA, previousA);
            clip = CreateEdge(polyB, indexB, nextB);
            pointA = MinimumPoint(subject);
            pointB = MinimumPoint(clip);
        }

        // Each point is inserted between the chosen vertex and the neighbour on the side used, so
        // it lies on that side's edge; PointF.Empty from PointAt skips the insertion.
        if (pointA != PointF.Empty)
        {
            polyA.Insert(crossed ? indexA : nextA, new IntersectionNode(pointA));
        }
        if (pointB != PointF.Empty)
        {
            polyB.Insert(crossed ? nextB : indexB, new IntersectionNode(pointB));
        }

        // Recomputed because the insertions above can shift the neighbour positions.
        nextA = LowerBound(polyA, indexA, true);
        nextB = LowerBound(polyB, indexB, true);
        // Splices B's nodes, starting after its chosen vertex, into A after A's chosen vertex; B
        // stays unchanged, and A becomes the joined polygon.
        polyA.InsertRange(nextA, polyB.GetNodesFrom(nextB));
    }

    /// <summary>
    /// Ties keep the earlier polygon; with only one polygon in the container the result is null,
    /// which Merge avoids by stopping at index 1.
    /// </summary>
    static IntersectionPair FindClosestPair(ArrayList container, int operation)
    {
        IntersectionPair set = null;
        for (int i = 0; i < container.Count; i++)
        {
            if (i == operation)
                //skip the polygon that is being joined
                continue;

            IntersectionPair current = new IntersectionPair((Polygon)container[operation],
                (Polygon)container[i],
                operation,
                i);
            if (set == null)
                set = current;
            else if (current.GetDistance() < set.GetDistance())
                set = current;
        }

        return set;
    }

    /// <summary>
    /// For a five-vertex polygon, step false from 0 gives 4, and step true from 4 gives 0.
    /// </summary>
    static int LowerBound(Polygon polygon, int initial, bool step)
    {
        //returns the next or previous index on the specified polygon

        if (!step)
        {
            if (initial == 0)
                return polygon.GetCount() - 1;
            return initial - 1;
        }

        if (initial == polygon.GetCount() - 1)
            return 0;
        return initial + 1;
    }

    /// <summary>
    /// Builds an edge between two vertex indices, unlike the overload taking a start point and
    /// wrapping to the next vertex.
    /// </summary>
    static Edge CreateEdge(Polygon polygon, int start, int end)
    {
        return new Edge(polygon.GetNode(start).GetPoint(), polygon.GetNode(end).GetPoint());
    }

    /// <summary>
    /// Returns the point PointAt gives for 0.002 on the edge; Operate inserts it as the bridge
    /// point.
    /// </summary>
    static PointF MinimumPoint(Edge subject)
    {
        return subject.PointAt(0.002f);
    }
}
