/*
 * Reads a sheet's rows and cells from an XML stream with XmlTextReader and fills a Track with
 * Cell3 objects. ReadRows walks a container element and hands each matching child to glc,
 * threading the last row index through. ReadCell collects a cell's attributes, resolves its column
 * and format index, inserts the cell, then dispatches its children: one goes to ReadFormula, one
 * is read as text for AssignCellValue, and one is read through gkq. ReadFormula branches on a type
 * attribute and can cache shared byte buffers in gkm by key for later cells. Every method consumes
 * its whole element before returning, so the reader always ends just past it.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
    /// <summary>
    /// Returns the column the cell occupies so the caller can pass it back as lastColumn for the
    /// next cell.
    /// </summary>
    private int ReadCell(XmlTextReader reader, Track track, int rowIndex, int lastColumn)
    {
        int num5 = 14;
        int styleIndex = -1;
        // Default cell type, used when no 't' attribute is present; it is passed to
        // AssignCellValue and gates the gkq branch.
        string cellType = RecordTableEnumerator.b("", num5);
        bool hasStyle = false;
        string reference = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace and a one-character local name are considered;
                // all others are ignored.
                if (reader.NamespaceURI != "" || reader.LocalName.Length != 1)
                {
                    continue;
                }
                switch (reader.LocalName[0])
                {
                    case 'r':
                        reference = reader.Value;
                        break;
                    case 's':
                        // hasStyle records that an 's' attribute was present at all, separately
                        // from the value it parses to.
                        styleIndex = CellTokenMapper.ParseInt32(reader.Value);
                        hasStyle = true;
                        break;
                    case 't':
                        cellType = reader.Value;
                        break;
                }
            }
            // Returns the reader from the last attribute to the element itself, so IsEmptyElement
            // and Read act on the cell element.
            reader.MoveToElement();
        }

        // A cell without a reference takes the next column: after lastColumn 4 it lands in column
        // 5.
        int column = lastColumn + 1;
        if (reference != null)
        {
            column = this.ParseColumnIndex(reference);
            // A reference may not point at or before the previous cell; with lastColumn 4, a
            // reference resolving to 3 or 4 throws.
            if (column < lastColumn + 1)
            {
                throw new RecordException(ErrorCode.InvalidCellOrder, RecordTableEnumerator.b("", num5));
            }
        }

        // The format index stays 15 unless the style index maps to a non-null entry in
        // gkh.Offsets.
        int xfIndex = 15;
        if (styleIndex != -1)
        {
            object mapped = this.gkh.Offsets[styleIndex];
            if (mapped != null)
            {
                xfIndex = (int)mapped;
            }
        }

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            // An empty cell is created only when gko is set, gkp is unset or the avra entry is
            // null, and there is no 's' attribute or its index maps to something other than 15.
            if (this.gko && (!this.gkp || this.gkh.avra[styleIndex] == null) && (!hasStyle || xfIndex != 15))
            {
                Cell3 emptyCell = track.InsertNote(this.gkk.jsq().aeac(), column, false, false, false, 0);
                emptyCell.SetXfIndex(xfIndex);
            }
            return column;
        }

        Cell3 cell = track.InsertNote(this.gkk.jsq().aeac(), column, false, false, false, 0);
        cell.SetXfIndex(xfIndex);
        // Steps into the children; the loop ends at the cell's own end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Namespaces are compared by reference, so gki must be the very string instance the
            // reader's name table returns; an equal but separate string would skip every child.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.gki))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", num5))
            {
                this.ReadFormula(reader, cell);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num5))
            {
                // Significant handling keeps whitespace-only value text, which would otherwise be
                // dropped.
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                string text = reader.ReadElementString();
                if (text != null && text.Length != 0)
                {
                    this.AssignCellValue(cell, text, cellType);
                }
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // The node after the value was read under Significant handling and may be a
                // whitespace node; skipping it keeps the loop on content.
                if (reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    reader.Skip();
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", num5)
                && cellType == RecordTableEnumerator.b("", num5)
                && this.gkq != null)
            {
                // Taken only when the cell type matches and gkq exists; the record gkq returns is
                // bound to the cell through gkn.aqbb.
                int record = this.gkq.ReadRecord(reader);
                this.gkn.aqbb(cell, record);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the cell's end tag so the caller continues at the next sibling.
        reader.ReadEndElement();
        return column;
    }

    private void ReadFormula(XmlTextReader reader, Cell3 cell)
    {
        int num5 = 14;
        string formulaType = reader.GetAttribute(RecordTableEnumerator.b("", num5));
        // Three attribute values select special branches; any other value, including a missing
        // attribute, falls to the plain case.
        if (formulaType == RecordTableEnumerator.b("", num5))
        {
            string size = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            string formula = reader.ReadElementString();
            // Both the size attribute and text are required; otherwise the element is consumed and
            // the cell is left unchanged.
            if (size != null && formula != null)
            {
                int width = 0;
                int height = 0;
                this.ParseRangeSize(size, out width, out height);
                cell.SetTextRegion(RecordTableEnumerator.b("", num5) + formula, width, height);
            }
        }
        else if (formulaType == RecordTableEnumerator.b("", num5))
        {
            string area = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            string sharedKey = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            string formula = reader.ReadElementString();
            if (area != null && formula != null)
            {
                CellRange7 range = CellTokenMapper.ParseArea(area);
                byte[] buffer = cell.ExportRangeBytes(RecordTableEnumerator.b("", num5) + formula, range);
                if (sharedKey != null)
                {
                    // Stores the buffer under its key for later cells that give only the key; an
                    // entry with the same key is overwritten.
                    this.gkm[sharedKey] = buffer;
                }
            }
            else if (sharedKey != null)
            {
                // A key with no stored buffer leaves the cell untouched, so the defining cell must
                // come earlier in the stream.
                object shared = this.gkm[sharedKey];
                if (shared != null)
                {
                    cell.SetRawBytes((byte[])shared);
                }
            }
        }
        else if (formulaType == RecordTableEnumerator.b("", num5))
        {
            string area = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            CellRange7 range = CellTokenMapper.ParseArea(area);
            // Each flag is true only when its attribute is present and MatchesKeyword accepts it.
            bool firstOption = false;
            string attribute = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            if (attribute != null)
            {
                firstOption = CellTokenMapper.MatchesKeyword(attribute);
            }
            bool secondOption = false;
            attribute = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            if (attribute != null)
            {
                secondOption = CellTokenMapper.MatchesKeyword(attribute);
            }
            bool thirdOption = false;
            attribute = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            if (attribute != null)
            {
                thirdOption = CellTokenMapper.MatchesKeyword(attribute);
            }
            bool fourthOption = false;
            attribute = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            if (attribute != null)
            {
                fourthOption = CellTokenMapper.MatchesKeyword(attribute);
            }
            bool fifthOption = false;
            attribute = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            if (attribute != null)
            {
                fifthOption = CellTokenMapper.MatchesKeyword(attribute);
            }
            string firstInput = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            string secondInput = reader.GetAttribute(RecordTableEnumerator.b("", num5));
            cell.ApplyStyle(range.StartColumn - range.StartRow + 1, range.EndColumn - range.EndRow + 1, thirdOption, fourthOption, firstInput, secondInput, firstOption, secondOption);
            cell.Info.mqq(fifthOption);
            // This branch reads only attributes; Skip consumes the element along with any content.
            reader.Skip();
        }
        else
        {
            string formula = reader.ReadElementString();
            if (formula.Length != 0)
            {
                cell.SetPrefixedValue(formula);
            }
        }
    }

    private void AssignCellValue(Cell3 cell, string text, string type)
    {
        int num5 = 5;
        // A null type leaves the cell without a value.
        if (type == null)
        {
            return;
        }
        if (type == RecordTableEnumerator.b("", num5))
        {
            double number = CellTokenMapper.ParseDouble(text);
            // An infinite parse result is stored as a fixed string instead of a number.
            if (!double.IsInfinity(number))
            {
                cell.AssignValue(number);
            }
            else
            {
                cell.AssignValue(RecordTableEnumerator.b("", num5));
            }
        }
        else if (type == RecordTableEnumerator.b("", num5))
        {
            int index = CellTokenMapper.ParseInt32(text);
            // Negative indices are ignored; others are bound to the cell through the host's
            // rbd.aqbb.
            if (index >= 0)
            {
                this.gkh.Host.acym().rbd.aqbb(cell, index);
            }
        }
        else if (type == RecordTableEnumerator.b("", num5))
        {
            // For this type, a cell that already has a formula takes the text through AssignValue;
            // other cells go through SetStringValue.
            if (cell.HasFormula())
            {
                cell.AssignValue(text);
            }
            else
            {
                cell.SetStringValue(text);
            }
        }
        else if (type == RecordTableEnumerator.b("", num5))
        {
            cell.AssignValue(text);
        }
        else if (type == RecordTableEnumerator.b("", num5))
        {
            // True only for an exact match with the string from b; any other text gives false.
            bool value = text == RecordTableEnumerator.b("", num5);
            cell.AssignValue(value);
        }
    }

    private void ReadRows(XmlTextReader reader)
    {
        int num3 = 9;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Starts at -1 so the first row can follow it; each glc call returns the index passed to
        // the next.
        int lastRow = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, this.gki)
                && reader.LocalName == RecordTableEnumerator.b("", num3))
            {
                lastRow = this.glc(reader, lastRow);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
