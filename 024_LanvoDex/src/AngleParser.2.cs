/*
 * Reads an angle token into a CssLength. The numeric prefix of the token text gives the value, and
 * the token type gives the unit. TryParse reports failure through a null result, and Parse turns
 * that failure into a CssParseException.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Parser for degrees, grad or radians.
/// </summary>
internal partial class AngleParser : ValueParser<CssLength>
{
    /// <summary>
    /// Gets the known regular expression.
    /// </summary>
    static Regex expr
    {
        get
        {
            // The regex is built once on first use and stored in regAngle; it matches a number
            // only at the very start of the text.
            return regAngle ?? (regAngle = TokenHandlerRegistry.Expression(TokenType.Number, TokenHandlerRegistry.Position.ExactlyStarts));
        }
    }

    public override bool TryParse(CssToken value, out CssLength result)
    {
        float number;
        TokenType type;

        Match m = expr.Match(value.Text);

        result = null;

        if (m.Success)
        {
            // The provider keeps the decimal separator fixed instead of following the current
            // culture.
            number = float.Parse(m.Value, (IFormatProvider)CssLength.FormatProvider);
            type = value.Type;

            // The unit comes from the token type, not the text; any type other than deg, rad or
            // grad leaves result null, so TryParse returns false.
            switch (type)
            {
                case TokenType.ValueDeg:
                    result = new CssLength(number, CssUnitType.Deg);
                    break;
                case TokenType.ValueRad:
                    result = new CssLength(number, CssUnitType.Rad);
                    break;
                case TokenType.ValueGrad:
                    result = new CssLength(number, CssUnitType.Grad);
                    break;
            }
        }

        return result != null;
    }

    public override CssLength Parse(CssToken value)
    {
        CssLength result;
        if (TryParse(value, out result))
        {
            return result;
        }

        // Reached whenever the text does not start with a number or the token type is not an angle
        // unit.
        throw new CssParseException(value);

    }
}
