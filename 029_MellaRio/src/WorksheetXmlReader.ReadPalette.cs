/*
 * Reads palette colours, column definitions and data-validation headers from an XmlReader into the
 * workbook and worksheet objects, and can also restart XML output on a new writer. Each reader
 * method expects the reader to be on its start element, checks the node type and name, walks the
 * children, and passes matching ones to the next method down. For example, ReadPaletteSection
 * hands each palette element to ReadPalette. Palette colours go into the shared aprt object,
 * column records are attached to the given sheet, and validation records are added to the sheet's
 * DVTable. ReplaceWriter hands a fresh writer back to the caller through its ref parameters.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Gives each matching child element the next palette slot, counting from 0, so the third
    /// colour read is stored at index 2. The slot is set by the element's position among the
    /// children, not by any attribute.
    /// </summary>
    private void ReadPalette(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(RecordTableEnumerator.b("", 1));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 1))
        {
            throw new XmlException(RecordTableEnumerator.b("", 1));
        }
        reader.Read();
        int index = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                reader.MoveToAttribute(RecordTableEnumerator.b("", 1));
                // HexNumber takes bare hex digits with no prefix, and eight digits with the high
                // bit set become a negative int; for example "FF00FF00" becomes -16711936.
                int argb = int.Parse(reader.Value, NumberStyles.HexNumber);
                Color color = PresetColors.ColorFromArgb(argb);
                aprt.SetPaletteColor(index, color);
                index++;
            }
            reader.Read();
            // An end tag with the checked name is stepped over here, so the loop condition stops
            // only at an end tag that this check did not consume.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// The reader ends on the section's end tag, or stays on the element itself when it is empty.
    /// </summary>
    private void ReadPaletteSection(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(RecordTableEnumerator.b("", 3));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 3))
        {
            throw new XmlException(RecordTableEnumerator.b("", 3));
        }
        // A self-closing element has no end tag, so without this return the loop below would read
        // on into the sibling nodes.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 3))
            {
                ReadPalette(reader);
            }
            // After ReadPalette returns, the reader sits on an end tag, and this Read moves past
            // it so the loop does not stop there.
            reader.Read();
        }
    }

    /// <summary>
    /// Stops at the first end tag at this level, which leaves the reader on it.
    /// </summary>
    private void ReadWorksheetContent(XmlReader reader, XlsWorksheet sheet, List<int> formatIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(RecordTableEnumerator.b("", 17));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 17))
        {
            throw new XmlException(RecordTableEnumerator.b("", 17));
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                ReadExtendedFormat(reader, sheet, formatIndexes);
            }
            // Skip moves past the whole current node, including its subtree, so elements that do
            // not match and text between elements are passed over in one step.
            reader.Skip();
        }
    }

    /// <summary>
    /// Each attribute is optional, and a missing one leaves the record's default in place, except
    /// the format index, which falls back to the workbook default.
    /// </summary>
    private void ReadExtendedFormat(XmlReader reader, XlsWorksheet sheet, List<int> formatIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(RecordTableEnumerator.b("", 5));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
        {
            throw new XmlException(RecordTableEnumerator.b("", 5));
        }
        ColumnInfoRecord columnInfo = (ColumnInfoRecord)RecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            // The XML column numbers start at 1 and the record's start at 0, so "1" becomes 0 and
            // "5" becomes 4. A value of "0" wraps to 65535 in the ushort cast.
            columnInfo.SetFirstColumn((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            columnInfo.SetLastColumn((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            double width = XmlConvert.ToDouble(reader.Value);
            // The width is stored in 1/256 units, so 8.43 becomes 2158.08 and rounds to 2158.
            // Math.Round here rounds exact halves to the nearest even number.
            int scaledWidth = (int)Math.Round(width * 256.0);
            columnInfo.SetWidth((ushort)scaledWidth);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            // The attribute is a position in formatIndexes, and the stored value is the entry at
            // that position, so "2" stores formatIndexes[2]. A position past the end throws
            // ArgumentOutOfRangeException.
            int formatIndex = int.Parse(reader.Value);
            formatIndex = formatIndexes[formatIndex];
            columnInfo.SetFormatIndex((ushort)formatIndex);
        }
        else
        {
            columnInfo.SetFormatIndex((ushort)aprt.DefaultXFIndex);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            columnInfo.SetBestFit(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            columnInfo.SetStyle(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            columnInfo.SetStyle(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            columnInfo.SetCollapsed(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            columnInfo.SetOutlineLevel(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
        {
            columnInfo.SetHidden(XmlConvert.ToBoolean(reader.Value));
        }
        sheet.AttachColumnInfo(columnInfo, false);
    }

    /// <summary>
    /// The replaced flag makes every call after the first do nothing. The old writer's open element
    /// is closed and flushed, so its buffered output is written before the caller's references are
    /// swapped for the new StreamWriter and XmlWriter on the given stream.
    /// </summary>
    private void ReplaceWriter(ref bool replaced, ref XmlWriter writer, ref StreamWriter streamWriter, Stream stream)
    {
        if (replaced)
        {
            return;
        }
        replaced = true;
        writer.WriteEndElement();
        writer.Flush();
        streamWriter = new StreamWriter(stream);
        writer = UtilityMethods.CreateWriter(streamWriter);
        writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
    }

    public void ReadDataValidations(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 11))
        {
            throw new XmlException(RecordTableEnumerator.b("", 11));
        }
        // Builds one validation record from up to three optional attributes before reading the
        // child elements.
        ValueFlagsRecord validationRecord = (ValueFlagsRecord)RecordFactory.CreateRecord(TBIFFRecord.DVal);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            validationRecord.FirstFlag = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            validationRecord.PrimaryValue = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
        {
            validationRecord.SecondaryValue = XmlConvert.ToInt32(reader.Value);
        }
        // The collection that Add returns receives the validations parsed from the child elements.
        XlsDataValidationCollection validations = sheet.DVTable.Add(validationRecord);
        // Read moves to the first child even when the reader was left on an attribute by
        // MoveToAttribute.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                ReadValidations(reader, validations);
            }
            else
            {
                reader.Skip();
            }
        }
        // Moves past the closing tag, so the caller continues from the next node.
        reader.Skip();
    }
}
