/*
 * Joins or intersects two PageContent outlines by finding where their edges cross. Combine and
 * ConnectChains first screen out null inputs and inputs whose rrh() is zero, then call rrf(true)
 * on both. MarkCrossings then tests every edge of one outline against every edge of the other
 * through one shared ChainPair. It queues each crossing point per edge in order of distance and
 * afterwards splices the queued points into both outlines. When crossings were recorded, Trace
 * walks from a chosen start vertex and hops to the other outline at each vertex not marked Hidden;
 * otherwise ResolveDisjoint decides by containment counts. FirstChain reduces a multi-outline
 * ChainResult to one outline by repeatedly bridging the nearest pair.
 */
using System.Drawing;
using System;
using System.Runtime.CompilerServices;
using System.Drawing.Printing;
using System.Collections;
using System.Windows.Forms;

internal class PolygonClipper2
{
    /// <summary>
    /// Both null gives an empty result, and an input that is null or has rrh() of zero yields a
    /// result holding only the other input; only two non-empty outlines reach the crossing search.
    /// </summary>
    internal static ChainResult Combine(PageContent first, PageContent second)
    {
        if (first == null && second == null)
        {
            return new ChainResult();
        }
        if (second == null)
        {
            return new ChainResult(first);
        }
        // This is tested before first is checked, so when second has rrh() of zero the result is
        // built from first even if first is null.
        if (second.rrh() == 0)
        {
            return new ChainResult(first);
        }
        if (first == null || first.rrh() == 0)
        {
            return new ChainResult(second);
        }
        return CombineOutlines(first, second);
    }

    /// <summary>
    /// One chain is returned as it is and none gives a new empty PageContent; two or more are
    /// bridged into one by MergeAll.
    /// </summary>
    internal static PageContent FirstChain(ChainResult chains)
    {
        if (chains.pge() == 1)
        {
            return chains.pge(0);
        }
        if (chains.pge() == 0)
        {
            return new PageContent();
        }
        return MergeAll(chains);
    }

    /// <summary>
    /// A null input, or one whose rrh() is zero, gives a new PageContent rather than null, so
    /// callers always receive an object.
    /// </summary>
    internal static PageContent ConnectChains(PageContent first, PageContent second)
    {
        if (first == null)
        {
            return new PageContent();
        }
        if (second == null)
        {
            return new PageContent();
        }
        if (first.rrh() == 0)
        {
            return new PageContent();
        }
        if (second.rrh() == 0)
        {
            return new PageContent();
        }
        return IntersectConvex(first, second);
    }


    /// <summary>
    /// Both inputs are changed in place: rrf(true) is applied, then MarkCrossings splices crossing
    /// vertices into them before BuildResult reads them.
    /// </summary>
    private static ChainResult CombineOutlines(PageContent first, PageContent second)
    {
        first.rrf(true);
        second.rrf(true);
        bool crossed = MarkCrossings(first, second);
        return BuildResult(first, second, crossed);
    }

    //Finds the crossing points of the two outlines and inserts them into both
    private static bool MarkCrossings(PageContent first, PageContent second)
    {
        // When either side's rrh() is below three, no search is made: nothing is spliced and the
        // result is false.
        if (first.rrh() < 3 || second.rrh() < 3)
        {
            return false;
        }

        // The pair holds the indices, points and per-edge pending lists read and written by
        // ProcessEdge, SnapEnd, MarkEnd, MatchEnd and SpliceCrossings, so all of them see one
        // shared state.
        ChainPair pair = new ChainPair(first, second);
        int outer = 0;

        while (outer < first.rrh())
        {
            pair.yqe(first.rrg(outer).ypm());
            pair.yqi(outer);
            pair.yqf(first.rri(outer + 1));

            LineSegment segment = EdgeAt(first, outer);
            int inner = 0;

            while (inner < second.rrh())
            {
                // Only the inner position changes per pass; the values set for the outer edge stay
                // in the pair for every inner edge.
                pair.yqe(inner);

                ProcessEdge(pair, segment);
                inner++;
            }

            outer++;
        }

        // Splicing waits until every pair of edges has been tested, because inserting during the
        // loops would shift the indices that the pending lists are keyed by.
        if (pair.yqg())
        {
            SpliceCrossings(pair, true);
            SpliceCrossings(pair, false);
        }

        return pair.yqg();
    }

