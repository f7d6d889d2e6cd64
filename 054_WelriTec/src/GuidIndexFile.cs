/*
 * Reads and writes a stream laid out as a header followed by property-set sections. The header
 * holds a 4-byte marker that must equal 65534, two 16-bit values, 16 bytes and a section count,
 * then a GUID and a 32-bit offset for each section. The stream constructor rewinds to position 0,
 * builds the entry list from the header and then has each entry load itself from the stream. Save
 * writes a fresh header with placeholder offsets and fills in each offset just before that entry
 * saves its body.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class GuidIndexFile
{
	private const int ByteOrderMark = 65534;

	private static readonly Guid defaultFormatId;

	public List<PropertySet> Entries
	{
		get
		{
			return entries;
		}
	}

	private int sectionCount = -1;

	private List<PropertySet>
		entries = new List<PropertySet>();

	public GuidIndexFile()
	{
	}

	public GuidIndexFile(Stream stream)
	{
		if (stream == null)

			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 9));

		stream.Position = 0;

		ReadHeader(stream);

		LoadEntries(stream);
	}

	private void LoadEntries(Stream stream)
	{
		for (int index = 0;
			index < entries.Count;
			index++)
			entries[index].Load(stream);
	}

	private void ReadHeader(Stream stream)
	{
		byte[] buffer = new byte[16];

		stream.Read(buffer, 0, 4);

		int marker = BitConverter.ToInt32(buffer, 0);

		if (marker != ByteOrderMark)
			throw new IOException();

		// The reads after the marker only move past the two 16-bit values and the 16-byte field;
		// none of them is kept.
		stream.Read(buffer, 0, 2);

		stream.Read(buffer, 0, 2);

		stream.Read(buffer, 0, 16);

		stream.Read(buffer, 0, 4);

		int count = BitConverter.ToInt32(buffer, 0);

		for (int index = 0;
			index < count;
			index++)
		{
			stream.Read(buffer, 0, 16);

			Guid formatId =
				new Guid(buffer);

			int offset =
				StreamIO.ReadInt32(stream, buffer);

			entries.Add(new PropertySet(formatId, offset));
		}
	}

	private void SaveEntries(Stream stream)
	{
		for (int index = 0;
			index < entries.Count;
			index++)
		{
			entries[index].Save(stream);
		}
	}

	private void Write(Stream stream)
	{
		StreamIO.WriteInt32(stream, ByteOrderMark);

		StreamIO.WriteInt16(stream, 261);

		StreamIO.WriteInt16(stream, 2);

		for (int index = 0;
			index < 16; index++)

			stream.WriteByte(0);

		int count = entries.Count;

		StreamIO.WriteInt32(stream, count);

		List<long>
			offsetPositions = new List<long>();

		for (int index = 0;
			index < count;
			index++)
		{
			PropertySet entry = entries[index];

			byte[] formatId =
				entry.FormatId.ToByteArray();

			stream.Write(formatId, 0, formatId.Length);

			// Records where each offset slot sits, so the second loop can seek back and fill it in
			// once the section's real position is known.
			offsetPositions.Add(stream.Position);

			StreamIO.WriteInt32(stream, 0);
		}

		for (int index = 0;
			index < count;
			index++)
		{
			long position = stream.Position;

			stream.Position = offsetPositions[index];

			// Offsets are absolute stream positions, stored as 32-bit values, so the stream must
			// support seeking.
			StreamIO.WriteInt32(stream, (int)position);

			stream.Position = position;

			entries[index].Save(stream);
		}
	}

	/// <param name="stream">字节流</param>
	public
		void Save(Stream stream)
	{
		Write(stream);
	}

	static GuidIndexFile()
	{
		defaultFormatId = new
			Guid(WelriTec.BookmarkStart.b("", 4));
	}
}
