// WinAnsiEncoding as an EncodingMap (062 PdfEncodings' winAnsiEncoding; PDFFontEncoding.DecodeWinAnsi reads GetName(code)
// right after `new`, GetBaseEncoding's BaseFontEncoding for /WinAnsiEncoding): filled from FontSupport.winAnsiEncoding,
// like its siblings NamedActionPairWriter (MacRoman) and DefaultActionPairs (Standard). Written from its callers.
using LanvoDex.General.Render.Font;

internal class CharacterCodeTable : EncodingMap
{
    public CharacterCodeTable()
    {
        int[] table = FontSupport.winAnsiEncoding;
        for (int code = 0; code < table.Length; code++)
        {
            if (table[code] != 0)
                Add(code, FontSupport.GetName(table[code]));
        }
    }
}
