/*
 * Merges page elements that overlap or line up into combined groups, working over a block's
 * children sorted by position. The first pass walks children in Top order and, for each
 * ElementList3, tries to pull edge words from neighbouring word lists. It searches with
 * LayoutColumn first and LayoutRowAlternate second, and keeps pulling while the overlap, gap,
 * one-line and concave tests agree. The second pass walks children sorted by Width and wraps pairs
 * where one contains the other through Swap, recursing into intersecting ContentNode2 blocks. Both
 * passes gather displaced items in a TextFlowLayout, append it to the block after the loop and
 * then call ApplyNested; members of floatingZones are skipped and removed from every candidate
 * set.
 */
using System;

using System.Drawing;
using System.Collections;

class ElementLayoutHelper
{
    /// <summary>
    /// Runs the word-merging pass with an empty exclusion set; returns true if any child gained
    /// words.
    /// </summary>
    internal static bool LayoutVertically(ContentNode2 block)
    {
        return LayoutVerticallyWith(block, new ElementCollection3());
    }

    /// <summary>
    /// Returns true when ProcessWord merged words into at least one child. Children contained in
    /// floatingZones are neither processed nor used as merge candidates.
    /// </summary>
    internal static bool LayoutVerticallyWith(ContentNode2 block, ElementCollection3 floatingZones)
    {
        bool result = false;

        // Holds items taken out of their places during the loop; they go back into the block in a
        // single AppendGroup call once every child has been visited.
        TextFlowLayout originalChildElements = new TextFlowLayout();

        foreach (ItemLocation pageElementLocation in block.Arrange(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false))
        {
            if (floatingZones.ContainsItem(pageElementLocation))
            {
                continue;
            }

            // The PointF from IsEnabled() is captured before merging. If it differs afterwards,
            // the item is moved into originalChildElements and its old location is reset.
            PointF currentElementTop = pageElementLocation.Item.IsEnabled();

            // The LayoutColumn search (isLastWord false) runs first; because || short-circuits,
            // the LayoutRowAlternate search runs only when the first one merged nothing.
            bool processed = ProcessWord(pageElementLocation, block, originalChildElements, floatingZones, false)
                || ProcessWord(pageElementLocation, block, originalChildElements, floatingZones, true);

            if (currentElementTop != pageElementLocation.Item.IsEnabled())
            {
                originalChildElements.Add(pageElementLocation.Item);
                pageElementLocation.Reset();
            }

            // Once any child has merged, |= keeps the result true.
            result |= processed;
        }

        // ApplyNested is called after AppendGroup, so displaced items are already back in the
        // block when it runs.
        block.AppendGroup(originalChildElements);
        block.ApplyNested();
        return result;
    }

    internal static bool LayoutVertically2(ContentNode2 flow)
    {
        // Delegates entirely to StrokeSimplifier.CollectVisible with an empty exclusion set.
        return StrokeSimplifier.CollectVisible(flow, new ElementCollection3());
    }

    internal static bool LayoutHorizontally(ContentNode2 block)
    {
        return LayoutHorizontallyWith(block, new ElementCollection3());
    }

    /// <summary>
    /// Returns true when MergeOverlapping merged at least one child. Children are skipped if they
    /// are PageLayoutBuilder items, members of floatingZones, not visible, or have empty bounds.
    /// </summary>
    internal static bool LayoutHorizontallyWith(ContentNode2 block, ElementCollection3 floatingZones)
    {
        bool result = false;

        ElementCollection3 sortedLocations = block.Arrange(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Width, true);

        TextFlowLayout originalChildElements = new TextFlowLayout();

        foreach (ItemLocation pageElementLocation in sortedLocations)
        {
            if (pageElementLocation.Item is PageLayoutBuilder)
            {
                continue;
            }

            if (floatingZones.ContainsItem(pageElementLocation))
            {
                continue;
            }

            if (!pageElementLocation.Item.IsVisible())
            {
                continue;
            }

            RectangleF zone = pageElementLocation.Item.Bounds();
            if (zone.IsEmpty)
            {
                continue;
            }

            // Candidates are the block's children that intersect this element's bounds. The
            // element itself, any PageLayoutBuilder and any member of floatingZones are then
            // removed from that set.
            ElementCollection3 floatingCollection = block.FilterIntersecting(pageElementLocation.Item.Bounds(), false);
            floatingCollection.RemoveItem(pageElementLocation);
            RemoveLayoutBuilders(floatingCollection);
            floatingCollection.RemoveEachFrom(floatingZones);

            bool merged = MergeOverlapping(pageElementLocation, floatingCollection);

            // After a merge, every candidate's location is reset along with the element's own.
            // Before the reset, a TextLine whose Count3() is 0 hands over its runs; any other
            // candidate is flattened with ApplyNested if it is a block and re-added unless it is
            // EmptyProperties.
            if (merged)
            {
                foreach (ItemLocation floatingLocation in floatingCollection)
                {
                    if (!MoveTextLineElements(floatingLocation, originalChildElements))
                    {
                        if (floatingLocation.Item is ContentNode2)
                        {
                            ContentNode2 floatingBlock = (ContentNode2)floatingLocation.Item;
                            floatingBlock.ApplyNested();
                        }

                        if (!(floatingLocation.Item is EmptyProperties))
                        {
                            originalChildElements.Add(floatingLocation.Item);
                        }

                        if (pageElementLocation.Item is ContentNode2)
                        {
                            ContentNode2 wordBlock = (ContentNode2)pageElementLocation.Item;
                            wordBlock.ApplyNested();
                        }

                        if (!(pageElementLocation.Item is EmptyProperties))
                        {
                            originalChildElements.Add(pageElementLocation.Item);
                        }
                    }

                    floatingLocation.Reset();
                    pageElementLocation.Reset();
                }
            }

            result |= merged;
        }

        block.AppendGroup(originalChildElements);
        block.ApplyNested();
        return result;
    }

