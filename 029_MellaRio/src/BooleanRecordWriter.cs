/*
 * Builds byte payloads for one tagged packet, each starting with the header bytes 158, 8. Every
 * Write method sets Size first, allocates data at that length and then fills fixed offsets.
 * WriteFlagRecord and WriteCountRecord hand their last field to the static helpers, which write a
 * small field header and return the field's width.
 */
using System;

internal class BooleanRecordWriter : PacketBase
{
	internal BooleanRecordWriter()
	{
		Tag(2206);
	}

	internal void WriteBytes(byte[] bytes)
	{
		// 20 fixed bytes plus the payload: a 5-byte input gives Size 25, with the length at
		// offsets 12..15 and the payload at 16..20.
		Size((short)(20 + bytes.Length));
		data = new byte[Size()];
		data[0] = 158;
		data[1] = 8;
		Array.Copy(BitConverter.GetBytes(bytes.Length), 0, data, 12, 4);
		Array.Copy(bytes, 0, data, 16, bytes.Length);
	}

	internal void WriteFlagRecord(ChartElementFormat format)
	{
		Size(30);
		data = new byte[Size()];
		data[0] = 158;
		data[1] = 8;
		int num = 12;
		data[num] = 10;
		num += 6;
		data[num] = 4;
		num += 2;
		// The field starts at offset 20 and takes 6 bytes, so it ends at 26 inside the 30-byte
		// buffer.
		WriteBoolField(!format.IsInitialized(), 82, data, num);
	}

	internal void WriteCountRecord(ChartElementFormat format)
	{
		Size(32);
		data = new byte[Size()];
		data[0] = 158;
		data[1] = 8;
		int num = 12;
		data[num] = 12;
		num += 6;
		data[num] = 4;
		num += 2;
		// The field starts at offset 20 and takes 8 bytes, so it ends at 28 inside the 32-byte
		// buffer.
		WriteIntField(format.ColumnIndex(), 81, data, num);
	}

	/// <summary>
	/// Writes a marker byte, then the tag at +2 and the value in BitConverter byte order at +4..+7.
	/// The return value of 8 lets callers move their offset past the field.
	/// </summary>
	internal static int WriteIntField(int value, byte fieldTag, byte[] buffer, int offset)
	{
		buffer[offset] = 4;
		buffer[offset + 2] = fieldTag;
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset + 4, 4);
		return 8;
	}

	/// <summary>
	/// The return value of 6 is the field width. The buffer must reach offset+4.
	/// </summary>
	internal static int WriteBoolField(bool value, byte fieldTag, byte[] buffer, int offset)
	{
		buffer[offset] = 2;
		buffer[offset + 2] = fieldTag;
		if (value)
		{
			buffer[offset + 4] = 0;
		}
		return 6;
	}
}
