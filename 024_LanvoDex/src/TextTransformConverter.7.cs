/*
 * Maps the TextTransform enum to and from CSS keywords and parsed tokens, covering none,
 * capitalize, uppercase, lowercase and full-width. The string path and the token path work
 * independently: strings are matched as lower-cased keywords, and tokens by their token type.
 */
using LanvoDex.General.Paper.Css.Keyword;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformConverter : GradientSupport<TextTransform>
{
    #region IKeyword
    public override string ToKeyword(TextTransform value)
    {
        switch (value)
        {
            case TextTransform.None:
                return CssConstantHelper.None;
            case TextTransform.Capitalize:
                return CssConstantHelper.Capitalize;
            case TextTransform.Uppercase:
                return CssConstantHelper.Uppercase;
            case TextTransform.Lowercase:
                return CssConstantHelper.Lowercase;
            case TextTransform.FullWidth:
                return CssConstantHelper.FullWidth;
        }
        // Any value outside the five cases throws an ArgumentException.
        throw new System.ArgumentException(CssConstantHelper.Length);
    }
    public override bool ToEnum(string keyword, out TextTransform value)
    {
        // Keywords are lower-cased before matching, so 'UPPERCASE' maps to Uppercase. A null
        // keyword fails on ToLower and an unknown one throws, so this overload never returns
        // false.
        switch (keyword.ToLower())
        {
            case CssConstantHelper.None:
                value = TextTransform.None;
                return true;
            case CssConstantHelper.Capitalize:
                value = TextTransform.Capitalize;
                return true;
            case CssConstantHelper.Uppercase:
                value = TextTransform.Uppercase;
                return true;
            case CssConstantHelper.Lowercase:
                value = TextTransform.Lowercase;
                return true;
            case CssConstantHelper.FullWidth:
                value = TextTransform.FullWidth;
                return true;
        }
        throw new System.ArgumentException(CssConstantHelper.Length);
    }
    #endregion



    #region IToken

    public override bool ToEnum(CssValue2 token, out TextTransform value)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNone:
                value = TextTransform.None;
                return true;
            case TokenType.KeywordCapitalize:
                value = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordUppercase:
                value = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordLowercase:
                value = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordFullWidth:
                value = TextTransform.FullWidth;
                return true;
        }
        // Unmatched token types return false and leave value as Capitalize, which must not be
        // taken for a parsed result; check the returned flag first.
        value = TextTransform.Capitalize;
        return false;
    }
    #endregion
}
