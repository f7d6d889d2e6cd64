/*
 * Keeps NameValuePair parts in a NameTable2 keyed by part name and enumerates them in value-list
 * order. When built with a PartPackage, Add hands the object from part.ᜅ() to the package under
 * the name with its leading slashes removed, rewinding it first and closing it afterwards, and
 * only then stores the part.
 */
using System.Collections;
using System.IO;
using System.Reflection;

[DefaultMember("Item")]
internal class PartCollection : IEnumerable
{
	private readonly NameTable2 items;

	private PartPackage package;

	private ArrayList pending = new ArrayList();

	public PartCollection()
	{
		items = new NameTable2(false);
	}

	public PartCollection(PartPackage A_0)
	{
		package = A_0;
		items = new NameTable2(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Count()
	{
		return items.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public NameValuePair Item(string name)
	{
		return (NameValuePair)items[name];
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetValueList().GetEnumerator();
	}

	public void Add(NameValuePair part)
	{
		if (package != null)
		{
			// Rewinding to 0 makes the package get the content from its start, even if an earlier
			// write left the position at the end.
			part.ᜅ().Position = 0L;
			package.ᜀ(TrimLeadingSlash(part.ᜁ()), part.ᜅ());
			part.ᜅ().Close();
			part.ᜀ((Stream)null);
		}
		items.Add(part.ᜁ(), part);
	}

	public void SaveAll()
	{
		foreach (NameValuePair part in pending)
		{
			part.ᜅ().Position = 0L;
			package.ᜀ(TrimLeadingSlash(part.ᜁ()), part.ᜅ());
			part.ᜅ().Close();
			part.ᜀ((Stream)null);
		}
	}

	public bool ContainsName(string name)
	{
		return items.Contains(name);
	}

    private static string TrimLeadingSlash(string name)
    {
        // Removes every leading slash, so "//word/a.xml" becomes "word/a.xml".
        return (name.TrimStart('/'));
    }
}
