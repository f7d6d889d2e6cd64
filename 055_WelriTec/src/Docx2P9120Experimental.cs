/*
 * Collects document content into the shared archive and builds XML property parts for it.
 * WriteFolderPart looks up a named folder in an ItemCollector and passes it to WriteNode, which
 * adds the folder's entry and part streams as archive files. If the folder has parts,
 * WriteFolderTree parses each one with ReadBookmarkEntries and hands the resulting map to
 * WriteEntries, which adds the referenced collector entries. Every add first checks
 * archive.IndexOf, so the first stream written under a name is kept. The three Write*Part methods
 * reassign the shared xmlWriter, so each must finish before the next starts.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class Docx2P9120Experimental : IDisposable
{
    /// <summary>
    /// Returns true only for a paragraph of one to four items whose first item is a page field and
    /// whose last is a field-end mark. For example, [Field(FieldPage), run, FieldMark(FieldEnd)]
    /// gives true, and the same pattern with five items gives false.
    /// </summary>
    private bool IsPageFieldRegion(BodyRegion item)
    {
        if ((item is Table))
            return false;
        if (item is StructureDocumentTag)
            return false;
        Paragraph para = item as Paragraph;
        Field field = null;
        FieldMark mark = null;
        if (para.Items.Count > 0 && para.Items.Count <= 4)
        {
            field=para.Items[0] as Field;
            mark = para.Items[para.Items.Count - 1] as FieldMark;

            if(field!=null && field.Type==FieldType.FieldPage && mark!=null&& mark.Type==FieldMarkType.FieldEnd)
                return true;                
        }
        return false;
    }

    /// <summary>
    /// Builds the folder name from the shared prefix and a fixed suffix, here prefix + "18". The
    /// local variable's name has no other effect.
    /// </summary>
    private void WritePageBookmark(ItemCollector collector)
    {
        int TOCnumber = 18;
        WriteFolderPart(collector, BookmarkStart.P9120_UNZIPBOOKMARK+TOCnumber.ToString ());
    }

    private void WriteTitleBookmark(ItemCollector collector)
    {
        int PAGEREFnumber = 2;
        WriteFolderPart(collector, BookmarkStart.P9120_UNZIPBOOKMARK+PAGEREFnumber.ToString());
    }

    private void WriteFooterBookmark(ItemCollector collector)
    {
        int NOTEREFnumber = 15;
        WriteFolderPart(collector, BookmarkStart.P9120_UNZIPBOOKMARK+NOTEREFnumber.ToString());
    }

    /// <summary>
    /// Writes nothing when the collector is null or has no folder by that name. Otherwise it writes
    /// the folder's own files first and parses its parts only when there are any.
    /// </summary>
    private void WriteFolderPart(ItemCollector collector, string item)
    {
        ContentFolder folder = null;
        int s = 18;
        if (collector != null)
        {
            folder = collector.FindFolder(item);
            if (folder != null)
            {
                WriteNode(folder, BookmarkStart.P9120_UNZIPBOOKMARK + s);
                if (folder.GetParts().Count > 0)
                    WriteFolderTree(collector, folder);
            }
        }
    }

    /// <summary>
    /// Each part with a non-empty stream gets a new dictionary, so keys from different parts never
    /// collide.
    /// </summary>
    private void WriteFolderTree(ItemCollector collector, ContentFolder folder)
    {
        XmlReader reader = null;
        Dictionary<string, DictionaryEntry> dic = null;
        foreach (string key in folder.GetParts().Keys)
        {
            EmbeddedPart part = folder.GetParts()[key];
            if (part.GetStream() == null || part.GetStream().Length <= 0)
                continue;

            // The stream is rewound because XmlReader starts reading at the current position.
            part.GetStream().Position = 0;
            reader = XmlReader.Create(part.GetStream());
            dic = new Dictionary<string, DictionaryEntry>();
            ReadBookmarkEntries(reader, dic);
            if (dic.Count > 0)
                WriteEntries(collector, dic);
        }
    }

    /// <summary>
    /// Each map value is a name that ReadBookmarkEntries took from its second attribute. A name is
    /// added only when the collector has an entry for it and the archive does not already hold that
    /// name. Names that contain prefix + "5" are skipped.
    /// </summary>
    private void WriteEntries(ItemCollector collector, Dictionary<string, DictionaryEntry> dic)
    {
        string name = null;
        BookmarkEntry next = null;
        int s = 5;
        foreach (var val in dic.Values)
        {
            name = (string)val.Value;
            if (name.IndexOf(BookmarkStart.P9120_UNZIPBOOKMARK + s) != -1)
                continue;

            name = name.Replace(BookmarkStart.P9120_UNZIPBOOKMARK + s, BookmarkStart.P9120_UNZIPBOOKMARK + s);
            next = collector.FindEntry(name);
            if (next != null && archive.IndexOf(name) < 0)
                archive.AddFile(name, next.GetStream() as MemoryStream, false, FileAttributes.Archive);

            if (name.IndexOf(BookmarkStart.P9120_UNZIPBOOKMARK + s) != -1)
            {
                bookmarkFound = true;
                bookmarkCount += 1;
            }
        }
    }

    /// <summary>
    /// If the root element's local name is not prefix + "7", the root is consumed and the
    /// dictionary stays empty. Otherwise nodes are read until the reader is again on a node with
    /// that local name or the input ends. Each node that carries all three attributes is stored as
    /// key → (filename2, filename1), and a repeated key makes dic.Add throw.
    /// </summary>
    private void ReadBookmarkEntries(XmlReader xmlReader, Dictionary<string, DictionaryEntry> dic)
    {
        string key = null;
        string filename1 = null;
        string filename2 = null;

        xmlReader.MoveToContent();
        if (xmlReader.LocalName != BookmarkStart.P9120_UNZIPBOOKMARK + 7)
        {
            xmlReader.ReadInnerXml();
            return;
        }

        key = null;
        filename1 = null;
        filename2 = null;
        do
        {
            // Stops at the end of input instead of looping when the closing node never appears.
            if (!xmlReader.Read())
                break;
            key = xmlReader.GetAttribute(BookmarkStart.P9120_UNZIPBOOKMARK + 7);
            filename1 = xmlReader.GetAttribute(BookmarkStart.P9120_UNZIPBOOKMARK + 7);
            filename2 = xmlReader.GetAttribute(BookmarkStart.P9120_UNZIPBOOKMARK + 7);

            if (key != null && filename1 != null && filename2 != null)
            {
                DictionaryEntry temp = new DictionaryEntry(filename2, filename1);
                dic.Add(key, temp);
            }
        }
        while (xmlReader.LocalName != BookmarkStart.P9120_UNZIPBOOKMARK + 7);
    }

    /// <summary>
    /// Passes a null path, and null concatenated with the folder name gives just that name, so root
    /// entries are named without a leading prefix.
    /// </summary>
    private void WriteRootFolder(ItemCollector collector)
    {
        if (collector == null)
            return;

        WriteNode(collector, null);
    }

    /// <summary>
    /// Entry archive names are the accumulated folder path plus the entry name, while parts are
    /// added under their own names without the path. For example, a root folder "a/" with entry "b"
    /// yields "a/b".
    /// </summary>
    private void WriteNode(ContentFolder folder, string path)
    {
        string name = null;
        int f = 2;
        path += folder.GetName();

        foreach (BookmarkEntry entry in folder.GetEntries().Values)
        {
            name = path + entry.GetName();
            if (entry.GetName().StartsWith(BookmarkStart.P9120_UNZIPBOOKMARK + f) && !GetRegisteredNames().Contains(name))
                GetRegisteredNames().Add(name);

            // Entries without a stream are skipped.
            if (archive.IndexOf(name) == -1 && entry.GetStream() != null)
                archive.AddFile(name, entry.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }

        foreach (EmbeddedPart part in folder.GetParts().Values)
        {
            if (archive.IndexOf(part.GetName()) != -1)
                continue;
            if (part.GetStream() == null)
                continue;
            if (!IsRegularPart(part.GetName()))
                continue;

            archive.AddFile(part.GetName(), part.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }

        // Subfolders are visited only while GetPendingParts() is not empty and only when the
        // child's name matches the prefixed name.
        foreach (ContentFolder child in folder.GetFolders().Values)
        {
            if (GetPendingParts().Count <= 0)
                continue;

            if (child.GetName() == BookmarkStart.P9120_UNZIPBOOKMARK + f ||
                child.GetName() == BookmarkStart.P9120_UNZIPBOOKMARK + f ||
                child.GetName() == BookmarkStart.P9120_UNZIPBOOKMARK + f)
                WriteNode(child, path);
        }
    }

    /// <summary>
    /// Returns false only for the exact name prefix + "8", which keeps that part out of the archive
    /// in WriteNode.
    /// </summary>
    private bool IsRegularPart(string name)
    {
        int s = 8;
        if (name == BookmarkStart.P9120_UNZIPBOOKMARK + s)
            return false;
        return true;
    }

    /// <summary>
    /// Writes a root element holding the core properties and core extras into a memory stream. It
    /// flushes the writer before AddFile so buffered XML reaches the stream.
    /// </summary>
    private void WriteCorePart()
    {
        int s = 4;
        MemoryStream temp = new MemoryStream();
        xmlWriter = CreateWriter(temp);
        xmlWriter.WriteStartElement(BookmarkStart.P9120_UNZIPBOOKMARK + s, BookmarkStart.P9120_UNZIPBOOKMARK + s);
        WriteDictionaryEntries(temp, GetCoreProperties());
        WriteEntriesToStream(temp, GetCoreExtras());
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.AddFile(BookmarkStart.P9120_UNZIPBOOKMARK + s, temp, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Same sequence as WriteCorePart, using the extended properties and extras under prefix +
    /// "10".
    /// </summary>
    private void WriteExtendedPart()
    {
        int s = 10;
        MemoryStream temp = new MemoryStream();
        xmlWriter = CreateWriter(temp);
        xmlWriter.WriteStartElement(BookmarkStart.P9120_UNZIPBOOKMARK + s, BookmarkStart.P9120_UNZIPBOOKMARK + s);
        WriteDictionaryEntries(temp, GetExtendedProperties());
        WriteEntriesToStream(temp, GetExtendedExtras());
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.AddFile(BookmarkStart.P9120_UNZIPBOOKMARK + s, temp, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Same sequence as WriteCorePart with the custom properties, but writes no extras.
    /// </summary>
    private void WriteCustomPart()
    {
        int s = 4;
        MemoryStream temp = new MemoryStream();
        xmlWriter = CreateWriter(temp);
        xmlWriter.WriteStartElement(BookmarkStart.P9120_UNZIPBOOKMARK + s, BookmarkStart.P9120_UNZIPBOOKMARK + s);
        WriteDictionaryEntries(temp, GetCustomProperties());
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.AddFile(BookmarkStart.P9120_UNZIPBOOKMARK + s, temp, false, FileAttributes.Archive);
    }
}
