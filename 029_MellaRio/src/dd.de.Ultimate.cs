/*
 * Chooses label rotation and tick spacing for a date axis from the space its labels need. The
 * label for the axis maximum is measured once, and its extent along the axis (width, height, or
 * height divided by the sine of the angle) is multiplied by the tick count and compared with the
 * length available. Which of three paths runs depends on two boolean flags on the axis. When
 * labels do not fit and auto-rotation is allowed, the angle is stepped 0, then 45, then 90. The
 * chosen major unit, base units and angle are written back onto the axis, which is the method's
 * only output.
 */
using System;
using System.Drawing;

internal partial struct LayoutSolver
{
    /// <summary>
    /// Mutates axis state instead of returning a result: major unit, the aoxp/aoxu/aoxk values and
    /// the label angle may all change. keepRotation suppresses every angle change even when
    /// auto-rotation is enabled.
    /// </summary>
    private static void LayoutRotatedText(Canvas context, AxisScale3 axis, Rectangle bounds, TokenKind5 kind, bool isVertical, bool keepRotation)
    {
        PageRenderer2 page = axis.Renderer();
        float extraWidth = 0f;
        // Only the maximum value's label is measured, and its size stands in for every tick label
        // in the fit tests below.
        string text = AxisGridPainter.FormatCellValue(axis, axis.Maximum());
        SizeF boundsSize = new SizeF(bounds.Width, bounds.Height);
        bool autoRotate = axis.__ne7f6c011776e8db7cd330b54().__n7902699be42c8a8e46fbbb45();
        // Measured against the full bounds with centered alignment, so textSize is the unrotated
        // box of one label.
        Size textSize = TextMeasurer2.aedx(page.__nd59eced1ded07f84c145592f(), text, 0, axis.__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b(), boundsSize, Alignment4.Center, Alignment4.Center);

        float available;
        float labelExtent;
        // On a vertical axis, labels are stacked along the height, so rotation is ignored and the
        // label height is the extent.
        if (isVertical)
        {
            available = bounds.Height;
            labelExtent = textSize.Height;
        }
        else
        {
            available = bounds.Width;
            // Auto-rotation measures unrotated width first, because the loops below decide the
            // angle later.
            if (autoRotate || axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
            {
                labelExtent = textSize.Width;
            }
            else if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 90
                || axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == -90)
            {
                labelExtent = textSize.Height;
            }
            else
            {
                // For other fixed angles, the extent along the axis is the height divided by
                // sin(angle). For example, a height of 10 at 45 degrees gives 10 / 0.707 ≈ 14.14.
                labelExtent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180d));
            }
        }

        // Axis bounds are truncated to int before being passed to the counting helpers.
        int minValue = (int)axis.Maximum();
        int maxValue = (int)axis.Minimum();
        ScaleInfo unit = axis.__nd4735e3a265e16eee03f5971();
        int count;
        // When either of these flags is set, one extra tick is counted, so the fit test reserves
        // room for both end labels.
        if (axis.__n5feceb66ffc86f38d952786c() || page.IsLayoutDirty())
        {
            count = AxisGridPainter.CountMonthsBetween(unit, minValue, maxValue, axis.Renderer().IsPrintable()) + 1;
        }
        else
        {
            // This case compares against the value returned by RecordTableEnumerator.b. When it
            // matches, the unit is forced to Years, and a measured marker width is added to every
            // label's extent.
            if (axis.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
            {
                unit = ScaleInfo.Years;
                axis.__n6b86b273ff34fce19d6b804e(ScaleInfo.Years);
                count = AxisGridPainter.CountMonthsBetween(unit, minValue, maxValue, axis.Renderer().IsPrintable());
                Size markerSize = TextMeasurer2.aedx(page.__nd59eced1ded07f84c145592f(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 0, axis.__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b(), boundsSize, Alignment4.Center, Alignment4.Center);
                extraWidth = markerSize.Width;
                extraWidth /= 2f;
                // Halves the marker width and then adds that half less 3. A marker 20 wide gives
                // 10, then 10 + 10 - 3 = 17 extra per label.
                extraWidth += extraWidth - 3f;
            }
            else
            {
                count = AxisGridPainter.CountMonthsBetween(unit, minValue, maxValue, axis.Renderer().IsPrintable());
            }
            // A zero count is raised to 1 so the step division below always has a tick to spread.
            if (count == 0)
            {
                count = 1;
            }
        }

        // First path, taken when both flags are set. The tick spacing is derived entirely here
        // from the axis's current unit.
        if (axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c())
        {
            // Tries to fit every tick. A 0 degree angle is retried once at 45 degrees. A 45 degree
            // angle moves to 90 degrees without a retest. Any other case leaves the loop.
            while (true)
            {
                // If every label fits side by side, the densest spacing is kept: major unit 1 in
                // the current unit, and the method ends.
                if (count * (labelExtent + extraWidth) < available)
                {
                    axis.SetMajorUnit(1d);
                    axis.aoxp(1d);
                    axis.aoxu(axis.__nd4735e3a265e16eee03f5971());
                    axis.aoxk(axis.__nd4735e3a265e16eee03f5971());
                    return;
                }
                if (autoRotate && !keepRotation)
                {
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(45);
                        labelExtent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180d));
                        continue;
                    }
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 45)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(90);
                        labelExtent = textSize.Height;
                    }
                }
                // Reached with labels still overflowing. The spacing is then widened by the step
                // computation that follows.
                break;
            }

            // Rotated labels get double extent, which thins ticks further. Only the marker case at
            // exactly 90 degrees is exempt.
            if (autoRotate && !keepRotation && axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() > 0
                && (axis.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)
                    || axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() != 90))
            {
                labelExtent *= 2f;
            }

            // This is the number of labels that fit along the axis, never below 1. For example,
            // 300 available over an extent of 20 with no extra width gives 15.
            int perLine = System.Math.Max(1, (int)(available / (labelExtent + extraWidth)));
            // Ceiling of count / perLine, which is how many ticks each label slot must cover. For
            // example, 40 ticks over 15 slots gives a step of 3.
            int step = count % perLine == 0 ? count / perLine : count / perLine + 1;

            // Day steps are snapped to natural spans: 1–2 days, a week, a fortnight, one month,
            // whole months, then whole years.
            if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days)
            {
                if (step <= 2)
                {
                    axis.SetMajorUnit(step);
                    axis.aoxp(1d);
                    axis.aoxu(axis.__nd4735e3a265e16eee03f5971());
                    axis.aoxk(axis.__nd4735e3a265e16eee03f5971());
                }
                else if (step <= 7)
                {
                    // A step of 3 to 7 days rounds up to one label per week.
                    axis.SetMajorUnit(7d);
                    axis.aoxp(1d);
                    axis.aoxu(axis.__nd4735e3a265e16eee03f5971());
                    axis.aoxk(axis.__nd4735e3a265e16eee03f5971());
                }
                else if (step <= 14)
                {
                    axis.SetMajorUnit(14d);
                    axis.aoxp(7d);
                    axis.aoxu(axis.__nd4735e3a265e16eee03f5971());
                    axis.aoxk(axis.__nd4735e3a265e16eee03f5971());
                }
                else if (step <= 30)
                {
                    // Steps of 15 to 30 days switch the units to Months with a major unit of 1.
                    axis.SetMajorUnit(1d);
                    axis.aoxp(1d);
                    axis.aoxu(ScaleInfo.Months);
                    axis.aoxk(ScaleInfo.Months);
                }
                else if (step <= 360)
                {
                    // Converts days to months by rounding up with 30-day months, then sets aoxp to
                    // half the major unit, never below 1. For example, a step of 45 days gives 2
                    // months and an aoxp of 1.
                    axis.SetMajorUnit(step % 30 == 0 ? step / 30 : step / 30 + 1);
                    int half = (int)(axis.MajorUnit() / 2d);
                    axis.aoxp(half == 0 ? 1 : half);
                    axis.aoxu(ScaleInfo.Months);
                    axis.aoxk(ScaleInfo.Months);
                }
                else
                {
                    // Converts days to years with 360-day years, rounding up. For example, 400
                    // days gives 2.
                    axis.SetMajorUnit(step % 360 == 0 ? step / 360 : step / 360 + 1);
                    int half = (int)(axis.MajorUnit() / 2d);
                    axis.aoxp(half == 0 ? 1 : half);
                    axis.aoxu(ScaleInfo.Years);
                    axis.aoxk(ScaleInfo.Years);
                }
            }
            else if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
            {
                // Month steps below 12 stay in months. Steps of 12 or more are converted to years.
                if (step < 12)
                {
                    axis.SetMajorUnit(step);
                    int half = (int)(axis.MajorUnit() / 2d);
                    axis.aoxp(half == 0 ? 1 : half);
                    axis.aoxu(ScaleInfo.Months);
                    axis.aoxk(ScaleInfo.Months);
                }
                else
                {
                    // Ceiling of months / 12. For example, a step of 30 gives 3 years.
                    axis.SetMajorUnit(step % 12 == 0 ? step / 12 : step / 12 + 1);
                    int half = (int)(axis.MajorUnit() / 2d);
                    axis.aoxp(half == 0 ? 1 : half);
                    axis.aoxu(ScaleInfo.Years);
                    axis.aoxk(ScaleInfo.Years);
                }
            }
            else
            {
                // Any other current unit falls back to the step value in Years.
                axis.SetMajorUnit(step);
                int half = (int)(axis.MajorUnit() / 2d);
                axis.aoxp(half == 0 ? 1 : half);
                axis.aoxu(ScaleInfo.Years);
                axis.aoxk(ScaleInfo.Years);
            }
        }
        else if (axis.__n35135aaa6cc23891b40cb3f3() && !axis.__n624b60c58c9d8bfb6ff1886c())
        {
            // Second path, taken when only the first flag is set. Ticks are counted in the
            // __n9400… unit and divided by the __n4ec… value, which also acts as the minimum major
            // unit below.
            int stepCount = GeometryHelper2.acfn((float)(AxisGridPainter.CountYearsBetween(axis.__n9400f1b21cb527d7fa3d3eab(), minValue, maxValue, axis.Renderer().IsPrintable()) / axis.__n4ec9599fc203d176a301536c()));
            if (axis.__n5feceb66ffc86f38d952786c() || page.IsLayoutDirty())
            {
                count = stepCount + 1;
            }
            else
            {
                count = stepCount;
                if (count == 0)
                {
                    count = 1;
                }
            }

            // Same rotation search as the first path. It exits early, keeping the preset unit and
            // major unit, when all labels fit.
            while (true)
            {
                if (count * (labelExtent + extraWidth) < available)
                {
                    axis.aoxu(axis.__n9400f1b21cb527d7fa3d3eab());
                    axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                    return;
                }
                if (autoRotate && !keepRotation)
                {
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(45);
                        labelExtent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180d));
                        continue;
                    }
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 45)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(90);
                        labelExtent = textSize.Height;
                    }
                }
                break;
            }

            // Unlike the first path, there is no marker exemption here: any positive angle doubles
            // the extent.
            if (autoRotate && !keepRotation && axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() > 0)
            {
                labelExtent *= 2f;
            }

            int perLine = System.Math.Max(1, (int)(available / (labelExtent + extraWidth)));
            int step = count % perLine == 0 ? count / perLine : count / perLine + 1;

            // Each day branch follows one pattern. A preset unit coarser than Days wins outright.
            // Otherwise the snapped span is used, raised to at least the __n4ec… value.
            if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Days)
            {
                if (step <= 2)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971())
                    {
                        axis.aoxu(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.aoxu(axis.__nd4735e3a265e16eee03f5971());
                    axis.SetMajorUnit(step);
                    if (axis.MajorUnit() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (step <= 7)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971())
                    {
                        axis.aoxu(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.aoxu(axis.__nd4735e3a265e16eee03f5971());
                    axis.SetMajorUnit(7d);
                    if (axis.MajorUnit() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (step <= 14)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971())
                    {
                        axis.aoxu(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.aoxu(axis.__nd4735e3a265e16eee03f5971());
                    axis.SetMajorUnit(14d);
                    if (axis.MajorUnit() < axis.__n4ec9599fc203d176a301536c())
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (step <= 30)
                {
                    // From the month range upward, only a preset Years unit overrides. A preset
                    // Months unit instead sets the floor for the major unit.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years)
                    {
                        axis.aoxu(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.aoxu(ScaleInfo.Months);
                    axis.SetMajorUnit(1d);
                    if (axis.MajorUnit() < axis.__n4ec9599fc203d176a301536c()
                        && axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months)
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (step <= 360)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years)
                    {
                        axis.aoxu(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        return;
                    }
                    axis.aoxu(ScaleInfo.Months);
                    axis.SetMajorUnit(step % 30 == 0 ? step / 30 : step / 30 + 1);
                    if (axis.MajorUnit() < axis.__n4ec9599fc203d176a301536c()
                        && axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months)
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else
                {
                    // Year spans use 360-day years. The __n4ec… floor applies only when the preset
                    // unit is also Years.
                    axis.SetMajorUnit(step % 360 == 0 ? step / 360 : step / 360 + 1);
                    axis.aoxu(ScaleInfo.Years);
                    if (axis.MajorUnit() < axis.__n4ec9599fc203d176a301536c()
                        && axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Years)
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                    }
                }
            }
            else if (axis.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
            {
                if (step < 12)
                {
                    // If the preset unit is not Months, the labels fall back to Years with the
                    // preset major unit.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() != ScaleInfo.Months)
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        axis.aoxu(ScaleInfo.Years);
                        return;
                    }
                    // Otherwise the major unit is the larger of the computed step and the preset
                    // minimum.
                    if (axis.__n4ec9599fc203d176a301536c() <= step)
                    {
                        axis.SetMajorUnit(step);
                        axis.aoxu(ScaleInfo.Months);
                    }
                    else
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        axis.aoxu(ScaleInfo.Months);
                    }
                }
                else
                {
                    // Months are rounded up to whole years here, before the preset unit is
                    // checked.
                    step = step % 12 == 0 ? step / 12 : step / 12 + 1;
                    // A preset Months unit at this size is replaced by Years using the converted
                    // step, and the preset floor is ignored.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == ScaleInfo.Months)
                    {
                        axis.SetMajorUnit(step);
                        axis.aoxu(ScaleInfo.Years);
                        return;
                    }
                    if (axis.__n4ec9599fc203d176a301536c() <= step)
                    {
                        axis.SetMajorUnit(step);
                        axis.aoxu(ScaleInfo.Years);
                    }
                    else
                    {
                        axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                        axis.aoxu(ScaleInfo.Years);
                    }
                }
            }
            else
            {
                // Any other unit uses the larger of step and preset, always in Years.
                if (axis.__n4ec9599fc203d176a301536c() <= step)
                {
                    axis.SetMajorUnit(step);
                }
                else
                {
                    axis.SetMajorUnit(axis.__n4ec9599fc203d176a301536c());
                }
                axis.aoxu(ScaleInfo.Years);
            }
        }
        else
        {
            // Third path, taken when the first flag is clear. When the second flag is set, aoxp is
            // reset to half the current major unit (minimum 1) and aoxk is copied from __ne629….
            if (!axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c())
            {
                int half = (int)(axis.MajorUnit() / 2d);
                axis.aoxp(half == 0 ? 1 : half);
                axis.aoxk(axis.__ne629fa6598d732768f7c726b());
            }
            // Without auto-rotation, or when rotation is pinned, this path changes nothing
            // further.
            if (!autoRotate || keepRotation)
            {
                return;
            }

            // Ticks are counted from the axis's existing unit and major unit, because no spacing
            // is chosen on this path. Only the angle may change.
            int stepCount = GeometryHelper2.acfn((float)(AxisGridPainter.CountYearsBetween(axis.__ne629fa6598d732768f7c726b(), minValue, maxValue, axis.Renderer().IsPrintable()) / axis.MajorUnit()));
            if (axis.__n5feceb66ffc86f38d952786c() || page.IsLayoutDirty())
            {
                count = stepCount + 1;
            }
            else
            {
                count = stepCount;
                if (count == 0)
                {
                    count = 1;
                }
            }

            // While labels overflow, the angle moves 0 to 45 with a retest, then 45 to 90 and the
            // method returns. The spacing is never widened here.
            while (count * (labelExtent + extraWidth) > available)
            {
                // A nonzero angle other than 45 is left unchanged and the method returns.
                if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() != 0)
                {
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 45)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(90);
                    }
                    return;
                }
                // Switches to 45 degrees and recomputes the extent as height / sin 45, so the loop
                // condition tests the rotated labels.
                axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(45);
                labelExtent = (float)(textSize.Height / Math.Sin(Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180d));
            }
        }
    }
}
