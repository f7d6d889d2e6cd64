/*
 * Converts between Volume members and their keywords in three directions: from a Volume to text,
 * from a peeked token to a Volume, and from raw text to a Volume. TryParseKeyword lowercases the
 * text and looks it up in a dictionary. That dictionary is built on first use and shared through
 * KeywordTable, and its integer values select the Volume. Unknown input is handled differently by
 * each path: the token path returns false, while the text path throws.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeConverter : KeywordConverter<Volume>
{
    /// <summary>
    /// Each defined Volume member has its own case. Any other value, such as an undefined integer
    /// cast to Volume, throws ArgumentException.
    /// </summary>
    public override string ToKeyword(Volume value)
    {
        switch (value)
        {
            case Volume.Silent:
                return PdfNamedAction.b("", 14);
            case Volume.XSoft:
                return PdfNamedAction.b("", 14);
            case Volume.Soft:
                return PdfNamedAction.b("", 14);
            case Volume.Medium:
                return PdfNamedAction.b("", 14);
            case Volume.Loud:
                return PdfNamedAction.b("", 14);
            case Volume.XLoud:
                return PdfNamedAction.b("", 14);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 14));
        }
    }
    public override bool TryReadToken(TokenReader reader, out Volume volume)
    {
        // Only the token type is peeked; this method makes no other call on the reader.
        TokenType type = reader.PeekType();
        switch (type)
        {
            case TokenType.KeywordMedium:
                volume = Volume.Medium;
                return true;
            case TokenType.KeywordSilent:
                volume = Volume.Silent;
                return true;
            case TokenType.KeywordXSoft:
                volume = Volume.XSoft;
                return true;
            case TokenType.KeywordSoft:
                volume = Volume.Soft;
                return true;
            case TokenType.KeywordLoud:
                volume = Volume.Loud;
                return true;
            case TokenType.KeywordXLoud:
                volume = Volume.XLoud;
                return true;
            // When the token type is not recognised, the method returns false and sets volume to
            // Silent, because an out parameter must be assigned.
            default:
                volume = Volume.Silent;
                return false;
        }
    }
    public override bool TryParseKeyword(string text, out Volume volume)
    {
        // The text is lowercased with the invariant culture, so the lookup does not depend on the
        // current culture.
        string keyword = text.ToLowerInvariant();
        // The table is built once and stored in KeywordTable, so later calls reuse it.
        if (KeywordTable.VolumeKeywords == null)
        {
            // A capacity of 6 fits the six entries. Each entry maps to an index from 0 to 5, which
            // the switch below turns into a Volume.
            Dictionary<string, int> obj = new Dictionary<string, int>(6);
            obj.Add(PdfNamedAction.b("", 8), 0);
            obj.Add(PdfNamedAction.b("", 8), 1);
            obj.Add(PdfNamedAction.b("", 8), 2);
            obj.Add(PdfNamedAction.b("", 8), 3);
            obj.Add(PdfNamedAction.b("", 8), 4);
            obj.Add(PdfNamedAction.b("", 8), 5);
            KeywordTable.VolumeKeywords = obj;
        }
        int index;
        if (KeywordTable.VolumeKeywords.TryGetValue(keyword, out index))
        {
            switch (index)
            {
                case 0:
                    volume = Volume.Silent;
                    return true;
                case 1:
                    volume = Volume.XSoft;
                    return true;
                case 2:
                    volume = Volume.Soft;
                    return true;
                case 3:
                    volume = Volume.Medium;
                    return true;
                case 4:
                    volume = Volume.Loud;
                    return true;
                case 5:
                    volume = Volume.XLoud;
                    return true;
            }
        }
        // Text that is not in the table throws here, so this method never returns false.
        throw new ArgumentException(PdfNamedAction.b("", 8));
    }
}
