/*
 * Groups page elements into lines and measures the vertical spacing of the grouped items. Add is
 * the single entry point: text lines and separators are either merged into an existing TextLine or
 * appended, while nested groups and collections are flattened back through Add. ComputeAllDeltas
 * turns item Y positions into a list of gaps, and AverageGap and LineHeight reduce that list
 * through StatisticsHelper.afcc. LineHeight falls back to the parent group's gaps, then to the
 * first item's children, then to 12, and TryGetMargins reports left and right offsets relative to
 * the group bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal partial class ElementGroup : ElementCollection
{
    internal override void Accept(ElementVisitor A_0)
    {
        // The base visit runs before LayoutHelper.akvl receives this group's Bounds().
        base.kkd(A_0);
        LayoutHelper.akvl(A_0, Bounds(), LayoutHelper.akvi);
    }

    internal override bool Add(Element A_0)
    {

        bool result;
        if (A_0 is TextLine || A_0 is SeparatorElement)
        {
            // When either amkt result reaches kkx (0.75), A_0 is first offered to existing lines;
            // otherwise it is appended directly.
            if (MathUtil.amkt(A_0, this) >= kkx || MathUtil.amkt(this, A_0) >= kkx)
            {
                bool flag = false;
                // Only the first wrapped TextLine that passes both amkm comparisons receives A_0,
                // and the loop stops there, so A_0 is never merged into two lines.
                foreach (ElementWrapper item in this)
                {
                    float itemY = item.mxf().Location().Y;
                    PointF pointF = A_0.Location();
                    if (MathUtil.amkm(itemY, pointF.Y))
                    {
                        RectangleF rectangleF = item.mxf().Bounds();
                        // This comparison passes an extra argument of 1.5, unlike the plain Y
                        // comparison above.
                        if (MathUtil.amkm(rectangleF.Y, A_0.Bounds().Y, 1.5))
                        {
                            if (item.mxf() is TextLine)
                            {
                                ((TextLine)item.mxf()).Add(A_0);
                                flag = true;
                                break;
                            }
                        }
                    }
                }
                // If no line accepted A_0, it becomes a separate item; either way this branch
                // reports success.
                if (!flag)
                {
                    base.Add(A_0);
                }
                result = true;
            }
            else
            {
                base.Add(A_0);
                result = true;
            }
        }
        else
        {
            // Groups and collections are unpacked item by item through Add, so nested elements go
            // through the same merge rules. ElementGroup is tested before ElementCollection, and
            // both branches flatten the same way.
            ElementGroup group = A_0 as ElementGroup;
            if (group != null)
            {
                foreach (ElementWrapper item in group)
                {
                    Add(item.mxf());
                }
                result = true;
            }
            else
            {
                Section2 section = A_0 as Section2;
                if (section != null)
                {
                    // A Section2 is wrapped in a new TextLine, which then takes the TextLine path
                    // above.
                    TextLine line = new TextLine(section);
                    Add(line);
                    result = true;
                }
                else
                {
                    ElementCollection collection = A_0 as ElementCollection;
                    if (collection != null)
                    {
                        foreach (ElementWrapper item in collection)
                        {
                            Add(item.mxf());
                        }
                        result = true;
                    }
                    else
                    {
                        // Any other element type is rejected and the group is left unchanged.
                        result = false;
                    }
                }
            }
        }
        return result;
    }

    internal override void AddRange(ArrayList A_0)
    {
        // Each item goes through Add, so the merge and flattening rules apply and rejected items
        // are silently dropped.
        foreach (Element item in A_0)
        {
            Add(item);
        }
    }

    [SpecialName]
    internal float AverageGap()
    {
        // Returns 0 when kku() is 2 or less; otherwise afcc of all consecutive gaps is divided by
        // Baseline().
        double num;
        if (kku() <= 2)
        {
            num = 0.0;
        }
        else
        {
            num = StatisticsHelper.afcc(ComputeAllDeltas());
            num /= Baseline();
        }
        return (float)num;
    }

    internal ArrayList GetDeltas(int A_0, int A_1)
    {
        ArrayList result;
        // A_0 is not checked against A_1; when A_1 is at most A_0 + 1 the count is zero or
        // negative and an empty list is returned.
        if (A_0 < 0 || A_1 > kku())
        {
            throw new ArgumentException("Index is out of range." + ToString());
        }
        ArrayList arrayList = new ArrayList();
        // Items A_0 through A_1 - 1 yield one gap fewer than their count. For example, A_0 = 1 and
        // A_1 = 4 give the gaps item1→item2 and item2→item3.
        int num = A_1 - A_0 - 1;
        for (int i = 0; i < num; i++)
        {
            PointF pointF = kkd(i + A_0 + 1).Location();
            float nextY = pointF.Y;
            PointF pointF2 = kkd(i + A_0).Location();
            double num2 = nextY - pointF2.Y;
            arrayList.Add(num2);
        }
        result = arrayList;
        return result;
    }

    internal ArrayList ComputeAllDeltas()
    {
        ArrayList arrayList = new ArrayList();
        // With one item or none there is no gap, and the list stays empty.
        bool flag = kku() <= 1;
        if (!flag)
        {
            PointF firstPoint = kkd(0).Location();
            double num = firstPoint.Y;
            // Each boxed double is the current Y minus the previous Y. For example, Y values 10,
            // 22 and 34 give [12.0, 12.0].
            for (int i = 1; i < kku(); i++)
            {
                PointF pointF = kkd(i).Location();
                double num2 = pointF.Y;
                double num3 = num2 - num;
                arrayList.Add(num3);
                num = num2;
            }
        }
        return arrayList;
    }

    internal int GetGapIndex(Element A_0)
    {
        // Item 0 is never matched, and the comparison uses exact float equality. The returned i -
        // 1 indexes the ComputeAllDeltas entry that ends at the matching item, and -1 means no
        // match.
        for (int i = 1; i < kku(); i++)
        {
            PointF pointF = kkd(i).Location();
            bool flag = pointF.Y != A_0.Location().Y;
            if (!flag)
            {
                return i - 1;
            }
        }
        return -1;
    }

    [SpecialName]
    internal float LineHeight()
    {
        double num = 0.0;
        bool flag = kku() > 1;
        if (flag)
        {
            // afcc of the gaps is rounded to the nearest 0.5. For example, 12.3 → 24.6 → 25 →
            // 12.5. Math.Round rounds a midpoint to the even value.
            ArrayList arrayList = ComputeAllDeltas();
            num = StatisticsHelper.afcc(arrayList);
            num *= 2.0;
            num = Math.Round(num);
            num /= 2.0;
        }
        else
        {
            // With a single item or none, the gap is taken from the parent group at this group's
            // own Y position. If that position is not found, the parent's LineHeight is used,
            // which can recurse further up.
            ElementGroup spr = kjr() as ElementGroup;
            bool flag2 = spr != null;
            if (flag2)
            {
                ArrayList deltas = spr.ComputeAllDeltas();
                int num2 = spr.GetGapIndex(this);
                if (num2 <= -1)
                {
                    num = spr.LineHeight();
                }
                else
                {
                    num = (double)deltas[num2];
                }
                // A gap under 6 is replaced by this group's height when the height exceeds the gap
                // by more than 1.
                if (num < 6.0)
                {
                    RectangleF rectangleF2 = Bounds();
                    if (rectangleF2.Height - num > 1.0)
                    {
                        num = Bounds().Height;
                    }
                }
            }
        }
        if (num == 0.0)
        {
            // Final fallbacks: a lone item's children give at least 1 for each separator and
            // height + 0.5 for any other child, and 12 is used when the result is still 0.
            if (kku() == 1)
            {
                for (int i = 0; i < this.kkd(0).wxk(); i++)
                {
                    SeparatorElement spr2 = this.kkd(0).__n5feceb66ffc86f38d952786c(i) as SeparatorElement;
                    bool flag3 = spr2 != null;
                    if (flag3)
                    {
                        num = Math.Max(num, 1.0);
                    }
                    else
                    {
                        double num4 = this.kkd(0).__n5feceb66ffc86f38d952786c(i).Bounds().Height;
                        num = Math.Max(num, num4 + 0.5);
                    }
                }
            }
            if (num == 0.0)
            {
                num = 12.0;
            }
        }
        int result;
        // The float result is truncated through int, so 12.5 is returned as 12, and a negative
        // value becomes 0.
        if (num < 0.0)
        {
            result = 0;
        }
        else
        {
            result = (int)num;
        }
        return result;
    }
    [SpecialName]
    internal HorizontalAlignmentEnum Alignment()
    {
        // Always returns Left, because ComputeAlignment has no other outcome.
        return ComputeAlignment();
    }

    private HorizontalAlignmentEnum ComputeAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    private bool TryGetMargins(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
    {
        bool flag = true;
        A_0 = new ArrayList();
        A_1 = new ArrayList();
        A_2 = new ArrayList();
        // If any child of any item is a SeparatorElement, the method returns false with all three
        // lists empty.
        for (int i = 0; i < kku(); i++)
        {
            for (int j = 0; j < this.kkd(i).wxk(); j++)
            {
                bool flag2 = this.kkd(i).__n5feceb66ffc86f38d952786c(j) is SeparatorElement;
                if (flag2)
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
        // A_0 gets a left offset for every item. A_2 (right offsets) and A_1 (kjq().X offsets)
        // skip the last item unless it is the only one. All offsets are absolute differences from
        // this group's own values, and an empty group returns false.
        for (int i = 0; i < kku(); i++)
        {
            A_0.Add(Math.Abs((double)this.kkd(i).Bounds().Left - Bounds().Left));
            bool flag3 = i != kku() - 1 || kku() == 1;
            if (flag3)
            {
                A_2.Add(Math.Abs((double)this.kkd(i).Bounds().Right - Bounds().Right));
                A_1.Add(Math.Abs((double)this.kkd(i).kjq().X - kjq().X));
                flag = true;
            }
        }
        return flag;
    }

    internal float FirstWidth()
    {
        // Returns 0 for an empty group; otherwise returns wxl() of the first ColumnBox.
        bool flag = kku() == 0;
        float result;
        if (flag)
        {
            result = 0f;
        }
        else
        {
            ColumnBox spr = this.kkd(0);
            result = spr.wxl();
        }
        return result;
    }
    static ElementGroup()
    {
        // kkx is the amkt threshold used by Add.
        kkx = 0.75f;
        kky = 1.5f;
    }
}
