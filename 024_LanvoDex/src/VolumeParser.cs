/*
 * Converts between the Volume enumeration and its CSS keywords in both directions. Format maps
 * each of the six values, from Silent through XLoud, to its keyword. The token-reader TryParse
 * takes one token and reports a miss by returning false. The string TryParse lowercases its input
 * and throws ArgumentException when no keyword matches, so it never returns false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using Model = LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Constants for the volume value.
/// </summary>
internal sealed class VolumeParser : Constants<Model.Volume>
{
    #region Strings

    public override string Format(Model.Volume value)
    {
        string val;
        switch (value)
        {
            case Model.Volume.Silent:
                val = CssKeywords.Silent;
                break;

            case Model.Volume.XSoft:
                val = CssKeywords.XSoft;
                break;

            case Model.Volume.Soft:
                val = CssKeywords.Soft;
                break;

            case Model.Volume.Medium:
                val = CssKeywords.Medium;
                break;

            case Model.Volume.Loud:
                val = CssKeywords.Loud;
                break;

            case Model.Volume.XLoud:
                val = CssKeywords.XLoud;
                break;

            default:
                // Reached for any value outside the six named members, for example a Volume cast
                // from an undefined integer.
                throw new ArgumentException("Unknown value.");
        }

        return val;
    }

    #endregion

    #region CSS Parser

    public override Boolean TryParse(TokenReader parser, out Model.Volume result)
    {
        // GetNextToken is called once per attempt, before any keyword is tested, so a miss still
        // uses up that call.
        var token = parser.GetNextToken();

        if (token == TokenType.KeywordMedium)
        {
            result = Model.Volume.Medium;
            return true;
        }
        else if (token == TokenType.KeywordSoft)
        {
            result = Model.Volume.Soft;
            return true;
        }
        else if (token == TokenType.KeywordSilent)
        {
            result = Model.Volume.Silent;
            return true;
        }
        else if (token == TokenType.KeywordXSoft)
        {
            result = Model.Volume.XSoft;
            return true;
        }
        else if (token == TokenType.KeywordLoud)
        {
            result = Model.Volume.Loud;
            return true;
        }
        else if (token == TokenType.KeywordXLoud)
        {
            result = Model.Volume.XLoud;
            return true;
        }

        // Silent only fills the out parameter; the false return is what signals the miss.
        result = Model.Volume.Silent;
        return false;
    }

    public override Boolean TryParse(string source, out Model.Volume result)
    {
        // A null source throws NullReferenceException here. Only the input is lowercased, using
        // the current culture, while the keyword constants are compared as they are with ordinary
        // string equality.
        var word = source.ToLower();

        if (word == CssKeywords.Silent)
        {
            result = Model.Volume.Silent;
            return true;
        }
        else if (word == CssKeywords.XSoft)
        {
            result = Model.Volume.XSoft;
            return true;
        }
        else if (word == CssKeywords.Soft)
        {
            result = Model.Volume.Soft;
            return true;
        }
        else if (word == CssKeywords.Medium)
        {
            result = Model.Volume.Medium;
            return true;
        }
        else if (word == CssKeywords.Loud)
        {
            result = Model.Volume.Loud;
            return true;
        }
        else if (word == CssKeywords.XLoud)
        {
            result = Model.Volume.XLoud;
            return true;
        }

        // Unlike the token overload, a miss here is an exception rather than a false return, so
        // callers get either true or an ArgumentException.
        throw new ArgumentException("Could not parse the source string.");
    }

    #endregion
}
