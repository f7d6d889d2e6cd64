/*
 * Enumerates the bytes of one row in a row-major byte array whose rows are width bytes long.
 * Position starts at -1, so MoveNext must run before Current, and MoveNext returns false once
 * width bytes have been visited.
 */
using System.Collections;

internal class ByteGridEnumerator : IByteEnumerator
{
	private readonly byte[] data;

	private int width;

	private int height;

	private int row;

	private int position;

	public bool MoveNext()
	{
		return ++position < width;
	}

	public void Reset()
	{
		position = -1;
	}

	public ByteGridEnumerator(byte[] data, int row, int width, int height)
	{
		this.data = data;
		this.width = width;
		this.height = height;
		this.row = row;
		position = -1;
	}

	byte IByteEnumerator.CurrentByte()
	{
		return this.Current();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Current()
	{
		// Example: width 4, row 2, position 1 reads data[9].
		return data[row * width + position];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte ByteAt(int index)
	{
		return data[row * width + index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return width;
	}

	object IEnumerator.Current
	{
		get
		{
			return this.Current();
		}
	}
}
