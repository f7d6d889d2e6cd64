/*
 * Positions an axis crossing and reserves room for axis labels on a page preview.
 * InterpolatePosition clamps the crossing value into the axis range, writes the clamped value back
 * through axis.Minimum, and maps it to a pixel offset inside a start/length span, using time
 * units, category counts or values that may be log-scaled. ApplyDockMode stores a code in
 * axis.index (0, 1, 2, or 3 for next to the crossing) from the axis scaling and the other axis'
 * state. AdjustBoundsForMargins reads that code to grow the preview clip or shrink the plot bounds
 * by the label and title sizes. ClampToContainer pulls the clip back inside the preview's size and
 * trims the bounds so they keep their original gaps to it.
 */
using System.Drawing;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Returns the pixel position of the crossing along the span, measured from start (or from
    /// start + length when inverted), and has the side effect of storing the clamped crossing back
    /// into the axis.
    /// </summary>
    internal static float InterpolatePosition(LogarithmicAxis axis, int start, int length, bool reversed, SegmentCollection segments)
    {
        if (segments.Count == 0)
        {
            return 0f;
        }

        // Reversal and FitToPage each flip the direction, so when both are set they cancel out.
        bool invert = reversed ? !axis.FitToPage() : axis.FitToPage();
        PagePreview owner = axis.Owner2();
        if (axis.Orientation() == Orientation2.Time)
        {
            ValueRange range = axis.Kind();
            int upper = (int)axis.LeftMargin();
            int lower = (int)axis.BottomMargin();
            int steps;
            // With categories drawn between ticks, or while printing, the upper bound is pushed
            // out by one interval so the last category gets its own slot.
            if (axis.IsBetweenCategories() || owner.IsPrinting())
            {
                upper = LabelRenderer.AddInterval(range, range, 1, upper, owner.IsDirty());
                steps = LabelRenderer.GetUnitDifference(range, upper, lower, axis.Owner2().IsDirty());
            }
            else
            {
                steps = LabelRenderer.GetUnitDifference(range, upper, lower, axis.Owner2().IsDirty());
                // Forces a divisor of at least one so the fraction below cannot divide by zero.
                if (steps == 0)
                {
                    steps = 1;
                }
            }

            int crossing = LabelRenderer.TruncateToUnit(range, (int)axis.Minimum(), owner.IsDirty());
            // The Maximum alignment pins the crossing to the upper end, whatever Minimum held.
            if (axis.State() == AlignMode.Maximum)
            {
                crossing = upper;
            }

            if (crossing > upper)
            {
                crossing = upper;
            }
            else if (crossing < lower)
            {
                crossing = lower;
            }

            // Writes the clamped, unit-truncated crossing back so later reads of Minimum see a
            // value inside the range.
            axis.Minimum(crossing);
            if (invert)
            {
                return start + length - (float)LabelRenderer.GetUnitDifference(range, crossing, lower, axis.Owner2().IsDirty()) / (float)steps * length;
            }

            return start + (float)LabelRenderer.GetUnitDifference(range, crossing, lower, axis.Owner2().IsDirty()) / (float)steps * length;
        }

        // For category axes the range runs from 1 to the widest segment group, plus one slot when
        // categories sit between ticks or the preview is printing.
        int maximum = MaxGroupWidth(segments.Items);
        if (axis.IsBetweenCategories() || owner.IsPrinting())
        {
            maximum++;
        }

        int minimum = 1;
        // A single category would make maximum - minimum zero, so the range is widened to 1..2.
        if (maximum <= minimum)
        {
            maximum = 2;
        }

        double value = axis.Minimum();
        if (axis.State() == AlignMode.Maximum)
        {
            value = maximum;
        }

        if (value > maximum)
        {
            value = maximum;
        }
        else if (value < minimum)
        {
            value = minimum;
        }

        if (!segments.SegmentAt(0).IsLogicalOperator())
        {
            axis.Minimum(value);
            if (invert)
            {
                // Example: maximum 5, value 2, start 10, length 100 gives 10 + 3/4*100 = 85 here,
                // and 10 + 1/4*100 = 35 on the non-inverted path below.
                return (float)(start + (maximum - value) / (maximum - minimum) * length);
            }

            return (float)(start + (value - minimum) / (maximum - minimum) * length);
        }

        // Value axis path: when auto-scaled, the crossing and the LeftMargin/BottomMargin bounds
        // are compared in log space, and the result is converted back with FromLog before it is
        // stored.
        value = axis.IsAutoScaled() ? axis.ToLog(axis.Minimum()) : axis.Minimum();
        double high = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
        double low = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
        if (axis.State() == AlignMode.Maximum)
        {
            value = high;
        }

        // The two clamps are separate ifs, so if high is below low the value ends at low.
        if (value > high)
        {
            value = high;
        }

        if (value < low)
        {
            value = low;
        }

        axis.Minimum(axis.IsAutoScaled() ? axis.FromLog(value) : value);
        if (invert)
        {
            return (float)(start + (high - value) / (high - low) * length);
        }

        return (float)(start + (value - low) / (high - low) * length);
    }

    /// <summary>
    /// Reads the first segment, so segments must not be empty. Low, High and None set the code and
    /// return at once; an unlisted scaling leaves axis.index unchanged. Only NextTo goes on to
    /// check the value axis' state.
    /// </summary>
    private static void ApplyDockMode(LogarithmicAxis axis, LogarithmicAxis valueAxis, SegmentCollection segments, PagePreview preview)
    {
        PatternKind2 kind = segments.SegmentAt(0).NextToken();
        switch (axis.Scaling())
        {
            case Alignment6.Low:
                axis.index = 2;
                // FitToPage on the value axis swaps codes 1 and 2, matching the inversion used in
                // InterpolatePosition.
                if (valueAxis.FitToPage())
                {
                    axis.index = 1;
                }

                return;
            case Alignment6.High:
                axis.index = 1;
                if (valueAxis.FitToPage())
                {
                    axis.index = 2;
                }

                return;
            case Alignment6.NextTo:
                axis.index = 3;
                break;
            case Alignment6.None:
                axis.index = 0;
                return;
            default:
                return;
        }

        if (valueAxis.State() == AlignMode.Maximum)
        {
            if (valueAxis.FitToPage())
            {
                axis.index = 1;
            }
            else
            {
                axis.index = 2;
            }
        }
        else if (valueAxis.State() == AlignMode.Automatic)
        {
            if (valueAxis.Mode2() == ElementKind.Zero || valueAxis.Mode2() == ElementKind.Origin)
            {
                valueAxis.Minimum(0.0);
            }
            else if (valueAxis.Mode2() == ElementKind.Auto || valueAxis.Mode2() == ElementKind.Edge)
            {
                if (kind == PatternKind2.StackedPercent || kind == PatternKind2.Stacked)
                {
                    valueAxis.Minimum(0.0);
                }
                else
                {
                    valueAxis.Minimum(valueAxis.BottomMargin());
                }
            }
        }

        // Only a Custom crossing can still move the code from 3 to 1 or 2.
        if (valueAxis.State() != AlignMode.Custom)
        {
            return;
        }

        if (valueAxis.Orientation() != Orientation2.Time
            && (valueAxis.Mode2() == ElementKind.Auto || valueAxis.Mode2() == ElementKind.Edge)
            && segments.SegmentAt(0).NextToken() != PatternKind2.Stacked
            && segments.SegmentAt(0).NextToken() != PatternKind2.StackedPercent)
        {
            // Repeats InterpolatePosition's category range and clamping, so a crossing at the
            // first category is treated as lying on the low edge.
            int maximum = MaxGroupWidth(segments.Items);
            if (valueAxis.IsBetweenCategories() || preview.IsPrinting())
            {
                maximum++;
            }

            int minimum = 1;
            if (maximum <= minimum)
            {
                maximum = 2;
            }

            double position = valueAxis.Minimum();
            if (valueAxis.State() == AlignMode.Maximum)
            {
                position = maximum;
            }

            if (position > maximum)
            {
                position = maximum;
            }
            else if (position < minimum)
            {
                position = minimum;
            }

            if (position == minimum)
            {
                axis.index = valueAxis.FitToPage() ? 2 : 1;
            }

            return;
        }

        double bottom = valueAxis.BottomMargin();
        // A value crossing at or below the axis' BottomMargin docks to the edge instead of staying
        // next to the crossing.
        if (valueAxis.Minimum() <= bottom)
        {
            axis.index = valueAxis.FitToPage() ? 2 : 1;
        }
    }

    /// <summary>
    /// The label and title space for the code in axis.index is taken either by growing the preview
    /// clip, when the overlay host is off and the overlay view is on or the preview is read-only,
    /// or else by shrinking the bounds. Codes 0, and 3 on a vertical axis, change nothing.
    /// </summary>
    private static void AdjustBoundsForMargins(PagePreview preview, Canvas canvas, LogarithmicAxis axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool horizontal)
    {
        if (horizontal)
        {
            switch (axis.index)
            {
                case 1:
                    if (!preview.OverlayHost().IsEnabled() && (preview.OverlayView().IsEnabled() || preview.IsReadOnly()))
                    {
                        preview.ClipHeight += labelSize.Height;
                        preview.ClipHeight += titleSize.Height;
                        // Growing the clip here also moves the renderer bounds down by the same
                        // amount, so the plot keeps its size below the added band.
                        preview.RendererStyle.Bounds.Y += labelSize.Height + titleSize.Height;
                    }
                    else
                    {
                        bounds.Height -= labelSize.Height;
                        bounds.Height -= titleSize.Height;
                    }

                    break;
                case 2:
                    if (!preview.OverlayHost().IsEnabled() && (preview.OverlayView().IsEnabled() || preview.IsReadOnly()))
                    {
                        // Code 2 adds the band above: the clip's top moves up as its height grows
                        // by the same amount.
                        preview.ClipY -= labelSize.Height;
                        preview.ClipHeight += labelSize.Height;
                        preview.ClipY -= titleSize.Height;
                        preview.ClipHeight += titleSize.Height;
                    }
                    else
                    {
                        bounds.Y += labelSize.Height;
                        bounds.Height -= labelSize.Height;
                        bounds.Y += titleSize.Height;
                        bounds.Height -= titleSize.Height;
                    }

                    break;
                case 3:
                    // When the overlay host is on and the preview is printing, code 3 reserves a
                    // fixed 5 units of height.
                    if (preview.OverlayHost().IsEnabled() && preview.IsPrinting())
                    {
                        bounds.Height -= 5;
                    }

                    break;
            }

            return;
        }

        switch (axis.index)
        {
            case 1:
                if (!preview.OverlayHost().IsEnabled() && (preview.OverlayView().IsEnabled() || preview.IsReadOnly()))
                {
                    if (preview.IsPrinting())
                    {
                        Size areaSize = preview.RendererStyle.Size();
                        // While printing, only the part of label plus title wider than the
                        // renderer area is added. Example: label 30, title 20, area 40 shifts by
                        // 10.
                        if (labelSize.Width + titleSize.Width > areaSize.Width)
                        {
                            preview.ClipX -= labelSize.Width + titleSize.Width - areaSize.Width;
                            preview.ClipWidth += labelSize.Width + titleSize.Width - areaSize.Width;
                        }
                    }
                    else
                    {
                        preview.ClipX -= labelSize.Width;
                        preview.ClipWidth += labelSize.Width;
                        preview.ClipX -= titleSize.Width;
                        preview.ClipWidth += titleSize.Width;
                    }
                }
                else if (preview.IsPrinting())
                {
                    Size areaSize = preview.RendererStyle.Size();
                    if (labelSize.Width + titleSize.Width > areaSize.Width)
                    {
                        // Moving X right while shrinking Width by the same amount keeps the right
                        // edge fixed.
                        bounds.X += labelSize.Width + titleSize.Width - areaSize.Width;
                        bounds.Width -= labelSize.Width + titleSize.Width - areaSize.Width;
                    }
                }
                else
                {
                    bounds.X += labelSize.Width;
                    bounds.Width -= labelSize.Width;
                    bounds.X += titleSize.Width;
                    bounds.Width -= titleSize.Width;
                }

                break;
            case 2:
                if (!preview.OverlayHost().IsEnabled() && (preview.OverlayView().IsEnabled() || preview.IsReadOnly()))
                {
                    preview.ClipWidth += labelSize.Width;
                    preview.ClipWidth += titleSize.Width;
                }
                else
                {
                    bounds.Width -= labelSize.Width;
                    bounds.Width -= titleSize.Width;
                }

                break;
        }
    }

    private static void ClampToContainer(PagePreview preview, ref Rectangle bounds)
    {
        // All four gaps are taken before any clip change, so the bounds keep their original
        // distance to the clip's edges.
        int leftGap = bounds.X - preview.ClipX;
        int rightGap = preview.ClipX + preview.ClipWidth - bounds.Right;
        int topGap = bounds.Y - preview.ClipY;
        int bottomGap = preview.ClipY + preview.ClipHeight - bounds.Bottom;
        if (preview.ClipX < 0)
        {
            preview.ClipX = 0;
            int right = bounds.Right;
            // Example: ClipX -20 and bounds.X 10 give leftGap 30, so bounds.X becomes 30 and the
            // width shrinks by 20 with Right unchanged.
            bounds.X = leftGap;
            bounds.Width = right - bounds.X;
        }

        if (preview.ClipX + preview.ClipWidth > preview.Width())
        {
            preview.ClipWidth = preview.Width() - preview.ClipX;
        }

        // The right edge is limited so that its original gap to the clip's right edge is kept from
        // the preview's width.
        int maxRight = preview.Width() - rightGap;
        if (bounds.Right > maxRight)
        {
            bounds.Width = maxRight - bounds.X;
        }

        if (preview.ClipY < 0)
        {
            preview.ClipY = 0;
            int bottom = bounds.Bottom;
            bounds.Y = topGap;
            bounds.Height = bottom - bounds.Y;
        }

        if (preview.ClipY + preview.ClipHeight > preview.Height())
        {
            preview.ClipHeight = preview.Height() - preview.ClipY;
        }

        // Same rule vertically: the bottom keeps its original gap from the preview's height.
        int maxBottom = preview.Height() - bottomGap;
        if (bounds.Bottom > maxBottom)
        {
            bounds.Height = maxBottom - bounds.Y;
        }
    }
}
