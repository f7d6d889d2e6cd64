/*
 * Little-endian helpers pack and unpack integers in byte arrays, formatted text is written to a
 * stream through the class's text encoding, and a byte is split into octal digits.
 */
using System;
using System.Globalization;
using System.IO;
using LanvoDex.Actions;

internal partial class PdfByteHelper : IDisposable
{
    /// <summary>
    /// Writes the least significant byte first, so 0x01020304 becomes 04 03 02 01; the buffer needs
    /// four bytes from offset.
    /// </summary>
    internal static void WriteInt32LittleEndian(int value, byte[] buffer, int offset)
    {
        buffer[offset++] = (byte)value;
        buffer[offset++] = (byte)(value >> 8);
        buffer[offset++] = (byte)(value >> 16);
        buffer[offset++] = (byte)(value >> 24);
    }

    internal static short ReadInt16LittleEndian(byte[] buffer, int offset)
    {
        short num = (short)(buffer[offset] & 255);
        // The high byte is shifted up eight bits; the short cast wraps, so FF FF gives -1.
        num = (short)(num + (short)((int)(buffer[offset + 1] & byte.MaxValue) << 8));
        return num;
    }

    internal static void WriteFormatted(Stream stream, string format, params object[] args)
    {
        // Invariant culture keeps numbers independent of the machine's locale.
        string text = string.Format(CultureInfo.InvariantCulture, format, args);
        byte[] bytes = PdfByteHelper.TextEncoding.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    private static string FormatOctal(byte value)
    {
        int num = (int)value;
        // Passes the byte as three octal digits: top two bits, middle three, low three.
        return string.Format(CultureInfo.InvariantCulture, PdfNamedAction.b("S[u?\"JF", 6), new object[]
        {
            num >> 6 & 7,
            num >> 3 & 7,
            num & 7
        });
    }
}
