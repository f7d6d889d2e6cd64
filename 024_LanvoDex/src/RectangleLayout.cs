/*
 * Builds a tree over rectangles so that the items meeting a query region can be found, then
 * answers those region queries. Build puts up to a quota of items on each of a node's four sides
 * and splits the rest into two children. It uses two cursors that share the same items, one sorted
 * by left edge and one by top edge. BuildLayout then wraps each non-empty side in a group item and
 * rebuilds from those groups until the whole tree fits on the root's sides. Queries and counts
 * walk the sides, the nested groups and the children.
 */
using System;
using System.Drawing;
using System.Collections;
class RectangleLayout
{
private LayoutNode root;
private int maxSegments = 4;
public int MaxSegments
{
get { return maxSegments; }
set { maxSegments = value; }
}
internal void BuildLayout(ArrayList items)
{
            root = new LayoutNode();
            // The horizontal cursor sorts the caller's own list in place by left edge, and the
            // vertical cursor sorts a shallow clone by top edge. Both lists hold the same
            // LayoutItem objects, so an item marked through one cursor is skipped by the other.
            Build(root, new ItemCursor(items, new LeftComparer()),
                           new ItemCursor((ArrayList)items.Clone(), new TopComparer()));
            // This loop ends once the root has no children. For example, 20 leaves with
            // MaxSegments 4 give a root with 16 items and two children of 2 each. Flattening that
            // tree gives 4 + 2 + 2 = 8 groups, whose quota of 2 per side lets the root take all 8.
            while (root.FirstChild != null || root.SecondChild != null)
            {
                items = new ArrayList();
                FlattenNode(root, items);
                root = new LayoutNode();
                Build(root, new ItemCursor(items, new LeftComparer()),
                               new ItemCursor((ArrayList)items.Clone(), new TopComparer()));
            }
}
/// <summary>
/// Adds one to count for each leaf payload, descending into group lists and node payloads. The
/// caller sets the starting value of count.
/// </summary>
private void CountItems(ArrayList items, ref int count)
{
foreach (LayoutItem item in items)
{
LayoutNode node = item.Payload as LayoutNode;
if (node != null)
CountNodes(node, ref count);
else
{
ArrayList children = item.Payload as ArrayList;
if (children != null)
CountItems(children, ref count);
else
count++;
}
}
}
internal void CountNodes(LayoutNode node, ref int count)
{
CountItems(node.TopItems, ref count);
CountItems(node.RightItems, ref count);
CountItems(node.BottomItems, ref count);
CountItems(node.LeftItems, ref count);
if (node.FirstChild != null)
CountNodes(node.FirstChild, ref count);
if (node.SecondChild != null)
CountNodes(node.SecondChild, ref count);
}
/// <summary>
/// Appends leaf payloads to result without clearing it. BuildLayout must run first, because root is
/// null until then.
/// </summary>
internal void CollectItemsInRegion(RectangleF region, ArrayList result)
{
CollectFromNode(root, region, result);
}
private void CollectFromList(RectangleF region, ArrayList result, ArrayList items, RectangleF bounds)
{
RectangleF overlap = RectangleF.Intersect(bounds, region);
if (!overlap.IsEmpty)
{
foreach (LayoutItem item in items)
{
RectangleF itemOverlap = RectangleF.Intersect(item.Bounds, region);
if (!itemOverlap.IsEmpty)
{
LayoutNode node = item.Payload as LayoutNode;
if (node != null)
CollectFromNode(node, region, result);
else
{
ArrayList children = item.Payload as ArrayList;
if (children != null)
CollectFromList(region, result, children, item.Bounds);
else
result.Add(item.Payload);
}
}
}
}
}
private void CollectFromNode(LayoutNode node, RectangleF region, ArrayList result)
{
CollectFromList(region, result,
        node.TopItems, node.TopBounds);
CollectFromList(region, result,
        node.RightItems, node.RightBounds);
CollectFromList(region, result,
        node.BottomItems, node.BottomBounds);
CollectFromList(region, result,
        node.LeftItems, node.LeftBounds);
if (node.FirstChild != null)
CollectFromNode(node.FirstChild, region, result);
if (node.SecondChild != null)
CollectFromNode(node.SecondChild, region, result);
}
#region Utility Methods
/// <summary>
/// Emits a node's non-empty sides as group items, in top, right, bottom, left order, then does the
/// same for its children depth first. Each group's payload is the side's own list, which becomes
/// the nesting that the queries follow.
/// </summary>
private static void FlattenNode(LayoutNode node, ArrayList result)
{
RectangleF top = node.TopBounds;
// Sides without items produce no group, so the next pass does not see placeholder items.
if (node.TopItems.Count > 0)
result.Add(new LayoutItem(node.TopBounds, node.TopItems));
RectangleF right = node.RightBounds;
if (node.RightItems.Count > 0)
result.Add(new LayoutItem(node.RightBounds, node.RightItems));
RectangleF bottom = node.BottomBounds;
if (node.BottomItems.Count > 0)
result.Add(new LayoutItem(node.BottomBounds, node.BottomItems));
RectangleF left = node.LeftBounds;
if (node.LeftItems.Count > 0)
result.Add(new LayoutItem(node.LeftBounds, node.LeftItems));
if (node.FirstChild != null)
FlattenNode(node.FirstChild, result);
if (node.SecondChild != null)
FlattenNode(node.SecondChild, result);
}
/// <summary>
/// Returns the union of the item bounds. An empty list yields RectangleF.Empty.
/// </summary>
private static RectangleF ComputeBounds(ArrayList items)
{
if (items.Count == 0)
return RectangleF.Empty;
LayoutItem first = (LayoutItem)items[0];
float left = first.Bounds.Left;
float top = first.Bounds.Top;
float right = first.Bounds.Right;
float bottom = first.Bounds.Bottom;
for (int i = 1; i < items.Count; i++)
{
LayoutItem item = (LayoutItem)items[i];
left = Math.Min(left, item.Bounds.Left);
top = Math.Min(top, item.Bounds.Top);
right = Math.Max(right, item.Bounds.Right);
bottom = Math.Max(bottom, item.Bounds.Bottom);
}
return RectangleF.FromLTRB(left, top, right, bottom);
}
#endregion
#region Split and Region growing methods
private void Build(LayoutNode node, ItemCursor horizontal, ItemCursor vertical)
{
// The per-side quota is a quarter of the items, rounded up, capped by MaxSegments. For example, 10
// items with MaxSegments 4 give ceil(2.5) = 3 per side, so 12 slots are available.
// MaxSegments is taken as at least 2, so every pass of BuildLayout reduces the group count.
int limit = Math.Min(Math.Max(2, maxSegments), (int)Math.Ceiling((horizontal.Count() / 4f)));
// The item lists of both cursors are in sorted order. Top takes the smallest left edges from the
// front of the horizontal list, and Right takes the largest top edges from the back of the
// vertical list. Bottom takes the largest left edges, and Left takes the smallest top edges.
// Marking each taken item keeps it off the other sides.
LayoutItem item;
while (node.TopItems.Count < limit && horizontal.Advance())
{
item = horizontal.Current();
item.IsMarked = true;
node.TopItems.Add(item);
}
node.TopBounds = ComputeBounds(node.TopItems);
while (node.RightItems.Count < limit && vertical.Retreat())
{
item = vertical.CurrentBack();
item.IsMarked = true;
node.RightItems.Add(item);
}
node.RightBounds = ComputeBounds(node.RightItems);
while (node.BottomItems.Count < limit && horizontal.Retreat())
{
item = horizontal.CurrentBack();
item.IsMarked = true;
node.BottomItems.Add(item);
}
node.BottomBounds = ComputeBounds(node.BottomItems);
while (node.LeftItems.Count < limit && vertical.Advance())
{
item = vertical.Current();
item.IsMarked = true;
node.LeftItems.Add(item);
}
node.LeftBounds = ComputeBounds(node.LeftItems);
// SplitPlacements must run before SplitTrailing, because SplitTrailing sorts items by the
// Placement values that SplitPlacements writes.
ArrayList horizontalParts = horizontal.SplitPlacements(limit);
ArrayList verticalParts = vertical.SplitTrailing();
// Clearing empties the cursor lists, and at the top level this includes the list passed to
// BuildLayout. The children get the new lists returned by the two splits.
horizontal.ClearItems();
vertical.ClearItems();
// Both splits partition the same unmarked items, so each vertical half holds the same items as its
// horizontal half. A child is made only for a non-empty half.
if (((ArrayList)horizontalParts[0]).Count > 0)
{
node.FirstChild = new LayoutNode();
Build(node.FirstChild, new ItemCursor((ArrayList)horizontalParts[0]), new ItemCursor((ArrayList)verticalParts[0]));
}
if (((ArrayList)horizontalParts[1]).Count > 0)
{
node.SecondChild = new LayoutNode();
Build(node.SecondChild, new ItemCursor((ArrayList)horizontalParts[1]), new ItemCursor((ArrayList)verticalParts[1]));
}
}
#endregion
#region Recursive Structure for Source Gridcell
/// <summary>
/// One level of the tree. It has four side lists, each with its bounding box, and up to two
/// children that hold the items left over at this level.
/// </summary>
internal class LayoutNode
{
private RectangleF topBounds;
private RectangleF rightBounds;
private RectangleF bottomBounds;
private RectangleF leftBounds;
private LayoutNode firstChild;
private LayoutNode secondChild;
private ArrayList topItems = new ArrayList();
private ArrayList rightItems = new ArrayList();
private ArrayList bottomItems = new ArrayList();
private ArrayList leftItems = new ArrayList();
internal ArrayList TopItems { get { return topItems; } set { topItems = value; } }
internal ArrayList RightItems { get { return rightItems; } set { rightItems = value; } }
internal ArrayList BottomItems { get { return bottomItems; } set { bottomItems = value; } }
internal ArrayList LeftItems { get { return leftItems; } set { leftItems = value; } }
internal LayoutNode FirstChild { get { return firstChild; } set { firstChild = value; } }
internal LayoutNode SecondChild { get { return secondChild; } set { secondChild = value; } }
public RectangleF TopBounds { get { return topBounds; } set { topBounds = value; } }
public RectangleF RightBounds { get { return rightBounds; } set { rightBounds = value; } }
public RectangleF BottomBounds { get { return bottomBounds; } set { bottomBounds = value; } }
public RectangleF LeftBounds { get { return leftBounds; } set { leftBounds = value; } }
}
#endregion
#region Comparers
private class LeftComparer : IComparer
{
public int Compare(object obj1, object obj2)
{
return ((LayoutItem)obj1).Bounds.Left.CompareTo(((LayoutItem)obj2).Bounds.Left);
}
}
private class TopComparer : IComparer
{
public int Compare(object obj1, object obj2)
{
return ((LayoutItem)obj1).Bounds.Top.CompareTo(((LayoutItem)obj2).Bounds.Top);
}
}
#endregion
#region Helper Classes
/// <summary>
/// Walks a list from both ends inward. Advance and Retreat skip marked items, and Current and
/// CurrentBack are valid only after the matching call has returned true.
/// </summary>
private class ItemCursor
{
private ArrayList items;
private int index = -1;
private int back;
internal ItemCursor(ArrayList items, IComparer comparer)
{
this.items = items;
this.items.Sort(comparer);
back = items.Count;
}
internal ItemCursor(ArrayList items)
{
this.items = items;
back = items.Count;
}
internal bool Advance()
{
while (index < items.Count - 1)
{
index++;
if (!((LayoutItem)items[index]).IsMarked)
return true;
}
return false;
}
internal LayoutItem Current()
{
return (LayoutItem)items[index];
}
internal bool Retreat()
{
while (back > 0)
{
back--;
if (!((LayoutItem)items[back]).IsMarked)
return true;
}
return false;
}
internal LayoutItem CurrentBack()
{
return (LayoutItem)items[back];
}
internal ArrayList SplitPlacements(int limit)
{
ArrayList first = new ArrayList();
ArrayList second = new ArrayList();
// Count includes the marked items. With 20 items and a limit of 4, 16 are marked and (20 - 16) / 2
// = 2 go to the first half, taken in left-edge order.
int remaining = (items.Count - 4 * limit) / 2;
// Every unmarked item lies between the two cursor positions, since the cursors step only past
// marked or taken items.
for (int i = index + 1; i < back; i++)
{
LayoutItem item = (LayoutItem)items[i];
if (item.IsMarked)
continue;
if (remaining > 0)
{
item.Placement = LayoutItem.TsEnum.Left;
first.Add(items[i]);
remaining--;
}
else
{
item.Placement = LayoutItem.TsEnum.Rest;
second.Add(items[i]);
}
}
ArrayList result = new ArrayList();
result.Add(first);
result.Add(second);
return result;
}
internal ArrayList SplitTrailing()
{
ArrayList first = new ArrayList();
ArrayList second = new ArrayList();
for (int i = index + 1; i < back; i++)
{
LayoutItem item = (LayoutItem)items[i];
if (item.IsMarked)
continue;
if (item.Placement == LayoutItem.TsEnum.Left)
first.Add(items[i]);
else
second.Add(items[i]);
// Placement is reset to None so that a later split starts from a clean state.
item.Placement = LayoutItem.TsEnum.None;
}
ArrayList result = new ArrayList();
result.Add(first);
result.Add(second);
return result;
}
internal void ClearItems()
{
items.Clear();
}
internal int Count()
{
return items.Count;
}
}
/// <summary>
/// Payload holds a leaf object, an ArrayList of LayoutItems for a group, or a LayoutNode. IsMarked
/// is set once the item is placed on a side, and nothing shown clears it.
/// </summary>
internal class LayoutItem
{
private RectangleF bounds;
private object payload;
private bool isMarked;
private TsEnum placement;
/// <summary>
/// Left and Rest record which child an item goes to between SplitPlacements and SplitTrailing.
/// </summary>
internal enum TsEnum
{
None, Left, Rest
}
internal TsEnum Placement { get { return placement; } set { placement = value; } }
internal LayoutItem(RectangleF bounds, object payload)
{
this.bounds = bounds;
this.payload = payload;
}
internal bool IsMarked { get { return isMarked; } set { isMarked = value; } }
internal RectangleF Bounds { get { return bounds; } set { bounds = value; } }
internal object Payload { get { return payload; } set { payload = value; } }
}
#endregion
}
