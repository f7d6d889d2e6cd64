/*
 * Converts FontStretch values between the enum, text and the current token of a TokenReader,
 * covering nine values from UltraCondensed through UltraExpanded plus Normal. Text in both
 * directions comes from PdfNamedAction.DecryptString. The text-to-enum method uses a
 * keyword-to-index dictionary held in KeywordTable.FontStretchIndices, which it builds on its
 * first call and reuses on every later call, then turns the index into the enum with a switch. The
 * token method needs no strings and maps keyword token types straight to the enum.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class FontStretchConverter : ValueFactory<FontStretch>
{
    /// <summary>
    /// Returns the text for each of the nine named values, and any other value, such as an integer
    /// cast to FontStretch, reaches the ArgumentException.
    /// </summary>
    public override string TryParse(FontStretch item)
    {
        // The same second argument is passed to every DecryptString call in this method.
        int num2 = 13;
        switch (item)
        {
            case FontStretch.Normal:
                return PdfNamedAction.DecryptString(0x55ade27, num2);

            case FontStretch.UltraCondensed:
                return PdfNamedAction.DecryptString(0x55ade26, num2);

            case FontStretch.ExtraCondensed:
                return PdfNamedAction.DecryptString(0x55ade1f, num2);

            case FontStretch.Condensed:
                return PdfNamedAction.DecryptString(0x55ade1e, num2);

            case FontStretch.SemiCondensed:
                return PdfNamedAction.DecryptString(0x55ade27, num2);

            case FontStretch.SemiExpanded:
                return PdfNamedAction.DecryptString(0x55ade20, num2);

            case FontStretch.Expanded:
                return PdfNamedAction.DecryptString(0x55ade26, num2);

            case FontStretch.ExtraExpanded:
                return PdfNamedAction.DecryptString(0x55ade1f, num2);

            case FontStretch.UltraExpanded:
                return PdfNamedAction.DecryptString(0x55ade1e, num2);
        }
        throw new ArgumentException(PdfNamedAction.DecryptString(0x55aded7, num2));
    }

    public override bool TryParse(string item, out FontStretch result)
    {
        int num;
        int num2 = 7;
        // Lower-casing first lets the dictionary's default, case-sensitive string comparer match
        // keywords whatever the case of the input.
        if ((item = item.ToLower()) != null)
        {
            // The table is built only while the shared field is null, so the nine DecryptString
            // calls run once, and later calls go straight to TryGetValue.
            if (KeywordTable.FontStretchIndices == null)
            {
                // The values 0 to 8 are positions, not enum values, and must stay in step with the
                // case labels below: a key mapped to 4, for example, yields SemiCondensed.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(9) {
                    { PdfNamedAction.DecryptString(0x55ade27, num2), 0 },
                    { PdfNamedAction.DecryptString(0x55ade26, num2), 1 },
                    { PdfNamedAction.DecryptString(0x55ade1f, num2), 2 },
                    { PdfNamedAction.DecryptString(0x55ade1e, num2), 3 },
                    { PdfNamedAction.DecryptString(0x55ade20, num2), 4 },
                    { PdfNamedAction.DecryptString(0x55ade1d, num2), 5 },
                    { PdfNamedAction.DecryptString(0x55ade1c, num2), 6 },
                    { PdfNamedAction.DecryptString(0x55ade1b, num2), 7 },
                    { PdfNamedAction.DecryptString(0x55ade1a, num2), 8 }
                };
                KeywordTable.FontStretchIndices = dictionary;
            }
            // A lookup miss skips the switch and ends in the ArgumentException, as does any index
            // that has no case.
            if (KeywordTable.FontStretchIndices.TryGetValue(item, out num))
            {
                switch (num)
                {
                    case 0:
                        result = FontStretch.Normal;
                        return true;

                    case 1:
                        result = FontStretch.UltraCondensed;
                        return true;

                    case 2:
                        result = FontStretch.ExtraCondensed;
                        return true;

                    case 3:
                        result = FontStretch.Condensed;
                        return true;

                    case 4:
                        result = FontStretch.SemiCondensed;
                        return true;

                    case 5:
                        result = FontStretch.SemiExpanded;
                        return true;

                    case 6:
                        result = FontStretch.Expanded;
                        return true;

                    case 7:
                        result = FontStretch.ExtraExpanded;
                        return true;

                    case 8:
                        result = FontStretch.UltraExpanded;
                        return true;
                }
            }
        }
        // Text that matches none of the nine keywords ends here.
        throw new ArgumentException(PdfNamedAction.DecryptString(0x55ade19, num2));
    }

    /// <summary>
    /// Reads only the current token's type, and each of the nine keyword token types maps to the
    /// FontStretch value of the same name.
    /// </summary>
    public override bool TryParse(TokenReader tokens, out FontStretch result)
    {
        TokenType type = tokens.GetCurrentTokenType();
        switch (type)
        {
            case TokenType.KeywordNormal:
                result = FontStretch.Normal;
                return true;

            case TokenType.KeywordUltraCondensed:
                result = FontStretch.UltraCondensed;
                return true;

            case TokenType.KeywordExtraCondensed:
                result = FontStretch.ExtraCondensed;
                return true;

            case TokenType.KeywordCondensed:
                result = FontStretch.Condensed;
                return true;

            case TokenType.KeywordSemiCondensed:
                result = FontStretch.SemiCondensed;
                return true;

            case TokenType.KeywordSemiExpanded:
                result = FontStretch.SemiExpanded;
                return true;

            case TokenType.KeywordExpanded:
                result = FontStretch.Expanded;
                return true;

            case TokenType.KeywordExtraExpanded:
                result = FontStretch.ExtraExpanded;
                return true;

            case TokenType.KeywordUltraExpanded:
                result = FontStretch.UltraExpanded;
                return true;
        }
        // Normal only fills the out parameter when no keyword token matches, and the false return
        // is what tells the caller that nothing was recognised.
        result = FontStretch.Normal;
        return false;
    }
}
