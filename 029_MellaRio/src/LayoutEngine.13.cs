/*
 * Rescales an axis tick step and classifies token kinds. Two static helpers move a step's
 * magnitude one notch up or down, picking the factor from its leading digit. ApplyTrailingBounds
 * snaps the axis ends onto a grid of that step and counts the intervals between them. It then
 * calls IsLineBreakKind to choose an interval limit and applies one of the two helpers. The other
 * predicates each test a kind against a fixed set of values, and all members are static with no
 * shared state.
 */
using System;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Enlarges the magnitude of value by one notch and keeps its sign. The leading nonzero digit
    /// of its text picks the factor: a 1 or 5 doubles it, and any other digit multiplies it by 2.5.
    /// So 0.2 becomes 0.5, 5 becomes 10 and 1 becomes 2, while zero stays zero.
    /// </summary>
    private static void NormalizeDownward(ref double value)
    {
        // The current culture's decimal separator is read so the scan below can skip it, matching
        // what ToString emits under the same culture.
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        int digit = 1;
        // A value of exactly 1 passes neither this test nor the below-1 scan, so digit keeps its
        // default of 1.
        if (value > 1)
        {
            string text = value.ToString();
            // The sign was stripped above, so the first character is the leading digit.
            digit = int.Parse(text[0].ToString());
        }
        else if (value == 0)
        {
            value = 0;
            return;
        }
        if (value < 1)
        {
            string text = value.ToString();
            // Leading zeros and the separator are skipped until the first significant digit, so
            // "0.05" yields 5.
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
            value = 2 * value;
        }
        else
        {
            value = value * 5 / 2;
        }
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Shrinks the magnitude of value by one notch, using the same digit extraction as
    /// NormalizeDownward. A leading 1 or 2 halves it and any other digit multiplies it by 0.4, so 2
    /// becomes 1, 1 becomes 0.5 and 5 becomes 2; zero stays zero.
    /// </summary>
    private static void NormalizeUpward(ref double value)
    {
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        int digit = 1;
        if (value > 1)
        {
            string text = value.ToString();
            digit = int.Parse(text[0].ToString());
        }
        else if (value == 0)
        {
            value = 0;
            return;
        }
        if (value < 1)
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
            value = value / 2;
        }
        else
        {
            value = value * 2 / 5;
        }
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Returns true for fourteen fixed kind values, each exactly one above a value accepted by
    /// IsOperatorKind.
    /// </summary>
    internal static bool IsTerminalToken(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)2:
            case (TokenKind)5:
            case (TokenKind)8:
            case (TokenKind)11:
            case (TokenKind)16:
            case (TokenKind)20:
            case (TokenKind)23:
            case (TokenKind)26:
            case (TokenKind)30:
            case (TokenKind)33:
            case (TokenKind)39:
            case (TokenKind)42:
            case (TokenKind)52:
            case (TokenKind)55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Accepts seven values, including both kinds that IsLineBreakKind accepts.
    /// </summary>
    internal static bool IsSeparatorKind(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)12:
            case (TokenKind)13:
            case (TokenKind)60:
            case (TokenKind)61:
            case (TokenKind)62:
            case (TokenKind)63:
            case (TokenKind)64:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Accepts fourteen values, each one below a kind accepted by IsTerminalToken; IsPrefixKind
    /// accepts the first two.
    /// </summary>
    private static bool IsOperatorKind(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)1:
            case (TokenKind)4:
            case (TokenKind)7:
            case (TokenKind)10:
            case (TokenKind)15:
            case (TokenKind)19:
            case (TokenKind)22:
            case (TokenKind)25:
            case (TokenKind)29:
            case (TokenKind)32:
            case (TokenKind)38:
            case (TokenKind)41:
            case (TokenKind)51:
            case (TokenKind)54:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Used by ApplyTrailingBounds to pick its interval limit.
    /// </summary>
    private static bool IsLineBreakKind(TokenKind kind)
    {
        return kind == (TokenKind)13 || kind == (TokenKind)12;
    }

    private static bool IsDigitSeparatorKind(TokenKind kind)
    {
        return kind == (TokenKind)57 || kind == (TokenKind)58 || kind == (TokenKind)59;
    }

    private static bool IsPrefixKind(TokenKind kind)
    {
        return kind == (TokenKind)1 || kind == (TokenKind)4;
    }

    /// <summary>
    /// Snaps the axis ends onto a grid of step, counts the intervals between them and rescales
    /// step, which is the only output; lower and upper stay local. Mode 1 moves only the lower end
    /// on a grid anchored at maximum. Mode 2 moves only the upper end on a grid anchored at
    /// minimum. Any other mode moves both ends on a grid anchored at zero.
    /// </summary>
    internal static void ApplyTrailingBounds(AxisRange axis, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool reserved1, bool reserved2)
    {
        double lower = minimum;
        double upper = maximum;
        // Each grid point is rounded to a digit count taken from step before it is kept.
        int decimals = DrawingUtils.CountSignificantDigits(step);
        if (mode == 1)
        {
            // When this axis check is false, the lower end is taken from the axis rather than from
            // the grid walk.
            if (axis.__n670671cd97404156226e5079())
            {
                double current = maximum;
                // The walk stops once current is at least one step below minimum, so lower ends as
                // the highest grid point not above minimum. With maximum 10, minimum 3 and step 2,
                // it visits 10, 8, 6, 4 and 2, and keeps 2.
                while (current >= minimum || minimum - current < step)
                {
                    current = DrawingUtils.RoundToSignificantDigits(current, decimals);
                    lower = current;
                    current = DrawingUtils.SubtractWithPrecision(current, step);
                }
                // Adds one more step of padding when dataMinimum lies within the last twenty-first
                // of the span next to lower. For maximum 10, lower 2 and dataMinimum 2.2, the
                // ratio is 7.8/8 = 0.975 > 0.952, so lower becomes 0.
                if (lower != 0 && !(DrawingUtils.SubtractWithPrecision(dataMinimum, lower) > step) && (dataMinimum - maximum) / (lower - maximum) > 20.0 / 21.0)
                {
                    lower = DrawingUtils.RoundToSignificantDigits(lower - step, decimals);
                }
            }
            else
            {
                lower = axis.__nf5ca38f748a1d6eaf726b8a4();
            }
        }
        else if (mode == 2)
        {
            if (axis.__n59e19706d51d39f66711c265())
            {
                double current = minimum;
                // Mirrors the lower walk: it stops once current is at least one step above
                // maximum, leaving upper as the lowest grid point not below maximum.
                while (current <= maximum || current < maximum + step)
                {
                    current = DrawingUtils.RoundToSignificantDigits(current, decimals);
                    upper = current;
                    current = DrawingUtils.AddWithPrecision(current, step);
                }
                // Applies the same padding rule to the upper end, measured from minimum.
                if (upper != 0 && !(DrawingUtils.SubtractWithPrecision(upper, dataMaximum) > step) && (dataMaximum - minimum) / (upper - minimum) > 20.0 / 21.0)
                {
                    upper = DrawingUtils.RoundToSignificantDigits(upper + step, decimals);
                }
            }
            else
            {
                upper = axis.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        else
        {
            // Starting at zero anchors the ends to multiples of step. If minimum is a full step or
            // more above zero, the loop never runs and lower stays minimum.
            double current = 0;
            if (axis.__n670671cd97404156226e5079())
            {
                while (current >= minimum || minimum - current < step)
                {
                    current = DrawingUtils.RoundToSignificantDigits(current, decimals);
                    lower = current;
                    current = DrawingUtils.SubtractWithPrecision(current, step);
                }
                if (lower != 0 && !(DrawingUtils.SubtractWithPrecision(dataMinimum, lower) > step) && (dataMinimum - maximum) / (lower - maximum) > 20.0 / 21.0)
                {
                    lower = DrawingUtils.RoundToSignificantDigits(lower - step, decimals);
                }
            }
            else
            {
                lower = axis.__nf5ca38f748a1d6eaf726b8a4();
            }
            // Reset so the upper walk also starts at zero; if maximum is a full step or more below
            // zero, upper stays maximum.
            current = 0;
            if (axis.__n59e19706d51d39f66711c265())
            {
                while (current <= maximum || current < maximum + step)
                {
                    current = DrawingUtils.RoundToSignificantDigits(current, decimals);
                    upper = current;
                    current = DrawingUtils.AddWithPrecision(current, step);
                }
                if (upper != 0 && !(DrawingUtils.SubtractWithPrecision(upper, dataMaximum) > step) && (dataMaximum - minimum) / (upper - minimum) > 20.0 / 21.0)
                {
                    upper = DrawingUtils.RoundToSignificantDigits(upper + step, decimals);
                }
            }
            else
            {
                upper = axis.__nb17ef6d19c7a5b1ee83b907c();
            }
        }

        double savedStep = step;
        double count = (upper - lower) / step;
        // Step is enlarged at 10 or more intervals for kinds 12 and 13, and at 11 or more for any
        // other kind.
        int limit = IsLineBreakKind(axis.algu().__n39fa9ec190eee7b6f4dff110()) ? 10 : 11;
        if (count >= limit)
        {
            NormalizeDownward(ref step);
            return;
        }
        // Otherwise a smaller step is tried and kept only while the span fits in ten of them. A
        // span of 10 with step 2 keeps 1, since 10 is not more than 10, but with step 1 the halved
        // 0.5 would give 20 intervals, so step returns to 1.
        NormalizeUpward(ref step);
        if (upper - lower > 10 * step)
        {
            step = savedStep;
        }
    }
}
