/*
 * Groups layout elements into a paragraph of lines and derives spacing and indent figures from
 * where those lines sit. Elements enter through LayoutChildren and VisitElement. VisitElement
 * flattens nested paragraphs and containers and wraps text runs in styled blocks. A text block or
 * shape that overlaps the paragraph enough is merged into a matching child line; otherwise it is
 * added through the base container. The measuring methods then read child origins: ComputeLineGaps
 * feeds AverageGap and TotalHeight, and TotalHeight may ask a parent paragraph for its gap via
 * IndexOfSameRow.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphLayout : IElementContainer
{
    /// <summary>
    /// Fraction of overlap, measured in either direction, that an element needs with this paragraph
    /// before an existing line may absorb it.
    /// </summary>
    internal static float MinimumOverlap = 0.75f;
    internal static float RowTolerance = 1.5f;

    internal override void Draw(RenderContext A_0)
    {
        base.Draw(A_0);
        // The paragraph outline is drawn after the base drawing, so it sits on top of the
        // children.
        DrawHelper.DrawOutline(A_0, Bounds(), DrawHelper.ParagraphColor);
    }

    internal override bool VisitElement(LayoutElement A_0)
    {
        bool flag2 = true;
        if (A_0 is StyledTextBlock || A_0 is ShapeElement)
        {
            // The ratio is tested both ways so that either a small element lying inside the
            // paragraph or a small paragraph inside a large element qualifies.
            if (GeometryHelper.OverlapRatio(A_0, this) >= MinimumOverlap || GeometryHelper.OverlapRatio(this, A_0) >= MinimumOverlap)
            {
                bool flag = false;
                foreach (IContentEntry child in this)
                {
                    PointF parentLineLocation = child.Element().Origin();
                    // A line takes the element only if their origin Ys nearly match, their tops
                    // lie within 1.5 of each other, and the line is a StyledTextBlock. The first
                    // such line wins and the search stops.
                    if (!GeometryHelper.NearlyEqual(parentLineLocation.Y, A_0.Origin().Y))
                    {
                        continue;
                    }
                    RectangleF parentLineBounds = child.Element().Bounds();
                    if (!GeometryHelper.NearlyEqual(parentLineBounds.Y, A_0.Bounds().Y, 1.5))
                    {
                        continue;
                    }
                    if (!(child.Element() is StyledTextBlock))
                    {
                        continue;
                    }
                    ((IElementContainer)(StyledTextBlock)child.Element()).VisitElement(A_0);
                    flag = true;
                    break;
                }
                // With no matching row, the element becomes a new child of this paragraph.
                if (!flag)
                {
                    base.VisitElement(A_0);
                }
            }
            else
            {
                base.VisitElement(A_0);
            }
            return flag2;
        }

        ParagraphLayout list2 = A_0 as ParagraphLayout;
        if (list2 != null)
        {
            // Each line of the nested paragraph goes back through VisitElement, so it can join a
            // row that already exists here.
            foreach (IContentEntry child1 in list2)
            {
                VisitElement(child1.Element());
            }
            return flag2;
        }

        TextRun stack = A_0 as TextRun;
        if (stack != null)
        {
            // Wrapping the run sends it back through the text-block branch above.
            StyledTextBlock block = new StyledTextBlock(stack);
            VisitElement(block);
            return flag2;
        }

        IElementContainer list1 = A_0 as IElementContainer;
        if (list1 == null)
        {
            // Elements that are neither handled types nor containers are rejected with false;
            // every other path returns true.
            flag2 = false;
            return flag2;
        }
        foreach (IContentEntry child2 in list1)
        {
            VisitElement(child2.Element());
        }
        return flag2;
    }

    internal override void LayoutChildren(ArrayList A_0)
    {
        foreach (LayoutElement item in A_0)
        {
            VisitElement(item);
        }
    }

    internal float AverageGap()
    {
        double num1;
        // With two or fewer lines this returns 0. Otherwise the sum of the line gaps is divided by
        // GapCount().
        if (ChildCount() > 2)
        {
            num1 = MathHelper.Sum(ComputeLineGaps());
            num1 /= GapCount();
            return (float)num1;
        }
        num1 = 0.0;
        return (float)num1;
    }

    internal ArrayList ComputeGaps(int A_0, int A_1)
    {
        if (A_0 < 0 || A_1 > ChildCount())
        {
            throw new ArgumentException(PdfNamedAction.Decrypt("龍場門門場門龍門場龍龍", 11) + ToString());
        }
        ArrayList arrayList = new ArrayList();
        // A_1 is exclusive, so the range yields A_1 - A_0 - 1 gaps between neighbours; for
        // example, A_0 = 1 and A_1 = 4 gives child2 - child1 and child3 - child2.
        int num1 = A_1 - A_0 - 1;
        for (int num2 = 0; num2 < num1; num2++)
        {
            float num3 = ChildAt(num2 + A_0 + 1).Origin().Y;
            double num4 = num3 - ChildAt(num2 + A_0).Origin().Y;
            arrayList.Add((object)num4);
        }
        return arrayList;
    }

    internal ArrayList ComputeLineGaps()
    {
        ArrayList arrayList = new ArrayList();
        // Origins at Y 10, 24 and 38 give gaps 14 and 14. Fewer than two children give an empty
        // list.
        if (ChildCount() > 1)
        {
            double num1 = (double)ChildAt(0).Origin().Y;
            for (int index = 1; index < ChildCount(); index++)
            {
                double num2 = (double)ChildAt(index).Origin().Y;
                double num3 = num2 - num1;
                arrayList.Add((object)num3);
                num1 = num2;
            }
        }
        return arrayList;
    }

    internal int IndexOfSameRow(LayoutElement A_0)
    {
        for (int index = 1; index < ChildCount(); index++)
        {
            PointF pointF = ChildAt(index).Origin();
            if (pointF.Y == A_0.Origin().Y)
            {
                // A match at child k reports k - 1, which is the index in ComputeLineGaps of the
                // gap ending at that child. Y values are compared exactly.
                return index - 1;
            }
        }
        return -1;
    }

    internal float TotalHeight()
    {
        double num1 = 0.0;
        if (ChildCount() > 1)
        {
            ArrayList gaps = ComputeLineGaps();
            num1 = MathHelper.Sum(gaps);
            // The summed gaps are rounded to the nearest half: 26.2 becomes 52.4, then 52, then
            // 26. Math.Round rounds midpoints to even.
            num1 *= 2.0;
            num1 = Math.Round(num1);
            num1 /= 2.0;
        }
        else if (Parent() != null)
        {
            ParagraphLayout ee1 = Parent() as ParagraphLayout;
            if (ee1 != null)
            {
                ArrayList list = ee1.ComputeLineGaps();
                // A single-line paragraph borrows the parent's gap that ends at its row, or the
                // parent's total height if no row matches.
                int num2 = ee1.IndexOfSameRow(this);
                if (num2 <= -1)
                {
                    num1 = ee1.TotalHeight();
                }
                else
                {
                    num1 = (double)list[num2];
                }
                // If a gap is under 6 and the own bounds are more than 1 taller, the bounds height
                // wins; for example, a gap of 4 and a height of 10 give 10.
                if (num1 < 6.0 && Bounds().Height - num1 > 1.0)
                {
                    num1 = Bounds().Height;
                }
            }
        }

        if (num1 == 0.0)
        {
            if (ChildCount() == 1)
            {
                // The tallest non-shape item plus 0.5 is used, and each shape counts as 1. If the
                // height is still 0, it falls back to 12.
                for (int index = 0; index < ChildAt(0).ItemCount(); index++)
                {
                    ShapeElement shape = ChildAt(0).ChildAt(index) as ShapeElement;
                    if (shape == null)
                    {
                        RectangleF rectangleF2 = ChildAt(0).ChildAt(index).Bounds();
                        num1 = Math.Max(num1, rectangleF2.Height + 0.5);
                    }
                    else
                    {
                        num1 = Math.Max(num1, 1.0);
                    }
                }
            }
            if (num1 == 0.0)
            {
                num1 = 12.0;
            }
        }

        // Negative heights clamp to 0, and the result is truncated to an int.
        if (num1 < 0.0)
        {
            return 0;
        }
        return (int)num1;
    }

    internal HorizontalAlignmentEnum Alignment()
    {
        return DefaultAlignment();
    }

    private HorizontalAlignmentEnum DefaultAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    private bool CollectLineOffsets(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
    {
        // Any shape in any line makes this return false with empty lists.
        bool flag = true;
        A_0 = new ArrayList();
        A_1 = new ArrayList();
        A_2 = new ArrayList();
        for (int index1 = 0; index1 < ChildCount(); index1++)
        {
            for (int index2 = 0; index2 < ChildAt(index1).ItemCount(); index2++)
            {
                if (ChildAt(index1).ChildAt(index2) is ShapeElement)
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
        for (int index = 0; index < ChildCount(); index++)
        {
            RectangleF lineBounds = ChildAt(index).Bounds();
            // A_0 gets every line's left indent. A_2 gets the right-edge distance and A_1 the
            // anchor X distance. The result is true once an entry reaches A_1 and A_2.
            A_0.Add((object)Math.Abs((double)lineBounds.Left - Bounds().Left));
            // In a paragraph of several lines, the last line is left out of the right and anchor
            // offsets; a lone line is kept.
            if (index == ChildCount() - 1 && ChildCount() != 1)
            {
                continue;
            }
            RectangleF rectangleF1 = ChildAt(index).Bounds();
            A_2.Add((object)Math.Abs((double)rectangleF1.Right - Bounds().Right));
            A_1.Add((object)Math.Abs((double)ChildAt(index).Anchor().X - Anchor().X));
            flag = true;
        }
        return flag;
    }
}