    /// <summary>
    /// Only a TextLine whose Count3() is 0 qualifies. Each run item is moved into
    /// originalChildElements and its location reset. Returns false for any other item, and for a
    /// TextLine with no runs, so the caller then moves the item whole.
    /// </summary>
    private static bool MoveTextLineElements(ItemLocation location, TextFlowLayout originalChildElements)
    {
        bool result = false;

        TextLine textLine = location.Item as TextLine;
        if (textLine == null || textLine.Count3() != 0)
        {
            return result;
        }

        foreach (ItemLocation elementLocation in textLine.Runs)
        {
            result = true;
            originalChildElements.Add(elementLocation.Item);
            elementLocation.Reset();
        }

        return result;
    }

    internal static void MoveGroupItem(ElementList3 wordCollection, int index, ElementList3 newWordCollection)
    {
        ItemLocation newWordLocation = wordCollection.ItemAt(index).GetLine(0);
        newWordCollection.Add(newWordLocation.Item);
        newWordLocation.Reset();
    }

    /// <summary>
    /// With isLastWord false, candidates come from LayoutColumn and the seed is the first element
    /// of the last group. With true, they come from LayoutRowAlternate and the seed is the first
    /// element of the first group. On success, all remaining candidate items move to
    /// originalChildElements.
    /// </summary>
    private static bool ProcessWord(ItemLocation pageElementLocation, ContentNode2 block, TextFlowLayout originalChildElements, ElementCollection3 floatingZones, bool isLastWord)
    {
        bool result = false;

        ElementCollection3 floatingCollection;

        if (isLastWord)
        {
            floatingCollection = block.LayoutRowAlternate(pageElementLocation, 0.3f, 0.0f);
        }
        else
        {
            floatingCollection = block.LayoutColumn(pageElementLocation, 0.3f, 0.0f);
        }

        RemoveLayoutBuilders(floatingCollection);

        floatingCollection.RemoveEachFrom(floatingZones);

        if (!ShouldBreak(floatingCollection, pageElementLocation))
        {
            return result;
        }

        // ShouldBreak has already returned false for any item that is not an ElementList3.
        ElementList3 wordCollection = pageElementLocation.Item as ElementList3;
        if (wordCollection == null)
        {
            throw new InvalidOperationException();
        }

        LayoutElement wordLocation;
        if (isLastWord)
        {
            wordLocation = wordCollection.ItemAt(0).GetElement(0);
        }
        else
        {
            wordLocation = wordCollection.ItemAt(wordCollection.Count() - 1).GetElement(0);
        }

        ElementList3 floatingWordCollection;
        if (!TryCollectWords(wordLocation, floatingCollection, out floatingWordCollection, block, isLastWord))
        {
            return result;
        }

        // The collected words are appended as one nested ElementList3, not as separate words.
        wordCollection.Add(floatingWordCollection);
        result = true;

        foreach (ItemLocation pageElementLocationInFloatingCollection in floatingCollection)
        {
            originalChildElements.Add(pageElementLocationInFloatingCollection.Item);
            pageElementLocationInFloatingCollection.Reset();
        }

        return result;
    }

