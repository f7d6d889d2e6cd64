/*
 * Reserves space for a block of a given size beside an axis, by growing the page's bounds or by
 * shrinking the caller's bounds rectangle. ArrangeChild picks the edge from the axis Placement and
 * whether the layout is horizontal. Placement 3, the "at the crossing" case, goes to ArrangeInset.
 * ArrangeInset finds where the axis crosses its range and reserves only the part of the block that
 * does not fit before that point.
 */
using System.Drawing;

internal partial struct LayoutSolver
{
    /// <summary>
    /// Added on top of the block height in the vertical Placement 2 and 3 cases, only when the
    /// layout is dirty and the axis orientation is Vertical.
    /// </summary>
    public static int ExtraSpacing;

    /// <summary>
    /// Reserves room for a child block of the given size on the page or inside the bounds,
    /// depending on the axis placement.
    /// </summary>
    private static void ArrangeChild(PageRenderer2 page, Canvas context, AxisScale3 axis, Size size, int gap, ref Rectangle bounds, bool horizontal, bool unused)
    {
        bool onPage;
        bool stacked;

        // In the horizontal layout, only widths and X coordinates change; in the vertical one,
        // only heights and Y coordinates.
        if (horizontal)
        {
            switch (axis.Placement)
            {
                case 0:
                    return;
                case 1:
                    // The page is resized only when HeaderAccess is not in header style and either
                    // HeaderView is in header style or the page is dirty; otherwise the caller's
                    // bounds rectangle gives up the space.
                    onPage = !page.HeaderAccess().HeaderStyleView()
                        && (page.HeaderView().HeaderStyleView() || page.IsDirty());
                    if (onPage)
                    {
                        // With a dirty layout, only the part of the block wider than the
                        // scroller's measured width is reserved. For example, size.Width 80, gap
                        // 10 and scroller width 60 reserve 30.
                        if (page.IsLayoutDirty())
                        {
                            Size scrollerSize = page.Scroller().MeasureSize();
                            if (size.Width + gap > scrollerSize.Width)
                            {
                                // Placement 1 grows the page toward smaller X: X moves left by the
                                // same amount that width grows, so the right edge stays where it
                                // was.
                                page.BoundsX -= size.Width + gap - scrollerSize.Width;
                                page.BoundsWidth += size.Width + gap - scrollerSize.Width;
                            }
                        }
                        else
                        {
                            page.BoundsX -= size.Width + gap;
                            page.BoundsWidth += size.Width + gap;
                        }
                    }
                    else
                    {
                        if (page.IsLayoutDirty())
                        {
                            Size scrollerSize = page.Scroller().MeasureSize();
                            if (size.Width + gap > scrollerSize.Width)
                            {
                                // Moving X right and shrinking Width by the same amount takes the
                                // space from the low-X side and keeps the right edge fixed.
                                bounds.X += size.Width + gap - scrollerSize.Width;
                                bounds.Width -= size.Width + gap - scrollerSize.Width;
                            }
                        }
                        else
                        {
                            bounds.X += size.Width + gap;
                            bounds.Width -= size.Width + gap;
                        }
                    }
                    return;
                case 2:
                    onPage = !page.HeaderAccess().HeaderStyleView()
                        && (page.HeaderView().HeaderStyleView() || page.IsDirty());
                    if (onPage)
                    {
                        // Placement 2 changes only the width, so the space is taken at the high-X
                        // edge.
                        page.BoundsWidth += size.Width + gap;
                    }
                    else
                    {
                        bounds.Width -= size.Width + gap;
                    }
                    return;
                case 3:
                    // The axis from ResolveCellStyle is placed at its crossing point instead of at
                    // an edge.
                    ArrangeInset(AxisGridPainter.ResolveCellStyle(axis), ref bounds, horizontal, size, gap);
                    return;
                default:
                    return;
            }
        }

        // Setting Placement to 0 here makes the switch below return at once, so a non-vertical
        // axis on a dirty layout reserves no space. Its label and tick directions are also
        // centred.
        if (page.IsLayoutDirty() && axis.Orientation() != Orientation2.Vertical)
        {
            axis.Placement = 0;
            axis.SetLabelDirection(Direction.Center);
            axis.SetTickDirection(Direction.Center);
            gap = 0;
        }

        switch (axis.Placement)
        {
            case 0:
                return;
            case 1:
                onPage = !page.HeaderAccess().HeaderStyleView()
                    && (page.HeaderView().HeaderStyleView() || page.IsDirty());
                if (onPage)
                {
                    // The scroller is shifted down by the same amount the page grows, so it keeps
                    // its relative place.
                    page.BoundsHeight += size.Height + gap;
                    page.Scroller().Bounds.Y += size.Height + gap;
                }
                else
                {
                    // Only the height shrinks, so the block's space is taken at the high-Y edge of
                    // the bounds.
                    bounds.Height -= size.Height + gap;
                }
                return;
            case 2:
                onPage = !page.HeaderAccess().HeaderStyleView()
                    && (page.HeaderView().HeaderStyleView() || page.IsDirty());
                // When stacked is set, ExtraSpacing is reserved along with the block.
                stacked = page.IsLayoutDirty() && axis.Orientation() == Orientation2.Vertical;
                if (onPage)
                {
                    // Placement 2 grows the page toward smaller Y, or moves the bounds' top edge
                    // down. In both cases the space is at the low-Y edge.
                    page.BoundsY -= size.Height + gap;
                    if (stacked)
                    {
                        page.BoundsHeight += size.Height + gap + ExtraSpacing;
                    }
                    else
                    {
                        page.BoundsHeight += size.Height + gap;
                    }
                }
                else
                {
                    bounds.Y += size.Height + gap;
                    if (stacked)
                    {
                        bounds.Height -= size.Height + gap + ExtraSpacing;
                    }
                    else
                    {
                        bounds.Height -= size.Height + gap;
                    }
                }
                return;
            case 3:
                onPage = !page.HeaderAccess().HeaderStyleView()
                    && (page.HeaderView().HeaderStyleView() || page.IsDirty());
                stacked = page.IsLayoutDirty() && axis.Orientation() == Orientation2.Vertical;
                // When stacked, Placement 3 reserves only ExtraSpacing and does not place the
                // block at the crossing point.
                if (stacked)
                {
                    if (onPage)
                    {
                        page.BoundsHeight += ExtraSpacing;
                    }
                    else
                    {
                        bounds.Height -= ExtraSpacing;
                    }
                }
                else
                {
                    ArrangeInset(AxisGridPainter.ResolveCellStyle(axis), ref bounds, horizontal, size, gap);
                }
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Makes room for a block of the given size at the point where the axis crosses its range.
    /// </summary>
    internal static void ArrangeInset(AxisScale3 axis, ref Rectangle bounds, bool horizontal, Size size, int gap)
    {
        // The gap is added to both dimensions of the copied size, so the overflow below already
        // includes it.
        Size extent = ImageUtil.CopySize(size);
        PageRenderer2 page = axis.Page();
        extent.Width += gap;
        extent.Height += gap;

        float length = bounds.Height;
        if (horizontal)
        {
            length = bounds.Width;
        }

        // For a logarithmic axis, the crossing value and the limits are all mapped through
        // ScaleValue, so the offset is a fraction of the scaled range.
        double cross = axis.IsLogarithmic() ? axis.ScaleValue(axis.CrossesAt()) : axis.CrossesAt();
        double maximum = axis.IsLogarithmic() ? axis.ScaleValue(axis.Maximum()) : axis.Maximum();
        double minimum = axis.IsLogarithmic() ? axis.ScaleValue(axis.Minimum()) : axis.Minimum();

        // A Maximum cross kind ignores CrossesAt. Any other crossing value is clamped into the
        // range.
        if (axis.CrossKind() == EdgeKind.Maximum)
        {
            cross = maximum;
        }
        if (cross > maximum)
        {
            cross = maximum;
        }
        if (cross < minimum)
        {
            cross = minimum;
        }

        // This is the distance from the minimum end to the crossing along the bounds. For example,
        // minimum 0, maximum 100, cross 25 and length 400 give offset 100.
        float offset = (float)((cross - minimum) / (maximum - minimum) * length);

        if (horizontal)
        {
            Rectangle original = ImageUtil.CopyRectangle(bounds);
            // The second pass reruns the overflow from the original bounds, using the offset
            // scaled to the width the first pass left.
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                // Overflow is the part of the block that does not fit between the crossing point
                // and the edge. It is truncated to int, and nothing is reserved when it is zero or
                // negative.
                int overflow = (int)(extent.Width - offset);
                if (overflow > 0)
                {
                    // In header style the bounds shrink; otherwise the page grows. A reversed axis
                    // takes the space from the far edge instead of the X edge.
                    if (page.HeaderAccess().HeaderStyleView())
                    {
                        if (axis.IsReversed())
                        {
                            bounds.Width -= overflow;
                        }
                        else
                        {
                            bounds.X += overflow;
                            bounds.Width -= overflow;
                        }
                    }
                    else
                    {
                        if (axis.IsReversed())
                        {
                            page.BoundsWidth += overflow;
                        }
                        else
                        {
                            page.BoundsX -= overflow;
                            page.BoundsWidth += overflow;
                        }
                    }
                }
                // This keeps the crossing at the same fraction of a narrowed width. For example,
                // extent 60, offset 50 and width 400 give overflow 10 and width 390. The offset
                // becomes 390*50/400 = 48.75, so the second pass gives overflow 11 and width 389.
                offset = bounds.Width * offset / original.Width;
            }
        }
        else
        {
            Rectangle original = ImageUtil.CopyRectangle(bounds);
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                // This is the vertical version of the width loop. Here a reversed axis takes the
                // space at the low-Y edge and a normal one at the high-Y edge.
                int overflow = (int)(extent.Height - offset);
                if (overflow > 0)
                {
                    if (page.HeaderAccess().HeaderStyleView())
                    {
                        if (axis.IsReversed())
                        {
                            bounds.Y += overflow;
                            bounds.Height -= overflow;
                        }
                        else
                        {
                            bounds.Height -= overflow;
                        }
                    }
                    else
                    {
                        if (axis.IsReversed())
                        {
                            page.BoundsY -= overflow;
                            page.BoundsHeight += overflow;
                        }
                        else
                        {
                            page.BoundsHeight += overflow;
                        }
                    }
                }
                // Only the bounds are rescaled here, so when the page grows instead, the offset
                // stays the same for the second pass.
                offset = bounds.Height * offset / original.Height;
            }
        }
    }
}
