/*
 * Regroups the elements held in an ElementBuffer in several passes. StyledGroup elements are
 * linked into chains, and chains whose vertical steps are regular become ElementSequence objects.
 * Compatible neighbours are pulled into existing sequences, and sequences that overlap are merged.
 * ApplyAllPasses runs the passes in a fixed order and repeats them until a full round reports no
 * merge. Each pass walks the buffer with CellCursor objects and calls AddDefaultItem on a slot
 * when its element is absorbed or its PointF from __n4e07408562bedb8b60ce05c1 changes. Changed
 * elements are collected in a side buffer and given back through __n5feceb66ffc86f38d952786c after
 * the walk.
 */
namespace LanvoDex;

internal class Emitter
{
    /// <summary>
    /// Relative difference between two gaps below which IsSimilarGap treats them as alike: gaps 10
    /// and 12 give 2/10 = 0.2, which is similar, while 10 and 14 give 0.4, which is not.
    /// </summary>
    internal static readonly float SimilarityThreshold = 0.34f;

    /// <summary>
    /// Passed as the third argument of buffer.lhv in CollectChain, while the pass supplies the
    /// second.
    /// </summary>
    internal static readonly float DefaultScale = 1f;

    /// <summary>
    /// A run of at least this many counted steps is always accepted by IsLongRun, whatever the
    /// following gap.
    /// </summary>
    internal static readonly int MinimumCount = 3;

    /// <summary>
    /// The four passes share the buffer, so each one sees what the previous pass regrouped;
    /// __n0b918943df0962bc7a1824c0 is called after every MergeChains pass. The loop only ends once
    /// a round returns false from every pass, and a pass reports true only for a merge, not for an
    /// element that merely moved.
    /// </summary>
    internal static void ApplyAllPasses(ElementBuffer buffer)
    {
        bool changed;
        do
        {
            // Reset at the start of each round so that only merges made in the latest round keep
            // the loop going.
            changed = false;
            changed |= MergeChains(buffer, 1f);
            buffer.__n0b918943df0962bc7a1824c0();
            changed |= AbsorbTallElements(buffer);
            changed |= MergeOverlappingSequences(buffer);
            changed |= MergeChains(buffer, 2f);
            buffer.__n0b918943df0962bc7a1824c0();
        }
        while (changed);
    }

    /// <summary>
    /// For each cursor, this gathers the chain of StyledGroup elements reachable from it and
    /// prepends the starting cursor. It then lets GroupRegularRuns turn regular stretches into
    /// sequences, and if any were formed, moves the elements whose PointF changed into a side
    /// buffer. The scale is forwarded to lhv, so the second call with 2 is looser or wider than the
    /// first.
    /// </summary>
    private static bool MergeChains(ElementBuffer buffer, float scale)
    {
        bool changed = false;
        ElementGroup2 chain = new ElementGroup2();
        ElementBuffer places = new ElementBuffer();
        System.Collections.IEnumerator enumerator = buffer.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor link = (CellCursor)enumerator.Current;
                // The chain object is reused for every start cursor, so it must be emptied or
                // members of the previous chain would be mixed in.
                chain.ClearItems();
                CollectChain(chain, link, buffer, scale);
                // A start that is not a StyledGroup, or whose yez() is zero, leaves the chain
                // empty and is skipped.
                if (chain.IsEmpty())
                {
                    continue;
                }
                // The PointF values are recorded before the start cursor is put at the front, so
                // the list covers only the collected members.
                System.Collections.ArrayList place = CollectPositions(chain);
                chain.InsertFirst(link);
                bool merged = GroupRegularRuns(chain);
                if (merged)
                {
                    ExtractMovedElements(places, place, chain);
                }
                changed |= merged;
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Elements are added back only after the enumeration has finished and been disposed, and
        // only when lij() on the side buffer is false.
        if (!places.lij())
        {
            buffer.__n5feceb66ffc86f38d952786c(places);
        }
        return changed;
    }

    /// <summary>
    /// Compares the element behind group.akdw(i) with the PointF stored at positions[i], for the
    /// first positions.Count entries only. An element whose value differs is copied into the target
    /// buffer and its slot is passed through AddDefaultItem. MarkerElement entries are never moved.
    /// </summary>
    private static void ExtractMovedElements(ElementBuffer target, System.Collections.ArrayList positions, ElementGroup2 group)
    {
        for (int i = 0; i < positions.Count; i++)
        {
            CellCursor cursor = group.akdw(i);
            if (cursor.Current() is MarkerElement)
            {
                continue;
            }
            if (cursor.Current().__n4e07408562bedb8b60ce05c1() != (System.Drawing.PointF)positions[i])
            {
                target.Add(cursor.Current());
                cursor.AddDefaultItem();
            }
        }
    }

