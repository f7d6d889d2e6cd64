/*
 * Reads and writes records made of a header plus a body defined by each subclass. Deserialize
 * parses the header and passes it to ReadRecord. Serialize writes the header and the body, then
 * writes the header again with the measured body length.
 */
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal abstract class EscherRecordBase
{
	private EscherRecordHeader header;

	private byte[] bodyData;

	/// <summary>
	/// Shared by all records. When true, ReadRecord also keeps each body's raw bytes for ToString2.
	/// </summary>
	internal static bool IsBodyReadEnabled;

	internal EscherRecordBase()
	{
		header = new EscherRecordHeader();
	}

	internal EscherRecordBase(EscherRecordType recordType, int instance)
		: this()
	{
		header.RecordType(recordType);
		header.Instance(instance);
	}

	internal EscherRecordHeader Header
	{
		get
		{
			return header;
		}
	}

	protected abstract void ReadBody(BinaryReader reader);

	public virtual string ToString2()
	{
		return string.Format("{0}{{Header: {1}, Data: {2}}}", GetType().Name, header.ToString(), ByteArrayUtil.BytesToHex(bodyData));
	}

	internal void Deserialize(BinaryReader reader)
	{
		ReadRecord(new EscherRecordHeader(reader), reader);
	}

	internal void ReadRecord(EscherRecordHeader recordHeader, BinaryReader reader)
	{
		header = recordHeader;
		int bodyStart = (int)reader.BaseStream.Position;
		ReadBody(reader);
		if (IsBodyReadEnabled)
		{
			// Rewinds to the body start and reads RecordLength bytes, so the saved copy covers the
			// declared length however much ReadBody consumed.
			reader.BaseStream.Position = bodyStart;
			bodyData = reader.ReadBytes(header.RecordLength());
		}
	}

	internal int Serialize(BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		// This first write only reserves the header's space. The header is written again once the
		// body length is known, which needs a seekable stream.
		Header.Write(writer);
		int bodyStart = (int)writer.BaseStream.Position;
		WriteBody(writer);
		int end = (int)writer.BaseStream.Position;
		Header.RecordLength(end - bodyStart);
		writer.BaseStream.Seek(start, SeekOrigin.Begin);
		Header.Write(writer);
		writer.BaseStream.Seek(end, SeekOrigin.Begin);
		return end - start;
	}

	protected abstract void WriteBody(BinaryWriter writer);
}
