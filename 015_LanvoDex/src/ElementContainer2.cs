/*
 * Builds a container of layout nodes by routing each added node. Paragraph groups and container
 * elements whose Geometry2.ᜑ result reaches OverlapThreshold in either argument order are merged
 * into an existing child paragraph when Geometry2.ᜀ accepts their positions. Nested groups are
 * flattened by re-adding their children, and spr⃜ items are first wrapped in a ParagraphGroup. The
 * remaining methods read the Y positions of the indexed children to derive consecutive vertical
 * deltas, a line height that can fall back on the parent container, and left, right and center
 * offsets measured against the container's own bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementContainer2 : ElementGroup
{
    /// <summary>
    /// Compared against Geometry2.ᜑ in both argument orders. Because it is a mutable static,
    /// changing it affects every instance.
    /// </summary>
    internal static float OverlapThreshold = 0.75f;

    internal static float LineTolerance = 1.5f;

    public ElementContainer2()
    {
    }

    internal override void Attach(spr᷈ A_0)
    {
        base.Attach(A_0);
        // Runs after the base attach and passes the same argument together with this container's
        // current bounds.
        spr៓.ᜀ(A_0, Bounds(), spr៓.ᜃ);
    }

    /// <summary>
    /// Returns true for every node kind it handles and false only when the node is none of the four
    /// accepted kinds. The later branches call back into this method and ignore the results of
    /// those calls, so a group still reports true even if some of its children are rejected.
    /// </summary>
    internal override bool AddElement(LayoutNode A_0)
    {
        bool result = true;
        if (A_0 is ParagraphGroup || A_0 is ContainerElement)
        {
            // Either argument order reaching the threshold is enough to try a merge.
            if (Geometry2.ᜑ(A_0, this) >= OverlapThreshold || Geometry2.ᜑ(this, A_0) >= OverlapThreshold)
            {
                IEnumerator enumerator = GetEnumerator();
                bool added = false;
                try
                {
                    // Takes the first child whose node passes both Geometry2.ᜀ checks and is a
                    // ParagraphGroup. A child that passes the checks but is of another type is
                    // passed over, and the search continues.
                    while (enumerator.MoveNext())
                    {
                        sprᶂ cell = (sprᶂ)enumerator.Current;
                        PointF point = cell.ᜇ().Position();
                        if (!Geometry2.ᜀ(point.Y, A_0.Position().Y))
                        {
                            continue;
                        }
                        RectangleF rectangleF = cell.ᜇ().Bounds();
                        if (!Geometry2.ᜀ(rectangleF.Y, A_0.Bounds().Y, 1.5))
                        {
                            continue;
                        }
                        ParagraphGroup paragraph = cell.ᜇ() as ParagraphGroup;
                        if (paragraph != null)
                        {
                            ((ElementGroup)paragraph).AddElement(A_0);
                            added = true;
                            break;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                // With no matching paragraph, or when the overlap test fails below, the node
                // becomes a new direct child.
                if (!added)
                {
                    base.AddElement(A_0);
                }
            }
            else
            {
                base.AddElement(A_0);
            }
            return result;
        }
        // Checked before the ElementGroup branch, which flattens the same way. Each child's node
        // re-enters this method, so nested children are routed one by one.
        ElementContainer2 container = A_0 as ElementContainer2;
        if (container != null)
        {
            IEnumerator enumerator2 = container.GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    sprᶂ cell2 = (sprᶂ)enumerator2.Current;
                    AddElement(cell2.ᜇ());
                }
            }
            finally
            {
                IDisposable disposable2 = enumerator2 as IDisposable;
                if (disposable2 != null)
                {
                    disposable2.Dispose();
                }
            }
            return result;
        }
        spr⃜ item = A_0 as spr⃜;
        if (item != null)
        {
            // The wrapper is re-added, so it goes through the ParagraphGroup branch above.
            ParagraphGroup paragraphGroup = new ParagraphGroup(item);
            AddElement((LayoutNode)paragraphGroup);
            return result;
        }
        ElementGroup group = A_0 as ElementGroup;
        if (group != null)
        {
            IEnumerator enumerator3 = group.GetEnumerator();
            try
            {
                while (enumerator3.MoveNext())
                {
                    sprᶂ cell3 = (sprᶂ)enumerator3.Current;
                    AddElement(cell3.ᜇ());
                }
            }
            finally
            {
                IDisposable disposable3 = enumerator3 as IDisposable;
                if (disposable3 != null)
                {
                    disposable3.Dispose();
                }
            }
            return result;
        }
        result = false;
        return result;
    }

    /// <summary>
    /// Adds items in list order. Every item must be a LayoutNode, or the cast throws
    /// InvalidCastException, and any items before it stay added.
    /// </summary>
    internal override void AddElementRange(ArrayList A_0)
    {
        IEnumerator enumerator = A_0.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutNode node = (LayoutNode)enumerator.Current;
                AddElement(node);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    [SpecialName]
    internal float AverageGap()
    {
        double num = 0.0;
        // Needs at least three children, which gives at least two deltas; with fewer children the
        // result is 0. The StatisticsHelper result is divided by Scale().
        if (ColumnCount() > 2)
        {
            num = StatisticsHelper.ᜀ(ComputeDeltas());
            num /= (double)Scale();
        }
        else
        {
            num = 0.0;
        }
        return (float)num;
    }

    /// <summary>
    /// Returns A_1 - A_0 - 1 Y differences for children A_0 through A_1 - 1, each one the later
    /// child minus the earlier. For A_0 = 1 and A_1 = 4 it yields Y[2]-Y[1] and Y[3]-Y[2]. An A_1
    /// of A_0 + 1 or less gives an empty list.
    /// </summary>
    internal ArrayList ComputeGaps(int A_0, int A_1)
    {
        if (A_0 < 0 || A_1 > this.ColumnCount())
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7) + ToString());
        }
        ArrayList arrayList = new ArrayList();
        int num = A_1 - A_0 - 1;
        int i = 0;
        while (i < num)
        {
            PointF point = this[i + A_0 + 1].Position();
            float num2 = point.Y;
            PointF point2 = this[i + A_0].Position();
            double value = (double)(num2 - point2.Y);
            arrayList.Add(value);
            i++;
        }
        return arrayList;
    }

    /// <summary>
    /// Yields ColumnCount() - 1 differences between each child's Y and the previous child's Y, and
    /// an empty list with fewer than two children. For example, Y values 10, 22 and 34 give 12 and
    /// 12. Entries are boxed doubles, which Height2 unboxes.
    /// </summary>
    internal ArrayList ComputeDeltas()
    {
        ArrayList arrayList = new ArrayList();
        double num = 0.0;
        if (this.ColumnCount() > 1)
        {
            PointF point = this[0].Position();
            num = (double)point.Y;
            for (int i = 1; i < this.ColumnCount(); i++)
            {
                PointF point2 = this[i].Position();
                double num2 = (double)point2.Y;
                double value = num2 - num;
                arrayList.Add(value);
                num = num2;
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Matches Y exactly and starts at index 1. It returns the index in ComputeDeltas of the delta
    /// that ends at the matched child: with parent Ys of 10, 22 and 34 and a node at 22, it returns
    /// 0, the 12-unit gap above that node. The first child is never matched, so a node level with
    /// it yields -1.
    /// </summary>
    internal int FindIndex(LayoutNode A_0)
    {
        for (int i = 1; i < this.ColumnCount(); i++)
        {
            if (this[i].Position().Y != A_0.Position().Y)
            {
                continue;
            }
            return i - 1;
        }
        return -1;
    }

    [SpecialName]
    internal float Height2()
    {
        double num = 0.0;
        if (this.ColumnCount() > 1)
        {
            ArrayList arrayList = this.ComputeDeltas();
            num = StatisticsHelper.ᜀ(arrayList);
            // Doubling, rounding and halving snaps the value to the nearest 0.5: 12.3 becomes
            // 24.6, then 25, then 12.5. Math.Round sends halves to even, so 12.25 gives 12.
            num *= 2.0;
            num = Math.Round(num);
            num /= 2.0;
        }
        else if (Parent() != null)
        {
            // A container with one child or none takes its height from the gap above it in a
            // parent ElementContainer2. When no match is found, it uses the parent's own Height2,
            // which can recurse further up.
            ElementContainer2 parent = Parent() as ElementContainer2;
            if (parent != null)
            {
                ArrayList parentDeltas = parent.ComputeDeltas();
                int index = parent.FindIndex(this);
                if (index > -1)
                {
                    num = (double)parentDeltas[index];
                }
                else
                {
                    num = (double)parent.Height2();
                }
                // A gap under 6 that is more than 1 below this container's height is replaced by
                // the height; for example, a gap of 4 with a height of 10 gives 10.
                if (num < 6.0 && this.Bounds().Height - num > 1.0)
                {
                    num = this.Bounds().Height;
                }
            }
        }
        // With no usable gap, the entries of the single child set the height. Each
        // non-ContainerElement contributes its height plus 0.5, each ContainerElement contributes
        // at least 1, and the largest value wins. 12 is the last fallback, including when there
        // are no children.
        if (num == 0.0)
        {
            if (ColumnCount() == 1)
            {
                for (int index2 = 0; index2 < this[0].ᜍ(); index2++)
                {
                    ContainerElement element = this[0][index2] as ContainerElement;
                    if (element == null)
                    {
                        num = Math.Max(num, this[0][index2].Bounds().Height + 0.5);
                    }
                    else
                    {
                        num = Math.Max(num, 1.0);
                    }
                }
            }
            if (num == 0.0)
            {
                num = 12.0;
            }
        }
        // Negative values, which are possible when children are not in ascending Y, clamp to 0.
        // Otherwise the int cast drops the fraction, so 12.5 returns 12.
        if (num < 0.0)
        {
            return 0;
        }
        return (int)num;
    }

    /// <summary>
    /// Always Left, since ResolveAlignment has no other outcome.
    /// </summary>
    [SpecialName]
    internal HorizontalAlignmentEnum Alignment()
    {
        return ResolveAlignment();
    }

    private HorizontalAlignmentEnum ResolveAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Fills the left (A_0), center (A_1) and right (A_2) absolute offsets of each child against
    /// this container's bounds. A ContainerElement among any child's entries makes it return false
    /// with all three lists empty.
    /// </summary>
    private bool ComputeMargins(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
    {
        bool result = true;
        A_0 = new ArrayList();
        A_1 = new ArrayList();
        A_2 = new ArrayList();
        for (int i = 0; i < this.ColumnCount(); i++)
        {
            for (int j = 0; j < this[i].ᜍ(); j++)
            {
                if (this[i][j] is ContainerElement)
                {
                    result = false;
                    break;
                }
            }
        }
        if (!result)
        {
            return result;
        }
        result = false;
        // Every child gets a left offset, but the last child gets no right or center offset unless
        // it is the only one. Three children give three left entries and two each of right and
        // center. It returns false when there are no children.
        for (int k = 0; k < this.ColumnCount(); k++)
        {
            A_0.Add(Math.Abs((double)this[k].Bounds().Left - this.Bounds().Left));
            if (k != this.ColumnCount() - 1 || this.ColumnCount() == 1)
            {
                A_2.Add(Math.Abs((double)this[k].Bounds().Right - this.Bounds().Right));
                A_1.Add(Math.Abs((double)this[k].Center().X - this.Center().X));
                result = true;
            }
        }
        return result;
    }
}
