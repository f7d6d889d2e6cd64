/*
 * Converts a system font reference between the ReferToSystemFont enum and its six keywords. Format
 * and the token overload of TryParse use plain switches. The string overload instead lowercases
 * the text and looks it up in a dictionary, then switches on the integer index it finds. That
 * dictionary is built on first use and stored in the shared SymbolTables.NameIndex117 field, so
 * later calls reuse it. The integers stored in the dictionary and the case labels below must stay
 * aligned, or text will resolve to the wrong enum value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

class SystemFontParser : ValueParser2<ReferToSystemFont>
{
    public override String Format(ReferToSystemFont value)
    {
        switch (value)
        {
            case ReferToSystemFont.Caption:
                return Keywords.Caption;
            case ReferToSystemFont.Icon:
                return Keywords.Icon;
            case ReferToSystemFont.Menu:
                return Keywords.Menu;
            case ReferToSystemFont.MessageBox:
                return Keywords.MessageBox;
            case ReferToSystemFont.SmallCaption:
                return Keywords.SmallCaption;
            case ReferToSystemFont.StatusBar:
                return Keywords.StatusBar;
            default:
                throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
        }
    }

    public override Boolean TryParse(Token token, out ReferToSystemFont resolved)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordCaption:
                resolved = ReferToSystemFont.Caption;
                return true;
            case TokenType.KeywordIcon:
                resolved = ReferToSystemFont.Icon;
                return true;
            case TokenType.KeywordMenu:
                resolved = ReferToSystemFont.Menu;
                return true;
            case TokenType.KeywordMessageBox:
                resolved = ReferToSystemFont.MessageBox;
                return true;
            case TokenType.KeywordSmallCaption:
                resolved = ReferToSystemFont.SmallCaption;
                return true;
            case TokenType.KeywordStatusBar:
                resolved = ReferToSystemFont.StatusBar;
                return true;
            default:
                // Caption only satisfies the out parameter for an unrecognised token kind; the
                // false return is the real outcome.
                resolved = ReferToSystemFont.Caption;
                return false;
        }
    }

    public override Boolean TryParse(String text, out ReferToSystemFont resolved)
    {
        var keyword = text.ToLower();

        if (SymbolTables.NameIndex117 == null)
        {
            // The capacity of 6 matches the six entries. Each keyword constant must be distinct,
            // because the collection initializer calls Add and a duplicate key throws
            // ArgumentException. The default string comparer is ordinal, so any case-insensitivity
            // comes only from the ToLower above.
            SymbolTables.NameIndex117 = new Dictionary<String, Int32>(6)
            {
                { Keywords.Caption, 0 },
                { Keywords.Icon, 1 },
                { Keywords.Menu, 2 },
                { Keywords.MessageBox, 3 },
                { Keywords.SmallCaption, 4 },
                { Keywords.StatusBar, 5 }
            };
        }

        // A missing key yields -1, which reaches the default case. For example, text whose
        // lowercase form equals Keywords.Menu finds index 2 and resolves to Menu.
        switch (SymbolTables.NameIndex117.TryGetValue(keyword, out Int32 i) ? i : -1)
        {
            case 0:
                resolved = ReferToSystemFont.Caption;
                return true;
            case 1:
                resolved = ReferToSystemFont.Icon;
                return true;
            case 2:
                resolved = ReferToSystemFont.Menu;
                return true;
            case 3:
                resolved = ReferToSystemFont.MessageBox;
                return true;
            case 4:
                resolved = ReferToSystemFont.SmallCaption;
                return true;
            case 5:
                resolved = ReferToSystemFont.StatusBar;
                return true;
            default:
                // Reached only for text absent from the dictionary, so this overload throws rather
                // than returning false.
                throw new ArgumentException(Keywords.VALUE_NOT_SUPPORTED);
        }
    }
}
