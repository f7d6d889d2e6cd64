/*
 * Converts between raw bytes and the ASCII hexadecimal text used by the ASCIIHex filter, with the
 * work done by the nested AsciiHexEncoder class. Encoding turns each byte into two uppercase hex
 * digits. Decoding reads digit pairs back into bytes until a '>' character or the end of the
 * input. Whitespace between digits is ignored, and any other non-hex character raises an
 * ArgumentException. The string and stream overloads of the filter return null.
 */
using System;
using System.IO;

internal class AsciiHexFilter : ICompressible
{
    public LanvoDex.CompressionType Compression
    {
        get { return LanvoDex.CompressionType.ASCIIHex; }
    }

    public string Name
    {
        get { return LanvoDex.Actions.PdfNamedAction.b("", 10); }
    }

    /// <summary>
    /// Output is always exactly twice the input length, with no whitespace and no '&gt;' terminator
    /// added.
    /// </summary>
    public byte[] Encode(byte[] data)
    {
        AsciiHexEncoder encoder = new AsciiHexEncoder();
        return encoder.Encode(data);
    }

    public byte[] Encode(string data)
    {
        return null;
    }

    public System.IO.Stream EncodeStream(System.IO.Stream data)
    {
        return null;
    }

    public byte[] Decode(string data)
    {
        return null;
    }

    /// <summary>
    /// Decoding goes through the two-argument Encode overload of the nested class, which parses hex
    /// text, and passes null for its PdfObject argument.
    /// </summary>
    public byte[] Decode(byte[] data)
    {
        AsciiHexEncoder encoder = new AsciiHexEncoder();
        return encoder.Encode(data, null);
    }

    public System.IO.Stream EncodeStreamWithParameters(System.IO.Stream data)
    {
        return null;
    }

    private class AsciiHexEncoder
    {
        public byte[] Encode(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }

            // The output holds two characters per input byte, so its size is known before the loop
            // starts.
            int length = data.Length;
            byte[] array = new byte[2 * length];
            int position = 0;
            for (int i = 0; i < length; i++)
            {
                byte b = data[i];
                // 48 is '0' and 55 is 'A' minus 10, so nibbles 0–9 map to '0'–'9' and 10–15 map to
                // 'A'–'F'. For example, 0xAF gives 10+55=65 ('A') followed by 15+55=70 ('F').
                array[position++] = (byte)((b >> 4) + ((b >> 4) < 10 ? 48 : 55));
                array[position++] = (byte)((b & 0xF) + ((b & 0xF) < 10 ? 48 : 55));
            }

            return array;
        }

        /// <summary>
        /// Builds the output one byte per pair of hex digits, reading the first digit of the pair
        /// as the high nibble. Digits may be upper or lower case.
        /// </summary>
        internal byte[] Encode(byte[] data, PdfObject parameters)
        {
            if (data == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                bool highNibble = true;
                int high = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    int ch = data[i] & 0xFF;
                    // Byte 62 is '>'. Anything after it is ignored, even if it is not hex.
                    if (ch == 62)
                    {
                        break;
                    }

                    if (IsWhiteSpace(ch))
                    {
                        continue;
                    }

                    int digit = HexDigitValue(ch);
                    if (digit == -1)
                    {
                        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
                    }

                    // highNibble toggles once per accepted digit, so whitespace inside a pair is
                    // skipped. For example, "4 1" decodes to 0x41.
                    if (highNibble)
                    {
                        high = digit;
                    }
                    else
                    {
                        memoryStream.WriteByte((byte)((high << 4) + digit));
                    }

                    highNibble = !highNibble;
                }

                // If the digit count is odd, the last digit becomes a high nibble with a zero low
                // nibble. For example, "7>" decodes to the single byte 0x70.
                if (!highNibble)
                {
                    memoryStream.WriteByte((byte)(high << 4));
                }

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Accepts NUL, tab, line feed, form feed, carriage return and space. Vertical tab (11) is
        /// not treated as whitespace.
        /// </summary>
        public bool IsWhiteSpace(int ch)
        {
            if (ch == 0 || ch == 9 || ch == 10 || ch == 12 || ch == 13)
            {
                return true;
            }

            return ch == 32;
        }

        /// <summary>
        /// Returns -1 for any character outside '0'–'9', 'A'–'F' and 'a'–'f'. Callers use -1 as the
        /// rejection signal.
        /// </summary>
        public int HexDigitValue(int ch)
        {
            if (ch >= 48 && ch <= 57)
            {
                return ch - 48;
            }

            if (ch >= 65 && ch <= 70)
            {
                return ch - 65 + 10;
            }

            if (ch >= 97 && ch <= 102)
            {
                return ch - 97 + 10;
            }

            return -1;
        }
    }
}
