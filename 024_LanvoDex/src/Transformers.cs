/*
 * Converts between text-transform and marquee-speed enum values and their CSS keyword forms. Each
 * converter has three paths. ToText maps an enum value to its constant string. TryParse on a token
 * maps a keyword token type. TryParse on a string lowercases the text and compares it with the
 * same constants. The token path reports failure by returning false, while ToText and the string
 * path throw ArgumentException on anything unrecognised.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Values;

#region textTransform: none | capitalize | uppercase | lowercase | full-width

internal class TextTransformParser : CssValueConverter<TextTransform>
{
    /// <summary>
    /// A value outside the five cases, such as an integer cast to TextTransform, falls through the
    /// switch to the exception.
    /// </summary>
    public override string ToText(TextTransform value)
    {
        switch (value)
        {
            case TextTransform.None:
                return Constants.None;
            case TextTransform.Capitalize:
                return Constants.Capitalize;
            case TextTransform.Uppercase:
                return Constants.Uppercase;
            case TextTransform.Lowercase:
                return Constants.Lowercase;
            case TextTransform.FullWidth:
                return Constants.FullWidth;
        }
        throw new ArgumentException(Constants.TextTransform);
    }

    /// <summary>
    /// Unmatched text throws ArgumentException instead of returning false, so callers must be
    /// prepared to catch it. The text is lowercased with ToLower, which follows the current
    /// culture, so the constants must be lowercase to ever match.
    /// </summary>
    public override bool TryParse(string text, out TextTransform result)
    {
        string lowered;

        if ((lowered = text.ToLower()) == null)
            throw new ArgumentException(Constants.TextTransform);

        if (lowered == Constants.None)
        {
            result = TextTransform.None;
            return true;
        }

        if (lowered == Constants.Capitalize)
        {
            result = TextTransform.Capitalize;
            return true;
        }

        if (lowered == Constants.Uppercase)
        {
            result = TextTransform.Uppercase;
            return true;
        }

        if (lowered == Constants.Lowercase)
        {
            result = TextTransform.Lowercase;
            return true;
        }

        if (lowered == Constants.FullWidth)
        {
            result = TextTransform.FullWidth;
            return true;
        }

        throw new ArgumentException(Constants.TextTransform);
    }

    /// <summary>
    /// Maps the five keyword token types directly; the token's text is not consulted.
    /// </summary>
    public override bool TryParse(CssTokenReader token, out TextTransform result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordNone:
                result = TextTransform.None;
                return true;
            case TokenType.KeywordCapitalize:
                result = TextTransform.Capitalize;
                return true;
            case TokenType.KeywordUppercase:
                result = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordLowercase:
                result = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordFullWidth:
                result = TextTransform.FullWidth;
                return true;
        }
        // On failure, result is set to Capitalize only to satisfy the out parameter; callers must
        // check the return value before using it.
        result = TextTransform.Capitalize;
        return false;
    }
}

#endregion /textTransform: none | capitalize | uppercase | lowercase | full-width

#region marqueeSpeed: slow | normal | fast

internal class MarqueeSpeedParser : CssValueConverter<MarqueeSpeed>
{
    /// <summary>
    /// Unlisted enum values reach the exception after the switch.
    /// </summary>
    public override string ToText(MarqueeSpeed value)
    {
        switch (value)
        {
            case MarqueeSpeed.Slow:
                return Constants.Slow;
            case MarqueeSpeed.Normal:
                return Constants.Normal;
            case MarqueeSpeed.Fast:
                return Constants.Fast;
        }
        throw new ArgumentException(Constants.MarqueeSpeed);
    }

    /// <summary>
    /// Only the three speed keyword token types succeed; any other token returns false with result
    /// set to Slow.
    /// </summary>
    public override bool TryParse(CssTokenReader token, out MarqueeSpeed result)
    {
        switch (token.GetTokenType())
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
        }
        result = MarqueeSpeed.Slow;
        return false;
    }

    /// <summary>
    /// Uses the same lowercase-and-compare scheme as the text-transform parser, so "FAST" and
    /// "fast" are treated alike. Any text that matches none of the three constants throws
    /// ArgumentException.
    /// </summary>
    public override bool TryParse(string text, out MarqueeSpeed result)
    {
        string lowered;

        if ((lowered = text.ToLower()) == null)
            throw new ArgumentException(Constants.MarqueeSpeed);

        if (lowered == Constants.Slow)
        {
            result = MarqueeSpeed.Slow;
            return true;
        }

        if (lowered == Constants.Normal)
        {
            result = MarqueeSpeed.Normal;
            return true;
        }

        if (lowered == Constants.Fast)
        {
            result = MarqueeSpeed.Fast;
            return true;
        }

        throw new ArgumentException(Constants.MarqueeSpeed);
    }
}

#endregion /marqueeSpeed: slow | normal | fast
