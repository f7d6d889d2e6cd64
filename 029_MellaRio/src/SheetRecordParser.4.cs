/*
 * Decodes individual binary sheet records into cells, row and column settings, hyperlinks and
 * sheet-level state. Most readers first call ReadPayload to fill the shared payload buffer, then
 * pull fields from fixed byte offsets and write them to cells found through LookupCell, to
 * auxiliaryRecords or to Target. ReadSpanEntries and ReadSegmentTable do not call ReadPayload and
 * decode whatever the buffer already holds. Several readers peek at the next record id through
 * headerBuffer and seek back two bytes when it is not the expected follow-up, so the caller's loop
 * reads it again. ReadFixedArray fills columnXfIndexes, which ReadKeyedRecords then uses for
 * comparisons.
 */
using System;
using System.Text;

internal partial class SheetRecordParser {
    /// <summary>
    /// Codes in the list are cast straight to BorderStyle2; any other code, including negative
    /// ones, becomes default(BorderStyle2).
    /// </summary>
    private BorderStyle2 ToOpcode(int code) {
      switch (code) {
        case 0:
        case 1:
        case 2:
        case 3:
        case 7:
        case 20:
        case 30:
        case 31:
        case 32:
        case 33:
        case 34:
        case 36:
        case 39:
        case 41:
        case 43:
        case 44:
        case 45:
        case 46:
        case 47:
        case 48:
        case 49:
        case 52:
        case 55:
        case 61:
        case 64:
        case 66:
        case 81:
        case 82:
        case 84:
        case 86:
        case 90:
        case 91:
        case 213:
        case 216:
        case 218:
        case 351:
        case 354:
        case 358:
        case 420:
        case 886:
        case 961:
        case 962:
        case 963:
        case 964:
        case 965:
        case 966:
        case 971:
        case 972:
        case 974:
        case 981:
          return (BorderStyle2)code;

        default:
          return default(BorderStyle2);
      }
    }

    /// <summary>
    /// Applies one style index per column starting at the byte at offset 2, taking two-byte entries
    /// from offset 4. The loop runs Length/2 - 3 times, so a 12-byte payload yields three entries
    /// at offsets 4, 6 and 8. A cell is looked up only when its index differs from the row's own
    /// index or, when the row index is 15, from the column's index in columnXfIndexes. Matching
    /// entries create no cell.
    /// </summary>
    private void ReadKeyedRecords(BinaryStreamReader reader, ushort[] columnXfIndexes) {
      this.ReadPayload(reader);
      ushort row = BitConverter.ToUInt16(this.payload, 0);
      byte firstColumn = this.payload[2];
      this.SelectEntry((int)row);
      ushort rowXfIndex = (ushort)this.currentEntry.ItemIndex();
      for (int i = 0; i < this.payload.Length / 2 - 3; i++) {
        ushort xfIndex = BitConverter.ToUInt16(this.payload, 4 + 2 * i);
        if (rowXfIndex != 15) {
          if (xfIndex == rowXfIndex) {
            continue;
          }
        } else if (xfIndex == columnXfIndexes[firstColumn + i]) {
          continue;
        }
        Cell3 cell = this.LookupCell((int)row, firstColumn + i);
        cell.SetXfIndex((int)xfIndex);
      }
    }

    private void ReadHeader(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      byte flags = this.payload[0];
      ushort height = BitConverter.ToUInt16(this.payload, 2);
      // Reads the next record id only to decide whether to keep flags and height; the seek below
      // rewinds it in either case.
      ushort nextId = reader.ReadUInt16(this.headerBuffer);
      if (nextId != 128) {
        this.auxiliaryRecords.Flags = flags;
        this.auxiliaryRecords.DefaultRowHeight = height;
      }
      reader.SeekRelative(-2);
    }

