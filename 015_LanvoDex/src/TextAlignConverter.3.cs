/*
 * Converts CSSTextAlign values to and from the keywords horizontal-tb, vertical-lr and
 * vertical-rl, both as plain strings and as tokens. Format and TryParse are mirror images over the
 * same three pairs, with TryParse lowercasing its input first. TryParseToken inspects only
 * tokens.Current and maps keyword token types to the same three values.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal sealed class TextAlignConverter : Base<CSSTextAlign>
{

    #region Methods

    public override string Format(CSSTextAlign value)
    {
        switch (value)
        {
            case (CSSTextAlign.HTb):
                return "horizontal-tb";
            case (CSSTextAlign.VLr):
                return "vertical-lr";
            case (CSSTextAlign.VRl):
                return "vertical-rl";
        }

        // Any value outside the three mapped members throws instead of producing text.
        throw new ArgumentException("value");
    }

    public override bool TryParse(string value, out CSSTextAlign result)
    {
        // Lowercasing lets "Vertical-LR" parse like "vertical-lr"; a null string fails here with a
        // NullReferenceException.
        switch (value.ToLower())
        {
            case "horizontal-tb":
                result = CSSTextAlign.HTb;
                return true;
            case "vertical-lr":
                result = CSSTextAlign.VLr;
                return true;
            case "vertical-rl":
                result = CSSTextAlign.VRl;
                return true;
        }

        // Unrecognised text throws an ArgumentException here rather than returning false.
        throw new ArgumentException("value");
    }

    public override bool TryParseToken(TokenReader tokens, out CSSTextAlign result)
    {
        switch (tokens.Current)
        {
            case TokenType.KeywordHorizontalTb:
                result = CSSTextAlign.HTb;
                return true;
            case TokenType.KeywordVerticalRl:
                result = CSSTextAlign.VRl;
                return true;
            case TokenType.KeywordVerticalLr:
                result = CSSTextAlign.VLr;
                return true;
        }

        // For any other token the out value is set to HTb and false tells the caller the token is
        // not one of the three keywords.
        result = CSSTextAlign.HTb;
        return false;
    }

    #endregion

}
