// MacRomanEncoding as an EncodingMap (062 PdfEncodings' macRomanEncoding; PDFFontEncoding.GetBaseEncoding's
// BaseFontEncoding for /MacRomanEncoding, read by GetName(code) when the code is not in the base table): filled from
// FontSupport.macRomanEncoding. Written from its callers.
using LanvoDex.General.Render.Font;

internal class NamedActionPairWriter : EncodingMap
{
    public NamedActionPairWriter()
    {
        int[] table = FontSupport.macRomanEncoding;
        for (int code = 0; code < table.Length; code++)
        {
            if (table[code] != 0)
                Add(code, FontSupport.GetName(table[code]));
        }
    }
}
