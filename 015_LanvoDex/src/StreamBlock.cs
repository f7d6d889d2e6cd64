/*
 * Holds a block of bytes whose length comes from a short header, and writes those bytes back
 * unchanged. Read only peeks at the header: GetCodeLength reads it to size the block, then the
 * stream is rewound so the stored bytes start at the header.
 */
using System;

internal class StreamBlock : Expression
{
	byte[] data;

	StreamBlock()
	{
	}

	public override int Length
	{
		get
		{
			return data.Length;
		}
	}

	/// <summary>
	/// The alignment passed in is returned unchanged.
	/// </summary>
	public override int GetValue(int fileAlignment)
	{
		return fileAlignment;
	}

	public override void Write(ByteWriter br)
	{
		br.WriteBytes(data);
	}

	public static StreamBlock Read(PdfDataReader rdr)
	{
		StreamBlock stub = new StreamBlock();
		long pos = rdr.BaseStream.Position;
		int length = GetCodeLength(rdr);
		rdr.BaseStream.Position = pos;
		stub.data = rdr.ReadBytes(length);
		return stub;
	}

	static int GetCodeLength(PdfDataReader rdr)
	{
		long pos = rdr.BaseStream.Position;
		// The low 7 bits pick the run kind, and bit 0x80 flags an extra triple run. For example,
		// opcode 1 with count 4 gives 2 + 4 * 2 = 10; with the flag set and a triple count of 2,
		// the total becomes 10 + 1 + 6 = 17.
		short instr = rdr.ReadInt16();
		int opcode = instr & 0x7F;
		bool more = (instr & 0x80) != 0;
		int length = GetInstructionLength(rdr, opcode);
		if (more)
		{
			// Seeks past the first run before reading the triple run's count.
			rdr.BaseStream.Position = pos + length;
			length += ReadTripleRunLength(rdr);
		}
		return length;
	}

	static int GetInstructionLength(PdfDataReader rdr, int opcode)
	{
		switch (opcode)
		{
			case 0:
				return ReadByteRunLength(rdr);
			case 1:
				return ReadWordRunLength(rdr);
			default:
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
	}

	static int ReadByteRunLength(PdfDataReader rdr)
	{
		short count = rdr.ReadInt16();
		return 2 + count;
	}

	static int ReadWordRunLength(PdfDataReader rdr)
	{
		short count = rdr.ReadInt16();
		return 2 + count * 2;
	}

	static int ReadTripleRunLength(PdfDataReader rdr)
	{
		short count = rdr.ReadInt16();
		return 1 + count * 3;
	}
}