    private static System.Collections.ArrayList CollectPositions(ElementGroup2 group)
    {
        // The list holds one PointF per member, in akdw index order, and its capacity is set to
        // the member count up front.
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList(group.ElementCount());
        for (int i = 0; i < group.ElementCount(); i++)
        {
            arrayList.Add(group.akdw(i).Current().__n4e07408562bedb8b60ce05c1());
        }
        return arrayList;
    }

    /// <summary>
    /// For every ElementSequence, this checks the neighbours returned by lhy(cursor, 0, 0) and
    /// absorbs each one that BoxRelations.IsTallAndRatioCompatible accepts, clearing that
    /// neighbour's slot. A sequence whose PointF differs after absorbing is moved to the side
    /// buffer. The result is true when any absorption happened.
    /// </summary>
    private static bool AbsorbTallElements(ElementBuffer buffer)
    {
        bool flag = false;
        ElementBuffer moved = new ElementBuffer();
        System.Collections.IEnumerator enumerator = buffer.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor cursor = (CellCursor)enumerator.Current;
                if (!(cursor.Current() is ElementSequence))
                {
                    continue;
                }
                ElementSequence obj = (ElementSequence)(object)cursor.Current();
                bool flag2 = false;
                ElementGroup2 neighbours = buffer.lhy(cursor, 0f, 0f);
                // Captured before absorbing, so the comparison after the inner loop can detect
                // whether the added elements shifted the sequence.
                System.Drawing.PointF pointF = obj.__n4e07408562bedb8b60ce05c1();
                System.Collections.IEnumerator enumerator2 = neighbours.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        CellCursor neighbour = (CellCursor)enumerator2.Current;
                        Element3 element = neighbour.Current();
                        if (BoxRelations.IsTallAndRatioCompatible(element, (Element3)obj))
                        {
                            obj.Add(element);
                            neighbour.AddDefaultItem();
                            flag2 = true;
                        }
                    }
                }
                finally
                {
                    System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                    if (disposable2 != null)
                    {
                        disposable2.Dispose();
                    }
                }
                // A sequence that has shifted leaves its slot and is added back after the walk,
                // alongside the other moved elements.
                if (pointF != obj.__n4e07408562bedb8b60ce05c1())
                {
                    moved.Add(obj);
                    cursor.AddDefaultItem();
                }
                flag |= flag2;
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        if (!moved.lij())
        {
            buffer.__n5feceb66ffc86f38d952786c(moved);
        }
        return flag;
    }

    /// <summary>
    /// For every ElementSequence, neighbours from lhy(cursor, 0, 0) that
    /// BoxRelations.OverlapsBothAxes accepts are merged through MergeIntoSequence. Both the
    /// neighbour's and the sequence's PointF are compared before and after, and whichever changed
    /// is moved to the side buffer.
    /// </summary>
    private static bool MergeOverlappingSequences(ElementBuffer buffer)
    {
        ElementBuffer moved = new ElementBuffer();
        bool flag = false;
        System.Collections.IEnumerator enumerator = buffer.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor cursor = (CellCursor)enumerator.Current;
                if (!(cursor.Current() is ElementSequence))
                {
                    continue;
                }
                ElementSequence obj = (ElementSequence)(object)cursor.Current();
                System.Drawing.PointF pointF = obj.__n4e07408562bedb8b60ce05c1();
                bool flag2 = false;
                ElementGroup2 neighbours = buffer.lhy(cursor, 0f, 0f);
                System.Collections.IEnumerator enumerator2 = neighbours.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        CellCursor neighbour = (CellCursor)enumerator2.Current;
                        System.Drawing.PointF pointF2 = neighbour.Current().__n4e07408562bedb8b60ce05c1();
                        if (BoxRelations.OverlapsBothAxes(neighbour.Current(), obj))
                        {
                            flag2 = MergeIntoSequence(obj, neighbour);
                        }
                        // A neighbour can change too: when it is the larger sequence,
                        // MergeSequences makes it the target.
                        if (neighbour.Current().__n4e07408562bedb8b60ce05c1() != pointF2)
                        {
                            moved.Add(neighbour.Current());
                            neighbour.AddDefaultItem();
                        }
                    }
                }
                finally
                {
                    System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                    if (disposable2 != null)
                    {
                        disposable2.Dispose();
                    }
                }
                if (cursor.Current().__n4e07408562bedb8b60ce05c1() != pointF)
                {
                    moved.Add(cursor.Current());
                    cursor.AddDefaultItem();
                }
                flag |= flag2;
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        if (!moved.lij())
        {
            buffer.__n5feceb66ffc86f38d952786c(moved);
        }
        return flag;
    }

    /// <summary>
    /// A neighbouring ElementSequence is merged through MergeSequences. A StyledGroup or
    /// FontRunEnumerator is added directly with TryAddToSequence, and its slot is cleared only on
    /// success. Any other element type throws InvalidOperationException.
    /// </summary>
    private static bool MergeIntoSequence(ElementSequence sequence, CellCursor cursor)
    {
        bool result = false;
        if (cursor.Current() is ElementSequence)
        {
            ElementSequence other = (ElementSequence)(object)cursor.Current();
            result = MergeSequences(sequence, other);
            return result;
        }
        if (!(cursor.Current() is StyledGroup) && !(cursor.Current() is FontRunEnumerator))
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("轪艬ݮ㯰矲崴뭶Ｘ球驼횿侾湀劂筄䰆㐈㴊㐌㸎", 19));
        }
        if (TryAddToSequence(sequence, cursor.Current()))
        {
            cursor.AddDefaultItem();
            result = true;
        }
        return result;
    }

    /// <summary>
    /// The sequence with the larger area, taken as Height times Width from
    /// __ne7f6c011776e8db7cd330b54, becomes the target, and a tie keeps first as the target. For
    /// example, first 10 by 20 gives 200 and second 5 by 50 gives 250, so second receives the
    /// members.
    /// </summary>
    private static bool MergeSequences(ElementSequence first, ElementSequence second)
    {
        bool flag = false;
        float firstHeight = first.__ne7f6c011776e8db7cd330b54().Height;
        double num = firstHeight * first.__ne7f6c011776e8db7cd330b54().Width;
        float secondHeight = second.__ne7f6c011776e8db7cd330b54().Height;
        double arg = secondHeight * second.__ne7f6c011776e8db7cd330b54().Width;
        ElementSequence target;
        ElementSequence source;
        if (arg > num)
        {
            target = second;
            source = first;
        }
        else
        {
            target = first;
            source = second;
        }
        // Each member of the source that TryAddToSequence accepts is added to the target and its
        // slot in the source is cleared. Members that fit nowhere stay where they are.
        System.Collections.IEnumerator enumerator = source.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor cursor = (CellCursor)enumerator.Current;
                if (!TryAddToSequence(target, cursor.Current()))
                {
                    continue;
                }
                cursor.AddDefaultItem();
                flag = true;
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // __n0b918943df0962bc7a1824c0 is called on the source only when at least one member left
        // it.
        if (flag)
        {
            source.__n0b918943df0962bc7a1824c0();
        }
        return flag;
    }

    /// <summary>
    /// Adds the element once, when its PointF Y is approximately equal to the Y of some member and
    /// BoxRelations.IsHorizontallyContained holds for the sequence. The loop stops at the first
    /// match, so the element is never added twice. An empty sequence returns false.
    /// </summary>
    private static bool TryAddToSequence(ElementSequence sequence, Element3 element)
    {
        bool result = false;
        System.Collections.IEnumerator enumerator = sequence.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor cursor = (CellCursor)enumerator.Current;
                Element3 member = cursor.Current();
                System.Drawing.PointF pointF = element.__n4e07408562bedb8b60ce05c1();
                if (BoxRelations.ApproximatelyEqual(pointF.Y, member.__n4e07408562bedb8b60ce05c1().Y) && BoxRelations.IsHorizontallyContained(sequence, element))
                {
                    sequence.Add(element);
                    result = true;
                    break;
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Recursive depth-first collection that starts only from a StyledGroup whose yez() is nonzero.
    /// Candidates come from lhv; each StyledGroup that passes LayoutRules.asqx and is not yet in
    /// the chain is appended, and the search continues from it.
    /// </summary>
    private static void CollectChain(ElementGroup2 chain, CellCursor start, ElementBuffer buffer, float scale)
    {
        StyledGroup group = start.Current() as StyledGroup;
        if (group == null)
        {
            return;
        }
        if (group.yez() == 0)
        {
            return;
        }
        ElementGroup2 candidates = buffer.lhv(start, scale, DefaultScale);
        System.Collections.IEnumerator enumerator = candidates.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CellCursor candidate = (CellCursor)enumerator.Current;
                StyledGroup next = candidate.Current() as StyledGroup;
                if (next == null)
                {
                    continue;
                }
                if (!LayoutRules.asqx(group, next, buffer))
                {
                    continue;
                }
                // Membership is checked by reference on the elements, not on the cursors. This
                // keeps a cycle of mutually accepted groups from recursing forever.
                bool isNew = true;
                System.Collections.IEnumerator enumerator2 = chain.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        CellCursor member = (CellCursor)enumerator2.Current;
                        if ((object)member.Current() == (object)candidate.Current())
                        {
                            isNew = false;
                            break;
                        }
                    }
                }
                finally
                {
                    System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                    if (disposable2 != null)
                    {
                        disposable2.Dispose();
                    }
                }
                if (isNew)
                {
                    chain.Add(candidate);
                    CollectChain(chain, candidate, buffer, scale);
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Walks the gaps from CollectVerticalGaps alongside the chain cursors. Each run starts at the
    /// current cursor and grows while the next gap stays similar to the run's first gap. Example:
    /// gaps 10, 11, 10.5, 30 give a run of four cursors with count 4, which is long enough. Every
    /// element of an accepted run goes into a new ElementSequence, and the sequence is put in the
    /// first cursor's slot.
    /// </summary>
    private static bool GroupRegularRuns(ElementGroup2 chain)
    {
        bool result = false;
        System.Collections.ArrayList arrayList = CollectVerticalGaps(chain);
        System.Collections.IEnumerator enumerator = chain.GetEnumerator();
        int num = 0;
        while (num < arrayList.Count)
        {
            ElementGroup2 run = new ElementGroup2();
            enumerator.MoveNext();
            run.Add((CellCursor)enumerator.Current);
            float single = (float)arrayList[num];
            CellCursor link = (CellCursor)enumerator.Current;
            int count = 1;
            bool similar;
            // The body always runs at least once, so every run holds at least two cursors and
            // count is at least 2 before IsLongRun is asked.
            do
            {
                similar = IsSimilarGap(num, single, arrayList);
                count++;
                enumerator.MoveNext();
                run.Add((CellCursor)enumerator.Current);
                num++;
            }
            while (similar);
            if (IsLongRun(count, num, single, arrayList))
            {
                ElementSequence sequence = new ElementSequence();
                System.Collections.IEnumerator enumerator2 = run.GetEnumerator();
                while (enumerator2.MoveNext())
                {
                    sequence.Add(((CellCursor)enumerator2.Current).Current());
                    ((CellCursor)enumerator2.Current).AddDefaultItem();
                }
                // The first cursor's slot has already been through AddDefaultItem in the loop
                // above; it then receives the new sequence, which replaces the whole run.
                link.Current((Element3)sequence);
                result = true;
            }
            // Skips past the gap that ended the run, so the next run starts on a fresh gap.
            num++;
        }
        return result;
    }

    /// <summary>
    /// Each entry is the Y of current's PointF minus the Y of previous's PointF, taken from the
    /// cursors produced by the container that chain.WithDefaultSort returns.
    /// </summary>
    private static System.Collections.ArrayList CollectVerticalGaps(ElementGroup2 chain)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        CellCursor previous = null;
        CellCursor current = null;
        IElementContainer container = chain.WithDefaultSort();
        while (container.__nd4735e3a265e16eee03f5971())
        {
            if (!CellCursor.Equality(previous, null))
            {
                previous = current;
            }
            else
            {
                container.__n4e07408562bedb8b60ce05c1();
                previous = container.__n4b227777d4dd1fc61c6f884f();
                container.__nd4735e3a265e16eee03f5971();
            }
            while (container.__n4e07408562bedb8b60ce05c1())
            {
                current = container.__n4b227777d4dd1fc61c6f884f();
                float y = current.Current().__n4e07408562bedb8b60ce05c1().Y;
                arrayList.Add(y - previous.Current().__n4e07408562bedb8b60ce05c1().Y);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Accepts a run when count reaches MinimumCount, or when no gap follows index. Otherwise it
    /// accepts only if the following gap is larger than the run's gap: for count 2 and gap 10, a
    /// next gap of 25 is accepted and 8 is not.
    /// </summary>
    private static bool IsLongRun(int count, int index, float gap, System.Collections.ArrayList gaps)
    {
        bool result = false;
        if (count >= MinimumCount)
        {
            result = true;
            return result;
        }
        if (index + 1 >= gaps.Count)
        {
            result = true;
            return result;
        }
        float next = (float)gaps[index + 1];
        if (next > gap)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Compares gaps[index + 1] with gap relative to gap; past the end of the list it is false. A
    /// gap of 12 and a next gap of 15 give 3/12 = 0.25, which is similar.
    /// </summary>
    private static bool IsSimilarGap(int index, float gap, System.Collections.ArrayList gaps)
    {
        bool result = false;
        if (index + 1 >= gaps.Count)
        {
            return result;
        }
        float next = (float)gaps[index + 1];
        // With a zero gap the quotient is NaN or infinity, and either one makes the comparison
        // below false.
        float difference = System.Math.Abs(gap - next) / gap;
        if (difference < SimilarityThreshold)
        {
            result = true;
        }
        return result;
    }
}
