/*
 * Builds a layered spatial index over rectangles and answers area queries against it. Build sorts
 * the input twice, by Left and by Top, and Partition repeatedly peels up to MaxNodes extreme items
 * off each of the four sides of a node. It then splits whatever remains into a low and a high
 * child. Both RectQueue instances share the same TextLine objects and coordinate through the
 * IsUsed and TLState flags. Search walks the resulting Directions tree and nested group lists,
 * pruning by bounds, and collects the leaf Child objects whose rectangles meet the query area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

internal class RectanglePartitioner
{
    /// <summary>
    /// Top node of the last Build. Search and Count start here, so Build must run before either of
    /// them.
    /// </summary>
    private Directions root;

    /// <summary>
    /// Upper bound on how many items Partition puts into each of a node's four side lists.
    /// </summary>
    private int maxNodes = 4;

    public int MaxNodes
    {
        get
        {
            return maxNodes;
        }
        set
        {
            maxNodes = value;
        }
    }

    internal void Build(ArrayList managedRects)
    {
        root = new Directions();
        // Sort and Clear work in place, so each queue needs its own copy of the list. Both
        // copies still hold the same TextLine objects.
        this.Partition(root, new RectQueue((ArrayList)managedRects.Clone(), new DirectionSorter()),
            new RectQueue((ArrayList)managedRects.Clone(), new InverseSorter()));
        // Item count of the level just built; a later pass must produce fewer groups than this or
        // the loop stops.
        int previousCount = managedRects.Count;
        // Each pass wraps every non-empty side group of the previous tree as one TextLine, whose
        // Child is that group's list, and partitions those again. The loop ends once the whole
        // tree fits in a single node without children, or once a pass no longer reduces the count.
        while (root.LowChild != null || root.HighChild != null)
        {
            managedRects = new ArrayList();
            // Each non-empty side list of every node becomes one group, so this count can only
            // fall when nodes hold several items per side.
            Collect(root, managedRects);
            if (managedRects.Count >= previousCount)
                break;
            previousCount = managedRects.Count;
            root = new Directions();
            // managedRects is not read again after this call, so only the second queue needs a
            // copy to sort and clear independently.
            this.Partition(root, new RectQueue(managedRects, new DirectionSorter()),
                new RectQueue((ArrayList)managedRects.Clone(), new InverseSorter()));
        }
    }

    /// <summary>
    /// Adds to count the leaf items under these lines, descending into Directions subtrees and
    /// group lists; a line whose Child is neither counts as one item.
    /// </summary>
    private void Count(ArrayList lines, ref int count)
    {
        foreach (TextLine line in lines)
        {
            Directions node = line.Child as Directions;
            if (node != null)
            {
                this.Count(node, ref count);
                continue;
            }
            ArrayList children = line.Child as ArrayList;
            if (children != null)
                this.Count(children, ref count);
            else
                count++;
        }
    }

    /// <summary>
    /// Accumulates into the caller's count rather than resetting it, visiting the four side lists
    /// and then both children.
    /// </summary>
    internal void Count(Directions node, ref int count)
    {
        this.Count(node.LeftList, ref count);
        this.Count(node.BottomList, ref count);
        this.Count(node.RightList, ref count);
        this.Count(node.TopList, ref count);
        if (node.LowChild != null)
            this.Count(node.LowChild, ref count);
        if (node.HighChild != null)
            this.Count(node.HighChild, ref count);
    }

    /// <summary>
    /// Appends matches to result without clearing it first.
    /// </summary>
    internal void Search(RectangleF area, ArrayList result)
    {
        this.Search(root, area, result);
    }

    private void Search(RectangleF area, ArrayList result, ArrayList lines, RectangleF edge)
    {
        RectangleF intersected = RectangleF.Intersect(edge, area);
        // RectangleF.Intersect returns an empty rectangle when there is no overlap, and rectangles
        // that only touch give zero width or height, which IsEmpty also treats as a miss.
        if (intersected.IsEmpty)
            return;

        foreach (TextLine tr in lines)
        {
            RectangleF hit = RectangleF.Intersect(tr.Rect, area);
            if (hit.IsEmpty)
                continue;
            Directions node = tr.Child as Directions;
            if (node != null)
            {
                this.Search(node, area, result);
                continue;
            }
            // A list Child is a group made by Collect in Build, and its Rect is the group's
            // bounds, so it is passed on as the next pruning edge.
            ArrayList children = tr.Child as ArrayList;
            if (children != null)
                this.Search(area, result, children, tr.Rect);
            else
                result.Add(tr.Child);
        }
    }

    private void Search(Directions node, RectangleF area, ArrayList result)
    {
        this.Search(area, result, node.LeftList, node.LeftBounds);
        this.Search(area, result, node.BottomList, node.BottomBounds);
        this.Search(area, result, node.RightList, node.RightBounds);
        this.Search(area, result, node.TopList, node.TopBounds);
        if (node.LowChild != null)
            this.Search(node.LowChild, area, result);
        if (node.HighChild != null)
            this.Search(node.HighChild, area, result);
    }

    /// <summary>
    /// Groups without items are not carried into the next level.
    /// </summary>
    private static void Collect(Directions node, ArrayList lines)
    {
        // Groups are added in the order left, bottom, right, top, then the low subtree and then
        // the high subtree.
        if (node.LeftList.Count > 0)
            lines.Add(new TextLine(node.LeftBounds, node.LeftList));
        if (node.BottomList.Count > 0)
            lines.Add(new TextLine(node.BottomBounds, node.BottomList));
        if (node.RightList.Count > 0)
            lines.Add(new TextLine(node.RightBounds, node.RightList));
        if (node.TopList.Count > 0)
            lines.Add(new TextLine(node.TopBounds, node.TopList));
        if (node.LowChild != null)
            Collect(node.LowChild, lines);
        if (node.HighChild != null)
            Collect(node.HighChild, lines);
    }

    /// <summary>
    /// Returns the union of all item rectangles in the list, or RectangleF.Empty for an empty list.
    /// </summary>
    private static RectangleF GetMaxRect(ArrayList list)
    {
        float left = 0f;
        float top = 0f;
        float right = 0f;
        float bottom = 0f;
        if (list.Count == 0)
            return RectangleF.Empty;
        // Seeding with the first rectangle keeps the zero initial values from entering the Min and
        // Max results.
        RectangleF rect = ((TextLine)(list[0])).Rect;
        left = rect.Left;
        top = rect.Top;
        right = rect.Right;
        bottom = rect.Bottom;
        for (int i = 1; i < list.Count; i++)
        {
            rect = ((TextLine)(list[i])).Rect;
            left = Math.Min(left, rect.Left);
            top = Math.Min(top, rect.Top);
            right = Math.Max(right, rect.Right);
            bottom = Math.Max(bottom, rect.Bottom);
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// Both queues hold the same set of items, one sorted by Left and one by Top, and each item
    /// taken is flagged IsUsed so the other queue skips it.
    /// </summary>
    private void Partition(Directions node, RectQueue byLeft, RectQueue byTop)
    {
        // Example: 40 items with MaxNodes 4 gives min(4, ceil(10)) = 4, while 5 items give
        // ceil(1.25) = 2.
        int limit = Math.Min(maxNodes, (int)Math.Ceiling((double)(byLeft.Count / 4f)));

        while (node.LeftList.Count < limit && byLeft.MoveNext())
        {
            TextLine line = byLeft.Current;
            line.IsUsed = true;
            node.LeftList.Add(line);
        }
        node.LeftBounds = GetMaxRect(node.LeftList);

        // Bottom takes the items with the largest Top, walking the Top-sorted queue from its end.
        while (node.BottomList.Count < limit && byTop.MovePrevious())
        {
            TextLine line = byTop.Previous;
            line.IsUsed = true;
            node.BottomList.Add(line);
        }
        node.BottomBounds = GetMaxRect(node.BottomList);

        // Right walks the Left-sorted queue from its end, which holds the largest Left values.
        while (node.RightList.Count < limit && byLeft.MovePrevious())
        {
            TextLine line = byLeft.Previous;
            line.IsUsed = true;
            node.RightList.Add(line);
        }
        node.RightBounds = GetMaxRect(node.RightList);

        while (node.TopList.Count < limit && byTop.MoveNext())
        {
            TextLine line = byTop.Current;
            line.IsUsed = true;
            node.TopList.Add(line);
        }
        node.TopBounds = GetMaxRect(node.TopList);

        // ToNext must run first, because it tags each remaining item Left or Rest and ToPrevious
        // reads those tags to split the Top-sorted queue the same way.
        ArrayList halves = byLeft.ToNext(limit);
        ArrayList groups = byTop.ToPrevious();
        // Clear empties the lists behind both queues, so it can only run after both splits have
        // copied the remaining items out.
        byLeft.Clear();
        byTop.Clear();

        // Each half is already in Left order and each group in Top order, so the children use the
        // constructor that does not sort.
        if (((ArrayList)halves[0]).Count > 0)
        {
            node.LowChild = new Directions();
            this.Partition(node.LowChild, new RectQueue((ArrayList)halves[0]),
                new RectQueue((ArrayList)groups[0]));
        }
        if (((ArrayList)halves[1]).Count > 0)
        {
            node.HighChild = new Directions();
            this.Partition(node.HighChild, new RectQueue((ArrayList)halves[1]),
                new RectQueue((ArrayList)groups[1]));
        }
    }

    /// <summary>
    /// One tree node: four side groups with their bounding rectangles, plus optional children that
    /// hold the items left after the sides were filled.
    /// </summary>
    internal class Directions
    {
        private RectangleF leftBounds;

        private RectangleF bottomBounds;

        private RectangleF rightBounds;

        private RectangleF topBounds;

        private Directions lowChild;

        private Directions highChild;

        private ArrayList leftList = new ArrayList();

        private ArrayList bottomList = new ArrayList();

        private ArrayList rightList = new ArrayList();

        private ArrayList topList = new ArrayList();

        internal ArrayList LeftList
        {
            get
            {
                return this.leftList;
            }
            set
            {
                this.leftList = value;
            }
        }

        internal ArrayList BottomList
        {
            get
            {
                return this.bottomList;
            }
            set
            {
                this.bottomList = value;
            }
        }

        internal ArrayList RightList
        {
            get
            {
                return this.rightList;
            }
            set
            {
                this.rightList = value;
            }
        }

        internal ArrayList TopList
        {
            get
            {
                return this.topList;
            }
            set
            {
                this.topList = value;
            }
        }

        internal Directions LowChild
        {
            get
            {
                return this.lowChild;
            }
            set
            {
                this.lowChild = value;
            }
        }

        internal Directions HighChild
        {
            get
            {
                return this.highChild;
            }
            set
            {
                this.highChild = value;
            }
        }

        public RectangleF LeftBounds
        {
            get
            {
                return this.leftBounds;
            }
            set
            {
                this.leftBounds = value;
            }
        }

        public RectangleF BottomBounds
        {
            get
            {
                return this.bottomBounds;
            }
            set
            {
                this.bottomBounds = value;
            }
        }

        public RectangleF RightBounds
        {
            get
            {
                return this.rightBounds;
            }
            set
            {
                this.rightBounds = value;
            }
        }

        public RectangleF TopBounds
        {
            get
            {
                return this.topBounds;
            }
            set
            {
                this.topBounds = value;
            }
        }
    }

    /// <summary>
    /// Orders TextLine items by the Left edge of Rect.
    /// </summary>
    private class DirectionSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            return (((TextLine)x).Rect).Left.CompareTo(
                (((TextLine)y).Rect).Left);
        }
    }

    /// <summary>
    /// Orders TextLine items by the Top edge of Rect.
    /// </summary>
    private class InverseSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            return (((TextLine)x).Rect).Top.CompareTo(
                (((TextLine)y).Rect).Top);
        }
    }

    /// <summary>
    /// A two-ended cursor over a list, with a front cursor and a back cursor, each skipping items
    /// that are already flagged IsUsed.
    /// </summary>
    private class RectQueue
    {
        private ArrayList rectList;

        private int backIdx;

        /// <summary>
        /// Starts before the first element, so the first MoveNext examines index 0.
        /// </summary>
        private int idx = -1;

        public RectQueue(ArrayList rectList, IComparer comparer)
        {
            this.rectList = rectList;
            this.rectList.Sort(comparer);
            this.backIdx = rectList.Count;
        }

        /// <summary>
        /// Keeps the given order, which the caller must already have sorted.
        /// </summary>
        public RectQueue(ArrayList rectList)
        {
            this.rectList = rectList;
            this.backIdx = rectList.Count;
        }

        /// <summary>
        /// Advances the front cursor to the next unused item and returns false once the end is
        /// reached.
        /// </summary>
        public bool MoveNext()
        {
            bool b = false;
            while (idx < rectList.Count - 1)
            {
                idx++;
                if (!((TextLine)rectList[idx]).IsUsed)
                {
                    b = true;
                    break;
                }
            }
            return b;
        }

        /// <summary>
        /// Valid only after a MoveNext call that returned true.
        /// </summary>
        public TextLine Current
        {
            get
            {
                return (TextLine)rectList[idx];
            }
        }

        /// <summary>
        /// Moves the back cursor toward the front to the next unused item and returns false once
        /// index 0 has been passed.
        /// </summary>
        public bool MovePrevious()
        {
            bool b = false;
            while (backIdx > 0)
            {
                backIdx--;
                if (!((TextLine)rectList[backIdx]).IsUsed)
                {
                    b = true;
                    break;
                }
            }
            return b;
        }

        public TextLine Previous
        {
            get
            {
                return (TextLine)rectList[backIdx];
            }
        }

        /// <summary>
        /// Splits the unused items between the two cursors into a low part and a rest part, in this
        /// queue's order. All unused items lie there, since the ones outside the cursors were taken
        /// or skipped as used.
        /// </summary>
        public ArrayList ToNext(int wordNum)
        {
            ArrayList left = new ArrayList();
            ArrayList next = new ArrayList();
            // Example: 40 items and a limit of 4 leave 24 unused, giving (40 - 16) / 2 = 12 low
            // items and 12 rest items. If the sides could not be filled, this value is zero or
            // less and every remaining item goes to rest.
            int leftNum = (rectList.Count - 4 * wordNum) / 2;
            int idx = this.idx + 1;
            while (idx < backIdx)
            {
                TextLine line = (TextLine)rectList[idx];
                if (!line.IsUsed)
                {
                    if (leftNum > 0)
                    {
                        line.TLState = TextLine.TsEnum.Left;
                        left.Add(rectList[idx]);
                        leftNum--;
                    }
                    else
                    {
                        line.TLState = TextLine.TsEnum.Rest;
                        next.Add(rectList[idx]);
                    }
                }
                idx++;
            }
            ArrayList l = new ArrayList();
            l.Add(left);
            l.Add(next);
            return l;
        }

        /// <summary>
        /// Splits this queue's unused items by the tags that ToNext on the other queue has set on
        /// the same objects.
        /// </summary>
        public ArrayList ToPrevious()
        {
            ArrayList left = new ArrayList();
            ArrayList next = new ArrayList();
            int idx = this.idx + 1;
            while (idx < backIdx)
            {
                TextLine line = (TextLine)rectList[idx];
                if (!line.IsUsed)
                {
                    if (line.TLState == TextLine.TsEnum.Left)
                        left.Add(rectList[idx]);
                    else
                        next.Add(rectList[idx]);
                    // Resetting the tag leaves no stale state for a later split of the same item.
                    line.TLState = TextLine.TsEnum.None;
                }
                idx++;
            }
            ArrayList l = new ArrayList();
            l.Add(left);
            l.Add(next);
            return l;
        }

        /// <summary>
        /// Empties the underlying list itself, not a copy, so anyone holding that list sees it
        /// cleared.
        /// </summary>
        public void Clear()
        {
            rectList.Clear();
        }

        public int Count
        {
            get
            {
                return rectList.Count;
            }
        }
    }

    /// <summary>
    /// One indexed entry: a rectangle plus a payload, along with the flags that the partitioning
    /// uses.
    /// </summary>
    internal class TextLine
    {
        private RectangleF sRect;

        /// <summary>
        /// Either the caller's leaf object or, from Collect, an ArrayList of TextLine items that
        /// Search and Count descend into.
        /// </summary>
        private object child;

        /// <summary>
        /// Set once an item is placed in a side list, after which both queues skip it.
        /// </summary>
        private bool used;

        private TsEnum ts;

        internal TsEnum TLState
        {
            get
            {
                return this.ts;
            }
            set
            {
                this.ts = value;
            }
        }

        internal bool IsUsed
        {
            get
            {
                return this.used;
            }
            set
            {
                this.used = value;
            }
        }

        internal RectangleF Rect
        {
            get
            {
                return this.sRect;
            }
            set
            {
                this.sRect = value;
            }
        }

        internal object Child
        {
            get
            {
                return this.child;
            }
            set
            {
                this.child = value;
            }
        }

        internal TextLine(RectangleF rect, object child)
        {
            this.sRect = rect;
            this.child = child;
        }

        /// <summary>
        /// Left and Rest carry the ToNext split decision over to ToPrevious, and None means
        /// untagged.
        /// </summary>
        internal enum TsEnum { None, Left, Rest }
    }
}
