/*
 * Builds a group of line items from layout elements and measures the vertical spacing between
 * them. Add accepts runs and rows directly, flattens nested groups and lists into their items, and
 * wraps containers in a CompositeRun. A run or row that scores at or above the overlap threshold
 * is merged into the first CompositeRun item with a matching start Y and bounds Y, or appended if
 * none matches. The spacing helpers subtract consecutive items' start Y values, and MaxHeight
 * falls back to the parent group, then to item heights, then to 12.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Lists;
using LanvoDex.XmlExport;
using LanvoDex.Utilities.XmlParser;
using LanvoDex.Utilities;
using LanvoDex.General;

namespace LanvoDex.Text

{
internal class LineGroup : ItemList2

{
/// <summary>
/// Both overlap scores must fall below this value for a run or row to be kept as a separate item.
/// </summary>
private static readonly float OverlapThreshold = 0.75f;

internal override void __n5feceb66ffc86f38d952786c(LayoutContext context)

{
base.kjn(context);
LayoutHelper.ainu(context, __n7902699be42c8a8e46fbbb45(), LayoutHelper.ainr);
}

internal override bool Add(BaseElement element)

{
// Returns true for every handled type, even when the element ends up merged into another item.
// Returns false for any other type.
if (element is CompositeRun || element is Row)
{
    if (Geometry2.ajxx(element, this) < OverlapThreshold && Geometry2.ajxx(this, element) < OverlapThreshold)
    {
        base.Add(element);
        return true;
    }

    // Merging needs an item with an equal start Y and a bounds Y within 1.5, and that item must be
    // a CompositeRun. Only the first such item receives the element.
    bool added = false;
    foreach (ElementItem item in this)
    {
        PointF itemStart = item.mtm().__nd4735e3a265e16eee03f5971();
        if (!Geometry2.ajxq(itemStart.Y, element.__nd4735e3a265e16eee03f5971().Y))
        {
            continue;
        }

        RectangleF itemBounds = item.mtm().__n7902699be42c8a8e46fbbb45();
        if (!Geometry2.ajxq(itemBounds.Y, element.__n7902699be42c8a8e46fbbb45().Y, 1.5))
        {
            continue;
        }

        CompositeRun run = item.mtm() as CompositeRun;
        if (run == null)
        {
            continue;
        }

        run.Add(element);
        added = true;
        break;
    }

    if (!added)
    {
        base.Add(element);
    }

    return true;
}

// Nested groups and lists are flattened by re-adding each of their items, so their members go
// through the same merge rules.
LineGroup group = element as LineGroup;
if (group != null)
{
    foreach (ElementItem item in group)
    {
        Add(item.mtm());
    }

    return true;
}

Container container = element as Container;
if (container != null)
{
    Add(new CompositeRun(container));
    return true;
}

ItemList2 list = element as ItemList2;
if (list != null)
{
    foreach (ElementItem item in list)
    {
        Add(item.mtm());
    }

    return true;
}

return false;
}

internal override void __n5feceb66ffc86f38d952786c(ArrayList elements)

{
// Return values from Add are ignored, so elements of types it rejects are dropped silently.
foreach (BaseElement element in elements)
{
    Add(element);
}
}

internal float AverageGap()
{
double gap = 0.0;
// With two or fewer items the gap stays 0.
if (kke() > 2)
{
    gap = MathUtil.adit(YDifferences());
    gap /= __n535fa30d7e25dd8a49f15367();
}

return (float) gap;
}

internal ArrayList GetYDifferences(int start, int end)
{
// Requires start >= 0 and end <= item count. Example: start 2, end 5 gives count 2, with item3
// minus item2 and item4 minus item3.
if (start < 0 || end > kke())
{
    throw new ArgumentException(ToString());
}

ArrayList differences = new ArrayList();
int count = end - start - 1;
for (int i = 0; i < count; i++)
{
    PointF next = this.kjn(i + start + 1).StartPoint();
    PointF current = this.kjn(i + start).StartPoint();
    double difference = next.Y - current.Y;
    differences.Add(difference);
}

return differences;
}

internal ArrayList YDifferences()
{
ArrayList differences = new ArrayList();
// For n items this yields n - 1 differences. Example: start Y values 10, 24, 38 give 14, 14. Fewer
// than two items give an empty list.
if (kke() > 1)
{
    double previous = this.kjn(0).StartPoint().Y;
    for (int i = 1; i < kke(); i++)
    {
        double current = this.kjn(i).StartPoint().Y;
        differences.Add(current - previous);
        previous = current;
    }
}

return differences;
}

internal int IndexOfLine(BaseElement element)

{
for (int i = 1; i < kke(); i++)
{
    PointF pointF = this.kjn(i).StartPoint();
    if (pointF.Y == element.__nd4735e3a265e16eee03f5971().Y)
    {
        return i - 1;
    }
}

return -1;
}

internal float MaxHeight()
{
double height = 0.0;
if (kke() > 1)
{
    height = MathUtil.adit(YDifferences());
    // Rounds to the nearest half. Example: 13.3 becomes 26.6, then 27, then 13.5. The later int
    // cast truncates that to 13.
    height = Math.Round(height * 2.0) / 2.0;
}
else if (kjb() != null)
{
    LineGroup parent = kjb() as LineGroup;
    if (parent != null)
    {
        ArrayList gaps = parent.YDifferences();
        int index = parent.IndexOfLine(this);
        if (index > -1)
        {
            height = (double) gaps[index];
        }
        else
        {
            height = parent.MaxHeight();
        }

        // A very small gap is replaced by this group's own bounds height. Example: a gap of 4 with
        // a bounds height of 10 becomes 10.
        if (height < 6.0 && __n7902699be42c8a8e46fbbb45().Height - height > 1.0)
        {
            height = __n7902699be42c8a8e46fbbb45().Height;
        }
    }
}

if (height == 0.0)
{
    if (kke() == 1)
    {
        // A Row part contributes at least 1. Any other part contributes its bounds height plus
        // 0.5.
        for (int i = 0; i < this.kjn(0).ItemCount(); i++)
        {
            if (this.kjn(0).__n5feceb66ffc86f38d952786c(i) is Row)
            {
                height = Math.Max(height, 1.0);
            }
            else
            {
                height = Math.Max(height, this.kjn(0).__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Height + 0.5);
            }
        }
    }

    if (height == 0.0)
    {
        height = 12.0;
    }
}

// A negative result is clamped to 0.
int result = height < 0.0 ? 0 : (int) height;
return result;
}

internal HorizontalAlignmentEnum Alignment()
{
return this.GetDefaultAlignment();
}

private HorizontalAlignmentEnum GetDefaultAlignment()
{
// This is a constant, so Alignment always reports Left.
return HorizontalAlignmentEnum.Left;
}

} 
}
