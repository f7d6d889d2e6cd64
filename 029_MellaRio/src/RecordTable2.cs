/*
 * Reads and writes a stream laid out as a header, then a table of Guid/offset pairs, then one body
 * per record. The stream constructor rewinds to position zero, parses the table into PropertySet
 * entries, and only then lets each entry load itself. Save writes the header and table with
 * placeholder offsets, then patches each offset as that record's body is written.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class PropertySetStream
{
	private const int ByteOrder = 65534;

	private static readonly Guid FormatId;

	public List<PropertySet> Records
	{
		get
		{
			return records;
		}
	}

	private int reserved = -1;

	private List<PropertySet> records = new List<PropertySet>();

	public PropertySetStream()
	{
	}

	public PropertySetStream(Stream input)
	{
		if (input == null)
		{
			throw new ArgumentNullException("input");
		}
		input.Position = 0L;
		ReadHeader(input);
		LoadRecords(input);
	}

	private void LoadRecords(Stream stream)
	{
		for (int i = 0; i < records.Count; i++)
		{
			records[i].Load(stream);
		}
	}

	private void ReadHeader(Stream stream)
	{
		byte[] array = new byte[16];
		stream.Read(array, 0, 4);
		int num = BitConverter.ToInt32(array, 0);
		if (num != 65534)
		{
			throw new IOException();
		}
		// These fields are read only to move past them and are never checked.
		stream.Read(array, 0, 2);
		stream.Read(array, 0, 2);
		stream.Read(array, 0, 16);
		stream.Read(array, 0, 4);
		int num2 = BitConverter.ToInt32(array, 0);
		// Each table entry takes 20 bytes (16-byte Guid plus 4-byte Int32), so a count of 10 needs
		// at least 200 bytes left; negative or larger counts are rejected.
		if (num2 < 0 || num2 > (stream.Length - stream.Position) / 20)
		{
			throw new IOException();
		}
		for (int i = 0; i < num2; i++)
		{
			stream.Read(array, 0, 16);
			Guid guid = new Guid(array);
			int num3 = StreamBinaryHelper.ReadInt32(stream, array);
			records.Add(new PropertySet(guid, num3));
		}
	}

	private void WriteTo(Stream stream)
	{
		StreamBinaryHelper.WriteInt32(stream, 65534);
		StreamBinaryHelper.WriteInt16(stream, 261);
		StreamBinaryHelper.WriteInt16(stream, 2);
		for (int i = 0; i < 16; i++)
		{
			stream.WriteByte(0);
		}
		int count = records.Count;
		StreamBinaryHelper.WriteInt32(stream, count);
		List<long> list = new List<long>();
		for (int j = 0; j < count; j++)
		{
			PropertySet obj = records[j];
			Guid guid = obj.Identifier;
			byte[] array = guid.ToByteArray();
			stream.Write(array, 0, array.Length);
			// Records where this entry's offset placeholder sits so the second loop can fill it
			// in.
			list.Add(stream.Position);
			StreamBinaryHelper.WriteInt32(stream, 0);
		}
		for (int k = 0; k < count; k++)
		{
			PropertySet obj2 = records[k];
			long position = stream.Position;
			stream.Position = list[k];
			// The stored offset is the absolute position where this record's body begins, cast to
			// int.
			StreamBinaryHelper.WriteInt32(stream, (int)position);
			stream.Position = position;
			obj2.Save(stream);
		}
	}

	public void Save(Stream stream)
	{
		WriteTo(stream);
	}

	static PropertySetStream()
	{
		FormatId = new Guid("CB8BD400-D383-11D2-A52C-00A0C9430737");
	}
}
