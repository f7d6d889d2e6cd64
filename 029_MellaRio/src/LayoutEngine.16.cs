/*
 * Fits an axis's tick labels into a rectangle. It measures one sample label, works out how much
 * room a label takes along the axis, and counts how many labels the axis range produces. When the
 * labels do not fit, it turns them (0 to 45 to 90 degrees) or picks a coarser step and unit, and
 * writes the result back into the axis through its setters. Which of three paths runs depends on
 * the flags __n35135aaa6cc23891b40cb3f3 and __n624b60c58c9d8bfb6ff1886c. With both set, a step is
 * chosen from the current scale. With only the first set, the step also honours the unit from
 * __n9400f1b21cb527d7fa3d3eab and the step from __n4ec9599fc203d176a301536c. Otherwise only the
 * rotation is adjusted.
 */
using System;

internal partial struct LayoutEngine
{
    private static void LayOutLabels(Canvas context, AxisRange axis, System.Drawing.Rectangle bounds, TokenKind kind, bool vertical, bool keepRotation)
    {
        // labelSize is the length one label takes along the axis, and available is the length of
        // the axis side of bounds; every fit test compares count * (labelSize + spacing) with
        // available.
        float labelSize, available;
        SheetPreview preview = axis.algu();
        // spacing is added to labelSize in each fit test and in the perLine division, so a nonzero
        // gap would shrink how many labels fit.
        float spacing = 0;
        // Only this one label, formatted from the value also used as minimum below, is measured,
        // and its size stands in for every label in the fit tests.
        string text = NumberFormatter5.aaqp(axis, (object)axis.__nb17ef6d19c7a5b1ee83b907c());
        System.Drawing.SizeF sizef = new System.Drawing.SizeF((float)bounds.Width, (float)bounds.Height);
        bool autoRotate = axis.__ne7f6c011776e8db7cd330b54().__n7902699be42c8a8e46fbbb45();
        // The text is measured centred within the full size of bounds, using the font-related
        // value from preview and the setting read from the axis label object.
        System.Drawing.Size size = TextMeasurer.akzp(preview.__nd59eced1ded07f84c145592f(), text, 0, axis.__ne7f6c011776e8db7cd330b54().__n19581e27de7ced00ff1ce50b(), sizef, TextAlignment.Center, TextAlignment.Center);
        // Stacked labels on a vertical axis take their height along the axis, whatever the angle.
        if (vertical)
        {
            available = bounds.Height;
            labelSize = size.Height;
        }
        else
        {
            available = bounds.Width;
            // With auto-rotation the width is used first, because the loops below start from angle
            // 0 and turn the labels only if they don't fit. Angle 0 is handled before the sine
            // formula because sin 0 would divide by zero. At other angles the extent is height /
            // sin(|angle|): a 30 px high label at 45 degrees takes 30 / 0.7071 ≈ 42.4 px.
            if (autoRotate)
                labelSize = size.Width;
            else if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
                labelSize = size.Width;
            else if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 90 || axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == -90)
                labelSize = size.Height;
            else
                labelSize = (float)(size.Height / System.Math.Sin(System.Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180));
        }
        // Both bounds are truncated toward zero by the int cast.
        int minimum = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int maximum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        ValueScale scale = axis.__nd4735e3a265e16eee03f5971();
        int count;
        // The label count is aaqr's result plus one in this case; otherwise it is the bare result,
        // raised to 1 so the fit test never runs with zero labels.
        if (axis.__n5feceb66ffc86f38d952786c() || preview.IsReady())
            count = NumberFormatter5.aaqr(scale, minimum, maximum, axis.algu().ShowHeaders()) + 1;
        else
        {
            count = NumberFormatter5.aaqr(scale, minimum, maximum, axis.algu().ShowHeaders());
            if (count == 0)
                count = 1;
        }

