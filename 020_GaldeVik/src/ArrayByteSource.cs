/*
 * Exposes a byte array as a ByteSource; reads go straight to the stored array and Count is its
 * length.
 */
using System.Runtime.CompilerServices;

internal class ArrayByteSource : ByteSource
{
	private readonly byte[] data;

	public ArrayByteSource(byte[] data)
	{
		this.data = data;
	}

	[SpecialName]
	public override byte ByteAt(int index)
	{
		return data[index];
	}

	[SpecialName]
	public override int Count()
	{
		return data.Length;
	}
}
