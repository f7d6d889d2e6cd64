/*
 * Converts font-variant between its two enum values and their CSS keywords: Format writes the
 * keyword, and the two TryParse overloads read it either from a token kind or from text.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantParser2 : ValueParser2<FontVariant>
{

    /// <summary>
    /// Any enum value other than Normal and SmallCaps throws ArgumentException.
    /// </summary>
    public override string Format(FontVariant variant)
    {
        switch (variant)
        {
            case FontVariant.Normal:
                return "normal";
            case FontVariant.SmallCaps:
                return "small-caps";
            default:
                throw new System.ArgumentException();
        }

    }
    /// <summary>
    /// For any other token kind this returns false and sets value to Normal, so callers must check
    /// the result before using value.
    /// </summary>
    public override bool TryParse(Token key, out FontVariant value)
    {
        var kind = key.Kind;
        switch (kind)
        {
            case TokenType.KeywordNormal:
                value = FontVariant.Normal;
                return true;
            case TokenType.KeywordSmallCaps:
                value = FontVariant.SmallCaps;
                return true;
            default:
                value = FontVariant.Normal;
                return false;
        }
    }

    public override bool TryParse(string key, out FontVariant value)
    {
        // Lower-casing makes the match case-insensitive, so "Small-Caps" gives SmallCaps.
        switch (key.ToLower())
        {
            case "normal":
                value = FontVariant.Normal;
                return true;
            case "small-caps":
                value = FontVariant.SmallCaps;
                return true;
            default:
                throw new System.ArgumentException();
        }
    }
    
}
