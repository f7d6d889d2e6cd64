/*
 * Typed list of CellReference3 entries; GetItem casts from the inner list and throws on an
 * out-of-range index.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class ItemCollection6 : CollectionBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public CellReference3 GetItem(int A_0)
	{
		return (CellReference3)InnerList[A_0];
	}

	internal void Add(CellReference3 A_0)
	{
		InnerList.Add(A_0);
	}
}
