/// <summary>
/// Item with integer start and end values and attached ItemData. Data is never null: it starts as a
/// new ItemData, and SetData swaps a null argument for a fresh one. Start and end are stored as
/// given, with no check on their order.
/// </summary>
internal class RangeItem : ItemBase
{
	private int start;
	private int end;
	private ItemData data = new ItemData();
	[System.Runtime.CompilerServices.SpecialName]
	public int GetStart()
	{
		return start;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetStart(int value)
	{
		start = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int GetEnd()
	{
		return end;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnd(int value)
	{
		end = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ItemData GetData()
	{
		return data;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetData(ItemData value)
	{
		ItemData itemData;
		if (value != null)
		{
			itemData = value;
		}
		else
		{
			itemData = new ItemData();
		}
		data = itemData;
	}
}
