/// <summary>
/// Groups the layout elements of a collection into LayoutBlock containers, repeating a round of
/// passes until none of them reports a change. Each round clusters connected shapes found near one
/// another, first with a search distance of 1 and then 2. It splits each cluster into runs by the
/// vertical gaps between element locations and wraps the runs that qualify in new blocks. Between
/// the two grouping passes, blocks absorb elements they contain and merge with adjacent blocks, or
/// with shapes and flowing text that line up with one of their rows. Each pass takes any element
/// whose location changed out of its place and adds it back to the collection only after that
/// pass's own loop ends.
/// </summary>
internal class ShapeGrouper
{
    /// <summary>
    /// Largest difference between two gaps, as a fraction of the reference gap, that IsGapSimilar
    /// still accepts.
    /// </summary>
    internal static readonly float RatioTolerance = 0.34f;

    internal static readonly float DefaultSpacing = 1f;

    /// <summary>
    /// Run size at which ShouldCloseRun turns a run into a block whatever gap follows it.
    /// </summary>
    internal static readonly int MaxNeighborCount = 3;

    internal static void MergeUntilStable(ElementCollection A_0)
    {
        bool flag;
        // Every pass's result is ORed into flag, so one change anywhere in a round starts another
        // round.
        do
        {
            flag = false;
            flag |= GroupShapes(A_0, 1f);
            A_0.Compact();
            flag |= AbsorbOverlapping(A_0);
            flag |= MergeAdjacentBlocks(A_0);
            // The second grouping pass searches at distance 2, so shapes left apart at distance 1
            // can still be clustered in the same round.
            flag |= GroupShapes(A_0, 2f);
            A_0.Compact();
        }
        while (flag);
    }

    /// <summary>
    /// Returns true if any cluster produced at least one block.
    /// </summary>
    private static bool GroupShapes(ElementCollection A_0, float A_1)
    {
        bool result = false;
        ElementList elementList = new ElementList();
        ElementCollection moved = new ElementCollection();
        foreach (Cursor item in A_0)
        {
            elementList.Clear();
            CollectConnected(elementList, item, A_0, A_1);
            if (elementList.IsEmpty())
            {
                continue;
            }
            // Locations are recorded before the starting item is inserted and before BuildBlocks
            // runs, so CollectMoved can tell which of the connected elements changed position.
            System.Collections.ArrayList arrayList = GetLocations(elementList);
            elementList.Insert(item);
            bool flag = BuildBlocks(elementList);
            if (flag)
            {
                CollectMoved(moved, arrayList, elementList);
            }
            result |= flag;
        }
        // Moved elements are added back only once the foreach over A_0 has finished.
        if (!moved.IsEmpty())
        {
            A_0.AddRange(moved);
        }
        return result;
    }

    private static void CollectMoved(ElementCollection A_0, System.Collections.ArrayList A_1, ElementList A_2)
    {
        // Matches by index: the element now at position i is checked against the location recorded
        // at position i, and only the first A_1.Count positions are examined.
        for (int i = 0; i < A_1.Count; i++)
        {
            Cursor cursor = A_2.GetAt(i);
            if (cursor.Element() is EmptyElement)
            {
                continue;
            }
            if (!(cursor.Element().Location() != (System.Drawing.PointF)A_1[i]))
            {
                continue;
            }
            ((ElementCollectionBase)A_0).Add(cursor.Element());
            // The element is taken out of its current place because the caller re-adds it to the
            // outer collection.
            cursor.Remove();
        }
    }

