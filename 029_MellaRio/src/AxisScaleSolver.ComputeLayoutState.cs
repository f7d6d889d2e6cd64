/*
 * Works out which edge of a chart's plot rectangle an axis label band takes and trims that
 * rectangle to make room for it. ComputeLayoutState writes a code into target.selectedIndex: 0 for
 * none, 1 or 2 for the two opposite edges, and 3 for the NextToAxis case. The ArrangeInRect
 * overloads then read that code and shift or shrink the bounds passed by ref, so
 * ComputeLayoutState must run first. For code 3, the second overload can pass the work to
 * FitRectangle, which places the band by where the zoom position falls between the margins.
 */
using System.Collections;
using System.Drawing;

internal partial class AxisScaleSolver {
    // ControlGap is declared by the built half AxisScaleSolver.EdgeMargin.cs.

    private static void ComputeLayoutState(ChartLayout target, ChartLayout source, ElementList elements, ChartView view)
    {
        // The first element's kind drives two later choices: the Auto zoom reset for category and
        // time axes, and the Scatter/Bubble test in the Custom branch.
        PatternKind2 kind = elements.ElementAt(0).GetKind();
        // FitToPage swaps the two edges: High gives 2, or 1 when fitting; Low gives 1, or 2 when
        // fitting.
        switch (target.Scaling())
        {
            case Alignment6.High:
                target.selectedIndex = 2;
                if (source.FitToPage())
                {
                    target.selectedIndex = 1;
                }
                return;
            case Alignment6.Low:
                target.selectedIndex = 1;
                if (source.FitToPage())
                {
                    target.selectedIndex = 2;
                }
                return;
            case Alignment6.NextToAxis:
                break;
            case Alignment6.None:
                target.selectedIndex = 0;
                return;
            // An unlisted scaling returns with selectedIndex left unchanged.
            default:
                return;
        }

        // NextToAxis starts at 3, and the checks below may move it to edge 1 or 2 when the
        // crossing sits at an end of the axis.
        target.selectedIndex = 3;
        if (source.UpdateStatus() == AlignMode.Maximum)
        {
            // Maximum puts the crossing at the far end, so it uses the same edge mapping as High.
            target.selectedIndex = source.FitToPage() ? 1 : 2;
        }
        else if (source.UpdateStatus() == AlignMode.Auto)
        {
            // Auto writes a new ZoomLevel into source. Value and series axes get 0, and category
            // and time axes get 0 or BottomMargin depending on the element kind.
            switch (source.Connection())
            {
                case ElementKind.Value:
                case ElementKind.Series:
                    source.ZoomLevel(0d);
                    break;
                case ElementKind.Category:
                case ElementKind.Time:
                    if (IsDigitOrNewlineCode(kind))
                    {
                        source.ZoomLevel(0d);
                    }
                    else
                    {
                        source.ZoomLevel(source.BottomMargin());
                    }
                    break;
            }
        }

        // Only Custom goes on from here, so Maximum and Auto keep the index set above.
        if (source.UpdateStatus() != AlignMode.Custom)
        {
            return;
        }

        // The crossing is compared with the numeric minimum when the primary scale is vertical,
        // when the axis is neither category nor time, or when the chart is scatter or bubble.
        bool byMargin = source.PrimaryScale() == Orientation2.Vertical;
        if (!byMargin)
        {
            ElementKind connection = source.Connection();
            byMargin = (connection != ElementKind.Category && connection != ElementKind.Time)
                || kind == PatternKind2.Scatter
                || kind == PatternKind2.Bubble;
        }

        if (byMargin)
        {
            double margin = source.BottomMargin();
            // A crossing at or below the minimum means the band sits on the low edge, with Low's
            // mapping: 2 when fitting, else 1.
            if (source.ZoomLevel() <= margin)
            {
                target.selectedIndex = source.FitToPage() ? 2 : 1;
            }
            return;
        }

        // On a category axis the crossing is a category position from 1 to count. One more slot is
        // added between categories or when printing, and count is kept at 2 or more.
        int count = GetLargestCount(elements.InnerElements());
        if (source.IsBetweenCategories() || view.IsPrinting())
        {
            count++;
        }
        int lowest = 1;
        if (count <= lowest)
        {
            count = 2;
        }

        double position = source.ZoomLevel();
        if (source.UpdateStatus() == AlignMode.Maximum)
        {
            position = count;
        }
        // With count 5, ZoomLevel 0.4 clamps to 1 and picks an edge, while ZoomLevel 3 stays 3 and
        // keeps index 3.
        if (position > count)
        {
            position = count;
        }
        else if (position < lowest)
        {
            position = lowest;
        }

        if (position == lowest)
        {
            target.selectedIndex = source.FitToPage() ? 2 : 1;
        }
    }

