/*
 * Reads the child elements of a table- or row-formatting XML element from an XmlReader and applies
 * them to a Table and the RowFormat obtained for its owner. ReadTableElement walks the children
 * and hands each recognised name to a helper; children it does not recognise are either stored as
 * raw captured nodes or stepped over with SkipElement2. ReadRowRevision sets the shared
 * formatRevisionEnabled flag, records an old-format revision and then reenters ReadTableElement,
 * so nested options and captured nodes go to the revision targets until the flag is cleared.
 * ReadTableOptions gets its value from ReadLookFlags, and ReadCellPaddings fills a Paddings object
 * from its own child elements.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents.Converters;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader
{
    private void CheckTableStyle(XmlTableFormat format)
    {
        string.IsNullOrEmpty(format.StyleName);
    }

    /// <summary>
    /// Walks the children of the current element until the reader reaches a node with the same
    /// local name, which is normally its end tag, or EOF. The reader is left on that node. Branches
    /// that use table need owner to be a Table or a TableRow, because any other owner leaves table
    /// null.
    /// </summary>
    private void ReadTableElement(XmlReader reader, IDocumentObject owner)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        RowFormat rowFormat = GetRowFormat(owner);
        bool captured = false;
        reader.Read();
        SkipWhitespaceNodes(reader);
        Table table = owner as Table;
        // A row reaches its table through OwnerTable, so table-level settings found under a row
        // still go to the table.
        if (owner is TableRow)
        {
            table = (owner as TableRow).OwnerTable;
        }

        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Reset for each child, so only a child stored by the capture branch escapes
            // SkipElement2 below.
            captured = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    // A bare element with no attributes counts as on. Otherwise ParseBoolValue
                    // decides.
                    if (reader.AttributeCount <= 0)
                    {
                        rowFormat.Bidi = true;
                    }
                    else
                    {
                        rowFormat.Bidi = ParseBoolValue(reader);
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadTableStyle(reader, table);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    // Property key 4230 holds the PreferredWidth that the three width-type
                    // branches update in place.
                    PreferredWidth widthSetter = rowFormat.GetPropertyValue(4230) as PreferredWidth;
                    string widthType = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4), attributeNames[WelriTec.BookmarkStart.b("", 4)]);
                    if (widthType == WelriTec.BookmarkStart.b("", 4))
                    {
                        widthSetter.SetWidthType(FtsWidth.Auto);
                        widthSetter.SetWidth(0f);
                    }
                    else if (widthType == WelriTec.BookmarkStart.b("", 4))
                    {
                        float percent = float.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 4), attributeNames[WelriTec.BookmarkStart.b("", 4)]), CultureInfo.InvariantCulture);
                        widthSetter.SetWidthType(FtsWidth.Percentage);
                        // The attribute is divided by 50 before it is stored, so a value of 5000
                        // becomes 100 and 2500 becomes 50.
                        widthSetter.SetWidth(percent / 50f);
                    }
                    else if (widthType == WelriTec.BookmarkStart.b("", 4))
                    {
                        // Going through decimal lets Convert.ToInt32 round to the nearest integer,
                        // with halves going to even, so 1440.5 twips becomes 1440 and not a
                        // truncated value.
                        int width = Convert.ToInt32(Convert.ToDecimal(ParseLengthToTwips(reader.GetAttribute(WelriTec.BookmarkStart.b("", 4), attributeNames[WelriTec.BookmarkStart.b("", 4)]))));
                        widthSetter.SetWidth(width);
                        widthSetter.SetWidthType(FtsWidth.Point);
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadObjectBorders(reader, owner);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    rowFormat.HasCellSpacing = true;
                    // ReadTwipsAttribute returns float.MaxValue when it has no value, so the
                    // existing spacing is kept, while HasCellSpacing has already been set.
                    float spacing = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 4), attributeNames[WelriTec.BookmarkStart.b("", 4)]);
                    if (spacing != float.MaxValue)
                    {
                        rowFormat.CellSpacingEx = spacing;
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    rowFormat.HorizontalAlignment = ReadRowAlignment(reader);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadPaddings(reader, owner);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    string indent = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4), attributeNames[WelriTec.BookmarkStart.b("", 4)]);
                    if (!string.IsNullOrEmpty(indent))
                    {
                        rowFormat.RowIndent = ParseScaledValue(indent);
                    }
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadLayoutType(reader, rowFormat);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4) || name == WelriTec.BookmarkStart.b("", 4))
                {
                    // Both revision element names are handled here. ReadRowRevision recurses into
                    // this method for the nested properties.
                    ReadRowRevision(reader, rowFormat, owner);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    table.SetDeleteRev(true);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    table.SetInsertRev(true);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadTablePositioning(reader, table);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadTextWrapping(reader, table);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadBackground(reader, rowFormat);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadTableOptions(reader, table);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadTableTitle(reader, table);
                }
                else if (name == WelriTec.BookmarkStart.b("", 4))
                {
                    ReadTableDescription(reader, table);
                }
                else if (reader.LocalName != string.Empty && !(owner is TableRow))
                {
                    if (formatRevisionEnabled)
                    {
                        table.TrackTblFormat.NodeArray2010.Add(CaptureNodeToStream(reader));
                    }
                    else
                    {
                        table.DocxTableFormat.NodeArray2010.Add(CaptureNodeToStream(reader));
                    }
                    captured = true;
                }

                if (!captured)
                {
                    // Consumes only the start tag, plus an immediately matching end tag. The
                    // children of an element with content are visited by this loop as ordinary
                    // nodes.
                    SkipElement2(reader);
                }
            }
            else
            {
                reader.Read();
            }
            SkipWhitespaceNodes(reader);
        }
    }

    /// <summary>
    /// Sets formatRevisionEnabled before recursing, so nested ReadTableOptions and captured nodes
    /// target the revision, and clears it once the nested element has been read. The RowFormat
    /// built through ᜀ from format.OwnerBase becomes the old format stored in FormatRevision2.
    /// </summary>
    private void ReadRowRevision(XmlReader reader, RowFormat format, IDocumentObject owner)
    {
        formatRevisionEnabled = true;
        string author = reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), attributeNames[WelriTec.BookmarkStart.b("", 15)]);
        DateTime date = XmlDateConverter.ToDateTime(reader.GetAttribute(WelriTec.BookmarkStart.b("", 15), attributeNames[WelriTec.BookmarkStart.b("", 15)]));
        RowFormat oldFormat = new RowFormat(document);
        oldFormat.ᜀ(format.OwnerBase);
        format.FormatRevision = new FormatRevision2(oldFormat, author, date);
        format.IsChangedFormat = true;
        // Moves off the revision start tag onto its first child, which the recursive call treats
        // as its own properties element. That call leaves the reader on the child's closing tag,
        // and the caller's SkipElement2 then steps past it.
        reader.Read();
        SkipWhitespaceNodes(reader);
        ReadTableElement(reader, owner);
        formatRevisionEnabled = false;
    }

    /// <summary>
    /// Reads one node past the current one. If the next non-whitespace node is the end tag with the
    /// same name, that is consumed too, so an element written as separate empty start and end tags
    /// is skipped whole.
    /// </summary>
    private void SkipElement2(XmlReader reader)
    {
        string name = reader.LocalName;
        reader.Read();
        SkipWhitespaceNodes(reader);
        string current = reader.LocalName;
        if (reader.NodeType == XmlNodeType.EndElement && name == current)
        {
            reader.Read();
        }
    }

    private void ReadTableTitle(XmlReader reader, Table table)
    {
        string title = reader.GetAttribute(WelriTec.BookmarkStart.b("", 19), attributeNames[WelriTec.BookmarkStart.b("", 19)]);
        // A missing attribute leaves the existing title. An empty string is still assigned.
        if (title != null)
        {
            table.Title = title;
        }
    }

    private void ReadTableDescription(XmlReader reader, Table table)
    {
        string description = reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), attributeNames[WelriTec.BookmarkStart.b("", 11)]);
        if (description != null)
        {
            table.TableDescription = description;
        }
    }

    private void ReadTableOptions(XmlReader reader, Table table)
    {
        string value = ReadLookFlags(reader, WelriTec.BookmarkStart.b("", 12));
        if (value == null)
        {
            return;
        }

        // The text is parsed as hexadecimal, and an invalid value throws FormatException. The XOR
        // with 1536 flips those two bits: "4A0" gives 1184 and then 672, and a single-bit result
        // "1" gives 1537.
        int num = int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        WelriTec.Documents.Convertors.TableStyleOptions tableOptions = (WelriTec.Documents.Convertors.TableStyleOptions)(num ^ 1536);
        if (formatRevisionEnabled)
        {
            (table.TableFormat.FormatRevision.ᜀ() as RowFormat).TableOption = tableOptions;
        }
        else
        {
            table.TableFormat.TableOption = tableOptions;
        }
    }

    private bool IsTableAttribute(string name)
    {
        // Ordinal, case-sensitive comparison against four fixed names.
        return name == WelriTec.BookmarkStart.b("", 19)
            || name == WelriTec.BookmarkStart.b("", 19)
            || name == WelriTec.BookmarkStart.b("", 19)
            || name == WelriTec.BookmarkStart.b("", 19);
    }

    /// <summary>
    /// Returns the named attribute verbatim when it is present. Otherwise it reads a fallback
    /// attribute as hex and returns one binary digit chosen by name. It returns null when both
    /// attributes are missing or when the name matches no branch.
    /// </summary>
    private string ReadLookFlags(XmlReader reader, string name)
    {
        string attribute = reader.GetAttribute(name, attributeNames[WelriTec.BookmarkStart.b("", 1)]);
        if (attribute != null)
        {
            return attribute;
        }

        string text = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), attributeNames[WelriTec.BookmarkStart.b("", 1)]);
        if (text == null)
        {
            return attribute;
        }

        // Padding to 11 digits puts bit 10 at index 0, so index i holds bit 10−i. For example,
        // "4A0" is 1184, which becomes "10010100000", and indexes 0, 3 and 5 read "1". Values of
        // 2048 or more give longer strings and shift the indexes.
        string bits = Convert.ToString(Convert.ToInt32(text, 16), 2).PadLeft(11, '0');
        if (name == null)
        {
            return attribute;
        }

        if (name == WelriTec.BookmarkStart.b("", 1))
        {
            attribute = bits.Substring(5, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 1))
        {
            attribute = bits.Substring(4, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 1))
        {
            attribute = bits.Substring(3, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 1))
        {
            attribute = bits.Substring(2, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 1))
        {
            attribute = bits.Substring(1, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 1))
        {
            attribute = bits.Substring(0, 1);
        }
        return attribute;
    }

    private void ReadCellPaddings(XmlReader reader, Paddings paddings)
    {
        float value = float.MaxValue;
        // Only two element names are accepted. Any other current element throws XmlException
        // before the reader moves.
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 12) && reader.LocalName != WelriTec.BookmarkStart.b("", 12))
        {
            throw new XmlException(WelriTec.BookmarkStart.b("", 12));
        }

        string elementName = reader.LocalName;
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        SkipWhitespaceNodes(reader);
        // Each pass advances exactly one node, so unknown children are stepped through node by
        // node. A nested child with the outer element's name would end the loop early.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null)
                {
                    if (name == WelriTec.BookmarkStart.b("", 12))
                    {
                        value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 12), attributeNames[WelriTec.BookmarkStart.b("", 12)]);
                        // float.MaxValue from ReadTwipsAttribute means no value, so that side
                        // keeps its previous padding.
                        if (value != float.MaxValue)
                        {
                            paddings.Top = value;
                        }
                    }
                    else if (name == WelriTec.BookmarkStart.b("", 12))
                    {
                        value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 12), attributeNames[WelriTec.BookmarkStart.b("", 12)]);
                        if (value != float.MaxValue)
                        {
                            paddings.Left = value;
                        }
                    }
                    else if (name == WelriTec.BookmarkStart.b("", 12))
                    {
                        value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 12), attributeNames[WelriTec.BookmarkStart.b("", 12)]);
                        if (value != float.MaxValue)
                        {
                            paddings.Bottom = value;
                        }
                    }
                    else if (name == WelriTec.BookmarkStart.b("", 12))
                    {
                        value = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 12), attributeNames[WelriTec.BookmarkStart.b("", 12)]);
                        if (value != float.MaxValue)
                        {
                            paddings.Right = value;
                        }
                    }
                }
            }
            reader.Read();
        }
    }
}
