/*
 * Reads and writes a blip store entry made of a fixed 36-byte header and an optional
 * GuidKeyedRecord target. ReadContent reads the header and then any record that follows it inline.
 * ReadBody instead seeks to the offset stored in juc to load the target from elsewhere. WriteBody
 * writes the target at the current position and saves that position in juc. WriteContent writes
 * the target inline, then rewrites the header so it carries the jua value returned by fpu.
 */
using System;
using System.IO;

using WelriTec;

internal partial class EntryRecord: BinaryRecord4
{
	internal EntryRecord():
		base(ControlCode2.BlipStoreEntry, 2)
	{}

	internal void ReadBody(BinaryReader reader)
	{
		// The target is loaded only when the offset is not uint.MaxValue and both jub and jtw are
		// nonzero; otherwise Target keeps its current value.
		if (juc != uint.MaxValue && jub != 0 && jtw != 0)
		{
			reader.BaseStream.Position = (long)juc;
			juh = ObjectReader.adrw(reader) as GuidKeyedRecord;
		}
	}

	internal void WriteBody(BinaryWriter writer)
	{
		// The position is saved before writing so a later ReadBody can seek straight to the
		// target.
		juc = (uint)writer.BaseStream.Position;
		jua = juh.fpu(writer);
	}

	internal bool IsActive
	{
		get { return jui; }
		set { jui = value; }
	}

	internal GuidKeyedRecord Target
	{
		get { return juh; }
		set { juh = value; }
	}

	protected override void ReadContent(BinaryReader reader)
	{
		// end is fixed before the header is read, so the declared size covers the header plus any
		// inline record.
		int end = (int)(reader.BaseStream.Position + fpw().tib());
		ReadHeader(reader);
		while (reader.BaseStream.Position < end)
		{
			// Each pass replaces juh, so only the last record read is kept, and finding any record
			// marks the entry active.
			jui = true;
			juh = (GuidKeyedRecord)ObjectReader.adrw(reader);
		}
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		int start = (int)writer.BaseStream.Position;
		WriteHeader(writer);
		if (jui)
		{
			jua = juh.fpu(writer);
			int end = (int)writer.BaseStream.Position;
			// The header was first written with the old jua, so it is overwritten in place and the
			// writer then returns to the end.
			writer.BaseStream.Position = (long)start;
			WriteHeader(writer);
			writer.BaseStream.Position = (long)end;
		}
	}

	private void ReadHeader(BinaryReader reader)
	{
		int key = 9;
		jtw = reader.ReadByte();
		jtx = reader.ReadByte();
		jty = reader.ReadBytes(16);
		jtz = reader.ReadInt16();
		jua = reader.ReadInt32();
		jub = reader.ReadInt32();
		juc = reader.ReadUInt32();
		jud = reader.ReadByte();
		jue = reader.ReadByte();
		juf = reader.ReadByte();
		jug = reader.ReadByte();
		// A nonzero jue byte makes the header invalid and stops the read.
		if (jue > 0)
		{
			throw new InvalidOperationException(BookmarkStart.b("", key));
		}
	}

	private void WriteHeader(BinaryWriter writer)
	{
		writer.Write((byte)jtw);
		writer.Write((byte)jtx);
		writer.Write(jty);
		writer.Write((short)jtz);
		writer.Write(jua);
		writer.Write(jub);
		writer.Write(juc);
		writer.Write((byte)jud);
		writer.Write((byte)jue);
		writer.Write((byte)juf);
		writer.Write((byte)jug);
	}
}
