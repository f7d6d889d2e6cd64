internal partial class SpreadsheetRecordReader {
    private StyledCell2 ReadRecord(ChartElementFormat format, bool expanded) {
        int blockLength;
        StyledCell2 cell;
        int depth;
        ushort id;
        ushort innerId;

        if (recordId == 2135)
            ReadProtection(format);
        else {
            recordLength = reader.ReadUInt16(buffer);
            reader.SkipBytes(recordLength);
        }

        blockLength = 0;
        cell = new StyledCell2(Styles, Workbook);
        cell.IsExpanded = expanded;
        depth = 0;

        while (true) {
            recordId = reader.ReadUInt16(buffer);
            id = recordId;
            switch (id) {
                case 2129:
                    break;
                case 2130:
                case 2131:
                case 2132:
                case 2133:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.SkipBytes(recordLength);
                    continue;
                case 2155:
                    ReadStringValue(cell.GetCursor());
                    continue;
                default:
                    reader.SkipBytes(-2);
                    return cell;
            }

            blockLength = reader.ReadUInt16(buffer);
            reader.SkipBytes(4);
            recordId = reader.ReadUInt16(buffer);
            innerId = recordId;
            switch (innerId) {
                case 10:
                case 574:
                    throw new System.IO.IOException("");
                case 4103:
                    ReadFillPattern(cell.GetSurface());
                    break;
                case 4106:
                    WriteFormatRecords(cell.GetLayer());
                    break;
                case 4109:
                    cell.AssignText(ReadString());
                    break;
                case 4133:
                    ReadCellStyle(cell);
                    break;
                case 4134:
                    cell.SetIndex(ReadIndexValue());
                    cell.target = FindBorderByIndex(cell.GetIndex());
                    if (recordLength + 8 < blockLength)
                        reader.SkipBytes(blockLength - 8 - recordLength);
                    break;
                case 4135:
                    ReadHeaderFields(cell.Cursor);
                    if (cell.Cursor.Kind == 4 && !cell.IsExpanded) {
                        if (sections == null)
                            sections = new System.Collections.ArrayList();
                        sections.Add(cell.Cursor);
                    }
                    break;
                case 4146:
                    ReadSheetFlags(cell);
                    break;
                case 4147:
                    reader.SkipBytes(blockLength - 6);
                    depth++;
                    break;
                case 4164:
                    reader.SkipBytes(blockLength - 6);
                    depth--;
                    if (depth == 0)
                        return cell;
                    break;
                case 4175:
                    ApplyFrameGeometry(cell, true);
                    break;
                case 4177:
                    ReadTextProperties(cell);
                    break;
                case 4198:
                    ReadArrayRecord(cell.GetLayer());
                    break;
                default:
                    reader.SkipBytes(blockLength - 6);
                    break;
            }
        }
    }

    private void ReadArrayRecord(ShapeColorFormat format) {
        System.Collections.ArrayList parts;

        parts = new System.Collections.ArrayList();
        ReadPayload();
        parts.Add(recordData);
        recordId = reader.ReadUInt16(buffer);
        if (recordId == 2129) {
            reader.SkipBytes(6);
            recordId = reader.ReadUInt16(buffer);
            reader.SkipBytes(-10);
        }
        format.ColorInfo().Load(format.ColorInfo().Build(parts), false);
    }

    private void ReadValue(ShapeColorFormat format) {
        CellFormat4 entry;
        WorkbookEncryption target;
        byte kind;

        ReadPayload();
        target = format.ColorInfo().GetBorderHandler();
        if (target == null)
            return;

        entry = new CellFormat4();
        kind = recordData[0];
        switch (kind) {
            case 2:
                entry.Fill = AlignmentMode2.Rgb;
                break;
            case 3:
                entry.Fill = AlignmentMode2.Theme;
                break;
            default:
                entry.Fill = AlignmentMode2.Indexed;
                break;
        }
        entry.Index = System.BitConverter.ToUInt16(recordData, 2);
        entry.Flags = System.BitConverter.ToUInt16(recordData, 4);
        if (entry.Fill == AlignmentMode2.Theme)
            entry.Scale = System.BitConverter.ToDouble(recordData, 6);
        target.SetStandardInfo(entry);
    }

    private void ReadTextRecords(ShapeColorFormat format) {
        System.Collections.ArrayList parts;

        parts = new System.Collections.ArrayList();
        do {
            ReadPayload();
            parts.Add(recordData);
            recordId = reader.ReadUInt16(buffer);
        } while (recordId == 4198 || recordId == 60);
        reader.SkipBytes(-2);
        format.ColorInfo().Load(format.ColorInfo().Build(parts), false);
    }

    private void ReadProtection(ChartElementFormat format) {
        ReadPayload();
        format.IsEnabled((recordData[14] & 2) != 0);
        switch (recordData[4]) {
            case 1:
                format.LinkedSeries(LegendPosition.Hundreds);
                break;
            case 2:
                format.LinkedSeries(LegendPosition.Thousands);
                break;
            case 5:
                format.LinkedSeries(LegendPosition.Millions);
                break;
            case 8:
                format.LinkedSeries(LegendPosition.Billions);
                break;
            case 9:
                format.LinkedSeries(LegendPosition.Trillions);
                break;
        }
    }

    private void ReadColumnWidth(ChartElementFormat format) {
        ReadPayload();
        if (format.Kind() == 0) {
            format.Glow().SetScale(System.BitConverter.ToUInt16(recordData, 4));
            if (format.ColumnCount() == 1)
                format.HasHeader((recordData[8] & 1) != 0);
        }
    }

    private System.Drawing.Color ReadColor(ChartElementFormat format, out bool automatic) {
        ReadPayload();

        switch (recordData[0]) {
            case 0:
                format.FillType(RowLayout2.None);
                break;
            case 1:
                format.FillType(RowLayout2.Inside);
                break;
            case 2:
                format.FillType(RowLayout2.Outside);
                break;
            case 3:
                format.FillType(RowLayout2.Cross);
                break;
        }

        switch (recordData[1]) {
            case 0:
                format.LineType(RowLayout2.None);
                break;
            case 1:
                format.LineType(RowLayout2.Inside);
                break;
            case 2:
                format.LineType(RowLayout2.Outside);
                break;
            case 3:
                format.LineType(RowLayout2.Cross);
                break;
        }

        switch (recordData[2]) {
            case 0:
                format.Unit(SaveMode.None);
                break;
            case 1:
                format.Unit(SaveMode.Low);
                break;
            case 2:
                format.Unit(SaveMode.High);
                break;
            case 3:
                format.Unit(SaveMode.NextToAxis);
                break;
        }

        if ((recordData[24] & 2) != 0) {
            format.Glow().aicd(CellStyle3.Automatic);
        }
        else {
            switch (recordData[3]) {
                case 1:
                    format.Glow().aicd(CellStyle3.Transparent);
                    break;
                case 2:
                    format.Glow().aicd(CellStyle3.Opaque);
                    break;
            }
        }

        if ((recordData[24] & 32) == 0) {
            if (recordData[28] <= 90 || recordData[28] == 255)
                format.Glow().aicc(recordData[28]);
            else
                format.Glow().aicc(90 - recordData[28]);
        }

        if ((recordData[25] & 64) != 0)
            format.Glow().aicd(LockMode.LeftToRight);
        else if ((recordData[25] & 128) != 0)
            format.Glow().aicd(LockMode.RightToLeft);

        automatic = (recordData[24] & 1) != 0;
        if (automatic)
            return System.Drawing.Color.Empty;
        return ReadRgbColor(recordData, 4);
    }

    private void ReadFontName(ChartElementFormat format) {
        CellEditor editor;
        int index;
        string name;

        ReadPayload();
        editor = format.Glow();
        editor.aicg(false);
        index = System.BitConverter.ToUInt16(recordData, 0);
        name = Styles.GetFieldName(index);
        if (name != null && name != "")
            editor.aicd(name);
        else
            editor.aicg(index);
    }

    private void ReadCellRecords(bool enabled) {
        int index;
        ChartOptions options;
        int depth;
        ushort id;

        ReadPayload();
        index = System.BitConverter.ToUInt16(recordData, 18);
        options = Workbook.pug().kro(index);
        options.Enabled(enabled);
        options.Printable((recordData[16] & 1) != 0);
        depth = 0;

        while (true) {
            recordId = reader.ReadUInt16(buffer);
            id = recordId;
            switch (id) {
                case 10:
                case 574:
                    throw new System.IO.IOException("");
                case 2154:
                    currentStyle = ReadRecord(null, true);
                    break;
                case 4102:
                    ReadRecord(options);
                    break;
                case 4117:
                    ReadSheetRecord();
                    break;
                case 4119:
                    ProcessMarginRecord(options);
                    break;
                case 4120:
                    ProcessBorderRecord(options);
                    break;
                case 4121:
                    ProcessDimensionRecord(options);
                    break;
                case 4122:
                    ProcessThreeFlagsRecord(options);
                    break;
                case 4123:
                    ProcessFormatRecord(options);
                    break;
                case 4124:
                    ProcessSubRecordSequence(options);
                    break;
                case 4130:
                    SkipPadding(options);
                    break;
                case 4132:
                    ReadCellTable();
                    break;
                case 4147:
                    depth++;
                    WriteEndOfBlock();
                    break;
                case 4148:
                    WriteTerminator();
                    depth--;
                    if (depth == 0) {
                        ProcessRequest(options);
                        return;
                    }
                    break;
                case 4154:
                    ProcessCellRecord(options);
                    break;
                case 4157:
                    ReadSheetRecords(options);
                    break;
                case 4158:
                    ProcessTwoFlagsRecord(options);
                    break;
                case 4159:
                    ProcessTwoFlagRecord(options);
                    break;
                case 4160:
                    ProcessSingleFlagRecord(options);
                    break;
                case 4193:
                    ProcessNumberRecord(options);
                    break;
                case 4199:
                    ReadPayload();
                    options.rawData = recordData;
                    options.UseAutoScale(false);
                    break;
                default:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.SkipBytes(recordLength);
                    break;
            }
        }
    }

    private void ReadSheetRecords(ChartOptions options) {
        WorkbookPartHost parts;
        int depth;
        ushort id;

        ReadPayload();
        options.SetHidden(true);
        parts = options.LeftBorder();
        depth = 0;

        while (true) {
            recordId = reader.ReadUInt16(buffer);
            id = recordId;
            switch (id) {
                case 10:
                case 574:
                    throw new System.IO.IOException("");
                case 4103:
                    ReadFillPattern(parts.FillPart);
                    break;
                case 4106:
                    WriteFormatRecords(parts.FontPart);
                    break;
                case 4147:
                    depth++;
                    WriteEndOfBlock();
                    break;
                case 4148:
                    WriteTerminator();
                    depth--;
                    if (depth == 0) {
                        recordId = reader.ReadUInt16(buffer);
                        if (recordId != 4157) {
                            reader.SkipBytes(-2);
                            return;
                        }
                        ReadPayload();
                    }
                    break;
                case 4198:
                    ReadTextRecords(parts.FontPart);
                    break;
                default:
                    recordLength = reader.ReadUInt16(buffer);
                    reader.SkipBytes(recordLength);
                    break;
            }
        }
    }
}
