/*
 * Adjusts the step size for a numeric axis and sorts PatternKind2 values by their integer codes.
 * NormalizeMagnitude and ReduceToRange move a value one place up or down the 1, 2, 5, 10 sequence.
 * They find the value's leading significant digit by reading its current-culture string form.
 * ClipSegment snaps lower and upper bounds onto a grid spaced by the step, counts the intervals
 * between them, and then calls one of those two helpers to coarsen or refine the step, which is
 * its only output. The kind predicates are switches over fixed integer sets, and IsLineBreak sets
 * the interval limit in ClipSegment.
 */
using System;
using System.Globalization;

internal partial struct ArrayConstantReader
{
    private static void NormalizeMagnitude(ref double value)
    {
        // The current culture's decimal separator is skipped along with zeros when scanning
        // fractions, so 0,05 and 0.05 both give a leading digit of 5.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        // The sign is removed so the string has no minus sign at index 0, and it is restored at
        // the end.
        value = Math.Abs(value);
        // Stays 1 when value is exactly 1, because neither branch below runs, so 1 steps to 2.
        int leadingDigit = 1;
        if (value > 1d)
        {
            // For values above 1 the first character of the default string form is the leading
            // digit, so 350 gives 3.
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0d)
        {
            // Zero has no leading digit and is returned unchanged.
            value = 0d;
            return;
        }
        if (value < 1d)
        {
            string text = value.ToString();
            // Leading zeros and the separator are skipped, so 0.025 gives 2.
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                leadingDigit = int.Parse(text[index].ToString());
                break;
            }
        }
        // From 1 or 5 the step doubles (1→2, 5→10), and from any other digit, such as 2, it is
        // multiplied by 2.5 (2→5, 20→50).
        if (leadingDigit == 1 || leadingDigit == 5)
        {
            value = 2d * value;
        }
        else
        {
            value = value * 5d / 2d;
        }
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Steps down the 1, 2, 5 sequence, with the same sign, zero and leading-digit handling as
    /// NormalizeMagnitude.
    /// </summary>
    private static void ReduceToRange(ref double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = Math.Abs(value);
        int leadingDigit = 1;
        if (value > 1d)
        {
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0d)
        {
            value = 0d;
            return;
        }
        if (value < 1d)
        {
            string text = value.ToString();
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                leadingDigit = int.Parse(text[index].ToString());
                break;
            }
        }
        // A leading 1 or 2 is halved (10→5, 2→1), and any other digit is multiplied by 0.4 (5→2,
        // 50→20).
        if (leadingDigit == 1 || leadingDigit == 2)
        {
            value = value / 2d;
        }
        else
        {
            value = value * 2d / 5d;
        }
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Matches fourteen codes, and each one is one above a code in IsKeywordKind's list.
    /// </summary>
    internal static bool IsOperatorToken(PatternKind2 kind)
    {
        switch ((int)kind)
        {
            case 2:
            case 5:
            case 8:
            case 11:
            case 16:
            case 20:
            case 23:
            case 26:
            case 30:
            case 33:
            case 39:
            case 42:
            case 52:
            case 55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Seven codes, where 12 and 13 are also the two that IsLineBreak accepts.
    /// </summary>
    internal static bool IsSeparatorKind(PatternKind2 kind)
    {
        switch ((int)kind)
        {
            case 12:
            case 13:
            case 60:
            case 61:
            case 62:
            case 63:
            case 64:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Codes 1 and 4 here are also the two that IsNameStart accepts.
    /// </summary>
    private static bool IsKeywordKind(PatternKind2 kind)
    {
        switch ((int)kind)
        {
            case 1:
            case 4:
            case 7:
            case 10:
            case 15:
            case 19:
            case 22:
            case 25:
            case 29:
            case 32:
            case 38:
            case 41:
            case 51:
            case 54:
                return true;
            default:
                return false;
        }
    }

    private static bool IsLineBreak(PatternKind2 kind)
    {
        int value = (int)kind;
        return value == 13 || value == 12;
    }

    private static bool IsBracketKind(PatternKind2 kind)
    {
        int value = (int)kind;
        // Codes 57 to 59 appear in none of the other predicates' sets.
        return value == 57 || value == 58 || value == 59;
    }

    private static bool IsNameStart(PatternKind2 kind)
    {
        int value = (int)kind;
        return value == 1 || value == 4;
    }

    /// <summary>
    /// Mode 1 finds lower by walking down from maximum, mode 2 finds upper by walking up from
    /// minimum, and any other mode walks both from zero; a bound that is not computed keeps minimum
    /// or maximum.
    /// </summary>
    internal static void ClipSegment(LogarithmicAxis axis, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool firstOption, bool secondOption)
    {
        double lower = minimum;
        double upper = maximum;
        // Grid points are rounded to the step's digit count as they are generated.
        int digits = RenderHelpers.CountSignificantDigits(step);
        if (mode == 1)
        {
            double value = maximum;
            if (axis.PrintComments())
            {
                // Leaves lower at the largest grid point not above minimum: maximum 10, minimum
                // 3.5, step 1 visits 10 down to 3, then stops at 2 because 3.5 - 2 is not below 1.
                while (value >= minimum || minimum - value < step)
                {
                    value = RenderHelpers.RoundToDigits(value, digits);
                    lower = value;
                    value = RenderHelpers.SubtractWithPrecision(value, step);
                }
                // When the data minimum is within a step of lower and close to it relative to the
                // span from maximum, one more step is added below. For example, maximum 10, lower
                // 2, data minimum 2.2, step 1 gives 7.8/8 = 0.975, so lower becomes 1. A lower of
                // 0 is never extended.
                if (!(RenderHelpers.SubtractWithPrecision(dataMinimum, lower) > step)
                    && (dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523
                    && lower != 0d)
                {
                    lower = RenderHelpers.RoundToDigits(lower - step, digits);
                }
            }
            else
            {
                lower = axis.BottomMargin();
            }
        }
        else if (mode == 2)
        {
            double value = minimum;
            if (axis.CenterVertically())
            {
                // Leaves upper at the smallest grid point not below maximum: minimum 0, maximum
                // 9.5, step 1 stops after 10 because 11 is not below 10.5.
                while (value <= maximum || value < maximum + step)
                {
                    value = RenderHelpers.RoundToDigits(value, digits);
                    upper = value;
                    value = RenderHelpers.AddWithPrecision(value, step);
                }
                if (!(RenderHelpers.SubtractWithPrecision(upper, dataMaximum) > step)
                    && (dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523
                    && upper != 0d)
                {
                    upper = RenderHelpers.RoundToDigits(upper + step, digits);
                }
            }
            else
            {
                upper = axis.LeftMargin();
            }
        }
        else
        {
            // Starting from zero keeps 0 on the grid; if minimum is at least one step above zero
            // this loop never runs and lower stays minimum.
            double value = 0d;
            if (axis.PrintComments())
            {
                while (value >= minimum || minimum - value < step)
                {
                    value = RenderHelpers.RoundToDigits(value, digits);
                    lower = value;
                    value = RenderHelpers.SubtractWithPrecision(value, step);
                }
                if (!(RenderHelpers.SubtractWithPrecision(dataMinimum, lower) > step)
                    && (dataMinimum - maximum) / (lower - maximum) > 0.9523809523809523
                    && lower != 0d)
                {
                    lower = RenderHelpers.RoundToDigits(lower - step, digits);
                }
            }
            else
            {
                lower = axis.BottomMargin();
            }
            value = 0d;
            if (axis.CenterVertically())
            {
                while (value <= maximum || value < maximum + step)
                {
                    value = RenderHelpers.RoundToDigits(value, digits);
                    upper = value;
                    value = RenderHelpers.AddWithPrecision(value, step);
                }
                if (!(RenderHelpers.SubtractWithPrecision(upper, dataMaximum) > step)
                    && (dataMaximum - minimum) / (upper - minimum) > 0.9523809523809523
                    && upper != 0d)
                {
                    upper = RenderHelpers.RoundToDigits(upper + step, digits);
                }
            }
            else
            {
                upper = axis.LeftMargin();
            }
        }

        double previousStep = step;
        // Number of intervals between the snapped bounds, for example lower 0, upper 12, step 1
        // gives 12.
        double count = (upper - lower) / step;
        // The allowed interval count is 10 when the owner's view mode is one of the IsLineBreak
        // codes, and 11 otherwise.
        int limit = IsLineBreak(axis.Owner2().ViewModeValue()) ? 10 : 11;
        // Too many intervals, or exactly the limit with ScrollX at lower, coarsens the step by one
        // place (12 intervals at step 1 makes the step 2).
        if (count > limit || (axis.Owner2().ScrollX == lower && count == limit))
        {
            NormalizeMagnitude(ref step);
            return;
        }
        // Otherwise a finer step is tried and kept only if the span stays within ten of them: a
        // span of 4 at step 1 becomes step 0.5, but a span of 8 goes back to 1.
        ReduceToRange(ref step);
        if (upper - lower > 10d * step)
        {
            step = previousStep;
        }
    }
}
