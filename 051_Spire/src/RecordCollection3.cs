/// <summary>
/// A typed view over PartCollection that holds TextRecord items. Add, insert, get and set are
/// forwarded to the base part methods with casts.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class RecordCollection3 : PartCollection
{
	public RecordCollection3(SheetStream sheet)
		: base(sheet)
	{
	}

	/// <summary>
	/// Despite its name, this appends the record through AddPart and returns AddPart's result.
	/// </summary>
	public int IndexOf(TextRecord record)
	{
		return AddPart((DataRecord)record);
	}

	public void InsertItem(int index, TextRecord record)
	{
		InsertPart(index, record);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TextRecord Item(int index)
	{
		// The as cast gives null when the stored part is not a TextRecord.
		return nr(index) as TextRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Item(int index, TextRecord record)
	{
		nr(index, (DataRecord)record);
	}
}
