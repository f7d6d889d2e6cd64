/*
 * Reads and writes a record made of a version byte, which must be 2, a long length written through
 * BinaryHelper, and then the body. Read throws on any other version byte. Write throws when the
 * body is null.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class SizedRecord : BinaryRecord
{
	private const byte Version = 2;

	private long length;

	private RecordBody body;

	[CompilerGenerated]
	internal long Length() => length;

	[CompilerGenerated]
	internal void SetLength(long value)
	{
		length = value;
	}

	[CompilerGenerated]
	internal RecordBody Body() => body;

	[CompilerGenerated]
	internal void SetBody(RecordBody value)
	{
		body = value;
	}

	public SizedRecord()
	{
		body = new RecordBody();
	}

	protected override void Read(BinaryReader reader)
	{
		// The version byte is checked before anything else is read, so a mismatch fails without
		// consuming the length or the body.
		if (2 != reader.ReadByte())
		{
			throw new Exception("");
		}
		SetLength(BinaryHelper.ReadLong(reader));
		// A new body is built from the length just read, replacing the one set by the constructor,
		// and then fills itself from the stream.
		SetBody(new RecordBody(Length()));
		Body().Read(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
		if (Body() == null)
		{
			throw new Exception("");
		}
		writer.Write((byte)2);
		// The stored length field is written unchanged and is not derived from the body.
		BinaryHelper.WriteLong(writer, Length());
		Body().Write(writer);
	}
}
