/*
 * Combines two polygons and merges polygon sets, working on IntersectionNode vertex lists. Clip
 * and Difference first deal with null or empty input, then call FindIntersections, which tests
 * every edge of one polygon against every edge of the other through a shared ClipContext and
 * splices the crossing points into both vertex lists. TraceContour then walks one polygon and
 * switches to the other at each non-Normal vertex to build a single outline. When no edges cross,
 * ResolveNested chooses a result by counting how many vertices of each polygon the other contains.
 * ExtractFirstPolygon reduces a set to one polygon by repeatedly bridging each polygon to its
 * closest neighbour.
 */
using WelriTec.Fields.Shape.Ps.Wrapping;
using System.Drawing;
using System.Collections;

internal class PolygonClipper
{
    /// <summary>
    /// Both null gives an empty set, a null second gives a set holding first, and a second with
    /// nok() of 0 gives first. A null or empty first gives second, so only two non-empty polygons
    /// reach ClipIntersecting.
    /// </summary>
    internal static PolygonSet Clip(Polygon first, Polygon second)
    {
        if (first == null && second == null)
        {
            return new PolygonSet();
        }

        if (second == null)
        {
            return new PolygonSet(first);
        }

        if (second.nok() == 0 && first != null)
        {
            return new PolygonSet(first);
        }

        if (first == null || first.nok() == 0)
        {
            return new PolygonSet(second);
        }

        return ClipIntersecting(first, second);
    }

    /// <summary>
    /// A set with pbm() of 0 yields a new empty Polygon, and a set of one yields that polygon as it
    /// is; only larger sets are merged.
    /// </summary>
    internal static Polygon ExtractFirstPolygon(PolygonSet polygons)
    {
        if (polygons.pbm() == 0)
        {
            return new Polygon();
        }

        if (polygons.pbm() == 1)
        {
            return polygons.pbm(0);
        }

        return MergePolygons(polygons);
    }

    /// <summary>
    /// Unlike Clip, any null or empty input gives an empty Polygon rather than the other operand.
    /// </summary>
    internal static Polygon Difference(Polygon first, Polygon second)
    {
        if (first == null || second == null || first.nok() == 0 || second.nok() == 0)
        {
            return new Polygon();
        }

        return DifferenceIntersecting(first, second);
    }

    private static PolygonSet ClipIntersecting(Polygon first, Polygon second)
    {
        first.noi(true);
        second.noi(true);
        // The flag chosen here decides whether BuildUnion traces a contour or falls back to
        // ResolveNested.
        bool intersects = FindIntersections(first, second);
        return BuildUnion(first, second, intersects);
    }

    private static bool FindIntersections(Polygon first, Polygon second)
    {
        // A polygon with fewer than 3 vertices cannot cross anything, so false is returned before
        // a ClipContext is created.
        if (first.nok() < 3)
        {
            return false;
        }

        if (second.nok() < 3)
        {
            return false;
        }

        ClipContext context = new ClipContext(first, second);

        // The outer loop records the current edge of first in the context, and the inner loop only
        // sets the index of second's edge, because IntersectEdge reads both back from the context.
        for (int i = 0; i < first.nok(); i++)
        {
            context.vmc(first.noj(i).vlk());
            context.vmg(i);
            context.vmd(first.nol(i + 1));
            Edge edge = GetEdge(first, i);

            for (int j = 0; j < second.nok(); j++)
            {
                context.vmc(j);
                IntersectEdge(context, edge);
            }
        }

        // Crossing nodes are spliced in only after every edge pair is tested, so indices stored in
        // the context stay valid during the search.
        if (context.vme())
        {
            InsertIntersectionNodes(context, true);
            InsertIntersectionNodes(context, false);
        }

        return context.vme();
    }

