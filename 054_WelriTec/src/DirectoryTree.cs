/*
 * Builds and queries a folder tree of package parts addressed by '/'-separated paths. IndexItems
 * and RegisterPages walk a package's archive entries or a list of parts and skip names that end in
 * a suffix produced by BookmarkStart.b. They file each remaining item into the folder Navigate
 * reaches for its path: as an entry when the parent segment ends in such a suffix, and otherwise
 * as a file or a source. FindFolder and FindPage resolve paths against that tree, and Clone copies
 * it.
 */
using System.Collections.Generic;
using System.IO;
using WelriTec;

internal class DirectoryTree : VirtualFolder
{
	internal VirtualFolder FindFolder(string path)
	{
		string[] array = path.Split('/');
		return Navigate(array, 0);
	}

	internal PackagePart FindPage(string path)
	{
		// If the separator is absent, num is -1, so the folder path becomes empty and the whole
		// path is taken as the file name.
		int num = path.LastIndexOf(BookmarkStart.b("\ue92b\uf589\u141b\u3017\u1d3b\uca1c\u1d76\u18f3\ua9ae\u0247\ueb37\ufc7d\u555c\ua5bd\u49b7\uc6cb\ua4c3\u593b\uf106", 12));
		string folderPath = path.Substring(0, num + 1);
		VirtualFolder folder = FindFolder(folderPath);
		// A missing folder and a missing file name both yield null instead of throwing.
		if (folder == null)
		{
			return null;
		}
		string text = path.Substring(num + 1, path.Length - (num + 1));
		if (!folder.Files().ContainsKey(text))
		{
			return null;
		}
		return folder.Files()[text];
	}

	internal void IndexItems(OpcPackage package)
	{
		int key = 10;
		int count = package.Count();
		for (int i = 0; i < count; i++)
		{
			if (!package.GetEntry(i).FileName().EndsWith(BookmarkStart.b("\ue92b\uf589\u141b\u3017\u1d3b\uca1c\u1d76\u18f3\ua9ae\u0247\ueb37\ufc7d\u555c\ua5bd\u49b7\uc6cb\ua4c3\u593b\uf106", key)))
			{
				RegisterEntry(package.GetEntry(i));
			}
		}
	}

	internal void RegisterPages(List<PackagePart> parts)
	{
		int key = 15;
		int count = parts.Count;
		for (int i = 0; i < count; i++)
		{
			PackagePart part = parts[i];
			if (!part.Name().EndsWith(BookmarkStart.b("\ue92b\uf589\u141b\u3017\u1d3b\uca1c\u1d76\u18f3\ua9ae\u0247\ueb37\ufc7d\u555c\ua5bd\u49b7\uc6cb\ua4c3\u593b\uf106", key)))
			{
				RegisterPage(part);
			}
		}
	}

	private void RegisterPage(PackagePart part)
	{
		int key = 10;
		if (part.Name().StartsWith(BookmarkStart.b("\ue92b\uf589\u141b\u3017\u1d3b\uca1c\u1d76\u18f3\ua9ae\u0247\ueb37\ufc7d\u555c\ua5bd\u49b7\uc6cb\ua4c3\u593b\uf106", key)))
		{
			// Exactly one leading character is removed before the name is split into segments.
			part.SetName(part.Name().Remove(0, 1));
		}
		string text = part.Name();
		string[] array = text.Split('/');
		VirtualFolder folder = Navigate(array, 0);
		// The array.Length > 1 test guards the parent-segment lookup for names without a '/'.
		if (array.Length > 1 && array[array.Length - 2].EndsWith(BookmarkStart.b("\ue92b\uf589\u141b\u3017\u1d3b\uca1c\u1d76\u18f3\ua9ae\u0247\ueb37\ufc7d\u555c\ua5bd\u49b7\uc6cb\ua4c3\u593b\uf106", key)))
		{
			folder.AddEntry(part);
			return;
		}
		folder.AddFile(part);
	}

	private void RegisterEntry(ArchiveEntry entry)
	{
		int key = 2;
		string text = entry.FileName();
		string[] array = text.Split('/');
		VirtualFolder folder = Navigate(array, 0);
		// Navigate runs before this test, so directory entries still reach it; the equality test
		// skips only entries whose attributes are exactly Directory.
		if (entry.Attributes() == FileAttributes.Directory)
		{
			return;
		}
		if (array.Length > 1 && array[array.Length - 2].EndsWith(BookmarkStart.b("\ue92b\uf589\u141b\u3017\u1d3b\uca1c\u1d76\u18f3\ua9ae\u0247\ueb37\ufc7d\u555c\ua5bd\u49b7\uc6cb\ua4c3\u593b\uf106", key)))
		{
			folder.AddEntry(entry);
			return;
		}
		folder.AddSource(entry);
	}

	internal List<PackagePart> GetAllPages()
	{
		int key = 5;
		return GetFiles(BookmarkStart.b("\ue92b\uf589\u141b\u3017\u1d3b\uca1c\u1d76\u18f3\ua9ae\u0247\ueb37\ufc7d\u555c\ua5bd\u49b7\uc6cb\ua4c3\u593b\uf106", key));
	}

	internal DirectoryTree Clone()
	{
		DirectoryTree tree = new DirectoryTree();
		tree.SetName(folderName);
		// Null or empty collections are skipped, so the clone's accessors are only called for
		// collections that have items.
		if (files != null && files.Count > 0)
		{
			foreach (string key in files.Keys)
			{
				tree.Files().Add(key, files[key].Clone());
			}
		}
		if (entries != null && entries.Count > 0)
		{
			foreach (string item in entries.Keys)
			{
				// The as cast yields null for a clone that is not a PackagePart2, and that null is
				// then stored under the key.
				tree.Entries().Add(item, entries[item].Clone() as PackagePart2);
			}
		}
		if (folders != null && folders.Count > 0)
		{
			foreach (string key2 in folders.Keys)
			{
				tree.Folders().Add(key2, folders[key2].Clone());
			}
		}
		return tree;
	}
}
