/*
 * Static layout helpers for chart axis parts inside a page preview, plus one routine that reduces
 * a color's channels. The layout routines run in stages: they size each part from its painter's
 * font, set its direction from its dock side, carve its size out of a shared rectangle, place its
 * legend bounds beside or centred on a rectangle and clamp them to the owner, and map the axis
 * minimum to a pixel offset. The static Margin and Spacing fields supply the gaps used by the
 * placement steps. Most placement methods invert their horizontal flag when Mode2 is Rotated90 or
 * Rotated270.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArrayConstantReader
{
    // Fields
    public static int Margin;
    /// <summary>
    /// Gap removed from the shared rectangle together with each docked part's size in DockInRect.
    /// </summary>
    public static int Spacing;

    // Methods
    private static Color BalanceColorChannels(Color A_0)
    {
        // Each channel is wrapped in a SortKey. If any key has a rank of zero, the three ranks are
        // returned unchanged. Otherwise the keys are ordered the way SortKey compares them, and a
        // budget derived from the total rank is subtracted across them. The result is rebuilt from
        // r0, r2 and r4, so channels stay in R, G, B order and the sort only decides how much each
        // one loses.
        int num = 12;
        SortKey r0 = new SortKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), A_0.R);
        SortKey r2 = new SortKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), A_0.G);
        SortKey r4 = new SortKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), A_0.B);
        if (((r0.Rank() == 0) || (r2.Rank() == 0)) || (r4.Rank() == 0))
        {
            return Color.FromArgb(r0.Rank(), r2.Rank(), r4.Rank());
        }
        ArrayList list = new ArrayList();
        list.Add(r0);
        list.Add(r2);
        list.Add(r4);
        list.Sort();
        SortKey r5 = (SortKey) list[0];
        SortKey r6 = (SortKey) list[1];
        SortKey r7 = (SortKey) list[2];
        int num5 = r5.Rank();
        // Weight is the first sorted key's rank minus this key's rank, so r5's own weight is
        // always zero.
        foreach (SortKey r3 in list)
        {
            r3.Weight = num5 - r3.Rank();
        }
        int num6 = 0x2a;
        int num7 = (r5.Rank() + r6.Rank()) + r7.Rank();
        int num8 = (r5.Weight + r6.Weight) + r7.Weight;
        // The budget is the total rank divided by 42 and rounded; ranks 200, 150 and 100 give 450
        // / 42 ≈ 10.7, which rounds to 11.
        int num9 = RenderHelpers.RoundToInt(((float) num7) / ((float) num6));
        // A total rank of 30 or less leaves every channel unchanged.
        if (num7 > 30)
        {
            if (r7.Weight == 0)
            {
                // A zero weight on r7 means it has the same rank as r5. Each key then loses the
                // same amount; num9 / 3 is integer division, so a budget of 11 removes
                // CeilingToInt(3) = 3 from each.
                int num2 = RenderHelpers.CeilingToInt(num9 / 3);
                r5.Rank(r5.Rank() - num2);
                r6.Rank(r6.Rank() - num2);
                r7.Rank(r7.Rank() - num2);
            }
            else
            {
                // r5 always loses 1, and that 1 comes out of the budget.
                r5.Rank(r5.Rank() - 1);
                num9--;
                if (r6.Weight == 0)
                {
                    r6.Rank(r6.Rank() - 1);
                    num9--;
                }
                else
                {
                    // r6 takes a share of the remaining budget in proportion to its weight,
                    // rounded up. With weight 50, a weight total of 150 and a budget of 10, it
                    // loses 4, leaving 6.
                    int num3 = RenderHelpers.CeilingToInt((((float) r6.Weight) / ((float) num8)) * num9);
                    r6.Rank(r6.Rank() - num3);
                    num9 -= num3;
                }
                // Whatever budget remains comes off r7; if none remains, r7 still loses 1.
                if (num9 > 0)
                {
                    r7.Rank(r7.Rank() - num9);
                }
                else
                {
                    r7.Rank(r7.Rank() - 1);
                }
            }
        }
        return Color.FromArgb(r0.Rank(), r2.Rank(), r4.Rank());
    }

    /// <summary>
    /// Sizes five parts of the preview, including the corner bar host.
    /// </summary>
    internal static void ApplyPartLayouts(PagePreview A_0)
    {
        ApplyPartLayout(A_0.HorizontalBar());
        ApplyPartLayout(A_0.RulerTopHost());
        ApplyPartLayout(A_0.VerticalBar());
        ApplyPartLayout(A_0.RulerLeftHost());
        ApplyPartLayout(A_0.CornerBarHost());
    }

    private static void ApplyPartLayout(LogarithmicAxis A_0)
    {
        ItemTextFormat r0 = A_0.Painter();
        // ColumnCount is the font size, truncated, divided by 3 and rounded up. A size of 10 gives
        // 9 / 3 + 1 = 4, and then RowCount is (int)(4 × 0.7 + 0.5) = 3.
        A_0.ColumnCount((((int) r0.Font().Size) - 1) / 3 + 1);
        A_0.RowCount((int) ((A_0.ColumnCount() * 0.7f) + 0.5f));
        // RowCount is kept below ColumnCount and at least 1. One column gives a row count of 1,
        // which drops to 0 and is then raised back to 1.
        if (A_0.RowCount() == A_0.ColumnCount())
        {
            A_0.RowCount(A_0.ColumnCount() - 1);
        }
        if (A_0.RowCount() < 1)
        {
            A_0.RowCount(1);
        }
    }

    /// <summary>
    /// Returns true for exactly the fifteen listed kinds and false for every other value.
    /// </summary>
    internal static bool IsFrameKind(PatternKind2 A_0)
    {
        switch (A_0)
        {
            case PatternKind2.Kind6:
            case PatternKind2.Kind7:
            case PatternKind2.Kind8:
            case PatternKind2.Kind9:
            case PatternKind2.Kind10:
            case PatternKind2.Kind11:
            case PatternKind2.Kind24:
            case PatternKind2.Kind25:
            case PatternKind2.Kind26:
            case PatternKind2.Kind31:
            case PatternKind2.Kind32:
            case PatternKind2.Kind33:
            case PatternKind2.Kind53:
            case PatternKind2.Kind54:
            case PatternKind2.Kind55:
                return true;
        }
        return false;
    }

    private static void ApplyRotationToggle(LogarithmicAxis A_0, bool A_1)
    {
        A_0.Owner2();
        // Inverting the flag for quarter-turn modes makes the same request select the other
        // orientation.
        if ((A_0.Mode2() == ElementKind.Rotated90) || (A_0.Mode2() == ElementKind.Rotated270))
        {
            A_1 = !A_1;
        }
        // Rotation is set only when the legend still reports its default rotation.
        if (A_1 && A_0.Legend().rotationIsDefault)
        {
            A_0.Legend().Rotation(90);
        }
    }

    private static void ApplyRotationToggleAlt(LogarithmicAxis A_0, bool A_1)
    {
        A_0.Owner2();
        if ((A_0.Mode2() == ElementKind.Rotated90) || (A_0.Mode2() == ElementKind.Rotated270))
        {
            A_1 = !A_1;
        }
        // Mirrors ApplyRotationToggle, but writes 90 to the cursor's PageNumber when it is ready.
        if (A_1 && A_0.Cursor().IsReady)
        {
            A_0.Cursor().PageNumber = 90;
        }
    }

    /// <summary>
    /// Takes the part's size from the rectangle passed by ref and puts the legend bounds in the
    /// freed strip. For example, with X = 0, Width = 500, a size width of 40 and Spacing of 5, the
    /// bounds X becomes 0, the rectangle X becomes 45 and its Width becomes 455. Only the
    /// coordinate along the docking direction is set here.
    /// </summary>
    private static void DockInRect(LogarithmicAxis A_0, ref Rectangle A_1, bool A_2, Size A_3)
    {
        Size size = new Size(A_3.Width, A_3.Height);
        A_0.Owner2();
        if ((A_0.Mode2() == ElementKind.Rotated90) || (A_0.Mode2() == ElementKind.Rotated270))
        {
            A_2 = !A_2;
        }
        if (A_2)
        {
            if (A_0.isVisibleLine)
            {
                A_0.Legend().Context().OriginalBounds.X = A_1.X;
                A_1.X += size.Width + Spacing;
                A_1.Width -= size.Width + Spacing;
            }
            else
            {
                // At the right edge the rectangle keeps its X and only narrows.
                A_0.Legend().Context().OriginalBounds.X = A_1.Right - size.Width;
                A_1.Width -= size.Width + Spacing;
            }
        }
        else
        {
            if (A_0.isVisibleLine)
            {
                A_0.Legend().Context().OriginalBounds.Y = A_1.Bottom - size.Height;
                A_1.Height -= size.Height + Spacing;
            }
            else
            {
                A_0.Legend().Context().OriginalBounds.Y = A_1.Y;
                A_1.Y += size.Height + Spacing;
                A_1.Height -= size.Height + Spacing;
            }
        }
        A_0.Legend().Context().OriginalBounds.Size = size;
    }

    /// <summary>
    /// Places the legend bounds just outside A_1 on the chosen side. If there is less than size
    /// plus Margin between A_1 and the owner's CenteredBounds (or the top of the page), and the
    /// legend is wrapped or visible, the bounds are pinned Margin inside that edge instead.
    /// </summary>
    private static void AlignToBounds(LogarithmicAxis A_0, Rectangle A_1, bool A_2)
    {
        Rectangle rectangle3;
        Rectangle rectangle2;
        Size size = new Size(A_0.Legend().Context().OriginalBounds.Size.Width, A_0.Legend().Context().OriginalBounds.Size.Height);
        PagePreview r0 = A_0.Owner2();
        if ((A_0.Mode2() == ElementKind.Rotated90) || (A_0.Mode2() == ElementKind.Rotated270))
        {
            A_2 = !A_2;
        }
        if (A_2)
        {
            if (A_0.isVisibleLine)
            {
                A_0.Legend().Context().OriginalBounds.X = A_1.X - size.Width;
            }
            else
            {
                rectangle2 = r0.CenteredBounds();
                if (((rectangle2.Right - A_1.Right) < (size.Width + Margin)) && A_0.Legend().Context().IsWrapped())
                {
                    rectangle3 = r0.CenteredBounds();
                    A_0.Legend().Context().OriginalBounds.X = (rectangle3.Right - size.Width) - Margin;
                }
                else
                {
                    A_0.Legend().Context().OriginalBounds.X = A_1.Right;
                }
            }
        }
        else
        {
            if (A_0.isVisibleLine)
            {
                rectangle2 = r0.CenteredBounds();
                if (((rectangle2.Bottom - A_1.Bottom) < (size.Height + Margin)) && A_0.Legend().Context().IsVisible())
                {
                    rectangle3 = r0.CenteredBounds();
                    A_0.Legend().Context().OriginalBounds.Y = (rectangle3.Bottom - size.Height) - Margin;
                }
                else
                {
                    A_0.Legend().Context().OriginalBounds.Y = A_1.Bottom;
                }
            }
            else
            {
                if ((A_1.Y < (size.Height + Margin)) && A_0.Legend().Context().IsVisible())
                {
                    A_0.Legend().Context().OriginalBounds.Y = size.Height + Margin;
                }
                else
                {
                    A_0.Legend().Context().OriginalBounds.Y = A_1.Y - size.Height;
                }
            }
        }
        // Clamps the bounds to the owner. A negative X is checked first, so when it applies the
        // right edge is not checked. With an owner width of 400, X = 380 and width 40, the right
        // edge is 420, so X becomes 360.
        if (A_0.Legend().Context().OriginalBounds.X < 0)
        {
            A_0.Legend().Context().OriginalBounds.X = 0;
        }
        else if (A_0.Legend().Context().OriginalBounds.Right > r0.Width())
        {
            A_0.Legend().Context().OriginalBounds.X = r0.Width() - A_0.Legend().Context().OriginalBounds.Width;
        }
        if (A_0.Legend().Context().OriginalBounds.Y < 0)
        {
            A_0.Legend().Context().OriginalBounds.Y = 0;
        }
        else if (A_0.Legend().Context().OriginalBounds.Bottom > r0.Height())
        {
            A_0.Legend().Context().OriginalBounds.Y = r0.Height() - A_0.Legend().Context().OriginalBounds.Height;
        }
    }

    /// <summary>
    /// Centres the bounds across the docking direction: Y for horizontal and X for vertical. With
    /// A_2.Y = 10, a height of 100 and bounds 30 high, Y = 10 + 35 = 45. Bounds larger than A_2
    /// would centre before its start, so they are pinned to it.
    /// </summary>
    private static void AlignToContainer(LogarithmicAxis A_0, bool A_1, Rectangle A_2)
    {
        A_0.Owner2();
        if ((A_0.Mode2() == ElementKind.Rotated90) || (A_0.Mode2() == ElementKind.Rotated270))
        {
            A_1 = !A_1;
        }
        if (A_1)
        {
            A_0.Legend().Context().OriginalBounds.Y = A_2.Y + ((A_2.Height - A_0.Legend().Context().OriginalBounds.Height) / 2);
            if (A_0.Legend().Context().OriginalBounds.Y < A_2.Y)
            {
                A_0.Legend().Context().OriginalBounds.Y = A_2.Y;
            }
        }
        else
        {
            A_0.Legend().Context().OriginalBounds.X = A_2.X + ((A_2.Width - A_0.Legend().Context().OriginalBounds.Width) / 2);
            if (A_0.Legend().Context().OriginalBounds.X < A_2.X)
            {
                A_0.Legend().Context().OriginalBounds.X = A_2.X;
            }
        }
    }

    /// <summary>
    /// Unlike ApplyPartLayouts, the corner bar host is not passed here.
    /// </summary>
    private static void ApplyPartAlignments(PagePreview A_0)
    {
        ApplyDockStyle(A_0.HorizontalBar());
        ApplyDockStyle(A_0.VerticalBar());
        ApplyDockStyle(A_0.RulerTopHost());
        ApplyDockStyle(A_0.RulerLeftHost());
    }

    /// <summary>
    /// Top and Bottom map isVisibleLine to Forward or Backward, Left and Right map it to Upward or
    /// Downward, and any other Pane leaves Direction unchanged.
    /// </summary>
    private static void ApplyDockStyle(LogarithmicAxis A_0)
    {
        if (A_0.Pane() == AnchorKind2.Top)
        {
            A_0.Direction(A_0.isVisibleLine ? ResultKind2.Forward : ResultKind2.Backward);
        }
        if (A_0.Pane() == AnchorKind2.Bottom)
        {
            A_0.Direction(A_0.isVisibleLine ? ResultKind2.Forward : ResultKind2.Backward);
        }
        if (A_0.Pane() == AnchorKind2.Left)
        {
            A_0.Direction(A_0.isVisibleLine ? ResultKind2.Upward : ResultKind2.Downward);
        }
        if (A_0.Pane() == AnchorKind2.Right)
        {
            A_0.Direction(A_0.isVisibleLine ? ResultKind2.Upward : ResultKind2.Downward);
        }
    }

    /// <summary>
    /// Converts the axis minimum into a pixel position between A_1 and A_1 + A_2. When auto-scaled,
    /// the values are converted with ToLog first, so the interpolation runs in log space. The
    /// minimum is clamped between BottomMargin and LeftMargin and written back to Minimum,
    /// converted back with FromLog if needed.
    /// </summary>
    internal static float InterpolateOffset(LogarithmicAxis A_0, int A_1, int A_2, bool A_3)
    {
        double num;
        double num2;
        double num3;
        float valpZap = 0f;
        // The direction flag is FitToPage inverted whenever A_3 is true.
        bool rev = A_3 ? !A_0.FitToPage() : A_0.FitToPage();
        if (A_0.IsAutoScaled())
        {
            num = A_0.ToLog(A_0.Minimum());
        }
        else
        {
            num = A_0.Minimum();
        }
        if (A_0.IsAutoScaled())
        {
            num2 = A_0.ToLog(A_0.LeftMargin());
        }
        else
        {
            num2 = A_0.LeftMargin();
        }
        if (A_0.IsAutoScaled())
        {
            num3 = A_0.ToLog(A_0.BottomMargin());
        }
        else
        {
            num3 = A_0.BottomMargin();
        }
        // A Reversed state snaps the value to the LeftMargin bound before clamping.
        if (A_0.State() == AlignMode.Reversed)
        {
            num = num2;
        }
        if (num > num2)
        {
            num = num2;
        }
        if (num < num3)
        {
            num = num3;
        }
        A_0.Minimum(A_0.IsAutoScaled() ? A_0.FromLog(num) : num);
        // With bounds 0 and 100, a value of 25, A_1 = 10 and A_2 = 200, the reversed direction
        // gives 10 + 0.25 × 200 = 60 and the other direction gives 10 + 0.75 × 200 = 160.
        if (rev)
        {
            valpZap = (float) (A_1 + (((num - num3) / (num2 - num3)) * A_2));
        }
        else
        {
            valpZap = (float) (A_1 + (((num2 - num) / (num2 - num3)) * A_2));
        }
        return valpZap;
    }
}
