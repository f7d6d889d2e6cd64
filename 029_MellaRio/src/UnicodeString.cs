/*
 * Encodes a string as UTF-16LE bytes preceded by a 2-byte character count and a flag byte of 1.
 * For example, "AB" gives 4 text bytes plus 3 header bytes, 7 in total.
 */
using System;
using System.Text;

internal class UnicodeString
{
	private short length;

	private byte[] data;

	private byte flags;

	internal byte[] Data
	{
		get
		{
			return this.data;
		}
	}

	internal UnicodeString(string value)
	{
		this.length = (short)value.Length;
		this.Encode(value);
	}

	private void Encode(string value)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		this.flags = 1;
		this.data = new byte[bytes.Length + 3];
		Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, this.data, 0, 2);
		this.data[2] = this.flags;
		Array.Copy(bytes, 0, this.data, 3, bytes.Length);
	}
}
