/*
 * Converts between CSS keyword forms and the TextTransform and MarqueeSpeed enums. Each parser has
 * three conversions: enum to display name, text to enum, and token to enum. The text forms
 * lower-case their input before matching and throw ArgumentException on unknown text, so they
 * either return true or throw. The token forms return false for an unmatched token type and still
 * set a fallback value.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformParser : EnumParser<TextTransform>
{
    /// <summary>
    /// Display names are capitalised, and FullWidth gives Full-width; any value outside the five
    /// named cases throws.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(TextTransform value)
    {
        switch (value)
        {
            case TextTransform.Capitalize:  return "Capitalize";
            case TextTransform.Uppercase:   return "Uppercase";
            case TextTransform.Lowercase:   return "Lowercase";
            case TextTransform.None:        return "None";
            case TextTransform.FullWidth:   return "Full-width";
            default: 
                throw new ArgumentException("TextTransform Value is invalid!");
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(string text, out TextTransform result)
    {
        // Matching is case-insensitive through ToLower, so the Full-width name from the method
        // above parses back to FullWidth; a null text throws before the switch.
        switch (text.ToLower())
        {
            case "uppercase":
                result = TextTransform.Uppercase;
                return true;
            case "lowercase":
                result = TextTransform.Lowercase;
                return true;
            case "none":
                result = TextTransform.None;
                return true;
            case "full-width":
                result = TextTransform.FullWidth;
                return true;
            case "capitalize":
                result = TextTransform.Capitalize;
                return true;
            default:
                // Unknown text throws rather than returning false, so this overload never returns
                // false.
                throw new ArgumentException("TextTransform string is invalid");
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken token, out TextTransform result)
    {
        switch (token.xmi())
        {
            case TokenType.KeywordNone:
                result = TextTransform.None;
                return true;
            case TokenType.KeywordLowercase:
                result = TextTransform.Lowercase;
                return true;
            case TokenType.KeywordUppercase:
                result = TextTransform.Uppercase;
                return true;
            case TokenType.KeywordFullWidth:
                result = TextTransform.FullWidth;
                return true;                    
            case TokenType.KeywordCapitalize:
                result = TextTransform.Capitalize;
                return true;
            default:
                // The out parameter must be assigned on every path, so Capitalize is set even
                // though false is returned; callers should rely on the return value.
                result = TextTransform.Capitalize;
                return false;
        }
    }
}

internal class MarqueeSpeedParser : EnumParser<MarqueeSpeed>
{
    /// <summary>
    /// Covers the three speeds; any other value throws.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(MarqueeSpeed value)
    {
        switch (value)
        {
            case MarqueeSpeed.Normal: return "Normal";
            case MarqueeSpeed.Slow:   return "Slow";
            case MarqueeSpeed.Fast:   return "Fast";
            default:
                throw new ArgumentException("MarqueeSpeed Value is invalid!");
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken token, out MarqueeSpeed result)
    {
        switch (token.xmi())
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
                // Slow is assigned only because out parameters must be set; the false return marks
                // the token as not a speed keyword.
                result = MarqueeSpeed.Slow;
                return false;
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(string text, out MarqueeSpeed result)
    {
        // Case-insensitive like the TextTransform parser, so FAST gives Fast, while unknown text
        // throws.
        switch (text.ToLower())
        {
            case "normal":
                result = MarqueeSpeed.Normal;
                return true;
            case "slow":
                result = MarqueeSpeed.Slow;
                return true;
            case "fast":
                result = MarqueeSpeed.Fast;
                return true;
            default:
                throw new ArgumentException("MarqueeSpeed string is invalid");
        }
    }
}
