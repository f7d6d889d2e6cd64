/*
 * Reads the child elements of a table or row property element from an XmlReader and applies them
 * to the owner's RowFormat and its Table. ParseNode walks the children, maps each local name
 * through a shared lookup to an id, and either sets a value directly or calls a helper;
 * unrecognised children of a table owner are kept as copied nodes. ReadRowRevision sets the
 * fieldOpen flag, attaches a RevisionInfo holding a fresh RowFormat, and re-enters ParseNode on
 * the nested element, so that while the flag is set, kept nodes and style options go to the
 * revision side. ReadTableLook feeds ReadTableStyleOptions, and ReadCellPaddings fills a Paddings
 * from four child elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Interface;
using WelriTec;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Expects the reader on the property element's start tag and returns with it on the first
    /// later node whose local name equals that tag's name, or at end of file. An empty element is
    /// left where it is. Cases 1, 11 to 14 and 16 to 18, and the copying of unknown elements,
    /// dereference table, so owner must then be a Table or a TableRow.
    /// </summary>
    private void ParseNode(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        int key = 2;
        string endName;
        WelriTec.Formatting.RowFormat rowFormat;
        bool consumed;
        WelriTec.Table table;
        PreferredWidth width;
        string widthType;
        float spacing;
        string indent;
        string name;

        if (reader.IsEmptyElement)
        {
            return;
        }
        endName = reader.LocalName;
        rowFormat = GetRowFormat(owner);
        consumed = false;
        reader.Read();
        SkipToElement(reader);
        // A row owner supplies its table through OwnerTable; any owner that is neither a Table nor
        // a TableRow leaves table null.
        table = owner as WelriTec.Table;
        if (owner is WelriTec.TableRow)
        {
            table = (owner as WelriTec.TableRow).OwnerTable;
        }

        while (reader.LocalName != endName && !reader.EOF)
        {
            // Reset on every pass, so one element's copy does not suppress skipping the next
            // element.
            consumed = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            name = reader.LocalName;
            int id = 0;
            bool known = false;
            if (name != null)
            {
                // The name-to-id map, for ids 0 to 18, is built on first use and stored in the
                // shared KeywordTables field for every later call; Dictionary.Add would throw if
                // two produced names were equal.
                if (KeywordTables.TokenTable062 == null)
                {
                    Dictionary<string, int> lookup = new Dictionary<string, int>(19);
                    lookup.Add(BookmarkStart.b("", key), 0);
                    lookup.Add(BookmarkStart.b("", key), 1);
                    lookup.Add(BookmarkStart.b("", key), 2);
                    lookup.Add(BookmarkStart.b("", key), 3);
                    lookup.Add(BookmarkStart.b("", key), 4);
                    lookup.Add(BookmarkStart.b("", key), 5);
                    lookup.Add(BookmarkStart.b("", key), 6);
                    lookup.Add(BookmarkStart.b("", key), 7);
                    lookup.Add(BookmarkStart.b("", key), 8);
                    lookup.Add(BookmarkStart.b("", key), 9);
                    lookup.Add(BookmarkStart.b("", key), 10);
                    lookup.Add(BookmarkStart.b("", key), 11);
                    lookup.Add(BookmarkStart.b("", key), 12);
                    lookup.Add(BookmarkStart.b("", key), 13);
                    lookup.Add(BookmarkStart.b("", key), 14);
                    lookup.Add(BookmarkStart.b("", key), 15);
                    lookup.Add(BookmarkStart.b("", key), 16);
                    lookup.Add(BookmarkStart.b("", key), 17);
                    lookup.Add(BookmarkStart.b("", key), 18);
                    KeywordTables.TokenTable062 = lookup;
                }
                // When the name is absent from the map, known stays false and the element goes to
                // the unknown-element branch below.
                known = KeywordTables.TokenTable062.TryGetValue(name, out id);
            }

            if (known)
            {
                switch (id)
                {
                    case 0:
                        // An element with no attributes counts as on; otherwise ReadToggleValue
                        // decides from its attributes.
                        if (reader.AttributeCount <= 0)
                        {
                            rowFormat.Bidi = true;
                        }
                        else
                        {
                            rowFormat.Bidi = ReadToggleValue(reader);
                        }
                        break;
                    case 1:
                        ReadTableStyle(reader, table);
                        break;
                    case 2:
                        // Changes the PreferredWidth already held by the row format in place. A
                        // type attribute that matches none of the three compared names leaves the
                        // width as it was.
                        width = rowFormat.GetPropertyValue(4230) as PreferredWidth;
                        widthType = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                        if (widthType == BookmarkStart.b("", key))
                        {
                            width.SetWidthType(WelriTec.FtsWidth.Auto);
                            width.SetValue(0f);
                        }
                        else if (widthType == BookmarkStart.b("", key))
                        {
                            // The attribute is divided by 50 before storing, so 5000 becomes 100.
                            // A missing or non-numeric value makes float.Parse throw.
                            float percent = float.Parse(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]), System.Globalization.CultureInfo.InvariantCulture);
                            width.SetWidthType(WelriTec.FtsWidth.Percentage);
                            width.SetValue(percent / 50f);
                        }
                        else if (widthType == BookmarkStart.b("", key))
                        {
                            // Convert.ToInt32 on a decimal rounds half to even, so normalized text
                            // of 1440.5 is stored as 1440.
                            int points = Convert.ToInt32(Convert.ToDecimal(NormalizeNumber(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]))));
                            width.SetValue((float)points);
                            width.SetWidthType(WelriTec.FtsWidth.Point);
                        }
                        break;
                    case 3:
                        ReadObjectBorders(reader, owner);
                        break;
                    case 4:
                        // HasCellSpacing is set even when ReadTwipsAttribute returns the
                        // float.MaxValue marker; CellSpacingEx then keeps its earlier value.
                        rowFormat.HasCellSpacing = true;
                        spacing = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                        if (spacing != float.MaxValue)
                        {
                            rowFormat.CellSpacingEx = spacing;
                        }
                        break;
                    case 5:
                        rowFormat.HorizontalAlignment = ReadRowAlignment(reader);
                        break;
                    case 6:
                        ReadPaddings(reader, owner);
                        break;
                    case 7:
                        indent = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                        if (!string.IsNullOrEmpty(indent))
                        {
                            rowFormat.RowIndent = ParseTwips(indent);
                        }
                        break;
                    case 8:
                        ReadLayout(reader, rowFormat);
                        break;
                    case 9:
                    // Ids 9 and 10 share one revision reader, which parses the nested element
                    // itself.
                    case 10:
                        ReadRowRevision(reader, rowFormat, owner);
                        break;
                    case 11:
                        // Marks the whole table, not the current row.
                        table.SetDeleteRev(true);
                        break;
                    case 12:
                        table.SetInsertRev(true);
                        break;
                    case 13:
                        ReadTablePositioning(reader, table);
                        break;
                    case 14:
                        ReadTableOverlap(reader, table);
                        break;
                    case 15:
                        ReadShading(reader, rowFormat);
                        break;
                    case 16:
                        ReadTableStyleOptions(reader, table);
                        break;
                    case 17:
                        ReadTableTitle(reader, table);
                        break;
                    case 18:
                        ReadTableDescription(reader, table);
                        break;
                }
            }
            else if (reader.LocalName != string.Empty && !(owner is WelriTec.TableRow))
            {
                // Unknown, non-empty elements under a table owner are copied whole. While
                // fieldOpen is set they go to TrackTblFormat instead of DocxTableFormat. Unknown
                // elements under a row owner are skipped by SkipElement2.
                if (!fieldOpen)
                {
                    table.DocxTableFormat.NodeArray2010.Add(CopyNodeToStream(reader));
                }
                else
                {
                    table.TrackTblFormat.NodeArray2010.Add(CopyNodeToStream(reader));
                }
                // Setting consumed keeps SkipElement2 from also running for this element.
                consumed = true;
            }

            if (!consumed)
            {
                // Elements that were handled in the switch but not copied are skipped past their
                // start tag here.
                SkipElement2(reader);
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Records a formatting revision on rowFormat and then parses the nested element through
    /// ParseNode with the same owner. fieldOpen is true for the whole nested parse and false
    /// afterwards.
    /// </summary>
    private void ReadRowRevision(System.Xml.XmlReader reader, WelriTec.Formatting.RowFormat rowFormat, WelriTec.Interface.IDocumentObject owner)
    {
        string author;
        System.DateTime date;
        WelriTec.Formatting.RowFormat revised;
        int key = 7;
        // Must be set before the nested ParseNode so that unknown elements and style options
        // inside it take the revision path.
        fieldOpen = true;
        author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
        date = InvariantFormat.ParseInvariantDateTime(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
        // The revision's RowFormat gets the same owner as the live format, and the author and date
        // attributes are stored alongside it.
        revised = new WelriTec.Formatting.RowFormat(this.document);
        ((WelriTec.OwnerHolder)revised).SetOwner(rowFormat.OwnerBase);
        rowFormat.FormatRevision = new RevisionInfo(revised, author, date);
        rowFormat.IsChangedFormat = true;
        // Moves from the revision element into its child, which the recursive ParseNode treats as
        // its own start element.
        reader.Read();
        SkipToElement(reader);
        ParseNode(reader, owner);
        fieldOpen = false;
    }

    /// <summary>
    /// Advances one node past the current start tag. If the next node found is the matching end
    /// tag, it is also read past, so a start tag followed directly by its end tag is passed over.
    /// If the element has child elements, the reader stops at the first child, which the calling
    /// loop then handles as the next item.
    /// </summary>
    private void SkipElement2(System.Xml.XmlReader reader)
    {
        string startName, currentName;
        startName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        currentName = reader.LocalName;
        if (reader.NodeType == XmlNodeType.EndElement && startName == currentName)
        {
            reader.Read();
        }
    }

    private void ReadTableTitle(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        int key = 6;
        string title = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
        // A missing attribute leaves the existing title unchanged.
        if (title != null)
        {
            table.Title = title;
        }
    }

    private void ReadTableDescription(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        int key = 2;
        string description = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
        // A missing attribute leaves the existing description unchanged.
        if (description != null)
        {
            table.TableDescription = description;
        }
    }

    private void ReadTableStyleOptions(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        int key = 14;
        // Passes one produced name; ReadTableLook returns that attribute directly, or one binary
        // digit from the hex fallback attribute.
        string look = ReadTableLook(reader, BookmarkStart.b("", key));
        if (look == null)
        {
            return;
        }
        // The text is read as hex, so "04A0" gives 1184, and a single digit "1" from the fallback
        // gives 1.
        int value = int.Parse(look, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
        // The XOR with 1536 (0x600) inverts bits 9 and 10: 1184 (0x4A0) becomes 672 (0x2A0).
        WelriTec.Documents.Converters.TableStyleOptions options = (WelriTec.Documents.Converters.TableStyleOptions)(value ^ 1536);
        // Inside a revision, the options go to the RowFormat held by the table format's revision
        // instead of the live table format.
        if (fieldOpen)
        {
            (table.TableFormat.FormatRevision.GetFormat() as WelriTec.Formatting.RowFormat).TableOption = options;
            return;
        }
        table.TableFormat.TableOption = options;
    }

    private bool IsTableElementName(string name)
    {
        int key = 7;
        // True only when name equals one of the four names produced here.
        return name == BookmarkStart.b("", key)
            || name == BookmarkStart.b("", key)
            || name == BookmarkStart.b("", key)
            || name == BookmarkStart.b("", key);
    }

    private string ReadTableLook(System.Xml.XmlReader reader, string attributeName)
    {
        int key = 12;
        // A direct attribute with the requested name wins and is returned unchanged.
        string result = reader.GetAttribute(attributeName, namespaceUris[BookmarkStart.b("", key)]);
        if (result != null)
        {
            return result;
        }
        // Without the fallback attribute, null is returned.
        string hexValue = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
        if (hexValue == null)
        {
            return result;
        }
        // The hex value is written as binary, padded on the left to 11 digits, and digits are
        // picked by index from the left. For "4A0" (1184) the string is "10010100000", so index 5
        // gives "1" and index 4 gives "0". Values wider than 11 binary digits are not padded, so
        // the indices shift toward the high bits.
        string bits = Convert.ToString(Convert.ToInt32(hexValue, 16), 2).PadLeft(11, '0');
        string option = attributeName;
        if (option == null)
        {
            return result;
        }
        if (option == BookmarkStart.b("", key))
        {
            result = bits.Substring(5, 1);
        }
        else if (option == BookmarkStart.b("", key))
        {
            result = bits.Substring(4, 1);
        }
        else if (option == BookmarkStart.b("", key))
        {
            result = bits.Substring(3, 1);
        }
        else if (option == BookmarkStart.b("", key))
        {
            result = bits.Substring(2, 1);
        }
        else if (option == BookmarkStart.b("", key))
        {
            result = bits.Substring(1, 1);
        }
        else if (option == BookmarkStart.b("", key))
        {
            result = bits.Substring(0, 1);
        }
        // A name matching none of the six compared names returns null.
        return result;
    }

    /// <summary>
    /// Fills paddings from the children of the current element. Each child matched by name sets
    /// Top, Left, Bottom or Right. A child whose twips value comes back as float.MaxValue leaves
    /// that side unchanged.
    /// </summary>
    private void ReadCellPaddings(System.Xml.XmlReader reader, WelriTec.Formatting.Paddings paddings)
    {
        int key = 17;
        string endName;
        string name;
        float value = float.MaxValue;
        // Only two element names are accepted; any other current element throws XmlException.
        if (reader.LocalName != BookmarkStart.b("", key) && reader.LocalName != BookmarkStart.b("", key))
        {
            throw new System.Xml.XmlException(BookmarkStart.b("", key));
        }
        endName = reader.LocalName;
        // An empty element has no children, so paddings stay as they were.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != endName && !reader.EOF)
        {
            // Non-element nodes are passed over one Read at a time, with no SkipToElement call.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            name = reader.LocalName;
            if (name != null)
            {
                if (name == BookmarkStart.b("", key))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                    if (value != float.MaxValue)
                    {
                        paddings.Top = value;
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                    if (value != float.MaxValue)
                    {
                        paddings.Left = value;
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                    if (value != float.MaxValue)
                    {
                        paddings.Bottom = value;
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    value = ReadTwipsAttribute(reader, BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
                    if (value != float.MaxValue)
                    {
                        paddings.Right = value;
                    }
                }
            }
            // Exactly one Read per element means child elements nested inside a padding element
            // are visited as loop items too.
            reader.Read();
        }
    }
}