    /// <summary>
    /// A width of 8 changes nothing; otherwise it is scaled to pixels and turned into characters.
    /// For example, width 10 gives 80 pixels and (80-5)/7 ≈ 10.71, while width 1 gives 8 pixels,
    /// under 12, so 8/12 ≈ 0.67.
    /// </summary>
    private void ReadScale(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      ushort width = BitConverter.ToUInt16(this.payload, 0);
      if (width != 8) {
        int pixels = width * 8;
        double characters;
        if (pixels < 12) {
          characters = pixels / 12d;
        } else {
          characters = (pixels - 5) / 7d;
        }
        this.auxiliaryRecords.Cells.SetStandardWidth(characters);
      }
      this.recordId = reader.ReadUInt16(this.headerBuffer);
      // A following record with id 512 has its payload consumed here; any other id is rewound for
      // the caller.
      if (this.recordId != 512) {
        reader.SeekRelative(-2);
      } else {
        this.ReadPayload(reader);
      }
    }

    private void ReadPropertyFlags(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      ushort row = BitConverter.ToUInt16(this.payload, 0);
      ushort height;
      // Bit 7 of byte 7 is bit 15 of the value at offset 6, so this strips that top bit, leaving a
      // 15-bit height.
      if ((this.payload[7] & 128) != 0) {
        height = (ushort)(BitConverter.ToUInt16(this.payload, 6) & 32767);
      } else {
        height = BitConverter.ToUInt16(this.payload, 6);
      }
      Track track = this.entryFactory.GetOrCreate((int)row, false, false);
      track.SetDuration(height);
      uint flags = BitConverter.ToUInt32(this.payload, 12);
      // Moves a set top nibble down 16 bits into bits 12-15 and keeps the low 28 bits, so
      // 0x10000100 becomes 0x00001100.
      if ((flags & 0xF0000000u) != 0u) {
        flags = (flags & 0xF0000000u) >> 16 | flags & 0x0FFFFFFFu;
      }
      // When bit 8 is clear, the low four bits are cleared and bit 8 is set, so the stored flags
      // always carry bit 8.
      if ((flags & 256u) == 0u) {
        flags &= 0xFFFFFFF0u;
        flags |= 256u;
      }
      if ((flags & 0x0FFF0000u) == 0u) {
        flags |= 0x000F0000u;
      }
      if (height == 0) {
        flags |= 32u;
      }
      track.Flags((int)flags);
      // StyleIndex keeps the largest Pitch seen across all rows read so far.
      if (track.Pitch() > this.auxiliaryRecords.StyleIndex) {
        this.auxiliaryRecords.StyleIndex = track.Pitch();
      }
    }

    /// <summary>
    /// columnXfIndexes must hold at least 256 entries, since both branches write up to index 255.
    /// </summary>
    private void ReadFixedArray(BinaryStreamReader reader, ushort[] columnXfIndexes) {
      this.ReadPayload(reader);
      ushort firstColumn = BitConverter.ToUInt16(this.payload, 0);
      ushort lastColumn = BitConverter.ToUInt16(this.payload, 2);
      if (lastColumn < 256) {
        for (int column = firstColumn; column <= lastColumn; column++) {
          Cell info = this.auxiliaryRecords.Cells[column];
          info.Load(this.payload);
          if (info.GetOutlineLevel() > this.auxiliaryRecords.OutlineLevel) {
            this.auxiliaryRecords.OutlineLevel = info.GetOutlineLevel();
          }
          columnXfIndexes[column] = (ushort)info.GetXfIndex();
        }
        return;
      }
      // A last column of 256 or more loads the payload into the shared default column instead, and
      // every index from firstColumn to 255 gets its style.
      this.auxiliaryRecords.Cells.GetDefaultColumn().Load(this.payload);
      this.auxiliaryRecords.Cells.GetDefaultColumn().SetFirstColumn((int)firstColumn);
      for (int column = firstColumn; column <= 255; column++) {
        columnXfIndexes[column] = (ushort)this.auxiliaryRecords.Cells.GetDefaultColumn().GetXfIndex();
      }
    }

    private void ReadStringProperty(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      ushort row = BitConverter.ToUInt16(this.payload, 0);
      byte column = this.payload[2];
      ushort xfIndex = BitConverter.ToUInt16(this.payload, 4);
      ushort length = BitConverter.ToUInt16(this.payload, 6);
      string str;
      // A zero length yields an empty string without reading the flag byte at offset 8. A nonzero
      // flag means UTF-16 text of length*2 bytes; otherwise StringCodec decodes length characters.
      if (length > 0) {
        if (this.payload[8] != 0) {
          str = Encoding.Unicode.GetString(this.payload, 9, length * 2);
        } else {
          str = StringCodec.DecodeCompressed(this.payload, 9, (int)length);
        }
      } else {
        str = "";
      }
      Cell3 cell = this.LookupCell((int)row, (int)column);
      cell.SetXfIndex((int)xfIndex);
      cell.SetStringValue(str);
    }

