/// <summary>
/// Builds a tree of bounding rectangles over RegionItem objects and finds which payloads lie inside
/// a given rectangle. BuildTree sorts two copies of the input, one by Left and one by Top, and
/// calls BuildNode. BuildNode takes up to four groups of items from the ends of those two orders,
/// splits what remains into two halves, and recurses into FirstChild and SecondChild. The Marked
/// and Side flags on the shared RegionItem objects carry each decision from one sorted cursor to
/// the other. CollectRegions must run after BuildTree: it walks the groups whose bounds meet the
/// query area and adds each leaf's Data to the caller's list.
/// </summary>
class RegionPartitioner
{
    public RegionPartitioner()
    {
    }

    /// <summary>
    /// Set by BuildTree and replaced on each rebuild pass. It is null until BuildTree runs, so
    /// calling CollectRegions before that would dereference null.
    /// </summary>
    private QuadNode root;

    private int nodeCapacity = 4;

    /// <summary>
    /// Caps the size of each of a node's four groups. BuildNode uses the smaller of this value and
    /// a quarter of its items, rounded up.
    /// </summary>
    public int NodeCapacity
    {
       get { return nodeCapacity; }
       set { nodeCapacity = value; }
    }

    /// <summary>
    /// Builds the tree over items, whose Data values are the payloads CollectRegions returns. Items
    /// placed into groups are left with Marked set.
    /// </summary>
    internal void BuildTree(System.Collections.ArrayList items)
    {
       root = new QuadNode();
       // The same items go into two cursors, one sorted by Left and one by Top. Each cursor gets
       // its own copy of the list, because sorting and clearing work in place and the caller's
       // list stays as it is. The RegionItem objects are shared, so setting Marked through one
       // cursor hides the item from the other.
       BuildNode(root, new ItemCursor((System.Collections.ArrayList)(items.Clone()), new LeftComparer()), new ItemCursor((System.Collections.ArrayList)(items.Clone()), new TopComparer()));
       // Each later pass must shrink the entry count; otherwise the loop stops and keeps the tree
       // from the pass before. With 40 items and capacity 4, the first pass gives a root with four
       // groups of 4 and two children with four groups of 3 each, so 12 entries. The second pass
       // packs those into four groups of 3 with no children, and the loop ends.
       int previousCount = items.Count;
       // The nodes built here hold at most four groups each, so a tree with children is flattened
       // into one entry per non-empty group and built again over those entries. This repeats until
       // a single childless root is left, or until a pass no longer reduces the count. The groups
       // then point down, through nested lists or nodes, to the original items.
       while (root.FirstChild != null || root.SecondChild != null)
       {
          items = new System.Collections.ArrayList();
          GatherEntries(root, items);
          if (items.Count >= previousCount)
             break;
          previousCount = items.Count;
          root = new QuadNode();
          // The fresh entry list is sorted and later cleared in place, which does no harm because
          // a new list is gathered on the next pass. Only the Top cursor needs a copy so that the
          // two orders don't share one list.
          BuildNode(root, new ItemCursor(items, new LeftComparer()), new ItemCursor((System.Collections.ArrayList)(items.Clone()), new TopComparer()));
       }
    }

    /// <summary>
    /// Adds one to count for each leaf item beneath items, descending into nested group lists and
    /// nodes. The caller's starting value is kept and added to.
    /// </summary>
    private void NumberItems(System.Collections.ArrayList items, ref int count)
    {
       foreach (RegionItem item in items)
       {
          QuadNode node = item.Data as QuadNode;
          if (node != null)
          {
             NumberTree(node, ref count);
             continue;
          }
          System.Collections.ArrayList nested = item.Data as System.Collections.ArrayList;
          if (nested != null)
             NumberItems(nested, ref count);
          else
             count++;
       }
    }

    /// <summary>
    /// Visits the four groups and then both children, so count rises by the number of leaf payloads
    /// in the subtree.
    /// </summary>
    internal void NumberTree(QuadNode node, ref int count)
    {
       NumberItems(node.TopLeftItems, ref count);
       NumberItems(node.TopRightItems, ref count);
       NumberItems(node.BottomLeftItems, ref count);
       NumberItems(node.BottomRightItems, ref count);
       if (node.FirstChild != null)
          NumberTree(node.FirstChild, ref count);
       if (node.SecondChild != null)
          NumberTree(node.SecondChild, ref count);
    }