    /// <summary>
    /// Matches are gathered into a separate collection and removed afterwards, so the enumerated
    /// collection is not changed inside the loop.
    /// </summary>
    private static void RemoveLayoutBuilders(ElementCollection3 locations)
    {
        ElementCollection3 floatingCollection = new ElementCollection3();

        foreach (ItemLocation keyLocation in locations)
        {
            if (keyLocation.Item is PageLayoutBuilder)
            {
                floatingCollection.Add(keyLocation);
            }
        }
        locations.RemoveEachFrom(floatingCollection);
    }

    /// <summary>
    /// Each round takes the edge words of the candidate lists and tests them against the current
    /// frontier. The frontier starts as the seed word and is replaced by the words just taken. The
    /// loop stops when the test fails or no candidates remain. The seed is removed from the result
    /// at the end, and the method returns true if any round merged.
    /// </summary>
    private static bool TryCollectWords(LayoutElement wordLocation, ElementCollection3 floatingCollection, out ElementList3 floatingWordCollection, ContentNode2 block, bool noBreakWord)
    {
        bool result = false;
        floatingWordCollection = null;
        ArrayList floatingWordLocationList = new ArrayList();
        floatingWordLocationList.Add(wordLocation);

        bool canMerge;
        do
        {
            ElementCollection3 newFloatingCollection =
                SelectEdgeWords(floatingCollection, noBreakWord, false);
            ElementCollection3 emptyLineFloatingCollection =
                SelectEdgeWords(floatingCollection, noBreakWord, true);

            canMerge = Overlapp(floatingWordLocationList, newFloatingCollection);
            // & binds tighter than |, so this evaluates to canMerge & ((OverlappBreak &
            // CanExpandToOneLine) | EmptyConcave). The non-short-circuit operators mean all three
            // helpers run on every round.
            canMerge &= OverlappBreak(floatingWordLocationList, newFloatingCollection)
                & CanExpandToOneLine(wordLocation, newFloatingCollection, block)
                | EmptyConcave(newFloatingCollection, emptyLineFloatingCollection, wordLocation);

            if (canMerge)
            {
                result = true;

                if (floatingWordCollection == null)
                {
                    floatingWordCollection = new ElementList3();
                }

                floatingWordLocationList.Clear();
                foreach (ItemLocation floatingLocation in newFloatingCollection)
                {
                    floatingWordLocationList.Add(floatingLocation.Item);
                    floatingLocation.Reset();
                }

                floatingWordCollection.SetItems(floatingWordLocationList);
                // Lists emptied by taking their edge words are dropped here, which lets the
                // IsEmpty check below end the loop.
                RemoveEmptyWordCollections(floatingCollection);
            }

            canMerge &= !floatingCollection.IsEmpty();
        }
        while (canMerge);

        if (floatingWordCollection != null)
        {
            floatingWordCollection.RemoveElement(wordLocation);
        }

        return result;
    }

    /// <summary>
    /// Compares two means: the distance from each edge word to each next-inward word, and the
    /// distance from each edge word to the seed. It returns true only if the first mean exceeds 1
    /// and the second is smaller. Example: means 4 and 2.5 give true; a first mean of 0.8 gives
    /// false whatever the second.
    /// </summary>
    private static bool EmptyConcave(ElementCollection3 newFloatingCollection, ElementCollection3 emptyLineFloatingCollection, LayoutElement wordLocation)
    {
        float averageDistance = 0f;
        int distanceCount = 0;
        float averageWordDistance = 0f;

        for (int i = 0; i < newFloatingCollection.Count(); i++)
        {
            for (int j = 0; j < emptyLineFloatingCollection.Count(); j++)
            {
                distanceCount++;
                averageDistance += (float)GeometryComparer.GetDistance(newFloatingCollection[i].Item, emptyLineFloatingCollection[j].Item);
            }

            averageWordDistance += (float)GeometryComparer.GetDistance(newFloatingCollection[i].Item, wordLocation);
        }

        averageWordDistance /= newFloatingCollection.Count();
        averageDistance /= distanceCount;

        if (!(averageDistance > 1f))
        {
            return false;
        }

        return averageWordDistance < averageDistance;
    }

