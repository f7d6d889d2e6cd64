// The expert glyph set as an EncodingMap (062 PDFFontEncoding.GetBaseEncoding's BaseFontEncoding beside
// FontSupport.type1CExpertCharset): position i names the glyph of FontSupport.type1CExpertCharset[i]. Written from its callers.
using LanvoDex.General.Render.Font;

internal class ExpertCharsetTable : EncodingMap
{
    public ExpertCharsetTable()
    {
        int[] table = FontSupport.type1CExpertCharset;
        for (int code = 1; code < table.Length; code++)
        {
            Add(code, FontSupport.GetName(table[code]));
        }
    }
}
