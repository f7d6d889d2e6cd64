/*
 * Keeps an ordered list of 32-bit unsigned entries. Entries are read from a stream as consecutive
 * 4-byte values and written back in the same order by ToStream.
 */
using System.Collections;
using System.IO;
using System.Text;

internal class MiniFat
{
	private readonly ArrayList items = new ArrayList();

	internal uint this[uint index]
	{
		get
		{
			return (uint)this.items[(int)index];
		}
		set
		{
			this.items[(int)index] = value;
		}
	}

	internal int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	internal MiniFat()
	{
	}

	internal MiniFat(Stream stream)
	{
		stream.Position = 0L;
		// Integer division drops a partial trailing entry; a 10-byte stream yields 2 entries and
		// leaves 2 bytes unread.
		this.ReadItems(stream, (int)stream.Length / 4);
	}

	/// <summary>
	/// BinaryReader throws EndOfStreamException if fewer than count * 4 bytes remain.
	/// </summary>
	internal void ReadItems(Stream stream, int count)
	{
		BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
		for (int i = 0; i < count; i++)
		{
			this.items.Add(binaryReader.ReadUInt32());
		}
	}

	internal MemoryStream ToStream()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
		for (uint i = 0u; i < this.items.Count; i++)
		{
			binaryWriter.Write(this[i]);
		}
		// Position is left after the last written entry, so a caller reading the stream must seek
		// back to 0 first.
		return memoryStream;
	}

	internal void Add(uint value)
	{
		this.items.Add(value);
	}
}
