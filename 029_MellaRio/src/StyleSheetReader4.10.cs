/*
 * Parses one conditional-formatting rule element from a stylesheet XML stream and turns it into a
 * FormulaCell entry in a CellCollection2, plus helpers that read a rule's property and
 * attribute-pair sub-elements. ReadChildElements collects the rule's attributes into locals and
 * checks the type. It then walks the child elements, sending each known child to ReadSheetItem,
 * ReadBorderList, ReadCellStyle, ReadItemElement or a CommentWriter. Finally it creates or
 * completes the rule cell and applies priority, stop flag and format. Every reader method consumes
 * its element, leaving the reader after it, so the calling loops can keep going.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class StyleSheetReader4
{
    /// <summary>
    /// Expects the reader on the rule's start element and leaves it after the matching end element.
    /// Returns false, adding nothing, when the type is not known. When isExtension is true, a
    /// nested style child updates an existing rule found by ruleId instead of adding a new cell.
    /// </summary>
    private bool ReadChildElements(XmlTextReader reader, CellCollection2 cells, bool isExtension)
    {
        // The same key is passed to every CellsColor.b call in this method.
        int key = 16;
        string typeText = null;
        // Defaults that stay in effect when the matching attribute or child is absent: Between as
        // the operator, no stop flag, no formulas, no format index (-1) and priority 0.
        ValueKind8 operatorKind = ValueKind8.Between;
        bool stopIfTrue = false;
        string[] formulas = new string[2];
        int formatIndex = -1;
        int priority = 0;
        string text = null, timePeriod = null, rank = null, percent = null, bottom = null,
                aboveAverage = null, equalAverage = null, stdDev = null, ruleId = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == null)
                {
                    continue;
                }
                // The name-to-id table is built once, on the first attribute ever read, and then
                // shared through ColorIndexTable.AttributeIndex by later calls. Dictionary.Add
                // throws ArgumentException if two of the fourteen names are equal, so they must
                // stay distinct.
                if (ColorIndexTable.AttributeIndex == null)
                {
                    Dictionary<string, int> attributeIndex = new Dictionary<string, int>(14);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 0);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 1);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 2);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 3);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 4);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 5);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 6);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 7);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 8);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 9);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 10);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 11);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 12);
                    attributeIndex.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), 13);
                    ColorIndexTable.AttributeIndex = attributeIndex;
                }
                int attributeId;
                // Attributes whose local name is not in the table are ignored.
                if (!ColorIndexTable.AttributeIndex.TryGetValue(localName, out attributeId))
                {
                    continue;
                }
                switch (attributeId)
                {
                    case 0:
                        priority = ValueConverter4.ToInt32(reader.Value);
                        break;
                    case 1:
                        typeText = reader.Value;
                        break;
                    case 2:
                        formatIndex = ValueConverter4.ToInt32(reader.Value);
                        break;
                    case 3:
                        // The operator is read only if typeText was already set by an earlier
                        // attribute and equals one of these two values. If the operator attribute
                        // comes first, or the type differs, operatorKind keeps its Between
                        // default.
                        if (typeText == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)
                            || typeText == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                        {
                            operatorKind = ValueConverter4.ToValueKind8(reader.Value);
                        }
                        break;
                    case 4:
                        // Only the presence of this attribute is checked; its value is not read.
                        stopIfTrue = true;
                        break;
                    case 5:
                        text = reader.Value;
                        break;
                    case 6:
                        rank = reader.Value;
                        break;
                    case 7:
                        timePeriod = reader.Value;
                        break;
                    case 8:
                        percent = reader.Value;
                        break;
                    case 9:
                        bottom = reader.Value;
                        break;
                    case 10:
                        aboveAverage = reader.Value;
                        break;
                    case 11:
                        equalAverage = reader.Value;
                        break;
                    case 12:
                        stdDev = reader.Value;
                        break;
                    case 13:
                        ruleId = reader.Value;
                        break;
                    default:
                        break;
                }
            }
            // Returns the reader from the last attribute to the element, so the IsEmptyElement,
            // Skip and Read calls below act on the element itself.
            reader.MoveToElement();
        }

        if (!ValueConverter4.IsKnownType(typeText))
        {
            // Consumes the whole element, children included, so the caller's loop can go on to the
            // next sibling.
            reader.Skip();
            return false;
        }

        // From here type decides which cell kinds the child handlers create and which attribute
        // values are applied at the end.
        ValueKind3 type = ValueConverter4.ToValueKind3(typeText);
        // index tracks the most recently added cell. The final priority, stop and format settings
        // go to that cell.
        int index = 0;
        CellFormat7 format = null;

        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            // Steps into the content. The loop ends at this element's own end tag, because each
            // branch fully consumes a child and so never stops on a nested end tag.
            reader.Read();
            int formulaCount = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // MoveToContent steps past whitespace, comments and processing instructions. Any
                // other non-element node, such as text, is skipped below.
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                if ((reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)
                    || reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                    && formulaCount < 2)
                {
                    // At most two formula children are kept, each prefixed with the same string. A
                    // third one fails the count test, no branch matches it, and it is skipped at
                    // the end of the chain.
                    formulas[formulaCount++] = string.Concat(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key), reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    // Each of these child handlers adds a new cell of the rule's type first, then
                    // fills it from the child's content.
                    index = cells.AddCellValue(type);
                    FormulaCell cell = cells.GetCell(index);
                    AddressSource source = ReadSheetItem(reader, cell);
                    cell.SetAddressSource(source);
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    index = cells.AddCellValue(type);
                    FormulaCell cell = cells.GetCell(index);
                    BorderList borders = ReadBorderList(reader, cell);
                    // A null border list leaves the new cell without one.
                    if (borders != null)
                    {
                        cell.SetBorderList(borders);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    if (isExtension)
                    {
                        // In extension mode the first cell, in collection order and then cell
                        // order, whose Name() equals ruleId receives the nested style. If there is
                        // no match, or the workbook has no collections, the child is skipped and
                        // nothing is added.
                        FormulaCell match = null;
                        int collectionCount = workbook.CellCollections().Count;
                        if (collectionCount > 0)
                        {
                            for (int i = 0; i < collectionCount; i++)
                            {
                                CellCollection2 collection = workbook.CellCollections().GetCollection(i);
                                for (int j = 0; j < collection.CellCount; j++)
                                {
                                    FormulaCell candidate = collection.GetCell(j);
                                    if (candidate.Name() == ruleId)
                                    {
                                        match = candidate;
                                        break;
                                    }
                                }
                                if (match != null)
                                {
                                    break;
                                }
                            }
                            if (match == null)
                            {
                                reader.Skip();
                            }
                            else
                            {
                                ArrayFormulaBlock block = ReadCellStyle(reader, match, isExtension);
                                match.SetFormulaBlock(block);
                            }
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    else
                    {
                        index = cells.AddCellValue(type);
                        FormulaCell cell = cells.GetCell(index);
                        ArrayFormulaBlock block = ReadCellStyle(reader, cell, isExtension);
                        cell.SetFormulaBlock(block);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    // The child is read into a generic ElementData and copied onto a fresh
                    // CellFormat7. It is used at the end only if no valid formatIndex was given.
                    CommentWriter elementReader = new CommentWriter(PrefixResolver.Namespaces);
                    ElementData data = elementReader.ReadElement(reader);
                    format = new CellFormat7(workbook.GetWorkbook());
                    WriteStyleProperties(format, data);
                }
                else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key) && !isExtension)
                {
                    // Only a cell already added for this rule, and only a DataBar one, takes this
                    // child. In extension mode the child gets no branch of its own and is skipped
                    // at the end of the chain.
                    FormulaCell current = cells.GetCell(index);
                    if (current.Category() == ValueKind3.DataBar)
                    {
                        ReadItemElement(reader, current);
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

        // Expression and CellIs rules get their single cell here, built from the operator and the
        // collected formulas. IconSet, DataBar and ColorScale rules are left as they were, since
        // their cells were added while reading children.
        if (type == ValueKind3.Expression || type == ValueKind3.CellIs)
        {
            index = cells.AddCell(type, operatorKind, formulas[0], formulas[1]);
        }
        else if (type != ValueKind3.IconSet && type != ValueKind3.DataBar && type != ValueKind3.ColorScale)
        {
            // The remaining types get a plain cell here, then the attribute values captured above
            // are applied to it.
            index = cells.AddCellValue(type);
            FormulaCell rule = cells.GetCell(index);
            if (type == ValueKind3.Top10)
            {
                if (rank != null)
                {
                    // For example, a rank attribute of "10" sets the rank to 10.
                    rule.Styles().SetRank(ValueConverter4.ToInt32(rank));
                }
                if (bottom == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    rule.Styles().SetBottom(true);
                }
                if (percent == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    rule.Styles().SetPercent(true);
                }
            }
            else if (type == ValueKind3.AboveAverage)
            {
                // aboveAverage is applied only as a false setting, when it equals this value.
                // Otherwise the cell's own default stays.
                if (aboveAverage == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    rule.Extension().SetAboveAverage(false);
                }
                if (equalAverage == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                {
                    rule.Extension().SetEqualAverage(true);
                }
                // stdDev is parsed as an integer when present.
                if (stdDev != null)
                {
                    rule.Extension().SetStdDev(ValueConverter4.ToInt32(stdDev));
                }
            }
            if (text != null)
            {
                rule.SetText(text);
            }
            if (timePeriod != null)
            {
                rule.SetPeriod(ValueConverter4.ToPeriod(timePeriod));
            }
            if (formulas[0] != null)
            {
                // The two collected formulas go to separate setters: the first to FormulaText and
                // the second to SharedFormulaText.
                rule.FormulaText(formulas[0]);
            }
            if (formulas[1] != null)
            {
                rule.SharedFormulaText(formulas[1]);
            }
        }

        // The stop flag, priority and format all go to the cell at index, the most recently added
        // one.
        if (cells.CellCount > 0)
        {
            cells.GetCell(index).IsShared(stopIfTrue);
            // Priority is narrowed to short, so values outside the short range do not keep their
            // value.
            cells.GetCell(index).Offset((short)priority);
            // A formatIndex is used only if it was given (not -1) and is below the workbook format
            // count. The cell then gets a new CellFormat7 and copies the shared format into
            // ParsedFormula(). Otherwise a format built from a child element is attached, if one
            // was read.
            if (formatIndex != -1 && formatIndex < workbook.GetWorkbook().Formats().Count)
            {
                cells.GetCell(index).Index(formatIndex);
                cells.GetCell(index).SetFormat(new CellFormat7(workbook.GetWorkbook()));
                cells.GetCell(index).ParsedFormula().CopyFrom(workbook.GetWorkbook().Formats().GetFormat(formatIndex));
            }
            else if (format != null)
            {
                cells.GetCell(index).SetFormat(format);
            }
        }

        // The context keeps the highest priority seen across all rules read into this collection.
        if (priority > cells.Context.GetMaxIndex())
        {
            cells.Context.SetMaxIndex(priority);
        }
        return true;
    }

    /// <summary>
    /// Reads two attributes from the current element, passes both converted values to
    /// target.SetValue in that order, then consumes the element.
    /// </summary>
    private void ReadAttributePair(XmlTextReader reader, AttributePairTarget target)
    {
        int key = 9;
        string val2 = reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        string val3 = reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        target.SetValue(ValueConverter4.ToValue(val2));
        // Convert.ToInt32 of a null string returns 0, so a missing attribute gives 0. Text that is
        // not an integer throws FormatException.
        target.SetValue(Convert.ToInt32(val3));
        reader.Skip();
    }

    /// <summary>
    /// Builds a CellWriter bound to cell from the current element and returns it with the reader
    /// placed after the element. Which parts are read depends on the element prefix and the parsed
    /// kind.
    /// </summary>
    private CellWriter ReadStyleProperty(XmlTextReader reader, FormulaCell cell)
    {
        int key = 13;
        CellWriter @prop = new CellWriter(cell);
        string value = reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        // When this attribute equals the given value, false is set on the property. Otherwise the
        // writer's default stays.
        if (value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
        {
            @prop.SetValue(false);
        }
        string attribute = reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key));
        // This parsed value sets the property's kind, which the prefixed branch below tests.
        @prop.SetValue(ValueConverter4.ParseValue(attribute));

        // Prefixed elements are handled in this branch, and both of its paths return before the
        // attribute check below.
        if (reader.Prefix == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
        {
            if (@prop.Kind() == NodeKind.Maximum || @prop.Kind() == NodeKind.Percent
                || @prop.Kind() == NodeKind.AutoMinimum || @prop.Kind() == NodeKind.AutoMaximum)
            {
                // For Maximum, Percent, AutoMinimum and AutoMaximum kinds, only an optional
                // attribute is read. The rest of the element is skipped without reading children.
                if (reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)) != null)
                {
                    @prop.SetValue(ValueConverter4.ParseValue(reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))));
                }
                reader.Skip();
                return @prop;
            }

            // For other kinds the value comes from a matching child element's text; other children
            // are skipped. If several children match, the last one wins.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
                    {
                        @prop.SetValue(reader.ReadElementString());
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
            return @prop;
        }

        // For unprefixed elements the value is taken from the attribute only when it is present
        // and not empty, so an empty attribute leaves the value unchanged.
        if (reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)) != null
            && !reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)).Equals(""))
        {
            @prop.SetValue(reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)));
        }
        reader.Skip();
        return @prop;
    }
}
