// PDFDocEncoding as an EncodingMap (062 PdfEncodings' pdfDocEncoding: new NamedActionBuilder(), Add(code, name), returned by
// ForEncoding(EncodingType.PDFDocEncoding)). The compiled global NamedActionBuilder is 015's (another class, ctor(ActionContext)),
// so the map is nested in PdfEncodings, where its field's type name binds to it. Filled like its siblings (CharacterCodeTable,
// NamedActionPairWriter, DefaultActionPairs): the WinAnsi names for 040-176 and 241-377 (255 is not encoded in PDFDocEncoding),
// plus the codes where PDFDocEncoding differs (PDF Reference, Annex D: 030-037 and 200-240). Written from its callers.
using LanvoDex.General.Render.Font;

internal partial class PdfEncodings
{
    private class NamedActionBuilder : EncodingMap
    {
        private static readonly string[] lowNames = new string[]
        {
            "breve", "caron", "circumflex", "dotaccent", "hungarumlaut", "ogonek", "ring", "tilde"
        };

        private static readonly string[] highNames = new string[]
        {
            "bullet", "dagger", "daggerdbl", "ellipsis", "emdash", "endash", "florin", "fraction", "guilsinglleft",
            "guilsinglright", "minus", "perthousand", "quotedblbase", "quotedblleft", "quotedblright", "quoteleft",
            "quoteright", "quotesinglbase", "trademark", "fi", "fl", "Lslash", "OE", "Scaron", "Ydieresis", "Zcaron",
            "dotlessi", "lslash", "oe", "scaron", "zcaron", null, "Euro"
        };

        public NamedActionBuilder()
        {
            for (int i = 0; i < lowNames.Length; i++)
                Add(0x18 + i, lowNames[i]);
            int[] winAnsi = FontSupport.winAnsiEncoding;
            for (int code = 0x20; code < 0x7F; code++)
            {
                if (winAnsi[code] != 0)
                    Add(code, FontSupport.GetName(winAnsi[code]));
            }
            for (int i = 0; i < highNames.Length; i++)
            {
                if (highNames[i] != null)
                    Add(0x80 + i, highNames[i]);
            }
            for (int code = 0xA1; code < 0x100; code++)
            {
                if (code != 0xAD && winAnsi[code] != 0)
                    Add(code, FontSupport.GetName(winAnsi[code]));
            }
        }
    }
}
