/*
 * Reads formatting and linked-cell records from a binary record stream and applies them to sheet
 * cells, builders and format entries. ReadRecordStream loops over 16-bit record ids and hands each
 * known id to a parser. It skips unknown ids by reading their length and seeking past the payload,
 * and it stops when the nesting opened by 4147 and closed by 4148 returns to zero. The parsers
 * share the reader's recordId, the recordData buffer they read after calling ReadNextRecord, and
 * the cellEntries list, whose positions are the indexes later records use. Entries that point at a
 * parent not yet read keep their raw bytes so that ResolveEntries can apply them afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BiffSheetReader
{
	#region Methods

	#region SpecificMethods

        /// <summary>
        /// Reads one record and maps fixed byte offsets of its payload onto the builder. Byte 24 is
        /// stored as a 16-bit value and also tested bit by bit: 0x80 selects automatic mode, 1
        /// selects an empty color and 2 sets abic.
        /// </summary>
        private void ParseColumnInfo(CellBuilder builder)
        {
            ReadNextRecord();
            Insets insets = builder.abio();
            // Four 32-bit values at offsets 8, 12, 16 and 20 fill the insets object the builder
            // returns.
            insets.arol = BitConverter.ToInt32(recordData, 8);
            insets.arom = BitConverter.ToInt32(recordData, 12);
            insets.aron = BitConverter.ToInt32(recordData, 16);
            insets.aroo = BitConverter.ToInt32(recordData, 20);
            builder.abif = BitConverter.ToUInt16(recordData, 24);
            bool autoMode = (recordData[24] & 0x80) != 0;
            if (autoMode)
            {
                builder.plv(AnchorTarget.Automatic);
            }
            else
            {
                // Only values 1 and 2 of byte 2 set a target, and any other value leaves the
                // builder unchanged.
                switch (recordData[2])
                {
                    case 1: builder.plv(AnchorTarget.Transparent);
                        break;
                    case 2: builder.plv(AnchorTarget.Opaque);
                        break;
                }
            }
            // 255 and 254 are special codes, values up to 90 pass through unchanged and larger
            // values become 90 minus the value, so 135 gives -45.
            ushort rotation = BitConverter.ToUInt16(recordData, 30);
            if (rotation == 255)
            {
                builder.abhf(255);
            }
            else if (rotation == 254)
            {
                builder.abie = true;
            }
            else if (rotation <= 90)
            {
                builder.abhf(rotation);
            }
            else
            {
                builder.abhf(90 - rotation);
            }
            // Byte 0 picks the horizontal alignment; 5, 6 and unlisted values set nothing.
            switch (recordData[0])
            {
                case 1: builder.abhb(Alignment7.Left);
                    break;
                case 2: builder.abhb(Alignment7.Center);
                    break;
                case 3: builder.abhb(Alignment7.Right);
                    break;
                case 4: builder.abhb(Alignment7.Justify);
                    break;
                case 7: builder.abhb(Alignment7.Distributed);
                    break;
            }
            // Byte 1 picks the vertical alignment using the same code table as byte 0.
            switch (recordData[1])
            {
                case 1: builder.abhd(Alignment7.Top);
                    break;
                case 2: builder.abhd(Alignment7.Center);
                    break;
                case 3: builder.abhd(Alignment7.Bottom);
                    break;
                case 4: builder.abhd(Alignment7.Justify);
                    break;
                case 7: builder.abhd(Alignment7.Distributed);
                    break;
            }
            // Bit 0x40 of byte 29 is checked first, so it wins if both bits are set; with neither
            // bit set no direction is applied.
            if ((recordData[29] & 0x40) != 0)
            {
                builder.abhb(BorderStyle6.LeftToRight);
            }
            else if ((recordData[29] & 0x80) != 0)
            {
                builder.abhb(BorderStyle6.RightToLeft);
            }
            // Only the low four bits of byte 28 count, so 0x1A gives 10, which sets abih and
            // selects Moved.
            switch (recordData[28] & 0xF)
            {
                case 1: builder.abin(CellFieldKind.OutsideEnd);
                    break;
                case 2: builder.abin(CellFieldKind.InsideEnd);
                    break;
                case 3: builder.abin(CellFieldKind.Center);
                    break;
                case 4: builder.abin(CellFieldKind.InsideBase);
                    break;
                case 5: builder.abin(CellFieldKind.Above);
                    break;
                case 6: builder.abin(CellFieldKind.Below);
                    break;
                case 7: builder.abin(CellFieldKind.Left);
                    break;
                case 8: builder.abin(CellFieldKind.Right);
                    break;
                case 9: builder.abin(CellFieldKind.BestFit);
                    break;
                case 10: builder.abih = true;
                    builder.abin(CellFieldKind.Moved);
                    break;
            }
            // With bit 1 set, the palette color at offset 26 is not read at all.
            if ((recordData[24] & 1) != 0)
            {
                builder.abin(Color.Empty);
            }
            else
            {
                builder.abin(this.ReadPaletteColor(recordData, 26));
            }
            builder.abic = (recordData[24] & 2) != 0;
        }
        private void ReadRecordStream(SheetCell cell)
        {
            // The column count is read before the loop, so it consumes the records that come ahead
            // of the nested block.
            ReadColumnCount(cell);
            int depth = 0;
            // The loop exits only through the return at depth zero or an exception, so the stream
            // must contain a matching 4148 for the first 4147.
            while (true)
            {
                recordId = recordStream.ReadUInt16(adxe);
                switch (recordId)
                {
                    // Ids 10 and 574 are not skipped like unknown ids but raise an IOException.
                    case 10:
                    case 574:
                        throw new IOException(RecordTableEnumerator.b("", 5));
                    case 4102:
                        this.ParseRecord(cell);
                        break;
                    case 4109:
                        string text = ReadString();
                        // Text becomes the cell's value only when it has none yet; otherwise it is
                        // kept in arkb.
                        if (cell.RawValue() != null)
                        {
                            cell.arkb = text;
                        }
                        else
                        {
                            cell.AssignValue(text);
                        }
                        break;
                    case 4147:
                        depth++;
                        EndSectionC();
                        break;
                    case 4148:
                        EndSectionD();
                        // A 4148 that arrives before any 4147 drives depth to -1, so the loop
                        // keeps going instead of returning.
                        depth--;
                        if (depth == 0)
                        {
                            return;
                        }
                        break;
                    case 4163:
                        // The style goes to the most recently added entry, which is the one a
                        // preceding 4165 appended.
                        ApplyStyleAt(cellEntries.Count - 1);
                        break;
                    case 4165:
                        ReadStringRecord(cell);
                        workbookContext.Cells().aiab(cell);
                        // Kind 0 marks a cell entry; formula entries may only refer to parents of
                        // this kind.
                        cellEntries.Add(new CellEntry(cell, 0));
                        break;
                    case 4170:
                        ReadFormulaEntry(cell);
                        break;
                    case 4177:
                        this.ReadFormulaCell(cell);
                        break;
                    default:
                        // Unknown records are skipped by their length field, which leaves the
                        // stream at the next record id.
                        recordLength = recordStream.ReadUInt16(adxe);
                        recordStream.SeekRelative(recordLength);
                        break;
                }
            }
        }
        /// <summary>
        /// Links a format to the entry at index and, unless the record marks it as handled by a
        /// flag, reads a nested block of settings into a new builder that is applied to the format
        /// when the block closes.
        /// </summary>
        private void ApplyStyleAt(int index)
        {
            ReadNextRecord();
            int formatIndex = BitConverter.ToUInt16(recordData, 0);
            // 65535 means no explicit format index, and the entry's own position is used instead;
            // for example, index 3 then uses format 3.
            if (formatIndex == 65535)
            {
                formatIndex = index;
            }
            CellEntry5 format = workbookContext.psd().yru()[formatIndex];
            CellEntry entry = (CellEntry)cellEntries[index];
            entry.aohv = format;
            // When bit 1 of byte 2 is set, the method returns before reading any nested records,
            // so the caller's loop reads whatever follows.
            if ((recordData[2] & 1) != 0)
            {
                format.ruy(true);
                return;
            }
            CellBuilder builder = new CellBuilder(formatContext, workbookContext);
            int depth = 0;
            while (true)
            {
                recordId = recordStream.ReadUInt16(adxe);
                switch (recordId)
                {
                    case 10:
                    case 574:
                        throw new IOException(RecordTableEnumerator.b("", 1));
                    case 4133:
                        this.ReadBlock(builder, false);
                        break;
                    case 4147:
                        depth++;
                        EndSectionC();
                        break;
                    case 4148:
                        EndSectionD();
                        depth--;
                        if (depth == 0)
                        {
                            // The settings gathered from 4133 blocks reach the format only when
                            // the outermost 4148 is read.
                            builder.abin(format);
                            return;
                        }
                        break;
                    default:
                        recordLength = recordStream.ReadUInt16(adxe);
                        recordStream.SeekRelative(recordLength);
                        break;
                }
            }
        }
        /// <summary>
        /// Reads a reference to a parent entry and the record that follows it. When the parent has
        /// already been read, the following record is applied at once; otherwise an entry keeps its
        /// bytes for ResolveEntries.
        /// </summary>
        private void ReadFormulaEntry(SheetCell cell)
        {
            ReadNextRecord();
            // The stored index is one-based, so a value of 1 refers to cellEntries[0].
            int parentIndex = BitConverter.ToUInt16(recordData, 0) - 1;
            CellEntry entry = null;
            if (parentIndex < cellEntries.Count)
            {
                entry = (CellEntry)cellEntries[parentIndex];
                // The parent must be a cell entry (kind 0); linking to another formula entry
                // throws a RecordException.
                if (entry.aohq != 0)
                {
                    throw new RecordException(ErrorCode.InvalidRecord, RecordTableEnumerator.b("", 10));
                }
                SheetCell parent = (SheetCell)entry.aohp;
                // The next id is peeked: 4171 is handled by ApplyCellValue and 4187 by
                // CopyCellValue.
                recordId = recordStream.ReadUInt16(adxe);
                if (recordId == 4171)
                {
                    this.ApplyCellValue(parent, cell, (CellEntry)null);
                    groupIndex++;
                    return;
                }
                if (recordId == 4187)
                {
                    CopyCellValue(parent, cell, (CellEntry)null);
                    return;
                }
                // Any other id is pushed back by seeking two bytes back, so the caller's loop
                // reads it again.
                recordStream.SeekRelative(-2);
                return;
            }
            recordId = recordStream.ReadUInt16(adxe);
            if (recordId == 4171)
            {
                // Kind 1 entries are later resolved through ApplyCellValue and kind 2 entries
                // through CopyCellValue; both store the payload and the zero-based parent index.
                entry = new CellEntry(cell, 1);
                ReadNextRecord();
                entry.aohs = recordData;
                entry.aoht = parentIndex;
                cellEntries.Add(entry);
                return;
            }
            if (recordId == 4187)
            {
                entry = new CellEntry(cell, 2);
                ReadNextRecord();
                entry.aohs = recordData;
                entry.aoht = parentIndex;
                cellEntries.Add(entry);
                return;
            }
            recordStream.SeekRelative(-2);
        }
        /// <summary>
        /// Reads one record and applies a direction, a value kind, a flag, a number and a font to
        /// the parent's primary or secondary style source.
        /// </summary>
        private void CopyCellValue(SheetCell parent, SheetCell cell, CellEntry entry)
        {
            ReadNextRecord();
            bool useSecondary = true;
            ValueKind11 kind = ValueKind11.None;
            // Codes 1 and 2 target the primary source and codes 3 and 4 the secondary one; any
            // other code returns before an entry is created.
            switch (recordData[0])
            {
                case 1:
                    useSecondary = false;
                    kind = ValueKind11.Plus;
                    break;
                case 2:
                    useSecondary = false;
                    kind = ValueKind11.Minus;
                    break;
                case 3:
                    kind = ValueKind11.Plus;
                    break;
                case 4:
                    kind = ValueKind11.Minus;
                    break;
                default:
                    return;
            }
            CellSource source = null;
            if (!useSecondary)
            {
                source = parent.PrimaryStyle();
            }
            else
            {
                source = parent.SecondaryStyle();
            }
            if (entry != null)
            {
                entry.aohp = source;
            }
            else
            {
                entry = new CellEntry(source, 2);
                cellEntries.Add(entry);
            }
            entry.aohr = kind == ValueKind11.Plus;
            // The settings are overwritten when the source has no direction yet, already has this
            // direction, or aokg differs from useSecondary. Otherwise the source already holds the
            // other direction and becomes Both; for example, Plus followed by Minus on the same
            // source gives Both.
            if (source.aokd() == ValueKind11.None || source.aokd() == kind || source.aokg() != useSecondary)
            {
                source.aoke(kind);
                switch (recordData[1])
                {
                    case 1: source.aokb(CellKind2.Percentage);
                        break;
                    case 2: source.aokb(CellKind2.Fixed);
                        break;
                    case 3: source.aokb(CellKind2.StandardDeviation);
                        break;
                    case 4: source.aokb(CellKind2.Custom);
                        break;
                    case 5: source.aokb(CellKind2.StandardError);
                        break;
                }
                source.aokb(recordData[2] == 1);
                // The 64-bit double at offset 4 is passed to aoke.
                source.aoke(BitConverter.ToDouble(recordData, 4));
                source.aoie(cell.Font());
            }
            else
            {
                source.aoke(ValueKind11.Both);
            }
            // Only the Custom kind needs a formula object, which goes to the Minus or Plus slot
            // depending on the direction.
            if (source.aokc() != CellKind2.Custom)
            {
                return;
            }
            switch (kind)
            {
                case ValueKind11.Minus:
                    source.aoke(cell.FormulaObject());
                    break;
                case ValueKind11.Plus:
                    source.aokb(cell.FormulaObject());
                    break;
            }
        }
        /// <summary>
        /// Applies the formula entries whose parent came later in the stream, now that every entry
        /// has been read.
        /// </summary>
        private void ResolveEntries()
        {
            for (int index = 0; index < cellEntries.Count; index++)
            {
                CellEntry entry = (CellEntry)cellEntries[index];
                // Cell entries and entries without stored bytes are skipped; entries applied at
                // once in ReadFormulaEntry never store bytes.
                if (entry.aohq == 0 || entry.aohs == null)
                {
                    continue;
                }
                CellEntry parentEntry = (CellEntry)cellEntries[entry.aoht];
                // A stored parent index that does not point at a cell entry is ignored without
                // raising an error.
                if (parentEntry.aohq != 0)
                {
                    continue;
                }
                switch (entry.aohq)
                {
                    case 1: this.ApplyCellValue((SheetCell)parentEntry.aohp, (SheetCell)entry.aohp, entry);
                        break;
                    case 2: CopyCellValue((SheetCell)parentEntry.aohp, (SheetCell)entry.aohp, entry);
                        break;
                }
            }
        }
        /// <summary>
        /// Reads a record, or uses the current buffer when an entry is given, and configures the
        /// parent's border record for the chosen kind.
        /// </summary>
        private void ApplyCellValue(SheetCell parent, SheetCell cell, CellEntry entry)
        {
            if (entry == null)
            {
                ReadNextRecord();
            }
            CellKind7 kind = CellKind7.Linear;
            // Code 0 means Polynomial unless byte 1 is 1, which means Linear; codes other than 0
            // to 4 keep the default Linear.
            switch (recordData[0])
            {
                case 0:
                    if (recordData[1] != 1)
                    {
                        kind = CellKind7.Polynomial;
                    }
                    else
                    {
                        kind = CellKind7.Linear;
                    }
                    break;
                case 1: kind = CellKind7.Exponential;
                    break;
                case 2: kind = CellKind7.Logarithmic;
                    break;
                case 3: kind = CellKind7.Power;
                    break;
                case 4: kind = CellKind7.MovingAverage;
                    break;
            }
            // fqf returns an index into the parent's Borders collection, and that index selects
            // the record that is configured.
            int recordIndex = parent.Borders().fqf(kind);
            CellRecord record = parent.Borders()[recordIndex];
            if (entry != null)
            {
                entry.aohp = record;
            }
            else
            {
                cellEntries.Add(new CellEntry(record, 1));
            }
            switch (kind)
            {
                case CellKind7.MovingAverage:
                    // Byte 1 doubles as the moving-average period or the polynomial value,
                    // depending on the kind.
                    record.aris((int)recordData[1]);
                    break;
                case CellKind7.Polynomial:
                    record.arig = recordData[1];
                    break;
            }
            double intercept = BitConverter.ToDouble(recordData, 2);
            // A NaN at offset 2 means no value, so ariv is not called.
            if (!double.IsNaN(intercept))
            {
                record.ariv(intercept);
            }
            record.aris(recordData[10] == 1);
            record.arit(recordData[11] == 1);
            record.aris(BitConverter.ToDouble(recordData, 12));
            record.arit(BitConverter.ToDouble(recordData, 20));
            // A non-empty text on the cell calls ariv(false) and passes the text to the record.
            if (cell.TextValue() != null && cell.TextValue() != "")
            {
                record.ariv(false);
                record.arit(cell.TextValue());
            }
            record.aoie(cell.Font());
        }
        /// <summary>
        /// Uses the first 16-bit value of the record as an index for GetRecordAt and assigns the
        /// result to the cell.
        /// </summary>
        private void ReadStringRecord(SheetCell cell)
        {
            ReadNextRecord();
            cell.AssignCellValue(GetRecordAt(BitConverter.ToUInt16(recordData, 0)));
        }

	#endregion

	#endregion 
}
