/*
 * Serializes groups of keyed entries into XML streams and stores them in compoundFile, together
 * with file and link streams copied from a CustomXmlPartLoader directory tree. Each Save method
 * builds a fresh MemoryStream, points the shared xmlWriter field at it, wraps WriteEntries and
 * WriteEntries2 output in one root element, flushes, and hands the stream to compoundFile.llx. On
 * the loader side, WriteNamedPart and WriteFolder walk DirectoryNode folders and copy streams that
 * compoundFile.lmd does not yet report. WriteParts parses each link stream into id-keyed entries
 * that WriteResourceMap resolves back to loader parts.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;

partial class DocumentXmlWriter: IDisposable
{
    /// <summary>
    /// Writes one XML stream under path for key. Nothing is written unless key is in mws() or
    /// mvp(). A key found only in mvi(), mvt() or mvh() is therefore skipped entirely.
    /// </summary>
    void SaveItem(string key, string path)
    {
        bool hasFirst = mws().ContainsKey(key);
        bool hasSecond = mvp().ContainsKey(key);
        bool hasThird = mvi().ContainsKey(key);
        if (!hasFirst && !hasSecond)
            return;
        MemoryStream stream = new MemoryStream();
        // Replaces the shared xmlWriter field, so WriteEntries and WriteEntries2 below write into
        // this stream rather than an earlier one.
        this.xmlWriter = CreateXmlWriter(stream);
        this.xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (hasFirst)
            WriteEntries(stream, mws()[key]);
        if (hasSecond)
            WriteEntries2(stream, mvp()[key]);
        if (hasThird)
            WriteEntries(stream, mvi()[key]);
        if (mvt().ContainsKey(key))
            AddStreamsToStorage(mvt()[key]);
        if (mvh().ContainsKey(key))
            WriteEntries2(stream, mvh()[key]);
        // The end element and Flush must come before llx. Without them, buffered XML would not yet
        // be in the stream when it is stored.
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.Flush();
        this.compoundFile.llx(path, stream, false, System.IO.FileAttributes.Archive);
    }
    /// <summary>
    /// Each value's Key and Value are cast to string, so a non-string entry throws
    /// InvalidCastException. The outer dictionary key becomes the property name passed to
    /// WriteCustomProperty.
    /// </summary>
    void WriteEntries2(MemoryStream stream, Dictionary<string, DictionaryEntry> entries)
    {
        foreach (KeyValuePair<string, DictionaryEntry> pair in entries)
        {
            string name = pair.Key;
            DictionaryEntry entry = pair.Value;
            string entryKey = (string)entry.Key;
            string entryValue = (string)entry.Value;
            WriteCustomProperty(stream, name, entryKey, entryValue);
        }
    }
    /// <summary>
    /// Returns true only for a paragraph of 1 to 4 items whose first item is a FieldPage Field and
    /// whose last is a FieldEnd FieldMark. For example, [Field(FieldPage), text,
    /// FieldMark(FieldEnd)] gives true, while the same pattern with 5 items gives false.
    /// </summary>
    bool IsFieldWrapped(BodyRegion region)
    {
        if (region is Table || region is StructureDocumentTag)
            return false;
        Paragraph paragraph = region as Paragraph;
        if (paragraph.Items.Count <= 0 || paragraph.Items.Count > 4)
            return false;
        Field field = paragraph.Items[0] as Field;
        FieldMark mark = paragraph.Items[paragraph.Items.Count - 1] as FieldMark;
        return field != null && mark != null && field.Type == FieldType.FieldPage && mark.Type == FieldMarkType.FieldEnd;
    }
    void WriteTextEntry(CustomXmlPartLoader loader)
    {
        WriteNamedPart(loader, Spire.CompoundFile.Doc.ClipboardData.b("", 18));
    }
    void WriteFooterEntry(CustomXmlPartLoader loader)
    {
        WriteNamedPart(loader, Spire.CompoundFile.Doc.ClipboardData.b("", 6));
    }
    void WriteStyleEntry(CustomXmlPartLoader loader)
    {
        WriteNamedPart(loader, Spire.CompoundFile.Doc.ClipboardData.b("", 7));
    }
    /// <summary>
    /// Looks up a named folder in the loader and copies its streams under a fixed prefix. Only when
    /// the folder has links are those link streams parsed further by WriteParts.
    /// </summary>
    void WriteNamedPart(CustomXmlPartLoader loader, string name)
    {
        if (loader == null)
            return;
        DirectoryNode folder = loader.ikm(name);
        if (folder == null)
            return;
        WriteFolder(folder, Spire.CompoundFile.Doc.ClipboardData.b("", 17));
        if (folder.Links().Count <= 0)
            return;
        WriteParts(loader, folder);
    }
    /// <summary>
    /// The reader and map are recreated for each link. A link with a null or empty stream, or one
    /// that yields no entries, is skipped.
    /// </summary>
    void WriteParts(CustomXmlPartLoader loader, DirectoryNode folder)
    {
        XmlReader reader = null;
        Dictionary<string, DictionaryEntry> map = null;
        foreach (string linkName in folder.Links().Keys)
        {
            LinkEntry link = folder.Links()[linkName];
            if (link.lye() == null)
                continue;
            if (link.lye().Length <= 0)
                continue;
            // Rewinds the stream, because earlier writes or reads may have left its position at
            // the end, and XmlReader would then see no content.
            link.lye().Position = 0L;
            reader = XmlReader.Create(link.lye());
            map = new Dictionary<string, DictionaryEntry>();
            ReadEntryMap(reader, map);
            if (map.Count <= 0)
                continue;
            WriteResourceMap(loader, map);
        }
    }
    void WriteResourceMap(CustomXmlPartLoader loader, Dictionary<string, DictionaryEntry> map)
    {
        // For each entry whose target passes the filter, the loader part at that target is stored
        // only if compoundFile.lmd reports a negative result for it.
        ContentPart part = null;
        foreach (DictionaryEntry entry in map.Values)
        {
            string target = (string)entry.Value;
            if (target.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 10)) != -1)
                continue;
            target = target.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));
            part = loader.ikn(target);
            if (part != null && compoundFile.lmd(target) < 0)
                compoundFile.llx(target, part.lye() as MemoryStream, false, System.IO.FileAttributes.Archive);
            if (target.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 10)) != -1)
            {
                this.hasSettingsPart = true;
                this.modificationCount++;
            }
        }
    }
    /// <summary>
    /// MoveToContent skips to the root element. If its name does not match, the rest is consumed
    /// and the map stays empty. Otherwise, nodes are read up to the matching name, and each node
    /// carrying all three attributes is added as id -&gt; (kind, target). A repeated id makes
    /// map.Add throw ArgumentException.
    /// </summary>
    void ReadEntryMap(XmlReader reader, Dictionary<string, DictionaryEntry> map)
    {
        reader.MoveToContent();
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 16))
        {
            reader.ReadInnerXml();
            return;
        }
        do
        {
            reader.Read();
            string id = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
            string target = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
            string kind = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
            if (id != null && target != null && kind != null)
            {
                DictionaryEntry entry = new DictionaryEntry(kind, target);
                map.Add(id, entry);
            }
        }
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 16));
    }
    /// <summary>
    /// Copies the whole loader tree with a null prefix, so every stored path starts with the root
    /// folder's own name.
    /// </summary>
    void WriteRootPart(CustomXmlPartLoader loader)
    {
        if (loader == null)
            return;
        DirectoryNode root = loader;
        WriteFolder(root, null);
    }
    void WriteFolder(DirectoryNode folder, string prefix)
    {
        // Concatenating onto a null prefix yields just the folder name, because C# treats null as
        // empty in string concatenation.
        prefix += folder.Name();
        foreach (ContentPart file in folder.Files().Values)
        {
            string path = prefix + file.lyg();
            // Records matching file paths in mvf() once each, so repeated walks do not add
            // duplicates.
            if (file.lyg().StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 3)) && !mvf().Contains(path))
                mvf().Add(path);
            if (compoundFile.lmd(path) == -1 && file.lye() != null)
                compoundFile.llx(path, file.lye() as MemoryStream, false, System.IO.FileAttributes.Archive);
        }
        // Link streams are stored under their own names, with no folder prefix, unless lmd already
        // reports them, the stream is null, or the name is the excluded one.
        foreach (LinkEntry link in folder.Links().Values)
        {
            if (compoundFile.lmd(link.lyg()) != -1)
                continue;
            if (link.lye() == null)
                continue;
            if (!IsNotSkippedName(link.lyg()))
                continue;
            compoundFile.llx(link.lyg(), link.lye() as MemoryStream, false, System.IO.FileAttributes.Archive);
        }
        foreach (DirectoryNode subfolder in folder.Subdirectories().Values)
        {
            // Subfolders are only descended into when mvg() is non-empty. The accumulated prefix
            // is passed along, so nested paths chain folder names.
            if (mvg().Count <= 0)
                continue;
            if (subfolder.Name() == Spire.CompoundFile.Doc.ClipboardData.b("", 3)
                || subfolder.Name() == Spire.CompoundFile.Doc.ClipboardData.b("", 3)
                || subfolder.Name() == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
                WriteFolder(subfolder, prefix);
        }
    }
    /// <summary>
    /// Returns false for a single fixed name and true for every other value, including null.
    /// </summary>
    bool IsNotSkippedName(string name)
    {
        if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 13))
            return false;
        return true;
    }
    void SaveBodyPart()
    {
        MemoryStream stream = new MemoryStream();
        xmlWriter = CreateXmlWriter(stream);
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        WriteEntries(stream, mwo());
        WriteEntries2(stream, mvo());
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        compoundFile.llx(Spire.CompoundFile.Doc.ClipboardData.b("", 1), stream, false, System.IO.FileAttributes.Archive);
    }
    void SaveSectionPart()
    {
        MemoryStream stream = new MemoryStream();
        xmlWriter = CreateXmlWriter(stream);
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 13), Spire.CompoundFile.Doc.ClipboardData.b("", 13));
        WriteEntries(stream, mwn());
        WriteEntries2(stream, mvn());
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        compoundFile.llx(Spire.CompoundFile.Doc.ClipboardData.b("", 13), stream, false, System.IO.FileAttributes.Archive);
    }
    /// <summary>
    /// Unlike SaveBodyPart and SaveSectionPart, this writes only WriteEntries output and has no
    /// WriteEntries2 pass.
    /// </summary>
    void SaveSettingsPart()
    {
        MemoryStream stream = new MemoryStream();
        xmlWriter = CreateXmlWriter(stream);
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        WriteEntries(stream, mwp());
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        compoundFile.llx(Spire.CompoundFile.Doc.ClipboardData.b("", 0), stream, false, System.IO.FileAttributes.Archive);
    }
}
