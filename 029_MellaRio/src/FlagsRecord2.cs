/*
 * Fills a reusable 8-byte tag-517 record with the row in bytes 0–1, the column in byte 2, the
 * format index in bytes 4–5 and a value in byte 6. Because the constructor allocates the buffer
 * only once, bytes a method does not write keep their earlier contents.
 */
using System;

internal class FlagsRecord2 : PacketBase
{
	internal FlagsRecord2()
	{
		Tag((short)517);
		Size(8);
		data = new byte[8];
	}

	internal void WriteFlagsWithBool(ushort row, byte column, ushort formatIndex, bool value)
	{
		// This Array.Copy overload copies the first 2 bytes of the row into the start of the
		// buffer.
		Array.Copy(BitConverter.GetBytes(row), this.data, 2);
		this.data[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.data, 4, 2);
		if (value)
		{
			this.data[6] = 1;
		}
		else
		{
			this.data[6] = 0;
		}
	}

	internal void WriteFlagsWithByte(ushort row, byte column, ushort formatIndex, byte value)
	{
		Array.Copy(BitConverter.GetBytes(row), this.data, 2);
		this.data[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.data, 4, 2);
		this.data[6] = value;
		this.data[7] = 1;
	}

	/// <summary>
	/// Byte 7 is set to 1 only when isError is true; otherwise it keeps its previous value.
	/// </summary>
	internal void WriteFlagsFull(ushort row, byte column, ushort formatIndex, byte value, bool isError)
	{
		Array.Copy(BitConverter.GetBytes(row), this.data, 2);
		this.data[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.data, 4, 2);
		this.data[6] = value;
		if (isError)
		{
			this.data[7] = 1;
		}
	}
}