    /// <summary>
    /// A shared endpoint handled by SnapEnds ends the work for this edge pair. Otherwise Intersects
    /// fills crossing[0], which is stored in the pair even when the edges do not cross. A crossing
    /// that passes the Collinearity test against either edge's end is dropped, and any other is
    /// queued on both edges, each measured from the start point stored for that edge.
    /// </summary>
    private static void ProcessEdge(ChainPair pair, LineSegment segment)
    {
        pair.yqd(pair.yqc().rrg(pair.yqi()).ypm());
        pair.yqh(pair.yqc().rri(pair.yqi() + 1));

        LineSegment edge = EdgeAt(pair.yqc(), pair.yqi());

        if (SnapEnds(segment, edge, pair))
        {
            return;
        }

        PointF[] crossing = new PointF[1];
        bool crosses = LineSegment.Intersects(segment, edge, crossing, true);
        pair.yqg(crossing[0]);

        if (!crosses)
        {
            return;
        }

        if (Collinearity.__n5feceb66ffc86f38d952786c(pair.yqf(), edge.GetEnd()))
        {
            return;
        }

        if (Collinearity.__n5feceb66ffc86f38d952786c(pair.yqf(), segment.GetEnd()))
        {
            return;
        }

        InsertByDistance(pair.yqj(pair.yqh()), pair.yqg(pair.yqh()), pair.yqd(), crossing[0]);
        InsertByDistance(pair.yqb(pair.yqi()), pair.yqd(pair.yqi()), pair.yqe(), crossing[0]);

        pair.yqd(true);
    }

    /// <summary>
    /// Both ends are tried with no short-circuit, so the second check still marks its vertex when
    /// the first already succeeded.
    /// </summary>
    private static bool SnapEnds(LineSegment segment, LineSegment edge, ChainPair pair)
    {
        bool snapped = SnapEnd(segment, pair, true);

        if (SnapEnd(edge, pair, false))
        {
            snapped = true;
        }

        return snapped;
    }

    /// <summary>
    /// onFirst chooses which stored start point, yqe() or yqd(), is tested with ContainsPoint on
    /// the segment; a hit hands the case to MarkEnd instead of the general crossing test.
    /// </summary>
    private static bool SnapEnd(LineSegment segment, ChainPair pair, bool onFirst)
    {
        PointF point = onFirst ? pair.yqe() : pair.yqd();

        if (!segment.ContainsPoint(point))
        {
            return false;
        }

        MarkEnd(segment, pair, onFirst);
        return true;
    }

    /// <summary>
    /// The vertex is set Visible first. When it coincides with either end of the segment, MatchEnd
    /// updates the opposite vertex, with the start tried before the end; only when neither matches
    /// is the point queued as a new crossing on the other outline's edge list.
    /// </summary>
    private static void MarkEnd(LineSegment segment, ChainPair pair, bool onFirst)
    {
        pair.yqd(true);

        Vertex vertex = onFirst ? pair.yqc().rrg(pair.yqi()) : pair.yqb().rrg(pair.yqh());
        vertex.ypl(VisibilityMode.Visible);

        if (MatchEnd(segment, pair, onFirst, true, vertex))
        {
            return;
        }

        if (MatchEnd(segment, pair, onFirst, false, vertex))
        {
            return;
        }

        System.Collections.ArrayList inserted = onFirst ? pair.yqj(pair.yqh()) : pair.yqb(pair.yqi());

        InsertByDistance(inserted, onFirst ? pair.yqg(pair.yqh()) : pair.yqd(pair.yqi()), onFirst ? pair.yqd() : pair.yqe(), onFirst ? pair.yqe() : pair.yqd());
    }

