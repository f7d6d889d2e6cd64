/*
 * Converts overflow style values between CSS parser tokens, strings and the OverflowStyle enum.
 * The token overload maps the type returned by zcw and reports failure by returning false. The
 * string overload matches case-insensitively and throws on unknown text. The enum overload writes
 * each of the four values back as its lowercase keyword.
 */
using System;
using OverflowStyle = LanvoDex.General.Paper.Css.Model.OverflowStyle;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

internal class OverflowStyleConverter : CssValueConverter<OverflowStyle>
{
    public override bool __n5feceb66ffc86f38d952786c(CssTokenReader token, out OverflowStyle style)
    {
        // The out parameter must be assigned before a false return, so unmatched tokens leave
        // Scrollbar here.
        style = OverflowStyle.Scrollbar;
        switch (token.zcw())
        {
            case TokenType.KeywordMove:
                style = OverflowStyle.Move;
                return true;
            case TokenType.KeywordScrollbar:
                style = OverflowStyle.Scrollbar;
                return true;
            case TokenType.KeywordMarquee:
                style = OverflowStyle.Marquee;
                return true;
            case TokenType.KeywordPanner:
                style = OverflowStyle.Panner;
                return true;
        }
        return false;
    }

    public override bool __n5feceb66ffc86f38d952786c(string input, out OverflowStyle style)
    {
        // Lowercasing first makes "Panner" map to Panner; a null input throws before any case is
        // tested.
        switch (input.ToLower())
        {
            case "marquee":
                style = OverflowStyle.Marquee;
                return true;
            case "move":
                style = OverflowStyle.Move;
                return true;
            case "panner":
                style = OverflowStyle.Panner;
                return true;
            case "scrollbar":
                style = OverflowStyle.Scrollbar;
                return true;
        }
        // Unlike the token overload, unknown text throws rather than returning false.
        throw new ArgumentException("Invalid overflow style value.");
    }

    public override string __n5feceb66ffc86f38d952786c(OverflowStyle value)
    {
        switch (value)
        {
            case OverflowStyle.Marquee:
                return "marquee";
            case OverflowStyle.Move:
                return "move";
            case OverflowStyle.Panner:
                return "panner";
            case OverflowStyle.Scrollbar:
                return "scrollbar";
        }
        // Enum values outside the four named cases, such as a cast integer, end up here.
        throw new ArgumentException("Invalid overflow style value.");
    }
}
