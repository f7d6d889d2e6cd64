/*
 * A sized item list whose entries are each read as a TxidRecord.
 */
using System.IO;

internal class TxidRecordList : SizedItemList
{
	internal TxidRecordList() : base(6){}

	protected override object ReadItem(BinaryReader reader)
	{
		return new TxidRecord(reader);
	}
}
