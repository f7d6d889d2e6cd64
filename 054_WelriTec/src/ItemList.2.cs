/*
 * Reads a list of Record objects from a stream and writes it back. The stream constructor takes a
 * header size and a record count from codec.ᜀ, builds that many records from the stream, then
 * skips any header bytes past the default eight. Write emits the header size, the count and each
 * record in list order. Items returns the live list itself, so callers' changes affect what Write
 * saves.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal class ItemList
{
	internal List<Record> Items()
	{
		return records;
	}

	private const int DefaultHeaderSize = 8;

	/// <summary>
	/// Holds the header size read from the stream so that Write can emit it again. Lists built with
	/// the parameterless constructor use the default of 8.
	/// </summary>
	private int headerSize = 8;

	private List<Record> records = new List<Record>();

	private StreamCodec codec = new StreamCodec();

	internal ItemList()
	{
	}

	internal ItemList(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("chpStream");
		}
		byte[] buffer = new byte[4];
		headerSize = codec.ᜀ(stream, buffer);
		int num = codec.ᜀ(stream, buffer);
		// The capacity is set in advance only when the count is positive, fits in the bytes left
		// in a seekable stream, and exceeds the current capacity. Without the length check, a
		// corrupt count could force a huge allocation before any record is read.
		if (num > 0 && records.Capacity < num && stream.CanSeek && num <= stream.Length - stream.Position)
		{
			records.Capacity = num;
		}
		for (int i = 0; i < num; i++)
		{
			Record item = new Record(stream);
			records.Add(item);
		}
		// For a header size of 12, the position moves forward 4 bytes after the records are read.
		if (headerSize != DefaultHeaderSize)
		{
			stream.Position += headerSize - DefaultHeaderSize;
		}
	}

	internal void Write(Stream stream)
	{
		int num = 0;
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		codec.ᜀ(stream, headerSize);
		num = records.Count;
		codec.ᜀ(stream, num);
		for (int i = 0; i < num; i++)
		{
			Record obj = records[i];
			obj.ᜀ(stream);
		}
	}
}
