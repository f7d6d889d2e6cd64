/*
 * Keeps link destinations as PageEntry objects indexed both by name and by normalized target, so
 * adding a target twice returns the existing name. The three-argument Add normalizes the target,
 * reuses a match or generates a name from a counter, then stores the entry in both maps through
 * the four-argument Add.
 */
using System.Collections;

internal class DestinationRegistry : IEnumerable
{
	private readonly DescriptorMap entriesByName;

	private readonly string root;

	private readonly DescriptorMap entriesByTarget;

	/// <summary>
	/// Starts at 1 and rises only when a new name is generated.
	/// </summary>
	private int nextId = 1;

	public DestinationRegistry(string root)
	{
		this.root = root;
		entriesByName = new DescriptorMap(true);
		entriesByTarget = new DescriptorMap(false);
	}

	public int EntryCount()
	{
		return entriesByName.Count;
	}

	public string Root()
	{
		return root;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return entriesByName.GetValueList().GetEnumerator();
	}

	public string Add(string source, string target, bool isExternal)
	{
		if (isExternal)
		{
			if (UriHelper.IsRooted(target))
			{
				target = LanvoDex.Actions.PdfNamedAction.b("_", 12) + target;
				target = UriHelper.EscapeIfNeeded(target);
			}
		}
		else
		{
			target = ResourceContainerBase.MakeRelativePath(root, target);
		}
		// A repeated target returns the earlier name and leaves the counter unchanged.
		PageEntry existing = (PageEntry)entriesByTarget[target];
		if (existing != null)
		{
			return existing.GetName();
		}
		string name = string.Format(LanvoDex.Actions.PdfNamedAction.b("0", 12), nextId);
		nextId++;
		Add(name, source, target, isExternal);
		return name;
	}

	public void Add(string name, string source, string target, bool isExternal)
	{
		PageEntry value = new PageEntry(name, source, target, isExternal);
		entriesByName[name] = value;
		entriesByTarget[target] = value;
	}

	public PageEntry GetEntry(string name)
	{
		return (PageEntry)entriesByName[name];
	}

	public PageEntry FindEntry(string source)
	{
		// Scans every entry and returns the first whose source matches, or null if none does.
		foreach (PageEntry entry in entriesByName.GetValueList())
		{
			if (entry.GetSource() == source)
			{
				return entry;
			}
		}
		return null;
	}
}
