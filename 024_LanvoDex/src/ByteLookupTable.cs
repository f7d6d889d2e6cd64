/*
 * Resamples an integer array into a 256-entry byte table, rebuilt on each GetTable or
 * IByteSource.Data call, keeping only the low eight bits of each picked element.
 */
using System;

internal class ByteLookupTable : IByteSource
{
	private int count;

	public byte[] Table;

	public int[] Source;

	public ByteLookupTable(int[] source)
	{
		Source = source;
		count = source.Length;
	}

	private void BuildTable()
	{
		Table = new byte[256];
		for (int i = 0; i <= 255; i++)
		{
			// Scales i from 0..255 onto 0..count; with count 10, i 128 gives floor(1280/255) = 5,
			// and i 255 gives 10, which the check below clamps to 9.
			int index = (int)Math.Floor((float)(i * count) / 255f);
			if (index == count)
			{
				index = count - 1;
			}
			Table[i] = (byte)(Source[index] & 0xFF);
		}
	}

	public virtual byte[] GetTable()
	{
		BuildTable();
		return Table;
	}

	byte[] IByteSource.Data()
	{
		return GetTable();
	}
}
