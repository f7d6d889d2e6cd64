/*
 * Builds and queries a tree of DocxPart nodes addressed by '/'-separated paths. ProcessEntries and
 * ProcessItems send each package part or file-system item to the node that ResolvePath returns for
 * its path segments, where it is added as an entry or a child entry. LookupEntry and
 * FindNodeByPath read the tree back by path, and Clone copies it.
 */
using System.Collections.Generic;

internal class EntryTree : DocxPart
{
	internal DocxPart FindNodeByPath(string path)
	{
		return ResolvePath(path.Split('/'), 0);
	}

	internal PackagePart LookupEntry(string path)
	{
		// The path is split at the last separator: the folder keeps that separator and the name is
		// everything after it. When no separator is found, index is -1, so the folder is empty and
		// the name is the whole path.
		int index = path.LastIndexOf(WelriTec.BookmarkStart.b("㬂⭄", 10));
		string folder = path.Substring(0, index + 1);
		DocxPart node = FindNodeByPath(folder);
		if (node != null)
		{
			string name = path.Substring(index + 1, path.Length - (index + 1));
			if (node.GetParts().ContainsKey(name))
			{
				return node.GetParts()[name];
			}
		}
		return null;
	}

	internal void ProcessItems(ItemList3 items)
	{
		int count = items.GetCount();
		for (int i = 0; i < count; i++)
		{
			if (!items.GetItem(i).GetPath().EndsWith(WelriTec.BookmarkStart.b("㬂⭄", 3)))
			{
				ProcessItem(items.GetItem(i));
			}
		}
	}

	internal void ProcessEntries(List<PackagePart> parts)
	{
		int count = parts.Count;
		for (int i = 0; i < count; i++)
		{
			PackagePart part = parts[i];
			if (!part.GetPath().EndsWith(WelriTec.BookmarkStart.b("㬂⭄", 4)))
			{
				ProcessPart(part);
			}
		}
	}

	private void ProcessPart(PackagePart part)
	{
		if (part.GetPath().StartsWith(WelriTec.BookmarkStart.b("㬂⭄", 5)))
		{
			part.SetPath(part.GetPath().Remove(0, 1));
		}
		string[] segments = part.GetPath().Split('/');
		DocxPart node = ResolvePath(segments, 0);
		// A part whose parent segment ends with the marker string becomes a child entry. A
		// single-segment path such as "a" always becomes a plain entry.
		if (segments.Length > 1 && segments[segments.Length - 2].EndsWith(WelriTec.BookmarkStart.b("㬂⭄", 5)))
		{
			node.AddChildEntry(part);
		}
		else
		{
			node.AddEntry(part);
		}
	}

	private void ProcessItem(FileSystemNode item)
	{
		string[] segments = item.GetPath().Split('/');
		DocxPart node = ResolvePath(segments, 0);
		// ResolvePath has already run at this point, so directory items are resolved but add
		// nothing.
		if (item.GetAttributes() == System.IO.FileAttributes.Directory)
		{
			return;
		}
		if (segments.Length > 1 && segments[segments.Length - 2].EndsWith(WelriTec.BookmarkStart.b("㬂⭄", 3)))
		{
			node.AddChildEntry(item);
		}
		else
		{
			node.AddEntry(item);
		}
	}

	internal List<PackagePart> GetEntries()
	{
		return base.FindParts(WelriTec.BookmarkStart.b("㬂⭄", 12));
	}

	internal EntryTree Clone()
	{
		EntryTree copy = new EntryTree();
		copy.SetName(partName);
		if (parts != null && parts.Count > 0)
		{
			foreach (string key in parts.Keys)
			{
				copy.GetParts().Add(key, parts[key].Clone());
			}
		}
		if (bookmarks != null && bookmarks.Count > 0)
		{
			foreach (string key in bookmarks.Keys)
			{
				copy.GetBookmarks().Add(key, bookmarks[key].Clone());
			}
		}
		if (children != null && children.Count > 0)
		{
			foreach (string key in children.Keys)
			{
				BookmarkItem item = children[key].Copy() as BookmarkItem;
				copy.GetChildren().Add(key, item);
			}
		}
		return copy;
	}
}
