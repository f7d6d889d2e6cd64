/*
 * Converts the FontVariantNumeric enum to and from text for the CSS keyword converter base.
 * FormatValue turns each of the nine named members into a string from PdfNamedAction.DecodeString.
 * ReadValue maps the token type reported by a TokenReader to a member. ParseValue maps raw text
 * through a lookup table cached in KeywordTable.FontVariantNumericKeywords. The methods report
 * failure differently: ReadValue returns false, while FormatValue and ParseValue throw
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantNumericCssConverter : CssKeywordConverter<FontVariantNumeric>
{
    /// <summary>
    /// Each named member has its own case. Any other number cast to FontVariantNumeric falls to the
    /// default branch and throws, so callers must pass only defined members.
    /// </summary>
    public override string FormatValue(FontVariantNumeric value)
    {
        switch (value)
        {
            case FontVariantNumeric.Normal: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.LiningNums: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.OldstyleNums: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.ProportionalNums: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.TabularNums: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.DiagonalFractions: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.StackedFractions: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.Ordinal: { return PdfNamedAction.DecodeString("", 14); }
            case FontVariantNumeric.SlashedZero: { return PdfNamedAction.DecodeString("", 14); }
            default: { throw new ArgumentException(PdfNamedAction.DecodeString("", 14)); }
        }
    }

    /// <summary>
    /// This method never returns false: text that matches no table key throws ArgumentException,
    /// and null text throws at ToLower. The input is lowered with the current culture before
    /// lookup, so matching ignores case.
    /// </summary>
    public override bool ParseValue(string text, out FontVariantNumeric result)
    {
        string lower;
        if ((lower = text.ToLower()) != null)
        {
            int value;
            // The table is built only on the first call and stored in a static field, so later
            // calls from any instance reuse it. It maps each string to an index from 0 to 8 rather
            // than directly to the enum.
            if (KeywordTable.FontVariantNumericKeywords == null)
            {
                // A capacity of 9 matches the nine entries added below, so the dictionary never
                // has to grow while it is filled.
                var dictionary = new Dictionary<string, int>(9)
                {
                    {
                        PdfNamedAction.DecodeString("", 2),
                        0
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        1
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        2
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        3
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        4
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        5
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        6
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        7
                    },
                    {
                        PdfNamedAction.DecodeString("", 2),
                        8
                    }
                };
                KeywordTable.FontVariantNumericKeywords = dictionary;
            }

            // The dictionary uses its default comparer, so the lowered text must equal a key
            // exactly, including any surrounding whitespace. For example, text equal to the key
            // stored with 4 yields value 4, which the switch below turns into TabularNums.
            if (!KeywordTable.FontVariantNumericKeywords.TryGetValue(lower, out value))
            {
                throw new ArgumentException(PdfNamedAction.DecodeString("", 2));
            }

            // The indices 0 to 8 follow the same member order as FormatValue. Renumbering a table
            // entry without changing this switch would map that text to a different member.
            switch (value)
            {
                case 0:
                {
                    result = FontVariantNumeric.Normal;
                    return true;
                }

                case 1:
                {
                    result = FontVariantNumeric.LiningNums;
                    return true;
                }

                case 2:
                {
                    result = FontVariantNumeric.OldstyleNums;
                    return true;
                }

                case 3:
                {
                    result = FontVariantNumeric.ProportionalNums;
                    return true;
                }

                case 4:
                {
                    result = FontVariantNumeric.TabularNums;
                    return true;
                }

                case 5:
                {
                    result = FontVariantNumeric.DiagonalFractions;
                    return true;
                }

                case 6:
                {
                    result = FontVariantNumeric.StackedFractions;
                    return true;
                }

                case 7:
                {
                    result = FontVariantNumeric.Ordinal;
                    return true;
                }

                case 8:
                {
                    result = FontVariantNumeric.SlashedZero;
                    return true;
                }
            }
        }

        // This line is reached only if the table holds a number outside 0 to 8, since every listed
        // index returns above.
        throw new ArgumentException(PdfNamedAction.DecodeString("", 2));
    }

    /// <summary>
    /// This method works on the tokenizer's already classified keyword type rather than on text, so
    /// it never touches the keyword table. A token that is none of the nine keywords gives false,
    /// which lets the caller try other forms.
    /// </summary>
    public override bool ReadValue(TokenReader reader, out FontVariantNumeric result)
    {
        switch (reader.NextTokenType())
        {
            case TokenType.KeywordNormal:
            {
                result = FontVariantNumeric.Normal;
                return true;
            }

            case TokenType.KeywordLiningNums:
            {
                result = FontVariantNumeric.LiningNums;
                return true;
            }

            case TokenType.KeywordOldstyleNums:
            {
                result = FontVariantNumeric.OldstyleNums;
                return true;
            }

            case TokenType.KeywordProportionalNums:
            {
                result = FontVariantNumeric.ProportionalNums;
                return true;
            }

            case TokenType.KeywordTabularNums:
            {
                result = FontVariantNumeric.TabularNums;
                return true;
            }

            case TokenType.KeywordDiagonalFractions:
            {
                result = FontVariantNumeric.DiagonalFractions;
                return true;
            }

            case TokenType.KeywordStackedFractions:
            {
                result = FontVariantNumeric.StackedFractions;
                return true;
            }

            case TokenType.KeywordOrdinal:
            {
                result = FontVariantNumeric.Ordinal;
                return true;
            }

            case TokenType.KeywordSlashedZero:
            {
                result = FontVariantNumeric.SlashedZero;
                return true;
            }
        }

        // Normal only fills the out parameter. Callers must check the false return before using
        // the result.
        result = FontVariantNumeric.Normal;
        return false;
    }
}
