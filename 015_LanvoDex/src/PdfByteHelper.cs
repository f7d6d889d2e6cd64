/*
 * Helpers for byte output: invariant-culture formatted text written to a stream, a byte as three
 * octal digits, and little-endian integer writes and reads.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

internal partial class PdfByteHelper : IDisposable
{

	private static string ToOctal(byte value)
	{
		int num2 = (int)value;
		// Three bits per digit, high first; 65 gives "101".
		return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", new object[]
		{
			num2 >> 6 & 7,
			num2 >> 3 & 7,
			num2 & 7
		});
	}

	internal static void WriteInt32(int value, byte[] buffer, int offset)
	{
		// Low byte first; four bytes from offset must fit.
		buffer[offset++] = (byte)value;
		buffer[offset++] = (byte)(value >> 8);
		buffer[offset++] = (byte)(value >> 16);
		buffer[offset++] = (byte)(value >> 24);
	}

	internal static void WriteFormat(Stream stream, string format, params object[] args)
	{
		// Invariant culture keeps dots as decimal points under any locale.
		string text = string.Format(CultureInfo.InvariantCulture, format, args);
		byte[] bytes = TextEncoding.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}

	internal static short ReadInt16(byte[] buffer, int offset)
	{
		// Bytes 0x34, 0x12 give 0x1234; values above 32767 wrap negative.
		return (short)((buffer[offset] & 255) + ((int)(buffer[offset + 1] & 255) << 8));
	}
}
