/*
 * Keeps bookmarks in three separate lists (head, body and foot) and routes every add and lookup by
 * two flags. A false notInFoot selects the foot list before inBody is even consulted. Lookups scan
 * a list in insertion order and return the first match, so duplicate names resolve to the earliest
 * added entry. The overloads differ only in their fallback order: the four-argument form searches
 * body then head, the three-argument form adds foot as a last resort, and the two-argument form
 * searches foot, head, then body.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class BookmarkStore
{
	internal BookmarkStore()
	{
		this.headItems = new ArrayList();
		this.bodyItems = new ArrayList();
		this.footItems = new ArrayList();
	}

	internal void ClearAll()
	{
		this.headItems.Clear();
		this.bodyItems.Clear();
		this.footItems.Clear();
	}

	/// <summary>
	/// The returned index counts within the chosen list only, not across all three lists. For
	/// example, the first foot bookmark gets 0 even when head already holds items, so pair the
	/// index with the matching GetFootItem, GetHeadItem or GetBodyItem.
	/// </summary>
	internal int AddItem(Bookmark bookmark, bool inBody, bool notInFoot)
	{
		if (!notInFoot)
		{
			return this.footItems.Add(bookmark);
		}
		if (!inBody)
		{
			return this.headItems.Add(bookmark);
		}
		return this.bodyItems.Add(bookmark);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Bookmark FindBookmark(string name, string id, bool inBody, bool notInFoot)
	{
		if (!notInFoot)
		{
			return BookmarkStore.FindInList(this.footItems, name, id);
		}
		if (!inBody)
		{
			return BookmarkStore.FindInList(this.headItems, name, id);
		}
		// A body lookup falls back to the head list when nothing in body matches.
		Bookmark bookmark = BookmarkStore.FindInList(this.bodyItems, name, id);
		if (bookmark == null)
		{
			return BookmarkStore.FindInList(this.headItems, name, id);
		}
		return bookmark;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Bookmark FindBookmark(string name, string id, bool inBody)
	{
		// Passing true for notInFoot skips the foot-only branch, so the foot list is searched only
		// after the head and body lookups return null.
		Bookmark bookmark = this.FindBookmark(name, id, inBody, true);
		Bookmark result;
		if (bookmark == null)
		{
			result = BookmarkStore.FindInList(this.footItems, name, id);
		}
		else
		{
			result = bookmark;
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Bookmark FindBookmark(string name, string id)
	{
		// Without a name, matching is by id alone and is limited to the foot list.
		if (name == null)
		{
			return BookmarkStore.FindById(this.footItems, id);
		}
		Bookmark bookmark = BookmarkStore.FindInList(this.footItems, name, id);
		if (bookmark != null)
		{
			return bookmark;
		}
		bookmark = BookmarkStore.FindInList(this.headItems, name, id);
		if (bookmark != null)
		{
			return bookmark;
		}
		return BookmarkStore.FindInList(this.bodyItems, name, id);
	}

	private static Bookmark FindById(ArrayList list, string id)
	{
		foreach (object obj in list)
		{
			Bookmark bookmark = (Bookmark)obj;
			// Only dq entries can match, and an entry is skipped when StringChecks.ᜋ returns true
			// for its bpv() value.
			if (bookmark is dq && ((dq)bookmark).cko() == id && !StringChecks.ᜋ(((dq)bookmark).bpv()))
			{
				return bookmark;
			}
		}
		return null;
	}

	private static Bookmark FindInList(ArrayList list, string name, string id)
	{
		// A null id compares names only; a null name then matches nothing, and the method returns
		// null.
		if (id == null)
		{
			foreach (object obj in list)
			{
				Bookmark bookmark = (Bookmark)obj;
				if (name != null && bookmark.bpv() == name)
				{
					return bookmark;
				}
			}
			return null;
		}
		foreach (object obj2 in list)
		{
			Bookmark bookmark2 = (Bookmark)obj2;
			// With an id given, the entry must be a dq, and both its name and its id must be equal
			// to the arguments.
			if (bookmark2 is dq && name != null && bookmark2.bpv() == name && ((dq)bookmark2).cko() == id)
			{
				return bookmark2;
			}
		}
		return null;
	}

	internal Bookmark GetFootItem(int index)
	{
		return (Bookmark)this.footItems[index];
	}

	internal Bookmark GetHeadItem(int index)
	{
		return (Bookmark)this.headItems[index];
	}

	internal Bookmark GetBodyItem(int index)
	{
		return (Bookmark)this.bodyItems[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int FootCount()
	{
		return this.footItems.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int BodyCount()
	{
		return this.bodyItems.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int HeadCount()
	{
		return this.headItems.Count;
	}

	private readonly ArrayList headItems;

	private readonly ArrayList bodyItems;

	private readonly ArrayList footItems;
}
