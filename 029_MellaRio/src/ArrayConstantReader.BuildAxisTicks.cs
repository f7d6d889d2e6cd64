/*
 * Computes axis tick lists and the label extent that goes with them, and derives a rounded-up
 * "nice" step and limit from a raw value. BuildAxisTicks clears the caller's list and refills it
 * from highest to lowest tick, walking by step between minimum and maximum; the direction argument
 * picks a descending walk, an ascending walk that is then reversed, or a zero-anchored walk up and
 * then down. It optionally adds or drops one edge tick by comparing the data range with the axis
 * span. MeasureTextWidth formats every axis value, measures the longest string, and multiplies
 * that extent by the number of gaps between values. SplitMantissaAndExponent strips the sign and
 * scales small values, then passes them to ParseDecimalDigits, which reads the first two digits of
 * the number's text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

internal partial struct ArrayConstantReader
{
    // Methods
    private static void BuildAxisTicks(LogarithmicAxis axis, int direction, double step, double minimum, double maximum, ArrayList ticks, double dataMaximum, double dataMinimum, bool trimTop, bool trimBottom, bool isForced)
    {
        PagePreview preview;
        double tick = 0;
        int tickDigits = 0;
        double lastTick = 0;
        double value = 0;
        int valueDigits = 0;
        double edge = 0;
        double offset = 0;
        int offsetDigits = 0;
        double outer = 0;
        double inner = 0;
        preview = axis.Owner2();
        IsOperandEnd(axis.Owner2());
        Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        // The caller's list is reused, so earlier contents are discarded before any tick is added.
        ticks.Clear();
        if (direction == 1)
        {
            // Direction 1 walks downward from maximum, so the list is already ordered from highest
            // to lowest.
            tick = maximum;
            tickDigits = RenderHelpers.CountSignificantDigits(step);
            // The extra conditions let the walk emit one tick just below minimum when minimum is
            // less than one step past the current tick, so the lowest tick can sit at or under
            // minimum.
            while (tick >= minimum || RenderHelpers.SubtractWithPrecision(minimum, tick) < step || (minimum == step && tick > 0) || minimum == tick)
            {
                // Rounding to the step's digit count stops repeated subtraction from piling up
                // floating-point error, such as 0.30000000000000004.
                tick = RenderHelpers.RoundToDigits(tick, tickDigits);
                // When PrintComments is false, any tick below BottomMargin is replaced by
                // BottomMargin itself, so the list never goes below that margin.
                if (!axis.PrintComments() && tick < axis.BottomMargin())
                {
                    ticks.Add(axis.BottomMargin());
                }
                else
                {
                    ticks.Add(tick);
                }
                tick -= step;
            }
            if (trimBottom)
            {
                // With no ticks, the sentinel int.MaxValue stands in for the last tick.
                lastTick = 2147483647d;
                if (ticks.Count > 0)
                {
                    lastTick = (double)ticks[ticks.Count - 1];
                }
                if (RenderHelpers.SubtractWithPrecision(dataMinimum, lastTick) > step && lastTick != 0)
                {
                    // Only the local copy moves up one step to test the ratio; the stored tick is
                    // removed or kept based on it.
                    lastTick += step;
                    if ((dataMinimum - maximum) / (lastTick - maximum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMinimum - maximum) / (lastTick - maximum) > 0.9523809523809523 && lastTick != 0)
                {
                    tick = RenderHelpers.RoundToDigits(lastTick - step, tickDigits);
                    ticks.Add(tick);
                }
            }
        }
        else if (direction == 2)
        {
            value = minimum;
            valueDigits = RenderHelpers.CountSignificantDigits(step);
            // Because value < maximum + step is allowed, the walk can add one tick past maximum so
            // the top tick covers it.
            while (value <= maximum || value < maximum + step || (value == step && maximum > 0) || value == maximum)
            {
                value = RenderHelpers.RoundToDigits(value, valueDigits);
                // When CenterVertically is false, ticks above LeftMargin are clamped to
                // LeftMargin.
                if (!axis.CenterVertically() && value > axis.LeftMargin())
                {
                    ticks.Add(axis.LeftMargin());
                }
                else
                {
                    ticks.Add(value);
                }
                value += step;
            }
            if (trimTop)
            {
                edge = -2147483648d;
                if (ticks.Count > 0)
                {
                    edge = (double)ticks[ticks.Count - 1];
                }
                if (RenderHelpers.SubtractWithPrecision(edge, dataMaximum) > step && edge != 0)
                {
                    edge -= step;
                    if ((dataMaximum - minimum) / (edge - minimum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMaximum - minimum) / (edge - minimum) > 0.9523809523809523 && edge != 0)
                {
                    value = RenderHelpers.RoundToDigits(edge + step, valueDigits);
                    ticks.Add(value);
                }
            }
            // Reversing puts the ascending walk into the same highest-first order that direction 1
            // produces.
            ticks.Reverse();
        }
        else
        {
            // The default mode starts at zero so that zero is one of the values on the grid, then
            // builds the positive side first.
            offset = 0;
            offsetDigits = RenderHelpers.CountSignificantDigits(step);
            while (offset <= maximum || RenderHelpers.SubtractWithPrecision(offset, maximum) < step || (offset == step && maximum > 0) || offset == maximum)
            {
                offset = RenderHelpers.RoundToDigits(offset, offsetDigits);
                if (!axis.CenterVertically() && offset > axis.LeftMargin())
                {
                    ticks.Add(axis.LeftMargin());
                }
                else
                {
                    ticks.Add(offset);
                }
                offset += step;
            }
            if (trimTop)
            {
                outer = -2147483648d;
                if (ticks.Count > 0)
                {
                    outer = (double)ticks[ticks.Count - 1];
                }
                // Unlike the other modes, this test uses plain subtraction with no zero check, and
                // the ratio is measured against the whole data span rather than the axis minimum.
                if (outer - dataMaximum > step)
                {
                    outer -= step;
                    if ((dataMaximum - dataMinimum) / (outer - dataMinimum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMaximum - dataMinimum) / (outer - dataMinimum) > 0.9523809523809523)
                {
                    offset = RenderHelpers.RoundToDigits(outer + step, offsetDigits);
                    ticks.Add(offset);
                }
            }
            // After this reversal the list runs from the top tick down to zero, so the negative
            // ticks added next continue in descending order.
            ticks.Reverse();
            // The negative walk starts one step below zero, so zero is not added twice.
            offset = 0 - step;
            while (offset >= minimum || RenderHelpers.SubtractWithPrecision(minimum, offset) < step || (minimum == step && offset > 0) || minimum == offset)
            {
                offset = RenderHelpers.RoundToDigits(offset, offsetDigits);
                if (!axis.PrintComments() && offset < axis.BottomMargin())
                {
                    ticks.Add(axis.BottomMargin());
                }
                else
                {
                    ticks.Add(offset);
                }
                offset -= step;
            }
            if (trimBottom)
            {
                inner = 2147483647d;
                if (ticks.Count > 0)
                {
                    inner = (double)ticks[ticks.Count - 1];
                }
                // The ratio uses dataMaximum as its base, mirroring the positive-side test above.
                if (dataMinimum - inner > step)
                {
                    inner += step;
                    if ((dataMinimum - dataMaximum) / (inner - dataMaximum) <= 0.9523809523809523)
                    {
                        ticks.RemoveAt(ticks.Count - 1);
                    }
                }
                else if ((dataMinimum - dataMaximum) / (inner - dataMaximum) > 0.9523809523809523)
                {
                    offset = RenderHelpers.RoundToDigits(inner - step, offsetDigits);
                    ticks.Add(offset);
                }
            }
        }
        // Both checks below read the first and last entries, so a list with fewer than two ticks
        // is returned unchanged.
        if (ticks.Count < 2)
        {
            return;
        }
        // Requiring at least three ticks means the list still has two ticks after one edge is
        // dropped.
        if (isForced || IsOperandEnd(preview))
        {
            // The top tick is dropped only when it lies a full step or more above dataMaximum, is
            // nonzero, and trimming is enabled for the top.
            if ((double)ticks[0] >= dataMaximum + step && (double)ticks[0] != 0 && trimTop && ticks.Count >= 3)
            {
                ticks.RemoveAt(0);
            }
        }
        if (isForced || IsOperandEnd(preview))
        {
            // This mirrors the top check at the bottom: a nonzero lowest tick that lies a step or
            // more below dataMinimum is removed.
            if ((double)ticks[ticks.Count - 1] <= RenderHelpers.SubtractWithPrecision(dataMinimum, step) && (double)ticks[ticks.Count - 1] != 0 && trimBottom && ticks.Count >= 3)
            {
                ticks.RemoveAt(ticks.Count - 1);
            }
        }
    }

    /// <summary>
    /// Returns the total extent that the axis labels need, or 0 when the axis scaling is Hidden.
    /// </summary>
    internal static int MeasureTextWidth(Canvas canvas, LogarithmicAxis axis, bool horizontal, ChartSeries2 series, Rectangle bounds)
    {
        if (axis.Scaling() == Alignment6.Hidden)
        {
            return 0;
        }
        PatternKind2 kind = series.LastToken();
        PagePreview preview = axis.Owner2();
        ItemTextFormat format = axis.Painter();
        LayoutNode node = series.Points().GetSample(0);
        string numberFormat = node.GetSubtitleText();
        bool isLinked = node.GetIsEnabled();
        bool useNumberFormat = false;
        if (format.IsAutoText && node != null)
        {
            useNumberFormat = true;
        }
        string longestText = "";
        for (int index = 0; index < axis.values.Count; index++)
        {
            double value = (double)axis.values[index];
            // For percent-stacked series, values are divided by 100 and formatted with a
            // replacement format string.
            if (kind == PatternKind2.PercentStacked || kind == PatternKind2.PercentStacked3D)
            {
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            }
            string text;
            // Each value is shifted by a power of ten taken from the cursor's Status, so the
            // measured labels match the scaled values.
            value *= Math.Pow(10d, (int)axis.Cursor().Status);
            // The series' number format is used only when the text format is automatic; otherwise
            // the axis' own formatter is used.
            if (useNumberFormat)
            {
                text = CellTextRenderer.FormatValue(preview.RendererHost(), value, numberFormat, isLinked);
            }
            else
            {
                text = LabelRenderer.FormatAxisValue(axis, value);
            }
            // The longest label is chosen by character count, not by rendered width.
            if (text.Length > longestText.Length)
            {
                longestText = text;
            }
        }
        Size area = new Size(bounds.Width, bounds.Height);
        Size measured = RotatedTextHelper.MeasureRotatedText(axis.Owner2().Canvas, longestText, format.Depth(), format.Font(), area, PatternKind.Center, PatternKind.Center);
        float width;
        // The extent is multiplied by the number of gaps between values, not by the number of
        // values. For example, a width of 30 with 5 values gives 30 * 4 = 120.
        int count = axis.values.Count - 1;
        if (horizontal)
        {
            width = measured.Width * count;
        }
        else
        {
            width = measured.Height * count;
        }
        // Adding 0.5 before the cast rounds a positive width to the nearest integer.
        return (int)(width + 0.5);
    }

    /// <summary>
    /// Gives a rounded-up limit and a matching step for a value of either sign; zero gives 0 for
    /// both.
    /// </summary>
    private static void SplitMantissaAndExponent(double value, out double step, out double limit)
    {
        bool isPositive = true;
        if (value < 0)
        {
            isPositive = false;
        }
        value = Math.Abs(value);
        step = 0;
        limit = 0;
        // A value of exactly 1 takes the scaled branch below, not this one.
        if (value > 1)
        {
            ParseDecimalDigits(value, out step, out limit);
        }
        else
        {
            if (value == 0)
            {
                return;
            }
            int digits = RenderHelpers.CountSignificantDigits(value);
            // The value is scaled up by 10^digits before the digits are read, and both results are
            // divided back by the same factor.
            double scaled = value * Math.Pow(10d, digits);
            ParseDecimalDigits(scaled, out step, out limit);
            step = step / Math.Pow(10d, digits);
            limit = limit / Math.Pow(10d, digits);
        }
        // The sign is restored on both outputs, so a negative input gives a negative step and
        // limit.
        if (!isPositive)
        {
            step = -step;
            limit = -limit;
        }
    }

    /// <summary>
    /// Rounds a positive value up using its first two digits. For example, 37 gives limit 40 and
    /// step 5, 12 gives limit 14 and step 2, and 680 gives limit 700 and step 100.
    /// </summary>
    private static void ParseDecimalDigits(double value, out double step, out double limit)
    {
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        value = Math.Abs(value);
        step = 1;
        limit = 1;
        // The text comes from the current culture, which matches the separator read above, so the
        // position checks stay consistent.
        string text = value.ToString();
        string exponent = "";
        if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) > 0)
        {
            // Numbers in scientific notation are split so that only the mantissa is read; the
            // exponent part is added back at the end.
            string[] parts = text.Split('E');
            text = parts[0];
            exponent = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + parts[1];
        }
        int leadingDigit = int.Parse(text[0].ToString());
        int secondDigit = 0;
        if (text.Length > 1)
        {
            if (text[1] == decimalSeparator)
            {
                // For text such as "3.5", the digit after the separator counts as the second
                // digit.
                secondDigit = int.Parse(text[2].ToString());
            }
            else
            {
                secondDigit = int.Parse(text[1].ToString());
            }
        }
        if (leadingDigit == 1)
        {
            // A leading 1 moves the second digit up to the next even value, so 12 becomes 14 and
            // 18 becomes 20.
            int half = secondDigit / 2;
            half++;
            secondDigit = half * 2;
            step = 2;
        }
        else if (leadingDigit >= 5)
        {
            leadingDigit++;
            step = 10;
            secondDigit = 0;
        }
        else
        {
            // Leading digits 2 to 4 round the second digit up to 5 or to the next whole ten. For
            // example, 32 becomes 35, 37 becomes 40, and 35 becomes 35.
            if (secondDigit % 5 > 0)
            {
                leadingDigit++;
                secondDigit = 0;
            }
            else
            {
                secondDigit = 5;
            }
            step = 5;
        }
        int integerLength = text.Length;
        int separatorIndex = text.IndexOf(decimalSeparator, 0);
        if (separatorIndex > 0)
        {
            integerLength = separatorIndex;
        }
        // The power of ten is based on the integer length minus two, so "5" gives step 10 * 0.1 =
        // 1 and limit 60 * 0.1 = 6.
        step = step * Math.Pow(10d, integerLength - 2);
        limit = (leadingDigit * 10 + secondDigit) * Math.Pow(10d, integerLength - 2);
        if (exponent != "")
        {
            // Appending the exponent text and parsing the result scales both outputs by the
            // exponent of the original value.
            step = Convert.ToDouble(step.ToString() + exponent);
            limit = Convert.ToDouble(limit.ToString() + exponent);
        }
    }
}
