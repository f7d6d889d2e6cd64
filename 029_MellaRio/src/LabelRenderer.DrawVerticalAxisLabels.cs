/*
 * Draws a chart axis line with its value labels, tick decorations and grid lines, in a vertical
 * form and a horizontal form, for a LogarithmicAxis. Both methods read axis.index to place labels
 * (1, 2 or 3; with 0, no labels are drawn) and FitToPage to choose which end of the axis values
 * start from. Each label's text and colour come from CellTextRenderer, using either a per-item or
 * per-series number format or the axis's own formatting. The vertical form places values in evenly
 * sized unit slots counted by GetUnitDifference and then walks a second, finer interval for extra
 * lines. The horizontal form maps values linearly across the width, moves the cursor renderer's
 * SheetContext bounds beside the labels, and renders it last.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer {
    /// <summary>
    /// Labels sit in a box axis.leftMargin wide and axis.topMargin tall, spaced from the axis by
    /// the format's point size. Index 1 places them left of the plot, index 2 to its right, and
    /// index 3 beside the line at position, on the right only when isSecondary.
    /// </summary>
    private static void DrawVerticalAxisLabels(Canvas canvas, LogarithmicAxis axis, bool isSecondary, float position, System.Drawing.Rectangle bounds) {
        ArrayList values = axis.values;
        PagePreview preview = axis.Owner2();
        axis.MajorAxis().DrawLine(position, (float)bounds.Y, position, (float)bounds.Bottom);
        float labelX = 0f;
        float spacing = axis.Painter().GetPointSize();
        PatternKind alignment = PatternKind.Far;

        if (axis.index == 1) {
            labelX = bounds.X - axis.leftMargin - spacing;
        } else if (axis.index == 2) {
            labelX = bounds.Right + spacing;
            alignment = PatternKind.Near;
        } else if (axis.index == 3) {
            if (isSecondary) {
                labelX = position + spacing;
                alignment = PatternKind.Near;
            } else {
                labelX = position - spacing - axis.leftMargin;
            }
        }

        ItemTextFormat format = axis.Painter();
        ArrayList items;
        ArrayList[] groups;
        // A nonzero Mode2 takes items and buckets from the host's secondary lists; zero takes the
        // primary lists. The i-th item later supplies the format for the i-th label.
        if (axis.Mode2() != 0) {
            items = preview.PageListHost().SecondaryList;
            groups = preview.PageListHost().SecondaryBuckets;
        } else {
            items = preview.PageListHost().PrimaryList;
            groups = preview.PageListHost().PrimaryBuckets;
        }

        bool useItemFormat = false;
        if (format.IsAutoText && items.Count > 0) {
            useItemFormat = true;
        }
        if (groups != null && groups.Length > 0 && items.Count > 0) {
            useItemFormat = true;
        }

        // Between-category or printing layouts get one extra slot, so each value can be centred in
        // its own slot. Otherwise the count is raised to at least 1 so the division below never
        // divides by zero. Example: height 200 with a unit difference of 4 gives 5 slots of 40
        // when between categories, or 4 slots of 50 otherwise.
        int intervalCount;
        int start = (int)axis.LeftMargin();
        int end = (int)axis.BottomMargin();
        ValueRange range = axis.Kind();
        if (preview.HorizontalBar().IsBetweenCategories() || preview.IsPrinting()) {
            intervalCount = GetUnitDifference(range, start, end, axis.Owner2().IsDirty()) + 1;
        } else {
            intervalCount = GetUnitDifference(range, start, end, axis.Owner2().IsDirty());
            if (intervalCount == 0) {
                intervalCount = 1;
            }
        }

        double step = (double)bounds.Height / (double)intervalCount;
        float span = 0f;
        float labelY = 0f;
        float tickPosition;
        // With FitToPage, ticks advance downward from the top; otherwise they advance upward from
        // the bottom.
        if (axis.FitToPage()) {
            tickPosition = bounds.Y;
        } else {
            tickPosition = bounds.Y + bounds.Height;
        }

        for (int i = 0; i < values.Count; i++) {
            int value = Convert.ToInt32(axis.values[i]);
            // offsetCount is the number of units between the value and the axis origin
            // (BottomMargin). span is the number of units from the value to the next value
            // produced by AddInterval, scaled by step.
            int offsetCount = GetUnitDifference(range, value, end, axis.Owner2().IsDirty());
            float offset = (float)(step * offsetCount);
            int next = AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), value, axis.Owner2().IsDirty());
            span = (float)(step * GetUnitDifference(range, next, value, axis.Owner2().IsDirty()));
            // Adds half a slot so the label sits in the middle of its category rather than on its
            // boundary.
            if (axis.IsBetweenCategories() || preview.IsPrinting()) {
                offset += (float)(step / 2d);
            }
            if (axis.FitToPage()) {
                tickPosition += span;
                labelY = bounds.Y + offset;
            } else {
                tickPosition -= span;
                labelY = bounds.Y + bounds.Height - offset;
            }
            // Moves labelY up by half the label height so the box is centred on the value's
            // position.
            labelY -= axis.topMargin / 2f;

            // Only every Copies-th value gets a label. Items past the end of the item list format
            // with an empty string and an unlinked flag.
            if (axis.index != 0 && i % axis.Copies() == 0) {
                string text = "";
                Color color = format.ForeColor();
                if (useItemFormat) {
                    string itemFormat = i < items.Count ? ((ModelNode)items[i]).GetName() : "";
                    bool linked = i < items.Count ? ((ModelNode)items[i]).HasValue() : false;
                    text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[i], itemFormat, linked);
                    color = CellTextRenderer.PickHighlightColor(axis.values[i], itemFormat, color);
                } else {
                    text = FormatAxisValue(axis, axis.values[i]);
                    color = CellTextRenderer.PickHighlightColor(axis.values[i], format.Caption(), color);
                }
                RectangleF labelBounds = new RectangleF(labelX, labelY, axis.leftMargin, axis.topMargin);
                DrawRotatedText(canvas, Rectangle.Round(labelBounds), text, format.Depth(), format.Font(), color, alignment, PatternKind.Center);
            }

            // Decorations are drawn on every FirstPageNumber-th value, and only when the running
            // tick position is still inside the plot.
            if (i % axis.FirstPageNumber() == 0 && tickPosition >= bounds.Y && tickPosition <= bounds.Y + bounds.Height) {
                DrawDecoration(canvas, axis, isSecondary, position, tickPosition);
            }
        }

        float linePosition;
        if (axis.FitToPage()) {
            linePosition = bounds.Y;
        } else {
            linePosition = bounds.Y + bounds.Height;
        }
        // Walks outward from the origin in steps built from PaperSource and RightMargin, drawing a
        // line at each step. limit tracks the next position produced by the PaperSize and
        // TopMargin interval. A step landing exactly on limit is not drawn and moves limit on. A
        // step past limit only moves limit on.
        int previous = end;
        int limit = AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), end, axis.Owner2().IsDirty());
        do {
            bool draw = true;
            int current = AddInterval(axis.Kind(), axis.PaperSource(), (int)axis.RightMargin(), previous, axis.Owner2().IsDirty());
            if (current == limit) {
                draw = false;
                limit = AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), limit, axis.Owner2().IsDirty());
            }
            if (current >= limit) {
                limit = AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), limit, axis.Owner2().IsDirty());
            }
            // The line position accumulates in the same direction as the ticks above, using the
            // same step per unit.
            float distance = (float)(step * GetUnitDifference(range, current, previous, axis.Owner2().IsDirty()));
            if (axis.FitToPage()) {
                linePosition += distance;
            } else {
                linePosition -= distance;
            }
            if (draw && linePosition >= bounds.Y && linePosition <= bounds.Y + bounds.Height) {
                DrawNodes(canvas, axis, isSecondary, position, linePosition, bounds);
            }
            // A step that does not change the value would repeat forever, so the loop stops there.
            // Otherwise it stops once the line leaves the plot. Because this is a do-while loop,
            // the first step is always evaluated.
            if (current == previous) {
                break;
            }
            previous = current;
        } while (linePosition >= bounds.Y && linePosition <= bounds.Y + bounds.Height);
    }

    /// <summary>
    /// Returns without drawing when RenderHelpers.HasPositiveSize reports true for bounds.
    /// Otherwise it draws a horizontal axis line at y = position, then the labels and guides, the
    /// grid lines, and finally the cursor renderer.
    /// </summary>
    internal static void DrawHorizontalAxisLabels(Canvas canvas, LogarithmicAxis axis, bool isSecondary, float position, System.Drawing.Rectangle bounds, ChartSeries2 series) {
        if (RenderHelpers.HasPositiveSize(bounds)) {
            return;
        }

        axis.MajorAxis().DrawLine((float)bounds.X, position, (float)bounds.Right, position);
        PagePreview preview = axis.Owner2();
        CellRenderer renderer = axis.Cursor();
        float labelY = 0f;
        float spacing = axis.Painter().GetPointSize();

        // The renderer's box is placed just below the labels when they are under the axis (index
        // 1, or index 3 when not secondary). It is placed just above them, using its own height,
        // when they are over the axis. Its right edge is then aligned with the plot's right edge.
        if (axis.index == 1) {
            labelY = bounds.Bottom + spacing;
            renderer.SheetContext.Bounds.Y = (int)(labelY + axis.topMargin);
        } else if (axis.index == 2) {
            labelY = bounds.Y - spacing - axis.topMargin;
            renderer.SheetContext.Bounds.Y = (int)labelY - renderer.SheetContext.Bounds.Height;
        } else if (axis.index == 3) {
            if (isSecondary) {
                labelY = position - spacing - axis.topMargin;
                renderer.SheetContext.Bounds.Y = (int)labelY - renderer.SheetContext.Bounds.Height;
            } else {
                labelY = position + spacing;
                renderer.SheetContext.Bounds.Y = (int)(labelY + axis.topMargin);
            }
        }

        renderer.SheetContext.Bounds.X = bounds.Right - renderer.SheetContext.Bounds.Width;
        ItemTextFormat format = axis.Painter();
        // The first sample of the series supplies the number format and linked flag for every
        // label when the axis uses auto text.
        LayoutNode firstPoint = series.Points().GetSample(0);
        string numberFormat = firstPoint.GetTitleText();
        bool linked = firstPoint.GetIsVisible();
        bool useSeriesFormat = false;
        if (format.IsAutoText && firstPoint != null) {
            useSeriesFormat = true;
        }

        ArrayList values = axis.values;
        // When the axis is auto-scaled, the bounds and the interval are converted with ToLog so
        // they match the stored values. The values are converted back with FromLog for display.
        double maximum = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
        double minimum = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
        double interval = axis.IsAutoScaled() ? axis.ToLog(axis.TopMargin()) : axis.TopMargin();

        if (axis.FitToPage()) {
            for (int i = values.Count - 1; i >= 0; i--) {
                double value = Convert.ToDouble(values[i]);
                double displayValue = axis.IsAutoScaled() ? axis.FromLog(value) : value;
                bool aligned;
                // A value is kept only if its precision-adjusted distance to a neighbour equals
                // the interval exactly. The neighbour is the previous value from index 2 on,
                // otherwise the next value. A lone value is always kept. Skipped values get
                // neither a label nor a guide.
                if (i - 1 > 0) {
                    aligned = Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[i - 1]))) == interval;
                } else if (i + 1 < values.Count) {
                    aligned = Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[i + 1]))) == interval;
                } else {
                    aligned = true;
                }
                if (!aligned) {
                    continue;
                }

                // Reversed mapping: the maximum sits at the left edge. Example: max 100, min 0,
                // width 400 and value 25 give X + 300.
                float labelX = (float)(bounds.X + (maximum - value) / (maximum - minimum) * bounds.Width);
                if (axis.index != 0) {
                    string text = "";
                    Color color = format.ForeColor();
                    // Values that are not auto-scaled are multiplied by a power of ten taken from
                    // the cursor's Status. Example: Status 3 turns 2.5 into 2500.
                    if (!axis.IsAutoScaled()) {
                        displayValue = displayValue * Math.Pow(10d, (int)axis.Cursor().Status);
                    }
                    if (useSeriesFormat) {
                        text = CellTextRenderer.FormatValue(preview.RendererHost(), displayValue, numberFormat, linked);
                        color = CellTextRenderer.PickHighlightColor(displayValue, numberFormat, color);
                    } else {
                        text = FormatAxisValue(axis, displayValue);
                        color = CellTextRenderer.PickHighlightColor(displayValue, format.Caption(), color);
                    }
                    // The label box is centred horizontally on labelX.
                    RectangleF labelBounds = new RectangleF(labelX - axis.leftMargin / 2f, labelY, axis.leftMargin, axis.topMargin);
                    DrawRotatedText(canvas, Rectangle.Round(labelBounds), text, format.Depth(), format.Font(), color, PatternKind.Center, PatternKind.Center);
                }
                DrawGuide(canvas, axis, isSecondary, labelX, position, bounds);
            }
        } else {
            for (int i = 0; i < values.Count; i++) {
                double value = Convert.ToDouble(values[i]);
                double displayValue = axis.IsAutoScaled() ? axis.FromLog(value) : value;
                bool aligned;
                if (i - 1 > 0) {
                    aligned = Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[i - 1]))) == interval;
                } else if (i + 1 < values.Count) {
                    aligned = Math.Abs(RenderHelpers.SubtractWithPrecision(value, Convert.ToDouble(values[i + 1]))) == interval;
                } else {
                    aligned = true;
                }
                if (!aligned) {
                    continue;
                }

                // Forward mapping: the minimum sits at the left edge. Example: max 100, min 0,
                // width 400 and value 25 give X + 100.
                float labelX = (float)(bounds.X + (value - minimum) / (maximum - minimum) * bounds.Width);
                if (axis.index != 0) {
                    string text = "";
                    Color color = format.ForeColor();
                    if (!axis.IsAutoScaled()) {
                        displayValue = displayValue * Math.Pow(10d, (int)axis.Cursor().Status);
                    }
                    if (useSeriesFormat) {
                        text = CellTextRenderer.FormatValue(preview.RendererHost(), displayValue, numberFormat, linked);
                        color = CellTextRenderer.PickHighlightColor(displayValue, numberFormat, color);
                    } else {
                        text = FormatAxisValue(axis, displayValue);
                        color = CellTextRenderer.PickHighlightColor(displayValue, format.Caption(), color);
                    }
                    RectangleF labelBounds = new RectangleF(labelX - axis.leftMargin / 2f, labelY, axis.leftMargin, axis.topMargin);
                    DrawRotatedText(canvas, Rectangle.Round(labelBounds), text, format.Depth(), format.Font(), color, PatternKind.Center, PatternKind.Center);
                }
                DrawGuide(canvas, axis, isSecondary, labelX, position, bounds);
            }
        }

        // Grid lines span the full plot width. The renderer, positioned above, is drawn after
        // everything else.
        DrawGridLines(canvas, axis, isSecondary, position, (float)bounds.X, (float)bounds.Right, bounds);
        renderer.Render();
    }
}
#pragma warning restore 1591
