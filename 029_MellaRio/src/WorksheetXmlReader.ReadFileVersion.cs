/*
 * Reads parts of a spreadsheet XML document through an XmlReader into workbook and worksheet
 * objects: file version, workbook and calculation settings, workbook protection, grouped attribute
 * records, sheet views and pane selection. Most readers first check that the reader sits on the
 * element they expect. They then copy only the attributes that are present and move the reader
 * past the element, so each caller continues at the next sibling. Workbook-level values go into
 * aprt. ReadWorksheet is the sheet entry point: it stores the sheet in apsc and runs
 * ReadWorksheetContent over the sheet body, which copies unhandled nodes into the content stream.
 * It then remaps records through indexMap and finishes with WriteSheetXml.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Unlike the other readers, every property is assigned whether or not its attribute exists; a
    /// missing attribute sets that property to null instead of keeping an earlier value.
    /// </summary>
    private void ReadFileVersion(XmlReader reader, FileVersion version)
    {
        if (reader.LocalName != RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 2))
        {
            throw new XmlException();
        }
        // A successful MoveToAttribute leaves the reader on that attribute, and a failed one
        // leaves the position unchanged, so the next lookup by name still works from either
        // position.
        version.ApplicationName = reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 2)) ? reader.Value : null;
        version.BuildVersion = reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 2)) ? reader.Value : null;
        version.LowestEdited = reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 2)) ? reader.Value : null;
        version.LastEdited = reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 2)) ? reader.Value : null;
        version.CodeName = reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 2)) ? reader.Value : null;
        // Returns from whichever attribute was last found to the element itself, so Skip passes
        // the whole element and its children.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadWorkbookProperties(System.Xml.XmlReader reader)
    {
        {
            if (reader == null)
            {
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 10u));
            }
            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 10u))
            {
                throw new System.Xml.XmlException();
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 10u)))
            {
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", ignoring surrounding
                // whitespace; any other text throws FormatException.
                this.aprt.Date1904 = System.Xml.XmlConvert.ToBoolean(reader.Value);
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 10u)))
            {
                this.aprt.CodeName = reader.Value;
            }
        }
        reader.Skip();
    }

    private void ReadCalculationProperties(System.Xml.XmlReader reader)
    {
        {
            if (reader == null)
            {
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 4u));
            }
            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 4u))
            {
                throw new System.Xml.XmlException();
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 4u)))
            {
                // The attribute is stored negated, so "true" or "1" sets IsDisplayPrecision to
                // false, and "false" or "0" sets it to true.
                this.aprt.IsDisplayPrecision = !XmlConvert.ToBoolean(reader.Value);
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 4u)))
            {
                this.aprt.DataHolder.WorkbookExtId = reader.Value;
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 4u)))
            {
                // Enum.Parse with ignoreCase set matches a member name in any letter case and also
                // accepts a numeric string; text that matches neither throws ArgumentException.
                this.aprt.CalculationOptions.CalculationMode = (MellaRio.ExcelCalculationMode)Enum.Parse(typeof(MellaRio.ExcelCalculationMode), reader.Value, true);
            }
        }
        reader.Skip();
    }

    private void ReadWorkbookProtection(System.Xml.XmlReader reader)
    {
        // The defaults apply when an attribute is absent: both lock flags off and a hash of zero.
        bool lockStructure = false;
        bool lockWindows = false;
        ushort passwordHash = 0;
        if (reader != null)
        {
            if (reader.LocalName != RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 11))
            {
                throw new XmlException();
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 11)))
            {
                // Parsed as hexadecimal into 16 bits, for example "CC1A" gives 0xCC1A, which is
                // 52250; text above FFFF throws OverflowException.
                passwordHash = ushort.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture);
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 11)))
            {
                lockStructure = System.Xml.XmlConvert.ToBoolean(reader.Value);
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 11)))
            {
                lockWindows = System.Xml.XmlConvert.ToBoolean(reader.Value);
            }
        }
        else
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 11));
        }
        // Read advances only one node, so for an element with children the reader lands on its
        // first child rather than past the element.
        reader.Read();
        // Protect is called only when at least one lock is set, but the hash is stored every time,
        // so a missing attribute writes 0 over any existing hash.
        if (lockStructure || lockWindows)
        {
            this.aprt.Protect(lockWindows, lockStructure);
        }
        this.aprt.Password.PasswordHash = passwordHash;
    }

    /// <summary>
    /// Steps into the current element and collects one attribute map per child with the matching
    /// local name, passing over other children. It then derives the two out values from the first
    /// map and leaves the reader past the element.
    /// </summary>
    private System.Collections.Generic.List<Dictionary<string, string>> ReadRecordGroups(XmlReader reader, out int firstValue, out int secondValue)
    {
        List<Dictionary<string, string>> returnValue;
        string stringValue;
        Dictionary<string, string> attributes;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 17));
        }
        reader.Read();
        firstValue = 0;
        secondValue = 0;
        returnValue = new List<Dictionary<string, string>>();
        // Skip moves past each child, whether or not it was read, until the parent's end tag stops
        // the loop.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 17))
            {
                returnValue.Add(ReadAttributeMap(reader));
            }
            reader.Skip();
        }
        // Only the first collected map supplies the out values; when no child matched, indexing
        // the empty list throws ArgumentOutOfRangeException.
        attributes = returnValue[0];
        if (attributes.TryGetValue(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 17), out stringValue))
        {
            // Only the text before the first '=' is converted, for example "12=x" gives 12; text
            // with no '=' is converted whole.
            firstValue = System.Xml.XmlConvert.ToInt32(stringValue.Split(new char[] { '=' })[0]);
        }
        if (attributes.TryGetValue(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 17), out stringValue))
        {
            secondValue = System.Xml.XmlConvert.ToInt32(stringValue.Split(new char[] { '=' })[0]);
        }
        // Skip steps past the parent's end tag so the caller resumes at the following sibling.
        reader.Skip();
        return returnValue;
    }

    /// <summary>
    /// Copies every attribute of the current element into a dictionary, visiting them by index; the
    /// reader is left on the last attribute.
    /// </summary>
    private Dictionary<string, string> ReadAttributeMap(XmlReader reader)
    {
        Dictionary<string, string> returnValue;
        int index;
        int defCount;
        if (reader != null)
        {
            returnValue = new Dictionary<string, string>();
            index = 0;
            defCount = reader.AttributeCount;
            while (index < defCount)
            {
                reader.MoveToAttribute(index);
                // A name without the marker text is stored under its full name. A name containing
                // it is keyed by the part after the first ':', and its value gets the marker text
                // plus the attribute's namespace URI appended; for example "p:ref" is keyed "ref".
                // Dictionary.Add throws ArgumentException on a repeated key.
                if (!reader.Name.Contains(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 13)))
                {
                    returnValue.Add(reader.Name, reader.Value);
                }
                else
                {
                    returnValue.Add(reader.Name.Split(new char[] { ':' })[1], reader.Value + RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 13) + reader.NamespaceURI);
                }
                index++;
            }
            return returnValue;
        }
        else
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(RecordTableEnumerator.f() - 2, 13));
        }
    }

    public void ReadWorksheet(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, string sheetName, ref System.IO.MemoryStream contentStream, ref System.IO.MemoryStream sheetStream, System.Collections.Generic.List<int> styleIndexes, System.Collections.Generic.Dictionary<string, object> items, System.Collections.Generic.Dictionary<int, int> indexMap)
    {
        {
            if (reader == null)
            {
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 2u));
            }
            if (sheet == null)
            {
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 2u));
            }
            if (contentStream == null)
            {
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 2u));
            }
            // Passes over leading non-element nodes such as the declaration or whitespace, so the
            // name check sees the first element.
            while (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
            }
            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 2u))
            {
                throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 2u));
            }
            // Moves inside the root element so content reading starts at its first child.
            reader.Read();
            this.apsc = sheet;
            // ReadWorksheetContent fills contentStream and rewinds it to position 0, and returns
            // with the reader on the node that stopped its loop.
            this.ReadWorksheetContent(reader, sheet, contentStream, styleIndexes);
            // If content reading stopped on this element, the four-argument ReadAttributeMap
            // overload handles it with the sheet and style indexes.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 2u))
            {
                this.ReadAttributeMap(reader, sheet, styleIndexes, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.f() - 2, 2u));
            }
            // With a non-null map, each mapped record is passed to the shared string table's
            // AddIncrease handler; a null map skips this step.
            if (indexMap != null)
            {
                sheet.CellRecords.Table.ForEachMappedRecord(indexMap, new IndexChangedHandler(sheet.ParentWorkbook.InnerSST.AddIncrease));
            }
        }

        // sheetStream is passed by reference, so the caller sees any stream that WriteSheetXml
        // assigns to it.
        this.WriteSheetXml(reader, sheet, ref sheetStream, sheetName, items);
    }

    private void ReadWorksheetContent(XmlReader reader, XlsWorksheet sheet, Stream stream, List<int> styleIndexes)
    {
        string localName;
        XmlWriter sw = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
        // Output is wrapped in one start element, so the stream holds a single rooted document.
        sw.WriteStartElement(RecordTableEnumerator.b(RecordTableEnumerator.c(), 10), RecordTableEnumerator.b(RecordTableEnumerator.c(), 10));
        // The branches below are tried in order and the first matching name wins. Each branch must
        // move the reader forward, or the loop would see the same node again.
        while (!reader.EOF)
        {
            // Stops at the parent's end tag or at the element checked next, leaving the reader
            // there for ReadWorksheet.
            if (reader.NodeType == XmlNodeType.EndElement)
                break;
            if (reader.LocalName == RecordTableEnumerator.b(RecordTableEnumerator.c(), 10))
                break;

            localName = reader.LocalName;
            if (localName == null)
            {
                // WriteNode with defattr false copies the current node with all its children and
                // advances the reader past them.
                sw.WriteNode(reader, false);
            }
            else if (localName == RecordTableEnumerator.b(RecordTableEnumerator.c(), 10))
            {
                // The three-argument overload consumes this element, and the extra Read then moves
                // one more node.
                ReadWorksheetContent(reader, sheet, styleIndexes);
                reader.Read();
            }
            else if (localName == RecordTableEnumerator.b(RecordTableEnumerator.c(), 10))
                ReadSheetProperties(reader, sheet);
            else if (localName == RecordTableEnumerator.b(RecordTableEnumerator.c(), 10))
                ReadSheetViews(reader, sheet);
            else if (localName == RecordTableEnumerator.b(RecordTableEnumerator.c(), 10))
                reader.Skip();
            else if (localName == RecordTableEnumerator.b(RecordTableEnumerator.c(), 10))
            {
                // This element is both applied to the sheet and kept in the output. MoveToElement
                // returns from any attribute left current by the two readers, so WriteNode copies
                // the entire element.
                ReadColumnInfo(reader, sheet);
                ReadSheetFormat(reader, sheet);
                reader.MoveToElement();
                sw.WriteNode(reader, false);
            }
            else
                sw.WriteNode(reader, false);
        }
        // The wrapper is closed and the writer flushed before rewinding, so a reader starting at
        // position 0 sees complete output.
        sw.WriteEndElement();
        sw.Flush();
        stream.Position = 0L;
    }

    private void ReadSheetViews(XmlReader reader, XlsWorksheetBase sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(RecordTableEnumerator.c(), 16u));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(RecordTableEnumerator.c(), 16u));
        if (reader.LocalName != RecordTableEnumerator.b(RecordTableEnumerator.c(), 16u))
            throw new XmlException(RecordTableEnumerator.b(RecordTableEnumerator.c(), 16u));

        // An empty element has no children or end tag, so only the final Read is needed to move
        // past it.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Children with other names are skipped. ReadSheetView must advance the reader
                // itself, or this loop would not progress.
                if (reader.LocalName != RecordTableEnumerator.b(RecordTableEnumerator.c(), 16u))
                {
                    reader.Skip();
                    continue;
                }

                ReadSheetView(reader, sheet);
            }
        }
        // Consumes the end tag, or the empty element itself, leaving the reader on the next
        // sibling.
        reader.Read();
    }

    private void ReadPaneSelection(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(RecordTableEnumerator.c(), 3u));
        if (reader.LocalName != RecordTableEnumerator.b(RecordTableEnumerator.c(), 3u))
            throw new XmlException();
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b(RecordTableEnumerator.c(), 3u));
        if (reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.c(), 3u)))
        {
            // GetActivePane converts the attribute text, and the result is narrowed to ushort for
            // the pane.
            sheet.Pane.ActivePane = (ushort)GetActivePane(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b(RecordTableEnumerator.c(), 3u)))
        {
            string reference = reader.Value;
            // The reference text is resolved through the sheet's Range indexer and that cell
            // becomes active, with false passed as the second argument.
            sheet.SetActiveCell(sheet.Range[reference], false);
        }
        // Returns from the attribute to the element so Skip passes the whole element.
        reader.MoveToElement();
        reader.Skip();
    }
}
