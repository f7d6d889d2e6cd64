/*
 * Supplies the tree node and two-ended cursors used by the packer's BuildNode. A PackNode holds
 * four item groups, their bounds and up to two children. An ItemCursor walks a list of PackItems
 * from both ends, skipping any item marked placed, so a Left-sorted cursor and a Top-sorted cursor
 * over the same items can take turns claiming them. SplitLeading must run on the Left-sorted
 * cursor before SplitRemaining runs on the other, which reads and clears the marks SplitLeading
 * set.
 */
using System.Collections;
using System.Drawing;
internal partial class RectanglePacker{
internal class PackNode
{
internal ArrayList FirstItems
{
get
{
return firstItems;
}
set
{
firstItems = value;
}
}
internal ArrayList SecondItems
{
get
{
return secondItems;
}
set
{
secondItems = value;
}
}
internal ArrayList ThirdItems
{
get
{
return thirdItems;
}
set
{
thirdItems = value;
}
}
internal ArrayList FourthItems
{
get
{
return fourthItems;
}
set
{
fourthItems = value;
}
}
internal PackNode FirstChild
{
get;
set;
}
internal PackNode SecondChild
{
get;
set;
}
public RectangleF FirstBounds
{
get;
set;
}
public RectangleF SecondBounds
{
get;
set;
}
public RectangleF ThirdBounds
{
get;
set;
}
public RectangleF FourthBounds
{
get;
set;
}
private ArrayList firstItems = new ArrayList();
private ArrayList secondItems = new ArrayList();
private ArrayList thirdItems = new ArrayList();
private ArrayList fourthItems = new ArrayList();
public PackNode()
{
}
}
private class TopComparer : IComparer
{
public int Compare(object x, object y)
{
return ((PackItem)x).Area.Top.CompareTo(((PackItem)y).Area.Top);
}
public TopComparer()
{
}
}
private class LeftComparer : IComparer
{
public int Compare(object x, object y)
{
return ((PackItem)x).Area.Left.CompareTo(((PackItem)y).Area.Left);
}
public LeftComparer()
{
}
}
private class ItemCursor
{
private ArrayList items;
/// <summary>
/// Forward starts one before the first index and back one past the last, so the first move of each
/// lands on an end item.
/// </summary>
private int forward = -1;
private int back;
internal ItemCursor(ArrayList list, IComparer comparer)
{
items = list;
items.Sort(comparer);
back = list.Count;
}
internal ItemCursor(ArrayList list)
{
items = list;
back = list.Count;
}
internal bool MoveForward()
{
while (forward < items.Count - 1)
{
forward++;
if (!((PackItem)items[forward]).IsPlaced)
{
return true;
}
}
return false;
}
/// <summary>
/// Valid only after MoveForward returned true; PeekBackward likewise needs a MoveBackward that
/// returned true.
/// </summary>
internal PackItem CurrentItem()
{
return (PackItem)items[forward];
}
internal bool MoveBackward()
{
while (back > 0)
{
back--;
if (!((PackItem)items[back]).IsPlaced)
{
return true;
}
}
return false;
}
internal PackItem PeekBackward()
{
return (PackItem)items[back];
}
internal ArrayList SplitLeading(int groupSize)
{
ArrayList leading = new ArrayList();
ArrayList rest = new ArrayList();
// Items left after four full groups, halved: for 30 items and groupSize 4, (30 - 16) / 2 = 7 go
// Left and the other 7 to Rest; zero or less sends all of them to Rest.
int remaining = (items.Count - 4 * groupSize) / 2;
for (int index = forward + 1; index < back; index++)
{
PackItem item = (PackItem)items[index];
if (item.IsPlaced)
{
continue;
}
if (remaining > 0)
{
item.Placement = PackItem.TsEnum.Left;
leading.Add(items[index]);
remaining--;
}
else
{
item.Placement = PackItem.TsEnum.Rest;
rest.Add(items[index]);
}
}
ArrayList result = new ArrayList();
result.Add(leading);
result.Add(rest);
return result;
}
internal ArrayList SplitRemaining()
{
ArrayList leading = new ArrayList();
ArrayList rest = new ArrayList();
for (int index = forward + 1; index < back; index++)
{
PackItem item = (PackItem)items[index];
if (item.IsPlaced)
{
continue;
}
if (item.Placement != PackItem.TsEnum.Left)
{
rest.Add(items[index]);
}
else
{
leading.Add(items[index]);
}
item.Placement = PackItem.TsEnum.None;
}
ArrayList result = new ArrayList();
result.Add(leading);
result.Add(rest);
return result;
}
internal void Reset()
{
items.Clear();
}
internal int GetItemCount()
{
return items.Count;
}
}
}
