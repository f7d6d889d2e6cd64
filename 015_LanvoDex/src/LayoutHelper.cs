/*
 * Regroups the layout elements of an ElementCollection2 into larger containers based on their
 * geometry. ArrangeContentInto walks elements in Top order and uses TryMerge and TryBuildContainer
 * to absorb row-aligned containers lying directly below or above an element, peeling off their
 * facing rows one at a time while adjacency, gap, region and inner-gap tests pass.
 * CollectWidthOrdered walks elements in Width order and folds heavily overlapping neighbours
 * together through MergeOverlapping and MergeInto. Both passes detach moved elements during the
 * walk, buffer them in an ElementSequence, append them back only after the loop and then
 * recalculate the collection once.
 */
using System.Collections;
using System.Linq;
using System;
using System.Windows.Media;
internal class LayoutHelper
{
    /// <summary>
    /// Upper bound used by HasRegularGaps for the gap deviation measured in units of 0.3, so the
    /// deviation itself may reach 0.75.
    /// </summary>
    private static readonly float maxGapRatio = 2.5f;
    private static readonly int defaultColumnCount = 5;

    /// <summary>
    /// The value is reached only through this property; nothing else in the class reads
    /// defaultColumnCount.
    /// </summary>
    internal static int DefaultColumnCount
    {
        get { return defaultColumnCount; }
    }

    /// <summary>
    /// Runs ArrangeContentInto with an empty exclusion list, so every element is considered.
    /// </summary>
    internal static bool ArrangeContent(ElementCollection2 collection)
    {

        return ArrangeContentInto(collection, new ElementList());
    }

    internal static bool ArrangeContentInto(ElementCollection2 collection, ElementList excluded)
    {
        // Accumulated with |=, so one successful merge anywhere makes the whole pass return true.
        bool result = false;
        // Elements lifted out during the walk wait here and are appended in one step after the
        // loop, followed by a single Recalculate.
        ElementSequence lineColumns = new ElementSequence();

        ElementList sorted = collection.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);

