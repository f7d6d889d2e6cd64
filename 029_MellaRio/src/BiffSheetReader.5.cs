/*
 * Translates binary chart-format records into ChartFormat, Canvas2, CellProperties and
 * workbookContext settings, using the record id, length and payload held in the reader's shared
 * recordId, recordLength and recordData fields. Most methods call ReadNextRecord and then decode
 * bit flags and little-endian fields at fixed payload offsets. Several of them each pick a raw
 * shape type, and WriteSheetProperties later remaps that type, so it must run after them.
 * ReadCellRecord drives a nested record loop that counts begin and end records and finishes the
 * builder when the count returns to zero.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BiffSheetReader
{
    private void WriteFlagRecord(ChartFormat format)
    {
        // Bit 0 of the first payload byte chooses between two raw shape types, 70 when clear and
        // 69 when set. WriteSheetProperties can later remap these to 72 or 71.
        this.ReadNextRecord();
        if ((this.recordData[0] & 1) == 0)
        {
            format.SetShapeTypeRaw((TokenKind3)70);
        }
        else
        {
            format.SetShapeTypeRaw((TokenKind3)69);
        }
        format.SetStable(!((this.recordData[0] & 2) == 0));
    }

    private void WriteBlankCell(ChartFormat format)
    {
        // Bit 0 sets snap-to-grid and the shape type is always 59. No stable flag is read here,
        // unlike WriteBoolCell.
        this.ReadNextRecord();
        format.SetSnapToGrid(!((this.recordData[0] & 1) == 0));
        format.SetShapeTypeRaw((TokenKind3)59);
    }

    private void WriteBoolCell(ChartFormat format)
    {
        this.ReadNextRecord();
        format.SetSnapToGrid(!((this.recordData[0] & 1) == 0));
        format.SetStable(!((this.recordData[0] & 2) == 0));
        format.SetShapeTypeRaw((TokenKind3)58);
    }

    private void WriteCodedFlags(ChartFormat format)
    {
        // Bits 0 and 1 form a three-way choice. Bit 0 clear gives type 0 whatever bit 1 is, bit 0
        // alone gives 1, and both bits give 2. Bit 2 is the stable flag.
        this.ReadNextRecord();
        bool flag = !((this.recordData[0] & 1) == 0);
        bool flag2 = !((this.recordData[0] & 2) == 0);
        format.SetStable(!((this.recordData[0] & 4) == 0));
        if (!flag)
        {
            format.SetShapeTypeRaw((TokenKind3)0);
        }
        else if (!flag2)
        {
            format.SetShapeTypeRaw((TokenKind3)1);
        }
        else
        {
            format.SetShapeTypeRaw((TokenKind3)2);
        }
    }

    private void ReadFormulaRecord(ChartFormat format)
    {
        // num is only the selector passed to RecordTableEnumerator.b when building the exception
        // message.
        int num = 4;
        this.ReadNextRecord();
        StyleSource2 source = null;
        byte b = this.recordData[0];
        // Byte 0 picks which style source receives the following alignment record. Values 0 to 2
        // also set one internal flag, and 3 sets none. Any other value leaves source null and
        // returns without reading another record.
        switch (b)
        {
            case 0:
                format.SetPrintableInternal(true);
                source = format.GetGlow();
                break;
            case 1:
                format.SetResizableInternal(true);
                source = format.GetBorder();
                break;
            case 2:
                format.SetLockedInternal(true);
                source = format.GetShadow();
                break;
            case 3:
                source = format.GetFill();
                break;
        }
        if (source == null)
        {
            return;
        }
        // The next record id is read here and must be 4103. Any other id throws IOException before
        // ReadFormatAlignment runs, so that record must follow this one directly.
        this.recordId = this.recordStream.ReadUInt16(this.adxe);
        if (this.recordId != 4103)
        {
            throw new IOException(RecordTableEnumerator.b("", num));
        }
        this.ReadFormatAlignment(source);
    }

    private void WriteColumnInfo(ChartFormat format)
    {
        // Flags come from byte 4. With bit 0 clear, only type 63 is set and the zoom, tracking and
        // style fields are not touched.
        this.ReadNextRecord();
        bool flag = !((this.recordData[4] & 1) == 0);
        if (!flag)
        {
            format.SetShapeTypeRaw((TokenKind3)63);
            return;
        }
        format.SetStable(!((this.recordData[4] & 4) == 0));
        format.SetTracking(!((this.recordData[4] & 2) == 0));
        format.SetShapeTypeRaw((TokenKind3)12);
        format.SetZoom((int)BitConverter.ToUInt16(this.recordData, 0));
        // Byte 2 maps 1 to style info 0 and 2 to style info 1. Any other value leaves the previous
        // style info unchanged.
        byte b = this.recordData[2];
        if (b == 1)
        {
            format.SetStyleInfo((Anchor2)0);
        }
        else if (b == 2)
        {
            format.SetStyleInfo((Anchor2)1);
        }
    }

    private void WriteNumberCell(ChartFormat format)
    {
        // A zero first byte returns before anything is set. Values 1 and 2 set types 46 and 49,
        // and other non-zero values keep the current type but still decode the rest.
        this.ReadNextRecord();
        byte b2 = this.recordData[0];
        if (b2 == 0)
        {
            return;
        }
        if (b2 == 1)
        {
            format.SetShapeTypeRaw((TokenKind3)46);
        }
        else if (b2 == 2)
        {
            format.SetShapeTypeRaw((TokenKind3)49);
        }
        // Unless byte 1 is 1, byte 2 chooses the colour scheme and where the scale comes from.
        // Case 0 reads an Int16 at offset 4 and case 2 one at offset 6. Case 1 reads an 8-byte
        // double at offsets 12 to 19, and case 3 turns auto scale off instead.
        if (this.recordData[1] != 1)
        {
            byte b = this.recordData[2];
            switch (b)
            {
                case 0:
                    format.SetColorScheme((Margin)0);
                    format.SetScale((double)BitConverter.ToInt16(this.recordData, 4));
                    break;
                case 1:
                    format.SetColorScheme((Margin)1);
                    format.SetScale(BitConverter.ToDouble(this.recordData, 12));
                    break;
                case 2:
                    format.SetColorScheme((Margin)2);
                    format.SetScale((double)BitConverter.ToInt16(this.recordData, 6));
                    break;
                case 3:
                    format.SetColorScheme((Margin)3);
                    format.SetAutoScale(false);
                    break;
            }
        }
        // These three values are set on every path that passes the zero check. The payload must
        // therefore reach at least byte 20.
        format.SetScalePercent((int)BitConverter.ToUInt16(this.recordData, 8));
        format.SetSpacing((int)BitConverter.ToUInt16(this.recordData, 10));
        format.SetStable(!((this.recordData[20] & 1) == 0));
    }

    private void WriteDimensionRecord(ChartFormat format)
    {
        this.ReadNextRecord();
        format.SetRotation((int)BitConverter.ToUInt16(this.recordData, 0));
        format.SetTilt((int)BitConverter.ToUInt16(this.recordData, 2));
        format.SetStable(!((this.recordData[4] & 1) == 0));
        format.SetDrawingEnabled(!((this.recordData[4] & 2) == 0));
        // The shape type depends on the tilt just stored, read back through GetTilt. A tilt of 0
        // gives 44 and any other tilt gives 35, so a zero tilt is the only way
        // WriteSheetProperties can later turn it into 45.
        if (format.GetTilt() == 0)
        {
            format.SetShapeTypeRaw((TokenKind3)44);
            return;
        }
        format.SetShapeTypeRaw((TokenKind3)35);
    }

    private void WriteStyleFlags(ChartFormat format)
    {
        // Both bits clear gives 40, bit 0 alone gives 41, and bits 0 and 1 together give 42. Bit 1
        // without bit 0 still gives 40.
        this.ReadNextRecord();
        bool flag = !((this.recordData[0] & 1) == 0);
        bool flag2 = !((this.recordData[0] & 2) == 0);
        format.SetStable(!((this.recordData[0] & 4) == 0));
        TokenKind3 holdAt = (TokenKind3)40;
        if (flag)
        {
            holdAt = flag2 ? (TokenKind3)42 : (TokenKind3)41;
        }
        format.SetShapeTypeRaw(holdAt);
    }

    private void SkipRecordHeader(ChartFormat format)
    {
        // Moves the stream 12 bytes forward without filling recordData. The format argument is not
        // used.
        this.recordStream.SeekRelative(12);
    }

    private void WriteSheetProperties(ChartFormat format)
    {
        // Six Int16 fields at offsets 0 to 10 and the flag byte at 12 go to workbookContext.
        this.ReadNextRecord();
        this.workbookContext.psk((int)BitConverter.ToInt16(this.recordData, 0));
        this.workbookContext.SetTilt((int)BitConverter.ToInt16(this.recordData, 2));
        this.workbookContext.pqy(BitConverter.ToInt16(this.recordData, 4));
        this.workbookContext.pqn(BitConverter.ToInt16(this.recordData, 6));
        this.workbookContext.pqw((int)BitConverter.ToInt16(this.recordData, 8));
        this.workbookContext.pso((int)BitConverter.ToInt16(this.recordData, 10));
        this.workbookContext.ptg(!((this.recordData[12] & 4) == 0));
        this.workbookContext.pqw(!((this.recordData[12] & 32) == 0));
        this.workbookContext.pqk((this.recordData[12] & 1) == 0);
        bool flag = !((this.recordData[12] & 2) == 0);
        // This remaps the shape type already chosen by an earlier record, so this record must come
        // after it. For example, margin flags 0b011 give type 7, which becomes 10 here. Type 14
        // splits on bit 1 of byte 12: clear gives 17 and set gives 18. Types that are not listed
        // keep their value.
        TokenKind3 holdAt = format.GetShapeType();
        switch (holdAt)
        {
            case (TokenKind3)0:
                format.SetShapeTypeRaw((TokenKind3)3);
                break;
            case (TokenKind3)1:
                format.SetShapeTypeRaw((TokenKind3)4);
                break;
            case (TokenKind3)2:
                format.SetShapeTypeRaw((TokenKind3)5);
                break;
            case (TokenKind3)6:
                format.SetShapeTypeRaw((TokenKind3)9);
                break;
            case (TokenKind3)7:
                format.SetShapeTypeRaw((TokenKind3)10);
                break;
            case (TokenKind3)8:
                format.SetShapeTypeRaw((TokenKind3)11);
                break;
            case (TokenKind3)14:
                format.SetShapeTypeRaw(flag ? (TokenKind3)18 : (TokenKind3)17);
                break;
            case (TokenKind3)15:
                format.SetShapeTypeRaw((TokenKind3)19);
                break;
            case (TokenKind3)16:
                format.SetShapeTypeRaw((TokenKind3)20);
                break;
            case (TokenKind3)37:
            case (TokenKind3)38:
            case (TokenKind3)39:
            case (TokenKind3)40:
            case (TokenKind3)41:
            case (TokenKind3)42:
                format.SetShapeTypeRaw((TokenKind3)43);
                break;
            case (TokenKind3)44:
                format.SetShapeTypeRaw((TokenKind3)45);
                break;
            case (TokenKind3)47:
                format.SetShapeTypeRaw((TokenKind3)48);
                break;
            case (TokenKind3)69:
                // Types 69 and 70 are only remapped when workbookContext reports a tilt of 90 and
                // a rotation of 0. Otherwise they stay as they are.
                if (this.workbookContext.Tilt() == 90 && this.workbookContext.Rotation() == 0)
                {
                    format.SetShapeTypeRaw((TokenKind3)71);
                }
                break;
            case (TokenKind3)70:
                if (this.workbookContext.Tilt() == 90 && this.workbookContext.Rotation() == 0)
                {
                    format.SetShapeTypeRaw((TokenKind3)72);
                }
                break;
        }
    }

    private void WriteMarginRecord(ChartFormat format)
    {
        this.ReadNextRecord();
        // The Int16 at offset 0 is stored negated, so a stored 5 becomes an X offset of -5.
        format.SetOffsetX(-BitConverter.ToInt16(this.recordData, 0));
        format.SetSpacing((int)BitConverter.ToInt16(this.recordData, 2));
        bool flag = !((this.recordData[4] & 1) == 0);
        bool flag2 = !((this.recordData[4] & 2) == 0);
        bool flag3 = !((this.recordData[4] & 4) == 0);
        format.SetStable(!((this.recordData[4] & 8) == 0));
        TokenKind3 shapeType;
        // Bit 0 selects the family, clear giving 14 to 16 and set giving 6 to 8. Within a family,
        // bit 1 clear gives the first type, bit 1 alone the second, and bits 1 and 2 together the
        // third. WriteSheetProperties maps these to 17 or 18, 19, 20 and 9 to 11.
        if (!flag)
        {
            if (!flag2)
            {
                shapeType = (TokenKind3)14;
            }
            else if (!flag3)
            {
                shapeType = (TokenKind3)15;
            }
            else
            {
                shapeType = (TokenKind3)16;
            }
        }
        else
        {
            if (!flag2)
            {
                shapeType = (TokenKind3)6;
            }
            else if (!flag3)
            {
                shapeType = (TokenKind3)7;
            }
            else
            {
                shapeType = (TokenKind3)8;
            }
        }
        format.SetShapeTypeRaw(shapeType);
    }

    private void ReadCellRecord()
    {
        int num2 = 5;
        // WriteCellValue consumes the first record for the canvas before the loop starts reading
        // record ids.
        this.workbookContext.psk(true);
        Canvas2 canvas = this.workbookContext.psd();
        this.WriteCellValue(canvas);
        int num = 0;
        CellBuilder builder = new CellBuilder(this.formatContext, this.workbookContext);
        // The loop only ends through an end record that brings the depth back to zero, or through
        // an exception. For example, the ids 4147, 4147, 4148, 4148 return on the second 4148.
        while (true)
        {
            this.recordId = this.recordStream.ReadUInt16(this.adxe);
            ushort val = this.recordId;
            switch (val)
            {
                // Record ids 10 and 574 inside this section throw IOException.
                case 10:
                case 574:
                    throw new IOException(RecordTableEnumerator.b("", num2));
                case 2205:
                    this.ReadNextRecord();
                    // The payload is copied into a new array sized to recordLength, so the builder
                    // keeps its own bytes apart from the shared recordData buffer.
                    builder.abij = new byte[(int)this.recordLength];
                    Array.Copy(this.recordData, 0, builder.abij, 0, (int)this.recordLength);
                    break;
                case 2213:
                    this.ReadNextRecord();
                    builder.abik = new byte[(int)this.recordLength];
                    Array.Copy(this.recordData, 0, builder.abik, 0, (int)this.recordLength);
                    break;
                case 4133:
                    this.ReadBlock(builder, false);
                    break;
                case 4146:
                    this.ReadTextCell(builder);
                    break;
                case 4147:
                    num++;
                    this.EndSectionC();
                    break;
                case 4148:
                    this.EndSectionD();
                    num--;
                    if (num == 0)
                    {
                        // Reached when the depth returns to zero. The builder is finished against
                        // the canvas before returning.
                        builder.abin(canvas, true);
                        return;
                    }
                    break;
                case 4175:
                    this.ReadPageMargins(canvas);
                    break;
                default:
                    // For any other record the id has already been read, so only its length is
                    // read and that many payload bytes are skipped.
                    this.recordLength = this.recordStream.ReadUInt16(this.adxe);
                    this.recordStream.SeekRelative((int)this.recordLength);
                    break;
            }
        }
    }

    private void WriteCellValue(Canvas2 canvas)
    {
        this.ReadNextRecord();
        // Byte 18 holds the flags: bit 4 goes to yrt, and bits 2 and 3 to primary and secondary.
        canvas.yrt(!((this.recordData[18] & 16) == 0));
        int value = BitConverter.ToInt32(this.recordData, 0);
        int num2 = BitConverter.ToInt32(this.recordData, 4);
        // The offsets, size and primary and secondary flags are applied only when both Int32
        // offsets are non-negative. One negative offset, such as -1, skips that whole block.
        if (value >= 0 && num2 >= 0)
        {
            canvas.SetOffsetXRaw(value);
            canvas.SetOffsetYRaw(num2);
            int num = BitConverter.ToInt32(this.recordData, 8);
            // A zero height or width keeps the canvas's current value instead of writing zero.
            if (num != 0)
            {
                canvas.SetHeightRaw(num);
            }
            num = BitConverter.ToInt32(this.recordData, 12);
            if (num != 0)
            {
                canvas.SetWidthRaw(num);
            }
            canvas.SetPrimary(!((this.recordData[18] & 4) == 0));
            canvas.SetSecondary(!((this.recordData[18] & 8) == 0));
        }
        // Byte 16 values 0 to 4 map straight to border styles. For value 7, style 7 is used only
        // when CanPresent is false, and style 3 otherwise. Values 5, 6 and above 7 leave the style
        // unchanged.
        byte b = this.recordData[16];
        switch (b)
        {
            case 0:
                canvas.yrt((BorderStyleKind)0);
                break;
            case 1:
                canvas.yrt((BorderStyleKind)1);
                break;
            case 2:
                canvas.yrt((BorderStyleKind)2);
                break;
            case 3:
                canvas.yrt((BorderStyleKind)3);
                break;
            case 4:
                canvas.yrt((BorderStyleKind)4);
                break;
            case 7:
                if (!canvas.CanPresent())
                {
                    canvas.yrt((BorderStyleKind)7);
                }
                else
                {
                    canvas.yrt((BorderStyleKind)3);
                }
                break;
        }
    }

    private void ReadCellValueRecord()
    {
        int num2 = 3;
        // adxp is set before any check, so it stays true even if the id check below throws.
        this.adxp = true;
        // Two bytes are skipped before the next id is read, and that id must be 4146, the same id
        // ReadCellRecord passes to ReadTextCell.
        this.recordStream.SeekRelative(2);
        ushort num = this.recordStream.ReadUInt16(this.adxe);
        if (num != 4146)
        {
            throw new IOException(RecordTableEnumerator.b("", num2));
        }
        this.ReadTextCell(this.workbookContext.prv());
    }

    private void WriteNumericValue(CellProperties properties)
    {
        this.ReadNextRecord();
        // Byte 40 holds the flags. Bits 0 to 4 each control one double at offsets 0, 8, 16, 24 and
        // 32: a clear bit applies that value and a set bit leaves the property alone.
        byte b = this.recordData[40];
        // Bit 5 makes every applied value 10 raised to the stored double. For example, a stored
        // 2.0 becomes 100.
        bool flag = !((b & 0x20) == 0);
        properties.rzv(flag);
        if ((b & 1) == 0)
        {
            if (!flag)
            {
                properties.WriteValue(BitConverter.ToDouble(this.recordData, 0));
            }
            else
            {
                properties.WriteValue(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 0)));
            }
        }
        if ((b & 2) == 0)
        {
            if (!flag)
            {
                properties.rzd((object)BitConverter.ToDouble(this.recordData, 8));
            }
            else
            {
                properties.rzd((object)Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 8)));
            }
        }
        if ((b & 4) == 0)
        {
            if (!flag)
            {
                properties.rzg(BitConverter.ToDouble(this.recordData, 16));
            }
            else
            {
                properties.rzg(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 16)));
            }
        }
        if ((b & 8) == 0)
        {
            if (!flag)
            {
                properties.rzi(BitConverter.ToDouble(this.recordData, 24));
            }
            else
            {
                properties.rzi(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 24)));
            }
        }
        if ((b & 0x10) == 0)
        {
            if (!flag)
            {
                properties.rzd(BitConverter.ToDouble(this.recordData, 32));
            }
            else
            {
                properties.rzd(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 32)));
            }
        }
        // Bit 6 goes to ryq. Bit 7 sets the value kind to 1 only when set, and a clear bit leaves
        // the kind unchanged.
        properties.ryq(!((b & 0x40) == 0));
        if ((b & 0x80) != 0)
        {
            properties.ryy((ValueKind5)1);
        }
    }
}
