/*
 * Sizes the labels of a date axis and chooses its label interval, step, unit scale and format, so
 * that the labels fit along the given rectangle. It measures one sample label, counts the date
 * units from LeftMargin to BottomMargin, and checks whether that many labels fit in the available
 * extent. When they don't fit and the painter is focused, it tilts the painter's Depth angle from
 * 0 to 45 and then to 90 degrees, unless calcOnly is set. It then derives how many units each
 * label must cover. Which of three branches runs depends on PrintGridlines and DraftQuality, and
 * every branch writes its results back into the axis and its painter.
 */
using System;
using System.Drawing;

internal partial struct ArrayConstantReader
{
    /// <summary>
    /// Chooses the label interval, base unit and rotation of a date axis so that its labels fit.
    /// </summary>
    /// <param name="calcOnly">Checks that only labels rectangle should be calculated without actual drawing.</param>
    private static void LayoutText(Canvas canvas,
            LogarithmicAxis axis, Rectangle rect,
            PatternKind2 kind,
            bool isLeft, bool calcOnly)
    {
        // The owner supplies the canvas used for measuring and the printing flag that decides
        // whether the end label is counted.
        PagePreview chartAxis = axis.Owner2();
        // Extra spacing added to every label's length; it stays zero except for the special
        // caption case below.
        float height = 0.0f;
        // The label for the axis value at LeftMargin is the only one measured, and its size is
        // used as the size of every label.
        string formatText = LabelRenderer.FormatAxisValue(axis, axis.LeftMargin());
        SizeF size = new SizeF(rect.Width, rect.Height);
        bool vert = axis.Painter().IsFocused();
        // The measurement is unrotated (angle 0) and bounded by the rectangle's size.
        Size sz =
            RotatedTextHelper.
            MeasureRotatedArea(chartAxis.Canvas,
            formatText, 0, axis.Painter().Font(), size,
            PatternKind.TopLeft,
            PatternKind.TopLeft);
        float l;
        float extent;
        // Labels along the height cost their text height each; the extent is the rectangle's
        // height.
        if (isLeft)
        {
            extent = rect.Height;
            l = sz.Height;
        }
        else
        {
            // Along the width, the cost depends on Depth, used as an angle in degrees: 0 gives the
            // text width, ±90 gives the height, and other angles give height / sin(angle). For
            // example, a 10 px high label at 45 degrees costs 10 / 0.707 ≈ 14.1 px.
            extent = rect.Width;
            // When vert is true, the unrotated width is used whatever Depth is.
            if (vert)
                l = sz.Width;
            else if (axis.Painter().Depth() == 0)
                l = sz.Width;
            else if (axis.Painter().Depth() == 90 || axis.Painter().Depth() == -90)
                l = sz.Height;
            else
                l = (float)(sz.Height / Math.Sin(Math.Abs(axis.Painter().Depth()) * Math.PI / 180));
        }
        // Both margins are truncated to int before the unit difference is taken.
        int start = (int)axis.LeftMargin();
        int end = (int)axis.BottomMargin();
        ValueRange type = axis.Kind();
        int labelCount;
        // Between categories or while printing, both end points get a label, hence the +1: a span
        // of 5 units gives 6 labels.
        if (axis.IsBetweenCategories() || chartAxis.IsPrinting())
        {
            labelCount = LabelRenderer.GetUnitDifference(type, start, end, axis.Owner2().IsDirty()) + 1;
        }
        else
        {
            // This caption forces year units on the axis itself, so that later checks of
            // axis.Kind() see Year. Each label is also given extra spacing derived from the
            // caption's measured width.
            if (axis.Printer().Caption() == "200.-221")
            {
                type = ValueRange.Year;
                axis.Kind(ValueRange.Year);
                labelCount = LabelRenderer.GetUnitDifference(type, start, end, axis.Owner2().IsDirty());
                Size textSize =
                 RotatedTextHelper.MeasureRotatedArea(chartAxis.
                           Canvas,
                           "200.-221", 0,
                           axis.Painter().Font(), size,
                           PatternKind.TopLeft,
                           PatternKind.TopLeft);
                // These steps give width − 3: a width of 40 becomes 20, then 20 + 17 = 37.
                height = textSize.Width;
                height = height / 2f;
                height += height - 3f;
            }
            else
            {
                labelCount =
                      LabelRenderer.GetUnitDifference(type, start, end,
                      axis.Owner2().IsDirty());
            }
            // At least one label is counted when the endpoints are not both labelled.
            if (labelCount == 0)
            {
                labelCount = 1;
            }
        }

        // First branch: with gridlines and draft quality, the result is expressed through
        // Interval, Step, Scale and Format.
        if (axis.PrintGridlines() && axis.DraftQuality())
        {
            // If all labels fit, one label per unit is kept. Otherwise the loop retries once at 45
            // degrees when the labels may be rotated, because after Depth becomes 45 the Depth ==
            // 0 test fails.
            while (true)
            {
                if (labelCount * (l + height) < extent)
                {
                    axis.Interval(1d);
                    axis.Step(1d);
                    axis.Scale(axis.Kind());
                    axis.Format(axis.Kind());
                    return;
                }
                if (vert && !calcOnly && axis.Painter().Depth() == 0)
                {
                    axis.Painter().Depth(45);
                    l = (float)(sz.Height / Math.
                        Sin(Math.Abs(axis.Painter().Depth())
                        * Math.PI / 180));
                    continue;
                }
                break;
            }
            // Labels that still don't fit at 45 degrees are turned to 90, where each costs its
            // text height.
            if (vert && !calcOnly && axis.Painter().Depth() == 45)
            {
                axis.Painter().Depth(90);
                l = sz.Height;
            }
            // Any tilted label's length is doubled, except with the special caption at 90 degrees.
            if (vert && !calcOnly && axis.Painter().Depth() > 0)
            {
                if (axis.Printer().Caption() == "200.-221")
                {
                    if (axis.Painter().Depth() != 90) l *= 2f;
                }
                else
                {
                    l *= 2f;
                }
            }

            // row is how many labels fit. It is at least 1, so the divisions below never divide by
            // zero.
            int row = System.Math.Max(1, (int)(extent / (l + height)));
            int val;
            // Ceiling division: 25 labels with 10 that fit gives 3 units per label.
            if (labelCount % row == 0)
            {
                val = (labelCount / row);
            }
            else
            {
                val = (labelCount / row + 1);
            }
            int hour = val;
            // Day units: up to 2 keeps days, up to 7 uses a week with step 1, up to 14 uses two
            // weeks with step 7, and up to 30 uses one month. Up to 360 uses ceil(hour / 30)
            // months, and beyond that ceil(hour / 360) years. For example, 45 days becomes an
            // interval of 2 months.
            if (axis.Kind() == ValueRange.Day)
            {
                if (hour <= 2)
                {
                    axis.Interval(hour);
                    axis.Step(1d);
                    axis.Scale(axis.Kind());
                    axis.Format(axis.Kind());
                }
                else if (hour <= 7)
                {
                    axis.Interval(7d);
                    axis.Step(1d);
                    axis.Scale(axis.Kind());
                    axis.Format(axis.Kind());
                }
                else if (hour <= 14)
                {
                    axis.Interval(14d);
                    axis.Step(7d);
                    axis.Scale(axis.Kind());
                    axis.Format(axis.Kind());
                }
                else if (hour <= 30)
                {
                    axis.Interval(1d);
                    axis.Step(1d);
                    axis.Scale(ValueRange.Month);
                    axis.Format(ValueRange.Month);
                }
                else if (hour <= 360)
                {
                    axis.Interval(hour % 30 == 0 ? hour / 30 : hour / 30 + 1);
                    // Step is TopMargin halved and truncated, with a minimum of 1: a TopMargin of
                    // 5 gives 2, and a TopMargin of 1 gives 0, which becomes 1.
                    axis.Step((int)(axis.TopMargin() / 2d) == 0 ? 1 : (int)(axis.TopMargin() / 2d));
                    axis.Scale(ValueRange.Month);
                    axis.Format(ValueRange.Month);
                }
                else
                {
                    axis.Interval(hour % 360 == 0 ? hour / 360 : hour / 360 + 1);
                    axis.Step((int)(axis.TopMargin() / 2d) == 0 ? 1 : (int)(axis.TopMargin() / 2d));
                    axis.Scale(ValueRange.Year);
                    axis.Format(ValueRange.Year);
                }
            }
            else if (axis.Kind() == ValueRange.Month)
            {
                // Month units: under 12 keeps months, otherwise the count is converted to years
                // rounded up, so 30 months gives 3.
                if (hour < 12)
                {
                    axis.Interval(hour);
                    axis.Step((int)(axis.TopMargin() / 2d) == 0 ? 1 : (int)(axis.TopMargin() / 2d));
                    axis.Scale(ValueRange.Month);
                    axis.Format(ValueRange.Month);
                }
                else
                {
                    axis.Interval(hour % 12 == 0 ? hour / 12 : hour / 12 + 1);
                    axis.Step((int)(axis.TopMargin() / 2d) == 0 ? 1 : (int)(axis.TopMargin() / 2d));
                    axis.Scale(ValueRange.Year);
                    axis.Format(ValueRange.Year);
                }
            }
            else
            {
                // Any other unit kind treats the count directly as years.
                axis.Interval(hour);
                axis.Step((int)(axis.TopMargin() / 2d) == 0 ? 1 : (int)(axis.TopMargin() / 2d));
                axis.Scale(ValueRange.Year);
                axis.Format(ValueRange.Year);
            }
        }
        else if (axis.PrintGridlines() && !axis.DraftQuality())
        {
            // Second branch: units are counted in the PaperSource unit and divided by RightMargin,
            // rounded up. For example, 100 units with a RightMargin of 7 gives ceil(14.29) = 15.
            int unitCount = RenderHelpers.CeilingToInt((float)(LabelRenderer.GetUnitDifferenceCeiling(axis.PaperSource(), start, end, axis.Owner2().IsDirty()) / axis.RightMargin()));
            if (axis.IsBetweenCategories() || chartAxis.IsPrinting())
            {
                labelCount = unitCount + 1;
            }
            else
            {
                labelCount = unitCount;
                if (labelCount == 0)
                {
                    labelCount = 1;
                }
            }
            while (true)
            {
                // When everything fits, the PaperSource unit and RightMargin are used directly;
                // Step and Format are left as they are.
                if (labelCount * (l + height) < extent)
                {
                    axis.Scale(axis.PaperSource());
                    axis.Interval(axis.RightMargin());
                    return;
                }
                if (vert && !calcOnly && axis.Painter().Depth() == 0)
                {
                    axis.Painter().Depth(45);
                    l = (float)(sz.Height / Math.Sin(Math.Abs(axis.Painter().Depth()) * Math.PI / 180));
                    continue;
                }
                break;
            }
            if (vert && !calcOnly && axis.Painter().Depth() == 45)
            {
                axis.Painter().Depth(90);
                l = sz.Height;
            }
            // Unlike the first branch, tilted labels are always doubled here.
            if (vert && !calcOnly && axis.Painter().Depth() > 0)
            {
                l *= 2f;
            }

            int gap = System.Math.Max(1, (int)(extent / (l + height)));
            int val;
            if (labelCount % gap == 0)
            {
                val = labelCount / gap;
            }
            else
            {
                val = labelCount / gap + 1;
            }
            // These are the same day thresholds as above, but the PaperSource unit takes over when
            // it compares greater than Kind. When TopMargin is below RightMargin, the computed
            // interval is raised to RightMargin.
            if (axis.Kind() == ValueRange.Day)
            {
                if (val <= 2)
                {
                    if (axis.PaperSource() <= axis.Kind())
                    {
                        axis.Scale(axis.Kind());
                        axis.Interval(val);
                        if (axis.TopMargin() < axis.RightMargin())
                            axis.Interval(axis.RightMargin());
                    }
                    else
                    {
                        axis.Scale(axis.PaperSource());
                        axis.Interval(axis.RightMargin());
                    }
                }
                else if (val <= 7)
                {
                    if (axis.PaperSource() <= axis.Kind())
                    {
                        axis.Scale(axis.Kind());
                        axis.Interval(7d);
                        if (axis.TopMargin() < axis.RightMargin())
                            axis.Interval(axis.RightMargin());
                    }
                    else
                    {
                        axis.Scale(axis.PaperSource());
                        axis.Interval(axis.RightMargin());
                    }
                }
                else if (val <= 14)
                {
                    if (axis.PaperSource() <= axis.Kind())
                    {
                        axis.Scale(axis.Kind());
                        axis.Interval(14d);
                        if (axis.TopMargin() < axis.RightMargin())
                            axis.Interval(axis.RightMargin());
                    }
                    else
                    {
                        axis.Scale(axis.PaperSource());
                        axis.Interval(axis.RightMargin());
                    }
                }
                else if (val <= 30)
                {
                    // A Year PaperSource keeps its own unit and RightMargin for the month- and
                    // year-sized cases.
                    if (axis.PaperSource() == ValueRange.Year)
                    {
                        axis.Scale(axis.PaperSource());
                        axis.Interval(axis.RightMargin());
                    }
                    else
                    {
                        axis.Scale(ValueRange.Month);
                        axis.Interval(1d);
                        if (axis.TopMargin() < axis.RightMargin() && axis.PaperSource() == ValueRange.Month)
                            axis.Interval(axis.RightMargin());
                    }
                }
                else if (val <= 360)
                {
                    if (axis.PaperSource() == ValueRange.Year)
                    {
                        axis.Scale(axis.PaperSource());
                        axis.Interval(axis.RightMargin());
                    }
                    else
                    {
                        axis.Scale(ValueRange.Month);
                        axis.Interval(val % 30 == 0 ? val / 30 : val / 30 + 1);
                        if (axis.TopMargin() < axis.RightMargin() && axis.PaperSource() == ValueRange.Month)
                            axis.Interval(axis.RightMargin());
                    }
                }
                else
                {
                    // RightMargin overrides the computed year interval only when PaperSource is
                    // Year.
                    axis.Interval(val % 360 == 0 ? val / 360 : val / 360 + 1);
                    axis.Scale(ValueRange.Year);
                    if (axis.TopMargin() < axis.RightMargin() && axis.PaperSource() == ValueRange.Year)
                        axis.Interval(axis.RightMargin());
                }
            }
            else if (axis.Kind() == ValueRange.Month)
            {
                if (val < 12)
                {
                    // A non-month PaperSource switches to years at RightMargin, even for short
                    // spans.
                    if (axis.PaperSource() != ValueRange.Month)
                    {
                        axis.Interval(axis.RightMargin());
                        axis.Scale(ValueRange.Year);
                    }
                    else if (axis.RightMargin() <= val)
                    {
                        // RightMargin acts as a minimum interval, so the larger of val and
                        // RightMargin is used.
                        axis.Interval(val);
                        axis.Scale(ValueRange.Month);
                    }
                    else
                    {
                        axis.Interval(axis.RightMargin());
                        axis.Scale(ValueRange.Month);
                    }
                }
                else
                {
                    // The months are converted to years rounded up, overwriting val.
                    int log = val % 12 == 0 ? val / 12 : val / 12 + 1;
                    val = log;
                    // A Month PaperSource uses the computed year count whatever RightMargin is.
                    if (axis.PaperSource() == ValueRange.Month)
                    {
                        axis.Interval(val);
                        axis.Scale(ValueRange.Year);
                    }
                    else if (axis.RightMargin() <= val)
                    {
                        axis.Interval(val);
                        axis.Scale(ValueRange.Year);
                    }
                    else
                    {
                        axis.Interval(axis.RightMargin());
                        axis.Scale(ValueRange.Year);
                    }
                }
            }
            else
            {
                // Other kinds use years, with an interval equal to the larger of val and
                // RightMargin.
                if (axis.RightMargin() <= val)
                    axis.Interval(val);
                else
                    axis.Interval(axis.RightMargin());
                axis.Scale(ValueRange.Year);
            }
        }
        else
        {
            // Third branch: no interval is chosen. Draft quality only sets Step and sets Format
            // from PaperSize, after which only the rotation may change.
            if (axis.DraftQuality())
            {
                axis.Step((int)(axis.TopMargin() / 2d) == 0 ? 1 : (int)(axis.TopMargin() / 2d));
                axis.Format(axis.PaperSize());
            }
            // Rotation is skipped entirely when labels cannot rotate or only the rectangle is
            // being calculated.
            if (!vert || calcOnly)
            {
                return;
            }
            // Units are counted in the PaperSize unit and divided by TopMargin, rounded up.
            int unitCount = RenderHelpers.CeilingToInt((float)(LabelRenderer.GetUnitDifferenceCeiling(axis.PaperSize(), start, end, axis.Owner2().IsDirty()) / axis.TopMargin()));
            if (axis.IsBetweenCategories() || chartAxis.IsPrinting())
            {
                labelCount = unitCount + 1;
            }
            else
            {
                labelCount = unitCount;
                if (labelCount == 0)
                {
                    labelCount = 1;
                }
            }
            // Depth 0 moves to 45 and the fit is tested again. A Depth of 45 moves to 90 and
            // returns without recomputing the length, and any other nonzero Depth returns
            // unchanged.
            while (labelCount * (l + height) > extent)
            {
                if (axis.Painter().Depth() == 0)
                {
                    axis.Painter().Depth(45);
                    l = (float)(sz.Height / Math.Sin(Math.Abs(axis.Painter().Depth()) * Math.PI / 180));
                }
                else
                {
                    if (axis.Painter().Depth() == 45)
                    {
                        axis.Painter().Depth(90);
                    }
                    return;
                }
            }
        }
    }
}
