/// <summary>
/// Holds an index into a collection reached through the owning context. SelectItem sets the index
/// from a value, and CurrentItem returns that item, or null when the index is -1 or past Count.
/// </summary>
internal class ItemCursor
{
	private WorkbookContext2 context;
	internal byte state = 1;
	internal int index = -1;
	internal CellPropertySet items;

	internal ItemCursor(WorkbookContext2 owner)
	{
		context = owner;
		items = new CellPropertySet();
	}


	internal void SelectItem(CellFormat7 value)
	{
		index = context.sxc.zni.ncz.ardr().ffj().qiy(value);
	}

	internal CellFormat7 CurrentItem()
	{
		if (index != -1 && index < context.sxc.zni.ncz.ardr().ffj().Count)
		{
			return context.sxc.zni.ncz.ardr().ffj().qix(index);
		}
		return null;
	}
}