    /// <summary>
    /// Appends to found the Data of each leaf whose bounds overlap area; found is not cleared
    /// first.
    /// </summary>
    internal void CollectRegions(System.Drawing.RectangleF area, System.Collections.ArrayList found)
    {
       SearchNode(root, area, found);
    }

    /// <summary>
    /// Skips the whole group when its bounds miss area, then tests each item's own bounds.
    /// Intersect must give a rectangle with positive width and height, so rectangles that only
    /// share an edge count as missing.
    /// </summary>
    private void SearchItems(System.Drawing.RectangleF area, System.Collections.ArrayList found, System.Collections.ArrayList items, System.Drawing.RectangleF itemsBounds)
    {
       System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(itemsBounds, area);
       if (overlap.IsEmpty)
          return;
       foreach (RegionItem item in items)
       {
          System.Drawing.RectangleF itemOverlap = System.Drawing.RectangleF.Intersect(item.Bounds, area);
          if (itemOverlap.IsEmpty)
             continue;
          // Data decides the case: a QuadNode is searched as a subtree, and an ArrayList is a
          // group from an earlier pass, searched with this item's bounds as its group bounds.
          // Anything else is a leaf payload.
          QuadNode node = item.Data as QuadNode;
          if (node != null)
          {
             SearchNode(node, area, found);
             continue;
          }
          System.Collections.ArrayList nested = item.Data as System.Collections.ArrayList;
          if (nested != null)
             SearchItems(area, found, nested, item.Bounds);
          else
             found.Add(item.Data);
       }
    }

    /// <summary>
    /// Children are searched even when no group of this node overlaps area, because child items
    /// belong to none of this node's groups.
    /// </summary>
    private void SearchNode(QuadNode node, System.Drawing.RectangleF area, System.Collections.ArrayList found)
    {
       this.SearchItems(area, found, node.TopLeftItems, node.TopLeftBounds);
       this.SearchItems(area, found, node.TopRightItems, node.TopRightBounds);
       this.SearchItems(area, found, node.BottomLeftItems, node.BottomLeftBounds);
       this.SearchItems(area, found, node.BottomRightItems, node.BottomRightBounds);
       if (node.FirstChild != null)
          this.SearchNode(node.FirstChild, area, found);
       if (node.SecondChild != null)
          this.SearchNode(node.SecondChild, area, found);
    }

    /// <summary>
    /// Turns each non-empty group in the subtree into one RegionItem whose Bounds is the group's
    /// bounds and whose Data is the group's list, so the next pass treats whole groups as items.
    /// </summary>
    private static void GatherEntries(QuadNode node, System.Collections.ArrayList entries)
    {
       // A group with no items is left out.
       if (node.TopLeftItems.Count > 0)
          entries.Add(new RegionItem(node.TopLeftBounds, node.TopLeftItems));
       if (node.TopRightItems.Count > 0)
          entries.Add(new RegionItem(node.TopRightBounds, node.TopRightItems));
       if (node.BottomLeftItems.Count > 0)
          entries.Add(new RegionItem(node.BottomLeftBounds, node.BottomLeftItems));
       if (node.BottomRightItems.Count > 0)
          entries.Add(new RegionItem(node.BottomRightBounds, node.BottomRightItems));
       if (node.FirstChild != null)
          GatherEntries(node.FirstChild, entries);
       if (node.SecondChild != null)
          GatherEntries(node.SecondChild, entries);
    }

    /// <summary>
    /// Returns the smallest rectangle that holds every item's bounds, or RectangleF.Empty for no
    /// items, which SearchItems then skips. For (0,0,2,2) and (1,3,2,1) as x, y, width, height, it
    /// gives left 0, top 0, right 3, bottom 4.
    /// </summary>
    private static System.Drawing.RectangleF ComputeBounds(System.Collections.ArrayList items)
    {
       if (items.Count == 0)
          return System.Drawing.RectangleF.Empty;
       System.Drawing.RectangleF first = ((RegionItem)(items[0])).Bounds;
       float left = first.Left;
       float top = first.Top;
       float right = first.Right;
       float bottom = first.Bottom;
       for (int i = 1; i < items.Count; i++)
       {
          System.Drawing.RectangleF bounds = ((RegionItem)(items[i])).Bounds;
          left = System.Math.Min(left, bounds.Left);
          top = System.Math.Min(top, bounds.Top);
          right = System.Math.Max(right, bounds.Right);
          bottom = System.Math.Max(bottom, bounds.Bottom);
       }
       return System.Drawing.RectangleF.FromLTRB(left, top, right, bottom);
    }

