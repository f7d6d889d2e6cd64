/*
 * Holds SectionHeaderFooter items and returns the first whose dgr() equals the name, or null if
 * none does.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class NamedItemList2 : ArrayList
{
	internal SectionHeaderFooter FindByName(string name)
	{
		foreach (SectionHeaderFooter item in this)
		{
			if (item.dgr() == name)
			{
				return item;
			}
		}
		return null;
	}
}
