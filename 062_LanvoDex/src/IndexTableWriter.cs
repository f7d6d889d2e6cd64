/// <summary>
/// Serialises an OffsetTable2 at a stream position. The count is written as a 16-bit value, then,
/// only for nonempty tables, the flag byte, every offset and every data byte.
/// </summary>
internal class IndexTableWriter
{
	private BinaryDataWriter writer;

	public IndexTableWriter(BinaryDataWriter writer)
	{
		this.writer = writer;
	}

	internal void WriteObject(OffsetTable2 table, long position)
	{
		writer.SeekTo(position);
		writer.WriteUInt16Swapped((ushort)table.Count);
		if (table.Count > 0)
		{
			writer.WriteByteValue(table.Flag);
			int num = 0;
			// The loop runs 0 to Count inclusive, so Count+1 offsets are written; e.g. Count 3
			// writes 4, and Offsets needs that many entries.
			while (num <= table.Count)
			{
				writer.WriteIntBytes((int)table.Flag, table.Offsets[num]);
				num++;
			}
			int i = 0;
			while (i < table.Data.Length)
			{
				writer.WriteByte(table.Data[i]);
				i++;
			}
		}
	}
}
