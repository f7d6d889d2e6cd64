// The JBIG2 decoder front the image decoders call for the JBIG2Decode filter (062 ImageDecoder.DecodeRawPixels/.DecodedStream: the embedded JBIG2
// segments of the image stream and the /JBIG2Globals segments -> 1-bit rows, each padded to a byte, 0 = black, as the
// product's own decoder gave them). The decoding is done by pdfbox-jbig2 from the NuGet package
// PdfPig.Filters.Jbig2.PdfboxJbig2 (Apache-2.0); this class only hands it the bytes.
using System;
using System.Collections.Generic;
using UglyToad.PdfPig.Filters;
using UglyToad.PdfPig.Filters.Jbig2.PdfboxJbig2;
using UglyToad.PdfPig.Tokens;

namespace LanvoDex.General.Render.Decode
{
    // (the name NameToken alone is a class of this product in the global namespace)
    using NameToken = UglyToad.PdfPig.Tokens.NameToken;

    internal static class Jbig2Image
    {
        // globals: the (already inflated) /JBIG2Globals stream data, or null/empty when the image has none.
        public static byte[] Decode(byte[] data, byte[] globals)
        {
            // (the filter reads /DecodeParms only beside a /Filter entry, as in the image stream's dictionary)
            Dictionary<NameToken, IToken> entries = new Dictionary<NameToken, IToken>();
            entries[NameToken.Create("Filter")] = NameToken.Create("JBIG2Decode");
            if (globals != null && globals.Length > 0)
            {
                StreamToken globalsStream = new StreamToken(new DictionaryToken(new Dictionary<NameToken, IToken>()), globals);
                Dictionary<NameToken, IToken> parms = new Dictionary<NameToken, IToken>();
                parms[NameToken.Create("JBIG2Globals")] = globalsStream;
                entries[NameToken.Create("DecodeParms")] = new DictionaryToken(parms);
            }
            Memory<byte> pixels = new PdfboxJbig2DecodeFilter().Decode(new Memory<byte>(data), new DictionaryToken(entries), DefaultFilterProvider.Instance, 0);
            return pixels.ToArray();
        }
    }
}
