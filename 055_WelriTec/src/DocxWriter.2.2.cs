/*
 * Assembles the package archive from two sources: XML parts built in memory, and folders, parts
 * and relationship parts copied from a custom XML store. Each part builder points the shared
 * xmlWriter field at a new MemoryStream, fills one root element, flushes, and adds the stream to
 * archive under the part name. Store copying walks folders recursively, building archive paths by
 * concatenating names. It uses archive.IndexOf to skip entries already present. Reading
 * relationship streams can set emitSettings and partCount.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;


internal partial class DocxWriter : IDisposable
{
/// <summary>
/// A part is built only when A_0 is a key in ContentPartMap or EntryMap. Entries from
/// AltContentPartMap, NodeMap and AltEntryMap are added only in that case, in this order. xmlWriter
/// is replaced, so anything using the field afterwards writes into this part's stream. Flush runs
/// before AddFile so buffered XML reaches ms.
/// </summary>
private void WritePart(string A_0, string A_1)
{
    bool useHeader = ContentPartMap().ContainsKey(A_0);
    bool useFooter = EntryMap().ContainsKey(A_0);
    bool useFooterArray = AltContentPartMap().ContainsKey(A_0);
    if(useHeader || useFooter)
    {
        MemoryStream ms = new MemoryStream();
        xmlWriter = CreateXmlWriter(ms);
        xmlWriter.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7));

        if(useHeader)
        {
            WriteContentParts(ms, ContentPartMap()[A_0]);
        }
        if(useFooter)
        {
            WriteEntryValues(ms, EntryMap()[A_0]);
        }
        if (useFooterArray)
        {
            WriteContentParts(ms, AltContentPartMap()[A_0]);
        }
        if (NodeMap().ContainsKey(A_0))
        {
            WriteNode(NodeMap()[A_0]);
        }
        if (AltEntryMap().ContainsKey(A_0))
        {
            WriteEntryValues(ms, AltEntryMap()[A_0]);
        }
        
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.AddFile(A_1, ms, false, FileAttributes.Archive);
    }
}
/// <summary>
/// For each pair, passes the outer key, then the DictionaryEntry's Key and Value, to
/// WriteAttributeElement in dictionary order.
/// </summary>
private void WriteEntryValues(MemoryStream A_0, Dictionary<string,DictionaryEntry> A_1)
{
    foreach (KeyValuePair<string,DictionaryEntry> keyValue in A_1)
    {
        string guid = keyValue.Key;
        DictionaryEntry de = keyValue.Value;
        string guid2 = (string)de.Key;
        string docPath = (string)de.Value;
        WriteAttributeElement(A_0, guid, guid2, docPath);
    }
}
/// <summary>
/// Returns true only for a Paragraph with one to four items whose first item is a FieldPage Field
/// and whose last is a FieldEnd FieldMark. For example, [Field(Page), text, FieldMark(End)] gives
/// true. Five items, or a Table or StructureDocumentTag, give false.
/// </summary>
private bool IsPageFieldRange(BodyRegion A_0)
{
    bool retVal = false;
    if (A_0 is Table)
    {
        return retVal;
    }
    if (A_0 is StructureDocumentTag)
    {
        return retVal;
    }
    Paragraph para = A_0 as Paragraph;
    if (para != null)
    {
        if(para.Items.Count > 0)
        {
            if(para.Items.Count > 4)
            {
                return retVal;
            }
            DocumentObject o = para.Items[0];
            DocumentObject last = para.Items[para.Items.Count - 1];
            Field f = o as Field;
            FieldMark fm = last as FieldMark;
            if(f != null && fm != null)
            {
                if(f.Type == FieldType.FieldPage && fm.Type == FieldMarkType.FieldEnd)
                {
                    return true;
                }
            }
        }
    }
    return retVal;
}
/// <summary>
/// The core, app and custom writers differ only in the folder name passed to WriteRelatedParts.
/// </summary>
private void WriteCorePart(CustomXmlStore A_0)
{
    WriteRelatedParts(A_0, BookmarkStart.b("", 16));
}
private void WriteAppPart(CustomXmlStore A_0)
{
    WriteRelatedParts(A_0, BookmarkStart.b("", 6));
}
private void WriteCustomPart(CustomXmlStore A_0)
{
    WriteRelatedParts(A_0, BookmarkStart.b("", 3));
}
/// <summary>
/// A null store or a missing folder writes nothing. Relationship targets are processed only after
/// the folder tree is copied, and only if the folder has relationships.
/// </summary>
private void WriteRelatedParts(CustomXmlStore A_0, string A_1)
{
    CustomXmlPart dtl;
    if(A_0 != null)
    {
        dtl = A_0.GetFolder(A_1);
        if (dtl != null)
        {
            WriteFolderTree(dtl, BookmarkStart.b("", 13));
            if(dtl.GetRelationships().Count > 0)
            {
                WriteFolderParts(A_0, dtl);
            }
        }
    }
}
/// <summary>
/// Each non-empty relationship stream is rewound to 0 before parsing and gets a fresh dictionary.
/// Only streams that yield entries reach WriteEntryDictionary.
/// </summary>
private void WriteFolderParts(CustomXmlStore A_0, CustomXmlPart A_1)
{
    XmlReader reader = null;
    Dictionary<string, DictionaryEntry> dict = null;
    foreach (string s in A_1.GetRelationships().Keys)
    {
        PackagePart2 part = A_1.GetRelationships()[s];
        if(part.GetStream() != null && part.GetStream().Length > 0)
        {
            part.GetStream().Position = 0;
            reader = XmlReader.Create(part.GetStream());
            dict = new Dictionary<string, DictionaryEntry>();
            ReadEntries(reader, dict);
            if(dict.Count > 0)
            {
                WriteEntryDictionary(A_0, dict);
            }
        }
    }
}
/// <summary>
/// Only the target path (the entry's Value) is used. A target part is copied only when the store
/// finds it and the archive does not already hold that name, so no entry is added twice.
/// </summary>
private void WriteEntryDictionary(CustomXmlStore A_0, Dictionary<string, DictionaryEntry> A_1)
{
    PackagePart part = null;
    foreach (DictionaryEntry de in A_1.Values)
    {
        string target = (string)de.Value;
        if(target.IndexOf(BookmarkStart.b("", 1)) != -1)
        {
            continue;
        }
        target = target.Replace(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        part = A_0.FindPart(target);
        if(part != null && archive.IndexOf(target) < 0)
        {
            archive.AddFile(target, part.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }
        if(target.IndexOf(BookmarkStart.b("", 1)) != -1)
        {
            emitSettings = true;
            partCount++;
        }
    }
}
private void ReadEntries(XmlReader A_0, Dictionary<string, DictionaryEntry> A_1)
{
    // MoveToContent skips the declaration and whitespace to reach the root. A root with an
    // unexpected name is consumed and nothing is added.
    A_0.MoveToContent();
    if(A_0.LocalName != BookmarkStart.b("", 3))
    {
        A_0.ReadInnerXml();
        return;
    }
    string id = null;
    string target = null;
    string type = null;
    do
    {
        A_0.Read();
        id = A_0.GetAttribute(BookmarkStart.b("", 3));
        target = A_0.GetAttribute(BookmarkStart.b("", 3));
        type = A_0.GetAttribute(BookmarkStart.b("", 3));
        if(id != null && target != null && type != null)
        {
            DictionaryEntry entry = new DictionaryEntry(type, target);
            // Dictionary.Add throws ArgumentException if the same id appears twice in one stream.
            A_1.Add(id, entry);
        }
    }
    while (!A_0.EOF && A_0.LocalName != BookmarkStart.b("", 3));
}
/// <summary>
/// Passing a null prefix works because C# string concatenation treats null as empty.
/// </summary>
private void WriteRoot(CustomXmlStore A_0)
{
    if(A_0 == null)
    {
        return;
    }
    WriteFolderTree(A_0, null);
}
/// <summary>
/// Paths are plain concatenations with no separator added. Prefix "x", folder "y" and part "z" give
/// "xyz", so names must carry their own separators.
/// </summary>
private void WriteFolderTree(CustomXmlPart A_0, string A_1)
{
    string guid;
    A_1 += A_0.GetName();
    foreach (PackagePart part in A_0.GetParts().Values)
    {
        guid = A_1 + part.GetName();
        if(part.GetName().StartsWith(BookmarkStart.b("", 14)))
        {
            // Matching names are recorded once in WrittenPartNames, even when the part itself is
            // not added below.
            if(!WrittenPartNames().Contains(guid))
            {
                WrittenPartNames().Add(guid);
            }
        }
        if(archive.IndexOf(guid) == -1 && part.GetStream() != null)
        {
            archive.AddFile(guid, part.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }
    }
    // Relationship parts use their own names as archive paths, not the folder prefix. They are
    // skipped when already archived, when their stream is null, or when IsRegularName rejects the
    // name.
    foreach (PackagePart2 relation in A_0.GetRelationships().Values)
    {
        if(archive.IndexOf(relation.GetName()) != -1)
        {
            continue;
        }
        if(relation.GetStream() == null)
        {
            continue;
        }
        if(IsRegularName(relation.GetName()))
        {
            archive.AddFile(relation.GetName(), relation.GetStream() as MemoryStream, false, FileAttributes.Archive);
        }
    }
    foreach (CustomXmlPart folder in A_0.GetFolders().Values)
    {
        // No subfolder is visited while PendingCustomParts is empty. When it is not, only folders
        // whose name matches are walked, and each is given the accumulated prefix.
        if(PendingCustomParts().Count <= 0)
        {
            continue;
        }
        if(folder.GetName() == BookmarkStart.b("", 14)
            || folder.GetName() == BookmarkStart.b("", 14)
            || folder.GetName() == BookmarkStart.b("", 14))
        {
            WriteFolderTree(folder, A_1);
        }
    }
}
/// <summary>
/// Rejects one specific name and accepts every other string, null included.
/// </summary>
private bool IsRegularName(string A_0)
{
    if(A_0 == BookmarkStart.b("", 7))
    {
        return false;
    }
    return true;
}
/// <summary>
/// Builds the part from MainContentParts and then MainEntries, using the same stream pattern as
/// WritePart.
/// </summary>
private void WriteMainPart()
{
    MemoryStream ms = new MemoryStream();
    xmlWriter = CreateXmlWriter(ms);
    xmlWriter.WriteStartElement(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
    WriteContentParts(ms, MainContentParts());
    WriteEntryValues(ms, MainEntries());
    xmlWriter.WriteEndElement();
    xmlWriter.Flush();
    archive.AddFile(BookmarkStart.b("", 11), ms, false, FileAttributes.Archive);
}
/// <summary>
/// Same as WriteMainPart, but fed from the secondary collections and stored under its own name.
/// </summary>
private void WriteSecondaryPart()
{
    MemoryStream ms = new MemoryStream();
    xmlWriter = CreateXmlWriter(ms);
    xmlWriter.WriteStartElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
    WriteContentParts(ms, SecondaryContentParts());
    WriteEntryValues(ms, SecondaryEntries());
    xmlWriter.WriteEndElement();
    xmlWriter.Flush();
    archive.AddFile(BookmarkStart.b("", 12), ms, false, FileAttributes.Archive);
}
/// <summary>
/// Unlike the main and secondary parts, this part contains only content parts and no entry values.
/// </summary>
private void WriteTertiaryPart()
{
    MemoryStream ms = new MemoryStream();
    xmlWriter = CreateXmlWriter(ms);
    xmlWriter.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
    WriteContentParts(ms, TertiaryContentParts());
    xmlWriter.WriteEndElement();
    xmlWriter.Flush();
    archive.AddFile(BookmarkStart.b("", 18), ms, false, FileAttributes.Archive);
}
    
}
