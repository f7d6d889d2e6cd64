/*
 * Writes package parts into `archive` through `archive.tjb`, building each XML part in a
 * `MemoryStream` with the shared `writer` and `namespaceMap` fields. A header or footer part is
 * written first; `WriteNamedPart` then emits its relationship part from the lookup tables
 * `EnsureNestedEntries`, `kly`, `klq`, `kmc` and `klp`. Package-level parts go through
 * `WritePartByName`, which reads each relationship stream with `ReadAttributeMap`.
 * `WriteManifestEntries` then copies any referenced parts not yet stored. Each writing method
 * replaces `writer` and `namespaceMap`, so these calls must run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Searches rows, then cells, then cell items in order and returns the first `Paragraph` found.
    /// If no cell holds one, it adds a paragraph to the first cell of the first row. A table with
    /// zero rows yields null.
    /// </summary>
    private Paragraph GetTableParagraph(Table container)
    {
        if (container.Rows.Count > 0)
        {
            foreach (TableRow tableRow in container.Rows)
            {
                foreach (TableCell cell in tableRow.Cells)
                {
                    foreach (BodyRegion item in cell.Items)
                    {
                        Paragraph paragraph = item as Paragraph;
                        if (paragraph != null)
                        {
                            return paragraph;
                        }
                    }
                }
            }
            return container.Rows[0].Cells[0].AddParagraph();
        }
        return null;
    }

    private void WriteHeaderFooterPart(HeaderFooter hdrftr, string relationID, string xamlFilename, string partname)
    {
        // Both shared fields are reassigned here, so any part still being written with the earlier
        // `writer` is cut off from it.
        namespaceMap = document.DocxNameSpace.xjj()[""];
        MemoryStream memStream = new MemoryStream();
        writer = CreateXmlWriter(memStream);

        writer.StartFullElement("", "", namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);
        writer.WriteFullAttribute("", "", null, namespaceMap[""]);

        // The `true` flag is passed for header/footer content; the root element opened above is
        // closed right after.
        WriteBodyRegions(hdrftr.Items, true);
        writer.EndElement();

        // Flushing before `tjb` pushes the buffered XML into `memStream`; without it the stored
        // part could be truncated.
        writer.Flush();
        this.archive.tjb(xamlFilename, memStream, false, System.IO.FileAttributes.Archive);
        WriteNamedPart(relationID, partname);
    }

    /// <summary>
    /// Returns without writing when `partname` is in neither `EnsureNestedEntries` nor `kly`. In
    /// that case entries held only in `klq`, `kmc` or `klp` are never written.
    /// </summary>
    private void WriteNamedPart(string partname, string relationFilename)
    {
        MemoryStream memStream = null;
        bool isHeader = EnsureNestedEntries().ContainsKey(partname);
        bool isFooter = kly().ContainsKey(partname);
        bool isConditionFormat = klq().ContainsKey(partname);

        if (!isHeader && !isFooter)
        {
            return;
        }

        namespaceMap = document.DocxNameSpace.xjj()[""];
        memStream = new MemoryStream();
        writer = CreateXmlWriter(memStream);
        // Every matching table below adds its entries inside this single root element, in a fixed
        // order, before it is closed.
        writer.StartElementInNamespace("", namespaceMap[""]);

        if (isHeader)
        {
            WriteBinaryParts(memStream, EnsureNestedEntries()[partname]);
        }
        if (isFooter)
        {
            WriteRelationEntries(memStream, kly()[partname]);
        }
        if (isConditionFormat)
        {
            WriteBinaryParts(memStream, klq()[partname]);
        }
        if (kmc().ContainsKey(partname))
        {
            WriteParts(kmc()[partname]);
        }
        if (klp().ContainsKey(partname))
        {
            WriteRelationEntries(memStream, klp()[partname]);
        }

        writer.EndElement();
        writer.Flush();
        this.archive.tjb(relationFilename, memStream, false, System.IO.FileAttributes.Archive);
    }

    /// <summary>
    /// For each entry, passes its name plus the entry's `Key` and `Value` to `kni`. Both are cast
    /// to string, so a non-string value throws `InvalidCastException`.
    /// </summary>
    private void WriteRelationEntries(MemoryStream memStream, Dictionary<string, DictionaryEntry> entries)
    {
        foreach (KeyValuePair<string, DictionaryEntry> item in entries)
        {
            string name = item.Key;
            DictionaryEntry de = item.Value;

            string target = (string)de.Key;
            string relId = (string)de.Value;
            kni(memStream, name, target, relId);
        }
    }

    /// <summary>
    /// Returns true only for a paragraph holding 1 to 4 items whose first item is a page `Field`
    /// and whose last is a field-end `FieldMark`. For example, [page Field, run, end FieldMark]
    /// gives 3 items and true; the same with five items gives false. Tables and structured document
    /// tags always give false.
    /// </summary>
    private bool IsPageNumberField(BodyRegion currentItem)
    {
        bool isPageNumber = false;
        if (currentItem is Table || currentItem is StructureDocumentTag)
        {
            return isPageNumber;
        }

        Paragraph element = currentItem as Paragraph;
        if (element.Items.Count > 0 && element.Items.Count <= 4)
        {
            Field tmpField = element.Items[0] as Field;
            FieldMark tmpFieldEnd = element.Items[element.Items.Count - 1] as FieldMark;

            if (tmpField != null && tmpField.Type == FieldType.FieldPage && tmpFieldEnd != null && tmpFieldEnd.Type == FieldMarkType.FieldEnd)
            {
                isPageNumber = true;
            }
        }
        return isPageNumber;
    }

    private void WriteRootPart(OpcPackage item)
    {
        WritePartByName(item, "");
    }

    private void WriteRootRelations(OpcPackage item)
    {
        WritePartByName(item, "");
    }

    private void WriteContentTypesPart(OpcPackage item)
    {
        WritePartByName(item, "");
    }

    /// <summary>
    /// Does nothing when `item` is null or `ahay` finds no container for `title`. Relationship
    /// parts are processed only when `ahat` has at least one entry.
    /// </summary>
    private void WritePartByName(OpcPackage item, string title)
    {
        PartContainer itemBody = default(PartContainer);
        if (item != null)
        {
            itemBody = item.ahay(title);
        }
        if (itemBody != null)
        {
            WriteEntries(itemBody, "");
            if (itemBody.ahat().Count > 0)
            {
                WriteRelationshipParts(item, itemBody);
            }
        }
    }

    private void WriteRelationshipParts(OpcPackage item, PartContainer itemBody)
    {
        XmlReader odsPackageReader = null;
        Dictionary<string, DictionaryEntry> odsClass = null;
        foreach (string key in itemBody.ahat().Keys)
        {
            ContentPart itemStream = itemBody.ahat()[key];
            if ((itemStream.fbr()) == null)
                continue;

            if (itemStream.fbr().Length <= 0)
                continue;

            // The stream is rewound because it may sit at its end after being filled; parsing from
            // there would read nothing.
            itemStream.fbr().Position = 0;

            odsPackageReader = XmlReader.Create(itemStream.fbr());
            odsClass = new Dictionary<string, DictionaryEntry>();
            ReadAttributeMap(odsPackageReader, odsClass);

            // An empty map means the root element did not match or no node carried all three
            // attributes, so there is nothing to copy.
            if (odsClass.Count <= 0)
                continue;

            WriteManifestEntries(item, odsClass);
        }
    }

    private void WriteManifestEntries(OpcPackage item, Dictionary<string, DictionaryEntry> odsClass)
    {
        DocumentPart doc = null;
        foreach (DictionaryEntry de in odsClass.Values)
        {
            string relationType = (string)de.Key;
            string pipeID = (string)de.Value;

            // Entries whose target contains the marker are skipped entirely and do not count
            // toward `namedPartCount`.
            if (pipeID.IndexOf("") != -1)
            {
                continue;
            }

            pipeID = pipeID.Replace("", "xl/NSC");
            doc = item.ahaz(pipeID);
            // A part is stored only if the package resolves it and `archive.tje` returns a
            // negative value for the path. This keeps the same path from being added twice when
            // several relationship parts reference it.
            if (doc != null && this.archive.tje(pipeID) < 0)
            {
                this.archive.tjb(pipeID, doc.fbr() as MemoryStream, false, System.IO.FileAttributes.Archive);
                string extension = Path.GetExtension(pipeID);
                if (!string.IsNullOrEmpty(extension) && extension.StartsWith(""))
                {
                    // Drops the leading character and lowercases the rest, so an extension such as
                    // `.PNG` is passed on as `png`.
                    extension = extension.Substring(1);
                    RecordPartAlias(extension.ToLower(), relationType);
                }
            }

            // This check runs whether or not the part was stored above, so each matching entry
            // bumps the count.
            if (pipeID.IndexOf("") != -1)
            {
                hasBookmarks = true;
                namedPartCount++;
            }
        }
    }

    private void RecordPartAlias(string extension, string relationType)
    {
        // Adds to `klo` at most once, because the add is guarded by the `ContainsKey` check.
        if (extension == "")
        {
            if (!klo().ContainsKey("") && relationType.Contains(""))
            {
                klo().Add(extension, "");
            }
        }
    }

    private void ReadAttributeMap(XmlReader xmlReader, Dictionary<string, DictionaryEntry> rootPartContainer)
    {
        string pipeId = null;
        string target = null;
        string type = null;

        xmlReader.MoveToContent();

        // On a non-matching root element, the element is consumed and the map is left empty.
        if (xmlReader.LocalName != "")
        {
            xmlReader.ReadInnerXml();
            return;
        }

        // Reads one node per pass and records each node that has all three attributes, keyed by
        // the first. `Dictionary.Add` throws on a duplicate key. The loop ends at a node with the
        // stop name or at end of input.
        do
        {
            xmlReader.Read();
            pipeId = xmlReader.GetAttribute("");
            target = xmlReader.GetAttribute("");
            type = xmlReader.GetAttribute("");
            if (pipeId != null && target != null && type != null)
            {
                DictionaryEntry newDictEntry = new DictionaryEntry(type, target);
                rootPartContainer.Add(pipeId, newDictEntry);
            }
        }
        while (xmlReader.LocalName != "" && !xmlReader.EOF);
    }

    private void WriteDefaultPart(OpcPackage item)
    {
        if (item != null)
        {
            // A null title is passed here, unlike the named parts, which go through
            // `WritePartByName`.
            WriteEntries(item, null);
        }
    }
}