    private static System.Collections.ArrayList GetLocations(ElementList A_0)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList(A_0.Count());
        for (int i = 0; i < A_0.Count(); i++)
        {
            arrayList.Add(A_0.GetAt(i).Element().Location());
        }
        return arrayList;
    }

    /// <summary>
    /// Returns true only when some block absorbed an element; a block that merely moved does not
    /// count.
    /// </summary>
    private static bool AbsorbOverlapping(ElementCollection A_0)
    {
        bool result = false;
        ElementCollection moved = new ElementCollection();
        foreach (Cursor item in A_0)
        {
            if (!(item.Element() is LayoutBlock))
            {
                continue;
            }
            LayoutBlock block = (LayoutBlock)item.Element();
            bool flag = false;
            ElementList overlapping = A_0.FindOverlapping(item, 0f, 0f);
            System.Drawing.PointF pointF = block.Location();
            foreach (Cursor item2 in overlapping)
            {
                LayoutElement element = item2.Element();
                // Each overlapping element for which Contains(element, block) holds becomes a
                // child of the block and is removed from the collection.
                if (GeometryUtil.Contains(element, block))
                {
                    block.VisitChildren(element);
                    item2.Remove();
                    flag = true;
                }
            }
            // Absorbing children can change the block's location; a moved block is taken out and
            // queued to be re-added.
            if (pointF != block.Location())
            {
                ((ElementCollectionBase)moved).Add((LayoutElement)block);
                item.Remove();
            }
            result |= flag;
        }
        if (!moved.IsEmpty())
        {
            A_0.AddRange(moved);
        }
        return result;
    }

    private static bool MergeAdjacentBlocks(ElementCollection A_0)
    {
        ElementCollection moved = new ElementCollection();
        bool result = false;
        foreach (Cursor item in A_0)
        {
            if (!(item.Element() is LayoutBlock))
            {
                continue;
            }
            LayoutBlock block = (LayoutBlock)item.Element();
            System.Drawing.PointF pointF = block.Location();
            bool flag = false;
            ElementList overlapping = A_0.FindOverlapping(item, 0f, 0f);
            foreach (Cursor item2 in overlapping)
            {
                // The location is read before merging so that a neighbour whose position changes,
                // such as a block that took in elements, is queued to be re-added.
                System.Drawing.PointF location = item2.Element().Location();
                if (GeometryUtil.IsAdjacent(item2.Element(), block))
                {
                    // flag holds the result of the latest adjacent merge for this block.
                    flag = MergeInto(block, item2);
                }
                if (item2.Element().Location() != location)
                {
                    ((ElementCollectionBase)moved).Add(item2.Element());
                    item2.Remove();
                }
            }
            if (item.Element().Location() != pointF)
            {
                ((ElementCollectionBase)moved).Add(item.Element());
                item.Remove();
            }
            result |= flag;
        }
        if (!moved.IsEmpty())
        {
            A_0.AddRange(moved);
        }
        return result;
    }

    /// <summary>
    /// Two blocks are merged child by child; a shape or flowing-text element is added to a row of
    /// A_0 and removed from the collection only on success.
    /// </summary>
    private static bool MergeInto(LayoutBlock A_0, Cursor A_1)
    {
        bool result = false;
        if (A_1.Element() is LayoutBlock)
        {
            result = MergeBlocks(A_0, (LayoutBlock)A_1.Element());
        }
        else
        {
            if (!(A_1.Element() is ShapeElement) && !(A_1.Element() is FlowTextElement))
            {
                // Any other element kind is rejected with an exception.
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 12));
            }
            if (TryAddToRow(A_0, A_1.Element()))
            {
                A_1.Remove();
                result = true;
            }
        }
        return result;
    }

    private static bool MergeBlocks(LayoutBlock A_0, LayoutBlock A_1)
    {
        bool result = false;
        // Area decides the direction: the larger block receives the other's children, and A_0 is
        // the target when the areas are equal. For example, 10 by 20 (200) against 15 by 15 (225)
        // makes A_1 the target.
        double num = A_0.Rectangle().Height * A_0.Rectangle().Width;
        double num2 = A_1.Rectangle().Height * A_1.Rectangle().Width;
        LayoutBlock target;
        LayoutBlock source;
        if (num2 > num)
        {
            target = A_1;
            source = A_0;
        }
        else
        {
            target = A_0;
            source = A_1;
        }
        // Children that fit no row of the target stay in the source.
        foreach (Cursor item in source)
        {
            if (TryAddToRow(target, item.Element()))
            {
                item.Remove();
                result = true;
            }
        }
        if (result)
        {
            source.Compact();
        }
        return result;
    }

    /// <summary>
    /// Adds A_1 when its Y is close to the Y of any existing child and IsAligned(A_0, A_1) holds;
    /// an empty block accepts nothing.
    /// </summary>
    private static bool TryAddToRow(LayoutBlock A_0, LayoutElement A_1)
    {
        bool result = false;
        foreach (Cursor item in A_0)
        {
            LayoutElement element = item.Element();
            System.Drawing.PointF pointF = A_1.Location();
            System.Drawing.PointF pointF2 = element.Location();
            // The alignment test does not depend on the child, so only the Y comparison varies
            // from one iteration to the next.
            if (GeometryUtil.AreClose(pointF.Y, pointF2.Y) && GeometryUtil.IsAligned(A_0, A_1))
            {
                A_0.VisitChildren(A_1);
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Works depth first: each connected shape near A_1 that is not yet in A_0 is appended and then
    /// searched from in turn, so A_0 gathers the whole group reachable from A_1.
    /// </summary>
    private static void CollectConnected(ElementList A_0, Cursor A_1, ElementCollection A_2, float A_3)
    {
        ShapeElement shape = A_1.Element() as ShapeElement;
        // A non-shape, or a shape with no segments, starts no search; such a shape can still be
        // added by its caller but is never expanded.
        if (shape == null || shape.SegmentCount() == 0)
        {
            return;
        }
        foreach (Cursor item in A_2.FindNearby(A_1, A_3, DefaultSpacing))
        {
            ShapeElement other = item.Element() as ShapeElement;
            if (other == null)
            {
                continue;
            }
            if (!MatchHelper.IsConnected(shape, other, A_2))
            {
                continue;
            }
            // Duplicates are detected by reference identity, which also stops the recursion from
            // cycling.
            bool flag = true;
            foreach (Cursor item2 in A_0)
            {
                if ((object)item2.Element() == (object)item.Element())
                {
                    flag = false;
                    break;
                }
            }
            if (flag)
            {
                A_0.Add(item);
                CollectConnected(A_0, item, A_2, A_3);
            }
        }
    }

    private static bool BuildBlocks(ElementList A_0)
    {
        bool result = false;
        System.Collections.ArrayList arrayList = ComputeGaps(A_0);
        System.Collections.IEnumerator enumerator = A_0.GetEnumerator();
        int num = 0;
        // num indexes the gap list; each outer iteration starts a new run at the next element and
        // takes the gap at num as the reference.
        while (num < arrayList.Count)
        {
            ElementList run = new ElementList();
            enumerator.MoveNext();
            run.Add((Cursor)enumerator.Current);
            float num2 = (float)arrayList[num];
            Cursor first = (Cursor)enumerator.Current;
            int num3 = 1;
            bool flag;
            // The loop always adds at least one more element, so a run has two or more elements
            // and num3 equals its size; it keeps extending while IsGapSimilar accepts the
            // following gap.
            do
            {
                flag = IsGapSimilar(num, num2, arrayList);
                num3++;
                enumerator.MoveNext();
                run.Add((Cursor)enumerator.Current);
                num++;
            }
            while (flag);
            if (ShouldCloseRun(num3, num, num2, arrayList))
            {
                LayoutBlock block = new LayoutBlock();
                System.Collections.IEnumerator enumerator2 = run.GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    block.VisitChildren(((Cursor)enumerator2.Current).Element());
                    ((Cursor)enumerator2.Current).Remove();
                }
                // The new block takes the place of the run's first element.
                first.Replace((LayoutElement)block);
                result = true;
            }
            // Moves past the gap that follows the run's last element, so the next run's reference
            // is the gap after its own first element.
            num++;
        }
        return result;
    }

    /// <summary>
    /// Collects Y differences; the inner loop never reassigns previous, so if the iterator yields Y
    /// values 0, 10 and 25, previous is the first element and the list is 10, 25.
    /// </summary>
    private static System.Collections.ArrayList ComputeGaps(ElementList A_0)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        Cursor previous = null;
        Cursor current = null;
        ElementIterator iterator = A_0.CreateIterator();
        while (iterator.IsValid())
        {
            if (Cursor.AreEqual(previous, null))
            {
                iterator.MoveNext();
                previous = iterator.GetCurrent();
                iterator.IsValid();
            }
            else
            {
                previous = current;
            }
            while (iterator.MoveNext())
            {
                current = iterator.GetCurrent();
                arrayList.Add((object)(current.Element().Location().Y - previous.Element().Location().Y));
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Decides whether a run becomes a block: yes once it has MaxNeighborCount elements, when no
    /// gap follows position A_1, or when the next gap exceeds the reference. With reference 10, a
    /// two-element run followed by a gap of 15 becomes a block, while one followed by a gap of 8
    /// does not.
    /// </summary>
    private static bool ShouldCloseRun(int A_0, int A_1, float A_2, System.Collections.ArrayList A_3)
    {
        bool result = false;
        if (A_0 >= MaxNeighborCount)
        {
            result = true;
        }
        else if (A_1 + 1 >= A_3.Count)
        {
            result = true;
        }
        else
        {
            float num = (float)A_3[A_1 + 1];
            if (num > A_2)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Tests the gap after position A_0 against the reference A_1 as |A_1 - next| / A_1 &lt; 0.34.
    /// With reference 10, a next gap of 12 gives 0.2 and matches, while 14 gives 0.4 and does not.
    /// Float division means a zero reference gives NaN or infinity and never matches, while a
    /// negative reference gives a ratio of zero or below that always matches.
    /// </summary>
    private static bool IsGapSimilar(int A_0, float A_1, System.Collections.ArrayList A_2)
    {
        bool result = false;
        // With no gap after A_0 the result is false, which ends the run.
        if (A_0 + 1 < A_2.Count)
        {
            float num = (float)A_2[A_0 + 1];
            float num2 = System.Math.Abs(A_1 - num) / A_1;
            if (num2 < RatioTolerance)
            {
                result = true;
            }
        }
        return result;
    }
}
