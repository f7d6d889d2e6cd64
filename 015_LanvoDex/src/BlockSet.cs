/*
 * Holds a set of Block2 values together with their byte form. One constructor parses blockCount
 * blocks in sequence from a ByteStream over the given bytes and keeps that array. The other groups
 * flat samples into blocks of componentCount, and also passes each sample with bitsPerComponent
 * through a new ByteStream whose content becomes the byte form. Both require bitsPerComponent from
 * 1 to 16 and componentCount from 1 to 5.
 */
using System;
using System.Reflection;

[DefaultMember("Item")]
internal class BlockSet
{
	private byte[] data;

	private Block2[] blocks;

	public BlockSet(byte[] data, int blockCount, byte bitsPerComponent, byte componentCount)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縬脮슰쬲", 3));
		}
		if (data.Length == 0)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縵脤슱쭸缡麰흲", 3));
		}
		if (blockCount <= 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縖脄슚", 3));
		}
		if (bitsPerComponent <= 0 || bitsPerComponent > 16)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縬脮슰쬲", 3));
		}
		if (componentCount <= 0 || componentCount > 5)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縴脴슬쭪缤", 3));
		}
		// Keeps the caller's array itself, so GetData returns that same array.
		this.data = data;
		ByteStream stream = new ByteStream(data);
		try
		{
			blocks = new Block2[blockCount];
			for (int i = 0; i < blockCount; i++)
			{
				blocks[i] = new Block2(stream, bitsPerComponent, componentCount);
			}
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	internal BlockSet(short[] samples, byte bitsPerComponent, byte componentCount)
	{
		if (samples == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縬脮슰쬲", 3));
		}
		if (samples.Length == 0)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縵脤슱쭸缡麰흲", 3));
		}
		if (bitsPerComponent <= 0 || bitsPerComponent > 16)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縬脮슰쬲", 3));
		}
		if (componentCount <= 0 || componentCount > 5)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("꩑呪縴脴슬쭪缤", 3));
		}
		// Integer division drops a partial group: 7 samples with 3 components give 2 blocks, and
		// the seventh sample is used nowhere.
		int count = samples.Length / componentCount;
		blocks = new Block2[count];
		for (int i = 0; i < count; i++)
		{
			short[] values = new short[componentCount];
			// BlockCopy offsets are in bytes, two per short: block 2 with 3 components starts at
			// byte 12, which is sample 6.
			Buffer.BlockCopy(samples, i * componentCount * 2, values, 0, componentCount * 2);
			blocks[i] = new Block2(values, bitsPerComponent);
		}
		ByteStream stream = new ByteStream();
		try
		{
			for (int i = 0; i < count; i++)
			{
				int start = i * componentCount;
				for (int j = 0; j < componentCount; j++)
				{
					stream.__n6b86b273ff34fce19d6b804e(samples[start + j], bitsPerComponent);
				}
			}
			data = new byte[stream.vqu().Length];
			// Rewinds before copying so the read starts at the first byte.
			stream.vqu().Seek(0L, System.IO.SeekOrigin.Begin);
			stream.vqu().Read(data, 0, (int)stream.vqu().Length);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	public int GetCount()
	{
		return blocks.Length;
	}

	public Block2 this[int index]
	{
		get
		{
			return GetBlock(index);
		}
	}

	public Block2 GetBlock(int index)
	{
		return blocks[index];
	}

	public byte[] GetData()
	{
		return data;
	}
}
