/*
 * Repeatedly regroups the elements of a LayoutContainer into TextBlock objects until a full pass
 * changes nothing. Each pass in AlignItems runs these steps in order: group matching text elements
 * near each other, absorb elements that intersect a block, merge elements contained in a block,
 * then group again with a wider factor. ArrangeChildren runs after each grouping step. Elements
 * whose position changes during a step go into a scratch container, which that step passes to
 * MergeFrom according to HasVisibleElements.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextLineAligner
{
    /// <summary>
    /// Relative tolerance between two gaps: gaps 10 and 12 give |10-12|/10 = 0.2, which is below
    /// 0.34, so they are similar; gaps 10 and 14 give 0.4, so they are not.
    /// </summary>
    internal static readonly float RatioTolerance;
    internal static readonly float UnitGap;
    /// <summary>
    /// A run with at least this many elements is accepted whatever the gap after it.
    /// </summary>
    internal static readonly int MinRunLength;

    static TextLineAligner()
    {
        TextLineAligner.RatioTolerance = 0.34f;
        TextLineAligner.UnitGap = 1f;
        TextLineAligner.MinRunLength = 3;
    }

    /// <summary>
    /// Each pass ORs the change flags of every step, and the loop stops only after a pass where no
    /// step reports a change.
    /// </summary>
    internal static void AlignItems(LayoutContainer A_0)
    {
        bool a;
        do
        {
            a = false;
            // The factor is passed through CollectMatches to LayoutElementOuter; the second
            // grouping call uses 2.
            a |= TextLineAligner.GroupSimilar(A_0, 1f);
            A_0.ArrangeChildren();
            a |= TextLineAligner.AbsorbIntersecting(A_0);
            a |= TextLineAligner.MergeContained(A_0);
            a |= TextLineAligner.GroupSimilar(A_0, 2f);
            A_0.ArrangeChildren();
        }
        while (a);
    }

    /// <summary>
    /// For each element, the matches are collected and their positions are recorded. The element
    /// itself is put at the front, and runs are built. If any run was built, elements whose
    /// position changed are moved into the scratch container c.
    /// </summary>
    private static bool GroupSimilar(LayoutContainer A_0, float A_1)
    {
        bool a = false;
        PageElementList b = new PageElementList();
        LayoutContainer c = new LayoutContainer();
        foreach (IPageElement d in A_0)
        {
            b.Clear();
            TextLineAligner.CollectMatches(b, d, A_0, A_1);
            if (b.IsEmpty())
            {
                continue;
            }
            // Positions are captured before d is inserted at the front of the list.
            ArrayList e = TextLineAligner.CollectPositions(b);
            b.InsertFirst(d);
            bool f = TextLineAligner.BuildRuns(b);
            if (f)
            {
                TextLineAligner.MoveUnmatched(c, e, b);
            }
            a |= f;
        }
        if (!c.HasVisibleElements())
        {
            A_0.MergeFrom(c);
        }
        return a;
    }

    /// <summary>
    /// Walks only the first A_1.Count list entries, comparing each element's position with the
    /// recorded one at the same index. EmptySeries elements are skipped. Changed elements are added
    /// to A_0 and detached from the list.
    /// </summary>
    private static void MoveUnmatched(LayoutContainer A_0, ArrayList A_1, PageElementList A_2)
    {
        for (int a = 0; a < A_1.Count; a++)
        {
            IPageElement b = A_2.GetAt(a);
            if (b.GetElement() is EmptySeries)
            {
                continue;
            }
            if (b.GetElement().Position() != (PointF)A_1[a])
            {
                ((ElementGroup)A_0).AddElement(b.GetElement());
                b.Detach();
            }
        }
    }

    /// <summary>
    /// Snapshot of each element's position in list order, stored as boxed PointF values for later
    /// comparison with !=.
    /// </summary>
    private static ArrayList CollectPositions(PageElementList A_0)
    {
        ArrayList a = new ArrayList(A_0.Count());
        for (int b = 0; b < A_0.Count(); b++)
        {
            a.Add(A_0.GetAt(b).GetElement().Position());
        }
        return a;
    }

    /// <summary>
    /// Neighbours of each TextBlock come from SplitElement with zero margins. Every neighbour that
    /// intersects the block is added to it and detached. A block that moved as a result goes to the
    /// scratch container b. Returns true if anything was absorbed.
    /// </summary>
    private static bool AbsorbIntersecting(LayoutContainer A_0)
    {
        bool a = false;
        LayoutContainer b = new LayoutContainer();
        foreach (IPageElement c in A_0)
        {
            if (!(c.GetElement() is TextBlock))
            {
                continue;
            }
            TextBlock d = (TextBlock)c.GetElement();
            bool flag = false;
            PageElementList neighbours = A_0.SplitElement(c, 0f, 0f);
            PointF pointF = d.Position();
            foreach (IPageElement h in neighbours)
            {
                PageObject i = h.GetElement();
                if (!GeometryHelper2.Intersects(i, (PageObject)d))
                {
                    continue;
                }
                d.AddElement(i);
                h.Detach();
                flag = true;
            }
            if (pointF != d.Position())
            {
                ((ElementGroup)b).AddElement((PageObject)d);
                c.Detach();
            }
            a |= flag;
        }
        if (!b.HasVisibleElements())
        {
            A_0.MergeFrom(b);
        }
        return a;
    }

    /// <summary>
    /// For each TextBlock, neighbours lying inside it are merged through MergeInto. Any neighbour
    /// or block whose position changed goes to the scratch container a.
    /// </summary>
    private static bool MergeContained(LayoutContainer A_0)
    {
        LayoutContainer a = new LayoutContainer();
        bool b = false;
        foreach (IPageElement c in A_0)
        {
            if (!(c.GetElement() is TextBlock))
            {
                continue;
            }
            TextBlock d = (TextBlock)c.GetElement();
            PointF e = d.Position();
            bool flag = false;
            PageElementList neighbours = A_0.SplitElement(c, 0f, 0f);
            foreach (IPageElement h in neighbours)
            {
                PointF i = h.GetElement().Position();
                if (GeometryHelper2.IsInside(h.GetElement(), d))
                {
                    // The flag is overwritten by each call, so it holds the result for the last
                    // contained neighbour.
                    flag = TextLineAligner.MergeInto(d, h);
                }
                if (h.GetElement().Position() != i)
                {
                    ((ElementGroup)a).AddElement(h.GetElement());
                    h.Detach();
                }
            }
            if (c.GetElement().Position() != e)
            {
                ((ElementGroup)a).AddElement(c.GetElement());
                c.Detach();
            }
            b |= flag;
        }
        if (!a.HasVisibleElements())
        {
            A_0.MergeFrom(a);
        }
        return b;
    }

    /// <summary>
    /// A TextBlock neighbour is merged child by child through MergeBlocks. A TextElement or
    /// ContentGroup is added to a matching line and detached only on success. Any other type
    /// throws.
    /// </summary>
    private static bool MergeInto(TextBlock A_0, IPageElement A_1)
    {
        if (A_1.GetElement() is TextBlock)
        {
            return TextLineAligner.MergeBlocks(A_0, (TextBlock)A_1.GetElement());
        }
        if (!(A_1.GetElement() is TextElement) && !(A_1.GetElement() is ContentGroup))
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        if (!TextLineAligner.TryAddOnLine(A_0, A_1.GetElement()))
        {
            return false;
        }
        A_1.Detach();
        return true;
    }

    /// <summary>
    /// The block with the larger bounding area receives the other's children. For example, A_0 at
    /// 10x20 = 200 and A_1 at 5x50 = 250 makes A_1 the receiver. On a tie, A_0 receives.
    /// </summary>
    private static bool MergeBlocks(TextBlock A_0, TextBlock A_1)
    {
        TextBlock b;
        TextBlock c;
        bool result = false;
        double num = A_0.Bounds().Height * A_0.Bounds().Width;
        double num2 = A_1.Bounds().Height * A_1.Bounds().Width;
        if (num2 > num)
        {
            b = A_1;
            c = A_0;
        }
        else
        {
            b = A_0;
            c = A_1;
        }
        foreach (IPageElement f in c)
        {
            if (TextLineAligner.TryAddOnLine(b, f.GetElement()))
            {
                f.Detach();
                result = true;
            }
        }
        // The smaller block is rearranged only if it lost children.
        if (result)
        {
            c.ArrangeChildren();
        }
        return result;
    }

    /// <summary>
    /// Finds a child of the block whose Y is close to A_1's Y, then checks CanJoin against the
    /// whole block, and adds A_1 on the first such child. An empty block yields false.
    /// </summary>
    private static bool TryAddOnLine(TextBlock A_0, PageObject A_1)
    {
        bool result = false;
        foreach (IPageElement item in A_0)
        {
            PageObject x = item.GetElement();
            PointF position = A_1.Position();
            if (!GeometryHelper2.AreClose(position.Y, x.Position().Y))
            {
                continue;
            }
            if (!GeometryHelper2.CanJoin(A_0, A_1))
            {
                continue;
            }
            A_0.AddElement(A_1);
            result = true;
            break;
        }
        return result;
    }

    /// <summary>
    /// Depth-first flood fill. From a TextElement with a nonzero total count, it takes candidates
    /// from LayoutElementOuter, keeps TextElement candidates that ItemMatcher accepts, and appends
    /// each new one before recursing from it. The duplicate check by element reference stops mutual
    /// matches from recursing forever.
    /// </summary>
    private static void CollectMatches(PageElementList A_0, IPageElement A_1, LayoutContainer A_2, float A_3)
    {
        TextElement obj = A_1.GetElement() as TextElement;
        if (obj == null)
        {
            return;
        }
        if (obj.GetTotalCount() == 0)
        {
            return;
        }
        PageElementList candidates = A_2.LayoutElementOuter(A_1, A_3, TextLineAligner.UnitGap);
        foreach (IPageElement candidate in candidates)
        {
            TextElement other = candidate.GetElement() as TextElement;
            if (other == null)
            {
                continue;
            }
            if (!ItemMatcher.Matches(obj, other, A_2))
            {
                continue;
            }
            bool isNew = true;
            foreach (IPageElement existing in A_0)
            {
                if (existing.GetElement() == candidate.GetElement())
                {
                    isNew = false;
                    break;
                }
            }
            if (!isNew)
            {
                continue;
            }
            A_0.Add(candidate);
            TextLineAligner.CollectMatches(A_0, candidate, A_2, A_3);
        }
    }

    /// <summary>
    /// Gap k is the one consumed when element k+1 joins a run. With gaps [10, 11, 10.5, 30], the
    /// run starts at element 0 with gap 10. Gaps 11 and 10.5 are similar, while 30 is not, so
    /// elements 0 to 3 join with runLength 4. That run is accepted, and its elements become one
    /// TextBlock set on the first element's entry.
    /// </summary>
    private static bool BuildRuns(PageElementList A_0)
    {
        bool a = false;
        ArrayList gaps = TextLineAligner.ComputeGaps(A_0);
        IEnumerator enumerator = A_0.GetEnumerator();
        int num = 0;
        while (num < gaps.Count)
        {
            PageElementList run = new PageElementList();
            enumerator.MoveNext();
            run.Add((IPageElement)enumerator.Current);
            float gap = (float)gaps[num];
            IPageElement first = (IPageElement)enumerator.Current;
            int runLength = 1;
            bool similar;
            do
            {
                similar = TextLineAligner.IsSimilarGap(num, gap, gaps);
                runLength++;
                enumerator.MoveNext();
                run.Add((IPageElement)enumerator.Current);
                num++;
            }
            while (similar);
            if (TextLineAligner.IsRunComplete(runLength, num, gap, gaps))
            {
                TextBlock block = new TextBlock();
                IEnumerator runEnumerator = run.GetEnumerator();
                while (runEnumerator.MoveNext())
                {
                    block.AddElement(((IPageElement)runEnumerator.Current).GetElement());
                    ((IPageElement)runEnumerator.Current).Detach();
                }
                first.SetElement((PageObject)block);
                a = true;
            }
            // Skips the gap between the last element of this run and the first element of the
            // next.
            num++;
        }
        return a;
    }

    /// <summary>
    /// Records the signed Y difference between each element the cursor yields and the element
    /// before it; the first element only seeds previous.
    /// </summary>
    private static ArrayList ComputeGaps(PageElementList A_0)
    {
        ArrayList result = new ArrayList();
        IPageElement previous = null;
        IPageElement current = null;
        IStateMachine cursor = A_0.Start2();
        while (cursor.CanMove())
        {
            if (previous == null)
            {
                cursor.IsFinished();
                previous = cursor.State();
                cursor.CanMove();
            }
            else
            {
                previous = current;
            }
            while (cursor.IsFinished())
            {
                current = cursor.State();
                float num = current.GetElement().Position().Y - previous.GetElement().Position().Y;
                result.Add(num);
            }
        }
        return result;
    }

    /// <summary>
    /// Example: runLength 2, A_1 = 1, gap 10, gaps [10, 30, 12]. Since 2 &lt; 3 and index 2 exists,
    /// the run is accepted because 12 &gt; 10. A run also counts as complete when no later gap
    /// exists.
    /// </summary>
    private static bool IsRunComplete(int A_0, int A_1, float A_2, ArrayList A_3)
    {
        if (A_0 >= MinRunLength)
        {
            return true;
        }
        if (A_1 + 1 >= A_3.Count)
        {
            return true;
        }
        float num = (float)A_3[A_1 + 1];
        return num > A_2;
    }

    /// <summary>
    /// Compares the gap after index A_0 with the run's first gap, relative to that first gap. There
    /// is no similar gap after the last one.
    /// </summary>
    private static bool IsSimilarGap(int A_0, float A_1, ArrayList A_2)
    {
        if (A_0 + 1 >= A_2.Count)
        {
            return false;
        }
        float value = (float)A_2[A_0 + 1];
        value = Math.Abs(A_1 - value) / A_1;
        return value < TextLineAligner.RatioTolerance;
    }
}
