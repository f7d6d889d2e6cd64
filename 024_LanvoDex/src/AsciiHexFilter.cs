/*
 * Converts bytes to and from ASCII hexadecimal text for the ASCIIHex compression type, behind the
 * IStreamFilter interface. The byte-array Encode and Decode overloads each create a fresh private
 * HexEncoder. Encoding emits two uppercase digits per byte. Decoding skips whitespace, stops at
 * '>', and joins each pair of digits into one byte.
 */
using System;
using System.IO;

internal class AsciiHexFilter : IStreamFilter
{
    public LanvoDex.CompressionType CompressionType
    {
        get
        {
            return LanvoDex.CompressionType.ASCIIHex;
        }
    }

    public string Name
    {
        get
        {
            return LanvoDex.Actions.PdfNamedAction.ResolveString("", 1);
        }
    }

    public byte[] Encode(byte[] A_0)
    {
        // Output is exactly twice the input length, with no separators and no closing '>' marker.
        return new AsciiHexFilter.HexEncoder().ToHexBytes(A_0);
    }

    public byte[] Encode(string A_0)
    {
        return null;
    }

    public Stream Encode(Stream A_0)
    {
        return null;
    }

    public byte[] Decode(string A_0)
    {
        return null;
    }

    public byte[] Decode(byte[] A_0)
    {
        // ToHexBytesBuffered never reads its status-holder parameter, so passing null is harmless.
        return new AsciiHexFilter.HexEncoder().ToHexBytesBuffered(A_0, null);
    }

    public Stream Decode(Stream A_0)
    {
        return null;
    }

    public AsciiHexFilter()
    {
    }

    /// <summary>
    /// Holds no state, so a new instance per call carries nothing between conversions.
    /// </summary>
    private class HexEncoder
    {
        public byte[] ToHexBytes(byte[] A_0)
        {
            if (A_0 == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", 17));
            }
            int num = A_0.Length;
            byte[] array = new byte[2 * num];
            int num2 = 0;
            int num3 = 0;
            while (num2 < num)
            {
                byte b = A_0[num2];
                // The high nibble becomes a digit: values 0–9 add 48 ('0'–'9') and 10–15 add 55
                // ('A'–'F'); for 0xAF, 10+55=65 gives 'A'.
                array[num3++] = (byte)((int)(b >> 4) + (((int)(b >> 4) >= 10) ? 55 : 48));
                // The low nibble uses the same mapping, so 0xAF gives 15+55=70 ('F') and the pair
                // "AF".
                array[num3++] = (byte)((int)(b & 15) + (((int)(b & 15) >= 10) ? 55 : 48));
                num2++;
            }
            return array;
        }

        internal byte[] ToHexBytesBuffered(byte[] A_0, IStatusHolder A_1)
        {
            if (A_0 == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.ResolveString("", 2));
            }
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // flag is true while the first digit of a pair is awaited; num keeps that pending
                // high digit.
                bool flag = true;
                int num = 0;
                int num2 = 0;
                while (num2 < A_0.Length)
                {
                    int num3 = A_0[num2] & 255;
                    if (!this.IsWhiteSpace(num3))
                    {
                        // Code 62 is '>', the end-of-data marker; anything after it, even invalid
                        // characters, is ignored.
                        if (num3 == 62)
                        {
                            break;
                        }
                        int num4 = this.HexDigitValue(num3);
                        if (num4 == -1)
                        {
                            // Any character that is not whitespace, '>' or a hex digit aborts the
                            // whole decode.
                            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.ResolveString("", 2));
                        }
                        if (flag)
                        {
                            num = num4;
                        }
                        else
                        {
                            // The second digit completes the byte: "4" then "1" gives 4*16+1 = 65
                            // (0x41).
                            memoryStream.WriteByte((byte)(num * 16 + num4));
                        }
                        flag = !flag;
                    }
                    num2++;
                }
                // An odd digit count leaves a pending high digit, padded with a zero low digit, so
                // "7>" yields 0x70.
                if (!flag)
                {
                    memoryStream.WriteByte((byte)(num * 16));
                }
                byte[] result = memoryStream.ToArray();
                return result;
            }
        }

        public bool IsWhiteSpace(int A_0)
        {
            // Treats CR, LF, tab, space, NUL and form feed as separators between digits.
            return A_0 == 13 || A_0 == 10 || A_0 == 9 || A_0 == 32 || A_0 == 0 || A_0 == 12;
        }

        /// <summary>
        /// Returns 0–15 for '0'–'9', 'a'–'f' or 'A'–'F', so case does not matter, and -1 for any
        /// other code.
        /// </summary>
        public int HexDigitValue(int A_0)
        {
            if (A_0 >= 48 && A_0 <= 57)
            {
                return A_0 - 48;
            }
            if (A_0 >= 97 && A_0 <= 102)
            {
                return A_0 - 97 + 10;
            }
            if (A_0 >= 65 && A_0 <= 70)
            {
                return A_0 - 65 + 10;
            }
            return -1;
        }
    }
}
