/*
 * Reads and writes a record made of a fixed header and up to six optional child blocks, kept in
 * one fixed order. On read, each child is present only when the stream matches its default marker.
 * On write, the header is written twice, the second time with its measured length, so the stream
 * must support seeking.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class ChunkedRecord : SerializableBase
{
	public static Marker2 CreateDefaultEntry()
	{
		Marker2 marker = new Marker2();
		marker.SetVersion(15);
		marker.SetInstance((short)0);
		marker.SetRecordType(61442);
		return marker;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		// A stream whose marker doesn't match version 15, instance 0, type 61442 is rejected
		// before any field is read.
		if (!Marker2.Matches(CreateDefaultEntry(), reader))
		{
			throw new Exception(PdfNamedAction.b("", 19));
		}
		header.Deserialize(reader);
		if (Marker2.Matches(HeaderBlock.CreateDefault(), reader))
		{
			headerBlock = new HeaderBlock();
			headerBlock.Deserialize(reader);
		}
		if (Marker2.Matches(TrailerBlock.CreateDefault(), reader))
		{
			trailerBlock = new TrailerBlock();
			trailerBlock.Deserialize(reader);
		}
		if (Marker2.Matches(ContentSection.CreateDefault(), reader))
		{
			contentSection = new ContentSection();
			contentSection.Deserialize(reader);
		}
		if (Marker2.Matches(CompositeRecord.CreateDefault(), reader))
		{
			compositeRecord = new CompositeRecord();
			compositeRecord.Deserialize(reader);
		}
		// Unlike the other children, the expected text marker is built from the reader itself.
		if (Marker2.Matches(TextRecord.CreateFor(reader), reader))
		{
			textRecord = new TextRecord();
			textRecord.Deserialize(reader);
		}
		if (Marker2.Matches(ArrayItem.CreateDefault(), reader))
		{
			arrayItem = new ArrayItem();
			arrayItem.Read(reader);
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		// The header is rebuilt on every write, so a header read earlier is not kept.
		header = CreateDefaultEntry().ToHeader();
		long start = writer.BaseStream.Position;
		header.Serialize(writer);
		if (headerBlock != null)
		{
			headerBlock.Serialize(writer);
		}
		if (trailerBlock != null)
		{
			trailerBlock.Serialize(writer);
		}
		if (contentSection != null)
		{
			contentSection.Serialize(writer);
		}
		if (compositeRecord != null)
		{
			compositeRecord.Serialize(writer);
		}
		if (textRecord != null)
		{
			textRecord.Serialize(writer);
		}
		if (arrayItem != null)
		{
			arrayItem.Write(writer);
		}
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		// The length leaves out 8 bytes at the start; writing from position 100 to 140 stores 32.
		header.SetLength(end - start - 8L);
		header.Serialize(writer);
		writer.BaseStream.Position = end;
	}

	public ChunkedRecord()
	{
		header = new Header2();
	}
}
