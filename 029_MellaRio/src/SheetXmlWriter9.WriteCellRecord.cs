/*
 * Serializes a sheet's rows and cells as nested XML elements through an XmlTextWriter, and writes
 * a separate sheet-format element from the sheet context. WriteCellRecord has the packager
 * populated from afen, then walks a RecordEnumerator2 cursor: NextTrack yields each row, and
 * Entries yields that row's cells until it returns null. Each cell element gets an optional
 * reference built by ResolveCellKey, a style name from afep.stringTable, a type and value chosen
 * by ClassifyValue, and a formula or link child chosen by the cell's flags. Locked formula cells
 * are added to afes, and other dirty cells refer to their resolved cell's index in that list.
 * Column letter strings are memoized in columnNameCache.
 */
using System;
using System.Globalization;
using System.Xml;

internal partial class SheetXmlWriter9
{
    /// <summary>
    /// Opens one outer element, one element per row and one per written cell, and closes them in
    /// reverse order; both continue statements come before the cell element is opened, so a skipped
    /// cell leaves no unbalanced element behind.
    /// </summary>
    private void WriteCellRecord(XmlTextWriter writer)
    {
        // Populate must run before the loop, because the GetValue lookups below read per-column
        // values from the same packager.
        definedNames.PackageState.Packager.Populate(afen);
        writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

        IRowCursor enumeratorBase = new RecordEnumerator2(afen);

        string rowIndexStr = null;

        Track rowRecord = null;

        Cell currentRecord = null;

        // The -2 start means the first cell of a row fails the adjacency test for any column
        // except -1, so it always gets a reference; e.g. column 0 compares against -1 and the
        // reference is written.
        int prevIndex = -2;

        while ((rowRecord = enumeratorBase.NextTrack()) != null)
        {
            // Reset per row, since adjacency only counts between cells of the same row.
            prevIndex = -2;

            // Rows are stored zero-based in channel and written one-based, e.g. channel 4 becomes
            // "5"; the same string is appended to the column letters in ResolveCellKey.
            rowIndexStr = EnumTextConverter2.ToInvariantString(rowRecord.channel + 1);
            writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", rowIndexStr);

            // When the row has its own style, rowXfIndex is passed on and also serves as the
            // fallback for unstyled cells below; otherwise -1 is passed in its place.
            bool hasRowStyle = rowRecord.HasSelection();
            int rowXfIndex = rowRecord.Velocity();

            // First and last times are passed only when HasEvents is true; otherwise -1 is passed
            // for both.
            if (rowRecord.HasEvents())
            {
                WriteCellAttributes(rowRecord, hasRowStyle ? rowXfIndex : -1,
                    rowRecord.FirstTime(), rowRecord.LastTime(), writer);
            }
            else
            {
                WriteCellAttributes(rowRecord, hasRowStyle ? rowXfIndex : -1, -1, -1, writer);
            }

            while ((currentRecord = enumeratorBase.Entries()) != null)
            {
                int xfIndex = currentRecord.GetState();

                // An empty-string cell is dropped when it has no style (-1), or when its style is
                // 15, the row has no style and the column's packager value is also 15.
                if (currentRecord.IsEmptyString())
                {
                    if (xfIndex == -1)
                        continue;

                    if (xfIndex == 15 && !hasRowStyle
                        && definedNames.PackageState.Packager.GetValue(currentRecord.Column()) == 15)
                        continue;
                }

                // An unstyled cell inherits the row style when the row has one, else the column's
                // packager value; if the result is -1 or 15, no style attribute is written.
                if (xfIndex == -1)
                {
                    if (rowRecord.HasSelection())
                        xfIndex = rowXfIndex;
                    else
                        xfIndex = definedNames.PackageState.Packager.GetValue(currentRecord.Column());
                }

                writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

                // With afer set, every cell gets a reference; otherwise only cells that do not
                // directly follow the last written cell, e.g. columns 0, 1, 3 give references on 0
                // and 3. Skipped cells do not update prevIndex, so the cell after one also gets a
                // reference.
                if (afer || currentRecord.Column() != prevIndex + 1)
                {
                    writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                        ResolveCellKey(rowIndexStr, currentRecord));
                }

                if (xfIndex != -1 && xfIndex != 15)
                {
                    // stringTable is indexed by the resolved style index; a null entry, or one
                    // equal to the compared literal, writes no style attribute, and a non-string
                    // entry makes the cast throw.
                    object styleName = afep.stringTable[xfIndex];
                    if (styleName != null)
                    {
                        string styleStr = (string)styleName;
                        if (styleStr != "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25")
                        {
                            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", styleStr);
                        }
                    }
                }

                string typeStr = null;

                string valueStr = null;

                // typeStr and valueStr stay null for any kind the switch does not handle, so such
                // a cell gets neither a type attribute nor a value element.
                bool isCellFormula = currentRecord.IsRecord();

                switch (currentRecord.ClassifyValue())
                {
                    case ValueKind8.Boolean:
                        typeStr = "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25";
                        valueStr = currentRecord.ToBoolean() ?
                            "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25" : "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25";
                        break;

                    // DateTime shares the Number branch and is written as its double form in
                    // invariant culture, so the decimal separator is '.' whatever the thread
                    // culture.
                    case ValueKind8.Number:
                    case ValueKind8.DateTime:
                        typeStr = "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25";
                        valueStr = currentRecord.ToDouble().ToString(CultureInfo.InvariantCulture);
                        break;

                    case ValueKind8.Error:
                        typeStr = "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25";
                        // The computed value's text is used unless it is null or equals the
                        // compared literal, in which case the fixed literal is written.
                        if (currentRecord.ComputedValue() != null
                            && "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25" != currentRecord.ComputedValue().ToString())
                        {
                            valueStr = currentRecord.ComputedValue().ToString();
                        }
                        else
                        {
                            valueStr = "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25";
                        }
                        break;

                    case ValueKind8.String:
                        {
                            object content = currentRecord.Content();
                            // RecordKey content is written by its numeric Index and string content
                            // through CellTokenMapper.EncodeName; any other content leaves both
                            // values null.
                            if (content is RecordKey)
                            {
                                typeStr = "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25";
                                valueStr = EnumTextConverter2.ToInvariantString(((RecordKey)content).Index);
                            }
                            else if (content is string)
                            {
                                typeStr = "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25";
                                valueStr = CellTokenMapper.EncodeName((string)content);
                            }
                        }
                        break;
                }

                if (typeStr != null && typeStr != "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25")
                {
                    writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", typeStr);
                }

                // The branches are tried in order: array, dirty, valid, then label; a child is
                // written only for an array cell with HasData, a dirty cell whose group can be
                // resolved, a valid cell with a link, or a non-empty label.
                if (isCellFormula)
                {
                    if (currentRecord.IsArray())
                    {
                        if (currentRecord.HasData())
                        {
                            WriteCellElement(writer, currentRecord, false, -1);
                        }
                    }
                    else if (currentRecord.IsDirty())
                    {
                        if (currentRecord.IsLocked())
                        {
                            // The index Add returns is written into this cell's element, and later
                            // cells that resolve to this cell look up the same number with
                            // IndexOf.
                            int formulaRecordIndex = afes.Add(currentRecord);

                            WriteCellElement(writer, currentRecord, true, formulaRecordIndex);
                        }
                        else
                        {
                            // If the resolved cell is not yet in afes, IndexOf gives -1 and
                            // nothing is written, so the locked cell must be visited before the
                            // cells that resolve to it.
                            Cell sharedFormulaCell = currentRecord.ResolveCell();
                            int sharedIndex = afes.IndexOf(sharedFormulaCell);

                            if (sharedIndex != -1)
                            {
                                writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

                                if (currentRecord.MatchesValue(sharedFormulaCell))
                                {
                                    writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                                        "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
                                }

                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                                    "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                                    EnumTextConverter2.ToInvariantString(sharedIndex));
                                writer.WriteEndElement();
                            }
                        }
                    }
                    else if (currentRecord.IsValid())
                    {
                        HyperlinkRecord2 hyperLink = currentRecord.Link;

                        if (hyperLink != null)
                        {
                            writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

                            // Which references follow depends on the link flags: both with a
                            // target frame, only the first with an address, otherwise only the
                            // second.
                            string range = EnumTextConverter2.FormatRangeAddress(hyperLink.Range);
                            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                                "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
                            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", range);

                            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", hyperLink.HasTargetFrame() ?
                                "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25" : "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

                            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", hyperLink.HasAddress() ?
                                "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25" : "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

                            if (hyperLink.HasTargetFrame())
                            {
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", hyperLink.FirstCellReference());
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", hyperLink.SecondCellReference());
                            }
                            else if (hyperLink.HasAddress())
                            {
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", hyperLink.FirstCellReference());
                            }
                            else
                            {
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", hyperLink.SecondCellReference());
                            }

                            if (hyperLink.HasLocation())
                            {
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                                    "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
                            }

                            if (hyperLink.HasTextMark())
                            {
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                                    "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
                            }

                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        // Formula cells that are neither array, dirty nor valid write their label
                        // as text after StripFormulaPrefix; a null or empty label writes no child.
                        string label = currentRecord.Label();

                        if (label != null && label.Length > 0)
                        {
                            writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

                            if (currentRecord.MatchesValue(null))
                            {
                                writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                                    "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
                            }

                            string strFormula = EnumTextConverter2.StripFormulaPrefix(label);
                            writer.WriteString(strFormula);
                            writer.WriteEndElement();
                        }
                    }
                }

                // A non-empty value gets an element with text, an empty value gets an empty
                // element, and a null value writes no element.
                if (valueStr != null)
                {
                    if (valueStr.Length > 0)
                    {
                        writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
                        writer.WriteString(valueStr);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteElementString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", null);
                    }
                }

                writer.WriteEndElement();
                // Updated only after the cell element is closed, so adjacency is measured against
                // the last written cell.
                prevIndex = currentRecord.Column();
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one formula child from the cell's label; shared formulas carry formulaRecordIndex,
    /// the position returned by afes.Add, while the array branch passes false and -1 and gets the
    /// fixed attribute instead.
    /// </summary>
    private void WriteCellElement(XmlTextWriter writer,
        Cell cell, bool isSharedFormula, int formulaRecordIndex)
    {
        string formulaText = cell.Label();

        writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

        if (cell.MatchesValue(null))
        {
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
        }

        if (isSharedFormula)
        {
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                EnumTextConverter2.ToInvariantString(formulaRecordIndex));
        }
        else
        {
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
        }

        // The range attribute comes from the cell's Handle, not from the cell's own column and
        // row.
        string range = EnumTextConverter2.FormatRangeAddress(cell.Handle().Range);
        writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", range);

        string strFormula = EnumTextConverter2.StripFormulaPrefix(formulaText);
        writer.WriteString(strFormula);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true when there is no previous cell or the current column does not directly follow
    /// it; e.g. columns 3 then 4 give false, 3 then 5 give true.
    /// </summary>
    private bool IsNextColumn(Cell currentCell, Cell previousCell)
    {
        if (previousCell == null)
            return true;

        return currentCell.Column() != previousCell.Column() + 1;
    }

    private string ResolveCellKey(string rowIndexStr, Cell cell)
    {
        string columnName;

        // Each column's letters are converted once and then reused from columnNameCache; the row
        // string is appended after them.
        object cached = columnNameCache[cell.Column()];

        if (cached == null)
        {
            columnName = FormatDetector.ColumnNumberToLetters(cell.Column());
            columnNameCache[cell.Column()] = columnName;
        }
        else
        {
            columnName = (string)cached;
        }

        return columnName + rowIndexStr;
    }

    // Allocator keeps DEFCOLWIDTH as ScaleValue and DEFAULTROWHEIGHT's flags (MS-XLS: fUnsynced clear = IsVisible,
    // fDyZero = IsLocked); OtherFlags()/LevelFlags() are the row/column outline levels (GUTS).
    private void WriteSheetFormatPr(XmlTextWriter writer)
    {
        writer.WriteStartElement("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");

        double heightPoints = 0d;

        // heightPoints stays 0 when ScaleValue is 0; otherwise the division runs first, e.g.
        // ScaleValue 8 and digit width 7 give 8 + 5/7 ≈ 8.714.
        if (afen.Context().ScaleValue != 0d)
        {
            heightPoints = afen.Context().ScaleValue + 5d / afem.Sheets().GetMaxDigitWidth();
        }

        writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", EnumTextConverter2.ToInvariantString(heightPoints));
        // RowHeight2 is written unconditionally, unlike the flag attributes that follow.
        writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
            EnumTextConverter2.ToInvariantString(afen.Context().RowHeight2));

        // Only a cleared IsVisible or a set IsLocked adds an attribute, so the usual values write
        // nothing.
        if (!afen.Context().IsVisible)
        {
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
        }

        if (afen.Context().IsLocked)
        {
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25", "TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25");
        }

        // Each level attribute is written only when its value is non-zero, so a sheet with both at
        // 0 omits both.
        if (afen.Context().OtherFlags() != 0)
        {
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                EnumTextConverter2.ToInvariantString(afen.Context().OtherFlags()));
        }

        if (afen.Context().LevelFlags() != 0)
        {
            writer.WriteAttributeString("TAGA_NAB8avalc9T4noEKB9oGe7cDG6x25",
                EnumTextConverter2.ToInvariantString(afen.Context().LevelFlags()));
        }

        writer.WriteEndElement();
    }
}
