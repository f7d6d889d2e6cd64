/*
 * Builds table and hyperlink objects from WordprocessingML as the reader walks an XmlReader. Table
 * grid columns become running offsets in the table's grid lists plus raw widths in
 * `_ColumnWidths`. New tables go into whichever container holds the current paragraph. When a
 * field is open (`PeekField`), the first table created marks that field as a range and joins it.
 * Hyperlinks become a `Field` followed by a separator mark, and sometimes an end mark, appended in
 * that order to the paragraph's items.
 */
using System.Collections.Generic;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Xml;
using System;

partial class DocumentXmlReader : IDisposable
{
	#region ReadTableRows
    /// <summary>
    /// Must be called with the reader on `tblGrid` or `tblPr`. The loop stops at the first end
    /// element, or at any node whose local name matches the opening one.
    /// </summary>
    private void ReadTableRows(System.Xml.XmlReader xmlRead, WelriTec.Table table, bool isTableLGrid)
    {
        string t = "";
        List<float> ls;
        string str = "";
        float p;

        if (xmlRead.LocalName != "tblGrid" && xmlRead.LocalName != "tblPr")
            throw new System.Xml.XmlException("tblGridPrIns");

        t = xmlRead.LocalName;

        // Offsets are cumulative and each one reads the previous last entry, so the chosen list
        // must already hold a seed value. With an empty list, `ls[ls.Count - 1]` throws
        // ArgumentOutOfRangeException.
        ls = table.TableGrid;
        if (isTableLGrid)
        {
            ls = table.TrackTableGrid;
        }

        xmlRead.Read();
        SkipToElement(xmlRead);

        while (xmlRead.NodeType != System.Xml.XmlNodeType.EndElement && xmlRead.LocalName != t)
        {
            if (xmlRead.NodeType != System.Xml.XmlNodeType.Element)
            {
                xmlRead.Read();
                SkipToElement(xmlRead);
                continue;
            }
            if (xmlRead.LocalName == "gridCol")
            {
                str = xmlRead.GetAttribute("w:w", "w");
                if (!string.IsNullOrEmpty(str))
                {
                    // Example: if `ls` is [0] and the widths are 100 then 200, `ls` becomes [0,
                    // 100, 300] and `_ColumnWidths` gets 100 and 200. Widths go to `_ColumnWidths`
                    // whichever list is in use.
                    p = ls[ls.Count - 1];
                    // float.Parse uses the current culture and throws FormatException on
                    // non-numeric text.
                    ls.Add(float.Parse(str) + p);

                    table._ColumnWidths.Add(float.Parse(str));
                }
            }
            else if (xmlRead.LocalName == "tblGrid")
            {
                // Seeds the tracked grid with 0 so the recursive call has a previous offset to add
                // to.
                table.TrackTableGrid.Add(0.0f);
                ReadTableRows(xmlRead, table, true);
            }
            xmlRead.Read();
            SkipToElement(xmlRead);
        }
    }
	#endregion

	#region GetOrCreateTable
	/// <summary>
	/// If no container type matches, the table is added to the document's last section.
	/// </summary>
	private ITable GetOrCreateTable(IDocumentObject paragraph)
	{
		ITable table = null;
		if (paragraph is HeaderFooter)
		{
			HeaderFooter headerFooter = paragraph as HeaderFooter;
			table = headerFooter.AddTable();
		}
		else if (paragraph is Footnote)
		{
			table = (paragraph as Footnote).TextBody.AddTable();
		}
        else if (paragraph is StructureDocumentTag)
        {
            table = ((paragraph as StructureDocumentTag).SDTContent.AddTable());
        }
        else if (paragraph is Comment)
        {
            table = (paragraph as Comment).Body.AddTable();
        }
        else
		{
			table = document.LastSection.AddTable();
		}

		// Only the first table created while a field is open joins its range, because
		// `IsFieldRange` is set here and then blocks this branch for later tables.
		if (PeekField() != null && !PeekField().IsFieldRange)
		{
			PeekField().IsFieldRange = true;
            AddToRange(table as Table);
        }

		return table;
	}

    /// <summary>
    /// At most one container removes the item: the first matching container type that holds it,
    /// otherwise the last section body. Separately, the item is also taken out of the open field's
    /// range if that range has it.
    /// </summary>
    private void DetachFromParent(IDocumentObject container, IDocumentObject item)
    {
        if (container is HeaderFooter && (container as HeaderFooter).Items.Contains(item))
        {
            (container as HeaderFooter).Items.Remove(item);
        }
        else if (container is StructureDocumentTag && (container as StructureDocumentTag).SDTContent.Items.Contains(item))
        {
            (container as StructureDocumentTag).SDTContent.Items.Remove(item);
        }
        else if (container is Footnote && (container as Footnote).TextBody.Items.Contains(item))
        {
            (container as Footnote).TextBody.Items.Remove(item);
        }
        else if (container is Comment && (container as Comment).Body.Items.Contains(item))
        {
            (container as Comment).Body.Items.Remove(item);
        }
        else if (document.LastSection.Body.Items.Contains(item))
        {
            document.LastSection.Body.Items.Remove(item);
        }


        if (PeekField() != null && PeekField().IsFieldRange && PeekField().Range.GetItems().Contains(item))
        {
            PeekField().Range.GetItems().Remove(item);
        }
    }

