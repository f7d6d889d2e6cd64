/*
 * Turns one token into a CssAngle, a number paired with a unit. A cached regex takes the number
 * from the token text, and the token type picks the unit. TryParse signals failure by returning
 * false with a null value; Parse wraps it and throws CssParseException instead. The allowZeroUnit
 * flag, fixed at construction, decides whether a token whose type maps to no unit still yields a
 * plain number.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NumberParser : NumberReaderBase<CssAngle>
{
    /// <summary>
    /// When true, a matched number whose type maps to no unit becomes a unitless Number and returns
    /// true at once, skipping the zero and px rules below.
    /// </summary>
    private readonly bool _allowZeroUnit;

    private static Regex _decimalRegex;

    public NumberParser()
        : this(false)
    {
    }

    public NumberParser(bool allowZeroUnit)
    {
        _allowZeroUnit = allowZeroUnit;
    }

    /// <summary>
    /// The regex is built on first use and then kept in the static field for every later call and
    /// every instance.
    /// </summary>
    private static Regex DecimalRegex
    {
        get
        {
            return _decimalRegex
                ?? (_decimalRegex = RegexFactory.GetRegex(TokenType.Number, RegexFactory.Position.ExactlyStarts));
        }
    }

    public override bool TryParse(ComponentValue2 tokens, out CssAngle value)
    {
        var match = DecimalRegex.Match(tokens.GetText());
        value = null;

        if (match.Success)
        {
            // The text is parsed with CssAngle.Culture, so the decimal separator follows that
            // culture rather than the machine's.
            var number = float.Parse(match.Value, CssAngle.Culture);
            var type = tokens.GetTokenType();

            switch (type)
            {
                case TokenType.ValuePx:
                    value = new CssAngle(number, CssUnitType.Px);
                    break;

                case TokenType.ValueCm:
                    value = new CssAngle(number, CssUnitType.Cm);
                    break;

                case TokenType.ValueMm:
                    value = new CssAngle(number, CssUnitType.Mm);
                    break;

                case TokenType.ValueIn:
                    value = new CssAngle(number, CssUnitType.In);
                    break;

                case TokenType.ValuePt:
                    value = new CssAngle(number, CssUnitType.Pt);
                    break;

                case TokenType.ValuePc:
                    value = new CssAngle(number, CssUnitType.Pc);
                    break;

                case TokenType.ValueEms:
                    value = new CssAngle(number, CssUnitType.Ems);
                    break;

                case TokenType.ValueExs:
                    value = new CssAngle(number, CssUnitType.Exs);
                    break;

                // Angle and generic dimension tokens set no value, so without allowZeroUnit they
                // end as a false result.
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                    break;

                case TokenType.ValueS:
                    value = new CssAngle(number, CssUnitType.S);
                    break;

                case TokenType.ValueMs:
                    value = new CssAngle(number, CssUnitType.Ms);
                    break;

                case TokenType.ValueHz:
                    value = new CssAngle(number, CssUnitType.Hz);
                    break;

                case TokenType.ValueKhz:
                    value = new CssAngle(number, CssUnitType.Khz);
                    break;

                case TokenType.ValueDimension:
                    break;

                case TokenType.ValueDpi:
                    value = new CssAngle(number, CssUnitType.Dpi);
                    break;

                case TokenType.ValueDpcm:
                    value = new CssAngle(number, CssUnitType.Dpcm);
                    break;

                case TokenType.ValueDppx:
                    value = new CssAngle(number, CssUnitType.Dppx);
                    break;

                case TokenType.ValuePercent:
                    value = new CssAngle(number, CssUnitType.Percent);
                    break;
            }

            if (_allowZeroUnit && value == null)
            {
                value = new CssAngle(number, CssUnitType.Number);
                return true;
            }

            // A bare number becomes px, and a zero with any unit collapses to a unitless 0. For
            // example, "12" gives 12 Px, while "0cm" and "0" both give 0 Number.
            if (type == TokenType.Number || (value != null && value.GetNumber() == 0F))
            {
                value = number != 0
                    ? new CssAngle(number, CssUnitType.Px)
                    : new CssAngle(0F, CssUnitType.Number);
            }

            return value != null;
        }

        return false;
    }

    /// <summary>
    /// The thrown exception carries the token that failed to parse.
    /// </summary>
    public override CssAngle Parse(ComponentValue2 tokens)
    {
        CssAngle value;

        if (TryParse(tokens, out value))
            return value;

        throw new CssParseException(tokens);
    }
}
