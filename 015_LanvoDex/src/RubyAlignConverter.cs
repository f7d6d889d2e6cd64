/*
 * Converts RubyAlign values to and from text and tokens for the CSS parser. Format gives each of
 * the seven alignments its text, and TryParse(Token) maps keyword token kinds to alignments.
 * TryParse(string) looks the lowercased text up in a seven-entry table kept in SymbolTables.aprp,
 * created on the first call and shared by later ones. An unknown token returns false with Auto as
 * the fallback, while unknown text throws.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class RubyAlignConverter : ValueParser2<RubyAlign>
{
    public override string Format(RubyAlign value)
    {
        switch (value)
        {
            case RubyAlign.Auto:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case RubyAlign.Left:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case RubyAlign.Center:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case RubyAlign.Right:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case RubyAlign.DistributeLetter:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case RubyAlign.DistributeSpace:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            case RubyAlign.LineEdge:
                return LanvoDex.Actions.PdfNamedAction.b("", 3);
            // Any RubyAlign value other than the seven handled above throws ArgumentException.
            default:
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
    }

    /// <summary>
    /// Only the token's Kind decides the result. The cases need not follow the enum order because
    /// each kind maps to exactly one alignment.
    /// </summary>
    public override bool TryParse(Token token, out RubyAlign result)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordLeft:
                result = RubyAlign.Left;
                return true;
            case TokenType.KeywordCenter:
                result = RubyAlign.Center;
                return true;
            case TokenType.KeywordDistributeLetter:
                result = RubyAlign.DistributeLetter;
                return true;
            case TokenType.KeywordRight:
                result = RubyAlign.Right;
                return true;
            case TokenType.KeywordDistributeSpace:
                result = RubyAlign.DistributeSpace;
                return true;
            case TokenType.KeywordAuto:
                result = RubyAlign.Auto;
                return true;
            case TokenType.KeywordLineEdge:
                result = RubyAlign.LineEdge;
                return true;
            // Auto only fills the out parameter here; the false return marks the token as
            // unrecognised.
            default:
                result = RubyAlign.Auto;
                return false;
        }
    }

    /// <summary>
    /// Lowercasing makes the lookup case-insensitive; a null text throws NullReferenceException
    /// before the table is consulted.
    /// </summary>
    public override bool TryParse(string text, out RubyAlign result)
    {
        string key = text.ToLower();
        // The table is built once, when the static field is still null, and every later call
        // reuses it.
        if (SymbolTables.aprp == null)
        {
            // The capacity of 7 matches the seven entries. Each value is a switch position that
            // must line up with its case below, and a duplicate key would make the initializer's
            // Add throw.
            SymbolTables.aprp = new Dictionary<string, int>(7)
            {
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 0 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 1 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 2 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 3 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 4 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 5 },
                { LanvoDex.Actions.PdfNamedAction.b("", 14), 6 }
            };
        }
        int num;
        if (SymbolTables.aprp.TryGetValue(key, out num))
        {
            // Positions follow the enum order of Format. For example, a key stored with 4 returns
            // DistributeLetter.
            switch (num)
            {
                case 0:
                    result = RubyAlign.Auto;
                    return true;
                case 1:
                    result = RubyAlign.Left;
                    return true;
                case 2:
                    result = RubyAlign.Center;
                    return true;
                case 3:
                    result = RubyAlign.Right;
                    return true;
                case 4:
                    result = RubyAlign.DistributeLetter;
                    return true;
                case 5:
                    result = RubyAlign.DistributeSpace;
                    return true;
                case 6:
                    result = RubyAlign.LineEdge;
                    return true;
            }
        }
        // Text missing from the table throws rather than returning false, unlike the token
        // overload.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }
}
