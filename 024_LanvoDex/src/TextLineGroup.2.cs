/*
 * Groups layout elements into lines and measures the vertical spacing between them. Add sends text
 * and graphic elements either to a new child or into an existing TextBlock child at a matching
 * position. It flattens nested groups, paragraph sources and other line collections by feeding
 * their parts back through Add. The spacing methods take Y differences between the position points
 * of consecutive children. LineHeight builds on those spacings, on the parent group's spacings, or
 * on the first child's element heights.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;


internal class TextLineGroup : LineCollectionBase
{
    /// <summary>
    /// Add compares MathUtil.ajjj in both directions against this value. Because the field is
    /// static and writable, changing it affects every group.
    /// </summary>
    internal static float OverlapThreshold = 0.75f;
    internal static float PositionTolerance = 1.5f;

    internal override void __n5feceb66ffc86f38d952786c(DrawContext context)
    {
        base.kbm(context);
        DrawHelper.ahzz(context, this.__n7902699be42c8a8e46fbbb45(), DrawHelper.ahzw);
    }

    internal override bool Add(ILayoutElement element)
    {
        if (element is TextBlock || element is GraphicElement)
        {
            // Only when both overlap measures fall below the threshold is the element appended as
            // its own child, with no attempt to merge it.
            if (MathUtil.ajjj(element, this) < OverlapThreshold && MathUtil.ajjj(this, element) < OverlapThreshold)
            {
                base.Add(element);
                return true;
            }
            // The first child whose position Y and bounds Y both match, and which is a TextBlock,
            // absorbs the element. If none matches, the element is appended, so this branch always
            // returns true.
            bool flag = false;
            foreach (ChildElement child in this)
            {
                PointF pointF = child.mli().__nd4735e3a265e16eee03f5971();
                if (!MathUtil.ajjc(pointF.Y, element.__nd4735e3a265e16eee03f5971().Y))
                {
                    continue;
                }
                RectangleF rectangleF = child.mli().__n7902699be42c8a8e46fbbb45();
                if (!MathUtil.ajjc(rectangleF.Y, element.__n7902699be42c8a8e46fbbb45().Y, 1.5))
                {
                    continue;
                }
                if (!(child.mli() is TextBlock))
                {
                    continue;
                }
                ((TextBlock)child.mli()).Add(element);
                flag = true;
                break;
            }
            if (!flag)
            {
                base.Add(element);
            }
            return true;
        }

        // Each child is re-added through this Add, so the overlap and merge rules run again for
        // it.
        TextLineGroup group = element as TextLineGroup;
        if (group != null)
        {
            foreach (ChildElement child in group)
            {
                this.Add(child.mli());
            }
            return true;
        }

        ParagraphSource source = element as ParagraphSource;
        if (source != null)
        {
            // The new TextBlock goes back through Add and takes the TextBlock branch.
            TextBlock value = new TextBlock(source);
            this.Add(value);
            return true;
        }

        LineCollectionBase lines = element as LineCollectionBase;
        if (lines == null)
        {
            // Any other element type is rejected, and the caller sees false.
            return false;
        }
        foreach (ChildElement child in lines)
        {
            this.Add(child.mli());
        }
        return true;
    }

    /// <summary>
    /// Add's return value is ignored here, so rejected elements are dropped without notice.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ArrayList elements)
    {
        foreach (ILayoutElement value in elements)
        {
            Add(value);
        }
    }

    internal float AverageLineGap()
    {
        double num = 0.0;
        // Stays 0 unless kcd() exceeds 2.
        if (this.kcd() > 2)
        {
            num = StatisticsHelper.acsk(this.GetLineSpacings());
            num /= this.__n535fa30d7e25dd8a49f15367();
        }
        return (float)num;
    }

    internal ArrayList GetSpacingsBetween(int aboveIndex, int belowIndex)
    {
        // belowIndex equal to kcd() passes the check. With aboveIndex 2 and belowIndex 5, the loop
        // yields Y3−Y2 and Y4−Y3. If belowIndex is at most aboveIndex+1, the list is empty.
        if (aboveIndex < 0 || belowIndex > this.kcd())
        {
            throw new ArgumentException("aboveCellNumber or belowCellNumber is wrong." + this.ToString());
        }
        ArrayList arrayList = new ArrayList();
        int num = belowIndex - aboveIndex - 1;
        for (int i = 0; i < num; i++)
        {
            double value = this.kbm(i + aboveIndex + 1).__nd4735e3a265e16eee03f5971().Y - this.kbm(i + aboveIndex).__nd4735e3a265e16eee03f5971().Y;
            arrayList.Add(value);
        }
        return arrayList;
    }

    internal ArrayList GetLineSpacings()
    {
        // n children give n−1 differences. For example, Y values 10, 24 and 38 give 14 and 14.
        ArrayList arrayList = new ArrayList();
        if (this.kcd() <= 1)
        {
            return arrayList;
        }
        double num = this.kbm(0).__nd4735e3a265e16eee03f5971().Y;
        for (int i = 1; i < this.kcd(); i++)
        {
            double y = this.kbm(i).__nd4735e3a265e16eee03f5971().Y;
            double value = y - num;
            arrayList.Add(value);
            num = y;
        }
        return arrayList;
    }

    internal int IndexOfLine(ILayoutElement line)
    {
        // Starting at 1 and returning i−1 gives the index in GetLineSpacings of the spacing ending
        // at the matching child. The first child can never match. The comparison uses exact float
        // equality.
        for (int i = 1; i < this.kcd(); i++)
        {
            if (this.kbm(i).__nd4735e3a265e16eee03f5971().Y == line.__nd4735e3a265e16eee03f5971().Y)
            {
                return i - 1;
            }
        }
        return -1;
    }

    internal float LineHeight()
    {
        double a = 0.0;
        if (this.kcd() > 1)
        {
            ArrayList arrayList = this.GetLineSpacings();
            a = StatisticsHelper.acsk(arrayList);
            // Rounds to the nearest 0.5. For example, 13.3 becomes 26.6, then 27, then 13.5. The
            // final int cast then truncates this to 13.
            a *= 2.0;
            a = Math.Round(a);
            a /= 2.0;
        }
        else if (this.kba() != null)
        {
            // For a group of at most one line, the spacing comes from the parent, or from the
            // parent's own LineHeight when no match is found.
            TextLineGroup parent = this.kba() as TextLineGroup;
            if (parent != null)
            {
                ArrayList spacings = parent.GetLineSpacings();
                int index = parent.IndexOfLine(this);
                if (index <= -1)
                {
                    a = parent.LineHeight();
                }
                else
                {
                    a = (double)spacings[index];
                }
                // A spacing under 6 that is more than 1 below this group's own bounds height is
                // replaced by that height.
                if (a < 6.0 && __n7902699be42c8a8e46fbbb45().Height - a > 1.0)
                {
                    RectangleF rectangleF = __n7902699be42c8a8e46fbbb45();
                    a = rectangleF.Height;
                }
            }
        }
        if (a == 0.0 && this.kcd() == 1)
        {
            // Non-graphic elements contribute their height plus 0.5, and graphics contribute at
            // least 1.
            for (int i = 0; i < this.kbm(0).vnl(); i++)
            {
                GraphicElement graphic = this.kbm(0).__n5feceb66ffc86f38d952786c(i) as GraphicElement;
                if (graphic == null)
                {
                    double value = a;
                    RectangleF rectangleF = this.kbm(0).__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45();
                    a = Math.Max(value, rectangleF.Height + 0.5);
                }
                else
                {
                    a = Math.Max(a, 1.0);
                }
            }
        }
        if (a == 0.0)
        {
            a = 12.0;
        }
        // Negative values become 0. Otherwise the value is truncated to an integer even though the
        // method returns float.
        if (a < 0.0)
        {
            return 0;
        }
        return (int)a;
    }

    internal HorizontalAlignmentEnum Alignment()
    {
        // Always Left.
        return this.GetDefaultAlignment();
    }

    private HorizontalAlignmentEnum GetDefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }
}