        foreach (LayoutItem element in sorted)
        {
            if (excluded.ContainsItem(element))
                continue;

            // The start point is captured before merging, and a change afterwards signals that a
            // merge reshaped the element.
            System.Drawing.PointF pointF = element.GetElement().StartPoint();

            // The || short-circuits, so merging with candidates above is tried only when merging
            // with candidates below produced nothing.
            bool flag = TryMerge(element, collection, lineColumns, excluded, false) ||
                    TryMerge(element, collection, lineColumns, excluded, true);

            // Only elements whose start point moved are queued for re-appending and detached from
            // their current slot.
            if (pointF != element.GetElement().StartPoint())
            {
                lineColumns.Add(element.GetElement());
                element.Detach();
            }

            result |= flag;
        }
        collection.AppendAll(lineColumns);
        collection.Recalculate();
        return result;
    }

    /// <summary>
    /// Delegates to BoxRules.Apply with an empty exclusion list.
    /// </summary>
    internal static bool ArrangeWithEngine(ElementCollection2 collection)
    {

        return BoxRules.Apply(collection, new ElementList());
    }

    /// <summary>
    /// Runs CollectWidthOrdered with an empty exclusion list.
    /// </summary>
    internal static bool CollectElements(ElementCollection2 collection)
    {

        return CollectWidthOrdered(collection, new ElementList());
    }

    internal static bool CollectWidthOrdered(ElementCollection2 collection, ElementList excluded)
    {
        bool result = false;

        ElementList sorted = collection.SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Width, true);

        ElementSequence lineRows = new ElementSequence();

        foreach (LayoutItem element in sorted)
        {
            // BlockCollection elements, excluded elements and elements without children are never
            // used as the base of a merge.
            if (element.GetElement() is BlockCollection || excluded.ContainsItem(element) || !element.GetElement().HasChildren())
                continue;

            System.Drawing.RectangleF rectangleF = element.GetElement().Bounds();
            if (rectangleF.IsEmpty)
                continue;

            // The neighbours are everything inside the element's bounds except the element itself,
            // BlockCollection elements and excluded items.
            ElementList neighbors = collection.FindInRegion(element.GetElement().Bounds(), false);
            neighbors.RemoveItem(element);
            RemoveBlockCollections(neighbors);
            neighbors.RemoveItems(excluded);
            bool isNeedMove = MergeOverlapping(element, neighbors);

            // For each neighbour, a TextBlock with no components is emptied straight into lineRows
            // by MoveTextElements. Otherwise both the neighbour and the base element are
            // recalculated if they are collections, and each is queued unless it is an
            // ImageElement2.
            if (isNeedMove)
            {
                foreach (LayoutItem item in neighbors)
                {
                    if (!MoveTextElements(item, lineRows))
                    {
                        if (item.GetElement() is ElementCollection2)
                        {
                            ((ElementCollection2)item.GetElement()).Recalculate();
                        }
                        if (!(item.GetElement() is ImageElement2))
                        {
                            lineRows.Add(item.GetElement());
                        }
                        if (element.GetElement() is ElementCollection2)
                        {
                            ((ElementCollection2)element.GetElement()).Recalculate();
                        }
                        if (!(element.GetElement() is ImageElement2))
                        {
                            lineRows.Add(element.GetElement());
                        }
                    }
                    // The neighbour and the base element are detached on every pass of this loop,
                    // whichever branch ran.
                    item.Detach();
                    element.Detach();
                }

            }

            result |= isNeedMove;
        }
        collection.AppendAll(lineRows);
        collection.Recalculate();
        return result;
    }

    /// <summary>
    /// Moves each child of a TextBlock that has no components into target, detaching it from the
    /// block. Returns true only if at least one child moved, so it returns false for
    /// non-TextBlocks, for blocks with components and for empty blocks.
    /// </summary>
    private static bool MoveTextElements(LayoutItem source, ElementSequence target)
    {
        bool result = false;

        TextBlock textBlock = source.GetElement() as TextBlock;
        if (textBlock != null)
        {
            if (textBlock.ComponentCount() == 0)
            {
                ElementList elements = textBlock.Elements();
                foreach (LayoutItem item in elements)
                {
                    result = true;
                    target.Add(item.GetElement());
                    item.Detach();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Takes the first item of the given row of source, adds its element to target and detaches the
    /// item; index must be a valid row of source.
    /// </summary>
    internal static void MoveElementAt(ElementContainer source, int index, ElementContainer target)
    {

        LayoutItem item = source.GetRow(index).ItemAt(0);
        target.Add(item.GetElement());
        item.Detach();
    }

    /// <summary>
    /// Gets candidates above or below element, drops BlockCollection and excluded items, and builds
    /// a container only if CanStackWith accepts them. On success that container is added to
    /// element, and every candidate still in the list is queued in moved and detached. Returns
    /// whether this happened.
    /// </summary>
    private static bool TryMerge(LayoutItem element, ElementCollection2 collection, ElementSequence moved, ElementList excluded, bool above)
    {
        bool result = false;

        ElementList candidates = (above ? collection.FindAbove(element, 0.3f, 0f) : collection.FindBelow(element, 0.3f, 0f));
        RemoveBlockCollections(candidates);
        candidates.RemoveItems(excluded);
        if (CanStackWith(candidates, element))
        {
            ElementContainer data = element.GetElement() as ElementContainer;
            if (data == null)
                throw new InvalidOperationException();

            // The anchor is the first item of the row facing the candidates: the first row when
            // looking above, the last row when looking below.
            LayoutItem2 anchor = (above ? data.GetRow(0).ElementAt(0) : data.GetRow(data.RowCount() - 1).ElementAt(0));
            ElementContainer merged;
            if (TryBuildContainer(anchor, candidates, out merged, collection, above))
            {
                data.Add(merged);
                result = true;
                foreach (LayoutItem item in candidates)
                {
                    moved.Add(item.GetElement());
                    item.Detach();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Collects the BlockCollection items first and removes them afterwards, rather than changing
    /// items inside its own foreach.
    /// </summary>
    private static void RemoveBlockCollections(ElementList items)
    {
        ElementList blocks = new ElementList();
        foreach (LayoutItem item in items)
        {
            if ((item.GetElement() is BlockCollection))
            {
                blocks.Add(item);
            }
        }

        items.RemoveItems(blocks);
    }

    /// <summary>
    /// Grows the container one row per round, starting from the boundary nearest the anchor. Each
    /// round takes the facing row of every candidate and the row behind it. The round is accepted
    /// when all facing items are vertically adjacent to the previous row and either the gaps are
    /// regular and the region is clear, or the inner gap clearly exceeds the gap to the anchor.
    /// </summary>
    private static bool TryBuildContainer(LayoutItem2 anchor, ElementList items, out ElementContainer container, ElementCollection2 collection, bool above)
    {
        bool result = false;
        container = null;

        ArrayList list = new ArrayList();
        list.Add(anchor);

        bool matched;
        do
        {
            ElementList candidates = GetBoundaryItems(items, above, false);
            ElementList innerCandidates = GetBoundaryItems(items, above, true);

            matched = AreAllAdjacent(list, candidates);
            // Operator precedence makes this matched & ((HasRegularGaps & IsRegionClear) |
            // HasLargerInnerGap), and the non-short-circuit operators evaluate all three tests in
            // every round.
            matched &= HasRegularGaps(list, candidates) & IsRegionClear(anchor, candidates, collection) | HasLargerInnerGap(candidates, innerCandidates, anchor);

            if (matched)
            {
                result = true;
                if (container == null)
                    container = new ElementContainer();

                // The accepted row becomes the reference row for the next round's adjacency check,
                // so the anchor is used only in the first round.
                list.Clear();
                foreach (LayoutItem item in candidates)
                {
                    list.Add(item.GetElement());
                    item.Detach();
                }
                container.AddItems(list);
                // Containers reduced to a trivial state by the detaches are dropped from items,
                // which lets the loop run out.
                RemoveTrivialContainers(items);
            }

            // The loop stops at the first rejected round or when items becomes empty.
            matched &= !items.IsEmpty();
        }
        while (matched);

        // The container is attached to the anchor only if at least one round succeeded; otherwise
        // the out value stays null.
        if (container != null)
            container.Attach(anchor);

        return result;
    }

    /// <summary>
    /// Compares the mean vertical gap ratio between the facing rows and the rows behind them with
    /// the mean ratio from the facing rows to the anchor. For example, an inner mean of 1.8 and an
    /// anchor mean of 0.9 gives true, while an inner mean of 0.8 gives false whatever the anchor
    /// mean. If outer or inner is empty, the float divisions give NaN and both comparisons are
    /// false.
    /// </summary>
    private static bool HasLargerInnerGap(ElementList outer, ElementList inner, LayoutItem2 anchor)
    {
        float num = 0f;
        int num2 = 0;
        float num3 = 0f;
        for (int i = 0; i < outer.ItemCount(); i++)
        {
            for (int j = 0; j < inner.ItemCount(); j++)
            {
                num2++;
                num += (float)LayoutGeometry.VerticalGapRatio(outer.GetItem(i).GetElement(), inner.GetItem(j).GetElement());
            }

            num3 += (float)LayoutGeometry.VerticalGapRatio(outer.GetItem(i).GetElement(), anchor);
        }

        num3 /= outer.ItemCount();
        num /= num2;

        return num > 1f && num3 < num;
    }

    /// <summary>
    /// Unions the anchor bounds with each candidate's owner bounds and returns false if that area
    /// touches an ElementCollection2 that already forms a grid: a taller-than-wide one with at
    /// least two columns, or any other with at least three rows. All other intersecting elements
    /// are ignored.
    /// </summary>
    private static bool IsRegionClear(LayoutItem2 anchor, ElementList candidates, ElementCollection2 collection)
    {
        bool flag = true;
        System.Drawing.RectangleF arg = anchor.Bounds();
        foreach (LayoutItem item in candidates)
        {
            arg = System.Drawing.RectangleF.Union(arg, item.GetElement().GetOwner().Bounds());

        }

        ElementList intersecting = collection.FindIntersecting(arg, 0.001f);
        foreach (LayoutItem item2 in intersecting)
        {
            if (!(item2.GetElement() is ElementCollection2))
                continue;
            ElementCollection2 other = (ElementCollection2)item2.GetElement();
            if (LayoutGeometry.IsTallerThanWide(item2.GetElement()))
            {
                if (other.ColumnCount() < 2)
                    continue;
            }
            else if (other.RowCount() < 3)
            {
                continue;
            }
            flag = false;
            break;
        }

        return flag;
    }

    /// <summary>
    /// True only if candidates is non-empty and every anchor–candidate pair is vertically adjacent;
    /// the break leaves only the inner loop, but a false result is never reset.
    /// </summary>
    private static bool AreAllAdjacent(ArrayList anchors, ElementList candidates)
    {
        bool result = !candidates.IsEmpty();
        foreach (LayoutItem2 item in anchors)
        {
            foreach (LayoutItem item2 in candidates)
            {
                if (LayoutGeometry.IsVerticallyAdjacent(item, item2.GetElement()))
                    continue;
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Requires both lists to be non-empty, and takes horizontal gap ratios between consecutive
    /// candidates in list order. With a single candidate there are no gaps and the result is true.
    /// Otherwise the deviation divided by 0.3 must not exceed maxGapRatio: a deviation of 0.6 gives
    /// 2.0 and passes, 0.9 gives 3.0 and fails, and zero always passes.
    /// </summary>
    private static bool HasRegularGaps(ArrayList anchors, ElementList candidates)
    {
        bool result = !candidates.IsEmpty() && anchors.Count != 0;
        if (!result)
            return result;

        LayoutItem previous = null;
        ArrayList arrayList = new ArrayList();

        foreach (LayoutItem current in candidates)
        {
            if (previous != null)
            {
                double num = LayoutGeometry.HorizontalGapRatio(current.GetElement(), previous.GetElement());
                arrayList.Add(num);
            }
            previous = current;
        }

        if (arrayList.Count == 0)
            return result;

        double num2 = StatisticsHelper.Deviation(arrayList);
        if (num2 != 0.0)
        {
            // 0.30000001192092896 is the double value of the float 0.3f.
            result = num2 / 0.30000001192092896 <= maxGapRatio;
        }
        else
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Each container is recalculated before the IsTrivial test, and trivial ones are detached and
    /// then removed from items after the loop.
    /// </summary>
    private static void RemoveTrivialContainers(ElementList items)
    {
        ElementList trivial = new ElementList();

        foreach (LayoutItem item in items)
        {
            ElementContainer container = item.GetElement() as ElementContainer;
            if (container == null)
                continue;

            container.Recalculate();
            if (!container.IsTrivial())
                continue;

            item.Detach();
            trivial.Add(item);
        }

        items.RemoveItems(trivial);
    }

    /// <summary>
    /// For each ElementContainer, takes the first item of its last row (atEnd) or its first row.
    /// With inner it takes the row one step further in, the second-to-last or the second, and skips
    /// containers that have a single row. Containers with zero columns are detached and add
    /// nothing, though they stay in items. ContainerElement items are added as they are.
    /// </summary>
    private static ElementList GetBoundaryItems(ElementList items, bool atEnd, bool inner)
    {
        ElementList boundary = new ElementList();

        foreach (LayoutItem item in items)
        {
            ElementContainer container = item.GetElement() as ElementContainer;
            if (container != null)
            {
                if (container.ColumnCount() == 0)
                {
                    item.Detach();
                    continue;
                }

                if (inner)
                {
                    if (atEnd)
                    {
                        if (container.RowCount() - 2 >= 0)
                            boundary.Add(container.GetRow(container.RowCount() - 2).ItemAt(0));
                    }
                    else if (container.RowCount() > 1)
                    {
                        boundary.Add(container.GetRow(1).ItemAt(0));
                    }
                }
                else if (atEnd)
                    boundary.Add(container.GetRow(container.RowCount() - 1).ItemAt(0));
                else
                    boundary.Add(container.GetRow(0).ItemAt(0));
            }

            ContainerElement data = item.GetElement() as ContainerElement;
            if (data != null)
            {
                boundary.Add(item);
            }
        }

        return boundary;
    }

    /// <summary>
    /// Rejects the stack if any candidate is taller than wide or has an aspect ratio above 1, or if
    /// element is not an ElementContainer. Otherwise it accepts when either the element bounds or
    /// the candidates' combined bounds are largely horizontally contained in the other.
    /// </summary>
    private static bool CanStackWith(ElementList candidates, LayoutItem element)
    {
        bool result = true;

        System.Drawing.RectangleF rectangleF = candidates.GetBounds();
        foreach (LayoutItem item in candidates)
        {
            if (LayoutGeometry.IsTallerThanWide(item.GetElement()) || LayoutGeometry.AspectRatio(item.GetElement()) > 1f)
            {
                result = false;
                break;
            }
        }

        if (!result)
            return false;

        if (!(element.GetElement() is ElementContainer)) return false;

        if (LayoutGeometry.IsLargelyHorizontallyContained(element.GetElement().Bounds(), rectangleF))
        {
            return true;
        }

        return LayoutGeometry.IsLargelyHorizontallyContained(rectangleF, element.GetElement().Bounds());
    }

    /// <summary>
    /// Skips neighbours without children and merges into the element any neighbour that largely
    /// overlaps it in either direction. For an ElementCollection2 neighbour that only partly
    /// intersects, the items inside the intersection are handled recursively. When that call
    /// reports a merge, the nested collection is recalculated and written back into its item with
    /// Replace.
    /// </summary>
    private static bool MergeOverlapping(LayoutItem element, ElementList neighbors)
    {
        bool result = false;
        foreach (LayoutItem item in neighbors)
        {
            if (!item.GetElement().HasChildren())
                continue;

            if (LayoutGeometry.IsLargelyOverlapping(item.GetElement(), element.GetElement()) ||
                LayoutGeometry.IsLargelyOverlapping(element.GetElement(), item.GetElement()))
            {
                MergeInto(item, element);
                result = true;
                continue;
            }

            System.Drawing.RectangleF intersection = System.Drawing.RectangleF.Intersect(element.GetElement().Bounds(), item.GetElement().Bounds());
            if (intersection.IsEmpty)
                continue;

            if (!(item.GetElement() is ElementCollection2))
                continue;

            ElementCollection2 inner = (ElementCollection2)item.GetElement();
            ElementList contained = inner.FindWithin(intersection);
            result = MergeOverlapping(element, contained);
            if (result)
            {
                inner.Recalculate();
                item.Replace(inner);
            }
        }

        return result;
    }

    /// <summary>
    /// Adds source's element into target. A group target that is an ElementContainer receives it
    /// directly, a group TextBlock is wrapped together with the source in a new ElementContainer,
    /// and any other group throws ArgumentException. A GuideName target is paired with the source
    /// in a new container; for any other target nothing happens and source stays attached.
    /// </summary>
    private static void MergeInto(LayoutItem source, LayoutItem target)
    {
        LayoutItem2 targetElement = target.GetElement();
        LayoutItem2 sourceElement = source.GetElement();

        if (targetElement.IsGroup())
        {
            ElementContainer container = targetElement as ElementContainer;
            if (container != null)
            {
                source.Detach();
                container.Add(sourceElement);
                target.Replace(container);
                return;
            }

            if (!(targetElement is TextBlock))
                throw new ArgumentException(targetElement.ToString());

            ElementContainer group = new ElementContainer();
            group.Add(targetElement);
            source.Detach();
            group.Add(sourceElement);
            target.Replace(group);
            return;
        }

        if (targetElement is GuideName)
        {
            ElementContainer pair = new ElementContainer();
            pair.Add(targetElement);
            pair.Add(sourceElement);
            source.Detach();
            target.Replace(pair);
        }
    }
}