    /// <summary>
    /// Adds the two sizes together and takes them off the height or the width, depending on
    /// adjustVertically. The result is then clamped so it never has a negative size.
    /// </summary>
    private static void ArrangeInRect(ChartView view, Canvas canvas, ChartLayout layout, Size first, Size second, ref Rectangle bounds, bool adjustVertically)
    {
        if (adjustVertically)
        {
            switch (layout.selectedIndex)
            {
                // Code 1 keeps the top and cuts the bottom, and code 2 moves the top down by the
                // same total.
                case 1:
                    bounds.Height -= first.Height;
                    bounds.Height -= second.Height;
                    break;
                case 2:
                    bounds.Y += first.Height;
                    bounds.Height -= first.Height;
                    bounds.Y += second.Height;
                    bounds.Height -= second.Height;
                    break;
                case 3:
                    // When printing, code 3 trims a fixed 5 units off the height.
                    if (view.IsPrinting())
                    {
                        bounds.Height -= 5;
                    }
                    break;
            }
        }
        else
        {
            switch (layout.selectedIndex)
            {
                case 1:
                    // When printing, only the part above the reserved render width is removed.
                    // With widths 30 and 20 and a reserved width of 40, the left edge moves by 10.
                    if (view.IsPrinting())
                    {
                        Size reserved = view.GetRenderOptions().Size();
                        if (first.Width + second.Width > reserved.Width)
                        {
                            bounds.X += first.Width + second.Width - reserved.Width;
                            bounds.Width -= first.Width + second.Width - reserved.Width;
                        }
                    }
                    else
                    {
                        bounds.X += first.Width;
                        bounds.Width -= first.Width;
                        bounds.X += second.Width;
                        bounds.Width -= second.Width;
                    }
                    break;
                case 2:
                    bounds.Width -= first.Width;
                    bounds.Width -= second.Width;
                    break;
            }
        }
        DrawingUtils.ClampNegativeSize(ref bounds);
    }

