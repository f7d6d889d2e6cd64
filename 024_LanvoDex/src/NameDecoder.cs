/*
 * Turns character ids into Unicode text by looking them up in the CidSet held in Source, whose
 * CidLength gives the byte width of one id. DecodeName splits a whole string into ids, read either
 * from hex digits or from raw characters, and maps each one. DecodeChar, ParseHexChar and
 * ExpandGlyph each map a single id. CidSet returns mapped values as hex strings, which are parsed
 * here, and the static helpers format ids as zero-padded uppercase hex for the lookups.
 */
using System;
using System.Globalization;
using System.Text;

internal class NameDecoder
{
    internal CidSet Source;
    public NameDecoder(CidSet _cidSet)
    {
        this.Source = _cidSet;
    }
    public string DecodeName(string _string)
    {
        string currentItem = string.Empty;
        bool isHex = false;
        int i = 0;
        if (_string.StartsWith("<") && _string.EndsWith("<"))
        {
            isHex = true;
            _string = _string.TrimStart('<').TrimEnd('>');
        }
        StringBuilder sb = new StringBuilder();
        while (i < _string.Length)
        {
            int resultValue = 0;
            int cidValueLength = Source.CidLength();
            if (isHex)
            {
                // Each id takes two hex digits per byte; with CidLength 2, "0041" is read and
                // parsed to 0x41.
                string singleCidvalue = _string.Substring(i, cidValueLength * 2);
                i += cidValueLength * 2;
                resultValue = int.Parse(singleCidvalue, NumberStyles.HexNumber);
            }
            else
            {
                for (int j = 0; j < cidValueLength; j++)
                {
                    // Combines the characters big-endian: with CidLength 2 and characters 0x01,
                    // 0x41, the result is 0x01 << 8 | 0x41 = 0x0141.
                    resultValue = _string[i + j] << 8 * (cidValueLength - j - 1) | resultValue;
                }
                // Advances by at least one, so a CidLength of 0 cannot stall the loop.
                i = i + (cidValueLength > 0 ? cidValueLength : 1);
            }
            string val = Source.GetStringValue(resultValue);
            ushort intValue = 0;
            // An id with no mapping appends '\0', so the output keeps one character per id; parsed
            // values are cut to 16 bits.
            if (val != string.Empty)
                intValue = (ushort)int.Parse(val, NumberStyles.HexNumber);
            sb.Append((char)intValue);
        }
        currentItem = sb.ToString();
        return currentItem;
    }
    public static bool IsNonBreakingSpace(int i) { return i == 160; }
    public static string ToHexString(char ch) { return ToPaddedHex((int)ch, 2); }
    public static string ToHexString(char ch, int count) { return ToPaddedHex((int)ch, count); }
    public static string ToPaddedHex(int value, int count)
    {
        // Builds a format such as "{0:X4}" for count 4, so value 0x41 becomes "0041".
        string format = string.Format("{{0:X{0}}}", count);
        string result = string.Format(format, value);
        return result;
    }
    /// <summary>
    /// Maps a character id to its unicode value
    /// </summary>
    /// <param name="Value">character id</param>
    /// <returns>unicode value</returns>
    public char DecodeChar(char Value)
    {
        int[] items = Source.GetCidCharArray(ToHexString(Value, Source.CidLength() * 2));
        // When the first mapped value is 160, a plain space (32) among the candidates is preferred
        // over it.
        if (IsNonBreakingSpace(items[0]))
        {
            foreach (int item in items)
            {
                if (item == 32)
                    return (char)item;
            }
        }
        return (char)items[0];
    }
    public char ParseHexChar(char ch)
    {
        string val = Source.GetStringValue(ch);
        if (val != string.Empty)
            return (char)int.Parse(Source.GetStringValue(ch), NumberStyles.HexNumber);
        else return char.MinValue;
    }
    public string ExpandGlyph(char Value)
    {
        string[] largeUnicodeString = Source.GetLargeUniCodeString(Value);
        StringBuilder sb = new StringBuilder(largeUnicodeString.Length);
        foreach (string val in largeUnicodeString)
        {
            // Each hex entry becomes one character, and empty entries become '\0'.
            if (val != string.Empty)
                sb.Append((char)int.Parse(val, NumberStyles.HexNumber));
            else
                sb.Append('\0');
        }
        return sb.ToString();
    }
}
