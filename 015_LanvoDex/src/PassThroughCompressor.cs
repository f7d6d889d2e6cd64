/*
 * Implements sprḈ with the compression type None. The byte-array and stream methods return their
 * argument unchanged after a null check, so no copy or new stream is made. Both string methods
 * check for null and then hand the text to sprᴔ.ᜀ. The string property returns an empty string.
 */
using System;
using System.IO;
using LanvoDex;

internal class PassThroughCompressor : sprḈ
{
	public PassThroughCompressor()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ᜁ()
	{
		return string.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CompressionType ᜀ()
	{
		return CompressionType.None;
	}

	/// <summary>
	/// Returns the same array it was given; a null argument throws instead of passing through.
	/// </summary>
	public byte[] ᜀ(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(1068).ToString());
		}
		return data;
	}

	public Stream ᜀ(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(1068).ToString());
		}
		return stream;
	}

	/// <summary>
	/// Both string overloads end in the same sprᴔ.ᜀ call, so they give the same bytes for the same
	/// text.
	/// </summary>
	public byte[] ᜀ(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(8750).ToString());
		}
		return sprᴔ.ᜀ(text);
	}

	public byte[] ᜁ(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(14001).ToString());
		}
		return sprᴔ.ᜀ(text);
	}

	public byte[] ᜁ(byte[] data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(6704).ToString());
		}
		return data;
	}

	public Stream ᜁ(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(new UserDefinedSource.ᜄ.ᜀ(9449).ToString());
		}
		return stream;
	}
}
