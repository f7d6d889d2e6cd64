/*
 * Builds a spatial hierarchy over rectangles and answers which leaf payloads overlap a region.
 * Arrange builds a PackNode tree, where BuildNode peels off up to four edge groups per node and
 * splits the rest into two children. It then wraps every nonempty group as a new PackItem with its
 * bounds and a list payload, and rebuilds over those until the root has no children. FillRegion
 * descends that nesting, pruning by group bounds, and CountNodes walks it the same way to count
 * leaves.
 */
using System;
using System.Collections;
using System.Drawing;
internal partial class RectanglePacker{
private PackNode root;
public int SplitDepth
{
get
{
return splitDepth;
}
set
{
splitDepth = value;
}
}
/// <summary>
/// The first cursor sorts the caller's list in place and BuildNode later empties it through Reset,
/// while the second cursor works on a shallow copy.
/// </summary>
internal void Arrange(ArrayList items)
{
root = new PackNode();
BuildNode(root, new ItemCursor(items, new LeftComparer()), new ItemCursor((ArrayList)items.Clone(), new TopComparer()));
// Each pass turns the current tree's groups into one item apiece, so the loop ends once BuildNode
// places every item in root's four groups.
while (root.FirstChild != null || root.SecondChild != null)
{
items = new ArrayList();
CollectGroups(root, items);
root = new PackNode();
BuildNode(root, new ItemCursor(items, new LeftComparer()), new ItemCursor((ArrayList)items.Clone(), new TopComparer()));
}
}
private void CountNodes(ArrayList items, ref int count)
{
foreach (PackItem item in items)
{
// A payload is a PackNode, an ArrayList or a leaf; only leaves add to count.
PackNode node = item.Payload as PackNode;
if (node != null)
{
CountNodes(node, ref count);
}
else
{
ArrayList list = item.Payload as ArrayList;
if (list == null)
{
count++;
}
else
{
CountNodes(list, ref count);
}
}
}
}
internal void CountNodes(PackNode node, ref int count)
{
CountNodes(node.FirstItems, ref count);
CountNodes(node.SecondItems, ref count);
CountNodes(node.ThirdItems, ref count);
CountNodes(node.FourthItems, ref count);
if (node.FirstChild != null)
{
CountNodes(node.FirstChild, ref count);
}
if (node.SecondChild != null)
{
CountNodes(node.SecondChild, ref count);
}
}
/// <summary>
/// Arrange must run first, since root is only set there.
/// </summary>
internal void FillRegion(RectangleF region, ArrayList result)
{
FillRegion(root, region, result);
}
private void FillRegion(RectangleF region, ArrayList result, ArrayList items, RectangleF bounds)
{
// RectangleF.IsEmpty is true for zero width or height, so rectangles that only touch the region,
// and empty groups from GetBounds, are skipped.
if (RectangleF.Intersect(bounds, region).IsEmpty)
{
return;
}
foreach (PackItem item in items)
{
if (RectangleF.Intersect(item.Area, region).IsEmpty)
{
continue;
}
PackNode node = item.Payload as PackNode;
if (node != null)
{
FillRegion(node, region, result);
}
else
{
ArrayList list = item.Payload as ArrayList;
if (list == null)
{
result.Add(item.Payload);
}
else
{
// A nested group has no separate bounds, so its own Area serves as the pruning box.
FillRegion(region, result, list, item.Area);
}
}
}
}
private void FillRegion(PackNode node, RectangleF region, ArrayList result)
{
FillRegion(region, result, node.FirstItems, node.FirstBounds);
FillRegion(region, result, node.SecondItems, node.SecondBounds);
FillRegion(region, result, node.ThirdItems, node.ThirdBounds);
FillRegion(region, result, node.FourthItems, node.FourthBounds);
if (node.FirstChild != null)
{
FillRegion(node.FirstChild, region, result);
}
if (node.SecondChild != null)
{
FillRegion(node.SecondChild, region, result);
}
}
/// <summary>
/// Children are visited after the node's groups, so result lists parent groups first, in
/// depth-first order.
/// </summary>
private static void CollectGroups(PackNode node, ArrayList result)
{
if (node.FirstItems.Count > 0)
{
result.Add(new PackItem(node.FirstBounds, node.FirstItems));
}
if (node.SecondItems.Count > 0)
{
result.Add(new PackItem(node.SecondBounds, node.SecondItems));
}
if (node.ThirdItems.Count > 0)
{
result.Add(new PackItem(node.ThirdBounds, node.ThirdItems));
}
if (node.FourthItems.Count > 0)
{
result.Add(new PackItem(node.FourthBounds, node.FourthItems));
}
if (node.FirstChild != null)
{
CollectGroups(node.FirstChild, result);
}
if (node.SecondChild != null)
{
CollectGroups(node.SecondChild, result);
}
}
private static RectangleF GetBounds(ArrayList items)
{
if (items.Count == 0)
{
// An empty group gets RectangleF.Empty.
return RectangleF.Empty;
}
PackItem first = (PackItem)items[0];
float left = first.Area.Left;
float top = first.Area.Top;
float right = first.Area.Right;
float bottom = first.Area.Bottom;
for (int i = 1; i < items.Count; i++)
{
PackItem item = (PackItem)items[i];
left = Math.Min(left, item.Area.Left);
top = Math.Min(top, item.Area.Top);
right = Math.Max(right, item.Area.Right);
bottom = Math.Max(bottom, item.Area.Bottom);
}
return RectangleF.FromLTRB(left, top, right, bottom);
}
/// <summary>
/// The four groups take, in order, the smallest Left, largest Top, largest Left and smallest Top
/// among the items not yet placed.
/// </summary>
private void BuildNode(PackNode node, ItemCursor horizontal, ItemCursor vertical)
{
// Each node takes up to four groups, one from each side, so a group holds a quarter of the items,
// rounded up, capped at SplitDepth. For 10 items and SplitDepth 4, groupSize is min(4, 3) = 3.
// SplitDepth is taken as at least 2, so every pass of Arrange reduces the group count.
int groupSize = Math.Min(Math.Max(2, splitDepth), (int)Math.Ceiling((double)(horizontal.GetItemCount() / 4f)));
while (node.FirstItems.Count < groupSize && horizontal.MoveForward())
{
PackItem item = horizontal.CurrentItem();
item.IsPlaced = true;
node.FirstItems.Add(item);
}
node.FirstBounds = GetBounds(node.FirstItems);
while (node.SecondItems.Count < groupSize && vertical.MoveBackward())
{
PackItem item = vertical.PeekBackward();
item.IsPlaced = true;
node.SecondItems.Add(item);
}
node.SecondBounds = GetBounds(node.SecondItems);
while (node.ThirdItems.Count < groupSize && horizontal.MoveBackward())
{
PackItem item = horizontal.PeekBackward();
item.IsPlaced = true;
node.ThirdItems.Add(item);
}
node.ThirdBounds = GetBounds(node.ThirdItems);
while (node.FourthItems.Count < groupSize && vertical.MoveForward())
{
PackItem item = vertical.CurrentItem();
item.IsPlaced = true;
node.FourthItems.Add(item);
}
node.FourthBounds = GetBounds(node.FourthItems);
// SplitLeading must come first: it marks each leftover item Left or Rest, and SplitRemaining
// splits the Top-ordered copy by those marks.
ArrayList horizontalParts = horizontal.SplitLeading(groupSize);
ArrayList verticalParts = vertical.SplitRemaining();
horizontal.Reset();
vertical.Reset();
// Both splits walk their lists in sorted order, so the child lists stay sorted and the children's
// cursors skip re-sorting.
if (((ArrayList)horizontalParts[0]).Count > 0)
{
node.FirstChild = new PackNode();
BuildNode(node.FirstChild, new ItemCursor((ArrayList)horizontalParts[0]), new ItemCursor((ArrayList)verticalParts[0]));
}
if (((ArrayList)horizontalParts[1]).Count > 0)
{
node.SecondChild = new PackNode();
BuildNode(node.SecondChild, new ItemCursor((ArrayList)horizontalParts[1]), new ItemCursor((ArrayList)verticalParts[1]));
}
}
private int splitDepth = 4;
}
