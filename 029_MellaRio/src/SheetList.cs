/// <summary>
/// Array list with typed PropertySet accessors; GetItem returns null for an entry of any other type
/// because it casts with as.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class SheetList : System.Collections.ArrayList
{
	[System.Runtime.CompilerServices.SpecialName]
	public PropertySet GetItem(int index)
	{
		return base[index] as PropertySet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetItem(int index, PropertySet value)
	{
		base[index] = value;
	}
}
