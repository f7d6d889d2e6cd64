/*
 * Builds table layout items from page shapes. The SizedShape constructor uses LoadGeometry to sort
 * shapes into lines and rectangular regions, and the TableData constructor skips that step. Both
 * then run Initialize, which feeds edges into TableData and has it build overlays. Build solves
 * each overlay with RouteSolver and passes the solver's edge lists to SplitEdges, which cuts them
 * into runs before and after the table. ProcessSegment solves each run again recursively and
 * copies marks back to the parent solver. All results accumulate in tableList and are copied to
 * m_Tables for GetPages.
 */
using System;
using System.Collections;

internal partial class PageTreeLoader
{
    #region 成员/构造函数
    /// <summary>
    /// Stays null unless Build finds at least one result, so GetPages can return null.
    /// </summary>
    private LayoutItem[] m_Tables;

    private readonly TableData m_TableData;

    internal PageTreeLoader(SizedShape document)
    {
        tableList = new ArrayList();

        pageWrapper = document;
        m_TableData = new TableData(pageWrapper);

        tableList.Clear();
        // LoadGeometry ends by calling Initialize, so both constructors run Initialize once.
        LoadGeometry();
    }

    // Fields
    private readonly ArrayList tableList = new ArrayList();

    internal PageTreeLoader(TableData data)
    {
        m_TableData = data;
        Initialize();
    }
    #endregion

    internal void Build()
    {
        for (int index = 0; index < m_TableData.GetOverlayCount(); index++)
        {
            SelectionOverlay tableStructCellInfo = m_TableData.GetOverlay(index);
            RouteSolver tc = new RouteSolver(tableStructCellInfo);
            // Overlays with no result are skipped, and their edges are never split.
            if (tc.Result() == null)
            {
                continue;
            }

            tableList.Add(tc.Result());

            ArrayList rightEdgeOutsideTCs;
            // Vertical splitting is paired with CollectMarkedEdges and horizontal with
            // CollectMarkedNodes, matching ProcessSegment's use of EdgeMarks for vertical and
            // NodeMarks otherwise.
            BoxList rightEdgeOutsideTrackEdges = tc.CollectMarkedEdges(out rightEdgeOutsideTCs);
            SplitEdges(true, rightEdgeOutsideTrackEdges, rightEdgeOutsideTCs, tc);

            ArrayList leftEdgeOutsideTCs;
            BoxList leftEdgeOutsideTrackEdges = tc.CollectMarkedNodes(out leftEdgeOutsideTCs);
            SplitEdges(false, leftEdgeOutsideTrackEdges, leftEdgeOutsideTCs, tc);
        }

        if (tableList.Count == 0)
        {
            return;
        }

        // Order is kept: each overlay's result is followed by its sub-results, depth first.
        m_Tables = new LayoutItem[tableList.Count];
        for (int index = 0; index < tableList.Count; index++)
        {
            m_Tables[index] = (LayoutItem)tableList[index];
        }
    }