    /// <summary>
    /// On a match the opposite vertex is made Visible and given vertex's exact point, so both
    /// outlines hold the same coordinates at that place.
    /// </summary>
    private static bool MatchEnd(LineSegment segment, ChainPair pair, bool onFirst, bool atStart, Vertex vertex)
    {
        PointF end = atStart ? segment.GetStart() : segment.GetEnd();

        if (!Collinearity.__n5feceb66ffc86f38d952786c(end, vertex.ypm()))
        {
            return false;
        }

        Vertex match = onFirst
            ? pair.yqb().rrg(atStart ? pair.yqh() : pair.yqj())
            : pair.yqc().rrg(atStart ? pair.yqi() : pair.yqk());

        match.ypl(VisibilityMode.Visible);
        match.ypl(vertex.ypm());

        return true;
    }

    //Returns the edge from the vertex at the index to the next vertex
    private static LineSegment EdgeAt(PageContent outline, int index)
    {
        return new LineSegment(outline.rrg(index).ypm(), outline.rrg(outline.rri(index + 1)).ypm());
    }

    /// <summary>
    /// vertices and distances are parallel lists kept in ascending distance from origin. The new
    /// point goes before the first larger distance, or at the end. Example: distances 2 and 5 with
    /// a new distance of 3 become 2, 3, 5, and the vertex lands at index 1.
    /// </summary>
    private static void InsertByDistance(System.Collections.ArrayList vertices, System.Collections.ArrayList distances, PointF origin, PointF point)
    {
        float distance;

        distance = Collinearity.__n6b86b273ff34fce19d6b804e(origin, point);

        bool placed = false;

        int index = 0;

        while (index < distances.Count)
        {
            if (distance < (float)distances[index])
            {
                vertices.Insert(index, new Vertex(point, VisibilityMode.Visible));
                distances.Insert(index, distance);

                placed = true;

                break;
            }

            // Equality is exact on floats, so a distance differing only slightly from a stored one
            // is still inserted as a separate vertex.
            if (distance == (float)distances[index])
            {//same distance as an existing point, not inserted
                placed = true;
                break;
            }


            index++;
        }

        if (placed == false)
        {
            vertices.Add(new Vertex(point, VisibilityMode.Visible));
            distances.Add(distance);
        }
    }

    /// <summary>
    /// Each index's list is placed by rrf just after that original vertex, and offset grows by what
    /// was already inserted. Example: lists of sizes 2, 0 and 1 for indices 0, 1 and 2 go in at
    /// positions 1, 4 and 5. count is taken before the loop, so inserted vertices are not
    /// revisited.
    /// </summary>
    private static void SpliceCrossings(ChainPair pair, bool toFirst)
    {
        int offset = 1;
        int index = 0;
        PageContent outline;
        if (toFirst)
        {
            outline = pair.yqb();
        }
        else
        {
            outline = pair.yqc();
        }
        int count = outline.rrh();

        while (index < count)
        {
            System.Collections.ArrayList inserted;
            if (toFirst)
            {
                inserted = pair.yqj(index);
            }
            else
            {
                inserted = pair.yqb(index);
            }


            outline.rrf(index + offset, inserted);

            offset += inserted.Count;

            index++;
        }

    }

    /// <summary>
    /// rrm() gives each outline's candidate index. If rrf(Visible) holds for first, the walk starts
    /// in second; else if it holds for second, it starts in first. Otherwise the candidate with the
    /// smaller X wins, and smaller Y breaks a tie, so (1,4) against (1,2) starts in second. The
    /// index is returned through the one-element array.
    /// </summary>
    private static bool ChooseStart(PageContent first, PageContent second, int[] startIndex)
    {
        int firstIndex, secondIndex;
        bool startInFirst;
        firstIndex = first.rrm();
        secondIndex = second.rrm();

        if (first.rrf(VisibilityMode.Visible))
        {
            startInFirst = false;
        }
        else if (second.rrf(VisibilityMode.Visible))
        {
            startInFirst = true;
        }
        else
        {
            PointF firstPoint, secondPoint;
            firstPoint = first.rrg(firstIndex).ypm();
            secondPoint = second.rrg(secondIndex).ypm();

            if (firstPoint.X < secondPoint.X)
            {
                startInFirst = true;
            }
            else if (firstPoint.X == secondPoint.X)
            {
                startInFirst = firstPoint.Y < secondPoint.Y;
            }
            else
            {
                startInFirst = false;
            }
        }

        startIndex[0] = startInFirst ? firstIndex : secondIndex;

        return startInFirst;
    }