    private static void IntersectEdge(ClipContext context, Edge edge)
    {
        context.vmb(context.vma().noj(context.vmg()).vlk());
        context.vmf(context.vma().nol(context.vmg() + 1));
        Edge clipEdge = GetEdge(context.vma(), context.vmg());

        // When an end point touches the other edge it has already been marked or inserted, so the
        // general crossing test is skipped for this pair.
        if (HandleSharedEndpoints(edge, clipEdge, context))
        {
            return;
        }

        // The one-element array receives the crossing point from Edge.isj.
        PointF[] intersection = new PointF[1];
        bool intersects = Edge.isj(edge, clipEdge, intersection, true);
        context.vme(intersection[0]);

        if (!intersects)
        {
            return;
        }

        // No node is added when PointMath matches context.vmd() against the isl() end of either
        // edge.
        if (PointMath.__n5feceb66ffc86f38d952786c(context.vmd(), clipEdge.isl()))
        {
            return;
        }

        if (PointMath.__n5feceb66ffc86f38d952786c(context.vmd(), edge.isl()))
        {
            return;
        }

        // The same point goes into two lists, one for each edge, each ordered by its own reference
        // point, so both polygons later receive it in walking order.
        InsertSorted(context.vmh(context.vmf()), context.vme(context.vmf()), context.vmb(), intersection[0]);
        InsertSorted(context.vlz(context.vmg()), context.vmb(context.vmg()), context.vmc(), intersection[0]);
        context.vmb(true);
    }

    private static bool HandleSharedEndpoints(Edge edge, Edge clipEdge, ClipContext context)
    {
        // Both tests run even after the first succeeds, so a touch in each direction marks both
        // vertices.
        bool handled = false;

        if (TouchesEdge(edge, context, true))
        {
            handled = true;
        }

        if (TouchesEdge(clipEdge, context, false))
        {
            handled = true;
        }

        return handled;
    }

    private static bool TouchesEdge(Edge edge, ClipContext context, bool onSubject)
    {
        PointF point = onSubject ? context.vmc() : context.vmb();

        if (!edge.isj(point))
        {
            return false;
        }

        MarkTouchingVertex(edge, context, onSubject);
        return true;
    }

    private static void MarkTouchingVertex(Edge edge, ClipContext context, bool onSubject)
    {
        context.vmb(true);

        // The touching vertex becomes an Intersection so TraceContour will switch polygons there.
        IntersectionNode node = onSubject ? context.vma().noj(context.vmg()) : context.vlz().noj(context.vmf());
        node.vlj(VertexType.Intersection);

        // If the node equals either end of the other edge, that vertex is retyped and given this
        // node's point, so both polygons hold identical coordinates; otherwise a new node is
        // inserted sorted on the other edge.
        if (MarkMatchingEndpoint(edge, context, onSubject, true, node))
        {
            return;
        }

        if (MarkMatchingEndpoint(edge, context, onSubject, false, node))
        {
            return;
        }

        ArrayList nodes = onSubject
            ? context.vmh(context.vmf())
            : context.vlz(context.vmg());
        InsertSorted(nodes, onSubject ? context.vme(context.vmf()) : context.vmb(context.vmg()),
            onSubject ? context.vmb() : context.vmc(), onSubject ? context.vmc() : context.vmb());
    }

    private static bool MarkMatchingEndpoint(Edge edge, ClipContext context, bool onSubject, bool useStart,
        IntersectionNode node)
    {
        // useStart chooses isk() or isl() as the end point to compare.
        PointF endpoint = useStart ? edge.isk() : edge.isl();

        if (!PointMath.__n5feceb66ffc86f38d952786c(endpoint, node.vlk()))
        {
            return false;
        }

        IntersectionNode match = onSubject
            ? context.vlz().noj(useStart ? context.vmf() : context.vmh())
            : context.vma().noj(useStart ? context.vmg() : context.vmi());
        match.vlj(VertexType.Intersection);
        match.vlj(node.vlk());
        return true;
    }

    private static Edge GetEdge(Polygon polygon, int index)
    {
        // Edge index runs from vertex index to vertex nol(index + 1), so the last edge closes the
        // outline.
        return new Edge(polygon.noj(index).vlk(), polygon.noj(polygon.nol(index + 1)).vlk());
    }

