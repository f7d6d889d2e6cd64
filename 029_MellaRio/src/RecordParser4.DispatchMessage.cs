internal partial class RecordParser4
{
    /// <summary>
    /// Handles a cell record whose payload holds row at offset 0, column at 2 and state at 4, then
    /// looks ahead at the next record type to attach any follow-on records to the same cell. Each
    /// ReadRecordPayload call overwrites the shared recordData and recordLength, so every field is
    /// read out of the buffer before the next payload is loaded.
    /// </summary>
    private void DispatchMessage(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort row = System.BitConverter.ToUInt16(recordData, 0);
        ushort column = System.BitConverter.ToUInt16(recordData, 2);
        ushort state = System.BitConverter.ToUInt16(recordData, 4);
        Cell cell = this.ResolveCellValue((int)row, (int)column);
        cell.SetState(state);
        cell.ReadRecord(recordData, mode);
        // The next type word is read into the shared recordType field; every branch either
        // consumes that record or rewinds over it.
        recordType = reader.ReadUInt16(headerBuffer);
        ushort nextType = recordType;
        // Type 1212 carries a shape header that may be followed by a type 519 string or a type 545
        // extended record.
        if (nextType == 1212)
        {
            this.ReadSimpleRecord(cell, reader);
            recordType = reader.ReadUInt16(headerBuffer);
            ushort followingType = recordType;
            if (followingType == 519)
            {
                string text = ReadChunkedString(reader);
                cell.Bind(text);
            }
            else
            {
                if (followingType == 545)
                {
                    ReadExtendedRecord(cell, reader);
                }
                else
                {
                    // Steps back over the two-byte type word just read, so the unmatched record is
                    // read again by the next read.
                    reader.SkipBytes(-2);
                }
            }
        }
        else
        {
            // Types above 545 are only handled for 566, which is read by ReadRecordEntry and may
            // be followed by a type 519 string record.
            if (nextType > 545)
            {
                if (nextType == 566)
                {
                    ReadRecordEntry(cell, reader);
                    recordType = reader.ReadUInt16(headerBuffer);
                    if (recordType == 519)
                    {
                        ReadRecordPayload(reader);
                        // Byte 2 of the 519 payload selects the text encoding: zero decodes the
                        // text from offset 3 as code page 28591 (ISO-8859-1), and any other value
                        // decodes it as UTF-16LE.
                        if ((recordData[2] == 0))
                        {
                            string text = System.Text.Encoding.GetEncoding(28591).GetString(recordData, 3, recordData.Length - 3);
                            cell.Bind(text);
                        }
                        else
                        {
                            string text = System.Text.Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3);
                            cell.Bind(text);
                        }
                    }
                    else
                    {
                        reader.SkipBytes(-2);
                    }
                }
                else
                {
                    reader.SkipBytes(-2);
                }
            }
            else
            {
                if (nextType == 519)
                {
                    string text = ReadChunkedString(reader);
                    cell.Bind(text);
                }
                else if (nextType == 545)
                {
                    ReadExtendedRecord(cell, reader);
                    recordType = reader.ReadUInt16(headerBuffer);
                    if (recordType == 519)
                    {
                        string text = ReadChunkedString(reader);
                        cell.Bind(text);
                    }
                    else
                    {
                        reader.SkipBytes(-2);
                    }
                }
                else
                {
                    reader.SkipBytes(-2);
                }
            }
        }
    }
    /// <summary>
    /// Reads a character count and option flags from the first payload, then appends text from type
    /// 60 or 519 continuation records until the count is used up. Example: count 10, recordLength
    /// 7, flags 0 gives offset 3 and 4 one-byte chars, leaving 6; a continuation with recordLength
    /// 13 and flag 1 gives (13-1)/2 = 6 two-byte chars, leaving 0.
    /// </summary>
    internal string ReadChunkedString(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        int remaining = System.BitConverter.ToUInt16(recordData, 0);
        // Bit 0 clear means one byte per character, bit 2 adds a 4-byte field and bit 3 a 2-byte
        // field after the 3-byte header, which moves the text start to as far as offset 9.
        bool compressed = (recordData[2] & 1) == 0;
        bool hasExtension = !((recordData[2] & 4) == 0);
        bool hasRuns = !((recordData[2] & 8) == 0);
        int offset = 3 + (hasRuns ? 2 : 0) + (hasExtension ? 4 : 0);
        int count = (recordLength - offset) / (compressed ? 1 : 2);
        if (count >= 0)
        {
        }
        else
        {
            // A payload shorter than its header makes count negative, and the method returns null
            // instead of a string.
            return null;
        }
        string result = StringCodec.ReadChunkedString(recordData, offset, compressed, count);
        remaining -= count;
        while (remaining > 0)
        {
            recordType = reader.ReadUInt16(headerBuffer);
            if (recordType == 60 || recordType == 519)
            {
                ReadRecordPayload(reader);
                // A continuation payload has only a one-byte option field, so its text starts at
                // offset 1 and its own bit 0 sets the character width.
                compressed = (recordData[0] & 1) == 0;
                offset = 1;
                count = (recordLength - offset) / (compressed ? 1 : 2);
                result += StringCodec.ReadChunkedString(recordData, offset, compressed, count);
                remaining -= count;
            }
            else
            {
                // Any other record type ends the string early; the type word is rewound and the
                // text read so far is returned.
                reader.SkipBytes(-2);
                return result;
            }
        }
        return result;
    }
    /// <summary>
    /// Bounds come from two ushorts at offsets 0 and 2 and two bytes at 4 and 5; the bytes from
    /// offset 12 up to recordLength are kept as the shape data.
    /// </summary>
    private void ReadExtendedRecord(Cell cell, BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        RangeBounds bounds = default;
        bounds.FirstX = System.BitConverter.ToUInt16(recordData, 0);
        bounds.LastX = System.BitConverter.ToUInt16(recordData, 2);
        bounds.FirstY = recordData[4];
        bounds.LastY = recordData[5];
        // The copy length is clamped to the smaller of recordLength and the buffer size and to
        // zero, so a payload of 12 bytes or fewer gives an empty array. Example: recordLength 20
        // copies bytes 12 to 19.
        byte[] data = new byte[System.Math.Max(0, System.Math.Min(recordLength, recordData.Length) - 12)];
        System.Array.Copy((System.Array)recordData, 12, (System.Array)data, 0, data.Length);
        cell.SetHandle(new ShapeRecord(bounds, true, data));
        cell.GetRecord().IsLoaded = true;
    }
    /// <summary>
    /// Builds a link from the shared bounds layout and a flag byte at offset 6; the flags choose
    /// which coordinate pairs follow at offset 8.
    /// </summary>
    private void ReadRecordEntry(Cell cell, BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        HyperlinkRecord2 link = new HyperlinkRecord2();
        RangeBounds bounds = default;
        bounds.FirstX = System.BitConverter.ToUInt16(recordData, 0);
        bounds.LastX = System.BitConverter.ToUInt16(recordData, 2);
        bounds.FirstY = recordData[4];
        bounds.LastY = recordData[5];
        link.Range = bounds;
        link.SetFlags(recordData[6]);
        // With a target frame both row/column pairs are read from offsets 8 to 14; otherwise only
        // one pair is at offsets 8 and 10, stored as the second pair when HasNoAddress is true and
        // as the first pair when it is not.
        if (link.HasTargetFrame())
        {
            link.FirstRow = System.BitConverter.ToUInt16(recordData, 8);
            link.FirstColumn = System.BitConverter.ToUInt16(recordData, 10);
            link.SecondRow = System.BitConverter.ToUInt16(recordData, 12);
            link.SecondColumn = System.BitConverter.ToUInt16(recordData, 14);
        }
        else
        {
            if (link.HasNoAddress())
            {
                link.SecondRow = System.BitConverter.ToUInt16(recordData, 8);
                link.SecondColumn = System.BitConverter.ToUInt16(recordData, 10);
            }
            else
            {
                link.FirstRow = System.BitConverter.ToUInt16(recordData, 8);
                link.FirstColumn = System.BitConverter.ToUInt16(recordData, 10);
            }
        }
        cell.Link = link;
    }
    /// <summary>
    /// Uses the same bounds layout as ReadExtendedRecord, but the data starts at offset 8 and the
    /// record is created with the false flag and is not marked loaded.
    /// </summary>
    private void ReadSimpleRecord(Cell cell, BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        RangeBounds bounds = default;
        bounds.FirstX = System.BitConverter.ToUInt16(recordData, 0);
        bounds.LastX = System.BitConverter.ToUInt16(recordData, 2);
        bounds.FirstY = recordData[4];
        bounds.LastY = recordData[5];
        byte[] data = new byte[System.Math.Max(0, System.Math.Min(recordLength, recordData.Length) - 8)];
        System.Array.Copy((System.Array)recordData, 8, (System.Array)data, 0, data.Length);
        cell.SetHandle(new ShapeRecord(bounds, false, data));
    }
    /// <summary>
    /// Unlike DispatchMessage, the column here is a single byte at offset 2. Byte 7 decides whether
    /// the byte at offset 6 is bound as text from CodeConverter or as a boolean.
    /// </summary>
    private void ReadFlagValue(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort row = System.BitConverter.ToUInt16(recordData, 0);
        byte column = recordData[2];
        ushort state = System.BitConverter.ToUInt16(recordData, 4);
        byte value = recordData[6];
        byte isError = recordData[7];
        Cell cell = this.ResolveCellValue((int)row, (int)column);
        cell.SetState(state);
        if (isError != 0)
        {
            cell.Bind(CodeConverter.ByteToText(value));
        }
        else
        {
            bool flag = value != 0;
            cell.Bind(flag);
        }
    }
    /// <summary>
    /// Only creates or finds the cell and applies its state; no value is bound.
    /// </summary>
    private void ReadBasicEntry(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort row = System.BitConverter.ToUInt16(recordData, 0);
        byte column = recordData[2];
        ushort state = System.BitConverter.ToUInt16(recordData, 4);
        Cell cell = this.ResolveCellValue((int)row, (int)column);
        cell.SetState(state);
    }
    private void ReadIndexPair(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        // Two ushort codes at offsets 0 and 2 are mapped through MapCodeToEnum and passed to
        // FormatRules and ActiveFormat.
        context.rgl().adat().FormatRules(this.MapCodeToEnum(System.BitConverter.ToUInt16(recordData, 0)));
        context.rgl().adat().ActiveFormat(this.MapCodeToEnum(System.BitConverter.ToUInt16(recordData, 2)));
    }
    private CellKind MapCodeToEnum(int code)
    {
        // Codes not listed fall through to CellKind.None, the same result as code 0; for example
        // code 5 gives None.
        switch (code)
        {
            case 0:
                return CellKind.None;
            case 1:
                return CellKind.UnitedStates;
            case 2:
                return CellKind.Canada;
            case 3:
                return CellKind.LatinAmerica;
            case 7:
                return CellKind.Russia;
            case 20:
                return CellKind.Egypt;
            case 30:
                return CellKind.Greece;
            case 31:
                return CellKind.Netherlands;
            case 32:
                return CellKind.Belgium;
            case 33:
                return CellKind.France;
            case 34:
                return CellKind.Spain;
            case 36:
                return CellKind.Hungary;
            case 39:
                return CellKind.Italy;
            case 41:
                return CellKind.Switzerland;
            case 43:
                return CellKind.Austria;
            case 44:
                return CellKind.UnitedKingdom;
            case 45:
                return CellKind.Denmark;
            case 46:
                return CellKind.Sweden;
            case 47:
                return CellKind.Norway;
            case 48:
                return CellKind.Poland;
            case 49:
                return CellKind.Germany;
            case 52:
                return CellKind.Mexico;
            case 55:
                return CellKind.Brazil;
            case 61:
                return CellKind.Australia;
            case 64:
                return CellKind.NewZealand;
            case 66:
                return CellKind.Thailand;
            case 81:
                return CellKind.Japan;
            case 82:
                return CellKind.SouthKorea;
            case 84:
                return CellKind.Vietnam;
            case 86:
                return CellKind.China;
            case 90:
                return CellKind.Turkey;
            case 91:
                return CellKind.India;
            case 213:
                return CellKind.Algeria;
            case 216:
                return CellKind.Tunisia;
            case 218:
                return CellKind.Libya;
            case 351:
                return CellKind.Portugal;
            case 354:
                return CellKind.Iceland;
            case 358:
                return CellKind.Finland;
            case 420:
                return CellKind.CzechRepublic;
            case 886:
                return CellKind.Taiwan;
            case 961:
                return CellKind.Lebanon;
            case 962:
                return CellKind.Jordan;
            case 963:
                return CellKind.Syria;
            case 964:
                return CellKind.Iraq;
            case 965:
                return CellKind.Kuwait;
            case 966:
                return CellKind.SaudiArabia;
            case 971:
                return CellKind.UnitedArabEmirates;
            case 972:
                return CellKind.Israel;
            case 974:
                return CellKind.Qatar;
            case 981:
                return CellKind.Iran;
        }
        return CellKind.None;
    }
    /// <summary>
    /// Applies per-column states from offset 4 onward for one row, creating cells only where a
    /// state differs from the expected one, so unchanged columns get no cell.
    /// </summary>
    private void ReadUShortArray(BinaryRecordReader reader, ushort[] columnStates)
    {
        ReadRecordPayload(reader);
        ushort row = System.BitConverter.ToUInt16(recordData, 0);
        byte firstColumn = recordData[2];
        EnsureRecord(row);
        ushort defaultState = (ushort)currentRecord.Velocity();
        // The count comes from the buffer size, not recordLength, and the loop also stops at the
        // end of columnStates. Example: a 12-byte buffer gives 12/2-3 = 3 states, read at offsets
        // 4, 6 and 8.
        for (int offset = 0; offset < recordData.Length / 2 - 3 && firstColumn + offset < columnStates.Length; offset++)
        {
            ushort state = System.BitConverter.ToUInt16(recordData, 4 + 2 * offset);
            // When the row's default is 15 the comparison is made against the column's own state,
            // otherwise against the row default. Example: default 15, columnStates[5] = 20 and
            // state 20 gives no cell.
            bool differs = defaultState != 15
                ? defaultState != state
                : state != columnStates[firstColumn + offset];
            if (differs)
            {
                Cell cell = this.ResolveCellValue((int)row, (int)(firstColumn + offset));
                cell.SetState(state);
            }
        }
    }
    private void ReadStatusFlag(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        byte flags = recordData[0];
        ushort height = System.BitConverter.ToUInt16(recordData, 2);
        // Looks at the next type word; flags and height are applied only when it is not 128, and
        // the rewind that follows runs in both cases so that record is read again.
        ushort nextType = reader.ReadUInt16(headerBuffer);
        if (nextType != 128)
        {
            Drawings.Flags = flags;
            Drawings.RowHeight = height;
        }
        reader.SkipBytes(-2);
    }
    private void ReadScaledValue(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort width = System.BitConverter.ToUInt16(recordData, 0);
        // A width of 8 leaves Scale unchanged. Otherwise width*8 is converted: width 1 gives 8/12
        // ≈ 0.667, and width 10 gives (80-5)/7 ≈ 10.714.
        if (width != 8)
        {
            int pixels = width * 8;
            double scaled;
            if (pixels < 12)
            {
                scaled = pixels / 12d;
            }
            else
            {
                scaled = (pixels - 5) / 7d;
            }
            Drawings.FormatTable().Scale = scaled;
        }
        // A following type 512 record is consumed here, and its payload is loaded and left in
        // recordData; any other type is rewound.
        recordType = reader.ReadUInt16(headerBuffer);
        if (recordType != 512)
        {
            reader.SkipBytes(-2);
        }
        else
        {
            ReadRecordPayload(reader);
        }
    }
    private void ReadEntryFlags(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort index = System.BitConverter.ToUInt16(recordData, 0);
        System.BitConverter.ToInt16(recordData, 2);
        System.BitConverter.ToInt16(recordData, 4);
        ushort length = (ushort)Drawings.Zoom;
        // When the high bit of the word at offset 6 is set, it is masked off. Example: 0x8123
        // gives length 0x0123.
        if ((recordData[7] & 128) != 0)
        {
            length = (ushort)(System.BitConverter.ToUInt16(recordData, 6) & 32767);
        }
        else
        {
            length = System.BitConverter.ToUInt16(recordData, 6);
        }
        Track track = entityFactory.FindOrInsertBlock(index, false, false);
        track.SetLength(length);
        uint options = System.BitConverter.ToUInt32(recordData, 12);
        // The top four bits (0xF0000000) are moved down 16 places into bits 12 to 15, and the low
        // 28 bits are kept. Example: 0x30000005 becomes 0x3005; bit 0x100 is clear, so the low
        // nibble is cleared and 0x100 is set, giving 0x3100; bits 0x0FFF0000 are empty, so
        // 0x000F0000 is added, giving 0x000F3100.
        if ((options & 4026531840u) != 0u)
        {
            options = (options & 4026531840u) >> 16 | options & 268435455u;
        }
        if ((options & 256u) == 0u)
        {
            options &= 4294967280u;
            options |= 256u;
        }
        if ((options & 268369920u) == 0u)
        {
            options |= 983040u;
        }
        // length is unsigned, so this is true only for zero, which adds bit 0x20.
        if (length <= 0)
        {
            options |= 32u;
        }
        track.SetChannel((int)options);
        // Drawings.OtherFlags keeps the largest pitch seen across all tracks.
        if (track.Pitch() > Drawings.OtherFlags())
        {
            Drawings.OtherFlags(track.Pitch());
        }
    }
    /// <summary>
    /// Loads format entries for the index range first to last and records each entry's handle in
    /// states, which must be able to hold indices up to 255.
    /// </summary>
    private void ReadIndexedValues(BinaryRecordReader reader, ushort[] states)
    {
        ReadRecordPayload(reader);
        ushort first = System.BitConverter.ToUInt16(recordData, 0);
        ushort last = System.BitConverter.ToUInt16(recordData, 2);
        if (last < 256)
        {
            // Every entry in the range is loaded from the same payload, and LevelFlags keeps the
            // largest flag nibble seen.
            for (int index = first; index <= last && index <= 255; index++)
            {
                AttributeValue value = Drawings.FormatTable().GetOrAddEntry(index);
                value.LoadFromBytes(recordData);
                if (value.GetFlagNibble() > Drawings.LevelFlags())
                {
                    Drawings.LevelFlags(value.GetFlagNibble());
                }
                states[index] = (ushort)value.GetHandle();
            }
        }
        else
        {
            // A last index of 256 or more loads the payload into Head instead, tags it with first,
            // and gives every index from first to 255 Head's handle; when first is above 255 no
            // state is changed.
            Drawings.FormatTable().Head.LoadFromBytes(recordData);
            Drawings.FormatTable().Head.SetCode(first);
            for (int index = first; index <= 255; index++)
            {
                states[index] = (ushort)Drawings.FormatTable().Head.GetHandle();
            }
        }
    }
    private void ReadNamedEntry(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        ushort row = System.BitConverter.ToUInt16(recordData, 0);
        byte column = recordData[2];
        ushort state = System.BitConverter.ToUInt16(recordData, 4);
        int length = System.BitConverter.ToUInt16(recordData, 6);
        string value = "";
        // A zero length leaves the value as the empty string.
        if (length <= 0)
        {
        }
        else
        {
            // A nonzero byte at offset 8 means UTF-16LE text from offset 9. length is clamped to
            // whole characters in the buffer. Example: a 15-byte buffer and length 10 give
            // (15-9)/2 = 3 characters.
            if (recordData[8] != 0)
            {
                length = System.Math.Min(length, System.Math.Max(0, (recordData.Length - 9) / 2));
                string text = System.Text.Encoding.Unicode.GetString(recordData, 9, length * 2);
                value = text;
            }
            else
            {
                string text = StringCodec.ReadUnicodeString(recordData, 9, length);
                value = text;
            }
        }
        Cell cell = this.ResolveCellValue((int)row, (int)column);
        cell.SetState(state);
        cell.ParseAndSetText(value);
    }
}