    private void ReadDoubleProperty(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      ushort row = BitConverter.ToUInt16(this.payload, 0);
      byte column = this.payload[2];
      ushort xfIndex = BitConverter.ToUInt16(this.payload, 4);
      // The eight bytes from offset 6 are read directly as a double.
      double value = BitConverter.ToDouble(this.payload, 6);
      Cell3 cell = this.LookupCell((int)row, (int)column);
      cell.SetXfIndex((int)xfIndex);
      cell.SetDouble(value);
    }

    private void ReadNumericProperty(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      ushort row = BitConverter.ToUInt16(this.payload, 0);
      byte column = this.payload[2];
      ushort xfIndex = BitConverter.ToUInt16(this.payload, 4);
      int rk = BitConverter.ToInt32(this.payload, 6);
      double value = 0;
      // With bit 1 clear, the top 30 bits become the high word of a double whose low word is zero.
      // With bit 1 set, they are a signed integer shifted right by two. Bit 0 then divides by 100,
      // so rk = 403 gives 403>>2 = 100, then 1.0.
      if ((rk & 2) == 0) {
        value = BitConverter.Int64BitsToDouble((rk & 4294967292L) << 32);
      } else {
        value = (double)(rk >> 2);
      }
      if ((rk & 1) != 0) {
        value /= 100;
      }
      Cell3 cell = this.LookupCell((int)row, (int)column);
      cell.SetXfIndex((int)xfIndex);
      cell.SetDouble(value);
    }

    private void ReadFloatGroup(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      ushort row = BitConverter.ToUInt16(this.payload, 0);
      this.SelectEntry((int)row);
      ushort firstColumn = BitConverter.ToUInt16(this.payload, 2);
      // Each entry is six bytes: a style index followed by a packed number, decoded the same way
      // as in ReadNumericProperty. A record length of 18 gives two entries, at offsets 4 and 10,
      // for columns firstColumn and firstColumn+1.
      int count = (this.recordLength - 6) / 6;
      for (int i = 0; i < count; i++) {
        ushort xfIndex = BitConverter.ToUInt16(this.payload, 4 + 6 * i);
        int rk = BitConverter.ToInt32(this.payload, 6 + 6 * i);
        double value = 0;
        if ((rk & 2) == 0) {
          value = BitConverter.Int64BitsToDouble((rk & 4294967292L) << 32);
        } else {
          value = (double)(rk >> 2);
        }
        if ((rk & 1) != 0) {
          value /= 100;
        }
        Cell3 cell = this.LookupCell((int)row, firstColumn + i);
        cell.SetXfIndex((int)xfIndex);
        cell.SetDouble(value);
      }
    }

    private void ReadIntProperty(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      ushort row = BitConverter.ToUInt16(this.payload, 0);
      byte column = this.payload[2];
      ushort xfIndex = BitConverter.ToUInt16(this.payload, 4);
      int stringIndex = BitConverter.ToInt32(this.payload, 6);
      Cell3 cell = this.LookupCell((int)row, (int)column);
      cell.SetXfIndex((int)xfIndex);
      // The offset-6 value is an index that the owner resolves into the cell's shared string.
      this.auxiliaryRecords.GetOwner().AssignSharedString(cell, stringIndex);
    }

    private void ReadHistory(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      this.Target.GetHyperlinks().AddRecord(this.payload);
      this.recordId = reader.ReadUInt16(this.headerBuffer);
      // Only a following record with id 2048 is consumed; any other id is rewound.
      if (this.recordId != 2048) {
        reader.SeekRelative(-2);
        return;
      }
      this.ReadPayload(reader);
      // The text runs from offset 10 and leaves out the final two bytes. When no hyperlink exists,
      // the payload is read but discarded.
      if (this.Target.GetHyperlinks().Count != 0) {
        CellData2 item = this.Target.GetHyperlinks()[this.Target.GetHyperlinks().Count - 1];
        item.SetToolTip(Encoding.Unicode.GetString(this.payload, 10, this.payload.Length - 12));
      }
    }

