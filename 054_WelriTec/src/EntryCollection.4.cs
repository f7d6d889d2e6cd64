/*
 * A collection whose indexer casts stored items to FlagRecord, each read from the stream by
 * ReadItem.
 */
using System.IO;

internal class EntryCollection : RecordBase
{
	internal EntryCollection() : base(2)
	{
	}

	internal FlagRecord this[int index]
	{
		get
		{
			return (FlagRecord)this.dmv(index);
		}
	}

	protected override object ReadItem(BinaryReader reader)
	{
		return new FlagRecord(reader);
	}
}
