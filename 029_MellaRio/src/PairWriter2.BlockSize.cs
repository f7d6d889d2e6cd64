// Written from its callers: the size FormulaRecordWriter (the table's List12 record, 2167) counts for
// each of its three formatting blocks before RecordWriter4.WriteValue writes them, so both agree: the 4-byte block
// length, the FlagRecordWriter's bytes, then for the extension entries 8 header bytes and FilterRecord.ComputeSize; an
// empty block takes 6 bytes. The table feature record CacheWriter.WriteRecords makes under this name (akkt(index,
// region), akkt(writer)) is not written here.
internal partial class PairWriter2
{
	internal static int akkt(FlagRecordWriter writer, EntryCollection5 entries)
	{
		int size = 0;
		if (writer != null)
		{
			size += writer.Size();
		}
		if (entries != null)
		{
			size += 8 + FilterRecord.ComputeSize(entries);
		}
		if (size <= 0)
		{
			return 6;
		}
		return 4 + size;
	}
}
