/// <summary>
/// Builds a bookmark hierarchy from items given with numeric levels, then writes it. Insert places
/// each new item relative to the last one inserted, kept in current, so the order of calls defines
/// the tree. Write emits the root's entries, then each top-level item through its next links.
/// </summary>
internal class BookmarkTree
{
	private DocumentContext2 context;
	private BookmarkItem root;
	private BookmarkItem current;

	internal BookmarkTree(DocumentContext2 documentContext)
	{
		int num = 12;
		context = documentContext;
		root = new BookmarkItem(context, LanvoDex.Actions.PdfNamedAction.b("", num), -1, null, true);
		current = root;
	}

	internal BookmarkItem Insert(string title, int level, NodeStyle style, bool expanded)
	{
		BookmarkItem item = new BookmarkItem(context, title, level, style, expanded);
		if (item.level > current.level)
		{
			current.AddChild(item);
		}
		else if (item.level >= current.level)
		{
			// At the same level, the new item becomes a sibling of the last one.
			current.parent.AddChild(item);
		}
		else
		{
			// When the new item is shallower, this climbs to the nearest ancestor with a lower
			// level. For example, after levels 0, 1 and 2, inserting 0 climbs up to the level -1
			// root.
			while (current.level >= item.level)
			{
				current = current.parent;
			}
			current.AddChild(item);
		}
		current = item;
		return item;
	}

	internal void Write(PdfWriter2 writer)
	{
		writer.ᜀ(root);
		writer.ᜉ();
		writer.ᜁ("/MK1", "/Empty");
		if (root.firstChild != null)
		{
			writer.ᜁ("/MK1", root.firstChild.ᜑ());
		}
		if (root.lastChild != null)
		{
			writer.ᜁ("/FRM", root.lastChild.ᜑ());
		}
		writer.ᜈ();
		writer.ᜂ();
		BookmarkItem item = root.firstChild;
		while (item != null)
		{
			item.WriteOutline(writer);
			item = item.next;
		}
	}

	internal bool IsEmpty
	{
		get
		{
			return root.firstChild == null;
		}
	}

	internal string Title
	{
		get
		{
			return root.ᜑ();
		}
	}
}