    /// <summary>
    /// Unions the seed's bounds with the parent bounds of every candidate, then checks the
    /// ContentNode2 children found within that zone (tolerance 0.001f). A vertical block with
    /// ItemCount() of 2 or more, or a non-vertical block with Count() of 3 or more, rules the merge
    /// out.
    /// </summary>
    private static bool CanExpandToOneLine(LayoutElement wordLocation, ElementCollection3 floatingCollection, ContentNode2 block)
    {
        bool result = true;

        RectangleF zone = wordLocation.Bounds();
        foreach (ItemLocation floatingLocation in floatingCollection)
        {
            zone = RectangleF.Union(zone, floatingLocation.Item.GetParent().Bounds());
        }

        ElementCollection3 locationsInZone = block.ArrangeWithin(zone, 0.001f);

        foreach (ItemLocation keyLocation in locationsInZone)
        {
            if (!(keyLocation.Item is ContentNode2))
            {
                continue;
            }

            ContentNode2 floatingBlock = (ContentNode2)keyLocation.Item;

            if (GeometryComparer.IsVertical(keyLocation.Item))
            {
                if (floatingBlock.ItemCount() >= 2)
                {
                    result = false;
                    break;
                }
            }
            else if (floatingBlock.Count() >= 3)
            {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// True only if there is at least one candidate and every frontier word overlaps every
    /// candidate. The break leaves just the inner loop, but result is already false by then.
    /// </summary>
    private static bool Overlapp(System.Collections.ArrayList wordLocationList, ElementCollection3 floatingCollection)
    {
        bool result = floatingCollection.IsEmpty() == false;
        foreach (LayoutElement wordLocation in wordLocationList)
        {
            foreach (ItemLocation floatingLocation in floatingCollection)
            {
                if (GeometryComparer.Overlaps(wordLocation, floatingLocation.Item) == false)
                {
                    result = false;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Averages the gaps between candidates that follow each other in enumeration order. If there
    /// are no candidates, or the frontier is empty, it returns false. A single candidate or a zero
    /// mean returns true.
    /// </summary>
    private static bool OverlappBreak(ArrayList wordLocationList, ElementCollection3 floatingCollection)
    {
        if (floatingCollection.IsEmpty())
        {
            return false;
        }

        bool result = wordLocationList.Count != 0;
        if (!result)
        {
            return result;
        }

        ItemLocation previousFloatingLocation = null;
        ArrayList gaps = new ArrayList();
        foreach (ItemLocation floatingLocation in floatingCollection)
        {
            if (previousFloatingLocation != null)
            {
                double gap = GeometryComparer.GetGap(floatingLocation.Item, previousFloatingLocation.Item);
                gaps.Add(gap);
            }

            previousFloatingLocation = floatingLocation;
        }

        if (gaps.Count == 0)
        {
            return result;
        }
        double averageGap = Statistics.Mean(gaps);
        if (averageGap == 0)
        {
            return result;
        }

        // Dividing by 0.3 and comparing with BigGap (2.5) accepts a mean gap of at most 0.75.
        // Example: gaps 0.5 and 0.9 give a mean of 0.7, and 0.7 / 0.3 ≈ 2.33 passes; a mean of 0.8
        // gives ≈ 2.67 and fails.
        bool expandOK = averageGap / 0.3f <= BigGap ? true : false;
        result = expandOK;

        return result;
    }

    private static readonly float BigGap = 2.5f;

    private static readonly int MinWordCollectionSizeToTryTextRowBreaking = 5;

    /// <summary>
    /// Returns the constant 5 held in MinWordCollectionSizeToTryTextRowBreaking.
    /// </summary>
    internal static int MaxDepth()
    {
        return MinWordCollectionSizeToTryTextRowBreaking;
    }

    /// <summary>
    /// ApplyNested runs on each ElementList3 candidate before it is checked for emptiness. Empty
    /// lists have their location reset and are removed from floatingCollection.
    /// </summary>
    private static void RemoveEmptyWordCollections(ElementCollection3 floatingCollection)
    {
        ElementCollection3 trashCollection = new ElementCollection3();
        foreach (ItemLocation keyLocation in floatingCollection)
        {
            ElementList3 wordCollection = keyLocation.Item as ElementList3;
            if (wordCollection != null)
            {
                wordCollection.ApplyNested();
                if (wordCollection.IsEmpty())
                {
                    keyLocation.Reset();
                    trashCollection.Add(keyLocation);
                }
            }
        }

        floatingCollection.RemoveEachFrom(trashCollection);
    }

    private static ElementCollection3 SelectEdgeWords(ElementCollection3 floatingCollection, bool noBreakWord, bool emptyLine)
    {
        ElementCollection3 newFloatingCollection = new ElementCollection3();

        foreach (ItemLocation floatingLocation in floatingCollection)
        {
            ElementList3 wordCollection = floatingLocation.Item as ElementList3;

            if (wordCollection != null)
            {
                if (wordCollection.ItemCount() == 0)
                {
                    floatingLocation.Reset();
                    continue;
                }

                if (emptyLine)
                {
                    if (noBreakWord)
                    {
                        int startWordIndex = wordCollection.Count() - 2;
                        if (startWordIndex >= 0)
                        {
                            newFloatingCollection.Add(wordCollection.ItemAt(startWordIndex).GetLine(0));
                        }
                    }
                    else if (wordCollection.Count() > 1)
                    {
                        newFloatingCollection.Add(wordCollection.ItemAt(1).GetLine(0));
                    }
                }
                else
                {
                    int endWordIndex = 0;
                    if (noBreakWord)
                    {
                        endWordIndex = wordCollection.Count() - 1;
                    }
                    newFloatingCollection.Add(wordCollection.ItemAt(endWordIndex).GetLine(0));
                }
            }

            LayoutItem2 layoutItem = floatingLocation.Item as LayoutItem2;
            if (layoutItem != null)
            {
                newFloatingCollection.Add(floatingLocation);
            }
        }

        return newFloatingCollection;
    }

    /// <summary>
    /// Returns false if any candidate is vertical or has an aspect ratio above 1, or if the word is
    /// not an ElementList3. Otherwise returns true when the word's bounds contain the union of the
    /// candidate bounds, or that union contains the word's bounds.
    /// </summary>
    private static bool ShouldBreak(ElementCollection3 floatingCollection, ItemLocation wordLocation)
    {
        bool result = true;
        RectangleF floatingZone = floatingCollection.GetUnionBounds();

        foreach (ItemLocation floatingLocation in floatingCollection)
        {
            if (GeometryComparer.IsVertical(floatingLocation.Item)
                || GeometryComparer.GetAspectRatio(floatingLocation.Item) > 1f)
            {
                result = false;
                break;
            }
        }

        if (!result)
        {
            return false;
        }

        if (!(wordLocation.Item is ElementList3))
        {
            return false;
        }

        if (GeometryComparer.Contains(wordLocation.Item.Bounds(), floatingZone))
        {
            return true;
        }

        return GeometryComparer.Contains(floatingZone, wordLocation.Item.Bounds());
    }

    /// <summary>
    /// For each visible candidate, containment in either direction triggers Swap and a true result.
    /// If there is no containment but the bounds intersect and the candidate is a ContentNode2, the
    /// search recurses into the block's children laid out within the intersection.
    /// </summary>
    private static bool MergeOverlapping(ItemLocation wordLocation, ElementCollection3 floatingCollection)
    {
        bool result = false;

        foreach (ItemLocation floatingLocation in floatingCollection)
        {
            if (!floatingLocation.Item.IsVisible())
            {
                continue;
            }

            if (GeometryComparer.Contains(floatingLocation.Item, wordLocation.Item)
                || GeometryComparer.Contains(wordLocation.Item, floatingLocation.Item))
            {
                Swap(floatingLocation, wordLocation);
                result = true;
                continue;
            }

            System.Drawing.RectangleF intersect = System.Drawing.RectangleF.Intersect(wordLocation.Item.Bounds(), floatingLocation.Item.Bounds());
            if (intersect.IsEmpty)
            {
                continue;
            }

            if (floatingLocation.Item is ContentNode2)
            {
                ContentNode2 floatingBlock = (ContentNode2)floatingLocation.Item;
                ElementCollection3 floatingColletionForFloatingBlock =
                    floatingBlock.Layout(intersect);
                result = MergeOverlapping(wordLocation, floatingColletionForFloatingBlock);
                if (result)
                {
                    floatingBlock.ApplyNested();
                    floatingLocation.Item = floatingBlock;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Here location_A holds the candidate and location_B holds the word, so a is the word and b is
    /// the candidate. A selected ElementList3 absorbs b. A selected TextLine is wrapped together
    /// with b in a new ElementList3. Any other selected type throws. An unselected
    /// PageElementSequence is grouped with b in a new list. In each grouping case, location_A is
    /// reset and location_B receives the group; otherwise nothing changes.
    /// </summary>
    private static void Swap(ItemLocation location_A, ItemLocation location_B)
    {
        LayoutElement a = location_B.Item;

        LayoutElement b = location_A.Item;

        if (a.IsSelected())
        {
            ElementList3 aCollection = a as ElementList3;
            if (aCollection != null)
            {
                location_A.Reset();

                aCollection.Add(b);

                location_B.Item = aCollection;
            }
            else if (a is TextLine)
            {
                ElementList3 swap = new ElementList3();

                swap.Add(a);

                location_A.Reset();

                swap.Add(b);

                location_B.Item = swap;
            }
            else
            {
                throw new ArgumentException("" + a);
            }
        }
        else if (a is PageElementSequence)
        {
            ElementList3 swap = new ElementList3();
            swap.Add(a);
            swap.Add(b);
            location_A.Reset();
            location_B.Item = swap;
        }
    }
}
