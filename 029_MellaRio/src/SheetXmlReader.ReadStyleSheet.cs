/*
 * Reads one element and its descendants from an XmlTextReader into RecordFlags2 records.
 * ReadStyleSheet and ReadStyleDetail each build a fresh record and fill it from the element's
 * attributes. They look attribute names up in a name-to-index table that is built lazily and held
 * in a static field of LookupTables. Each matching child element then goes to ReadStyleBody, which
 * passes matching grandchildren, with the same record, to ReadRow. The two readers differ in where
 * the record goes: ReadStyleSheet appends it to the builder's Entries, while ReadStyleDetail
 * stores it in the cursor's flags field.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Expects the reader on the start tag. The record is added to builder.Entries before any
    /// attribute is read, so it stays in the list even if parsing later throws, and child content
    /// keeps updating that same instance.
    /// </summary>
    private void ReadStyleSheet(XmlTextReader reader, SheetBuilder builder)
    {
        // Key passed with every text lookup in this method; ReadStyleBody and ReadStyleDetail use
        // their own values.
        int stringKey = 13;
        RecordFlags2 record = new RecordFlags2();
        builder.Entries.Add(record);

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are considered; namespaced ones, including
                // namespace declarations, are skipped.
                if (reader.NamespaceURI != "")
                    continue;
                string name = reader.LocalName;
                if (name == null)
                    continue;
                // The table is built on the first call and cached in a static field, so later
                // elements reuse it. Its eleven entries map attribute names to the case numbers of
                // the switch below, and Add would throw ArgumentException if two names came out
                // equal.
                if (LookupTables.LookupTable025 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(11);
                    table.Add(RecordTableEnumerator.b("", stringKey), 0);
                    table.Add(RecordTableEnumerator.b("", stringKey), 1);
                    table.Add(RecordTableEnumerator.b("", stringKey), 2);
                    table.Add(RecordTableEnumerator.b("", stringKey), 3);
                    table.Add(RecordTableEnumerator.b("", stringKey), 4);
                    table.Add(RecordTableEnumerator.b("", stringKey), 5);
                    table.Add(RecordTableEnumerator.b("", stringKey), 6);
                    table.Add(RecordTableEnumerator.b("", stringKey), 7);
                    table.Add(RecordTableEnumerator.b("", stringKey), 8);
                    table.Add(RecordTableEnumerator.b("", stringKey), 9);
                    table.Add(RecordTableEnumerator.b("", stringKey), 10);
                    LookupTables.LookupTable025 = table;
                }
                int attribute;
                // Attributes not in the table are ignored without error.
                if (!LookupTables.LookupTable025.TryGetValue(name, out attribute))
                    continue;

                switch (attribute)
                {
                    case 0:
                        // True only when the value equals one exact text under ordinal,
                        // case-sensitive comparison; any other value sets false.
                        record.SetActive(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 1:
                        // The parsed number is narrowed to a byte, keeping its low eight bits: 300
                        // becomes 44.
                        record.aluv = (byte)EnumTextConverter2.ParseShort(reader.Value);
                        break;
                    case 2:
                        // The first matching text picks one of four values passed to OrFlags (2,
                        // 4, 1 or 8); text matching none leaves the record untouched.
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(2);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(1);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(8);
                        break;
                    case 3:
                        record.alve = reader.Value == RecordTableEnumerator.b("", stringKey);
                        break;
                    case 4:
                        record.SetSealed(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 5:
                        record.index = (byte)EnumTextConverter2.ParseShort(reader.Value);
                        break;
                    case 6:
                        record.SetLocked(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 7:
                        record.SetReadOnly(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 8:
                        record.SetHidden(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 9:
                        // All four parsed bounds are narrowed to bytes like the numeric cases
                        // above. The record is marked expanded whenever this attribute appears,
                        // whatever range it holds.
                        RangeBounds bounds = EnumTextConverter2.ParseRange(reader.Value);
                        record.alva = (byte)bounds.FirstX;
                        record.group = (byte)bounds.LastX;
                        record.slot = (byte)bounds.FirstY;
                        record.alvd = (byte)bounds.LastY;
                        record.SetExpanded(true);
                        break;
                    case 10:
                        // Tests run in order and the first match picks a group number from 6 down
                        // to 0; an unrecognised value leaves the group unset.
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(6);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(5);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(3);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(2);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(1);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(0);
                        break;
                }
            }
            // Returns the reader from the last attribute to the element node, which IsEmptyElement
            // and Read below need.
            reader.MoveToElement();
        }

        // A self-closing element has no children or end tag; Skip moves past it so the caller
        // continues at the next sibling.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Steps into the first child; the loop then runs until it reaches this element's end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Skips whitespace, comments and processing instructions so the checks see an element
            // or the end tag.
            reader.MoveToContent();
            // The namespace is compared by reference, so a match needs the reader to return the
            // very same string instance as MainNamespaceUri, not just equal text.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                ReadStyleBody(reader, record);
            }
            else
            {
                // Unrecognised nodes are skipped with their whole subtree, which keeps the loop
                // advancing.
                reader.Skip();
            }
        }
        // Consumes the end tag, leaving the reader just after this element.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Walks the children of one element and sends each matching child element to ReadRow with the
    /// record supplied by the caller. Unlike its callers it checks only the local name, so a child
    /// in any namespace is accepted.
    /// </summary>
    private void ReadStyleBody(XmlTextReader reader, RecordFlags2 record)
    {
        int stringKey = 5;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Both conditions must hold; text and other non-element nodes fail the NodeType test
            // and are skipped.
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey)
                && reader.NodeType == XmlNodeType.Element)
            {
                // ReadRow has to leave the reader past the row element, or this loop would not
                // advance.
                ReadRow(reader, record);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Handles attributes and children the same way as ReadStyleSheet, but with its own cached
    /// table, and the new record replaces cursor.flags instead of joining a list. The assignment
    /// happens before parsing, so the cursor holds the record even if parsing stops part way.
    /// </summary>
    private void ReadStyleDetail(XmlTextReader reader, SheetCursor cursor)
    {
        int stringKey = 3;
        RecordFlags2 record = new RecordFlags2();
        cursor.flags = record;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                    continue;
                string name = reader.LocalName;
                if (name == null)
                    continue;
                // Built and cached separately from the table used by ReadStyleSheet, so the two
                // readers never share entries.
                if (LookupTables.LookupTable026 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(11);
                    table.Add(RecordTableEnumerator.b("", stringKey), 0);
                    table.Add(RecordTableEnumerator.b("", stringKey), 1);
                    table.Add(RecordTableEnumerator.b("", stringKey), 2);
                    table.Add(RecordTableEnumerator.b("", stringKey), 3);
                    table.Add(RecordTableEnumerator.b("", stringKey), 4);
                    table.Add(RecordTableEnumerator.b("", stringKey), 5);
                    table.Add(RecordTableEnumerator.b("", stringKey), 6);
                    table.Add(RecordTableEnumerator.b("", stringKey), 7);
                    table.Add(RecordTableEnumerator.b("", stringKey), 8);
                    table.Add(RecordTableEnumerator.b("", stringKey), 9);
                    table.Add(RecordTableEnumerator.b("", stringKey), 10);
                    LookupTables.LookupTable026 = table;
                }
                int attribute;
                if (!LookupTables.LookupTable026.TryGetValue(name, out attribute))
                    continue;

                switch (attribute)
                {
                    case 0:
                        record.SetActive(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 1:
                        record.aluv = (byte)EnumTextConverter2.ParseShort(reader.Value);
                        break;
                    case 2:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(2);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(1);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.OrFlags(8);
                        break;
                    case 3:
                        record.alve = reader.Value == RecordTableEnumerator.b("", stringKey);
                        break;
                    case 4:
                        record.SetSealed(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 5:
                        record.index = (byte)EnumTextConverter2.ParseShort(reader.Value);
                        break;
                    case 6:
                        record.SetLocked(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 7:
                        record.SetReadOnly(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 8:
                        record.SetHidden(reader.Value == RecordTableEnumerator.b("", stringKey));
                        break;
                    case 9:
                        RangeBounds bounds = EnumTextConverter2.ParseRange(reader.Value);
                        record.alva = (byte)bounds.FirstX;
                        record.group = (byte)bounds.LastX;
                        record.slot = (byte)bounds.FirstY;
                        record.alvd = (byte)bounds.LastY;
                        record.SetExpanded(true);
                        break;
                    case 10:
                        // Only four texts are recognised here, mapping to groups 6 down to 3; any
                        // other value leaves the group unset.
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(6);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(5);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            record.SetGroup(3);
                        break;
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
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                // Children go through the same ReadStyleBody as in ReadStyleSheet and fill this
                // record.
                ReadStyleBody(reader, record);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
