/*
 * Works out how axis labels are spaced, rotated and measured, and does the serial-date arithmetic
 * that date axes step with. GetLabelInterval scans a page list's items for runs of empty values to
 * choose a label step, and KeepsLabelsUnrotated and UsesAngledLabels test axis and series
 * settings, with UsesAngledLabels asking KeepsLabelsUnrotated first. MeasureEdgeLabels formats the
 * first and last axis values through FormatAxisValue and stores half of their measured size on the
 * axis. The date helpers convert serial numbers to DateTime and back around each add, difference
 * and truncation, passing the use1904 flag through unchanged.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelRenderer
{
    private static int GetLabelInterval(LogarithmicAxis axis)
    {
        System.Collections.ArrayList items;
        PagePreview preview = axis.Owner2();
        bool hasItems = false;
        // Mode2 0 reads the primary list and its flag, and every other mode reads the secondary
        // ones; when that flag is false the interval is 1.
        if (axis.Mode2() == 0)
        {
            items = preview.PageListHost().PrimaryList;
            _ = preview.PageListHost().PrimaryBuckets;
            hasItems = preview.PageListHost().IsReversed;
        }
        else
        {
            items = preview.PageListHost().SecondaryList;
            _ = preview.PageListHost().SecondaryBuckets;
            hasItems = preview.PageListHost().IsFrozen;
        }
        if (!hasItems)
        {
            return 1;
        }
        if (items.Count == 1)
        {
            return 1;
        }
        // minStep stays at int.MaxValue until a second non-empty item is found, so a list with no
        // more than one non-empty item ends with an interval of 1.
        int minStep = int.MaxValue;
        float leadingGap = 0f;
        float gap = 0f;
        bool isFirst = true;
        for (int index = 0; index < items.Count; index++)
        {
            ModelNode node = (ModelNode)items[index];
            // Null and empty-string values count as gaps: those before the first non-empty item go
            // into leadingGap, and later ones go into gap.
            if (node.GetValue() == null || node.GetValue().Equals(""))
            {
                if (isFirst)
                {
                    leadingGap++;
                }
                else
                {
                    gap++;
                }
                continue;
            }
            if (isFirst)
            {
                // A non-empty first item has no leading blanks, so leadingGap is set to 100 so
                // that it does not cap the later minimum; a first value found at a later index
                // keeps its count of leading blanks.
                if (index == 0)
                {
                    leadingGap = 100f;
                }
                if (!(leadingGap > 0f))
                {
                    return 1;
                }
                isFirst = false;
                continue;
            }
            // Both gaps are set to the smaller of leadingGap and half the current gap, and later
            // blanks count on from that value rather than from zero. For example, with "", "", A,
            // four blanks, then B: leadingGap is 2 and gap is 4, so smallest is min(2, 2) = 2 and
            // step = 2 + 1 + 2 = 5.
            float smallest = leadingGap < gap / 2f ? leadingGap : gap / 2f;
            gap = smallest;
            leadingGap = gap;
            int step = RenderHelpers.RoundToInt(leadingGap + 1f + gap);
            // A step of 1 or less ends the scan at once, because no smaller useful interval
            // exists.
            if (step <= 1)
            {
                return 1;
            }
            if (step < minStep)
            {
                minStep = step;
            }
        }
        if (minStep == int.MaxValue)
        {
            return 1;
        }
        return minStep;
    }

    /// <summary>
    /// Returns false when gridlines are off or Scaling is 3, and true for Mode2 1 or 3 or for
    /// series tokens 60 or 12. Otherwise it returns true only when the axis is not between
    /// categories, the painter's Depth is 0, and the token is neither 57 nor 59.
    /// </summary>
    internal static bool KeepsLabelsUnrotated(LogarithmicAxis axis, ChartSeries2 series)
    {
        if (!axis.ShowGridlines())
        {
            return false;
        }
        if (axis.Scaling() == (Alignment6)3)
        {
            return false;
        }
        if (axis.Mode2() == (ElementKind)1 || axis.Mode2() == (ElementKind)3)
        {
            return true;
        }
        if (series.LastToken() == (PatternKind2)60 || series.LastToken() == (PatternKind2)12)
        {
            return true;
        }
        if (axis.IsBetweenCategories()
            || axis.Painter().Depth() != 0
            || series.LastToken() == (PatternKind2)57
            || series.LastToken() == (PatternKind2)59)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true only when every test passes: gridlines shown, Scaling not 3,
    /// KeepsLabelsUnrotated false, Mode2 0 or 2, between categories, token neither 57 nor 59, and a
    /// painter Depth that is nonzero and not ±90.
    /// </summary>
    internal static bool UsesAngledLabels(LogarithmicAxis axis, ChartSeries2 series)
    {
        if (!axis.ShowGridlines())
        {
            return false;
        }
        if (axis.Scaling() == (Alignment6)3)
        {
            return false;
        }
        if (KeepsLabelsUnrotated(axis, series))
        {
            return false;
        }
        if (axis.Mode2() != 0 && axis.Mode2() != (ElementKind)2)
        {
            return false;
        }
        if (!axis.IsBetweenCategories())
        {
            return false;
        }
        if (series.LastToken() == (PatternKind2)57 || series.LastToken() == (PatternKind2)59)
        {
            return false;
        }
        if (System.Math.Abs(axis.Painter().Depth()) == 90)
        {
            return false;
        }
        if (axis.Painter().Depth() == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Width and height are maximised separately, so the result can pair the width of one label
    /// with the height of another; an empty list gives 0 by 0.
    /// </summary>
    internal static System.Drawing.Size MeasureMaxLabelSize(Canvas canvas, System.Collections.IList nodes, int angle, ItemTextFormat format, System.Drawing.SizeF area)
    {
        PagePreview preview = format.GetContext().Owner2();
        // SizeF is a struct passed by value, so the 4-unit widening changes only this method's
        // copy of the measuring area.
        area.Width += 4f;
        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < nodes.Count; index++)
        {
            ModelNode node = (ModelNode)nodes[index];
            string text = CellTextRenderer.FormatValue(preview.RendererHost(), node.GetValue(), node.GetName(), node.HasValue());
            System.Drawing.Size size = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, angle, format.Font(), area, (PatternKind)1, (PatternKind)1);
            if (size.Width > maxWidth)
            {
                maxWidth = size.Width;
            }
            if (size.Height > maxHeight)
            {
                maxHeight = size.Height;
            }
        }
        return new System.Drawing.Size(maxWidth, maxHeight);
    }

    internal static void MeasureEdgeLabels(Canvas canvas, LogarithmicAxis axis, ChartSeries2 series, bool vertical)
    {
        if (axis.Scaling() == (Alignment6)3)
        {
            return;
        }
        PagePreview preview = axis.Owner2();
        LayoutNode firstPoint = series.Points().GetSample(0);
        PatternKind2 token = series.LastToken();
        ItemTextFormat format = axis.Painter();
        string numberFormat = firstPoint.GetSubtitleText();
        bool linked = firstPoint.GetIsEnabled();
        bool isDate = false;
        // Auto-text formatting on the painter sends the values through FormatAxisValue instead of
        // the series' number format and linked flag.
        if (format.IsAutoText && firstPoint != null)
        {
            isDate = true;
        }
        int first = 0;
        int last = 0;
        // Only the first and last values are measured; a single value is both, so first and last
        // end up equal, and an empty list writes 0 to both fields.
        for (int index = 0; index < axis.values.Count; index++)
        {
            if (index != 0 && index != axis.values.Count - 1)
            {
                continue;
            }
            string text = "";
            // Each stored value is scaled by 10 raised to the cursor's Status, so a value of 3
            // with Status 2 is formatted as 300.
            double value = (double)axis.values[index] * System.Math.Pow(10d, (int)axis.Cursor().Status);
            if (isDate)
            {
                text = FormatAxisValue(axis, value);
            }
            else
            {
                if (ArrayConstantReader.IsOperatorToken(token))
                {
                    numberFormat = RecordTableEnumerator.b("", 4);
                }
                text = CellTextRenderer.FormatValue(preview.RendererHost(), value, numberFormat, linked);
            }
            System.Drawing.Size size = RotatedTextHelper.MeasureRotatedText(axis.Owner2().Canvas, text, format.Depth(), format.Font(), axis.Owner2().OverlayHost().OriginalBounds.Size, (PatternKind)1, (PatternKind)1);
            if (index == 0)
            {
                // Half the width is kept for vertical layout and half the height otherwise, which
                // is the part of an edge label that extends past the end of the axis.
                first = vertical ? size.Width / 2 : size.Height / 2;
            }
            if (index == axis.values.Count - 1)
            {
                last = vertical ? size.Width / 2 : size.Height / 2;
            }
        }
        // FitToPage swaps the two halves before they are stored into labelSpacing and tickLength.
        if (axis.FitToPage())
        {
            int swap = first;
            first = last;
            last = swap;
        }
        axis.labelSpacing = first;
        axis.tickLength = last;
    }

    internal static System.DateTime SerialToDate(double serial, bool use1904)
    {
        return RenderHelpers.FromExcelSerial(serial, use1904);
    }

    internal static int DateToSerial(System.DateTime date, bool use1904)
    {
        // The cast to int drops any fractional part of the serial, so time of day is lost on the
        // way back.
        return (int)RenderHelpers.ToExcelSerial(date, use1904);
    }

    internal static string FormatAxisValue(LogarithmicAxis axis, object value)
    {
        System.DateTime date = default;
        string format = axis.Painter().Caption();
        bool linked = axis.Painter().IsEnabled();
        string text = "";
        // Only Mode2 0 or 2 with Orientation 2 is formatted as a date; Convert.ToInt32 rounds the
        // value to the nearest whole serial, with halves going to the even number.
        if ((axis.Mode2() == 0 || axis.Mode2() == (ElementKind)2) && axis.Orientation() == (Orientation2)2)
        {
            date = SerialToDate(System.Convert.ToInt32(value), axis.Owner2().IsDirty());
            if (format != "")
            {
                // The result of ToString is discarded; it runs only to test the format string, and
                // any exception swaps in a fallback format chosen by Kind.
                try
                {
                    date.ToString(format);
                }
                catch
                {
                    if (axis.Kind() == (ValueRange)1)
                    {
                        format = RecordTableEnumerator.b("韃", 6);
                    }
                    else if (axis.Kind() == (ValueRange)2)
                    {
                        format = RecordTableEnumerator.b("韃", 6);
                    }
                    else
                    {
                        format = RecordTableEnumerator.b("韃", 6);
                    }
                }
            }
            else if (axis.Kind() == (ValueRange)1)
            {
                format = RecordTableEnumerator.b("紤", 6);
            }
            else if (axis.Kind() == (ValueRange)2)
            {
                format = RecordTableEnumerator.b("状", 6);
            }
            else
            {
                format = RecordTableEnumerator.b("韃", 6);
            }
            text = NumberFormatter.FormatWithContext(axis.Owner2().RendererHost(), date, format);
        }
        else
        {
            text = CellTextRenderer.FormatValue(axis.Owner2().RendererHost(), value, format, linked);
        }
        return text;
    }

    /// <summary>
    /// Kind 1 subtracts serials as days, Kind 2 counts calendar months, and any other kind counts
    /// calendar years, ignoring smaller fields. For example, 15 Mar 2021 against 20 Jan 2020 in
    /// months gives 12 + 3 - 1 = 14.
    /// </summary>
    internal static int GetUnitDifference(ValueRange unit, int serial1, int serial2, bool use1904)
    {
        int difference = default;
        System.DateTime date1 = SerialToDate((double)serial1, use1904), date2 = SerialToDate((double)serial2, use1904);
        if (unit == (ValueRange)1)
        {
            difference = serial1 - serial2;
        }
        else if (unit == (ValueRange)2)
        {
            difference = (date1.Year - date2.Year) * 12 + date1.Month - date2.Month;
        }
        else
        {
            difference = date1.Year - date2.Year;
        }
        return difference;
    }

    internal static int GetUnitDifferenceCeiling(ValueRange unit, int serial1, int serial2, bool use1904)
    {
        int difference = default;
        System.DateTime date1 = SerialToDate((double)serial1, use1904), date2 = SerialToDate((double)serial2, use1904);
        if (unit == (ValueRange)1)
        {
            difference = serial1 - serial2;
            return difference;
        }
        if (unit == (ValueRange)2)
        {
            difference = (date1.Year - date2.Year) * 12 + date1.Month - date2.Month;
            // A later day of month adds one, so 25 Mar 2021 against 20 Jan 2020 gives 15, while 15
            // Mar gives 14.
            if (date1.Day - date2.Day > 0)
            {
                difference++;
            }
            return difference;
        }
        difference = date1.Year - date2.Year;
        // For years, a later month adds one; otherwise a later day adds one. For example, 1 Mar
        // 2021 against 15 Jan 2020 gives 1 + 1 = 2.
        if (date1.Month - date2.Month > 0)
        {
            difference++;
        }
        else if (date1.Day - date2.Day > 0)
        {
            difference++;
        }
        return difference;
    }

    internal static int AddInterval(ValueRange baseUnit, ValueRange unit, int amount, int serial, bool use1904)
    {
        System.DateTime result = default;
        System.DateTime start = SerialToDate(serial, use1904);
        // Base unit 1 lets unit choose days, months or years; base unit 2 adds months only when
        // unit is 2 and years otherwise; any other base unit adds years. AddMonths and AddYears
        // clamp to the last valid day, so 31 Jan plus one month becomes the end of February.
        if (baseUnit == (ValueRange)1)
        {
            if (unit == (ValueRange)1)
            {
                result = start.AddDays(amount);
            }
            else if (unit == (ValueRange)2)
            {
                result = start.AddMonths(amount);
            }
            else
            {
                result = start.AddYears(amount);
            }
        }
        else if (baseUnit == (ValueRange)2)
        {
            if (unit == (ValueRange)2)
            {
                result = start.AddMonths(amount);
            }
            else
            {
                result = start.AddYears(amount);
            }
        }
        else
        {
            result = start.AddYears(amount);
        }
        return DateToSerial(result, use1904);
    }

    /// <summary>
    /// Kind 1 returns the serial as it is; Kind 2 moves to the first of the month and any other
    /// kind to 1 January, and building a new DateTime drops any time part.
    /// </summary>
    internal static int TruncateToUnit(ValueRange unit, int serial, bool use1904)
    {
        if (unit == (ValueRange)1)
        {
            return serial;
        }
        if (unit == (ValueRange)2)
        {
            System.DateTime date = SerialToDate(serial, use1904);
            System.DateTime monthStart = new System.DateTime(date.Year, date.Month, 1);
            return DateToSerial(monthStart, use1904);
        }
        System.DateTime yearDate = SerialToDate(serial, use1904);
        System.DateTime yearStart = new System.DateTime(yearDate.Year, 1, 1);
        return DateToSerial(yearStart, use1904);
    }

    /// <summary>
    /// A holder whose items are null or empty counts as one leaf, so a holder with one child
    /// holding three leaves and one leaf child gives 4.
    /// </summary>
    internal static int CountLeaves(IValueHolder holder)
    {
        int count = 0;
        if (holder.GetItems() == null)
        {
            return 1;
        }
        if (holder.GetItems().Count == 0)
        {
            return 1;
        }
        for (int index = 0; index < holder.GetItems().Count; index++)
        {
            count += CountLeaves(holder.GetItems()[index]);
        }
        return count;
    }

    /// <summary>
    /// Counts levels by following only the first child until Children() returns null, so any
    /// non-null child list reached must hold at least one node.
    /// </summary>
    private static int GetDepth(ModelNode node)
    {
        int depth = 0;
        while (node.Children() != null)
        {
            depth++;
            node = (ModelNode)(object)node.Children()[0];
        }
        return depth;
    }
}
