/*
 * Wraps a byte array as a SerializerBase source: OpenStream reads it through a MemoryStream,
 * GetWidth reports its length, and HasData tells whether an array was given.
 */
using System.IO;

internal class ByteArrayStreamSource : SerializerBase
{
	public ByteArrayStreamSource(byte[] data)
	{
		this.data = data;
	}

	public byte[] Data()
	{
		return this.data;
	}

	/// <summary>
	/// Each call returns a new MemoryStream over the same array, so callers can open it repeatedly
	/// and should dispose each stream.
	/// </summary>
	public override Stream OpenStream()
	{
		return new MemoryStream(this.Data());
	}

	/// <summary>
	/// A null array gives width 0 rather than throwing.
	/// </summary>
	public override int GetWidth()
	{
		int result;
		if (!this.HasData())
		{
			result = 0;
		}
		else
		{
			result = this.Data().Length;
		}
		return result;
	}

	public override bool HasData()
	{
		return !(this.Data() == null);
	}

	private readonly byte[] data;
}
