/*
 * Holds a tree of named folders, each keeping files (PackagePart), entries (PackagePart2) and
 * child folders in lazily created, case-insensitive dictionaries. Items are keyed by their last
 * path segment, Navigate walks a split path down the subfolders, and FlattenEntries and GetFiles
 * recurse the tree to gather its contents into one dictionary or one list. GetFiles also rewrites
 * the names of the items it returns, building each file's name from the accumulated folder names.
 * Dispose and Clone both recurse through files, entries and then subfolders.
 */
using System;
using System.Collections.Generic;

internal class VirtualFolder : IDisposable
{
	protected System.String folderName;
	
	protected Dictionary<System.String, PackagePart> files;
	
	protected Dictionary<System.String, VirtualFolder> folders;
	
	protected Dictionary<System.String, PackagePart2> entries;
	
	/// <summary>
	/// Creates the dictionary on first use with an ordinal case-insensitive comparer, so "A.xml"
	/// and "a.xml" are the same key; Folders and Entries follow the same pattern. After Dispose the
	/// field is null again, and the next call returns a fresh empty dictionary.
	/// </summary>
	internal Dictionary<System.String, PackagePart> Files()
	{
		if (files == null)
			files = new Dictionary<System.String, PackagePart>(
           System.StringComparer.OrdinalIgnoreCase);
		
		return files;
	}
	
	internal Dictionary<System.String, VirtualFolder> Folders()
	{
		if (folders == null)
			folders = new Dictionary<System.String, VirtualFolder>(
           System.StringComparer.OrdinalIgnoreCase);
		
		return folders;
	}
	
	internal Dictionary<System.String, PackagePart2> Entries()
	{
		if (entries == null)
			 entries = new Dictionary<System.String, PackagePart2>(
           System.StringComparer.OrdinalIgnoreCase);
		
		return entries;
	}
	
	internal System.String Name()
	{
		return folderName;
	}
	
	internal void SetName(System.String A_0)
	{
		folderName = A_0;
	}
	
	/// <summary>
	/// Disposes every non-null file, then every entry, then each subfolder recursively, and nulls
	/// each dictionary, so a second call finds nothing left to dispose.
	/// </summary>
	public void Dispose()
	{
		if (files != null)
		{
			foreach (KeyValuePair<System.String, PackagePart> kvp in files)
			{
				if (kvp.Value != null)
					kvp.Value.Dispose();
			}
			
			files.Clear();
			files = null;
		}
		
		if (entries != null)
		{
			foreach (KeyValuePair<System.String, PackagePart2> kvp in entries)
			{
				if (kvp.Value != null)
					kvp.Value.Dispose();
			}
			
			entries.Clear();
			entries = null;
		}
		
		if (folders != null)
		{
			foreach (KeyValuePair<System.String, VirtualFolder> kvp in folders)
			{
				if (kvp.Value != null)
					kvp.Value.Dispose();
			}
			
			folders.Clear();
			folders = null;
		}
	}
	
	internal void AddSource(ArchiveEntry A_0)
	{
		// The part is named with the last segment of the source path, which AddFile then uses as
		// its key.
		PackagePart bookmarkStart = new PackagePart(A_0.ᜐ());
		bookmarkStart.ᜂ(GetLastSegment(A_0.ᜇ()));
		AddFile(bookmarkStart);
	}
	
	internal void AddFile(PackagePart A_0)
	{
		System.String name = A_0.ᜂ();
		System.String[] nameParts = name.Split('/');
		// Only the text after the last '/' becomes the key, and a name without '/' is used whole.
		// Add throws ArgumentException if a key that differs only in case is already present.
		System.String uniqueName = nameParts[nameParts.Length - 1];
		Files().Add(uniqueName, A_0);
	}
	
	internal void AddFolder(VirtualFolder A_0)
	{
		// Keyed by the folder's own name: a null name makes Add throw ArgumentNullException, and a
		// duplicate name throws ArgumentException.
		Folders().Add(A_0.Name(), A_0);
	}
	
	/// <summary>
	/// Returns the folder for every path segment except the last, starting at index A_1. For parts
	/// ["a","b","x"] from index 0, it looks up "a" with the string from BookmarkStart.b appended,
	/// recurses because 0 &lt; 1, looks up "b" the same way, and returns that folder because 1 &lt;
	/// 1 is false.
	/// </summary>
	internal VirtualFolder Navigate(System.String[] A_0, System.Int32 A_1)
	{
		System.String id = null;
		VirtualFolder newRoot = null;
		// A one-element path has no folder part, so it belongs to this folder.
		if (A_0.Length == 1)
			return this;
		id = A_0[A_1] + WelriTec.BookmarkStart.b("", 8);
		newRoot = null;
		if (Folders().ContainsKey(id))
			newRoot = Folders()[id];
		if (newRoot == null)
		{
			if (id.EndsWith(WelriTec.BookmarkStart.b("", 8)))
				return this;
			newRoot = new VirtualFolder();
			newRoot.SetName(id);
			AddFolder(newRoot);
		}
		if (A_1 < A_0.Length - 2)
			return newRoot.Navigate(A_0, ++A_1);
		return newRoot;
	}
	
	internal void AddEntry(ArchiveEntry A_0)
	{
		PackagePart2 rev = new PackagePart2(A_0);
		// This overload keys by ᜇ() and the next by ᜂ(). Both write to the same case-insensitive
		// dictionary, so a clashing key from either one throws.
		Entries().Add(A_0.ᜇ(), rev);
	}
	
