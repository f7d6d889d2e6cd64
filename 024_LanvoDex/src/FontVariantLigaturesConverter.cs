/*
 * Converts the font-variant-ligatures setting between ten enum values and their CSS keywords,
 * reading either a token type from a TokenReader or free text, and writing the keyword back with
 * Format. Text parsing goes through a keyword-to-index dictionary that is built on the first call
 * and kept in the shared static KeywordTable.FontVariantLigaturesKeywords; a switch then turns the
 * index into the enum value. The token path uses a direct switch over TokenType instead. All three
 * members cover the same ten values, and Format's output is lower-case, so it parses back to the
 * value it came from.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantLigaturesConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.FontVariantLigatures>
{
    public override bool TryParseText(String A_0, out LanvoDex.General.Paper.Css.Model.FontVariantLigatures A_1)
    {
        // The table is created lazily and then reused by every later call; once the static field
        // is set, this block is skipped.
        if (KeywordTable.FontVariantLigaturesKeywords == null)
        {
            // Capacity 10 matches the ten entries below. Each index must agree with the switch
            // case of the same number further down, so adding a keyword means adding both an entry
            // and a case. Dictionary.Add throws on a repeated key, so a duplicate keyword makes
            // the first parse fail.
            Dictionary<string, int> keywords = new Dictionary<string, int>(10);
            keywords.Add("normal", 0);
            keywords.Add("none", 1);
            keywords.Add("common-ligatures", 2);
            keywords.Add("no-common-ligatures", 3);
            keywords.Add("discretionary-ligatures", 4);
            keywords.Add("no-discretionary-ligatures", 5);
            keywords.Add("historical-ligatures", 6);
            keywords.Add("no-historical-ligatures", 7);
            keywords.Add("contextual", 8);
            keywords.Add("no-contextual", 9);
            KeywordTable.FontVariantLigaturesKeywords = keywords;
        }

        // Lookup is case-insensitive through lowercasing: "No-Contextual" becomes "no-contextual",
        // which maps to 9 and yields NoContextual. A null string fails at ToLower with a
        // NullReferenceException.
        if (KeywordTable.FontVariantLigaturesKeywords.TryGetValue(A_0.ToLower(), out int sw))
        {
            // Every index stored in the table, 0 through 9, has a case here, so a successful
            // lookup always returns true.
            switch (sw)
            {
                case 0:
                {
                    A_1 = FontVariantLigatures.Normal;
                    return true;
                }
                case 1:
                {
                    A_1 = FontVariantLigatures.None;
                    return true;
                }
                case 2:
                {
                    A_1 = FontVariantLigatures.CommonLigatures;
                    return true;
                }
                case 3:
                {
                    A_1 = FontVariantLigatures.NoCommonLigatures;
                    return true;
                }
                case 4:
                {
                    A_1 = FontVariantLigatures.DiscretionaryLigatures;
                    return true;
                }
                case 5:
                {
                    A_1 = FontVariantLigatures.NoDiscretionaryLigatures;
                    return true;
                }
                case 6:
                {
                    A_1 = FontVariantLigatures.HistoricalLigatures;
                    return true;
                }
                case 7:
                {
                    A_1 = FontVariantLigatures.NoHistoricalLigatures;
                    return true;
                }
                case 8:
                {
                    A_1 = FontVariantLigatures.Contextual;
                    return true;
                }
                case 9:
                {
                    A_1 = FontVariantLigatures.NoContextual;
                    return true;
                }
            }
        }

        // Text missing from the table falls through to here; this method never returns false, it
        // either succeeds or throws.
        throw new ArgumentException("");
    }

    public override string Format(LanvoDex.General.Paper.Css.Model.FontVariantLigatures A_0)
    {
        // Each case returns the same spelling that is used as a dictionary key above, which keeps
        // formatting and parsing symmetric.
        switch (A_0)
        {
            case FontVariantLigatures.Normal:
            {
                return "normal";
            }
            case FontVariantLigatures.None:
            {
                return "none";
            }
            case FontVariantLigatures.CommonLigatures:
            {
                return "common-ligatures";
            }
            case FontVariantLigatures.NoCommonLigatures:
            {
                return "no-common-ligatures";
            }
            case FontVariantLigatures.DiscretionaryLigatures:
            {
                return "discretionary-ligatures";
            }
            case FontVariantLigatures.NoDiscretionaryLigatures:
            {
                return "no-discretionary-ligatures";
            }
            case FontVariantLigatures.HistoricalLigatures:
            {
                return "historical-ligatures";
            }
            case FontVariantLigatures.NoHistoricalLigatures:
            {
                return "no-historical-ligatures";
            }
            case FontVariantLigatures.Contextual:
            {
                return "contextual";
            }
            case FontVariantLigatures.NoContextual:
            {
                return "no-contextual";
            }
            // Any value outside the ten named members, such as an integer cast to the enum,
            // throws.
            default:
            {
                throw new ArgumentException("");
            }
        }
    }

    public override bool TryReadToken(TokenReader A_0, out LanvoDex.General.Paper.Css.Model.FontVariantLigatures A_1)
    {
        // Token matching does not use the keyword table, so it works even before any TryParseText
        // call has built it.
        TokenType type = A_0.ReadTokenType();
        switch (type)
        {
            case TokenType.KeywordNormal:
            {
                A_1 = FontVariantLigatures.Normal;
                return true;
            }
            case TokenType.KeywordNone:
            {
                A_1 = FontVariantLigatures.None;
                return true;
            }
            case TokenType.KeywordCommonLigatures:
            {
                A_1 = FontVariantLigatures.CommonLigatures;
                return true;
            }
            case TokenType.KeywordNoCommonLigatures:
            {
                A_1 = FontVariantLigatures.NoCommonLigatures;
                return true;
            }
            case TokenType.KeywordDiscretionaryLigatures:
            {
                A_1 = FontVariantLigatures.DiscretionaryLigatures;
                return true;
            }
            case TokenType.KeywordNoDiscretionaryLigatures:
            {
                A_1 = FontVariantLigatures.NoDiscretionaryLigatures;
                return true;
            }
            case TokenType.KeywordHistoricalLigatures:
            {
                A_1 = FontVariantLigatures.HistoricalLigatures;
                return true;
            }
            case TokenType.KeywordNoHistoricalLigatures:
            {
                A_1 = FontVariantLigatures.NoHistoricalLigatures;
                return true;
            }
            case TokenType.KeywordContextual:
            {
                A_1 = FontVariantLigatures.Contextual;
                return true;
            }
            case TokenType.KeywordNoContextual:
            {
                A_1 = FontVariantLigatures.NoContextual;
                return true;
            }
        }

        // Normal is assigned only to satisfy the out parameter on an unmatched token; callers must
        // test the false result before using it.
        A_1 = FontVariantLigatures.Normal;
        return false;
    }
}
