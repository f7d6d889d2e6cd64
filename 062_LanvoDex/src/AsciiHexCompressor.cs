/*
 * Converts bytes to ASCII hex and back for a compressor interface. Compress and Decompress each
 * create a fresh nested AsciiHexCodec and pass the byte array to it, so no state is kept between
 * calls.
 */
using System;
class AsciiHexCompressor : IPdfCompressor
{
    public LanvoDex.CompressionType Level { get { return LanvoDex.CompressionType.ASCIIHex; } }
    public string Name { get { return LanvoDex.Actions.PdfNamedAction.DecryptString("", 11); } }
    public byte[] Compress(byte[] A_0) { return new AsciiHexCodec().Encode(A_0); }
    public byte[] CompressText(string A_0) { return null; }
    public System.IO.Stream CompressStream(System.IO.Stream A_0) { return null; }
    public byte[] DecompressText(string A_0) { return null; }
    public byte[] Decompress(byte[] A_0) { return new AsciiHexCodec().Decode(A_0, null); }
    public System.IO.Stream DecompressStream(System.IO.Stream A_0) { return null; }
    class AsciiHexCodec
    {
        public byte[] Encode(byte[] A_0)
        {
            if (A_0 == null)
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
            int L_0 = A_0.Length;
            // Output is exactly twice the input length, one character per nibble, and no end
            // marker is written.
            byte[] L_1 = new byte[2 * L_0];
            int L_2 = 0;
            int L_3 = 0;
            byte L_4;
            for (; L_2 < L_0; L_2++)
            {
                L_4 = A_0[L_2];
                // The high nibble comes first. Values 0-9 add 48 to give '0'-'9' and values 10-15
                // add 55 to give 'A'-'F', so 0xAB becomes 'A','B' and 0x3F becomes '3','F'.
                L_1[L_3++] = (byte)((L_4 >> 4) + ((L_4 >> 4) < 10 ? 48 : 55));
                L_1[L_3++] = (byte)((L_4 & 15) + ((L_4 & 15) < 10 ? 48 : 55));
            }
            return L_1;
        }
        internal byte[] Decode(byte[] A_0, PdfObject A_1)
        {
            if (A_0 == null)
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
            using (System.IO.MemoryStream L_0 = new System.IO.MemoryStream())
            {
                bool L_1 = true;
                int L_2 = 0;
                int L_3 = 0;
                int L_4 = 0, L_5;
                for (; L_3 < A_0.Length; L_3++)
                {
                    // Whitespace is skipped and both upper- and lower-case hex digits are
                    // accepted. Any other character throws ArgumentException.
                    L_4 = A_0[L_3] & 255;
                    // A '>' (62) ends the data, and anything after it is ignored.
                    if (L_4 == 62)
                        break;
                    if (IsWhitespace(L_4))
                        continue;
                    else if ((L_5 = HexValue(L_4)) != -1)
                    {
                        // L_1 is true while a high nibble is awaited. The first digit is stored
                        // shifted left by 4, and the second is added to it to emit one byte.
                        if (L_1 == true)
                            L_2 = L_5 << 4;
                        else
                            L_0.WriteByte((byte)(L_2 + L_5));
                        L_1 = !L_1;
                    }
                    else
                        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 17));
                }
                // An odd digit count leaves a pending high nibble, which is written with a zero
                // low nibble, so "A" decodes to 0xA0.
                if (L_1 == false)
                    L_0.WriteByte((byte)L_2);
                return L_0.ToArray();
            }
        }
        /// <summary>
        /// NUL, tab, line feed, form feed, carriage return and space count as whitespace.
        /// </summary>
        public bool IsWhitespace(int A_0) { return A_0 == 0 || A_0 == 10 || A_0 == 13 || A_0 == 9 || A_0 == 32 || A_0 == 12 ? true : false; }
        public int HexValue(int A_0)
        {
            if (A_0 >= 48 && A_0 <= 57)
                return A_0 - 48;
            if (A_0 >= 65 && A_0 <= 70)
                return A_0 - 65 + 10;
            if (A_0 >= 97 && A_0 <= 102)
                return A_0 - 97 + 10;
            // Any non-hex character gives -1, which Decode turns into an ArgumentException.
            return -1;
        }
    }
}
