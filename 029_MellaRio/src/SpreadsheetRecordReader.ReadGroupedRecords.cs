/*
 * Decodes binary spreadsheet records from a shared reader into workbook objects. ParseSheetRecords
 * walks a nested block of records. It tracks depth with paired begin and end ids and passes
 * chained and value records to helpers. When depth returns to zero, it writes the collected items
 * into the workbook's node state. The small readers each call a payload read first and then decode
 * fields at fixed byte offsets of the shared recordData buffer. ReadGroupedRecords turns frame
 * lists into position-indexed value lists and attaches them as formulas to what each entry holds.
 * ReadRecordList and ReadRecordSequence consume runs of related ids and step the reader back two
 * bytes, so the caller reads the stopping id again.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetRecordReader
{
    /// <summary>
    /// groups is indexed in parallel with this.entries. For cell entries, target picks the main
    /// (1), lower-bound (2) or upper-bound (3) formula; any other target leaves the cell untouched.
    /// </summary>
    private void ReadGroupedRecords(ArrayList[] groups, byte target)
    {
        for (int index = 0; index < groups.Length; index++)
        {
            // A null or empty group is skipped, so its entry keeps whatever formulas it already
            // had.
            if ((groups[index] == null) || (groups[index].Count == 0))
            {
                continue;
            }
            BufferState state = (BufferState) this.entries[index];
            // A fresh formula is built for every group but is only attached when the destination
            // has none; otherwise the existing formula is reloaded with the same values.
            FormulaBase formula = WriterFactory.Create(this.Styles, this.context);
            ValueKind4 kind = ValueKind4.Number;
            int lastId = 0;
            // The padding loop below only pads forward from lastId, so frames need to be ordered
            // by ascending Id for positions to come out right.
            groups[index].Sort(new ItemComparer());
            ArrayList values = new ArrayList();
            for (int i = 0; i < groups[index].Count; i++)
            {
                FrameInfo frame = (FrameInfo) groups[index][i];
                // One frame that is neither compressed nor ready switches the whole group to text,
                // which changes the padding from 0d to a string.
                if (!frame.IsCompressed && !frame.IsReady)
                {
                    kind = ValueKind4.Text;
                    break;
                }
            }
            for (int i = 0; i < groups[index].Count; i++)
            {
                FrameInfo frame = (FrameInfo) groups[index][i];
                // Pads gaps so that each payload lands at position Id - 1. Ids 1 and 4 give
                // payload1, pad, pad, payload4. A first frame with Id 3 gets two leading pads, and
                // two frames sharing an Id add no padding between them.
                while (lastId < frame.Id - 1)
                {
                    if (kind != ValueKind4.Text)
                    {
                        values.Add(0d);
                    }
                    else
                    {
                        values.Add(RecordTableEnumerator.GetString("", 17));
                    }
                    lastId++;
                }
                values.Add(frame.Payload);
                lastId = frame.Id;
            }
            formula.Load(values);
            formula.Load(kind);
            // Flags decides how Payload is cast: 0 means a CellEntry and 2 means
            // CellFormulaSettings; any other flag value attaches nothing.
            if (state.Flags == 0)
            {
                CellEntry cell = (CellEntry) state.Payload;
                switch (target)
                {
                    case 1:
                        if (cell.Formula() != null)
                        {
                            cell.Formula().Load(values);
                        }
                        else
                        {
                            cell.SetFormula(formula);
                        }
                        break;

                    case 2:
                        if (cell.LowerBoundFormula() != null)
                        {
                            cell.LowerBoundFormula().Load(values);
                        }
                        else
                        {
                            cell.SetLowerBoundFormula(formula);
                        }
                        break;

                    case 3:
                        if (cell.UpperBoundFormula() != null)
                        {
                            cell.UpperBoundFormula().Load(values);
                        }
                        else
                        {
                            cell.SetUpperBoundFormula(formula);
                        }
                        break;
                }
            }
            else if (state.Flags == 2)
            {
                CellFormulaSettings settings = (CellFormulaSettings) state.Payload;
                // IsComplete chooses between the plain Formula and the ArrayFormula slot.
                if (state.IsComplete)
                {
                    if (settings.Formula != null)
                    {
                        settings.Formula.Load(values);
                    }
                    else
                    {
                        settings.Formula = formula;
                    }
                }
                else if (settings.ArrayFormula != null)
                {
                    settings.ArrayFormula.Load(values);
                }
                else
                {
                    settings.ArrayFormula = formula;
                }
            }
        }
    }

    /// <summary>
    /// Reads the row at offset 0, the column at 2 and an 8-byte double at 6; bytes 4 and 5 are not
    /// read here.
    /// </summary>
    private double ReadNumberRecord(out ushort row, out ushort column)
    {
        this.ReadPayload();
        row = BitConverter.ToUInt16(this.recordData, 0);
        column = BitConverter.ToUInt16(this.recordData, 2);
        return BitConverter.ToDouble(this.recordData, 6);
    }

    /// <summary>
    /// Row and column come from offsets 0 and 2; the code byte at offset 6 selects the returned
    /// text, and codes not listed go to the default case.
    /// </summary>
    private string ReadFormulaResultText(out ushort row, out ushort column)
    {
        this.ReadPayload();
        row = BitConverter.ToUInt16(this.recordData, 0);
        column = BitConverter.ToUInt16(this.recordData, 2);
        byte code = this.recordData[6];
        switch (code)
        {
            case 0:
                return RecordTableEnumerator.GetString("", 1);

            case 7:
                return RecordTableEnumerator.GetString("", 1);

            case 15:
                return RecordTableEnumerator.GetString("", 1);

            case 23:
                return RecordTableEnumerator.GetString("", 1);

            case 29:
                return RecordTableEnumerator.GetString("", 1);

            case 36:
                return RecordTableEnumerator.GetString("", 1);

            case 42:
                return RecordTableEnumerator.GetString("", 1);

            default:
                return RecordTableEnumerator.GetString("", 1);
        }
    }

    private string ReadStringRecord(out ushort row, out ushort column)
    {
        this.ReadPayload();
        row = BitConverter.ToUInt16(this.recordData, 0);
        column = BitConverter.ToUInt16(this.recordData, 2);
        // The length counts characters, not bytes.
        int length = BitConverter.ToUInt16(this.recordData, 6);
        if (length == 0)
        {
            return "";
        }
        // A nonzero byte at offset 8 means two bytes per character, read from offset 9. For
        // example, length 3 reads 6 bytes; otherwise it reads 3 single-byte characters.
        if (this.recordData[8] != 0)
        {
            return Encoding.Unicode.GetString(this.recordData, 9, 2 * length);
        }
        return Encoding.ASCII.GetString(this.recordData, 9, length);
    }

    /// <summary>
    /// Reads the flag bits from the current payload first, then loops over record ids until a
    /// closing id brings depth back to zero. Ids 10 or 574 abort with an IOException, and unhandled
    /// ids are skipped by their length.
    /// </summary>
    private void ParseSheetRecords()
    {
        this.Workbook.StoreCurrentRowsCols = true;
        this.ReadFlagBits();
        int depth = 0;
        NodeState state = this.Workbook.GetNodeState();
        StyledCell2 cell = new StyledCell2(this.Styles, this.Workbook);
        while (true)
        {
            this.recordId = this.reader.ReadUInt16(this.buffer);
            ushort id = this.recordId;
            // Ids above 574 that match none of the handled cases fall through to the
            // length-and-skip step at the bottom.
            if (id > 574)
            {
                if (id == 4133)
                {
                    this.ReadRecordValue(cell, false);
                    continue;
                }
                switch (id)
                {
                    case 4146:
                        this.ReadRecordChain(cell);
                        continue;

                    case 4147:
                        // 4147 opens a nested block and 4148 closes one. The sequence 4147, 4147,
                        // 4148, 4148 returns at the second 4148. A 4148 with no open block makes
                        // depth -1, which is nonzero, so parsing continues.
                        depth++;
                        this.WriteEndOfBlock();
                        continue;

                    case 4148:
                        this.WriteTerminator();
                        depth--;
                        if (depth != 0)
                        {
                            continue;
                        }
                        cell.WriteItems(state);
                        return;
                }
            }
            else if ((id == 10) || (id == 574))
            {
                throw new IOException(RecordTableEnumerator.GetString("", 18));
            }
            this.recordLength = this.reader.ReadUInt16(this.buffer);
            this.reader.SkipBytes(this.recordLength);
        }
    }

    /// <summary>
    /// Bits 0 to 3 of the first payload byte map, in order, to enabled, selectable, checkable and
    /// editable.
    /// </summary>
    private void ReadFlagBits()
    {
        this.ReadPayload();
        this.Workbook.GetNodeState().SetEnabled((this.recordData[0] & 1) != 0);
        this.Workbook.GetNodeState().SetSelectable((this.recordData[0] & 2) != 0);
        this.Workbook.GetNodeState().SetCheckable((this.recordData[0] & 4) != 0);
        this.Workbook.GetNodeState().SetEditable((this.recordData[0] & 8) != 0);
    }

    private void ReadRecordList()
    {
        // Stores the current record and every directly following 2129, 2132 or 2133 record in a
        // new list that becomes Workbook.PendingItems.
        this.ReadPayloadAt(this.recordId);
        ArrayList list = new ArrayList();
        this.Workbook.PendingItems = list;
        list.Add(this.recordData);
        while (true)
        {
            this.recordId = this.reader.ReadUInt16(this.buffer);
            ushort id = this.recordId;
            if ((id != 2129) && (id != 2132) && (id != 2133))
            {
                break;
            }
            this.ReadPayloadAt(this.recordId);
            list.Add(this.recordData);
        }
        // Rewinds over the id that ended the run, so the caller reads it again.
        this.reader.SkipBytes(-2);
    }

    private void ReadRecordSequence()
    {
        // Steps back over the id the caller already read, so the loop reads it again.
        this.reader.SkipBytes(-2);
        int length = 0;
        while (true)
        {
            this.recordId = this.reader.ReadUInt16(this.buffer);
            ushort id = this.recordId;
            switch (id)
            {
                case 2129:
                    // After the length, four bytes are skipped and an inner id is read, six bytes
                    // in all, hence length - 6 for the rest. For example, length 20 leaves 14
                    // bytes to skip.
                    length = this.reader.ReadUInt16(this.buffer);
                    this.reader.SkipBytes(4);
                    this.recordId = this.reader.ReadUInt16(this.buffer);
                    ushort innerId = this.recordId;
                    if ((innerId == 10) || (innerId == 574))
                    {
                        throw new IOException(RecordTableEnumerator.GetString("", 2));
                    }
                    if (innerId != 4192)
                    {
                        this.reader.SkipBytes(length - 6);
                    }
                    else
                    {
                        // An inner id of 4192 is decoded as a range and added to pendingCells
                        // rather than skipped.
                        this.ReadRangeRecord(this.pendingCells);
                    }
                    break;

                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    this.recordLength = this.reader.ReadUInt16(this.buffer);
                    this.reader.SkipBytes(this.recordLength);
                    break;

                default:
                    // The first id outside the sequence is rewound and ends the read.
                    this.reader.SkipBytes(-2);
                    return;
            }
        }
    }

    /// <summary>
    /// Fills the cursor from five 16-bit fields at offsets 0, 2, 4, 6 and 8 and appends it to the
    /// given list.
    /// </summary>
    private void ReadRangeRecord(ArrayList ranges)
    {
        this.ReadPayload();
        LayoutCursor cursor = new LayoutCursor(this.Workbook, 0, false);
        cursor.OffsetX = BitConverter.ToUInt16(this.recordData, 0);
        cursor.OffsetY = BitConverter.ToUInt16(this.recordData, 2);
        cursor.Extent = BitConverter.ToUInt16(this.recordData, 4);
        cursor.Step = BitConverter.ToUInt16(this.recordData, 6);
        cursor.FontIndex = BitConverter.ToUInt16(this.recordData, 8);
        ranges.Add(cursor);
    }

    private int ReadIndexValue()
    {
        this.ReadPayload();
        int num = BitConverter.ToUInt16(this.recordData, 0);
        // 65535 is treated as "none" and mapped to 0, so callers cannot tell it apart from a real
        // index of 0.
        if (num == 65535)
        {
            num = 0;
        }
        return num;
    }
}
