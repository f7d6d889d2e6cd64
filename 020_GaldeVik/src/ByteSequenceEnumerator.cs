/*
 * Enumerates one column of a row-major byte array, stepping down height rows by adding width to
 * the index each step. Position starts at -1, so MoveNext must run before Current.
 */
using System.Collections;

internal class ByteSequenceEnumerator : IByteEnumerator
{
	private readonly byte[] data;

	private int width;

	private int height;

	private int column;

	private int position;

	public bool MoveNext()
	{
		return ++position < height;
	}

	public void Reset()
	{
		position = -1;
	}

	public ByteSequenceEnumerator(byte[] data, int column, int width, int height)
	{
		this.data = data;
		this.width = width;
		this.height = height;
		this.column = column;
		position = -1;
	}

	byte IByteEnumerator.CurrentByte()
	{
		return this.Current();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Current()
	{
		// Example: width 4, column 1, position 2 reads data[9].
		return data[position * width + column];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return height;
	}

	object IEnumerator.Current
	{
		get
		{
			return this.Current();
		}
	}
}
