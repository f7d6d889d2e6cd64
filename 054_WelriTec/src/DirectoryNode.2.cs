/*
 * Builds a folder tree from flat slash-separated names, taken either from zip archive entries or
 * from a list of stream holders, and looks entries up again by path. Each item is placed in the
 * folder resolved from its split name. When the item's last folder segment ends in "t", the item
 * is stored as a link instead of a plain file. Clone copies the node's name and its file, folder
 * and link tables into a new node.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class DirectoryNode : VirtualFolder
{
    internal VirtualFolder ResolvePath(string path)
    {
        // Splits on '/' and resolves from the first segment, so "a/b/" gives the segments "a", "b"
        // and "".
        return ResolvePath(path.Split('/'), 0);
    }

    internal StreamHolder FindEntry(string path)
    {
        // For "a/b/c.txt" the name is "c.txt" and the folder part is "a/b/"; with no slash
        // LastIndexOf gives -1, so the whole path becomes the name and the folder part is empty.
        var PartOfName = path.Substring(path.LastIndexOf(@"/") + 1,
            path.Length - (path.LastIndexOf(@"/") + 1));

        var PartOfPath = path.Substring(0, path.LastIndexOf(@"/") + 1);

        var trwrite = ResolvePath(PartOfPath);


        // Returns null both when the folder does not resolve and when it lacks the name.
        if (
            trwrite != null && trwrite.Files().ContainsKey(PartOfName))

            return trwrite.Files()[PartOfName];

        return null;
    }

    internal void WalkEntries(ZipArchive archive)
    {

        for (int i = 0; i < archive.Count(); i++)
        {

            // Names ending in "/" are directory entries and get no file.
            if (!archive.tib(i).FileName().EndsWith("/"))
                PlaceArchiveEntry(archive.tib(i));
        }
    }


    internal void ProcessEntries(List<StreamHolder> entries)
    {

        for (int i = 0; i < entries.Count; i++)
        {
            var desc = entries[i];

            if (!desc.Label().EndsWith("/"))
                PlaceFile(desc);
        }
    }



    private void PlaceFile(StreamHolder file)
    {
        // ignore first letter (/)
        if (file.Label().StartsWith("/"))
            file.Label(file.Label().Remove(0, 1));

        var ss = file.Label().Split('/');

        var res = ResolvePath(ss, 0);

        // A single-segment name has no parent segment, so it always goes to AddFile.
        if (ss.Length > 1 && ss[ss.Length - 2].EndsWith("t"))
        {
            res.AddFileLink(file);
            return;
        }


        res.AddFile(file);
    }



    private void PlaceArchiveEntry(ZipEntry entry)
    {
        var ss = entry.FileName().Split('/');

        var res = ResolvePath(ss, 0);

        // The path is resolved before this check, so a directory entry still has its folders
        // resolved.
        if (entry.Attributes() == FileAttributes.Directory)
            return;

        if (ss.Length > 1 && ss[ss.Length - 2].EndsWith("t"))
        {
            res.AddLink(entry);
            return;
        }
        res.AddArchiveEntry(entry);
    }




    internal List<StreamHolder> GetChildren()
    {
        return base.__n4e07408562bedb8b60ce05c1("t");
    }

    internal DirectoryNode Clone()
    {
        DirectoryNode returnValue = new DirectoryNode();


        returnValue.Name(NodeName);


        if (FileTable != null)
            if (FileTable.Count > 0)
                foreach (var index in FileTable.Keys)
                    returnValue.Files().Add(index, FileTable[index].Clone());


        if (FolderTable != null)
            if (FolderTable.Count > 0)
                foreach (var index in FolderTable.Keys)
                    returnValue.Folders().Add(index, FolderTable[index].Duplicate());

        if (LinkTable != null)
            if (LinkTable.Count > 0)
                foreach (var index in LinkTable.Keys)
                    returnValue.Links().Add(index, LinkTable[index].Duplicate() as LabeledStream);


        return returnValue;


    }

}
