using System;
using System.Drawing;

internal partial class RecordParser4
{
    private ColorValue2 DecodeValue(byte[] data, int offset)
    {
        ColorValue2 color = new ColorValue2(false);
        FormulaErrorKind kind = FormulaErrorKind.ArgbColor;
        switch (data[offset])
        {
            case 0:
                kind = FormulaErrorKind.ArgbColor;
                break;

            case 1:
                kind = FormulaErrorKind.Indexed;
                color.SetColor(kind, BitConverter.ToInt32(data, offset + 4));
                break;

            case 2:
                {
                    kind = FormulaErrorKind.Rgb;
                    Color rgbColor = Color.FromArgb(this.recordData[offset + 7], this.recordData[offset + 4], this.recordData[offset + 5], this.recordData[offset + 6]);
                    color.SetColor(kind, rgbColor.ToArgb());
                }
                break;

            case 3:
                kind = FormulaErrorKind.NamedColor;
                color.SetColor(kind, BitConverter.ToInt32(data, offset + 4));
                break;

            case 4:
                return color;
        }
        color.Tint(BitConverter.ToDouble(data, offset + 8));
        return color;
    }

    private int WriteTag(int offset, CellValue3 value)
    {
        byte tag = this.recordData[offset];
        switch (tag)
        {
            case 1:
                value.Kind(ValueKind3.FloatPairWithSkip);
                return this.WriteBlock(offset + 1, value);
            case 2:
                value.Kind(ValueKind3.Float);
                return offset + 3;
            case 3:
                value.Kind(ValueKind3.FloatPair);
                return offset + 3;
            case 4:
                value.Kind(ValueKind3.IntegerWithSkip);
                return this.WriteBlock(offset + 1, value);
            case 5:
                value.Kind(ValueKind3.FloatOneSkip);
                return this.WriteBlock(offset + 1, value);
            case 7:
                value.Kind(ValueKind3.Nothing);
                return this.WriteBlock(offset + 1, value);
            default:
                return offset;
        }
    }

    private int WriteBlock(int offset, CellValue3 value)
    {
        int num = BitConverter.ToUInt16(this.recordData, offset);
        if (num != 0)
        {
            byte[] buffer = new byte[BitConverter.ToUInt16(this.recordData, offset) + 2];
            Array.Copy(this.recordData, offset, buffer, 0, buffer.Length);
            value.Data(buffer);
            return offset + buffer.Length;
        }
        value.SetNumber(BitConverter.ToDouble(this.recordData, offset + 2));
        return offset + 10;
    }

    private void LoadObjects(BinaryRecordReader reader)
    {
        this.ReadRecordPayload(reader);
        int rowIndex = BitConverter.ToUInt16(this.recordData, 0x10);
        if (this.offsetMap[rowIndex] == null)
        {
            return;
        }
        rowIndex = (int)this.offsetMap[rowIndex];
        RecordTable table = this.CurrentSheet.Subtotals2()[rowIndex];
        if (this.recordData[12] != 0)
        {
            this.recordType = reader.ReadUInt16(this.headerBuffer);
            if (this.recordType == 0x87A)
            {
                FormulaCell3 newCell = new FormulaCell3(table);
                this.ReadCellRecord(reader, newCell);
                table.AddRecordItem(newCell);
                return;
            }
            reader.SeekTo(-2);
            return;
        }

        int position = 18;
        int index = BitConverter.ToUInt16(this.recordData, position);
        if (index >= table.RecordCount())
        {
            return;
        }
        position += 2;
        FormulaCell3 cell = table.GetRecord(index);
        cell.Kind = CodeConverter.ByteToPalette(this.recordData[position]);
        position++;
        int valueType = this.recordData[position];
        position++;
        cell.Position = BitConverter.ToUInt16(this.recordData, position);
        if (cell.Position > table.Counter.Zoom2())
        {
            table.Counter.SetZoom(cell.Position + 1);
        }
        position += 2;
        if ((this.recordData[position] & 1) == 0)
        {
            return;
        }
        cell.IsShared = (this.recordData[position] & 2) != 0;
        if (this.recordData[position + 1] == 0)
        {
            position += 2;
        }
        else
        {
            position += 2;
            position = DecodeRecord(this.recordData, position, cell.Encoder);
        }
        this.ReadCellValue(cell, valueType, position, false, 0);
    }