	/// <summary>
	/// Assumes a field is open; `PeekField()` returning null here throws.
	/// </summary>
	private void AddToRange(WelriTec.DocumentObject paragraph)
	{
        PeekField().Range.GetItems().Add(paragraph);
	}
    #endregion

    #region ReadHyperlink
    /// <summary>
    /// Returns without creating anything when neither `tgtFrame` nor `docLocation` is present. A
    /// `tgtFrame` without a `relatedpart` entry also adds nothing.
    /// </summary>
    private void ReadHyperlink(System.Xml.XmlReader xmlRead, WelriTec.Collections.ParagraphItemCollection paragraph)
    {
        Field field = null;
        Hyperlink link = null;
        string targetFrame = xmlRead.GetAttribute("tgtFrame", "w");
        string docLocation = xmlRead.GetAttribute("docLocation", "w");
        if (targetFrame == null && docLocation == null)
            return;

        field = new Field(document);
        field.Type = FieldType.FieldHyperlink;
        link = new Hyperlink(field);

        // `docLocation` alone gives a bookmark hyperlink whose name is taken as is.
        if (targetFrame == null)
        {
            link.Type = HyperlinkType.Bookmark;
            link.BookmarkName = docLocation;
            AppendItem(field, paragraph);
        }
        else
        {
            DictionaryEntry dictionaryEntry = FindEntry(targetFrame);
            if (dictionaryEntry.Key == null || dictionaryEntry.Key.ToString() != "relatedpart")
                return;

            AppendItem(field, paragraph);
            string str = (string)dictionaryEntry.Value;
            // An entry value such as "HYPERLINKtop" gives the bookmark name "top".
            if (str.StartsWith("HYPERLINK"))
            {
                link.Type = HyperlinkType.Bookmark;
                link.BookmarkName = str.Replace("HYPERLINK", string.Empty);
            }
            else
            {
                // Example: the value "a.png" gives "INCLUDEPICTURE a.png \d". Any "\*" sequences
                // are removed first.
                field.m_fieldValue = "INCLUDEPICTURE " + str.Replace("\\*", "") + " \\d";
                if (flagMap != null && entryMap.ContainsKey(targetFrame) && !GetFlagMap()[targetFrame])
                {
                    field.IsLocal = true;
                }
            }
        }

        // The separator comes after the field in the paragraph and is linked back through
        // `field.Separator`.
        FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
        AppendItem(fieldMark, paragraph);
        field.Separator = fieldMark;

        if (xmlRead.LocalName.ToLower() == "instrText")
        {
            ReadBodyItems(xmlRead, paragraph);
            FieldMark separate = new FieldMark(document, FieldMarkType.FieldEnd);
            AppendItem(separate, paragraph);
            field.End = separate;
        }
    }

    /// <summary>
    /// Gets the hyperlink entry.
    /// </summary>
    /// <param name="entryKey">The entry key.</param>
    /// <returns></returns>
    private DictionaryEntry FindEntry(string entryKey)
    {
        // The default entry has a null Key, which callers treat as not found.
        DictionaryEntry retVal = new DictionaryEntry();
        System.Collections.Generic.Dictionary<string, DictionaryEntry> targetDictionary;
        // For header, footer and theme parts, or in legacy mode, entries come from
        // `LoadXmlEntries`. Header and footer parts pass their own part name as the path, and
        // every other case passes an empty path. All other parts look the key up in `entryMap`.
        if (header.StartsWith("word/header") || header.StartsWith("word/footer")
            || header.StartsWith("word/theme") || inLegacyMode)
        {
            string path = string.Empty;
            if (header.StartsWith("word/header") || header.StartsWith("word/footer"))
            {
                path = header;
            }
            else if (header.StartsWith("Word/media"))
            {
                path = "";
            }
            else if (inLegacyMode)
            {
                path = "";
            }
            else
            {
                path = "";
            }
            targetDictionary = LoadXmlEntries(path);
            if (targetDictionary != null && targetDictionary.ContainsKey(entryKey))
            {
                retVal = targetDictionary[entryKey];
            }
        }
        else if (entryMap.ContainsKey(entryKey))
        {
            retVal = entryMap[entryKey];
        }
        return retVal;
    }
    #endregion

    /// <summary>
    /// Must start on a `fldChar` element, otherwise XmlException is thrown. Child `r` and `p`
    /// elements are dispatched, and other names are skipped. Reading stops at the next node named
    /// `fldChar`, whether it is a start or an end node.
    /// </summary>
    private void ReadBodyItems(System.Xml.XmlReader xmlRead, WelriTec.Collections.ParagraphItemCollection paragraph)
    {
        xmlRead.MoveToElement();
        if (xmlRead.LocalName != "fldChar")
            throw new System.Xml.XmlException("framerd");

        // An empty element returns here, so `characterFormat` keeps its current value.
        if (xmlRead.IsEmptyElement)
            return;

        xmlRead.Read();
        SkipToElement(xmlRead);

        while (xmlRead.LocalName != "fldChar")
        {
            switch (xmlRead.LocalName)
            {
                case "r":
                    ReadFieldRun(xmlRead, paragraph);
                    break;
                case "p":
                    ReadParagraphItems2(xmlRead, paragraph);
                    break;
            }
            xmlRead.Read();
            SkipToElement(xmlRead);
        }

        // After any children are read, the shared `characterFormat` is cleared to null.
        characterFormat = null;
    }
}
