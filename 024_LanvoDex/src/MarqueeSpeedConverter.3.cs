/*
 * Converts MarqueeSpeed values to and from their CSS keywords, parsing from either tokens or
 * strings.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedConverter : EnumConverter<MarqueeSpeed>
{
    #region Public methods

    /// <summary>
    /// Any value other than Slow, Normal or Fast throws ArgumentException.
    /// </summary>
    public override string ConvertToString(MarqueeSpeed value)
    {
        switch (value)
        {
            case MarqueeSpeed.Slow:
                return CssConstants.Slow;
            case MarqueeSpeed.Normal:
                return CssConstants.Normal;
            case MarqueeSpeed.Fast:
                return CssConstants.Fast;
            default:
                throw new ArgumentException(CssConstants.InvalidValueError);
        }
    }

    /// <summary>
    /// For a token of any other type it returns false and sets result to Slow, so callers must
    /// check the return value.
    /// </summary>
    public override bool TryParse(CssTerm token, out MarqueeSpeed result)
    {
        switch (token.Type)
        {
            case TokenType.KeywordSlow:
                result = MarqueeSpeed.Slow;
                return true;
            case TokenType.KeywordNormal:
                result = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordFast:
                result = MarqueeSpeed.Fast;
                return true;
            default:
                result = MarqueeSpeed.Slow;
                return false;                    
        }
    }
    /// <summary>
    /// Lowercases the input before matching, so "FAST" gives Fast. An unknown string throws instead
    /// of returning false, and a null value fails at ToLower.
    /// </summary>
    public override bool TryParse(string value, out MarqueeSpeed result)
    {
        switch (value.ToLower())
        {
            case CssConstants.Slow:
                result = MarqueeSpeed.Slow;
                return true;
            case CssConstants.Normal:
                result = MarqueeSpeed.Normal;
                return true;
            case CssConstants.Fast:
                result = MarqueeSpeed.Fast;
                return true;
        }
        throw new ArgumentException(CssConstants.InvalidValueError);
    }

    #endregion
}