        // This path picks a step from scratch, starting at the current scale.
        if (axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c())
        {
            // The loop tries the current angle first, then 45 degrees, which is tested again
            // through continue. A turn to 90 degrees is not tested again and falls through to the
            // break.
            while (true)
            {
                // The test is strict, so labels that exactly fill the space count as not fitting
                // on this path.
                if (count * (labelSize + spacing) < available)
                {
                    // Everything fits, so the step is 1 in the current scale and the method ends
                    // here.
                    axis.__ne7f6c011776e8db7cd330b54((double)1);
                    axis.algt(1);
                    axis.algy(axis.__nd4735e3a265e16eee03f5971());
                    axis.algo(axis.__nd4735e3a265e16eee03f5971());
                    return;
                }
                if (autoRotate && !keepRotation)
                {
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(45);
                        labelSize = (float)(size.Height / Math.Sin(Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180));
                        continue;
                    }
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 45)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(90);
                        // At 90 degrees the extent is just the height, as in the case at the top.
                        labelSize = size.Height;
                    }
                }
                break;
            }
            // After any automatic turn the extent is doubled before the step is computed: the 42.4
            // px example becomes 84.8 px.
            if (autoRotate && !keepRotation && axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() > 0)
            {
                labelSize *= 2;
            }
            // perLine is how many labels fit along the axis; Max keeps it at least 1, so a label
            // wider than the space cannot cause a division by zero. With available 400 and
            // labelSize 84.8, perLine is 4.
            int perLine = System.Math.Max(1, (int)(available / (labelSize + spacing)));
            int steps;
            // steps is count / perLine rounded up: 31 labels with perLine 4 give 8.
            if (count % perLine == 0)
                steps = count / perLine;
            else
                steps = count / perLine + 1;
            // A day step is snapped to calendar-like steps. 1 or 2 stay as is, up to 7 becomes 7,
            // and up to 14 becomes 14 with algt(7). Up to 30 becomes 1 month, up to 360 becomes
            // ceil(steps/30) months, and more becomes ceil(steps/360) years. Steps 8 gives 14
            // days, and steps 95 gives 4 months.
            if (axis.__nd4735e3a265e16eee03f5971() == ValueScale.Days)
            {
                if (steps <= 2)
                {
                    axis.__ne7f6c011776e8db7cd330b54((double)steps);
                    axis.algt(1);
                    axis.algy(axis.__nd4735e3a265e16eee03f5971());
                    axis.algo(axis.__nd4735e3a265e16eee03f5971());
                }
                else if (steps <= 7)
                {
                    axis.__ne7f6c011776e8db7cd330b54((double)7);
                    axis.algt(1);
                    axis.algy(axis.__nd4735e3a265e16eee03f5971());
                    axis.algo(axis.__nd4735e3a265e16eee03f5971());
                }
                else if (steps <= 14)
                {
                    axis.__ne7f6c011776e8db7cd330b54((double)14);
                    axis.algt(7);
                    axis.algy(axis.__nd4735e3a265e16eee03f5971());
                    axis.algo(axis.__nd4735e3a265e16eee03f5971());
                }
                else if (steps <= 30)
                {
                    axis.__ne7f6c011776e8db7cd330b54((double)1);
                    axis.algt(1);
                    axis.algy(ValueScale.Months);
                    axis.algo(ValueScale.Months);
                }
                else if (steps <= 360)
                {
                    // Rounds up: 95 / 30 is 3 remainder 5, so 4.
                    axis.__ne7f6c011776e8db7cd330b54((double)(steps % 30 == 0 ? steps / 30 : steps / 30 + 1));
                    // algt gets half of what __n8527a891e224136950ff32ca reads, truncated, and 1
                    // when that half truncates to 0 (4 gives 2, 1 gives 1).
                    axis.algt(((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2)));
                    axis.algy(ValueScale.Months);
                    axis.algo(ValueScale.Months);
                }
                else
                {
                    axis.__ne7f6c011776e8db7cd330b54((double)(steps % 360 == 0 ? steps / 360 : steps / 360 + 1));
                    axis.algt(((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2)));
                    axis.algy(ValueScale.Years);
                    axis.algo(ValueScale.Years);
                }
            }
            else if (axis.__nd4735e3a265e16eee03f5971() == ValueScale.Months)
            {
                // Fewer than 12 month steps stay in months; otherwise the step becomes
                // ceil(steps/12) years, so 13 gives 2.
                if (steps < 12)
                {
                    axis.__ne7f6c011776e8db7cd330b54((double)steps);
                    axis.algt(((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2)));
                    axis.algy(ValueScale.Months);
                    axis.algo(ValueScale.Months);
                }
                else
                {
                    axis.__ne7f6c011776e8db7cd330b54((double)(steps % 12 == 0 ? steps / 12 : steps / 12 + 1));
                    axis.algt(((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2)));
                    axis.algy(ValueScale.Years);
                    axis.algo(ValueScale.Years);
                }
            }
            else
            {
                // Any scale other than days or months is set to years, with steps used unchanged
                // as the count.
                axis.__ne7f6c011776e8db7cd330b54((double)steps);
                axis.algt(((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2)));
                axis.algy(ValueScale.Years);
                axis.algo(ValueScale.Years);
            }
            // The return stops the two later paths from running.
            return;
        }

        // This path keeps an existing unit and step where it can. The label count is recomputed
        // from the __n9400f1b21cb527d7fa3d3eab unit, divided by the __n4ec9599fc203d176a301536c
        // step and passed through DrawingUtils.RoundUp.
        if (axis.__n35135aaa6cc23891b40cb3f3())
        {
            int stepCount = DrawingUtils.RoundUp((float)(NumberFormatter5.aaqp(axis.__n9400f1b21cb527d7fa3d3eab(), minimum, maximum, axis.algu().ShowHeaders()) / axis.__n4ec9599fc203d176a301536c()));
            if (axis.__n5feceb66ffc86f38d952786c() || preview.IsReady())
                count = stepCount + 1;
            else
            {
                count = stepCount;
                if (count == 0)
                    count = 1;
            }
            // This loop turns the labels the same way as the first path, but a fit keeps the
            // existing unit and step unchanged.
            while (true)
            {
                if (count * (labelSize + spacing) < available)
                {
                    axis.algy(axis.__n9400f1b21cb527d7fa3d3eab());
                    axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    return;
                }
                if (autoRotate && !keepRotation)
                {
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(45);
                        labelSize = (float)(size.Height / Math.Sin(Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180));
                        continue;
                    }
                    if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 45)
                    {
                        axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(90);
                        labelSize = size.Height;
                    }
                }
                break;
            }
            if (autoRotate && !keepRotation && axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() > 0)
            {
                labelSize *= 2;
            }
            int perLine = System.Math.Max(1, (int)(available / (labelSize + spacing)));
            int steps;
            if (count % perLine == 0)
                steps = count / perLine;
            else
                steps = count / perLine + 1;
            // For the finer day steps (up to 14), the current scale is used only when the existing
            // unit compares as less than or equal to it as an enum value. Otherwise the existing
            // unit and step are kept.
            if (axis.__nd4735e3a265e16eee03f5971() == ValueScale.Days)
            {
                if (steps <= 2)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() <= axis.__nd4735e3a265e16eee03f5971())
                    {
                        axis.algy(axis.__nd4735e3a265e16eee03f5971());
                        axis.__ne7f6c011776e8db7cd330b54((double)steps);
                        // When __n8527a891e224136950ff32ca reads below the existing step, the
                        // existing step is written back instead.
                        if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                            axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                    else
                    {
                        axis.algy(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (steps <= 7)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() <= axis.__nd4735e3a265e16eee03f5971())
                    {
                        axis.algy(axis.__nd4735e3a265e16eee03f5971());
                        axis.__ne7f6c011776e8db7cd330b54((double)7);
                        if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                            axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                    else
                    {
                        axis.algy(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (steps <= 14)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() <= axis.__nd4735e3a265e16eee03f5971())
                    {
                        axis.algy(axis.__nd4735e3a265e16eee03f5971());
                        axis.__ne7f6c011776e8db7cd330b54((double)14);
                        if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                            axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                    else
                    {
                        axis.algy(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (steps <= 30)
                {
                    // From 15 to 360 steps an existing Years unit is kept with its step; any other
                    // unit is moved to months.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == ValueScale.Years)
                    {
                        axis.algy(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                    else
                    {
                        axis.algy(ValueScale.Months);
                        axis.__ne7f6c011776e8db7cd330b54((double)1);
                        // The existing step can raise the result only when the existing unit is
                        // also Months.
                        if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == ValueScale.Months)
                            axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else if (steps <= 360)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == ValueScale.Years)
                    {
                        axis.algy(axis.__n9400f1b21cb527d7fa3d3eab());
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                    else
                    {
                        axis.algy(ValueScale.Months);
                        axis.__ne7f6c011776e8db7cd330b54((double)(steps % 30 == 0 ? steps / 30 : steps / 30 + 1));
                        if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == ValueScale.Months)
                            axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    }
                }
                else
                {
                    // Beyond 360 day steps the unit is years, rounded up; the existing step
                    // applies only when the existing unit is also Years.
                    axis.__ne7f6c011776e8db7cd330b54((double)(steps % 360 == 0 ? steps / 360 : steps / 360 + 1));
                    axis.algy(ValueScale.Years);
                    if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == ValueScale.Years)
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                }
            }
            else if (axis.__nd4735e3a265e16eee03f5971() == ValueScale.Months)
            {
                // Under 12 month steps, a non-month unit keeps its step but is set to years. A
                // month unit takes the larger of steps and the existing step, so steps 5 with
                // existing step 3 gives 5.
                if (steps < 12)
                {
                    if (axis.__n9400f1b21cb527d7fa3d3eab() != ValueScale.Months)
                    {
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                        axis.algy(ValueScale.Years);
                    }
                    else if (axis.__n4ec9599fc203d176a301536c() <= steps)
                    {
                        axis.__ne7f6c011776e8db7cd330b54((double)steps);
                        axis.algy(ValueScale.Months);
                    }
                    else
                    {
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                        axis.algy(ValueScale.Months);
                    }
                }
                else
                {
                    // Converts to years, rounding up: 25 gives 3.
                    if (steps % 12 == 0)
                        steps = steps / 12;
                    else
                        steps = steps / 12 + 1;
                    // The existing step wins only when the existing unit is not Months and its
                    // step is larger than the year count.
                    if (axis.__n9400f1b21cb527d7fa3d3eab() == ValueScale.Months || axis.__n4ec9599fc203d176a301536c() <= steps)
                        axis.__ne7f6c011776e8db7cd330b54((double)steps);
                    else
                        axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                    axis.algy(ValueScale.Years);
                }
            }
            else
            {
                // Other scales take the larger of steps and the existing step, in years.
                if (axis.__n4ec9599fc203d176a301536c() <= steps)
                    axis.__ne7f6c011776e8db7cd330b54((double)steps);
                else
                    axis.__ne7f6c011776e8db7cd330b54(axis.__n4ec9599fc203d176a301536c());
                axis.algy(ValueScale.Years);
            }
            return;
        }

        // Only __n624b60c58c9d8bfb6ff1886c is set on this path: algt gets the halved value (at
        // least 1), and algo gets the scale from __ne629fa6598d732768f7c726b.
        if (axis.__n624b60c58c9d8bfb6ff1886c())
        {
            axis.algt(((int)(axis.__n8527a891e224136950ff32ca() / 2) == 0 ? 1 : (int)(axis.__n8527a891e224136950ff32ca() / 2)));
            axis.algo(axis.__ne629fa6598d732768f7c726b());
        }
        // Without auto-rotation, or when the caller asks to keep the rotation, nothing more is
        // changed.
        if (!autoRotate || keepRotation)
            return;
        // The count is the unit count for the __ne629fa6598d732768f7c726b scale, divided by the
        // __n8527a891e224136950ff32ca value.
        int unitCount = DrawingUtils.RoundUp((float)(NumberFormatter5.aaqp(axis.__ne629fa6598d732768f7c726b(), minimum, maximum, axis.algu().ShowHeaders()) / axis.__n8527a891e224136950ff32ca()));
        if (axis.__n5feceb66ffc86f38d952786c() || preview.IsReady())
            count = unitCount + 1;
        else
        {
            count = unitCount;
            if (count == 0)
                count = 1;
        }
        // This test is the opposite of the earlier ones: an exact fit is accepted here. A turn to
        // 45 degrees recomputes the extent and tests again. A turn to 90 degrees, or any other
        // angle, ends the method without a further test, and the extent is never doubled on this
        // path.
        while (count * (labelSize + spacing) > available)
        {
            if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 0)
            {
                axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(45);
                labelSize = (float)(size.Height / Math.Sin(Math.Abs(axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) * Math.PI / 180));
            }
            else if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() == 45)
            {
                axis.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(90);
                return;
            }
            else
                return;
        }
    }
}
