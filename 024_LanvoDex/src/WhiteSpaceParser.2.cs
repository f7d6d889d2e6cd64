/*
 * Converts between the WhiteSpace enumeration and its CSS keywords. Format maps each of the five
 * values to a keyword and throws ArgumentException for anything else. Both TryParse overloads
 * check the same five keywords. The token overload returns false with Normal on a miss, while the
 * string overload throws instead of returning false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using Model = LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Constants for the white-space value.
/// </summary>
internal sealed class WhiteSpaceParser : Constants<Model.WhiteSpace>
{
    #region Strings

    public override string Format(Model.WhiteSpace value)
    {
        string val;
        switch (value)
        {
            case Model.WhiteSpace.Normal:
                val = CssKeywords.Normal;
                break;

            case Model.WhiteSpace.Pre:
                val = CssKeywords.Pre;
                break;

            case Model.WhiteSpace.Nowrap:
                val = CssKeywords.Nowrap;
                break;

            case Model.WhiteSpace.PreWrap:
                val = CssKeywords.PreWrap;
                break;

            case Model.WhiteSpace.PreLine:
                val = CssKeywords.PreLine;
                break;

            default:
                // Reached for any value outside the five named members, for example a WhiteSpace
                // cast from an undefined integer.
                throw new ArgumentException("Unknown value.");
        }

        return val;
    }

    #endregion

    #region CSS Parser

    public override Boolean TryParse(TokenReader parser, out Model.WhiteSpace result)
    {
        // A single token is fetched before any comparison, whatever kind it turns out to be.
        var token = parser.GetNextToken();

        if (token == TokenType.KeywordNormal)
        {
            result = Model.WhiteSpace.Normal;
            return true;
        }
        else if (token == TokenType.KeywordPre)
        {
            result = Model.WhiteSpace.Pre;
            return true;
        }
        else if (token == TokenType.KeywordNowrap)
        {
            result = Model.WhiteSpace.Nowrap;
            return true;
        }
        else if (token == TokenType.KeywordPreWrap)
        {
            result = Model.WhiteSpace.PreWrap;
            return true;
        }
        else if (token == TokenType.KeywordPreLine)
        {
            result = Model.WhiteSpace.PreLine;
            return true;
        }

        // Normal only satisfies the out parameter; callers must check the false return, because
        // Normal is also a value that can legitimately parse.
        result = Model.WhiteSpace.Normal;
        return false;
    }

    public override Boolean TryParse(string source, out Model.WhiteSpace result)
    {
        // A null source throws NullReferenceException here. Lowercasing uses the current culture
        // and applies to the input only, not to the keyword constants.
        var word = source.ToLower();

        if (word == CssKeywords.Normal)
        {
            result = Model.WhiteSpace.Normal;
            return true;
        }
        else if (word == CssKeywords.Pre)
        {
            result = Model.WhiteSpace.Pre;
            return true;
        }
        else if (word == CssKeywords.Nowrap)
        {
            result = Model.WhiteSpace.Nowrap;
            return true;
        }
        else if (word == CssKeywords.PreWrap)
        {
            result = Model.WhiteSpace.PreWrap;
            return true;
        }
        else if (word == CssKeywords.PreLine)
        {
            result = Model.WhiteSpace.PreLine;
            return true;
        }

        // A miss throws rather than returning false, so this overload never reports failure
        // through its return value.
        throw new ArgumentException("Could not parse the source string.");
    }

    #endregion
}
