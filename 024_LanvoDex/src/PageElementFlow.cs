/*
 * Merges stacked or overlapping layout elements on a page into groups, along two paths.
 * FlowPageElements walks nodes sorted by top and grows each ElementGroup row by row with aligned
 * rows taken from groups below it, or failing that from groups above it. CollectElementsByWidth
 * walks nodes sorted by width and attaches visible neighbours that contain, or are contained by, a
 * node. Both paths detach the changed nodes and queue their elements in an ElementBuffer, and the
 * page gets them back only after the loop through AddElements and Refresh. Each path returns true
 * if any node merged.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageElementFlow
{
    /// <summary>
    /// Limit used by HasRegularSpacing: the average gap divided by 0.3 must be at most 2.5, so the
    /// average gap can be at most 0.75 (0.6 gives 2.0 and passes; 0.9 gives 3.0 and fails).
    /// </summary>
    private static readonly float LargestAllowBlankLineQuotient = 2.5f;
    private static readonly int RequireLineLimit = 5;

    internal static bool CanFlowPage(ObjectCollection page)
    {
        // Runs the full flow with an empty ignore set, so every top-level node is considered and
        // the page is changed, not merely tested.
        return FlowPageElements(page, new ElementCollection2());
    }

    internal static bool FlowPageElements(ObjectCollection page, ElementCollection2 ignoreSet)
    {
        bool result = false;
        ElementBuffer buffer = new ElementBuffer();
        ElementCollection2 nodes = page.GetChildNodes(PageElementSortDimensionEnum.Top, false);
        foreach (ChildNode node in nodes)
        {
            if (ignoreSet.Contains(node))
            {
                continue;
            }
            // The first point is captured so that after merging the code can tell whether the
            // element now starts somewhere else.
            PointF firstPoint = node.GetElement().GetFirstPoint();
            // The || short-circuits: rows from below are tried first, and rows from above only
            // when nothing merged below, so a node merges in at most one direction per pass.
            bool merged = MergeNode(node, page, buffer, ignoreSet, false)
                || MergeNode(node, page, buffer, ignoreSet, true);
            // An element whose first point moved is queued in the buffer and its node detached, so
            // it goes back to the page through AddElements after the loop.
            if (firstPoint != node.GetElement().GetFirstPoint())
            {
                buffer.Add(node.GetElement());
                node.Detach();
            }
            result |= merged;
        }
        // The buffer holds both the moved group elements and the detached candidate elements left
        // over from MergeNode.
        page.AddElements(buffer);
        page.Refresh();
        return result;
    }

    internal static bool FlowPageWithDefaults(ObjectCollection page)
    {
        // Same empty-ignore-set pattern as CanFlowPage, but the work is done by
        // PageFlowHelper.DefaultSortByTop.
        return PageFlowHelper.DefaultSortByTop(page, new ElementCollection2());
    }

    internal static bool CollectPageElements(ObjectCollection page)
    {
        return CollectElementsByWidth(page, new ElementCollection2());
    }

    internal static bool CollectElementsByWidth(ObjectCollection page, ElementCollection2 ignoreSet)
    {
        bool result = false;
        ElementCollection2 nodes = page.GetChildNodes(PageElementSortDimensionEnum.Width, true);
        ElementBuffer buffer = new ElementBuffer();
        foreach (ChildNode node in nodes)
        {
            // Collections, ignored nodes, invisible elements and elements with empty bounds are
            // never merge targets.
            if (node.GetElement() is ElementCollection)
            {
                continue;
            }
            if (ignoreSet.Contains(node))
            {
                continue;
            }
            if (!node.GetElement().IsVisible)
            {
                continue;
            }
            RectangleF bounds = node.GetElement().Bounds;
            if (bounds.IsEmpty)
            {
                continue;
            }
            // Neighbours are the nodes inside the node's bounds, minus the node itself,
            // collections and ignored nodes.
            ElementCollection2 neighbours = page.GetNodesInBounds(node.GetElement().Bounds, false);
            neighbours.Remove(node);
            RemoveCollections(neighbours);
            neighbours.RemoveAll(ignoreSet);
            bool merged = MergeIntoNode(node, neighbours);
            if (merged)
            {
                // After a merge, an unsegmented TextGroup neighbour hands its children straight to
                // the buffer. Any other neighbour, and the node itself, is refreshed if it is an
                // ObjectCollection, so its bounds include what was attached, and is then buffered
                // unless it is a ContainerElement.
                foreach (ChildNode neighbour in neighbours)
                {
                    if (!AddTextGroupElements(neighbour, buffer))
                    {
                        if (neighbour.GetElement() is ObjectCollection)
                        {
                            ObjectCollection neighbourCollection = (ObjectCollection)neighbour.GetElement();
                            neighbourCollection.Refresh();
                        }
                        if (!(neighbour.GetElement() is ContainerElement))
                        {
                            buffer.Add(neighbour.GetElement());
                        }
                        if (node.GetElement() is ObjectCollection)
                        {
                            ObjectCollection nodeCollection = (ObjectCollection)node.GetElement();
                            nodeCollection.Refresh();
                        }
                        if (!(node.GetElement() is ContainerElement))
                        {
                            buffer.Add(node.GetElement());
                        }
                    }
                    // Both nodes are detached in every case; their content reaches the page again
                    // only through the buffer.
                    neighbour.Detach();
                    node.Detach();
                }
            }
            result |= merged;
        }
        page.AddElements(buffer);
        page.Refresh();
        return result;
    }

    /// <summary>
    /// Flattens a TextGroup with no segments by moving each child element into the buffer. It
    /// returns true only if at least one child moved, so an empty or segmented TextGroup makes the
    /// caller fall back to buffering whole elements.
    /// </summary>
    private static bool AddTextGroupElements(ChildNode node, ElementBuffer buffer)
    {
        bool result = false;
        TextGroup textGroup = node.GetElement() as TextGroup;
        if (textGroup == null)
        {
            return result;
        }
        if (textGroup.SegmentCount != 0)
        {
            return result;
        }
        ElementCollection2 elements = textGroup.Elements;
        foreach (ChildNode item in elements)
        {
            result = true;
            buffer.Add(item.GetElement());
            item.Detach();
        }
        return result;
    }

    internal static void MoveElementAt(ElementGroup source, int index, ElementGroup target)
    {
        // CreateView(0) yields a node for the child's first element; that element is added to
        // target and then detached from source.
        ChildNode node = source.GetChild(index).CreateView(0);
        target.Add(node.GetElement());
        node.Detach();
    }

    private static bool MergeNode(ChildNode node, ObjectCollection page, ElementBuffer buffer, ElementCollection2 ignoreSet, bool fromTop)
    {
        bool result = false;
        ElementCollection2 candidates;
        if (fromTop)
        {
            // Candidates are the nearby groups above the node when fromTop is set, and below it
            // otherwise.
            candidates = page.GetNodesAbove(node, 0.3f, 0f);
        }
        else
        {
            candidates = page.GetNodesBelow(node, 0.3f, 0f);
        }
        RemoveCollections(candidates);
        candidates.RemoveAll(ignoreSet);
        // IsWithinGroup rejects complex or multi-column candidates, non-group nodes, and cases
        // where neither the node's bounds nor the candidates' combined bounds contain the other.
        if (!IsWithinGroup(candidates, node))
        {
            return result;
        }
        ElementGroup group = node.GetElement() as ElementGroup;
        if (group == null)
        {
            // IsWithinGroup already returned false for nodes that are not ElementGroups, so this
            // throw only guards the cast.
            throw new InvalidOperationException(string.Empty);
        }
        LayoutElement anchor;
        if (fromTop)
        {
            // The anchor is the row next to the candidates: the first child's first element when
            // rows come from above, and the last child's when they come from below.
            anchor = group.GetChild(0).GetElementAt(0);
        }
        else
        {
            anchor = group.GetChild(group.GetChildCount() - 1).GetElementAt(0);
        }
        ElementGroup mergedGroup;
        if (!TryBuildGroup(anchor, candidates, out mergedGroup, page, fromTop))
        {
            return result;
        }
        group.Add(mergedGroup);
        result = true;
        // Every candidate, including the groups whose rows were moved into mergedGroup, is
        // detached and buffered for re-adding.
        foreach (ChildNode candidate in candidates)
        {
            buffer.Add(candidate.GetElement());
            candidate.Detach();
        }
        return result;
    }

    private static void RemoveCollections(ElementCollection2 nodes)
    {
        ElementCollection2 collections = new ElementCollection2();
        foreach (ChildNode node in nodes)
        {
            if (node.GetElement() is ElementCollection)
            {
                collections.Add(node);
            }
        }
        nodes.RemoveAll(collections);
    }

    /// <summary>
    /// Repeatedly peels the nearest row off each candidate group and appends it to a new group
    /// while that row lines up with the previous one. The comparison row starts as the anchor alone
    /// and becomes the last merged row after each merge, while the anchor itself stays fixed for
    /// the region and distance tests.
    /// </summary>
    private static bool TryBuildGroup(LayoutElement element, ElementCollection2 nodes, out ElementGroup group, ObjectCollection page, bool fromTop)
    {
        bool result = false;
        group = null;
        ArrayList row = new ArrayList();
        row.Add(element);
        bool canMerge;
        do
        {
            ElementCollection2 nearestRow = SelectRowNodes(nodes, fromTop, false);
            ElementCollection2 nextRow = SelectRowNodes(nodes, fromTop, true);
            canMerge = AreAligned(row, nearestRow);
            // Because & binds tighter than |, this evaluates as aligned && ((regular spacing &&
            // free region) || closer to anchor). The non-short-circuit operators also make every
            // helper run on each pass.
            canMerge &= HasRegularSpacing(row, nearestRow) & IsRegionFree(element, nearestRow, page) | IsCloserToRow(nearestRow, nextRow, element);
            if (canMerge)
            {
                result = true;
                if (group == null)
                {
                    group = new ElementGroup();
                }
                row.Clear();
                foreach (ChildNode node in nearestRow)
                {
                    row.Add(node.GetElement());
                    node.Detach();
                }
                group.AddElements(row);
                // Groups emptied by the detach above are purged, so the next pass sees only rows
                // that remain.
                RemoveEmptyGroups(nodes);
            }
            // The loop stops at the first row that fails or when no candidates remain.
            canMerge &= !nodes.IsEmpty();
        }
        while (canMerge);
        if (group != null)
        {
            group.SetAnchor(element);
        }
        return result;
    }

    /// <summary>
    /// Compares the average distance from the row's items to the anchor with the average pairwise
    /// distance from the row to the next row. Example: anchor distances 2 and 4 give 3; a next-row
    /// average of 5 returns true, while a next-row average of 0.8 returns false at once. With an
    /// empty next row, 0/0 gives NaN, the &gt; 1 test fails, and the method returns false.
    /// </summary>
    private static bool IsCloserToRow(ElementCollection2 row, ElementCollection2 nextRow, LayoutElement element)
    {
        float nextDistance = 0f;
        int pairCount = 0;
        float ownDistance = 0f;
        for (int i = 0; i < row.GetCount(); i++)
        {
            for (int j = 0; j < nextRow.GetCount(); j++)
            {
                pairCount++;
                nextDistance += (float)ElementMath.GetDistance(row.GetAt(i).GetElement(), nextRow.GetAt(j).GetElement());
            }
            ownDistance += (float)ElementMath.GetDistance(row.GetAt(i).GetElement(), element);
        }
        ownDistance /= row.GetCount();
        nextDistance /= pairCount;
        if (!(nextDistance > 1f))
        {
            return false;
        }
        return ownDistance < nextDistance;
    }

    private static bool IsRegionFree(LayoutElement element, ElementCollection2 row, ObjectCollection page)
    {
        bool result = true;
        RectangleF region = element.Bounds;
        foreach (ChildNode node in row)
        {
            // The region is the anchor's bounds joined with the parent bounds of each row element,
            // which covers the whole groups the row comes from.
            region = RectangleF.Union(region, node.GetElement().GetParent().Bounds);
        }
        ElementCollection2 covered = page.GetNodesInRectangle(region, 0.001f);
        foreach (ChildNode node in covered)
        {
            if (!(node.GetElement() is ObjectCollection))
            {
                continue;
            }
            ObjectCollection collection = (ObjectCollection)node.GetElement();
            // A complex collection blocks the merge once it has two or more elements, and a plain
            // collection blocks it at three or more children; smaller collections are ignored.
            if (ElementMath.IsComplex(node.GetElement()))
            {
                if (collection.GetElementCount() < 2)
                {
                    continue;
                }
                result = false;
                break;
            }
            if (collection.GetChildCount() < 3)
            {
                continue;
            }
            result = false;
            break;
        }
        return result;
    }

    private static bool AreAligned(ArrayList row, ElementCollection2 nodes)
    {
        // An empty node set is never aligned. The inner break only exits the inner loop, but once
        // result is false it stays false.
        bool result = !nodes.IsEmpty();
        foreach (LayoutElement element in row)
        {
            foreach (ChildNode node in nodes)
            {
                if (!ElementMath.IsAligned(element, node.GetElement()))
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    private static bool HasRegularSpacing(ArrayList row, ElementCollection2 nodes)
    {
        bool result;
        if (nodes.IsEmpty())
        {
            result = false;
        }
        else
        {
            result = row.Count != 0;
        }
        if (!result)
        {
            return result;
        }
        ChildNode previous = null;
        ArrayList gaps = new ArrayList();
        foreach (ChildNode node in nodes)
        {
            if (previous != null)
            {
                // Gaps are measured between consecutive nodes in collection order, so a single
                // node yields no gaps and passes.
                double gap = ElementMath.GetGap(node.GetElement(), previous.GetElement());
                gaps.Add(gap);
            }
            previous = node;
        }
        if (gaps.Count == 0)
        {
            return result;
        }
        double averageGap = StatisticsHelper.Average(gaps);
        // An average gap of zero counts as regular spacing and skips the quotient test.
        if (averageGap != 0.0)
        {
            result = averageGap / 0.3f <= LargestAllowBlankLineQuotient;
        }
        else
        {
            result = true;
        }
        return result;
    }

    private static void RemoveEmptyGroups(ElementCollection2 nodes)
    {
        // Empty nodes are gathered into a separate collection and removed after the loop, so the
        // collection being enumerated is not changed inside it.
        ElementCollection2 emptyNodes = new ElementCollection2();
        foreach (ChildNode node in nodes)
        {
            ElementGroup group = node.GetElement() as ElementGroup;
            if (group == null)
            {
                continue;
            }
            group.Refresh();
            if (group.IsEmpty())
            {
                node.Detach();
                emptyNodes.Add(node);
            }
        }
        nodes.RemoveAll(emptyNodes);
    }

    private static ElementCollection2 SelectRowNodes(ElementCollection2 nodes, bool fromLast, bool secondRow)
    {
        ElementCollection2 result = new ElementCollection2();
        foreach (ChildNode node in nodes)
        {
            ElementGroup group = node.GetElement() as ElementGroup;
            if (group != null)
            {
                // Groups with no elements are detached and skipped here but stay in nodes until
                // RemoveEmptyGroups runs.
                if (group.GetElementCount() == 0)
                {
                    node.Detach();
                    continue;
                }
                // With secondRow unset, the row nearest the anchor is taken (first child, or last
                // child when fromLast is set). With secondRow set, the row beyond it is taken
                // (second child, or second to last), and groups with only one row contribute
                // nothing.
                if (!secondRow)
                {
                    if (!fromLast)
                    {
                        result.Add(group.GetChild(0).CreateView(0));
                    }
                    else
                    {
                        result.Add(group.GetChild(group.GetChildCount() - 1).CreateView(0));
                    }
                }
                else if (!fromLast)
                {
                    if (group.GetChildCount() > 1)
                    {
                        result.Add(group.GetChild(1).CreateView(0));
                    }
                }
                else if (group.GetChildCount() - 2 >= 0)
                {
                    result.Add(group.GetChild(group.GetChildCount() - 2).CreateView(0));
                }
            }
            // ContainerMarker nodes are added as themselves for both row choices.
            ContainerMarker marker = node.GetElement() as ContainerMarker;
            if (marker != null)
            {
                result.Add(node);
            }
        }
        return result;
    }

    private static bool IsWithinGroup(ElementCollection2 nodes, ChildNode node)
    {
        bool result = true;
        RectangleF bounds = nodes.GetBounds();
        foreach (ChildNode item in nodes)
        {
            if (ElementMath.IsComplex(item.GetElement()) || ElementMath.GetColumnSpan(item.GetElement()) > 1f)
            {
                result = false;
                break;
            }
        }
        if (!result)
        {
            return false;
        }
        if (!(node.GetElement() is ElementGroup))
        {
            return false;
        }
        if (ElementMath.Contains(node.GetElement().Bounds, bounds))
        {
            return true;
        }
        return ElementMath.Contains(bounds, node.GetElement().Bounds);
    }

    /// <summary>
    /// Attaches each visible item that contains, or is contained by, the node. For an
    /// ObjectCollection that only overlaps the node, it recurses into the collection's members that
    /// intersect the overlap, and refreshes and reassigns the collection when that recursion
    /// reports a merge.
    /// </summary>
    private static bool MergeIntoNode(ChildNode node, ElementCollection2 nodes)
    {
        bool result = false;
        foreach (ChildNode item in nodes)
        {
            if (!item.GetElement().IsVisible)
            {
                continue;
            }
            if (ElementMath.Contains(item.GetElement(), node.GetElement())
                || ElementMath.Contains(node.GetElement(), item.GetElement()))
            {
                AttachTo(item, node);
                result = true;
                continue;
            }
            RectangleF intersection = RectangleF.Intersect(node.GetElement().Bounds, item.GetElement().Bounds);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (!(item.GetElement() is ObjectCollection))
            {
                continue;
            }
            ObjectCollection collection = (ObjectCollection)item.GetElement();
            ElementCollection2 intersecting = collection.GetNodesIntersecting(intersection);
            result = MergeIntoNode(node, intersecting);
            if (result)
            {
                collection.Refresh();
                item.SetElement(collection);
            }
        }
        return result;
    }

    /// <summary>
    /// Moves source into target's element. A target ElementGroup takes source directly; a TextGroup
    /// or PathElement target is wrapped together with source in a new ElementGroup; any other group
    /// type throws. Any other target leaves both nodes unchanged.
    /// </summary>
    private static void AttachTo(ChildNode source, ChildNode target)
    {
        LayoutElement targetElement = target.GetElement();
        LayoutElement sourceElement = source.GetElement();
        if (targetElement.IsGroup)
        {
            ElementGroup group = targetElement as ElementGroup;
            if (group != null)
            {
                source.Detach();
                group.Add(sourceElement);
                target.SetElement(group);
                return;
            }
            if (!(targetElement is TextGroup))
            {
                throw new ArgumentException(string.Empty + targetElement.ToString());
            }
            ElementGroup textGroupHolder = new ElementGroup();
            textGroupHolder.Add(targetElement);
            source.Detach();
            textGroupHolder.Add(sourceElement);
            target.SetElement(textGroupHolder);
            return;
        }
        if (targetElement is PathElement)
        {
            ElementGroup pathGroup = new ElementGroup();
            pathGroup.Add(targetElement);
            pathGroup.Add(sourceElement);
            source.Detach();
            target.SetElement(pathGroup);
        }
    }

    /// <summary>
    /// Returns the fixed limit of 5 held in RequireLineLimit.
    /// </summary>
    internal static int GetMaxRowCount()
    {
        return RequireLineLimit;
    }
}
