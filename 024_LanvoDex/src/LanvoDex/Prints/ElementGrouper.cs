/*
 * Turns a page's line shapes into trees of cells. The page-size constructor scans the source's
 * shapes, turns straight lines and rectangle annotations into segments or rectangles, and then
 * prepares the source. The constructor that takes an existing source only runs the preparation.
 * BuildTree must then be called. It builds one tree per panel and splits segments left unused
 * before or after each root into new panels. It builds trees for those panels recursively and
 * marks the segments they consume as used in the parent builder. Items returns the roots in the
 * order they were found.
 */
using Microsoft;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Paper.ParagraphOutline;
using LanvoDex.General.Paper.Uof;
using LanvoDex.General.Paper.Word.Sections;
using System;
using System.Collections;
using System.Drawing;


#nullable disable
namespace LanvoDex.Prints;

internal class ElementGrouper
{
    /// <summary>
    /// Filled only by BuildTree, and only when at least one root was found; until then Items
    /// returns null.
    /// </summary>
    private CellView[] cells;

    private readonly ElementSource2 source;

    /// <summary>
    /// Set only by the page-size constructor; the constructor taking a source leaves it null.
    /// </summary>
    private readonly PageSizeItem pageSize;

    /// <summary>
    /// Roots in discovery order: each panel's root, followed depth first by the roots of groups
    /// split off from it.
    /// </summary>
    private readonly ArrayList cellList = new ArrayList();

    internal ElementGrouper(PageSizeItem pageSize)
    {
        this.pageSize = pageSize;
        this.source = new ElementSource2(this.pageSize);
        this.cellList.Clear();
        // CollectSegments ends with PrepareSource, so the source is ready for BuildTree once this
        // constructor returns.
        this.CollectSegments();
    }

    internal ElementGrouper(ElementSource2 source)
    {
        this.source = source;
        // The given source must already hold its segments, because only the preparation steps run
        // here.
        this.PrepareSource();
    }

    internal void BuildTree()
    {
        for (int index1 = 0; index1 < this.source.PanelCount(); ++index1)
        {
            TreeBuilder builder = new TreeBuilder(this.source.GetPanel(index1));
            if (builder.Root() != null)
            {
                this.cellList.Add((object)builder.Root());
                ArrayList unusedA;
                // Unused A segments are split along Y against the root's top and bottom, then
                // unused B along X against its left and right; ProcessGroup runs these two passes
                // in the opposite order.
                BoxLayout boxesA = builder.CollectUnusedA(out unusedA);
                this.GroupSegments(true, boxesA, unusedA, builder);
                ArrayList unusedB;
                BoxLayout boxesB = builder.CollectUnusedB(out unusedB);
                this.GroupSegments(false, boxesB, unusedB, builder);
            }
        }

        if (this.cellList.Count == 0)
            return;
        // The list is copied to a typed array only when non-empty, which leaves cells null on a
        // page without roots.
        this.cells = new CellView[this.cellList.Count];
        for (int index2 = 0; index2 < this.cellList.Count; ++index2)
            this.cells[index2] = (CellView)this.cellList[index2];
    }

