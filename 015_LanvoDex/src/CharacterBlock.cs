/*
 * Holds a one-byte type tag, a separately stored length and a zero-filled byte buffer whose size
 * is fixed when the block is built.
 */
using System;

internal class CharacterBlock
{
	private byte type;

	private int length;

	private byte[] data;

	public byte Type
	{
		get
		{
			return this.type;
		}
	}

	public int Length
	{
		get
		{
			return this.length;
		}
	}

	public byte[] Data
	{
		get
		{
			return this.data;
		}
	}

	internal CharacterBlock(byte type, int length, int dataSize)
	{
		this.type = type;
		this.length = length;
		// The buffer is sized by dataSize alone, so Length and Data.Length are independent and
		// need not match.
		this.data = new byte[dataSize];
	}
}
