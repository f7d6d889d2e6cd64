/*
 * Converts Elevation values between text and tokens in the same three ways as the Align and Break
 * converters. Serialize wraps a PaperPretendings string for each of the five members between
 * CultureUtility.Lower and CultureUtility.Upper. TryRead maps the next token from the reader, and
 * TryParse compares a lowercased keyword against five constants in turn.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Extensions;
using LanvoDex.General.Paper.Css.Parser;

class PaperCssValueParser :PaperCssValueParserBase<Elevation>
{
    public override string Serialize(Elevation value)
    {
        switch (value)
        {
            case Elevation.Higher: return CultureUtility.Lower + PaperPretendings.HigherStr + CultureUtility.Upper;
            case Elevation.Lower: return CultureUtility.Lower + PaperPretendings.LowerStr + CultureUtility.Upper;
            case Elevation.Level: return CultureUtility.Lower + PaperPretendings.LevelStr + CultureUtility.Upper;
            case Elevation.Above: return CultureUtility.Lower + PaperPretendings.AboveStr + CultureUtility.Upper;
            case Elevation.Below: return CultureUtility.Lower + PaperPretendings.BelowStr + CultureUtility.Upper;
        }

        // Any value outside the five named members, such as an integer cast to Elevation, throws
        // here.
        throw new ArgumentException(PaperPretendings.ElevationStr);
    }
    public override bool TryRead(CssTokenReader parser, out Elevation result)
    {
        switch (parser.Get())
        {
            case TokenType.KeywordHigher: result = Elevation.Higher; return true;
            case TokenType.KeywordLower: result = Elevation.Lower; return true;
            case TokenType.KeywordLevel: result = Elevation.Level; return true;
            case TokenType.KeywordAbove: result = Elevation.Above; return true;
            case TokenType.KeywordBelow: result = Elevation.Below; return true;
        }

        // An unmatched token returns false, with Elevation.Below as the placeholder result.
        result = Elevation.Below;
        return false;
    }
    public override bool TryParse(string keyword, out Elevation value)
    {
        // The keyword must not be null, since ToLower is called on it. A keyword equal to none of
        // the five constants throws instead of returning false.
        var txt = keyword.ToLower();

        if (Equals(txt, PaperPretendings.Higher)) { value = Elevation.Higher; return true; }
        if (Equals(txt, PaperPretendings.Lower)) { value = Elevation.Lower; return true; }
        if (Equals(txt, PaperPretendings.Level)) { value = Elevation.Level; return true; }
        if (Equals(txt, PaperPretendings.Above)) { value = Elevation.Above; return true; }
        if (Equals(txt, PaperPretendings.Below)) { value = Elevation.Below; return true; }

        throw new ArgumentException(PaperPretendings.ElevationStr);
    }
}
