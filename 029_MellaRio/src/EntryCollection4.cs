/*
 * Stores record readers in a CollectionBase list and returns them by index, cast to IRecordReader
 * or PagePreview; an item of another type throws InvalidCastException.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal partial class EntryCollection4 : CollectionBase, ICellCollection
{
	[SpecialName]
	public IRecordReader __n5feceb66ffc86f38d952786c(int A_0)
	{
		return (IRecordReader)this.InnerList[A_0];
	}

	internal PagePreview GetEntry(int A_0)
	{
		return (PagePreview)this.InnerList[A_0];
	}

	public void __n5feceb66ffc86f38d952786c(IRecordReader A_0)
	{
		this.InnerList.Add(A_0);
	}
}
