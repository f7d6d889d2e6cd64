/*
 * Reads a table header at record.afuf: a version from hpb, then two offsets that count from
 * record.afuf. A SubtableSet is loaded from the first offset only when that offset is non-zero.
 */
using System;

internal class FontTableHeader
{
	private int version;

	private ushort primaryOffset;

	private ushort secondaryOffset;

	private SubtableSet primarySubtables;

	private SubtableSet secondarySubtables;

	public int Version()
	{
		return this.version;
	}

	public void Read(TableRecord3 record, DataReader3 reader)
	{
		reader.how((long)record.afuf);
		this.version = reader.hpb();
		this.primaryOffset = reader.hpe();
		this.secondaryOffset = reader.hpe();
		// When primaryOffset is zero, primarySubtables stays null and PrimarySubtables returns
		// null, just as it does before Read.
		if (this.primaryOffset > 0)
		{
			this.primarySubtables = new SubtableSet();
			this.primarySubtables.Read((int)record.afuf, this.primaryOffset, reader);
		}
	}

	public SubtableSet PrimarySubtables()
	{
		return this.primarySubtables;
	}
}
