/*
 * Holds an amount, a short tag and an offset, and turns them into 4-byte arrays in the host's byte
 * order.
 */
using System;

internal class PackedValue
{
	private int amount;

	private short tag;

	private int offset;

	internal int Amount
	{
		get
		{
			return amount;
		}
		set
		{
			amount = value;
		}
	}

	internal int Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	internal short Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	internal byte[] GetIntBytes()
	{
		byte[] array = new byte[4];
		byte[] bytes = BitConverter.GetBytes(amount);
		bytes.CopyTo(array, 0);
		return array;
	}

	/// <summary>
	/// Tag fills bytes 0-1 and offset, cast to ushort, fills bytes 2-3. Only the low 16 bits of
	/// offset survive, so an offset of 70000 is stored as 4464.
	/// </summary>
	internal byte[] GetPackedBytes()
	{
		byte[] array = new byte[4];
		byte[] bytes = BitConverter.GetBytes(tag);
		bytes.CopyTo(array, 0);
		bytes = BitConverter.GetBytes((ushort)offset);
		bytes.CopyTo(array, 2);
		return array;
	}
}
