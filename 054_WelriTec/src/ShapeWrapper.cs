/*
 * Computes the union of two polygons and flattens a multi-polygon result into one path.
 * CombineShapes handles null or empty input, then UnionPolygons orients both paths,
 * FindIntersections records crossing points per edge in an ElementLinkMap and splices them into
 * both paths, and TraceUnion walks the outline, switching paths at each non-simple vertex.
 * ExtractPoints goes the other way: when a ClipResult holds several paths, MergeAll repeatedly
 * bridges the closest pair into one path. Both input paths are changed in place during a union.
 */
using System;
using System.Drawing;
using System.Collections;

using WelriTec.Fields.Shape.Ps.Wrapping;



internal class ShapeWrapper {

/// <summary>
/// Null or empty inputs short-circuit: with one side null or empty the other side is returned
/// unchanged, and both null gives an empty ClipResult.
/// </summary>
internal static ClipResult CombineShapes(PolygonPath first, PolygonPath second) {
    if (first == null && second == null) {
        return new ClipResult();
    }
    if (second == null) {
        return new ClipResult(first);
    }
    if (second.Count == 0 && first != null) {
        return new ClipResult(first);
    }
    if (first == null) {
        return new ClipResult(second);
    }
    if (first.Count == 0) {
        return new ClipResult(second);
    }
    return UnionPolygons(first, second);
}

/// <summary>
/// Zero paths give a new empty path, one path is returned as is, and two or more are bridged into
/// one by MergeAll.
/// </summary>
internal static PolygonPath ExtractPoints(ClipResult result) {
    if (result.pax() == 0) {
        return new PolygonPath();
    }
    if (result.pax() == 1) {
        return result.pax(0);
    }
    return MergeAll(result);
}

private static ClipResult UnionPolygons(PolygonPath first, PolygonPath second) {
    // Both paths get the same EnsureOrientation argument so the tracing walk moves the same way
    // around each of them.
    first.EnsureOrientation(true);
    second.EnsureOrientation(true);
    bool isInside = FindIntersections(first, second);
    return TraceUnion(first, second, isInside);
}

private static bool FindIntersections(PolygonPath first, PolygonPath second) {
    // A path with fewer than three vertices has no area, so it is reported as having no
    // intersections.
    if (first.Count < 3) {
        return false;
    }
    if (second.Count < 3) {
        return false;
    }
    ElementLinkMap intersections = new ElementLinkMap(first, second);
    for (int i = 0; i < first.Count; i++) {
        intersections.StartPoint = first.nnu(i).vkv();
        LineSegment firstEdge = EdgeFrom(first, i, intersections.StartPoint);
        for (int j = 0; j < second.Count; j++) {
            ProcessEdge(intersections, firstEdge, i, j);
        }
    }
    // IsSwapped is set whenever any crossing was recorded, so the splice runs only when there is
    // something to insert.
    if (intersections.IsSwapped) {
        InsertIntersections(intersections, true);
        InsertIntersections(intersections, false);
    }
    return intersections.IsSwapped;
}

private static void ProcessEdge(ElementLinkMap map, LineSegment firstEdge, int firstIndex, int secondIndex) {
    PointF[] intersec = new PointF[1];
    // EndPoint holds the start vertex of the current edge of the second path, while StartPoint
    // holds that of the first path's edge.
    map.EndPoint = map.RightGraph.nnu(secondIndex).vkv();
    LineSegment secondEdge = EdgeFrom(map.RightGraph, secondIndex, map.EndPoint);
    // A vertex lying on the other path's edge is recorded first, and the general crossing test is
    // then skipped for this pair.
    if (TryAddEndpointIntersections(firstEdge, secondEdge, map, firstIndex, secondIndex)) {
        return;
    }
    bool intersects = LineSegment.Intersects(firstEdge, secondEdge, intersec, true);
    map.AnchorPoint = intersec[0];
    if (!intersects) {
        return;
    }
    // A crossing at an edge's end point is that vertex's next edge's start, so it is left to be
    // caught when that edge is processed, which avoids recording it twice.
    if (map.AnchorPoint.Equals(secondEdge.End())) {
        return;
    }
    if (map.AnchorPoint.Equals(firstEdge.End())) {
        return;
    }
    InsertSorted(map.GetLeftChildren(firstIndex), map.GetLeftParents(firstIndex), map.StartPoint, intersec[0]);
    InsertSorted(map.GetRightChildren(secondIndex), map.GetRightParents(secondIndex), map.EndPoint, intersec[0]);
    map.IsSwapped = true;
}

private static bool TryAddEndpointIntersections(LineSegment firstEdge, LineSegment secondEdge, ElementLinkMap map, int firstIndex, int secondIndex) {
    if (TryAddEndpointIntersection(firstEdge, map, true, firstIndex)) {
        return true;
    }
    if (TryAddEndpointIntersection(secondEdge, map, false, secondIndex)) {
        return true;
    }
    return false;
}

/// <summary>
/// For the first path this tests whether its edge contains the second edge's start vertex, and for
/// the second path the reverse.
/// </summary>
private static bool TryAddEndpointIntersection(LineSegment edge, ElementLinkMap map, bool left, int index) {
    if (!edge.Contains(left ? map.EndPoint : map.StartPoint)) {
        return false;
    }
    PathVertex next = left ? map.LeftGraph.nnu(index) : map.RightGraph.nnu(index);
    next.vku(VertexType.Intersection);
    ArrayList nextList = left ? map.GetLeftChildren(index) : map.GetRightChildren(index);
    InsertSorted(nextList, left ? map.GetLeftParents(index) : map.GetRightParents(index), left ? map.StartPoint : map.EndPoint, left ? map.EndPoint : map.StartPoint);
    map.IsSwapped = true;
    return true;
}

private static LineSegment EdgeFrom(PolygonPath polygon, int index, PointF start) {
    // The last vertex wraps to vertex 0 so the closing edge is included.
    int indexOfNext = (index >= polygon.Count - 1) ? 0 : index + 1;
    return new LineSegment(start, polygon.nnu(indexOfNext).vkv());
}


/// <summary>
/// Keeps vertices ordered by the value GeometryHelper2 returns from origin to point, with distances
/// as a parallel list. With keys [2, 5], a key of 3 is inserted at 1, a key of 5 counts as a
/// duplicate and is dropped, and 7 is appended.
/// </summary>
private static void InsertSorted(ArrayList vertices, ArrayList distances, PointF origin, PointF point) {
    float newDistance = GeometryHelper2.__n6b86b273ff34fce19d6b804e(origin, point);
    bool found = false;
    for (int i = 0; i < distances.Count; i++) {
        float currentDistance = (float)distances[i];
        if (newDistance < currentDistance) {
            vertices.Insert(i, new PathVertex(point, VertexType.Intersection));
            distances.Insert(i, newDistance);
            found = true;
            break;
        }
        if (newDistance == currentDistance) {
            found = true;
            break;
        }
    }
    if (found) {
        return;
    }
    vertices.Add(new PathVertex(point, VertexType.Intersection));
    distances.Add(newDistance);
}

private static void InsertIntersections(ElementLinkMap map, bool left) {
    PolygonPath polygon = left ? map.LeftGraph : map.RightGraph;
    int count = polygon.Count;
    // Offset starts at 1 so each vertex's inserted points follow it. If vertex 0 gets two points
    // they go to indices 1 and 2, which moves vertex 1 to index 3, so its points go in at 1 + 3 =
    // 4.
    int offset = 1;
    for (int i = 0; i < count; i++) {
        ArrayList list = left ? map.GetLeftChildren(i) : map.GetRightChildren(i);
        polygon.InsertRange(i + offset, list);
        offset += list.Count;
    }
}


/// <summary>
/// Picks the path whose IndexOfMinX vertex has the smaller X, with ties broken by smaller Y and the
/// second path winning otherwise. The chosen index is written to startIndex[0].
/// </summary>
private static bool FindLeftmostStart(PolygonPath first, PolygonPath second, int[] startIndex) {
    bool left = false;
    int iStart = first.IndexOfMinX;
    int jStart = second.IndexOfMinX;
    PointF a0 = first.nnu(iStart).vkv();
    PointF a1 = second.nnu(jStart).vkv();
    if (a0.X < a1.X) {
        left = true;
    } else if (a0.X == a1.X) {
        if (a0.Y < a1.Y) {
            left = true;
        } else {
            left = false;
        }
    } else {
        left = false;
    }
    startIndex[0] = left ? iStart : jStart;
    return left;
}

private static ClipResult TraceUnion(PolygonPath first, PolygonPath second, bool hasIntersections) {
    if (!hasIntersections) {
        return ResolveNonIntersecting(first, second);
    }
    int[] start = new int[1];
    bool firstIsLeft = FindLeftmostStart(first, second, start);
    int startIndex = start[0];
    PolygonPath startPolygon = firstIsLeft ? first : second;
    PolygonPath union = new PolygonPath();
    int index = startIndex;
    // Guards against an endless walk. If the paths hold 5 and 4 vertices after intersections were
    // spliced in, tracing stops once the union has more than 9 vertices.
    int limit = first.Count + second.Count;
    PolygonPath current = startPolygon;
    while (true) {
        PathVertex vertex = current.nnu(index);
        union.AddVertex(vertex);
        index = (index == current.Count - 1) ? 0 : index + 1;
        if (index == startIndex && current == startPolygon) {
            break;
        }
        if (union.Count > limit) {
            break;
        }
        if (vertex.vku() == VertexType.Simple) {
            continue;
        }
        // At a non-simple vertex the walk jumps to the same vertex in the other path and continues
        // from its successor there, and it stops if that vertex is not found.
        current = (current == first) ? second : first;
        index = current.IndexOf(vertex);
        if (index == -1) {
            break;
        }
        index = (index == current.Count - 1) ? 0 : index + 1;
        if (index == startIndex && current == startPolygon) {
            break;
        }
    }
    // The crossing markers are cleared once the outline is built.
    union.SetAllSimple();
    return new ClipResult(union);
}

/// <summary>
/// Returns the first path when any vertex of the second lies inside it, otherwise the second when
/// any vertex of the first lies inside that. With no containment either way, both paths are kept
/// separately.
/// </summary>
private static ClipResult ResolveNonIntersecting(PolygonPath first, PolygonPath second) {
    int num = CountContainedPoints(first, second);
    if (num == second.Count) {
        return new ClipResult(first);
    }
    if (num != 0) {
        return new ClipResult(first);
    }
    int num2 = CountContainedPoints(second, first);
    if (num2 == first.Count) {
        return new ClipResult(second);
    }
    if (num2 != 0) {
        return new ClipResult(second);
    }
    return new ClipResult(first, second);
}

private static int CountContainedPoints(PolygonPath container, PolygonPath polygon) {
    int num = 0;
    for (int i = 0; i < polygon.Count; i++) {
        if (container.ContainsPoint(polygon.nnu(i).vkv())) {
            num++;
        }
    }
    return num;
}

private static PolygonPath MergeAll(ClipResult result) {
    // The flag is passed to pax before the paths are copied into a working list.
    result.pax(true);
    System.Collections.ArrayList list = new System.Collections.ArrayList(result.pay());
    // Each merge replaces two paths with one at the front, so counting num down from the last
    // index leaves one path. Three paths become two and then one, found at list[0].
    int num = list.Count - 1;
    while (num > 0) {
        MergeClosest(list, num);
        num--;
    }
    return (PolygonPath)list[0];
}

private static void MergeClosest(System.Collections.ArrayList polygons, int index) {
    EdgePair pair = FindClosestPair(polygons, index);
    PolygonPath first = (PolygonPath)polygons[pair.gys()];
    PolygonPath second = (PolygonPath)polygons[pair.gyt()];


    Bridge(first, second, pair);
    polygons.RemoveAt(pair.gys());
    polygons.RemoveAt(pair.gyt());
    polygons.Insert(0, first);
    return;

}

/// <summary>
/// Joins two paths by splicing the second path's vertices into the first next to the paired vertex.
/// </summary>
private static void Bridge(PolygonPath first, PolygonPath second, EdgePair pair) {

    int firstIndex = pair.gyq();
    int secondIndex = pair.gyr();
    int num = AdjacentIndex(first, firstIndex, false);
    int num2 = AdjacentIndex(first, firstIndex, true);
    int num3 = AdjacentIndex(second, secondIndex, false);
    int num4 = AdjacentIndex(second, secondIndex, true);
    LineSegment line = EdgeBetween(first, firstIndex, num2);
    LineSegment line2 = EdgeBetween(second, secondIndex, num3);
    PointF p2 = NearStart(line);
    PointF p3 = NearStart(line2);
    // When the link between the paired vertices overlaps the link between the nudged points, the
    // opposite edge directions are used to choose the bridge points instead.
    bool flag = LineSegment.Overlaps(new LineSegment(first.nnu(firstIndex).vkv(), second.nnu(secondIndex).vkv()), new LineSegment(p2, p3));
    if (flag) {
        line = EdgeBetween(first, firstIndex, num);
        line2 = EdgeBetween(second, secondIndex, num4);
        p2 = NearStart(line);
        p3 = NearStart(line2);
    }
    // A nudged point equal to PointF.Empty is not inserted.
    if (p2 != PointF.Empty) {
        first.InsertAt(flag ? firstIndex : num2, new PathVertex(p2));
    }
    if (p3 != PointF.Empty) {
        second.InsertAt(flag ? num4 : secondIndex, new PathVertex(p3));
    }
    // Neighbour indices are recomputed because the insertions above may have shifted them.
    num2 = AdjacentIndex(first, firstIndex, true);
    num4 = AdjacentIndex(second, secondIndex, true);
    first.InsertRange(num2, second.VerticesFrom(num4));
}

/// <summary>
/// Compares EdgePair values from the path at index to every other path and keeps the smallest gyp
/// value; on ties the earlier path wins. With a single path the result is null.
/// </summary>
private static EdgePair FindClosestPair(System.Collections.ArrayList polygons, int index) {
    EdgePair result = null;
    int num = 0;
    while (num < polygons.Count) {
        EdgePair candidate = null;
        if (index != num) {
            candidate = new EdgePair((PolygonPath)polygons[index], (PolygonPath)polygons[num], index, num);
            if (result == null || candidate.gyp() < result.gyp()) {
                result = candidate;
            }
        }
        num++;
    }
    return result;
}

/// <summary>
/// Wraps at both ends. With five vertices, the previous of 0 is 4 and the next of 4 is 0.
/// </summary>
private static int AdjacentIndex(PolygonPath polygon, int index, bool next) {
    if (!next) {
        if (index == 0) {
            return polygon.Count - 1;
        }
        return index - 1;
    }
    if (index == polygon.Count - 1) {
        return 0;
    }
    return index + 1;
}

private static LineSegment EdgeBetween(PolygonPath polygon, int startIndex, int endIndex) {
    PointF aStart = polygon.nnu(startIndex).vkv();
    PointF aEnd = polygon.nnu(endIndex).vkv();
    return new LineSegment(aStart, aEnd);
}

private static PointF NearStart(LineSegment line) {
    // 1.0f / 500 gives 0.002, the argument passed to PointAt to get a point just beside the edge's
    // start.
    return line.PointAt(1.0f / 500);
}

}
