/*
 * Positions a chart axis against its crossing axis and reserves room for its title and labels.
 * ComputeSplitOffset maps the crossing axis's crossing value to a pixel inside a span, clamping it
 * and storing it back through SetCrossing. It has separate paths for dates, category indexes and
 * numeric (optionally logarithmic) values. ApplyFlowState writes an integer Placement code onto
 * the axis and may reset the crossing axis's crossing value, and ApplyPadding switches on that
 * Placement to either enlarge the page's plot area or shrink the passed bounds. ClampToBounds
 * pulls the plot area back inside the page content size while keeping the bounds' margins from the
 * plot edges.
 */
using System.Drawing;

internal partial struct LayoutSolver
{
    /// <summary>
    /// Returns the pixel position along [start, start + length] where the crossing axis meets this
    /// scale, clamping the crossing into the scale range and storing the clamped value back through
    /// SetCrossing. Empty segments give start.
    /// </summary>
    internal static float ComputeSplitOffset(AxisScale3 scale, int start, int length, bool vertical, SegmentCollection segments)
    {
        // With no segments the crossing is neither clamped nor stored back.
        if (segments.Count == 0)
        {
            return start;
        }

        // For a vertical span the reversal sense is flipped, so a non-reversed vertical scale is
        // measured back from start + length.
        bool reversed;
        if (vertical)
        {
            reversed = !scale.IsReversed();
        }
        else
        {
            reversed = scale.IsReversed();
        }

        PageRenderer2 renderer = scale.GetRenderer();
        // Date scales work on whole-number dates, and the span is counted in base units through
        // CountMonthsBetween.
        if (scale.GetCategoryType() == Orientation2.Date)
        {
            ScaleInfo baseUnit = scale.GetBaseUnit();
            int maxDate = (int)scale.GetMaximum();
            int minDate = (int)scale.GetMinimum();
            int span;
            // When between categories or layout is dirty, the maximum is pushed one base interval
            // further; that extended maximum is also the ceiling the crossing is clamped to below.
            if (scale.IsBetweenCategories() || renderer.IsLayoutDirty())
            {
                maxDate = AxisGridPainter.AddDateInterval(baseUnit, baseUnit, 1, maxDate, renderer.IsPrintable());
                span = AxisGridPainter.CountMonthsBetween(baseUnit, maxDate, minDate, renderer.IsPrintable());
            }
            else
            {
                span = AxisGridPainter.CountMonthsBetween(baseUnit, maxDate, minDate, renderer.IsPrintable());
                // A zero span is raised to 1 so the divisions in the returns below stay defined.
                if (span == 0)
                {
                    span = 1;
                }
            }

            // The crossing is truncated to the base unit before clamping; a Maximum crossing then
            // overrides it with maxDate.
            int crossDate = AxisGridPainter.TruncateDate(baseUnit, (int)scale.GetCrossesAt(), renderer.IsPrintable());
            if (scale.GetCrosses() == EdgeKind.Maximum)
            {
                crossDate = maxDate;
            }
            if (crossDate > maxDate)
            {
                crossDate = maxDate;
            }
            else if (crossDate < minDate)
            {
                crossDate = minDate;
            }
            scale.SetCrossing((double)crossDate);

            // Example: span 12, months 3, start 100, length 400 gives 100 + 3 / 12 * 400 = 200, or
            // 400 when reversed.
            float months = (float)AxisGridPainter.CountMonthsBetween(baseUnit, crossDate, minDate, renderer.IsPrintable());
            if (reversed)
            {
                return start + length - months / (float)span * length;
            }
            return start + months / (float)span * length;
        }

        // Category path: the largest child count across segments is the last index, plus one when
        // between categories or layout is dirty.
        int maxIndex = MaxChildCount(segments.GetItems());
        if (scale.IsBetweenCategories() || renderer.IsLayoutDirty())
        {
            maxIndex++;
        }
        int minIndex = 1;
        // Raising a maximum of 1 or less to 2 keeps the divisor maxIndex - minIndex at least 1.
        if (maxIndex <= minIndex)
        {
            maxIndex = 2;
        }

        double crossing = scale.GetCrossesAt();
        if (scale.GetCrosses() == EdgeKind.Maximum)
        {
            crossing = maxIndex;
        }
        if (crossing > maxIndex)
        {
            crossing = maxIndex;
        }
        else if (crossing < minIndex)
        {
            crossing = minIndex;
        }

        // Only when the first segment has no numeric values is the index mapping used. Example:
        // maxIndex 6, crossing 3, length 500 gives start + (3 - 1) / 5 * 500 = start + 200.
        if (!segments.ItemAt(0).HasNumericValues())
        {
            scale.SetCrossing(crossing);
            if (reversed)
            {
                return (float)(start + (maxIndex - crossing) / (maxIndex - minIndex) * length);
            }
            return (float)(start + (crossing - minIndex) / (maxIndex - minIndex) * length);
        }

        // Numeric path: the crossing is re-read from GetCrossesAt, discarding the index clamp
        // above, and on a log scale crossing and range are converted so the mapping is linear in
        // log space.
        if (scale.IsLogarithmic())
        {
            crossing = scale.ToLogValue(scale.GetCrossesAt());
        }
        else
        {
            crossing = scale.GetCrossesAt();
        }

        double maximum = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMaximum()) : scale.GetMaximum();
        double minimum = scale.IsLogarithmic() ? scale.ToLogValue(scale.GetMinimum()) : scale.GetMinimum();