	internal void AddEntry(PackagePart A_0)
	{
		PackagePart2 rev = new PackagePart2(A_0);
		Entries().Add(A_0.ᜂ(), rev);
	}
	
	private System.String GetLastSegment(System.String A_0)
	{
		// LastIndexOf gives -1 when there is no '/', so idx becomes 0 and the whole string is
		// returned. For "a/b/c.xml", idx is 4 and len is 5, so the result is "c.xml".
		System.Int32 idx = A_0.LastIndexOf('/') + 1;
		System.Int32 len = A_0.Length - idx;
		return A_0.Substring(idx, len);
	}
	
	/// <summary>
	/// The lookup is case-insensitive through the Files comparer. A missing name gives null instead
	/// of an exception, and the call creates the dictionary if it is absent.
	/// </summary>
	internal PackagePart GetFile(System.String name)
	{
		if (Files().ContainsKey(name))
			return Files()[name];
		return null;
	}
	
	internal PackagePart2 GetEntry(System.String name)
	{
		if (Entries().ContainsKey(name))
			return Entries()[name];
		return null;
	}
	
	internal VirtualFolder GetFolder(System.String name)
	{
		if (Folders().ContainsKey(name))
			return Folders()[name];
		return null;
	}
	
	internal Dictionary<System.String, PackagePart2> FlattenEntries()
	{
		return CollectEntries(this);
	}
	
	/// <summary>
	/// Copies this level's entries, then merges each subfolder's flattened entries. The result uses
	/// the default case-sensitive comparer, and Add throws ArgumentException when two folders hold
	/// the same key.
	/// </summary>
	internal Dictionary<System.String, PackagePart2> CollectEntries(VirtualFolder A_0)
	{
		var dict = new Dictionary<System.String, PackagePart2>();
		VirtualFolder root = A_0;
		foreach (var kp in root.Entries())
		{
			dict.Add(kp.Key, kp.Value);
		}
		foreach (var pair in root.Folders())
		{
			foreach (var nestedPair in pair.Value.FlattenEntries())
			{
				dict.Add(nestedPair.Key, nestedPair.Value);
			}
		}
		return dict;
	}
	
	/// <summary>
	/// Returns this folder's entries first, then its files, then every descendant's results, with
	/// A_0 as the prefix built from ancestor folder names. Names are set in place on the stored
	/// objects, so a second call prepends the string again to entries that were already prefixed.
	/// </summary>
	internal virtual List<PackagePart> GetFiles(System.String A_0)
	{
		const System.Int32 Length = 15;
		var result = new List<PackagePart>();
		if (entries != null && entries.Count > 0)
		{
			foreach (var nestedPair in entries)
			{
				var rev = nestedPair.Value;
				rev.ᜂ(WelriTec.BookmarkStart.b("", Length) + rev.ᜂ());
				rev.ᜀ(WelriTec.BookmarkStart.b("", Length));
				result.Add((PackagePart)rev);
			}
		}
		// Files are emitted only when this folder has a name, so an unnamed folder contributes
		// none of its own. Each file is renamed to prefix + folder name + lowercased key.
		if (!string.IsNullOrEmpty(folderName) && files != null && files.Count > 0)
		{
			System.String parentName = A_0 + folderName;
			foreach (var nestedPair in files)
			{
				System.String key = nestedPair.Key.ToLower();
				var part = nestedPair.Value;
				part.ᜂ(parentName + key);
				// The first matching test in this chain decides the value passed to ᜀ. All tests
				// run on the lowercased key, and the final else covers any key that no test
				// matched.
				if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.StartsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.EndsWith(WelriTec.BookmarkStart.b("", Length))
					|| key.EndsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.EndsWith(WelriTec.BookmarkStart.b("", Length))
					|| key.EndsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.EndsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else if (key.EndsWith(WelriTec.BookmarkStart.b("", Length)))
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				else
					part.ᜀ(WelriTec.BookmarkStart.b("", Length));
				result.Add(part);
			}
		}
		if (folders != null && folders.Count > 0)
		{
			foreach (var nestedPair in folders)
			{
				var value = nestedPair.Value;
				System.String key = null;
				// An unnamed folder adds nothing to the prefix, so its children receive the same
				// A_0 it received.
				if (!string.IsNullOrEmpty(folderName))
					key = A_0 + folderName;
				else
					key = A_0;
				result.AddRange(value.GetFiles(key));
			}
		}
		return result;
	}
	
	/// <summary>
	/// Builds a deep copy. The name is copied; files and entries are copied through ᜀ() with an as
	/// cast, which stores null when the result is of another type; subfolders are cloned
	/// recursively. Null or empty dictionaries are left unset on the copy and get created lazily.
	/// </summary>
	internal VirtualFolder Clone()
	{
		VirtualFolder result = new VirtualFolder();
		result.SetName(folderName);
		if (files != null)
		{
			if (files.Count > 0)
			{
				foreach (System.String key in files.Keys)
					result.Files().Add(key, files[key].ᜀ() as PackagePart);
			}
		}
		if (entries != null)
		{
			if (entries.Count > 0)
			{
				foreach (System.String key in entries.Keys)
					result.Entries().Add(key, entries[key].ᜀ() as PackagePart2);
			}
		}
		if (folders != null)
		{
			if (folders.Count > 0)
			{
				foreach (System.String key in folders.Keys)
					result.Folders().Add(key, folders[key].Clone());
			}
		}
		return result;
	}
}
