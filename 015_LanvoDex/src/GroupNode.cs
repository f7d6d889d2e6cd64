/*
 * Keeps a tree of colored regions, in which a group is itself a region with ordered children, and
 * merges new regions into it. ContainsNode runs InsertNode, which descends into children the new
 * region encloses, replaces or drops children that enclose it, and splits overlapping children
 * into intersection pieces. It then removes children whose fill color is similar to their group's.
 * GetNodeList and GetLeaves walk the tree recursively and gather data only from non-group nodes.
 * AddNode stores the group as each child's Canvas, which WrapInGroup uses to swap a leaf for a new
 * group inside its parent.
 */
using System;
using System.Collections;
using System.Drawing;

internal class GroupNode : ShapeRegion
{
    private readonly ArrayList childs = new ArrayList();

    internal GroupNode(PathGeometry2 geometry) : base(geometry)
    {
    }

    internal GroupNode(ShapeRegion source) : base(source)
    {
    }

    internal override void OnPaint(Graphics graphic, PointF currentPosition)
    {
        base.OnPaint(graphic, currentPosition);
        // Children are painted after the group's own painting, in list order.
        for (int i = 0; i < ChildCount; i++)
            GetChild(i).OnPaint(graphic, currentPosition);
    }

    internal ShapeRegion GetChild(int index)
    {
        if (index >= childs.Count)
            throw new ArgumentOutOfRangeException();
        return (ShapeRegion) childs[index];
    }

    internal void SetChild(int index, ShapeRegion node)
    {
        if (index >= childs.Count)
            throw new ArgumentOutOfRangeException();

        childs[index] = node;
    }

    internal bool ContainsNode(ShapeRegion node)
    {
        // Not a pure test: InsertNode may add, replace, split or remove children in this tree, and
        // the result says whether node was placed.
        return InsertNode(node, this);
    }

    internal SegmentList GetNodeList()
    {
        SegmentList list = new SegmentList();
        CollectSegments(this, list);
        return list;
    }

    internal static void CollectSegments(ShapeRegion node, SegmentList list)
    {
        if (node.IsGroup)
        {
            GroupNode container = (GroupNode) node;
            for (int index = 0; index < container.ChildCount; index++)
            {
                CollectSegments(container.GetChild(index), list);
            }
            return;
        }

        ShapeRegion outline;
        if (node.TryGetOutline(out outline))
        {
            // Each outline takes the Layer of its node's parent before it is added.
            outline.Layer = node.Canvas.Layer;
            list.Add(outline);
        }
    }

    internal BoxList GetLeaves()
    {
        BoxList boxes = new BoxList();
        CollectBoxes(this, boxes);
        return boxes;
    }

    private static void CollectBoxes(ShapeRegion node, BoxList boxes)
    {
        if (node.IsGroup)
        {
            GroupNode container = (GroupNode) node;
            for (int index = 0; index < container.ChildCount; index++)
            {
                CollectBoxes(container.GetChild(index), boxes);
            }
            return;
        }

        // Only leaves flagged IsBelowMinSize are gathered, and each one adds its CenterLine, not
        // the region itself.
        if (node.IsBelowMinSize)
            boxes.AddBox(node.CenterLine);
    }

    private static bool InsertNode(ShapeRegion node, ShapeRegion target)
    {
        bool inserted = false;
        // Returns false at once when node does not enclose target, leaving the tree unchanged.
        if (!node.Encloses(target))
            return inserted;

        if (!target.IsGroup)
        {
            // A leaf of a different color is replaced in its parent by a wrapper built from it,
            // with node as the wrapper's child. A similar color means node is absorbed, and both
            // cases count as placed.
            if (!GraphicsUtils.AreSimilar(node.FillColor, target.FillColor))
            {
                GroupNode wrapper = WrapInGroup(target);
                wrapper.AddNode(node);
            }
            return true;
        }

        GroupNode container = (GroupNode) target;
        // Additions and removals are collected and applied after the loop, so child indices stay
        // valid during iteration.
        SegmentList removed = new SegmentList();
        SegmentList added = new SegmentList();
        for (int index = 0; index < container.ChildCount; index++)
        {
            // Children under one unit wide or high are dropped without further tests.
            if (container.GetChild(index).Bounds.Width < 1f || container.GetChild(index).Bounds.Height < 1f)
            {
                removed.Add(container.GetChild(index));
                continue;
            }

            if (InsertNode(node, container.GetChild(index)))
            {
                inserted = true;
                break;
            }

            if (container.GetChild(index).Encloses(node))
            {
                if (GraphicsUtils.AreSimilar(node.FillColor, container.FillColor))
                    removed.Add(container.GetChild(index));
                else
                    container.SetChild(index, node);
                // Setting inserted here does not leave the loop, so later children are still split
                // against node.
                inserted = true;
            }
            else
            {
                SplitRegion(node, container.GetChild(index), added, removed);
            }
        }

        container.AddNodes(added);
        container.RemoveNodes(removed);
        RemoveMatchingChildren(container);
        if (inserted)
            return true;

        // A node that matches the group's color is not added, and false is returned.
        if (GraphicsUtils.AreSimilar(node.FillColor, container.FillColor))
            return false;

        container.AddNode(node);
        return true;
    }

