/// <summary>
/// Serializable index table: Read parses kind, entry count and entry size, then that many entries
/// of that size, and Write emits them in the same order.
/// </summary>
internal class IndexTable : ContentSerializer
{
	private long entrySize;

	private TableEntry[] entries;

	private int format;

	private long kind;

	internal static IndexTable Read(DataReader reader, int format)
	{
		IndexTable table = new IndexTable();
		table.format = format;
		table.kind = reader.ReadKind();
		int count = reader.ReadCount();
		table.entrySize = reader.ReadEntrySize();
		// Rejects a negative count or an entry size below the format's minimum before anything is
		// allocated.
		if (count < 0 || table.entrySize < TableEntry.EntrySize(format))
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.Decrypt("J>+:=8'&*%9(7P'2/(/!$54|4/262[659840)1.6<(9e2,,))$", 3));
		}
		table.entries = new TableEntry[count];
		for (int i = 0; i < count; i++)
		{
			table.entries[i] = TableEntry.Read(reader, format, table.entrySize);
		}
		return table;
	}

	internal override void Write(OutputWriter writer)
	{
		writer.WriteKind((int)kind);
		writer.WriteCount(entries.Length);
		writer.WriteEntrySize(entrySize);
		for (int i = 0; i < entries.Length; i++)
		{
			entries[i].Write(writer, entrySize);
		}
	}

	internal void UpdateLength()
	{
		// Rounds the format's entry size up to a multiple of 4, e.g. 10 becomes 12.
		entrySize = CommonHelpers.RoundUpToMultiple((long)TableEntry.EntrySize(format), 4);
	}

	public IndexTable()
	{
	}
}
