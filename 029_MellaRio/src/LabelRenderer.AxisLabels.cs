/*
 * Draws a horizontal logarithmic-type axis: its base line, its tick labels, a guide at each
 * labelled value, its tick marks and a separate caption-like renderer placed beside the bounds.
 * DrawAxisLabels positions that renderer from the axis index and side, then walks the axis values
 * forward or backward depending on FitToPage. For each value it keeps, it maps the value to an x
 * position, formats and colours the label, and draws a guide. It finishes by calling
 * DrawGridLines, which spaces tick marks evenly across the same span, and then renders the
 * positioned renderer.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer
{
    internal static void DrawAxisLabels(Canvas canvas, LogarithmicAxis axis, bool isOpposite, float baseline, Rectangle bounds, ChartSeries2 series)
    {
        // Nothing is drawn when HasPositiveSize reports true for the bounds.
        if (RenderHelpers.HasPositiveSize(bounds))
            return;

        PatternKind2 lastToken = series.LastToken();
        PagePreview preview = axis.Owner2();
        ItemTextFormat textFormat = axis.Painter();
        LayoutNode firstPoint = series.Points().GetSample(0);
        string numberFormat = firstPoint.GetSubtitleText();
        bool isEnabled = firstPoint.GetIsEnabled();
        bool useSourceFormat = false;
        // Labels use the first sample's subtitle format and enabled flag only when the axis text
        // format is automatic; otherwise FormatAxisValue is used.
        if (textFormat.IsAutoText && firstPoint != null)
            useSourceFormat = true;

        axis.MajorAxis().DrawLine((float)bounds.X, baseline, (float)bounds.Right, baseline);
        CellRenderer renderer = axis.Cursor();
        float top = 0f;
        // The padding is twice the axis column count and sits between the axis line and the label
        // row; it is also taken off the label height.
        float padding = 2 * axis.ColumnCount();
        float halfWidth = axis.leftMargin / 2f;

        // Index 1 puts labels below the bounds, index 2 above them, and index 3 against the
        // baseline on the side chosen by isOpposite. For any other index, top stays 0 and the
        // renderer's Y is left unchanged. When the renderer sits above the axis, its own pixel
        // height is taken off so that it ends at the top.
        if (axis.index == 1)
        {
            top = bounds.Bottom;
            top += padding;
            renderer.SheetContext.Bounds.Y = (int)(top + axis.topMargin);
        }
        else if (axis.index == 2)
        {
            top = bounds.Y - axis.topMargin;
            renderer.SheetContext.Bounds.Y = (int)top - renderer.SheetContext.GetPixelHeight();
        }
        else if (axis.index == 3)
        {
            if (!isOpposite)
            {
                top = baseline;
                top += padding;
                renderer.SheetContext.Bounds.Y = (int)(top + axis.topMargin);
            }
            else
            {
                top = baseline - axis.topMargin;
                renderer.SheetContext.Bounds.Y = (int)top - renderer.SheetContext.GetPixelHeight();
            }
        }
        // The renderer is right-aligned to the bounds whichever vertical placement was chosen.
        renderer.SheetContext.Bounds.X = bounds.Right - renderer.SheetContext.Bounds.Width;

        // With FitToPage the values are visited from last to first and mapped in reverse, so the
        // largest value lands at the left edge.
        if (axis.FitToPage())
        {
            for (int index = axis.values.Count - 1; index >= 0; index--)
            {
                double value = (double)axis.values[index];
                bool draw;
                // Values from index 2 onward are checked against their predecessor. Index 0 and 1
                // are checked against their successor, unless they are the last value, which is
                // always drawn. A value is kept only when the gap, after rounding to the larger
                // digit count of the pair, equals TopMargin() rounded the same way.
                if (index - 1 > 0)
                {
                    double previous = (double)axis.values[index - 1];
                    int digits = RenderHelpers.MaxDigitCount(new double[] { value, previous });
                    draw = Math.Abs(RenderHelpers.SubtractWithPrecision(value, previous)) == RenderHelpers.RoundToDigits(axis.TopMargin(), digits);
                }
                else if (index + 1 >= axis.values.Count)
                {
                    draw = true;
                }
                else
                {
                    double next = (double)axis.values[index + 1];
                    int digits = RenderHelpers.MaxDigitCount(new double[] { value, next });
                    draw = Math.Abs(RenderHelpers.SubtractWithPrecision(value, next)) == RenderHelpers.RoundToDigits(axis.TopMargin(), digits);
                }
                if (!draw)
                    continue;

                // Reversed mapping: with LeftMargin() 100, BottomMargin() 0, width 200 and value
                // 25, the position is X + (100 - 25) / 100 * 200 = X + 150.
                float position = (float)(bounds.X + (axis.LeftMargin() - value) / (axis.LeftMargin() - axis.BottomMargin()) * bounds.Width);
                // Index 0 draws no labels, but the guide below is still drawn for each kept value.
                if (axis.index != 0)
                {
                    if (ArrayConstantReader.IsOperatorToken(lastToken))
                    {
                        // For an operator-type last token, the value is divided by 100 and the
                        // number format is replaced with the string that DecodeString returns. The
                        // replacement persists for later iterations.
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9);
                    }
                    string text;
                    Color color = textFormat.ForeColor();
                    // The value is scaled by ten to the renderer's Status taken as an integer, so
                    // a Status of 3 multiplies it by 1000.
                    value *= Math.Pow(10d, (int)axis.Cursor().Status);
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(preview.RendererHost(), value, numberFormat, isEnabled);
                        color = CellTextRenderer.PickHighlightColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatAxisValue(axis, value);
                        color = CellTextRenderer.PickHighlightColor(value, textFormat.Caption(), color);
                    }
                    // The label box is centred on the tick position, is leftMargin wide, and its
                    // height is topMargin minus the padding.
                    RectangleF labelBounds = new RectangleF(position - halfWidth, top, axis.leftMargin, axis.topMargin - padding);
                    DrawRotatedText(canvas, Rectangle.Round(labelBounds), text, textFormat.Depth(), textFormat.Font(), color, PatternKind.Center, PatternKind.Center);
                }
                DrawGuide(canvas, axis, isOpposite, position, baseline, bounds);
            }
        }
        else
        {
            // Without FitToPage, values run first to last and map left to right. With
            // BottomMargin() 0, LeftMargin() 100 and width 200, a value of 25 lands at X + 50. The
            // selection and labelling match the reversed loop above.
            for (int index = 0; index < axis.values.Count; index++)
            {
                double value = (double)axis.values[index];
                bool draw;
                if (index - 1 > 0)
                {
                    double previous = (double)axis.values[index - 1];
                    int digits = RenderHelpers.MaxDigitCount(new double[] { value, previous });
                    draw = Math.Abs(RenderHelpers.SubtractWithPrecision(value, previous)) == RenderHelpers.RoundToDigits(axis.TopMargin(), digits);
                }
                else if (index + 1 >= axis.values.Count)
                {
                    draw = true;
                }
                else
                {
                    double next = (double)axis.values[index + 1];
                    int digits = RenderHelpers.MaxDigitCount(new double[] { value, next });
                    draw = Math.Abs(RenderHelpers.SubtractWithPrecision(value, next)) == RenderHelpers.RoundToDigits(axis.TopMargin(), digits);
                }
                if (!draw)
                    continue;

                float position = (float)(bounds.X + (value - axis.BottomMargin()) / (axis.LeftMargin() - axis.BottomMargin()) * bounds.Width);
                if (axis.index != 0)
                {
                    if (ArrayConstantReader.IsOperatorToken(lastToken))
                    {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 9);
                    }
                    string text;
                    Color color = textFormat.ForeColor();
                    value *= Math.Pow(10d, (int)axis.Cursor().Status);
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(preview.RendererHost(), value, numberFormat, isEnabled);
                        color = CellTextRenderer.PickHighlightColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatAxisValue(axis, value);
                        color = CellTextRenderer.PickHighlightColor(value, textFormat.Caption(), color);
                    }
                    RectangleF labelBounds = new RectangleF(position - halfWidth, top, axis.leftMargin, axis.topMargin - padding);
                    DrawRotatedText(canvas, Rectangle.Round(labelBounds), text, textFormat.Depth(), textFormat.Font(), color, PatternKind.Center, PatternKind.Center);
                }
                DrawGuide(canvas, axis, isOpposite, position, baseline, bounds);
            }
        }

        DrawGridLines(canvas, axis, isOpposite, baseline, (float)bounds.X, (float)bounds.Right, bounds);
        // The renderer is drawn last, after the labels, guides and tick marks, using the bounds
        // set before the loops.
        renderer.Render();
    }

    private static void DrawGridLines(Canvas canvas, LogarithmicAxis axis, bool isOpposite, float baseline, float start, float end, Rectangle bounds)
    {
        // No tick marks are drawn when the axis tick setting is None.
        if (axis.PrintRange() == PaneKind.None)
            return;

        LogarithmicAxis crossAxis = ResolveCellStyle(axis);
        bool drawAbove = false;
        bool drawBelow = false;
        PaneKind tickKind = axis.PrintRange();
        // Cross draws on both sides. Inside defaults to above, or below on the opposite side.
        // Outside is the mirror of that. A highlighted cross axis from ResolveCellStyle swaps the
        // side again for Inside and Outside.
        switch (tickKind)
        {
            case PaneKind.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case PaneKind.Inside:
                drawAbove = true;
                if (isOpposite)
                {
                    drawAbove = false;
                    drawBelow = true;
                }
                if (crossAxis.isHighlighted)
                {
                    if (isOpposite)
                    {
                        drawAbove = true;
                        drawBelow = false;
                    }
                    else
                    {
                        drawAbove = false;
                        drawBelow = true;
                    }
                }
                break;
            case PaneKind.Outside:
                drawBelow = true;
                if (isOpposite)
                {
                    drawBelow = false;
                    drawAbove = true;
                }
                if (crossAxis.isHighlighted)
                {
                    if (isOpposite)
                    {
                        drawAbove = false;
                        drawBelow = true;
                    }
                    else
                    {
                        drawAbove = true;
                        drawBelow = false;
                    }
                }
                break;
        }

        // The step is RightMargin() as a share of the value range, scaled to pixels. With
        // RightMargin() 25, a range of 100 and a span of 200, the step is 50, so marks fall at 0,
        // 50, 100, 150 and 200 from start.
        float step = (float)(axis.RightMargin() / (axis.LeftMargin() - axis.BottomMargin()) * (end - start));
        float startPosition;
        if (!axis.FitToPage())
        {
            startPosition = start;
        }
        else
        {
            // With FitToPage the marks start at the right end and step leftwards, matching the
            // reversed label mapping.
            startPosition = end;
            step = -step;
        }

        float position = startPosition;
        // The first mark is always drawn. The loop stops when the step is zero or when the
        // position leaves the start..end span.
        do
        {
            if (drawAbove)
                axis.MajorAxis().DrawLine(position, baseline, position, baseline - axis.RowCount());
            if (drawBelow)
                axis.MajorAxis().DrawLine(position, baseline, position, baseline + axis.RowCount());
            position += step;
        }
        while (step != 0f && start <= position && position <= end);
    }
}
