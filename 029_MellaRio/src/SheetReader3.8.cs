/*
 * Reads parts of a worksheet XML stream with an XmlTextReader and passes the values to objects
 * reached through workbook2. Each method starts on its element's start tag and ends past that
 * element, through Skip or ReadEndElement, so a caller can loop over sibling elements. Attribute
 * names and expected values come from RecordTableEnumerator.b, and text is turned into numbers and
 * flags by CellTokenMapper. Row positions are carried along: ReadExtensionList hands each
 * ReadCellRecord the previous row index, and ReadCellRecord does the same with ReadRows and cell
 * indexes.
 */
using System;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
    /// <summary>
    /// Copies numeric attributes of the current element into the PageMargins2 object from
    /// workbook2.juh(), parsing each value as a double.
    /// </summary>
    private void ReadCellAttributes(XmlTextReader reader)
    {
        const int key = 19;
        // An element without attributes has nothing to apply, so it is skipped whole.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        PageMargins2 margins = workbook2.juh();
        while (reader.MoveToNextAttribute())
        {
            // Attributes in any namespace are ignored, so only unprefixed attributes are matched.
            if (reader.NamespaceURI != "")
                continue;
            if (reader.LocalName == RecordTableEnumerator.b("", key))
                margins.txl(CellTokenMapper.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                margins.twx(CellTokenMapper.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                margins.twz(CellTokenMapper.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                margins.txb(CellTokenMapper.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                margins.txf(CellTokenMapper.ParseDouble(reader.Value));
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
                margins.tww(CellTokenMapper.ParseDouble(reader.Value));
        }
        // Moves the reader back from the last attribute to the element, so Skip passes over the
        // element and everything inside it.
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Sets four flags on the same PageMargins2 object from attribute name and value pairs.
    /// </summary>
    private void ReadBooleanFlags(XmlTextReader reader)
    {
        const int key = 1;
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        PageMargins2 margins = workbook2.juh();
        // All four flags are cleared first, so a flag whose attribute is missing, or whose value
        // does not match, ends up false.
        margins.txw(false);
        margins.txx(false);
        margins.twz(false);
        margins.txj(false);
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
                continue;
            if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
                margins.txw(true);
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
                margins.txx(true);
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
                margins.twz(true);
            else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
                margins.txj(true);
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Reads each matching child element's reference attribute, splits it on ':' and adds the
    /// resulting CellRange7 to the collection from workbook2.jsq().aebg().
    /// </summary>
    private void ReadRangeReference(XmlTextReader reader)
    {
        const int key = 3;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace is compared by reference, which only matches when namespaceUri is the
            // atomized string from the reader's name table.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName != RecordTableEnumerator.b("", key))
            {
                reader.Skip();
                continue;
            }
            // The split yields one part for a single cell and two for a start and end pair;
            // DateConverter.asia turns each part into a row and a column.
            string reference = reader.GetAttribute(RecordTableEnumerator.b("", key));
            string[] parts = reference.Split(':');
            // The child is skipped once its attribute has been read, which moves the loop on to
            // the next sibling.
            reader.Skip();
            CellRange7 range = new CellRange7();
            if (parts.Length > 1)
            {
                int firstRow;
                int firstColumn;
                DateConverter.asia(parts[0], out firstRow, out firstColumn);
                range.StartRow = firstRow;
                int lastRow;
                int lastColumn;
                DateConverter.asia(parts[1], out lastRow, out lastColumn);
                range.StartColumn = lastRow;
                range.EndRow = firstColumn;
                range.EndColumn = lastColumn;
            }
            else
            {
                int row;
                int column;
                DateConverter.asia(parts[0], out row, out column);
                range.StartRow = row;
                range.EndRow = column;
                range.StartColumn = range.StartRow;
                range.EndColumn = range.EndRow;
            }
            workbook2.jsq().aebg().kbf(range);
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads row elements in order, calling ReadCellRecord for each and passing back the row index
    /// it returned.
    /// </summary>
    private void ReadExtensionList(XmlTextReader reader)
    {
        const int key = 17;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        Workbook3 book = workbook2.jsn().rdq();
        // Starts at -1 so a first row without an explicit index becomes row 0.
        int rowIndex = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
            {
                reader.Skip();
                continue;
            }
            // Any other element in the namespace stops the read with InvalidData; it is skipped
            // first, so the reader is past it when the exception is thrown.
            if (reader.LocalName != RecordTableEnumerator.b("", key))
            {
                reader.Skip();
                throw new RecordException(ErrorCode.InvalidData, RecordTableEnumerator.b("", key) + reader.LocalName);
            }
            // Protection is checked before each row is applied to the workbook.
            book.CheckProtection();
            rowIndex = ReadCellRecord(reader, rowIndex);
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads one row element, applies its attributes to the row's Track and then reads its child
    /// cells; returns the zero-based row index it used.
    /// </summary>
    private int ReadCellRecord(XmlTextReader reader, int previousRow)
    {
        const int key = 7;
        // Without an index attribute the row follows the previous one. An index attribute is
        // one-based, so a value of 5 gives row 4.
        int rowIndex = previousRow + 1;
        int styleIndex = -1;
        double height = -1d;
        bool applyStyle = false;
        bool deferHeight = false;
        bool selected = false;
        bool hasHeight = false;
        short level = -1;
        bool hidden = false;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                    continue;
                if (reader.LocalName == RecordTableEnumerator.b("", key))
                    rowIndex = CellTokenMapper.ParseInt32(reader.Value) - 1;
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                    styleIndex = CellTokenMapper.ParseInt32(reader.Value);
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                    applyStyle = CellTokenMapper.MatchesKeyword(reader.Value);
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    height = CellTokenMapper.ParseDouble(reader.Value);
                    hasHeight = true;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                    deferHeight = CellTokenMapper.MatchesKeyword(reader.Value);
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                    selected = CellTokenMapper.MatchesKeyword(reader.Value);
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                    level = CellTokenMapper.ParseInt16(reader.Value);
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                    hidden = CellTokenMapper.MatchesKeyword(reader.Value);
            }
            reader.MoveToElement();
        }
        Track track = workbook2.jsq().aeac().ttd(rowIndex, false, false);
        // A style is applied only when both an index and the apply flag are present; the index is
        // mapped through workbook.Offsets, and an empty slot is rejected as InvalidData.
        if (styleIndex != -1 && applyStyle)
        {
            object offset = workbook.Offsets[styleIndex];
            if (offset == null)
                throw new RecordException(ErrorCode.InvalidData, RecordTableEnumerator.b("", key) + rowIndex);
            track.ItemIndex((int)offset);
            track.HasIndex(true);
        }
        track.IsHidden(hidden);
        if (level != -1)
            track.SetPitch((byte)level);
        if (hasHeight)
        {
            // Heights are capped at 409.5 before use.
            if (height > 409.5)
                height = 409.5;
            // A deferred height goes to workbook2.jsq().aeal with the row index instead of being
            // set on the track.
            if (deferHeight)
            {
                workbook2.jsq().aeal(rowIndex, height);
            }
            else
            {
                if (height <= 409.5)
                    track.Duration((ushort)(height * 20d));
                track.IsEnabled(true);
            }
        }
        else if (!deferHeight)
        {
            track.IsEnabled(true);
        }
        track.IsSelected(selected);
        // An empty row element has no cells, so it ends here.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return rowIndex;
        }
        // Cell positions restart at -1 for each row and are carried from one ReadRows call to the
        // next, the same way rows are.
        int cellIndex = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", key))
                    cellIndex = ReadRows(reader, track, rowIndex, cellIndex);
                else
                    reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return rowIndex;
    }

    internal SheetRecordReader2 Context
    {
        get { return ContextState; }
        set { ContextState = value; }
    }

    /// <summary>
    /// Turns the letter part of a cell reference into a zero-based column, reading the letters as a
    /// base-26 number with no zero digit.
    /// </summary>
    private static int ParseColumnIndex(string text)
    {
        int result = 0;
        for (int i = 0; i < text.Length; i++)
        {
            // Setting bit 0x20 lowercases ASCII letters, so 'A' and 'a' count the same.
            char letter = (char)(text[i] | 0x20);
            if (letter >= 'a' && letter <= 'z')
            {
                result = result * 26 + letter - 'a' + 1;
            }
            else if (letter != '$')
            {
                break;
            }
        }
        // Converts to zero-based, so 28 becomes 27; text with no letters gives 0.
        if (result > 0)
            result--;
        return result;
    }
}
