/*
 * Gives typed access to the base collection, casting each item to CompressedRecord.
 */
using System.Reflection;

[DefaultMember("Item")]
internal class EntryCollection3 : RecordBase2
{
	internal EntryCollection3() : base(0)
	{
	}

	internal CompressedRecord GetEntry(int index)
	{
		return (CompressedRecord)this.GetItem(index);
	}
}
