/*
 * Maps text tokens to enum values and small integer indexes to label strings, for alignment, mode,
 * flag, state and side settings. Every literal passes through RecordTableEnumerator.b with an
 * integer argument before it is compared or returned. ParseTokenKind3 and ParseAlignment build a
 * lookup dictionary on first use and keep it in a static field of FunctionTable for later calls.
 * The other parsers compare strings in order. Each parser returns a fixed default for null or
 * unmatched input, so callers always get a value. GetLabelText chains GetLabel into NormalizeName.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper
{
    /// <summary>
    /// Resolves a token to an Alignment7 value in two steps. The string is first looked up to get a
    /// position from 0 to 6, and that position is then mapped to the enum. A null or unknown token
    /// yields (Alignment7)5, which none of the seven keys produce.
    /// </summary>
    internal static Alignment7 ParseTokenKind3(string A_0)
    {
        string text;
        int num;
        // The null test comes before the dictionary lookup because TryGetValue throws on a null
        // key. Null input skips straight to the fallback.
        if ((text = A_0) != null)
        {
            // The dictionary is built only while FunctionTable.azqu is null. Later calls reuse the
            // stored instance, so its keys are fixed once the first call has run. The constructor
            // argument of 7 matches the number of entries.
            if (FunctionTable.azqu == null)
            {
                FunctionTable.azqu = new Dictionary<string, int>(7)
                {
                    {
                        RecordTableEnumerator.b("霨雪㣷䊹得ﱼﵾ", 17),
                        0
                    },
                    {
                        RecordTableEnumerator.b("䩷乹芻囹㪽", 17),
                        1
                    },
                    {
                        RecordTableEnumerator.b("愶摸携䘼䐾挀䕂", 17),
                        2
                    },
                    {
                        RecordTableEnumerator.b("侶䨸坺䈼䩾捀䨂", 17),
                        3
                    },
                    {
                        RecordTableEnumerator.b("屶漸摺堼吾㭀", 17),
                        4
                    },
                    {
                        RecordTableEnumerator.b("丶凸卺圼儾卿", 17),
                        5
                    },
                    {
                        RecordTableEnumerator.b("伶券剺唼㥾板寂唄", 17),
                        6
                    }
                };
            }
            // The lookup is an exact match using the dictionary's default string comparer. It is
            // case-sensitive, and no trimming is done.
            if (FunctionTable.azqu.TryGetValue(text, out num))
            {
                // The position only says which key matched. The enum value comes from this switch.
                // For example, the third key gives position 2, which returns (Alignment7)8, and
                // the seventh key gives position 6, which returns 0.
                switch (num)
                {
                    case 0:
                        return (Alignment7)7;
                    case 1:
                        return (Alignment7)1;
                    case 2:
                        return (Alignment7)8;
                    case 3:
                        return (Alignment7)6;
                    case 4:
                        return (Alignment7)3;
                    case 5:
                        return (Alignment7)9;
                    case 6:
                        return 0;
                }
            }
        }
        // This is reached for null input, for a missing key, and, in principle, for a position
        // with no case.
        return (Alignment7)5;
    }

    /// <summary>
    /// Returns a name index from 0 to 11 by checking the literals one after another. The first
    /// match wins. Several pairs of literals share one index: the first two give 0, the next two
    /// give 1, then 2, then 3. A_0 must not be null, because A_0.Equals is called on it directly.
    /// </summary>
    internal static int MatchNameIndex(string A_0)
    {
        if (A_0.Equals(RecordTableEnumerator.b("零鑱難霵雱钩钭鑧", 7)))
        {
            return 0;
        }
        if (A_0.Equals(RecordTableEnumerator.b("鍰鍸锴锺镲镴", 7)))
        {
            return 0;
        }
        if (A_0.Equals(RecordTableEnumerator.b("闰闒锿锻镳镶锡", 7)))
        {
            return 1;
        }
        if (A_0.Equals(RecordTableEnumerator.b("阰阺隿隻随障阡", 7)))
        {
            return 1;
        }
        if (A_0.Equals(RecordTableEnumerator.b("雰雵锿锻镳镶锡", 7)))
        {
            return 2;
        }
        if (A_0.Equals(RecordTableEnumerator.b("一丯丿乻払批䇮", 7)))
        {
            return 2;
        }
        if (A_0.Equals(RecordTableEnumerator.b("万丁䭱䭳䰵䰷万", 7)))
        {
            return 3;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱丛丷两串业个", 7)))
        {
            return 3;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱丷两并并仼", 7)))
        {
            return 4;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱丷两两句尋", 7)))
        {
            return 5;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱专且丵丷", 7)))
        {
            return 6;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱专且丵丷专丵", 7)))
        {
            return 7;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱专且丵丷专且丵", 7)))
        {
            return 8;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱来个丵丷丵两", 7)))
        {
            return 9;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱丷两串立丳个丷", 7)))
        {
            return 10;
        }
        if (A_0.Equals(RecordTableEnumerator.b("丱丷两丷串业个", 7)))
        {
            return 11;
        }
        // An unmatched name gets 11, the same index as the last literal. Callers therefore cannot
        // tell an unknown name from that match.
        return 11;
    }

    /// <summary>
    /// Gives the label for an index from 0 to 11, the same range MatchNameIndex produces. Each
    /// label literal is passed to RecordTableEnumerator.b with the argument 15.
    /// </summary>
    internal static string GetLabel(int A_0)
    {
        switch (A_0)
        {
            case 0:
                return RecordTableEnumerator.b("一", 15);
            case 1:
                return RecordTableEnumerator.b("二", 15);
            case 2:
                return RecordTableEnumerator.b("三", 15);
            case 3:
                return RecordTableEnumerator.b("四", 15);
            case 4:
                return RecordTableEnumerator.b("五", 15);
            case 5:
                return RecordTableEnumerator.b("六", 15);
            case 6:
                return RecordTableEnumerator.b("七", 15);
            case 7:
                return RecordTableEnumerator.b("八", 15);
            case 8:
                return RecordTableEnumerator.b("九", 15);
            case 9:
                return RecordTableEnumerator.b("十", 15);
            case 10:
                return RecordTableEnumerator.b("十一", 15);
            case 11:
                return RecordTableEnumerator.b("十二", 15);
            // Negative and out-of-range indexes, such as 12 or -1, fall through to this shared
            // literal rather than throwing.
            default:
                return RecordTableEnumerator.b("", 15);
        }
    }

    /// <summary>
    /// Fetches the raw label for the index and then passes it through NormalizeName. Only the
    /// labels that NormalizeName recognises come back changed.
    /// </summary>
    internal static string GetLabelText(int A_0)
    {
        return NormalizeName(GetLabel(A_0));
    }

    /// <summary>
    /// Replaces a few recognised names with alternative strings using ordinal == comparisons in a
    /// fixed order. Any other input, including null, is returned unchanged.
    /// </summary>
    internal static string NormalizeName(string A_0)
    {
        if (A_0 == RecordTableEnumerator.b("瘩盫瘩", 0))
        {
            return RecordTableEnumerator.b("凨凨됩", 0);
        }
        if (A_0 == RecordTableEnumerator.b("ᰩᰫᰩ", 0))
        {
            return RecordTableEnumerator.b("栨全全", 0);
        }
        if (A_0 == RecordTableEnumerator.b("저師저", 0))
        {
            return RecordTableEnumerator.b("", 0);
        }
        if (A_0 == RecordTableEnumerator.b("", 0))
        {
            return RecordTableEnumerator.b("", 0);
        }
        return A_0;
    }

    /// <summary>
    /// Parses a mode token into ModeKind by checking the three literals one by one. The match on
    /// the first literal returns 2, the second returns 1 and the third returns 0.
    /// </summary>
    internal static ModeKind ParseMode3(string A_0)
    {
        string text;
        if ((text = A_0) != null)
        {
            if (!(text == RecordTableEnumerator.b("癩", 0)))
            {
                if (!(text == RecordTableEnumerator.b("", 0)))
                {
                    if (text == RecordTableEnumerator.b("Ń", 0))
                    {
                        return 0;
                    }
                }
                else
                {
                    return (ModeKind)1;
                }
            }
            else
            {
                return (ModeKind)2;
            }
        }
        // Null or unmatched text gives (ModeKind)3, a value none of the three literals produce. It
        // marks the mode as unrecognised for the caller.
        return (ModeKind)3;
    }

    /// <summary>
    /// Turns a ModeKind into display text. Every branch, including the default for values outside 0
    /// to 2, calls RecordTableEnumerator.b with the argument 8.
    /// </summary>
    internal static string DescribeMode(ModeKind A_0)
    {
        switch (A_0)
        {
            case (ModeKind)1:
                return RecordTableEnumerator.b("", 8);
            case 0:
                return RecordTableEnumerator.b("", 8);
            case (ModeKind)2:
                return RecordTableEnumerator.b("", 8);
            default:
                return RecordTableEnumerator.b("", 8);
        }
    }

    /// <summary>
    /// Parses a flag token into FlagKind. The first three literals give 3, 2 and 1. The fourth
    /// gives 4, and the fifth gives 0.
    /// </summary>
    internal static FlagKind ParseFlag2(string A_0)
    {
        string text;
        if ((text = A_0) != null)
        {
            if (!(text == RecordTableEnumerator.b("麯鍱麯", 6)))
            {
                if (!(text == RecordTableEnumerator.b("倯ⁱ倯", 6)))
                {
                    if (!(text == RecordTableEnumerator.b("嬯", 6)))
                    {
                        if (text == RecordTableEnumerator.b("ꥯ", 6))
                        {
                            return (FlagKind)4;
                        }
                        if (text == RecordTableEnumerator.b("", 6))
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        return (FlagKind)1;
                    }
                }
                else
                {
                    return (FlagKind)2;
                }
            }
            else
            {
                return (FlagKind)3;
            }
        }
        // Null or unmatched text also yields 0, the same result as the fifth literal. A missing
        // flag and that token are therefore treated alike.
        return 0;
    }

    /// <summary>
    /// Gives display text for FlagKind values 0 through 4, with a default for anything else. Each
    /// branch uses the argument 9.
    /// </summary>
    internal static string DescribeFlag(FlagKind A_0)
    {
        switch (A_0)
        {
            case (FlagKind)2:
                return RecordTableEnumerator.b("", 9);
            case (FlagKind)1:
                return RecordTableEnumerator.b("", 9);
            case 0:
                return RecordTableEnumerator.b("", 9);
            case (FlagKind)3:
                return RecordTableEnumerator.b("", 9);
            case (FlagKind)4:
                return RecordTableEnumerator.b("", 9);
            default:
                return RecordTableEnumerator.b("", 9);
        }
    }

    /// <summary>
    /// Parses a state token into SummaryType. The first literal returns 2, the second returns 1 and
    /// the third returns 0.
    /// </summary>
    internal static SummaryType ParseState(string A_0)
    {
        string text;
        if ((text = A_0) != null)
        {
            if (!(text == RecordTableEnumerator.b("鹡騣鹡", 16)))
            {
                if (!(text == RecordTableEnumerator.b("", 16)))
                {
                    if (text == RecordTableEnumerator.b("糡踣糡", 16))
                    {
                        return 0;
                    }
                }
                else
                {
                    return (SummaryType)1;
                }
            }
            else
            {
                return (SummaryType)2;
            }
        }
        // The fallback for null or unmatched text is (SummaryType)1, the same result as the second
        // literal.
        return (SummaryType)1;
    }

    /// <summary>
    /// Maps SummaryType values 0 to 2, plus a default for other values, to text built with the
    /// argument 6.
    /// </summary>
    internal static string DescribeState(SummaryType A_0)
    {
        switch (A_0)
        {
            case 0:
                return RecordTableEnumerator.b("", 6);
            case (SummaryType)1:
                return RecordTableEnumerator.b("", 6);
            case (SummaryType)2:
                return RecordTableEnumerator.b("", 6);
            default:
                return RecordTableEnumerator.b("", 6);
        }
    }

    /// <summary>
    /// Works like ParseTokenKind3 but for Alignment9, using the six-entry dictionary in
    /// FunctionTable.azqv. Position 0 maps to 5 and position 5 maps to 1.
    /// </summary>
    internal static Alignment9 ParseAlignment(string A_0)
    {
        string text;
        int num;
        if ((text = A_0) != null)
        {
            // The first call fills the dictionary. Its entries are added one by one through Add,
            // which throws ArgumentException if two keys compare equal.
            if (FunctionTable.azqv == null)
            {
                FunctionTable.azqv = new Dictionary<string, int>(6)
                {
                    {
                        RecordTableEnumerator.b("ᜨᡪ", 4),
                        0
                    },
                    {
                        RecordTableEnumerator.b("᜸᡺", 4),
                        1
                    },
                    {
                        RecordTableEnumerator.b("ᜰᡲ", 4),
                        2
                    },
                    {
                        RecordTableEnumerator.b("ᜰᡲ", 4),
                        3
                    },
                    {
                        RecordTableEnumerator.b("̨̨͙", 4),
                        4
                    },
                    {
                        RecordTableEnumerator.b("͙͘͘", 4),
                        5
                    }
                };
            }
            // The dictionary position is translated by the switch below. For example, position 4
            // returns (Alignment9)2.
            if (FunctionTable.azqv.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                        return (Alignment9)5;
                    case 1:
                        return (Alignment9)3;
                    case 2:
                        return 0;
                    case 3:
                        return (Alignment9)4;
                    case 4:
                        return (Alignment9)2;
                    case 5:
                        return (Alignment9)1;
                }
            }
        }
        // Null or unmatched text returns 0. This is the same value as position 2, so that key
        // cannot be told apart from an unknown one.
        return 0;
    }

    /// <summary>
    /// Gives display text for Alignment9 values 0 through 5, with a default for any other value.
    /// Each branch uses the argument 0.
    /// </summary>
    internal static string DescribeAlignment(Alignment9 A_0)
    {
        switch (A_0)
        {
            case (Alignment9)1:
                return RecordTableEnumerator.b("", 0);
            case 0:
                return RecordTableEnumerator.b("", 0);
            case (Alignment9)5:
                return RecordTableEnumerator.b("", 0);
            case (Alignment9)3:
                return RecordTableEnumerator.b("", 0);
            case (Alignment9)4:
                return RecordTableEnumerator.b("", 0);
            case (Alignment9)2:
                return RecordTableEnumerator.b("", 0);
            default:
                return RecordTableEnumerator.b("", 0);
        }
    }

    /// <summary>
    /// Parses a side token into ZoomLevel2. The first literal returns 2, the second returns 1 and
    /// the third returns 0.
    /// </summary>
    internal static ZoomLevel2 ParseSide(string A_0)
    {
        string text;
        if ((text = A_0) != null)
        {
            if (!(text == RecordTableEnumerator.b("䷨䵪", 14)))
            {
                if (!(text == RecordTableEnumerator.b("", 14)))
                {
                    if (text == RecordTableEnumerator.b("䷸䵺", 14))
                    {
                        return 0;
                    }
                }
                else
                {
                    return (ZoomLevel2)1;
                }
            }
            else
            {
                return (ZoomLevel2)2;
            }
        }
        // Null or unmatched text falls back to (ZoomLevel2)1, which matches what the second
        // literal returns.
        return (ZoomLevel2)1;
    }
}
