/*
 * Converts a CSS token into a CssLength2: the number is read from the token's raw text with a
 * shared regex, and the unit comes from the token type. TryParse does the work and returns false
 * on failure, while Parse wraps it and throws instead. The allowNumbers flag, fixed at
 * construction, decides whether tokens without a supported unit become plain numbers.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Implements the conversion of various length units.
/// </summary>
internal class CssLengthParser : ValueParser<CssLength2>
{
    #region Fields

    /// <summary>
    /// Shared by all instances and filled on the first read of LengthExpr, so the registry is asked
    /// for the regex once.
    /// </summary>
    static Regex _lengthExpr;

    /// <summary>
    /// When true, any matched token whose type maps to no unit is accepted as a unitless Number.
    /// </summary>
    readonly Boolean _allowNumbers;

    #endregion

    #region ctor

    /// <summary>
    /// Creates a new length converter that does not accept plain numbers.
    /// </summary>
    public CssLengthParser()
        : this(false)
    { }

    /// <summary>
    /// Creates a new length converter with the option to accept
    /// plain numbers without a unit.
    /// </summary>
    /// <param name="allowNumbers">True if plain numbers will be accepted.</param>
    public CssLengthParser(Boolean allowNumbers)
    {
        _allowNumbers = allowNumbers;
    }

    #endregion

    #region Properties

    static Regex LengthExpr
    {
        // Asks the registry for the number pattern with the ExactlyStarts position. The matched
        // text is what TryParse converts to a float.
        get { return _lengthExpr ?? (_lengthExpr = CssTokenRegistry.GetRegex(TokenType.Number, CssTokenRegistry.Position.ExactlyStarts)); }
    }

    #endregion

    #region Methods

    public override Boolean TryParse(CssToken source, out CssLength2 result)
    {
        var m = LengthExpr.Match(source.RawText);
        result = null;

        if (m.Success)
        {
            // Uses CssLength2.culture rather than the current thread culture, so the decimal
            // separator does not depend on the machine.
            var val = Single.Parse(m.Value, CssLength2.culture);
            var lngth = source.Type;

            switch (lngth)
            {
                case TokenType.ValueEms:
                    result = new CssLength2(val, CssUnitType.Ems);
                    break;

                case TokenType.ValueExs:
                    result = new CssLength2(val, CssUnitType.Exs);
                    break;

                case TokenType.ValuePx:
                    result = new CssLength2(val, CssUnitType.Px);
                    break;

                case TokenType.ValueCm:
                    result = new CssLength2(val, CssUnitType.Cm);
                    break;

                case TokenType.ValueMm:
                    result = new CssLength2(val, CssUnitType.Mm);
                    break;

                case TokenType.ValueIn:
                    result = new CssLength2(val, CssUnitType.In);
                    break;

                case TokenType.ValuePt:
                    result = new CssLength2(val, CssUnitType.Pt);
                    break;

                case TokenType.ValuePc:
                    result = new CssLength2(val, CssUnitType.Pc);
                    break;

                // Angle and generic dimension tokens leave result null. They succeed only through
                // the allowNumbers branch below.
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                case TokenType.ValueDimension:
                    break;

                case TokenType.ValueMs:
                    result = new CssLength2(val, CssUnitType.Ms);
                    break;

                case TokenType.ValueS:
                    result = new CssLength2(val, CssUnitType.S);
                    break;

                case TokenType.ValueHz:
                    result = new CssLength2(val, CssUnitType.Hz);
                    break;

                case TokenType.ValueKhz:
                    result = new CssLength2(val, CssUnitType.Khz);
                    break;

                case TokenType.ValuePercent:
                    result = new CssLength2(val, CssUnitType.Percent);
                    break;

                case TokenType.ValueDpi:
                    result = new CssLength2(val, CssUnitType.Dpi);
                    break;

                case TokenType.ValueDpcm:
                    result = new CssLength2(val, CssUnitType.Dpcm);
                    break;

                case TokenType.ValueDppx:
                    result = new CssLength2(val, CssUnitType.Dppx);
                    break;
            }

            // This returns early, so it skips the zero and px handling below. For example, a plain
            // 5 becomes 5 Number and not 5 Px.
            if (_allowNumbers && result == null)
            {
                result = new CssLength2(val, CssUnitType.Number);
                return true;
            }

            // Without allowNumbers, a plain number 12 becomes 12 Px, while 0 or 0em becomes
            // unitless 0. A nonzero unit such as 12% keeps its unit.
            if (lngth == TokenType.Number || (result != null && result.NumericValue() == 0f))
            {
                result = val == 0f
                    ? new CssLength2(0f, CssUnitType.Number)
                    : new CssLength2(val, CssUnitType.Px);
            }
        }

        // False when the regex finds no number or the token type has no accepted unit.
        return result != null;
    }

    public override CssLength2 Parse(CssToken source)
    {
        CssLength2 result;

        if (TryParse(source, out result) == false)
        {
            // Turns the false result of TryParse into an exception that carries the rejected
            // token.
            throw new CssUnexpectedTokenException(source);
        }

        return result;
    }

    #endregion
}
