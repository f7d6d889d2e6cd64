/*
 * Base for records stored as a header then a body that subclasses parse and emit. Writing emits
 * the header, the body, then rewrites the header with the measured body length, so the stream must
 * be able to seek.
 */
using System.IO;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal abstract class EscherRecord
{
	private EscherRecordHeader header;

	private byte[] rawData;

	internal static bool SkipUnknownData;

	protected abstract void ReadContent(BinaryReader reader);

	protected abstract void WriteContent(BinaryWriter writer);

	internal EscherRecord()
	{
		header = new EscherRecordHeader();
	}

	internal EscherRecord(EscherRecordType recordType, int instance)
		: this()
	{
		header.RecordType(recordType);
		header.Instance(instance);
	}

	public virtual string ToString2()
	{
		return string.Format(BookmarkStart.b("", 4), GetType().Name, header.ToString(), ByteArrayUtil.BytesToHex(rawData));
	}

	internal void Read(BinaryReader reader)
	{
		ReadWithHeader(new EscherRecordHeader(reader), reader);
	}

	internal void ReadWithHeader(EscherRecordHeader recordHeader, BinaryReader reader)
	{
		header = recordHeader;
		long start = reader.BaseStream.Position;
		ReadContent(reader);
		// When set, the stream rewinds and keeps RecordLength bytes as raw data, ending at the
		// body start plus that length, whatever ReadContent consumed.
		if (SkipUnknownData)
		{
			reader.BaseStream.Position = start;
			rawData = reader.ReadBytes(header.RecordLength());
		}
	}

	internal int Write(BinaryWriter writer)
	{
		int position = (int)writer.BaseStream.Position;
		Header.Write(writer);
		int position2 = (int)writer.BaseStream.Position;
		WriteContent(writer);
		int position3 = (int)writer.BaseStream.Position;
		// E.g. a body written from 108 to 140 gives length 32; the placeholder header is then
		// rewritten in place and the stream returns to 140.
		Header.RecordLength(position3 - position2);
		writer.BaseStream.Seek(position, SeekOrigin.Begin);
		Header.Write(writer);
		writer.BaseStream.Seek(position3, SeekOrigin.Begin);
		return position3 - position;
	}

	internal EscherRecordHeader Header
	{
		get
		{
			return header;
		}
	}
}
