/*
 * Reads an XML part with XmlTextReader by walking elements by hand. ReadStyleCollection reads an
 * element's own attributes, then turns a recognized child into a CellElement carrying one of six
 * payload kinds, and hands two of those kinds to ReadStyleEntry and ReadStyleGroup to read their
 * nested children. Each reader method follows the same walk: read attributes, skip and return on
 * an empty element, otherwise step into the children, skip anything not matched, and finish with
 * ReadEndElement. Child and attribute names reach switch cases through dictionaries cached in
 * static ColorIndexTable fields on first use. The two instance methods store a required attribute
 * in static PrefixResolver fields and throw FormulaException3 when it is absent.
 */
using System.Collections.Generic;
using System.Xml;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal partial class StyleSheetReader4
{
    /// <summary>
    /// Expects the reader on the collection's start tag. Only the CellElement built from the last
    /// recognized child survives, because each case replaces element and the add through
    /// node.awmk() happens once after the loop; an empty element or one with no recognized child
    /// adds nothing.
    /// </summary>
    private static void ReadStyleCollection(XmlTextReader reader, ElementNode node)
    {
        // Index stays 0 when its attribute is missing; the two options default to false and true
        // and are overwritten only when their attributes exist.
        int index = 0;
        string indexText = reader.GetAttribute(CellsColor.b("", 5), "");
        if (indexText != null)
        {
            index = ValueConverter4.adtl(indexText);
        }

        bool firstOption = false;
        string optionText = reader.GetAttribute(CellsColor.b("", 5));
        if (optionText != null)
        {
            firstOption = optionText == CellsColor.b("", 5);
        }

        bool secondOption = true;
        optionText = reader.GetAttribute(CellsColor.b("", 5));
        if (optionText != null)
        {
            secondOption = optionText == CellsColor.b("", 5);
        }

        CellElement element = null;
        // Attributes are read before this check because Skip moves the reader past the element,
        // after which they can no longer be reached.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Read steps onto the first child node, and the loop ends at this element's own end tag,
        // so every branch must advance the reader, through Skip or a nested reader, for the loop
        // to finish.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions so the
            // type check sees the next content node.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
                continue;
            }

            // The name-to-case table is built on the first child seen and kept in a static field,
            // so later calls reuse it.
            if (ColorIndexTable.azgv == null)
            {
                Dictionary<string, int> kinds = new Dictionary<string, int>(6);
                kinds.Add(CellsColor.b("", 5), 0);
                kinds.Add(CellsColor.b("", 5), 1);
                kinds.Add(CellsColor.b("", 5), 2);
                kinds.Add(CellsColor.b("", 5), 3);
                kinds.Add(CellsColor.b("", 5), 4);
                kinds.Add(CellsColor.b("", 5), 5);
                ColorIndexTable.azgv = kinds;
            }

            int kind;
            // Child names without an entry in the table are skipped.
            if (!ColorIndexTable.azgv.TryGetValue(localName, out kind))
            {
                reader.Skip();
                continue;
            }

            switch (kind)
            {
                case 0:
                    {
                        // Every CellElement built here gets the index and both options read from
                        // the collection's attributes.
                        element = new CellElement(node.awmk(), index, firstOption, secondOption);
                        element.qrs(ValueKind5.Error);
                        string firstText = reader.GetAttribute(CellsColor.b("", 5));
                        string secondText = reader.GetAttribute(CellsColor.b("", 5));
                        string countText = reader.GetAttribute(CellsColor.b("", 5));
                        string valueText = reader.GetAttribute(CellsColor.b("", 5));
                        bool firstFlag = firstText != CellsColor.b("", 5);
                        bool secondFlag = secondText == CellsColor.b("", 5);
                        // Count defaults to 10 when its attribute is absent; otherwise it is
                        // whatever adtl yields from the text.
                        int count = 10;
                        if (countText != null)
                        {
                            count = ValueConverter4.adtl(countText);
                        }
                        ErrorValue2 errorValue = new ErrorValue2(firstFlag, secondFlag, count);
                        // The error value is attached before its value is set, so if the
                        // conversion below throws, the element still holds the error value without
                        // that value, and the exception is swallowed.
                        element.qrp((object)errorValue);
                        try
                        {
                            errorValue.afri((object)ValueConverter4.adtk(valueText));
                        }
                        catch
                        {
                        }
                        // Skip moves past this child together with any nested content.
                        reader.Skip();
                        break;
                    }
                case 1:
                    {
                        element = new CellElement(node.awmk(), index, firstOption, secondOption);
                        element.qrs(ValueKind5.NamedList);
                        AttributeList2 list = new AttributeList2();
                        element.qrp((object)list);
                        // ReadStyleGroup consumes this child through its end tag, so no Skip
                        // follows; the same holds for ReadStyleEntry below.
                        ReadStyleGroup(reader, list);
                        break;
                    }
                case 2:
                    {
                        element = new CellElement(node.awmk(), index, firstOption, secondOption);
                        element.qrs(ValueKind5.Pieces);
                        PieceCollection pieces = new PieceCollection();
                        element.qrp((object)pieces);
                        ReadStyleEntry(reader, pieces);
                        break;
                    }
                case 3:
                    {
                        string endText = reader.GetAttribute(CellsColor.b("", 5));
                        string periodText = reader.GetAttribute(CellsColor.b("", 5));
                        string overrideText = reader.GetAttribute(CellsColor.b("", 5));
                        element = new CellElement(node.awmk(), index, firstOption, secondOption);
                        element.qrs(ValueKind5.Period);
                        PeriodRange range = new PeriodRange();
                        element.qrp((object)range);
                        // End is first taken from one attribute and then replaced by a second when
                        // that one is present and accepted by NameValidator.adjx; Period is set
                        // only under the same check and otherwise keeps its default.
                        range.End = ValueConverter4.advd(endText);
                        if (periodText != null && NameValidator.adjx(periodText))
                        {
                            range.Period = (object)ValueConverter4.adtk(periodText);
                        }
                        if (overrideText != null && NameValidator.adjx(overrideText))
                        {
                            range.End = (object)ValueConverter4.adtk(overrideText);
                        }
                        reader.Skip();
                        break;
                    }
                case 4:
                    {
                        string flagText = reader.GetAttribute(CellsColor.b("", 5));
                        string numberText = reader.GetAttribute(CellsColor.b("", 5));
                        element = new CellElement(node.awmk(), index, firstOption, secondOption);
                        element.qrs(ValueKind5.Boolean);
                        BooleanValue2 booleanValue = new BooleanValue2(element);
                        element.qrp((object)booleanValue);
                        // The flag is true when its attribute is absent or equals the compared
                        // text.
                        bool flag = flagText == null || flagText == CellsColor.b("", 5);
                        // Two atzp overloads are called, one with the flag and one with the
                        // converted number, and the number text reaches adtl even when its
                        // attribute is missing.
                        booleanValue.atzp(flag);
                        booleanValue.atzp(ValueConverter4.adtl(numberText));
                        reader.Skip();
                        break;
                    }
                case 5:
                    {
                        string indexValueText = reader.GetAttribute(CellsColor.b("", 5));
                        string targetText = reader.GetAttribute(CellsColor.b("", 5));
                        element = new CellElement(node.awmk(), index, firstOption, secondOption);
                        element.qrs(ValueKind5.Cursor);
                        PieceCursor cursor = new PieceCursor(element);
                        element.qrp((object)cursor);
                        // Target and index are applied only when their attributes exist, so a bare
                        // element leaves the cursor at its defaults.
                        if (targetText != null)
                        {
                            cursor.Target = ValueConverter4.aduh(targetText);
                        }
                        if (indexValueText != null)
                        {
                            cursor.Index(ValueConverter4.adtl(indexValueText));
                        }
                        reader.Skip();
                        break;
                    }
                default:
                    reader.Skip();
                    break;
            }
        }

        // Consumes the collection's end tag, leaving the reader on the node after it.
        reader.ReadEndElement();
        if (element != null)
        {
            node.awmk().akui(element);
        }
    }

    /// <summary>
    /// Sets the collection's filter flag and asca from the element's attributes, then, in document
    /// order, appends a text piece or a border piece for each matching child and skips all other
    /// children.
    /// </summary>
    private static void ReadStyleEntry(XmlTextReader reader, PieceCollection pieces)
    {
        string filterText = reader.GetAttribute(CellsColor.b("AQH4-#[m3Q2u#lS~,oO3od\u0011?KA}NLl\u0017\u0005", 17), "");
        if (filterText == CellsColor.b("AQH4-#[m3Q2u#lS~,oO3od\u0011?KA}NLl\u0017\u0005", 17))
        {
            pieces.Filtered = true;
        }
        // asca gets the raw attribute text, or null when the attribute is missing.
        pieces.asca = reader.GetAttribute(CellsColor.b("AQH4-#[m3Q2u#lS~,oO3od\u0011?KA}NLl\u0017\u0005", 17));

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

            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
            }
            else if (localName == CellsColor.b("AQH4-# 6]=s6S3", 17))
            {
                pieces.AddText(reader.GetAttribute(CellsColor.b("AQH4-#[m3Q2u#lS~,oO3od\u0011?KA}NLl\u0017\u0005", 17)));
                reader.Skip();
            }
            else if (localName == CellsColor.b("AQH4-#[0m+Q2o'Q", 17))
            {
                BorderStyle2 border = new BorderStyle2();
                // The border piece is added before its attributes are read, so a child without
                // attributes still adds a piece with default values.
                pieces.AddPiece(border);
                if (reader.HasAttributes)
                {
                    // MoveToNextAttribute walks the child's attributes in document order;
                    // reader.Value is the current attribute's text, and names not in the table are
                    // ignored.
                    while (reader.MoveToNextAttribute())
                    {
                        string attributeName = reader.LocalName;
                        if (attributeName == null)
                        {
                            continue;
                        }

                        // Built once and shared through a static field, like the child-name table
                        // in ReadStyleCollection.
                        if (ColorIndexTable.azgw == null)
                        {
                            Dictionary<string, int> names = new Dictionary<string, int>(7);
                            names.Add(CellsColor.b("AQH4-#[m", 17), 0);
                            names.Add(CellsColor.b("AQH4- #.P(", 17), 1);
                            names.Add(CellsColor.b("AQH4x\u0013\u000eP*", 17), 2);
                            names.Add(CellsColor.b("AQH4- #.Q)", 17), 3);
                            names.Add(CellsColor.b("AQH4-#[i3Z", 17), 4);
                            names.Add(CellsColor.b("AQH4-#[0u'S", 17), 5);
                            names.Add(CellsColor.b("AQH4-#[m* U8", 17), 6);
                            ColorIndexTable.azgw = names;
                        }

                        int attributeIndex;
                        if (!ColorIndexTable.azgw.TryGetValue(attributeName, out attributeIndex))
                        {
                            continue;
                        }

                        switch (attributeIndex)
                        {
                            case 0:
                                // Two different attribute names both call ogi, this one converting
                                // with adve and the other with adtl.
                                border.ogi(ValueConverter4.adve(reader.Value));
                                break;
                            case 1:
                                border.ogm(ValueConverter4.adtl(reader.Value));
                                break;
                            case 2:
                                border.ogn(ValueConverter4.adtl(reader.Value));
                                break;
                            case 3:
                                border.ogo(ValueConverter4.adtl(reader.Value));
                                break;
                            case 4:
                                border.ogi(ValueConverter4.adtl(reader.Value));
                                break;
                            case 5:
                                border.ogk(ValueConverter4.adtl(reader.Value));
                                break;
                            case 6:
                                border.ogp(ValueConverter4.adtl(reader.Value));
                                break;
                        }
                    }
                    // Returns the reader from the attribute to the element node, so the following
                    // Skip moves past the whole child element.
                    reader.MoveToElement();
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

    /// <summary>
    /// Sets a flag on the list from the element's attribute, then, for each child with the matching
    /// name, adds a NamedValue2 whose kind and value come from that child's attributes.
    /// </summary>
    private static void ReadStyleGroup(XmlTextReader reader, AttributeList2 list)
    {
        string flagText = reader.GetAttribute(CellsColor.b("O\u001d", 13), "");
        list.lom(flagText == CellsColor.b("O\u001d", 13));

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

            // Children with any other name are skipped without adding a value.
            if (!(reader.LocalName == CellsColor.b("O\u001d", 13)))
            {
                reader.Skip();
                continue;
            }

            string kindText = reader.GetAttribute(CellsColor.b("O\u001d", 13));
            string valueText = reader.GetAttribute(CellsColor.b("O\u001d", 13));
            NamedValue2 value = new NamedValue2();
            // The value is added to the list before its kind and value are set.
            list.lom(value);
            value.SetKind(ValueConverter4.advg(kindText));
            // Text accepted by NameValidator.adjx is stored after conversion through adtk; any
            // other text is stored as the raw string.
            if (NameValidator.adjx(valueText))
            {
                value.SetValue((object)ValueConverter4.adtk(valueText));
            }
            else
            {
                value.SetValue((object)valueText);
            }
            reader.Skip();
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads an attribute in the NamespaceUri namespace into the static PrefixResolver.anig, which
    /// every instance shares, and derives workbook.arcr.xyh from it.
    /// </summary>
    private void ReadNamespacePrefix(XmlTextReader reader)
    {
        PrefixResolver.anig = reader.GetAttribute(CellsColor.b("", 0), NamespaceUri);
        // Skip runs before the null check, so the reader has already left the element when the
        // exception is thrown.
        reader.Skip();
        if (PrefixResolver.anig == null)
        {
            throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("", 0));
        }
        string text = PrefixResolver.anio(PrefixResolver.anig);
        // Substring(2) drops the first two characters of the text from anio, so "ab12" leaves "12"
        // after the prefix; text shorter than two characters makes Substring throw
        // ArgumentOutOfRangeException.
        workbook.arcr.xyh = CellsColor.b("", 0) + text.Substring(2);
    }

    /// <summary>
    /// Stores an attribute in the NamespaceUri namespace in the static PrefixResolver.anif, moves
    /// the reader past the element, and throws FormulaException3 with ErrorCode.InvalidFormat when
    /// the attribute is absent.
    /// </summary>
    private void ReadRequiredAttribute(XmlTextReader reader)
    {
        PrefixResolver.anif = reader.GetAttribute(CellsColor.b("<)\uffbe\uff8b\uffba\uff95\uffa4", 16), NamespaceUri);
        reader.Skip();
        if (PrefixResolver.anif == null)
        {
            throw new FormulaException3(ErrorCode.InvalidFormat, CellsColor.b("\u000e", 16));
        }
    }
}