    /// <summary>
    /// With finalPass true, only the parse runs. Otherwise the Normal and Pending states both set
    /// progress to 100, and any other state leaves progress untouched.
    /// </summary>
    private void ApplyState(bool finalPass) {
      this.ParseRecords(this.Target.GetReader());
      if (finalPass) {
        return;
      }
      switch (this.Target.GetState()) {
        case AlignmentKind3.Normal:
          this.Target.SetProgress(100);
          return;
        case AlignmentKind3.Pending:
          this.Target.SetProgress(100);
          break;
      }
    }

    private void ReadStatusFlags(BinaryStreamReader reader) {
      this.ReadPayload(reader);
      // The settings slot is written only when the settings array exists; the lock and completion
      // bits at offset 14 are applied either way.
      if (this.Target.GetSettings() != null) {
        this.Target.GetSettings()[2] = BitConverter.ToUInt16(this.payload, 12);
      }
      if ((this.payload[14] & 1) != 0) {
        this.Target.SetState(AlignmentKind3.Locked);
      }
      this.Target.SetCompleted((this.payload[14] & 2) != 0);
    }

    private void ReadSpanEntries() {
      int index = this.Target.GetRuns().AddNew();
      RichTextRun run = this.Target.GetRuns()[index];
      // The count sits at offset 19 and the ranges start eight bytes later, at 27. Each range
      // takes eight bytes: start row, start column, end row, end column. With a count of 2, the
      // ranges sit at 27 and 35 and the identifier at 43.
      int offset = 19;
      ushort count = BitConverter.ToUInt16(this.payload, offset);
      offset += 8;
      for (int i = 0; i < count; i++) {
        CellRange7 range = new CellRange7();
        range.StartRow = BitConverter.ToUInt16(this.payload, offset);
        range.StartColumn = BitConverter.ToUInt16(this.payload, offset + 2);
        range.EndRow = BitConverter.ToUInt16(this.payload, offset + 4);
        range.EndColumn = BitConverter.ToUInt16(this.payload, offset + 6);
        run.AddRange(range);
        offset += 8;
      }
      run.Identifier = BitConverter.ToInt32(this.payload, offset);
    }

    private void ReadSegmentTable() {
      EntrySource item = new EntrySource(this.Target.GetEntries());
      int offset = 19;
      ushort count = BitConverter.ToUInt16(this.payload, offset);
      offset += 8;
      for (int i = 0; i < count; i++) {
        CellRange7 range = new CellRange7();
        range.StartRow = BitConverter.ToUInt16(this.payload, offset);
        range.StartColumn = BitConverter.ToUInt16(this.payload, offset + 2);
        range.EndRow = BitConverter.ToUInt16(this.payload, offset + 4);
        range.EndColumn = BitConverter.ToUInt16(this.payload, offset + 6);
        item.AddRange(range);
        offset += 8;
      }
      // The flag byte directly after the ranges decides whether a data block follows the name.
      bool hasData = (this.payload[offset] & 1) != 0;
      offset += 4;
      // If fewer than four bytes remain, the method returns before Add, so the entry is dropped.
      if (offset + 4 > this.recordLength) {
        return;
      }
      item.SetKind(BitConverter.ToUInt16(this.payload, offset));
      offset += 4;
      // ReadString advances offset past the name, which places it on the data length.
      item.SetName(this.ReadString(this.payload, ref offset));
      if (hasData) {
        int length = BitConverter.ToInt32(this.payload, offset);
        // The copy keeps the four-byte length prefix, so Data holds length+4 bytes. A negative
        // length, or one that runs past the record, returns before Add.
        if (length < 0 || (long)offset + 4L + length > this.recordLength) {
          return;
        }
        item.Data = new byte[length + 4];
        Array.Copy(this.payload, offset, item.Data, 0, length + 4);
      }
      this.Target.GetEntries().Add(item);
    }
}