    /// <summary>
    /// Without crossings the disjoint rules decide. Otherwise a single traced outline is returned,
    /// and rrk() runs on both inputs only after Trace has finished reading them.
    /// </summary>
    private static ChainResult BuildResult(PageContent first, PageContent second, bool crossed)
    {
        if (!crossed)
        {
            return ResolveDisjoint(first, second);
        }

        int[] startIndex = new int[1];
        bool startInFirst = ChooseStart(first, second, startIndex);

        int index = startIndex[0];

        PageContent outline = Trace(first, second, index, startInFirst, false);
        first.rrk();
        second.rrk();

        return new ChainResult(outline);

    }

    /// <summary>
    /// Vertices are appended while walking current, skipping a point equal to the last or first one
    /// collected. The walk stops on returning to startIndex in the start outline, or once more
    /// vertices are collected than both rrh() values together, which bounds a walk that never
    /// closes. A Hidden vertex just continues; any other vertex switches to the other outline at
    /// the index rrf gives and steps past it, and -1 ends the walk. skipFirstCheck lets the first
    /// vertex pass without these tests or a switch.
    /// </summary>
    private static PageContent Trace(PageContent first, PageContent second, int startIndex, bool startInFirst, bool skipFirstCheck)
    {
        PageContent start = startInFirst ? first : second;

        PageContent result = new PageContent();

        int index = startIndex;
        int limit = first.rrh() + second.rrh();

        PageContent current = start;

        while (true)
        {
            Vertex vertex = current.rrg(index);

            if (result.rrh() == 0
                || (!result.rrg(result.rrh() - 1).ypm().Equals(vertex.ypm())
                    && !result.rrg(0).ypm().Equals(vertex.ypm())))
            {
                result.rrg(vertex);
            }

            // Wraps to zero at the end: with rrh() of 5, index 4 steps to 0.
            index = (index == current.rrh() - 1) ? 0 : index + 1;

            if (skipFirstCheck)
            {
                skipFirstCheck = false;
                continue;
            }

            if (index == startIndex && current == start)
            {
                break;
            }

            if (result.rrh() > limit)
            {
                break;
            }

            if (vertex.ypl() == VisibilityMode.Hidden)
            {
                continue;
            }

            //Switch to the other outline at a crossing point
            current = (current == first) ? second : first;
            index = current.rrf(vertex);

            if (index == startIndex && current == start)
            {
                break;
            }

            if (index == -1)
            {
                break;
            }

            index = (index == current.rrh() - 1) ? 0 : index + 1;

            if (index == startIndex && current == start)
            {
                break;
            }
        }

        result.rrk();

        return result;

    }

    //Two polygons do not intersect
    private static ChainResult ResolveDisjoint(PageContent first, PageContent second)
    {
        // A non-zero count of second's vertices passing first's rrf test returns first alone;
        // failing that, the same test the other way round returns second alone. If neither holds,
        // both outlines are returned together.
        int inside;

        inside = CountInside(first, second);

        if (inside == second.rrh() || inside != 0)
        {
            return new ChainResult(first);
        }

        inside = CountInside(second, first);

        if (inside == first.rrh() || inside != 0)
        {
            return new ChainResult(second);
        }

        return new ChainResult(first, second);

    }

    /// <summary>
    /// Counts the vertices of other for which container.rrf(point) is true; an other with rrh() of
    /// zero gives 0.
    /// </summary>
    private static int CountInside(PageContent container, PageContent other)
    {
        int inside = 0;
        int index = 0;

        while (index < other.rrh())
        {
            if (container.rrf(other.rrg(index).ypm()))
            {
                inside++;
            }

            index++;
        }

        return inside;

    }

