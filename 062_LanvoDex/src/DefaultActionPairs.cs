// StandardEncoding as an EncodingMap (062 PdfEncodings' standardEncoding): codes 32..126 name the standard strings 1..95
// (FontSupport.StandardCharacters, in StandardEncoding's ASCII order with quoteright at 39 and quoteleft at 96), the
// upper codes as the PDF reference's StandardEncoding (Annex D) lists them. Written from its callers.
using LanvoDex.General.Render.Font;

internal class DefaultActionPairs : EncodingMap
{
    private static readonly string[] upperNames = new string[]
    {
        "241 exclamdown", "242 cent", "243 sterling", "244 fraction", "245 yen", "246 florin", "247 section", "250 currency",
        "251 quotesingle", "252 quotedblleft", "253 guillemotleft", "254 guilsinglleft", "255 guilsinglright", "256 fi", "257 fl",
        "261 endash", "262 dagger", "263 daggerdbl", "264 periodcentered", "266 paragraph", "267 bullet", "270 quotesinglbase",
        "271 quotedblbase", "272 quotedblright", "273 guillemotright", "274 ellipsis", "275 perthousand", "277 questiondown",
        "301 grave", "302 acute", "303 circumflex", "304 tilde", "305 macron", "306 breve", "307 dotaccent", "310 dieresis",
        "312 ring", "313 cedilla", "315 hungarumlaut", "316 ogonek", "317 caron", "320 emdash", "341 AE", "343 ordfeminine",
        "350 Lslash", "351 Oslash", "352 OE", "353 ordmasculine", "361 ae", "365 dotlessi", "370 lslash", "371 oslash", "372 oe",
        "373 germandbls"
    };

    public DefaultActionPairs()
    {
        for (int code = 32; code <= 126; code++)
        {
            Add(code, FontSupport.GetName(code - 31));
        }
        for (int i = 0; i < upperNames.Length; i++)
        {
            string[] entry = upperNames[i].Split(' ');
            AddOctalEntry(entry[0], entry[1]);
        }
    }
}