    /// <summary>
    /// Fills the node's four groups from the ends of the two sorted cursors, then passes the items
    /// left in the middle to at most two child nodes. byLeft and byTop must hold the same unmarked
    /// RegionItem objects in Left and Top order, because marking an item through one cursor is how
    /// the other learns it is taken.
    /// </summary>
    private void BuildNode(QuadNode node, ItemCursor byLeft, ItemCursor byTop)
    {
       // With 10 items and capacity 4 this is min(4, ceil(2.5)) = 3, so the groups take 3, 3, 3
       // and 1 item. With 40 items it is min(4, 10) = 4.
       int leafSize = System.Math.Min(nodeCapacity, (((int)(System.Math.Ceiling((double)(byLeft.ItemCount() / 4f))))));

       // Each loop stops before calling the cursor once its group is full, so the cursor position
       // stays on the last item taken. TakeBalanced and TakeRest rely on this to scan only the
       // untaken middle.
       while (node.TopLeftItems.Count < leafSize && byLeft.TryNextUnmarked())
       {
          RegionItem item = byLeft.CurrentLow();
          item.Marked = true;
          node.TopLeftItems.Add(item);
       }
       node.TopLeftBounds = ComputeBounds(node.TopLeftItems);

       // TopRight takes the largest Top values, BottomLeft the largest Left values and BottomRight
       // the smallest Top values. An item already marked through the other cursor is skipped.
       while (node.TopRightItems.Count < leafSize && byTop.TryPreviousUnmarked())
       {
          RegionItem item = byTop.CurrentHigh();
          item.Marked = true;
          node.TopRightItems.Add(item);
       }
       node.TopRightBounds = ComputeBounds(node.TopRightItems);

       while (node.BottomLeftItems.Count < leafSize && byLeft.TryPreviousUnmarked())
       {
          RegionItem item = byLeft.CurrentHigh();
          item.Marked = true;
          node.BottomLeftItems.Add(item);
       }
       node.BottomLeftBounds = ComputeBounds(node.BottomLeftItems);

       while (node.BottomRightItems.Count < leafSize && byTop.TryNextUnmarked())
       {
          RegionItem item = byTop.CurrentLow();
          item.Marked = true;
          node.BottomRightItems.Add(item);
       }
       node.BottomRightBounds = ComputeBounds(node.BottomRightItems);

       // TakeBalanced must run before TakeRest: it writes Side on each remaining item in Left
       // order, and TakeRest reads Side to split the same items while keeping Top order.
       System.Collections.ArrayList leftGroups = byLeft.TakeBalanced(leafSize);
       System.Collections.ArrayList topGroups = byTop.TakeRest();
       // Both lists are emptied in place once they are split; the children get the new group lists
       // instead.
       byLeft.ClearItems();
       byTop.ClearItems();

       // The child cursors skip sorting because each group list was filled in its cursor's sorted
       // order.
       if (((System.Collections.ArrayList)leftGroups[0]).Count > 0)
       {
          node.FirstChild = new QuadNode();
          this.BuildNode(node.FirstChild, new ItemCursor((System.Collections.ArrayList)leftGroups[0]), new ItemCursor((System.Collections.ArrayList)topGroups[0]));
       }
       if (((System.Collections.ArrayList)leftGroups[1]).Count > 0)
       {
          node.SecondChild = new QuadNode();
          this.BuildNode(node.SecondChild, new ItemCursor((System.Collections.ArrayList)leftGroups[1]), new ItemCursor((System.Collections.ArrayList)topGroups[1]));
       }
    }

    /// <summary>
    /// Holds four item groups, each with a bounding rectangle computed from its items, plus up to
    /// two child nodes for the items that did not fit in the groups.
    /// </summary>
    internal class QuadNode
    {
       public QuadNode()
       {
       }

