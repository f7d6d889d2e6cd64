/*
 * Reads an XML property list and registers each named property in the DocumentWriter taken from
 * the host. ReadProperties checks the root through ReadRoot, then walks the child elements and
 * passes each matching one to ReadProperty. ReadProperty reads that element's typed value
 * children, and SetPropertyValue converts each text by its type name. An unknown type name or a
 * failed conversion stores the raw text instead. ReadRoot must run first, because it sets the
 * atomized namespace strings that ReadProperty compares by reference.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal class PropertyListReader {
    private SheetRegistry registry;
    private string rootNamespace;
    private string valueNamespace;
    private DocumentWriter properties;

    internal PropertyListReader(SheetRegistry owner) {
        registry = owner;
        // The target is fetched once here, so every property read by this instance lands in the
        // same DocumentWriter.
        properties = registry.Host.acym().rfm();
    }

    internal void ReadProperties(XmlTextReader reader) {
        ReadRoot(reader);
        // An empty root has no children and no separate end tag, so reading past it would run into
        // content that follows the root.
        if (reader.IsEmptyElement) {
            return;
        }

        reader.Read();
        // The loop stops at the root's end tag. Every branch moves the reader forward, either by
        // Skip or because ReadProperty consumes the whole element.
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
                reader.Skip();
                continue;
            }

            ReadProperty(reader);
        }
    }

    internal void ReadProperty(XmlTextReader reader) {
        string name = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        // An element without a name or without content is skipped whole, and nothing is registered
        // for it.
        if (reader.IsEmptyElement || name == null || name.Length == 0) {
            reader.Skip();
            return;
        }

        // property stays null when there is no link attribute, and the values are then registered
        // by name through klf or klg.
        CellValue2 property = null;
        string link = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        if (link != null) {
            property = properties.klf(name, link);
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }

            // A reference comparison is enough here because ReadRoot added the namespace to this
            // reader's NameTable, and XmlTextReader returns names atomized from that table.
            if (!object.ReferenceEquals((object)reader.NamespaceURI, (object)valueNamespace)) {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            // ReadElementString consumes the element and its end tag, which advances the loop.
            string text = CellTokenMapper.UnescapeName(reader.ReadElementString());
            SetPropertyValue(property, name, text, localName);
        }

        // Consumes the property element's own end tag, leaving the reader on its next sibling.
        reader.ReadEndElement();
    }

    private void SetPropertyValue(CellValue2 property, string name, string text, string type) {
        try {
            int typeCode;
            if (type == null) {
                SetText(property, name, text);
                return;
            }

            // The type-name table is built on the first call and cached in a static field, so
            // every reader instance shares it afterwards.
            if (FunctionTable.azei == null) {
                Dictionary<string, int> typeCodes = new Dictionary<string, int>(8);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 0);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 1);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 2);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 3);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 4);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 5);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 6);
                typeCodes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 7);
                FunctionTable.azei = typeCodes;
            }

            if (!FunctionTable.azei.TryGetValue(type, out typeCode)) {
                SetText(property, name, text);
                return;
            }

            // Codes 1 to 3 share integer parsing, 4 and 5 share double parsing, and 6 is boolean.
            // Any other code keeps the text.
            switch (typeCode) {
                case 0:
                    DateTime dateTime = DateTime.ParseExact(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), CultureInfo.InvariantCulture);
                    if (property != null) {
                        property.Value = dateTime;
                    } else {
                        properties.klf(name, dateTime);
                    }

                    break;
                case 1:
                case 2:
                case 3:
                    int number = CellTokenMapper.ParseInt32(text);
                    if (property != null) {
                        property.Value = number;
                    } else {
                        properties.klf(name, number);
                    }

                    break;
                case 4:
                case 5:
                    double real = CellTokenMapper.ParseDouble(text);
                    if (property != null) {
                        property.Value = real;
                    } else {
                        properties.klf(name, real);
                    }

                    break;
                case 6:
                    // The value is true only when the lowercased text equals one fixed string, and
                    // any other text gives false.
                    bool value = text.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    if (property != null) {
                        property.Value = value;
                    } else {
                        properties.klf(name, value);
                    }

                    break;
                default:
                    SetText(property, name, text);
                    break;
            }
        } catch {
            SetText(property, name, text);
        }
    }

    private void SetText(CellValue2 property, string name, string text) {
        if (property != null) {
            property.Value = text;
        } else {
            properties.klg(name, text);
        }
    }

    private void ReadRoot(XmlTextReader reader) {
        // Significant whitespace can produce text nodes between elements, and the loops skip these
        // as non-element nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the table's shared string instance, which is what the
        // ReferenceEquals checks rely on.
        rootNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        valueNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        reader.MoveToContent();
        // The root must be an element in the root namespace with the expected local name.
        // Otherwise a RecordException with InvalidFormat is thrown.
        if (reader.NodeType != XmlNodeType.Element
            || !object.ReferenceEquals((object)reader.NamespaceURI, (object)rootNamespace)
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
    }
}
