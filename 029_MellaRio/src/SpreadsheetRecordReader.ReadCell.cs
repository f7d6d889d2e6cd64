internal partial class SpreadsheetRecordReader
{
    /// <summary>
    /// Reads the current payload and uses its first byte to choose a target, but first requires the
    /// next record id in the stream to be 4103, and throws IOException otherwise. Kinds 0 to 2
    /// finish there. Kind 3 goes on to require id 4106 and then takes an optional 4198. A kind
    /// above 3 throws.
    /// </summary>
    private void ReadCell(ChartElementFormat format)
    {
        ReadPayload();
        byte kind = recordData[0];
        // This id is read from the stream after the payload, so it belongs to the following
        // record. The check runs before the kind switch, so a bad kind with a wrong id fails here
        // first.
        ushort id = reader.ReadUInt16(buffer);
        if (id != 4103)
        {
            throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        switch (kind)
        {
            case 0:
                ReadFontProperties(format);
                return;
            case 1:
                ElementRecord line = new ElementRecord(Workbook, format);
                ReadFillPattern(line);
                format.Line(line);
                return;
            case 2:
                ElementRecord secondLine = new ElementRecord(Workbook, format);
                ReadFillPattern(secondLine);
                format.SecondLine(secondLine);
                return;
            case 3:
                if (format.Kind() == RowHeightMode.Secondary)
                {
                    ReadFillPattern(Workbook.pvj().mxq());
                }
                else
                {
                    // isCompleted is set only on the non-Secondary path.
                    isCompleted = true;
                    ReadFillPattern(Workbook.pvr().mxq());
                }
                // This is break rather than return, so only kind 3 reaches the 4106 and 4198 reads
                // below.
                break;
            default:
                throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        id = reader.ReadUInt16(buffer);
        if (id != 4106)
        {
            throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        ShapeColorFormat colorFormat;
        if (format.Kind() == RowHeightMode.Secondary)
        {
            colorFormat = Workbook.pvj();
        }
        else
        {
            colorFormat = Workbook.pvr();
        }
        WriteFormatRecords(colorFormat);
        id = reader.ReadUInt16(buffer);
        if (id == 4198)
        {
            ReadTextRecords(colorFormat);
            return;
        }
        // Rewinds over the id just read when it is not 4198. The caller's record loop then sees
        // that record; without the rewind it would be misread as payload.
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Byte 6 holds the flags: 4 is locked, 1 is visible and 2 is maximum. For example, 0x06 gives
    /// locked true, visible false and ValueMode2 Maximum, and in that case the scale in bytes 0–1
    /// is ignored.
    /// </summary>
    private void ReadFormatFlags(ChartElementFormat format)
    {
        ReadPayload();
        format.IsLocked((recordData[6] & 4) != 0);
        format.IsVisible((recordData[6] & 1) != 0);
        bool isMaximum = (recordData[6] & 2) != 0;
        if (isMaximum)
        {
            format.ValueMode2(ValueKind5.Maximum);
        }
        else
        {
            format.Scale(System.BitConverter.ToUInt16(recordData, 0));
        }
        ushort count = System.BitConverter.ToUInt16(recordData, 2);
        // A count of exactly 1 leaves ColumnCount unchanged. Any other value, including 0, is
        // applied.
        if (count != 1)
        {
            format.ColumnCount(count);
        }
        format.ColumnIndex(System.BitConverter.ToUInt16(recordData, 4));
    }

    /// <summary>
    /// For Days the offset goes to FormatDetector with a setting taken from Styles. Months and
    /// Years are added to 1 January 1900, so 14 Months gives 1 March 1901. Any other unit returns 1
    /// January 1900 unchanged.
    /// </summary>
    private System.DateTime ComputeDate(int offset, AlignmentMode3 unit)
    {
        if (unit == AlignmentMode3.Days)
        {
            return FormatDetector.ToDateTimeValue(offset, Styles.rgl().adat().xip());
        }
        System.DateTime date = new System.DateTime(1900, 1, 1);
        switch (unit)
        {
            case AlignmentMode3.Months:
                date = date.AddMonths(offset);
                break;
            case AlignmentMode3.Years:
                date = date.AddYears(offset);
                break;
        }
        return date;
    }

    /// <summary>
    /// Byte 16 is a flag byte. Bits 1, 2, 4 and 8 set mean that minimum, maximum, width and minimum
    /// size are absent and are not read. For example, 0x13 marks a date axis, skips minimum and
    /// maximum, and reads width and minimum size.
    /// </summary>
    private void ReadCellFormat(ChartElementFormat format)
    {
        ReadPayload();
        bool isDateAxis = (recordData[16] & 0x10) != 0;
        bool isAutoDate = (recordData[16] & 0x80) != 0;
        // When both 0x10 and 0x80 are set, Time wins over Automatic.
        if (isDateAxis)
        {
            format.Marker(Precision2.Time);
        }
        else if (isAutoDate)
        {
            format.Marker(Precision2.Automatic);
        }
        else
        {
            format.Marker(Precision2.Category);
        }
        // Frame is set here, before the ComputeDate calls below read it back through
        // format.Frame().
        format.Frame(ClassifyAlignment(recordData[12]));
        format.FrameVisible((recordData[16] & 0x20) != 0);
        if ((recordData[16] & 1) != 1)
        {
            // The value is read as an unsigned 16-bit number, so offsets range from 0 to 65535.
            int minimum = System.BitConverter.ToUInt16(recordData, 0);
            // Values become dates only on a date axis whose FrameVisible flag (0x20) is clear.
            // Otherwise the raw number is stored.
            if (isDateAxis && !format.FrameVisible())
            {
                format.NumericValue(ComputeDate(minimum, format.Frame()));
            }
            else
            {
                format.NumericValue(minimum);
            }
        }
        if ((recordData[16] & 2) != 2)
        {
            int maximum = System.BitConverter.ToUInt16(recordData, 2);
            if (isDateAxis && !format.FrameVisible())
            {
                format.AlternateValue(ComputeDate(maximum, format.Frame()));
            }
            else
            {
                format.AlternateValue(maximum);
            }
        }
        if ((recordData[16] & 4) != 4)
        {
            // Width and its unit are only written when bit 4 is clear. IsDefault is turned off
            // with them.
            format.WidthRaw(System.BitConverter.ToUInt16(recordData, 4));
            format.IsDefault(false);
            format.SecondFrameRaw(ClassifyAlignment(recordData[6]));
        }
        if ((recordData[16] & 8) != 8)
        {
            format.MinimumSizeRaw(System.BitConverter.ToUInt16(recordData, 8));
            format.IsAutoSize(false);
            format.ThirdFrameRaw(ClassifyAlignment(recordData[10]));
        }
        // When bit 0x40 is set the format is marked custom and the method returns, so the scale in
        // bytes 14–15 is not applied.
        if ((recordData[16] & 0x40) == 64)
        {
            format.IsCustom = true;
            return;
        }
        format.Scale(System.BitConverter.ToUInt16(recordData, 14));
    }

    private void ReadSheetType()
    {
        ReadPayload();
        // This is true only when the first byte is exactly 2.
        hasWindowData = (recordData[0] == 2);
    }

    /// <summary>
    /// The whole first byte goes to ptd. When both bits 8 and 16 are set, the three auto flags of
    /// pul are cleared. Byte 2 maps 0, 1 and 2 to Gap, Zero and Interpolated, and other values
    /// leave the mode unchanged.
    /// </summary>
    private void ReadWindowOptions()
    {
        ReadPayload();
        Workbook.ptd(recordData[0]);
        if ((recordData[0] & 24) == 24)
        {
            Workbook.pul().SetIsHorizontalAuto(false);
            Workbook.pul().SetIsVerticalAuto(false);
            Workbook.pul().SetIsFixedCore(false);
        }
        byte blankMode = recordData[2];
        switch (blankMode)
        {
            case 0:
                Workbook.ptd(AlignKind.Gap);
                break;
            case 1:
                Workbook.ptd(AlignKind.Zero);
                break;
            case 2:
                Workbook.ptd(AlignKind.Interpolated);
                break;
        }
    }

    /// <summary>
    /// Decodes a 16.16 fixed value, with the whole part at offset+2 and the fraction at offset. It
    /// multiplies by Styles.rii(), divides by 72 and rounds half up. For example, 36 and 32768 give
    /// 36.5, and with a factor of 96 the result is 48.67 + 0.5, truncated to 49.
    /// </summary>
    private int ReadTwips(byte[] data, int offset)
    {
        double num = System.BitConverter.ToUInt16(data, offset + 2) + System.BitConverter.ToUInt16(data, offset) / 65536f;
        return (int)(num * Styles.rii() / 72.0 + 0.5);
    }

    internal void ReadPaneState()
    {
        // Only when the print mode is Chart and Workbook is the first child are all four values
        // (offsets 0, 4, 8 and 12) applied to aubk, with the Manual kind. Otherwise only offsets 8
        // and 12 are kept, in blockIndex and endOffset.
        if (context.PrintMode() == BoundSheetType.Chart && object.ReferenceEquals(Workbook, context.Children().ajws(0)))
        {
            ReadPayload();
            Workbook.StyledCell.Context.aubk().Kind(ScaleMode.Manual);
            Workbook.StyledCell.Context.aubk().Index(ReadTwips(recordData, 0));
            Workbook.StyledCell.Context.aubk().Level(ReadTwips(recordData, 4));
            Workbook.StyledCell.Context.aubk().Span(ReadTwips(recordData, 8));
            Workbook.StyledCell.Context.aubk().Count(ReadTwips(recordData, 12));
            return;
        }
        ReadPayload();
        blockIndex = ReadTwips(recordData, 8);
        endOffset = ReadTwips(recordData, 12);
    }

    private void ReadSheetPosition()
    {
        ReadPayload();
        // Uses the same 16.16 decoding as ReadTwips but without scaling or rounding.
        Workbook.ptd((double)(System.BitConverter.ToUInt16(recordData, 2) + System.BitConverter.ToUInt16(recordData, 0) / 65536f));
        Workbook.ptz((double)(System.BitConverter.ToUInt16(recordData, 6) + System.BitConverter.ToUInt16(recordData, 4) / 65536f));
        // Looks at the next id. A 4146 chain fills pum. Anything else hides its surface, sets its
        // layer color to Automatic and rewinds the id for the caller.
        recordId = reader.ReadUInt16(buffer);
        if (recordId != 4146)
        {
            Workbook.pum().GetSurface().SetVisible(false);
            Workbook.pum().GetLayer().ColorType(ColorKind.Automatic);
            reader.SkipBytes(-2);
        }
        else
        {
            ReadRecordChain(Workbook.pum());
            // The header is shown only when the chain left the layer not dirty.
            Workbook.IsHeaderShown = !Workbook.pum().GetLayer().IsDirty();
        }
    }

    /// <summary>
    /// After the flags, records are dispatched by id until the 4147/4148 nesting returns to zero.
    /// Each 4147 increments the depth and each 4148 decrements it, so the method returns at the
    /// 4148 that matches the first 4147. Ids 10 and 574 stop reading with an IOException.
    /// </summary>
    private void ReadRecordChain(ViewNode node)
    {
        ReadSheetFlags(node);
        int depth = 0;
        while (true)
        {
            recordId = reader.ReadUInt16(buffer);
            ushort id = recordId;
            switch (id)
            {
                case 10:
                case 574:
                    throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                case 4103:
                    ReadFillPattern(node.GetSurface());
                    break;
                case 4106:
                    WriteFormatRecords(node.GetLayer());
                    break;
                case 4147:
                    depth++;
                    WriteEndOfBlock();
                    break;
                case 4148:
                    WriteTerminator();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4198:
                    ReadTextRecords(node.GetLayer());
                    break;
                default:
                    // For an unknown id, the length field is read and the payload skipped, so the
                    // next loop pass starts on a record id.
                    recordLength = reader.ReadUInt16(buffer);
                    reader.SkipBytes(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// The first payload byte chooses where the parsed cell goes. The id read next is not checked;
    /// it is consumed before ReadRecordValue parses the following data into a fresh cell.
    /// </summary>
    private void ReadCellTable()
    {
        ReadPayload();
        byte kind = recordData[0];
        recordId = reader.ReadUInt16(buffer);
        StyledCell2 cell = new StyledCell2(Styles, Workbook);
        // Because IsExpanded is true, the 4135 branch of ReadRecordValue does not add this cell's
        // cursor to sections.
        cell.IsExpanded = true;
        ReadRecordValue(cell, false);
        switch (kind)
        {
            case 0:
            case 1:
                if (cell.Cursor == null || !cell.Cursor.IsRelative)
                {
                    return;
                }
                if (elementsByKey == null)
                {
                    elementsByKey = new System.Collections.Hashtable();
                }
                // Only relative cursors are kept, keyed by kind 0 or 1. Hashtable.Add throws
                // ArgumentException if the same kind arrives twice.
                elementsByKey.Add((int)kind, cell);
                return;
            case 2:
                cell.CopyCommonProperties(Workbook.pum(), false, false);
                return;
            case 3:
                // An index of -1 leaves pum's Priority unchanged. Kinds above 3 discard the cell.
                if (cell.GetIndex() != -1)
                {
                    Workbook.pum().Priority = cell.GetIndex();
                }
                return;
        }
    }

    /// <summary>
    /// This uses the same depth-counted record loop as ReadRecordChain, but fills a StyledCell2.
    /// applyGeometry is passed on to ApplyFrameGeometry for id 4175. A nested 4146 marks the cell
    /// hidden and parses the chain into the cell itself.
    /// </summary>
    private void ReadRecordValue(StyledCell2 cell, bool applyGeometry)
    {
        ReadCellStyle(cell);
        int depth = 0;
        while (true)
        {
            recordId = reader.ReadUInt16(buffer);
            ushort id = recordId;
            switch (id)
            {
                case 10:
                case 574:
                    throw new System.IO.IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                case 2155:
                    ReadStringValue(cell.GetCursor());
                    break;
                case 2205:
                    ReadPayload();
                    // Exactly recordLength bytes are copied raw, so the buffer must hold at least
                    // that many.
                    cell.leadingBytes = new byte[recordLength];
                    System.Array.Copy(recordData, 0, cell.leadingBytes, 0, recordLength);
                    break;
                case 2213:
                    ReadPayload();
                    cell.trailingBytes = new byte[recordLength];
                    System.Array.Copy(recordData, 0, cell.trailingBytes, 0, recordLength);
                    break;
                case 4109:
                    cell.AssignText(ReadString());
                    break;
                case 4134:
                    cell.SetIndex(ReadIndexValue());
                    // The target is looked up from the index set on the line before.
                    cell.target = FindBorderByIndex(cell.GetIndex());
                    break;
                case 4135:
                    ReadHeaderFields(cell.Cursor);
                    // Only cursors of kind 4 on cells that are not expanded are collected in
                    // sections.
                    if (cell.Cursor.Kind == 4 && !cell.IsExpanded)
                    {
                        if (sections == null)
                        {
                            sections = new System.Collections.ArrayList();
                        }
                        sections.Add(cell.Cursor);
                    }
                    break;
                case 4146:
                    cell.hidden = true;
                    ReadRecordChain(cell);
                    break;
                case 4147:
                    WriteEndOfBlock();
                    depth++;
                    break;
                case 4148:
                    WriteTerminator();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                case 4175:
                    ApplyFrameGeometry(cell, applyGeometry);
                    break;
                case 4176:
                    ReadColumnRanges(cell);
                    break;
                case 4177:
                    ReadTextProperties(cell);
                    break;
                default:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.SkipBytes(recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces the run list on each call. Entries are 4 bytes long and start at offset 2: offset+2
    /// holds a style index resolved by Styles.rgc, and offset+4 holds where the run ends. Each run
    /// starts where the previous one ended, beginning at 0. With recordLength 14, offsets 2 and 6
    /// produce two runs.
    /// </summary>
    private void ReadColumnRanges(StyledCell2 cell)
    {
        ReadPayload();
        cell.SetCharacterRuns(new System.Collections.ArrayList());
        int start = 0;
        int end = 0;
        int offset = 2;
        while (offset < recordLength - 4)
        {
            start = end;
            end = System.BitConverter.ToUInt16(recordData, offset + 4);
            CellReference reference = new CellReference(start, end - start, Styles, true);
            reference.Target().viv(Styles.rgc(System.BitConverter.ToUInt16(recordData, offset + 2)));
            cell.GetCharacterRuns().Add(reference);
            offset += 4;
        }
    }

    private void ReadStringValue(RangeReference2 range)
    {
        ReadPayload();
        // The payload is consumed even when range is null, so the stream stays aligned.
        if (range == null)
        {
            return;
        }
        range.IsRelative = true;
        range.Scope = recordData[12];
        int length = System.BitConverter.ToUInt16(recordData, 14);
        if (length == 0)
        {
            return;
        }
        // A nonzero byte 16 means two bytes per character. For example, length 5 with the flag set
        // needs 10 bytes, so 27 must not exceed recordLength or the buffer size.
        int byteCount = recordData[16] != 0 ? 2 * length : length;
        if (17 + byteCount > recordLength || 17 + byteCount > recordData.Length)
        {
            throw new System.IO.IOException();
        }
        if (recordData[16] != 0)
        {
            range.Name = System.Text.Encoding.Unicode.GetString(recordData, 17, 2 * length);
        }
        else
        {
            range.Name = System.Text.Encoding.ASCII.GetString(recordData, 17, length);
        }
    }

    private void ReadHeaderFields(RangeReference2 range)
    {
        ReadPayload();
        // Byte 1 is not read. Row and Column are unsigned 16-bit values at offsets 2 and 4.
        range.Kind = recordData[0];
        range.Row = System.BitConverter.ToUInt16(recordData, 2);
        range.Column = System.BitConverter.ToUInt16(recordData, 4);
    }

    private void ReadTextProperties(StyledCell2 cell)
    {
        ReadPayload();
        // A clear bit 0 in byte 2 means auto size. Only otherwise is the field index at offset 4
        // read.
        cell.autoSize = ((recordData[2] & 1) == 0);
        if (!cell.autoSize)
        {
            int index = System.BitConverter.ToUInt16(recordData, 4);
            string name = Styles.GetFieldName(index);
            if (name != null && name != "")
            {
                // Text4 is replaced only for a non-empty name, while Index8 is always stored.
                cell.Text4 = name;
            }
            cell.Index8 = index;
        }
        int length = System.BitConverter.ToUInt16(recordData, 6);
        if (length != 0)
        {
            if (6 + length + 2 > recordLength || 6 + length + 2 > recordData.Length)
            {
                throw new System.IO.IOException();
            }
            // The copy starts at offset 6, so it includes the 2-byte length itself. Length 10
            // copies bytes 6 to 17 and needs recordLength of at least 18.
            cell.Payload = new byte[length + 2];
            System.Array.Copy(recordData, 6, cell.Payload, 0, cell.Payload.Length);
        }
    }
}
