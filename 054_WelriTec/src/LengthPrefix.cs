/*
 * Holds a four-byte integer length field and reads or writes it in a byte array at a given offset,
 * using BitConverter's machine byte order.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc;

[StructLayout(LayoutKind.Sequential)]
internal class LengthPrefix
{
	public const int FieldSize = 4;

	private int length;

	internal int Length
	{
		get { return this.length; }
		set { this.length = value; }
	}

	/// <summary>
	/// Returns the offset just past the field, so the caller can continue reading from there.
	/// </summary>
	internal int ReadFrom(byte[] buffer, int offset)
	{
		if (buffer == null)
			throw new ArgumentNullException(ClipboardData.b("", 7));
		if (offset < 0 || offset > buffer.Length)
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 7), ClipboardData.b("", 7));

		length = BitConverter.ToInt32(buffer, offset);
		return offset + 4;
	}

	internal void WriteTo(byte[] buffer, int offset)
	{
		if (buffer == null)
			throw new ArgumentNullException(ClipboardData.b("", 15));
		// Throws unless all four bytes fit inside buffer from offset.
		if (offset < 0 || offset > buffer.Length || offset + 4 > buffer.Length)
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 15));

		byte[] bytes = BitConverter.GetBytes(length);
		bytes.CopyTo(buffer, offset);
	}
}
