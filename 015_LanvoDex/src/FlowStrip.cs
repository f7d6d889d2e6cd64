/*
 * Turns a strip of page elements into a tree of layout cells and boxes for a flow document.
 * BuildLayout first merges aligned neighbours into their container elements, then orders the
 * children along the strip's flow axis. It inserts a borderless spacer cell wherever two
 * consecutive children leave a positive gap. Each child is then placed by PlaceNode, wrapped, or
 * attached directly, depending on its type and its box orientation. PlaceNode keeps the last cell
 * it made in a field, so a later group that overlaps it horizontally is folded into that cell
 * instead of getting a new one.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class FlowStrip : ElementContainer
{
    #region constructors and destructors

    /// <summary>
    /// The orientation is fixed here and decides the sort key, the gap axis, the stretch axis and
    /// the compactness checks.
    /// </summary>
    internal FlowStrip(bool vertical)
    {
        isVertical = vertical;
    }

    #endregion //constructors and destructors
    #region methods

    /// <summary>
    /// Returns one cell whose box holds a child box for each spacer and placed child, in sorted
    /// order; the cell itself carries the strip's attributes.
    /// </summary>
    internal LayoutCell BuildLayout()
    {
        FlattenNested();
        // The outer box takes the opposite orientation to the strip, so a vertical strip produces
        // a horizontal box.
        var box = CreateBox(Bounds(), !IsVertical());
        var cell = new LayoutCell(box);
        MergeNeighbours();
        var previous = RectangleF.Empty;

        // A vertical strip sorts children by Left and measures gaps horizontally, while a
        // horizontal strip uses Top and vertical gaps.
        ElementCollection sorted;
        if (IsVertical())
        {
            sorted = SortByDimension(PageElementSortDimensionEnum.Left, false);
        }
        else
        {
            sorted = SortByDimension(PageElementSortDimensionEnum.Top, false);
        }

        foreach (ElementNode node in sorted)
        {
            // The first sorted child has no predecessor, so no spacer goes before it.
            if (previous != RectangleF.Empty)
            {
                var current = node.Element().Bounds();
                float gap;
                if (IsVertical())
                {
                    gap = current.Left - previous.Right;
                }
                else
                {
                    gap = current.Top - previous.Bottom;
                }

                // Overlapping or touching neighbours give a gap of zero or less and get no spacer.
                // For example, previous.Right = 100 and current.Left = 112 give a 12-unit spacer
                // starting at x = 100 that spans the strip's full height.
                if (gap > 0f)
                {
                    RectangleF spacerBounds;
                    if (IsVertical())
                    {
                        spacerBounds = new RectangleF(previous.Right, Bounds().Top, gap, Bounds().Height);
                    }
                    else
                    {
                        spacerBounds = new RectangleF(Bounds().Left, previous.Bottom, Bounds().Width, gap);
                    }

                    var spacerBox = CreateBox(spacerBounds, IsVertical());
                    spacerBox.SetSpacer(true);
                    spacerBox.SetBorder(false);
                    var spacer = new LayoutCell(spacerBox);
                    box.AddChild(spacerBox);
                    cell.AddElement(spacer);
                }
            }

            // The previous bounds are updated before placement, so the next gap is measured from
            // this child's original bounds.
            previous = node.Element().Bounds();

            // A child cell whose box orientation matches the outer box is wrapped in a box of the
            // strip's own orientation, so orientations alternate down the tree.
            var child = node.Element() as LayoutCell;
            if (child == null)
            {
                this.PlaceNode(node, cell, box);
            }
            else if (box.IsVertical() == child.Box().IsVertical())
            {
                cell.AddElement(this.WrapCell(child, box));
            }
            else
            {
                cell.AddElement(child);
                box.AddChild(child.Box());
            }
        }

        cell.SetAttributes(Attributes());
        return cell;
    }

    /// <summary>
    /// The wrapper's box is registered with the parent box before the inner box is added beneath
    /// it, so the box tree mirrors the cell tree.
    /// </summary>
    private LayoutCell WrapCell(LayoutCell inner, LayoutBox parentBox)
    {
        var box = CreateBox(inner.Bounds(), IsVertical());
        box.SetBorder(false);
        var wrapper = new LayoutCell(box);
        parentBox.AddChild(box);
        wrapper.AddElement(inner);
        box.AddChild(inner.Box());
        return wrapper;
    }

    /// <summary>
    /// Only non-cell nodes whose element is an ElementContainer absorb neighbours; each absorbed
    /// neighbour node is removed from this strip.
    /// </summary>
    private void MergeNeighbours()
    {
        foreach (ElementNode node in this)
        {
            if (node.Element() is LayoutCell)
            {
                continue;
            }

            ElementCollection neighbours;
            if (IsVertical())
            {
                neighbours = GetAlignedGroups(node, 0.5f, 0f);
            }
            else
            {
                neighbours = GetNearestRight(node, 0f, 0.5f);
            }

            // Candidates are narrowed to those that pass the alignment test before the emptiness
            // check.
            neighbours.Retain(SelectAligned(node, IsVertical(), neighbours));

            if (neighbours.IsEmpty())
            {
                continue;
            }

            var container = node.Element() as ElementContainer;
            if (container == null)
            {
                continue;
            }

            foreach (ElementNode neighbour in neighbours)
            {
                container.AddElement(neighbour.Element());
                neighbour.Remove();
            }
        }
    }

    /// <summary>
    /// Builds a new collection that keeps candidates in their original order, testing vertical
    /// alignment for a vertical strip and horizontal alignment otherwise.
    /// </summary>
    private static ElementCollection SelectAligned(ElementNode node, bool vertical,
        ElementCollection candidates)
    {
        var result = new ElementCollection();
        foreach (ElementNode candidate in candidates)
        {
            bool aligned;
            if (vertical)
            {
                aligned = GeometryHelper.IsAlignedVertically(candidate.Element(), node.Element());
            }
            else
            {
                aligned = GeometryHelper.IsAlignedHorizontally(candidate.Element(), node.Element());
            }
            if (!aligned) continue;
            result.Add(candidate);
        }
        return result;
    }

    /// <summary>
    /// RectangleF is a struct, so only the copy is changed. In a vertical strip the rectangle keeps
    /// its X and Width but takes the strip's Top and Height; in a horizontal strip it keeps Y and
    /// Height and takes the strip's Left and Width.
    /// </summary>
    private RectangleF StretchToStrip(RectangleF bounds)
    {
        if (IsVertical())
        {
            var height = this.Bounds().Height;

            bounds.Height = height;
            bounds.Location = new PointF(bounds.Location.X, Bounds().Location.Y);
        }
        else
        {
            var width = this.Bounds().Width;
            bounds.Width = width;

            bounds.Location = new PointF(Bounds().Location.X, bounds.Location.Y);
        }

        return bounds;
    }

    /// <summary>
    /// Collects the group's items into a fresh FlowGroup, appends the segments built from them,
    /// sorts the whole group, and then adds every resulting element to the target.
    /// </summary>
    private void AddGroupSegments(ElementGroup source, ElementContainer target)
    {
        var items = ItemCollector.Collect(source, false);
        var group = new FlowGroup();
        foreach (ElementGroup item in items)
        {
            ((ElementContainer)group).AddElement(item);
        }
        // sort by dimensions
        var builder = new SegmentBuilder(group);
        group.AddRange(builder.Build());

        SegmentSorter.Sort(group);

        foreach (ElementNode node in group)
        {
            target.AddElement(node.Element());
        }
    }

    /// <summary>
    /// The second rectangle is moved onto the first one's vertical span, so only X ranges count.
    /// For example, X 0–100 against X 80–150 gives 20, and disjoint ranges give 0.
    /// </summary>
    private static float HorizontalOverlap(RectangleF first, RectangleF second)
    {
        return RectangleF.Intersect(first,
            new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
    }

    private void PlaceNode(ElementNode node, LayoutCell parent, LayoutBox parentBox)
    {
        // A group that overlaps the previous cell by more than one unit horizontally has its
        // children appended to that cell, and no new cell is made.
        if (lastCell != null && node.Element() is ElementGroup)
        {
            var overlap = HorizontalOverlap(lastCell.Bounds(), node.Element().Bounds());
            if (overlap > 1f)
            {
                foreach (ElementNode child in node.Element())
                {
                    lastCell.AddElement(child.Element());
                }
                return;
            }
        }

        // Each new cell spans the strip across its non-flow axis and has no border.
        var cellBox = CreateBox(
            StretchToStrip(node.Element().Bounds()), IsVertical());

        cellBox.SetBorder(false);

        var cell = new LayoutCell(cellBox);
        parentBox.AddChild(cellBox); // add it to the list for its block
        if (node.Element() is ElementGroup)
        {
            this.AddGroupSegments(node.Element() as ElementGroup, cell);
        }
        else if (node.Element() is FlowStrip)
        {
            // A nested strip is rebuilt as a vertical strip with the same attributes, and its
            // group children are replaced by their sorted segments.
            var strip = new FlowStrip(true);
            strip.SetAttributes(node.Element().Attributes());
            foreach (ElementNode child in node.Element())
            {
                var group = child.Element() as ElementGroup;
                if (group != null)
                {
                    this.AddGroupSegments(group, strip);
                }
                else
                {
                    strip.AddElement(child.Element());
                }
                cell.AddElement(strip);
            }
        }
        else
        {
            cell.AddElement(node.Element());
        }
        parent.AddElement(cell);
        // Remembered for the overlap test on the next group; the field persists across calls.
        lastCell = cell;
    }

    /// <summary>
    /// The four corners from the splitter are passed to the LayoutBox constructor in the order 3,
    /// 0, 1, 2.
    /// </summary>
    private static LayoutBox CreateBox(RectangleF bounds, bool vertical)
    {
        CornerPoint[] corners = new RectangleSplitter(bounds).GetCorners();
        return new LayoutBox(corners[3], corners[0], corners[1], corners[2], vertical);
    }
    #endregion methods
    #region  properties and indexers

    internal bool IsVertical()  // is vertical
    {
        return isVertical;
    }
    #endregion //properties
    #region  overrides

    /// <summary>
    /// The frame is drawn after the base output, so it appears over the strip's content.
    /// </summary>
    internal override void EmitTo(ElementWriter writer)
    {
        base.EmitTo(writer);

        DebugPainter.DrawFrame(writer, Bounds(), DebugPainter.FlowStripPen);
    }

    #endregion overrides


    /// <summary>
    /// Returns false for any horizontal strip; for a vertical strip it returns true as soon as one
    /// child's aspect ratio falls below 1.3.
    /// </summary>
    internal bool HasCompactItem()
    {
        var found = false;

        if (IsVertical())
        {
            foreach (ElementNode node in this)
            {
                if (GeometryHelper.AspectRatio(node.Element()) < 1.3f)
                {
                    found = true;
                    break;
                }
            }

        }

        return found;
    }

    /// <summary>
    /// Returns false for a horizontal strip. A vertical strip passes when no child's ratio exceeds
    /// 1.3, so an empty strip or a ratio of exactly 1.3 still counts as compact.
    /// </summary>
    internal bool AllItemsCompact()
    {
        if (!IsVertical())
        {
            return false;
        }

        foreach (ElementNode node in this)
        {
            if (GeometryHelper.AspectRatio(node.Element()) > 1.3f)
            {
                return false;
            }
        }
        return true;
    }

    #region accessors
    #region private variables

    bool isVertical;
    FlowGroup group;
    /// <summary>
    /// Holds the cell most recently created by PlaceNode, or null before the first one.
    /// </summary>
    LayoutCell lastCell;


    #endregion
    #region fields and properties

    internal FlowGroup Group
    {
        get
        {
            return group;
        }
        set
        {
            group = value;
        }
    }

    #endregion
    #endregion accessors
}
