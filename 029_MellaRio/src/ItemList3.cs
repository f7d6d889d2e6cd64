/*
 * Holds one public ArrayList, Items, which is created empty by the constructor.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;

internal partial class ItemList3
{
	public ArrayList Items;

	internal ItemList3()
	{
		Items = new ArrayList();
	}
}
