/// <summary>
/// Builds named RecordBase3 records, each tagged with a fixed RecordType code. Depending on the
/// factory, a record also carries an index, an archive entry with an index, or an entry with a
/// start and end position.
/// </summary>
internal class NameRecord2 : RecordBase3
{
	internal static NameRecord2 CreateWithIndex(string name, int index)
	{
		NameRecord2 record = new NameRecord2(name, (RecordType)4);
		record.avza(index);
		return record;
	}

	internal static NameRecord2 CreateWithReference(string name, ArchiveEntry entry, int index)
	{
		NameRecord2 record = new NameRecord2(name, (RecordType)5);
		record.avza(index);
		record.avza(entry);
		return record;
	}

	internal static NameRecord2 CreateNamed(string name)
	{
		return new NameRecord2(name, (RecordType)3);
	}

	/// <summary>
	/// The start goes through avza and the end through avzh.
	/// </summary>
	internal static NameRecord2 CreateWithRange(string name, ArchiveEntry entry, long start, long end)
	{
		NameRecord2 record = new NameRecord2(name, (RecordType)7);
		record.avza(entry);
		record.avza(start);
		record.avzh(end);
		return record;
	}

	internal static NameRecord2 Create(string name)
	{
		return new NameRecord2(name, (RecordType)6);
	}

	internal NameRecord2()
	{
	}

	private NameRecord2(string name, RecordType type)
		: base(name, type)
	{
	}
}
