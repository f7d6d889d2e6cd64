/*
 * Converts PageSize values to and from paper-size names such as A4 or Letter. Format writes
 * capitalized names, while the string parser lowercases its input first, so Format's output parses
 * back: "A4" becomes "a4" and yields PageSize.A4. The token overload maps keyword kinds and
 * returns false with A5 for anything else; the string overload throws on unknown names.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageSizeConverter : ValueParser2<PageSize>
{
    /// <summary>
    /// Covers the eight sizes listed; any other value falls to default and throws
    /// ArgumentException.
    /// </summary>
    public override string Format(PageSize value)
    {
        switch (value)
        {
            case PageSize.A5:
                return "A5"; 
            case PageSize.A4:
                return "A4";
            case PageSize.A3:
                return "A3";
            case PageSize.B5:
                return "B5";
            case PageSize.B4:
                return "B4";
            case PageSize.Letter:
                return "Letter";
            case PageSize.Legal:
                return "Legal";
            case PageSize.Ledger:
                return "Ledger";
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool TryParse(string value, out PageSize result)
    {
        string tempstring = value.ToLower();
        switch (tempstring)
        {
            case "a5":
                result = PageSize.A5;
                return true; 
            case "a4":
                result = PageSize.A4;
                return true;
            case "a3":
                result = PageSize.A3;
                return true;
            case "b5":
                result = PageSize.B5;
                return true;
            case "b4":
                result = PageSize.B4;
                return true;
            case "letter":
                result = PageSize.Letter;
                return true;
            case "legal":
                result = PageSize.Legal;
                return true;
            case "ledger":
                result = PageSize.Ledger;
                return true;
        }
        // Reached when none of the eight names matched, e.g. "a6", or "letter " with a trailing
        // space, since the string is compared whole without trimming.
        throw new ArgumentException("value");
    }
    public override bool TryParse(Token token, out PageSize result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordA5:
                result = PageSize.A5;
                return true;
            case TokenType.KeywordA4:
                result = PageSize.A4;
                return true;
            case TokenType.KeywordA3:
                result = PageSize.A3;
                return true;
            case TokenType.KeywordB5:
                result = PageSize.B5;
                return true;
            case TokenType.KeywordB4:
                result = PageSize.B4;
                return true;
            case TokenType.KeywordLetter:
                result = PageSize.Letter;
                return true;
            case TokenType.KeywordLegal:
                result = PageSize.Legal;
                return true;
            case TokenType.KeywordLedger:
                result = PageSize.Ledger;
                return true;
            // A5 fills the out parameter on failure but is also a real size, so only the false
            // return marks the failure.
            default:
                result = PageSize.A5;
                return false;
        }
    }
}
