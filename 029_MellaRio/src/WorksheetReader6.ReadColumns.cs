/*
 * Reads worksheet XML through an XmlTextReader and pushes what it finds into the shared Context
 * and workbook objects. ReadColumns turns one column element's attributes into a range of column
 * entries and converts its width with ComputePixelWidth. ReadSheetData3 walks a container's
 * children and hands matching elements to ReadWorksheet. ReadWorksheet copies sheet-level
 * attributes onto Context, then gathers child page-setup and text records into a SeriesRecord that
 * is saved only after the element's end tag is read. Each method leaves the reader past the
 * element it was given, so callers can keep looping over siblings.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
    /// <summary>
    /// Returns the larger of count and the last column index written, so a caller can feed the
    /// result back in as count for the next column element; an element without attributes is
    /// skipped and count comes back unchanged.
    /// </summary>
    private int ReadColumns(XmlTextReader reader, int count)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return count;
        }
        // The -1 values mean "not given"; xfIndex and outlineLevel are later checked against -1 to
        // decide whether to apply them.
        int colMin = -1;
        int colMax = -1;
        int xfIndex = -1;
        short outlineLevel = -1;
        double width = -1;
        bool widthDefined = false;
        bool enabled = false;
        bool locked = false;
        bool hidden = false;
        int key;
        while (reader.MoveToNextAttribute())
        {
            string name = reader.LocalName;
            if (name == null)
                continue;
            // The name-to-key table is built once, on the first attribute ever seen, and kept in
            // the static LookupTables.LookupTable015 so later calls reuse it.
            if (LookupTables.LookupTable015 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(9);
                table.Add(RecordTableEnumerator.b("", 5), 0);
                table.Add(RecordTableEnumerator.b("", 5), 1);
                table.Add(RecordTableEnumerator.b("", 5), 2);
                table.Add(RecordTableEnumerator.b("", 5), 3);
                table.Add(RecordTableEnumerator.b("", 5), 4);
                table.Add(RecordTableEnumerator.b("", 5), 5);
                table.Add(RecordTableEnumerator.b("", 5), 6);
                table.Add(RecordTableEnumerator.b("", 5), 7);
                table.Add(RecordTableEnumerator.b("", 5), 8);
                LookupTables.LookupTable015 = table;
            }
            // Attribute names missing from the table are ignored.
            if (!LookupTables.LookupTable015.TryGetValue(name, out key))
                continue;
            switch (key)
            {
                // Column numbers are 1-based in the XML and stored 0-based: a value of "3" gives
                // colMin = colMax = 2, so a lone key-0 attribute describes a single column.
                case 0:
                    colMin = EnumTextConverter2.ParseInt(reader.Value) - 1;
                    colMax = colMin;
                    break;
                // A key-1 attribute read after the key-0 one widens the range, so "3" and "5" give
                // columns 2 to 4.
                case 1:
                    colMax = EnumTextConverter2.ParseInt(reader.Value) - 1;
                    break;
                case 2:
                    width = EnumTextConverter2.ParseDouble(reader.Value);
                    widthDefined = true;
                    break;
                case 3:
                    xfIndex = EnumTextConverter2.ParseInt(reader.Value);
                    break;
                case 4:
                    enabled = EnumTextConverter2.IsBooleanText(reader.Value);
                    break;
                case 6:
                    outlineLevel = EnumTextConverter2.ParseShort(reader.Value);
                    break;
                case 7:
                    locked = EnumTextConverter2.IsBooleanText(reader.Value);
                    break;
                case 8:
                    hidden = EnumTextConverter2.IsBooleanText(reader.Value);
                    break;
                default:
                    break;
            }
        }
        // The reader sits on an attribute here; moving back to the element lets Skip step past the
        // whole element.
        reader.MoveToElement();
        reader.Skip();

        EntryList3 entries = Context.Context().aeed();
        double defaultWidth = entries.Scale;
        double rectWidth = widthDefined ? ComputePixelWidth(width) : defaultWidth;
        // Style index 15 is used unless xfIndex finds a non-null entry in WorkbookContext.Sheets,
        // which must hold a boxed int for the cast to work.
        int styleIndex = 15;
        if (xfIndex != -1)
        {
            object style = WorkbookContext.Sheets[xfIndex];
            if (style != null)
                styleIndex = (int)style;
        }

        // Every column in the range gets the same width, style, outline level and flags.
        for (int index = colMin; index <= colMax; index++)
        {
            AttributeValue tblRecord;
            // Below the 16383 limit each index gets its own entry. If colMin is at or past count,
            // the range lies beyond the columns already seen, so entries are appended; otherwise
            // an existing entry may be reused.
            if (colMax < 16383)
            {
                if (colMin >= count)
                    tblRecord = entries.AddEntry(index);
                else
                    tblRecord = entries.GetOrAddEntry(index);
            }
            else
            {
                // A range reaching 16383 or more is stored once on entries.Head, coded with
                // colMin, and the break below ends the loop after this single pass.
                tblRecord = entries.Head;
                tblRecord.SetCode(colMin);
            }
            // Width is written only when the attribute was present, so an existing entry keeps its
            // old amount otherwise.
            if (widthDefined)
                tblRecord.SetAmount(rectWidth);
            tblRecord.SetHandle(styleIndex);
            if (outlineLevel != -1)
                tblRecord.SetFlagNibble((byte)outlineLevel);
            tblRecord.SetEnabled(enabled);
            tblRecord.SetLocked(locked);
            tblRecord.SetHidden(hidden);
            if (colMax >= 16383)
                break;
        }
        // For example, count 5 and colMax 9 returns 9, while count 12 and colMax 9 returns 12.
        if (count > colMax)
            return count;
        return colMax;
    }

    /// <summary>
    /// Scales a width by normalFont.rif(), rounds it to a whole number, then maps it back to a
    /// value with two decimals, capped at 255.
    /// </summary>
    private double ComputePixelWidth(double widthRecords)
    {
        double rectWidth;
        WorkbookContext normalFont = WorkbookContext.Context.adbc();
        int width = (int)(widthRecords * normalFont.rif() + 0.5);
        int r1 = normalFont.rif();
        int grnbit = normalFont.rie();
        int r3 = normalFont.rig();
        // As an example, with rif() = 7, rig() = 5 and rie() = 0, a width of 10 gives 70, which is
        // at least 12, so this branch returns (int)(70 * 100 / 7 + 0.5) / 100 = 10.0.
        if (width >= r1 + r3)
        {
            // rie() is scaled by 1/256 and rounded before it is subtracted, and the +0.5 with the
            // 100 factor rounds the result to hundredths.
            rectWidth = (int)((width - (int)(r1 * grnbit / 256.0 + 0.5)) * 100.0 / r1 + 0.5) / 100.0;
            if (rectWidth > 255.0)
                rectWidth = 255.0;
            return rectWidth;
        }
        // With the same numbers, a width of 1 gives 7, which is below 12, so the result is 7 / 12
        // ≈ 0.583, with no rounding.
        rectWidth = 1.0 * width / (r1 + r3);
        return rectWidth;
    }

    /// <summary>
    /// An empty element is skipped. Otherwise the reader steps into its children and leaves through
    /// ReadEndElement.
    /// </summary>
    private void ReadSheetData3(XmlTextReader reader)
    {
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
            // The reference comparison works only if namespaceUri is the atomized string from this
            // reader's NameTable. Elements in other namespaces are skipped.
            if (object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 15))
                    this.ReadWorksheet(reader);
                else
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
    /// Attributes are applied to Context as they are read. Child elements then fill a SeriesRecord
    /// that is saved after the end tag, and that record is not saved at all when the element is
    /// empty.
    /// </summary>
    private void ReadWorksheet(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are considered, and unmatched names are
                // ignored.
                if (reader.NamespaceURI != "")
                    continue;
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 11))
                    Context.SetLocked(EnumTextConverter2.IsBooleanText(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetProtected(EnumTextConverter2.IsBooleanText(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetMerged(EnumTextConverter2.IsBooleanText(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetBorderStyle(EnumTextConverter2.ParseLineStyle(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetDirection(EnumTextConverter2.ParseInt(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.Margins2()[0] = EnumTextConverter2.ParseInt(reader.Value);
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.Margins2()[1] = EnumTextConverter2.ParseInt(reader.Value);
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.Margins2()[2] = EnumTextConverter2.ParseInt(reader.Value);
                else if (name == RecordTableEnumerator.b("", 11))
                {
                    // The address attribute is split by FormatDetector.ParseCellAddress into a row
                    // and a column, which become the first row and first column.
                    string address = reader.Value;
                    int row = 0;
                    int column = 0;
                    FormatDetector.ParseCellAddress(address, out row, out column);
                    Context.SetFirstRow(row);
                    Context.SetFirstColumn(column);
                }
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetRowSelectable(EnumTextConverter2.IsBooleanText(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetSelected(EnumTextConverter2.IsBooleanText(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetGridShown(EnumTextConverter2.IsBooleanText(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetFrozen(EnumTextConverter2.IsBooleanText(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                {
                }
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetTabColorIndex(EnumTextConverter2.ParseInt(reader.Value));
                else if (name == RecordTableEnumerator.b("", 11))
                    Context.SetHidden(EnumTextConverter2.IsBooleanText(reader.Value));
            }
            // Returning to the element is needed before IsEmptyElement below, which reports false
            // while the reader is on an attribute.
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        SeriesRecord record = new SeriesRecord();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element
                || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }
            // A later page-setup element overwrites Info, and one without attributes sets it to
            // null.
            if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                record.Info = this.ReadPageSetup(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                // A text element adds an entry only when it has attributes; GetAttribute returns
                // null for any that are absent.
                if (reader.HasAttributes)
                {
                    TextRecord4 text = new TextRecord4();
                    text.Title = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    text.Label = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    text.Name = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    string flags = reader.GetAttribute(RecordTableEnumerator.b("", 11));
                    // Flags is parsed only when present, so an absent attribute leaves its
                    // default.
                    if (flags != null)
                        text.Flags = EnumTextConverter2.ParseInt(flags);
                    record.Entries.Add(text);
                }
                // The element is skipped either way, so its content is never read.
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        record.Save(Context);
    }

    /// <summary>
    /// Returns null and skips the element when it has no attributes. Otherwise it fills a
    /// NumericEntry from the no-namespace attributes, parsing the two numeric ones as doubles, and
    /// leaves the element without reading its content.
    /// </summary>
    private NumericEntry ReadPageSetup(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return null;
        }
        NumericEntry entry = new NumericEntry();
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;
            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 0))
                entry.Symbol = reader.Value;
            else if (name == RecordTableEnumerator.b("", 0))
                entry.Caption = reader.Value;
            else if (name == RecordTableEnumerator.b("", 0))
                entry.Format = reader.Value;
            else if (name == RecordTableEnumerator.b("", 0))
                entry.MinValue = EnumTextConverter2.ParseDouble(reader.Value);
            else if (name == RecordTableEnumerator.b("", 0))
                entry.MaxValue = EnumTextConverter2.ParseDouble(reader.Value);
        }
        reader.MoveToElement();
        reader.Skip();
        return entry;
    }
}
