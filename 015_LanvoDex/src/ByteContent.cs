/*
 * Wraps a byte array as a content source; a null array counts as no data with length 0, and
 * OpenStream reads the same array, so callers should check HasData first.
 */
using System.IO;

#pragma warning disable 1587

/// @cond
internal class ByteContent : ContentSource2
{
	private readonly byte[] flatedContent;

	public ByteContent(byte[] flatedContent)
	{
		this.flatedContent = flatedContent;
	}

	public byte[] Data
	{ 
		get
		{
			return this.flatedContent;
		} 
	}

	public override System.IO.Stream OpenStream()
	{
		return new MemoryStream(this.Data);
	}

	public override int GetLength()
	{
		if (!this.HasData())
		{ 
			return 0;
		}

		return this.Data.Length;
	}

	public override bool HasData()
	{
		return null != this.Data;
	}
}
