/*
 * Counted table that reads records as RecordReader objects; MergeFrom counts hits using its own
 * keys as range starts and the record's keys as ends.
 */
using System.IO;

internal class RecordTableFactory : CountedTable
{
	internal RecordTableFactory()
		: base(10)
	{
	}

	protected override
		object ReadRecord(BinaryReader reader)
	{
		return new RecordReader(reader);
	}

	internal
		void MergeFrom(ArchiveRecord record)
	{
		Merge(this, record);
	}
}
