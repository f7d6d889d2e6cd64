/*
 * Emits one digit per call by consuming the number from its low end through the ref value, and
 * records whether a zero digit sits between other digits in the scaled value. Each call to the
 * numeric ApplyFormat resets that flag, takes the next digit, checks zeroes against the scaled
 * value stored earlier by SetScaledValue, and renders the digit via Token, which subclasses may
 * override.
 */
using System;
using System.Globalization;

internal abstract class DigitBase : EscapedLiteral
{
    private Boolean _repeateValue;
    private Double _currentValue;
    private Boolean _trailingZeroes;

    #region Properties
    public Boolean GetTrailing()
    {
        return _trailingZeroes;
    }

    public void SetTrailing(Boolean value)
    {
        _trailingZeroes = value;
    }

    internal Boolean GetHasDecimalPoint()
    {
        return _repeateValue;
    }

    internal Double GetScaledValue()
    {
        return _currentValue;
    }

    internal void SetScaledValue(Double value)
    {
        _currentValue = value;
    }
    #endregion

    #region Methods

    #region Match
    public override String ApplyFormat(ref Double value, Boolean ignoreTrailingZeroes, CultureInfo currentCultureInfo, NumberFormat2 numberFormat)
    {
        Int32 digit = GetNextDigit(ref value);

        // Reset on every call, so GetHasDecimalPoint reflects only the most recent digit.
        _repeateValue = false;
        CheckZeroes(GetScaledValue(), digit);

        // The sentinel from GetNextDigit is mapped back to 0 only after CheckZeroes, which ignores
        // any non-zero digit, so an exhausted value never sets the flag.
        if (digit == 255)
            digit = 0;
        return Token(value, digit, ignoreTrailingZeroes);
    }

    public override String ApplyFormat(String format, Boolean ignoreTrailingZeroes)
    {
        return format;
    }

    #region Match additional methods

    /// <summary>
    /// Acts only on a zero digit: it locates the first and last '0' in the scaled value's text and
    /// skips if the first one is missing, leading or final. For "1050", first is 1, last is 3, and
    /// the '5' between them sets the flag; for "100", first is 1 and last is 2, both zeros, so it
    /// stays false.
    /// </summary>
    private void CheckZeroes(Double value, Int32 digit)
    {
        if (digit != 0)
            return;

        Int32 first = value.ToString().IndexOf(digit.ToString());
        Int32 last = value.ToString().LastIndexOf(digit.ToString());
        if (first == value.ToString().Length - 1 || first == 0 || first == -1)
            return;
        if (HasNonZeroBetween(first, last, value.ToString()))
            _repeateValue = true;
    }

    private Boolean HasNonZeroBetween(Int32 first, Int32 last, String text)
    {
        // A single zero (first equals last) counts as true.
        Boolean result = true;
        if (first == last)
            return result;
        for (Int32 i = first; i <= last; i++)
        {
            if (text[i] != '0')
                return true;
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Works in place on the ref value. If rounding leaves 123, the digit is 3 and value becomes
    /// 12.3, is truncated toward zero to 12, then gets 0.1 added in the sign's direction, giving
    /// 12.1 for the next call. The 255 sentinel means both the digit and the remaining quotient are
    /// zero, so nothing is left to emit.
    /// </summary>
    protected internal Int32 GetNextDigit(ref Double value)
    {
        value = NumberFormat2.RoundHalfUp(value);
        Int32 digit = (Int32)(value % 10d);
        value = value / 10d;
        if (digit == 0 && value == 0d)
            return 255;

        Int32 sign = Math.Sign(value);
        value = value > 0d ? Math.Floor(value) : Math.Ceiling(value);
        value = value + sign * 0.1;
        return digit;
    }
    #endregion

    #region Token

    /// <summary>
    /// Only the sign of place is dropped; anything above 9 throws, so callers must pass a single
    /// digit.
    /// </summary>
    protected internal virtual String Token(Double value, Int32 place, Boolean ignoreTrailingZeroes)
    {
        place = Math.Abs(place);
        if (place > 9)
            throw new ArgumentOutOfRangeException();
        return place.ToString();
    }

    #endregion

    #endregion
    #endregion
}
