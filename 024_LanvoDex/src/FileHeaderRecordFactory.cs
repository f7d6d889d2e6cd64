/// <summary>
/// Supplies, as this list node's record, the packed form of a freshly built fixed header template.
/// </summary>
internal class FileHeaderRecordFactory : ListNode
{
	protected override PackedRecord CreateRecord()
	{
		return FileHeaderRecordFactory.CreateFileHeader().vlo();
	}

	public static EncodedValue CreateFileHeader()
	{
		EncodedValue header = new EncodedValue();
		header.vlq(1);
		header.vlo((short)0);
		header.vlo(61449);
		header.vln(16L);
		return header;
	}
}
