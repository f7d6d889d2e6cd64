/*
 * Converts UrlAttribute.UrlAttributeType between its Repeat and Mix values and the keywords
 * "repeat" and "mix": from a TokenReader token type, from text, and back to text with Format. The
 * three members share one mapping, so Format output parses back to the same value.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlAttributeTypeConverter : ValueConverter<UrlAttribute.UrlAttributeType>
{
    public override bool TryReadToken(TokenReader A_0, out UrlAttribute.UrlAttributeType A_1)
    {
        TokenType type = A_0.ReadTokenType();
        switch (type)
        {
            case TokenType.KeywordRepeat:
            {
                A_1 = UrlAttribute.UrlAttributeType.Repeat;
                return true;
            }
            case TokenType.KeywordMix:
            {
                A_1 = UrlAttribute.UrlAttributeType.Mix;
                return true;
            }
        }

        // An unmatched token returns false with Mix assigned, since the out parameter must be set
        // on every path.
        A_1 = UrlAttribute.UrlAttributeType.Mix;
        return false;
    }

    public override bool TryParseText(String A_0, out UrlAttribute.UrlAttributeType A_1)
    {
        // Matching is case-insensitive: "Repeat" lowercases to "repeat". Any other text falls
        // through and throws instead of returning false.
        switch (A_0.ToLower())
        {
            case "repeat":
            {
                A_1 = UrlAttribute.UrlAttributeType.Repeat;
                return true;
            }
            case "mix":
            {
                A_1 = UrlAttribute.UrlAttributeType.Mix;
                return true;
            }
        }

        throw new ArgumentException("");
    }

    public override string Format(UrlAttribute.UrlAttributeType A_0)
    {
        switch (A_0)
        {
            case UrlAttribute.UrlAttributeType.Repeat:
            {
                return "repeat";
            }
            case UrlAttribute.UrlAttributeType.Mix:
            {
                return "mix";
            }
        }

        // Only the two named members are formatted; any other value, such as a cast integer,
        // throws.
        throw new ArgumentException("");
    }
}
