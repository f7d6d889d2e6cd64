/*
 * Decodes character codes into Unicode text through a character map, reading a fixed code width
 * per character. Every path through the map goes through the wrapped lookup, so all methods share
 * its state. Helpers format values as padded strings, map single characters both ways, and expand
 * one code into several characters.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

internal class CMapDecoder
{
    internal CharMap lookup;

    public CMapDecoder(CharMap charMap)
    {
        lookup = charMap;
    }

    public string DecodeHexString(string text)
    {
        int position = 0;
        bool isHex = false;
        // Only text passing this prefix and suffix check is read as hex digits; anything else is
        // read one char per byte.
        if (text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 0)) && text.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            isHex = true;
            text = text.TrimStart('<').TrimEnd('>');
        }
        string unicode = string.Empty;
        StringBuilder builder = new StringBuilder();
        while (position < text.Length)
        {
            int codeSize = 0;
            int glyphIndex = 0;
            codeSize = lookup.ysy();
            if (isHex)
            {
                // Each code takes two hex digits per byte, so a width of 2 reads "0041" and parses
                // it to 65.
                string code = text.Substring(position, codeSize * 2);
                position += codeSize * 2;

                glyphIndex = int.Parse(code, NumberStyles.HexNumber);
            }
            else
            {
                for (int k = 0; k < codeSize; k++)
                {
                    // Chars are packed big-endian: width 2 with chars 0x01 and 0x41 gives 0x0100 |
                    // 0x41 = 0x0141.
                    glyphIndex = text[position + k] << 8 * (codeSize - k - 1) | glyphIndex;
                }
                // A zero width still advances one char here.
                position += codeSize > 0 ? codeSize : 1;
            }

            unicode = lookup.ysx(glyphIndex);
            if (unicode != string.Empty)
                builder.Append((char)(ushort)int.Parse(unicode, NumberStyles.HexNumber));
            else
                builder.Append('\0');
        }

        text = builder.ToString();
        return text;
    }

    public static bool IsNonBreakingSpace(int glypheUncode)
    {
        return glypheUncode == 160;
    }

    public static string ToHexString(char character)
    {
        return FormatHex((int)character, 2);
    }

    public static string ToHexStringWidth(char character, int width)
    {
        return FormatHex((int)character, width);
    }
    public static string FormatHex(int value, int width)
    {
        // Two-stage formatting: the width goes into a format string first, which then formats the
        // value.
        string str = string.Format(LanvoDex.Actions.PdfNamedAction.b("㷿縪㹬뷧趡⢥㊧䢩䲫谭賯❱㧳惵紷ᠹ㫻䲽驿嫁胧", 17), width);
        string test = string.Format(str, value);
        return test;
    }
    public char MapCharacter(char character)
    {
        string code = ToHexStringWidth(character, lookup.ysy() * 2);

        int[] codeArr = lookup.ytg(code);
        // A first result other than 160 is returned directly; 160 prefers a 32 elsewhere in the
        // results.
        if (!IsNonBreakingSpace(codeArr[0]))
            return (char)codeArr[0];

        int[] ints = codeArr;
        foreach (int glyph in ints)
        {
            if (glyph != 32)
                continue;
            char match = (char)glyph;
            return match;
        }
        return (char)codeArr[0];
    }
    public char UnmapCharacter(char character)
    {
        string temp =   lookup.ysx((int)character);
        if (temp == string.Empty)
            return '\0';
        return (char)int.Parse(lookup.ysx((int)character), NumberStyles.HexNumber);
    }
    public string ExpandCharacterCodes(char character)
    {
        string[] strArray = lookup.ysy((int)character);
        StringBuilder stringBuilder = new StringBuilder(strArray.Length);

        foreach (string str in strArray)
        {
            // Empty entries become '\0'; others are parsed as hex.
            if (str == String.Empty)
            {
                stringBuilder.Append('\0');
                continue;
            }
            char c = (char)int.Parse(str, NumberStyles.HexNumber);
            stringBuilder.Append(c);
        }
        return stringBuilder.ToString();
    }
}
