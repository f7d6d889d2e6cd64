/// <summary>
/// Typed wrapper over RecordCollection2 for UnicodeStringRecord items. IndexOf returns whatever
/// AddRecord gives for the item, and the indexer's getter yields null for items of other types.
/// </summary>
class RecordList : RecordCollection2
{
	public RecordList(WorkbookWriter parser)
		: base(parser)
	{

	}

	public int IndexOf(UnicodeStringRecord formTok)
	{
		return AddRecord(formTok);
	}

	public void Insert(int idx, UnicodeStringRecord formTok)
	{
		SetRecord(idx, formTok);
	}

	public UnicodeStringRecord this[int index]
	{
		get
		{
			return afs(index) as UnicodeStringRecord;
		}
		set
		{
			aft(index, value);
		}
	}
}
