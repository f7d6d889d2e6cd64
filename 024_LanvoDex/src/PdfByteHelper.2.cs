/*
 * Static byte helpers: a little-endian 16-bit read, invariant-culture formatted writes to a
 * stream, and three-digit octal escapes for single bytes.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

internal partial class PdfByteHelper : IDisposable
{
    internal static short ReadInt16LittleEndian(byte[] A_0, int A_1)
    {
        // Low byte comes first, and the cast wraps sums above 32767, so bytes FF FF give -1.
        return (short)(
            (A_0[A_1] & 0xFF) +
            ((A_0[A_1 + 1] & 0xFF) << 8)
            );
    }

    internal static void WriteFormatted(Stream A_0, string A_1, params object[] A_2)
    {
        string a = string.Format(CultureInfo.InvariantCulture, A_1, A_2);
        byte[] b = TextEncoding.GetBytes(a);
        A_0.Write(b, 0, b.Length);
    }

    private static string ToOctalEscape(byte A_0)
    {
        // The escape always has three digits, so 10 becomes \012.
        return string.Format(CultureInfo.InvariantCulture,
                             "\\{0}{1}{2}", (A_0 >> 6) & 0x07, (A_0 >> 3) & 0x07, A_0 & 0x07
                             );
    }
}
