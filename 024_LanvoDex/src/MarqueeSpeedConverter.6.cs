/*
 * Maps MarqueeSpeed values to and from their CSS text and keyword tokens. Convert and the string
 * TryConvert obtain keyword text from PdfNamedAction.DecodeString with a fixed key. The token
 * TryConvert matches on token type alone.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converts the marquee speed css values.
/// </summary>
internal class MarqueeSpeedConverter : CssEnumConverter<MarqueeSpeed>
{
    /// <summary>
    /// Any value outside Slow, Normal and Fast throws ArgumentException.
    /// </summary>
    public override string Convert(MarqueeSpeed value)
    {
        int key = 7;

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

    /// <summary>
    /// Unrecognized token types return false and set value to Slow, so value is meaningful only
    /// when the result is true.
    /// </summary>
    public override bool TryConvert(CssValue token, out MarqueeSpeed value)
    {
        switch (token.Type)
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
            default:
                value = MarqueeSpeed.Slow;
                return false;
        }
    }

    /// <summary>
    /// The text is lowercased first, so matching ignores case. Candidates are tried in the order
    /// Slow, Normal, Fast, and the first match wins.
    /// </summary>
    public override bool TryConvert(string text, out MarqueeSpeed value)
    {
        int key = 17;
        string lowered = text.ToLower();

        if (lowered == null)
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("", key));
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = MarqueeSpeed.Slow;
            return true;
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = MarqueeSpeed.Normal;
            return true;
        }

        if (lowered == PdfNamedAction.DecodeString("", key))
        {
            value = MarqueeSpeed.Fast;
            return true;
        }

        // Unmatched text throws ArgumentException instead of returning false.
        throw new ArgumentException(PdfNamedAction.DecodeString("", key));
    }
}
