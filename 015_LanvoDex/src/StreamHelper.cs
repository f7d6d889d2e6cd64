/*
 * Reads little-endian 16-bit values from byte arrays, writes invariant-culture formatted text to
 * streams, and splits bytes into octal digits.
 */
using System;
using System.Globalization;
using System.IO;

internal partial class StreamHelper : IDisposable
{
    internal static short ReadShort(byte[] buffer, int offset)
    {
        // The low byte comes first, so bytes 0x34, 0x12 give 0x1234; offset + 1 must lie inside
        // the buffer.
        return (short) ((buffer[offset] & byte.MaxValue) | ((buffer[offset + 1] & byte.MaxValue) << 8));
    }

    internal static void WriteFormatted(Stream stream, string format, params object[] args)
    {
        string text = string.Format(CultureInfo.InvariantCulture, format, args);
        byte[] bytes = TextEncoding.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    private static string FormatOctal(byte value)
    {
        int number = value;
        // Bits 6-7, 3-5 and 0-2 become three digits, so 65 gives 1, 0, 1.
        return string.Format(CultureInfo.InvariantCulture, LanvoDex.Actions.PdfNamedAction.b("", 10), new object[] { number >> 6 & 7, number >> 3 & 7, number & 7 });
    }
}
