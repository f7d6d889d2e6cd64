/*
 * Static helpers that pack and unpack little-endian integers in byte arrays, write
 * invariant-culture formatted text to a stream, and split a byte into three octal digits for a
 * format string.
 */
using System;
using System.IO;
using System.Globalization;
using LanvoDex.Actions;

internal partial class ByteCodec : IDisposable
{
        internal static int ReadInt32(byte[] A_0, int A_1)
        {
            int num1 = A_0[A_1++] & (int)byte.MaxValue;
            int num2 = (A_0[A_1++] & (int)byte.MaxValue) << 8;
            int num3 = (A_0[A_1++] & (int)byte.MaxValue) << 16;
            // The top byte shifted left 24 sets the sign bit, so bytes 01 00 00 80 read as
            // -2147483647.
            int num4 = (int)A_0[A_1++] << 24;
            return num1 + num2 + num3 + num4;
        }
        internal static void WriteInt32(int A_0, byte[] A_1, int A_2)
        {
            // Lowest byte goes first, and four bytes from A_2 must fit in A_1.
            A_1[A_2++] = (byte)A_0;
            A_1[A_2++] = (byte)(A_0 >> 8);
            A_1[A_2++] = (byte)(A_0 >> 16);
            A_1[A_2++] = (byte)(A_0 >> 24);
        }
        internal static short ReadInt16(byte[] A_0, int A_1)
        {
            short num1 = (short)(A_0[A_1] & byte.MaxValue);
            short num2 = (short)((A_0[A_1 + 1] & byte.MaxValue) << 8);
            // The sum wraps in the short cast, so bytes FF FF give -1.
            return (short)(num1 + num2);
        }
        internal static void WriteFormatted(Stream A_0, string A_1, params object[] A_2)
        {
            // Invariant culture keeps numbers and dates formatted the same on every machine.
            byte[] bytes = TextEncoding.GetBytes(string.Format(CultureInfo.InvariantCulture, A_1, A_2));
            A_0.Write(bytes, 0, bytes.Length);
        }
        private static string FormatOctalEscape(byte A_0)
        {
            int str = A_0;
            // Shifts of 6 and 3 with mask 7 give the high, middle and low octal digits, so 0xFF
            // yields 3, 7, 7.
            return string.Format(CultureInfo.InvariantCulture, PdfNamedAction.b("\x912B\x8A06\x8022\x9536", 4), new object[]
            {
                str >> 6 & 7,
                str >> 3 & 7,
                str & 7
            });
        }
}
