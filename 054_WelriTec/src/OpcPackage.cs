/*
 * Builds and queries a tree of part containers keyed by slash-separated paths. Archive entries
 * (VisitItems) and document parts (VisitEntries) are split on '/' and resolved into a folder
 * through the base ResolvePath. Each one is then stored in that folder as a file, or as a link
 * when its parent segment carries a marker suffix. GetEntry reverses this by splitting a path into
 * a folder path and a file name. Clone copies files, links and sub-folders into a new package.
 */
using System.Collections.Generic;
using System.IO;

internal partial class OpcPackage : PartContainer
{
	internal PartContainer GetFolder2(string path)
	{
		string[] parts = path.Split(new char[]
		{
			'/'
		});
		return base.ResolvePath(parts, 0);
	}

	internal DocumentPart GetEntry(string path)
	{
		// Parts are kept without the leading '/' of a part name (AddPart strips it).
		if (path.StartsWith("/"))
		{
			path = path.Substring(1);
		}
		// Example: "word/document.xml" gives num 4, folder path "word/" and file name
		// "document.xml"; with no '/', num is -1, the folder path is "" and the whole path is the
		// file name.
		int num = path.LastIndexOf("/");
		string text = path.Substring(0, num + 1);
		PartContainer folder = this.GetFolder2(text);
		if (folder == null)
		{
			return null;
		}
		string fileName = path.Substring(num + 1, path.Length - (num + 1));
		// A missing folder or a missing file name both yield null rather than an exception.
		if (!folder.EnsureFiles().ContainsKey(fileName))
		{
			return null;
		}
		return folder.EnsureFiles()[fileName];
	}

	internal void VisitItems(OpcPackage2 package)
	{
		int count = package.GetCount();
		for (int i = 0; i < count; i++)
		{
			// Names ending in '/' never reach AddEntry from here.
			if (!package.GetItem(i).GetName().EndsWith("/"))
			{
				this.AddEntry(package.GetItem(i));
			}
		}
	}

	internal void VisitEntries(List<DocumentPart> parts)
	{
		int count = parts.Count;
		for (int i = 0; i < count; i++)
		{
			DocumentPart part = parts[i];
			if (!part.GetPath().EndsWith("/"))
			{
				this.AddPart(part);
			}
		}
	}

	private void AddPart(DocumentPart part)
	{
		if (part.GetPath().StartsWith("/"))
		{
			// The path is rewritten on the part itself, so later GetPath calls match the stripped
			// keys that GetEntry looks up.
			part.SetPath(part.GetPath().Remove(0, 1));
		}
		string text = part.GetPath();
		string[] parts = text.Split(new char[]
		{
			'/'
		});
		PartContainer folder = this.ResolvePath(parts, 0);
		// Example: "a/b.nsf/c" has parts[1] "b.nsf", so the part becomes a link in that folder
		// instead of a file.
		if (parts.Length > 1 && parts[parts.Length - 2].EndsWith(".nsf"))
		{
			folder.AddLinkForFile(part);
			return;
		}
		folder.AddFile(part);
	}

	private void AddEntry(ArchiveEntry entry)
	{
		string text = entry.GetName();
		string[] parts = text.Split(new char[]
		{
			'/'
		});
		PartContainer folder = this.ResolvePath(parts, 0);
		// ResolvePath has already run by this point, even for directory entries, which then add
		// nothing.
		if (entry.GetAttributes() == FileAttributes.Directory)
		{
			return;
		}
		if (parts.Length > 1 && parts[parts.Length - 2].EndsWith("Tab_imgs"))
		{
			folder.AddLink(entry);
			return;
		}
		folder.AddFileFromResource(entry);
	}

	internal List<DocumentPart> GetEntries()
	{
		return base.FindFiles("Object.Winnt");
	}

	internal new OpcPackage Clone()
	{
		OpcPackage copy = new OpcPackage();
		copy.SetName(this.name);
		if (this.files != null && this.files.Count > 0)
		{
			foreach (string key in this.files.Keys)
			{
				copy.EnsureFiles().Add(key, this.files[key].Clone());
			}
		}
		if (this.links != null && this.links.Count > 0)
		{
			foreach (string key in this.links.Keys)
			{
				// The cast uses as, so a link whose clone is not a ContentPart is stored as null.
				copy.EnsureLinks().Add(key, this.links[key].CloneObject() as ContentPart);
			}
		}
		if (this.folders != null && this.folders.Count > 0)
		{
			foreach (string key in this.folders.Keys)
			{
				copy.EnsureFolders().Add(key, this.folders[key].Clone());
			}
		}
		return copy;
	}
}