    /// <summary>
    /// pge(true) runs before the pgf() entries are copied. Each pass bridges the outline at crs
    /// into its nearest partner, removing two entries and inserting one, so n outlines become one
    /// after n - 1 passes and index 0 holds the result.
    /// </summary>
    private static PageContent MergeAll(ChainResult chains)
    {
        System.Collections.ArrayList arrayList;

        chains.pge(true);

        arrayList = new System.Collections.ArrayList(chains.pgf());

        int crs = arrayList.Count - 1;
        while (crs > 0)
        {
            MergeNearest(arrayList, crs);
            crs--;
        }
        return (PageContent)arrayList[0];
    }

    /// <summary>
    /// line1 is the outline kept after Bridge changes it. Both entries are removed by their jyh()
    /// and jyi() indices, and line1 goes back in at index 0.
    /// </summary>
    private static void MergeNearest(System.Collections.ArrayList outlines, int index)
    {
        CrossingInfo nearest;
        nearest = FindNearest(outlines, index);

        PageContent line1 = ((PageContent)outlines[nearest.jyh()]);
        PageContent line2 = ((PageContent)outlines[nearest.jyi()]);

        Bridge(line1, line2, nearest);


        outlines.RemoveAt(nearest.jyh());
        outlines.RemoveAt(nearest.jyi());

        outlines.Insert(0, line1);
    }

    /// <summary>
    /// Starting from the two vertex indices in info, neighbours both ways are found on both
    /// outlines, and StepInto gives a point just along one adjacent edge of each. If the segment
    /// joining the two vertices crosses the segment joining the stepped points, the other adjacent
    /// edges are used instead. A stepped point equal to PointF.Empty is not inserted. The following
    /// neighbours are recomputed after those inserts, which can shift indices, before rrf splices
    /// second into first.
    /// </summary>
    private static void Bridge(PageContent first, PageContent second, CrossingInfo info)
    {
        int A_ter_point1, B_ter_point1, A_ter_point2, B_ter_point2, A_ter_num, B_ter_num;
        LineSegment A_arc, B_arc;
        PointF A_arcendDot_point, B_arcendDot_point;
        LineSegment A_ray, B_ray;
        bool crossed;

        A_ter_point1 = info.jyf();
        B_ter_point1 = info.jyg();


        A_ter_point2 = Neighbour(first, A_ter_point1, false);
        A_ter_num = Neighbour(first, A_ter_point1, true);


        B_ter_point2 = Neighbour(second, B_ter_point1, false);
        B_ter_num = Neighbour(second, B_ter_point1, true);



        A_arc = SegmentBetween(first, A_ter_point1, A_ter_num);
        B_arc = SegmentBetween(second, B_ter_point1, B_ter_point2);


        A_arcendDot_point = StepInto(A_arc);
        B_arcendDot_point = StepInto(B_arc);

        A_ray = new LineSegment(first.rrg(A_ter_point1).ypm(), second.rrg(B_ter_point1).ypm());
        B_ray = new LineSegment(A_arcendDot_point, B_arcendDot_point);


        crossed = LineSegment.Intersects(A_ray, B_ray);

        if (crossed)
        {
            A_arc = SegmentBetween(first, A_ter_point1, A_ter_point2);
            B_arc = SegmentBetween(second, B_ter_point1, B_ter_num);

            A_arcendDot_point = StepInto(A_arc);
            B_arcendDot_point = StepInto(B_arc);
        }

        if (A_arcendDot_point != PointF.Empty)
        {
            first.rrf(crossed ? A_ter_point1 : A_ter_num, new Vertex(A_arcendDot_point));
        }

        if (B_arcendDot_point != PointF.Empty)
        {
            second.rrf(crossed ? B_ter_num : B_ter_point1, new Vertex(B_arcendDot_point));
        }

        A_ter_num = Neighbour(first, A_ter_point1, true);
        B_ter_num = Neighbour(second, B_ter_point1, true);


        first.rrf(A_ter_num, second.rrh(B_ter_num));


    }

