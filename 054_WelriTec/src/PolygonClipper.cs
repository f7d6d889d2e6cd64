/*
 * Merges two polygons into outline contours, and can collapse several contours into one. Combine
 * handles null or empty inputs, then Merge orients both polygons. FindCrossings records every edge
 * crossing in a ChainPair and splices the crossing vertices into both vertex lists, and
 * BuildOutline walks the two lists, hopping to the other polygon at each crossing vertex. Polygons
 * that never cross are kept whole, reduced to one, or returned as two contours depending on
 * containment; FirstContour turns a multi-contour result into one polygon by repeatedly bridging
 * the last contour to its nearest neighbour.
 */
using System.Collections;

internal class PolygonClipper {
    /// <summary>
    /// Returns whichever input is usable when the other is null or has no vertices, so Merge only
    /// sees two non-null, non-empty polygons; when both are null the result is empty.
    /// </summary>
    internal static ChainResult Combine(PageContent first, PageContent second) {
        if (first == null && second == null) {
            return new ChainResult();
        }
        if (second == null) {
            return new ChainResult(first);
        }
        // Reached only with a non-null second; when first is null and second is empty, the check
        // below returns the empty second.
        if (second.GetCount() == 0 && first != null) {
            return new ChainResult(first);
        }
        if (first == null) {
            return new ChainResult(second);
        }
        if (first.GetCount() == 0) {
            return new ChainResult(second);
        }
        return Merge(first, second);
    }
    /// <summary>
    /// An empty result gives a fresh empty polygon, a single contour is returned as is, and two or
    /// more are joined into one by MergeContours.
    /// </summary>
    internal static PageContent FirstContour(ChainResult result) {
        if (result.GetCount() == 0) {
            return new PageContent();
        }
        return ((result.GetCount() == 1)) ? result.GetItem(0) : MergeContours(result);
    }
    private static ChainResult Merge(PageContent first, PageContent second) {
        // Both polygons get the same orientation setting before crossings are inserted, since
        // BuildOutline steps forward through each vertex list and switches lists at crossing
        // vertices.
        first.Orient(true);
        second.Orient(true);
        bool synchronized = FindCrossings(first, second);
        return BuildOutline(first, second, synchronized);
    }
    /// <summary>
    /// Returns false without changing either polygon when one has fewer than three vertices, which
    /// sends BuildOutline to the disjoint case.
    /// </summary>
    private static bool FindCrossings(PageContent first, PageContent second) {
        if ((first.GetCount() < 3)) {
            return false;
        }
        if ((second.GetCount() < 3)) {
            return false;
        }
        ChainPair pair = new ChainPair(first, second);
        // Every edge of the first polygon is tested against every edge of the second; crossings
        // are collected per edge in the pair and spliced into the vertex lists only after both
        // loops, so i and j keep referring to the original vertices during testing.
        for (int i = 0; (i < first.GetCount()); i++) {
            pair.SetFirstStart(first.GetVertex(i).GetPoint());
            LineSegment edge = EdgeFrom(first, i, pair.GetFirstStart());
            for (int j = 0; (j < second.GetCount()); j++) {
                AddCrossing(pair, edge, i, j);
            }
        }
        if (pair.IsIntersected()) {
            InsertCrossings(pair, true);
            InsertCrossings(pair, false);
        }
        return pair.IsIntersected();
    }
    /// <summary>
    /// A crossing that lands exactly on the end of either edge is skipped, because that point is
    /// the start of the following edge and is caught there as a vertex touch.
    /// </summary>
    private static void AddCrossing(ChainPair pair, LineSegment edge, int firstIndex, int secondIndex) {
        System.Drawing.PointF[] crossing = new System.Drawing.PointF[1];
        pair.SetSecondStart(pair.GetSecond().GetVertex(secondIndex).GetPoint());
        LineSegment other = EdgeFrom(pair.GetSecond(), secondIndex, pair.GetSecondStart());
        if (TouchesVertex(edge, other, pair, firstIndex, secondIndex)) {
            return;
        }
        // The one-element array receives the crossing point, which is recorded on the pair before
        // the result is checked.
        bool flag = LineSegment.Intersects(edge, other, crossing, true);
        pair.SetLastCrossing(crossing[0]);
        if (!flag) {
            return;
        }
        if (pair.GetLastCrossing().Equals(other.GetEnd())) {
            return;
        }
        if (pair.GetLastCrossing().Equals(edge.GetEnd())) {
            return;
        }
        InsertSorted(pair.GetFirstCrossings(firstIndex), pair.GetFirstDistances(firstIndex), pair.GetFirstStart(), crossing[0]);
        InsertSorted(pair.GetSecondCrossings(secondIndex), pair.GetSecondDistances(secondIndex), pair.GetSecondStart(), crossing[0]);
        pair.SetIntersected(true);
    }
    /// <summary>
    /// Checks first whether the first edge passes through the second edge's start vertex, then the
    /// reverse; either hit records that point as a crossing and skips the normal intersection test
    /// for this edge pair.
    /// </summary>
    private static bool TouchesVertex(LineSegment edge, LineSegment other, ChainPair pair, int firstIndex, int secondIndex) {
        if (MarkTouch(edge, pair, true, firstIndex)) {
            return true;
        }
        if (MarkTouch(other, pair, false, secondIndex)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// When the segment contains the other polygon's current start point, the vertex at the start
    /// of this polygon's edge is marked as a crossing and the touched point goes into this edge's
    /// sorted crossing list.
    /// </summary>
    private static bool MarkTouch(LineSegment segment, ChainPair pair, bool onFirst, int index) {
        if (segment.ContainsPoint(onFirst ? pair.GetSecondStart() : pair.GetFirstStart())) {
            Vertex r;
            r = onFirst ? pair.GetFirst().GetVertex(index) : pair.GetSecond().GetVertex(index);
            r.SetMode(VisibilityMode.Crossing);
            ArrayList intersectionCases = onFirst ? pair.GetFirstCrossings(index) : pair.GetSecondCrossings(index);
            InsertSorted(intersectionCases, onFirst ? pair.GetFirstDistances(index) : pair.GetSecondDistances(index), onFirst ? pair.GetFirstStart() : pair.GetSecondStart(), onFirst ? pair.GetSecondStart() : pair.GetFirstStart());
            pair.SetIntersected(true);
            return true;
        }
        return false;
    }
    /// <summary>
    /// With 4 vertices, index 3 gives the edge from vertex 3 back to vertex 0, closing the ring.
    /// </summary>
    private static LineSegment EdgeFrom(PageContent polygon, int index, System.Drawing.PointF start) {
        if ((index >= (polygon.GetCount() - 1))) {
            return new LineSegment(start, polygon.GetVertex(0).GetPoint());
        }
        return new LineSegment(start, polygon.GetVertex((index + 1)).GetPoint());
    }
    /// <summary>
    /// Keeps crossings ordered by distance from the edge start so they are spliced in walking
    /// order; a point whose distance equals a stored one is dropped. With distances [1, 3], a point
    /// at 2 goes in at position 1 and a point at 3 is ignored.
    /// </summary>
    private static void InsertSorted(ArrayList crossings, ArrayList distances, System.Drawing.PointF start, System.Drawing.PointF point) {
        float pt = Collinearity.Distance(start, point); bool flag = false;
        int i;
        for (i = 0; (i < distances.Count); i++) {
            if ((pt < ((float)(distances[i])))) {
                crossings.Insert(i, new Vertex(point, VisibilityMode.Crossing));
                distances.Insert(i, pt);
                flag = true;
                break;
            }
            if ((pt == ((float)(distances[i])))) {
                flag = true;
                break;
            }
        }
        if (!flag) {
            crossings.Add(new Vertex(point, VisibilityMode.Crossing));
            distances.Add(pt);
        }
    }
    /// <summary>
    /// The offset i tracks how far original vertex j has shifted, plus one: if edge 0 gets two
    /// crossings they go in at 1 and 2, old vertex 1 moves to 3, and edge 1's crossings go in at 1
    /// + 3 = 4. The count is read once, so only original edges are visited.
    /// </summary>
    private static void InsertCrossings(ChainPair pair, bool onFirst) {
        int i = 1;
        PageContent intersectionCases = onFirst ? pair.GetFirst() : pair.GetSecond();
        int intersectionCaseN = intersectionCases.GetCount();
        for (int j = 0; (j < intersectionCaseN); j++) {
            ArrayList intersectionCase = onFirst ? pair.GetFirstCrossings(j) : pair.GetSecondCrossings(j);
            intersectionCases.InsertVertices((j + i), intersectionCase);
            i = (i + intersectionCase.Count);
        }
    }
    /// <summary>
    /// Picks the polygon whose start vertex has the smaller X, with the smaller Y winning an X tie,
    /// writes that index to result[0] and returns true when it belongs to first; on an exact tie
    /// the second polygon is chosen.
    /// </summary>
    private static bool FindStart(PageContent first, PageContent second, int[] result) {
        bool flag;
        int rrm1 = first.GetStartIndex();
        int rrm2 = second.GetStartIndex();
        System.Drawing.PointF point1 = first.GetVertex(rrm1).GetPoint();
        System.Drawing.PointF point2 = second.GetVertex(rrm2).GetPoint();
        if ((point1.X < point2.X)) {
            flag = true;
        }
        else if ((point1.X == point2.X)) {
            flag = (point1.Y < point2.Y);
        }
        else {
            flag = false;
        }
        result[0] = (flag ? rrm1 : rrm2);
        return flag;
    }
    /// <summary>
    /// Ends on returning to the start index on the start polygon, when a crossing has no
    /// counterpart in the other list, or when output holds more vertices than both polygons
    /// together.
    /// </summary>
    private static ChainResult BuildOutline(PageContent first, PageContent second, bool intersected) {
        if (!intersected) {
            return CombineDisjoint(first, second);
        }
        int[] start = new int[1];
        bool flag = FindStart(first, second, start);
        int searchIndex;
        searchIndex = start[0];
        PageContent startPolygon = flag ? first : second;
        PageContent output = new PageContent();
        int j = searchIndex;
        // Taken after crossings were inserted, so the limit counts the spliced crossing vertices
        // too.
        int limit = first.GetCount() + second.GetCount();
        PageContent current = startPolygon;
        while (true) {
            Vertex intersectionCase = current.GetVertex(j);
            output.AddVertex(intersectionCase);
            // The start check comes after advancing, so the start vertex is added to output only
            // once.
            j = (j == current.GetCount() - 1) ? 0 : (j + 1);
            if ((j == searchIndex) && object.ReferenceEquals(current, startPolygon)) {
                break;
            }
            if (output.GetCount() > limit) {
                break;
            }
            // Ordinary vertices keep the walk on the current polygon; a crossing vertex makes it
            // continue from the vertex after that crossing in the other polygon.
            if (intersectionCase.GetMode() == VisibilityMode.Normal) {
                continue;
            }
            current = object.ReferenceEquals(current, first) ? second : first;
            j = current.IndexOf(intersectionCase);
            // -1 ends the walk with the vertices collected so far.
            if ((j == -1)) {
                break;
            }
            j = (j == current.GetCount() - 1) ? 0 : (j + 1);
            if ((j == searchIndex) && object.ReferenceEquals(current, startPolygon)) {
                break;
            }
        }
        output.Close();
        return new ChainResult(output);
    }
    /// <summary>
    /// Any vertex of second inside first keeps only first; otherwise any vertex of first inside
    /// second keeps only second; with no containment either way both are returned as separate
    /// contours.
    /// </summary>
    private static ChainResult CombineDisjoint(PageContent first, PageContent second) {
        int inside = CountContained(first, second);
        if ((inside == second.GetCount())) {
            return new ChainResult(first);
        }
        if ((inside != 0)) {
            return new ChainResult(first);
        }
        inside = CountContained(second, first);
        if ((inside == first.GetCount())) {
            return new ChainResult(second);
        }
        if ((inside != 0)) {
            return new ChainResult(second);
        }
        return new ChainResult(first, second);
    }
    private static int CountContained(PageContent outer, PageContent inner) {
        int i = 0;
        for (int k = 0; (k < inner.GetCount()); k++) {
            if (outer.ContainsPoint(inner.GetVertex(k).GetPoint())) {
                i++;
            }
        }
        return i;
    }
    /// <summary>
    /// Each MergeClosest call removes two contours and inserts one, so the list shrinks by one per
    /// step and n2 always names its last entry, leaving one polygon at position 0.
    /// </summary>
    private static PageContent MergeContours(ChainResult result) {
        result.Sort(true);
        ArrayList outputs = new ArrayList(result.GetItems());
        for (int n2 = (outputs.Count - 1); (n2 > 0); n2--) {
            MergeClosest(outputs, n2);
        }
        return ((PageContent)(outputs[0]));
    }
    /// <summary>
    /// Joins the contour at index with its nearest other contour and puts output1, which then holds
    /// both, at the front of the list.
    /// </summary>
    private static void MergeClosest(ArrayList contours, int index) {
        CrossingInfo luckyOutput = FindClosest(contours, index);
        PageContent output1 = ((PageContent)(contours[luckyOutput.GetFirstListIndex()]));
        PageContent output2 = ((PageContent)(contours[luckyOutput.GetSecondListIndex()]));
        Join(output1, output2, luckyOutput);
        contours.RemoveAt(luckyOutput.GetFirstListIndex());
        contours.RemoveAt(luckyOutput.GetSecondListIndex());
        contours.Insert(0, output1);
    }
    /// <summary>
    /// Takes a point 0.002 along an edge next to each bridge vertex, then splices second's vertices
    /// from secondNext onward into first between the bridge vertex and its new point; e.g. with
    /// extendable false and index1f not last, the point goes in at index1f + 1 and second's chain
    /// is inserted at that same position, ahead of it.
    /// </summary>
    private static void Join(PageContent first, PageContent second, CrossingInfo crossing) {
        int index1f = crossing.GetFirstVertexIndex();
        int index1l = crossing.GetSecondVertexIndex();
        int firstPrevious = Neighbour(first, index1f, false);
        int firstNext = Neighbour(first, index1f, true);
        int secondPrevious = Neighbour(second, index1l, false);
        int secondNext = Neighbour(second, index1l, true);
        LineSegment line1 = Segment(first, index1f, firstNext);
        LineSegment line2 = Segment(second, index1l, secondPrevious);
        System.Drawing.PointF intersect1 = NearPoint(line1);
        System.Drawing.PointF intersect2 = NearPoint(line2);
        // When the vertex-to-vertex line crosses the line between the two near points, the
        // opposite neighbours are used on both contours instead.
        bool extendable = LineSegment.Intersects(new LineSegment(first.GetVertex(index1f).GetPoint(), second.GetVertex(index1l).GetPoint()), new LineSegment(intersect1, intersect2));
        if (extendable) {
            line1 = Segment(first, index1f, firstPrevious);
            line2 = Segment(second, index1l, secondNext);
            intersect1 = NearPoint(line1);
            intersect2 = NearPoint(line2);
        }
        // PointF.Empty counts as no point found, so that side gets no extra vertex.
        if ((intersect1 != System.Drawing.PointF.Empty)) {
            first.InsertVertex(extendable ? index1f : firstNext, new Vertex(intersect1));
        }
        if ((intersect2 != System.Drawing.PointF.Empty)) {
            second.InsertVertex(extendable ? secondNext : index1l, new Vertex(intersect2));
        }
        // Recomputed because the insertions above shifted indices in both lists.
        firstNext = Neighbour(first, index1f, true);
        secondNext = Neighbour(second, index1l, true);
        first.InsertVertices(firstNext, second.GetVerticesFrom(secondNext));
    }
    /// <summary>
    /// Compares the contour at index with every other entry and keeps the smallest distance, the
    /// earlier entry winning a tie; returns null if the list holds only index.
    /// </summary>
    private static CrossingInfo FindClosest(ArrayList contours, int index) {
        CrossingInfo m = null;
        for (int result = 0; (result < contours.Count); result++) {
            if ((index == result)) {
                continue;
            }
            CrossingInfo candidate = new CrossingInfo(((PageContent)(contours[index])), ((PageContent)(contours[result])), index, result);
            if ((m == null)) {
                m = candidate;
            }
            else if ((candidate.GetDistance() < m.GetDistance())) {
                m = candidate;
            }
        }
        return m;
    }
    /// <summary>
    /// Wraps between the last index and 0 in both directions.
    /// </summary>
    private static int Neighbour(PageContent polygon, int index, bool forward) {
        if (forward) {
            if ((index == (polygon.GetCount() - 1))) {
                return 0;
            }
            return (index + 1);
        }
        if ((index == 0)) {
            return (polygon.GetCount() - 1);
        }
        return (index - 1);
    }
    private static LineSegment Segment(PageContent polygon, int from, int to) {
        return new LineSegment(polygon.GetVertex(from).GetPoint(), polygon.GetVertex(to).GetPoint());
    }
    private static System.Drawing.PointF NearPoint(LineSegment segment) {
        return segment.PointAtDistance(0.002F);
    }
}
