/*
 * Adds a name lookup to an ArrayList of SectionInfo items.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class NamedItemList2 : ArrayList
{
	[SpecialName]
	internal SectionInfo FindByName(String name)
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				SectionInfo item = (SectionInfo)enumerator.Current;
				// Linear scan: returns the first item whose Title() equals name by ordinal
				// comparison, or null when none matches.
				if (item.Title() == name)
				{
					return item;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return null;
	}
}
