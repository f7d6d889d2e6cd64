/*
 * Reads parts of a spreadsheet's XML through a forward-only XmlReader: rich text runs, shared
 * string entries, lists of cell format indexes and cell style records. Each method expects the
 * reader to sit on a particular node and leaves it moved past what it consumed, and callers depend
 * on that position to continue reading. Strings go into aprt.InnerSST, formats into
 * aprt.InnerExtFormats and styles into aprt.InnerStyles. ReadStyles empties aprt.InnerStyles
 * before refilling it. ReadNamedElement hands each matching child to AppendText, which grows one
 * RichTextString2.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
#region Methods

    #region READING

    /// <summary>
    /// Walks sibling nodes until one has the given local name or an end element is reached, merging
    /// each matching child element into one rich string and skipping every other node whole; with
    /// no matches the result is an empty RichTextString2.
    /// </summary>
    private RichTextString2 ReadNamedElement(System.Xml.XmlReader reader, string name)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 9));

        if (string.IsNullOrEmpty(name))
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));

        RichTextString2 result = new RichTextString2();

        // The node whose local name equals name is not consumed, so the caller is left positioned
        // on it.
        while (reader.LocalName != name)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                break;

            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
            {
                // AppendText reads through this child's closing tag itself, so no Skip is needed
                // on this branch.
                AppendText(reader, result);
            }
            else
            {
                reader.Skip();
            }
        }
        return result;
    }

    /// <summary>
    /// Steps into the current element, appends the text of its children and remembers a font index;
    /// on reaching its closing tag it inserts one run over the appended text, but only if both a
    /// font index and a start offset were set.
    /// </summary>
    private void AppendText(System.Xml.XmlReader reader, RichTextString2 richText)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));

        if (richText == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));

        // -1 means "not seen yet", and the check before InsertRun relies on it to suppress a run.
        int fontIndex = -1;
        int start = -1;

        reader.Read();

        while (true)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                reader.Skip();
                if (fontIndex >= 0 && start >= 0)
                {
                    // Example: text of length 5 plus appended "abc" gives start 5 and an end
                    // argument of 8 - 1 = 7, the index of the last appended character.
                    richText.InsertRun(start, richText.GetText().Length - 1, fontIndex);
                }
                return;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // A later font element overwrites this value, so only the last one read in the
                // element is applied.
                fontIndex = ReadFontIndex(reader, null);
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else
                {
                    // Captured before appending, so it is the offset of the first new character.
                    start = richText.GetText().Length;
                    reader.Read();
                    string text = reader.Value;
                    // Every occurrence of the string returned by RecordTableEnumerator.b is
                    // removed before the text is appended.
                    text = text.Replace(RecordTableEnumerator.b("", 4), string.Empty);
                    if (string.IsNullOrEmpty(text))
                    {
                        // An empty piece clears the font index, so no run is inserted unless a
                        // later font element sets it again.
                        fontIndex = -1;
                    }
                    richText.SetText(richText.GetText() + text);
                    // Moves past the text node; if that lands on the closing tag of the same
                    // element, the next Skip passes it too.
                    reader.Skip();
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 4))
                    {
                        reader.Skip();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Requires the reader on a "name" element. Its content is decoded with XmlConvert.DecodeName,
    /// stripped of underscores and registered in the shared string table, and the returned index is
    /// passed back; writetoSST is handed straight to AddIncrease.
    /// </summary>
    private int ReadSharedString(System.Xml.XmlReader reader, bool writetoSST)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 12));

        if (reader.LocalName != "name")
            throw new System.Xml.XmlException(RecordTableEnumerator.b("", 12));

        MellaRio.Core.Spreadsheet.SSTDictionary dic = aprt.InnerSST;
        reader.Read();
        string s = System.Xml.XmlConvert.DecodeName(reader.Value);
        // Example: "_x0041_b_c" decodes to "Ab_c" and is stored as "Abc".
        s = s.Replace("_", string.Empty);
        int i = dic.AddIncrease(s, writetoSST);
        reader.Skip();
        // The first Skip passes the text node, and the closing tag is skipped only when the
        // cleaned string is non-empty.
        if (!string.IsNullOrEmpty(s))
        {
            reader.Skip();
        }
        return i;
    }

    /// <summary>
    /// Like ReadSharedString, but also hands back the decoded text through text. An element with no
    /// content registers an empty string with writetoSST forced to true.
    /// </summary>
    private int ReadSharedStringIndex(System.Xml.XmlReader reader, bool writetoSST, out string text)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (reader.LocalName != "name")
            throw new System.Xml.XmlException(RecordTableEnumerator.b("", 14));

        MellaRio.Core.Spreadsheet.SSTDictionary dic = aprt.InnerSST;

        reader.Read();

        if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
        {
            text = string.Empty;
            reader.Skip();
            return aprt.InnerSST.AddIncrease(string.Empty, true);
        }

        text = System.Xml.XmlConvert.DecodeName(reader.Value);
        // text keeps its underscores; only the key added to the table has them removed.
        string b = text;
        b = b.Replace("_", string.Empty);

        int t = dic.AddIncrease(b, writetoSST);
        // Two Skips move past the text node and then the closing tag.
        reader.Skip();
        reader.Skip();
        return t;
    }

    /// <summary>
    /// Requires the reader on an "xf" element. Each child element is parsed by ReadCellFormat and
    /// passed to AddEntry, and the extended index of the returned format is collected in document
    /// order. An empty element yields null rather than an empty list.
    /// </summary>
    private List<int> ReadFormatIndexes(System.Xml.XmlReader reader, List<int> formatIndexes, List<MellaRio.Core.Spreadsheet.XlsFill> m_oFill, List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> m_oBorder, string EncodingVersiondStyleID)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (formatIndexes == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (m_oFill == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (m_oBorder == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "xf")
            throw new System.Xml.XmlException("unexpect node :" + reader.LocalName);

        if (reader.IsEmptyElement)
        {
            return null;
        }

        reader.Read();
        List<int> result = new System.Collections.Generic.List<int>();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                ExtendedFormat2 format = ReadCellFormat(reader, formatIndexes, m_oFill, m_oBorder, null, null, EncodingVersiondStyleID);
                format = aprt.InnerExtFormats.AddEntry(format);
                result.Add(format.GetExtendedIndex());
            }
            // Also moves past non-element nodes such as whitespace, so the loop always advances.
            reader.Skip();
        }
        return result;
    }

    /// <summary>
    /// Same walk as ReadFormatIndexes, but formats go through AttachItem and ReadCellFormat
    /// receives a parent index list plus false.
    /// </summary>
    private List<int> ReadFormatIndexesWithParent(System.Xml.XmlReader reader, List<int> formatIndexes, List<MellaRio.Core.Spreadsheet.XlsFill> m_oFill, List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> m_oBorder, List<int> ints, string EncodingVersiondStyleID)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));

        List<int> lstInd;
        // Falls back to BuildDefaultXfList when ints is null; this happens before the remaining
        // argument checks run.
        if (ints != null)
            lstInd = ints;
        else
            lstInd = BuildDefaultXfList();

        if (formatIndexes == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (m_oFill == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (m_oBorder == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "xf")
            throw new System.Xml.XmlException("unexpect node :" + reader.LocalName);

        if (reader.IsEmptyElement)
        {
            return null;
        }

        reader.Read();
        List<int> result = new System.Collections.Generic.List<int>();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                ExtendedFormat2 format = ReadCellFormat(reader, formatIndexes, m_oFill, m_oBorder, lstInd, false, EncodingVersiondStyleID);
                format = aprt.InnerExtFormats.AttachItem(format);
                result.Add(format.GetExtendedIndex());
            }
            reader.Skip();
        }
        return result;
    }

    /// <summary>
    /// After entering the element, it rebuilds aprt.InnerStyles from the child elements: "named"
    /// children go to ReadCellStyle, and any other child is read past node by node.
    /// </summary>
    private void ReadStyles(System.Xml.XmlReader reader, System.Collections.Generic.List<int> DxfID)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (DxfID == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 13));

        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 13))
            throw new System.Xml.XmlException("unexpect node :" + reader.Name);

        reader.Read();
        // Clearing here means styles from an earlier read are replaced, not merged.
        aprt.InnerStyles.Clear();

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "named")
                {
                    ReadCellStyle(reader, DxfID);
                }
                else
                {
                    // Reads forward until an end element with the compared local name is current;
                    // the Skip after the loop then moves past it.
                    while (true)
                    {
                        if (reader.LocalName == RecordTableEnumerator.b("", 13))
                        {
                            if (reader.LocalName != RecordTableEnumerator.b("", 13) || reader.NodeType != System.Xml.XmlNodeType.EndElement)
                                break;
                        }
                        reader.Read();
                        if (reader.LocalName == RecordTableEnumerator.b("", 13) && reader.NodeType == System.Xml.XmlNodeType.EndElement)
                            break;
                    }
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Creates a Style record through RecordFactory, fills it from whichever attributes are present
    /// and appends it to aprt.InnerStyles; an absent attribute leaves the record's default value.
    /// </summary>
    private void ReadCellStyle(System.Xml.XmlReader reader, System.Collections.Generic.List<int> DxfID)
    {
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));
        if (DxfID == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));

        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "name")
            throw new System.Xml.XmlException("unexpect node :" + reader.LocalName);

        StyleRecord2 result = (StyleRecord2)RecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);

        if (reader.MoveToAttribute("val"))
        {
            result.SetStyleName(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            int e = System.Xml.XmlConvert.ToInt32(reader.Value);
            // The attribute is a position in DxfID, and the value found there is stored cut to
            // ushort. Example: DxfID [0, 15, 20] with value 2 stores 20; a position outside the
            // list throws ArgumentOutOfRangeException.
            result.SetXfIndex((ushort)DxfID[e]);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            int c = System.Xml.XmlConvert.ToInt32(reader.Value);
            result.SetNameLength((byte)c);
            // This attribute marks the style as built in, but a later attribute can override that.
            result.SetIsBuiltIn(true);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            // Stores the negation of the parsed boolean, so "true" sets built-in to false.
            result.SetIsBuiltIn(!System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            result.SetLevel(System.Xml.XmlConvert.ToByte(reader.Value));
        }

        aprt.InnerStyles.Add(result);
    }

    #endregion READING
    #endregion
}
