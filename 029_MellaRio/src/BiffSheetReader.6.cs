internal partial class BiffSheetReader
{
    /// <summary>
    /// The first byte of the current record selects how the following records are parsed, but a
    /// record with id 4103 must come next for every selector, or an IOException is thrown. Selector
    /// 0 reads that record straight into A_0. Selectors 1 and 2 fill a new StyleSource2 and hand it
    /// to A_0 through ryq or ryy. Selector 3 goes on to the sequence below, and any other selector
    /// throws.
    /// </summary>
    private void ReadCellRecord(CellProperties A_0)
    {
        ReadNextRecord();
        byte selector = recordData[0];
        // The id is read before the switch, so the stream sits just past it when ReadCellFormat or
        // ReadFormatAlignment starts reading that record's body.
        ushort id = recordStream.ReadUInt16(adxe);
        if (id != 4103)
        {
            throw new System.IO.IOException("");
        }
        switch (selector)
        {
            case 0:
                ReadCellFormat(A_0);
                return;
            case 1:
                StyleSource2 primary = new StyleSource2(workbookContext, A_0);
                ReadFormatAlignment(primary);
                A_0.ryq(primary);
                return;
            case 2:
                StyleSource2 secondary = new StyleSource2(workbookContext, A_0);
                ReadFormatAlignment(secondary);
                A_0.ryy(secondary);
                return;
            case 3:
                break;
            default:
                throw new System.IO.IOException("");
        }
        // For selector 3, A_0.Kind() picks the target: Secondary uses pst(), and every other kind
        // uses ptb() and also sets hasTrailer.
        if (A_0.Kind() == ValueKind7.Secondary)
        {
            ReadCellFormat(workbookContext.pst().mvb());
        }
        else
        {
            hasTrailer = true;
            ReadCellFormat(workbookContext.ptb().mvb());
        }
        // A record with id 4106 must follow. It is applied to the same Animator that received the
        // format, chosen again from A_0.Kind().
        id = recordStream.ReadUInt16(adxe);
        if (id != 4106)
        {
            throw new System.IO.IOException("");
        }
        Animator format = A_0.Kind() == ValueKind7.Secondary ? workbookContext.pst() : workbookContext.ptb();
        ApplyFormat(format);
        id = recordStream.ReadUInt16(adxe);
        // A 4198 record is optional. When the id is anything else, SeekRelative(-2) puts those two
        // bytes back so the next reader sees the id.
        if (id == 4198)
        {
            WriteRecordList(format);
            return;
        }
        recordStream.SeekRelative(-2);
    }

    /// <summary>
    /// Byte 6 holds three flags: bit 4 feeds ryq, bit 1 feeds ryz, and bit 2 means automatic. When
    /// bit 2 is set, the ushort at offset 0 is not used; for example, byte 6 = 6 gives ryq(true),
    /// ryz(false) and automatic.
    /// </summary>
    private void ReadFlags(CellProperties A_0)
    {
        ReadNextRecord();
        A_0.ryq((recordData[6] & 4) != 0);
        A_0.ryz((recordData[6] & 1) != 0);
        bool isAutomatic = (recordData[6] & 2) != 0;
        if (isAutomatic)
        {
            A_0.ryy(ValueKind5.Automatic);
        }
        else
        {
            A_0.ryz((double)System.BitConverter.ToUInt16(recordData, 0));
        }
        // A value of 1 at offset 2 is never passed on, so A_0 keeps its current setting; the
        // ushort at offset 4 is always passed.
        ushort value = System.BitConverter.ToUInt16(recordData, 2);
        if (value != 1)
        {
            A_0.ryz((int)value);
        }
        A_0.ryy((int)System.BitConverter.ToUInt16(recordData, 4));
    }

    /// <summary>
    /// Days is converted by DateConverter.asia using a setting from formatContext. Months and Years
    /// add A_0 units to 1 January 1900; for example, Months with 14 gives 1 March 1901. Any other
    /// Alignment3 value returns 1 January 1900 unchanged.
    /// </summary>
    private System.DateTime OffsetDate(int A_0, Alignment3 A_1)
    {
        if (A_1 == Alignment3.Days)
        {
            return DateConverter.asia((double)A_0, formatContext.rdq().acyd().xga());
        }
        System.DateTime date = new System.DateTime(1900, 1, 1);
        switch (A_1)
        {
            case Alignment3.Months:
                date = date.AddMonths(A_0);
                break;
            case Alignment3.Years:
                date = date.AddYears(A_0);
                break;
        }
        return date;
    }

    /// <summary>
    /// Byte 16 is a flag byte. Bit 16 gives Time and wins over bit 128 (Automatic); with neither
    /// set the kind is Category. When bits 1, 2, 4 or 8 are set, the matching field is left unread,
    /// and bit 64 marks A_0 dirty instead of reading offset 14.
    /// </summary>
    private void ReadCellValue(CellProperties A_0)
    {
        ReadNextRecord();
        bool isDateAxis = (recordData[16] & 16) != 0;
        bool isAutoDate = (recordData[16] & 128) != 0;
        if (isDateAxis)
        {
            A_0.ryq(AlignmentKind2.Time);
        }
        else if (isAutoDate)
        {
            A_0.ryq(AlignmentKind2.Automatic);
        }
        else
        {
            A_0.ryq(AlignmentKind2.Category);
        }
        A_0.ryz(MapAlignment((int)recordData[12]));
        A_0.ryy((recordData[16] & 32) != 0);
        if ((recordData[16] & 1) != 1)
        {
            int minimum = System.BitConverter.ToUInt16(recordData, 0);
            // rzi() is read here, before the bit 8 branch below can call rzi(false). When it is
            // false on a Time axis, the raw number is turned into a date in the unit that Brush()
            // returns.
            if (!isDateAxis || A_0.rzi())
            {
                A_0.WriteValue(minimum);
            }
            else
            {
                A_0.WriteValue(OffsetDate(minimum, A_0.Brush()));
            }
        }
        if ((recordData[16] & 2) != 2)
        {
            int maximum = System.BitConverter.ToUInt16(recordData, 2);
            if (!isDateAxis || A_0.rzi())
            {
                A_0.rzd((object)maximum);
            }
            else
            {
                A_0.rzd((object)OffsetDate(maximum, A_0.Brush()));
            }
        }
        // When bit 4 is clear, the value at offset 4 and the unit from byte 6 are applied, and
        // rzc(false) is set along with them.
        if ((recordData[16] & 4) != 4)
        {
            A_0.ryq((double)System.BitConverter.ToUInt16(recordData, 4));
            A_0.rzc(false);
            A_0.ryy(MapAlignment((int)recordData[6]));
        }
        // When bit 8 is clear, the value at offset 8 and the unit from byte 10 are applied, and
        // rzi(false) is set.
        if ((recordData[16] & 8) != 8)
        {
            A_0.ryy((double)System.BitConverter.ToUInt16(recordData, 8));
            A_0.rzi(false);
            A_0.ryq(MapAlignment((int)recordData[10]));
        }
        // The early return means the ushort at offset 14 is read only when bit 64 is clear.
        if ((recordData[16] & 64) == 64)
        {
            A_0.IsDirty = true;
            return;
        }
        A_0.ryz((double)System.BitConverter.ToUInt16(recordData, 14));
    }

    private void ReadHeaderFlag()
    {
        ReadNextRecord();
        // The flag becomes true only when the first byte is exactly 2; any other value clears it.
        isStreamEnded = recordData[0] == (byte)2;
    }

    private void ReadWorkbookMode()
    {
        ReadNextRecord();
        // The whole first byte is stored. When both bits 8 and 16 are set (mask 24), three prv
        // flags are also cleared: 0x18 or 0x1F clears them, while 0x08 does not.
        workbookContext.pqn(recordData[0]);
        if ((recordData[0] & 24) == 24)
        {
            workbookContext.prv().SetPrimary(false);
            workbookContext.prv().SetSecondary(false);
            workbookContext.prv().SetQueuedFlag(false);
        }
        byte mode = recordData[2];
        // Only bytes 0, 1 and 2 map to a CalcMode; any other value leaves the current mode in
        // place.
        switch (mode)
        {
            case 0:
                workbookContext.pqn(CalcMode.NotPlotted);
                break;
            case 1:
                workbookContext.pqn(CalcMode.Zero);
                break;
            case 2:
                workbookContext.pqn(CalcMode.Interpolated);
                break;
        }
    }

    /// <summary>
    /// Reads a 16.16 fixed-point value, with the whole part at A_1+2 and the fraction at A_1. It
    /// then scales by rfs()/72 and rounds half up; for example, 36.5 with rfs() = 96 gives 48.67,
    /// plus 0.5, which truncates to 49.
    /// </summary>
    private int ToPixels(byte[] A_0, int A_1)
    {
        double points = System.BitConverter.ToUInt16(A_0, A_1 + 2) + System.BitConverter.ToUInt16(A_0, A_1) / 65536f;
        return (int)(points * formatContext.rfs() / 72d + 0.5);
    }

    private void ReadDimensions()
    {
        ReadNextRecord();
        // Both values use the same 16.16 fixed-point layout as ToPixels: offsets 2 and 0 form the
        // first value, offsets 6 and 4 the second.
        workbookContext.pqn((double)(System.BitConverter.ToUInt16(recordData, 2) + System.BitConverter.ToUInt16(recordData, 0) / 65536f));
        workbookContext.pqy((double)(System.BitConverter.ToUInt16(recordData, 6) + System.BitConverter.ToUInt16(recordData, 4) / 65536f));
        recordId = recordStream.ReadUInt16(adxe);
        // When no 4146 block follows, the Filter's binding flag and animator lock are reset to
        // their automatic state, and the id bytes are put back.
        if (recordId != 4146)
        {
            workbookContext.Filter().GetBindingTracker().aojl(false);
            workbookContext.Filter().GetAnimator().muq(LockState.Automatic);
            recordStream.SeekRelative(-2);
            return;
        }
        ReadTextCell((LayerState)workbookContext.Filter());
        workbookContext.psm(!workbookContext.Filter().GetAnimator().mus());
    }

    /// <summary>
    /// After ReadSheetFlags, this walks records until a 4148 brings the nesting counter back to
    /// zero, so nested 4147/4148 pairs are passed through. Ids 10 and 574 abort with an
    /// IOException.
    /// </summary>
    private void ReadTextCell(LayerState A_0)
    {
        ReadSheetFlags(A_0);
        int level = 0;
        while (true)
        {
            recordId = recordStream.ReadUInt16(adxe);
            ushort id = recordId;
            switch (id)
            {
                case 10:
                case 574:
                    throw new System.IO.IOException("");
                case 4103:
                    ReadCellFormat(A_0.GetBindingTracker());
                    break;
                case 4106:
                    ApplyFormat(A_0.GetAnimator());
                    break;
                case 4147:
                    level++;
                    EndSectionC();
                    break;
                case 4148:
                    EndSectionD();
                    level--;
                    if (level == 0)
                    {
                        return;
                    }
                    break;
                case 4198:
                    WriteRecordList(A_0.GetAnimator());
                    break;
                default:
                    // Unknown records are skipped by their length prefix. This also overwrites the
                    // shared recordLength field.
                    recordLength = recordStream.ReadUInt16(adxe);
                    recordStream.SeekRelative((int)recordLength);
                    break;
            }
        }
    }

    private void ReadSharedBlocks()
    {
        ReadNextRecord();
        // The kind byte comes from this record. The next id is then read into recordId before
        // ReadBlock starts on the block that follows.
        byte kind = recordData[0];
        recordId = recordStream.ReadUInt16(adxe);
        CellBuilder builder = new CellBuilder(formatContext, workbookContext);
        builder.abin(true);
        ReadBlock(builder, false);
        switch (kind)
        {
            case 0:
            case 1:
                // Kinds 0 and 1 are kept only when the builder's entry exists and has frb set,
                // which ReadStringValue sets. Hashtable.Add throws if the same kind is stored
                // twice.
                if (builder.abiq() == null || !builder.abiq().frb)
                {
                    return;
                }
                if (adxs == null)
                {
                    adxs = new System.Collections.Hashtable();
                }
                adxs.Add((int)kind, builder);
                break;
            // Kind 2 applies the builder to the Filter layer, and kind 3 copies its index unless
            // that index is -1. Builders of any other kind are dropped.
            case 2:
                builder.abin((LayerState)workbookContext.Filter(), false, false);
                break;
            case 3:
                if (builder.GetIndex() != -1)
                {
                    workbookContext.Filter().amnt(builder.GetIndex());
                }
                break;
        }
    }

    /// <summary>
    /// This uses the same nesting walk as ReadTextCell, with more record ids. A_1 is passed only to
    /// ReadLayoutOffsets and decides whether a 4175 record is parsed or skipped.
    /// </summary>
    private void ReadBlock(CellBuilder A_0, bool A_1)
    {
        ParseColumnInfo(A_0);
        int level = 0;
        while (true)
        {
            recordId = recordStream.ReadUInt16(adxe);
            ushort id = recordId;
            switch (id)
            {
                case 10:
                case 574:
                    throw new System.IO.IOException("");
                case 2155:
                    ReadStringValue(A_0.abir());
                    break;
                case 2205:
                    ReadNextRecord();
                    // The whole record body is copied, sized by the recordLength that
                    // ReadNextRecord has just set; the same is done for 2213.
                    A_0.abij = new byte[(int)recordLength];
                    System.Array.Copy(recordData, 0, A_0.abij, 0, (int)recordLength);
                    break;
                case 2213:
                    ReadNextRecord();
                    A_0.abik = new byte[(int)recordLength];
                    System.Array.Copy(recordData, 0, A_0.abik, 0, (int)recordLength);
                    break;
                case 4109:
                    A_0.abhk(ReadString());
                    break;
                case 4134:
                    A_0.SetIndex(ReadRecordIndex());
                    A_0.abig = FindEntryByKey(A_0.GetIndex());
                    break;
                case 4135:
                    ReadTextHeader(A_0.abiq());
                    // Headers whose fqy is 4 are also collected in auxRecords, unless abim() is
                    // true.
                    if (A_0.abiq().fqy == 4 && !A_0.abim())
                    {
                        if (auxRecords == null)
                        {
                            auxRecords = new System.Collections.ArrayList();
                        }
                        auxRecords.Add(A_0.abiq());
                    }
                    break;
                case 4146:
                    // abii is set before the nested 4146 block is read into the same builder,
                    // which acts as its LayerState.
                    A_0.abii = true;
                    ReadTextCell(A_0);
                    break;
                case 4147:
                    EndSectionC();
                    level++;
                    break;
                case 4148:
                    EndSectionD();
                    level--;
                    if (level == 0)
                    {
                        return;
                    }
                    break;
                case 4175:
                    ReadLayoutOffsets(A_0, A_1);
                    break;
                case 4176:
                    ReadRangeList(A_0);
                    break;
                case 4177:
                    ReadBlockText(A_0);
                    break;
                default:
                    recordLength = recordStream.ReadUInt16(adxe);
                    recordStream.SeekRelative((int)recordLength);
                    break;
            }
        }
    }

    /// <summary>
    /// After two leading bytes, the body is read in 4-byte strides: a font record index at offset+2
    /// and an end position at offset+4. Each segment runs from the previous end to this end, so
    /// ends 5 and 12 give segments (0, 5) and (5, 7). Every call replaces the segment list.
    /// </summary>
    private void ReadRangeList(CellBuilder A_0)
    {
        ReadNextRecord();
        A_0.abhb(new System.Collections.ArrayList());
        int start = 0;
        int end = 0;
        int offset = 2;
        while (offset < recordLength - 4)
        {
            start = end;
            end = System.BitConverter.ToUInt16(recordData, offset + 4);
            Segment segment = new Segment(start, end - start, formatContext, true);
            segment.ajsd().vgh(formatContext.FontAtRecordIndex((int)System.BitConverter.ToUInt16(recordData, offset + 2)));
            A_0.abhh().Add(segment);
            offset += 4;
        }
    }

    private void ReadStringValue(ListEntry A_0)
    {
        // The record is consumed even when A_0 is null, so the stream stays aligned.
        ReadNextRecord();
        if (A_0 == null)
        {
            return;
        }
        A_0.frb = true;
        A_0.frc = recordData[12];
        int length = System.BitConverter.ToUInt16(recordData, 14);
        if (length == 0)
        {
            return;
        }
        // The count at offset 14 is in characters. When byte 16 is non-zero the text is UTF-16 at
        // two bytes each, otherwise ASCII. The text starts at offset 17, so 5 UTF-16 characters
        // need recordLength of at least 27. A zero count leaves frd unchanged.
        int byteCount = recordData[16] != 0 ? 2 * length : length;
        if (17 + byteCount > (int)recordLength)
        {
            throw new System.IO.IOException("");
        }
        if (recordData[16] != 0)
        {
            A_0.frd = System.Text.Encoding.Unicode.GetString(recordData, 17, 2 * length);
        }
        else
        {
            A_0.frd = System.Text.Encoding.ASCII.GetString(recordData, 17, length);
        }
    }

    private void ReadTextHeader(ListEntry A_0)
    {
        ReadNextRecord();
        A_0.fqy = recordData[0];
        A_0.fqz = System.BitConverter.ToUInt16(recordData, 2);
        A_0.fra = System.BitConverter.ToUInt16(recordData, 4);
    }

    private void ReadBlockText(CellBuilder A_0)
    {
        ReadNextRecord();
        // abid is true when bit 0 of byte 2 is clear. When the bit is set, the key at offset 4 is
        // always passed, and its name is passed too if the lookup finds a non-empty one.
        A_0.abid = (recordData[2] & 1) == 0;
        if (!A_0.abid)
        {
            int key = System.BitConverter.ToUInt16(recordData, 4);
            string name = FindNameByKey(key);
            if (name != null && name != "")
            {
                A_0.abin(name);
            }
            A_0.abin(key);
        }
        int size = System.BitConverter.ToUInt16(recordData, 6);
        if (size == 0)
        {
            return;
        }
        if (6 + size + 2 > (int)recordLength)
        {
            throw new System.IO.IOException("");
        }
        // The copy starts at offset 6, so it includes the two size bytes themselves: a size of 10
        // copies bytes 6 to 17 and needs recordLength of at least 18.
        A_0.abgw = new byte[size + 2];
        System.Array.Copy(recordData, 6, A_0.abgw, 0, A_0.abgw.Length);
    }

    private void ReadPageMargins(Canvas2 A_0)
    {
        ReadNextRecord();
        // A byte 2 of exactly 2 sets the queued flag and ends the method, leaving both offsets
        // untouched.
        A_0.SetQueuedFlag(recordData[2] == (byte)2);
        if (A_0.IsQueuedFlag())
        {
            return;
        }
        if (!workbookContext.PageSetup().eid())
        {
            // Height is GetHeight()/4000 × depth, converted to points by 72/rfs(), less the Int32
            // at offset 12. For example, 4000, depth 96, rfs() 96 and a stored 10 give 72 - 10 =
            // 62, with the cast truncating toward zero. Width uses adxy and the Int32 at offset
            // 16.
            A_0.yrs((int)(A_0.GetHeight() / 4000f * depth * 72f / formatContext.rfs() - System.BitConverter.ToInt32(recordData, 12)));
            A_0.yrt((int)(A_0.GetWidth() / 4000f * adxy * 72f / formatContext.rdr() - System.BitConverter.ToInt32(recordData, 16)));
            return;
        }
        // When eid() is true, the Raw sizes are used instead, with the division by 4000 done last.
        A_0.yrs((int)(A_0.GetHeightRaw() * depth * 72f / (formatContext.rfs() * 4000) - System.BitConverter.ToInt32(recordData, 12)));
        A_0.yrt((int)(A_0.GetWidthRaw() * adxy * 72f / (formatContext.rfs() * 4000) - System.BitConverter.ToInt32(recordData, 16)));
    }

    private void ReadLayoutOffsets(LayerState A_0, bool A_1)
    {
        // When A_1 is true, four Int16 values at offsets 4, 8, 12 and 16 set the raw offsets and
        // size. Otherwise 22 bytes are skipped straight after the id, without reading a length
        // field.
        if (A_1)
        {
            ReadNextRecord();
            A_0.SetOffsetXRaw(System.BitConverter.ToInt16(recordData, 4));
            A_0.SetOffsetYRaw((int)System.BitConverter.ToInt16(recordData, 8));
            A_0.SetHeightRaw(System.BitConverter.ToInt16(recordData, 12));
            A_0.SetWidthRaw((int)System.BitConverter.ToInt16(recordData, 16));
            return;
        }
        recordStream.SeekRelative(22);
    }
}
