/*
 * Recognizes CSS angle tokens and turns them into CssLength values with a radian, degree or grad
 * unit. The number comes from a regex match at the start of the token's raw text, while the unit
 * comes from the token's kind, so the text and the kind must agree. Parse wraps TryParse and
 * throws where TryParse reports failure.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AngleParser : ValueParser<CssLength>
{
    static Regex __reAngle;
    static Regex ReAngle
    {
        get
        {
            // The regex is built on first use and cached in the static field, so every later call
            // shares one Regex.
            return (__reAngle ??
                (__reAngle = CssTokenRegistry.GetRegex(TokenType.Number, CssTokenRegistry.Position.ExactlyStarts)));
        }
    }

    public override bool TryParse(Token reader, out CssLength result)
    {
        var match = ReAngle.Match(reader.RawValue);
        result = null;

        if (match.Success)
        {
            var value = Single.Parse(match.Value, CssLength.Culture);
            var token = reader.Kind;

            // Any kind other than the three angle kinds leaves result null, so TryParse returns
            // false even when the number matched.
            switch (token)
            {
                case TokenType.ValueRad:
                    result = new CssLength(value, CssUnitType.Rad);
                    break;

                case TokenType.ValueDeg:
                    result = new CssLength(value, CssUnitType.Deg);
                    break;

                case TokenType.ValueGrad:
                    result = new CssLength(value, CssUnitType.Grad);
                    break;
            }
        }

        return result != null;
    }

    /// <summary>
    /// This is the throwing form of TryParse, for callers that cannot go on without an angle.
    /// </summary>
    public override CssLength Parse(Token reader)
    {
        CssLength result;

        if (!TryParse(reader, out result))
        {
            throw new UnexpectedTokenException(reader);
        }

        return result;
    }
}
