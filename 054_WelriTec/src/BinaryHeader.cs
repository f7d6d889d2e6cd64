/*
 * Reads or writes a version, a size and a PartSerializer's own data, in that order. The stream
 * constructor reads the first two through CipherUtility.fvb, and WriteTo writes them back through
 * the same helper.
 */
using System.IO;

using System;

[CLSCompliant(false)]
internal class BinaryHeader
{
	private int version;

	private int size;

	private PartSerializer properties = new PartSerializer();

	private CipherUtility helper = new CipherUtility();

	internal int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	internal int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	internal PartSerializer Properties
	{
		get
		{
			return properties;
		}
	}

	internal BinaryHeader()
	{
	}

	internal BinaryHeader(Stream stream)
	{
		// The same 4-byte buffer is passed to both reads.
		byte[] buffer = new byte[4];
		version = helper.fvb(stream, buffer);
		size = helper.fvb(stream, buffer);
		properties.Deserialize(stream);
	}

	internal void WriteTo(Stream stream)
	{
		// The write order must match the read order in the stream constructor, so the two change
		// together.
		helper.fvb(stream, version);
		helper.fvb(stream, size);
		properties.Serialize(stream);
	}
}