       private System.Collections.ArrayList topLeftItems = new System.Collections.ArrayList();

       internal System.Collections.ArrayList TopLeftItems
       {
          get { return topLeftItems; }
          set { topLeftItems = value; }
       }

       private System.Collections.ArrayList topRightItems = new System.Collections.ArrayList();

       internal System.Collections.ArrayList TopRightItems
       {
          get { return topRightItems; }
          set { topRightItems = value; }
       }

       private System.Collections.ArrayList bottomLeftItems = new System.Collections.ArrayList();

       internal System.Collections.ArrayList BottomLeftItems
       {
          get { return bottomLeftItems; }
          set { bottomLeftItems = value; }
       }

       private System.Collections.ArrayList bottomRightItems = new System.Collections.ArrayList();

       internal System.Collections.ArrayList BottomRightItems
       {
          get { return bottomRightItems; }
          set { bottomRightItems = value; }
       }

       private QuadNode firstChild;

       internal QuadNode FirstChild
       {
          get { return firstChild; }
          set { firstChild = value; }
       }

       private QuadNode secondChild;

       internal QuadNode SecondChild
       {
          get { return secondChild; }
          set { secondChild = value; }
       }

       private System.Drawing.RectangleF topLeftBounds;

       public System.Drawing.RectangleF TopLeftBounds
       {
          get { return topLeftBounds; }
          set { topLeftBounds = value; }
       }

       private System.Drawing.RectangleF topRightBounds;

       public System.Drawing.RectangleF TopRightBounds
       {
          get { return topRightBounds; }
          set { topRightBounds = value; }
       }

       private System.Drawing.RectangleF bottomLeftBounds;

       public System.Drawing.RectangleF BottomLeftBounds
       {
          get { return bottomLeftBounds; }
          set { bottomLeftBounds = value; }
       }

       private System.Drawing.RectangleF bottomRightBounds;

       public System.Drawing.RectangleF BottomRightBounds
       {
          get { return bottomRightBounds; }
          set { bottomRightBounds = value; }
       }
    }

    /// <summary>
    /// Orders RegionItem objects by Bounds.Left; any other object type fails the cast.
    /// </summary>
    private class LeftComparer : System.Collections.IComparer
    {
       public int Compare(object x, object y)
       {
          RegionItem w1 = (RegionItem)x;
          RegionItem w2 = (RegionItem)y;

          System.Drawing.RectangleF rect1 = w1.Bounds;
          System.Drawing.RectangleF rect2 = w2.Bounds;

          float sort1 = rect1.Left;
          float sort2 = rect2.Left;

          return sort1.CompareTo(sort2);
       }
    }

    /// <summary>
    /// Orders RegionItem objects by Bounds.Top; any other object type fails the cast.
    /// </summary>
    private class TopComparer : System.Collections.IComparer
    {
       public int Compare(object x, object y)
       {
          RegionItem w1 = (RegionItem)x;
          RegionItem w2 = (RegionItem)y;

          System.Drawing.RectangleF rect1 = w1.Bounds;
          System.Drawing.RectangleF rect2 = w2.Bounds;

          float sort1 = rect1.Top;
          float sort2 = rect2.Top;

          return sort1.CompareTo(sort2);
       }
    }

    /// <summary>
    /// Walks a list from both ends: low starts before the first index and high past the last, and
    /// each step moves inward to the next item whose Marked is false. Only the slots strictly
    /// between low and high are scanned by TakeBalanced and TakeRest.
    /// </summary>
    private class ItemCursor
    {
       internal ItemCursor(System.Collections.ArrayList items, System.Collections.IComparer comparer)
       {
          this.items = items;
          this.items.Sort(comparer);
          high = items.Count;
       }

       /// <summary>
       /// Keeps the given order without sorting, for child groups that are already ordered.
       /// </summary>
       internal ItemCursor(System.Collections.ArrayList items)
       {
          this.items = items;
          high = items.Count;
       }

       /// <summary>
       /// Advances low to the next unmarked item. On false, low rests on the last index, and an
       /// empty list leaves it at -1.
       /// </summary>
       internal bool TryNextUnmarked()
       {
          while (low < items.Count - 1)
          {
             low++;
             if (!((RegionItem)(items[low])).Marked)
                return true;
          }
          return false;
       }

