/*
 * Keeps entries reachable by id and by target in two maps that Add always updates together.
 * ResolveName normalises the target, reuses the id already registered for that target, or else
 * generates a new id from a counter.
 */
using System.Collections;

internal class UniqueNameRegistry : IEnumerable
{
	private readonly EntryMap entriesByName;

	private readonly string name;

	private readonly EntryMap entriesByTarget;

	/// <summary>
	/// Only ResolveName advances this counter; Add leaves it unchanged.
	/// </summary>
	private int nextId = 1;

	public UniqueNameRegistry(string name)
	{
		this.name = name;
		entriesByName = new EntryMap(true);
		entriesByTarget = new EntryMap(false);
	}

	public int Count()
	{
		return entriesByName.Count;
	}

	public string Name()
	{
		return name;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return entriesByName.GetValueList().GetEnumerator();
	}

	public string ResolveName(string type, string target, bool isExternal)
	{
		int key = 16;
		if (!isExternal)
		{
			target = PackageBase.MakeRelativePath(name, target);
		}
		else if (StringHelper2.mdh(target))
		{
			target = WelriTec.Collections.ColumnCollection.b("", key) + target;
			target = StringHelper2.mdp(target);
		}
		// A target seen before returns its existing id, so repeated targets share one entry.
		RelativeUri existing = (RelativeUri)entriesByTarget[target];
		if (existing != null)
		{
			return existing.waw();
		}
		string newName = string.Format(WelriTec.Collections.ColumnCollection.b("", key), nextId);
		nextId++;
		Add(newName, type, target, isExternal);
		return newName;
	}

	public void Add(string id, string type, string target, bool isExternal)
	{
		RelativeUri entry = new RelativeUri(id, type, target, isExternal);
		// The same entry goes into both maps, so a repeated id or target replaces the earlier one
		// there.
		entriesByName[id] = entry;
		entriesByTarget[target] = entry;
	}

	public RelativeUri Find(string id)
	{
		return (RelativeUri)entriesByName[id];
	}

	public RelativeUri FindByValue(string value)
	{
		foreach (RelativeUri entry in entriesByName.GetValueList())
		{
			if (entry.wax() == value)
			{
				return entry;
			}
		}
		return null;
	}
}
