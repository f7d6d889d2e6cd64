/*
 * Converts marquee speeds between the MarqueeSpeed enum, their text form and parsed keyword
 * tokens. The enum-to-text and text-to-enum overloads use the same three literals, so converting a
 * value to text and back gives the same member. The token overload reports failure by returning
 * false, while the text and enum overloads throw ArgumentException on anything they do not
 * recognise.
 */
using System;

internal class MarqueeSpeedConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.MarqueeSpeed> {
    public override string __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Css.Model.MarqueeSpeed value) {
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow:
                return -32230 + "";
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal:
                return -32209 + "";
            case LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast:
                return -32177 + "";
            default: throw new ArgumentException(-32226 + "");
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(ComponentValue token, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed result) {
        switch (token.wvd()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSlow:
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFast:
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
                return true;
            // An unknown token still assigns Slow to satisfy the out parameter, so callers must
            // check the false return.
            default:
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return false;
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(string value, out LanvoDex.General.Paper.Css.Model.MarqueeSpeed result) {
        // Input is lowercased before matching, so differently cased text compares the same, and
        // unmatched text throws instead of returning false.
        switch (value.ToLower()) {
            case "-32230":
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Slow;
                return true;
            case "-32209":
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Normal;
                return true;
            case "-32177":
                result = LanvoDex.General.Paper.Css.Model.MarqueeSpeed.Fast;
                return true;
            default: throw new ArgumentException(-32226 + "");
        }
    }
}
