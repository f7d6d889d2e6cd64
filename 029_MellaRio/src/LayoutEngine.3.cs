/*
 * Holds static layout helpers for a sheet preview's axis-like items (AxisRange) and their title
 * frames, plus a colour-darkening routine and a token-kind test. FitAllItems sizes each item's
 * spacing and gap from its font. PlaceAlongEdge carves a title strip out of a limit rectangle
 * passed by ref, so repeated calls stack titles inward from the edges. ClampToBounds and
 * CenterWithin then position a title frame against an area and keep it inside the owner.
 * InterpolateValue maps an item's cross value to a pixel coordinate. The static InnerMargin and
 * OutterMargin fields are the only state the helpers share.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Used by ClampToBounds as the distance kept between a title pulled inside and the owner's
    /// content edge.
    /// </summary>
    public static int OutterMargin;
    /// <summary>
    /// Used by PlaceAlongEdge as the gap left between a placed title and the space that remains.
    /// </summary>
    public static int InnerMargin;

    /// <summary>
    /// Darkens a colour by spreading a reduction across its channels; a colour with any zero
    /// channel comes back unchanged.
    /// </summary>
    private static Color BlendColor(Color c)
    {
        ChannelValue red = new ChannelValue("", c.R);
        ChannelValue green = new ChannelValue("", c.G);
        ChannelValue blue = new ChannelValue("", c.B);
        if (red.GetValue() == 0 || green.GetValue() == 0 || blue.GetValue() == 0)
            return Color.FromArgb(red.GetValue(), green.GetValue(), blue.GetValue());

        // After sorting, the element at index 0 is treated as maxColor and index 2 as minColor, so
        // the result depends on ChannelValue's sort order.
        ArrayList a = new ArrayList();
        a.Add(red);
        a.Add(green);
        a.Add(blue);
        a.Sort();
        ChannelValue maxColor = (ChannelValue)a[0];
        ChannelValue midColor = (ChannelValue)a[1];
        ChannelValue minColor = (ChannelValue)a[2];

        // Each channel's balance is its distance below the first sorted channel, which gives that
        // channel a balance of zero.
        int maxBalance = maxColor.GetValue();
        foreach (ChannelValue cb in a)
        {
            cb.SetBalance(maxBalance - cb.GetValue());
        }

        int samp = 42;
        int count = maxColor.GetValue() + midColor.GetValue() + minColor.GetValue();
        int balanceSum = maxColor.GetBalance() + midColor.GetBalance() + minColor.GetBalance();
        // The total reduction is the channel sum divided by 42, rounded up by CeilingToInt; for
        // (200,150,100) the sum is 450 and 450/42 is about 10.7.
        int changeFactor = MathHelper.CeilingToInt((float)count / (float)samp);
        // Sums of 30 or less leave the colour as it is.
        if (count > 30)
        {
            // When the channels differ, the first channel loses 1 and the middle one loses its
            // share of the remainder, weighted by its balance over the balance total. The rest
            // goes to the last channel, with at least 1 taken.
            if (minColor.GetBalance() != 0)
            {
                maxColor.SetValue(maxColor.GetValue() - 1);
                changeFactor--;
                if (midColor.GetBalance() != 0)
                {
                    int share = MathHelper.RoundToInt((float)midColor.GetBalance() / (float)balanceSum * changeFactor);
                    midColor.SetValue(midColor.GetValue() - share);
                    changeFactor -= share;
                }
                else
                {
                    midColor.SetValue(midColor.GetValue() - 1);
                    changeFactor--;
                }
                if (changeFactor > 0)
                    minColor.SetValue(minColor.GetValue() - changeFactor);
                else
                    minColor.SetValue(minColor.GetValue() - 1);
            }
            else
            {
                // changeFactor / 3 is integer division before rounding, so a factor of 11 gives a
                // share of 3 for every channel.
                int share = MathHelper.RoundToInt(changeFactor / 3);
                maxColor.SetValue(maxColor.GetValue() - share);
                midColor.SetValue(midColor.GetValue() - share);
                minColor.SetValue(minColor.GetValue() - share);
            }
        }
        return Color.FromArgb(red.GetValue(), green.GetValue(), blue.GetValue());
    }

    /// <summary>
    /// Covers all five bars of the preview, the corner bar included.
    /// </summary>
    internal static void FitAllItems(SheetPreview preview)
    {
        FitItem(preview.GetRowHeaderBar());
        FitItem(preview.GetHorizontalScroll());
        FitItem(preview.GetColumnHeaderBar());
        FitItem(preview.GetVerticalScroll());
        FitItem(preview.GetCornerBar());
    }

    /// <summary>
    /// Derives spacing from the truncated font size: a size of 9 gives (8)/3+1 = 3, and the gap
    /// (int)(3*0.7+0.5) = 2. When spacing is 1, the gap first equals it, drops to 0, and is raised
    /// back to 1. So the gap stays below the spacing except at spacing 1.
    /// </summary>
    private static void FitItem(AxisRange item)
    {
        CellMetrics metrics = item.GetMetrics();
        item.SetSpacing(((int)metrics.GetFont().Size - 1) / 3 + 1);
        item.SetGap((int)(item.GetSpacing() * 0.7f + 0.5f));
        if (item.GetGap() == item.GetSpacing())
            item.SetGap(item.GetSpacing() - 1);
        if (item.GetGap() < 1)
            item.SetGap(1);
    }

    /// <summary>
    /// True for the fifteen listed kinds (brackets, braces, parentheses, quotes, escape, percent,
    /// per mille, exponent, fill, skip, repeat) and false for any other.
    /// </summary>
    internal static bool IsSpecialKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.BracketOpen:
            case TokenKind.BracketClose:
            case TokenKind.BraceOpen:
            case TokenKind.BraceClose:
            case TokenKind.ParenOpen:
            case TokenKind.ParenClose:
            case TokenKind.Quote:
            case TokenKind.DoubleQuote:
            case TokenKind.Escape:
            case TokenKind.Percent:
            case TokenKind.PerMille:
            case TokenKind.Exponent:
            case TokenKind.Fill:
            case TokenKind.Skip:
            case TokenKind.Repeat:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Items arranged Left or Right invert the clockwise flag, so the title rotates 90 only when
    /// the adjusted flag is true and the title allows automatic rotation.
    /// </summary>
    private static void RotateItem(AxisRange item, bool isclockwise)
    {
        item.GetOwner();
        if (item.GetArrangeMode() == ArrangeMode.Left || item.GetArrangeMode() == ArrangeMode.Right)
            isclockwise = !isclockwise;
        if (isclockwise && item.GetTitle().AutoRotate)
            item.GetTitle().Rotate(90);
    }

    /// <summary>
    /// Same flag inversion as RotateItem, applied to the tick labels and gated by CanRotate.
    /// </summary>
    private static void RotateTextItem(AxisRange item, bool isclockwise)
    {
        item.GetOwner();
        if (item.GetArrangeMode() == ArrangeMode.Left || item.GetArrangeMode() == ArrangeMode.Right)
            isclockwise = !isclockwise;
        if (isclockwise && item.GetTickLabels().CanRotate())
            item.GetTickLabels().Rotate(90);
    }

    /// <summary>
    /// Sets one coordinate of the title frame and shrinks rect_Limit by the label size plus
    /// InnerMargin on that side. With a limit of (0,0,400,300), a label height of 20 and
    /// InnerMargin 5, the title goes to Y 0 and the limit becomes Y 25 with height 275.
    /// </summary>
    private static void PlaceAlongEdge(AxisRange item, ref Rectangle rect_Limit, bool isVertical, Size imatureSize)
    {
        Size labelSize = new Size(imatureSize.Width, imatureSize.Height);
        item.GetOwner();
        if (item.GetArrangeMode() == ArrangeMode.Left || item.GetArrangeMode() == ArrangeMode.Right)
            isVertical = !isVertical;
        var frame = item.GetTitle().GetFrame();
        if (!isVertical)
        {
            if (!item.IsOpposite)
            {
                frame.Bounds.Y = rect_Limit.Y;
                rect_Limit.Y += labelSize.Height + InnerMargin;
                rect_Limit.Height -= labelSize.Height + InnerMargin;
            }
            else
            {
                frame.Bounds.Y = rect_Limit.Bottom - labelSize.Height;
                rect_Limit.Height -= labelSize.Height + InnerMargin;
            }
        }
        else
        {
            if (!item.IsOpposite)
            {
                // Non-opposite vertical titles take the right edge, so only the width shrinks;
                // opposite ones take the left edge and X moves right.
                frame.Bounds.X = rect_Limit.Right - labelSize.Width;
                rect_Limit.Width -= labelSize.Width + InnerMargin;
            }
            else
            {
                frame.Bounds.X = rect_Limit.X;
                rect_Limit.X += labelSize.Width + InnerMargin;
                rect_Limit.Width -= labelSize.Width + InnerMargin;
            }
        }
        frame.Bounds.Size = labelSize;
    }

    /// <summary>
    /// Puts the title just outside the area, unless that would come within OutterMargin of the
    /// content edge and the frame may move inside. After that, the frame is clamped into the
    /// owner's width and height.
    /// </summary>
    private static void ClampToBounds(AxisRange item, Rectangle area, bool isVertical)
    {
        var frame = item.GetTitle().GetFrame();
        Size labelSize = new Size(frame.Bounds.Size.Width, frame.Bounds.Size.Height);
        SheetPreview owner = item.GetOwner();
        if (item.GetArrangeMode() == ArrangeMode.Left || item.GetArrangeMode() == ArrangeMode.Right)
            isVertical = !isVertical;
        if (!isVertical)
        {
            if (!item.IsOpposite)
            {
                // A title above the area stays outside when there is room for its height plus
                // OutterMargin, or when it cannot move inside.
                if (area.Y >= labelSize.Height + OutterMargin || !frame.CanMoveInsideY())
                    frame.Bounds.Y = area.Y - labelSize.Height;
                else
                    frame.Bounds.Y = labelSize.Height + OutterMargin;
            }
            else
            {
                Rectangle content = owner.ContentRectangle();
                if (content.Bottom - area.Bottom < labelSize.Height + OutterMargin && frame.CanMoveInsideY())
                    frame.Bounds.Y = owner.ContentRectangle().Bottom - labelSize.Height - OutterMargin;
                else
                    frame.Bounds.Y = area.Bottom;
            }
        }
        else
        {
            if (!item.IsOpposite)
            {
                Rectangle content = owner.ContentRectangle();
                if (content.Right - area.Right < labelSize.Width + OutterMargin && frame.CanMoveInsideX())
                    frame.Bounds.X = owner.ContentRectangle().Right - labelSize.Width - OutterMargin;
                else
                    frame.Bounds.X = area.Right;
            }
            else
            {
                frame.Bounds.X = area.X - labelSize.Width;
            }
        }

        // X and Y are clamped separately; a frame larger than the owner ends up with a negative
        // position after the right or bottom correction.
        if (frame.Bounds.X < 0)
            frame.Bounds.X = 0;
        else if (frame.Bounds.Right > owner.Width())
            frame.SetX(owner.Width() - frame.Bounds.Width);

        if (frame.Bounds.Y < 0)
            frame.Bounds.Y = 0;
        else if (frame.Bounds.Bottom > owner.Height())
            frame.Bounds.Y = owner.Height() - frame.Bounds.Height;
    }

    /// <summary>
    /// Centres the frame along the item's axis inside area. For area X 10 and width 100 with a
    /// frame width of 40, X is 10+30 = 40. A frame wider than the area is pinned to the area's
    /// start.
    /// </summary>
    private static void CenterWithin(AxisRange item, bool isVertical, Rectangle area)
    {
        item.GetOwner();
        if (item.GetArrangeMode() == ArrangeMode.Left || item.GetArrangeMode() == ArrangeMode.Right)
            isVertical = !isVertical;
        var frame = item.GetTitle().GetFrame();
        if (!isVertical)
        {
            frame.Bounds.X = area.X + (area.Width - frame.Bounds.Width) / 2;
            if (frame.Bounds.X < area.X)
                frame.Bounds.X = area.X;
        }
        else
        {
            frame.Bounds.Y = area.Y + (area.Height - frame.Bounds.Height) / 2;
            if (frame.Bounds.Y < area.Y)
                frame.Bounds.Y = area.Y;
        }
    }

    /// <summary>
    /// Aligns four items; the corner bar, which FitAllItems does size, is left out.
    /// </summary>
    private static void AlignAllItems(SheetPreview preview)
    {
        ApplyAlignment(preview.GetRowHeaderBar());
        ApplyAlignment(preview.GetColumnHeaderBar());
        ApplyAlignment(preview.GetHorizontalScroll());
        ApplyAlignment(preview.GetVerticalScroll());
    }

    /// <summary>
    /// Anchors other than the four listed leave the alignment unchanged.
    /// </summary>
    private static void ApplyAlignment(AxisRange item)
    {
        switch (item.GetAnchor())
        {
            case Anchor2.Top:
            case Anchor2.Bottom:
                item.SetAlignment(item.IsOpposite ? Alignment3.Top : Alignment3.Bottom);
                break;
            case Anchor2.Left:
            case Anchor2.Right:
                item.SetAlignment(item.IsOpposite ? Alignment3.Right : Alignment3.Left);
                break;
        }
    }

    /// <summary>
    /// Maps the cross value to a coordinate within start..start+length, working in scaled units for
    /// log-scale items.
    /// </summary>
    internal static float InterpolateValue(AxisRange item, int start, int length, bool reverse)
    {
        float a = 0f;
        // Passing reverse inverts IsReversed, so the two together decide which end the minimum
        // maps to.
        bool fromMinimum = reverse ? !item.IsReversed() : item.IsReversed();

        double value = item.IsLogScale() ? item.ToScale(item.GetCrossValue()) : item.GetCrossValue();
        double maximum = item.IsLogScale() ? item.ToScale(item.GetMaximum()) : item.GetMaximum();
        double minimum = item.IsLogScale() ? item.ToScale(item.GetMinimum()) : item.GetMinimum();

        // A Maximum cross mode overrides the stored value; the value is then clamped into
        // minimum..maximum.
        if (item.GetCrossMode() == Direction.Maximum)
            value = maximum;
        if (value > maximum)
            value = maximum;
        if (value < minimum)
            value = minimum;

        // Writes the clamped value back, converted out of log space when needed, so the item's
        // cross value stays in range after this call.
        item.SetCrossValue(item.IsLogScale() ? item.FromScale(value) : value);

        // With minimum 0, maximum 100, value 25, start 10 and length 200, the first branch gives
        // 10+0.25*200 = 60 and the second gives 10+0.75*200 = 160.
        if (fromMinimum)
            a = (float)(start + (value - minimum) / (maximum - minimum) * length);
        else
            a = (float)(start + (maximum - value) / (maximum - minimum) * length);
        return a;
    }
}
