/*
 * Reads one sheet's part of a binary record stream. Each record starts with a two-byte id, and
 * unknown records are skipped by their two-byte length. ReadSheetRecords sends known ids to
 * readers, tracks how deeply sections are nested, and stops when that depth returns to zero. The
 * small readers decode fields at fixed offsets in recordData, which ReadNextRecord fills; cell
 * records keep the row at offset 0 and the column at 2. EmitSheetRecords turns each entry's item
 * list into a gap-free list of values and attaches it to a cell or a source. ReadRecordHeaders and
 * StartRecordBlock scan runs of ids 2129 to 2133 and step back two bytes so the caller rereads the
 * first id outside the run.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BiffSheetReader
{
    /// <summary>
    /// The list at each index belongs to cellEntries at that same index. For a SheetCell, target
    /// picks the slot: 1 is the formula object, 2 the display formula object, 3 the array formula
    /// object. Any other target builds the values but attaches nothing. For a CellSource, target is
    /// ignored.
    /// </summary>
    private void EmitSheetRecords(System.Collections.ArrayList[] itemLists, byte target)
    {
        for (int index = 0; index < itemLists.Length; index++)
        {
            System.Collections.ArrayList items = itemLists[index];
            if (items == null || items.Count == 0)
            {
                continue;
            }
            CellEntry entry = (CellEntry)cellEntries[index];
            IRecordProperties properties = CellFactory.amnr(formatContext, parseOptions);
            // The whole list becomes Text if even one item is both disabled and not visible;
            // otherwise it stays Number.
            ValueKind4 kind = ValueKind4.Number;
            int lastCode = 0;
            // The gap filling below relies on items arriving in ascending code order, so the sort
            // must come first.
            items.Sort(new RecordComparer2());
            System.Collections.ArrayList values = new System.Collections.ArrayList();
            for (int i = 0; i < items.Count; i++)
            {
                ListItem2 item = (ListItem2)items[i];
                if (!item.isEnabled && !item.isVisible)
                {
                    kind = ValueKind4.Text;
                    break;
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                ListItem2 item = (ListItem2)items[i];
                // Position i in values holds code i+1. For codes 1 and 4: code 1 is added, then
                // two fillers stand in for codes 2 and 3, then code 4 is added. Duplicate codes
                // are simply appended one after another.
                while (lastCode < item.code - 1)
                {
                    if (kind != ValueKind4.Text)
                    {
                        values.Add(0d);
                    }
                    else
                    {
                        // Text lists are padded with this two-character string; number lists are
                        // padded with zero.
                        values.Add("\0\0");
                    }
                    lastCode++;
                }
                values.Add(item.payload);
                lastCode = item.code;
            }
            // The new properties object is used only when the slot is empty. When an object
            // already exists, only its values are replaced and its value type is left unchanged.
            properties.SetValues(values);
            properties.SetValueType(kind);
            // Only aohq values 0 and 2 are handled; entries with any other value are skipped.
            if (entry.aohq == 0)
            {
                SheetCell cell = (SheetCell)entry.aohp;
                switch (target)
                {
                    case 1:
                        if (cell.FormulaObject() != null)
                        {
                            cell.FormulaObject().SetValues(values);
                        }
                        else
                        {
                            cell.SetFormulaObject(properties);
                        }
                        break;
                    case 2:
                        if (cell.DisplayFormulaObject() != null)
                        {
                            cell.DisplayFormulaObject().SetValues(values);
                        }
                        else
                        {
                            cell.SetDisplayFormulaObject(properties);
                        }
                        break;
                    case 3:
                        if (cell.ArrayFormulaObject() != null)
                        {
                            cell.ArrayFormulaObject().SetValues(values);
                        }
                        else
                        {
                            cell.SetArrayFormulaObject(properties);
                        }
                        break;
                }
            }
            else if (entry.aohq == 2)
            {
                CellSource source = (CellSource)entry.aohp;
                // aohr selects which of the two slots on the source receives the values.
                if (!entry.aohr)
                {
                    if (source.aokl() != null)
                    {
                        source.aokl().__n5feceb66ffc86f38d952786c(values);
                    }
                    else
                    {
                        source.aoke(properties);
                    }
                }
                else
                {
                    if (source.aokj() != null)
                    {
                        source.aokj().__n5feceb66ffc86f38d952786c(values);
                    }
                    else
                    {
                        source.aokb(properties);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Bytes 4 and 5 are not read; the eight-byte double starts at offset 6.
    /// </summary>
    private double ReadNumberRecord(out ushort row, out ushort column)
    {
        ReadNextRecord();
        row = System.BitConverter.ToUInt16(recordData, 0);
        column = System.BitConverter.ToUInt16(recordData, 2);
        return System.BitConverter.ToDouble(recordData, 6);
    }
    private string ReadTextValue(out ushort row, out ushort column)
    {
        ReadNextRecord();
        row = System.BitConverter.ToUInt16(recordData, 0);
        column = System.BitConverter.ToUInt16(recordData, 2);
        // Maps the one-byte error code at offset 6 to its display text. Codes not listed fall back
        // to "#N/A", the same text as code 42.
        byte errorCode = recordData[6];
        switch (errorCode)
        {
            case 0:
                return "#NULL!";
            case 7:
                return "#DIV/0!";
            case 15:
                return "#VALUE!";
            case 23:
                return "#REF!";
            case 29:
                return "#NAME?";
            case 36:
                return "#NUM!";
            case 42:
                return "#N/A";
            default:
                return "#N/A";
        }
    }
    private string ReadStringRecord(out ushort row, out ushort column)
    {
        int length;
        ReadNextRecord();
        row = System.BitConverter.ToUInt16(recordData, 0);
        column = System.BitConverter.ToUInt16(recordData, 2);
        // The length counts characters, not bytes. The byte at offset 8 picks the width: 0 means
        // one byte per character read as ASCII, any other value means UTF-16. For example, length
        // 3 with a nonzero flag reads 6 bytes starting at offset 9.
        length = System.BitConverter.ToUInt16(recordData, 6);
        if (length == 0)
        {
            return "";
        }
        if (recordData[8] == 0)
        {
            return System.Text.Encoding.ASCII.GetString(recordData, 9, length);
        }
        return System.Text.Encoding.Unicode.GetString(recordData, 9, 2 * length);
    }
    private void ReadSheetRecords()
    {
        ushort id;
        int depth;
        Cursor2 cursor;
        CellBuilder builder;
        // The cursor is taken before the loop and handed to the builder only when the outermost
        // section closes.
        workbookContext.pqy(true);
        ApplySheetFlags();
        depth = 0;
        cursor = workbookContext.psf();
        builder = new CellBuilder(formatContext, workbookContext);
        while (true)
        {
            recordId = recordStream.ReadUInt16(adxe);
            id = recordId;
            // Ids 10 and 574 inside a sheet abort the read with an IOException.
            if (id == 10 || id == 574)
            {
                throw new System.IO.IOException(RecordTableEnumerator.b("", 15));
            }
            switch (id)
            {
                case 4133:
                    ReadBlock(builder, false);
                    break;
                case 4146:
                    ReadTextCell((LayerState)builder);
                    break;
                case 4147:
                    depth++;
                    EndSectionC();
                    break;
                // The method returns only when this id brings depth back to exactly zero.
                case 4148:
                    EndSectionD();
                    depth--;
                    if (depth == 0)
                    {
                        if (builder != null)
                        {
                            builder.abin(cursor);
                        }
                        return;
                    }
                    break;
                default:
                    // Unknown records are skipped: the length is read, then that many payload
                    // bytes are passed over.
                    recordLength = recordStream.ReadUInt16(adxe);
                    recordStream.SeekRelative(recordLength);
                    break;
            }
        }
    }
    private void ApplySheetFlags()
    {
        ReadNextRecord();
        // Bits 0 to 3 of the first byte set the locked, hidden, printable and protected flags, in
        // that order.
        workbookContext.psf().SetLocked((recordData[0] & 1) != 0);
        workbookContext.psf().SetHidden((recordData[0] & 2) != 0);
        workbookContext.psf().SetPrintable((recordData[0] & 4) != 0);
        workbookContext.psf().SetProtected((recordData[0] & 8) != 0);
    }
    private void StartRecordBlock()
    {
        System.Collections.ArrayList block;
        // The current record starts the block. The list is published as pendingItems before it is
        // filled, so later records appear in it as they are added.
        ReadRecordAt((int)recordId);
        block = new System.Collections.ArrayList();
        workbookContext.pendingItems = block;
        block.Add(recordData);
        while (true)
        {
            recordId = recordStream.ReadUInt16(adxe);
            switch (recordId)
            {
                case 2129:
                case 2132:
                case 2133:
                    ReadRecordAt((int)recordId);
                    block.Add(recordData);
                    break;
                default:
                    // Steps back over the id just read so the caller sees it again.
                    recordStream.SeekRelative(-2);
                    return;
            }
        }
    }
    private void ReadRecordHeaders()
    {
        ushort innerId;
        int blockLength;
        // Steps back first so the id the caller has already read is read again here.
        recordStream.SeekRelative(-2);
        blockLength = 0;
        while (true)
        {
            recordId = recordStream.ReadUInt16(adxe);
            switch (recordId)
            {
                case 2129:
                    blockLength = recordStream.ReadUInt16(adxe);
                    // The length, the four skipped bytes and the inner id use 6 bytes of the
                    // block, so skipping blockLength - 6 reaches the next record.
                    recordStream.SeekRelative(4);
                    recordId = recordStream.ReadUInt16(adxe);
                    innerId = recordId;
                    if (innerId == 10 || innerId == 574)
                    {
                        throw new System.IO.IOException(RecordTableEnumerator.b("", 1));
                    }
                    if (innerId != 4192)
                    {
                        recordStream.SeekRelative(blockLength - 6);
                    }
                    else
                    {
                        // For inner id 4192, AppendFormatRecord reads the rest of the block
                        // through ReadNextRecord instead of skipping it.
                        AppendFormatRecord(pendingRecords);
                    }
                    break;
                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    recordLength = recordStream.ReadUInt16(adxe);
                    recordStream.SeekRelative((int)recordLength);
                    break;
                default:
                    recordStream.SeekRelative(-2);
                    return;
            }
        }
    }
    private void AppendFormatRecord(System.Collections.ArrayList target)
    {
        ReadNextRecord();
        ColumnBounds bounds = new ColumnBounds(workbookContext, 0, false);
        // Five unsigned 16-bit fields are read at offsets 0, 2, 4, 6 and 8.
        bounds.abng = System.BitConverter.ToUInt16(recordData, 0);
        bounds.right = System.BitConverter.ToUInt16(recordData, 2);
        bounds.abnk = System.BitConverter.ToUInt16(recordData, 4);
        bounds.level = System.BitConverter.ToUInt16(recordData, 6);
        bounds.sheetIndex = System.BitConverter.ToUInt16(recordData, 8);
        target.Add(bounds);
    }
    private int ReadRecordIndex()
    {
        int index;
        ReadNextRecord();
        index = System.BitConverter.ToUInt16(recordData, 0);
        // 65535 is treated as "no index" and becomes 0, so the two cannot be told apart by
        // callers.
        if (index == 65535)
        {
            index = 0;
        }
        return index;
    }
}
