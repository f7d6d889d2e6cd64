/*
 * Keeps PropertyBag entries in insertion order in an ArrayList, and offers a count, indexed access
 * with a cast, appending and enumeration over that list.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class EntryCollection : IEnumerable
{
	[SpecialName]
	internal int Count()
	{
		return this.entries.Count;
	}

	[SpecialName]
	internal PropertyBag GetItem(int index)
	{
		return (PropertyBag)this.entries[index];
	}

	public IEnumerator GetEnumerator()
	{
		return this.entries.GetEnumerator();
	}

	internal void Add(PropertyBag entry)
	{
		this.entries.Add(entry);
	}

	private readonly ArrayList entries = new ArrayList();
}
