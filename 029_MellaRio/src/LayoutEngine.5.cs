/*
 * Reserves room for an axis's labels, either by shrinking a plot rectangle passed by reference or
 * by enlarging a SheetPreview's bounds fields, as UsesViewBounds decides. ArrangeRectangle picks
 * the edge from the axis's LabelPosition and the horizontal flag. For position 3 it hands off to
 * ApplyCrossingOffset, which puts the labels where the cross axis meets the value range. Both
 * methods add to fields on the view (boundsLeft, boundsTop, boundsWidth, boundsHeight) with += and
 * -=, so repeated calls accumulate.
 */
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Extra space reserved for a ready view with a vertical axis, in the top-label and
    /// crossing-label cases of the vertical branch.
    /// </summary>
    public static int AxisGap;

    /// <summary>
    /// True means label room is added to the view's bounds fields; false means it is taken out of
    /// the rectangle. GetOverlayView().HeaderStyles() forces false; otherwise
    /// OverlayView().HeaderStyles() or ReadOnly() selects the bounds.
    /// </summary>
    private static bool UsesViewBounds(SheetPreview view)
    {
        if (view.GetOverlayView().HeaderStyles())
        {
            return false;
        }
        return view.OverlayView().HeaderStyles() || view.ReadOnly();
    }

    /// <summary>
    /// Label room is the label size plus spacing along the chosen axis. Positions 1 and 2 are
    /// opposite edges and 3 is the crossing point; any other value changes nothing. The context and
    /// unused parameters are not read here.
    /// </summary>
    private static void ArrangeRectangle(SheetPreview view, Canvas context, AxisRange axis, Size size, int spacing, ref Rectangle rect, bool horizontal, bool unused)
    {
        if (horizontal)
        {
            int width = size.Width + spacing;
            switch (axis.LabelPosition)
            {
                // Left edge. With a ready view only the part of the width beyond the selection's
                // width is taken. For example, a width of 80 against a selection width of 50 moves
                // the edge by 30, and a wider selection moves nothing.
                case 1:
                    if (UsesViewBounds(view))
                    {
                        if (view.IsReady())
                        {
                            Size selectionSize = view.GetSelection().GetSize();
                            if (width > selectionSize.Width)
                            {
                                view.boundsLeft -= width - selectionSize.Width;
                                view.boundsWidth += width - selectionSize.Width;
                            }
                        }
                        else
                        {
                            view.boundsLeft -= width;
                            view.boundsWidth += width;
                        }
                    }
                    else
                    {
                        if (view.IsReady())
                        {
                            Size selectionSize = view.GetSelection().GetSize();
                            if (width > selectionSize.Width)
                            {
                                rect.X += width - selectionSize.Width;
                                rect.Width -= width - selectionSize.Width;
                            }
                        }
                        else
                        {
                            rect.X += width;
                            rect.Width -= width;
                        }
                    }
                    break;
                // Right edge: only the width changes, so the left edge stays where it is.
                case 2:
                    if (UsesViewBounds(view))
                    {
                        view.boundsWidth += width;
                    }
                    else
                    {
                        rect.Width -= width;
                    }
                    break;
                case 3:
                    ApplyCrossingOffset(NumberFormatter5.GetCrossAxis(axis), ref rect, horizontal, size, spacing);
                    break;
            }
            return;
        }

        // A ready view with a non-vertical axis drops its labels. LabelPosition is set to 0, which
        // no case below handles, both anchors are cleared and spacing no longer counts toward the
        // height.
        if (view.IsReady() && axis.GetOrientation() != Orientation.Vertical)
        {
            axis.LabelPosition = 0;
            axis.SetAnchor(Anchor3.None);
            axis.SetLabelAnchor(Anchor3.None);
            spacing = 0;
        }

        int height = size.Height + spacing;
        switch (axis.LabelPosition)
        {
            // In the bounds branch the selection's Y shifts by the same height the view grows. In
            // the rect branch Y stays fixed, so the room comes off the bottom.
            case 1:
                if (UsesViewBounds(view))
                {
                    view.boundsHeight += height;
                    view.GetSelection().Bounds.Y += height;
                }
                else
                {
                    rect.Height -= height;
                }
                break;
            // Top edge: Y moves down and the height shrinks by the same amount, plus AxisGap for a
            // ready view with a vertical axis. For example, a height of 20 and an AxisGap of 5
            // give Y +20 and Height -25.
            case 2:
                if (UsesViewBounds(view))
                {
                    if (view.IsReady() && axis.GetOrientation() == Orientation.Vertical)
                    {
                        view.boundsTop -= height;
                        view.boundsHeight += height + AxisGap;
                    }
                    else
                    {
                        view.boundsTop -= height;
                        view.boundsHeight += height;
                    }
                }
                else
                {
                    if (view.IsReady() && axis.GetOrientation() == Orientation.Vertical)
                    {
                        rect.Y += height;
                        rect.Height -= height + AxisGap;
                    }
                    else
                    {
                        rect.Y += height;
                        rect.Height -= height;
                    }
                }
                break;
            // Crossing labels: a ready view with a vertical axis reserves only AxisGap. Otherwise
            // the cross axis's crossing value sets the offset.
            case 3:
                if (UsesViewBounds(view))
                {
                    if (view.IsReady() && axis.GetOrientation() == Orientation.Vertical)
                    {
                        view.boundsHeight += AxisGap;
                    }
                    else
                    {
                        ApplyCrossingOffset(NumberFormatter5.GetCrossAxis(axis), ref rect, horizontal, size, spacing);
                    }
                }
                else
                {
                    if (view.IsReady() && axis.GetOrientation() == Orientation.Vertical)
                    {
                        rect.Height -= AxisGap;
                    }
                    else
                    {
                        ApplyCrossingOffset(NumberFormatter5.GetCrossAxis(axis), ref rect, horizontal, size, spacing);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Places labels at the point where the axis crosses its range. Whatever part of the label
    /// extent overhangs that point is taken from the rectangle or added to the owner's bounds. The
    /// rect argument is replaced by a scaled copy of its incoming value before any change.
    /// </summary>
    internal static void ApplyCrossingOffset(AxisRange axis, ref Rectangle rect, bool horizontal, Size size, int spacing)
    {
        Size extent = DimensionReader.Scale(size);
        SheetPreview owner = axis.GetOwner();
        extent.Width += spacing;
        extent.Height += spacing;
        float length = rect.Height;
        if (horizontal)
        {
            length = rect.Width;
        }

        // Logarithmic axes are compared in transformed space, so the fraction below stays linear
        // along the drawn length.
        double cross = axis.IsLogarithmic() ? axis.Transform(axis.CrossesAt()) : axis.CrossesAt();
        double max = axis.IsLogarithmic() ? axis.Transform(axis.Maximum()) : axis.Maximum();
        double min = axis.IsLogarithmic() ? axis.Transform(axis.Minimum()) : axis.Minimum();
        // A reversed axis puts the crossing at the maximum; the value is then clamped into the
        // range from min to max.
        if (axis.GetDirection() == Direction.Reversed)
        {
            cross = max;
        }
        if (cross > max)
        {
            cross = max;
        }
        if (cross < min)
        {
            cross = min;
        }
        // The fraction of the range times the drawn length. For example, min 0, max 100, cross 25
        // and length 400 give 100.
        float position = (float)((cross - min) / (max - min) * length);

        if (horizontal)
        {
            Rectangle original = DimensionReader.Scale(rect);
            // Two passes refine the estimate: each restarts from the original rectangle, and after
            // a shrink the position is rescaled to the narrower width. For example, with original
            // width 400, position 100 and extent width 130, pass one gives overflow 30, width 370
            // and position 92.5. Pass two gives overflow 37 (truncated) and a final width of 363.
            for (int pass = 2; pass > 0; pass--)
            {
                rect = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overflow = (int)(extent.Width - position);
                if (overflow > 0)
                {
                    // With header styles the rect shrinks: opposite axes lose width on the right,
                    // and others shift X right as well. Otherwise the owner's bounds grow and rect
                    // keeps its original size, so the rescale leaves the position unchanged.
                    if (owner.GetOverlayView().HeaderStyles())
                    {
                        if (axis.IsOpposite())
                        {
                            rect.Width -= overflow;
                        }
                        else
                        {
                            rect.X += overflow;
                            rect.Width -= overflow;
                        }
                    }
                    else
                    {
                        if (axis.IsOpposite())
                        {
                            owner.boundsWidth += overflow;
                        }
                        else
                        {
                            owner.boundsLeft -= overflow;
                            owner.boundsWidth += overflow;
                        }
                    }
                }
                position = rect.Width * position / original.Width;
            }
        }
        else
        {
            Rectangle original = DimensionReader.Scale(rect);
            for (int pass = 2; pass > 0; pass--)
            {
                rect = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overflow = (int)(extent.Height - position);
                if (overflow > 0)
                {
                    // Vertical counterpart: opposite axes give up the top and others the bottom.
                    // Without header styles the owner grows upward or downward to match.
                    if (owner.GetOverlayView().HeaderStyles())
                    {
                        if (axis.IsOpposite())
                        {
                            rect.Y += overflow;
                            rect.Height -= overflow;
                        }
                        else
                        {
                            rect.Height -= overflow;
                        }
                    }
                    else
                    {
                        if (axis.IsOpposite())
                        {
                            owner.boundsTop -= overflow;
                            owner.boundsHeight += overflow;
                        }
                        else
                        {
                            owner.boundsHeight += overflow;
                        }
                    }
                }
                position = rect.Height * position / original.Height;
            }
        }
    }
}