    /// <summary>
    /// A CrossingInfo is built between outlines[index] and each other entry, and the one with the
    /// smallest jye() is kept. Ties keep the earlier entry, and a list holding only that one entry
    /// gives null.
    /// </summary>
    private static CrossingInfo FindNearest(System.Collections.ArrayList outlines, int index)
    {
        CrossingInfo minDictanceInfo = null;

        int j = 0;
        while (j < outlines.Count)
        {
            if (j == index)
            {
                j++;
                continue;
            }



            CrossingInfo candidate = new CrossingInfo((PageContent)outlines[index], (PageContent)outlines[j], index, j);
            if (minDictanceInfo == null || candidate.jye() < minDictanceInfo.jye())
            {
                minDictanceInfo = candidate;
            }

            j++;
        }
        return minDictanceInfo;


    }

    //Find the index next to the target location (before or after)
    private static int Neighbour(PageContent outline, int index, bool forward)
    {
        // Example: with rrh() of 4, stepping back from 0 gives 3 and stepping forward from 3 gives
        // 0.
        if (!forward)
        {
            if (index == 0)
            {
                return outline.rrh() - 1;
            }

            return index - 1;
        }


        if (index == outline.rrh() - 1)
        {
            return 0;
        }

        return index + 1;
    }

    private static LineSegment SegmentBetween(PageContent outline, int from, int to)
    {
        return new LineSegment(outline.rrg(from).ypm(), outline.rrg(to).ypm());
    }

    //Get a point a short distance along the segment
    private static PointF StepInto(LineSegment segment)
    {
        return segment.PointAtDistance(0.002f);
    }

    //Returns a polygon composed of the intersecting part of two polygons
    private static PageContent IntersectConvex(PageContent first, PageContent second)
    {

        // rrf(true) changes the caller's outlines, but crossings are marked on the objects from
        // rrl(). The inputs are kept so ResolveConvex can hand one back when there are no
        // crossings.
        first.rrf(true);
        second.rrf(true);

        PageContent firstCopy;
        PageContent secondCopy;

        firstCopy = first.rrl();
        secondCopy = second.rrl();

        bool crossed = MarkCrossings(firstCopy, secondCopy);

        return ResolveConvex(firstCopy, secondCopy, crossed, first, second);
    }

    /// <summary>
    /// With crossings, FindCrossingStart picks the start and Trace runs with skipFirstCheck true; a
    /// -1 start gives an empty outline. Without crossings, the input not chosen by ResolveDisjoint
    /// is returned when it yields a single outline, and two outlines give an empty result.
    /// </summary>
    private static PageContent ResolveConvex(PageContent first, PageContent second, bool crossed, PageContent originalFirst, PageContent originalSecond)
    {
        if (crossed)
        {
            int[] startIndex = new int[1];
            bool startInFirst = FindCrossingStart(first, second, startIndex);

            if (startIndex[0] == -1)
            {
                return new PageContent();//Two polygon no intersect
            }

            PageContent outline = Trace(first, second, startIndex[0], startInFirst, true);

            first.rrk();
            second.rrk();

            return outline;
        }

        ChainResult list;
        list = ResolveDisjoint(first, second);

        if (list.pge() != 1)
        {
            return new PageContent();
        }

        if (list.pge(0) == first)
        {
            return originalSecond;
        }

        return originalFirst;

    }

    /// <summary>
    /// first is searched before second. The flag tells Trace which outline the index belongs to,
    /// and a -1 from the second search stays in the array for ResolveConvex to test.
    /// </summary>
    private static bool FindCrossingStart(PageContent first, PageContent second, int[] startIndex)
    {
        int index = FindEntry(first, second);
        if (index != -1)
        {
            startIndex[0] = index;
            return true;
        }

        startIndex[0] = FindEntry(second, first);
        return false;
    }

    /// <summary>
    /// Returns the first Visible vertex whose next vertex is also Visible or passes other's rrf
    /// test, or -1 when none does.
    /// </summary>
    private static int FindEntry(PageContent outline, PageContent other)
    {
        int index = 0;

        while (index < outline.rrh())
        {
            if (outline.rrg(index).ypl() == VisibilityMode.Visible)
            {
                Vertex next = outline.rrg(outline.rri(index + 1));

                if (next.ypl() == VisibilityMode.Visible || other.rrf(next.ypm()))
                {
                    return index;
                }
            }

            index++;
        }

        return -1;
    }


}
