/*
 * Builds and queries a folder hierarchy of named nodes from '/'-separated paths, filled either
 * from archive entries or from content parts. AddChildren and AddItems filter their inputs, then
 * AddZipEntry and AddPart split each name into segments, resolve the folder through
 * GetOrCreateFolder and file the item as a link or a plain file. FindItem splits a path at its
 * last separator, resolves the folder part with FindNode and looks up the remainder in that
 * folder's file map. CopyTree2 produces a copy of the root whose files, links and subfolders are
 * each cloned.
 */
using WelriTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

internal class FolderTree : FolderNode
{
    internal  FolderNode FindNode(string A_0)
    {
        // Every '/'-separated segment is passed, starting at index 0, so the lookup walks from
        // this root.
        string[] _arrayPath = A_0.Split('/');
        return GetOrCreateFolder(_arrayPath, 0);
    }

    internal  ContentPart FindItem(string A_0)
    {
        // If the separator is absent, the index is -1: subpath becomes the empty string and
        // childName the whole input, so the item is looked up by its full name under whatever
        // FindNode returns for an empty path.
        int indexOfLastSlash = A_0.LastIndexOf(BookmarkStart.b("⁅葅⌇꼉옋괍㖏㮑릓뺕❗", 13));
        string subpath = A_0.Substring(0, indexOfLastSlash + 1);
        FolderNode store = FindNode(subpath);
        string childName = A_0.Substring(indexOfLastSlash + 1, A_0.Length - (indexOfLastSlash + 1));
        // A null folder or a missing key both give null instead of throwing.
        if (store != null && store.Files().ContainsKey(childName))
            return store.Files()[childName];
        return null;
    }

    internal void AddChildren(ArchiveFile A_0)
    {
        for (int i = 0; i < A_0.Count(); i++)
        {
            // Entries whose file name ends with this suffix are left out of the tree.
            if (A_0.GetEntry(i).FileName().EndsWith(BookmarkStart.b("⁌街ⅎ", 7)))
                continue;

            AddZipEntry(A_0.GetEntry(i));
        }
    }

    internal void AddItems(List<ContentPart> A_0)
    {
        for (int i = 0; i < A_0.Count; i++)
        {
            ContentPart datastore = A_0[i];
            // Parts whose names end with this value are skipped, so AddPart only sees names that
            // do not end with it.
            if (datastore.PartName().EndsWith(BookmarkStart.b("⸭稯맱됳", 19)))
                continue;

            AddPart(datastore);
        }
    }

    private void AddPart(ContentPart A_0)
    {
        string[] containers = null;
        FolderNode currentContainer = null;

        // A leading value of this kind is removed, one character, before splitting, and the part's
        // own name is changed in place.
        if (A_0.PartName().StartsWith(BookmarkStart.b("⸭稯맱됳", 19)))
            A_0.SetPartName(A_0.PartName().Remove(0, 1));

        containers = A_0.PartName().Split('/');
        currentContainer = GetOrCreateFolder(containers, 0);

        // When the segment just before the file name ends with the marker, the part is stored as a
        // link rather than as a file.
        if (containers.Length > 1 && (containers[containers.Length - 2].EndsWith(BookmarkStart.b("⸭稯맱됳", 19))))
            currentContainer.AddFileLink(A_0);
        else
            currentContainer.AddFile(A_0);
    }

    private void AddZipEntry(ZipEntry A_0)
    {
        string[] containers = null;
        FolderNode currentContainer = null;

        containers = A_0.FileName().Split('/');
        currentContainer = GetOrCreateFolder(containers, 0);

        // Directory entries stop here, after their folder path has been resolved, so they add no
        // file or link.
        if (A_0.FileAttributes() == FileAttributes.Directory)
            return;

        if (containers.Length > 1 && (containers[containers.Length - 2].EndsWith(BookmarkStart.b("⸭稯맱됳", 5))))
            currentContainer.AddLink(A_0);
        else
            currentContainer.AddSource(A_0);
    }

    internal List<ContentPart> ListChildItems()
    {
        return base.CollectFiles(BookmarkStart.b("촯", 4));
    }

    internal FolderTree CopyTree2()
	{
		FolderTree storeClone = new FolderTree();
		storeClone.SetName(Name);

		// Null and empty maps are skipped; each file is cloned, so the copy does not share file
		// objects with this tree.
		if (FileMap != null)
		{
			if (FileMap.Count > 0)
			{
				foreach (string container in FileMap.Keys)
					storeClone.Files().Add(container, FileMap[container].Clone());
			}
		}

		if (LinkMap != null)
		{
			if (LinkMap.Count > 0)
			{
				foreach (string data in LinkMap.Keys)
					storeClone.Links().Add(data, LinkMap[data].CloneObject() as EntryLink);
			}
		}

		if (FolderMap != null)
		{
			if (FolderMap.Count > 0)
			{
				foreach (string container in FolderMap.Keys)
					storeClone.Folders().Add(container, FolderMap[container].CopyTree());
			}
		}

		return storeClone;
	}
}
