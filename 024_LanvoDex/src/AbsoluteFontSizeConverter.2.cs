/*
 * Converts between the AbsoluteFontSize enum and CSS text in three ways: enum to string, next
 * token to enum, and raw string to enum. ToCssString and TryParse get their strings through
 * PdfNamedAction.b. TryParse also fills a shared static lookup table in CssKeywordTable on its
 * first call and reuses it afterwards. The token path and the string path are separate, so a
 * keyword can be recognised by one and not the other.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AbsoluteFontSizeConverter : CssValueConverter<AbsoluteFontSize>
{
    /// <summary>
    /// Each of the eight enum members has its own string from PdfNamedAction.b with argument 11.
    /// Any value outside those eight, such as a cast integer, skips the switch and throws
    /// ArgumentException.
    /// </summary>
    public override string ToCssString(AbsoluteFontSize value)
    {
        switch (value)
        {
            case AbsoluteFontSize.XXSmall:
                return PdfNamedAction.b("G_G§©G\u00a0\x202e#", 11);
            case AbsoluteFontSize.XSmall:
                return PdfNamedAction.b("", 11);
            case AbsoluteFontSize.Small:
                return PdfNamedAction.b("", 11);
            case AbsoluteFontSize.Medium:
                return PdfNamedAction.b("", 11);
            case AbsoluteFontSize.Large:
                return PdfNamedAction.b("", 11);
            case AbsoluteFontSize.XLarge:
                return PdfNamedAction.b("", 11);
            case AbsoluteFontSize.XXLarge:
                return PdfNamedAction.b("", 11);
            case AbsoluteFontSize.XXXLarge:
                return PdfNamedAction.b("", 11);
        }

        throw new ArgumentException(PdfNamedAction.b("", 11));
    }

    public override bool TryReadToken(
        CssTokenReader tokenStream,
        out AbsoluteFontSize result
    )
    {
        // Only the type of the next token is checked, so the keyword's spelling never matters
        // here.
        TokenType tokenType = tokenStream.NextTokenType();
        switch (tokenType)
        {
            case TokenType.KeywordMedium:
                result = AbsoluteFontSize.Medium;
                return true;
            case TokenType.KeywordXXSmall:
                result = AbsoluteFontSize.XXSmall;
                return true;
            case TokenType.KeywordXSmall:
                result = AbsoluteFontSize.XSmall;
                return true;
            case TokenType.KeywordSmall:
                result = AbsoluteFontSize.Small;
                return true;
            case TokenType.KeywordLarge:
                result = AbsoluteFontSize.Large;
                return true;
            case TokenType.KeywordXLarge:
                result = AbsoluteFontSize.XLarge;
                return true;
            case TokenType.KeywordXXLarge:
                result = AbsoluteFontSize.XXLarge;
                return true;
            case TokenType.KeywordXXXLarge:
                result = AbsoluteFontSize.XXXLarge;
                return true;
        }

        // An out parameter must be assigned before returning, so XXSmall fills it here. It is not
        // a real match, and callers must check the false return value before using result.
        result = AbsoluteFontSize.XXSmall;
        return false;
    }

    public override bool TryParse(
        string text,
        out AbsoluteFontSize flags
    )
    {
        // Lowering the text first means "MEDIUM" and "medium" produce the same key. A null text
        // throws on this call before any lookup.
        string key = text.ToLower();
        if (key != null)
        {
            // The table is built only while the shared field is null, so the eight entries are
            // added once and every later call reuses them.
            if (CssKeywordTable.AbsoluteFontSizes == null)
            {
                Dictionary<string, int> dictionary2 = new Dictionary<string, int>(8);
                dictionary2.Add(PdfNamedAction.b("G\xe32c\xf14b1\u09aa4", 8), 0);
                dictionary2.Add(PdfNamedAction.b("®ಠ§ಢಡಠಡ", 8), 1);
                dictionary2.Add(PdfNamedAction.b("ಡ©ಥಡಠಡ", 8), 2);
                dictionary2.Add(PdfNamedAction.b("ಡಥ®ಢಡಠಡ", 8), 3);
                dictionary2.Add(PdfNamedAction.b("©ಠ®ಢಡಠಡ", 8), 4);
                dictionary2.Add(PdfNamedAction.b("®ಠಥಢಡಠಡ", 8), 5);
                dictionary2.Add(PdfNamedAction.b("®ಡಠಢಡಠಡ", 8), 6);
                dictionary2.Add(PdfNamedAction.b("©ಡಠಢಡಠಡ", 8), 7);
                CssKeywordTable.AbsoluteFontSizes = dictionary2;
            }

            int index;
            // The stored int is a position, not the enum value, and the switch turns it into a
            // member. For example, a match storing 3 yields Medium, and one storing 7 yields
            // XXXLarge.
            if (CssKeywordTable.AbsoluteFontSizes.TryGetValue(key, out index))
            {
                switch (index)
                {
                    case 0:
                        flags = AbsoluteFontSize.XXSmall;
                        return true;
                    case 1:
                        flags = AbsoluteFontSize.XSmall;
                        return true;
                    case 2:
                        flags = AbsoluteFontSize.Small;
                        return true;
                    case 3:
                        flags = AbsoluteFontSize.Medium;
                        return true;
                    case 4:
                        flags = AbsoluteFontSize.Large;
                        return true;
                    case 5:
                        flags = AbsoluteFontSize.XLarge;
                        return true;
                    case 6:
                        flags = AbsoluteFontSize.XXLarge;
                        return true;
                    case 7:
                        flags = AbsoluteFontSize.XXXLarge;
                        return true;
                }
            }
        }

        // Text with no entry in the table ends here, so unmatched input throws instead of
        // returning false as the Try name suggests.
        throw new ArgumentException(PdfNamedAction.b("", 8));
    }
}
