using System;
using System.Linq;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Converts word-break values to and from their CSS keywords.
/// </summary>
internal class WordBreakTransformer : EnumCodecBase<WordBreak>
{
    /// <summary>
    /// Convert from static object to string present.
    /// </summary>
    /// <param name="val">value to convert</param>
    /// <returns>converted string</returns>
    public override string ConvertToString(WordBreak val)
    {
        switch (val)
        {
            case WordBreak.Normal:
                return "normal";
            case WordBreak.BreakAll:
                return "break-all";
            case WordBreak.KeepAll:
                return "keep-all";
        }
        throw new ArgumentException("single");
    }

    /// <summary>
    /// Try convert from string to static handler.
    /// </summary>
    /// <param name="str">string to convert</param>
    /// <param name="val">converted handler</param>
    /// <returns>true - convert successfully, otherwise - false</returns>
    public override bool TryConvertFromString(string str, out WordBreak val)
    {
        switch (str.ToLower())
        {
            case "normal":
                val = WordBreak.Normal;
                return true;
            case "break-all":
                val = WordBreak.BreakAll;
                return true;
            case "keep-all":
                val = WordBreak.KeepAll;
                return true;
        }
        throw new ArgumentException("single");
    }

    /// <summary>
    /// Try convert from token to handler.
    /// </summary>
    /// <param name="token">token reader to convert from</param>
    /// <param name="val">converted handler</param>
    /// <returns>true - convert successfully, otherwise - false</returns>
    public override bool TryConvertFromToken(CssTokenReader token, out WordBreak val)
    {
        switch(token.NextTokenType())
        {
            case TokenType.KeywordNormal:
                val = WordBreak.Normal;
                return true;
            case TokenType.KeywordBreakAll:
                val = WordBreak.BreakAll;
                return true;
            case TokenType.KeywordKeepAll:
                val = WordBreak.KeepAll;
                return true;
        }
        val = WordBreak.Normal;
        return false;
    }
}
