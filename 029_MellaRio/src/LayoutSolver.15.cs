/*
 * Picks the major tick unit for a chart axis and holds the key-kind tests it relies on.
 * ComputeAxisTicks works out trial lower and upper bounds from the anchor mode, then counts how
 * many units span them. Too many steps grow the unit through NormalizeToUnit. Otherwise
 * ReduceToNiceFraction shrinks it, and the old unit is restored if the result would be too fine.
 * Only majorUnit leaves the method, through its ref parameter.
 */
using System;
using System.Globalization;

internal partial struct LayoutSolver
{
    /// <summary>
    /// Moves a magnitude up one step of a 1-2-5 ladder by reading its leading significant digit.
    /// For example, 1 becomes 2, 2 becomes 5, 5 becomes 10 and 0.2 becomes 0.5. The sign is removed
    /// first and restored at the end, and zero returns unchanged.
    /// </summary>
    private static void NormalizeToUnit(ref double value)
    {
        // The separator comes from the same current culture that ToString uses below, so the scan
        // can skip it.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = !(value < 0.0);
        value = Math.Abs(value);
        int digit = 1;

        // For values above one the first character is the leading digit. Exactly 1.0 skips both
        // branches and keeps digit 1.
        if (value > 1.0)
        {
            string text = value.ToString();
            digit = int.Parse(text[0].ToString());
        }
        else if (value == 0.0)
        {
            value = 0.0;
            return;
        }

        if (value < 1.0)
        {
            string text = value.ToString();
            // Skips leading zeros and the separator to reach the first significant digit, so 0.05
            // yields 5.
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                digit = int.Parse(text[index].ToString());
                break;
            }
        }

        if (digit == 1 || digit == 5)
        {
            value = 2.0 * value;
        }
        else
        {
            // Digits other than 1 and 5 are multiplied by 2.5, which takes 2 to 5 and 20 to 50.
            value = value * 5.0 / 2.0;
        }

        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Mirror of NormalizeToUnit that moves one step down the ladder: 10 becomes 5, 5 becomes 2 and
    /// 2 becomes 1. Digits 1 or 2 halve the value and any other digit multiplies it by 0.4.
    /// </summary>
    private static void ReduceToNiceFraction(ref double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = !(value < 0.0);
        value = Math.Abs(value);
        int digit = 1;

        if (value > 1.0)
        {
            string text = value.ToString();
            digit = int.Parse(text[0].ToString());
        }
        else if (value == 0.0)
        {
            value = 0.0;
            return;
        }

        if (value < 1.0)
        {
            string text = value.ToString();
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                digit = int.Parse(text[index].ToString());
                break;
            }
        }

