/*
 * Reads spreadsheet XML with a forward-only XmlTextReader and turns its elements into objects held
 * by the shared Context. Each method handles one element. It reads the unqualified attributes it
 * knows and loops over the children, handing matching child elements to a deeper method and
 * skipping the rest. It then consumes the end tag so the caller's loop resumes at the next
 * sibling. ReadRoot has to run before ReadSection, because it stores the atomized namespace string
 * in MainNamespaceUri, which ReadSection compares by reference.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    private void ReadEntry(XmlTextReader reader)
    {
        // The cursor is registered in Context.Items before any attribute is parsed, so even an
        // empty element leaves an entry that later steps can find.
        SheetCursor cursor = new SheetCursor(Context.Items);
        Context.Items.AddItem(cursor);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Attributes in any namespace are ignored; only unqualified names are matched.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 4))
                {
                    // State becomes 0 only when the value matches this text; any other value
                    // leaves it as constructed.
                    if (reader.Value == RecordTableEnumerator.b("", 4))
                    {
                        cursor.State = 0;
                    }
                }
                else if (name == RecordTableEnumerator.b("", 4))
                {
                    cursor.index = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            // This returns the reader from its last attribute to the element node, which
            // IsEmptyElement and Read below need.
            reader.MoveToElement();
        }
        // A self-closing element has no end tag, so Skip steps past it and ReadEndElement must not
        // run.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Read enters the first child. Every pass of the loop must advance the reader, through a
        // child method or Skip, or the loop never reaches the parent's end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over comments, processing instructions and whitespace, so the
            // name test sees an element or an end tag.
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 4))
            {
                // Only an element node is parsed; a non-element node that has the same name is
                // skipped.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadStyleDetail(reader, cursor);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // This consumes the closing tag, leaving the reader at the following sibling for the
        // caller.
        reader.ReadEndElement();
    }

    /// <summary>
    /// This reads no attributes of its own; each matching child goes to ReadItem, which creates and
    /// registers its own object.
    /// </summary>
    private void ReadEntries(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadItem(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadItem(XmlTextReader reader)
    {
        // The value reader is added to Context.Document before its attributes are set, so it is
        // registered even if the element is empty.
        CellValueReader valueReader = new CellValueReader(context.Schema);
        Context.Document.AddEntry(valueReader);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }
                if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.RankIndex = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.ModeFlag = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.ExtraIndex = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.DepthValue = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    // Unlike the integer attributes, this one is converted by
                    // SpreadsheetCodec.ParseFunctionId.
                    valueReader.FormatStyle = SpreadsheetCodec.ParseFunctionId(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.ValueText = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.LabelText = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.TagText = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 1))
                {
                    valueReader.OffsetValue = EnumTextConverter2.ParseInt(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The nested section is read into valueReader.Sheet first, so the loop below
                    // sees every entry it produced.
                    WorksheetReader6.ReadSection(reader, valueReader.Sheet);
                    for (int index = 0; index < valueReader.Sheet.CellStore().Count; index++)
                    {
                        StyleEntry2 entry = valueReader.Sheet.CellStore().GetEntry(index);
                        // For each entry of kind Top10, the field at RankIndex gets that entry's
                        // Priority. RankIndex therefore comes from the attributes read above. With
                        // several Top10 entries, the last one wins: priorities 3 then 5 leave
                        // limit at 5.
                        if (entry.Kind() == ChartType2.Top10)
                        {
                            PivotField2 field = Context.Cells().GetField(valueReader.RankIndex);
                            // The cast requires Top10 entries to hold ItemState values; any other
                            // value type throws InvalidCastException.
                            field.limit = ((ItemState)entry.Value()).Priority;
                        }
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadSection(XmlTextReader reader)
    {
        EntryCollection8 entries = null;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // The collection is fetched only for a non-empty element, after the empty case has
        // returned.
        entries = Context.GetReader;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Reference equality works because XmlTextReader hands out names atomized in its
            // NameTable, and ReadRoot stored MainNamespaceUri from that same table. Children in
            // any other namespace are skipped.
            if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    ReadElement(reader, entries);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadElement(XmlTextReader reader, EntryCollection8 entries)
    {
        // AddWithFlag returns the new slot's position, and the builder filled below is taken from
        // that slot.
        int position = entries.AddWithFlag();
        SheetBuilder builder = entries[position];
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 14))
                {
                    builder.Sequence = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 14))
                {
                    // This attribute is converted by SpreadsheetCodec.ParseMode instead of as an
                    // integer.
                    builder.ModeCode = SpreadsheetCodec.ParseMode(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadGroup(reader, builder);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Every matching child is passed the same builder, so several children all add to one builder.
    /// </summary>
    private void ReadGroup(XmlTextReader reader, SheetBuilder builder)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadStyleSheet(reader, builder);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRoot(XmlTextReader reader)
    {
        // With Significant, the reader reports only significant whitespace and drops whitespace
        // between markup.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // This moves past the XML declaration and comments onto the root element.
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // A namespace that CellTokenMapper does not recognise stops parsing with
        // UnsupportedNamespace, and the message carries the rejected URI.
        if (!CellTokenMapper.IsPresent(namespaceUri))
        {
            throw new CriteriaException(StatusCode.UnsupportedNamespace, RecordTableEnumerator.b("", 6) + namespaceUri);
        }
        // A root that is not an element, or has a different local name, throws
        // ApplicationException.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 6))
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 6));
        }
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the single stored instance of the string, which is what makes the
        // reference comparison in ReadSection valid.
        MainNamespaceUri = nameTable.Add(namespaceUri);
    }
}
