/*
 * Builds a fixed spatial index over rectangles that carry objects and answers which objects
 * overlap a query rectangle. Partition sorts the LayoutItems twice through ItemCursor, and Build
 * fills each PartitionNode with four small groups taken from the ends of those orders, splits what
 * is left in two and recurses. Both sorted lists hold the same LayoutItem objects, since
 * ArrayList.Clone is shallow, so the Flagged mark set when one list takes an item makes the other
 * list skip it. Partition then wraps each group as a new item and rebuilds over those until the
 * count stops falling or the root has no children. Query descends through these layers and prunes
 * by group bounds.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RectanglePartitioner
{
    /// <summary>
    /// Build reads this when it sizes each node's groups, so a change only affects later Partition
    /// calls.
    /// </summary>
    private int nodeCapacity = 4; //每个节点在每个方向上最多存放的元素个数
    private RectanglePartitioner.PartitionNode root;//根元素

    #region Method

    public int GetNodeCapacity()
    {
        return nodeCapacity;
    }

    public void SetNodeCapacity(int capacity)
    {
        // The value is stored as given with no range check.
        nodeCapacity = capacity;
    }

    /// <summary>
    /// Build sorts and empties the lists it works on, so each order gets its own copy of the list
    /// passed in, which stays as it is.
    /// </summary>
    internal void Partition(ArrayList items)
    {
        // A new root replaces any earlier tree, so every call rebuilds from scratch.
        root = new PartitionNode();
        this.Build(root, new ItemCursor((ArrayList)items.Clone(), new LeftComparer()), new ItemCursor((ArrayList)items.Clone(), new TopComparer()));
        int previousCount = items.Count;

        // Each round wraps every non-empty group as one LayoutItem whose Tag is that group's list
        // and rebuilds over them. This repeats until everything fits in a single root with no
        // children, or until a round no longer reduces the count, giving the layered structure
        // that Query walks down through.
        while (root.Left() != null || root.Right() != null)
        {
            items = new ArrayList();
            //获取已经整理好的树的 节点
            CollectLeaves(root, items);
            // If wrapping gives at least as many groups as the round before had items, another
            // round cannot shrink the input, so the loop stops with a root that still has
            // children.
            if (items.Count >= previousCount)
                break;
            previousCount = items.Count;
            root = new PartitionNode();
            // The new list can serve directly as the left-ordered copy because nothing else holds
            // it, and Build empties it when it finishes.
            this.Build(root, new ItemCursor(items, new LeftComparer()), new ItemCursor((ArrayList)items.Clone(), new TopComparer()));
        }
    }

    #region 统计元素个数
    /// <summary>
    /// Walks down through the wrapped layers: a Tag that is a PartitionNode or an ArrayList is
    /// opened, and any other Tag counts as one object. A caller's own tag of either type would
    /// therefore be opened rather than counted.
    /// </summary>
    private void CountNodes(ArrayList items, ref int count)//统计集合中的元素个数
    {
        foreach (LayoutItem obj in items)
        {
            PartitionNode pn = obj.Tag() as PartitionNode;
            if (pn != null)
            {
                this.CountNodes(pn, ref count);
                continue;
            }
            ArrayList list = obj.Tag() as ArrayList;
            if (list != null)
            {
                this.CountNodes(list, ref count);
                continue;
            }
            count += 1;
        }
    }
    internal void CountNodes(PartitionNode node, ref int count)//统计节点及其子树中的元素个数
    {
        // Adds the totals of the node's four groups and then of both subtrees.
        this.CountNodes(node.Items(), ref count);
        this.CountNodes(node.SortedByTop(), ref count);
        this.CountNodes(node.Horizontals(), ref count);
        this.CountNodes(node.Verticals(), ref count);
        if (node.Left() != null)
        {
            this.CountNodes(node.Left(), ref count);
        }
        if (node.Right() != null)
        {
            this.CountNodes(node.Right(), ref count);
        }
    }
    #endregion

    #region 查询
    /// <summary>
    /// Results are appended to the caller's list without clearing it, in depth-first order.
    /// Partition must run first, because with root still null the first member access in Search
    /// throws.
    /// </summary>
    internal void Query(RectangleF area, ArrayList result)//获得与矩形区域相交的对象
    {
        this.Search(root, area, result);
    }

    private void SearchList(RectangleF area, ArrayList result, ArrayList items, RectangleF bounds)
    {
        // Checks the whole group first. RectangleF.IsEmpty is true when width or height is zero or
        // less, so an area that only touches an edge counts as a miss, and an empty group, whose
        // bounds are Empty, is skipped.
        RectangleF rectangleF = RectangleF.Intersect(bounds, area);
        if (rectangleF.IsEmpty)
        {
            return;
        }

        foreach (LayoutItem item in items)
        {
            // The same test applies to each item, so a zero-width or zero-height item rectangle is
            // never reported.
            if (RectangleF.Intersect(item.GetRect(), area).IsEmpty)
            {
                continue;
            }
            PartitionNode node = item.Tag() as PartitionNode;
            if (node != null)
            {
                this.Search(node, area, result);
                continue;
            }
            ArrayList list = item.Tag() as ArrayList;
            if (list != null)
            {
                // A nested group gets the item's rectangle as its bounds, which is the union
                // CollectLeaves stored for that list.
                this.SearchList(area, result, list, item.GetRect());
            }
            else
            {
                // A leaf adds the caller's own object, not its LayoutItem wrapper.
                result.Add(item.Tag());
            }
        }
    }
    //在节点及其子树中查找与区域相交的对象
    private void Search(PartitionNode node, RectangleF area, ArrayList result)
    {
        // Each list is paired with the bounds Build computed from it. The children are always
        // visited, because a node keeps no bounds for its whole subtree.
        this.SearchList(area, result, node.Items(), node.Bounds());
        this.SearchList(area, result, node.SortedByTop(), node.SortedByTopBounds());
        this.SearchList(area, result, node.Horizontals(), node.Clip());
        this.SearchList(area, result, node.Verticals(), node.VerticalsBounds());
        if (node.Left() != null)
        {
            this.Search(node.Left(), area, result);
        }
        if (node.Right() != null)
        {
            this.Search(node.Right(), area, result);
        }
    }

    /// <summary>
    /// Wraps each non-empty group of the tree as one item for the next layer. Groups with no
    /// items are left out.
    /// </summary>
    private static void CollectLeaves(PartitionNode node, ArrayList result)//遍历树
    {
        RectangleF rectangleF = node.Bounds();
        if (node.Items().Count > 0)
        {
            // The Tag is the node's own list, so the next layer shares it; Build only clears its
            // cursor lists and never these.
            result.Add(new LayoutItem(node.Bounds(), node.Items()));
        }
        rectangleF = node.SortedByTopBounds();
        if (node.SortedByTop().Count > 0)
        {
            result.Add(new LayoutItem(node.SortedByTopBounds(), node.SortedByTop()));
        }
        rectangleF = node.Clip();
        if (node.Horizontals().Count > 0)
        {
            result.Add(new LayoutItem(node.Clip(), node.Horizontals()));
        }
        rectangleF = node.VerticalsBounds();
        if (node.Verticals().Count > 0)
        {
            result.Add(new LayoutItem(node.VerticalsBounds(), node.Verticals()));
        }
        if (node.Left() != null)
        {
            CollectLeaves(node.Left(), result);
        }
        if (node.Right() != null)
        {
            CollectLeaves(node.Right(), result);
        }
    }
    #endregion


    #region 计算区域
    /// <summary>
    /// Returns the union of all item rectangles, or Empty for an empty list. For example,
    /// (L0,T0,R10,B10) and (L5,T-2,R8,B1) give FromLTRB(0,-2,10,10), which is 10 wide and 12 high.
    /// </summary>
    private static RectangleF ComputeBounds(ArrayList items)//计算区域大小
    {
        if (items.Count == 0)
        {
            return RectangleF.Empty;
        }

        LayoutItem first = (LayoutItem)items[0];
        float x = first.GetRect().Left;
        float y = first.GetRect().Top;
        float r = first.GetRect().Right;
        float b = first.GetRect().Bottom;

        for (int i = 1; i < items.Count; i++)
        {
            LayoutItem rectangleWithObject = (LayoutItem)items[i];
            x = Math.Min(x, rectangleWithObject.GetRect().Left);
            y = Math.Min(y, rectangleWithObject.GetRect().Top);
            r = Math.Max(r, rectangleWithObject.GetRect().Right);
            b = Math.Max(b, rectangleWithObject.GetRect().Bottom);
        }
        return RectangleF.FromLTRB(x, y, r, b);
    }


    #endregion
    #endregion

    #region 构建树
    private void Build(PartitionNode node, ItemCursor byLeft, ItemCursor byTop)
    {
        // Group size is the capacity, capped at a quarter of the items, rounded up. With 100 items
        // and capacity 4, num is min(4, 25) = 4. With 9 items it is min(4, ceil(2.25)) = 3, and
        // the groups then take 3, 3, 3 and 0, because only 9 items exist.
        int num = Math.Min(nodeCapacity, (int)Math.Ceiling((double)(byLeft.Size() / 4f)));
        LayoutItem item;
        // Takes the unflagged items with the smallest Left.
        while (node.Items().Count < num && byLeft.MoveNext())
        {
            item = byLeft.GetCurrent();
            item.SetFlagged(true);
            node.Items().Add(item);
        }
        node.SetBounds(ComputeBounds(node.Items()));
        // Takes the items with the largest Top, from the back of the top order.
        while (node.SortedByTop().Count < num && byTop.MovePrevious())
        {
            item = byTop.GetPrevious();
            item.SetFlagged(true);
            node.SortedByTop().Add(item);
        }
        node.SetSortedByTopBounds(ComputeBounds(node.SortedByTop()));
        // Takes the items with the largest Left, from the back of the left order.
        while (node.Horizontals().Count < num && byLeft.MovePrevious())
        {
            item = byLeft.GetPrevious();
            item.SetFlagged(true);
            node.Horizontals().Add(item);
        }
        node.SetClip(ComputeBounds(node.Horizontals()));
        // Takes the items with the smallest Top; all four loops share flags, so no item lands in
        // two groups.
        while (node.Verticals().Count < num && byTop.MoveNext())
        {
            item = byTop.GetCurrent();
            item.SetFlagged(true);
            node.Verticals().Add(item);
        }
        node.SetVerticalsBounds(ComputeBounds(node.Verticals()));
        // With 100 items and num 4, 16 are grouped and the 84 left are split 42 Left and 42 Rest
        // in left order.
        ArrayList arrayList = byLeft.SplitByCount(num);
        // This has to follow SplitByCount because it reads the Kind marks that call set. Both
        // cursors hold the same unflagged items, so each side gets the same members, only in top
        // order.
        ArrayList arrayList2 = byTop.SplitLeft();
        // These are the cursor lists, not node lists; the children get new lists from the two
        // splits.
        byLeft.Clear();
        byTop.Clear();
        // A child is made only for a non-empty side, so leaf nodes keep null children.
        if (((ArrayList)arrayList[0]).Count > 0)
        {
            node.SetLeft(new PartitionNode());
            this.Build(node.Left(), new ItemCursor((ArrayList)arrayList[0]), new ItemCursor((ArrayList)arrayList2[0]));
        }
        if (((ArrayList)arrayList[1]).Count > 0)
        {
            node.SetRight(new PartitionNode());
            this.Build(node.Right(), new ItemCursor((ArrayList)arrayList[1]), new ItemCursor((ArrayList)arrayList2[1]));
        }
    }
    #endregion



    //---------------------------------------------其它的类-----------------------------------------------

    internal class PartitionNode
    {
        /// <summary>
        /// Each rectangle is the union of one list below as Build sets it: bounds for items,
        /// sortedByTopBounds for sortedByTop, clip for horizontals and verticalsBounds for
        /// verticals. A rectangle is Empty when its list is empty.
        /// </summary>
        private RectangleF bounds;
        private RectangleF sortedByTopBounds;
        private RectangleF clip;
        private RectangleF verticalsBounds;

        //左子节点
        private PartitionNode left;

        //右子节点
        private PartitionNode right;

        /// <summary>
        /// The lists hold LayoutItems; in later layers each Tag is a list from the layer below.
        /// </summary>
        private System.Collections.ArrayList items = new System.Collections.ArrayList();
        private System.Collections.ArrayList sortedByTop = new System.Collections.ArrayList();
        private System.Collections.ArrayList horizontals = new System.Collections.ArrayList();
        private System.Collections.ArrayList verticals = new System.Collections.ArrayList();



        #region Method
        internal ArrayList Items()
        {
            return items;
        }
        internal void SetItems(ArrayList value)
        {
            items = value;
        }
        internal ArrayList SortedByTop()
        {
            return sortedByTop;
        }
        internal void SetSortedByTop(ArrayList value)
        {
            sortedByTop = value;
        }
        internal ArrayList Horizontals()
        {
            return horizontals;
        }
        internal void SetHorizontals(ArrayList value)
        {
            horizontals = value;
        }
        internal ArrayList Verticals()
        {
            return verticals;
        }
        internal void SetVerticals(ArrayList value)
        {
            verticals = value;
        }

        internal PartitionNode Left()
        {
            return left;
        }

        internal void SetLeft(PartitionNode value)
        {
            left = value;
        }

        internal PartitionNode Right()
        {
            return right;
        }

        internal void SetRight(PartitionNode value)
        {
            right = value;
        }


        public RectangleF Bounds()
        {
            return bounds;
        }
        public void SetBounds(RectangleF value)
        {
            bounds = value;
        }

        public RectangleF SortedByTopBounds()
        {
            return sortedByTopBounds;
        }

        public void SetSortedByTopBounds(RectangleF value)
        {
            sortedByTopBounds = value;
        }
        public RectangleF Clip()
        {
            return clip;
        }

        public void SetClip(RectangleF value)
        {
            clip = value;
        }

        public RectangleF VerticalsBounds()
        {
            return verticalsBounds;
        }

        public void SetVerticalsBounds(RectangleF value)
        {
            verticalsBounds = value;
        }

        #endregion
    }

    /// <summary>
    /// Sorts ascending by left edge; ArrayList.Sort is not stable, so ties keep no set order.
    /// </summary>
    private class LeftComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((LayoutItem)x).GetRect().Left.CompareTo(((LayoutItem)y).GetRect().Left);
        }
    }

    /// <summary>
    /// Sorts ascending by top edge, the second order Build draws from.
    /// </summary>
    private class TopComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((LayoutItem)x).GetRect().Top.CompareTo(((LayoutItem)y).GetRect().Top);
        }
    }

    /// <summary>
    /// Two indexes close in from the ends of one list, and the items not yet visited lie between
    /// head+1 and tail-1.
    /// </summary>
    private class ItemCursor
    {
        private ArrayList items;

        /// <summary>
        /// Minus one means nothing has been taken from the front yet.
        /// </summary>
        private int head = -1;

        private int tail;

        /// <summary>
        /// Sorts the passed list in place, which is why Partition hands over copies.
        /// </summary>
        internal ItemCursor(ArrayList list, IComparer comparer)
        {
            items = list;
            items.Sort(comparer);
            tail = list.Count;
        }

        /// <summary>
        /// Does not sort, because the split lists already keep their parent's order.
        /// </summary>
        internal ItemCursor(ArrayList list)
        {
            items = list;
            tail = list.Count;
        }

        /// <summary>
        /// Skips flagged items. It returns false once head reaches the last index, and head then
        /// stays there.
        /// </summary>
        internal bool MoveNext()
        {
            bool result = false;
            while (!result && head < items.Count - 1)
            {
                head++;
                if (!((LayoutItem)items[head]).Flagged())
                {
                    result = true;
                }
            }
            return result;
        }

        internal LayoutItem GetCurrent()
        {
            return (LayoutItem)items[head];
        }

        /// <summary>
        /// Mirrors MoveNext from the back and stops with tail at 0.
        /// </summary>
        internal bool MovePrevious()
        {
            bool result = false;
            while (!result && tail > 0)
            {
                tail--;
                if (!((LayoutItem)items[tail]).Flagged())
                {
                    result = true;
                }
            }
            return result;
        }

        internal LayoutItem GetPrevious()
        {
            return (LayoutItem)items[tail];
        }

        internal ArrayList SplitByCount(int count)
        {
            ArrayList arrayList = new ArrayList();
            ArrayList arrayList2 = new ArrayList();
            // Count here is the whole list, grouped items included. With 5 items and count 2 the
            // result is (5-8)/2 = -1, so every remaining item goes to Rest.
            int num = (items.Count - 4 * count) / 2;
            LayoutItem item;
            for (int i = head + 1; i < tail; i++)
            {
                item = (LayoutItem)items[i];
                if (item.Flagged())
                {
                    continue;
                }
                if (num > 0)
                {
                    item.SetKind(LayoutItem.TsEnum.Left);
                    arrayList.Add(items[i]);
                    num--;
                }
                else
                {
                    item.SetKind(LayoutItem.TsEnum.Rest);
                    arrayList2.Add(items[i]);
                }
            }
            return new ArrayList { arrayList, arrayList2 };
        }

        internal ArrayList SplitLeft()
        {
            LayoutItem item = null;
            ArrayList arrayList = new ArrayList();
            ArrayList arrayList2 = new ArrayList();
            for (int i = head + 1; i < tail; i++)
            {
                item = (LayoutItem)items[i];
                if (item.Flagged())
                {
                    continue;
                }
                if (item.Kind() != LayoutItem.TsEnum.Left)
                {
                    arrayList2.Add(items[i]);
                }
                else
                {
                    arrayList.Add(items[i]);
                }
                // Resetting Kind lets the child's own SplitByCount start from a clean state.
                item.SetKind(LayoutItem.TsEnum.None);
            }
            return new ArrayList { arrayList, arrayList2 };
        }

        internal void Clear()
        {
            items.Clear();
        }

        internal int Size()
        {
            return items.Count;
        }
    }//内部类

    /// <summary>
    /// 存储矩形区域及其关联的对象
    /// </summary>
    internal class LayoutItem
    {

        /// <summary>
        /// Left and Rest are set only between SplitByCount and SplitLeft in one Build call;
        /// SplitLeft resets Kind to None at the end of that call.
        /// </summary>
        internal enum TsEnum
        {
            None,
            Left,
            Rest
        }
        //矩形区域
        private RectangleF rect;

        //关联的对象
        private object tag;

        //是否已被分配到节点(若为true，则表示已分配)
        private bool flagged;

        //划分时所属的一侧
        private TsEnum kind;

        //以下为 各 数值的 get 与set方法
        internal TsEnum Kind()
        {
            return kind;
        }

        internal void SetKind(TsEnum value)
        {
            kind = value;
        }

        internal bool Flagged()
        {
            return flagged;
        }

        internal void SetFlagged(bool value)
        {
            flagged = value;
        }

        internal RectangleF GetRect()
        {
            return rect;
        }

        internal void SetRect(RectangleF value)
        {
            rect = value;
        }

        internal object Tag()
        {
            return tag;
        }

        internal void SetTag(object value)
        {
            tag = value;
        }

        /// <summary>
        /// New items start unflagged with Kind None, which both cursors and the splits require.
        /// </summary>
        internal LayoutItem(RectangleF rect, object tag)
        {
            this.rect = rect;
            this.tag = tag;
        }
    }//内部类
}//类
