/*
 * Keeps package parts by name. When built with a PackageWriter, it streams each part into the
 * package as the part is added.
 */
using System.Collections;

internal class PartCollection : IEnumerable
{
	private readonly sprἛ parts;

	private PackageWriter writer;

	private ArrayList pendingParts = new ArrayList();

	public PartCollection()
	{
		parts = new sprἛ(false);
	}

	public PartCollection(PackageWriter packageWriter)
	{
		writer = packageWriter;
		parts = new sprἛ(false);
	}

	public int Count
	{
		get
		{
			return parts.Count;
		}
	}

	public PackagePart this[string name]
	{
		get
		{
			return (PackagePart)parts[name];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return parts.GetValueList().GetEnumerator();
	}

	public void Add(PackagePart part)
	{
		if (writer != null)
		{
			// The stream is rewound so the whole part is written, then closed, and null is passed
			// to part.ᜀ. The part is registered by name whether or not a writer exists.
			part.ᜅ().Position = 0L;
			writer.ᜀ(GetEntryName(part.ᜁ()), part.ᜅ());
			part.ᜅ().Close();
			part.ᜀ(null);
		}
		parts.Add(part.ᜁ(), part);
	}

	public void SaveAll()
	{
		foreach (PackagePart part in pendingParts)
		{
			part.ᜅ().Position = 0L;
			writer.ᜀ(GetEntryName(part.ᜁ()), part.ᜅ());
			part.ᜅ().Close();
			part.ᜀ(null);
		}
	}

	public bool Contains(string name)
	{
		return parts.Contains(name);
	}

	private static string GetEntryName(string partName)
	{
		// Drops every leading slash: "/a/b.xml" becomes "a/b.xml".
		return partName.TrimStart('/');
	}
}
