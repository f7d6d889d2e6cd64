/*
 * Builds a folder tree from flat entry lists and looks files up in it. Visit and ProcessEntries
 * skip entries whose path ends with a looked-up suffix and pass the rest to InsertEntry or
 * InsertFile. These split the path on '/', get a node from ResolveDirectory, and add the item as a
 * link when its parent segment ends with a looked-up suffix, otherwise as a file or entry.
 */
using System;
using System.Collections.Generic;

#region Using Directives



#endregion Using Directives

internal class FolderNode : DirectoryNode
{
    internal DirectoryNode GetFolder(string path)
    {
        string[] names = path.Split('/');

        return ResolveDirectory(names, 0);
    }

    internal FileEntry FindEntry(string path)
    {
        // When the looked-up string is absent, LastIndexOf gives -1, so the folder part is empty
        // and the whole path becomes the key.
        var t2 = path.LastIndexOf(WelriTec.BookmarkStart.b("", 5));
        var r = path.Substring(0, t2 + 1);
        var t = GetFolder(r);
        if (t == null)
        {
            return null;
        }

        var key = path.Substring((t2 + 1), path.Length - (t2 + 1));

        if (t.Files.ContainsKey(key))
        {
            return t.Files[key];
        }

        return null;
    }

    internal void Visit(EntryList entries)
    {
        for (var i = 0; i < entries.Count; i++)
        {
            if (!entries.GetEntry(i).FullPath.EndsWith(WelriTec.BookmarkStart.b("", 0)))
                InsertEntry(entries.GetEntry(i));
        }
    }

    internal void ProcessEntries(List<FileEntry> files)
    {
        foreach (FileEntry i in files)
        {
            if (!i.FullPath.EndsWith(WelriTec.BookmarkStart.b("", 2)))
                InsertFile(i);
        }
    }

    private void InsertFile(FileEntry file)
    {
        if (file.FullPath.StartsWith(WelriTec.BookmarkStart.b("", 10)))
        {
            // Removes only the first character, and it changes the caller's FileEntry itself
            // before the path is split.
            file.FullPath = file.FullPath.Remove(0, 1);
        }

        var t = file.FullPath.Split('/');

        var ss = ResolveDirectory(t, 0);

        // The t.Length > 1 test guards the parent-segment index t.Length - 2, so a single-segment
        // path never becomes a link.
        if (t.Length > 1 && t[t.Length - 2].EndsWith(WelriTec.BookmarkStart.b("", 10)))
        {
            ss.AddLink(file);
            return;
        }

        ss.AddFile(file);
    }

    private void InsertEntry(FileSystemEntry entry)
    {
        var t = entry.FullPath.Split('/');

        var ss = ResolveDirectory(t, 0);

        // The check comes after ResolveDirectory, so a directory still passes through it but is
        // not stored; the test is exact equality, so attributes combined with other flags do not
        // match.
        if (entry.Attributes == System.IO.FileAttributes.Directory)
        {
            return;
        }

        if (t.Length > 1 && t[t.Length - 2].EndsWith(WelriTec.BookmarkStart.b("", 9)))
        {
            ss.AddLink(entry);
            return;
        }

        ss.AddEntry(entry);
    }

    internal List<FileEntry> GetEntries()
    {
        return base.FindFiles(WelriTec.BookmarkStart.b("", 15));
    }

    internal FolderNode Clone()
    {
        // Each child goes into the copy through its own Clone, and null tables are skipped.
        var sub = new FolderNode();
        sub.Name = NodeName;

        if (FileTable != null)
            foreach (string i in FileTable.Keys)
                sub.Files.Add(i, FileTable[i].Clone());

        if (DirectoryTable != null)
            foreach (string i in DirectoryTable.Keys)
                sub.Subdirectories.Add(i, DirectoryTable[i].Clone());

        if (LinkTable != null)
            foreach (string i in LinkTable.Keys)
                sub.Links.Add(i, LinkTable[i].Clone() as LeafNode);

        return sub;
    }
}
