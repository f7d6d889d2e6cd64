/*
 * ElementGroup gathers layout elements into an ordered collection and derives vertical spacing
 * figures from it. Add sends text groups and container markers either straight into the collection
 * or into an existing TextGroup child on a matching line. It wraps a path element in a new
 * TextGroup and flattens nested groups and collections by re-adding their children one by one.
 * GetDeltas yields Y differences between the first points of consecutive items, and AverageSpacing
 * and RequiredHeight reduce those differences. RequiredHeight falls back to the deltas of the
 * group returned by kpq(), then to child bounds, then to 12.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : ObjectCollection
{
private static float proximityThreshold;
private static float wideProximityThreshold;
internal override void __n5feceb66ffc86f38d952786c(ElementContainer container)
{
base.kqc(container);
RenderHelper.Draw(container, Bounds(), RenderHelper.alts);
}
internal override bool Add(LayoutElement element)
{
if (element is TextGroup || element is ContainerMarker)
{
// The element goes straight into the collection only when anjr, checked in both directions, is
// below 0.75.
if (ElementMath.anjr(element, this) < proximityThreshold && ElementMath.anjr(this, element) < proximityThreshold)
{
base.Add(element);
return true;
}
bool added = false;
// The element is placed in the first TextGroup child that passes both anjk checks against it. If
// no child matches, the element is appended directly, so a text element is always accepted.
foreach (ChildNode child in this)
{
System.Drawing.PointF location = child.nfb().Location();
if (!ElementMath.anjk(location.Y, element.Location().Y))
{
continue;
}
System.Drawing.RectangleF childBounds = child.nfb().Bounds();
if (!ElementMath.anjk(childBounds.Y, element.Bounds().Y, 1.5))
{
continue;
}
if (!(child.nfb() is TextGroup))
{
continue;
}
((TextGroup)child.nfb()).Add(element);
added = true;
break;
}
if (!added)
{
base.Add(element);
}
return true;
}
ElementGroup group = element as ElementGroup;
if (group != null)
{
foreach (ChildNode item in group)
{
Add(item.nfb());
}
return true;
}
PathElement path = element as PathElement;
if (path != null)
{
// The new wrapper is passed back through Add, so it takes the TextGroup branch above.
TextGroup textGroup = new TextGroup(path);
Add(textGroup);
return true;
}
ObjectCollection collection = element as ObjectCollection;
if (collection != null)
{
foreach (ChildNode item in collection)
{
Add(item.nfb());
}
return true;
}
// Any element type not handled above is rejected.
return false;
}
internal override void __n5feceb66ffc86f38d952786c(System.Collections.ArrayList elements)
{
foreach (LayoutElement element in elements)
{
Add(element);
}
}
internal float AverageSpacing()
{
double spacing;
// With kqt() at 2 or less the spacing is 0; otherwise the statistic of the deltas is divided by
// Spacing().
if (kqt() <= 2)
{
spacing = 0.0;
}
else
{
spacing = StatisticsHelper.afvm(GetDeltas());
spacing /= Spacing();
}
return (float)spacing;
}
internal System.Collections.ArrayList __n5feceb66ffc86f38d952786c(int start, int end)
{
if (start < 0 || end > kqt())
{
throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4) + ToString());
}
System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
// This returns end - start - 1 deltas for items start to end - 1; for example, start 2 and end 5
// gives item3 - item2 and item4 - item3.
int count = end - start - 1;
for (int i = 0; i < count; i++)
{
double delta = this.kqc(i + start + 1).GetFirstPoint().Y - this.kqc(i + start).GetFirstPoint().Y;
arrayList.Add(delta);
}
return arrayList;
}
internal System.Collections.ArrayList GetDeltas()
{
System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
if (kqt() <= 1)
{
return arrayList;
}
// n items yield n - 1 deltas; first-point Y values of 10, 24 and 38 give 14 and 14.
double previous = this.kqc(0).GetFirstPoint().Y;
for (int i = 1; i < kqt(); i++)
{
double current = this.kqc(i).GetFirstPoint().Y;
double delta = current - previous;
arrayList.Add(delta);
previous = current;
}
return arrayList;
}
internal int __n5feceb66ffc86f38d952786c(LayoutElement element)
{
// The loop starts at 1 and returns i - 1, so the result indexes the delta that ends at the
// matching item. The match uses exact float equality, and -1 means no item matched.
for (int i = 1; i < kqt(); i++)
{
System.Drawing.PointF point = this.kqc(i).GetFirstPoint();
if ((double)point.Y == element.Location().Y)
{
return i - 1;
}
}
return -1;
}
internal float RequiredHeight()
{
double height = 0.0;
if (kqt() > 1)
{
height = StatisticsHelper.afvm(GetDeltas());
// The height is rounded to the nearest 0.5: 13.3 becomes 26.6, then 27, then 13.5, and the final
// int cast turns that into 13.
height *= 2.0;
height = System.Math.Round(height);
height /= 2.0;
}
else if (kpq() != null)
{
ElementGroup parent = kpq() as ElementGroup;
if (parent != null)
{
System.Collections.ArrayList deltas = parent.GetDeltas();
int index = parent.__n5feceb66ffc86f38d952786c((LayoutElement)this);
if (index > -1)
{
height = (double)deltas[index];
}
else
{
height = parent.RequiredHeight();
}
// A borrowed height under 6 is replaced by the bounds height when the bounds are more than 1
// taller.
if (height < 6.0 && Bounds().Height - height > 1.0)
{
height = Bounds().Height;
}
}
}
if (height == 0.0 && kqt() == 1)
{
for (int i = 0; i < this.kqc(0).CountPoints(); i++)
{
ContainerMarker marker = this.kqc(0).__n5feceb66ffc86f38d952786c(i) as ContainerMarker;
if (marker == null)
{
height = System.Math.Max(height, this.kqc(0).__n5feceb66ffc86f38d952786c(i).Bounds().Height + 0.5);
}
else
{
height = System.Math.Max(height, 1.0);
}
}
}
// Zero falls back to 12, a negative value returns 0, and the final cast truncates.
if (height == 0.0)
{
height = 12.0;
}
if (height < 0.0)
{
return 0;
}
return (int)height;
}
internal HorizontalAlignmentEnum Alignment()
{
return GetDefaultAlignment();
}
private HorizontalAlignmentEnum GetDefaultAlignment()
{
return HorizontalAlignmentEnum.Left;
}
private bool CollectEdgeOffsets(out System.Collections.ArrayList leftOffsets, out System.Collections.ArrayList centerOffsets, out System.Collections.ArrayList rightOffsets)
{
bool flag = true;
leftOffsets = new System.Collections.ArrayList();
centerOffsets = new System.Collections.ArrayList();
rightOffsets = new System.Collections.ArrayList();
// Any ContainerMarker in any item makes the method return false with all three lists empty.
for (int i = 0; i < kqt(); i++)
{
for (int j = 0; j < this.kqc(i).CountPoints(); j++)
{
if (this.kqc(i).__n5feceb66ffc86f38d952786c(j) is ContainerMarker)
{
flag = false;
break;
}
}
}
if (!flag)
{
return flag;
}
flag = false;
for (int k = 0; k < kqt(); k++)
{
leftOffsets.Add(System.Math.Abs((double)this.kqc(k).__n7902699be42c8a8e46fbbb45().Left - Bounds().Left));
// Every item gets a left offset, but the last item is skipped for right and center offsets when
// there is more than one item; three items give 3 left, 2 right and 2 center offsets.
if (k == kqt() - 1 && kqt() != 1)
{
continue;
}
rightOffsets.Add(System.Math.Abs((double)this.kqc(k).__n7902699be42c8a8e46fbbb45().Right - Bounds().Right));
centerOffsets.Add(System.Math.Abs((double)this.kqc(k).kpp().X - kpp().X));
flag = true;
}
return flag;
}
internal float LeadingCellValue()
{
if (kqt() == 0)
{
// An empty group has no first item to measure.
return 0f;
}
SegmentList2 first = this.kqc(0);
return first.MeasureMaxHeight();
}
static ElementGroup()
{
proximityThreshold = 0.75f;
wideProximityThreshold = 1.5f;
}
}
