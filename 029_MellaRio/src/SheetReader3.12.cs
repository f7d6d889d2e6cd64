/*
 * Reads one sheet-data element from an XmlTextReader into a RecordList, and also reads a
 * two-attribute dimension element and a value element. ReadSheetData first copies the element's
 * attributes into locals through a name-to-case lookup that is built once and cached. It then
 * drops elements whose type is not recognised. Next it walks the child elements to collect up to
 * two formula strings, tables, series, display options, layout parts and cell values. Last, it
 * creates or updates a record and applies the attribute settings, layout and depth.
 * ReadValueElement builds a CellData3 either from a child element's text or from an attribute,
 * depending on the element prefix.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetReader3
{
    /// <summary>
    /// The reader must be on the element's start tag. When CellTokenMapper.IsKnownName rejects
    /// typeName, which stays null if the attribute is absent, the method skips the element and
    /// returns false; otherwise it consumes the whole element and returns true. lookupShared makes
    /// display-options children search every workbook record list by identifier, and it turns off
    /// cell-value reading.
    /// </summary>
    private bool ReadSheetData(XmlTextReader reader, RecordList records, bool lookupShared)
    {
        string typeName = null;
        MellaRio.ComparisonOperatorType valueKind = MellaRio.ComparisonOperatorType.None;
        bool marked = false;
        // Holds at most two formula child texts in document order. The first goes to FormulaText
        // or to the third aydu argument, the second to AltFormulaText or to the fourth.
        string[] formulas = new string[2];
        // Stays -1 when the attribute is absent; it is checked against the DifferentialFormats
        // count before use.
        int layoutIndex = -1;
        int depth = 0;
        string altText = null;
        string alignment = null;
        string optionCount = null;
        string optionFlag2 = null;
        string optionFlag = null;
        string hideFlag = null;
        string showFlag = null;
        string attributeLevel = null;
        string identifier = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attributeName = reader.LocalName;
                if (attributeName == null)
                {
                    continue;
                }
                // The lookup is built on first use and kept in the static FunctionTable.ayxb, so
                // later calls reuse it. Its 14 entries map onto switch cases 0 to 13.
                if (FunctionTable.ayxb == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 0);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 1);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 2);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 3);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 4);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 5);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 6);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 7);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 8);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 9);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 10);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 11);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 12);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 13);
                    FunctionTable.ayxb = dictionary;
                }
                int attributeIndex;
                // Attribute names that are not in the lookup are ignored.
                if (!FunctionTable.ayxb.TryGetValue(attributeName, out attributeIndex))
                {
                    continue;
                }
                switch (attributeIndex)
                {
                    case 0:
                        depth = CellTokenMapper.ParseInt32(reader.Value);
                        break;
                    case 1:
                        typeName = reader.Value;
                        break;
                    case 2:
                        layoutIndex = CellTokenMapper.ParseInt32(reader.Value);
                        break;
                    case 3:
                        // This test depends on typeName having been read already. If the type
                        // attribute comes after this one on the element, valueKind stays None.
                        if (typeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                            || typeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                        {
                            valueKind = CellTokenMapper.akns(reader.Value);
                        }
                        break;
                    case 4:
                        // Only the presence of the attribute counts; its value is never inspected.
                        marked = true;
                        break;
                    case 5:
                        altText = reader.Value;
                        break;
                    case 6:
                        optionCount = reader.Value;
                        break;
                    case 7:
                        alignment = reader.Value;
                        break;
                    case 8:
                        optionFlag2 = reader.Value;
                        break;
                    case 9:
                        optionFlag = reader.Value;
                        break;
                    case 10:
                        hideFlag = reader.Value;
                        break;
                    case 11:
                        showFlag = reader.Value;
                        break;
                    case 12:
                        attributeLevel = reader.Value;
                        break;
                    case 13:
                        identifier = reader.Value;
                        break;
                }
            }
            // Moves the reader back from the last attribute to the element, so that
            // IsEmptyElement, Skip and Read act on the element itself.
            reader.MoveToElement();
        }

        if (!CellTokenMapper.IsKnownName(typeName))
        {
            reader.Skip();
            return false;
        }

        TokenKind kind = CellTokenMapper.ParseTokenKind(typeName);
        // Each child that calls aydu overwrites index. The final block uses the last value set, or
        // 0 if no child set one.
        int index = 0;
        SheetShape layout = null;

        // An empty element has no children, so Skip only steps past it and the formulas and layout
        // stay unset.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            int formulaCount = 0;
            // The loop stops at this element's end tag. Every branch must consume its child
            // completely, by ReadElementString, a sub-reader or Skip, or the loop would not
            // advance.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                // Once two formula texts are stored, further matching children drop through to the
                // remaining name tests below.
                if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)
                    || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                    && formulaCount < 2)
                {
                    // The stored text is the child's content with a fixed prefix put in front of
                    // it.
                    formulas[formulaCount++] = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    // The record is fetched by the index that aydu returns for this kind, and that
                    // index is kept for the later steps.
                    index = records.aydu(kind);
                    FormulaRecord2 record = records[index];
                    ColorLegend legend = this.ReadTable(reader, record);
                    record.Nodes(legend);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    index = records.aydu(kind);
                    FormulaRecord2 record = records[index];
                    ChartElement functionNode = this.ReadSeries(reader, record);
                    if (functionNode != null)
                    {
                        record.FunctionNode(functionNode);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    // The search walks the lists of workbook2.jvs() in order and takes the first
                    // record whose Identifier equals the identifier attribute. The outer loop
                    // condition stops once a match is found; if none is found, the child is
                    // skipped.
                    if (lookupShared)
                    {
                        FormulaRecord2 shared = null;
                        int listCount = workbook2.jvs().Count;
                        for (int listIndex = 0; listIndex < listCount && shared == null; listIndex++)
                        {
                            RecordList list = workbook2.jvs()[listIndex];
                            for (int recordIndex = 0; recordIndex < list.ayea(); recordIndex++)
                            {
                                FormulaRecord2 candidate = list[recordIndex];
                                if (candidate.Identifier() == identifier)
                                {
                                    shared = candidate;
                                    break;
                                }
                            }
                        }
                        if (shared == null)
                        {
                            reader.Skip();
                        }
                        else
                        {
                            ArrayToken referenceNode = this.ReadDisplayOptions(reader, shared, lookupShared);
                            shared.ReferenceNode(referenceNode);
                        }
                    }
                    else
                    {
                        index = records.aydu(kind);
                        FormulaRecord2 record = records[index];
                        ArrayToken referenceNode = this.ReadDisplayOptions(reader, record, lookupShared);
                        record.ReferenceNode(referenceNode);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    // The layout built here is kept until the end and is used only when no valid
                    // layoutIndex was given.
                    ElementReader2 partReader = new ElementReader2(Context.gkd);
                    ArgumentRecord parts = partReader.nmb(reader);
                    layout = new SheetShape(workbook2.jsn());
                    SaveParts(layout, parts);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) && !lookupShared)
                {
                    // Uses the index left by an earlier child, or 0, so records must already hold
                    // an entry at that position.
                    FormulaRecord2 current = records[index];
                    if (current.TokenKind() == TokenKind.Value)
                    {
                        ReadCellValue(reader, current);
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
            // Consumes the end tag so the caller continues with the next sibling.
            reader.ReadEndElement();
        }

        // None and Formula kinds go through the four-argument aydu with valueKind and both
        // formulas. Array, Value and Reference kinds make no call here, so index keeps whatever
        // the child elements set. Every other kind gets its record and has the attribute values
        // applied below.
        if (kind == TokenKind.None || kind == TokenKind.Formula)
        {
            index = records.aydu(kind, valueKind, formulas[0], formulas[1]);
        }
        else if (kind != TokenKind.Array && kind != TokenKind.Value && kind != TokenKind.Reference)
        {
            index = records.aydu(kind);
            FormulaRecord2 column = records[index];
            if (kind == TokenKind.Options)
            {
                if (optionCount != null)
                {
                    // The count is parsed only when the attribute was present.
                    column.Options().avax(CellTokenMapper.ParseInt32(optionCount));
                }
                // This flag and the next one are only set, to true, when the attribute text
                // matches a fixed string; they are never cleared here.
                if (optionFlag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    column.Options().avax(true);
                }
                if (optionFlag2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    column.Options().avay(true);
                }
            }
            else if (kind == TokenKind.Attributes)
            {
                if (hideFlag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    column.Attributes().koe(false);
                }
                if (showFlag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    column.Attributes().koc(true);
                }
                if (attributeLevel != null)
                {
                    // Applied after the show flag, so both koc calls take effect in this order.
                    column.Attributes().koc(CellTokenMapper.ParseInt32(attributeLevel));
                }
            }
            // Each of these four values is written only when it was found; absent ones leave the
            // record's existing values untouched.
            if (altText != null)
            {
                column.AltFormulaTextAlias(altText);
            }
            if (alignment != null)
            {
                column.ValueType(CellTokenMapper.ParseAlignmentStyle(alignment));
            }
            if (formulas[0] != null)
            {
                column.FormulaText(formulas[0]);
            }
            if (formulas[1] != null)
            {
                column.AltFormulaText(formulas[1]);
            }
        }

        // Runs only when the list is non-empty, and updates the record at the index chosen above.
        if (records.ayea() > 0)
        {
            records[index].IsMarked(marked);
            records[index].Depth((short)depth);
            // A layout index wins over a layout child. For example, index 2 with five differential
            // formats copies format 2 into a new SheetShape. Index 5 with five formats, or -1,
            // falls through to the layout child, if there was one.
            if (layoutIndex != -1 && layoutIndex < workbook2.jsn().DifferentialFormats().Count)
            {
                records[index].Index(layoutIndex);
                records[index].SetLayout(new SheetShape(workbook2.jsn()));
                records[index].EnsureLayout().CopyFrom(workbook2.jsn().DifferentialFormats()[layoutIndex]);
            }
            else if (layout != null)
            {
                records[index].SetLayout(layout);
            }
        }

        // records.ayds keeps the greatest depth seen so far and is raised only when this element
        // goes deeper.
        if (depth > records.ayds.jst())
        {
            records.ayds.jsu(depth);
        }
        return true;
    }

    /// <summary>
    /// Reads two attributes and passes them to ikk in order, the first converted by akps and the
    /// second by Convert.ToInt32. That conversion returns 0 for a missing attribute and throws on
    /// non-numeric text. Skip then moves past the element.
    /// </summary>
    private void ReadDimension(XmlTextReader reader, ColorStop3 stop)
    {
        string first = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        string second = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        stop.ikk(CellTokenMapper.akps(first));
        stop.ikk(Convert.ToInt32(second));
        reader.Skip();
    }

    /// <summary>
    /// The disabled flag and display kind come from attributes. The text comes from a child element
    /// when the element prefix matches a fixed string, and otherwise from an attribute. The reader
    /// is left after the element in every path.
    /// </summary>
    private CellData3 ReadValueElement(XmlTextReader reader, FormulaRecord2 record)
    {
        CellData3 cell = new CellData3(record);
        string flag = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        if (flag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
        {
            cell.IsEnabled = false;
        }
        string mode = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        cell.Kind(CellTokenMapper.ParseDisplayMode(mode));

        // For Max, Min, AutoMin and AutoMax kinds, an optional attribute may replace the kind, and
        // the children are skipped unread. Any other kind reads its children for the text.
        if (reader.Prefix == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
        {
            ValueKind3 cellKind = cell.Kind();
            if (cellKind == ValueKind3.Max || cellKind == ValueKind3.Min
                || cellKind == ValueKind3.AutoMin || cellKind == ValueKind3.AutoMax)
            {
                if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) != null)
                {
                    cell.Kind(CellTokenMapper.ParseDisplayMode(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))));
                }
                reader.Skip();
                return cell;
            }

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
                    {
                        // If several children match, the last one's text is kept.
                        cell.Text = reader.ReadElementString();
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
            return cell;
        }

        if (reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) != null)
        {
            // An empty attribute value leaves Text unset rather than setting it to an empty
            // string.
            if (!reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)).Equals(""))
            {
                cell.Text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            }
        }
        reader.Skip();
        return cell;
    }
}
