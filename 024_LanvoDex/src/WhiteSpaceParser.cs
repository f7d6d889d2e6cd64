/*
 * Maps the five CSS white-space keywords (normal, pre, nowrap, pre-wrap, pre-line) to WhiteSpace
 * values and back. Format writes the lowercase keyword. TryParseTokens switches on the TokenType
 * that src.ᜅ() returns, and TryParseText matches a string. The two parsers differ on unknown
 * input: the token path returns false, and the text path throws ArgumentException.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter from <see cref="WhiteSpace"/> to string. (From CSS document).
/// </summary>
internal class WhiteSpaceParser : EnumCodecBase<WhiteSpace>
{
    ///<summary>
    /// Converts from <see cref="WhiteSpace"/> to string value.
    ///</summary>
    public override string Format(WhiteSpace value)
    {
        // Any value outside the five named members, such as an integer cast to WhiteSpace, falls
        // through to the ArgumentException.
        switch (value)
        {
            case WhiteSpace.Normal: return "normal";
            case WhiteSpace.Pre: return "pre";
            case WhiteSpace.Nowrap: return "nowrap";
            case WhiteSpace.PreWrap: return "pre-wrap";
            case WhiteSpace.PreLine: return "pre-line";
        }
        throw new ArgumentException("");
    }
    ///<summary>
    /// Converts from CSS tokens to <see cref="WhiteSpace"/>.
    ///</summary>
    public override bool TryParseTokens(CssTokenReader src, out WhiteSpace value)
    {
        TokenType type = src.ᜅ();
        switch (type)
        {
            case TokenType.KeywordNormal:
                value = WhiteSpace.Normal;
                return true;
            case TokenType.KeywordNowrap:
                value = WhiteSpace.Nowrap;
                return true;
            case TokenType.KeywordPre:
                value = WhiteSpace.Pre;
                return true;
            case TokenType.KeywordPreWrap:
                value = WhiteSpace.PreWrap;
                return true;
            case TokenType.KeywordPreLine:
                value = WhiteSpace.PreLine;
                return true;
            // Unrecognised tokens still set value to Normal, so callers must check the returned
            // bool before trusting value.
            default:
                value = WhiteSpace.Normal;
                return false;
        }
    }
    ///<summary>
    /// Converts from string value to <see cref="WhiteSpace"/>.
    ///</summary>
    public override bool TryParseText(string src, out WhiteSpace value)
    {
        // ToLower makes matching case-insensitive, so "PRE-WRAP" parses as PreWrap; a null src
        // throws NullReferenceException here.
        switch (src.ToLower())
        {
            case "normal":
                value = WhiteSpace.Normal;
                return true;
            case "nowrap":
                value = WhiteSpace.Nowrap;
                return true;
            case "pre":
                value = WhiteSpace.Pre;
                return true;
            case "pre-wrap":
                value = WhiteSpace.PreWrap;
                return true;
            case "pre-line":
                value = WhiteSpace.PreLine;
                return true;
            default:
                throw new ArgumentException("");
        }
    }
}
