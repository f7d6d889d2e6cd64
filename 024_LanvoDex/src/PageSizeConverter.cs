/*
 * Converts page sizes among eight enum values, CSS keyword tokens and resource name strings. Token
 * parsing maps keywords directly. String parsing lowers the text, looks up a position number in a
 * lazily built dictionary and switches on that number. Format maps each enum value back to its
 * resource name. The dictionary positions and the switch in TryParse must stay in step, since the
 * number is the only link between them.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PageSizeConverter : ServiceBase<PageSize>
{
    public override bool TryParseToken(CssTokenReader reader, out PageSize result)
    {
        var next = reader.Next();
        switch (next)
        {
        case TokenType.KeywordLetter:
            result = PageSize.Letter;
            return true;
        case TokenType.KeywordA5:
            result = PageSize.A5;
            return true;
        case TokenType.KeywordA4:
            result = PageSize.A4;
            return true;
        case TokenType.KeywordA3:
            result = PageSize.A3;
            return true;
        case TokenType.KeywordLegal:
            result = PageSize.Legal;
            return true;
        case TokenType.KeywordB5:
            result = PageSize.B5;
            return true;
        case TokenType.KeywordB4:
            result = PageSize.B4;
            return true;
        case TokenType.KeywordLedger:
            result = PageSize.Ledger;
            return true;
        // Unrecognised tokens report failure with A5 as the placeholder result, and the token has
        // still been read.
        default:
            result = PageSize.A5;
            return false;
        }
    }

    public override bool TryParse(string candidate, out PageSize size)
    {
        var data = candidate.ToLower();
        int index;
        // A missing key yields -1, which falls to the default branch and then the throw below, so
        // unknown names raise rather than return false. A null candidate fails earlier, at
        // ToLower.
        switch (SetDict.TryGetValue(data, out index) ? index : -1)
        {
        case 0:
            size = PageSize.A5;
            return true;
        case 1:
            size = PageSize.A4;
            return true;
        case 2:
            size = PageSize.A3;
            return true;
        case 3:
            size = PageSize.Letter;
            return true;
        case 4:
           size = PageSize.Legal;
            return true;
        case 5:
            size = PageSize.B5;
            return true;
        case 6:
            size = PageSize.B4;
            return true;
        case 7:
            size= PageSize.Ledger;
            return true;
        default:
            break;
        }
        throw new ArgumentException("The specified identifier is no page size.");
    }
    /// <summary>
    /// Cached lookup from resource name to the case number used in TryParse, created on the first
    /// access of SetDict and reused after that.
    /// </summary>
    private static Dictionary<string, int> _setDict;
    private static Dictionary<string, int> SetDict
    {
        get
        {
            // The default string comparer is ordinal and case-sensitive, so a name matches only if
            // its lowered form exactly equals the stored resource string.
            return _setDict ?? (_setDict = new Dictionary<string, int>(8)
                {
                    {Resources.Name_A5,0},
                    {Resources.Name_A4, 1},
                    {Resources.Name_A3, 2},
                    {Resources.Name_Letter,3},
                    {Resources.Name_Legal,4},
                    {Resources.Name_B5,5 },
                    {Resources.Name_B4,6},
                    {Resources.Name_Ledger,7 }
                });
        }
    }

    public override string Format(PageSize size)
    {
        switch (size)
        {
            case PageSize.Letter:
                return Resources.Name_Letter;
            case PageSize.A5:
                return Resources.Name_A5;
            case PageSize.A4:
                return Resources.Name_A4;
            case PageSize.A3:
                return Resources.Name_A3;
            case PageSize.Legal:
                return Resources.Name_Legal;
            case PageSize.B5:
                return Resources.Name_B5;
            case PageSize.B4:
                return Resources.Name_B4;
            case PageSize.Ledger:
                return Resources.Name_Ledger;
            // Values outside the eight named sizes, such as an integer cast to PageSize, throw.
            default:
                throw new ArgumentException(Resources.Ex_NoPageFormat);
        }
    }

}
