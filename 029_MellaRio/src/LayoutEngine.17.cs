/*
 * Produces the descending list of values for an axis and sizes the step so their labels fit.
 * LayoutItems drives the work: ComputeAxisRange picks the start, end, step and fill mode, and
 * AppendAxisValues refills the caller's ArrayList from them. MeasureLabels then sums the label
 * extents, and the step grows by one until they fit. The first and last values and the step are
 * then written back to the AxisRange. The rounding helpers feed ComputeAxisRange, while
 * CollectDescendants and HasNumericCells stand on their own.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Builds a new list holding ConvertToInt of each element's __n5feceb66ffc86f38d952786c result,
    /// in input order; each element is cast to CellValue2, so any other element type throws
    /// InvalidCastException.
    /// </summary>
    internal static ArrayList CollectDescendants(ArrayList values, bool convertFlag)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < values.Count; index++)
        {
            int converted = ConvertToInt(((CellValue2)values[index]).__n5feceb66ffc86f38d952786c(), convertFlag);
            result.Add(converted);
        }
        return result;
    }

    /// <summary>
    /// The values list is cleared and refilled in place and is the output, largest value first;
    /// axis is both read and updated.
    /// </summary>
    internal static void LayoutItems(Canvas context, AxisRange axis, double firstValue, double secondValue, ArrayList values, TokenKind kind, Rectangle bounds, bool horizontal, DataPoint point)
    {
        // The inputs are saved before the zero case and ComputeAxisRange can change them, so
        // AppendAxisValues still receives what the caller passed.
        double originalFirst = firstValue;
        double originalSecond = secondValue;
        axis.algu();
        // With both inputs zero the range would be empty, so the axis is given 10 and 1 and
        // firstValue becomes 10.
        if (firstValue == secondValue && firstValue == 0.0)
        {
            axis.__n6b86b273ff34fce19d6b804e(10.0);
            firstValue = 10.0;
            originalFirst = 10.0;
            axis.__nef2d127de37b942baad06145(1.0);
        }
        // Both flags are captured here because ComputeAxisRange later writes to the axis.
        bool firstAuto = axis.__n59e19706d51d39f66711c265();
        bool secondAuto = axis.__n670671cd97404156226e5079();
        double step = 0.0;
        int mode = 1;
        bool isPercent = point.aldh();
        // In percent mode a first value of exactly 100, or a second value of 1 or more, is pinned
        // on the axis as 100 or 1, but only where the matching flag is set.
        if (isPercent)
        {
            if (firstValue == 100.0 && axis.__n59e19706d51d39f66711c265())
            {
                axis.__n6b86b273ff34fce19d6b804e(100.0);
            }
            if (secondValue >= 1.0 && axis.__n670671cd97404156226e5079())
            {
                axis.__nef2d127de37b942baad06145(1.0);
            }
        }
        double rangeEnd = 0.0;
        double rangeStart = 0.0;
        // secondValue goes in as the start and firstValue as the end, so firstValue is treated as
        // the top of the range.
        ComputeAxisRange(ref rangeEnd, ref rangeStart, ref secondValue, ref firstValue, ref step, ref mode, axis, horizontal);
        AppendAxisValues(axis, mode, step, rangeStart, rangeEnd, values, originalFirst, originalSecond, firstAuto, secondAuto, isPercent);
        int measured = MeasureLabels(context, axis, horizontal, point, bounds);
        int available = 0;
        // The room for labels comes from the header styles in interactive mode, otherwise from the
        // bounds width when horizontal and the height when not.
        if (axis.algu().IsInteractiveMode())
        {
            if (horizontal)
            {
                available = (int)axis.algu().GetHeaderStyles().oko();
            }
            else
            {
                available = (int)axis.algu().GetHeaderStyles().okq();
            }
        }
        else if (horizontal)
        {
            available = bounds.Width;
        }
        else
        {
            available = bounds.Height;
        }
        // Each pass adds 1 to the step and rebuilds the list, so labels thin out until they fit.
        // Shrinking stops once the list has 3 or fewer values. A zero available size skips the
        // loop.
        while (axis.__n35135aaa6cc23891b40cb3f3() && values.Count > 3 && measured > available && available != 0)
        {
            step += 1.0;
            AppendAxisValues(axis, mode, step, rangeStart, rangeEnd, values, originalFirst, originalSecond, firstAuto, secondAuto, isPercent);
            measured = MeasureLabels(context, axis, horizontal, point, bounds);
        }
        // Because the list is descending, values[0] is the largest and becomes the value set
        // earlier to 10 or 100, and the last entry becomes the smallest.
        if (values.Count >= 2)
        {
            axis.__n6b86b273ff34fce19d6b804e(axis.algy((double)values[0]));
            axis.__nef2d127de37b942baad06145(axis.algy((double)values[values.Count - 1]));
            if (axis.__n35135aaa6cc23891b40cb3f3())
            {
                axis.__ne7f6c011776e8db7cd330b54(axis.algy(step));
            }
            if (axis.__n624b60c58c9d8bfb6ff1886c())
            {
                axis.algt(axis.__n8527a891e224136950ff32ca());
            }
        }
    }

    /// <summary>
    /// Each path leaves mode at 1 or 2, and some paths also overwrite startValue or endValue with
    /// values taken from the axis.
    /// </summary>
    private static void ComputeAxisRange(ref double rangeEnd, ref double rangeStart, ref double startValue, ref double endValue, ref double step, ref int mode, AxisRange axis, bool horizontal)
    {
        double start;
        double end;
        step = 1.0;
        // When this flag is off, the step comes from the axis and both ends are truncated toward
        // zero, with one step added to the end. For example, start 2.7, end 9.4 and step 2 give a
        // range of 2 to 11.
        if (!axis.__n35135aaa6cc23891b40cb3f3())
        {
            step = axis.algx(axis.__n8527a891e224136950ff32ca());
            start = (int)startValue;
            end = (int)endValue + step;
        }
        else
        {
            // When the flag is on, the step stays 1 and both ends go through the magnitude
            // helpers.
            start = RoundUpMagnitude(startValue);
            end = RoundDownMagnitude(endValue);
        }
        rangeStart = start;
        rangeEnd = end;
        // With both flags set, a range that is non-negative at both ends is anchored at 0, and any
        // other range is anchored at its start, which is also written to the axis; mode ends as 2.
        if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            mode = 3;
            if (start >= 0.0 && end >= 0.0)
            {
                axis.__nef2d127de37b942baad06145(axis.algy(0.0));
                mode = 2;
                rangeStart = 0.0;
                return;
            }
            axis.__nef2d127de37b942baad06145(axis.algy(start));
            mode = 2;
            rangeStart = start;
            return;
        }
        // Only the second flag is set, so the end is taken from the axis and the list counts down
        // from it (mode 1).
        if (!axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            mode = 1;
            rangeEnd = axis.algx(axis.__nb17ef6d19c7a5b1ee83b907c());
            endValue = rangeEnd;
            return;
        }
        // Only the first flag is set, so the start is taken from the axis and the list counts up
        // from it.
        if (axis.__n59e19706d51d39f66711c265() && !axis.__n670671cd97404156226e5079())
        {
            mode = 2;
            rangeStart = axis.algx(axis.__nf5ca38f748a1d6eaf726b8a4());
            startValue = rangeStart;
            return;
        }
        // Neither flag is set, so both ends come from the axis.
        mode = 2;
        rangeStart = axis.algx(axis.__nf5ca38f748a1d6eaf726b8a4());
        rangeEnd = axis.algx(axis.__nb17ef6d19c7a5b1ee83b907c());
        startValue = axis.algx(axis.__nf5ca38f748a1d6eaf726b8a4());
        endValue = axis.algx(axis.__nb17ef6d19c7a5b1ee83b907c());
    }

    /// <summary>
    /// Every mode leaves the list in descending order.
    /// </summary>
    private static void AppendAxisValues(AxisRange axis, int mode, double step, double start, double end, ArrayList values, double originalFirst, double originalSecond, bool firstAuto, bool secondAuto, bool isPercent)
    {
        // The list is cleared first so that each call in the LayoutItems loop replaces the
        // previous values rather than adding to them.
        values.Clear();
        // Mode 1 counts down from end. Once below start, it continues only while
        // SubtractWithPrecision(start, value) is less than step. Values under alhb are replaced by
        // alhb when the second flag is off.
        if (mode == 1)
        {
            double value = end;
            while (value >= start || DrawingUtils.SubtractWithPrecision(start, value) < step)
            {
                if (!axis.__n670671cd97404156226e5079() && value < axis.alhb())
                {
                    values.Add(axis.alhb());
                }
                else
                {
                    values.Add(value);
                }
                value -= step;
            }
            return;
        }
        // Mode 2 counts up while value is less than end plus step, so it can overshoot end by one
        // tick; start 0, end 10, step 3 gives 0, 3, 6, 9, 12.
        if (mode == 2)
        {
            double value = start;
            // Values above alha are replaced by alha when the first flag is off.
            while (value <= end || value < end + step)
            {
                if (!axis.__n59e19706d51d39f66711c265() && value > axis.alha())
                {
                    values.Add(axis.alha());
                }
                else
                {
                    values.Add(value);
                }
                value += step;
            }
            // The list is reversed so that mode 2 output matches the descending order of mode 1.
            values.Reverse();
            return;
        }
        // Any other mode fills outward from 0: first 0 up to end, reversed, then from -step down
        // to start, so 0 appears exactly once between the two halves.
        double current = 0.0;
        while (current <= end || DrawingUtils.SubtractWithPrecision(current, end) < step)
        {
            if (!axis.__n59e19706d51d39f66711c265() && current > axis.alha())
            {
                values.Add(axis.alha());
            }
            else
            {
                values.Add(current);
            }
            current += step;
        }
        values.Reverse();
        // The negative half starts one step below zero, and values under alhb are replaced by alhb
        // when the second flag is off.
        current = 0.0 - step;
        while (current >= start || DrawingUtils.SubtractWithPrecision(start, current) < step)
        {
            if (!axis.__n670671cd97404156226e5079() && current < axis.alhb())
            {
                values.Add(axis.alhb());
            }
            else
            {
                values.Add(current);
            }
            current -= step;
        }
    }

    /// <summary>
    /// Takes the ceiling of the magnitude and keeps the sign, so 2.1 gives 3, -2.1 gives -3 and 0
    /// gives 0.
    /// </summary>
    private static int RoundAwayFromZero(double value)
    {
        if (value >= 0.0)
        {
            return (int)Math.Ceiling(value);
        }
        return -(int)Math.Ceiling(-value);
    }

    /// <summary>
    /// Returns the total label length along the axis, read from axis.alfz, for comparison with the
    /// available length in LayoutItems.
    /// </summary>
    private static int MeasureLabels(Canvas context, AxisRange axis, bool horizontal, DataPoint point, Rectangle bounds)
    {
        // With alignment None, 0 is returned and the shrinking loop in LayoutItems ends.
        if (axis.__n6f4b6612125fb3a0daecd279() == Alignment.None)
        {
            return 0;
        }
        SheetPreview preview = axis.algu();
        CellMetrics metrics = axis.__ne7f6c011776e8db7cd330b54();
        DrawingElement element = point.alco().afzb(0);
        string format = element.__n4523540f1504cd17100c4835();
        bool linked = element.__n4ec9599fc203d176a301536c();
        bool useRenderer = false;
        // The LabelRenderer path is used only when the metrics flag is set and the element is
        // non-null; otherwise NumberFormatter5 formats the value.
        if (metrics.__n4e07408562bedb8b60ce05c1() && element != null)
        {
            useRenderer = true;
        }
        int total = 0;
        for (int index = 0; index < axis.alfz.Count; index++)
        {
            double value = axis.algy((double)axis.alfz[index]);
            // Percent values are divided by 100 and formatted with "%", so 50 is rendered from
            // 0.5.
            if (point.aldh())
            {
                value /= 100.0;
                format = "%";
            }
            string text;
            if (useRenderer)
            {
                text = LabelRenderer.xpu(preview.PrintSetup(), value, format, linked);
            }
            else
            {
                text = NumberFormatter5.aaqp(axis, value);
            }
            Size available = new Size(bounds.Width, bounds.Height);
            Size size = TextMeasurer.akzp(axis.algu().__nd59eced1ded07f84c145592f(), text, metrics.__nef2d127de37b942baad06145(), metrics.__n19581e27de7ced00ff1ce50b(), available, TextAlignment.Center, TextAlignment.Center);
            // The first and last labels count only half their extent, and each label then gives
            // back 1 or 2 pixels. For example, three horizontal labels 20 wide total 9 + 18 + 9 =
            // 36.
            bool isEdge = index == 0 || index == axis.alfz.Count - 1;
            if (horizontal)
            {
                if (isEdge)
                {
                    total += size.Width / 2;
                }
                else
                {
                    total += size.Width;
                }
            }
            else
            {
                if (isEdge)
                {
                    total += size.Height / 2;
                }
                else
                {
                    total += size.Height;
                }
            }
            if (isEdge)
            {
                total--;
            }
            else
            {
                total -= 2;
            }
        }
        return (int)(total + 0.5);
    }

    /// <summary>
    /// For negative input this returns the negated RoundDown of the magnitude. For other input it
    /// adds 1 when RoundDown changed the value, so a value RoundDown leaves alone comes back
    /// unchanged.
    /// </summary>
    private static double RoundDownMagnitude(double value)
    {
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (!positive)
        {
            return -DrawingUtils.RoundDown(value);
        }
        double result = DrawingUtils.RoundDown(value);
        if (result != value)
        {
            result += 1.0;
        }
        return result;
    }

    /// <summary>
    /// This is the mirror of RoundDownMagnitude: the extra 1 is added to the magnitude on the
    /// negative side, not the positive side.
    /// </summary>
    private static double RoundUpMagnitude(double value)
    {
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (positive)
        {
            return DrawingUtils.RoundDown(value);
        }
        double result = DrawingUtils.RoundDown(value);
        if (result != value)
        {
            result += 1.0;
        }
        return -result;
    }

    /// <summary>
    /// Returns false when any row's kind is String, Error or Boolean, and also for an empty
    /// collection.
    /// </summary>
    private static bool HasNumericCells(SheetPreview preview)
    {
        for (int i = 0; i < preview.RowCollection().Count; i++)
        {
            Cell cell = preview.RowCollection().__n5feceb66ffc86f38d952786c(i);
            if (cell.__n8527a891e224136950ff32ca() == TokenKind.String)
            {
                return false;
            }
            if (cell.__n8527a891e224136950ff32ca() == TokenKind.Error)
            {
                return false;
            }
            if (cell.__n8527a891e224136950ff32ca() == TokenKind.Boolean)
            {
                return false;
            }
        }
        // This second pass runs only after the whole first pass, so a rejected kind anywhere
        // overrides a flagged cell earlier in the collection.
        for (int i = 0; i < preview.RowCollection().Count; i++)
        {
            Cell cell = preview.RowCollection().__n5feceb66ffc86f38d952786c(i);
            if (cell.__n4a44dc15364204a80fe80e90())
            {
                return true;
            }
        }
        return false;
    }
}
