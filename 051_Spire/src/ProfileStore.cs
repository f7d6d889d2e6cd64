/*
 * Typed wrapper over RecordCollection2 for BiffStringCell records; the indexer uses 'as', so an
 * entry of any other type reads as null.
 */
using Spire.DataExport.Common;

internal class ProfileStore : RecordCollection2
{
	public ProfileStore(WorkbookWriter parent)
		: base(parent)
    {
	}

	public int Add3(BiffStringCell sxr)
	{
		return base.AddRecord(sxr);
	}

	public void Insert(int index, BiffStringCell sxr)
	{
		base.SetRecord(index, sxr);
	}

	public BiffStringCell this[int index]
	{
		get
		{
			return base[index] as BiffStringCell;
		}
		set
		{
			base[index] = value;
		}
	}
}