    /// <summary>
    /// Keeps nodes and distances in parallel, ascending by the value PointMath returns for origin
    /// and point. With distances [1, 4], a new 2.5 goes in at index 1 to give [1, 2.5, 4], while a
    /// new 4 matches an entry and is dropped, so the same point is not added twice.
    /// </summary>
    private static void InsertSorted(ArrayList nodes, ArrayList distances, PointF origin, PointF point)
    {
        float distance = PointMath.__n6b86b273ff34fce19d6b804e(origin, point);
        bool inserted = false;

        for (int i = 0; i < distances.Count; i++)
        {
            if (distance < (float) distances[i])
            {
                nodes.Insert(i, new IntersectionNode(point, VertexType.Intersection));
                distances.Insert(i, distance);
                inserted = true;
                break;
            }

            if (distance == (float) distances[i])
            {
                inserted = true;
                break;
            }
        }

        // A value larger than every entry, or an empty list, is appended at the end.
        if (!inserted)
        {
            nodes.Add(new IntersectionNode(point, VertexType.Intersection));
            distances.Add(distance);
        }
    }

    private static void InsertIntersectionNodes(ClipContext context, bool intoClip)
    {
        // Offset starts at 1 so the nodes for vertex i follow it, and grows by each list's size
        // because earlier insertions shift later vertices. With lists of 2 and 1 nodes for
        // vertices 0 and 1, the inserts happen at positions 1 and 4.
        int offset = 1;
        Polygon polygon = intoClip ? context.vlz() : context.vma();
        // Count is read before inserting, so only the original vertices are visited.
        int count = polygon.nok();

        for (int i = 0; i < count; i++)
        {
            ArrayList nodes = intoClip
                ? context.vmh(i)
                : context.vlz(i);
            polygon.noi(i + offset, nodes);
            offset += nodes.Count;
        }
    }

    private static bool ChooseStartVertex(Polygon first, Polygon second, int[] startIndex)
    {
        int firstIndex = first.nop();
        int secondIndex = second.nop();
        bool useFirst;

        // A true first.noi(VertexType.Intersection) sends the walk to second, and otherwise a true
        // result on second sends it to first.
        if (first.noi(VertexType.Intersection))
        {
            useFirst = false;
        }
        else if (second.noi(VertexType.Intersection))
        {
            useFirst = true;
        }
        else
        {
            PointF firstPoint = first.noj(firstIndex).vlk();
            PointF secondPoint = second.noj(secondIndex).vlk();

            // Without that test the leftmost start point wins and Y breaks ties: (1, 5) against
            // (1, 3) has equal X and 5 is not below 3, so second is chosen.
            useFirst = (firstPoint.X != secondPoint.X)
                ? (firstPoint.X < secondPoint.X)
                : (firstPoint.Y < secondPoint.Y);
        }

        // The one-element array returns the chosen index beside the flag.
        startIndex[0] = useFirst
            ? firstIndex
            : secondIndex;
        return useFirst;
    }

    private static PolygonSet BuildUnion(Polygon first, Polygon second, bool intersects)
    {
        if (!intersects)
        {
            return ResolveNested(first, second);
        }

        int[] startIndex = new int[1];
        bool startOnFirst = ChooseStartVertex(first, second, startIndex);
        Polygon contour = TraceContour(first, second, startIndex[0], startOnFirst, false);
        // non() is called on both inputs only after the contour is traced.
        first.non();
        second.non();
        return new PolygonSet(contour);
    }

    private static Polygon TraceContour(Polygon first, Polygon second, int startIndex, bool startOnFirst,
        bool skipFirstCheck)
    {
        Polygon start = startOnFirst ? first : second;
        Polygon result = new Polygon();
        int index = startIndex;
        // The limit stops the walk if the result outgrows both vertex counts together, so a walk
        // that never returns to its start still ends.
        int limit = first.nok() + second.nok();
        Polygon current = start;

        while (true)
        {
            IntersectionNode node = current.noj(index);

            // A node is appended unless its point exactly equals the last or the first point
            // already added, which drops repeats at crossings and at the closing vertex.
            if (result.nok() == 0
                || (!result.noj(result.nok() - 1).vlk().Equals(node.vlk())
                    && !result.noj(0).vlk().Equals(node.vlk())))
            {
                result.noj(node);
            }

            index = index == current.nok() - 1 ? 0 : index + 1;

            // Difference passes true so the stop and switch tests are skipped once, right after
            // the start vertex is added.
            if (skipFirstCheck)
            {
                skipFirstCheck = false;
                continue;
            }

            if (index == startIndex && ReferenceEquals(current, start))
            {
                break;
            }

            if (result.nok() > limit)
            {
                break;
            }

            if (node.vlj() == VertexType.Normal)
            {
                continue;
            }

            // At a non-Normal node the walk moves to the other polygon, finds the same node with
            // noi, and steps past it; -1 means it is not there and the walk ends.
            current = ReferenceEquals(current, first) ? second : first;
            index = current.noi(node);

            if (index == startIndex && ReferenceEquals(current, start))
            {
                break;
            }

            if (index == -1)
            {
                break;
            }

            index = index == current.nok() - 1 ? 0 : index + 1;

            if (index == startIndex && ReferenceEquals(current, start))
            {
                break;
            }
        }

        result.non();
        return result;
    }

