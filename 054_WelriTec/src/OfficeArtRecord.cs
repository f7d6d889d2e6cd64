/*
 * Base for records made of an EscherRecord2 header and a body that subclasses read and write.
 * TryReadBody reads the body after an already parsed header and checks the bytes consumed against
 * that header's Length, and WriteRecord parses that header from the stream first. SaveRecord
 * writes the header and the body, then rewrites the header with the measured body length.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal abstract class OfficeArtRecord : BinaryIoHelper
{
	private EscherRecord2 header;
	internal Document document;

	protected abstract void ReadBody(Stream stream);

	protected abstract void WriteBody(Stream stream);

	internal abstract OfficeArtRecord Duplicate();

	internal Document OwnerDocument
	{
		get
		{
			return document;
		}
		set
		{
			document = value;
		}
	}

	internal EscherRecord2 GetHeader()
	{
		return header;
	}

	internal void SetHeader(EscherRecord2 value)
	{
		header = value;
	}

	internal OfficeArtRecord(Document doc)
	{
		document = doc;
		header = new EscherRecord2(doc);
	}

	internal OfficeArtRecord(MSOFBT type, int version, Document doc)
		: this(doc)
	{
		header.Type = type;
		header.Version = version;
	}

	internal bool TryReadBody(EscherRecord2 value, Stream stream)
	{
		header = value;
		int start = (int)stream.Position;
		ReadBody(stream);
		int read = (int)stream.Position - start;
		// False means ReadBody consumed more or fewer bytes than the header declared; the stream
		// is left wherever ReadBody stopped.
		return read == header.Length;
	}

	internal void WriteRecord(Stream stream)
	{
		TryReadBody(new EscherRecord2(stream, document), stream);
	}

	internal int SaveRecord(Stream stream)
	{
		int start = Convert.ToInt32(stream.Position);
		GetHeader().WriteHeader(stream);
		int bodyStart = Convert.ToInt32(stream.Position);
		WriteBody(stream);
		int end = Convert.ToInt32(stream.Position);
		// The first header write only reserves room, because the true length is known only after
		// the body is written, so the header is rewritten in place, which needs a seekable stream.
		// With the header at 100 and the body from 108 to 150, Length becomes 42 and 50 is
		// returned.
		GetHeader().Length = end - bodyStart;
		stream.Position = start;
		GetHeader().WriteHeader(stream);
		stream.Position = end;
		return end - start;
	}

	internal virtual void Reset2()
	{
	}
}
