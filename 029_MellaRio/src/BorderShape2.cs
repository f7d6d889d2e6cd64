/*
 * Builds and draws a straight connector line as a two-point GraphicsPath. CreateShapePath treats
 * the shape as vertical when its content width is no more than the stroke width, as horizontal
 * when its content height is, and as diagonal otherwise. It then picks endpoints from the
 * arrowhead kind, the stroke width, the begin/end arrow flags and an integer orientation code.
 * Diagonal endpoints come from one TryGet helper per arrowhead kind, and the orientation code also
 * decides which endpoint the path starts from. RenderShape switches the canvas to AntiAlias only
 * while it draws the outline.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Adds no fields of its own, so every call to CreateShapePath recomputes all geometry from Shape
/// and the bounds it is given.
/// </summary>
internal class BorderShape2 : ShapeRenderer3
{
    internal BorderShape2(Canvas target, float posX, float posY, LayoutItem shape) : base(target, posX, posY, shape)
    {
    }

    /// <summary>
    /// Returns the line as a path in canvas coordinates. The path is empty when the shape is
    /// hidden, or for a diagonal whose orientation code is outside 1 to 4. Width and height come
    /// from bounds, but the origin comes from Shape.OffsetX/OffsetY and never from bounds.X/Y.
    /// </summary>
    internal override GraphicsPath CreateShapePath(RectangleF bounds)
    {
        // When both a begin and an end arrow are set, the end check runs second, so arrowKind ends
        // up holding the end arrow's kind. The begin arrow then shows only through hasBeginArrow.
        // If arrowKind is not None, at least one flag is true.
        EdgeKind2 arrowKind = EdgeKind2.None;
        bool hasBeginArrow = false;
        bool hasEndArrow = false;

        if (Shape.PaddingCalc().BeginArrow() != EdgeKind2.None)
        {
            arrowKind = Shape.PaddingCalc().BeginArrow();
            hasBeginArrow = true;
        }
        if (Shape.PaddingCalc().EndArrow() != EdgeKind2.None)
        {
            arrowKind = Shape.PaddingCalc().EndArrow();
            hasEndArrow = true;
        }

        // The path is created before the hidden check, so a hidden shape still returns a non-null
        // path, just one with no points.
        GraphicsPath path = new GraphicsPath();
        if (Shape.PaddingCalc().IsHidden())
            return path;

        float left = Shape.OffsetX();
        float top = Shape.OffsetY();
        // The stroke width is the unit for every inset below, and the value 1 splits the
        // thin-stroke rules from the thick-stroke rules.
        float stroke = Shape.PaddingCalc().LineWidth();
        PointF start;
        PointF end;

        // This test runs before the horizontal one, so a shape whose width and height are both
        // within the stroke is drawn as a vertical line. Its x position uses bounds.Width, not
        // ContentWidth.
        if (Shape.ContentWidth() <= stroke)
        {
            // Vertical line
            float centerX = left + bounds.Width / 2f;
            // Every vertical rule moves start and end by the same amount, so the line keeps its
            // length of contentHeight and is only shifted down.
            float contentHeight = Shape.ContentHeight();
            switch (arrowKind)
            {
                case EdgeKind2.Diamond:
                    // With a thin stroke, only a begin arrow moves the line. For example, with
                    // stroke 1, top 20 and height 50, it runs from y 25 to y 75 instead of 20 to
                    // 70.
                    if (stroke <= 1f)
                    {
                        if (hasBeginArrow)
                        {
                            start = new PointF(centerX, top + stroke * 5f);
                            end = new PointF(centerX, top + contentHeight + stroke * 5f);
                        }
                        else
                        {
                            start = new PointF(centerX, top);
                            end = new PointF(centerX, top + contentHeight);
                        }
                    }
                    else if (hasBeginArrow || !hasEndArrow)
                    {
                        // Reached when the stroke exceeds 1 and either a begin arrow is set or no
                        // end arrow is. The shift is 1.5 * stroke + 1, so stroke 4 moves both ends
                        // down by 7.
                        start = new PointF(centerX, top + 1.5f * stroke + 1f);
                        end = new PointF(centerX, top + contentHeight + 1.5f * stroke + 1f);
                    }
                    else
                    {
                        start = new PointF(centerX, top);
                        end = new PointF(centerX, top + contentHeight);
                    }
                    break;
                // Thin strokes follow the same rules as Diamond. For a thick stroke, the shift
                // happens only when a begin arrow is set, so an Oval end-only line stays
                // unshifted.
                case EdgeKind2.Oval:
                    if (stroke <= 1f)
                    {
                        if (hasBeginArrow)
                        {
                            start = new PointF(centerX, top + stroke * 5f);
                            end = new PointF(centerX, top + contentHeight + stroke * 5f);
                        }
                        else
                        {
                            start = new PointF(centerX, top);
                            end = new PointF(centerX, top + contentHeight);
                        }
                    }
                    else if (hasBeginArrow)
                    {
                        start = new PointF(centerX, top + 1.5f * stroke + 1f);
                        end = new PointF(centerX, top + contentHeight + 1.5f * stroke + 1f);
                    }
                    else
                    {
                        start = new PointF(centerX, top);
                        end = new PointF(centerX, top + contentHeight);
                    }
                    break;
                // Open does not look at which end carries the arrow. A thick stroke shifts the
                // whole line down by half the stroke, for example 1.5 at stroke 3.
                case EdgeKind2.Open:
                    if (stroke <= 1f)
                    {
                        start = new PointF(centerX, top);
                        end = new PointF(centerX, top + contentHeight);
                    }
                    else
                    {
                        start = new PointF(centerX, top + stroke / 2f);
                        end = new PointF(centerX, top + contentHeight + stroke / 2f);
                    }
                    break;
                // None, and any kind with no vertical rule (Stealth and Triangle among them),
                // spans top to top + contentHeight unchanged.
                default:
                    start = new PointF(centerX, top);
                    end = new PointF(centerX, top + contentHeight);
                    break;
            }

            // Orientation codes 1 and 4 run the path top to bottom. Any other value, including
            // unexpected ones, reverses it to run from the lower point to the upper one.
            int verticalOrientation = Shape.Orientation();
            if (verticalOrientation == 1 || verticalOrientation == 4)
                path.AddLine(start, end);
            else
                path.AddLine(end, start);
            return path;
        }

        // Unlike the vertical rules, the horizontal rules can move the two ends by different
        // amounts, so the line can be shortened, shifted, or pushed past the bounds.
        if (Shape.ContentHeight() <= stroke)
        {
            // Horizontal line
            float centerY = top + bounds.Height / 2f;
            // The right end is measured from bounds.Width. For example, a thick Diamond with both
            // arrows at stroke 2 and width 100 runs from left + 4 to left + 96.
            switch (arrowKind)
            {
                case EdgeKind2.Diamond:
                    // With a thin stroke, both arrows inset each end by 5 * stroke. A begin arrow
                    // alone shifts the whole line right by 5 * stroke. An end arrow alone pulls
                    // only the end in.
                    if (stroke <= 1f)
                    {
                        if (hasBeginArrow && hasEndArrow)
                        {
                            start = new PointF(left + stroke * 5f, centerY);
                            end = new PointF(left + bounds.Width - stroke * 5f, centerY);
                        }
                        else if (hasBeginArrow)
                        {
                            // With only a begin arrow the line moves rather than shrinks. At
                            // stroke 1 and width 80 it spans left + 5 to left + 85, past the right
                            // edge of bounds.
                            start = new PointF(left + stroke * 5f, centerY);
                            end = new PointF(left + bounds.Width + stroke * 5f, centerY);
                        }
                        else
                        {
                            // Only an end arrow can reach this branch, because arrowKind is
                            // Diamond only when a flag is set and the two earlier branches cover
                            // the other cases.
                            start = new PointF(left, centerY);
                            end = new PointF(left + bounds.Width - 5f * stroke, centerY);
                        }
                    }
                    else if (hasBeginArrow && hasEndArrow)
                    {
                        // Each end is inset by 1.5 * stroke + 1. At stroke 3 that is 5.5 from each
                        // side.
                        start = new PointF(left + 1.5f * stroke + 1f, centerY);
                        end = new PointF(left + bounds.Width - (1.5f * stroke + 1f), centerY);
                    }
                    else if (hasBeginArrow)
                    {
                        // With only a begin arrow, the thick line is translated right by 1.5 *
                        // stroke + 1 and keeps the full bounds width.
                        start = new PointF(left + 1.5f * stroke + 1f, centerY);
                        end = new PointF(left + bounds.Width + 1.5f * stroke + 1f, centerY);
                    }
                    else
                    {
                        // For a thick Diamond with only an end arrow, the line keeps the full
                        // width with no inset. The Oval case below handles this differently.
                        start = new PointF(left, centerY);
                        end = new PointF(left + bounds.Width, centerY);
                    }
                    break;
                case EdgeKind2.Oval:
                    // Thin strokes follow the same rules as Diamond: both arrows inset by 5 *
                    // stroke, begin only shifts right, end only pulls the end in.
                    if (stroke <= 1f)
                    {
                        if (hasBeginArrow && hasEndArrow)
                        {
                            start = new PointF(left + stroke * 5f, centerY);
                            end = new PointF(left + bounds.Width - stroke * 5f, centerY);
                        }
                        else if (hasBeginArrow)
                        {
                            start = new PointF(left + stroke * 5f, centerY);
                            end = new PointF(left + bounds.Width + stroke * 5f, centerY);
                        }
                        else
                        {
                            start = new PointF(left, centerY);
                            end = new PointF(left + bounds.Width - 5f * stroke, centerY);
                        }
                    }
                    else if (hasBeginArrow && hasEndArrow)
                    {
                        start = new PointF(left + stroke * 1.5f + 1f, centerY);
                        end = new PointF(left + bounds.Width - (stroke * 1.5f + 1f), centerY);
                    }
                    else if (hasBeginArrow)
                    {
                        start = new PointF(left + stroke * 1.5f + 1f, centerY);
                        end = new PointF(left + bounds.Width + stroke * 1.5f + 1f, centerY);
                    }
                    else
                    {
                        // For a thick Oval with only an end arrow, the end is pulled in by 1.5 *
                        // stroke + 1. At stroke 2 and width 100, it stops at left + 98 - 2 = left
                        // + 96.
                        start = new PointF(left, centerY);
                        end = new PointF(left + bounds.Width - (stroke * 1.5f + 1f), centerY);
                    }
                    break;
                case EdgeKind2.Open:
                    // A thin Open line spans the full width. A thick one pulls in only the right
                    // end, by half the stroke, whichever end has the arrow.
                    if (stroke <= 1f)
                    {
                        start = new PointF(left, centerY);
                        end = new PointF(left + bounds.Width, centerY);
                    }
                    else
                    {
                        start = new PointF(left, centerY);
                        end = new PointF(left + bounds.Width - stroke / 2f, centerY);
                    }
                    break;
                default:
                    // None, and kinds with no horizontal rule such as Stealth and Triangle, span
                    // the full bounds width.
                    start = new PointF(left, centerY);
                    end = new PointF(left + bounds.Width, centerY);
                    break;
            }

            // Orientation codes 1 and 2 run the path left to right. Any other value reverses it.
            int horizontalOrientation = Shape.Orientation();
            if (horizontalOrientation == 1 || horizontalOrientation == 2)
                path.AddLine(start, end);
            else
                path.AddLine(end, start);
            return path;
        }

        // Diagonal line
        int orientation = Shape.Orientation();
        // A shape counts as wide only when its content width is strictly greater than its height,
        // so a square shape is not wide. Only the Stealth, Open and Triangle helpers use this
        // flag.
        bool wide = Shape.ContentWidth() > Shape.ContentHeight();
        bool found;
        // Each helper returns false for an orientation code outside 1 to 4. In that case nothing
        // is added and the method returns an empty path.
        switch (arrowKind)
        {
            case EdgeKind2.Stealth:
                found = TryGetStealthPoints(orientation, bounds, left, top, stroke, wide, out start, out end);
                break;
            case EdgeKind2.Diamond:
                found = TryGetDiamondPoints(orientation, bounds, left, top, stroke, out start, out end);
                break;
            case EdgeKind2.Oval:
                found = TryGetOvalPoints(orientation, bounds, left, top, stroke, out start, out end);
                break;
            case EdgeKind2.Open:
                found = TryGetOpenPoints(orientation, bounds, left, top, stroke, wide, out start, out end);
                break;
            case EdgeKind2.Triangle:
            // A shape with no arrows (None) also lands here with both flags false. With a thin
            // stroke it therefore still gets the no-begin-arrow inset: orientation 1, wide, at
            // stroke 1 ends 4 above the bottom.
            default:
                found = TryGetTrianglePoints(orientation, bounds, left, top, stroke, wide, hasBeginArrow, hasEndArrow, out start, out end);
                break;
        }

        if (found)
        {
            // For diagonals, codes 1 and 2 keep from-to order and codes 3 and 4 reverse it. The
            // helpers account for this when placing arrow insets.
            if (orientation == 1 || orientation == 2)
                path.AddLine(start, end);
            else
                path.AddLine(end, start);
        }
        return path;
    }

    /// <summary>
    /// Sets AntiAlias for drawing and then restores the canvas's earlier smoothing mode. The
    /// restore also happens when the shape is hidden and nothing is drawn.
    /// </summary>
    internal override void RenderShape()
    {
        SmoothingMode previousMode = Target.SmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        if (!Shape.PaddingCalc().IsHidden())
        {
            // The outline is drawn at PosX, PosY with the size from the resolved draw bounds.
            // ResolveDrawBounds is evaluated twice, once for the width and once for the height.
            DrawOutline(Target, PosX, PosY, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
        }
        Target.SetSmoothingMode(previousMode);
    }

    /// <summary>
    /// Codes 1 and 3 go from the top-left toward the bottom-right, and codes 2 and 4 from the
    /// bottom-left toward the top-right. A thick stroke mostly ignores the arrow flags. A thin one
    /// insets by 4 * stroke at an arrowed end, and by 1 * stroke (or a fixed 1) at some other ends,
    /// depending on which flags are set. The insets apply to y when wide and to x otherwise.
    /// </summary>
    private static bool TryGetTrianglePoints(int orientation, RectangleF bounds, float left, float top, float stroke, bool wide, bool hasBeginArrow, bool hasEndArrow, out PointF from, out PointF to)
    {
        switch (orientation)
        {
            // Example: stroke 1, wide, begin arrow only, top 0 and height 40 gives from y 4 and to
            // y 39.
            case 1:
                if (stroke > 1f)
                {
                    if (wide)
                    {
                        from = new PointF(left, top);
                        to = new PointF(left + bounds.Width, top + bounds.Height);
                    }
                    else
                    {
                        from = new PointF(left + stroke / 2f, top);
                        to = new PointF(left + bounds.Width, top + bounds.Height - stroke);
                    }
                }
                else if (wide)
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left, top + stroke * 4f);
                        to = new PointF(left + bounds.Width, top + bounds.Height - 4f * stroke);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left, top + stroke * 4f);
                        to = new PointF(left + bounds.Width, top + bounds.Height - 1f * stroke);
                    }
                    else
                    {
                        from = new PointF(left, top);
                        to = new PointF(left + bounds.Width, top + bounds.Height - 4f * stroke);
                    }
                }
                else
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left + 4f * stroke, top);
                        to = new PointF(left + bounds.Width - 4f * stroke, top + bounds.Height);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left + 4f * stroke, top);
                        to = new PointF(left + bounds.Width - 1f * stroke, top + bounds.Height);
                    }
                    else
                    {
                        from = new PointF(left, top);
                        to = new PointF(left + bounds.Width - 4f * stroke, top + bounds.Height);
                    }
                }
                return true;
            case 2:
                if (stroke > 1f)
                {
                    from = new PointF(left, bounds.Height + top);
                    to = new PointF(bounds.Width + left, top);
                }
                else if (wide)
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left, bounds.Height + top - 4f * stroke);
                        to = new PointF(bounds.Width + left, top + 4f * stroke);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left, bounds.Height + top - 4f * stroke);
                        to = new PointF(bounds.Width + left, top);
                    }
                    else
                    {
                        from = new PointF(left + 1f, bounds.Height + top);
                        to = new PointF(bounds.Width + left, top + 4f * stroke);
                    }
                }
                else
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left + 4f * stroke, bounds.Height + top);
                        to = new PointF(bounds.Width + left - 4f * stroke, top);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left + 4f * stroke, bounds.Height + top);
                        to = new PointF(bounds.Width + left, top);
                    }
                    else
                    {
                        from = new PointF(left + 1f, bounds.Height + top);
                        to = new PointF(bounds.Width + left - 4f * stroke, top);
                    }
                }
                return true;
            // Same corners as case 1, but the thin-stroke begin-only and end-only insets are
            // swapped. CreateShapePath adds orientation 3 in reverse, so here the to point is the
            // path's first point.
            case 3:
                if (stroke > 1f)
                {
                    from = new PointF(left + stroke / 2f, top);
                    to = new PointF(left + bounds.Width, top + bounds.Height - stroke);
                }
                else if (wide)
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left, top + 4f * stroke);
                        to = new PointF(left + bounds.Width, top + bounds.Height - 4f * stroke);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left, top);
                        to = new PointF(left + bounds.Width, top + bounds.Height - 4f * stroke);
                    }
                    else
                    {
                        from = new PointF(left, top + 4f * stroke);
                        // In this end-only (or no-arrow) wide branch, the lower end is pulled up
                        // by a fixed 1 rather than by a multiple of the stroke.
                        to = new PointF(left + bounds.Width, top + bounds.Height - 1f);
                    }
                }
                else
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left + stroke * 4f, top);
                        to = new PointF(left + bounds.Width - stroke * 4f, top + bounds.Height);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left + stroke * 1f, top);
                        to = new PointF(left + bounds.Width - stroke * 4f, top + bounds.Height);
                    }
                    else
                    {
                        from = new PointF(left + stroke * 4f, top);
                        to = new PointF(left + bounds.Width - stroke * 1f, top + bounds.Height);
                    }
                }
                return true;
            // Mirrors case 2 with the begin-only and end-only insets swapped, because
            // CreateShapePath also reverses orientation 4.
            case 4:
                if (stroke > 1f)
                {
                    from = new PointF(left, bounds.Height + top);
                    to = new PointF(bounds.Width + left, top);
                }
                else if (wide)
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left, bounds.Height + top - 4f * stroke);
                        to = new PointF(bounds.Width + left, top + 4f * stroke);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left, bounds.Height + top);
                        to = new PointF(bounds.Width + left, top + 4f * stroke);
                    }
                    else
                    {
                        from = new PointF(left, bounds.Height + top - 4f * stroke);
                        to = new PointF(bounds.Width + left, top);
                    }
                }
                else
                {
                    if (hasBeginArrow && hasEndArrow)
                    {
                        from = new PointF(left + 4f * stroke, bounds.Height + top);
                        to = new PointF(bounds.Width - 4f * stroke + left, top);
                    }
                    else if (hasBeginArrow)
                    {
                        from = new PointF(left, bounds.Height + top);
                        to = new PointF(bounds.Width - 4f * stroke + left, top);
                    }
                    else
                    {
                        from = new PointF(left + 4f * stroke, bounds.Height + top);
                        to = new PointF(bounds.Width + left, top);
                    }
                }
                return true;
            default:
                // Both out points are set to the zero point to satisfy the out parameters.
                // CreateShapePath reads them only when the method returns true.
                from = default(PointF);
                to = default(PointF);
                return false;
        }
    }

    /// <summary>
    /// Has no arrow flags, so the insets depend only on stroke, wide and orientation, and codes 1/3
    /// and 2/4 share rules. Example: stroke 1, wide, top 0 and height 30 gives y 4 to y 26 for
    /// codes 1 and 3.
    /// </summary>
    private static bool TryGetStealthPoints(int orientation, RectangleF bounds, float left, float top, float stroke, bool wide, out PointF from, out PointF to)
    {
        switch (orientation)
        {
            case 1:
            case 3:
                if (stroke > 1f)
                {
                    // A thick stroke insets only the start, by half the stroke on both axes. The
                    // end stays at the bottom-right corner.
                    from = new PointF(left + stroke / 2f, top + stroke / 2f);
                    to = new PointF(left + bounds.Width, top + bounds.Height);
                }
                else if (wide)
                {
                    from = new PointF(left, top + stroke * 4f);
                    to = new PointF(left + bounds.Width, top + bounds.Height - 4f * stroke);
                }
                else
                {
                    from = new PointF(left + stroke * 4f, top);
                    to = new PointF(left + bounds.Width - stroke * 4f, top + bounds.Height);
                }
                return true;
            case 2:
            case 4:
                if (stroke > 1f)
                {
                    from = new PointF(left, bounds.Height + top);
                    to = new PointF(bounds.Width + left, top);
                }
                else if (wide)
                {
                    from = new PointF(left, bounds.Height + top - stroke * 4f);
                    to = new PointF(bounds.Width + left, top + 4f * stroke);
                }
                else
                {
                    from = new PointF(left + stroke * 4f, bounds.Height + top);
                    to = new PointF(bounds.Width + left - stroke * 4f, top);
                }
                return true;
            default:
                from = default(PointF);
                to = default(PointF);
                return false;
        }
    }

    /// <summary>
    /// This is an instance method because codes 1 and 3 take the lower end from
    /// Shape.ContentHeight() instead of bounds.Height. It has no wide parameter, so a thin stroke
    /// insets both axes of each end by 4 * stroke.
    /// </summary>
    private bool TryGetDiamondPoints(int orientation, RectangleF bounds, float left, float top, float stroke, out PointF from, out PointF to)
    {
        switch (orientation)
        {
            case 1:
            case 3:
                if (stroke > 1f)
                {
                    from = new PointF(left + stroke / 2f, top + stroke / 2f);
                    to = new PointF(left + bounds.Width, top + Shape.ContentHeight());
                }
                else
                {
                    from = new PointF(left + stroke * 4f, top + 4f * stroke);
                    // For a thin stroke, the end point subtracts 4 * stroke from the height. At
                    // stroke 1 with height 50, it lands at top+46.
                    to = new PointF(left + bounds.Width - 4f * stroke, top + Shape.ContentHeight() - 4f * stroke);
                }
                return true;
            case 2:
            case 4:
                if (stroke > 1f)
                {
                    // Codes 2 and 4 with a thick stroke use the bounds corners directly, measuring
                    // from bounds.Height rather than ContentHeight.
                    from = new PointF(left, bounds.Height + top);
                    to = new PointF(bounds.Width + left, top);
                }
                else
                {
                    from = new PointF(left + 4f * stroke, bounds.Height + top - 4f * stroke);
                    to = new PointF(bounds.Width + left - 4f * stroke, top + 4f * stroke);
                }
                return true;
            default:
                from = default(PointF);
                to = default(PointF);
                return false;
        }
    }

    private static bool TryGetOvalPoints(int orientation, RectangleF bounds, float left, float top, float stroke, out PointF from, out PointF to)
    {
        switch (orientation)
        {
            case 1:
            case 3:
                // A thick stroke insets the start by stroke / 2 and the end by 1.5 * stroke + 1 on
                // both axes. For example, at stroke 2 the start moves in by 1 and the end by 4.
                if (stroke > 1f)
                {
                    from = new PointF(left + stroke / 2f, top + stroke / 2f);
                    to = new PointF(left + bounds.Width - 1.5f * stroke - 1f, top + bounds.Height - 1.5f * stroke - 1f);
                }
                else
                {
                    // A thin stroke insets both ends by 5 * stroke on both axes. For example,
                    // stroke 1 with width 60, height 40 at the origin gives (5, 5) to (55, 35).
                    from = new PointF(left + 5f * stroke, top + 5f * stroke);
                    to = new PointF(left + bounds.Width - 5f * stroke, top + bounds.Height - 5f * stroke);
                }
                return true;
            case 2:
            case 4:
                if (stroke > 1f)
                {
                    from = new PointF(left, bounds.Height + top);
                    to = new PointF(bounds.Width + left, top);
                }
                else
                {
                    from = new PointF(left + 5f * stroke, bounds.Height + top - 5f * stroke);
                    to = new PointF(bounds.Width + left - 5f * stroke, top + 5f * stroke);
                }
                return true;
            default:
                from = default(PointF);
                to = default(PointF);
                return false;
        }
    }

    /// <summary>
    /// Codes 1 and 3 share one rule, but codes 2 and 4 differ only for a thick stroke, where a wide
    /// shape under code 4 also raises the start by 4 * stroke.
    /// </summary>
    private static bool TryGetOpenPoints(int orientation, RectangleF bounds, float left, float top, float stroke, bool wide, out PointF from, out PointF to)
    {
        switch (orientation)
        {
            case 1:
            case 3:
                if (stroke > 1f)
                {
                    // A thick stroke insets both ends by half the stroke on both axes. At stroke 2
                    // that is 1 on every side.
                    from = new PointF(left + stroke / 2f, top + stroke / 2f);
                    to = new PointF(left + bounds.Width - stroke / 2f, top + bounds.Height - stroke / 2f);
                }
                else if (wide)
                {
                    // A thin stroke insets both ends by 4 * stroke, on the y axis when wide and on
                    // the x axis otherwise.
                    from = new PointF(left, top + stroke * 4f);
                    to = new PointF(left + bounds.Width, top + bounds.Height - stroke * 4f);
                }
                else
                {
                    from = new PointF(left + stroke * 4f, top);
                    to = new PointF(left + bounds.Width - stroke * 4f, top + bounds.Height);
                }
                return true;
            case 2:
                if (stroke > 1f)
                {
                    from = new PointF(left, bounds.Height + top);
                    to = new PointF(bounds.Width + left, top);
                }
                else if (wide)
                {
                    from = new PointF(left, bounds.Height + top - stroke * 4f);
                    to = new PointF(bounds.Width + left, top + 4f * stroke);
                }
                else
                {
                    from = new PointF(left + 4f * stroke, bounds.Height + top);
                    to = new PointF(bounds.Width + left - 4f * stroke, top);
                }
                return true;
            case 4:
                if (stroke > 1f)
                {
                    if (wide)
                    {
                        // This is the only thick-stroke case here that uses an arrow-sized inset.
                        // The start sits 4 * stroke above the bottom while the end stays at the
                        // top-right corner.
                        from = new PointF(left, bounds.Height + top - stroke * 4f);
                        to = new PointF(bounds.Width + left, top);
                    }
                    else
                    {
                        from = new PointF(left, bounds.Height + top);
                        to = new PointF(bounds.Width + left, top);
                    }
                }
                else if (wide)
                {
                    from = new PointF(left, bounds.Height + top - stroke * 4f);
                    to = new PointF(bounds.Width + left, top + stroke * 4f);
                }
                else
                {
                    from = new PointF(left + stroke * 4f, bounds.Height + top);
                    to = new PointF(bounds.Width + left - stroke * 4f, top);
                }
                return true;
            default:
                from = default(PointF);
                to = default(PointF);
                return false;
        }
    }
}
