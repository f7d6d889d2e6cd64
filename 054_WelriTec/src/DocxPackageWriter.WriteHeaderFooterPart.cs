/*
 * Writes header and footer parts, with their companion parts, into the package archive, and copies
 * relationship targets from an existing package. WriteHeaderFooterPart serializes a header or
 * footer into a new MemoryStream, adds it to archive under partName, then calls WriteEntryByKey,
 * which gathers per-key data from several maps into a second part. WriteMainPart,
 * WriteSettingsPart and WriteStylesPart go through WriteRelatedPart, which writes a folder and
 * then, via WriteContentParts, ReadRelationshipEntries and WriteRelationships, copies each related
 * target that archive does not yet hold. Each part writer replaces the shared writer and
 * namespaceMap fields, so one part must be flushed and added before the next begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Searches cells row by row and returns the first Paragraph found, so a paragraph in row 0
    /// wins over one in an earlier cell of row 1. If none exists but the table has rows, it adds a
    /// paragraph to the first cell of the first row, which changes the table. A table with no rows
    /// yields null.
    /// </summary>
    private Paragraph FindParagraphInTable(Table table)
    {
        foreach (TableRow row in table.Rows)
        {
            foreach (TableCell cell in row.Cells)
            {
                foreach (BodyRegion region in cell.Items)
                {
                    if (region is Paragraph)
                    {
                        Paragraph paragraph = region as Paragraph;

                        return paragraph;
                    }
                }
            }
        }

        if (table.Rows.Count > 0)
        {
            // This assumes the first row has at least one cell.
            return table.Rows[0].Cells[0].AddParagraph();
        }

        return null;
    }

    /// <summary>
    /// partName names the header or footer entry, and entryName names the companion part built from
    /// partKey.
    /// </summary>
    private void WriteHeaderFooterPart(HeaderFooter headerFooter, string partKey, string partName, string entryName)
    {
        sbyte key = 19;
        // The namespace map chosen here supplies every namespace URI used by the root element and
        // its attributes below.
        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[BookmarkStart.Decrypt("꒩ꏉ໻ᆀ࠴ёҖᯓ獮筯猱䟳㗴㑶◸〺㋼㋾㇠㏺㏼㏾〠㓢㗤㛦㯨㟪㧬㓮㧰㳲㳴㻶㧸㳺㻼㳾㧀㻂㳄㻆㟈㻈㓊㧌㻎㳐㳒㻔㸶㼸⏺㧾䋀㄂㸄⌆㼈㸊㼌ㄐ嘒委⌖㼘ℚ㼜㄰〲㼴㸶㽸㔺㼼ㄾ䃔⌘㔚", key)];

        MemoryStream stream = new MemoryStream();

        // This replaces the shared writer field, so any part still being written through the old
        // writer must already be complete.
        writer = CreateWriter(stream);

        writer.WriteStartElement(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        // Each attribute takes its value from namespaceMap, so a missing key in that map throws
        // before any body content is written.
        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        writer.WriteAttributeString(BookmarkStart.Decrypt("fe\u0661466", key), BookmarkStart.Decrypt("fe\u0661466", key), null, namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        // The true argument is passed through to WriteBodyRegions for every item of the header or
        // footer.
        WriteBodyRegions(headerFooter.Items, true);

        writer.WriteEndElement();

        // Flush must run before AddEntry so that buffered XML reaches the stream the archive
        // stores.
        writer.Flush();

        archive.AddEntry(partName, stream, false, FileAttributes.Archive);

        // This runs last because it reuses the writer and namespaceMap fields, which would
        // otherwise disrupt the header or footer output.
        WriteEntryByKey(partKey, entryName);
    }

    /// <summary>
    /// Writes a companion part for partKey only when PartEntryMap or GetNestedAttributes has that
    /// key. Meta-map, stream or entry data alone never produces a part.
    /// </summary>
    private void WriteEntryByKey(string partKey, string entryName)
    {
        sbyte key = 11;

        MemoryStream stream = null;
        bool hasPartEntries;
        bool hasSecondaryEntries;
        bool hasExtraEntries;

        hasPartEntries = PartEntryMap().ContainsKey(partKey);
        hasSecondaryEntries = GetNestedAttributes().ContainsKey(partKey);
        hasExtraEntries = GetNestedMetaMap().ContainsKey(partKey);

        // Example: if the key appears only in GetNestedMetaMap, hasExtraEntries is true but the
        // method still returns here.
        if (!hasPartEntries && !hasSecondaryEntries)
        {
            return;
        }

        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[BookmarkStart.Decrypt("fe\u0661466", key)];

        stream = new MemoryStream();

        writer = CreateWriter(stream);

        writer.WriteStartElement(BookmarkStart.Decrypt("fe\u0661466", key), namespaceMap[BookmarkStart.Decrypt("fe\u0661466", key)]);

        // The sections are written in a fixed order: part entries, nested attributes, meta
        // entries, nested streams, then nested entries.
        if (hasPartEntries)
        {
            WriteDictionaryEntries(stream, PartEntryMap()[partKey]);
        }

        if (hasSecondaryEntries)
        {
            WriteDictionaryParts(stream, GetNestedAttributes()[partKey]);
        }

        if (hasExtraEntries)
        {
            WriteDictionaryEntries(stream, GetNestedMetaMap()[partKey]);
        }

        // Unlike the other sections, WriteParts takes no stream argument.
        if (GetNestedStreams().ContainsKey(partKey))
        {
            WriteParts(GetNestedStreams()[partKey]);
        }

        if (GetNestedEntries().ContainsKey(partKey))
        {
            WriteEntries(stream, GetNestedEntries()[partKey]);
        }

        writer.WriteEndElement();

        writer.Flush();

        archive.AddEntry(entryName, stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// For each pair, the dictionary key becomes the element name and the DictionaryEntry's key and
    /// value are passed as strings.
    /// </summary>
    private void WriteEntries(MemoryStream stream, Dictionary<string, DictionaryEntry> entries)
    {
        foreach (KeyValuePair<string, DictionaryEntry> pair in entries)
        {
            string name = pair.Key;

            DictionaryEntry entry = pair.Value;
            // Both casts throw InvalidCastException if the stored key or value is not a string.
            string entryKey = (string)entry.Key;
            string entryValue = (string)entry.Value;

            WriteXmlElement(stream, name, entryKey, entryValue);
        }
    }

    /// <summary>
    /// Returns true only for a Paragraph holding one to four items whose first item is a
    /// page-number Field and whose last item is a field-end FieldMark. Example: [Field(FieldPage),
    /// Run, FieldMark(FieldEnd)] gives true, while five items or an empty paragraph gives false.
    /// </summary>
    private bool IsPageNumberField(BodyRegion region)
    {
        Paragraph paragraph;
        Field field;
        FieldMark fieldMark;
        bool result = false;

        if (region is Table)
        {
            return result;
        }
        if (region is StructureDocumentTag)
        {
            return result;
        }

        paragraph = region as Paragraph;

        if (paragraph.Items.Count > 0)
        {
            // More than four items means extra content beyond a bare page field, so the check
            // fails at once.
            if (paragraph.Items.Count > 4)
            {
                return result;
            }

            field = paragraph.Items[0] as Field;
            fieldMark = paragraph.Items[paragraph.Items.Count - 1] as FieldMark;

            if (field == null)
            {
                return result;
            }

            if (fieldMark == null)
            {
                return result;
            }

            if (field.Type != FieldType.FieldPage)
            {
                return result;
            }

            if (fieldMark.Type != FieldMarkType.FieldEnd)
            {
                return result;
            }

            return true;
        }

        return result;
    }

    /// <summary>
    /// Delegates to WriteRelatedPart with a decoded folder path.
    /// </summary>
    private void WriteMainPart(OpcPackage node)
    {
        sbyte key = 0;

        WriteRelatedPart(node, BookmarkStart.Decrypt("\uf403霅", key));
    }

    private void WriteSettingsPart(OpcPackage node)
    {
        sbyte key = 18;

        WriteRelatedPart(node, BookmarkStart.Decrypt("爓焵ꆷꞹᆻ▽㖿킁ృ涅憇ᑉ⡋㵍罏监㡓撕㩗吙싛璝撟꟡䷣檥멧䯩愫덭㳯ꉱ짳壵୷࢑瓣饥썧≩≫嗭㱯ⶱ䲳㼵㋷啹鏻疽즿", key));
    }

    private void WriteStylesPart(OpcPackage node)
    {
        sbyte key = 7;

        WriteRelatedPart(node, BookmarkStart.Decrypt("४ष㪺鏼◾০঄੆୰ઊค߸ᎀጊᜰぴ☶○♿ゑ㈓㐕☗〙投ߛ疝⿡㏣㇥䏧ᤩ師ꙭ鰯㨱썳㴵㌷鐹䷻̽ᩁ", key));
    }

    /// <summary>
    /// Does nothing for a null package or a path that GetFolder2 cannot resolve. Otherwise it
    /// writes the folder and copies related targets only when the folder has links.
    /// </summary>
    private void WriteRelatedPart(OpcPackage node, string path)
    {
        sbyte key = 1;

        PartContainer folder;

        if (node == null)
        {
            return;
        }

        folder = node.GetFolder2(path);
        if (folder == null)
        {
            return;
        }

        // WriteDocumentRoot passes null here, while this call passes a decoded name.
        WriteNode(folder, BookmarkStart.Decrypt("૾檰牲螴쏶ᦸ瞺讼", key));

        if (folder.EnsureLinks().Count > 0)
        {
            WriteContentParts(node, folder);
        }
    }

    /// <summary>
    /// Each linked stream is parsed for relationships, and the targets are copied from node. Null
    /// or zero-length streams are skipped.
    /// </summary>
    private void WriteContentParts(OpcPackage node, PartContainer folder)
    {
        LabeledStream labeledStream;
        XmlReader reader;
        Dictionary<string, DictionaryEntry> entries;
        foreach (string name in folder.EnsureLinks().Keys)
        {
            labeledStream = folder.EnsureLinks()[name];

            if (labeledStream.BaseStream() != null)
            {
                if (labeledStream.BaseStream().Length > 0)
                {
                    // Rewinding is needed because the stream may have been read or written before,
                    // and a reader starting at its end would find no XML.
                    labeledStream.BaseStream().Position = 0;
                    reader = XmlReader.Create(labeledStream.BaseStream());
                    entries = new Dictionary<string, DictionaryEntry>();

                    // A fresh dictionary per stream keeps ids from different relationship streams
                    // from colliding.
                    ReadRelationshipEntries(reader, entries);

                    if (entries.Count > 0)
                    {
                        WriteRelationships(node, entries);
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each relationship, the Key holds the type and the Value holds the target path.
    /// </summary>
    private void WriteRelationships(OpcPackage node, Dictionary<string, DictionaryEntry> entries)
    {
        sbyte key = 9;

        StreamHolder holder = null;
        string type;
        string target;
        string extension;

        foreach (DictionaryEntry entry in entries.Values)
        {
            type = (string)entry.Key;
            target = (string)entry.Value;

            // A target that contains this decoded marker is skipped entirely.
            if (target.IndexOf(BookmarkStart.Decrypt("", key)) != -1)
            {
                continue;
            }

            // The target is rewritten before lookup, so node.GetEntry and archive see only the
            // rewritten path.
            target = target.Replace(BookmarkStart.Decrypt("", key), BookmarkStart.Decrypt("栕毷↻㘭ㅉ㠱爻挿憁昃仅ᘇ⨉䓋㘍笏甑毓⸛㨝⤟㠡㬣春䨧㰩䠫會㦯㚱屳䐵样⬹㤻㌽愿ᄁ", key));

            holder = node.GetEntry(target);

            // IndexOfEntry prevents adding the same target twice when several relationships point
            // to it.
            if (holder != null && archive.IndexOfEntry(target) < 0)
            {
                archive.AddEntry(target, holder.BaseStream() as MemoryStream, false, FileAttributes.Archive);

                extension = Path.GetExtension(target);

                // Path.GetExtension includes its leading separator, and Substring(1) drops that
                // first character before the lowercase value is registered.
                if (!string.IsNullOrEmpty(extension) && extension.StartsWith(BookmarkStart.Decrypt("\uf403霅", key)))
                {
                    extension = extension.Substring(1);
                    RegisterPartName(extension.ToLower(), type);
                }
            }

            // This check runs on the rewritten target and raises hasChanges and changeCount once
            // per match, whether or not an entry was added.
            if (target.IndexOf(BookmarkStart.Decrypt("", key)) != -1)
            {
                hasChanges = true;
                changeCount++;
            }
        }
    }

    /// <summary>
    /// Adds one mapping to NumberIds only when the extension matches a fixed value, that key is not
    /// yet present, and the content type contains a fixed substring. A null extension is ignored.
    /// </summary>
    private void RegisterPartName(string extension, string contentType)
    {
        sbyte key = 3;

        if (extension == null)
        {
            return;
        }

        if (extension != BookmarkStart.Decrypt("", key))
        {
            return;
        }

        if (NumberIds.ContainsKey(BookmarkStart.Decrypt("", key)))
        {
            return;
        }

        if (!contentType.Contains(BookmarkStart.Decrypt("", key)))
        {
            return;
        }

        NumberIds.Add(extension, BookmarkStart.Decrypt("", key));
    }

    /// <summary>
    /// Fills entries with id mapped to (type, target). A root element with an unexpected name is
    /// consumed whole and yields nothing.
    /// </summary>
    private void ReadRelationshipEntries(XmlReader reader, Dictionary<string, DictionaryEntry> entries)
    {
        sbyte key = 19;

        string id;
        string target;
        string type;

        reader.MoveToContent();

        if (reader.LocalName != BookmarkStart.Decrypt("", key))
        {
            reader.ReadInnerXml();
            return;
        }

        do
        {
            // Read advances one node at a time. On non-element nodes GetAttribute returns null, so
            // the triple check below skips them.
            reader.Read();
            id = reader.GetAttribute(BookmarkStart.Decrypt("", key));
            target = reader.GetAttribute(BookmarkStart.Decrypt("", key));
            type = reader.GetAttribute(BookmarkStart.Decrypt("", key));

            // A repeated id makes Dictionary.Add throw ArgumentException.
            if (id != null && target != null && type != null)
            {
                entries.Add(id, new DictionaryEntry(type, target));
            }
        }
        while (!reader.EOF && reader.LocalName != BookmarkStart.Decrypt("", key));
    }

    /// <summary>
    /// Writes node with a null name argument, and a null node writes nothing.
    /// </summary>
    private void WriteDocumentRoot(PartContainer node)
    {
        if (node == null)
        {
            return;
        }

        WriteNode(node, null);
    }
}
