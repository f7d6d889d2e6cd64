/*
 * Draws a horizontal value axis across a plot rectangle: the axis line first, then each tick value
 * in ascending or reversed order, then the minor ticks. Before the tick loop, DrawDataLabels sets
 * the shared layout item's bounds, and it calls layout.Complete() once all drawing is done. Each
 * accepted tick value is mapped to an x position and can get a formatted, rotated label and a
 * major tick from DrawTickMark. DrawTickLabels then walks the minor unit from one end of the same
 * span to draw the minor tick marks.
 */
using System;
using System.Drawing;

internal partial struct AxisGridPainter
{
    /// <summary>
    /// Draws the axis line, the value labels and the tick marks of a horizontal value axis.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="m_axis">The axis.</param>
    /// <param name="isXAxis">if set to <c>true</c> the labels are placed above the axis line.</param>
    /// <param name="axisY">The vertical position of the axis line.</param>
    /// <param name="drawRect">The plot area.</param>
    /// <param name="data">The data.</param>
    internal static void DrawDataLabels(Canvas context, AxisScale3 m_axis, bool isXAxis, float axisY, Rectangle drawRect, DataSeries2 data)
    {
        // An empty plot area draws nothing, and the layout item is left untouched.
        if (GeometryHelper2.IsEmpty(drawRect))
        {
            return;
        }

        TokenKind5 valueKind = data.GetValueKind();
        PageRenderer2 renderer = m_axis.GetRenderer();
        LabelStyle labelStyle = m_axis.GetLabelStyle();
        DataPoint firstPoint = data.GetPoints().GetItem(0);
        string numberFormat = firstPoint.GetNumberFormat();
        bool formatOption = firstPoint.IsFormatLinked();
        // When set, labels use the first point's number format and link option; otherwise they use
        // the axis label style.
        bool useSourceFormat = false;
        if (labelStyle.IsLinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        // The axis line spans the full plot width at axisY.
        m_axis.GetLinePainter().DrawLine((float)drawRect.X, axisY, (float)drawRect.Right, axisY);
        ItemLayout layout = m_axis.GetLayout();
        float top = 0f;
        // The vertical gap is twice the axis label gap; it pushes labels away from the line and is
        // taken off each label's height.
        float gap = 2 * m_axis.GetLabelGap();
        float halfWidth = m_axis.LabelWidth / 2f;

        // LabelPosition 1 puts labels below the plot area and 2 above it. With 3 they sit next to
        // the axis line: above it when isXAxis is true, below it otherwise. With 0 no label row is
        // placed and the loops draw no labels.
        if (m_axis.LabelPosition == 1)
        {
            top = drawRect.Bottom;
            top += gap;
            layout.GetItem().Bounds.Y = (int)(top + m_axis.LabelHeight);
        }
        else if (m_axis.LabelPosition == 2)
        {
            top = drawRect.Y - m_axis.LabelHeight;
            layout.GetItem().Bounds.Y = (int)top - layout.GetItem().GetHeight();
        }
        else if (m_axis.LabelPosition == 3)
        {
            if (isXAxis)
            {
                top = axisY - m_axis.LabelHeight;
                layout.GetItem().Bounds.Y = (int)top - layout.GetItem().GetHeight();
            }
            else
            {
                top = axisY;
                top += gap;
                layout.GetItem().Bounds.Y = (int)(top + m_axis.LabelHeight);
            }
        }
        // The layout item is right-aligned to the plot area.
        layout.GetItem().Bounds.X = drawRect.Right - layout.GetItem().Bounds.Width;

        if (m_axis.IsReversed())
        {
            // Reversed axes visit the ticks from last to first, so labels and ticks are drawn
            // right to left.
            for (int index = m_axis.TickValues.Count - 1; index >= 0; index--)
            {
                double value = (double)m_axis.TickValues[index];
                // For index 2 and up, the gap to the previous value is checked; for indexes 0 and
                // 1, the gap to the next one is checked. A tick is skipped when the absolute gap
                // differs from the major unit rounded to the two values' decimal places.
                if (index - 1 > 0)
                {
                    double previous = (double)m_axis.TickValues[index - 1];
                    int digits = GeometryHelper2.GetDecimalPlaces(new double[] { value, previous });
                    if (Math.Abs(GeometryHelper2.Difference(value, previous)) != GeometryHelper2.Round(m_axis.GetMajorUnit(), digits))
                    {
                        continue;
                    }
                }
                else if (index + 1 < m_axis.TickValues.Count)
                {
                    double next = (double)m_axis.TickValues[index + 1];
                    int digits = GeometryHelper2.GetDecimalPlaces(new double[] { value, next });
                    if (Math.Abs(GeometryHelper2.Difference(value, next)) != GeometryHelper2.Round(m_axis.GetMajorUnit(), digits))
                    {
                        continue;
                    }
                }

                // Reversed mapping measures from the maximum. With minimum 0, maximum 100, X 10
                // and width 200, the value 25 lands at 10 + 0.75 * 200 = 160.
                float labelX = (float)(drawRect.X + (m_axis.GetMaximum() - value) / (m_axis.GetMaximum() - m_axis.GetMinimum()) * drawRect.Width);
                if (m_axis.LabelPosition != 0)
                {
                    if (LayoutSolver.IsControlKey(valueKind))
                    {
                        // When the value kind passes LayoutSolver.IsControlKey, the value is
                        // divided by 100 and the format string is replaced. numberFormat is
                        // declared outside the loop, so the replacement also holds for every later
                        // tick.
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                    }
                    string text = "";
                    Color textColor = labelStyle.GetColor();
                    // The value is scaled by ten to the layout exponent: with exponent 3, a tick
                    // value of 2.5 is formatted as 2500.
                    value *= Math.Pow(10d, (int)m_axis.GetLayout().GetExponent());
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(renderer.PrintOptions(), value, numberFormat, formatOption);
                        // The colour is chosen from the scaled value and whichever format string
                        // produced the text.
                        textColor = CellTextRenderer.ChooseTextColor(value, numberFormat, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(m_axis, value);
                        textColor = CellTextRenderer.ChooseTextColor(value, labelStyle.GetNumberFormat(), textColor);
                    }
                    // The label box is centred on labelX, with the axis label width and its height
                    // less the gap.
                    RectangleF labelRect = new RectangleF(labelX - halfWidth, top, m_axis.LabelWidth, m_axis.LabelHeight - gap);
                    DrawRotatedText(context, Rectangle.Round(labelRect), text, labelStyle.GetRotation(), labelStyle.GetFont(), textColor, Alignment4.Center, Alignment4.Center);
                }
                // The major tick is drawn even when LabelPosition is 0 and no label is drawn.
                DrawTickMark(context, m_axis, isXAxis, labelX, axisY, drawRect);
            }
        }
        else
        {
            for (int index = 0; index < m_axis.TickValues.Count; index++)
            {
                double value = (double)m_axis.TickValues[index];
                if (index - 1 > 0)
                {
                    double previous = (double)m_axis.TickValues[index - 1];
                    int digits = GeometryHelper2.GetDecimalPlaces(new double[] { value, previous });
                    if (Math.Abs(GeometryHelper2.Difference(value, previous)) != GeometryHelper2.Round(m_axis.GetMajorUnit(), digits))
                    {
                        continue;
                    }
                }
                else if (index + 1 < m_axis.TickValues.Count)
                {
                    double next = (double)m_axis.TickValues[index + 1];
                    int digits = GeometryHelper2.GetDecimalPlaces(new double[] { value, next });
                    if (Math.Abs(GeometryHelper2.Difference(value, next)) != GeometryHelper2.Round(m_axis.GetMajorUnit(), digits))
                    {
                        continue;
                    }
                }

                // Forward mapping: with minimum 0, maximum 100, X 10 and width 200, the value 25
                // lands at 10 + 0.25 * 200 = 60.
                float labelX = (float)(drawRect.X + (value - m_axis.GetMinimum()) / (m_axis.GetMaximum() - m_axis.GetMinimum()) * drawRect.Width);
                if (m_axis.LabelPosition != 0)
                {
                    if (LayoutSolver.IsControlKey(valueKind))
                    {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
                    }
                    string text = "";
                    Color textColor = labelStyle.GetColor();
                    value *= Math.Pow(10d, (int)m_axis.GetLayout().GetExponent());
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(renderer.PrintOptions(), value, numberFormat, formatOption);
                        textColor = CellTextRenderer.ChooseTextColor(value, numberFormat, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(m_axis, value);
                        textColor = CellTextRenderer.ChooseTextColor(value, labelStyle.GetNumberFormat(), textColor);
                    }
                    RectangleF labelRect = new RectangleF(labelX - halfWidth, top, m_axis.LabelWidth, m_axis.LabelHeight - gap);
                    DrawRotatedText(context, Rectangle.Round(labelRect), text, labelStyle.GetRotation(), labelStyle.GetFont(), textColor, Alignment4.Center, Alignment4.Center);
                }
                DrawTickMark(context, m_axis, isXAxis, labelX, axisY, drawRect);
            }
        }

        // Minor ticks are drawn over the same horizontal span as the axis line.
        DrawTickLabels(context, m_axis, isXAxis, axisY, (float)drawRect.X, (float)drawRect.Right, drawRect);
        // The layout item's bounds are finalised only after all labels and ticks are drawn.
        layout.Complete();
    }

    /// <summary>
    /// Draws the minor tick marks between the given horizontal bounds.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="m_axis">The axis.</param>
    /// <param name="isXAxis">if set to <c>true</c> the inside and outside directions are swapped.</param>
    /// <param name="axisY">The vertical position of the axis line.</param>
    /// <param name="left">The left bound.</param>
    /// <param name="right">The right bound.</param>
    /// <param name="drawRect">The plot area.</param>
    private static void DrawTickLabels(Canvas context, AxisScale3 m_axis, bool isXAxis, float axisY, float left, float right, Rectangle drawRect)
    {
        // With no minor tick mark style, nothing is drawn.
        if (m_axis.GetMinorTickMark() == Direction.None)
        {
            return;
        }

        // The axis returned by ResolveCellStyle decides, through CrossesAtMaximum, whether the
        // Inside and Outside directions are swapped again.
        AxisScale3 crossAxis = ResolveCellStyle(m_axis);
        bool drawUp = false;
        bool drawDown = false;
        // "Up" draws toward smaller y (axisY minus the tick length) and "down" toward larger y.
        // Inside on a non-X axis draws up and Outside draws down; isXAxis swaps these, and
        // CrossesAtMaximum swaps the result back. Any other style leaves both flags false, so the
        // loop below runs without drawing.
        switch (m_axis.GetMinorTickMark())
        {
            case Direction.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case Direction.Inside:
                drawUp = true;
                if (isXAxis)
                {
                    drawUp = false;
                    drawDown = true;
                }
                if (crossAxis.CrossesAtMaximum)
                {
                    if (isXAxis)
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                    else
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                }
                break;
            case Direction.Outside:
                drawDown = true;
                if (isXAxis)
                {
                    drawDown = false;
                    drawUp = true;
                }
                if (crossAxis.CrossesAtMaximum)
                {
                    if (isXAxis)
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                    else
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                }
                break;
        }

        // The pixel step is the minor unit's share of the value range applied to the span width:
        // minor unit 5, range 100 and width 200 give a step of 10.
        float step = (float)(m_axis.GetMinorUnit() / (m_axis.GetMaximum() - m_axis.GetMinimum()) * (right - left));
        float start;
        if (m_axis.IsReversed())
        {
            // A reversed axis starts at the right edge and walks left with a negative step.
            start = right;
            step = -step;
        }
        else
        {
            start = left;
        }

        float position = start;
        // The do-while draws the starting tick before any test is made, so a zero step draws
        // exactly one tick and then stops.
        do
        {
            if (drawUp)
            {
                m_axis.GetLinePainter().DrawLine(position, axisY, position, axisY - m_axis.GetTickLength());
            }
            if (drawDown)
            {
                m_axis.GetLinePainter().DrawLine(position, axisY, position, axisY + m_axis.GetTickLength());
            }
            position += step;
        }
        while (step != 0f && left <= position && position <= right);
    }
}
