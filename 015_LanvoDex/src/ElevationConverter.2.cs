/*
 * Converts between the Elevation enum and its text and token forms. Format returns a string
 * literal for each of the five members. The TokenReader overload of TryParse maps five keyword
 * token types to members, and the string overload compares the lowercased token against literals
 * in order. The overloads fail differently: the token form returns false with Below, while the
 * string form throws ArgumentException.
 */
using LanvoDex.General.Paper.Css.Model;
using System;

internal class ElevationConverter : sprᴉ<LanvoDex.General.Paper.Css.Model.Elevation>
{
    /// <summary>
    /// An undefined value, such as an integer cast to Elevation, leaves the switch and throws
    /// ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.Elevation value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.Elevation.Below:
                return "";

            case LanvoDex.General.Paper.Css.Model.Elevation.Level:
                return "";

            case LanvoDex.General.Paper.Css.Model.Elevation.Above:
                return "";

            case LanvoDex.General.Paper.Css.Model.Elevation.Higher:
                return "";

            case LanvoDex.General.Paper.Css.Model.Elevation.Lower:
                return "";
        }
        throw new ArgumentException("");
    }

    public override bool TryParse(TokenReader tokenator, out LanvoDex.General.Paper.Css.Model.Elevation result)
    {
        switch (tokenator.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBelow:
                result = LanvoDex.General.Paper.Css.Model.Elevation.Below;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLevel:
                result = LanvoDex.General.Paper.Css.Model.Elevation.Level;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
                result = LanvoDex.General.Paper.Css.Model.Elevation.Above;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHigher:
                result = LanvoDex.General.Paper.Css.Model.Elevation.Higher;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLower:
                result = LanvoDex.General.Paper.Css.Model.Elevation.Lower;
                return true;
        }
        // Below doubles as the failure value, so result alone cannot tell a false return from a
        // real Below.
        result = LanvoDex.General.Paper.Css.Model.Elevation.Below;
        return false;
    }

    public override bool TryParse(string token, out LanvoDex.General.Paper.Css.Model.Elevation result)
    {
        // Lowercasing lets differently cased input reach the same checks, and a null token throws
        // NullReferenceException here. The first matching literal returns, and input that matches
        // none throws instead of returning false.
        string key = token.ToLower();
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.Elevation.Below;
            return true;
        }
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.Elevation.Level;
            return true;
        }
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.Elevation.Above;
            return true;
        }
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.Elevation.Higher;
            return true;
        }
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.Elevation.Lower;
            return true;
        }
        throw new ArgumentException("");
    }
}
