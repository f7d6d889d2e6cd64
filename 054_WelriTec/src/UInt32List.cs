/*
 * Holds unsigned 32-bit values in an ArrayList. It can load them from a stream of 4-byte values
 * and write them back out.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

[DefaultMember("Item")]
internal class UInt32List
{
	private readonly ArrayList values = new ArrayList();

	internal UInt32List()
	{
	}

	internal UInt32List(Stream stream)
	{
		stream.Position = 0L;
		// Reads Length / 4 values from the start, so trailing bytes are ignored: a 10-byte stream
		// yields 2 values.
		this.ReadValues(stream, ((int) stream.Length) / 4);
	}

	internal uint GetValue(uint index)
	{
		return (uint) this.values[(int) index];
	}

	internal void SetValue(uint index, uint value)
	{
		this.values[(int) index] = value;
	}

	internal int Length()
	{
		return this.values.Count;
	}

	internal void ReadValues(Stream stream, int count)
	{
		BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
		for (int i = 0; i < count; i++)
		{
			this.values.Add(reader.ReadUInt32());
		}
	}

	/// <summary>
	/// The returned stream is left positioned at its end, so callers must rewind before reading.
	/// </summary>
	internal MemoryStream ToStream()
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
		uint index = 0;
		while (index < this.values.Count)
		{
			writer.Write(this.GetValue(index));
			index++;
		}
		return stream;
	}

	internal void Append(uint value)
	{
		this.values.Add(value);
	}
}
