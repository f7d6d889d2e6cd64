/*
 * Converts bytes to and from ASCII hexadecimal text. Encode writes two uppercase hex digits per
 * byte, high nibble first. Decode reads hex digits in pairs, skipping whitespace via IsWhitespace
 * and mapping each digit through GetHex, until the input ends or a '>' appears.
 */
using System;
using System.IO;

namespace LanvoDex.General.Render.Decode
{
    public class ASCIIHexDecode
    {
        public byte[] Encode(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            int count = data.Length;
            byte[] encodedData = new byte[count * 2];

            int i = 0;
            int j = 0;
            while (i < count)
            {
                byte b = data[i];
                // Adding 55 maps nibbles 10 to 15 onto 'A' to 'F' (10 + 55 = 65 = 'A'), so 0x3C
                // encodes as '3' then 'C'.
                encodedData[j++] = (byte)((b >> 4) + ((b >> 4) < 10 ? '0' : 55));
                encodedData[j++] = (byte)((b & 0x0f) + ((b & 0x0f) < 10 ? '0' : 55));

                i++;
            }

            return encodedData;
        }

        internal byte[] Decode(byte[] data, IPdfPrimitive pdfObject)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            using (MemoryStream stream = new MemoryStream())
            {
                // Tracks whether the next digit is a high nibble, held in digit until its low
                // partner arrives.
                bool higherDigit = true;
                int digit = 0;
                int i = 0;

                while (true)
                {
                    int ch;

                    if (i < data.Length)
                        ch = data[i] & 0xff;
                    else
                        break;

                    if (IsWhitespace(ch))
                    {
                        i++;
                        continue;
                    }

                    // '>' ends the data, so anything after it is ignored.
                    if (ch == '>')
                        break;

                    int v = GetHex(ch);
                    // Any character that is neither whitespace, a hex digit nor '>' aborts the
                    // whole decode.
                    if (v == -1)
                        throw new ArgumentException("ConvertHelper.RuleError");

                    if (higherDigit)
                    {
                        digit = v;
                        higherDigit = !higherDigit;
                    }
                    else
                    {
                        stream.WriteByte((byte)((digit << 4) + v));
                        higherDigit = !higherDigit;
                    }

                    i++;
                }

                // An odd digit count pads the last digit with zero, so "A>" decodes to 0xA0.
                if (!higherDigit)
                    stream.WriteByte((byte)(digit << 4));

                return stream.ToArray();
            }
        }

        public bool IsWhitespace(int ch)
        {
            // 12 is form feed, so this accepts NUL, tab, line feed, carriage return, form feed and
            // space.
            return ch == 0 || ch == '\t' || ch == '\n' || ch == '\r' || ch == 12 || ch == ' ';
        }

        public int GetHex(int v)
        {
            if (v >= '0' && v <= '9')
                return (v - '0');
            if (v >= 'A' && v <= 'F')
                return (v - 'A' + 10);
            if (v >= 'a' && v <= 'f')
                return (v - 'a' + 10);
            return -1;
        }
    }
}
