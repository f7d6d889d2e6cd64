/*
 * Computes union, difference and merge of polygon contours. Union and Difference normalize both
 * contours, then FindIntersections tests every edge pair and collects the crossing and touching
 * points in a shared ContourPair. Those points are then spliced into both contours as intersection
 * vertices. Trace walks one contour and jumps to the other at each intersection vertex to build
 * the outline. When there is no contact, ResolveSeparate decides by vertex containment. Simplify
 * instead repeatedly bridges the last contour of a set to its nearest neighbour until one remains.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

class PolygonClipper
{
    /// <summary>
    /// When either contour is null or has no vertices, the other is returned alone in a set; the
    /// set is empty when first is null and second is null or empty. Only two non-empty contours
    /// reach UnionCore.
    /// </summary>
    internal static ContourSet Union(Contour first, Contour second)
    {
        if (first == null && second == null) return new ContourSet();
        if (second == null) return new ContourSet(first);
        if (second.Count() == 0) return first == null ? new ContourSet() : new ContourSet(first);
        if (first == null) return new ContourSet(second);
        if (first.Count() == 0) return new ContourSet(second);

        return UnionCore(first, second);
    }

    internal static Contour Simplify(ContourSet contours)
    {
        // No contours give a new empty contour, and a single contour is returned as it is without
        // normalization; only two or more go through MergeAll.
        if (contours.Count() == 0) { var empty = new Contour(); return empty; }
        if (contours.Count() == 1) return contours.GetContour(0);
        return MergeAll(contours);
    }

    internal static Contour Difference(Contour first, Contour second)
    {
        var empty = new Contour();
        // A null or vertex-less operand yields an empty contour, even when only the subtracted
        // contour is missing.
        if (first == null || second == null) return empty;
        if (first.Count() == 0 || second.Count() == 0) return empty;

        return DifferenceCore(first, second);
    }

    private static ContourSet UnionCore(Contour first, Contour second)
    {
        // Normalization changes the caller's contours in place, and FindIntersections then inserts
        // vertices into these same objects.
        first.Normalize(true); second.Normalize(true);
        bool found = FindIntersections(first, second);
        var result = UnionResult(first, second, found);

        return result;
    }

    // marks and inserts the points where the two contours cross or touch
    private static bool FindIntersections(Contour first, Contour second)
    {
        // With fewer than three vertices on either side nothing is marked or inserted, and the
        // result counts as no contact.
        if (first.Count() < 3 || second.Count() < 3) return false;

        // The pair holds the current edge indices and start points. Per original edge index it
        // also holds the queued points and their distances.
        ContourPair pair = new ContourPair(first, second);
        for (int i = 0; i < first.Count(); i++)
        {
            pair.SetFirstStart(first.GetVertex(i).GetPoint());
            pair.SetFirstIndex(i); pair.SetFirstNext(first.WrapIndex(i + 1));
            LineSegment edge = Edge(first, i);

            for (int j = 0; j < second.Count(); j++)
            {
                pair.SetSecondIndex(j);
                ProcessEdge(pair, edge);
            }
        }

        // Splicing waits until every edge pair is tested, because inserting during the loops would
        // shift the vertex indices that the queued lists are keyed by.
        if (pair.Found())
        {
            AssignInsertions(pair, true);
            AssignInsertions(pair, false);
        }
        return pair.Found();
    }

    private static void ProcessEdge(ContourPair pair, LineSegment edge)
    {
        pair.SetSecondStart(pair.Second().GetVertex(pair.SecondIndex()).GetPoint());
        pair.SetSecondNext(pair.Second().WrapIndex(pair.SecondIndex() + 1));
        LineSegment other = Edge(pair.Second(), pair.SecondIndex());
        // When a start vertex of either edge lies on the other edge, MarkTouch records the contact
        // and the crossing test is skipped for this pair.
        if (TouchesAtEndpoint(edge, other, pair)) return;

        PointF[] hit = new PointF[1];
        bool crosses = LineSegment.Intersect(edge, other, hit, true);
        pair.SetCrossing(hit[0]);
        if (!crosses) return;
        // A crossing at an edge's end point is not queued here, because that point is the start
        // vertex of the next edge and the endpoint test catches it when that edge pair is
        // processed.
        if (GeometryUtil.AreEqual(pair.CrossingPoint(), other.End())) return;
        if (GeometryUtil.AreEqual(pair.CrossingPoint(), edge.End())) return;

        // A proper crossing is queued on both edges, each list ordered by distance from its own
        // edge start.
        InsertSorted(pair.FirstInserts(pair.FirstIndex()), pair.FirstDistances(pair.FirstIndex()), pair.FirstStart(), hit[0]);
        InsertSorted(pair.SecondInserts(pair.SecondIndex()), pair.SecondDistances(pair.SecondIndex()), pair.SecondStart(), hit[0]);
        pair.SetFound(true);
    }

    // test if a vertex of one contour lies on the edge of the other
    private static bool TouchesAtEndpoint(LineSegment edge, LineSegment other, ContourPair pair)
    {
        // Both checks always run, so a vertex-on-vertex contact can mark both sides in one call.
        bool touches = false;
        if (CheckEndpoint(edge, pair, true)) touches = true;
        if (CheckEndpoint(other, pair, false)) touches = true;
        return touches;
    }

    private static bool CheckEndpoint(LineSegment edge, ContourPair pair, bool onFirstEdge)
    {
        LineSegment segment = edge;
        // With onFirstEdge true, the second contour's start vertex is tested against the first
        // contour's edge; otherwise it is the reverse.
        PointF point = onFirstEdge ? pair.SecondStart() : pair.FirstStart();
        if (!segment.Contains(point)) return false;
        MarkTouch(edge, pair, onFirstEdge);
        return true;
    }

    private static void MarkTouch(LineSegment edge, ContourPair pair, bool onFirstEdge)
    {
        pair.SetFound(true);
        Vertex vertex;
        // The vertex lying on the edge is the start vertex of the opposite contour, so that one is
        // marked as an intersection.
        if (!onFirstEdge)
        {
            vertex = pair.First().GetVertex(pair.FirstIndex());
        }
        else
        {
            vertex = pair.Second().GetVertex(pair.SecondIndex());
        }
        vertex.SetKind(VertexType.Intersection);

        // If the touching vertex coincides with either end of the edge, that end vertex is marked
        // and snapped instead of adding a new vertex. Otherwise the touching point is queued as a
        // new vertex on the edge.
        if (SnapEndpoint(edge, pair, onFirstEdge, true, vertex))
            return;
        if (SnapEndpoint(edge, pair, onFirstEdge, false, vertex))
            return;
        var inserts = onFirstEdge ? pair.FirstInserts(pair.FirstIndex()) : pair.SecondInserts(pair.SecondIndex());

        InsertSorted(inserts, onFirstEdge ? pair.FirstDistances(pair.FirstIndex()) : pair.SecondDistances(pair.SecondIndex()), onFirstEdge ? pair.FirstStart() : pair.SecondStart(), onFirstEdge ? pair.SecondStart() : pair.FirstStart());
    }

    private static bool SnapEndpoint(LineSegment edge, ContourPair pair, bool onFirstEdge, bool atStart, Vertex touching)
    {
        var end = atStart ? edge.Start() : edge.End();
        if (!GeometryUtil.AreEqual(end, touching.GetPoint()))
        {
            return false;
        }
        Vertex vertex;
        if (onFirstEdge)
        {
            vertex = pair.First().GetVertex(atStart ? pair.FirstIndex() : pair.FirstNext());
        }
        else
        {
            vertex = pair.Second().GetVertex(atStart ? pair.SecondIndex() : pair.SecondNext());
        }
        vertex.SetKind(VertexType.Intersection);
        // Copying the coordinates makes points that were only equal within GeometryUtil.AreEqual
        // exactly equal, so the exact point comparisons in Trace treat them as one point.
        vertex.SetPoint(touching.GetPoint());
        return true;
    }

    private static LineSegment Edge(Contour contour, int index)
    {
        // Edge i runs from vertex i to vertex i+1 with wrap-around, so the last edge closes the
        // contour back to vertex 0.
        var edge = new LineSegment(contour.GetVertex(index).GetPoint(), contour.GetVertex(contour.WrapIndex(index + 1)).GetPoint());
        return edge;
    }

    // keeps the inserted points of an edge ordered by their distance from the edge start
    private static void InsertSorted(System.Collections.ArrayList vertices, System.Collections.ArrayList distances, PointF origin, PointF point)
    {
        float distance = GeometryUtil.Distance(origin, point);
        bool placed = false;
        int index = 0;
        while (true)
        {
            if (index >= distances.Count) break;
            if (placed) break;
            // Example: with queued distances [2, 5], a new distance 3 goes in at index 1, giving
            // [2, 3, 5]. A new distance of 5 adds nothing, and 7 is appended at the end.
            if (distance < (float)distances[index])
            {
                vertices.Insert(index, new Vertex(point, VertexType.Intersection));
                distances.Insert(index, distance);
                placed = true;
                break;
            }
            // An exactly equal distance from the same edge start means the same point on that
            // edge, so it is not queued twice.
            if (distance == (float)distances[index])
            {
                placed = true;
                break;
            }
            index++;
        }
        if (placed == false)
        {
            vertices.Add(new Vertex(point, VertexType.Intersection));
            distances.Add(distance);
        }
    }

    private static void AssignInsertions(ContourPair pair, bool forFirst)
    {
        // The offset tracks how far earlier insertions pushed later vertices. Example: edge 0 gets
        // 2 points, inserted at index 1, and offset becomes 3. Original vertex 1 now sits at index
        // 3, so edge 1's points go in at 1 + 3 = 4.
        int offset = 1;
        Contour contour = forFirst ? pair.First() : pair.Second();
        // The count is read before any insertion, so the loop visits only the original vertices.
        int count = contour.Count();
        for (int i = 0; i < count; i++)
        {
            System.Collections.ArrayList inserts;
            if (forFirst) inserts = pair.FirstInserts(i);
            else inserts = pair.SecondInserts(i);
            contour.InsertVertices(i + offset, inserts);
            offset += inserts.Count;
        }
    }

    private static bool PickStart(Contour first, Contour second, int[] startIndex)
    {
        bool fromFirst;
        int firstIndex = first.StartIndex();
        int secondIndex = second.StartIndex();
        // When the first contour has intersection vertices, the trace starts on the second one,
        // unless the second one's start point lies inside the first; with none on either, it starts
        // on the contour whose start point has the smaller X, or on a tie the smaller Y.
        if (first.HasVertexOfType(VertexType.Intersection))
        {
            fromFirst = first.Contains(second.GetVertex(secondIndex).GetPoint());
        }
        else if (second.HasVertexOfType(VertexType.Intersection))
        {
            fromFirst = true;
        }
        else
        {
            PointF p = first.GetVertex(firstIndex).GetPoint(), q = second.GetVertex(secondIndex).GetPoint();
            if (p.X < q.X)
            {
                fromFirst = true;
            }
            else if (p.X == q.X)
            {
                fromFirst = p.Y < q.Y;
            }
            else
            {
                fromFirst = false;
            }
        }
        // The chosen index is passed back through the one-element array, and the choice of contour
        // through the return value.
        startIndex[0] = fromFirst ? firstIndex : secondIndex;
        return fromFirst;
    }

    private static ContourSet UnionResult(Contour first, Contour second, bool found)
    {
        // Without any contact point, the result is decided by containment alone.
        if (!found) return ResolveSeparate(first, second);

        int[] startIndex = new int[1];

        bool fromFirst = PickStart(first, second, startIndex);
        int index = startIndex[0];

        Contour traced = Trace(first, second, index, fromFirst, false);
        // Cleanup runs on both inputs after tracing, because their vertex lists and kinds were
        // changed by FindIntersections.
        first.Cleanup(); second.Cleanup();
        return new ContourSet(traced);
    }

    // walks along one contour and switches to the other at every intersection vertex
    private static Contour Trace(Contour first, Contour second, int startIndex, bool startOnFirst, bool skipFirstCheck)
    {
        Contour start = startOnFirst ? first : second;
        Contour result = new Contour();
        int index = startIndex;
        // The combined vertex count bounds the output, so a walk that never returns to its start
        // still stops.
        int limit = first.Count() + second.Count();
        Contour current = start;
        while (true)
        {
            Vertex vertex = current.GetVertex(index);
            if (result.Count() == 0)
            {
                result.AddVertex(vertex);
            }
            else
            {
                PointF last = result.GetVertex(result.Count() - 1).GetPoint();
                // A point is skipped if it exactly equals the last one added or the first one.
                // This drops shared intersection points that both contours contribute, and a
                // duplicate closing point.
                if (!last.Equals(vertex.GetPoint()))
                {
                    PointF head = result.GetVertex(0).GetPoint();
                    if (!head.Equals(vertex.GetPoint()))
                    {
                        result.AddVertex(vertex);
                    }
                }
            }

            index = index == current.Count() - 1 ? 0 : index + 1;
            // When set, the first step just advances along the start contour. A start placed on an
            // intersection vertex then does not switch contours before any edge is walked.
            if (skipFirstCheck)
            {
                skipFirstCheck = false;
                continue;
            }
            if (index == startIndex && current == start) break;
            if (result.Count() > limit) break;
            // Normal vertices keep the walk on the current contour; only intersection vertices
            // cause a switch.
            if (vertex.GetKind() == VertexType.Normal) continue;

            current = current == first ? second : first;
            // The same vertex is looked up in the other contour. If it is absent (-1) the walk
            // ends, otherwise it resumes just past it.
            index = current.IndexOf(vertex);
            if (index == startIndex && current == start) break;
            if (index == -1) break;
            index = index == current.Count() - 1 ? 0 : index + 1;
            if (index == startIndex && current == start) break;
        }
        result.Cleanup();
        return result;
    }

    // result for two contours without intersection points
    private static ContourSet ResolveSeparate(Contour first, Contour second)
    {
        // If any vertex of second lies inside first, first alone is kept. Otherwise, if any vertex
        // of first lies inside second, second alone is kept. With no vertex inside either way,
        // both are returned as separate contours.
        int inside = CountInside(first, second);
        if (inside == second.Count()) return new ContourSet(first);
        if (inside != 0) return new ContourSet(first);
        inside = CountInside(second, first);
        if (inside == first.Count()) return new ContourSet(second);
        if (inside != 0) return new ContourSet(second);
        return new ContourSet(first, second);
    }

    // number of vertices of the second contour that lie inside the first one
    private static int CountInside(Contour outer, Contour inner)
    {
        int count = 0;
        for (int i = 0; i < inner.Count(); i++)
        {
            if (outer.Contains(inner.GetVertex(i).GetPoint())) count++;
        }
        return count;
    }

    private static Contour MergeAll(ContourSet contours)
    {
        contours.Normalize(true);
        System.Collections.ArrayList list = new System.Collections.ArrayList(contours.Contours());
        // Each pass merges the last entry with its nearest neighbour. The list loses one entry per
        // pass while i falls by one, so after Count - 1 passes one contour is left at index 0.
        for (int i = list.Count - 1; i > 0; i--)
        {
            MergeNearest(list, i);
        }
        return (Contour)list[0];
    }

    private static void MergeNearest(System.Collections.ArrayList contours, int index)
    {
        Crossing crossing = FindNearest(contours, index);
        Contour first = (Contour)contours[crossing.FirstContourIndex()], second = (Contour)contours[crossing.SecondContourIndex()];
        Merge(first, second, crossing);
        // Two entries are removed and the merged contour is put at the front, so the list shrinks
        // by exactly one.
        contours.RemoveAt(crossing.FirstContourIndex());
        contours.RemoveAt(crossing.SecondContourIndex());
        contours.Insert(0, first);
    }

    // joins the second contour into the first one at the given pair of vertices
    private static void Merge(Contour first, Contour second, Crossing crossing)
    {
        int firstIndex = crossing.FirstVertexIndex(), secondIndex = crossing.SecondVertexIndex();
        // Neighbour indices wrap around, so bridging works at vertex 0 and at the last vertex.
        int firstPrev = Step(first, firstIndex, false);
        int firstNext = Step(first, firstIndex, true);
        int secondPrev = Step(second, secondIndex, false);
        int secondNext = Step(second, secondIndex, true);
        LineSegment firstEdge = Segment(first, firstIndex, firstNext);
        LineSegment secondEdge = Segment(second, secondIndex, secondPrev);
        PointF firstPoint = PointOn(firstEdge);
        PointF secondPoint = PointOn(secondEdge);

        // The bridge joins the two chosen vertices, and the link joins points just along first's
        // forward edge and second's backward edge.
        LineSegment bridge = new LineSegment(first.GetVertex(firstIndex).GetPoint(), second.GetVertex(secondIndex).GetPoint());
        LineSegment link = new LineSegment(firstPoint, secondPoint);
        bool crosses = LineSegment.Crosses(bridge, link);
        // If bridge and link cross, that pairing would twist the joined outline, so first's
        // backward edge and second's forward edge are used instead.
        if (crosses)
        {
            firstEdge = Segment(first, firstIndex, firstPrev);
            secondEdge = Segment(second, secondIndex, secondNext);
            firstPoint = PointOn(firstEdge);
            secondPoint = PointOn(secondEdge);
        }
        if (firstPoint != PointF.Empty)
        {
            first.InsertVertex(crosses ? firstIndex : firstNext, new Vertex(firstPoint));
        }
        if (secondPoint != PointF.Empty)
        {
            second.InsertVertex(crosses ? secondNext : secondIndex, new Vertex(secondPoint));
        }
        // Next indices are recomputed because the inserted points shifted the vertices after them.
        firstNext = Step(first, firstIndex, true);
        secondNext = Step(second, secondIndex, true);

        // Second's vertices, taken from secondNext on, are spliced into first right after the
        // chosen vertex, so second's outline becomes part of first.
        first.InsertVertices(firstNext, second.VerticesFrom(secondNext));
    }

    // the closest crossing between the contour at the index and any other contour
    private static Crossing FindNearest(System.Collections.ArrayList contours, int index)
    {
        Crossing candidate = null;
        Crossing nearest = null;
        for (int i = 0; i < contours.Count; i++)
        {
            if (index == i) continue;
            candidate = new Crossing((Contour)contours[index], (Contour)contours[i], index, i);
            // The contour at index itself is skipped, and a strict comparison keeps the earliest
            // candidate on equal distances.
            if (nearest == null)
                nearest = candidate;
            else if (candidate.Distance() < nearest.Distance())
            {
                nearest = candidate;
            }
        }
        return nearest;
    }

    // the neighbouring vertex index, forward or backward
    private static int Step(Contour contour, int index, bool forward)
    {
        int last = contour.Count() - 1;
        // Example with 4 vertices: stepping back from 0 gives 3, and stepping forward from 3 gives
        // 0.
        if (!forward) return index == 0 ? last : index - 1;
        return index == last ? 0 : index + 1;
    }

    private static LineSegment Segment(Contour contour, int from, int to)
    {
        var segment = new LineSegment(contour.GetVertex(from).GetPoint(), contour.GetVertex(to).GetPoint());
        return segment;
    }

    // a point on the segment close to its start
    private static PointF PointOn(LineSegment segment)
    {
        var point = segment.PointAt(0.002f);
        return point;
    }

    private static Contour DifferenceCore(Contour first, Contour second)
    {
        first.Normalize(true);
        second.Normalize(true);
        // The crossing search and the trace operate on the Copy() results, while first and second
        // are kept to be returned when there is no contact.
        Contour firstCopy = first.Copy();
        Contour secondCopy = second.Copy();
        bool found = FindIntersections(firstCopy, secondCopy);
        return DifferenceResult(firstCopy, secondCopy, found, first, second);
    }

    private static Contour DifferenceResult(Contour first, Contour second, bool found, Contour originalFirst, Contour originalSecond)
    {
        if (!found)
        {
            // Without contact, two separate contours give an empty result. If first was kept as
            // the containing contour, originalSecond is returned; otherwise originalFirst is.
            ContourSet separate = ResolveSeparate(first, second);
            if (separate.Count() != 1) return new Contour();
            if (separate.GetContour(0) == first) return originalSecond;
            return originalFirst;
        }

        int[] startIndex = new int[1];
        bool fromFirst = FindStart(first, second, startIndex);
        // No qualifying intersection vertex on either contour gives an empty contour.
        if (startIndex[0] == -1) return new Contour();

        // skipFirstCheck is true, so the walk first moves along the start contour away from the
        // exit vertex before any switch can happen.
        Contour traced = Trace(first, second, startIndex[0], fromFirst, true);
        first.Cleanup();
        second.Cleanup();
        return traced;
    }

    private static bool FindStart(Contour first, Contour second, int[] startIndex)
    {
        // An exit vertex on first is preferred. Only if first has none is second searched, and
        // then the trace starts on second.
        int index = FindExitIndex(first, second);
        if (index != -1)
        {
            startIndex[0] = index;
            return true;
        }
        startIndex[0] = FindExitIndex(second, first);
        return false;
    }

    // first intersection vertex whose next vertex is an intersection or lies inside the other contour
    private static int FindExitIndex(Contour contour, Contour other)
    {
        for (int i = 0; i < contour.Count(); i++)
        {
            if (contour.GetVertex(i).GetKind() != VertexType.Intersection) continue;
            Vertex next = contour.GetVertex(contour.WrapIndex(i + 1));
            // The first matching index is returned, or -1 when no intersection vertex has such a
            // successor.
            if (next.GetKind() == VertexType.Intersection || other.Contains(next.GetPoint())) return i;
        }
        return -1;
    }
}
