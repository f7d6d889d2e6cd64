// The CCITT Group 3 / Group 4 fax decoders 024 CCITTFaxDecode.DecodeFax calls (CCITTFaxDecoder: T.4 one- and two-dimensional,
// TIFFFaxDecoder: T.6), written from that caller. The decoding is done by the CCITTFaxDecode filter of the served NuGet
// package PdfPig (Apache-2.0); these classes only hand it the bytes and the parameters (K, Columns, Rows, EncodedByteAlign)
// and copy its rows (each padded to a byte, 1 = black) into the caller's buffer; the caller inverts them for BlackIs1 false.
using System;
using System.Collections.Generic;
using UglyToad.PdfPig.Filters;
using UglyToad.PdfPig.Tokens;

namespace LanvoDex.General.Render.Decode
{
    // (the name NameToken alone is a class of this product in the global namespace)
    using NameToken = UglyToad.PdfPig.Tokens.NameToken;

    internal class CCITTFaxDecoder
    {
        // fillOrder: 1 = the most significant bit first, the order the filter reads (what the caller passes).
        private int fillOrder;
        private int width;
        private int height;
        private bool hasAlign;
        private bool failed;

        public CCITTFaxDecoder(int fillOrder, int width, int height)
        {
            this.fillOrder = fillOrder;
            this.width = width;
            this.height = height;
        }

        // EncodedByteAlign: each coded row starts on a byte boundary.
        public bool HasAlign
        {
            get { return hasAlign; }
            set { hasAlign = value; }
        }

        // Set when DecodeT4 could not decode the data (the caller then tries DecodeT41D).
        public bool Failed
        {
            get { return failed; }
        }

        // T.4 (Group 3) data, K = 0.
        public void DecodeT4(byte[] buffer, byte[] compData, int startX, int height)
        {
            try
            {
                Decode(buffer, compData, 0, width, height, hasAlign);
            }
            catch (Exception)
            {
                failed = true;
            }
        }

        // T.4 one-dimensional (Modified Huffman) data, K = 0.
        public void DecodeT41D(byte[] buffer, byte[] compData, int startX, int height)
        {
            Decode(buffer, compData, 0, width, height, hasAlign);
        }

        // T.4 two-dimensional data, K > 0.
        public void DecodeT42D(byte[] buffer, byte[] compData, int startX, int height)
        {
            Decode(buffer, compData, 1, width, height, hasAlign);
        }

        // Decodes compData with the PdfPig CCITTFaxDecode filter (K < 0: T.6, K = 0: T.4 1-D, K > 0: T.4 2-D) into buffer.
        internal static void Decode(byte[] buffer, byte[] compData, int k, int columns, int rows, bool encodedByteAlign)
        {
            Dictionary<NameToken, IToken> parms = new Dictionary<NameToken, IToken>();
            parms[NameToken.Create("K")] = new NumericToken(k);
            parms[NameToken.Create("Columns")] = new NumericToken(columns);
            parms[NameToken.Create("Rows")] = new NumericToken(rows);
            parms[NameToken.Create("EncodedByteAlign")] = encodedByteAlign ? BooleanToken.True : BooleanToken.False;
            // (1 = black in the rows handed back, as the caller expects; it inverts them itself for BlackIs1 false)
            parms[NameToken.Create("BlackIs1")] = BooleanToken.True;
            // (the filter reads /DecodeParms only beside a /Filter entry, as in the image stream's dictionary)
            Dictionary<NameToken, IToken> entries = new Dictionary<NameToken, IToken>();
            entries[NameToken.Create("Filter")] = NameToken.Create("CCITTFaxDecode");
            entries[NameToken.Create("DecodeParms")] = new DictionaryToken(parms);
            Memory<byte> pixels = new CcittFaxDecodeFilter().Decode(new Memory<byte>(compData), new DictionaryToken(entries), DefaultFilterProvider.Instance, 0);
            byte[] rowsData = pixels.ToArray();
            Array.Copy(rowsData, buffer, Math.Min(rowsData.Length, buffer.Length));
        }
    }

    internal class TIFFFaxDecoder
    {
        // fillOrder: 1 = the most significant bit first, the order the filter reads (what the caller passes).
        private long fillOrder;
        private int width;
        private int height;

        public TIFFFaxDecoder(long fillOrder, int width, int height)
        {
            this.fillOrder = fillOrder;
            this.width = width;
            this.height = height;
        }

        // T.6 (Group 4) data, K < 0; tiffT6Options 4: EncodedByteAlign (what the caller passes for it).
        public void DecodeT6(byte[] buffer, byte[] compData, int startX, int height, int tiffT6Options)
        {
            CCITTFaxDecoder.Decode(buffer, compData, -1, width, height, (tiffT6Options & 4) != 0);
        }
    }
}
