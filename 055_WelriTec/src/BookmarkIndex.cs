/*
 * Builds and queries a tree of package parts keyed by slash-separated paths. Walk goes through the
 * ZipContainer entries, skips names with one suffix, and files each remaining entry under the node
 * FindNode returns for its path segments, as either a part or a related entry. ResolveNode and
 * FindBookmark look nodes and parts up by path, and Clone copies the tree.
 */
using System;
using System.Collections.Generic;

internal class BookmarkIndex : PartTreeNode
{
	internal PartTreeNode ResolveNode(string path)
	{
		string[] segments = path.Split('/');
		return this.FindNode(segments, 0);
	}
	/// <summary>
	/// Splits the path at its last '/', so "a/b/c" gives folder "a/b/" and name "c", while a path
	/// with no '/' gives folder "" and the whole path as the name; returns null when the folder or
	/// the name is not found.
	/// </summary>
	internal PartEntry FindBookmark(string path)
	{
		int separator = path.LastIndexOf('/');
		string folderPath = path.Substring(0, separator + 1);
		PartTreeNode folder = this.ResolveNode(folderPath);
		if(folder != null)
		{
			string name = path.Substring(separator + 1, path.Length - (separator + 1));
			if(folder.Parts().ContainsKey(name))
			{
				return folder.Parts()[name];
			}
		}
		return null;
	}
	internal void Walk(ZipContainer archive)
	{
		int i = 0;
		int count = archive.Count();
		while (i < count)
		{
			if (!archive.GetEntry(i).Name().EndsWith(BookmarkStart.b("", 8)))
			{
				_hashRelationships(archive.GetEntry(i));
			}
			i++;
		}
	}
	private void _hashRelationships(ZipItem entry)
	{
		string[] segments = entry.Name().Split(new char[]{'/'});
		var node = this.FindNode(segments, 0);
		// Entries whose kind string contains the marker are not filed; the rest become related
		// entries when the parent segment ends with the marker.
		if (!entry.Kind().ToString().Contains(BookmarkStart.b("", 9)))
		{
			if (segments.Length > 1 && segments[segments.Length - 2].EndsWith(BookmarkStart.b("", 9)))
				node.AddRelatedEntry(entry);
			else
			{
				node.AddEntry(entry);
			}
		}
	}
	/// <summary>
	/// Copies the name, then adds a Clone of every part, link and child to the new node.
	/// </summary>
	internal BookmarkIndex Clone()
	{
		BookmarkIndex copy = new BookmarkIndex();
		copy.SetName(this.nodeName);

		if(this.parts != null)
		{
			if (parts.Count > 0)
			{
				Dictionary<string, PartEntry>.KeyCollection.Enumerator keys = this.parts.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					string key = keys.Current;
					copy.Parts().Add(key, this.parts[key].Clone());
				}
			}
		}
		if(this.links != null)
		{
			if (links.Count > 0)
			{
				Dictionary<string, LinkEntry>.KeyCollection.Enumerator keys = this.links.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					string key = keys.Current;
					copy.Links().Add(key, this.links[key].Clone() as LinkEntry);
				}
			}
		}
		if(this.children != null)
		{
			if (children.Count > 0)
			{
				Dictionary<string, PartTreeNode>.KeyCollection.Enumerator keys = children.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					string key = keys.Current;
					copy.Children().Add(key, this.children[key].Clone());
				}
			}
		}
		return copy;
	}
	public BookmarkIndex()
	{
	}
}
