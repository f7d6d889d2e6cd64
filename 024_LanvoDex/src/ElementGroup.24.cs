using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : ElementContainer
{
    private static readonly float MinOverlap = 0.75f;
    private static readonly float LineTolerance = 1.5f;

    public ElementGroup()
    {
    }

    internal override void __n5feceb66ffc86f38d952786c(IVisitor visitor)
    {
        base.kdq(visitor);
        LayoutHelper.aihz(visitor, Bounds, LayoutHelper.aihw);
    }

    internal override bool Add(IElement sibling)
    {
        bool flag = true;
        if (sibling is CompositeElement || sibling is TextLine)
        {
            // Overlap is tested in both directions, so a small sibling mostly inside this group,
            // or this group mostly inside a large sibling, qualifies once either ratio reaches
            // MinOverlap.
            if (GeometryUtil.ajsc(sibling, this) >= MinOverlap || GeometryUtil.ajsc(this, sibling) >= MinOverlap)
            {
                bool merged = false;
                // Merging takes the first holder whose element matches the sibling's location Y,
                // has a Bounds.Y within 1.5 of the sibling's, and is a CompositeElement; the
                // remaining holders are not examined.
                foreach (ElementHolder holder in this)
                {
                    PointF location = holder.mno().__nd4735e3a265e16eee03f5971();
                    if (!GeometryUtil.ajrv(location.Y, sibling.__nd4735e3a265e16eee03f5971().Y))
                    {
                        continue;
                    }

                    RectangleF bounds = holder.mno().Bounds;
                    if (!GeometryUtil.ajrv(bounds.Y, sibling.Bounds.Y, 1.5))
                    {
                        continue;
                    }

                    if (!(holder.mno() is CompositeElement))
                    {
                        continue;
                    }

                    ((CompositeElement)holder.mno()).Add(sibling);
                    merged = true;
                    break;
                }

                // Without a matching CompositeElement the sibling is stored as a separate child.
                if (!merged)
                {
                    base.Add(sibling);
                }
            }
            else
            {
                base.Add(sibling);
            }

            // TextLine and CompositeElement siblings are always accepted, whether merged or
            // stored.
            return flag;
        }

        // A group is flattened: each child is re-added through this method, so every child gets
        // the same overlap and merge checks.
        ElementGroup group = sibling as ElementGroup;
        if (group != null)
        {
            foreach (ElementHolder holder in group)
            {
                Add(holder.mno());
            }
            return flag;
        }

        Section2 section = sibling as Section2;
        if (section != null)
        {
            // Wrapping the section in a CompositeElement sends it back through the first branch on
            // the recursive call.
            CompositeElement composite = new CompositeElement(section);
            Add(composite);
            return flag;
        }

        ElementContainer container = sibling as ElementContainer;
        if (container != null)
        {
            foreach (ElementHolder holder in container)
            {
                Add(holder.mno());
            }
            return flag;
        }

        // Any other element type is rejected by returning false and is not stored.
        flag = false;
        return flag;
    }

    internal override void __n5feceb66ffc86f38d952786c(ArrayList lineBoxes)
    {
        // Add's result is ignored here, so elements of types Add rejects are dropped without
        // notice.
        foreach (IElement a in lineBoxes)
        {
            Add(a);
        }
    }

    internal float AverageGap
    {
        get
        {
            double gap = 0d;
            // With keh() at 2 or below the result stays 0.
            if (keh() > 2)
            {
                gap = Statistics.adcw(Gaps());
                gap /= __n535fa30d7e25dd8a49f15367();
            }

            return (float)gap;
        }
    }

    /// <summary>
    /// Returns the Y distances between consecutive positions from row0Index up to rowNumber - 1;
    /// for example row0Index 2 and rowNumber 5 give two values, position 3 minus 2 and position 4
    /// minus 3.
    /// </summary>
    internal ArrayList GapsInRange(int row0Index, int rowNumber)
    {
        ArrayList arrayList;
        int cellCount;
        // Only the lower bound of row0Index and the upper bound of rowNumber are checked.
        if ((row0Index < 0) || (rowNumber > keh()))
        {
            throw new ArgumentException("AllHorDistance" + ToString());
        }

        arrayList = new ArrayList();
        cellCount = rowNumber - row0Index - 1;
        for (int i = 0; i < cellCount; i++)
        {
            PointF cellTopLeft = kdq(i + row0Index + 1).__nd4735e3a265e16eee03f5971();
            PointF cellAboveTopLeft = kdq(i + row0Index).__nd4735e3a265e16eee03f5971();
            double distance = cellTopLeft.Y - cellAboveTopLeft.Y;
            arrayList.Add(distance);
        }

        return arrayList;
    }

    /// <summary>
    /// Each value is a child's location Y minus the previous child's, in stored order; for Y values
    /// 10, 24, 38 the list is 14, 14. Fewer than two children give an empty list.
    /// </summary>
    internal ArrayList Gaps()
    {
        ArrayList arrayList = new ArrayList();
        if (keh() <= 1)
        {
            return arrayList;
        }

        double temp = kdq(0).__nd4735e3a265e16eee03f5971().Y;
        for (int i = 1; i < keh(); i++)
        {
            PointF thisPoint = kdq(i).__nd4735e3a265e16eee03f5971();
            double thisY = thisPoint.Y;
            double thisDistance = thisY - temp;
            arrayList.Add(thisDistance);
            temp = thisY;
        }

        return arrayList;
    }

    /// <summary>
    /// The search starts at index 1 and needs an exact float match of Y, so it returns the index of
    /// the gap ending at the matching child, and -1 when only index 0 or nothing matches.
    /// </summary>
    internal int GapIndexOf(IElement element)
    {
        for (int i = 1; i < keh(); i++)
        {
            PointF keep = kdq(i).__nd4735e3a265e16eee03f5971();
            PointF curr = element.__nd4735e3a265e16eee03f5971();
            if (keep.Y == curr.Y)
            {
                return i - 1;
            }
        }

        return -1;
    }

    internal float LineHeight
    {
        get
        {
            double lineHeight = 0d;
            if (keh() > 1)
            {
                // The mean gap is rounded to the nearest half; for a mean of 13.3, doubling gives
                // 26.6, rounding gives 27, halving gives 13.5, and the final int cast returns 13.
                lineHeight = Statistics.adcw(Gaps());
                lineHeight *= 2d;
                lineHeight = Math.Round(lineHeight);
                lineHeight /= 2d;
            }
            else if (kde() != null)
            {
                ElementGroup nextLine = kde() as ElementGroup;
                if (nextLine != null)
                {
                    ArrayList gaps = nextLine.Gaps();
                    int rowHasThisCellIndex = nextLine.GapIndexOf(this);
                    if (rowHasThisCellIndex <= -1)
                    {
                        lineHeight = nextLine.LineHeight;
                    }
                    else
                    {
                        lineHeight = (double)gaps[rowHasThisCellIndex];
                    }

                    // A borrowed gap under 6 is replaced by this group's own height when that
                    // height exceeds it by more than 1.
                    if (lineHeight < 6d && Bounds.Height - lineHeight > 1d)
                    {
                        lineHeight = Bounds.Height;
                    }
                }
            }

            if (lineHeight == 0d)
            {
                // Still zero with a single child, the height becomes the tallest non-TextLine part
                // plus 0.5; a TextLine part only raises it to at least 1.
                if (keh() == 1)
                {
                    for (int row = 0; row < kdq(0).vvz(); row++)
                    {
                        TextLine cell = kdq(0).__n5feceb66ffc86f38d952786c(row) as TextLine;
                        if (cell == null)
                        {
                            lineHeight = Math.Max(lineHeight, kdq(0).__n5feceb66ffc86f38d952786c(row).Bounds.Height + 0.5);
                        }
                        else
                        {
                            lineHeight = Math.Max(lineHeight, 1d);
                        }
                    }
                }

                if (lineHeight == 0d)
                {
                    // When no other rule yields a value, 12 is used.
                    lineHeight = 12d;
                }
            }

            if (lineHeight < 0d)
            {
                return 0;
            }

            // The cast truncates, so a half-step result such as 13.5 becomes 13.
            return (int)lineHeight;
        }
    }

    internal HorizontalAlignmentEnum Alignment
    {
        get
        {
            return DetectAlignment();
        }
    }

    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Returns false as soon as any child holds a TextLine part, and false when there are no
    /// children.
    /// </summary>
    private bool DetermineLeftJust(out ArrayList lRight, out ArrayList center, out ArrayList rRight)
    {
        bool retValue = true;
        lRight = new ArrayList();
        center = new ArrayList();
        rRight = new ArrayList();

        for (int i = 0; i < keh(); i++)
        {
            for (int j = 0; j < kdq(i).vvz(); j++)
            {
                if (kdq(i).__n5feceb66ffc86f38d952786c(j) is TextLine)
                {
                    retValue = false;
                    break;
                }
            }
        }

        if (!retValue)
        {
            return retValue;
        }

        retValue = false;
        for (int i = 0; i < keh(); i++)
        {
            // Left offsets are gathered for every child, while right and center offsets skip the
            // last child unless it is the only one.
            double left = kdq(i).Bounds.Left;
            lRight.Add(Math.Abs(left - Bounds.Left));
            if (i != keh() - 1 || keh() == 1)
            {
                double right = kdq(i).Bounds.Right;
                rRight.Add(Math.Abs(right - Bounds.Right));
                double centerX = kdq(i).kdd().X;
                // Center offsets compare the X of each child's kdd() with the X of this group's
                // kdd().
                center.Add(Math.Abs(centerX - kdd().X));
                retValue = true;
            }
        }

        return retValue;
    }
}
