/*
 * Turns the elements held in this container into one tree of framed lines laid out along a single
 * axis, horizontal or vertical. BuildLayout first folds related neighbours into their containers,
 * then walks the children sorted along the axis. For each child it emits a marked frame for any
 * gap before it, then a wrapped line for the child itself. Plain layout blocks are split into cell
 * regions and merged, and nested builders are rebuilt as horizontal builders. The currentLine
 * field carries the last placed line between PlaceElement calls, so a later block that
 * horizontally overlaps it is merged into it rather than opening a new line.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// A page element container whose orientation flag, fixed at construction, decides the sort key,
/// gap direction and frame orientation used throughout the build.
/// </summary>
internal class LayoutBuilder : PageElementContainer
{
    #region field

    private bool isEnabled = false;
    private ElementGroup items;
    private LayoutElementWrapper currentLine;

    #endregion

    #region constructor

    internal LayoutBuilder(bool _isHorizontal)
    {
        this.isEnabled = _isHorizontal;
    }

    #endregion

    #region method

    internal LayoutElementWrapper BuildLayout()
    {
        Prepare();
        // The root frame covers the whole container and takes the opposite orientation flag from
        // the line and gap frames created below.
        Frame clone = CreateFrame(Bounds, !IsEnabled);
        LayoutElementWrapper parline = new LayoutElementWrapper(clone);
        AbsorbNeighbours();

        System.Drawing.RectangleF last = System.Drawing.RectangleF.Empty;

        float middle;

        ElementList sorted;
        if (IsEnabled)
        {
            // Horizontal layouts order children left to right and vertical ones top to bottom, so
            // each gap is measured against the previous element only.
            sorted = base.GetSorted(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = base.GetSorted(PageElementSortDimensionEnum.Top, false);
        }

        foreach (Cursor elem in sorted)
        {
            // The first element has no predecessor, so no gap is checked before it.
            if (last != System.Drawing.RectangleF.Empty)
            {
                if (IsEnabled)
                {
                    middle = elem.Element.Bounds.Left - last.Right;
                }
                else
                {
                    middle = elem.Element.Bounds.Top - last.Bottom;
                }

                // Touching or overlapping elements give zero or less and get no gap frame. For
                // example, last.Right 100 and Left 130 give a 30-wide gap frame at x 100 spanning
                // the container's full height.
                if (middle > 0f)
                {
                    System.Drawing.RectangleF EX_001;
                    System.Drawing.RectangleF box = Bounds;
                    if (IsEnabled)
                    {
                        EX_001 = new System.Drawing.RectangleF(last.Right, box.Top, middle, box.Height);
                    }
                    else
                    {
                        EX_001 = new System.Drawing.RectangleF(box.Left, last.Bottom, box.Width, middle);
                    }

                    Frame EXFrame = CreateFrame(EX_001, IsEnabled);
                    EXFrame.IsMarked = true;
                    EXFrame.IsEnabled = false;
                    LayoutElementWrapper EXLine = new LayoutElementWrapper(EXFrame);

                    clone.AddChild(EXFrame);

                    parline.Add((LayoutElement)EXLine);
                }
            }

            last = elem.Element.Bounds;

            LayoutElementWrapper wrapper = elem.Element as LayoutElementWrapper;
            if (wrapper != null)
            {
                // An existing wrapper whose visibility matches the root frame is nested in a fresh
                // frame; otherwise its own frame is attached directly under the root.
                if (clone.IsVisible == wrapper.Frame.IsVisible)
                {
                    parline.Add((LayoutElement)WrapBlock(wrapper, clone));
                }
                else
                {
                    parline.Add((LayoutElement)wrapper);
                    clone.AddChild(wrapper.Frame);
                }
                // Wrappers skip PlaceElement, so they never become currentLine.
                continue;
            }

            PlaceElement(elem, parline, clone);
        }

        parline.Order = Order;
        return parline;
    }

    /// <summary>
    /// Builds a frame over the block's bounds, hangs it under parentFrame, and puts both the block
    /// and its frame inside it, giving one extra level of nesting.
    /// </summary>
    private LayoutElementWrapper WrapBlock(LayoutElementWrapper block, Frame parentFrame)
    {
        Frame frame = CreateFrame(block.Bounds, IsEnabled);
        frame.IsEnabled = false;
        LayoutElementWrapper wrapper = new LayoutElementWrapper(frame);
        parentFrame.AddChild(frame);
        wrapper.Add((LayoutElement)block);
        frame.AddChild(block.Frame);
        return wrapper;
    }

    /// <summary>
    /// Wrappers are left alone. For every other child, related neighbours along the layout axis are
    /// moved into it when it is a container, and detached from this builder.
    /// </summary>
    private void AbsorbNeighbours()
    {
        foreach (Cursor line in this)
        {
            if (line.Element is LayoutElementWrapper)
            {
                continue;
            }

            ElementList neighbours;
            if (IsEnabled)
            {
                neighbours = FindHorizontalNeighbours(line, 0.5f, 0f);
            }
            else
            {
                neighbours = FindVerticalNeighbours(line, 0f, 0.5f);
            }
            // Neighbours that GeometryUtil does not consider related in the layout direction are
            // dropped before anything is moved.
            neighbours.KeepOnly(SelectRelated(line, IsEnabled, neighbours));

            if (neighbours.IsEmpty)
            {
                continue;
            }

            PageElementContainer container = line.Element as PageElementContainer;
            if (container == null)
            {
                continue;
            }

            foreach (Cursor sPdfElement in neighbours)
            {
                container.Add(sPdfElement.Element);
                sPdfElement.Detach();
            }
        }
    }

    /// <summary>
    /// Returns the subset of InvokePoint related to pdfElement, tested horizontally when
    /// AnchorTopLeft is true and vertically otherwise. An empty input gives an empty list.
    /// </summary>
    private static ElementList SelectRelated(Cursor pdfElement, bool AnchorTopLeft, ElementList InvokePoint)
    {
        ElementList saveElementList = new ElementList();

        foreach (Cursor comparedPdfElement in InvokePoint)
        {
            bool GetLeftRelation;
            if (AnchorTopLeft)
            {
                GetLeftRelation = GeometryUtil.IsRelatedHorizontally(comparedPdfElement.Element, pdfElement.Element);
            }
            else
            {
                GetLeftRelation = GeometryUtil.IsRelatedVertically(comparedPdfElement.Element, pdfElement.Element);
            }

            if (GetLeftRelation)
            {
                saveElementList.Add(comparedPdfElement);
            }
        }

        return saveElementList;
    }

    /// <summary>
    /// Keeps the rectangle's extent along the layout axis and stretches it across the container. In
    /// horizontal mode, a rect at y 40, height 10 inside bounds at y 0, height 500 becomes y 0,
    /// height 500 with x and width unchanged.
    /// </summary>
    private System.Drawing.RectangleF StretchAcross(System.Drawing.RectangleF input)
    {
        if (IsEnabled)
        {
            input.Height = Bounds.Height;
            input.Location = new System.Drawing.PointF(input.Location.X, Bounds.Location.Y);
        }
        else
        {
            input.Width = Bounds.Width;
            input.Location = new System.Drawing.PointF(Bounds.Location.X, input.Location.Y);
        }
        return input;
    }

    /// <summary>
    /// Splits the block into cells, computes regions over them, merges the group repeatedly via
    /// ShapeGrouper, and adds whatever elements remain to target.
    /// </summary>
    private void AddBlockRegions(LayoutBlock block, PageElementContainer target)
    {
        ArrayList cells = CellSource.GetCells(block, false);
        ElementGroup group = new ElementGroup();
        foreach (LayoutBlock cell in cells)
        {
            ((PageElementContainer)group).Add((LayoutElement)cell);
        }

        RegionLayout regionLayout = new RegionLayout(group);
        group.SetRegions(regionLayout.Regions);
        ShapeGrouper.MergeUntilStable(group);

        foreach (Cursor item in group)
        {
            target.Add(item.Element);
        }
    }

    private static float HorizontalOverlap(System.Drawing.RectangleF line, System.Drawing.RectangleF area)
    {
        // The area is projected onto the line's vertical band, so only x overlap counts. A line
        // spanning x 0 to 100 and an area spanning x 80 to 150 give 20; disjoint spans give 0.
        return System.Drawing.RectangleF.Intersect(line, new System.Drawing.RectangleF(area.X, line.Y, area.Width, line.Height)).Width;
    }

    private void PlaceElement(Cursor elem, LayoutElementWrapper parline, Frame parentFrame)
    {
        // The overlap test here is horizontal in both orientations.
        if (currentLine != null && elem.Element is LayoutBlock)
        {
            float middle = HorizontalOverlap(currentLine.Bounds, elem.Element.Bounds);
            // An overlap above one unit merges the block's children into the previous line, and no
            // new line or frame is created.
            if (middle > 1f)
            {
                foreach (Cursor child in elem.Element)
                {
                    currentLine.Add(child.Element);
                }
                return;
            }
        }

        // Each new line frame spans the container across the layout axis, whatever the element's
        // own cross extent.
        System.Drawing.RectangleF area = StretchAcross(elem.Element.Bounds);
        Frame frame = CreateFrame(area, IsEnabled);
        frame.IsEnabled = false;
        LayoutElementWrapper Editline = new LayoutElementWrapper(frame);
        parentFrame.AddChild(frame);

        if (elem.Element is LayoutBlock)
        {
            AddBlockRegions((LayoutBlock)elem.Element, (PageElementContainer)Editline);
        }
        else if (elem.Element is LayoutBuilder)
        {
            // A nested builder is rebuilt as horizontal, keeping its order, with its block
            // children expanded into regions.
            LayoutBuilder nested = new LayoutBuilder(true);
            nested.Order = elem.Element.Order;
            foreach (Cursor child in elem.Element)
            {
                LayoutBlock block = child.Element as LayoutBlock;
                if (block != null)
                {
                    AddBlockRegions(block, (PageElementContainer)nested);
                }
                else
                {
                    ((PageElementContainer)nested).Add(child.Element);
                }
                Editline.Add((LayoutElement)nested);
            }
        }
        else
        {
            Editline.Add(elem.Element);
        }

        parline.Add((LayoutElement)Editline);
        // Remembered so a following overlapping block can join this line.
        currentLine = Editline;
    }

    private static Frame CreateFrame(System.Drawing.RectangleF area, bool horizontal)
    {
        Segment[] edges = new RectangleSplitter(area).GetEdges();
        // The four edge segments are passed in the order the Frame constructor takes them,
        // together with the orientation flag.
        return new Frame(edges[3], edges[0], edges[1], edges[2], horizontal);
    }

    /// <summary>
    /// Vertical builders always give false. A horizontal one gives true as soon as any child's
    /// aspect ratio is below 1.3, and false when it has no children.
    /// </summary>
    internal bool HasNarrow()
    {
        bool result = false;
        if (IsEnabled)
        {
            foreach (Cursor item in this)
            {
                if (GeometryUtil.AspectRatio(item.Element) < 1.3f)
                {
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A horizontal builder gives true when no child's aspect ratio exceeds 1.3, including when it
    /// has no children. A ratio of exactly 1.3 counts as narrow here but not in HasNarrow.
    /// </summary>
    internal bool AllNarrow()
    {
        if (!IsEnabled)
        {
            return false;
        }

        foreach (Cursor item in this)
        {
            if (GeometryUtil.AspectRatio(item.Element) > 1.3F)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region property

    /// <summary>
    /// 是否橫向
    /// </summary>
    internal bool IsEnabled
    {
        get
        {
            return this.isEnabled;
        }
    }

    internal ElementGroup Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }

    #endregion

    internal override void Render(RenderContext context)
    {
        base.Render(context);
        // The bounds outline is drawn after the children, so it sits on top of them.
        Renderer.DrawBounds(context, Bounds, Renderer.DefaultPen);
    }
}
