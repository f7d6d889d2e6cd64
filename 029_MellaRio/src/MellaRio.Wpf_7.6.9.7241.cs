/*
 * Decodes binary formatting records from a record stream into in-memory cell, format, shape and
 * book objects. Each reader calls ReadNextRecord and then reads fields from recordData at fixed
 * byte offsets, so every offset assumes the layout of the record that call has just loaded.
 * DispatchRecord is the central loop. It builds a CellFormat12 for a target, then reads record
 * types from recordStream and hands known types to the narrower readers such as ReadBorderStyle,
 * ReadFlags and ReadHorizontalAlignment. It skips unknown types by their length and returns once
 * the nesting opened by type 4147 and closed by type 4148 is balanced. The readers share
 * recordData, recordType, payloadLength, blocks, flags and pendingCount as instance state.
 */
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    /// <summary>
    /// When block is null the method loads its own record and appends a new CellBlock with count 1
    /// to blocks. Otherwise it expects recordData to hold the record already and stores the value
    /// in block.nwb. A kind byte of 0 gives Automatic when byte 1 is 1 and Custom otherwise. Kinds
    /// 1 to 4 map to None, Fixed, Percentage and Indexed, and any other kind keeps the initial
    /// Automatic.
    /// </summary>
    private void ReadCell(Cell2 owner, Cell2 source, CellBlock block)
    {
        RangeReference2 reference = RangeReference2.Automatic;
        CellValue3 value = null;
        double number = 0;
        if (block == null)
        {
            ReadNextRecord();
        }
        byte kind = recordData[0];
        switch (kind)
        {
            case 0:
            {
                if (recordData[1] == 1)
                {
                    reference = RangeReference2.Automatic;
                }
                else
                {
                    reference = RangeReference2.Custom;
                }
                break;
            }
            case 1:
            {
                reference = RangeReference2.None;
                break;
            }
            case 2:
            {
                reference = RangeReference2.Fixed;
                break;
            }
            case 3:
            {
                reference = RangeReference2.Percentage;
                break;
            }
            case 4:
            {
                reference = RangeReference2.Indexed;
                break;
            }
            default:
            {
                break;
            }
        }
        // The value is found in two steps through owner.xcq(): the reference kind yields an index,
        // and the index yields the CellValue3.
        int index = owner.xcq().anbj(reference);
        value = owner.xcq().anbj(index);
        if (block != null)
        {
            block.nwb = value;
        }
        else
        {
            blocks.Add(new CellBlock(value, 1));
        }
        // Byte 1 means different things by kind: an int passed to awin for Indexed, a raw byte
        // stored in awib for Custom, and only the selector when kind 0 chose Automatic.
        if (reference == RangeReference2.Indexed)
        {
            value.awin((int)recordData[1]);
        }
        else if (reference == RangeReference2.Custom)
        {
            value.awib = recordData[1];
        }
        // The double at bytes 2 to 9 is optional: a NaN there means no value, so awiq is not
        // called.
        number = System.BitConverter.ToDouble(recordData, 2);
        if (!double.IsNaN(number))
        {
            value.awiq(number);
        }
        // Bytes 10 and 11 count as true only when exactly 1, and two more doubles follow at
        // offsets 12 and 20, so the record must be at least 28 bytes long.
        value.awin(recordData[10] == 1);
        value.awio(recordData[11] == 1);
        value.awin(System.BitConverter.ToDouble(recordData, 12));
        value.awio(System.BitConverter.ToDouble(recordData, 20));
        // A non-empty string from source.xcc() is applied after all record fields, calling
        // awiq(false) and then awio with the string.
        if (source.xcc() != null && source.xcc() != "")
        {
            value.awiq(false);
            value.awio(source.xcc());
        }
        value.aikn(source.xbu());
        return;
    }

    /// <summary>
    /// Reads a 16-bit sheet index at offset 0 and attaches the result of GetOrAddSheet for that
    /// index to the cell through xbp.
    /// </summary>
    private void ReadNestedRecord(Cell2 cell)
    {
        ReadNextRecord();
        ushort index = 0;
        index = System.BitConverter.ToUInt16(recordData, 0);
        cell.xbp(GetOrAddSheet(index));
        return;
    }

    /// <summary>
    /// Bit 0 of byte 6 sets format.atxx before the target type is examined. For a Cell2, the 16-bit
    /// index at offset 0 selects the path. 65534 hands over to ReadRecords and returns without
    /// entering the loop. 65535 attaches the format to the cell itself and passes the 16-bit value
    /// at offset 4 to xbm. Any other index attaches the format to the CellRecord2 from
    /// cell.xbm().acup(index) and marks the call as a series.
    /// </summary>
    private void DispatchRecord(object target)
    {
        ReadNextRecord();
        bool isSeries = false;
        CellFormat12 format = new CellFormat12(target);
        if ((recordData[6] & 1) != 0)
        {
            format.atxx = true;
        }
        if (target is Cell2)
        {
            Cell2 cell = (Cell2)target;
            ushort index = System.BitConverter.ToUInt16(recordData, 0);
            if (index == 65534)
            {
                this.ReadRecords();
                return;
            }
            if (index == 65535)
            {
                cell.xbp(format);
                cell.xbm((int)System.BitConverter.ToUInt16(recordData, 4));
            }
            else
            {
                CellRecord2 record = cell.xbm().acup((int)index);
                record.iim(format);
                // Retargeting matters for type 4108 below, which then writes border flags to the
                // record's ije() rather than to the cell.
                target = record;
                isSeries = true;
            }
        }
        else if (target is ShapeFormat)
        {
            ShapeFormat shape = (ShapeFormat)target;
            shape.TextBody(format);
        }
        // depth rises on each 4147 and falls on each 4148, and the method returns only on the 4148
        // that brings it back to zero, so the stream is expected to open with 4147.
        int depth = 0;
        bool hasLine = false;
        bool hasArea = false;
        while (true)
        {
            // Handled types leave reading their bodies to the called reader. Only the default
            // branch reads the length into payloadLength itself and seeks past the payload.
            recordType = recordStream.ReadUInt16(buffer);
            switch (recordType)
            {
                // Types 10 and 574 abort the whole dispatch with an IOException.
                case 10:
                case 574:
                {
                    throw new System.IO.IOException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
                }
                case 2212:
                {
                    ReadRecordBody(format);
                    break;
                }
                case 4103:
                {
                    this.ReadBorderStyle(format.atyl());
                    hasLine = true;
                    break;
                }
                case 4105:
                {
                    this.ReadFillRecord(format.atyp());
                    break;
                }
                case 4106:
                {
                    this.ReadStyleRecord(format.atyk());
                    hasArea = true;
                    break;
                }
                case 4107:
                {
                    this.ReadColumnIndex(format.atyr());
                    break;
                }
                case 4108:
                {
                    // A ShapeFormat target has no RangeFormat, so byte 0 of the record is kept in
                    // the flags field instead. An unknown target passes null, which makes
                    // ReadBorderFlags skip 4 bytes without reading a record.
                    if (target is Cell2)
                    {
                        this.ReadBorderFlags(((Cell2)target).xcy());
                    }
                    else if (target is CellRecord2)
                    {
                        this.ReadBorderFlags(((CellRecord2)target).ije());
                    }
                    else if (target is ShapeFormat)
                    {
                        ReadNextRecord();
                        flags = recordData[0];
                    }
                    else
                    {
                        this.ReadBorderFlags((RangeFormat)null);
                    }
                    break;
                }
                case 4147:
                {
                    depth++;
                    WriteEmptyRecord();
                    break;
                }
                case 4148:
                {
                    // hasLine and hasArea are never reset within a call, so this default applies
                    // to a series only if no 4103 or 4106 record appeared anywhere before this
                    // 4148. It runs before depth is decremented, so inner closing records trigger
                    // it too.
                    if (isSeries && !hasArea && !hasLine)
                    {
                        format.atyl().ailf(true);
                        format.atyk().lke(ChangeKind.None);
                    }
                    WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                }
                case 4156:
                {
                    ReadValue(format.atyk());
                    break;
                }
                case 4189:
                {
                    ReadFlags(format);
                    break;
                }
                case 4191:
                {
                    this.ReadHorizontalAlignment(format);
                    break;
                }
                case 4198:
                {
                    FlushRecords(format.atyk());
                    break;
                }
                default:
                {
                    payloadLength = recordStream.ReadUInt16(buffer);
                    recordStream.SeekRelative((int)payloadLength);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The copy starts at offset 16 and its size comes from the Int32 at offset 20 plus 8, capped
    /// by payloadLength minus 16 (floored at 0). With payloadLength 60 and 20 stored there, 28 of
    /// 44 available bytes are copied. A stored 100 gives 108, which exceeds 44, so 44 are copied. A
    /// negative result such as -12 also fails the check and falls back to 44.
    /// </summary>
    private void ReadRecordBody(CellFormat12 format)
    {
        ReadNextRecord();
        int length = System.BitConverter.ToInt32(recordData, 20) + 8;
        int available = System.Math.Max(0, payloadLength - 16);
        if (length >= 0 && length <= available)
        {
            format.atxq = new byte[length];
            System.Array.Copy((System.Array)recordData, 16, (System.Array)format.atxq, 0, length);
            return;
        }
        format.atxq = new byte[available];
        System.Array.Copy((System.Array)recordData, 16, (System.Array)format.atxq, 0, available);
    }

    /// <summary>
    /// Bits 0, 1 and 2 of byte 0 set atyn, atyh and atyx, and each is written whether its bit is
    /// set or clear.
    /// </summary>
    private void ReadFlags(CellFormat12 format)
    {
        ReadNextRecord();
        format.atyn(!((recordData[0] & 1) == 0));
        format.atyh(!((recordData[0] & 2) == 0));
        format.atyx(!((recordData[0] & 4) == 0));
    }

    /// <summary>
    /// Byte 0 selects a family: 0 for Box, Pyramid and PyramidToMax, or 1 for Cylinder, Cone and
    /// ConeToMax. Byte 1 picks the member 0 to 2. Any other combination leaves the format
    /// unchanged.
    /// </summary>
    private void ReadHorizontalAlignment(CellFormat12 format)
    {
        ReadNextRecord();
        switch (recordData[0])
        {
            case 0:
            {
                switch (recordData[1])
                {
                    case 0:
                    {
                        format.atye(ValueKind9.Box);
                        break;
                    }
                    case 1:
                    {
                        format.atye(ValueKind9.Pyramid);
                        break;
                    }
                    case 2:
                    {
                        format.atye(ValueKind9.PyramidToMax);
                        break;
                    }
                }
                break;
            }
            case 1:
            {
                switch (recordData[1])
                {
                    case 0:
                    {
                        format.atye(ValueKind9.Cylinder);
                        break;
                    }
                    case 1:
                    {
                        format.atye(ValueKind9.Cone);
                        break;
                    }
                    case 2:
                    {
                        format.atye(ValueKind9.ConeToMax);
                        break;
                    }
                }
                break;
            }
            default:
            {
                break;
            }
        }
        return;
    }

    /// <summary>
    /// With a null format only 4 bytes are skipped by seeking, and no record is loaded.
    /// </summary>
    private void ReadBorderFlags(RangeFormat format)
    {
        if (format == null)
        {
            recordStream.SeekRelative(4);
            return;
        }
        ReadNextRecord();
        // Only bits 0, 1, 4 and 5 are examined, and each can only switch a side on; a clear bit
        // never turns an existing side off.
        if ((recordData[0] & 1) != 0)
        {
            format.ocl(BorderSide.Value, true);
        }
        if ((recordData[0] & 2) != 0)
        {
            format.ocl(BorderSide.Percentage, true);
        }
        if ((recordData[0] & 16) != 0)
        {
            format.ocl(BorderSide.Category, true);
        }
        if ((recordData[0] & 32) != 0)
        {
            format.ocl(BorderSide.BubbleSize, true);
        }
        return;
    }

    private void ReadRowIndex(Cell2 cell)
    {
        ReadNextRecord();
        // The 16-bit value at offset 6 is kept in pendingCount.
        pendingCount = System.BitConverter.ToUInt16(recordData, 6);
        return;
    }

    /// <summary>
    /// Byte 2 is a character count and byte 3 selects the encoding: 0 means one byte per character,
    /// anything else means UTF-16 with two bytes each. For example, count 5 with byte 3 set to 1
    /// decodes 10 bytes from offset 4. A count of 0 returns an empty string.
    /// </summary>
    private string ReadString()
    {
        ReadNextRecord();
        byte length = recordData[2];
        if (length > 0)
        {
            if (recordData[3] == 0)
            {
                return System.Text.Encoding.ASCII.GetString(recordData, 4, (int)length);
            }
            return System.Text.Encoding.Unicode.GetString(recordData, 4, 2 * length);
        }
        return "";
    }

    /// <summary>
    /// The copy begins at offset 6, so formula keeps its own 2-byte length prefix and formula[2] is
    /// the first byte after it. A zero length returns before anything is attached to the cell.
    /// </summary>
    private void ReadFontRecord(Cell2 cell)
    {
        ReadNextRecord();
        int length = System.BitConverter.ToUInt16(recordData, 6);
        int numberFormat = System.BitConverter.ToUInt16(recordData, 4);
        if (length == 0)
        {
            return;
        }
        byte[] formula = new byte[length + 2];
        System.Array.Copy((System.Array)recordData, 6, (System.Array)formula, 0, length + 2);
        CellBuilder builder = ReportFactory.Create(context, cellWriter);
        // The leading byte sorts the formula into a name, a single reference or an area. A
        // reference is additionally marked Formula unless length is exactly 7, and an area unless
        // it is exactly 11. For example, byte 58 with length 7 sets only Reference, while length 9
        // sets Reference then Formula.
        switch (formula[2])
        {
            case 57:
            case 89:
            case 121:
            {
                builder.__n5feceb66ffc86f38d952786c(BlockState.Name);
                break;
            }
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124:
            {
                builder.__n5feceb66ffc86f38d952786c(BlockState.Reference);
                if (length != 7)
                {
                    builder.__n5feceb66ffc86f38d952786c(BlockState.Formula);
                }
                break;
            }
            case 59:
            case 61:
            case 91:
            case 93:
            case 123:
            case 125:
            {
                builder.__n5feceb66ffc86f38d952786c(BlockState.Area);
                if (length != 11)
                {
                    builder.__n5feceb66ffc86f38d952786c(BlockState.Formula);
                }
                break;
            }
            default:
            {
                builder.__n5feceb66ffc86f38d952786c(BlockState.Formula);
                break;
            }
        }
        builder.__n5feceb66ffc86f38d952786c(formula);
        // Byte 0 picks the destination. 0 stores the raw bytes rather than the builder, 1 uses xcl
        // and also records the 16-bit value from offset 4 in xaz, 2 uses xbp and 3 uses xcj. Any
        // other value builds the builder but attaches it nowhere.
        switch (recordData[0])
        {
            case 0:
            {
                cell.xbp((object)formula);
                break;
            }
            case 1:
            {
                cell.xcl(builder);
                cell.xaz = numberFormat;
                break;
            }
            case 2:
            {
                cell.xbp(builder);
                break;
            }
            case 3:
            {
                cell.xcj(builder);
                break;
            }
            default:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Bit 2 of byte 0 drives nzu and bit 0 of byte 2 drives nzi, and both are written explicitly
    /// whether the bit is set or clear.
    /// </summary>
    private void ReadSheetFlags(Book2 book)
    {
        ReadNextRecord();
        if ((recordData[0] & 4) != 0)
        {
            book.nzu(true);
        }
        else
        {
            book.nzu(false);
        }
        if ((recordData[2] & 1) != 0)
        {
            book.nzi(true);
        }
        else
        {
            book.nzi(false);
        }
        return;
    }

    /// <summary>
    /// The xig(false) test, which needs bit 3 of byte 8 set, bit 2 clear and pattern byte 5, runs
    /// before the xjj check, so it applies even when the method returns early. If bit 0 of byte 8
    /// is set, line is left untouched.
    /// </summary>
    private void ReadXfRecord(CellFormat15 format)
    {
        ReadNextRecord();
        CellValue4 line = null;
        if ((recordData[8] & 8) != 0 && (recordData[8] & 4) == 0 && recordData[4] == 5)
        {
            format.xig(false);
        }
        if (!format.xjj())
        {
            return;
        }
        line = format.xik();
        bool automatic = (recordData[8] & 1) != 0;
        if (automatic)
        {
            return;
        }
        // Solid is set first so that pattern values outside 0 to 8 still leave a defined style.
        // Pattern 5 calls ailu(false) instead of choosing a style.
        line.aikn(AlignmentKind6.Solid);
        byte pattern = recordData[4];
        switch (pattern)
        {
            case 0:
            {
                line.aikn(AlignmentKind6.Solid);
                break;
            }
            case 1:
            {
                line.aikn(AlignmentKind6.Dash);
                break;
            }
            case 2:
            {
                line.aikn(AlignmentKind6.Dot);
                break;
            }
            case 3:
            {
                line.aikn(AlignmentKind6.DashDot);
                break;
            }
            case 4:
            {
                line.aikn(AlignmentKind6.DashDotDot);
                break;
            }
            case 5:
            {
                line.ailu(false);
                break;
            }
            case 6:
            {
                line.aikn(AlignmentKind6.DarkGray);
                break;
            }
            case 7:
            {
                line.aikn(AlignmentKind6.MediumGray);
                break;
            }
            case 8:
            {
                line.aikn(AlignmentKind6.LightGray);
                break;
            }
            default:
            {
                break;
            }
        }
        byte weight = recordData[6];
        switch (weight)
        {
            case 0:
            {
                line.aikn(CellStyleKind.Narrow);
                break;
            }
            case 1:
            {
                line.aikn(CellStyleKind.Medium);
                break;
            }
            case 2:
            {
                line.aikn(CellStyleKind.Wide);
                break;
            }
            case 255:
            {
                line.aikn(CellStyleKind.Hairline);
                break;
            }
            default:
            {
                break;
            }
        }
        // Only a byte 10 below 64 applies a colour, read as RGB from the start of the record. The
        // same test in ReadBorderStyle uses byte 10 as a palette index instead.
        if (recordData[10] < 64)
        {
            line.aikw(ReadRgbColor(recordData, 0));
        }
        return;
    }

    /// <summary>
    /// Unlike ReadXfRecord, an automatic line (bit 0 of byte 8) is recorded through ailf before
    /// returning, and no xjj check gates the update. Weight, palette colour and pattern are then
    /// applied in that order, with the same value mappings as ReadXfRecord.
    /// </summary>
    private void ReadBorderStyle(CellValue4 line)
    {
        ReadNextRecord();
        bool automatic = (recordData[8] & 1) != 0;
        if (automatic)
        {
            line.ailf(automatic);
            return;
        }
        line.aikn(AlignmentKind6.Solid);
        byte weight = recordData[6];
        switch (weight)
        {
            case 0:
            {
                line.aikn(CellStyleKind.Narrow);
                break;
            }
            case 1:
            {
                line.aikn(CellStyleKind.Medium);
                break;
            }
            case 2:
            {
                line.aikn(CellStyleKind.Wide);
                break;
            }
            case 255:
            {
                line.aikn(CellStyleKind.Hairline);
                break;
            }
            default:
            {
                break;
            }
        }
        int colorIndex = recordData[10];
        if (colorIndex < 64)
        {
            // Byte 10 is looked up through context.feu().qiu, and values 64 and above leave the
            // colour as it was.
            line.aikn(context.feu().qiu(colorIndex));
        }
        byte pattern = recordData[4];
        switch (pattern)
        {
            case 0:
            {
                line.aikn(AlignmentKind6.Solid);
                break;
            }
            case 1:
            {
                line.aikn(AlignmentKind6.Dash);
                break;
            }
            case 2:
            {
                line.aikn(AlignmentKind6.Dot);
                break;
            }
            case 3:
            {
                line.aikn(AlignmentKind6.DashDot);
                break;
            }
            case 4:
            {
                line.aikn(AlignmentKind6.DashDotDot);
                break;
            }
            case 5:
            {
                line.ailu(false);
                break;
            }
            case 6:
            {
                line.aikn(AlignmentKind6.DarkGray);
                break;
            }
            case 7:
            {
                line.aikn(AlignmentKind6.MediumGray);
                break;
            }
            case 8:
            {
                line.aikn(AlignmentKind6.LightGray);
                break;
            }
            default:
            {
                break;
            }
        }
    }

    /// <summary>
    /// Passes the 16-bit value at offset 0 to the column through atzc.
    /// </summary>
    private void ReadColumnIndex(ColumnRecord column)
    {
        ReadNextRecord();
        column.atzc((int)System.BitConverter.ToUInt16(recordData, 0));
        return;
    }
}
