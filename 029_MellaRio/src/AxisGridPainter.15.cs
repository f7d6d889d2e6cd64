/*
 * Draws the labels, major tick marks and minor tick marks of a vertical value axis onto a canvas,
 * reading every setting from the axis and its page. DrawAxisLabels returns at once when the page
 * header is hidden. Otherwise it draws the axis line and walks the tick values, mapping each one
 * to a y pixel, formatting and drawing its label, and drawing its major tick through the
 * four-argument DrawLabelLine. It then hands the whole axis span to the five-argument overload,
 * which steps minor ticks across it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
    internal static void DrawAxisLabels(Canvas context, AxisScale3 axis)
    {
        if (axis.GetPage().HeaderAccess().IsHidden())
        {
            return;
        }

        // Key used only by the format lookup inside the loop.
        int formatKey = 2;
        PageRenderer2 page = axis.GetPage();
        TokenKind5 kind = page.ElementKindValue();
        HsvColorPicker header = page.HeaderStyle();
        PointF origin = LayoutEngine.GetRotatedAnchorPoint(page);
        // The axis line runs from the origin upward by header.GetOpacity(), which the code uses
        // throughout as the axis length in pixels.
        axis.GetLinePainter().DrawLine(origin.X, origin.Y, origin.X, origin.Y - header.GetOpacity());
        LabelStyle style = axis.GetLabelStyle();
        // Only the first point of the first series supplies the source number format; when that
        // point is null the format is empty and source linking is off.
        DataSeries2 series = page.Sheets().GetAt(0);
        DataPoint point = series.Points().GetAt(0);
        string format = point != null ? point.NumberFormat() : "";
        bool sourceLinked = point != null ? point.IsSourceLinked() : false;
        bool useSourceFormat = false;
        // The source format is used only when the label style links to source and a point exists.
        if (style.IsLinkedToSource() && point != null)
        {
            useSourceFormat = true;
        }

        float left = 0f;
        Alignment4 alignment = Alignment4.Right;
        // When origin.X is past the header's hue position, labels are left-aligned, starting one
        // tick length right of the axis. Otherwise they are right-aligned, ending one tick length
        // left of it.
        if (origin.X > page.HeaderStyle().GetHuePosition())
        {
            alignment = Alignment4.Left;
            left = origin.X;
            left += axis.TickLength();
        }
        else
        {
            left = origin.X - axis.LabelWidth;
            left -= axis.TickLength();
        }

        ArrayList values = axis.TickValues;
        // On logarithmic axes the bounds and major unit are converted with ToScaleValue, so they
        // compare directly with the tick values, which are themselves converted back with
        // FromScaleValue for display.
        double maximum = axis.IsLogarithmic() ? axis.ToScaleValue(axis.Maximum()) : axis.Maximum();
        double minimum = axis.IsLogarithmic() ? axis.ToScaleValue(axis.Minimum()) : axis.Minimum();
        double majorUnit = axis.IsLogarithmic() ? axis.ToScaleValue(axis.MajorUnit()) : axis.MajorUnit();
        Color textColor = default(Color);

        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double tick = (double)axis.TickValues[index];
            double value = axis.IsLogarithmic() ? axis.FromScaleValue(tick) : tick;

            // Indexes 0 and 1 test the gap to the next tick, and later indexes test the gap to the
            // previous one. A tick is skipped unless that gap equals the major unit exactly.
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(GeometryHelper2.Difference(tick, Convert.ToDouble(values[index + 1]))) != majorUnit)
                {
                    continue;
                }
            }
            else if (Math.Abs(GeometryHelper2.Difference(tick, Convert.ToDouble(values[index - 1]))) != majorUnit)
            {
                continue;
            }

            // With minimum 0, maximum 100 and axis length 200, tick 25 gives 50. Not reversed,
            // that is origin.Y - 50. Reversed, it is origin.Y - 200 + 50, measured down from the
            // top.
            float position = (float)((tick - minimum) / (maximum - minimum) * page.HeaderStyle().GetOpacity());
            if (axis.IsReversed())
            {
                position = origin.Y - header.GetOpacity() + position;
            }
            else
            {
                position = origin.Y - position;
            }

            // With no label position the label is skipped, but the major tick mark below is still
            // drawn.
            if (axis.TickLabelPosition() != Orientation.None)
            {
                if (LayoutSolver.IsControlKey(kind))
                {
                    // For page kinds passing IsControlKey the value is scaled down by 100 (250
                    // becomes 2.5) and the format string is replaced.
                    value /= 100d;
                    format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", formatKey);
                }

                if (!axis.IsLogarithmic())
                {
                    // Applies the display unit as a power of ten: exponent -3 turns 5000 into 5.
                    // Logarithmic axes skip this step.
                    value = value * Math.Pow(10d, (int)axis.DisplayUnit().Exponent());
                }

                textColor = style.TextColor();
                string text;
                // The text and its color come from the source number format on one path, and from
                // the axis's own formatting and the style's number format on the other.
                if (useSourceFormat)
                {
                    text = CellTextRenderer.FormatValue(page.PrintOptions(), value, format, sourceLinked);
                    textColor = CellTextRenderer.ChooseTextColor(value, format, textColor);
                }
                else
                {
                    text = FormatCellValue(axis, value);
                    textColor = CellTextRenderer.ChooseTextColor(value, style.NumberFormat(), textColor);
                }

                // The label box is centered vertically on the tick position.
                RectangleF bounds = new RectangleF(left, position - axis.LabelHeight / 2f, axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(bounds), text, style.Rotation(), style.Font(), textColor, alignment, Alignment4.Center);
            }

            DrawLabelLine(context, axis, origin.X, position);
        }

        // Minor ticks cover the full axis span, from the top of the axis line down to origin.Y.
        DrawLabelLine(context, axis, origin.X, origin.Y - header.GetOpacity(), origin.Y);
    }

    /// <summary>
    /// Draws one major tick at (x, y). Cross draws both sides. Inside draws right and Outside draws
    /// left, and each switches sides when x is past the header's hue position.
    /// </summary>
    private static void DrawLabelLine(Canvas context, AxisScale3 axis, float x, float y)
    {
        if (axis.MajorTickMark() == Direction.None)
        {
            return;
        }
        if (!axis.GetLinePainter().IsVisible())
        {
            return;
        }

        PageRenderer2 page = axis.GetPage();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.MajorTickMark())
        {
            case Direction.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case Direction.Inside:
                drawRight = true;
                if (x > page.HeaderStyle().GetHuePosition())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case Direction.None:
                break;
            case Direction.Outside:
                drawLeft = true;
                if (x > page.HeaderStyle().GetHuePosition())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        if (drawRight)
        {
            axis.GetLinePainter().DrawLine(x, y, x + axis.TickLength(), y);
        }
        if (drawLeft)
        {
            axis.GetLinePainter().DrawLine(x - axis.TickLength(), y, x, y);
        }
    }

    /// <summary>
    /// Uses the same side rules as the major ticks, but with the minor tick mark setting and minor
    /// tick length.
    /// </summary>
    private static void DrawLabelLine(Canvas context, AxisScale3 axis, float x, float top, float bottom)
    {
        if (axis.MinorTickMark() == Direction.None)
        {
            return;
        }
        if (!axis.GetLinePainter().IsVisible())
        {
            return;
        }

        PageRenderer2 page = axis.GetPage();
        bool drawRight = false;
        bool drawLeft = false;
        switch (axis.MinorTickMark())
        {
            case Direction.Cross:
                drawRight = true;
                drawLeft = true;
                break;
            case Direction.Inside:
                drawRight = true;
                if (x > page.HeaderStyle().GetHuePosition())
                {
                    drawRight = false;
                    drawLeft = true;
                }
                break;
            case Direction.None:
                break;
            case Direction.Outside:
                drawLeft = true;
                if (x > page.HeaderStyle().GetHuePosition())
                {
                    drawLeft = false;
                    drawRight = true;
                }
                break;
        }

        // Minor unit 10 over a range of 100 on a 200-pixel span gives a step of 20. Not reversed,
        // ticks start at the bottom and move upward by 20.
        float step = (float)(axis.MinorUnit() / (axis.Maximum() - axis.Minimum()) * (bottom - top));
        float start;
        if (axis.IsReversed())
        {
            start = top;
        }
        else
        {
            start = bottom;
            step = -step;
        }

        float position = start;
        // The do-while draws at least one tick at the start. It stops when the step is zero or the
        // position leaves the range from top to bottom.
        do
        {
            if (drawRight)
            {
                axis.GetLinePainter().DrawLine(x, position, x + axis.MinorTickLength(), position);
            }
            if (drawLeft)
            {
                axis.GetLinePainter().DrawLine(x - axis.MinorTickLength(), position, x, position);
            }
            position += step;
        }
        while (step != 0f && top <= position && position <= bottom);
    }
}
