/*
 * Decodes binary sheet records from a shared payload buffer into CellContext objects held by
 * Target.jtp(). ApplyPage updates an existing CellContext, found by the number at offset 14, in
 * one of three ways chosen by the kind at offset 12. ParseRecord appends a new CellContext, reads
 * its ranges and type byte, and for the zero type decodes fixed fields, strings and a loop of
 * CellRecord7 entries with flag-driven trailing sections. ReadLoop calls ParseRecord for each
 * consecutive record whose id is 0x086A. The payload field is shared state: ApplyPage reads it
 * after calling ReadPayload, and ParseRecord assigns it from ReadPayload2.
 */
using System;
using System.Collections;

internal partial class SheetRecordParser
{
    private void ApplyPage(BinaryStreamReader reader)
    {
        // The offsets below read from the payload field, so it must hold this record's bytes once
        // this call returns.
        ReadPayload(reader);
        Int16 kind = BitConverter.ToInt16(payload, 12);
        int cellId = BitConverter.ToInt32(payload, 14);
        // When no context has this number, the record is dropped without an error.
        CellContext cell = Target.jtp().FindByNumber(cellId);
        if (cell == null)
        {
            return;
        }
        // Parsing starts after the 18-byte fixed header; kinds 1 and 2 continue from here.
        int position = 18;
        if (kind == 0)
        {
            // Kind 0 has nine 32-bit fields at offsets 18 to 53, and only three of them are kept
            // as lengths, so token data begins at 54.
            int linkLength = BitConverter.ToInt32(payload, 18);
            BitConverter.ToInt32(payload, 22);
            int rangeLength = BitConverter.ToInt32(payload, 26);
            BitConverter.ToInt32(payload, 30);
            int valueLength = BitConverter.ToInt32(payload, 34);
            BitConverter.ToInt32(payload, 38);
            BitConverter.ToInt32(payload, 42);
            BitConverter.ToInt32(payload, 46);
            BitConverter.ToInt32(payload, 50);
            position = 54;
            // ParseTokenSequence returns the next offset, so the sections are consumed in the
            // order header, data, totals; a zero length skips its section and leaves position
            // unchanged.
            if (linkLength != 0x00)
            {
                position = this.ParseTokenSequence(position, cell.HeaderRowFormat(), linkLength);
            }
            if (rangeLength != 0x00)
            {
                position = this.ParseTokenSequence(position, cell.DataFormat(), rangeLength);
            }
            if (valueLength != 0x00)
            {
                position = this.ParseTokenSequence(position, cell.TotalsRowFormat(), valueLength);
            }
        }
        else if (kind == 1)
        {
            // The low four bits map to the four show flags, so options 0x05 turns on only the
            // first column and row stripes; the two bytes at 18-19 are then skipped, so the style
            // name starts at 20.
            byte options = payload[18];
            cell.SetShowFirstColumn((options & 0x01) != 0);
            cell.SetShowLastColumn((options & 0x02) != 0);
            cell.SetShowRowStripes((options & 0x04) != 0);
            cell.SetShowColumnStripes((options & 0x08) != 0);
            position += 2;
            cell.SetStyleName(ReadString(payload, ref position));
        }
        else if (kind == 2)
        {
            // ReadString advances position, so the comment is read right after the display name.
            cell.SetDisplayName(ReadString(payload, ref position));
            cell.SetComment(ReadString(payload, ref position));
        }
    }

