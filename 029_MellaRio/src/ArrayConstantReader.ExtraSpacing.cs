/*
 * Reserves room for an axis cell beside a plot by trimming the caller's layout rectangle or by
 * enlarging the preview's clip region, each time by the item size plus a gap. ArrangeCell picks
 * the side from the axis's index and the orientation, and for index 3 passes control to
 * ArrangeItems. ArrangeItems places the cell at the axis's scaled value and reserves only what
 * overflows from there. Both methods change the ref bounds argument, and the clip branches change
 * fields on the owning PagePreview, so repeated calls accumulate.
 */
using System.Drawing;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Shared, mutable padding added only to printed layouts whose axis orientation is Vertical, in
    /// index 2 and 3 cases.
    /// </summary>
    public static int ExtraSpacing;

    /// <summary>
    /// Index 0 reserves nothing; 1 and 2 reserve on opposite sides; 3 positions by axis value. The
    /// same overlay test decides between shrinking bounds and growing the preview clip.
    /// </summary>
    private static void ArrangeCell(PagePreview preview, Canvas canvas, LogarithmicAxis axis, Size itemSize, int gap, ref Rectangle bounds, bool horizontal, bool measureOnly)
    {
        if (horizontal)
        {
            switch (axis.index)
            {
                case 0:
                    return;
                case 1:
                    // True when the overlay host is enabled, or when neither the overlay view is
                    // enabled nor the preview is read-only; then space comes out of bounds,
                    // otherwise the clip grows.
                    if (preview.OverlayHost().IsEnabled() || (!preview.OverlayView().IsEnabled() && !preview.IsReadOnly()))
                    {
                        if (preview.IsPrinting())
                        {
                            Size layoutSize = preview.RendererStyle.Size();
                            // When printing, only the part of item width plus gap that exceeds the
                            // renderer style width is reserved; e.g. item 40, gap 5, style width
                            // 30 moves X right by 15.
                            if (itemSize.Width + gap > layoutSize.Width)
                            {
                                bounds.X += itemSize.Width + gap - layoutSize.Width;
                                bounds.Width -= itemSize.Width + gap - layoutSize.Width;
                            }
                            return;
                        }
                        // On screen the full width plus gap is taken from the left edge, so X
                        // moves right and Width shrinks by the same amount.
                        bounds.X += itemSize.Width + gap;
                        bounds.Width -= itemSize.Width + gap;
                        return;
                    }
                    if (preview.IsPrinting())
                    {
                        Size layoutSize = preview.RendererStyle.Size();
                        if (itemSize.Width + gap > layoutSize.Width)
                        {
                            // Growing the clip leftward: X decreases as Width increases, keeping
                            // the right edge fixed.
                            preview.ClipX -= itemSize.Width + gap - layoutSize.Width;
                            preview.ClipWidth += itemSize.Width + gap - layoutSize.Width;
                        }
                        return;
                    }
                    preview.ClipX -= itemSize.Width + gap;
                    preview.ClipWidth += itemSize.Width + gap;
                    return;
                case 2:
                    if (preview.OverlayHost().IsEnabled() || (!preview.OverlayView().IsEnabled() && !preview.IsReadOnly()))
                    {
                        // Index 2 takes space from the right edge, so only Width changes.
                        bounds.Width -= itemSize.Width + gap;
                        return;
                    }
                    preview.ClipWidth += itemSize.Width + gap;
                    return;
                case 3:
                    // Index 3 delegates to ArrangeItems using the style axis resolved for this
                    // axis rather than the axis passed in.
                    ArrangeItems(LabelRenderer.ResolveCellStyle(axis), ref bounds, horizontal, itemSize, gap);
                    return;
                default:
                    return;
            }
        }
        // For a printed vertical pass with a non-vertical axis, the axis is reset to index 0 with
        // no ticks, so the switch below reserves nothing and the changes persist on the axis.
        if (preview.IsPrinting() && axis.Orientation() != Orientation2.Vertical)
        {
            axis.index = 0;
            axis.TickAlignment(PaneKind.None);
            axis.TickPosition(PaneKind.None);
            gap = 0;
        }
        switch (axis.index)
        {
            case 0:
                return;
            case 1:
                if (preview.OverlayHost().IsEnabled() || (!preview.OverlayView().IsEnabled() && !preview.IsReadOnly()))
                {
                    // Vertical index 1 takes space from the bottom, leaving Y unchanged.
                    bounds.Height -= itemSize.Height + gap;
                    return;
                }
                preview.ClipHeight += itemSize.Height + gap;
                // When the clip grows, the renderer style bounds are pushed down by the same
                // amount to stay aligned.
                preview.RendererStyle.Bounds.Y += itemSize.Height + gap;
                return;
            case 2:
                if (preview.OverlayHost().IsEnabled() || (!preview.OverlayView().IsEnabled() && !preview.IsReadOnly()))
                {
                    if (preview.IsPrinting() && axis.Orientation() == Orientation2.Vertical)
                    {
                        // Index 2 takes space from the top; printed vertical layouts also remove
                        // ExtraSpacing from the height.
                        bounds.Y += itemSize.Height + gap;
                        bounds.Height -= itemSize.Height + gap + ExtraSpacing;
                        return;
                    }
                    bounds.Y += itemSize.Height + gap;
                    bounds.Height -= itemSize.Height + gap;
                    return;
                }
                if (preview.IsPrinting() && axis.Orientation() == Orientation2.Vertical)
                {
                    preview.ClipY -= itemSize.Height + gap;
                    preview.ClipHeight += itemSize.Height + gap + ExtraSpacing;
                    return;
                }
                preview.ClipY -= itemSize.Height + gap;
                preview.ClipHeight += itemSize.Height + gap;
                return;
            case 3:
                if (preview.OverlayHost().IsEnabled() || (!preview.OverlayView().IsEnabled() && !preview.IsReadOnly()))
                {
                    if (preview.IsPrinting() && axis.Orientation() == Orientation2.Vertical)
                    {
                        // In printed vertical layouts index 3 skips value positioning and reserves
                        // only ExtraSpacing.
                        bounds.Height -= ExtraSpacing;
                        return;
                    }
                    ArrangeItems(LabelRenderer.ResolveCellStyle(axis), ref bounds, horizontal, itemSize, gap);
                    return;
                }
                if (preview.IsPrinting() && axis.Orientation() == Orientation2.Vertical)
                {
                    preview.ClipHeight += ExtraSpacing;
                    return;
                }
                ArrangeItems(LabelRenderer.ResolveCellStyle(axis), ref bounds, horizontal, itemSize, gap);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Finds where the axis value falls along the length of bounds and reserves only the part of
    /// the item plus gap that sticks out past that position.
    /// </summary>
    internal static void ArrangeItems(LogarithmicAxis axis, ref Rectangle bounds, bool horizontal, Size itemSize, int gap)
    {
        Size size = GraphicsUtilities.CloneSize(itemSize);
        PagePreview owner = axis.Owner2();
        size.Width += gap;
        size.Height += gap;
        float length = bounds.Height;
        if (horizontal)
        {
            length = bounds.Width;
        }
        // Auto-scaled axes work in log space, so the value and both margins are converted before
        // clamping.
        double value = (axis.IsAutoScaled() ? axis.ToLog(axis.Minimum()) : axis.Minimum());
        double maximum = (axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin());
        double minimum = (axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin());
        // AlignMode.Maximum pins the cell to the maximum end; otherwise the value is clamped to
        // the minimum–maximum range.
        if (axis.State() == AlignMode.Maximum)
        {
            value = maximum;
        }
        if (value > maximum)
        {
            value = maximum;
        }
        if (value < minimum)
        {
            value = minimum;
        }
        // Fraction of the range times the length; e.g. minimum 0, maximum 10, value 2, height 100
        // gives position 20.
        float position = (float)((value - minimum) / (maximum - minimum) * length);
        if (horizontal)
        {
            int attempts = 2;
            Rectangle original = GraphicsUtilities.CloneRectangle(bounds);
            // Two passes: after trimming, the position is rescaled to the smaller bounds and the
            // overflow is recomputed from the original rectangle.
            while (attempts > 0)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                // Overflow is how far the item plus gap extends beyond the position; zero or
                // negative reserves nothing.
                int overflow = (int)(size.Width - position);
                if (overflow > 0)
                {
                    if (owner.OverlayHost().IsEnabled())
                    {
                        // Without FitToPage the space comes off the left edge; with it only the
                        // width shrinks.
                        if (!axis.FitToPage())
                        {
                            bounds.X += overflow;
                            bounds.Width -= overflow;
                        }
                        else
                        {
                            bounds.Width -= overflow;
                        }
                    }
                    else if (!axis.FitToPage())
                    {
                        owner.ClipX -= overflow;
                        owner.ClipWidth += overflow;
                    }
                    else
                    {
                        owner.ClipWidth += overflow;
                    }
                }
                // Keeps position proportional to the trimmed width for the second pass.
                position = bounds.Width * position / original.Width;
                attempts--;
            }
            return;
        }
        int remaining = 2;
        Rectangle start = GraphicsUtilities.CloneRectangle(bounds);
        while (remaining > 0)
        {
            bounds = new Rectangle(start.X, start.Y, start.Width, start.Height);
            // With item height 30, gap 5 and position 20, overflow is 15; bounds height becomes
            // 85, position rescales to 17, and the second pass gives overflow 18 and height 82.
            int overflow = (int)(size.Height - position);
            if (overflow > 0)
            {
                if (owner.OverlayHost().IsEnabled())
                {
                    // In the vertical case the sides are mirrored: without FitToPage the bottom is
                    // trimmed, with it the top moves down.
                    if (!axis.FitToPage())
                    {
                        bounds.Height -= overflow;
                    }
                    else
                    {
                        bounds.Y += overflow;
                        bounds.Height -= overflow;
                    }
                }
                else if (!axis.FitToPage())
                {
                    // Clip changes are not reset between passes, so the second pass adds its
                    // overflow on top of the first.
                    owner.ClipHeight += overflow;
                }
                else
                {
                    owner.ClipY -= overflow;
                    owner.ClipHeight += overflow;
                }
            }
            position = bounds.Height * position / start.Height;
            remaining--;
        }
    }
}
