/*
 * Converts two CSS keyword enumerations, Model.Elevation and Model.Break, between enum members and
 * text. Each converter overrides three members of CssValueConverter: Serialize turns a member into
 * text, one Deserialize matches the token from lxa.zcw() against keyword token types, and another
 * matches a raw string after lowercasing it. The token overload reports an unknown keyword by
 * returning false, while the string overload and Serialize throw ArgumentException, so callers
 * choose how a failure surfaces by choosing the entry point. Neither converter keeps any state
 * between calls.
 */
using System;
using LanvoDex.Actions;
using Model = LanvoDex.General.Paper.Css.Model;
using Parser = LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Elevation has five handled members, Below, Level, Above, Higher and Lower, and each of the three
/// overrides covers that same set.
/// </summary>
class ElevationConverter : CssValueConverter<Model.Elevation>
{
    public override string Serialize(LanvoDex.General.Paper.Css.Model.Elevation instance)
    {
        // Only the five named members have cases; any other value, such as an integer cast to
        // Elevation, falls to default and throws instead of yielding text.
        switch (instance)
        {
            case Model.Elevation.Below:
                return PdfNamedAction.b("", 3);
            case LanvoDex.General.Paper.Css.Model.Elevation.Level:
                return PdfNamedAction.b("", 3);
            case LanvoDex.General.Paper.Css.Model.Elevation.Above:
                return PdfNamedAction.b("", 3);
            case LanvoDex.General.Paper.Css.Model.Elevation.Higher:
                return PdfNamedAction.b("", 3);
            case LanvoDex.General.Paper.Css.Model.Elevation.Lower:
                return PdfNamedAction.b("", 3);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 3));
        }
    }
    public override bool Deserialize(CssTokenReader lxa, out LanvoDex.General.Paper.Css.Model.Elevation instance)
    {
        // The token is fetched once and compared against five keyword token types; no other input
        // affects the result.
        var token = lxa.zcw();
        switch (token)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBelow:
                instance = Model.Elevation.Below;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLevel:
                instance = Model.Elevation.Level;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
                instance = Model.Elevation.Above;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHigher:
                instance = Model.Elevation.Higher;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLower:
                instance = Model.Elevation.Lower;
                return true;
            // An out parameter must be assigned on every path, so Below fills it here only as a
            // placeholder; callers should read instance only when the method returns true.
            default:
                instance = Model.Elevation.Below;
                return false;
        }
    }
    public override bool Deserialize(string value, out LanvoDex.General.Paper.Css.Model.Elevation instance)
    {
        // Lowercasing lets input in any letter case reach the comparisons below; ToLower follows
        // the current culture, and a null value fails at this call before any check runs.
        string key = value.ToLower();
        // The checks run top to bottom and the first equal key sets instance and returns true, so
        // later checks are not reached once one matches.
        if (key == PdfNamedAction.b("", 13))
        {
            instance = Model.Elevation.Below;
            return true;
        }
        if (key == PdfNamedAction.b("", 13))
        {
            instance = Model.Elevation.Level;
            return true;
        }
        if (key == PdfNamedAction.b("", 13))
        {
            instance = Model.Elevation.Above;
            return true;
        }
        if (key == PdfNamedAction.b("", 13))
        {
            instance = Model.Elevation.Higher;
            return true;
        }
        if (key == PdfNamedAction.b("", 13))
        {
            instance = Model.Elevation.Lower;
            return true;
        }
        // A string that matches no check throws here rather than returning false, so this overload
        // never returns false; callers wanting a quiet failure should use the token overload.
        throw new ArgumentException(PdfNamedAction.b("", 13));
    }
}

/// <summary>
/// Break holds nine keywords for page and column breaks; its members follow the same contract as
/// ElevationConverter, only listed in a different order.
/// </summary>
class BreakConverter : CssValueConverter<Model.Break>
{
    public override bool Deserialize(string value, out Model.Break instance)
    {
        // As with Elevation, the value is lowercased before comparing, so a null value fails at
        // this call.
        string key = value.ToLower();
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.Auto;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.Always;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.Avoid;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.Left;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.Right;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.Page;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.Column;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.AvoidPage;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Break.AvoidColumn;
            return true;
        }
        // Reaching this line means none of the nine checks matched, and the method throws instead
        // of returning false.
        throw new ArgumentException(PdfNamedAction.b("", 12));
    }
    public override bool Deserialize(CssTokenReader lxa, out Model.Break instance)
    {
        // Each of the nine keyword token types maps to exactly one Break member; the switch order
        // has no effect on which case is chosen.
        switch (lxa.zcw())
        {
            case Parser.TokenType.KeywordAuto:
                instance = Model.Break.Auto;
                return true;
            case Parser.TokenType.KeywordAlways:
                instance = Model.Break.Always;
                return true;
            case Parser.TokenType.KeywordAvoid:
                instance = Model.Break.Avoid;
                return true;
            case Parser.TokenType.KeywordLeft:
                instance = Model.Break.Left;
                return true;
            case Parser.TokenType.KeywordRight:
                instance = Model.Break.Right;
                return true;
            case Parser.TokenType.KeywordPage:
                instance = Model.Break.Page;
                return true;
            case Parser.TokenType.KeywordColumn:
                instance = Model.Break.Column;
                return true;
            case Parser.TokenType.KeywordAvoidPage:
                instance = Model.Break.AvoidPage;
                return true;
            case Parser.TokenType.KeywordAvoidColumn:
                instance = Model.Break.AvoidColumn;
                return true;
            // Auto is written only because the out parameter must be set; the false result tells
            // the caller the token was not a break keyword.
            default:
                instance = Model.Break.Auto;
                return false;
        }
    }
    public override string Serialize(Model.Break instance)
    {
        // The nine declared members each have a case, so only values outside that set, for example
        // a cast integer, reach the throwing default.
        switch (instance)
        {
            case Model.Break.Auto:
                return PdfNamedAction.b("", 8);
            case Model.Break.Always:
                return PdfNamedAction.b("", 8);
            case Model.Break.Avoid:
                return PdfNamedAction.b("", 8);
            case Model.Break.Left:
                return PdfNamedAction.b("", 8);
            case Model.Break.Right:
                return PdfNamedAction.b("", 8);
            case Model.Break.Page:
                return PdfNamedAction.b("", 8);
            case Model.Break.Column:
                return PdfNamedAction.b("", 8);
            case Model.Break.AvoidPage:
                return PdfNamedAction.b("", 8);
            case Model.Break.AvoidColumn:
                return PdfNamedAction.b("", 8);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 8));
        }
    }
}