       internal RegionItem CurrentLow()
       {
          return (RegionItem)items[low];
       }

       /// <summary>
       /// Moves high down to the previous unmarked item; on false it rests at 0.
       /// </summary>
       internal bool TryPreviousUnmarked()
       {
          while (high > 0)
          {
             high--;
             if (!((RegionItem)(items[high])).Marked)
                return true;
          }
          return false;
       }

       internal RegionItem CurrentHigh()
       {
          return (RegionItem)items[high];
       }

       /// <summary>
       /// c is half of the items beyond what the four groups hold, counted over the whole list
       /// including taken items. For 40 items with leaf size 4, (40 - 16) / 2 = 12 go to the first
       /// half and the other 12 unmarked items to the second. When the groups already cover every
       /// item, c is zero or negative and every remaining item goes to the second list.
       /// </summary>
       internal System.Collections.ArrayList TakeBalanced(int leafSize)
       {
          System.Collections.ArrayList l = new System.Collections.ArrayList();
          System.Collections.ArrayList r = new System.Collections.ArrayList();

          int c = ((items.Count - 4 * leafSize) / 2);

          for (int ii = low + 1; ii < high; ii++)
          {
             RegionItem w = (RegionItem)items[ii];
             if (w.Marked)
                continue;
             if (c > 0)
             {
                w.Side = RegionItem.TsEnum.Left;
                l.Add(items[ii]);
                c--;
             }
             else
             {
                w.Side = RegionItem.TsEnum.Rest;
                r.Add(items[ii]);
             }
          }

          System.Collections.ArrayList ret = new System.Collections.ArrayList();
          ret.Add(l);
          ret.Add(r);
          return ret;
       }

       /// <summary>
       /// Splits the remaining unmarked items by the Side that TakeBalanced set, then resets Side
       /// to None so a later build starts clean. An item still at None goes to the second list.
       /// </summary>
       internal System.Collections.ArrayList TakeRest()
       {
          System.Collections.ArrayList l = new System.Collections.ArrayList();
          System.Collections.ArrayList r = new System.Collections.ArrayList();

          for (int ii = low + 1; ii < high; ii++)
          {
             RegionItem w = (RegionItem)items[ii];
             if (w.Marked)
                continue;
             if (w.Side == RegionItem.TsEnum.Left)
                l.Add(items[ii]);
             else
                r.Add(items[ii]);
             w.Side = RegionItem.TsEnum.None;
          }

          System.Collections.ArrayList ret = new System.Collections.ArrayList();
          ret.Add(l);
          ret.Add(r);
          return ret;
       }

       internal void ClearItems()
       {
          items.Clear();
       }

       internal int ItemCount()
       {
          return items.Count;
       }

       private System.Collections.ArrayList items;

       private int high;

       private int low = -1;
    }

    /// <summary>
    /// Pairs a rectangle with a payload. Data is a caller value at the leaves or a group list from
    /// an earlier pass, and search also accepts a QuadNode. Marked and Side are scratch state that
    /// BuildNode and ItemCursor write during a build.
    /// </summary>
    internal class RegionItem
    {
       /// <summary>
       /// Records which half TakeBalanced put an item in: Left for the first half, Rest for the
       /// second, None between splits.
       /// </summary>
       internal enum TsEnum
       {
          None = 0,
          Left = 1,
          Rest = 2
       }

       internal TsEnum Side
       {
          get { return side; }
          set { side = value; }
       }

       /// <summary>
       /// Set once an item is placed in a group and not cleared afterwards, so cursors skip it from
       /// then on.
       /// </summary>
       private bool marked;

       internal bool Marked
       {
          get { return marked; }
          set { marked = value; }
       }

       private System.Drawing.RectangleF bounds;

       internal System.Drawing.RectangleF Bounds
       {
          get { return bounds; }
          set { bounds = value; }
       }

       private object data;

       internal object Data
       {
          get { return data; }
          set { data = value; }
       }

       private TsEnum side;

       internal RegionItem(System.Drawing.RectangleF bounds, object data)
       {
          this.bounds = bounds;
          this.data = data;
       }
    }
}
