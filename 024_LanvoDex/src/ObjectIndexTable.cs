/// <summary>
/// Holds long keys in one list and ObjectRecord entries in a parallel list, serialized through the
/// base class hooks at a fixed per-entry stride; FindEntry maps a key to its entry through the
/// index the two lists share.
/// </summary>
internal class ObjectIndexTable : ObjectTableBase
{
	public ObjectIndexTable(long offset)
		: base(offset)
	{
		fbg(26L);
	}

	public ObjectIndexTable()
	{
		fbg(26L);
	}

	internal System.Collections.ArrayList Primary()
	{
		return fbb;
	}

	internal System.Collections.ArrayList Secondary()
	{
		return fbd;
	}

	protected override object ReadItem(System.IO.BinaryReader reader)
	{
		return BinaryFieldIO.fct(reader);
	}

	protected override object ReadEntry(System.IO.BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		ObjectRecord record = new ObjectRecord();
		record.__n19581e27de7ced00ff1ce50b(reader);
		// Jumps to the entry start plus fbf(), so the next entry begins at a fixed stride whatever
		// the record consumed.
		reader.BaseStream.Position = position + fbf();
		return record;
	}

	protected override void WriteItem(System.IO.BinaryWriter writer, object value)
	{
		BinaryFieldIO.fcs(writer, (long)value);
	}

	protected override void WriteEntry(System.IO.BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		ObjectRecord record = (ObjectRecord)value;
		record.__n19581e27de7ced00ff1ce50b(writer);
		long length = writer.BaseStream.Position - position;
		// Shorter records are zero-padded to 22 bytes; longer ones are left as written.
		if (length < 22L)
		{
			writer.Write(new byte[22L - length]);
		}
	}

	internal ObjectRecord FindEntry(long key)
	{
		// This is a linear scan where the first matching key wins, and no match returns null.
		int num = -1;
		for (int i = 0; i < fbb.Count; i++)
		{
			if ((long)fbb[i] == key)
			{
				num = i;
				break;
			}
		}
		if (num == -1)
		{
			return null;
		}
		return Secondary()[num] as ObjectRecord;
	}
}
