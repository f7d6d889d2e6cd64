/*
 * Converts the three border width keywords between the BorderWidth enum and CSS: ToCssString
 * writes a keyword, TryParseText reads one from a string, and TryParseToken reads one from a
 * parser token. The two parse paths handle a miss differently. Text parsing throws, while token
 * parsing returns false with a fallback result.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using Parser = LanvoDex.General.Paper.Css.Parser;

internal class BorderWidthConverter : EnumBase<BorderWidth>
{
    /// <summary>
    /// Each named member maps to its lowercase keyword. Any other value, such as an integer cast to
    /// BorderWidth, raises ArgumentException.
    /// </summary>
    public override string ToCssString(BorderWidth value)
    {
        switch (value)
        {
            case BorderWidth.Thin:
                return "thin";
            case BorderWidth.Medium:
                return "medium";
            case BorderWidth.Thick:
                return "thick";
            default:
                throw new ArgumentException("none");
        }
    }

    /// <summary>
    /// Matching ignores case because the input is lowered first, so "THICK" gives Thick. An
    /// unmatched string throws instead of returning false.
    /// </summary>
    public override bool TryParseText(string value, out BorderWidth result)
    {
        if ((value = value.ToLower()) != null)
        {
            if (value == "medium")
            {
                result = BorderWidth.Medium;
                return true;
            }
            if (value == "thick")
            {
                result = BorderWidth.Thick;
                return true;
            }
            if (value == "thin")
            {
                result = BorderWidth.Thin;
                return true;
            }
        }
        throw new ArgumentException("a");
    }

    public override bool TryParseToken(TokenReader source, out BorderWidth result)
    {
        Parser.TokenType tokenType = source.Read();
        if (tokenType != Parser.TokenType.KeywordThin)
        {
            if (tokenType != Parser.TokenType.KeywordThick)
            {
                if (tokenType == Parser.TokenType.KeywordMedium)
                {
                    result = BorderWidth.Medium;
                    return true;
                }
            }
            else
            {
                result = BorderWidth.Thick;
                return true;
            }
        }
        else
        {
            result = BorderWidth.Thin;
            return true;
        }
        // No keyword matched, so result falls back to Thin and false tells the caller not to use
        // it.
        result = BorderWidth.Thin;
        return false;
    }
}
