/*
 * Maps TargetNew values to and from text and CSS tokens. ToCssValue and TryParse throw
 * ArgumentException on values or text outside the three handled cases, while TryParseToken signals
 * failure by returning false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetNewConverter : sprើ<TargetNew>
{
    public override string ToCssValue(TargetNew value)
    {
        switch (value)
        {
            case TargetNew.None:
                return "None";
            case TargetNew.Window:
                return "Window";
            case TargetNew.Tab:
                return "Tab";
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParse(String str, out TargetNew value)
    {
        // Matching ignores case: "TAB" lowers to "tab" and yields Tab.
        switch (str.ToLower())
        {
            case "none":
                value = TargetNew.None;
                return true;
            case "window":
                value = TargetNew.Window;
                return true;
            case "tab":
                value = TargetNew.Tab;
                return true;
        }

        // Unrecognised text throws here instead of returning false.
        throw new ArgumentException(nameof(str));
    }

    public override bool TryParseToken(CssTokenReader token, out TargetNew result)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordNone:
                result = TargetNew.None;
                return true;
            case TokenType.KeywordWindow:
                result = TargetNew.Window;
                return true;
            case TokenType.KeywordTab:
                result = TargetNew.Tab;
                return true;
        }

        // An unrecognised token sets result to Window and returns false, so callers must check the
        // return value.
        result = TargetNew.Window;
        return false;
    }
}
