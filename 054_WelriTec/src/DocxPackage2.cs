/*
 * Builds and queries a folder tree of package streams on top of OpcPackage. Incoming streams are
 * filtered by name or kind, placed through GetFolder by their '/'-separated path, and stored with
 * AddEntry or AddFile depending on their parent segment. FindFolder and FindEntry resolve paths
 * against that same tree. CopyFolder produces a new package whose files, folders and named streams
 * are clones of this one's.
 */
using System;
using System.Collections.Generic;

internal class DocxPackage2 : OpcPackage
{
    internal OpcPackage FindFolder(string path)
    {
        string[] parts = path.Split('/');
        return this.GetFolder(parts, 0);
    }

    internal StreamBuffer FindEntry(string path)
    {
        // The folder key keeps the trailing '/', so for "word/document.xml" the key is "word/" and
        // the name is "document.xml". With no '/', the index is -1, the key is empty and the whole
        // path is the name.
        int index = path.LastIndexOf('/');
        string key = path.Substring(0, index + 1);
        OpcPackage folder = this.FindFolder(key);
        if (folder != null)
        {
            key = path.Substring(index + 1, path.Length - (index + 1));
            // A missing folder or an unknown name both yield null rather than throwing.
            if (folder.GetFiles().ContainsKey(key))
            {
                return folder.GetFiles()[key];
            }
        }
        return null;
    }

    internal void LoadEntries(PackageContext context)
    {
        int index = 0;
        int count = context.GetCount();
        while (index < count)
        {
            // Items whose name ends with the string ClipboardData.b returns for 15 are skipped.
            // Every other item goes through the StreamHelpers overload of AddItem.
            if (!context.GetItem(index).GetName().EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 15)))
            {
                this.AddItem(context.GetItem(index));
            }
            index += 1;
        }
    }

    internal void ProcessEntries(List<StreamBuffer> entries)
    {
        int index = 0;
        int count = entries.Count;
        while (index < count)
        {
            StreamBuffer entry = entries[index];
            // Same filtering as LoadEntries, but it uses the string for 19 and the StreamBuffer
            // overload of AddItem.
            if (!entry.Name.EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 19)))
            {
                this.AddItem(entry);
            }
            index++;
        }
    }

    private void AddItem(StreamBuffer entry)
    {
        // A name starting with this string loses exactly one leading character, and the shortened
        // Name stays on the entry.
        if (entry.Name.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 13)))
        {
            entry.Name = entry.Name.Remove(0, 1);
        }
        string[] parts = entry.Name.Split('/');
        OpcPackage folder = this.GetFolder(parts, 0);
        // When the segment just before the last one ends with the same string, the stream goes to
        // AddEntry. Otherwise, including single-segment names, it goes to AddFile.
        if (parts.Length > 1 && parts[parts.Length - 2].EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 13)))
        {
            folder.AddEntry(entry);
            return;
        }
        folder.AddFile(entry);
    }

    private void AddItem(StreamHelpers stream)
    {
        // Streams whose kind, as text, contains this string are ignored entirely. The rest follow
        // the same AddEntry/AddFile rule as the StreamBuffer overload, with no leading character
        // stripped.
        if (!stream.GetKind().ToString().Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 7)))
        {
            string[] parts = stream.GetName().Split('/');
            OpcPackage folder = this.GetFolder(parts, 0);
            if (parts.Length > 1 && parts[parts.Length - 2].EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 7)))
            {
                folder.AddEntry(stream);
                return;
            }
            folder.AddFile(stream);
        }
    }

    internal List<StreamBuffer> GetEntries()
    {
        return this.GetFiles(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
    }

    /// <summary>
    /// Each dictionary is copied only when it is non-null, and every value is cloned into the new
    /// package rather than shared by reference.
    /// </summary>
    internal DocxPackage2 CopyFolder()
    {
        DocxPackage2 result = new DocxPackage2();
        result.SetName(this.folderName);
        if (this.files != null)
        {
            foreach (string current in this.files.Keys)
            {
                result.GetFiles().Add(current, this.files[current].Clone());
            }
        }
        if (this.folders != null)
        {
            foreach (string current2 in this.folders.Keys)
            {
                result.GetFolders().Add(current2, this.folders[current2].Clone());
            }
        }
        if (this.namedStreams != null)
        {
            foreach (string current3 in this.namedStreams.Keys)
            {
                // The as cast stores null for a key whose Duplicate result is not a
                // NamedStreamBuffer.
                result.GetNamedStreams().Add(current3, this.namedStreams[current3].Duplicate() as NamedStreamBuffer);
            }
        }
        return result;
    }
}
