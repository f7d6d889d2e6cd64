/*
 * Reads table and row properties from an XmlReader into a Table, its TableFormat and a RowFormat,
 * and copies table formatting down onto rows. ReadTableElement walks the children of a property
 * element, turns each child's local name into a small integer through a shared dictionary built on
 * first use, and hands each case to its own reader method. Elements it does not recognise are
 * stored whole on the table. ReadRowRevision sets the shared inRevision flag, saves a
 * FormatRevision snapshot and calls ReadTableElement again, so that ReadTableOptions and the
 * default branch write to revision targets until the flag is cleared. ReadFlagBits returns a
 * single flag digit, taken either from a named attribute or from one bit of a hex attribute.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// Copies the table's format onto one row. A default TableFormat leaves the row as it is.
    /// Otherwise all properties are copied, and Scaling and LayoutType are also set explicitly.
    /// </summary>
    private void ApplyTableFormatToRow(TableRow row, Table table)
    {
        if (table.TableFormat.IsDefault)
        {
            return;
        }
        table.TableFormat.CopyPropertiesTo(row.RowFormat);
        row.RowFormat.Scaling = table.TableFormat.Scaling;
        row.RowFormat.LayoutType = table.TableFormat.LayoutType;
        // Border marking only happens when the string read through epe(4006) is non-empty. A null
        // or empty value ends the method after the plain copy.
        if (string.IsNullOrEmpty((string)table.TableFormat.epe(4006)))
        {
            return;
        }
        Borders tableBorders = table.TableFormat.Borders;
        Borders rowBorders = row.RowFormat.Borders;
        // The same test is repeated for all six borders. A table border that HasValue(2) and whose
        // type is None sets HasNoneStyle on the row's matching border. A table border with any
        // other type leaves the row border unchanged.
        if (tableBorders.Bottom.HasValue(2) && tableBorders.Bottom.BorderType == BorderStyle.None)
        {
            rowBorders.Bottom.HasNoneStyle = true;
        }
        if (tableBorders.Left.HasValue(2) && tableBorders.Left.BorderType == BorderStyle.None)
        {
            rowBorders.Left.HasNoneStyle = true;
        }
        if (tableBorders.Right.HasValue(2) && tableBorders.Right.BorderType == BorderStyle.None)
        {
            rowBorders.Right.HasNoneStyle = true;
        }
        if (tableBorders.Top.HasValue(2) && tableBorders.Top.BorderType == BorderStyle.None)
        {
            rowBorders.Top.HasNoneStyle = true;
        }
        if (tableBorders.Horizontal.HasValue(2) && tableBorders.Horizontal.BorderType == BorderStyle.None)
        {
            rowBorders.Horizontal.HasNoneStyle = true;
        }
        if (tableBorders.Vertical.HasValue(2) && tableBorders.Vertical.BorderType == BorderStyle.None)
        {
            rowBorders.Vertical.HasNoneStyle = true;
        }
    }

    private void ValidateTableStyle(XmlTableFormat format)
    {
        string.IsNullOrEmpty(format.StyleName);
    }

    /// <summary>
    /// Reads the children of the current element into the row format of owner and into its table.
    /// The owner can be a Table or a TableRow; for a row, the row's OwnerTable is used. An empty
    /// element is left unread.
    /// </summary>
    private void ReadTableElement(XmlReader reader, IDocumentObject owner)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The loop stops at the first node with this local name, which is normally the closing
        // tag, or at the end of input.
        string elementName = reader.LocalName;
        RowFormat rowFormat = FindRowFormat(owner);
        bool handled = false;
        // Moves from the start tag to the first child that is not whitespace.
        reader.Read();
        SkipWhitespace(reader);
        Table table = owner as Table;
        if (owner is TableRow)
        {
            table = (owner as TableRow).OwnerTable;
        }
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Reset for each child. Only the default branch sets it, so every recognised element
            // is then passed through SkipElement after its handler.
            handled = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string localName = reader.LocalName;
                int id = -1;
                if (localName != null)
                {
                    // The name-to-case dictionary is built once and kept in the static
                    // LookupTables.ahsr. All readers share it, and it maps 19 names to cases 0 to
                    // 18.
                    if (LookupTables.ahsr == null)
                    {
                        Dictionary<string, int> names = new Dictionary<string, int>(19);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 0);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 1);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 2);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 3);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 4);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 5);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 6);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 7);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 8);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 9);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 10);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 11);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 12);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 13);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 14);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 15);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 16);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 17);
                        names.Add(WelriTec.BookmarkStart.b("", 7), 18);
                        LookupTables.ahsr = names;
                    }
                    if (!LookupTables.ahsr.TryGetValue(localName, out id))
                    {
                        // TryGetValue sets id to 0 when it fails, which would select case 0.
                        // Resetting id to -1 sends unknown names to the default branch instead.
                        id = -1;
                    }
                }
                switch (id)
                {
                    case 0:
                        // An element with no attributes counts as true. When attributes are
                        // present, ShouldSkipElement decides the value.
                        if (reader.AttributeCount <= 0)
                        {
                            rowFormat.Bidi = true;
                        }
                        else
                        {
                            rowFormat.Bidi = ShouldSkipElement(reader);
                        }
                        break;
                    case 1:
                        ReadTableStyle(reader, table);
                        break;
                    case 2:
                        {
                            PreferredWidth2 preferredWidth = rowFormat.dck(4230) as PreferredWidth2;
                            string widthType = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
                            // Three width kinds are handled. Auto stores width 0. Percentage
                            // divides the attribute by 50, so 5000 gives 100. The third kind
                            // converts the ParseTwips2 result to decimal and rounds it to a whole
                            // number before storing it as a point width. Any other type leaves the
                            // width unchanged.
                            if (widthType == WelriTec.BookmarkStart.b("", 7))
                            {
                                preferredWidth.vqd(WidthType2.Auto);
                                preferredWidth.vqb(0f);
                            }
                            else if (widthType == WelriTec.BookmarkStart.b("", 7))
                            {
                                float percent = float.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]), CultureInfo.InvariantCulture);
                                preferredWidth.vqd(WidthType2.Percentage);
                                preferredWidth.vqb(percent / 50f);
                            }
                            else if (widthType == WelriTec.BookmarkStart.b("", 7))
                            {
                                int width = Convert.ToInt32(Convert.ToDecimal(ParseTwips2(reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]))));
                                preferredWidth.vqb(width);
                                preferredWidth.vqd(WidthType2.Point);
                            }
                            break;
                        }
                    case 3:
                        ReadTableBorders(reader, owner);
                        break;
                    case 4:
                        {
                            // HasCellSpacing is set even if no spacing value is read.
                            // ReadTwipsAttribute's float.MaxValue result leaves CellSpacingEx at
                            // its current value.
                            rowFormat.HasCellSpacing = true;
                            float cellSpacing = ReadTwipsAttribute(reader, WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
                            if (cellSpacing != float.MaxValue)
                            {
                                rowFormat.CellSpacingEx = cellSpacing;
                            }
                            break;
                        }
                    case 5:
                        rowFormat.HorizontalAlignment = ReadRowAlignment(reader);
                        break;
                    case 6:
                        ReadObjectPaddings(reader, owner);
                        break;
                    case 7:
                        {
                            string indent = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
                            // A missing or empty indent attribute keeps the current RowIndent.
                            if (!string.IsNullOrEmpty(indent))
                            {
                                rowFormat.RowIndent = ParseSingle(indent);
                            }
                            break;
                        }
                    case 8:
                        ReadRowLayout(reader, rowFormat);
                        break;
                    case 9:
                    // Both revision element names go through the same reader, which reads the
                    // nested property element itself.
                    case 10:
                        ReadRowRevision(reader, rowFormat, owner);
                        break;
                    case 11:
                        table.SetDeleteRev(true);
                        break;
                    case 12:
                        table.SetInsertRev(true);
                        break;
                    case 13:
                        ReadTablePositioning(reader, table);
                        break;
                    case 14:
                        ReadTableWrapping(reader, table);
                        break;
                    case 15:
                        ReadRowShading(reader, rowFormat);
                        break;
                    case 16:
                        ReadTableOptions(reader, table);
                        break;
                    case 17:
                        ReadTableTitle(reader, table);
                        break;
                    case 18:
                        ReadTableDescription(reader, table);
                        break;
                    default:
                        // Unknown elements are kept only when the owner is not a TableRow. The
                        // stored node goes to DocxTableFormat, or to TrackTblFormat while a
                        // revision is being read. Marking it handled stops SkipElement from
                        // running on top of ReadNodeToStream.
                        if (reader.LocalName != string.Empty && !(owner is TableRow))
                        {
                            if (!inRevision)
                            {
                                table.DocxTableFormat.NodeArray2010.Add(ReadNodeToStream(reader));
                            }
                            else
                            {
                                table.TrackTblFormat.NodeArray2010.Add(ReadNodeToStream(reader));
                            }
                            handled = true;
                        }
                        break;
                }
                if (!handled)
                {
                    SkipElement(reader);
                }
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Records a format change for the row. The shared inRevision flag stays set while the nested
    /// element is read, so nested handlers write their values to revision targets.
    /// </summary>
    private void ReadRowRevision(XmlReader reader, RowFormat rowFormat, IDocumentObject owner)
    {
        inRevision = true;
        string author = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
        DateTime date = NumberParser.adfh(reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]));
        // The previous format is a new RowFormat tied to this document and set up through apb with
        // the row's OwnerBase. It becomes the FormatRevision together with the author and the date
        // parsed from the attributes.
        RowFormat previousFormat = new RowFormat(document);
        previousFormat.apb(rowFormat.OwnerBase);
        rowFormat.FormatRevision = new FormatRevision2(previousFormat, author, date);
        rowFormat.IsChangedFormat = true;
        // Moves into the revision element so that the recursive call starts on the nested property
        // element and uses that element's name as its end marker.
        reader.Read();
        SkipWhitespace(reader);
        ReadTableElement(reader, owner);
        inRevision = false;
    }

    /// <summary>
    /// Reads one node past the current one, skipping whitespace. It also reads past a matching end
    /// tag if one comes next, so an empty element or one with only whitespace inside is consumed
    /// completely. An element that has child elements is left positioned at its first child.
    /// </summary>
    private void SkipElement(XmlReader reader)
    {
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        string currentName = reader.LocalName;
        if (reader.NodeType == XmlNodeType.EndElement && elementName == currentName)
        {
            reader.Read();
        }
    }

    private void ReadTableTitle(XmlReader reader, Table table)
    {
        string title = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), namespaceUris[WelriTec.BookmarkStart.b("", 7)]);
        // A missing attribute keeps the current Title. An empty attribute is still assigned.
        if (title != null)
        {
            table.Title = title;
        }
    }

    private void ReadTableDescription(XmlReader reader, Table table)
    {
        string description = reader.GetAttribute(WelriTec.BookmarkStart.b("", 5), namespaceUris[WelriTec.BookmarkStart.b("", 5)]);
        // Same rule as the title: only a missing attribute keeps the existing TableDescription.
        if (description != null)
        {
            table.TableDescription = description;
        }
    }

    private void ReadTableOptions(XmlReader reader, Table table)
    {
        string value = ReadFlagBits(reader, WelriTec.BookmarkStart.b("", 4));
        // No flag found means the current TableOption is kept.
        if (value == null)
        {
            return;
        }
        // The flag text is parsed as hex, so a "0" or "1" from ReadFlagBits gives 0 or 1. XOR with
        // 1536 flips bits 9 and 10. For example, 0x4A0 (1184) becomes 672 and 1 becomes 1537.
        int flags = int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        TableOptions options = (TableOptions)(flags ^ 1536);
        // Outside a revision the option goes to the live TableFormat. During ReadRowRevision it
        // goes to the RowFormat returned by the format revision's abwg().
        if (!inRevision)
        {
            table.TableFormat.TableOption = options;
        }
        else
        {
            (table.TableFormat.FormatRevision.abwg() as RowFormat).TableOption = options;
        }
    }

    /// <summary>
    /// Returns true if the name matches any of four compared names.
    /// </summary>
    private bool IsTableOptionName(string name)
    {
        if (name == WelriTec.BookmarkStart.b("", 17) || name == WelriTec.BookmarkStart.b("", 17) || name == WelriTec.BookmarkStart.b("", 17) || name == WelriTec.BookmarkStart.b("", 17))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A named attribute is returned unchanged when present. Otherwise the hex attribute is
    /// converted to an 11-digit binary string and one digit is selected according to the name. If
    /// neither attribute exists, or the name matches no branch, the method returns null.
    /// </summary>
    private string ReadFlagBits(XmlReader reader, string name)
    {
        string value = reader.GetAttribute(name, namespaceUris[WelriTec.BookmarkStart.b("", 14)]);
        if (value != null)
        {
            return value;
        }
        string hexValue = reader.GetAttribute(WelriTec.BookmarkStart.b("", 14), namespaceUris[WelriTec.BookmarkStart.b("", 14)]);
        if (hexValue == null)
        {
            return value;
        }
        // Digit index i is bit 10 minus i. For example, 0x4A0 becomes "10010100000", and
        // Substring(5, 1) returns "1" for bit 5. Values above 0x7FF produce longer strings, so the
        // same indexes then point at higher bits.
        string bits = Convert.ToString(Convert.ToInt32(hexValue, 16), 2).PadLeft(11, '0');
        if (name == WelriTec.BookmarkStart.b("", 14))
        {
            value = bits.Substring(5, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 14))
        {
            value = bits.Substring(1, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 14))
        {
            value = bits.Substring(4, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 14))
        {
            value = bits.Substring(3, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 14))
        {
            value = bits.Substring(2, 1);
        }
        else if (name == WelriTec.BookmarkStart.b("", 14))
        {
            value = bits.Substring(0, 1);
        }
        return value;
    }
}