    private void ProcessRecords(BinaryRecordReader reader)
    {
        this.ReadRecordPayload(reader);
        RowCollection rows = this.CurrentSheet.Subtotals2();
        RecordTable table = null;
        int rowIndex = rows.AppendRow();
        table = rows[rowIndex];
        table.LoadRanges(this.recordData, this.recordLength);
        this.offsetMap[BitConverter.ToUInt16(this.recordData, 2) >> 1] = rowIndex;
        while (true)
        {
            this.recordType = reader.ReadUInt16(this.headerBuffer);
            ushort type = this.recordType;
            switch (type)
            {
                case 0x1b0:
                    this.ReadRecordPayload(reader);
                    rowIndex = rows.AppendRow();
                    table = rows[rowIndex];
                    table.LoadRanges(this.recordData, this.recordLength);
                    this.offsetMap[BitConverter.ToUInt16(this.recordData, 2) >> 1] = rowIndex;
                    break;

                case 0x1b1:
                    {
                        this.ReadRecordPayload(reader);
                        if (table == null)
                        {
                            table = rows[rows.Count - 1];
                        }
                        FormulaCell3 cell = new FormulaCell3(table);
                        cell.LoadFromBytes(this.recordData, this.recordLength);
                        cell.Position = table.Counter.Zoom2();
                        Worksheet2 counter = table.Counter;
                        counter.SetZoom(counter.Zoom2() + 1);
                        cell.IsShared = true;
                        table.AddRecordItem(cell);
                    }
                    break;

                default:
                    reader.SkipBytes(-2);
                    return;
            }
        }
    }

    private void ReadHeader(BinaryRecordReader reader)
    {
        this.ReadRecordPayload(reader);
        LineLayout layout = this.CurrentSheet.Cells();
        layout.SetWidth(BitConverter.ToUInt16(this.recordData, 2));
        layout.SetHeight(BitConverter.ToUInt16(this.recordData, 0));
        layout.SetLeftEdge(BitConverter.ToUInt16(this.recordData, 4));
        layout.SetTopEdge(BitConverter.ToUInt16(this.recordData, 6));
        layout.SetAlignment(this.recordData[8]);
    }

    private void ReadFieldTable(BinaryRecordReader reader)
    {
        this.ReadRecordPayload(reader);
        ushort count = BitConverter.ToUInt16(this.recordData, 0);
        CellRangeCollection ranges = this.Drawings.Notifier();
        for (int i = 0; i < count && 8 * i + 10 <= this.recordLength; i++)
        {
            RangeBounds bounds = default(RangeBounds);
            bounds.FirstX = BitConverter.ToUInt16(this.recordData, 8 * i + 2);
            bounds.LastX = BitConverter.ToUInt16(this.recordData, 8 * i + 4);
            bounds.FirstY = this.recordData[8 * i + 6];
            bounds.LastY = this.recordData[8 * i + 8];
            ranges.Add(bounds);
        }
    }

    private void ReadContainers(BinaryRecordReader reader)
    {
        for (int sheetIndex = 0; sheetIndex < this.context.Count; sheetIndex++)
        {
#if MELLARIO_UNSETTLED_DRAWINGGROUP_RESET // .xls load path: WorkbookContext.GetDrawingGroup() (an object with a per-sheet Reset; not the ChunkSet SheetDrawingGroup(), which has none) is held nowhere
            this.context.GetDrawingGroup().Reset();
#endif
            object mappedIndex = this.sheetOffsets[(int)reader.GetPosition()];
            if (mappedIndex == null)
            {
                this.CurrentSheet = this.context.GetSheet(sheetIndex);
            }
            else
            {
                this.CurrentSheet = this.context.GetSheet((int)mappedIndex);
            }
            this.Drawings = this.CurrentSheet.Context();
            this.entityFactory = this.Drawings.Cells();
            if (this.CurrentSheet.PrintMode() != BoundSheetType.Chart)
            {
                this.ParseRecords(reader);
                continue;
            }
            SheetContext sheetContext = new SheetContext(this.CurrentSheet);
            this.CurrentSheet.Children().Add(sheetContext);
            this.SkipToRecordType(2057, reader);
            reader.SkipBytes(-2);
            SpreadsheetRecordReader recordReader = new SpreadsheetRecordReader(this, reader, this.context, this.CurrentSheet);
            recordReader.ReadRecords(sheetContext);
        }
    }
}
