using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

/// <summary>
/// Represents converter of marquee-speed propery.
/// </summary>
internal class MarqueeSpeedParser : KeywordParserBase<MarqueeSpeed>
{
    // convert marquee-speed computed values to strings
    /// <summary>
    /// Converts value to string.
    /// </summary>
    /// <param name="value">Value that need to convert.</param>
    /// <returns>String that represents value.</returns>
    /// <exception cref="System.ArgumentException">Invalid marquee-speed value.</exception>
    public override string ConvertToString(MarqueeSpeed value)
    {
        int key = 11;
        switch (value)
        {
            case MarqueeSpeed.Slow:
                return PdfNamedAction.DecodeString("", key);
            case MarqueeSpeed.Normal:
                return PdfNamedAction.DecodeString("", key);
            case MarqueeSpeed.Fast:
                return PdfNamedAction.DecodeString("", key);
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", key));
        }
    }

    // convert tokens to marquee-speed
    /// <summary>
    /// Converts token to specified type.
    /// </summary>
    /// <param name="value">Token that need to convert.</param>
    /// <param name="result">Converted value.</param>
    /// <returns><b>true</b> if value successful converted; otherwise <b>false</b>.</returns>
    public override bool TryParse(CssTerm value, out MarqueeSpeed result)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordNormal:
                result = MarqueeSpeed.Normal;
                return true;
            case TokenType.KeywordSlow:
                result = MarqueeSpeed.Slow;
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
    /// Converts value from string to right type.
    /// </summary>
    /// <param name="value">Value in string format.</param>
    /// <param name="result">Converted value.</param>
    /// <returns><b>true</b> if value successful converted.</returns>
    /// <exception cref="System.ArgumentException">Invalid marquee-speed value.</exception>
    public override bool TryParse(string value, out MarqueeSpeed result)
    {
        int key = 11;
        string text = value.ToLower();
        if (text == "slow")
        {
            result = MarqueeSpeed.Slow;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", key))
        {
            result = MarqueeSpeed.Normal;
            return true;
        }
        if (text == PdfNamedAction.DecodeString("", key))
        {
            result = MarqueeSpeed.Fast;
            return true;
        }
        throw new ArgumentException(PdfNamedAction.DecodeString("", key));
    }
}
