/*
 * Reads bytes of a row-major array at positions supplied by a point enumerator, which it drives
 * for both MoveNext and Reset.
 */
using System.Collections;

internal partial class PointGridEnumerator : IByteEnumerator
{
	private readonly byte[] data;

	private int width;

	private int height;

	public bool MoveNext()
	{
		return pointEnumerator.MoveNext();
	}

	public void Reset()
	{
		pointEnumerator.Reset();
	}

	public PointGridEnumerator(byte[] data, PointEnumerator points, int width, int height)
	{
		this.data = data;
		this.width = width;
		this.height = height;
		pointEnumerator = points;
		// Resetting here makes the first MoveNext land on the first point.
		pointEnumerator.Reset();
	}

	byte IByteEnumerator.CurrentByte()
	{
		return this.Current();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte Current()
	{
		// Example: point (X=3, Y=2) with width 5 reads data[13].
		return data[pointEnumerator.Current().Y * width + pointEnumerator.Current().X];
	}

	object IEnumerator.Current
	{
		get
		{
			return this.Current();
		}
	}
}
