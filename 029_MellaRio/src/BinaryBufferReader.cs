/*
 * Reads a byte array through one cursor that every read moves forward, while Position and Skip set
 * or move the cursor directly. ReadVarInt takes one or two bytes and ReadVarUInt up to four
 * seven-bit groups, low group first.
 */
using System;

internal class BinaryBufferReader
{
	private int position;

	private byte[] buffer;

	internal BinaryBufferReader(byte[] buffer)
	{
		this.buffer = buffer;
	}

	/// <summary>
	/// For bytes 0x85 0x02, the high bit of 0x85 triggers a second read, giving 5 + (2 &lt;&lt; 7)
	/// = 261.
	/// </summary>
	internal int ReadVarInt()
	{
		int num = ReadByte();
		if (num >= 128)
		{
			num &= 0x7F;
			num += ReadByte() << 7;
		}
		return num;
	}

	internal int ReadVarUInt()
	{
		int num = 0;
		int num2 = 0;
		while (num2 < 4)
		{
			byte b = ReadByte();
			if (b < 128)
			{
				num += b << num2 * 7;
				break;
			}
			num += (b & 0x7F) << num2 * 7;
			num2++;
		}
		return num;
	}

	internal byte[] ReadBytes(int count)
	{
		byte[] array = new byte[count];
		Array.Copy(buffer, position, array, 0, count);
		position += count;
		return array;
	}

	internal byte ReadByte()
	{
		byte[] array = buffer;
		int num = position;
		position = num + 1;
		return array[num];
	}

	internal int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	internal void Skip(long count)
	{
		position += (int)count;
	}
}
