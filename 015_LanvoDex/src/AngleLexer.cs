/*
 * Parses an angle from the current token. A regex anchored at the start of the token source pulls
 * out the leading number, and the token's type picks the unit: degrees, radians or gradians. Parse
 * calls TryParse and throws a CssParseException when it fails.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AngleLexer : Parser2<CssLength>
{
    /// <summary>
    /// Backing field for NumberRegex. It is filled from CssRegexCache on first access and reused
    /// after that.
    /// </summary>
    private static Regex regex;

    private static Regex NumberRegex
    {
        get { return regex ?? (regex = CssRegexCache.GetRegex(TokenType.Number, CssRegexCache.Position.ExactlyStarts)); }
    }

    public override bool TryParse(TokenReader tokenizer, out CssLength val)
    {
        var match = NumberRegex.Match(tokenizer.Source);
        val = null;

        if (match.Success)
        {
            // The number is parsed with CssLength.Culture, so the decimal separator does not
            // depend on the machine's culture. For example, a match of "90" on a ValueDeg token
            // gives 90 with unit Deg.
            var length = Single.Parse(match.Value, CssLength.Culture);
            var type = tokenizer.Type;

            switch (type)
            {
                case TokenType.ValueDeg:
                    val = new CssLength(length, CssUnitType.Deg);
                    break;
                case TokenType.ValueRad:
                    val = new CssLength(length, CssUnitType.Rad);
                    break;
                case TokenType.ValueGrad:
                    val = new CssLength(length, CssUnitType.Grad);
                    break;
            }
        }

        // Any token type other than the three angle types leaves val null, so the result is false
        // even when a number matched.
        return val != null;
    }

    public override CssLength Parse(TokenReader tokenizer)
    {
        CssLength val;
        if (TryParse(tokenizer, out val))
        {
            return val;
        }

        throw new CssParseException(tokenizer);
    }
}
