/*
 * Converts the alignment-baseline keyword between three forms: a parsed CSS term, the
 * AlignmentBaseline enum, and its lowercase text. Term parsing is a try-style lookup that reports
 * failure with false and a Baseline default. Enum formatting throws on any value outside the
 * twelve listed members. String parsing lowercases its input and looks it up in a static
 * dictionary that the first call builds and later calls reuse. On an unknown name it throws
 * instead of returning false.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AlignmentBaselineConverter : EnumConverterBase<AlignmentBaseline>
{
    /// <summary>
    /// Maps each keyword token the switch recognises to the enum member of the same name and
    /// returns true; for example a KeywordMiddle term yields Middle and true.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssTerm A_0, out AlignmentBaseline A_1)
    {
        switch (A_0.wha())
        {
            case TokenType.KeywordBaseline:
                A_1 = AlignmentBaseline.Baseline;
                return true;
            case TokenType.KeywordUseScript:
                A_1 = AlignmentBaseline.UseScript;
                return true;
            case TokenType.KeywordBeforeEdge:
                A_1 = AlignmentBaseline.BeforeEdge;
                return true;
            case TokenType.KeywordAfterEdge:
                A_1 = AlignmentBaseline.AfterEdge;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                A_1 = AlignmentBaseline.TextBeforeEdge;
                return true;
            case TokenType.KeywordTextAfterEdge:
                A_1 = AlignmentBaseline.TextAfterEdge;
                return true;
            case TokenType.KeywordCentral:
                A_1 = AlignmentBaseline.Central;
                return true;
            case TokenType.KeywordMiddle:
                A_1 = AlignmentBaseline.Middle;
                return true;
            case TokenType.KeywordIdeographic:
                A_1 = AlignmentBaseline.Ideographic;
                return true;
            case TokenType.KeywordAlphabetic:
                A_1 = AlignmentBaseline.Alphabetic;
                return true;
            case TokenType.KeywordHanging:
                A_1 = AlignmentBaseline.Hanging;
                return true;
            case TokenType.KeywordMathematical:
                A_1 = AlignmentBaseline.Mathematical;
                return true;
            // No-change and reset-size are listed here yet are handled exactly like any unlisted
            // token: A_1 is set to Baseline and false is returned, so callers must check the
            // result rather than trust A_1.
            case TokenType.KeywordNoChange:
            case TokenType.KeywordResetSize:
                A_1 = AlignmentBaseline.Baseline;
                return false;
        }
        // Any token type not listed above ends here; the out parameter must still be assigned, so
        // Baseline serves as the default.
        A_1 = AlignmentBaseline.Baseline;
        return false;
    }

    /// <summary>
    /// Produces the lowercase hyphenated keyword for a member, e.g. TextAfterEdge gives
    /// "text-after-edge".
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(AlignmentBaseline A_0)
    {
        switch (A_0)
        {
            case AlignmentBaseline.Baseline:
                return "baseline";
            case AlignmentBaseline.UseScript:
                return "use-script";
            case AlignmentBaseline.BeforeEdge:
                return "before-edge";
            case AlignmentBaseline.AfterEdge:
                return "after-edge";
            case AlignmentBaseline.TextBeforeEdge:
                return "text-before-edge";
            case AlignmentBaseline.TextAfterEdge:
                return "text-after-edge";
            case AlignmentBaseline.Central:
                return "central";
            case AlignmentBaseline.Middle:
                return "middle";
            case AlignmentBaseline.Ideographic:
                return "ideographic";
            case AlignmentBaseline.Alphabetic:
                return "alphabetic";
            case AlignmentBaseline.Hanging:
                return "hanging";
            case AlignmentBaseline.Mathematical:
                return "mathematical";
            // A value outside the twelve named members, such as one made by casting an arbitrary
            // integer to the enum, has no keyword and throws.
            default:
                throw new ArgumentException("value");
        }
    }

    public override bool __n5feceb66ffc86f38d952786c(string A_0, out AlignmentBaseline A_1)
    {
        // Lowercasing first makes the lookup case-insensitive: "Central" and "CENTRAL" both find
        // the "central" key.
        string text = A_0.ToLower();
        if (text != null)
        {
            int num;
            // The name table lives in a static field and is built only while that field is still
            // null, so the first call pays for it and later calls, from this or any other
            // instance, reuse it.
            if (NameIndexCache.apaa == null)
            {
                // Keys are the lowercase keywords and values are the indices 0 to 11 that the
                // switch below turns into enum members; the capacity matches the twelve entries.
                NameIndexCache.apaa = new Dictionary<string, int>(12)
                {
                    {
                        "baseline",
                        0
                    },
                    {
                        "use-script",
                        1
                    },
                    {
                        "before-edge",
                        2
                    },
                    {
                        "after-edge",
                        3
                    },
                    {
                        "text-before-edge",
                        4
                    },
                    {
                        "text-after-edge",
                        5
                    },
                    {
                        "central",
                        6
                    },
                    {
                        "middle",
                        7
                    },
                    {
                        "ideographic",
                        8
                    },
                    {
                        "alphabetic",
                        9
                    },
                    {
                        "hanging",
                        10
                    },
                    {
                        "mathematical",
                        11
                    }
                };
            }
            // When the name is absent TryGetValue returns false, so control skips the switch and
            // reaches the throw.
            if (NameIndexCache.apaa.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                        A_1 = AlignmentBaseline.Baseline;
                        return true;
                    case 1:
                        A_1 = AlignmentBaseline.UseScript;
                        return true;
                    case 2:
                        A_1 = AlignmentBaseline.BeforeEdge;
                        return true;
                    case 3:
                        A_1 = AlignmentBaseline.TextBeforeEdge;
                        return true;
                    case 4:
                        A_1 = AlignmentBaseline.AfterEdge;
                        return true;
                    case 5:
                        A_1 = AlignmentBaseline.TextAfterEdge;
                        return true;
                    case 6:
                        A_1 = AlignmentBaseline.Central;
                        return true;
                    case 7:
                        A_1 = AlignmentBaseline.Middle;
                        return true;
                    case 8:
                        A_1 = AlignmentBaseline.Ideographic;
                        return true;
                    case 9:
                        A_1 = AlignmentBaseline.Alphabetic;
                        return true;
                    case 10:
                        A_1 = AlignmentBaseline.Hanging;
                        return true;
                    case 11:
                        A_1 = AlignmentBaseline.Mathematical;
                        return true;
                }
            }
        }
        // Reached for any name not in the table, so this method either returns true or throws and
        // never returns false.
        throw new ArgumentException("value");
    }
}