    private static void RemoveMatchingChildren(GroupNode container)
    {
        // Walks backward so that RemoveAt does not shift the indices still to be visited.
        for (int index = container.ChildCount - 1; index >= 0; index--)
        {
            if (GraphicsUtils.AreSimilar(container.FillColor, container.GetChild(index).FillColor))
                container.RemoveNode(index);
        }
    }

    private static void SplitRegion(ShapeRegion node, ShapeRegion child, SegmentList added, SegmentList removed)
    {
        if (child.IsGroup)
        {
            GroupNode container = (GroupNode) child;
            SegmentList childRemoved = new SegmentList();
            SegmentList childAdded = new SegmentList();
            // Nested groups are split bottom-up before the child itself is subtracted.
            for (int index = container.ChildCount - 1; index >= 0; index--)
            {
                SplitRegion(node, container.GetChild(index), childAdded, childRemoved);
            }
            container.AddNodes(childAdded);
            container.RemoveNodes(childRemoved);
        }

        SubtractRegion(node, child, added, removed);
    }

    private static void SubtractRegion(ShapeRegion node, ShapeRegion child, SegmentList added, SegmentList removed)
    {
        // A null result leaves child untouched, an empty list drops it, and any pieces replace it.
        SegmentList pieces = ShapeRegion.Intersect(node, child);
        if (pieces == null)
            return;

        if (pieces.Count == 0)
        {
            removed.Add(child);
            return;
        }

        if (child.IsGroup)
            Distribute(pieces, (GroupNode) child);

        added.AddRange(pieces);
        removed.Add(child);
    }

    private static void Distribute(SegmentList pieces, GroupNode container)
    {
        for (int index = 0; index < container.ChildCount; index++)
        {
            for (int piece = 0; piece < pieces.Count; piece++)
            {
                // Each child goes into the first piece that encloses it. That piece is replaced in
                // the list by a new group built from it, holding the child.
                if (container.GetChild(index).Encloses(pieces[piece]))
                {
                    GroupNode wrapper = new GroupNode(pieces[piece]);
                    pieces[piece] = wrapper;
                    wrapper.AddNode(container.GetChild(index));
                    break;
                }
            }
        }
    }

    private static GroupNode WrapInGroup(ShapeRegion node)
    {
        GroupNode wrapper = new GroupNode(node);
        // Without a parent the wrapper is only returned. With a parent, node is removed and the
        // wrapper appended, so the wrapper's position moves to the end of the list.
        if ((ShapeRegion) node.Canvas != null)
        {
            node.Canvas.RemoveNode(node);
            node.Canvas.AddNode(wrapper);
        }
        return wrapper;
    }

    private void AddNode(ShapeRegion node)
    {
        childs.Add(node);
        // Sets the parent link that WrapInGroup and CollectSegments read.
        node.Canvas = this;
    }

    private void AddNodes(SegmentList nodes)
    {
        for (int index = 0; index < nodes.Count; index++)
        {
            AddNode(nodes[index]);
        }
    }

    private void RemoveNode(ShapeRegion node)
    {
        childs.Remove(node);
    }

    private void RemoveNode(int index)
    {
        childs.RemoveAt(index);
    }

    private void RemoveNodes(SegmentList nodes)
    {
        for (int index = 0; index < nodes.Count; index++)
        {
            RemoveNode(nodes[index]);
        }
    }

    internal override bool IsGroup
    {
        get { return true; }
    }

    internal int ChildCount
    {
        get { return childs.Count; }
    }
}