    /// <summary>
    /// Same edge logic for a single label plus spacing. Code 3 is passed on to FitRectangle.
    /// </summary>
    private static void ArrangeInRect(ChartView view, Canvas canvas, ChartLayout layout, Size labelSize, int spacing, ref Rectangle bounds, bool adjustHorizontally)
    {
        if (adjustHorizontally)
        {
            switch (layout.selectedIndex)
            {
                case 1:
                    if (view.IsPrinting())
                    {
                        Size reserved = view.GetRenderOptions().Size();
                        if (labelSize.Width + spacing > reserved.Width)
                        {
                            bounds.X += labelSize.Width + spacing - reserved.Width;
                            bounds.Width -= labelSize.Width + spacing - reserved.Width;
                        }
                    }
                    else
                    {
                        bounds.X += labelSize.Width + spacing;
                        bounds.Width -= labelSize.Width + spacing;
                    }
                    break;
                case 2:
                    bounds.Width -= labelSize.Width + spacing;
                    break;
                case 3:
                    FitRectangle(CellRenderer3.ResolveStyleSource(layout), ref bounds, adjustHorizontally, labelSize, spacing);
                    break;
            }
        }
        else
        {
            // This changes the layout itself: it resets the code to 0 and clears both fill modes.
            // Code 0 matches no case below, so only the clamp applies.
            if (view.IsPrinting() && layout.PrimaryScale() != Orientation2.Vertical)
            {
                layout.selectedIndex = 0;
                layout.Fill(PaneKind.None);
                layout.LowerFillMode(PaneKind.None);
                spacing = 0;
            }

            switch (layout.selectedIndex)
            {
                case 1:
                    bounds.Height -= labelSize.Height + spacing;
                    break;
                case 2:
                    // When printing with a vertical primary scale, ControlGap is also taken off
                    // the height.
                    if (view.IsPrinting() && layout.PrimaryScale() == Orientation2.Vertical)
                    {
                        bounds.Y += labelSize.Height + spacing;
                        bounds.Height -= labelSize.Height + spacing + ControlGap;
                    }
                    else
                    {
                        bounds.Y += labelSize.Height + spacing;
                        bounds.Height -= labelSize.Height + spacing;
                    }
                    break;
                case 3:
                    if (view.IsPrinting() && layout.PrimaryScale() == Orientation2.Vertical)
                    {
                        bounds.Height -= ControlGap;
                    }
                    else
                    {
                        FitRectangle(CellRenderer3.ResolveStyleSource(layout), ref bounds, adjustHorizontally, labelSize, spacing);
                    }
                    break;
            }
        }
        DrawingUtils.ClampNegativeSize(ref bounds);
    }

    /// <summary>
    /// Places the band by where the zoom position lies between the margins along the axis length.
    /// It then trims bounds only by however much the label plus spacing is longer than that offset.
    /// </summary>
    internal static void FitRectangle(ChartLayout layout, ref Rectangle bounds, bool horizontal, Size labelSize, int spacing)
    {
        Size required = new Size(labelSize.Width, labelSize.Height);
        required.Width += spacing;
        required.Height += spacing;

        float length = bounds.Height;
        if (horizontal)
        {
            length = bounds.Width;
        }

        // When IsUpdating, all three values are taken as log10, so the offset is proportional on a
        // logarithmic scale.
        double position = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.ZoomLevel()) : layout.ZoomLevel();
        double maximum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.LeftMargin()) : layout.LeftMargin();
        double minimum = layout.IsUpdating() ? DrawingUtils.Log10Value(layout.BottomMargin()) : layout.BottomMargin();

        // Maximum pins the position to the maximum, and the position is then clamped into the
        // range from minimum to maximum.
        if (layout.UpdateStatus() == AlignMode.Maximum)
        {
            position = maximum;
        }
        if (position > maximum)
        {
            position = maximum;
        }
        if (position < minimum)
        {
            position = minimum;
        }

        // With minimum 0, maximum 10, position 2 and length 200, the offset is 40.
        float offset = (float)((position - minimum) / (maximum - minimum) * length);

        if (horizontal)
        {
            Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // Each pass starts again from the original rectangle and scales the offset to the
            // trimmed width. Width 200, offset 40 and required width 60 give width 180, then
            // offset 36, and the second pass ends at width 176.
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overflow = (int)(required.Width - offset);
                if (overflow > 0)
                {
                    if (layout.FitToPage())
                    {
                        bounds.Width -= overflow;
                    }
                    else
                    {
                        bounds.X += overflow;
                        bounds.Width -= overflow;
                    }
                }
                offset = bounds.Width * offset / original.Width;
            }
        }
        else
        {
            Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overflow = (int)(required.Height - offset);
                if (overflow > 0)
                {
                    // On the vertical axis, FitToPage moves the top down, whereas on the
                    // horizontal axis it cuts the width from the right.
                    if (layout.FitToPage())
                    {
                        bounds.Y += overflow;
                        bounds.Height -= overflow;
                    }
                    else
                    {
                        bounds.Height -= overflow;
                    }
                }
                offset = bounds.Height * offset / original.Height;
            }
        }
    }
}
