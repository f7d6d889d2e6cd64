/*
 * Reads chart records from the record stream into the chart object model: layout positions, shape
 * bounds, text and label formatting, series blocks and error-bar settings. Each reader calls
 * ReadNextRecord to fill the shared recordData buffer and then decodes fixed byte offsets from it,
 * so each must be called only when the stream sits at the record it expects. ReadSheetCell loops
 * over record types until its matching 0x1034 end marker brings the nesting depth back to zero.
 * Along the way it hands sub-records to the other readers and appends CellBlock entries to the
 * shared blocks list. Entries whose parent block does not exist yet keep their raw data and are
 * decoded later by ReadAllEntries.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Drawing;
using System.IO;
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Reads one layout record. Byte 2 equal to 2 means automatic position, and nothing else is
    /// set. Otherwise left and top are leftOffset and pendingOffset taken as 4000ths of a size,
    /// converted to points through the DPI, minus the signed offsets at bytes 12 and 16. Example:
    /// width 800, leftOffset 1000, DpiX 96 and offset 0 give 800/4000*1000*72/96 = 150.
    /// </summary>
    private void WriteLayout(ILayoutWriter writer)
    {
        this.ReadNextRecord();
        writer.SetAutoPosition(this.recordData[2] == 2);
        if (writer.IsAutoPosition())
        {
            return;
        }

        // The base size is the whole chart when the plot area has no manual layout, and the area
        // size when it does.
        if (!this.book.GetPlotArea().HasManualLayout())
        {
            writer.SetLeft((int)(writer.GetChartWidth() / 4000f * this.leftOffset * 72f / this.context.GetDpiX() - BitConverter.ToInt32(this.recordData, 12)));
            writer.SetTop((int)(writer.GetChartHeight() / 4000f * this.pendingOffset * 72f / this.context.GetDpiY() - BitConverter.ToInt32(this.recordData, 0x10)));
        }
        else
        {
            writer.SetLeft((int)(writer.GetAreaWidth() * this.leftOffset * 72f / (this.context.GetDpiX() * 4000) - BitConverter.ToInt32(this.recordData, 12)));
            writer.SetTop((int)(writer.GetAreaHeight() * this.pendingOffset * 72f / (this.context.GetDpiX() * 4000) - BitConverter.ToInt32(this.recordData, 0x10)));
        }
    }

    /// <summary>
    /// With readBounds set, takes four signed 16-bit values at bytes 4, 8, 12 and 16 as left, top,
    /// right and bottom.
    /// </summary>
    private void ReadShape(Book2 shape, bool readBounds)
    {
        if (readBounds)
        {
            this.ReadNextRecord();
            shape.SetLeft(BitConverter.ToInt16(this.recordData, 4));
            shape.SetTop((int)BitConverter.ToInt16(this.recordData, 8));
            shape.SetRight(BitConverter.ToInt16(this.recordData, 12));
            shape.SetBottom((int)BitConverter.ToInt16(this.recordData, 0x10));
        }
        else
        {
            // Skips 22 bytes in place of reading the bounds record, so recordData keeps its
            // previous contents.
            this.recordStream.SeekRelative(0x16);
        }
    }

    /// <summary>
    /// Decodes one text-format record into record: bounds as four 32-bit integers at bytes 8 to 20,
    /// then the flags word at byte 24.
    /// </summary>
    private void ReadCell(CellRecord record)
    {
        this.ReadNextRecord();
        CellStyle6 bounds = record.GetBounds();
        bounds.X = BitConverter.ToInt32(this.recordData, 8);
        bounds.Y = BitConverter.ToInt32(this.recordData, 12);
        bounds.Width = BitConverter.ToInt32(this.recordData, 0x10);
        bounds.Height = BitConverter.ToInt32(this.recordData, 20);
        record.Flags = BitConverter.ToUInt16(this.recordData, 0x18);

        // Bit 0x80 of the low flag byte forces Auto and overrides byte 2. Byte 2 values other than
        // 1 and 2 leave the background mode unchanged.
        bool autoMode = (this.recordData[0x18] & 0x80) != 0;
        if (autoMode)
        {
            record.SetBackgroundMode(AlignmentKind.Auto);
        }
        else
        {
            switch (this.recordData[2])
            {
                case 1:
                    record.SetBackgroundMode(AlignmentKind.Transparent);
                    break;

                case 2:
                    record.SetBackgroundMode(AlignmentKind.Opaque);
                    break;
            }
        }

        // Rotation word at byte 30: 0xff passes through as is, 0xfe marks stacked text and sets no
        // rotation, 0 to 90 is kept, and larger values become 90 minus the value, so 135 becomes
        // -45.
        ushort rotation = BitConverter.ToUInt16(this.recordData, 30);
        if (rotation == 0xff)
        {
            record.SetRotation(0xff);
        }
        else if (rotation == 0xfe)
        {
            record.IsStacked = true;
        }
        else if (rotation <= 90)
        {
            record.SetRotation((int)rotation);
        }
        else
        {
            record.SetRotation(90 - rotation);
        }

        // Byte 0 gives the horizontal alignment. Codes not listed leave the alignment as it was.
        switch (this.recordData[0])
        {
            case 1:
                record.SetHorizontalAlignment(Alignment2.Left);
                break;

            case 2:
                record.SetHorizontalAlignment(Alignment2.Center);
                break;

            case 3:
                record.SetHorizontalAlignment(Alignment2.Right);
                break;

            case 4:
                record.SetHorizontalAlignment(Alignment2.Justify);
                break;

            case 7:
                record.SetHorizontalAlignment(Alignment2.Distributed);
                break;
        }

        // Byte 1 gives the vertical alignment, with the same codes as byte 0.
        switch (this.recordData[1])
        {
            case 1:
                record.SetVerticalAlignment(Alignment2.Top);
                break;

            case 2:
                record.SetVerticalAlignment(Alignment2.Center);
                break;

            case 3:
                record.SetVerticalAlignment(Alignment2.Bottom);
                break;

            case 4:
                record.SetVerticalAlignment(Alignment2.Justify);
                break;

            case 7:
                record.SetVerticalAlignment(Alignment2.Distributed);
                break;
        }

        // When both bits of byte 29 are set, 0x40 wins. When neither is set, the reading order is
        // left untouched.
        if ((this.recordData[29] & 0x40) != 0)
        {
            record.SetReadingOrder(AlignmentKind5.LeftToRight);
        }
        else if ((this.recordData[29] & 0x80) != 0)
        {
            record.SetReadingOrder(AlignmentKind5.RightToLeft);
        }

        // The low four bits of byte 28 pick the label position. Code 10 also sets
        // IsCustomPosition, and 0 or 11 to 15 set nothing.
        switch (this.recordData[0x1c] & 15)
        {
            case 1:
                record.SetLabelPosition(BorderStyle4.OutsideEnd);
                break;

            case 2:
                record.SetLabelPosition(BorderStyle4.InsideEnd);
                break;

            case 3:
                record.SetLabelPosition(BorderStyle4.Center);
                break;

            case 4:
                record.SetLabelPosition(BorderStyle4.InsideBase);
                break;

            case 5:
                record.SetLabelPosition(BorderStyle4.Above);
                break;

            case 6:
                record.SetLabelPosition(BorderStyle4.Below);
                break;

            case 7:
                record.SetLabelPosition(BorderStyle4.Left);
                break;

            case 8:
                record.SetLabelPosition(BorderStyle4.Right);
                break;

            case 9:
                record.SetLabelPosition(BorderStyle4.BestFit);
                break;

            case 10:
                record.IsCustomPosition = true;
                record.SetLabelPosition(BorderStyle4.Custom);
                break;
        }

        // Flag bit 1 means automatic color, stored as Color.Empty. Otherwise the color is read
        // from the palette reference at byte 26.
        if ((this.recordData[0x18] & 1) != 0)
        {
            record.SetTextColor(Color.Empty);
        }
        else
        {
            record.SetTextColor(this.ReadPaletteColor(this.recordData, 0x1a));
        }

        record.ShowLegendKey = (this.recordData[0x18] & 2) != 0;
    }

    /// <summary>
    /// Reads the row index, then walks record headers until the nesting closes. Depth counts 0x1033
    /// begin and 0x1034 end markers, and the method returns only when an end marker brings depth
    /// back to zero. Record types 10 and 574 end the walk with an IOException.
    /// </summary>
    private void ReadSheetCell(Cell2 cell)
    {
        this.ReadRowIndex(cell);
        int depth = 0;
        while (true)
        {
            this.recordType = this.recordStream.ReadUInt16(this.buffer);
            ushort type = this.recordType;
            switch (type)
            {
                case 10:
                case 574:
                    throw new IOException(CellsColor.b("", 15));

                case 0x1006:
                    this.DispatchRecord((object)cell);
                    break;

                case 0x100d:
                    {
                        // The string becomes NameText when the cell already has a name reference,
                        // and becomes the name itself when it does not.
                        string text = this.ReadString();
                        if (cell.GetNameReference() != null)
                        {
                            cell.NameText = text;
                        }
                        else
                        {
                            cell.SetName((object)text);
                        }
                        break;
                    }

                case 0x1033:
                    depth++;
                    this.WriteEmptyRecord();
                    break;

                case 0x1034:
                    this.WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;

                case 0x1043:
                    // Formats the most recently added block, which is the one added by the latest
                    // 0x1045 record.
                    this.ApplyFormatToEntry(this.blocks.Count - 1);
                    break;

                // Registers the cell as a series and adds a kind-0 block. Later entry records
                // refer to this block by its 1-based position in blocks.
                case 0x1045:
                    this.ReadNestedRecord(cell);
                    this.book.GetSeriesList().Register(cell);
                    this.blocks.Add(new CellBlock(cell, 0));
                    break;

                case 0x104a:
                    this.ReadEntryRecord(cell);
                    break;

                case 0x1051:
                    this.ReadFontRecord(cell);
                    break;

                default:
                    // Unknown records are skipped by reading their 16-bit payload length and
                    // seeking past the payload.
                    this.payloadLength = this.recordStream.ReadUInt16(this.buffer);
                    this.recordStream.SeekRelative((int)this.payloadLength);
                    break;
            }
        }
    }

    private void ApplyFormatToEntry(int index)
    {
        // The first word selects a chart node. 0xffff means the node index equals the block index.
        this.ReadNextRecord();
        int nodeIndex = BitConverter.ToUInt16(this.recordData, 0);
        if (nodeIndex == 0xffff)
        {
            nodeIndex = index;
        }

        SelectionNode node = this.book.GetChart().GetNodes().GetNode(nodeIndex);
        CellBlock block = (CellBlock)this.blocks[index];
        block.Node = node;
        // Bit 0 of byte 2 marks the node as loaded and returns without reading any nested records.
        if ((this.recordData[2] & 1) != 0)
        {
            node.IsLoaded(true);
            return;
        }

        // Collects 0x1025 records into a new CellRecord inside the begin/end nesting. The record
        // is attached to the node only when depth returns to zero.
        CellRecord record = new CellRecord(this.context, this.book);
        int depth = 0;
        while (true)
        {
            this.recordType = this.recordStream.ReadUInt16(this.buffer);
            ushort type = this.recordType;
            switch (type)
            {
                case 10:
                case 574:
                    throw new IOException(CellsColor.b("", 3));

                case 0x1025:
                    this.ReadRecordBody(record, false);
                    break;

                case 0x1033:
                    depth++;
                    this.WriteEmptyRecord();
                    break;

                case 0x1034:
                    this.WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        record.AttachTo(node);
                        return;
                    }
                    break;

                default:
                    this.payloadLength = this.recordStream.ReadUInt16(this.buffer);
                    this.recordStream.SeekRelative((int)this.payloadLength);
                    break;
            }
        }
    }

    private void ReadEntryRecord(Cell2 cell)
    {
        // The first word is a 1-based block index, turned into a zero-based one.
        this.ReadNextRecord();
        int index = BitConverter.ToUInt16(this.recordData, 0) - 1;
        CellBlock block = null;
        ushort type;
        // An existing target block must be kind 0, or a FormulaException3 is thrown. The next
        // record type is then peeked: 0x104b goes to ReadCell and increments pendingCount2, and
        // 0x105b goes to ReadBorderStyles.
        if (index < this.blocks.Count)
        {
            block = (CellBlock)this.blocks[index];
            if (block.Kind != 0)
            {
                throw new FormulaException3(ErrorCode.InvalidRecord, CellsColor.b("", 12));
            }

            Cell2 target = (Cell2)block.Target;
            this.recordType = this.recordStream.ReadUInt16(this.buffer);
            type = this.recordType;
            if (type == 0x104b)
            {
                this.ReadCell(target, cell, null);
                this.pendingCount2++;
                return;
            }
            if (type == 0x105b)
            {
                this.ReadBorderStyles(target, cell, null);
                return;
            }
            // Any other type is pushed back by seeking two bytes, so the caller's loop reads it as
            // a normal record.
            this.recordStream.SeekRelative(-2);
            return;
        }

        // The parent block does not exist yet, for example first word 3 while blocks holds two
        // entries. The next record's data is stored in a kind-1 or kind-2 block with ParentIndex,
        // to be decoded by ReadAllEntries.
        this.recordType = this.recordStream.ReadUInt16(this.buffer);
        type = this.recordType;
        if (type == 0x104b)
        {
            block = new CellBlock(cell, 1);
            this.ReadNextRecord();
            block.Data = this.recordData;
            block.ParentIndex = index;
            this.blocks.Add(block);
            return;
        }
        if (type == 0x105b)
        {
            block = new CellBlock(cell, 2);
            this.ReadNextRecord();
            block.Data = this.recordData;
            block.ParentIndex = index;
            this.blocks.Add(block);
            return;
        }
        this.recordStream.SeekRelative(-2);
    }

    private void ReadBorderStyles(Cell2 owner, Cell2 source, CellBlock block)
    {
        // Byte 0 selects axis and direction: 1 and 2 are X plus and minus, 3 and 4 are Y plus and
        // minus. Any other value returns before a block is touched.
        this.ReadNextRecord();
        bool vertical = true;
        LineStyleKind direction = LineStyleKind.None;
        switch (this.recordData[0])
        {
            case 1:
                vertical = false;
                direction = LineStyleKind.Plus;
                break;

            case 2:
                vertical = false;
                direction = LineStyleKind.Minus;
                break;

            case 3:
                direction = LineStyleKind.Plus;
                break;

            case 4:
                direction = LineStyleKind.Minus;
                break;

            default:
                return;
        }

        BorderPalette palette;
        if (vertical)
        {
            palette = owner.GetYErrorBar();
        }
        else
        {
            palette = owner.GetXErrorBar();
        }

        // A deferred block from ReadAllEntries is retargeted to the palette. A direct call adds a
        // new kind-2 block instead.
        if (block != null)
        {
            block.Target = palette;
        }
        else
        {
            block = new CellBlock(palette, 2);
            this.blocks.Add(block);
        }
        block.IsPlus = direction == LineStyleKind.Plus;

        // Settings are applied when the palette has no direction yet, has the same direction, or
        // has a different orientation. A later record for the opposite direction only changes the
        // direction to Both and keeps the first record's type, cap and value.
        if (palette.GetDirection() == LineStyleKind.None || palette.GetDirection() == direction || palette.IsVertical() != vertical)
        {
            palette.SetDirection(direction);
            switch (this.recordData[1])
            {
                case 1:
                    palette.SetType(PatternKind.Percentage);
                    break;

                case 2:
                    palette.SetType(PatternKind.FixedValue);
                    break;

                case 3:
                    palette.SetType(PatternKind.StandardDeviation);
                    break;

                case 4:
                    palette.SetType(PatternKind.Custom);
                    break;

                case 5:
                    palette.SetType(PatternKind.StandardError);
                    break;
            }
            // Byte 2 equal to 1 enables the cap. The bar value is the double at byte 4.
            palette.SetHasCap(this.recordData[2] == 1);
            palette.SetValue(BitConverter.ToDouble(this.recordData, 4));
            palette.SetSource(source.GetSource());
        }
        else
        {
            palette.SetDirection(LineStyleKind.Both);
        }

        // The source series values are copied only when GetErrorType returns 0.
        if ((int)palette.GetErrorType() != 0)
        {
            return;
        }

        switch (direction)
        {
            case LineStyleKind.Minus:
                palette.SetMinusValues(source.GetValues());
                break;

            case LineStyleKind.Plus:
                palette.SetPlusValues(source.GetValues());
                break;
        }
    }

    private void ReadAllEntries()
    {
        // Second pass over blocks. Kind-0 blocks and entries without stored data are skipped, and
        // an entry is decoded only when the block at its ParentIndex is kind 0. Because of this,
        // the pass must run after every block has been added.
        for (int i = 0; i < this.blocks.Count; i++)
        {
            CellBlock entry = (CellBlock)this.blocks[i];
            if (entry.Kind == 0 || entry.Data == null)
            {
                continue;
            }

            CellBlock parent = (CellBlock)this.blocks[entry.ParentIndex];
            if (parent.Kind != 0)
            {
                continue;
            }

            switch (entry.Kind)
            {
                case 1:
                    this.ReadCell((Cell2)parent.Target, (Cell2)entry.Target, entry);
                    break;

                case 2:
                    this.ReadBorderStyles((Cell2)parent.Target, (Cell2)entry.Target, entry);
                    break;
            }
        }
    }
}
