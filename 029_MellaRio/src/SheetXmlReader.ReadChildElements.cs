/*
 * Reads a nested spreadsheet-style XML fragment into a PivotField2 and the shared Context by
 * recursive descent with an XmlTextReader. ReadSheetElement handles its own element's attributes
 * and its Data, Cell and Comment children, and ReadChildElements descends through Column, Table
 * and Row elements in turn. Each Column gets a new RecordFlags2 that replaces field.holder, and
 * each Row appends one CellFormat6 to that holder's list. Every method starts on its element's
 * start tag and leaves the reader just past that element, so the caller's loop can continue.
 */
using System;
using System.Xml;
using System.Collections;

internal partial class SheetXmlReader
{
    private void ReadSheetElement(XmlTextReader reader, PivotField2 field)
    {
        string value, localName;
        if (reader.HasAttributes)
        {
            // Only attributes with no namespace are read. MoveToElement afterwards returns the
            // reader to the element, so the IsEmptyElement check and Read that follow apply to the
            // element and not to the last attribute.
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                localName = reader.LocalName;
                if (localName == "Index")
                {
                    field.label = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        // A self-closing element has no end tag, so ReadEndElement would fail. Skip moves past it
        // instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Every branch below advances with Skip. Without this, the loop would keep seeing the
            // same node.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // Children here are matched by local name only, in any namespace.
            if (reader.LocalName == "Data")
            {
                value = reader.GetAttribute("Type");
                if (value == "DateTime")
                {
                    field.SetIsLocked(true);
                }
                reader.Skip();
            }
            else if (reader.LocalName == "Cell")
            {
                value = reader.GetAttribute("MergeAcross");
                field.attributes.Reference = EnumTextConverter2.ParseMode3(value);
                reader.Skip();
            }
            else if (reader.LocalName == "Comment")
            {
                value = reader.GetAttribute("StyleID");
                // AllowCopy can only be turned on here, never off. By contrast, AllowPrint is set
                // on every Comment, so a missing HideNote clears it, and the last Comment in the
                // element decides the value.
                if (value == "s76")
                {
                    Context.AllowCopy = true;
                }
                value = reader.GetAttribute("HideNote");
                if (value == "1")
                {
                    Context.AllowPrint = true;
                }
                else
                {
                    Context.AllowPrint = false;
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
    private void ReadChildElements(XmlTextReader reader, PivotField2 field)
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
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // ReferenceEquals matches only when MainNamespaceUri is the same string instance as
            // the reader's atomized namespace string, for example one taken from the reader's
            // NameTable. An equal but separate string never matches, and the child is skipped.
            if (object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
            {
                if (reader.LocalName == "Column")
                {
                    this.ReadStyleBlock(reader, field);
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
    private void ReadStyleBlock(XmlTextReader reader, PivotField2 field)
    {
        RecordFlags2 flags = new RecordFlags2();
        string localName;
        // The holder is assigned before any attributes are parsed, so a later Column replaces an
        // earlier one's flags on the field.
        field.holder = flags;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                localName = reader.LocalName;
                if (localName == "Hidden")
                {
                    // Any value other than "1" clears the flag. A missing Hidden attribute leaves
                    // the RecordFlags2 default.
                    if (reader.Value == "1")
                    {
                        flags.SetActive(true);
                    }
                    else
                    {
                        flags.SetActive(false);
                    }
                }
                else if (localName == "Width")
                {
                    // The parsed short is narrowed to a byte, which keeps only the low 8 bits, so
                    // 300 becomes 44.
                    flags.aluv = (byte)EnumTextConverter2.ParseShort(reader.Value);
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
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
            {
                if (reader.LocalName == "Table")
                {
                    this.ReadNestedItems(reader, flags, field);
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
    private void ReadNestedItems(XmlTextReader reader, RecordFlags2 flags, PivotField2 field)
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
            // Unlike the other loops, this one tests only the local name, so a Row element in any
            // namespace is read.
            if (reader.LocalName == "Row" && reader.NodeType == XmlNodeType.Element)
            {
                this.ReadItemElement(reader, flags, field);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
    private void ReadItemElement(XmlTextReader reader, RecordFlags2 flags, PivotField2 field)
    {
        int index;
        string indexText, localName;
        CellFormat6 format;
        format = new CellFormat6();
        // The format is added to the list before its attributes are read, so every Row, even an
        // empty one, adds exactly one entry in document order.
        flags.aluz.Add(format);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                localName = reader.LocalName;
                if (localName == "Height")
                {
                    format.Span((ushort)EnumTextConverter2.ParseUInt(reader.Value));
                    // For any height other than 65534, the height is passed to the cells object.
                    // The code is then chosen from field.kind: kinds 1, 2 and 4 map to the same
                    // code, and any other kind leaves Code unset. For example, kind 2 with Height
                    // 20 gives Code 2, while Height 65534 gives Code 8.
                    if (format.Span() != 65534)
                    {
                        Context.Cells().anyq(format.Span());
                        if (field.kind == (MellaRio.AxisTypes)1)
                        {
                            format.Code(1);
                        }
                        else if (field.kind == (MellaRio.AxisTypes)2)
                        {
                            format.Code(2);
                        }
                        else if (field.kind == (MellaRio.AxisTypes)4)
                        {
                            format.Code(4);
                        }
                    }
                    else
                    {
                        format.Code(8);
                    }
                }
                else if (localName == "AutoFitHeight")
                {
                    // Only "1" changes IsCustom, setting it to false. Any other value or a missing
                    // attribute leaves it unchanged.
                    if (reader.Value == "1")
                    {
                        format.IsCustom(false);
                    }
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
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
            {
                if (reader.LocalName == "Cell")
                {
                    indexText = reader.GetAttribute("Index");
                    index = EnumTextConverter2.ParseInt(indexText);
                    field.SetLevelValue(index);
                    // Items stays null for a Row that has no Cell children, so readers of Items
                    // must handle null.
                    if (format.Items == null)
                    {
                        format.Items = new ArrayList();
                    }
                    // Each Cell's Index goes both to the field and into this row's list. The
                    // Cell's content is then skipped as a whole.
                    format.Items.Add(index);
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