    private void ParseRecord(BinaryStreamReader reader)
    {
        payload = this.ReadPayload2(reader);
        CellContext cell = new CellContext(Target.jtp());
        // The context is appended before the layout check, so records that are not decoded still
        // take a slot and keep their bytes in RawData.
        Target.jtp().Append(cell);
        if (payload[12] != 5)
        {
            cell.RawData = payload;
            return;
        }

        // A 16-bit count at 19 is followed by range entries from 27, each of eight bytes; two
        // ranges fill 27 to 42 and leave offset at 43.
        int rangeCount = BitConverter.ToUInt16(payload, 19);
        BitConverter.ToInt32(payload, 21);
        int offset = 27;
        ArrayList ranges = new ArrayList();
        int rangeIndex = 0;
        while (rangeIndex < rangeCount)
        {
            CellRange7 range = new CellRange7();
            range.StartRow = BitConverter.ToUInt16(payload, offset);
            range.StartColumn = BitConverter.ToUInt16(payload, offset + 2);
            range.EndRow = BitConverter.ToUInt16(payload, offset + 4);
            range.EndColumn = BitConverter.ToUInt16(payload, offset + 6);
            offset += 8;
            ranges.Add(range);
            rangeIndex++;
        }

        // Only the first range sets the bounds, so at least one range must be present for this
        // index to exist.
        CellRange7 firstRange = (CellRange7)ranges[0];
        cell.SetFirstRow(firstRange.StartRow);
        cell.SetLastRow(firstRange.StartColumn);
        cell.SetFirstColumn(firstRange.EndRow);
        cell.SetLastColumn(firstRange.EndColumn);

        // The byte after the range list selects the type; any value other than 2 or 3 becomes
        // Worksheet.
        byte dataKind = payload[offset];
        if (dataKind == 0x02)
        {
            cell.SetTableType(DataKind.Xml);
        }
        else if (dataKind == 0x03)
        {
            cell.SetTableType(DataKind.QueryTable);
        }
        else
        {
            cell.SetTableType(DataKind.Worksheet);
        }

        // Only a type whose value is zero is decoded further; any other keeps the raw payload.
        if (cell.TableType() != 0)
        {
            cell.RawData = payload;
            return;
        }

        // Fields sit at fixed distances from the type byte, and the bytes between them are not
        // read.
        cell.SetId(BitConverter.ToInt32(payload, offset + 4));
        cell.SetFlags(BitConverter.ToUInt32(payload, offset + 28));
        // Bit 1 of the flags sets autofilter bounds from the first row and the first and last
        // columns.
        if ((cell.Flags() & 2u) != 0)
        {
            cell.AutoFilter().SetBounds(cell.FirstRow(), cell.FirstColumn(), cell.LastColumn());
        }
        cell.SetCachePosition(BitConverter.ToInt32(payload, offset + 32));
        cell.SetCacheSize(BitConverter.ToInt32(payload, offset + 36));
        cell.SetCacheLength(BitConverter.ToInt32(payload, offset + 40));
        cell.SetEditMode(BitConverter.ToInt32(payload, offset + 44));
        cell.SetHashParam(new byte[16]);
        // The 16 bytes at offset+48 end the 64-byte fixed block, so the name starts at offset+64.
        Array.Copy(payload, offset + 48, cell.HashParam(), 0, 16);
        offset += 64;
        cell.SetName(ReadString(payload, ref offset));
        int recordCount = BitConverter.ToUInt16(payload, offset);
        offset += 2;
        // The optional strings are read in this order only when present; each one read moves the
        // start of the first record.
        if (cell.HasSharePointName())
        {
            cell.SetSharePointName(ReadString(payload, ref offset));
        }
        if (cell.HasEntryId())
        {
            cell.SetEntryId(ReadString(payload, ref offset));
        }

        int recordIndex = 0;
        while (recordIndex < recordCount)
        {
            // Each record joins Columns before its fields are filled, and its index is its
            // position in the loop.
            CellRecord7 record = new CellRecord7(cell.Columns());
            cell.Columns().Add(record);
            record.SetIndex(recordIndex);
            record.ordinal = BitConverter.ToInt32(payload, offset);
            record.rowCount = BitConverter.ToInt32(payload, offset + 4);
            record.bufferLength = BitConverter.ToInt32(payload, offset + 8);
            record.ReplaceKind((CellKind4)payload[offset + 12]);
            // The 36-byte header holds ordinal, rowCount and bufferLength at 0 to 8, the kind byte
            // at 12, and the secondary length, flags and primary length at 16, 24 and 28.
            int secondaryLength = BitConverter.ToInt32(payload, offset + 16);
            BitConverter.ToInt32(payload, offset + 20);
            UInt32 recordFlags = BitConverter.ToUInt32(payload, offset + 24);
            record.stamp = recordFlags;
            int primaryLength = BitConverter.ToInt32(payload, offset + 28);
            BitConverter.ToInt32(payload, offset + 32);
            offset += 36;
            record.SetText(ReadString(payload, ref offset));
            if (!cell.IsSingleCell())
            {
                record.SetCaption(ReadString(payload, ref offset));
            }
            // The secondary token block comes before the primary one.
            if (secondaryLength > 0)
            {
                offset = this.ParseTokenSequence(offset, record.GetSecondaryRecord(), secondaryLength);
            }
            if (primaryLength > 0)
            {
                offset = this.ParseTokenSequence(offset, record.GetPrimaryRecord(), primaryLength);
            }

            // Flagged sections follow in bit order; bit 0x01 skips a 32-bit length, two more bytes
            // and the data, so a length of 10 advances 16.
            if ((recordFlags & 0x00000001) != 0)
            {
                Int32 skipLength = BitConverter.ToInt32(payload, offset);
                offset += 6 + skipLength;
            }

            if ((recordFlags & 0x00000004) != 0)
            {
                UInt16 skipLength = BitConverter.ToUInt16(payload, offset);
                offset += 2 + skipLength;
            }

            // Bits 0x08 and 0x80 keep their data with its 2-byte length prefix, so a length of 5
            // copies 7 bytes.
            if ((recordFlags & 0x00000008) != 0)
            {
                UInt16 dataLength = BitConverter.ToUInt16(payload, offset);
                record.payload = new byte[dataLength + 2];
                Array.Copy(payload, offset, record.payload, 0x00, dataLength + 2);
                offset += dataLength + 2;
            }

            if ((recordFlags & 0x00000080) != 0)
            {
                UInt16 dataLength = BitConverter.ToUInt16(payload, offset);
                record.buffer = new byte[dataLength + 2];
                Array.Copy(payload, offset, record.buffer, 0x00, dataLength + 2);
                offset += dataLength + 2;
            }

            if ((recordFlags & 0x00000400) != 0)
            {
                record.SetTitle(ReadString(payload, ref offset));
            }

            if (payload[12] == 1)
            {
                BitConverter.ToInt32(payload, offset);
                offset += 4;
                BitConverter.ToInt32(payload, offset);
                offset += 4;
                BitConverter.ToUInt32(payload, offset);
                offset += 4;
                // Three 32-bit fields are passed over, and the fourth supplies the extra flags.
                UInt32 extraFlags = BitConverter.ToUInt32(payload, offset);
                offset += 4;
                if ((extraFlags & 0x00000010) != 0)
                {
                    switch (record.rowCount)
                    {
                        case 1:
                        case 8:
                        case 11:
                            UInt16 textLength = BitConverter.ToUInt16(payload, offset);
                            offset += 2;
                            // After the 2-byte length, the byte two past the new offset chooses
                            // the width: with textLength 4, a zero byte advances 7 and any other
                            // value advances 11.
                            offset += payload[offset + 2] == 0 ? textLength + 3 : textLength * 2 + 3;
                            break;
                        case 2:
                        case 4:
                        case 6:
                            offset += 8;
                            break;
                        case 3:
                            offset += 4;
                            break;
                    }
                }
                if ((extraFlags & 0x00000040) != 0)
                {
                    UInt16 skipLength = BitConverter.ToUInt16(payload, offset);
                    offset += 2 + skipLength;
                }
                // Four trailing bytes end each record in this layout.
                offset += 4;
            }
            recordIndex++;
        }
    }

    private void ReadLoop(BinaryStreamReader reader)
    {
        while (true)
        {
            // A 16-bit id is read on each pass; any id other than 0x086A is rewound two bytes, so
            // the caller reads it again, and that is the loop's only exit.
            recordId = reader.ReadUInt16(headerBuffer);
            if (recordId != 0x086A)
            {
                reader.SeekRelative(-2);
                return;
            }
            ParseRecord(reader);
        }
    }
}
