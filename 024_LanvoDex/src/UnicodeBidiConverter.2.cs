/*
 * Maps the UnicodeBidi members Normal, Embed and BidiOverride to CSS strings, from lowercased
 * strings, and from the token type the reader yields, in the same way as the underline-position
 * converter.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class UnicodeBidiConverter : sprើ<LanvoDex.General.Paper.Css.Model.UnicodeBidi>
{
    public override string ToCssString(UnicodeBidi value)
    {
        switch (value)
        {
            case UnicodeBidi.Normal:
                return "";
            case UnicodeBidi.Embed:
                return "";
            case UnicodeBidi.BidiOverride:
                return "";
            default:
                // Any other enum value, such as one cast from an integer, throws instead of
                // producing text.
                throw new ArgumentException("");
        }
    }
    public override bool TryReadToken(CssTokenReader tokeniser, out UnicodeBidi value)
    {
        switch (tokeniser.ᜅ())
        {
            case TokenType.KeywordNormal:
                value = UnicodeBidi.Normal;
                return true;
            case TokenType.KeywordEmbed:
                value = UnicodeBidi.Embed;
                return true;
            case TokenType.KeywordBidiOverride:
                value = UnicodeBidi.BidiOverride;
                return true;

            // Unrecognised tokens report failure and leave Normal in the out value.
            default:
                value = UnicodeBidi.Normal;
                return false;
        }
    }
    public override bool TryParse(string text, out UnicodeBidi value)
    {
        // Lowercasing makes matching case-insensitive.
        string key = text.ToLower();
        if (key == "")
        {
            value = UnicodeBidi.Normal;
            return true;
        }
        if (key == "")
        {
            value = UnicodeBidi.Embed;
            return true;
        }
        if (key == "")
        {
            value = UnicodeBidi.BidiOverride;
            return true;
        }

        // An unmatched string throws, while TryReadToken returns false for an unmatched token.
        throw new ArgumentException("");
    }
}
