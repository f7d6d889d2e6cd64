using System.IO;

internal class TxidRecordList : SizedItemList
{
	internal TxidRecordList() : base(6){}

	protected override object __n5feceb66ffc86f38d952786c(BinaryReader reader)
	{
		return new TxidRecord(reader);
	}
}
