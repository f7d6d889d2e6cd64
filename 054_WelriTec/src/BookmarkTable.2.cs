/*
 * Keeps bookmarks indexed twice, by id and by name. ResolveName adjusts a name, reuses the entry
 * already stored under it, or numbers a new one and stores it through Add, which fills both
 * indexes.
 */
using System.Collections;
using WelriTec;

internal class BookmarkTable : IEnumerable
{
	private readonly sprἛ bookmarksById;

	private readonly string tableName;

	private readonly sprἛ bookmarksByName;

	/// <summary>
	/// Starts at 1 and rises only when ResolveName creates an entry.
	/// </summary>
	private int nextId = 1;

	public int Count
	{
		get
		{
			return bookmarksById.Count;
		}
	}

	public string Name
	{
		get
		{
			return tableName;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return bookmarksById.GetValueList().GetEnumerator();
	}

	public BookmarkTable(string name)
	{
		tableName = name;
		bookmarksById = new sprἛ(true);
		bookmarksByName = new sprἛ(false);
	}

	public string ResolveName(string source, string name, bool prefixed)
	{
		const int stringKey = 6;
		if (prefixed)
		{
			if (BookmarkNameUtil.ᜍ(name))
			{
				name = BookmarkStart.b("", stringKey) + name;
				name = BookmarkNameUtil.ᜆ(name);
			}
		}
		else
		{
			name = sprₚ.ᜁ(tableName, name);
		}
		// Lookup uses the adjusted name, so raw names that adjust alike share one entry.
		sprᷱ existing = (sprᷱ)bookmarksByName[name];
		if (existing != null)
		{
			return existing.ᜁ();
		}
		string id = string.Format(BookmarkStart.b("Â", stringKey), nextId);
		nextId++;
		Add(id, source, name, prefixed);
		return id;
	}

	public void Add(string id, string source, string name, bool prefixed)
	{
		sprᷱ bookmark = new sprᷱ(id, source, name, prefixed);
		// A repeated id or name overwrites that index's earlier entry.
		bookmarksById[id] = bookmark;
		bookmarksByName[name] = bookmark;
	}

	/// <summary>
	/// Reads the id index, so the argument is an id.
	/// </summary>
	public sprᷱ GetByName(string id)
	{
		return (sprᷱ)bookmarksById[id];
	}

	/// <summary>
	/// Linear scan of the id index comparing each ᜃ() to name; first match wins, null if none.
	/// </summary>
	public sprᷱ FindByName(string name)
	{
		foreach (sprᷱ item in bookmarksById.GetValueList())
		{
			if (item.ᜃ() == name)
			{
				return item;
			}
		}
		return null;
	}
}