    /// <summary>
    /// Runs a three-state pass over the segments in list order. State 0 collects segments starting
    /// before the root, state 1 skips segments inside it, and state 2 collects segments starting
    /// past its far end. Each collected group is closed or opened with the root's matching edge and
    /// handed to ProcessGroup.
    /// </summary>
    private void GroupSegments(bool vertical, BoxLayout boxes, ArrayList unused, TreeBuilder tree)
    {
        int state = 0;
        BoxLayout group = new BoxLayout();
        ArrayList indices = new ArrayList();
        for (int index = 0; index < boxes.BoxCount(); ++index)
        {
            LineSegment segment = boxes.GetBox(index);
            switch (state)
            {
                case 0:
                    bool notBefore = !ElementGrouper.IsBeforeStart(segment, vertical, tree.Root());
                    if (!notBefore)
                    {
                        group.AddBox(segment);
                        indices.Add((object)index);
                    }

                    // The leading group is closed by the root's top edge (vertical) or left edge
                    // at the first segment not before the root, or at the end of the list.
                    if (notBefore || index == boxes.BoxCount() - 1)
                    {
                        group.AddBox(vertical ? tree.Root().TopEdge() : tree.Root().LeftEdge());
                        state = 1;
                        // A count above 1 means at least one segment precedes the root besides its
                        // edge. Otherwise --index makes the current segment be checked again in
                        // state 1.
                        if (group.BoxCount() > 1)
                        {
                            this.ProcessGroup(vertical, group, indices, unused, tree);
                            indices.Clear();
                        }
                        else
                            --index;
                    }
                    break;
                case 1:
                    // Example: vertical, root bottom 200, a segment starting at Y 210 is past the
                    // end. The --index reprocesses it in state 2, so it follows the root's bottom
                    // edge in the new group.
                    if (ElementGrouper.IsPastEnd(segment, vertical, tree.Root()))
                    {
                        group = new BoxLayout();
                        state = 2;
                        --index;
                    }
                    break;
                case 2:
                    // The root's bottom or right edge is added once, ahead of the first trailing
                    // segment.
                    if (group.BoxCount() == 0)
                        group.AddBox(vertical ? tree.Root().BottomEdge() : tree.Root().RightEdge());
                    group.AddBox(segment);
                    indices.Add((object)index);
                    // The trailing group is processed only once, when the last segment has been
                    // added.
                    if (index == boxes.BoxCount() - 1 && group.BoxCount() > 1)
                        this.ProcessGroup(vertical, group, indices, unused, tree);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// Builds a sub-panel from the group plus the neighbouring panel (left when vertical, right
    /// otherwise) and builds a tree for it. The tree is split recursively, and the consumed
    /// segments are reported back to the parent tree.
    /// </summary>
    private void ProcessGroup(
      bool vertical,
      BoxLayout group,
      ArrayList indices,
      ArrayList unused,
      TreeBuilder tree)
    {
        LayoutPanel panel = new LayoutPanel();
        panel.AddLayout(group);
        BoxLayout neighbour = vertical ? tree.Dataset().LeftPanel() : tree.Dataset().RightPanel();
        panel.AddLayout(neighbour);

        TreeBuilder builder = new TreeBuilder(panel);
        if (builder.Root() != null)
        {
            this.cellList.Add((object)builder.Root());
            ArrayList unusedB;
            BoxLayout boxesB = builder.CollectUnusedB(out unusedB);
            this.GroupSegments(false, boxesB, unusedB, builder);
            ArrayList unusedA;
            BoxLayout boxesA = builder.CollectUnusedA(out unusedA);
            this.GroupSegments(true, boxesA, unusedA, builder);
            // indices[i] is a position in the boxes list, and unused maps that position to the
            // slot in the parent's used flags. The builder's flag at i therefore marks the
            // parent's original segment as used.
            for (int index = 0; index < indices.Count; ++index)
            {
                if (vertical)
                {
                    if (builder.UsedA()[index])
                        tree.UsedA()[(int)unused[(int)indices[index]]] = true;
                }
                else if (builder.UsedB()[index])
                {
                    tree.UsedB()[(int)unused[(int)indices[index]]] = true;
                }
            }
        }
    }

    /// <summary>
    /// Checks only the segment's start point: Y against Bottom when vertical, X against Right
    /// otherwise. A start exactly on the edge is not past it.
    /// </summary>
    private static bool IsPastEnd(LineSegment segment, bool vertical, CellView cell)
    {
        if (vertical)
        {
            System.Drawing.PointF pointF = segment.Start();
            if ((double)pointF.Y > (double)cell.Bounds().Bottom)
                return true;
        }

        if (!vertical)
        {
            System.Drawing.PointF pointF = segment.Start();
            if ((double)pointF.X > (double)cell.Bounds().Right)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of IsPastEnd using Top and Left. With top 100, a start at Y 80 gives true and a start
    /// at Y 100 gives false.
    /// </summary>
    private static bool IsBeforeStart(LineSegment segment, bool vertical, CellView cell)
    {
        if (vertical)
        {
            System.Drawing.PointF pointF = segment.Start();
            if ((double)pointF.Y < (double)cell.Bounds().Top)
                return true;
        }

        if (!vertical)
        {
            System.Drawing.PointF pointF = segment.Start();
            if ((double)pointF.X < (double)cell.Bounds().Left)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each kept segment or shape records its position in the shape list via SetIndex; shapes that
    /// are not LineShape are skipped.
    /// </summary>
    private void CollectSegments()
    {
        for (int index1 = 0; index1 < this.source.Shapes().Count; ++index1)
        {
            LineShape line = this.source.Shapes()[index1] as LineShape;
            if (line == null)
                continue;
            if (LineSegment.IsStraight(line))
            {
                LineSegment segment = new LineSegment(line);
                segment.SetIndex(index1);
                this.source.AddSegment(segment);
            }
            else if (EditableShape.IsRectangleAnnotation(line))
            {
                EditableShape shape = new EditableShape(line);
                shape.SetIndex(index1);
                System.Drawing.RectangleF rectangleF1 = shape.Bounds();
                // Rectangles at least 3 wide and 3 high go to the collector and get no segments. A
                // 40×2 one fails the height test and becomes its mid line or its four edges,
                // depending on IsTooSmall.
                if (!(rectangleF1.Width < 3f))
                {
                    System.Drawing.RectangleF rectangleF2 = shape.Bounds();
                    if (!(rectangleF2.Height < 3f))
                    {
                        this.source.RectangleCollector().Add(shape);
                        continue;
                    }
                }

                if (shape.IsTooSmall())
                {
                    this.source.AddSegment(shape.MidLine());
                }
                else
                {
                    for (int index2 = 0; index2 < 4; ++index2)
                        this.source.AddSegment(shape.Edges()[index2]);
                }
            }
        }

        this.PrepareSource();
    }

    /// <summary>
    /// The rectangle boxes and rectangle edges are added before merging and duplicate removal, so
    /// those steps cover them too. Panels are built last, from the result.
    /// </summary>
    private void PrepareSource()
    {
        this.source.AddBoxes(this.source.RectangleCollector().Build());
        this.source.AddBoxes(this.GatherElements());
        this.source.MergeSegments();
        this.source.RemoveDuplicates();
        this.source.BuildPanels();
    }

    /// <summary>
    /// Returns the four edges of every rectangle in the source as a new layout without changing the
    /// source.
    /// </summary>
    internal BoxLayout GatherElements()
    {
        BoxLayout boxes = new BoxLayout();
        for (int index1 = 0; index1 < this.source.Rectangles().Count(); ++index1)
        {
            for (int index2 = 0; index2 < 4; ++index2)
                boxes.AddBox(this.source.Rectangles().Get(index1).Edges()[index2]);
        }

        return boxes;
    }

    internal ElementSource2 Source()
    {
        return this.source;
    }

    internal CellView[] Items() => this.cells;
}