        if (digit == 1 || digit == 2)
        {
            value = value / 2.0;
        }
        else
        {
            value = value * 2.0 / 5.0;
        }

        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Reports membership in a fixed set of TokenKind5 values.
    /// </summary>
    internal static bool IsControlKey(TokenKind5 kind)
    {
        switch (kind)
        {
            case (TokenKind5)2:
            case (TokenKind5)5:
            case (TokenKind5)8:
            case (TokenKind5)11:
            case (TokenKind5)16:
            case (TokenKind5)20:
            case (TokenKind5)23:
            case (TokenKind5)26:
            case (TokenKind5)30:
            case (TokenKind5)33:
            case (TokenKind5)39:
            case (TokenKind5)42:
            case (TokenKind5)52:
            case (TokenKind5)55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Kinds 12 and 13 here are also the kinds IsLineBreakKey accepts.
    /// </summary>
    internal static bool IsNavigationKey(TokenKind5 kind)
    {
        switch (kind)
        {
            case (TokenKind5)12:
            case (TokenKind5)13:
            case (TokenKind5)60:
            case (TokenKind5)61:
            case (TokenKind5)62:
            case (TokenKind5)63:
            case (TokenKind5)64:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Every kind it accepts is one less than a kind accepted by IsControlKey.
    /// </summary>
    private static bool IsModifierKey(TokenKind5 kind)
    {
        switch (kind)
        {
            case (TokenKind5)1:
            case (TokenKind5)4:
            case (TokenKind5)7:
            case (TokenKind5)10:
            case (TokenKind5)15:
            case (TokenKind5)19:
            case (TokenKind5)22:
            case (TokenKind5)25:
            case (TokenKind5)29:
            case (TokenKind5)32:
            case (TokenKind5)38:
            case (TokenKind5)41:
            case (TokenKind5)51:
            case (TokenKind5)54:
                return true;
            default:
                return false;
        }
    }

    private static bool IsLineBreakKey(TokenKind5 kind)
    {
        return kind == (TokenKind5)13 || kind == (TokenKind5)12;
    }

    private static bool IsFunctionKey(TokenKind5 kind)
    {
        return kind == (TokenKind5)57 || kind == (TokenKind5)58 || kind == (TokenKind5)59;
    }

    private static bool IsEditKey(TokenKind5 kind)
    {
        // Both kinds are also accepted by IsModifierKey.
        return kind == (TokenKind5)1 || kind == (TokenKind5)4;
    }

    /// <summary>
    /// Only majorUnit is written back; the computed bounds stay local to this method.
    /// </summary>
    internal static void ComputeAxisTicks(AxisScale3 axis,
                              double minValue,
                              double maxValue,
                              ref double majorUnit,
                              int anchorMode,
                              double dataMaximum,
                              double dataMinimum,
                              bool firstFlag,
                              bool secondFlag)
    {
        double minimum = minValue;
        double maximum = maxValue;
        int digits = GeometryHelper2.acfq(majorUnit);

        // Mode 1 derives the lower bound by stepping down from maxValue, and mode 2 derives the
        // upper bound by stepping up from minValue. Any other mode derives both bounds starting
        // from zero.
        if (anchorMode == 1)
        {
            double value = maxValue;
            if (axis.__n670671cd97404156226e5079())
            {
                // Keeps stepping while value is at or above minValue or within one majorUnit of
                // it. minimum keeps the value assigned before the last step.
                while (value >= minValue || minValue - value < majorUnit)
                {
                    value = GeometryHelper2.acfm(value, digits);
                    minimum = value;
                    value = GeometryHelper2.acfr(value, majorUnit);
                }
                // When the data covers more than that fraction of the span between maxValue and
                // the derived minimum, the minimum is pushed out by one more unit.
                if (minimum != 0.0
                    && !(GeometryHelper2.acfr(dataMinimum, minimum) > majorUnit)
                    && (dataMinimum - maxValue) / (minimum - maxValue) > 0.9523809523809523)
                {
                    minimum = GeometryHelper2.acfm(minimum - majorUnit, digits);
                }
            }
            else
            {
                minimum = axis.Minimum();
            }
        }
        else if (anchorMode == 2)
        {
            double value = minValue;
            if (axis.__n59e19706d51d39f66711c265())
            {
                // Upward counterpart of the lower-bound loop, with maximum keeping the last value
                // assigned before each step.
                while (value <= maxValue || value < maxValue + majorUnit)
                {
                    value = GeometryHelper2.acfm(value, digits);
                    maximum = value;
                    value = GeometryHelper2.acfm(value, majorUnit);
                }
                if (maximum != 0.0
                    && !(GeometryHelper2.acfr(maximum, dataMaximum) > majorUnit)
                    && (dataMaximum - minValue) / (maximum - minValue) > 0.9523809523809523)
                {
                    maximum = GeometryHelper2.acfm(maximum + majorUnit, digits);
                }
            }
            else
            {
                maximum = axis.Maximum();
            }
        }
        else
        {
            double value = 0.0;
            if (axis.__n670671cd97404156226e5079())
            {
                while (value >= minValue || minValue - value < majorUnit)
                {
                    value = GeometryHelper2.acfm(value, digits);
                    minimum = value;
                    value = GeometryHelper2.acfr(value, majorUnit);
                }
                if (minimum != 0.0
                    && !(GeometryHelper2.acfr(dataMinimum, minimum) > majorUnit)
                    && (dataMinimum - maxValue) / (minimum - maxValue) > 0.9523809523809523)
                {
                    minimum = GeometryHelper2.acfm(minimum - majorUnit, digits);
                }
            }
            else
            {
                minimum = axis.Minimum();
            }

            value = 0.0;
            if (axis.__n59e19706d51d39f66711c265())
            {
                while (value <= maxValue || value < maxValue + majorUnit)
                {
                    value = GeometryHelper2.acfm(value, digits);
                    maximum = value;
                    value = GeometryHelper2.acfm(value, majorUnit);
                }
                if (maximum != 0.0
                    && !(GeometryHelper2.acfr(maximum, dataMaximum) > majorUnit)
                    && (dataMaximum - minValue) / (maximum - minValue) > 0.9523809523809523)
                {
                    maximum = GeometryHelper2.acfm(maximum + majorUnit, digits);
                }
            }
            else
            {
                maximum = axis.Maximum();
            }
        }

        double previousUnit = majorUnit;
        // Counts the steps between the derived bounds. With bounds 0 and 100 and a unit of 5,
        // stepCount is 20.
        double stepCount = (maximum - minimum) / majorUnit;
        // The step limit is 10 when the renderer's kind passes IsLineBreakKey, and 11 otherwise.
        int stepLimit = IsLineBreakKey(axis.Renderer().__n39fa9ec190eee7b6f4dff110()) ? 10 : 11;

        // Too many steps, or exactly the limit when the renderer value equals the minimum, grows
        // the unit and stops. In the example, 20 is more than 11, so 5 becomes 10.
        if (stepCount > stepLimit || (axis.Renderer().ailo == minimum && stepCount == stepLimit))
        {
            NormalizeToUnit(ref majorUnit);
            return;
        }

        // Otherwise tries a finer unit. With bounds 0 and 100 and a unit of 20, the unit drops to
        // 10, and 100 is not more than 10 × 10, so 10 is kept.
        ReduceToNiceFraction(ref majorUnit);
        // A finer unit that would need more than ten steps is undone, so the unit from before the
        // call stands.
        if (maximum - minimum > 10.0 * majorUnit)
        {
            majorUnit = previousUnit;
        }
    }
}
