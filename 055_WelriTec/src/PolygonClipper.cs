/*
 * Computes the union and intersection of two polygon outlines, and merges a multi-outline Geometry
 * into a single polygon. Union and intersection both orient the outlines the same way, then test
 * every edge pair in FindIntersections, which keeps per-edge state in a BezierCache. Each touch or
 * crossing is queued in per-edge lists and spliced into both vertex lists afterwards. Traverse
 * then walks the combined boundary, switching outline at each crossing vertex, and ResetWrapping
 * runs once the walk ends. Flatten merges a Geometry of several outlines by repeatedly bridging
 * the closest pair into one polygon with a thin two-sided cut.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal class PolygonClipper
{
    /// <summary>
    /// Both null gives an empty Geometry; a null or empty second gives first alone, and a null or
    /// empty first gives second alone; only two non-empty outlines reach the crossing search.
    /// </summary>
    internal static Geometry Union(Polygon first, Polygon second)
    {
        if (first == null && second == null)
        {
            return new Geometry();
        }
        if (second == null || second.Count == 0)
        {
            return new Geometry(first);
        }
        if (first == null || first.Count == 0)
        {
            return new Geometry(second);
        }
        return UnionCore(first, second);
    }

    /// <summary>
    /// ᜀ() on the geometry picks the path: 0 gives a new empty Polygon, 1 returns ᜀ(0) unchanged,
    /// and any other value goes to MergeAll.
    /// </summary>
    internal static Polygon Flatten(Geometry geometry)
    {
        if (geometry.ᜀ() == 0)
        {
            return new Polygon();
        }
        if (geometry.ᜀ() == 1)
        {
            return geometry.ᜀ(0);
        }
        return MergeAll(geometry);
    }

    /// <summary>
    /// Returns a new empty Polygon, never null, when either outline is null or has no vertices.
    /// </summary>
    internal static Polygon Intersect(Polygon first, Polygon second)
    {
        if (first == null || second == null)
        {
            return new Polygon();
        }
        if (first.Count == 0 || second.Count == 0)
        {
            return new Polygon();
        }
        return IntersectCore(first, second);
    }

    /// <summary>
    /// Orienting both outlines alike makes a switch at a crossing continue in one direction. The
    /// crossing vertices are inserted into these caller-owned polygons, so after the call they keep
    /// the added vertices.
    /// </summary>
    private static Geometry UnionCore(Polygon first, Polygon second)
    {
        first.EnsureOrientation(true);
        second.EnsureOrientation(true);
        bool intersected = FindIntersections(first, second);
        return BuildUnion(first, second, intersected);
    }

    /// <summary>
    /// Every edge of first is tested against every edge of second. The first edge's start point,
    /// index and wrapped end index are set before the inner loop because IntersectEdges and the
    /// touch handlers read them, and Steps carries the second edge's index. Found points are only
    /// queued while looping, so indices stay those of the unmodified outlines. Outlines with fewer
    /// than three vertices report nothing.
    /// </summary>
    private static bool FindIntersections(Polygon first, Polygon second)
    {
        if (first.Count < 3 || second.Count < 3)
        {
            return false;
        }
        BezierCache cache = new BezierCache(first, second);
        for (int i = 0; i < first.Count; i++)
        {
            cache.StartPoint = first.ᜃ(i).ᜁ();
            cache.StartIndex = i;
            cache.EndIndex = first.WrapIndex(i + 1);
            Segment2 edge = GetEdge(first, i);
            for (int j = 0; j < second.Count; j++)
            {
                cache.Steps = j;
                IntersectEdges(cache, edge);
            }
        }
        // IsClosed is set by any touch or crossing, and it is also the result.
        if (cache.IsClosed)
        {
            InsertIntersections(cache, true);
            InsertIntersections(cache, false);
        }
        return cache.IsClosed;
    }

    private static void IntersectEdges(BezierCache cache, Segment2 edge)
    {
        // EndPoint and Marker are the start point and wrapped end index of the second outline's
        // edge number Steps.
        cache.EndPoint = cache.SecondSource.ᜃ(cache.Steps).ᜁ();
        cache.Marker = cache.SecondSource.WrapIndex(cache.Steps + 1);
        Segment2 otherEdge = GetEdge(cache.SecondSource, cache.Steps);
        // A start vertex lying on the other edge counts as a touch, and the crossing test is
        // skipped for this pair.
        if (HandleTouchingEdges(edge, otherEdge, cache))
        {
            return;
        }
        // Intersects writes the crossing into the one-element array; MidPoint is stored even when
        // nothing crosses.
        PointF[] crossing = new PointF[1];
        bool crosses = Segment2.Intersects(edge, otherEdge, crossing, true);
        cache.MidPoint = crossing[0];
        if (!crosses)
        {
            return;
        }
        // These compare the crossing with the end of each edge. That end is the start of the next
        // edge, where the touch check handles it, so skipping here avoids recording one point
        // twice.
        if (PointMath.ᜀ(cache.MidPoint, otherEdge.End))
        {
            return;
        }
        if (PointMath.ᜀ(cache.MidPoint, edge.End))
        {
            return;
        }
        // The crossing goes into both edges' lists, each ordered from its own edge's start vertex,
        // so it lands in the right place along both outlines.
        InsertByDistance(cache.GetFirstSourceLists(cache.StartIndex), cache.GetFirstSourceCache(cache.StartIndex), cache.StartPoint, crossing[0]);
        InsertByDistance(cache.GetSecondSourceLists(cache.Steps), cache.GetSecondSourceCache(cache.Steps), cache.EndPoint, crossing[0]);
        cache.IsClosed = true;
    }

    /// <summary>
    /// Both checks run even after the first succeeds, so when each start vertex lies on the other
    /// edge, both touches are registered.
    /// </summary>
    private static bool HandleTouchingEdges(Segment2 firstEdge, Segment2 secondEdge, BezierCache cache)
    {
        bool touched = false;
        if (CheckTouch(firstEdge, cache, true))
        {
            touched = true;
        }
        if (CheckTouch(secondEdge, cache, false))
        {
            touched = true;
        }
        return touched;
    }

    private static bool CheckTouch(Segment2 edge, BezierCache cache, bool isFirst)
    {
        // With isFirst, the second edge's start vertex (EndPoint) is tested against the first
        // outline's edge; otherwise the first edge's start vertex (StartPoint) is tested against
        // the second outline's edge.
        PointF point = isFirst ? cache.EndPoint : cache.StartPoint;
        if (!edge.ContainsPoint(point))
        {
            return false;
        }
        RegisterTouch(edge, cache, isFirst);
        return true;
    }

    /// <summary>
    /// The touching vertex gets ᜀ(VertexType.Intersection) where it stands. If it matches an end of
    /// the edge it lies on, that end vertex is tagged the same way and passed the touching vertex's
    /// ᜁ(), so no new vertex is queued; otherwise a new crossing vertex is queued in that edge's
    /// list.
    /// </summary>
    private static void RegisterTouch(Segment2 edge, BezierCache cache, bool isFirst)
    {
        cache.IsClosed = true;
        Vertex touching = isFirst ? cache.SecondSource.ᜃ(cache.Steps) : cache.FirstSource.ᜃ(cache.StartIndex);
        touching.ᜀ(VertexType.Intersection);
        if (TryMarkEndpoint(edge, cache, isFirst, true, touching))
        {
            return;
        }
        if (TryMarkEndpoint(edge, cache, isFirst, false, touching))
        {
            return;
        }
        ArrayList vertices = isFirst ? cache.GetFirstSourceLists(cache.StartIndex) : cache.GetSecondSourceLists(cache.Steps);
        InsertByDistance(vertices, isFirst ? cache.GetFirstSourceCache(cache.StartIndex) : cache.GetSecondSourceCache(cache.Steps), isFirst ? cache.StartPoint : cache.EndPoint, isFirst ? cache.EndPoint : cache.StartPoint);
    }

    private static bool TryMarkEndpoint(Segment2 edge, BezierCache cache, bool isFirst, bool atStart, Vertex touching)
    {
        // atStart picks the edge's start or end; the matching vertex is StartIndex or EndIndex in
        // the first outline, Steps or Marker in the second.
        PointF end = atStart ? edge.Start : edge.End;
        if (!PointMath.ᜀ(end, touching.ᜁ()))
        {
            return false;
        }
        Vertex vertex = isFirst
            ? cache.FirstSource.ᜃ(atStart ? cache.StartIndex : cache.EndIndex)
            : cache.SecondSource.ᜃ(atStart ? cache.Steps : cache.Marker);
        vertex.ᜀ(VertexType.Intersection);
        vertex.ᜀ(touching.ᜁ());
        return true;
    }

    private static Segment2 GetEdge(Polygon polygon, int index)
    {
        // The end index wraps, so the last vertex pairs with vertex 0 and the outline closes.
        return new Segment2(polygon.ᜃ(index).ᜁ(), polygon.ᜃ(polygon.WrapIndex(index + 1)).ᜁ());
    }

    /// <summary>
    /// Keeps both lists sorted ascending by the PointMath.ᜁ value from start. With distances [1,
    /// 3], a value of 2 is inserted at index 1, a value of 3 is dropped as a repeat, and 5 is
    /// appended.
    /// </summary>
    private static void InsertByDistance(ArrayList vertices, ArrayList distances, PointF start, PointF point)
    {
        float distance = PointMath.ᜁ(start, point);
        for (int i = 0; i < distances.Count; i++)
        {
            float current = (float)distances[i];
            if (distance < current)
            {
                vertices.Insert(i, new Vertex(point, VertexType.Intersection));
                distances.Insert(i, distance);
                return;
            }
            if (distance == current)
            {
                return;
            }
        }
        vertices.Add(new Vertex(point, VertexType.Intersection));
        distances.Add(distance);
    }

    private static void InsertIntersections(BezierCache cache, bool first)
    {
        Polygon polygon = first ? cache.FirstSource : cache.SecondSource;
        // The count is taken before any insertion, so the loop visits only the original vertices.
        int count = polygon.Count;
        int offset = 1;
        // offset tracks how far each original vertex has moved. With three vertices and queued
        // lists of sizes 2, 0 and 1, the insertions land at 1, 4 and 5, each right after its own
        // edge's start vertex.
        for (int i = 0; i < count; i++)
        {
            ArrayList points = first ? cache.GetFirstSourceLists(i) : cache.GetSecondSourceLists(i);
            polygon.InsertPoints(i + offset, points);
            offset += points.Count;
        }
    }

    /// <summary>
    /// When either outline's bottom-left vertex is a crossing, the walk starts on the other one.
    /// Otherwise it starts on the outline whose bottom-left vertex has the smaller X, with Y deciding
    /// when the X values are equal.
    /// </summary>
    private static bool ChooseUnionStart(Polygon first, Polygon second, int[] startIndex)
    {
        int firstIndex = first.BottomLeftIndex;
        int secondIndex = second.BottomLeftIndex;
        bool startInFirst;
        if (first.ᜃ(firstIndex).ᜃ() == VertexType.Intersection)
        {
            startInFirst = false;
        }
        else if (second.ᜃ(secondIndex).ᜃ() == VertexType.Intersection)
        {
            startInFirst = true;
        }
        else
        {
            PointF firstPoint = first.ᜃ(firstIndex).ᜁ();
            PointF secondPoint = second.ᜃ(secondIndex).ᜁ();
            if (firstPoint.X < secondPoint.X)
            {
                startInFirst = true;
            }
            else if (firstPoint.X != secondPoint.X)
            {
                startInFirst = false;
            }
            else
            {
                startInFirst = firstPoint.Y < secondPoint.Y;
            }
        }
        // The one-element array returns the chosen index alongside the bool result.
        startIndex[0] = startInFirst ? firstIndex : secondIndex;
        return startInFirst;
    }

    private static Geometry BuildUnion(Polygon first, Polygon second, bool intersected)
    {
        // Without any touch or crossing, the answer depends on containment alone.
        if (!intersected)
        {
            return CombineDisjoint(first, second);
        }
        int[] startIndex = new int[1];
        bool startInFirst = ChooseUnionStart(first, second, startIndex);
        Polygon result = Traverse(first, second, startIndex[0], startInFirst, false);
        // ResetWrapping on the inputs waits until the walk has finished reading their indices.
        first.ResetWrapping();
        second.ResetWrapping();
        return new Geometry(result);
    }

    /// <summary>
    /// Walks forward on one outline and, at each vertex whose ᜃ() is not Normal, jumps to the same
    /// vertex on the other outline and continues after it. The walk ends back at startIndex on the
    /// start outline, when IndexOf finds no match, or after more vertices than both outlines hold
    /// together.
    /// </summary>
    private static Polygon Traverse(Polygon first, Polygon second, int startIndex, bool startInFirst, bool skipFirstCheck)
    {
        Polygon start = startInFirst ? first : second;
        Polygon result = new Polygon();
        int index = startIndex;
        int limit = first.Count + second.Count;
        Polygon current = start;
        while (true)
        {
            Vertex vertex = current.ᜃ(index);
            // A vertex is skipped when its ᜁ() equals that of the last or the first vertex already
            // taken, so a point shared by both outlines is added once.
            if (result.Count == 0
                || (!result.ᜃ(result.Count - 1).ᜁ().Equals(vertex.ᜁ()) && !result.ᜃ(0).ᜁ().Equals(vertex.ᜁ())))
            {
                result.Add(vertex);
            }
            index = index == current.Count - 1 ? 0 : index + 1;
            // With skipFirstCheck, the start vertex is taken without a switch, so an intersection
            // walk leaves its starting crossing along the same outline.
            if (skipFirstCheck)
            {
                skipFirstCheck = false;
                continue;
            }
            if (index == startIndex && ReferenceEquals(current, start))
            {
                break;
            }
            // The limit stops a walk that never returns to its start.
            if (result.Count > limit)
            {
                break;
            }
            if (vertex.ᜃ() == VertexType.Normal)
            {
                continue;
            }
            current = ReferenceEquals(current, first) ? second : first;
            index = current.IndexOf(vertex);
            if (index == startIndex && ReferenceEquals(current, start))
            {
                break;
            }
            if (index == -1)
            {
                break;
            }
            // The shared vertex is already in the result, so the walk moves one step past it on
            // the new outline.
            index = index == current.Count - 1 ? 0 : index + 1;
            if (index == startIndex && ReferenceEquals(current, start))
            {
                break;
            }
        }
        result.ResetWrapping();
        return result;
    }

    /// <summary>
    /// Runs only when no edges cross or touch, so a single vertex of one outline inside the other
    /// is taken to place it inside; the container is returned alone. First is tried as the
    /// container before second, and two separate outlines give both.
    /// </summary>
    private static Geometry CombineDisjoint(Polygon first, Polygon second)
    {
        int inside = CountContained(first, second);
        if (inside == second.Count || inside != 0)
        {
            return new Geometry(first);
        }
        inside = CountContained(second, first);
        if (inside == first.Count || inside != 0)
        {
            return new Geometry(second);
        }
        return new Geometry(first, second);
    }

    private static int CountContained(Polygon container, Polygon polygon)
    {
        int count = 0;
        for (int i = 0; i < polygon.Count; i++)
        {
            if (container.Contains(polygon.ᜃ(i).ᜁ()))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Each MergeClosest call removes two polygons and inserts one at the front, so i always
    /// indexes the last element of the shrinking list; n polygons take n-1 merges, leaving one at
    /// index 0.
    /// </summary>
    private static Polygon MergeAll(Geometry geometry)
    {
        geometry.ᜀ(true);
        ArrayList polygons = new ArrayList((ICollection)geometry.ᜂ());
        for (int i = polygons.Count - 1; i > 0; i--)
        {
            MergeClosest(polygons, i);
        }
        return (Polygon)polygons[0];
    }

    /// <summary>
    /// The polygon at the pair's first index is kept: Bridge splices the other into it, both are
    /// removed, and it returns at the front.
    /// </summary>
    private static void MergeClosest(ArrayList polygons, int index)
    {
        MinimumDistancePair pair = FindClosestPair(polygons, index);
        Polygon first = (Polygon)polygons[pair.GetCountA()];
        Polygon second = (Polygon)polygons[pair.GetCountB()];
        Bridge(first, second, pair);
        polygons.RemoveAt(pair.GetCountA());
        polygons.RemoveAt(pair.GetCountB());
        polygons.Insert(0, first);
    }

    /// <summary>
    /// Joins the closest vertices A and B with a two-sided bridge. Offset points are placed on
    /// edges next to A and B, using PointAtDistance. Away from the list ends and with both offsets
    /// inserted, first ends up as A, B, the rest of second, offB, offA in the uncrossed case, or
    /// offA, offB, the rest of second, B, A in the crossed case.
    /// </summary>
    private static void Bridge(Polygon first, Polygon second, MinimumDistancePair pair)
    {
        int firstIndex = pair.GetIndexA();
        int secondIndex = pair.GetIndexB();
        int firstPrevious = NeighborIndex(first, firstIndex, false);
        int firstNext = NeighborIndex(first, firstIndex, true);
        int secondPrevious = NeighborIndex(second, secondIndex, false);
        int secondNext = NeighborIndex(second, secondIndex, true);
        Segment2 firstEdge = GetEdge(first, firstIndex, firstNext);
        Segment2 secondEdge = GetEdge(second, secondIndex, secondPrevious);
        PointF firstOffset = GetOffsetPoint(firstEdge);
        PointF secondOffset = GetOffsetPoint(secondEdge);
        Segment2 link = new Segment2(first.ᜃ(firstIndex).ᜁ(), second.ᜃ(secondIndex).ᜁ());
        Segment2 offsetLink = new Segment2(firstOffset, secondOffset);
        // If the segment between the offsets crosses A–B, the two sides of the bridge would cross,
        // so the offsets are taken on the opposite neighboring edges instead.
        bool crossed = Segment2.Intersects(link, offsetLink);
        if (crossed)
        {
            firstEdge = GetEdge(first, firstIndex, firstPrevious);
            secondEdge = GetEdge(second, secondIndex, secondNext);
            firstOffset = GetOffsetPoint(firstEdge);
            secondOffset = GetOffsetPoint(secondEdge);
        }
        // An offset equal to PointF.Empty is not inserted.
        if (firstOffset != PointF.Empty)
        {
            first.Insert(crossed ? firstIndex : firstNext, new Vertex(firstOffset));
        }
        if (secondOffset != PointF.Empty)
        {
            second.Insert(crossed ? secondNext : secondIndex, new Vertex(secondOffset));
        }
        // Recomputed after the insertions: firstNext now points at offA (uncrossed) or A
        // (crossed), and secondNext points at B (uncrossed) or offB (crossed), which is where
        // second's vertices are spliced in.
        firstNext = NeighborIndex(first, firstIndex, true);
        secondNext = NeighborIndex(second, secondIndex, true);
        first.InsertPoints(firstNext, second.GetCyclicRange(secondNext));
    }

    /// <summary>
    /// Only pairs involving polygons[index] are compared, and the strict comparison keeps the
    /// earliest candidate on ties.
    /// </summary>
    private static MinimumDistancePair FindClosestPair(ArrayList polygons, int index)
    {
        MinimumDistancePair closest = null;
        for (int i = 0; i < polygons.Count; i++)
        {
            if (index == i)
            {
                continue;
            }
            MinimumDistancePair candidate = new MinimumDistancePair((Polygon)polygons[index], (Polygon)polygons[i], index, i);
            if (closest == null || candidate.GetMinDistance() < closest.GetMinDistance())
            {
                closest = candidate;
            }
        }
        return closest;
    }

    /// <summary>
    /// Wraps at both ends: with four vertices, the neighbor before 0 is 3 and the one after 3 is 0.
    /// </summary>
    private static int NeighborIndex(Polygon polygon, int index, bool next)
    {
        if (!next)
        {
            if (index == 0)
            {
                return polygon.Count - 1;
            }
            return index - 1;
        }
        if (index == polygon.Count - 1)
        {
            return 0;
        }
        return index + 1;
    }

    private static Segment2 GetEdge(Polygon polygon, int startIndex, int endIndex)
    {
        return new Segment2(polygon.ᜃ(startIndex).ᜁ(), polygon.ᜃ(endIndex).ᜁ());
    }

    private static PointF GetOffsetPoint(Segment2 edge)
    {
        return edge.PointAtDistance(0.002f);
    }

    /// <summary>
    /// The inputs are reoriented in place, but crossing vertices go into clones, so the caller's
    /// polygons gain no vertices.
    /// </summary>
    private static Polygon IntersectCore(Polygon first, Polygon second)
    {
        first.EnsureOrientation(true);
        second.EnsureOrientation(true);
        Polygon firstCopy = first.Clone();
        Polygon secondCopy = second.Clone();
        bool intersected = FindIntersections(firstCopy, secondCopy);
        return BuildIntersection(firstCopy, secondCopy, intersected, first, second);
    }

    /// <summary>
    /// With no touch or crossing, CombineDisjoint keeps only the container when one outline holds
    /// the other; the contained one is then the intersection, returned as the original uncopied
    /// instance. Any other ᜀ() value gives an empty polygon.
    /// </summary>
    private static Polygon BuildIntersection(Polygon first, Polygon second, bool intersected, Polygon originalFirst, Polygon originalSecond)
    {
        if (!intersected)
        {
            Geometry combined = CombineDisjoint(first, second);
            if (combined.ᜀ() != 1)
            {
                return new Polygon();
            }
            if (ReferenceEquals(combined.ᜀ(0), first))
            {
                return originalSecond;
            }
            return originalFirst;
        }
        int[] startIndex = new int[1];
        bool startInFirst = FindInteriorStart(first, second, startIndex);
        // No crossing vertex leads into the other outline, so the result is empty.
        if (startIndex[0] == -1)
        {
            return new Polygon();
        }
        Polygon result = Traverse(first, second, startIndex[0], startInFirst, true);
        first.ResetWrapping();
        second.ResetWrapping();
        return result;
    }

    /// <summary>
    /// The first outline is searched first; the bool tells Traverse which outline holds the start,
    /// and the index can come back as -1.
    /// </summary>
    private static bool FindInteriorStart(Polygon first, Polygon second, int[] startIndex)
    {
        int index = FindEntryIndex(first, second);
        if (index != -1)
        {
            startIndex[0] = index;
            return true;
        }
        startIndex[0] = FindEntryIndex(second, first);
        return false;
    }

    /// <summary>
    /// Returns the first vertex whose ᜃ() is Intersection and whose next vertex is another
    /// intersection or lies inside the other outline, so the walk from it runs along the shared
    /// interior; -1 when no vertex qualifies.
    /// </summary>
    private static int FindEntryIndex(Polygon polygon, Polygon other)
    {
        for (int i = 0; i < polygon.Count; i++)
        {
            if (polygon.ᜃ(i).ᜃ() != VertexType.Intersection)
            {
                continue;
            }
            Vertex next = polygon.ᜃ(polygon.WrapIndex(i + 1));
            if (next.ᜃ() == VertexType.Intersection || other.Contains(next.ᜁ()))
            {
                return i;
            }
        }
        return -1;
    }

    public PolygonClipper()
    {
    }
}
