/*
 * Reads and writes a header followed by a body. Reading checks the stream against a fixed
 * signature, reads the header, and sizes the body from it. Writing emits the header as a
 * placeholder, writes the body, then rewrites the header once the length is known.
 */
using System;
using System.IO;

internal class ContainerRecord:
	BinaryRecord
{
	private BodyRecord _shapes;
	private RecordHeader _frameA = new RecordHeader();

	public RecordHeader Header()
	{
		return _frameA;
	}

	public void Header(RecordHeader frameA)
	{
		_frameA = frameA;
	}

	public BodyRecord Body()
	{
		return _shapes;
	}

	public void Body(BodyRecord sp)
	{
		_shapes=sp;
	}

	/// <summary>
	/// Used both to check input and, through BuildEntry, to seed the header that is written.
	/// </summary>
	public static MatchCriteria CreateSignature()
	{
		MatchCriteria record = new MatchCriteria();
		record.SetShortFlag(3);
		record.SetIntId(0xF1E1);
		return record;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		int id = 1;
		while (true)
		{
			// The loop body runs once, and a mismatch throws before anything is read into the
			// header.
			if (!MatchCriteria.Matches(CreateSignature(), reader))
				throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("\xACFF\xACFE\xACFF\xACFD\xACFF\xACFF\xACFF\xACFF\xACFF\xACFD\xACFF\xACFC\xACFD\xACFF\xACFD\xACFD\xACFF\xACFD\xACFF\xACFB\xACFB\xACFD\xACFD\xACFD\xACFB\xACFB\xACFF\xACFF\xACFC\xACFA\xACFF\xACFB\xACFE\xACFF\xACFC\xACFF\xACFF\xACFA\xACFF\xACFC\xACFB\xACFF\xACFD\xACFF\xACFD\xACFB\xACFA\xACFC\xACFF\xACFF\xACFB\xACFF\xACFE\xACFF\xACFD\xACFD\xACFF\xACFD\xACFF\xACFA\xACFC\xACFF\xACFF\xACFD\xACFF\xACFC\xACFC\xACFF\xACFA\xACFA\xACFF\xACFF\xACFA\xACFF\xACFD\xACFF\xACFE\xACFF\xACFF\xACFE\xACFE\xACFC\xACFF\xACFE\xACFD\xACFC\xACFF\xACFF\xACFD\xACFC\xACFF\xACFB\xACFE\xACFC\xACFB\xACFF", id));

			Header().ReadFrom(reader);
			// The body's size and count come from the header's Offset and Level, so the header
			// must be read first.
			Body(new BodyRecord((int)Header().Offset(), (int)Header().Level()));
			Body().ReadFrom(reader);
			break;
		}			
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		Header(CreateSignature().BuildEntry());
		Header().Level((short)Body().Items().Count);

		// The stream must be seekable. For example, if header and body together span 108 bytes,
		// Offset becomes 100.
		long spStartPos = writer.BaseStream.Position;
		Header().WriteTo(writer);
		Body().WriteTo(writer);

		long spEndPos = writer.BaseStream.Position;

		writer.BaseStream.Position = spStartPos;
		Header().Offset(spEndPos - spStartPos - 8);
		Header().WriteTo(writer);
		// Restoring the end position makes later writes follow the body instead of overwriting it.
		writer.BaseStream.Position = spEndPos;

	}
}
