/*
 * Converts between the MarqueeSpeed enum and its CSS keywords, both ways for strings and one way
 * from parsed tokens.
 */
using LanvoDex.General.Paper.Css.Keyword;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedConverter : GradientSupport<MarqueeSpeed>
{
    #region IKeyword
    public override string ToKeyword(MarqueeSpeed value)
    {
        switch (value)
        {
            case MarqueeSpeed.Normal:
                return CssConstantHelper.Normal;
            case MarqueeSpeed.Slow:
                return CssConstantHelper.Slow;
            case MarqueeSpeed.Fast:
                return CssConstantHelper.Fast;
        }
        // Any value other than the three listed throws an ArgumentException instead of returning a
        // keyword.
        throw new System.ArgumentException(CssConstantHelper.Length);
    }
    public override bool ToEnum(string keyword, out MarqueeSpeed value)
    {
        // Matching is case-insensitive through ToLower. An unknown keyword throws rather than
        // returning false, so this overload returns true whenever it returns at all.
        switch (keyword.ToLower())
        {
            case CssConstantHelper.Normal:
                value = MarqueeSpeed.Normal;
                return true;
            case CssConstantHelper.Slow:
                value = MarqueeSpeed.Slow;
                return true;
            case CssConstantHelper.Fast:
                value = MarqueeSpeed.Fast;
                return true;
        }
        throw new System.ArgumentException(CssConstantHelper.Length);
    }
    #endregion



    #region IToken

    public override bool ToEnum(CssValue2 token, out MarqueeSpeed value)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNormal:
                value = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordSlow:
                value = MarqueeSpeed.Slow;
                return true;
            case TokenType.KeywordFast:
                value = MarqueeSpeed.Fast;
                return true;
        }
        // An unrecognised token type returns false with value set to Slow, so callers must test
        // the result before using value.
        value = MarqueeSpeed.Slow;
        return false;
    }
    #endregion
}
