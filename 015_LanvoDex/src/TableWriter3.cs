/// <summary>
/// Writes the entry count as a big-endian UInt16, then the flags of the first and last entries as
/// single bytes, then each entry in order; an empty array throws at entries[0].
/// </summary>
internal class TableWriter3
{
	public ShortPairRecord[] entries;

	public void WriteEntries(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianUInt16(entries.Length);
		writer.WriteByte((byte)entries[0].Flags);
		writer.WriteByte((byte)entries[entries.Length - 1].Flags);
		ShortPairRecord[] array = entries;
		foreach (ShortPairRecord entry in array)
		{
			entry.WriteTo(writer);
		}
	}
}
