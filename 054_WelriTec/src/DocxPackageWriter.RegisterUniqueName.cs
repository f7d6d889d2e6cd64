/*
 * Writes package parts into archive and reads attribute maps. WriteNode walks a FolderTree
 * recursively and adds each file and link stream as an archive entry, recording names in StyleIds
 * and the close-tag list along the way. The three Write*Part methods each build one XML part in
 * its own MemoryStream and add it as an entry. They share the writer and tagNames fields, so calls
 * to them must not interleave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Adds name to NumberIds only if every check passes; any failing check returns with nothing
    /// changed, and a null value reaching the last check throws.
    /// </summary>
    private void RegisterUniqueName(string name, string value)
    {
        string key = name;
        if (key == null)
            return;
        if (key != WelriTec.BookmarkStart.b("", 0x0))
            return;
        if (NumberIds.ContainsKey(WelriTec.BookmarkStart.b("", 0x0)))
            return;
        if (!value.Contains(WelriTec.BookmarkStart.b("", 0x0)))
            return;
        NumberIds.Add(name, WelriTec.BookmarkStart.b("", 0x0));
    }

    /// <summary>
    /// If the content element's local name doesn't match, its inner XML is consumed and nothing is
    /// added. Otherwise nodes are read until one matches the end name.
    /// </summary>
    private void ReadAttributeMap(XmlReader reader, Dictionary<string, DictionaryEntry> map)
    {
        reader.MoveToContent();
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 0xF))
        {
            reader.ReadInnerXml();
            return;
        }
        do
        {
            // Read runs before the loop test, so the opening element itself is never searched for
            // attributes.
            reader.Read();
            string key = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0xF));
            string first = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0xF));
            string second = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0xF));
            if (key != null && first != null && second != null)
            {
                // The second attribute becomes the entry's key and the first its value; map.Add
                // throws on a repeated key.
                DictionaryEntry entry = new DictionaryEntry(second, first);
                map.Add(key, entry);
            }
        }
        while (reader.LocalName != WelriTec.BookmarkStart.b("", 0xF));
    }

    private void WriteNode(FolderTree tree)
    {
        if (tree == null)
            return;
        // A null path concatenates as empty, so top-level names start with the tree's own name.
        WriteNode(tree, null);
    }

    private void WriteNode(FolderNode node, string path)
    {
        // No separator is inserted: a path "x" and node name "y" give files named "xy" plus the
        // file name.
        path += node.GetName();

        foreach (DocumentPart file in node.Files().Values)
        {
            string entryName = path + file.GetName();
            // The contains check keeps each name in the close-tag list at most once.
            if (file.GetName().StartsWith(WelriTec.BookmarkStart.b("", 0xF)) && !GetCloseTags().Contains(entryName))
                GetCloseTags().Add(entryName);
            RecordNameMapping(entryName, file.GetName());
            // Entries already in the archive, and parts with no stream, are skipped; a
            // non-MemoryStream stream becomes null through the as cast.
            if (archive.IndexOfEntry(entryName) == -1 && file.GetStream() != null)
                archive.AddEntry(entryName, file.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }

        foreach (ContentPart link in node.Links().Values)
        {
            // Links go in under their own name, not the accumulated path.
            if (archive.IndexOfEntry(link.GetName()) == -1 && link.GetStream() != null && IsNamed(link.GetName()))
                archive.AddEntry(link.GetName(), link.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }

        foreach (FolderNode folder in node.Folders().Values)
        {
            // Subfolders are entered only while open tags exist and the name matches one of three
            // strings; other folders and everything under them are left out.
            if (GetOpenTags().Count > 0
                && (folder.GetName() == WelriTec.BookmarkStart.b("", 0xF)
                    || folder.GetName() == WelriTec.BookmarkStart.b("", 0xF)
                    || folder.GetName() == WelriTec.BookmarkStart.b("", 0xF)))
            {
                WriteNode(folder, path);
            }
        }
    }

    private void RecordNameMapping(string name, string value)
    {
        // The early return means Add never sees a duplicate key, and only the first matching
        // branch adds.
        if (StyleIds.ContainsKey(name))
            return;
        if (name.ToLower().Contains(WelriTec.BookmarkStart.b("", 0x1)))
            StyleIds.Add(name, WelriTec.BookmarkStart.b("", 0x1));
        else if (name.ToLower().Contains(WelriTec.BookmarkStart.b("", 0x1)))
            StyleIds.Add(name, WelriTec.BookmarkStart.b("", 0x1));
    }

    private bool IsNamed(string name)
    {
        if (name == WelriTec.BookmarkStart.b("", 0))
            return false;
        return true;
    }

    private void WritePrimaryPart()
    {
        this.tagNames = document.DocxNameSpace.GetNamespaces()[WelriTec.BookmarkStart.b("", 0x7)];

        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", 0x7), this.tagNames[WelriTec.BookmarkStart.b("", 0x7)]);

        WriteDictionaryEntries(stream, GetEndnoteImages());
        WriteDictionaryParts(stream, GetAttributesC());
        WriteDictionaryEntries(stream, GetEntryTableD());
        writer.WriteEndElement();
        // Flush pushes buffered XML into the stream before it is handed to the archive.
        writer.Flush();
        archive.AddEntry(WelriTec.BookmarkStart.b("", 0x7), stream, false, FileAttributes.Archive);
    }

    private void WriteSecondaryPart()
    {
        // Same pattern as WritePrimaryPart, with footnote images and the B and C tables.
        this.tagNames = document.DocxNameSpace.GetNamespaces()[WelriTec.BookmarkStart.b("", 0x13)];

        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", 0x13), this.tagNames[WelriTec.BookmarkStart.b("", 0x13)]);

        WriteDictionaryEntries(stream, GetFootnoteImages());
        WriteDictionaryParts(stream, GetAttributesB());
        WriteDictionaryEntries(stream, GetEntryTableC());
        writer.WriteEndElement();
        writer.Flush();
        archive.AddEntry(WelriTec.BookmarkStart.b("", 0x13), stream, false, FileAttributes.Archive);
    }

    private void WriteTertiaryPart()
    {
        // Same pattern again, using comment images, the parameter map and table B.
        this.tagNames = document.DocxNameSpace.GetNamespaces()[WelriTec.BookmarkStart.b("", 0x3)];

        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", 0x3), this.tagNames[WelriTec.BookmarkStart.b("", 0x3)]);

        WriteDictionaryEntries(stream, GetCommentImages());
        WriteDictionaryParts(stream, GetParameterMap());
        WriteDictionaryEntries(stream, GetEntryTableB());

        writer.WriteEndElement();
        writer.Flush();
        archive.AddEntry(WelriTec.BookmarkStart.b("", 0x3), stream, false, FileAttributes.Archive);
    }
}
