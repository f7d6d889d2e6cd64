/*
 * Parses one rule element from a forward-only XmlTextReader into a RecordTable, plus two helpers
 * that read small value elements. ReadRecordTree first gathers the element's attributes into
 * locals. It then walks the child elements, passing nested content to reader helpers that add or
 * fill records. Last, it adds a record for kinds not handled by the children and applies the
 * shared priority, stop flag and style. Every method returns with the reader past the element it
 * started on, so the caller's loop stays aligned.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
    /// <summary>
    /// Returns false, after skipping the whole element, when the type text is not a known name.
    /// Otherwise it returns true. The reader must start on the element's start tag, not on one of
    /// its attributes.
    /// </summary>
    private bool ReadRecordTree(XmlTextReader reader, RecordTable records, bool isExtension)
    {
        // Every attribute is held in a local first and applied only after the children are read,
        // because the record it belongs to may not exist until then.
        string typeText = null;
        PhaseKind comparison = PhaseKind.None;
        bool stopIfTrue = false;
        // Holds at most two formula strings, in document order; the formulaCount guard sends any
        // third formula child to the later branches.
        string[] formulas = new string[2];
        // -1 means no style index was given; the check near the end tests for it.
        int styleIndex = -1;
        int priority = 0;
        string text = null;
        string timePeriod = null;
        string rankText = null;
        string percentText = null;
        string bottomText = null;
        string aboveAverageText = null;
        string equalAverageText = null;
        string stdDevText = null;
        string ruleId = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName;
                // Attributes without a local name are ignored.
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    priority = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == "")
                {
                    typeText = reader.Value;
                }
                else if (name == "")
                {
                    styleIndex = EnumTextConverter2.ParseInt(reader.Value);
                }
                else if (name == "")
                {
                    // The operator is parsed only if the type attribute came earlier in attribute
                    // order, since typeText is read at this moment. In the other order, comparison
                    // stays None.
                    if (typeText == "" || typeText == "")
                    {
                        comparison = EnumTextConverter2.ParseValueKind(reader.Value);
                    }
                }
                else if (name == "")
                {
                    // The flag is set by the attribute's presence alone; its value is not read.
                    stopIfTrue = true;
                }
                else if (name == "")
                {
                    text = reader.Value;
                }
                else if (name == "")
                {
                    rankText = reader.Value;
                }
                else if (name == "")
                {
                    timePeriod = reader.Value;
                }
                else if (name == "")
                {
                    bottomText = reader.Value;
                }
                else if (name == "")
                {
                    percentText = reader.Value;
                }
                else if (name == "")
                {
                    aboveAverageText = reader.Value;
                }
                else if (name == "")
                {
                    equalAverageText = reader.Value;
                }
                else if (name == "")
                {
                    stdDevText = reader.Value;
                }
                else if (name == "")
                {
                    ruleId = reader.Value;
                }
            }
            // Returns from the last attribute to the element node, so that IsEmptyElement, Skip
            // and Read below act on the element itself.
            reader.MoveToElement();
        }

        if (!EnumTextConverter2.IsKnownFunctionName(typeText))
        {
            reader.Skip();
            return false;
        }

        // index starts at 0. If no child creates a record, the final settings fall on whatever
        // record sits at index 0.
        RecordKind kind = EnumTextConverter2.ParseRecordKind(typeText);
        int index = 0;
        CellFormat7 style = null;

        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            // Steps onto the first child. The loop ends at the parent's end tag, which
            // ReadEndElement consumes below.
            reader.Read();
            int formulaCount = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // MoveToContent passes over whitespace and comments; any remaining non-element
                // node, such as text, is skipped.
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                if ((reader.LocalName == "" || reader.LocalName == "") && formulaCount < 2)
                {
                    formulas[formulaCount++] = "" + reader.ReadElementString();
                }
                else if (reader.LocalName == "")
                {
                    // The record is created before its content is read, so the helper fills an
                    // existing item and its result is attached to that item.
                    index = records.AddRecordWithId(kind);
                    FormulaCell3 item = records.aygd(index);
                    ColorScaleFormat colorScale = this.ReadSheet(reader, item);
                    item.Rules = colorScale;
                }
                else if (reader.LocalName == "")
                {
                    index = records.AddRecordWithId(kind);
                    FormulaCell3 item = records.aygd(index);
                    CellStyle4 ranges = this.ReadCellRange(reader, item);
                    // A null result leaves the item's Ranges unchanged.
                    if (ranges != null)
                    {
                        item.Ranges = ranges;
                    }
                }
                else if (reader.LocalName == "")
                {
                    // In extension mode no record is created. The rule id from the attributes is
                    // matched against UniqueKey across every table in Context.Subtotals2. The
                    // first match stops both loops, and its Criteria is replaced. With no tables
                    // or no match, the child is skipped.
                    if (isExtension)
                    {
                        FormulaCell3 match = null;
                        int tableCount = this.Context.Subtotals2().Count;
                        if (tableCount <= 0)
                        {
                            reader.Skip();
                            continue;
                        }
                        for (int tableIndex = 0; tableIndex < tableCount; tableIndex++)
                        {
                            RecordTable table = this.Context.Subtotals2().amnw(tableIndex);
                            for (int itemIndex = 0; itemIndex < table.RecordCount(); itemIndex++)
                            {
                                FormulaCell3 candidate = table.aygd(itemIndex);
                                if (candidate.UniqueKey == ruleId)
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
                            DataBarFormat dataBar = this.ReadFormatRecord(reader, match, isExtension);
                            match.Criteria = dataBar;
                        }
                    }
                    else
                    {
                        index = records.AddRecordWithId(kind);
                        FormulaCell3 item = records.aygd(index);
                        DataBarFormat dataBar = this.ReadFormatRecord(reader, item, isExtension);
                        item.Criteria = dataBar;
                    }
                }
                else if (reader.LocalName == "")
                {
                    // A nested style block is read into a fresh CellFormat7. It is used near the
                    // end only when the style index attribute is missing or out of range.
                    WorksheetReader3 tableReader = new WorksheetReader3(this.Context2.Document);
                    WorkbookParts parts = tableReader.ReadTableDefinition(reader);
                    style = new CellFormat7(this.Context.Records());
                    WriteStyleProperties(style, parts);
                }
                else if (reader.LocalName == "" && !isExtension)
                {
                    // Uses the index left by an earlier child in this element, so child order
                    // matters. The record is read only if it is a DataBar; otherwise the child is
                    // skipped.
                    FormulaCell3 item = records.aygd(index);
                    if (item.ValueType != RecordKind.DataBar)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        this.ReadCell(reader, item);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
        }

        // CellValue and Formula kinds get one record built from the comparison and both formulas.
        // IconSet, DataBar and ColorScale rely on records their children created. Every other kind
        // gets a new record filled from the attributes.
        if (kind == RecordKind.CellValue || kind == RecordKind.Formula)
        {
            index = records.AddRecord(kind, comparison, formulas[0], formulas[1]);
        }
        else if (kind != RecordKind.IconSet && kind != RecordKind.DataBar && kind != RecordKind.ColorScale)
        {
            index = records.AddRecordWithId(kind);
            FormulaCell3 rule = records.aygd(index);
            if (kind == RecordKind.TopBottom)
            {
                if (rankText != null)
                {
                    // ParseInt turns the rank text into Layout.Limit; without a rank attribute,
                    // the default stays.
                    rule.Layout.Limit = EnumTextConverter2.ParseInt(rankText);
                }
                if (percentText == "")
                {
                    rule.Layout.Enabled = true;
                }
                if (bottomText == "")
                {
                    rule.Layout.Visible = true;
                }
            }
            else if (kind == RecordKind.AboveAverage)
            {
                if (aboveAverageText == "")
                {
                    rule.Options.Visible = false;
                }
                if (equalAverageText == "")
                {
                    rule.Options.Locked = true;
                }
                if (stdDevText != null)
                {
                    rule.Options.Level = EnumTextConverter2.ParseInt(stdDevText);
                }
            }
            // The text, time period and formula settings below apply to every kind that reaches
            // this branch, not only TopBottom and AboveAverage.
            if (text != null)
            {
                rule.Text = text;
            }
            if (timePeriod != null)
            {
                rule.Comparison = EnumTextConverter2.ParseNumberFormatKind(timePeriod);
            }
            if (formulas[0] != null)
            {
                rule.FormulaText = formulas[0];
            }
            if (formulas[1] != null)
            {
                rule.ValueText = formulas[1];
            }
        }

        // The guard keeps aygd from being called on an empty table. The settings go to the record
        // at index, which is the last one this call created, or index 0.
        if (records.RecordCount() > 0)
        {
            records.aygd(index).IsShared = stopIfTrue;
            // The cast keeps only the low 16 bits, so a priority above 32767 wraps when stored
            // here. The full int is still used for the Counter check below.
            records.aygd(index).Position = (short)priority;
            // A style index is used only when it falls inside rgy(). For example, index 3 with two
            // entries fails the test, so the nested style, if any, is used instead. A valid index
            // gives the record its own new CellFormat7, filled by CopyFrom.
            if (styleIndex != -1 && styleIndex < this.Context.Records().rgy().Count)
            {
                records.aygd(index).Revision = styleIndex;
                records.aygd(index).Encoder = new CellFormat7(this.Context.Records());
                records.aygd(index).Encoder.CopyFrom(this.Context.Records().rgy().adrv(styleIndex));
            }
            else if (style != null)
            {
                records.aygd(index).Encoder = style;
            }
        }

        // Counter keeps the largest priority seen. For example, rules with priorities 1, 5 and 3
        // leave it at 5.
        if (priority > records.Counter.Zoom2())
        {
            records.Counter.SetZoom(priority);
        }
        return true;
    }

    /// <summary>
    /// Reads two attributes into the slot. Convert.ToInt32 gives 0 for a missing attribute and
    /// throws FormatException for non-numeric text. Skip leaves the reader after the element.
    /// </summary>
    private void ReadColumnSpan(XmlTextReader reader, ValueSlot slot)
    {
        string typeText = reader.GetAttribute("");
        string valueText = reader.GetAttribute("");
        slot.Owner = EnumTextConverter2.ParseValueKind2(typeText);
        slot.Index = Convert.ToInt32(valueText);
        reader.Skip();
    }

    /// <summary>
    /// Builds a value bound to owner in one of two element shapes: one whose prefix matches, where
    /// the value may come from a child element, or one that carries the value as an attribute.
    /// </summary>
    private CellValue3 ReadFieldItem(XmlTextReader reader, FormulaCell3 owner)
    {
        CellValue3 value = new CellValue3(owner);
        string thresholdText = reader.GetAttribute("");
        // When this attribute matches, the value is marked as disabled; otherwise IsEnabled keeps
        // its constructor default.
        if (thresholdText == "")
        {
            value.IsEnabled = false;
        }
        string typeText = reader.GetAttribute("");
        value.Kind(EnumTextConverter2.ParseComparisonOperator(typeText));

        if (reader.Prefix == "")
        {
            // Maximum, Minimum and their auto forms carry no value. A further attribute, if
            // present, may replace the kind, and then the element is skipped whole.
            if (value.Kind() == ValueKind3.Maximum || value.Kind() == ValueKind3.Minimum
                || value.Kind() == ValueKind3.AutoMinimum || value.Kind() == ValueKind3.AutoMaximum)
            {
                if (reader.GetAttribute("") != null)
                {
                    value.Kind(EnumTextConverter2.ParseComparisonOperator(reader.GetAttribute("")));
                }
                reader.Skip();
                return value;
            }

            // For other kinds, the children are walked; each matching child overwrites Text, so
            // the last one wins.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "")
                    {
                        value.Text = reader.ReadElementString();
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
            return value;
        }

        // GetAttribute is called again on each use. The value is copied into Text only when the
        // attribute exists and passes the comparison.
        if (reader.GetAttribute("") != null && !reader.GetAttribute("").Equals(""))
        {
            value.Text = reader.GetAttribute("");
        }
        reader.Skip();
        return value;
    }
}
