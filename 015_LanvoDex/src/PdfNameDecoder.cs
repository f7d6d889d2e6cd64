/*
 * Converts between PDF character codes and Unicode text through a CMapParser held in the encoding
 * field. DecodeName splits a name into codes of the parser's expected byte width and maps each
 * code to one char. The other instance methods map single chars or codes through the same parser,
 * and the static helpers produce the hex text it looks codes up by. FormatHex sits under both
 * escape helpers and MapCharacter.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class PdfNameDecoder
{
    public PdfNameDecoder(CMapParser parser)
    {
        this.encoding = parser;
    }

    /// <summary>
    /// Returns one char per code read, with '\0' for codes the parser has no Unicode for.
    /// </summary>
    public string DecodeName(string name)
    {
        int num = 0;
        bool flag = false;
        // Hex mode is chosen only when the name both starts and ends with the marker; only then
        // are the brackets trimmed.
        bool flag2 = name.StartsWith(PdfNamedAction.b("<学嫅傝務勄偪伩勩勗勷偱勩儨冦勍勑勅兲刽刺則剋剄則兝刉刀冣冨冩冩冣兵冤冣决刲剆剏剋刀剃剀兝兽勷傿動傪動勉專尦択專寖専實専傿剽冦冩冢冮冦刜冦冭剑冦兓兯剔刺俸亪刻剑兿冦冭冦冣剶兯冩让冣冮冦再兩兄刐俴亪刻剋嘴冤冭兄兝兺冦剚兄冰冤冦剺兄兺冩冪剑刻剋兄剉剀兵兾昸唣勭專寕専傣勗儨冦勍勓剉魚堏", 6))
            && name.EndsWith(PdfNamedAction.b("<学嫅傝務勄偪伩勩勗勷偱勩儨冦勍勑勅兲刽刺則剋剄則兝刉刀冣冨冩冩冣兵冤冣决刲剆剏剋刀剃剀兝兽勷傿動傪動勉專尦択專寖専實専傿剽冦冩冢冮冦刜冦冭剑冦兓兯剔刺俸亪刻剑兿冦冭冦冣剶兯冩让冣冮冦再兩兄刐俴亪刻剋嘴冤冭兄兝兺冦剚兄冰冤冦剺兄兺冩冪剑刻剋兄剉剀兵兾昸唣勭專寕専傣勗儨冦勍勓剉魚堏", 6));
        string result;
        if (flag2)
        {
            flag = true;
            // TrimStart removes every leading '<', not just the first.
            string a2 = name.TrimStart(new char[]
            {
                '<'
            });
            name = a2.TrimEnd(new char[]
            {
                '>'
            });
        }
        StringBuilder stringBuilder = new StringBuilder();
        while (num < name.Length)
        {
            int num2 = 0;
            int num3 = this.encoding.GetExpectedCount();
            ushort num4;
            if (flag)
            {
                // Hex mode reads two digits per code byte: with an expected count of 2, "0041" is
                // read as 0x41.
                string text = name.Substring(num, num3 * 2);
                num += num3 * 2;
                num2 = int.Parse(text, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                for (int i = 0; i < num3; i++)
                {
                    // Raw mode puts the first char in the high byte: with count 2 and chars 0x01
                    // then 0x41, the code is 0x0141.
                    num2 = (int)name[num + i] << 8 * (num3 - i - 1) | num2;
                }
                // Advancing by at least 1 keeps the loop moving when the expected count is 0.
                num += num3 > 0 ? num3 : 1;
            }
            string unicode = this.encoding.GetUnicodeForCode(num2);
            if (unicode != string.Empty)
            {
                // The Unicode text is parsed as hex; the cast to ushort keeps only the low 16 bits
                // of larger values.
                num4 = (ushort)int.Parse(unicode, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                num4 = 0;
            }
            char value = (char)num4;
            stringBuilder.Append(value);
        }
        result = stringBuilder.ToString();
        return result;
    }

    public static bool IsNonBreakingSpace(int code)
    {
        // 160 is the code point of the Unicode no-break space.
        return code == 160;
    }

    public static string EscapeHex(char value)
    {
        return PdfNameDecoder.FormatHex((int)value, 2);
    }

    public static string EscapeHexWidth(char value, int width)
    {
        return PdfNameDecoder.FormatHex((int)value, width);
    }

    public static string FormatHex(int value, int width)
    {
        // The width is first inserted into a composite format string, and that result then formats
        // the value.
        string format = string.Format(PdfNamedAction.b("<学嫅傝務勄偪伩勩勗勷偱勩儨冦勍勑勅兲刽刺則剋剄則兝刉刀冣冨冩冩冣兵冤冣决刲剆剏剋刀剃剀兝兽勷傿動傪動勉專尦択專寖専實専傿剽冦冩冢冮冦刜冦冭剑冦兓兯剔刺俸亪刻剑兿冦冭冦冣剶兯冩让冣冮冦再兩兄刐俴亪刻剋嘴冤冭兄兝兺冦剚兄冰冤冦剺兄兺冩冪剑刻剋兄剉剀兵兾昸唣勭專寕専單冪兺兵冢兘倈倉倍偽兾冩冰儼偿勭專寕専傣勗儨冦勍勓剉魚堏", 12), width);
        return string.Format(format, value);
    }

    public char MapCharacter(char value)
    {
        // The lookup key is padded to two hex digits per code byte, matching the width DecodeName
        // reads.
        string format = PdfNameDecoder.FormatHex((int)value, this.encoding.GetExpectedCount() * 2);
        int[] array = this.encoding.GetCodesForUnicode(format);
        bool flag = PdfNameDecoder.IsNonBreakingSpace(array[0]);
        char result;
        if (flag)
        {
            // When the first candidate is a no-break space, a plain space code 32 among the
            // candidates is preferred.
            foreach (int num in array)
            {
                bool flag2 = num == 32;
                if (flag2)
                {
                    return (char)num;
                }
            }
        }
        result = (char)array[0];
        return result;
    }

    public char ParseHexChar(char value)
    {
        string text = this.encoding.GetUnicodeForCode((int)value);
        char result;
        if (text != string.Empty)
        {
            // A code with no mapping yields '\0', the same value DecodeName uses.
            result = (char)int.Parse(this.encoding.GetUnicodeForCode((int)value), System.Globalization.NumberStyles.HexNumber);
        }
        else
        {
            result = '\0';
        }
        return result;
    }

    public string ResolveCharacterName(char value)
    {
        // Each returned string becomes exactly one char, so the result's length equals the array's
        // length.
        string[] array = this.encoding.GetUnicodeStrings((int)value);
        StringBuilder stringBuilder = new StringBuilder(array.Length);
        foreach (string text in array)
        {
            bool flag = text == string.Empty;
            if (flag)
            {
                stringBuilder.Append('\0');
            }
            else
            {
                stringBuilder.Append((char)int.Parse(text, System.Globalization.NumberStyles.HexNumber));
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The one parser that every instance method queries for expected counts and code mappings.
    /// </summary>
    internal CMapParser encoding;
}