    private static PolygonSet ResolveNested(Polygon first, Polygon second)
    {
        // If first contains every vertex of second, or only some of them, first alone is kept.
        int contained = CountContainedPoints(first, second);

        if (contained == second.nok())
        {
            return new PolygonSet(first);
        }

        if (contained != 0)
        {
            return new PolygonSet(first);
        }

        // Checked only when first contains none of second's vertices: all of first inside second
        // gives second, none gives both, and a partial count gives second.
        contained = CountContainedPoints(second, first);

        if (contained == first.nok())
        {
            return new PolygonSet(second);
        }

        if (contained == 0)
        {
            return new PolygonSet(first, second);
        }

        return new PolygonSet(second);
    }

    private static int CountContainedPoints(Polygon container, Polygon points)
    {
        int count = 0;

        for (int i = 0; i < points.nok(); i++)
        {
            if (container.noi(points.noj(i).vlk()))
            {
                count++;
            }
        }

        return count;
    }

    private static Polygon MergePolygons(PolygonSet polygons)
    {
        // The loop walks i down from the last index to 1, and every pass removes two entries and
        // inserts one, so exactly one polygon remains at index 0.
        polygons.pbm(true);
        ArrayList list = new ArrayList(polygons.pbn());

        for (int i = list.Count - 1; i > 0; i--)
        {
            MergeClosestPair(list, i);
        }

        return (Polygon) list[0];
    }

    private static void MergeClosestPair(ArrayList polygons, int index)
    {
        IntersectionPair pair = FindClosestPair(polygons, index);
        Polygon target = (Polygon) polygons[pair.gzg()];
        Polygon source = (Polygon) polygons[pair.gzh()];
        BridgePolygons(target, source, pair);
        // The merged target is reinserted at index 0.
        polygons.RemoveAt(pair.gzg());
        polygons.RemoveAt(pair.gzh());
        polygons.Insert(0, target);
    }

    private static void BridgePolygons(Polygon target, Polygon source, IntersectionPair pair)
    {
        int targetIndex = pair.gze();
        int sourceIndex = pair.gzf();
        int targetPrevious = GetNeighborIndex(target, targetIndex, false);
        int targetNext = GetNeighborIndex(target, targetIndex, true);
        int sourcePrevious = GetNeighborIndex(source, sourceIndex, false);
        int sourceNext = GetNeighborIndex(source, sourceIndex, true);
        Edge targetEdge = GetEdgeBetween(target, targetIndex, targetNext);
        Edge sourceEdge = GetEdgeBetween(source, sourceIndex, sourcePrevious);
        PointF targetPoint = GetOffsetPoint(targetEdge);
        PointF sourcePoint = GetOffsetPoint(sourceEdge);
        Edge bridge = new Edge(target.noj(targetIndex).vlk(), source.noj(sourceIndex).vlk());
        Edge offsetBridge = new Edge(targetPoint, sourcePoint);
        // If the segment joining the chosen vertices crosses the segment joining the offset
        // points, the edges on the opposite sides are used instead.
        bool crossed = Edge.isj(bridge, offsetBridge);

        if (crossed)
        {
            targetEdge = GetEdgeBetween(target, targetIndex, targetPrevious);
            sourceEdge = GetEdgeBetween(source, sourceIndex, sourceNext);
            targetPoint = GetOffsetPoint(targetEdge);
            sourcePoint = GetOffsetPoint(sourceEdge);
        }

        // An offset point equal to PointF.Empty is not inserted.
        if (targetPoint != PointF.Empty)
        {
            target.noi(crossed
                ? targetIndex
                : targetNext,
                new IntersectionNode(targetPoint));
        }

        if (sourcePoint != PointF.Empty)
        {
            source.noi(crossed
                ? sourceNext
                : sourceIndex,
                new IntersectionNode(sourcePoint));
        }

        // Next indices are read again because the insertions above may have shifted them.
        targetNext = GetNeighborIndex(target, targetIndex, true);
        sourceNext = GetNeighborIndex(source, sourceIndex, true);
        target.noi(targetNext, source.nok(sourceNext));
    }

