/*
 * Static helpers for chart drawing and chart data. They draw clipped error bars, drop points and
 * labels that fall outside a fixed axis range, and convert point values to base 10 logarithms.
 * They also cap stacked values, round results to the precision of their inputs, adjust rectangles,
 * convert spreadsheet serial dates and create fonts. WalkHierarchy hands each point to
 * PruneCategoryItem and passes its loop index by reference, so a removal moves the index back and
 * the next item is not skipped. The precision helpers call CountDisplayDigits and then
 * RoundToDigits, and DistributeWithinPercentLimits scales the axis bounds before calling
 * DistributeWithinLimits. The only shared state is the set of static layout values assigned in the
 * static constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Declared as a struct but has only static members, so an instance carries no state and every
/// member is called through the type.
/// </summary>
internal struct ChartRenderHelper
{
    /// <summary>
    /// Mutable static layout values, so a change made by any caller is seen by every later caller;
    /// the static constructor gives them their start values.
    /// </summary>
    internal static int DefaultLabelWidth;
    internal static int LabelPadding;
    internal static int MinorTickSize;
    internal static int MajorTickSize;
    internal static float DefaultRatio;
    internal static int HeaderRowHeight;

    static ChartRenderHelper()
    {
        DefaultLabelWidth = 80;
        LabelPadding = 10;
        MinorTickSize = 4;
        MajorTickSize = 5;
        DefaultRatio = 0.2f;
        HeaderRowHeight = 34;
    }

    /// <summary>
    /// Draws plus and minus bars for each entry and clips every segment to bounds. Entries with an
    /// empty location are skipped, and so are all entries when the include type is None. Worked
    /// example in vertical mode: a point at (50,40) with plus 15 and bounds.Top 30 gives an end of
    /// 25, which is clamped to 30, so a 10 unit line is drawn and the cap is left out because 25
    /// lies outside the bounds.
    /// </summary>
    internal static void DrawClippedSymbols(Canvas context, BarRenderer renderer, TokenKind5 kind, Rectangle bounds)
    {
        // An empty or inverted area leaves nothing to draw, and a null renderer has no entries, so
        // both cases return before the loop.
        if (IsRectangleEmpty(bounds))
        {
            return;
        }
        if (renderer == null)
        {
            return;
        }
        for (int index = 0; index < renderer.Entries.Count; index++)
        {
            PointEntry entry = (PointEntry)renderer.Entries[index];
            PointF point = entry.Location;
            float minus = entry.MinusValue;
            float plus = entry.PlusValue;
            if (point.IsEmpty)
            {
                continue;
            }
            if (renderer.GetIncludeType() == LabelPosition3.None)
            {
                continue;
            }
            // The cap is drawn from the point minus capSize to the point plus capSize, so each end
            // cap is 6 units long across the bar.
            int capSize = 3;
            bool vertical = renderer.IsVertical();
            // Bar kinds always take the horizontal branch, whatever the renderer reports as its
            // own orientation.
            if (ListHelper.IsBarKind(kind))
            {
                vertical = false;
            }
            float x1 = point.X;
            float y1 = point.Y;
            float x2;
            float y2;
            if (vertical)
            {
                // In vertical mode a point outside the horizontal range is dropped whole, but a
                // vertical overflow only moves the start of the bar onto the nearest edge.
                if (x1 < bounds.Left)
                {
                    continue;
                }
                if (x1 > bounds.Right)
                {
                    continue;
                }
                if (y1 < bounds.Top)
                {
                    y1 = bounds.Top;
                }
                if (y1 > bounds.Bottom)
                {
                    y1 = bounds.Bottom;
                }
                if (renderer.GetIncludeType() == LabelPosition3.Both || renderer.GetIncludeType() == LabelPosition3.Plus)
                {
                    x2 = point.X;
                    // Screen Y grows downward, so the plus bar runs upward through Y minus plus
                    // and the minus bar runs downward through Y plus minus.
                    y2 = point.Y - plus;
                    if (y2 < bounds.Top)
                    {
                        y2 = bounds.Top;
                    }
                    if (y2 > bounds.Bottom)
                    {
                        y2 = bounds.Bottom;
                    }
                    // A zero amount would give a zero length line, so the segment is not drawn; an
                    // end cap can still appear at the point itself.
                    if (plus != 0f)
                    {
                        LineStyleRenderer.DrawLineXY(context, x1, y1, x2, y2, renderer.GetLineFormat());
                    }
                    // The cap test uses the end before clamping, so a bar cut off at an edge gets
                    // no cap, which shows the reader that the bar goes on past the edge.
                    if (renderer.HasEndCap() && point.Y - plus >= bounds.Top && point.Y - plus <= bounds.Bottom)
                    {
                        LineStyleRenderer.DrawLineXY(context, point.X - capSize, point.Y - plus, point.X + capSize, point.Y - plus, renderer.GetLineFormat());
                    }
                }
                if (renderer.GetIncludeType() == LabelPosition3.Both || renderer.GetIncludeType() == LabelPosition3.Minus)
                {
                    x2 = point.X;
                    y2 = point.Y + minus;
                    if (y2 < bounds.Top)
                    {
                        y2 = bounds.Top;
                    }
                    if (y2 > bounds.Bottom)
                    {
                        y2 = bounds.Bottom;
                    }
                    if (minus != 0f)
                    {
                        LineStyleRenderer.DrawLineXY(context, x1, y1, x2, y2, renderer.GetLineFormat());
                    }
                    if (renderer.HasEndCap() && point.Y + minus >= bounds.Top && point.Y + minus <= bounds.Bottom)
                    {
                        LineStyleRenderer.DrawLineXY(context, point.X - capSize, point.Y + minus, point.X + capSize, point.Y + minus, renderer.GetLineFormat());
                    }
                }
            }
            else
            {
                // The horizontal mode mirrors the vertical one with the axes swapped: a point
                // outside the vertical range is dropped, X is clamped, the plus bar runs to the
                // right and the minus bar to the left.
                if (x1 < bounds.Left)
                {
                    x1 = bounds.Left;
                }
                if (x1 > bounds.Right)
                {
                    x1 = bounds.Right;
                }
                if (y1 < bounds.Top)
                {
                    continue;
                }
                if (y1 > bounds.Bottom)
                {
                    continue;
                }
                if (renderer.GetIncludeType() == LabelPosition3.Both || renderer.GetIncludeType() == LabelPosition3.Plus)
                {
                    x2 = point.X + plus;
                    y2 = point.Y;
                    if (x2 < bounds.Left)
                    {
                        x2 = bounds.Left;
                    }
                    if (x2 > bounds.Right)
                    {
                        x2 = bounds.Right;
                    }
                    if (plus != 0f)
                    {
                        LineStyleRenderer.DrawLineXY(context, x1, y1, x2, y2, renderer.GetLineFormat());
                    }
                    if (renderer.HasEndCap() && point.X + plus >= bounds.Left && point.X + plus <= bounds.Right)
                    {
                        LineStyleRenderer.DrawLineXY(context, point.X + plus, point.Y - capSize, point.X + plus, point.Y + capSize, renderer.GetLineFormat());
                    }
                }
                if (renderer.GetIncludeType() == LabelPosition3.Both || renderer.GetIncludeType() == LabelPosition3.Minus)
                {
                    x2 = point.X - minus;
                    y2 = point.Y;
                    if (x2 < bounds.Left)
                    {
                        x2 = bounds.Left;
                    }
                    if (x2 > bounds.Right)
                    {
                        x2 = bounds.Right;
                    }
                    if (minus != 0f)
                    {
                        LineStyleRenderer.DrawLineXY(context, x1, y1, x2, y2, renderer.GetLineFormat());
                    }
                    if (renderer.HasEndCap() && point.X - minus >= bounds.Left && point.X - minus <= bounds.Right)
                    {
                        LineStyleRenderer.DrawLineXY(context, point.X - minus, point.Y - capSize, point.X - minus, point.Y + capSize, renderer.GetLineFormat());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes each label whose parsed value lies beyond a fixed axis maximum or minimum, together
    /// with the point at the same position in every series. Nothing is removed unless the axis has
    /// Value orientation, both lists hold items and at least one bound is fixed.
    /// </summary>
    internal static void PruneOutOfRangeItems(AxisScale2 axis, ArrayList labels, SeriesCollection seriesList)
    {
        if (axis.GetOrientation() != Orientation2.Value)
        {
            return;
        }
        if (labels.Count <= 0)
        {
            return;
        }
        if (seriesList.Count <= 0)
        {
            return;
        }
        if (axis.IsAutoMax() && axis.IsAutoMin())
        {
            return;
        }
        for (int index = 0; index < labels.Count; index++)
        {
            // The label text is turned back into a number by ListHelper.ParseLabelValue, using the
            // chart's locked flag.
            double value = ListHelper.ParseLabelValue(((TreeNode3)labels[index]).GetText(), axis.GetChart().GetIsLocked());
            if (!axis.IsAutoMax() && value > axis.GetMaxValue())
            {
                RemoveFromSeries(seriesList, index);
                labels.RemoveAt(index);
                // After a removal the next label has moved into the current slot, so the index is
                // lowered to make the loop look at that slot again.
                index--;
            }
            if (!axis.IsAutoMin() && value < axis.GetMinValue())
            {
                RemoveFromSeries(seriesList, index);
                labels.RemoveAt(index);
                index--;
            }
        }
    }

    /// <summary>
    /// Removes the point at index from each series, but only from a series that holds more than
    /// index plus one points; a series of three points is changed for index 0 or 1 but not for
    /// index 2.
    /// </summary>
    private static void RemoveFromSeries(SeriesCollection seriesList, int index)
    {
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries3 series = seriesList.GetSeries(seriesIndex);
            SeriesCollection2 points = series.GetDataPoints();
            if (points.Count - 1 > index)
            {
                points.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Goes through every point of every series and prunes against the axis that holds that series'
    /// categories. Scatter series use the top section and the scatter labels, and all other series
    /// use the left section and the category labels, in each case only when that section has Value
    /// orientation.
    /// </summary>
    internal static void WalkHierarchy(ChartData chart)
    {
        SeriesCollection seriesList = chart.GetPictures();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries3 series = seriesList.GetSeries(seriesIndex);
            SeriesCollection2 points = series.GetDataPoints();
            // position counts the passes of the loop and is not moved back when pointIndex is
            // lowered after a removal, so it can run ahead of pointIndex; PruneCategoryItem uses
            // it only to number labels it creates.
            int position = 0;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (series.GetKind() == AxisKind.Scatter)
                {
                    if (chart.GetTopSection().GetOrientation() == Orientation2.Value)
                    {
                        PruneCategoryItem(chart.GetTopSection(), chart.GetPictures().GetScatterLabels(), seriesList, ref pointIndex, points, position);
                    }
                }
                else if (chart.GetLeftSection().GetOrientation() == Orientation2.Value)
                {
                    PruneCategoryItem(chart.GetLeftSection(), chart.GetPictures().GetCategoryLabels(), seriesList, ref pointIndex, points, position);
                }
                position++;
            }
        }
    }

    /// <summary>
    /// Checks one point against the fixed axis bounds. If no label exists at index, a new label is
    /// appended whose value is position plus 1, so the third pass (position 2) gives 3. The label
    /// text comes from the b lookup chosen by the axis ScaleInfo. A point out of range is removed
    /// along with its label, and index is lowered so the caller's loop does not skip the next item.
    /// </summary>
    private static void PruneCategoryItem(AxisScale2 axis, ArrayList labels, SeriesCollection seriesList, ref int index, SeriesCollection2 points, int position)
    {
        if (!axis.IsAutoMax())
        {
            double value;
            if (labels.Count > index)
            {
                value = ListHelper.ParseLabelValue(((TreeNode3)labels[index]).GetText(), axis.GetChart().GetIsLocked());
            }
            else
            {
                string text;
                if (axis.GetScaleInfo() == ScaleInfo.Months)
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                }
                else if (axis.GetScaleInfo() == ScaleInfo.Years)
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                }
                else
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                }
                value = position + 1;
                TreeNode3 node = new TreeNode3(null, (object)value);
                node.SetText(text);
                labels.Add(node);
            }
            if (value > axis.GetMaxValue())
            {
                points.RemoveAt(index);
                labels.RemoveAt(index);
                index = index - 1;
            }
        }
        // The minimum check runs after the maximum check and reads the label at index again, which
        // by then may have been lowered by a removal in the maximum check.
        if (!axis.IsAutoMin())
        {
            double value;
            if (labels.Count > index)
            {
                value = ListHelper.ParseLabelValue(((TreeNode3)labels[index]).GetText(), axis.GetChart().GetIsLocked());
            }
            else
            {
                string text;
                if (axis.GetScaleInfo() == ScaleInfo.Months)
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                }
                else if (axis.GetScaleInfo() == ScaleInfo.Years)
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                }
                else
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                }
                value = position + 1;
                TreeNode3 node = new TreeNode3(null, (object)value);
                node.SetText(text);
                labels.Add(node);
            }
            if (value < axis.GetMinValue())
            {
                points.RemoveAt(index);
                labels.RemoveAt(index);
                index = index - 1;
            }
        }
    }

    /// <summary>
    /// The cast truncates toward zero after Math.Ceiling or Math.Floor has already rounded, so
    /// these return the rounded value as an int, such as 2.1 to 3 and 2.9 to 2.
    /// </summary>
    internal static int CeilingToInt(double value)
    {
        return (int)Math.Ceiling(value);
    }

    internal static int FloorToInt(double value)
    {
        return (int)Math.Floor(value);
    }

    /// <summary>
    /// Adds 0.5 and then truncates, so for positive values 2.5 gives 3 and 2.49 gives 2.
    /// </summary>
    internal static int RoundToNearestInt(double value)
    {
        return (int)(value + 0.5);
    }

    internal static bool HasValidPoints(PointF[] points)
    {
        return true;
    }

    /// <summary>
    /// size / 2 is integer division before the float offset is applied, so with size 5 the dot is
    /// drawn from x minus 2 and is 5 wide.
    /// </summary>
    internal static void FillDot(Canvas context, float x, float y, Color color, int size)
    {
        context.FillEllipse(new SolidBrush(color), x - size / 2, y - size / 2, (float)size, (float)size);
    }

    /// <summary>
    /// Stores base 10 logarithms of the X and Y values for every series in seriesList, not just for
    /// the series passed in. The series passed in decides only whether the whole step runs, through
    /// its excluded flag, and whether the X pass runs, through HasNumericXValues.
    /// </summary>
    internal static void ApplyLogarithmicBase(AxisScale2 xAxis, AxisScale2 yAxis, SeriesCollection seriesList, DataSeries3 series)
    {
        if (series.IsExcluded())
        {
            return;
        }
        int logBase = 10;
        if (xAxis.IsLogScale() && series.HasNumericXValues())
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                // The loop limit is the series' GetValues count, while the items come from
                // GetDataPoints, and a null item there is skipped.
                for (int pointIndex = 0; pointIndex < seriesList[seriesIndex].GetValues().Count; pointIndex++)
                {
                    DataPoint3 point = seriesList.GetSeries(seriesIndex).GetDataPoints().GetItem(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }
                    if (point.GetXValue() > 0d)
                    {
                        // The raw value is saved before the log value is set, so the original
                        // stays available after the change.
                        point.SetRawXValue(point.GetXValue());
                        point.SetLogXValue(Math.Log(point.GetXValue(), (double)logBase));
                    }
                    else
                    {
                        // A logarithm is only defined for values above zero, so a zero or negative
                        // value marks the point invalid and is not changed.
                        point.SetIsInvalid(true);
                    }
                }
            }
        }
        if (yAxis.IsLogScale())
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                for (int pointIndex = 0; pointIndex < seriesList[seriesIndex].GetValues().Count; pointIndex++)
                {
                    DataPoint3 point = seriesList.GetSeries(seriesIndex).GetDataPoints().GetItem(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }
                    if (point.GetYValue() > 0d)
                    {
                        point.SetRawYValue(point.GetYValue());
                        point.SetLogYValue(Math.Log(point.GetYValue(), (double)logBase));
                    }
                    else
                    {
                        point.SetIsInvalid(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// ComputeLog10 and PowerOfTen are inverses: PowerOfTen(ComputeLog10(250)) gives back 250,
    /// apart from floating point error.
    /// </summary>
    internal static double ComputeLog10(double value)
    {
        double result = Math.Log10(value);
        return result;
    }

    internal static double PowerOfTen(double exponent)
    {
        return Math.Pow(10d, exponent);
    }

    /// <summary>
    /// Returns one plus the number of characters after the decimal separator in the value's string
    /// form, so 2.5 gives 2 and 3 gives 1. Convert.ToChar requires the current culture's decimal
    /// separator to be a single character.
    /// </summary>
    internal static int CountDisplayDigits(double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string digits = "";
        string text = value.ToString();
        int upperIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        int lowerIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        // This branch handles exponent notation. It strips the sign from the mantissa, removes the
        // separator and moves it by the exponent, padding with the b(\"\", 8) text, so the count
        // below is taken from the expanded digits and not from the E form.
        if (upperIndex > 0 || lowerIndex > 0)
        {
            string[] parts;
            if (upperIndex > 0)
            {
                // The character searched for decides the split: when upperIndex matched, the text
                // is split on uppercase E, otherwise on lowercase e.
                parts = text.Split(new char[] { 'E' });
            }
            else
            {
                parts = text.Split(new char[] { 'e' });
            }
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int pointIndex = parts[0].IndexOf(separator);
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));
            if (pointIndex > 0)
            {
                digits = parts[0].Substring(0, pointIndex) + parts[0].Substring(pointIndex + 1);
                if (parts[1][0] == '-')
                {
                    // For a negative exponent, shift is how far the decimal point moves left past
                    // the digits already in front of it; a positive shift adds padding in front
                    // and puts the separator after the first character.
                    int shift = exponent - (pointIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, pointIndex + shift) + separator + digits.Substring(pointIndex + shift);
                    }
                }
                else
                {
                    // A positive exponent only appends padding, one piece for each unit of the
                    // exponent.
                    while (exponent > 0)
                    {
                        digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                        exponent--;
                    }
                }
            }
            else
            {
                digits = parts[0];
                if (parts[1][0] == '-')
                {
                    int shift = exponent - (digits.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                        exponent--;
                    }
                }
            }
            text = digits;
        }
        // Only the characters after the first separator are counted, so the count measures decimal
        // places plus one and never the integer digits.
        int separatorIndex = text.IndexOf(separator, 0);
        if (separatorIndex > 0)
        {
            for (int position = separatorIndex + 1; position < text.Length; position++)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Rounds the difference to the larger digit count of the two inputs, which removes binary
    /// noise: 0.3 minus 0.1 gives 0.19999999999999998, and rounding to 2 places gives 0.2.
    /// </summary>
    internal static double SubtractWithPrecision(double first, double second)
    {
        int firstDigits = CountDisplayDigits(first);
        int secondDigits = CountDisplayDigits(second);
        int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
        return RoundToDigits(first - second, digits);
    }

    /// <summary>
    /// Math.Round accepts at most 15 decimal places, so a larger count scales the value by 10 to
    /// the power digits minus 16 first and undoes that after rounding. For 17 digits the value is
    /// multiplied by 10, rounded to 15 places and multiplied by 0.1.
    /// </summary>
    internal static double RoundToDigits(double value, int digits)
    {
        if (digits > 15)
        {
            double scaled = value * Math.Pow(10d, (double)(digits - 15 - 1));
            double rounded = Math.Round(scaled, 15);
            double result = rounded * Math.Pow(10d, (double)(16 - digits));
            return result;
        }
        return Math.Round(value, digits);
    }

    /// <summary>
    /// Works like SubtractWithPrecision for a sum: 0.1 plus 0.2 gives 0.30000000000000004, which
    /// rounds to 0.3 at 2 places.
    /// </summary>
    internal static double AddWithPrecision(double first, double second)
    {
        int firstDigits = CountDisplayDigits(first);
        int secondDigits = CountDisplayDigits(second);
        int digits = firstDigits > secondDigits ? firstDigits : secondDigits;
        return RoundToDigits(first + second, digits);
    }

    /// <summary>
    /// Rounds the absolute base 10 logarithm up to an integer and then puts back its sign. 250 has
    /// a log of 2.397 and gives 3; 100 has a log of exactly 2 and gives 2; 0.05 has a log of -1.301
    /// and gives -2.
    /// </summary>
    internal static int GetOrderOfMagnitude(double value)
    {
        double log = ComputeLog10(value);
        bool positive = true;
        if (log < 0d)
        {
            positive = false;
        }
        log = Math.Abs(log);
        int magnitude = FloorToInt(log);
        if (magnitude != log)
        {
            magnitude++;
        }
        if (!positive)
        {
            magnitude = -magnitude;
        }
        return magnitude;
    }

    /// <summary>
    /// Fits value into a stacked column whose sum must stay within the limits, using only the
    /// points at pointIndex in the first seriesCount series. A non-negative value is stacked on the
    /// non-negative points and checked against maximum, and a negative value on the negative points
    /// against minimum. Returns false with value set to 0 when there is no room. For example, with
    /// maximum 100 and points 30 and 50, a value of 40 becomes 20 with total 100 and the method
    /// returns true.
    /// </summary>
    internal static bool DistributeWithinLimits(ref double value, out double total, IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum)
    {
        total = 0d;
        if (value >= 0d)
        {
            // A positive value cannot fit under a maximum of zero or below, and a zero value
            // cannot fit under a negative one, so both cases return at once with an empty total.
            if (value > 0d && maximum <= 0d)
            {
                value = 0d;
                total = 0d;
                return false;
            }
            if (value == 0d && maximum < 0d)
            {
                value = 0d;
                total = 0d;
                return false;
            }
            for (int index = 0; index < seriesCount; index++)
            {
                DataPoint3 point = ((DataSeries3)seriesList[index]).GetDataPoints().GetItem(pointIndex);
                if (point == null)
                {
                    continue;
                }
                double pointValue = point.GetYValue();
                if (!(pointValue >= 0d))
                {
                    continue;
                }
                // If the points already stacked go past the limit, total is pinned to maximum and
                // the new value gets no room. With maximum 100 and points 60 and 50, the second
                // point brings the sum to 110, so the method returns false.
                if (!(total + pointValue <= maximum))
                {
                    total = maximum;
                    value = 0d;
                    return false;
                }
                total = total + pointValue;
            }
            // When the remaining room is smaller than value, value is cut to that room and total
            // is pinned at the limit, and the result is still true.
            if (value + total <= maximum)
            {
                total = total + value;
            }
            else
            {
                value = maximum - total;
                total = maximum;
            }
            return true;
        }
        // The negative side mirrors the positive side: only negative points count, totals move
        // toward minimum, and a minimum of zero or above leaves no room for a negative value.
        if (value < 0d && minimum >= 0d)
        {
            value = 0d;
            total = 0d;
            return false;
        }
        for (int index = 0; index < seriesCount; index++)
        {
            DataPoint3 point = ((DataSeries3)seriesList[index]).GetDataPoints().GetItem(pointIndex);
            if (point == null)
            {
                continue;
            }
            double pointValue = point.GetYValue();
            if (!(pointValue < 0d))
            {
                continue;
            }
            if (!(total + pointValue >= minimum))
            {
                total = minimum;
                value = 0d;
                return false;
            }
            total = total + pointValue;
        }
        if (value + total >= minimum)
        {
            total = total + value;
        }
        else
        {
            value = minimum - total;
            total = minimum;
        }
        return true;
    }

    /// <summary>
    /// Sums the absolute Y values at pointIndex over all series and skips null points, so values of
    /// -5 and 3 give 8.
    /// </summary>
    internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
    {
        double sum = 0d;
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataPoint3 point = ((DataSeries3)seriesList[index]).GetDataPoints().GetItem(pointIndex);
            if (point == null)
            {
                continue;
            }
            double pointValue = point.GetYValue();
            sum += Math.Abs(pointValue);
        }
        return sum;
    }

    /// <summary>
    /// Scales both axis bounds by percent before delegating; with an axis maximum of 200 and a
    /// percent of 50, the limit becomes 100.
    /// </summary>
    internal static bool DistributeWithinPercentLimits(ref double value, out double total, IList seriesList, int seriesCount, int pointIndex, AxisScale2 axis, double percent)
    {
        double maximum = axis.GetMaxValue() * percent / 100d;
        double minimum = axis.GetMinValue() * percent / 100d;
        return DistributeWithinLimits(ref value, out total, seriesList, seriesCount, pointIndex, maximum, minimum);
    }

    /// <summary>
    /// Starts at 250 and subtracts the percentage by which the chart's width, or its height when
    /// fitWidth is false, exceeds a 480 by 288 reference. The result never goes below 100. A width
    /// of 720 is 50 percent over and gives 200; a width of 1440 would give 50, which is raised to
    /// 100.
    /// </summary>
    internal static float ComputeFitScale(ChartData chart, bool fitWidth)
    {
        SizeF reference = new SizeF(480f, 288f);
        float scale = 250f;
        if (fitWidth)
        {
            if (chart.GetWidth() > reference.Width)
            {
                scale -= (chart.GetWidth() - reference.Width) / reference.Width * 100f;
            }
        }
        else if (chart.GetHeight() > reference.Height)
        {
            scale -= (chart.GetHeight() - reference.Height) / reference.Height * 100f;
        }
        if (scale < 100f)
        {
            scale = 100f;
        }
        return scale;
    }

    /// <summary>
    /// Shrinks the longer side to match the shorter one and keeps the rectangle centred. A 200 by
    /// 100 rectangle moves right by 50 and becomes 100 by 100, and a rectangle that is already
    /// square is left as it is.
    /// </summary>
    internal static void SquareRectangle(ref Rectangle rect)
    {
        if (rect.Width > rect.Height)
        {
            rect.X += (rect.Width - rect.Height) / 2;
            rect.Width = rect.Height;
            return;
        }
        if (rect.Height > rect.Width)
        {
            rect.Y += (rect.Height - rect.Width) / 2;
            rect.Height = rect.Width;
        }
    }

    /// <summary>
    /// A zero or negative width or height counts as empty.
    /// </summary>
    internal static bool IsRectangleEmpty(Rectangle rect)
    {
        if (rect.Width > 0 && rect.Height > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only the width and height are raised to zero; the position is left as it is.
    /// </summary>
    internal static void ClampRectangleSize(ref Rectangle rect)
    {
        if (rect.Width < 0)
        {
            rect.Width = 0;
        }
        if (rect.Height < 0)
        {
            rect.Height = 0;
        }
    }

    internal static RectangleF ToRectangleF(Rectangle rect)
    {
        return new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
    }

    internal static SizeF ToSizeF(Size size)
    {
        return new SizeF((float)size.Width, (float)size.Height);
    }

    internal static Size CloneSize(Size size)
    {
        return new Size(size.Width, size.Height);
    }

    internal static SizeF CloneSizeF(SizeF size)
    {
        return new SizeF(size.Width, size.Height);
    }

    internal static RectangleF CloneRectangleF(RectangleF rect)
    {
        return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
    }

    internal static Rectangle CloneRectangle(Rectangle rect)
    {
        return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Converts a spreadsheet serial day number to a DateTime. Serials above 2958465.99 are
    /// returned as DateTime.MaxValue and are not passed to DateTime.FromOADate. The 1904 system is
    /// shifted by 1462 days into the 1900 system, and serials below 60 gain one day because the
    /// 1900 system counts a February 29, 1900 that OLE Automation dates do not. Serial 1 becomes 2,
    /// which FromOADate turns into January 1, 1900.
    /// </summary>
    internal static DateTime FromExcelSerialDate(double serial, bool date1904)
    {
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }
        if (date1904)
        {
            serial += 1462d;
        }
        if (serial < 60d)
        {
            serial++;
        }
        return DateTime.FromOADate(serial);
    }

    /// <summary>
    /// The reverse of FromExcelSerialDate. It returns -1 for a date before the chosen epoch or
    /// after the end of 9999. In the 1900 system, dates after March 1, 1900 count from December 30,
    /// 1899, and earlier dates count from December 31, 1899, so January 1, 1900 gives 1.
    /// </summary>
    internal static double ToExcelSerialDate(DateTime date, bool date1904)
    {
        if (date1904)
        {
            TimeSpan span = date - new DateTime(1904, 1, 1);
            double days = span.TotalDays;
            if (days < 0d)
            {
                return -1d;
            }
            return days;
        }
        DateTime baseDate;
        TimeSpan difference = date - new DateTime(1900, 3, 1);
        if (difference.TotalDays > 0d)
        {
            baseDate = new DateTime(1899, 12, 30);
        }
        else
        {
            baseDate = new DateTime(1899, 12, 31);
        }
        DateTime maxDate = new DateTime(9999, 12, 31, 23, 59, 59, 999);
        difference = maxDate - date;
        if (difference.TotalDays < 0d)
        {
            return -1d;
        }
        difference = date - baseDate;
        if (difference.TotalDays < 0d)
        {
            return -1d;
        }
        double result = difference.TotalDays;
        // March 1, 1900 at midnight is not after the switch date, so it counts from December 31,
        // 1899 and gives 60; the extra day makes it 61, which matches the serial that follows the
        // counted February 29.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// value must not be null, since ToString is called on it before any check. Empty text and text
    /// that does not match the b(\"\", 15) pattern return defaultValue, and only text that passes
    /// both checks reaches int.Parse.
    /// </summary>
    internal static int ParseIntOrDefault(object value, int defaultValue)
    {
        string text = value.ToString();
        Regex pattern = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        if (text == "")
        {
            return defaultValue;
        }
        if (!pattern.IsMatch(text))
        {
            return defaultValue;
        }
        int result = int.Parse(text);
        return result;
    }

    /// <summary>
    /// The Font constructor throws when a family does not support the requested style. The catch
    /// then retries with the style from the TextMetrics that ImageUtil.GetFont returns for that
    /// name and style, and an exception from the retry is passed on to the caller.
    /// </summary>
    internal static Font CreateFontWithFallback(string name, float size, FontStyle style)
    {
        Font font;
        try
        {
            font = new Font(name, size, style);
        }
        catch
        {
            TextMetrics metrics = ImageUtil.GetFont(name, style);
            font = new Font(name, size, metrics.Style());
        }
        return font;
    }

    /// <summary>
    /// Builds a new Font from the name, size and style through the same fallback path, so the copy
    /// can end up with a different style when the original style is not available.
    /// </summary>
    internal static Font CloneFont(Font font)
    {
        return CreateFontWithFallback(font.Name, font.Size, font.Style);
    }
}