    private void SplitEdges(bool vertical, BoxList edges, ArrayList edgeInfo, RouteSolver tc)
    {
        // State 0 gathers edges starting before the table's top or left and closes the run with
        // that table edge; state 1 skips edges until one starts past the bottom or right; state 2
        // then collects every remaining edge after the bottom or right edge. Example, vertical,
        // top 100, bottom 200, starts 50, 80, 150, 250: runs {50, 80, top} and {bottom, 250} are
        // solved.
        int state = 0;
        BoxList outsideTrackEdges = new BoxList();
        ArrayList outsideTrackEdgeInfo = new ArrayList();
        LayoutItem table;

        for (int index = 0; index < edges.Count(); index++)
        {
            LineSegment3 currentPoint = edges.GetBox(index);
            table = tc.Result();
            switch (state)
            {
                case 0:
                    bool inside = !IsBeforeStart(currentPoint, vertical, table);
                    if (!inside)
                    {
                        outsideTrackEdges.AddBox(currentPoint);
                        outsideTrackEdgeInfo.Add(index);
                    }
                    if (inside || index == edges.Count() - 1)
                    {
                        outsideTrackEdges.AddBox(vertical ? table.TopEdge() : table.LeftEdge());
                        state = 1;
                        if (outsideTrackEdges.Count() <= 1)
                        {
                            // Nothing lay before the start, so the current edge is handled again
                            // in state 1.
                            index--;
                        }
                        else
                        {
                            ProcessSegment(vertical, outsideTrackEdges, outsideTrackEdgeInfo, edgeInfo, tc);
                            outsideTrackEdgeInfo.Clear();
                        }
                    }
                    break;
                case 1:
                    if (IsAfterEnd(currentPoint, vertical, table))
                    {
                        outsideTrackEdges = new BoxList();
                        state = 2;
                        // The edge past the end is handled again so that state 2 collects it.
                        index--;
                    }
                    break;
                case 2:
                    if (outsideTrackEdges.Count() == 0)
                    {
                        outsideTrackEdges.AddBox(vertical ? table.BottomEdge() : table.RightEdge());
                    }
                    outsideTrackEdges.AddBox(currentPoint);
                    outsideTrackEdgeInfo.Add(index);
                    if (index == edges.Count() - 1 && outsideTrackEdges.Count() > 1)
                    {
                        ProcessSegment(vertical, outsideTrackEdges, outsideTrackEdgeInfo, edgeInfo, tc);
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    private void ProcessSegment(bool vertical, BoxList edges, ArrayList segmentInfo, ArrayList edgeInfo, RouteSolver parent)
    {
        SelectionOverlay target = new SelectionOverlay();
        target.AppendEdges(edges);
        // The run is closed with the parent context's StartEdge for vertical runs and its EndEdge
        // otherwise.
        target.AppendEdges(vertical ? parent.Context().StartEdge() : parent.Context().EndEdge());

        RouteSolver xTrackEdge = new RouteSolver(target);
        if (xTrackEdge.Result() == null)
        {
            return;
        }

        tableList.Add(xTrackEdge.Result());

        ArrayList leftEdgeOutsideTrackEdgeInfo;
        BoxList leftEdgeTrackEdgesInfo = xTrackEdge.CollectMarkedNodes(out leftEdgeOutsideTrackEdgeInfo);
        SplitEdges(false, leftEdgeTrackEdgesInfo, leftEdgeOutsideTrackEdgeInfo, xTrackEdge);

        ArrayList rightEdgeOutsideTrackEdgeInfo;
        BoxList rightEdgeTrackEdgesInfo = xTrackEdge.CollectMarkedEdges(out rightEdgeOutsideTrackEdgeInfo);
        SplitEdges(true, rightEdgeTrackEdgesInfo, rightEdgeOutsideTrackEdgeInfo, xTrackEdge);

        // Sub-solver mark i is copied to the parent at edgeInfo[segmentInfo[i]]: with segmentInfo
        // [0,1] and edgeInfo[1] = 7, mark 1 sets parent mark 7.
        for (int index = 0; index < segmentInfo.Count; index++)
        {
            if (vertical)
            {
                if (xTrackEdge.EdgeMarks()[index])
                {
                    parent.EdgeMarks()[(int)edgeInfo[(int)segmentInfo[index]]] = true;
                }
            }
            else if (xTrackEdge.NodeMarks()[index])
            {
                parent.NodeMarks()[(int)edgeInfo[(int)segmentInfo[index]]] = true;
            }
        }
    }

    private static bool IsAfterEnd(LineSegment3 point, bool vertical, LayoutItem table)
    {
        if (vertical)
        {
            // Only the segment's start point is tested, and the comparisons are strict, so a start
            // lying exactly on a table boundary counts as inside.
            return point.StartPoint().Y > table.GetBounds().Bottom;
        }
        return point.StartPoint().X > table.GetBounds().Right;
    }

    private static bool IsBeforeStart(LineSegment3 point, bool vertical, LayoutItem table)
    {
        if (vertical)
        {
            return point.StartPoint().Y < table.GetBounds().Top;
        }
        return point.StartPoint().X < table.GetBounds().Left;
    }

    #region TableData
    private void LoadGeometry()
    {
        for (int index = 0; index < m_TableData.GetShapes().Count; index++)
        {
            // Shapes other than PathGeometry2 are ignored; index stays the position in GetShapes,
            // which SetIndex records.
            PathGeometry2 geometry = m_TableData.GetShapes()[index] as PathGeometry2;
            if (geometry == null)
            {
                continue;
            }

            if (LineSegment3.IsLine(geometry))
            {
                LineSegment3 line = new LineSegment3(geometry);
                line.SetIndex(index);
                m_TableData.AddLine(line);
            }
            else if (ShapeRegion.IsRectangular(geometry))
            {
                ShapeRegion region = new ShapeRegion(geometry);
                region.SetIndex(index);
                // Regions under 3 units in either direction become lines: a single center line if
                // IsBelowMinSize, otherwise their four sides. Larger regions go to the region set.
                if (region.Bounds().Width < 3f || region.Bounds().Height < 3f)
                {
                    if (region.IsBelowMinSize())
                    {
                        m_TableData.AddLine(region.CenterLine());
                    }
                    else
                    {
                        for (int side = 0; side < 4; side++)
                        {
                            m_TableData.AddLine(region.Edges()[side]);
                        }
                    }
                }
                else
                {
                    m_TableData.GetRegions().AddRegion(region);
                }
            }
        }

        Initialize();
    }

    private void Initialize()
    {
        // Edges from regions and merged regions are added before MergeEdges, BuildOverlays and
        // Finish run.
        m_TableData.AddEdges(m_TableData.GetRegions().CollectEdges());
        m_TableData.AddEdges(CreateRow());
        m_TableData.MergeEdges();
        m_TableData.BuildOverlays();
        m_TableData.Finish();
    }

    internal BoxList CreateRow()
    {
        // Four edges for each merged region; the list is empty when there are none.
        BoxList edges = new BoxList();
        for (int index = 0; index < m_TableData.GetMergedRegions().Count(); index++)
        {
            for (int side = 0; side < 4; side++)
            {
                edges.AddBox(m_TableData.GetMergedRegions().GetAt(index).Edges()[side]);
            }
        }
        return edges;
    }

    internal TableData GetStore()
    {
        // Returns the same TableData instance this loader fills.
        return m_TableData;
    }

    internal LayoutItem[] GetPages()
    {
        return m_Tables;
    }
    #endregion
}