    private static IntersectionPair FindClosestPair(ArrayList polygons, int index)
    {
        // The smallest gzd() wins and ties keep the earlier candidate; with a single polygon the
        // result stays null.
        IntersectionPair closest = null;

        for (int i = 0; i < polygons.Count; i++)
        {
            if (index == i)
            {
                continue;
            }

            IntersectionPair candidate = new IntersectionPair(
                (Polygon) polygons[index],
                (Polygon) polygons[i],
                index,
                i);

            if (closest == null || candidate.gzd() < closest.gzd())
            {
                closest = candidate;
            }
        }

        return closest;
    }

    /// <summary>
    /// Indices wrap: with 5 vertices, forward from 4 gives 0 and backward from 0 gives 4.
    /// </summary>
    private static int GetNeighborIndex(Polygon polygon, int index, bool forward)
    {
        if (forward)
        {
            return index == polygon.nok() - 1 ? 0 : index + 1;
        }

        return index == 0 ? polygon.nok() - 1 : index - 1;
    }

    private static Edge GetEdgeBetween(Polygon polygon, int startIndex, int endIndex)
    {
        return new Edge(polygon.noj(startIndex).vlk(), polygon.noj(endIndex).vlk());
    }

    private static PointF GetOffsetPoint(Edge edge)
    {
        // A fixed 0.002f is passed to isj for every bridge edge.
        return edge.isj(0.002f);
    }

    private static Polygon DifferenceIntersecting(Polygon first, Polygon second)
    {
        first.noi(true);
        second.noi(true);
        // Intersection search and tracing use the noo() results, while first and second are kept
        // for BuildDifference to return.
        Polygon firstCopy = first.noo();
        Polygon secondCopy = second.noo();
        bool intersects = FindIntersections(firstCopy, secondCopy);
        return BuildDifference(firstCopy, secondCopy, intersects, first, second);
    }

    private static Polygon BuildDifference(Polygon first, Polygon second, bool intersects, Polygon originalFirst,
        Polygon originalSecond)
    {
        if (!intersects)
        {
            PolygonSet nested = ResolveNested(first, second);

            // Unless ResolveNested returns exactly one polygon, the result is empty; if that
            // polygon is first, originalSecond is returned, otherwise originalFirst.
            if (nested.pbm() != 1)
            {
                return new Polygon();
            }

            if (ReferenceEquals(nested.pbm(0), first))
            {
                return originalSecond;
            }

            return originalFirst;
        }

        int[] startIndex = new int[1];
        bool startOnFirst = FindDifferenceStart(first, second, startIndex);

        // No usable start vertex in either polygon gives an empty result.
        if (startIndex[0] == -1)
        {
            return new Polygon();
        }

        Polygon contour = TraceContour(first, second, startIndex[0], startOnFirst, true);
        first.non();
        second.non();
        return contour;
    }

    private static bool FindDifferenceStart(Polygon first, Polygon second, int[] startIndex)
    {
        // first is searched before second; the returned flag tells TraceContour which polygon
        // startIndex belongs to, and a failed second search leaves -1.
        int index = FindStartIndex(first, second);

        if (index != -1)
        {
            startIndex[0] = index;
            return true;
        }

        startIndex[0] = FindStartIndex(second, first);
        return false;
    }

    /// <summary>
    /// Returns the first Intersection vertex whose successor is also an Intersection or whose
    /// successor point gives true from other.noi, else -1.
    /// </summary>
    private static int FindStartIndex(Polygon polygon, Polygon other)
    {
        for (int i = 0; i < polygon.nok(); i++)
        {
            if (polygon.noj(i).vlj() != VertexType.Intersection)
            {
                continue;
            }

            IntersectionNode next = polygon.noj(polygon.nol(i + 1));

            if (next.vlj() == VertexType.Intersection || other.noi(next.vlk()))
            {
                return i;
            }
        }

        return -1;
    }
}
