/*
 * Converts a CSS term into a CssLength by reading the number from its text and picking a unit from
 * the term's token type. TryParse does the work, and Parse wraps it and throws on failure. The
 * number regex is built once and shared by every instance. The isPxOrGoBoom flag, fixed at
 * construction, decides what happens to terms whose type maps to no unit: with it set, any matched
 * number succeeds as a unitless value.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class LengthConverter : IValueConverter<CssLength>
{
    /// <summary>
    /// Cached regex, created on the first GetParser call and reused by all converters.
    /// </summary>
    static Regex parser;

    readonly bool isPxOrGoBoom;

    /// <summary>
    /// Default converter: token types with no unit mapping fail instead of becoming unitless
    /// numbers.
    /// </summary>
    public LengthConverter() : this(false)
    {
    }

    public LengthConverter(bool isPxOrGoBoom)
    {
        this.isPxOrGoBoom = isPxOrGoBoom;
    }

    static Regex GetParser()
    {
        return parser ?? (parser = RegexFactory.Create(TokenType.Number, RegexFactory.Position.ExactlyStarts));
    }

    public override bool TryParse(CssTerm token, out CssLength result)
    {
        // Only the matched number is taken from the text; the unit comes from token.Type, not from
        // the characters after the number.
        var regexmatch = GetParser().Match(token.Value);
        result = null;

        if (regexmatch.Success)
        {
            var value = float.Parse(regexmatch.Value, CssLength.Culture);
            var c = token.Type;
            // Deg, Rad, Grad, Dimension and any unlisted type, including plain Number, leave
            // result null here.
            switch (c)
            {
                case TokenType.ValueEms:
                    result = new CssLength(value, CssUnitType.Ems);
                    break;
                case TokenType.ValueExs:
                    result = new CssLength(value, CssUnitType.Exs);
                    break;
                case TokenType.ValuePx:
                    result = new CssLength(value, CssUnitType.Px);
                    break;
                case TokenType.ValueCm:
                    result = new CssLength(value, CssUnitType.Cm);
                    break;
                case TokenType.ValueMm:
                    result = new CssLength(value, CssUnitType.Mm);
                    break;
                case TokenType.ValueIn:
                    result = new CssLength(value, CssUnitType.In);
                    break;
                case TokenType.ValuePt:
                    result = new CssLength(value, CssUnitType.Pt);
                    break;
                case TokenType.ValuePc:
                    result = new CssLength(value, CssUnitType.Pc);
                    break;
                case TokenType.ValueDeg:
                case TokenType.ValueRad:
                case TokenType.ValueGrad:
                case TokenType.ValueDimension:
                    break;
                case TokenType.ValueMs:
                    result = new CssLength(value, CssUnitType.Ms);
                    break;
                case TokenType.ValueS:
                    result = new CssLength(value, CssUnitType.S);
                    break;
                case TokenType.ValueHz:
                    result = new CssLength(value, CssUnitType.Hz);
                    break;
                case TokenType.ValueKhz:
                    result = new CssLength(value, CssUnitType.Khz);
                    break;
                case TokenType.ValueDpi:
                    result = new CssLength(value, CssUnitType.Dpi);
                    break;
                case TokenType.ValueDpcm:
                    result = new CssLength(value, CssUnitType.Dpcm);
                    break;
                case TokenType.ValueDppx:
                    result = new CssLength(value, CssUnitType.Dppx);
                    break;
                case TokenType.ValuePercent:
                    result = new CssLength(value, CssUnitType.Percent);
                    break;
            }

            // With the flag set, a null result becomes a unitless number and returns at once,
            // skipping the zero handling below. For example, a Number token "12" gives 12 with
            // unit Number rather than 12px.
            if (result == null && isPxOrGoBoom)
            {
                result = new CssLength(value, CssUnitType.Number);
                return true;
            }

            // Bare numbers and zero-valued units are normalised: "0em" becomes 0 with unit Number,
            // and a Number token "12" (flag unset) becomes 12px.
            if (TokenType.Number == token.Type || (result != null && result.Value == 0))
            {
                if (value == 0)
                {
                    result = new CssLength(0, CssUnitType.Number);
                }
                else
                {
                    result = new CssLength(value, CssUnitType.Px);
                }
            }

            // False only when the token type matched no case and was not Number.
            return result != null;
        }

        // Reached when the regex finds no match in the text, so result stays null.
        return false;
    }

    public override CssLength Parse(CssTerm token)
    {
        CssLength result;

        // A failed TryParse becomes a CssParseException carrying the offending token.
        if (!TryParse(token, out result))
        {
            throw new CssParseException(token);
        }

        return result;
    }
}
