/*
 * Reads table, row and cell formatting from XML into document property objects. Each element
 * reader uses the same walk. It returns at once for an empty element and saves the current
 * element's name. It then steps through the child nodes, skipping whitespace, and picks an action
 * by each child element's local name: a setter call or a nested reader such as ReadBorders,
 * ReadCellPaddings or ReadShadingElement. Name-to-index tables are built on first use and kept in
 * static fields on AlignmentLookup, so every later call reuses them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec.Documents;

internal partial class ShapeXmlReader : System.IDisposable {
    /// <summary>
    /// Maps a name to a ConditionalFormattingCode through a cached string-to-index table; null,
    /// unknown names and out-of-range indices all yield FirstRow, so a caller cannot tell them
    /// apart from a real first-row match.
    /// </summary>
    private ConditionalFormattingCode ParseFormattingCode(string name)
    {
        if (name == null) {
            return ConditionalFormattingCode.FirstRow;
        }

        // The twelve-entry table is built only when the static field is still null, then stored
        // for reuse by later calls.
        if (AlignmentLookup.vzg == null) {
            var vzg = new Dictionary<string, int>(12);
            vzg.Add("", 0);
            vzg.Add("", 1);
            vzg.Add("", 2);
            vzg.Add("", 3);
            vzg.Add("", 4);
            vzg.Add("", 5);
            vzg.Add("", 6);
            vzg.Add("", 7);
            vzg.Add("", 8);
            vzg.Add("", 9);
            vzg.Add("", 10);
            vzg.Add("", 11);
            AlignmentLookup.vzg = vzg;
        }

        if (AlignmentLookup.vzg.TryGetValue(name, out var result)) {
            // Indices run first row, last row, odd and even row banding, first column, last
            // column, odd and even column banding, then the four corner cells.
            switch (result) {
            case 0:
                return ConditionalFormattingCode.FirstRow;

            case 1:
                return ConditionalFormattingCode.LastRow;

            case 2:
                return ConditionalFormattingCode.OddRowBanding;

            case 3:
                return ConditionalFormattingCode.EvenRowBanding;

            case 4:
                return ConditionalFormattingCode.FirstColumn;

            case 5:
                return ConditionalFormattingCode.LastColumn;

            case 6:
                return ConditionalFormattingCode.OddColumnBanding;

            case 7:
                return ConditionalFormattingCode.EvenColumnBanding;

            case 8:
                return ConditionalFormattingCode.FirstRowLastCell;

            case 9:
                return ConditionalFormattingCode.FirstRowFirstCell;

            case 10:
                return ConditionalFormattingCode.LastRowLastCell;

            case 11:
                return ConditionalFormattingCode.LastRowFirstCell;
            }
        }

        return ConditionalFormattingCode.FirstRow;
    }
    /// <summary>
    /// Applies each recognized child of the current element to properties; an empty element has no
    /// children, so the method returns and leaves the reader where it was.
    /// </summary>
    private void ReadBorderElement(XmlReader reader, BorderProperties properties)
    {
        if (reader.IsEmptyElement) {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        // The loop continues only while the node is not an end element and its name differs from
        // the saved one, so it stops at the first end element or at any node with the starting
        // element's name.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName) {
            if (reader.NodeType == XmlNodeType.Element) {
                // Eight-entry child-name table, cached the same way as the one in
                // ParseFormattingCode.
                if (AlignmentLookup.vzh == null) {
                    var vzh = new Dictionary<string, int>(8);
                    vzh.Add("", 0);
                    vzh.Add("", 1);
                    vzh.Add("", 2);
                    vzh.Add("", 3);
                    vzh.Add("", 4);
                    vzh.Add("", 5);
                    vzh.Add("", 6);
                    vzh.Add("", 7);
                    AlignmentLookup.vzh = vzh;
                }

                if (AlignmentLookup.vzh.TryGetValue(reader.LocalName, out var result)) {
                    switch (result) {
                    case 0:
                        string attribute = reader.GetAttribute("", "");
                        // The attribute is parsed as an integer with the invariant culture;
                        // long.Parse throws if the attribute is absent (null) or not an integer.
                        properties.hdk(long.Parse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;

                    case 1:
                        string attribute2 = reader.GetAttribute("", "");
                        properties.hdi(long.Parse(attribute2, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;

                    case 2:
                        float value = ReadTwentiethAttribute(reader, "", "");
                        // float.MaxValue is treated here as the no-value result of
                        // ReadTwentiethAttribute, so the setter is skipped and any earlier value
                        // stays.
                        if (value != float.MaxValue) {
                            properties.hdi(value);
                        }

                        break;

                    case 3:
                        string attribute3 = reader.GetAttribute("", "");
                        // The raw value is divided by 20 before it is stored, so an attribute of
                        // 240 becomes 12.
                        properties.hdk(float.Parse(attribute3, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f);
                        break;

                    case 4:
                        properties.hdk(ReadRowAlignment(reader));
                        break;

                    case 5:
                        ReadCellPaddings(reader, properties.hdn());
                        break;

                    case 6:
                        ReadBorders(reader, properties.hdm());
                        break;

                    case 7:
                        // ReadShadingElement reads only attributes of the current element and does
                        // not move the reader.
                        ReadShadingElement(reader, properties);
                        break;
                    }
                }
            }

            // Advancing and then skipping whitespace after every node puts the next significant
            // node under the cursor before the loop test.
            reader.Read();
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Uses the same child walk as ReadBorderElement but compares names in an if-chain, so the
    /// first matching branch wins and later ones are never reached for that child.
    /// </summary>
    private void ReadParagraphElement(XmlReader reader, BorderFormat format)
    {
        if (reader.IsEmptyElement) {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName) {
            if (reader.NodeType == XmlNodeType.Element) {
                string name = reader.LocalName;
                if (name == "") {
                    format.ivu(ReadBoolAttribute(reader));
                } else if (name == "") {
                    format.ivw(ReadBoolAttribute(reader));
                } else if (name == "") {
                    format.ivt(ReadBoolAttribute(reader));
                } else if (name == "") {
                    float value = ReadTwentiethAttribute(reader, "", "");
                    if (value != float.MaxValue) {
                        // As with border properties, a float.MaxValue result leaves the format
                        // unchanged.
                        format.ivt(value);
                    }
                } else if (name == "") {
                    format.ivt(ReadRowAlignment(reader));
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Walks the children of a cell-level element into format, passing nested objects from ftc and
    /// ftb to the padding and border readers.
    /// </summary>
    private void ReadTableElement(XmlReader reader, CellFormat4 format)
    {
        if (reader.IsEmptyElement) {
            return;
        }

        string localName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName) {
            if (reader.NodeType == XmlNodeType.Element) {
                string name = reader.LocalName;
                if (name == "") {
                    // The boolean attribute is inverted before it is stored, so true in the XML
                    // sets false on the format.
                    format.fsx(!ReadBoolAttribute(reader));
                } else if (name == "") {
                    format.fsx(ReadVerticalAlignment(reader));
                } else if (name == "") {
                    ReadCellPaddings(reader, format.ftc());
                } else if (name == "") {
                    ReadBorders(reader, format.ftb());
                } else if (name == "") {
                    // ReadColorValue receives the whole format object rather than a nested part of
                    // it.
                    ReadColorValue(reader, format);
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Reads three attributes of the current element; an attribute that is absent leaves the
    /// matching property untouched.
    /// </summary>
    private void ReadShadingElement(XmlReader reader, BorderProperties properties)
    {
        string attribute = reader.GetAttribute("", "");
        if (attribute != null) {
            // One specific literal value clears the colour to Color.Empty; any other value goes
            // through ParseColor2.
            if (attribute == "") {
                properties.hdi(Color.Empty);
            } else {
                properties.hdi(ParseColor2(attribute));
            }
        }

        attribute = reader.GetAttribute("", "");
        if (attribute != null) {
            if (attribute == "") {
                properties.hdk(Color.Empty);
            } else {
                properties.hdk(ParseColor2(attribute));
            }
        }

        attribute = reader.GetAttribute("", "");
        if (attribute != null) {
            // The third attribute sets a texture style through ParseTextureStyle.
            properties.hdk(ParseTextureStyle(attribute));
        }
    }
}
