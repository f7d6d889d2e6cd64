/*
 * Computes the overlap of two closed outlines and merges several outlines into one, using an
 * intersection-vertex tracing scheme. ClipPaths and UnionPaths both orient the outlines, and
 * InsertIntersections splices every edge crossing into both vertex lists as an Intersection
 * vertex. A trace then walks one outline and jumps to the other at each Intersection vertex until
 * it returns to its start. When nothing crosses, containment is decided by counting vertices
 * inside the other outline. FlattenResult repeatedly joins the last outline of a result to its
 * nearest neighbour until one remains.
 */
using System;
using System.Collections.Generic;
using System .Collections ;
using System .Drawing ;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal class PolygonWrapper
{
    #region BOP intersection
    /// <summary>
    /// A null clip or an empty clip returns the subject unchanged, and a null or empty subject
    /// returns the clip. Only two non-empty outlines reach ClipGeneral, which modifies both of them
    /// in place.
    /// </summary>
    internal static ClipResult ClipPaths(PolygonPath subject, PolygonPath clip)
    {
        if (subject == null && clip == null)
            return new ClipResult();
        if (clip == null)
            return new ClipResult(subject);
        if (clip.Count == 0 && subject != null)
            return new ClipResult(subject);
        if (subject == null)
            return new ClipResult(clip);
        if (subject.Count == 0)
            return new ClipResult(clip);
        return ClipGeneral(subject, clip);
    }
    #endregion

    /// <summary>
    /// An empty result gives a new empty path, and a single path is returned as is rather than
    /// copied. Two or more paths are joined by MergeAll.
    /// </summary>
    internal static PolygonPath FlattenResult(ClipResult result)
    {
        if (result.Count == 0)
            return new PolygonPath();
        if (result.Count == 1)
            return result.GetPath(0);
        return MergeAll(result);
    }

    /// <summary>
    /// A null or empty input gives an empty path rather than the other input. Two real outlines go
    /// to IntersectPaths, which works on clones.
    /// </summary>
    internal static PolygonPath UnionPaths(PolygonPath first, PolygonPath second)
    {
        if (first == null || second == null)
            return new PolygonPath();
        if (first.Count == 0 || second.Count == 0)
            return new PolygonPath();
        return IntersectPaths(first, second);
    }

    /// <summary>
    /// Both outlines must share one orientation before crossing points are collected. The
    /// Intersection marks left by InsertIntersections are what BuildResult traces along.
    /// </summary>
    private static ClipResult ClipGeneral(PolygonPath subject, PolygonPath clip)
    {
        subject.EnsureOrientation(true);
        clip.EnsureOrientation(true);
        bool Run = InsertIntersections(subject, clip);
        return BuildResult(subject, clip, Run);
    }

    /// <summary>
    /// Returns false without changes when either outline has fewer than 3 vertices. Otherwise each
    /// subject edge is tested against every clip edge, and the crossings are held in per-edge lists
    /// until the end. Inserting them at once keeps vertex indices stable during the double loop.
    /// The return value reports whether any crossing or touching vertex was recorded.
    /// </summary>
    private static bool InsertIntersections(PolygonPath subject, PolygonPath clip)
    {
        ElementLinkMap TableList = null;
        int NumA0 = 0, NumA1 = 0;
        if (subject.Count < 3)
            return false;
        if (clip.Count >= 3)
            TableList = new ElementLinkMap(subject, clip);
        else
            return false;
        for (NumA0 = 0; NumA0 < subject.Count; NumA0++)
        {
            // StartPoint, StartIndex and EndIndex describe the current subject edge, and
            // IntersectEdge reads them from the map for every clip edge.
            TableList.StartPoint = subject.GetVertex(NumA0).Point;
            TableList.StartIndex = NumA0;
            TableList.EndIndex = subject.WrapIndex(NumA0 + 1);
            LineSegment Seg_A = GetEdge(subject, NumA0);
            for (NumA1 = 0; NumA1 < clip.Count; NumA1++)
            {
                // Depth is the index of the clip edge being tested, starting at clip vertex Depth.
                TableList.Depth = NumA1;
                IntersectEdge(TableList, Seg_A);
            }
        }
        // 生成交多边形表
        if (TableList.IsSwapped)
        {
            MergeLinks(TableList, true);
            MergeLinks(TableList, false);
        }
        return TableList.IsSwapped;
    }

    private static void IntersectEdge(ElementLinkMap TableList, LineSegment Seg_A)
    {
        // EndPoint is the start vertex of the clip edge and Rank is the index of its next vertex,
        // wrapping to 0 after the last.
        TableList.EndPoint = TableList.RightGraph.GetVertex(TableList.Depth).Point;
        TableList.Rank = TableList.RightGraph.WrapIndex(TableList.Depth + 1);
        LineSegment Seg_B = GetEdge(TableList.RightGraph, TableList.Depth);
        // A vertex of one outline that lies on the other outline's edge is linked as a shared
        // point. No separate crossing is computed for that edge pair.
        if (LinkSharedEndpoints(Seg_A, Seg_B, TableList))
            return;
        PointF[] Pt = new PointF[1];
        bool Run = LineSegment.Intersects(Seg_A, Seg_B, Pt, true);
        TableList.AnchorPoint = Pt[0];
        if (!Run)
            return;
        // A crossing at the end of either edge is the start vertex of the next edge in that
        // outline. That case is handled when that vertex is tested as a shared endpoint, so it is
        // skipped here to avoid recording it twice.
        if (GeometryHelper2.AreClose(TableList.AnchorPoint, Seg_B.End))
            return;
        if (GeometryHelper2.AreClose(TableList.AnchorPoint, Seg_A.End))
            return;
        // 将物理点插入内外存表
        InsertByDistance(TableList.GetLeftChildren(TableList.StartIndex), TableList.GetLeftParents(TableList.StartIndex), TableList.StartPoint, Pt[0]);
        InsertByDistance(TableList.GetRightChildren(TableList.Depth), TableList.GetRightParents(TableList.Depth), TableList.EndPoint, Pt[0]);
        TableList.IsSwapped = true;
    }

    /// <summary>
    /// Both checks always run, without short-circuiting. The subject edge may contain the clip
    /// vertex and the clip edge may contain the subject vertex in the same call.
    /// </summary>
    private static bool LinkSharedEndpoints(LineSegment Seg_A, LineSegment Seg_B, ElementLinkMap TableList)
    {
        bool Run = false;
        if (LinkEndpointOnSegment(Seg_A, TableList, true))
            Run = true;
        if (LinkEndpointOnSegment(Seg_B, TableList, false))
            Run = true;
        return Run;
    }

    /// <summary>
    /// For the subject edge the tested point is the clip edge's start vertex. For the clip edge it
    /// is the subject edge's start vertex.
    /// </summary>
    private static bool LinkEndpointOnSegment(LineSegment UsedLine, ElementLinkMap TableList, bool fromSubject)
    {
        PointF APoint;
        if (fromSubject)
            APoint = TableList.EndPoint;
        else
            APoint = TableList.StartPoint;
        if (!UsedLine.Contains(APoint))
            return false;
        LinkEndpoint(UsedLine, TableList, fromSubject);
        return true;
    }

    /// <summary>
    /// The vertex lying on the other edge is marked as an Intersection. If it coincides with that
    /// edge's start or end, the matching vertex there is marked and snapped onto it. Otherwise the
    /// point is queued as a new vertex on the edge, ordered by distance from the edge start.
    /// </summary>
    private static void LinkEndpoint(LineSegment UsedLine, ElementLinkMap TableList, bool fromSubject)
    {
        TableList.IsSwapped = true;
        PathVertex A_OT;
        if (fromSubject)
            A_OT = TableList.RightGraph.GetVertex(TableList.Depth);
        else
            A_OT = TableList.LeftGraph.GetVertex(TableList.StartIndex);
        A_OT.Kind = VertexType.Intersection;
        if (TryMergeEndpoint(UsedLine, TableList, fromSubject, true, A_OT))
            return;
        if (TryMergeEndpoint(UsedLine, TableList, fromSubject, false, A_OT))
            return;
        ArrayList BoxPList;
        if (fromSubject)
            BoxPList = TableList.GetLeftChildren(TableList.StartIndex);
        else
            BoxPList = TableList.GetRightChildren(TableList.Depth);
        InsertByDistance(BoxPList,
            fromSubject ? TableList.GetLeftParents(TableList.StartIndex) : TableList.GetRightParents(TableList.Depth),
            fromSubject ? TableList.StartPoint : TableList.EndPoint,
            fromSubject ? TableList.EndPoint : TableList.StartPoint);
    }

    /// <summary>
    /// For the subject edge, atStart selects vertex StartIndex and otherwise EndIndex. For the clip
    /// edge it selects Depth and otherwise Rank. Copying the point makes the two outlines hold
    /// identical coordinates at the shared vertex.
    /// </summary>
    private static bool TryMergeEndpoint(LineSegment UsedLine, ElementLinkMap TableList, bool fromSubject, bool atStart, PathVertex vertex)
    {
        PointF APoint = atStart ? UsedLine.Start : UsedLine.End;
        if (!GeometryHelper2.AreClose(APoint, vertex.Point))
            return false;
        PathVertex A_OT;
        if (fromSubject)
            A_OT = TableList.LeftGraph.GetVertex(atStart ? TableList.StartIndex : TableList.EndIndex);
        else
            A_OT = TableList.RightGraph.GetVertex(atStart ? TableList.Depth : TableList.Rank);
        A_OT.Kind = VertexType.Intersection;
        A_OT.Point = vertex.Point;
        return true;
    }

    private static LineSegment GetEdge(PolygonPath path, int index)
    {
        return new LineSegment(path.GetVertex(index).Point, path.GetVertex(path.WrapIndex(index + 1)).Point);
    }

    /// <summary>
    /// Keeps the two parallel lists sorted by distance from origin, so crossings lie in walking
    /// order along the edge. For example, with distances [2, 5], a new distance of 3 is inserted at
    /// index 1, a distance of exactly 5 is dropped as a duplicate, and 7 is appended.
    /// </summary>
    private static void InsertByDistance(ArrayList vertices, ArrayList distances, PointF origin, PointF point)
    {
        float distance = GeometryHelper2.Distance(origin, point);
        bool inserted = false;
        for (int i = 0; i < distances.Count; i++)
        {
            if (distance < (float)distances[i])
            {
                vertices.Insert(i, new PathVertex(point, VertexType.Intersection));
                distances.Insert(i, distance);
                inserted = true;
            }
            if (distance == (float)distances[i])
                inserted = true;
            if (inserted)
                break;
        }
        if (!inserted)
        {
            vertices.Add(new PathVertex(point, VertexType.Intersection));
            distances.Add(distance);
        }
    }

    #region 在内外存表后加入边界上的交点 交点的边界表记录
    private static void MergeLinks(ElementLinkMap TableList, bool useLeft)
    {
        // NextP counts how far original vertex i has moved right because of earlier insertions. If
        // edge 0 gains 2 points, they go at index 1, NextP becomes 3, and edge 1's points go at 1
        // + 3 = 4, right after the shifted vertex 1.
        int NextP = 1;
        PolygonPath M_0Polygon;
        if (useLeft == false)
        {
            M_0Polygon = TableList.RightGraph;
            // The count is read before inserting, so the loop visits only the original edges.
            int count = M_0Polygon.Count;
            for (int i = 0; i < count; i++)
            {
                ArrayList BoxPList = TableList.GetRightChildren(i);
                M_0Polygon.InsertRange(i + NextP, BoxPList);
                NextP += BoxPList.Count;
            }
        }
        else
        {
            M_0Polygon = TableList.LeftGraph;
            int count = M_0Polygon.Count;
            for (int i = 0; i < count; i++)
            {
                ArrayList BoxPList = TableList.GetLeftChildren(i);
                M_0Polygon.InsertRange(i + NextP, BoxPList);
                NextP += BoxPList.Count;
            }
        }
    }
    #endregion

    /// <summary>
    /// The chosen index goes back through startIndex[0]. The return value is true when the walk
    /// begins on the first outline.
    /// </summary>
    private static bool FindTraceStart(PolygonPath first, PolygonPath second, int[] startIndex)
    {
        bool IsFirst;
        int i0Index = first.IndexOfMinX, i1Index = second.IndexOfMinX;
        // With crossings the walk starts on the second outline, unless its leftmost vertex lies
        // inside the first; without them it starts on the outline whose leftmost vertex is further
        // left, with ties broken by the smaller Y.
        if (first.HasVertexType(VertexType.Intersection))
        {
            IsFirst = first.ContainsPoint(second.GetVertex(i1Index).Point);
        }
        else if (second.HasVertexType(VertexType.Intersection))
        {
            IsFirst = true;
        }
        else
        {
            PointF pA0 = first.GetVertex(i0Index).Point,
                   pA1 = second.GetVertex(i1Index).Point;
            if (pA0.X < pA1.X)
                IsFirst = true;
            else if (pA0.X != pA1.X)
                IsFirst = false;
            else
                IsFirst = pA0.Y < pA1.Y;
        }
        startIndex[0] = IsFirst ? i0Index : i1Index;
        return IsFirst;
    }

    /// <summary>
    /// With no crossings, the result depends only on containment. Otherwise a single traced outline
    /// is returned. Both inputs keep the inserted vertices but are reset to Simple kind afterwards.
    /// </summary>
    private static ClipResult BuildResult(PolygonPath subject, PolygonPath clip, bool Run)
    {
        if (!Run)
            return ClassifyDisjoint(subject, clip);
        int[] PTag = new int[1];
        bool IsFirstPoint = FindTraceStart(subject, clip, PTag);
        PolygonPath ANewPolygon = TracePath(subject, clip, PTag[0], IsFirstPoint, false);
        subject.SetAllSimple();
        clip.SetAllSimple();
        return new ClipResult(ANewPolygon);
    }

    /// <summary>
    /// Walks the current outline, appending each vertex unless its point equals the last or first
    /// point already collected. At every non-Simple vertex it switches to the other outline, finds
    /// that vertex there with IndexOf, and continues from the vertex after it. The walk stops on
    /// returning to startIndex on the start outline. It also stops when the vertex is not found, or
    /// when more vertices than both outlines hold together have been collected, which bounds the
    /// loop.
    /// </summary>
    private static PolygonPath TracePath(PolygonPath first, PolygonPath second, int startIndex, bool startOnFirst, bool skipFirst)
    {
        PolygonPath startPolygon = startOnFirst ? first : second;
        PolygonPath B_Point = new PolygonPath();
        int i = startIndex;
        int Max_href = first.Count + second.Count;
        PolygonPath CrrPolygonSn = startPolygon;
        while (true)
        {
            PathVertex PointPolygon = CrrPolygonSn.GetVertex(i);
            if (B_Point.Count == 0
                || (!B_Point.GetVertex(B_Point.Count - 1).Point.Equals(PointPolygon.Point)
                    && !B_Point.GetVertex(0).Point.Equals(PointPolygon.Point)))
                B_Point.AddVertex(PointPolygon);
            if (i != CrrPolygonSn.Count - 1)
                i++;
            else
                i = 0;
            // skipFirst makes the first step always continue along the start outline, even when
            // the start vertex is an Intersection.
            if (skipFirst)
            {
                skipFirst = false;
                continue;
            }
            if (i == startIndex && CrrPolygonSn == startPolygon)
                break;
            if (B_Point.Count > Max_href)
                break;
            if (PointPolygon.Kind == VertexType.Simple)
                continue;
            // PointPolygon is the vertex just appended. Its kind is read before the switch, so the
            // jump happens at that vertex rather than at the advanced index.
            CrrPolygonSn = CrrPolygonSn == first ? second : first;
            i = CrrPolygonSn.IndexOf(PointPolygon);
            if (i == startIndex && CrrPolygonSn == startPolygon)
                break;
            if (i == -1)
                break;
            if (i != CrrPolygonSn.Count - 1)
                i++;
            else
                i = 0;
            if (i == startIndex && CrrPolygonSn == startPolygon)
                break;
        }
        B_Point.SetAllSimple();
        return B_Point;
    }

    #region 确定有限区域范围的多边形四种情况
    /// <summary>
    /// First counts the second outline's vertices inside the first. Any such vertex returns only
    /// the first outline, and the check is then repeated with the roles swapped. When no vertex of
    /// either lies inside the other, both outlines are returned separately.
    /// </summary>
    private static ClipResult ClassifyDisjoint(PolygonPath first, PolygonPath second)
    {
        int inside = CountContainedVertices(first, second);
        if (inside == second.Count)
            return new ClipResult(first);
        if (inside != 0)
            return new ClipResult(first);
        inside = CountContainedVertices(second, first);
        if (inside == first.Count)
            return new ClipResult(second);
        if (inside != 0)
            return new ClipResult(second);
        return new ClipResult(first, second);
    }

    private static int CountContainedVertices(PolygonPath container, PolygonPath other)
    {
        int SumP0Dms = 0;
        for (int i = 0; i < other.Count; i++)
        {
            if (container.ContainsPoint(other.GetVertex(i).Point))
                SumP0Dms++;
        }
        return SumP0Dms;
    }
    #endregion

    /// <summary>
    /// Each pass merges the last path into its nearest partner and puts the merged path at the
    /// front. The list shrinks by one per pass, so index i is always the last element. After Count
    /// - 1 passes a single path remains.
    /// </summary>
    private static PolygonPath MergeAll(ClipResult result)
    {
        result.IsOrdered = true;
        ArrayList A1 = new ArrayList(result.Paths);
        for (int i = A1.Count - 1; i > 0; i--)
            MergeLast(A1, i);
        return (PolygonPath)A1[0];
    }

    private static void MergeLast(ArrayList paths, int index)
    {
        EdgePair pair = FindClosestPair(paths, index);
        PolygonPath P0_PolySn = (PolygonPath)paths[pair.FirstIndex];
        PolygonPath P1_PolySn = (PolygonPath)paths[pair.SecondIndex];
        JoinPaths(P0_PolySn, P1_PolySn, pair);
        // FirstIndex is the last position and SecondIndex is lower. Removing the higher one first
        // keeps SecondIndex pointing at the right path.
        paths.RemoveAt(pair.FirstIndex);
        paths.RemoveAt(pair.SecondIndex);
        paths.Insert(0, P0_PolySn);
    }

    /// <summary>
    /// Joins source into target at their chosen closest vertices. It takes a sample point a short
    /// way along one neighbouring edge of each, via PointAt(0.002f). If the segment between the two
    /// vertices overlaps the segment between the two samples, the opposite neighbours are used
    /// instead. The samples are added as vertices, then source's vertices from the one after its
    /// joining vertex are spliced into target after its joining vertex.
    /// </summary>
    private static void JoinPaths(PolygonPath target, PolygonPath source, EdgePair pair)
    {
        int IdPolyA0 = pair.FirstVertex;
        int IdPolyA1 = pair.SecondVertex;
        int PrePointEnd0 = StepIndex(target, IdPolyA0, false);
        int PrePointEnd1 = StepIndex(target, IdPolyA0, true);
        int PPointEnd0 = StepIndex(source, IdPolyA1, false);
        int PPointEnd1 = StepIndex(source, IdPolyA1, true);

        LineSegment A_OT = GetSegment(target, IdPolyA0, PrePointEnd1);
        LineSegment B_OT = GetSegment(source, IdPolyA1, PPointEnd0);
        PointF A_p = SamplePoint(A_OT), B_p = SamplePoint(B_OT);

        LineSegment InA_Poly = new LineSegment(target.GetVertex(IdPolyA0).Point, source.GetVertex(IdPolyA1).Point);
        LineSegment InB_Poly = new LineSegment(A_p, B_p);
        bool crossed = LineSegment.Overlaps(InA_Poly, InB_Poly);
        if (crossed)
        {
            A_OT = GetSegment(target, IdPolyA0, PrePointEnd0);
            B_OT = GetSegment(source, IdPolyA1, PPointEnd1);
            A_p = SamplePoint(A_OT);
            B_p = SamplePoint(B_OT);
        }
        if (A_p != PointF.Empty)
            target.InsertAt(crossed ? IdPolyA0 : PrePointEnd1, new PathVertex(A_p));
        if (B_p != PointF.Empty)
            source.InsertAt(crossed ? PPointEnd1 : IdPolyA1, new PathVertex(B_p));
        // The neighbour indices are recomputed because the sample insertions may have shifted
        // them.
        PrePointEnd1 = StepIndex(target, IdPolyA0, true);
        PPointEnd1 = StepIndex(source, IdPolyA1, true);
        target.InsertRange(PrePointEnd1, source.VerticesFrom(PPointEnd1));
    }

    /// <summary>
    /// Pairs the path at index with every other path and keeps the pair with the smallest Distance.
    /// The first pair found wins ties. The result is null when the list holds only that path.
    /// </summary>
    private static EdgePair FindClosestPair(ArrayList paths, int index)
    {
        EdgePair closest = null;
        for (int i = 0; i < paths.Count; i++)
        {
            if (index == i)
                continue;
            EdgePair candidate = new EdgePair((PolygonPath)paths[index], (PolygonPath)paths[i], index, i);
            if (closest == null || candidate.Distance < closest.Distance)
                closest = candidate;
        }
        return closest;
    }

    /// <summary>
    /// Cyclic neighbour index. With Count 5, stepping back from 0 gives 4 and stepping forward from
    /// 4 gives 0.
    /// </summary>
    private static int StepIndex(PolygonPath path, int index, bool forward)
    {
        if (!forward)
        {
            if (index == 0)
                return path.Count - 1;
            return index - 1;
        }
        if (index == path.Count - 1)
            return 0;
        return index + 1;
    }

    private static LineSegment GetSegment(PolygonPath path, int startIndex, int endIndex)
    {
        return new LineSegment(path.GetVertex(startIndex).Point, path.GetVertex(endIndex).Point);
    }

    private static PointF SamplePoint(LineSegment segment)
    {
        return segment.PointAt(0.002f);
    }

    #region 求出多边形交集的所有点，按顺序插入多边形对应边
    /// <summary>
    /// The originals are re-oriented in place, but crossings are inserted only into clones. The
    /// originals keep their vertex lists and can be returned unchanged when one lies inside the
    /// other.
    /// </summary>
    private static PolygonPath IntersectPaths(PolygonPath first, PolygonPath second)
    {
        first.EnsureOrientation(true);
        second.EnsureOrientation(true);
        PolygonPath P1_Polygon = first.Clone(), P2_Polygon = second.Clone();
        bool Run = InsertIntersections(P1_Polygon, P2_Polygon);
        PolygonPath M_Polygon = ResolveIntersection(P1_Polygon, P2_Polygon, Run, first, second);
        return M_Polygon;
    }

    /// <summary>
    /// Without crossings, a single classification result means one outline contains the other. The
    /// overlap is then the contained one, returned as the original rather than the clone. Two
    /// separate results mean no overlap, giving an empty path. With crossings, a missing entry
    /// vertex on both outlines also gives an empty path.
    /// </summary>
    private static PolygonPath ResolveIntersection(PolygonPath first, PolygonPath second, bool Run, PolygonPath originalFirst, PolygonPath originalSecond)
    {
        if (Run == false)
        {
            ClipResult A = ClassifyDisjoint(first, second);
            if (A.Count != 1)
                return new PolygonPath();
            if (A.GetPath(0) == first)
                return originalSecond;
            return originalFirst;
        }
        int[] PTag = new int[1];
        bool IsFirstPoint = FindIntersectionStart(first, second, PTag);
        if (PTag[0] == -1)
            return new PolygonPath();
        PolygonPath ANewPolygon = TracePath(first, second, PTag[0], IsFirstPoint, true);
        first.SetAllSimple();
        second.SetAllSimple();
        return ANewPolygon;
    }

    /// <summary>
    /// The first outline is searched first. The second is used only when the first has no suitable
    /// vertex, and then startIndex[0] may be -1.
    /// </summary>
    private static bool FindIntersectionStart(PolygonPath first, PolygonPath second, int[] startIndex)
    {
        int tmpP = FindEntryIndex(first, second);
        if (tmpP != -1)
        {
            startIndex[0] = tmpP;
            return true;
        }
        startIndex[0] = FindEntryIndex(second, first);
        return false;
    }

    /// <summary>
    /// Returns the first Intersection vertex whose following vertex is also an Intersection or lies
    /// inside the other outline. That marks where the outline's path heads into the overlap. The
    /// result is -1 when no vertex qualifies.
    /// </summary>
    private static int FindEntryIndex(PolygonPath path, PolygonPath other)
    {
        int index = -1;
        for (int i = 0; i < path.Count; i++)
        {
            if (path.GetVertex(i).Kind != VertexType.Intersection)
                continue;
            PathVertex next = path.GetVertex(path.WrapIndex(i + 1));
            if (next.Kind == VertexType.Intersection || other.ContainsPoint(next.Point))
            {
                index = i;
                break;
            }
        }
        return index;
    }
    #endregion
}
