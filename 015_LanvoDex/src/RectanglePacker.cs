/*
 * Builds a nested index of rectangles so that all payloads whose bounds overlap a query region can
 * be collected. BuildLayout sorts the items by left edge and by top edge, and Partition moves up
 * to a limit of the most extreme items into the four corner groups of a node, then splits the
 * leftovers by left edge into two child nodes. The tree is then flattened into one group item per
 * non-empty corner and partitioned again, until everything fits in the root's corners.
 * CollectOverlapping walks this nesting and skips any corner or group whose bounds miss the
 * region. CountNodeItems walks the same nesting to count payloads.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RectanglePacker
{
    /// <summary>
    /// Upper bound on how many items each corner of a partition node may take. Partition reads it
    /// on every call, so a change only affects later BuildLayout calls.
    /// </summary>
    public int GroupLimit
    {
        get
        {
            return groupLimit;
        }
        set
        {
            groupLimit = value;
        }
    }

    private int groupLimit = 4;
    /// <summary>
    /// Top of the current tree. It stays null until BuildLayout has run, so CollectOverlapping
    /// needs BuildLayout first.
    /// </summary>
    private RectanglePacker.PartitionNode root;

    /// <summary>
    /// The caller's list is sorted in place and then emptied by Partition's Clear. Example with 20
    /// items and GroupLimit 4: the root corners take 16 items and the 4 leftovers split 2/2 into
    /// two children, each giving two one-item corners, so flattening yields 8 groups. The next pass
    /// uses a limit of min(4, 2) = 2, so four corners of 2 hold all 8 groups, the root gets no
    /// children and the loop stops.
    /// </summary>
    internal void BuildLayout(ArrayList items)
    {
        this.root = new PartitionNode();
        // The top-sorted cursor works on a shallow clone, so both cursors hold the same LayoutItem
        // objects and see each other's Marked and Side changes.
        this.Partition(this.root, new SortedCursor(items, new LeftComparer()), new SortedCursor((ArrayList)items.Clone(), new TopComparer()));
        while (this.root.FirstChild != null || this.root.SecondChild != null)
        {
            items = new ArrayList();
            Flatten(this.root, items);
            this.root = new PartitionNode();
            this.Partition(this.root, new SortedCursor(items, new LeftComparer()), new SortedCursor((ArrayList)items.Clone(), new TopComparer()));
        }
    }

    /// <summary>
    /// Tags that are a PartitionNode or an ArrayList are treated as nesting and descended into.
    /// Every other tag counts as one payload, so a payload that is itself an ArrayList would be
    /// miscounted.
    /// </summary>
    private void CountItems(ArrayList items, ref int count)
    {
        foreach (LayoutItem item in items)
        {
            PartitionNode node = item.Tag as PartitionNode;
            if (node != null)
            {
                this.CountNodeItems(node, ref count);
            }
            else
            {
                ArrayList list = item.Tag as ArrayList;
                if (list != null)
                {
                    this.CountItems(list, ref count);
                }
                else
                {
                    count++;
                }
            }
        }
    }

    /// <summary>
    /// Adds to count without resetting it, so the caller starts count at zero. The recursion order
    /// matches SearchNode.
    /// </summary>
    internal void CountNodeItems(PartitionNode node, ref int count)
    {
        this.CountItems(node.NwItems, ref count);
        this.CountItems(node.NeItems, ref count);
        this.CountItems(node.SwItems, ref count);
        this.CountItems(node.SeItems, ref count);
        if (node.FirstChild != null)
        {
            this.CountNodeItems(node.FirstChild, ref count);
        }
        if (node.SecondChild != null)
        {
            this.CountNodeItems(node.SecondChild, ref count);
        }
    }

    /// <summary>
    /// Appends the tags of every leaf item whose bounds overlap region. Existing entries in results
    /// are kept.
    /// </summary>
    internal void CollectOverlapping(RectangleF region, ArrayList results)
    {
        this.SearchNode(this.root, region, results);
    }

    /// <summary>
    /// The corner's bounds prune the whole list before any item is tested. Rectangles that only
    /// touch along an edge give a zero-width or zero-height intersection, and IsEmpty treats that
    /// as no overlap.
    /// </summary>
    private void SearchItems(RectangleF region, ArrayList results, ArrayList items, RectangleF bounds)
    {
        RectangleF rect = RectangleF.Intersect(bounds, region);
        if (rect.IsEmpty)
        {
            return;
        }
        foreach (LayoutItem item in items)
        {
            RectangleF rect2 = RectangleF.Intersect(item.Bounds, region);
            if (rect2.IsEmpty)
            {
                continue;
            }
            PartitionNode node = item.Tag as PartitionNode;
            if (node != null)
            {
                this.SearchNode(node, region, results);
            }
            else
            {
                ArrayList list = item.Tag as ArrayList;
                if (list != null)
                {
                    // A group's items are searched with the group's own bounds, so a group that
                    // misses the region is skipped.
                    this.SearchItems(region, results, list, item.Bounds);
                }
                else
                {
                    results.Add(item.Tag);
                }
            }
        }
    }

    private void SearchNode(PartitionNode node, RectangleF region, ArrayList results)
    {
        this.SearchItems(region, results, node.NwItems, node.NwBounds);
        this.SearchItems(region, results, node.NeItems, node.NeBounds);
        this.SearchItems(region, results, node.SwItems, node.SwBounds);
        this.SearchItems(region, results, node.SeItems, node.SeBounds);
        if (node.FirstChild != null)
        {
            this.SearchNode(node.FirstChild, region, results);
        }
        if (node.SecondChild != null)
        {
            this.SearchNode(node.SecondChild, region, results);
        }
    }

    /// <summary>
    /// Appends groups in depth-first order: the four corners of a node, then everything under
    /// FirstChild, then everything under SecondChild. Each group item uses its corner's bounds and
    /// carries the corner list itself as Tag.
    /// </summary>
    private static void Flatten(PartitionNode node, ArrayList items)
    {
        RectangleF nwBounds = node.NwBounds;
        // Corners that received no items are never wrapped.
        if (node.NwItems.Count > 0)
        {
            items.Add(new LayoutItem(node.NwBounds, node.NwItems));
        }
        RectangleF neBounds = node.NeBounds;
        if (node.NeItems.Count > 0)
        {
            items.Add(new LayoutItem(node.NeBounds, node.NeItems));
        }
        RectangleF swBounds = node.SwBounds;
        if (node.SwItems.Count > 0)
        {
            items.Add(new LayoutItem(node.SwBounds, node.SwItems));
        }
        RectangleF seBounds = node.SeBounds;
        if (node.SeItems.Count > 0)
        {
            items.Add(new LayoutItem(node.SeBounds, node.SeItems));
        }
        if (node.FirstChild != null)
        {
            Flatten(node.FirstChild, items);
        }
        if (node.SecondChild != null)
        {
            Flatten(node.SecondChild, items);
        }
    }

    /// <summary>
    /// Returns the union of all item bounds. For example, (0,0,10,10) and (5,20,10,10) give left 0,
    /// top 0, right 15, bottom 30.
    /// </summary>
    private static RectangleF GetBounds(ArrayList items)
    {
        // An empty list yields RectangleF.Empty.
        if (items.Count == 0)
        {
            return RectangleF.Empty;
        }
        LayoutItem first = (LayoutItem)items[0];
        float left = first.Bounds.Left;
        float top = first.Bounds.Top;
        float right = first.Bounds.Right;
        float bottom = first.Bounds.Bottom;
        int num = 1;
        while (num < items.Count)
        {
            LayoutItem item = (LayoutItem)items[num];
            left = Math.Min(left, item.Bounds.Left);
            top = Math.Min(top, item.Bounds.Top);
            right = Math.Max(right, item.Bounds.Right);
            bottom = Math.Max(bottom, item.Bounds.Bottom);
            num++;
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// Fills the node's corners from both ends of the two sorted orders and recurses on the
    /// unmarked rest. Both cursors must cover the same set of LayoutItem objects.
    /// </summary>
    private void Partition(PartitionNode node, SortedCursor byLeft, SortedCursor byTop)
    {
        // The per-corner limit is capped at a quarter of the items, rounded up, so the four
        // corners share a small input evenly. For example, with 10 items and GroupLimit 4 it is
        // min(4, ceil(2.5)) = 3. With 20 items it is min(4, 5) = 4.
        // GroupLimit is taken as at least 2, so every pass of BuildLayout reduces the group count.
        int limit = Math.Min(Math.Max(2, this.groupLimit), (int)Math.Ceiling((double)(byLeft.Count() / 4f)));
        // This corner takes the unmarked items with the smallest Left.
        while (node.NwItems.Count < limit && byLeft.TryAdvance())
        {
            LayoutItem item = byLeft.GetCurrent();
            item.Marked = true;
            node.NwItems.Add(item);
        }
        node.NwBounds = GetBounds(node.NwItems);
        // This corner takes the unmarked items with the largest Top, walking back from the end.
        // Items taken earlier are marked and skipped, so when there are few items the later
        // corners come up short. With 10 items and a limit of 3, the last corner gets only 1.
        while (node.NeItems.Count < limit && byTop.TryRetreat())
        {
            LayoutItem item = byTop.PeekLast();
            item.Marked = true;
            node.NeItems.Add(item);
        }
        node.NeBounds = GetBounds(node.NeItems);
        // This corner takes the unmarked items with the largest Left.
        while (node.SwItems.Count < limit && byLeft.TryRetreat())
        {
            LayoutItem item = byLeft.PeekLast();
            item.Marked = true;
            node.SwItems.Add(item);
        }
        node.SwBounds = GetBounds(node.SwItems);
        // This corner takes the unmarked items with the smallest Top.
        while (node.SeItems.Count < limit && byTop.TryAdvance())
        {
            LayoutItem item = byTop.GetCurrent();
            item.Marked = true;
            node.SeItems.Add(item);
        }
        node.SeBounds = GetBounds(node.SeItems);
        // SplitGroup must run before SplitByLeftSide, because the second reads the Side flags that
        // the first sets. This is how the top-sorted order is split the same way without sorting
        // again.
        ArrayList arrayList = byLeft.SplitGroup(limit);
        ArrayList arrayList2 = byTop.SplitByLeftSide();
        // Empties the lists the cursors were built on, which on the first call includes the
        // caller's list. The child lists are new ArrayLists and are not affected.
        byLeft.Clear();
        byTop.Clear();
        // FirstChild gets the leftovers with the smaller Left values. A side is created only when
        // it has items, so a node is a leaf when no leftovers remain.
        if (((ArrayList)arrayList[0]).Count > 0)
        {
            node.FirstChild = new PartitionNode();
            this.Partition(node.FirstChild, new SortedCursor((ArrayList)arrayList[0]), new SortedCursor((ArrayList)arrayList2[0]));
        }
        if (((ArrayList)arrayList[1]).Count > 0)
        {
            node.SecondChild = new PartitionNode();
            this.Partition(node.SecondChild, new SortedCursor((ArrayList)arrayList[1]), new SortedCursor((ArrayList)arrayList2[1]));
        }
    }

    /// <summary>
    /// One level of the tree: four corner lists, each with the union of its items' bounds, and up
    /// to two children holding the items that did not fit.
    /// </summary>
    internal class PartitionNode
    {
        internal ArrayList NwItems
        {
            get
            {
                return this.nwItems;
            }
            set
            {
                this.nwItems = value;
            }
        }

        internal ArrayList NeItems
        {
            get
            {
                return this.neItems;
            }
            set
            {
                this.neItems = value;
            }
        }

        internal ArrayList SwItems
        {
            get
            {
                return this.swItems;
            }
            set
            {
                this.swItems = value;
            }
        }

        internal ArrayList SeItems
        {
            get
            {
                return this.seItems;
            }
            set
            {
                this.seItems = value;
            }
        }

        internal PartitionNode FirstChild
        {
            get
            {
                return this.firstChild;
            }
            set
            {
                this.firstChild = value;
            }
        }

        internal PartitionNode SecondChild
        {
            get
            {
                return this.secondChild;
            }
            set
            {
                this.secondChild = value;
            }
        }

        public RectangleF NwBounds
        {
            get
            {
                return this.nwBounds;
            }
            set
            {
                this.nwBounds = value;
            }
        }

        public RectangleF NeBounds
        {
            get
            {
                return this.neBounds;
            }
            set
            {
                this.neBounds = value;
            }
        }

        public RectangleF SwBounds
        {
            get
            {
                return this.swBounds;
            }
            set
            {
                this.swBounds = value;
            }
        }

        public RectangleF SeBounds
        {
            get
            {
                return this.seBounds;
            }
            set
            {
                this.seBounds = value;
            }
        }

        private RectangleF nwBounds;
        private ArrayList nwItems = new ArrayList();
        private RectangleF neBounds;
        private ArrayList neItems = new ArrayList();
        private RectangleF swBounds;
        private ArrayList swItems = new ArrayList();
        private RectangleF seBounds;
        private ArrayList seItems = new ArrayList();
        private PartitionNode firstChild;
        private PartitionNode secondChild;
    }

    /// <summary>
    /// ArrayList.Sort is not stable, so items with equal Left keep no guaranteed order.
    /// </summary>
    private class LeftComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            RectangleF bounds = ((LayoutItem)x).Bounds;
            float left = bounds.Left;
            return left.CompareTo(((LayoutItem)y).Bounds.Left);
        }
    }

    private class TopComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            RectangleF bounds = ((LayoutItem)x).Bounds;
            float top = bounds.Top;
            return top.CompareTo(((LayoutItem)y).Bounds.Top);
        }
    }

    /// <summary>
    /// A view over a list sorted by one edge. position grows from -1 and end shrinks from Count, so
    /// unmarked items can be taken from both ends. The span between the two is what remains for the
    /// children.
    /// </summary>
    private class SortedCursor
    {
        internal SortedCursor(ArrayList items, IComparer comparer)
        {
            this.items = items;
            this.items.Sort(comparer);
            this.end = items.Count;
        }

        internal SortedCursor(ArrayList items)
        {
            this.items = items;
            this.end = items.Count;
        }

        /// <summary>
        /// Skips marked items. When it returns false, position is left at the last index, which
        /// makes the remaining span empty.
        /// </summary>
        internal bool TryAdvance()
        {
            while (this.position < this.items.Count - 1)
            {
                this.position++;
                if (!((LayoutItem)this.items[this.position]).Marked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Valid only after TryAdvance has returned true.
        /// </summary>
        internal LayoutItem GetCurrent()
        {
            return (LayoutItem)this.items[this.position];
        }

        /// <summary>
        /// Moves end down to the next unmarked item. When none is left it returns false with end at
        /// 0.
        /// </summary>
        internal bool TryRetreat()
        {
            while (this.end > 0)
            {
                this.end--;
                if (!((LayoutItem)this.items[this.end]).Marked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Valid only after TryRetreat has returned true.
        /// </summary>
        internal LayoutItem PeekLast()
        {
            return (LayoutItem)this.items[this.end];
        }

        /// <summary>
        /// Count includes the marked items, so the first half size is half of what is left after
        /// four full corners. With 21 items and a limit of 4, (21 - 16) / 2 = 2 go left and 3 go to
        /// the rest. If the corners could not all be filled, the value is negative and every
        /// remaining item goes to the rest.
        /// </summary>
        internal ArrayList SplitGroup(int limit)
        {
            ArrayList arrayList = new ArrayList();
            ArrayList rest = new ArrayList();
            int remaining = (this.items.Count - 4 * limit) / 2;
            for (int i = this.position + 1; i < this.end; i++)
            {
                LayoutItem item = (LayoutItem)this.items[i];
                if (item.Marked)
                {
                    continue;
                }
                if (remaining > 0)
                {
                    item.Side = LayoutItem.TsEnum.Left;
                    arrayList.Add(this.items[i]);
                    remaining--;
                }
                else
                {
                    item.Side = LayoutItem.TsEnum.Rest;
                    rest.Add(this.items[i]);
                }
            }
            ArrayList arrayList2 = new ArrayList();
            arrayList2.Add(arrayList);
            arrayList2.Add(rest);
            return arrayList2;
        }

        /// <summary>
        /// Keeps this cursor's order within each half. It resets Side to None so that the flags
        /// left behind do not affect a later split.
        /// </summary>
        internal ArrayList SplitByLeftSide()
        {
            ArrayList arrayList = new ArrayList();
            ArrayList rest = new ArrayList();
            for (int i = this.position + 1; i < this.end; i++)
            {
                LayoutItem item = (LayoutItem)this.items[i];
                if (item.Marked)
                {
                    continue;
                }
                if (item.Side != LayoutItem.TsEnum.Left)
                {
                    rest.Add(this.items[i]);
                }
                else
                {
                    arrayList.Add(this.items[i]);
                }
                item.Side = LayoutItem.TsEnum.None;
            }
            ArrayList arrayList2 = new ArrayList();
            arrayList2.Add(arrayList);
            arrayList2.Add(rest);
            return arrayList2;
        }

        internal void Clear()
        {
            this.items.Clear();
        }

        internal int Count()
        {
            return this.items.Count;
        }

        private int position = -1;
        private int end;
        private ArrayList items;
    }

    /// <summary>
    /// An item to be placed. Tag is either a caller payload or, after Flatten, the ArrayList of a
    /// corner group.
    /// </summary>
    internal class LayoutItem
    {
        /// <summary>
        /// Scratch flag, set by SplitGroup and read and cleared by SplitByLeftSide within one
        /// Partition call.
        /// </summary>
        internal LayoutItem.TsEnum Side
        {
            get
            {
                return this.side;
            }
            set
            {
                this.side = value;
            }
        }

        /// <summary>
        /// Set once an item is placed in a corner and never reset here, so the item is skipped by
        /// every cursor in the same pass. Flatten creates new unmarked items for the next pass.
        /// </summary>
        internal bool Marked
        {
            get
            {
                return this.marked;
            }
            set
            {
                this.marked = value;
            }
        }

        internal RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                this.bounds = value;
            }
        }

        internal object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }

        internal LayoutItem(RectangleF bounds, object tag)
        {
            this.bounds = bounds;
            this.tag = tag;
        }

        private RectangleF bounds;
        private object tag;
        private bool marked;
        private LayoutItem.TsEnum side;

        internal enum TsEnum
        {
            None = 0,
            Left = 1,
            Rest = 2
        }
    }
}