        if (scale.GetCrosses() == EdgeKind.Maximum)
        {
            crossing = maximum;
        }
        if (crossing > maximum)
        {
            crossing = maximum;
        }
        if (crossing < minimum)
        {
            crossing = minimum;
        }

        // The clamped crossing is converted back out of log space before it is stored.
        scale.SetCrossing(scale.IsLogarithmic() ? scale.FromLogValue(crossing) : crossing);
        if (reversed)
        {
            return (float)(start + (maximum - crossing) / (maximum - minimum) * length);
        }
        return (float)(start + (crossing - minimum) / (maximum - minimum) * length);
    }

    /// <summary>
    /// Only NextToAxis goes past the switch: it starts at Placement 3 and falls back to an edge
    /// code when the crossing lands on the cross axis's maximum or minimum. High and Low pick 2 or
    /// 1, swapped when the cross axis is reversed, and None gives 0. Requires at least one segment.
    /// </summary>
    private static void ApplyFlowState(AxisScale3 axis, AxisScale3 crossAxis, SegmentCollection segments, PageRenderer2 renderer)
    {
        TokenKind5 kind = segments.ItemAt(0).GetKind();
        switch (axis.GetOrientation())
        {
            case Orientation.High:
                axis.Placement = 2;
                if (crossAxis.IsReversed())
                {
                    axis.Placement = 1;
                }
                return;
            case Orientation.Low:
                axis.Placement = 1;
                if (crossAxis.IsReversed())
                {
                    axis.Placement = 2;
                }
                return;
            case Orientation.NextToAxis:
                axis.Placement = 3;
                break;
            case Orientation.None:
                axis.Placement = 0;
                return;
            default:
                return;
        }

        // A Maximum crossing moves the axis to the far edge code, 1 instead of 2 when the cross
        // axis is reversed.
        if (crossAxis.GetCrosses() == EdgeKind.Maximum)
        {
            axis.Placement = crossAxis.IsReversed() ? 1 : 2;
        }
        else if (crossAxis.GetCrosses() == EdgeKind.Auto)
        {
            // Auto crossings keep Placement 3 but store a crossing: 0 for value axes and for
            // scatter or bubble charts, otherwise the category minimum.
            ScaleMode mode = crossAxis.GetScaleMode();
            if (mode == ScaleMode.Value || mode == ScaleMode.XValue)
            {
                crossAxis.SetCrossing(0d);
            }
            else if (mode == ScaleMode.Category || mode == ScaleMode.Series)
            {
                if (kind == TokenKind5.Scatter || kind == TokenKind5.Bubble)
                {
                    crossAxis.SetCrossing(0d);
                }
                else
                {
                    crossAxis.SetCrossing(crossAxis.GetMinimum());
                }
            }
        }

        // From here only Custom crossings can change Placement.
        if (crossAxis.GetCrosses() != EdgeKind.Custom)
        {
            return;
        }

        bool categoryBased = crossAxis.GetCategoryType() != Orientation2.Date
            && (crossAxis.GetScaleMode() == ScaleMode.Category || crossAxis.GetScaleMode() == ScaleMode.Series)
            && kind != TokenKind5.Bubble
            && kind != TokenKind5.Scatter;

        if (!categoryBased)
        {
            double minimum = crossAxis.GetMinimum();
            // Numeric custom crossing at or below the minimum moves the axis to the near edge
            // code; a crossing above the maximum leaves it at 3.
            if (crossAxis.GetCrossesAt() <= minimum)
            {
                axis.Placement = crossAxis.IsReversed() ? 2 : 1;
            }
            return;
        }

        // Same index range and clamp as in ComputeSplitOffset, so crossings below 1 also count as
        // the minimum.
        int maxIndex = MaxChildCount(segments.GetItems());
        if (crossAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
        {
            maxIndex++;
        }
        int minIndex = 1;
        if (maxIndex <= minIndex)
        {
            maxIndex = 2;
        }

        double crossing = crossAxis.GetCrossesAt();
        if (crossAxis.GetCrosses() == EdgeKind.Maximum)
        {
            crossing = maxIndex;
        }
        if (crossing > maxIndex)
        {
            crossing = maxIndex;
        }
        else if (crossing < minIndex)
        {
            crossing = minIndex;
        }

        // A crossing clamped to maxIndex keeps Placement 3; only the minimum index moves the axis
        // to an edge.
        if (crossing == minIndex)
        {
            axis.Placement = crossAxis.IsReversed() ? 2 : 1;
        }
    }

    private static void ApplyPadding(PageRenderer2 page, Canvas context, AxisScale3 scale, Size titleSize, Size labelSize, ref Rectangle bounds, bool horizontal)
    {
        if (horizontal)
        {
            switch (scale.Placement)
            {
                case 1:
                    // In this header state the title and label space is added to the page plot
                    // area instead of being taken from bounds.
                    if (!page.HeaderAccess().HeaderStyleView() && (page.HeaderView().HeaderStyleView() || page.IsDirty()))
                    {
                        page.PlotHeight += titleSize.Height;
                        page.PlotHeight += labelSize.Height;
                        // The scroller's bounds move down by the same height that was added to the
                        // plot height.
                        page.Scroller().Bounds.Y += titleSize.Height + labelSize.Height;
                    }
                    else
                    {
                        bounds.Height -= titleSize.Height;
                        bounds.Height -= labelSize.Height;
                    }
                    return;
                case 2:
                    if (!page.HeaderAccess().HeaderStyleView() && (page.HeaderView().HeaderStyleView() || page.IsDirty()))
                    {
                        // Top moves up by exactly what height gains, so the bottom edge of the
                        // plot area stays put.
                        page.PlotTop -= titleSize.Height;
                        page.PlotHeight += titleSize.Height;
                        page.PlotTop -= labelSize.Height;
                        page.PlotHeight += labelSize.Height;
                    }
                    else
                    {
                        bounds.Y += titleSize.Height;
                        bounds.Height -= titleSize.Height;
                        bounds.Y += labelSize.Height;
                        bounds.Height -= labelSize.Height;
                    }
                    return;
                case 3:
                    // Placement 3 reserves only a fixed 5 pixels, and only when the header style
                    // view is set and layout is dirty.
                    if (page.HeaderAccess().HeaderStyleView() && page.IsLayoutDirty())
                    {
                        bounds.Height -= 5;
                    }
                    return;
                default:
                    return;
            }
        }

        switch (scale.Placement)
        {
            case 1:
                if (!page.HeaderAccess().HeaderStyleView() && (page.HeaderView().HeaderStyleView() || page.IsDirty()))
                {
                    // With layout dirty only the part of title plus label width exceeding the
                    // scroller width is reserved. Example: 20 + 30 = 50 against a width of 40
                    // reserves 10.
                    if (page.IsLayoutDirty())
                    {
                        Size size = page.Scroller().GetSize();
                        if (titleSize.Width + labelSize.Width > size.Width)
                        {
                            page.PlotLeft -= titleSize.Width + labelSize.Width - size.Width;
                            page.PlotWidth += titleSize.Width + labelSize.Width - size.Width;
                        }
                    }
                    else
                    {
                        page.PlotLeft -= titleSize.Width;
                        page.PlotWidth += titleSize.Width;
                        page.PlotLeft -= labelSize.Width;
                        page.PlotWidth += labelSize.Width;
                    }
                }
                else if (page.IsLayoutDirty())
                {
                    Size size = page.Scroller().GetSize();
                    if (titleSize.Width + labelSize.Width > size.Width)
                    {
                        bounds.X += titleSize.Width + labelSize.Width - size.Width;
                        bounds.Width -= titleSize.Width + labelSize.Width - size.Width;
                    }
                }
                else
                {
                    bounds.X += titleSize.Width;
                    bounds.Width -= titleSize.Width;
                    bounds.X += labelSize.Width;
                    bounds.Width -= labelSize.Width;
                }
                return;
            case 2:
                if (!page.HeaderAccess().HeaderStyleView() && (page.HeaderView().HeaderStyleView() || page.IsDirty()))
                {
                    // Placement 2 grows only the width, leaving PlotLeft unchanged.
                    page.PlotWidth += titleSize.Width;
                    page.PlotWidth += labelSize.Width;
                }
                else
                {
                    bounds.Width -= titleSize.Width;
                    bounds.Width -= labelSize.Width;
                }
                return;
            default:
                return;
        }
    }

    private static void ClampToBounds(PageRenderer2 page, ref Rectangle bounds)
    {
        // The bounds' margins from each plot edge are taken before any plot edge is changed, so
        // they reflect the layout ApplyPadding produced.
        int left = bounds.X - page.PlotLeft;
        int right = page.PlotLeft + page.PlotWidth - bounds.Right;
        int top = bounds.Y - page.PlotTop;
        int bottom = page.PlotTop + page.PlotHeight - bounds.Bottom;

        if (page.PlotLeft < 0)
        {
            page.PlotLeft = 0;
            int boundsRight = bounds.Right;
            // After PlotLeft is reset to 0, bounds.X becomes its old offset from the plot left,
            // keeping its right edge. Example: PlotLeft -10, bounds.X 5 gives offset 15, so
            // bounds.X becomes 15 and the width shrinks by 10.
            bounds.X = left;
            bounds.Width = boundsRight - bounds.X;
        }
        if (page.PlotLeft + page.PlotWidth > page.ContentWidth())
        {
            page.PlotWidth = page.ContentWidth() - page.PlotLeft;
        }
        // The bounds' right edge is kept at least its original right margin inside the content
        // width.
        int rightLimit = page.ContentWidth() - right;
        if (bounds.Right > rightLimit)
        {
            bounds.Width = rightLimit - bounds.X;
        }

        if (page.PlotTop < 0)
        {
            page.PlotTop = 0;
            int boundsBottom = bounds.Bottom;
            bounds.Y = top;
            bounds.Height = boundsBottom - bounds.Y;
        }
        if (page.PlotTop + page.PlotHeight > page.ContentHeight())
        {
            page.PlotHeight = page.ContentHeight() - page.PlotTop;
        }
        // The bounds' bottom edge is kept at least its original bottom margin inside the content
        // height.
        int bottomLimit = page.ContentHeight() - bottom;
        if (bounds.Bottom > bottomLimit)
        {
            bounds.Height = bottomLimit - bounds.Y;
        }
    }
}
