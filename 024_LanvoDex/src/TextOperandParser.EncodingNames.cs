/*
 * Maps encoding names to EncodingType values and turns character codes in text operands into
 * output characters through the current font encoding and glyph-name tables. ParseEncodingType
 * resolves a name through a lookup table built on first use, with WinAnsiEncoding as the fallback.
 * ResolveGlyphName walks a string one character at a time, creating the instance field
 * currentEncoding if needed, and decides per encoding how each code becomes a character.
 * ReplaceEscapedChars applies the same glyph-name rule to a single character. The other helpers
 * strip or replace fixed sequences, split text on a delimiter while keeping the delimiters as
 * pieces, and read a short lookahead.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.PdfElement;
using System;
using System.Collections.Generic;

internal partial class TextOperandParser
{
    public static EncodingType ParseEncodingType(string A_0)
    {
        EncodingType result;
        Dictionary<string, int> dictionary;
        int value;
        // A null name and any name missing from the table both give WinAnsiEncoding, so callers
        // always get a usable encoding.
        if (A_0 == null)
        {
            return EncodingType.WinAnsiEncoding;
        }
        // The name table is built once and then cached on KeywordTable. Dictionary.Add throws if
        // two keys are equal, so the twelve keys must be distinct.
        if (KeywordTable.ᢎ == null)
        {
            dictionary = new Dictionary<string, int>(12);
            dictionary.Add(PdfNamedAction.b("", 1), 0);
            dictionary.Add(PdfNamedAction.b("", 1), 1);
            dictionary.Add(PdfNamedAction.b("", 1), 2);
            dictionary.Add(PdfNamedAction.b("", 1), 3);
            dictionary.Add(PdfNamedAction.b("", 1), 4);
            dictionary.Add(PdfNamedAction.b("", 1), 5);
            dictionary.Add(PdfNamedAction.b("", 1), 6);
            dictionary.Add(PdfNamedAction.b("", 1), 7);
            dictionary.Add(PdfNamedAction.b("", 1), 8);
            dictionary.Add(PdfNamedAction.b("", 1), 9);
            dictionary.Add(PdfNamedAction.b("", 1), 10);
            dictionary.Add(PdfNamedAction.b("", 1), 11);
            KeywordTable.ᢎ = dictionary;
        }
        if (KeywordTable.ᢎ.TryGetValue(A_0, out value))
        {
            // Each stored index 0 to 11 selects one EncodingType. Index 11 gives None.
            switch (value)
            {
                case 0:
                    result = EncodingType.StandardEncoding;
                    break;
                case 1:
                    result = EncodingType.MacRomanEncoding;
                    break;
                case 2:
                    result = EncodingType.WinAnsiEncoding;
                    break;
                case 3:
                    result = EncodingType.PDFDocEncoding;
                    break;
                case 4:
                    result = EncodingType.MacExpertEncoding;
                    break;
                case 5:
                    result = EncodingType.BigEndianEncoding;
                    break;
                case 6:
                    result = EncodingType.BigEndianEncodingWoBOM;
                    break;
                case 7:
                    result = EncodingType.DifferencesEncoding;
                    break;
                case 8:
                    result = EncodingType.CMapEncoding;
                    break;
                case 9:
                    result = EncodingType.SymbolEncoding;
                    break;
                case 10:
                    result = EncodingType.ZapfDingbatsEncoding;
                    break;
                case 11:
                    result = EncodingType.None;
                    break;
                default:
                    result = EncodingType.WinAnsiEncoding;
                    break;
            }
        }
        else
        {
            result = EncodingType.WinAnsiEncoding;
        }
        return result;
    }

    internal string RemoveDelimiters(string A_0)
    {
        int num = 0;
        // A_0 must not be null, because Replace is called on it directly.
        A_0 = A_0.Replace(PdfNamedAction.b("", num), "").Replace(PdfNamedAction.b("", num), "");
        return A_0;
    }

    private string ResolveGlyphName(string A_0)
    {
        string text = string.Empty;
        // The encoding is created lazily on first use and then reused. If creation yields null,
        // the text is returned unchanged.
        if (currentEncoding == null)
        {
            currentEncoding = CreateEncoding();
        }
        if (currentEncoding == null)
        {
            return A_0;
        }
        for (int i = 0; i < A_0.Length; i++)
        {
            string text2 = currentEncoding.GetName(A_0[i]);
            // With StandardEncoding2, each code is copied through as it is.
            if (currentEncoding is StandardEncoding2)
            {
                text += A_0[i];
                continue;
            }
            // CustomEncoding fonts not in ExcludedNames are mapped through the dingbat table. A
            // code of 0 or less keeps the original character.
            if (currentEncoding is CustomEncoding && !ExcludedNames.Contains(GetFontName()))
            {
                int num = DingbatGlyphMap.GetInstance().GetCode(text2);
                if (num > 0)
                {
                    text += (char)num;
                }
                else
                {
                    text += A_0[i];
                }
                continue;
            }
            if (text2 == PdfNamedAction.b("", 15) && !(currentEncoding is CharacterCodeTable) && !(currentEncoding is NamedActionPairWriter))
            {
                text += A_0[i];
                continue;
            }
            // Same rule as ReplaceEscapedChars. A missing, empty or zero-led code-point list keeps
            // the original character. Otherwise the first code point is used, cast to char so only
            // its low 16 bits remain. A list led by 160 emits a space only if 32 appears later, so
            // {160, 32} yields " " and {160} appends nothing, which drops the character.
            int[] array = GlyphNameTable.GetCodePointsByName(text2);
            if (array == null || array.Length <= 0 || array[0] == 0)
            {
                text += A_0[i];
            }
            else if (array[0] != 160)
            {
                text = text + (char)array[0];
            }
            else
            {
                foreach (int code in array)
                {
                    if (code == 32)
                    {
                        text = text + (char)code;
                        break;
                    }
                }
            }
        }
        return text;
    }

    private string ReplaceEscapedChars(char A_0, string A_1)
    {
        string text = string.Empty;
        // A_1 is a glyph name. A_0 is the fallback used when that name has no usable code point.
        int[] array = GlyphNameTable.GetCodePointsByName(A_1);
        if (array == null || array.Length <= 0 || array[0] == 0)
        {
            text += A_0.ToString();
        }
        else if (array[0] != 160)
        {
            text = text + (char)array[0];
        }
        else
        {
            foreach (int num in array)
            {
                if (num == 32)
                {
                    text = text + (char)num;
                    break;
                }
            }
        }
        return text;
    }

    internal string NormalizeName(string A_0)
    {
        return A_0;
    }

    internal string ReplaceSpecialSequence(string A_0)
    {
        if (A_0.Contains(PdfNamedAction.b("", 13)))
        {
            A_0 = A_0.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        if (A_0.Contains(PdfNamedAction.b("", 13)))
        {
            A_0 = A_0.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        return A_0;
    }

    private string[] SplitEscaped(string A_0, string A_1)
    {
        int length = A_1.Length;
        // The result alternates text and delimiter pieces, and null means A_1 never occurs.
        // Example with "," on "a,b": "a" is cut off, then ",", then the tail "b", giving {"a",
        // ",", "b"}.
        int num = A_0.IndexOf(A_1);
        if (num < 0)
        {
            return null;
        }
        List<string> list = new List<string>();
        while (num >= 0)
        {
            if (num == 0)
            {
                list.Add(A_0.Substring(num, length));
                A_0 = A_0.Substring(length, A_0.Length - length);
            }
            else
            {
                // A delimiter preceded by a backslash counts as escaped. Its first character stays
                // in the piece, so "a\,b" yields {"a\,", "b"}.
                if (A_0[num - 1] == '\\')
                {
                    num++;
                }
                list.Add(A_0.Substring(0, num));
                A_0 = A_0.Substring(num, A_0.Length - num);
            }
            num = A_0.IndexOf(A_1);
        }
        // An empty remainder is not added, so a trailing delimiter ends the array.
        if (string.IsNullOrEmpty(A_0))
        {
            return list.ToArray();
        }
        list.Add(A_0);
        return list.ToArray();
    }

    private string PeekTwoChars(int A_0, string A_1)
    {
        // This returns the two characters at A_0, or the rest of the string near its end. For
        // "abcd", index 1 gives "bc" and index 3 gives "d".
        return (A_0 >= A_1.Length - 2) ? A_1.Substring(A_0) : A_1.Substring(A_0, 2);
    }

    private string ProcessEncodingName(string A_0, bool A_1)
    {
        string text = A_0;
        // When A_1 is false, only ReplaceSpecialSequence is applied. When it is true, a chain of
        // replacements runs instead, and the last two remove their sequence outright.
        if (!A_1)
        {
            text = ReplaceSpecialSequence(A_0);
            return text;
        }
        if (text.Contains(PdfNamedAction.b("", 18)))
        {
            text = text.Replace(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }
        if (text.Contains(PdfNamedAction.b("", 18)))
        {
            text = text.Replace(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }
        if (text.Contains(PdfNamedAction.b("", 18)))
        {
            text = text.Replace(PdfNamedAction.b("", 18), "");
        }
        if (A_0.Contains(PdfNamedAction.b("", 18)))
        {
            text = text.Replace(PdfNamedAction.b("", 18), "");
        }
        return text;
    }
}
