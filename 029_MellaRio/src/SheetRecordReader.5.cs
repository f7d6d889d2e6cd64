/*
 * Turns binary chart records read from recordStream into chart objects: axes, gridlines, walls and
 * floor, frames, text labels, number formats and plot layout. Each reader first calls
 * ReadNextRecord, which fills the shared recordData and payloadLength fields, and then reads
 * values at fixed byte offsets. Nested groups are walked in a loop. The loop reads a 16-bit type
 * code, hands known codes to their reader and skips unknown ones by their length, until a closing
 * marker brings a depth counter back to zero. Where a reader only peeks at the next type code and
 * it is not the one wanted, it rewinds two bytes so the caller can read that code again.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    /// <summary>
    /// The first payload byte says which line this record describes. Kinds 0, 1 and 2 hand the line
    /// to an axis-level reader or to the major or minor gridlines. Kind 3 goes on to read the floor
    /// (for a Secondary axis) or the walls (otherwise). Any other kind throws.
    /// </summary>
    private void ReadRecord(CellFormat15 axis)
    {
        ReadNextRecord();
        byte lineKind = recordData[0];
        // Only the next record's 16-bit type is read here; the reader called afterwards consumes
        // that record's body.
        ushort code = recordStream.ReadUInt16(buffer);
        if (code != 4103)
        {
            throw new IOException(CellsColor.GetText("", 12));
        }

        switch (lineKind)
        {
            case 0:
                ReadXfRecord(axis);
                return;
            case 1:
                CellValue4 majorGridlines = new CellValue4(book, axis);
                ReadBorderStyle(majorGridlines);
                axis.SetMajorGridlines(majorGridlines);
                return;
            case 2:
                CellValue4 minorGridlines = new CellValue4(book, axis);
                ReadBorderStyle(minorGridlines);
                axis.SetMinorGridlines(minorGridlines);
                return;
            case 3:
                break;
            default:
                throw new IOException(CellsColor.GetText("", 12));
        }

        // On a Secondary axis the line and fill go to the floor. On any other axis they go to the
        // walls, and isDirty is set only on that path.
        if (axis.GetMode() == ReadMode.Secondary)
        {
            ReadFontRecord(book.GetFloor().GetLineFormat());
        }
        else
        {
            isDirty = true;
            ReadFontRecord(book.GetWalls().GetLineFormat());
        }

        code = recordStream.ReadUInt16(buffer);
        if (code != 4106)
        {
            throw new IOException(CellsColor.GetText("", 12));
        }

        FillFormat2 fill;
        if (axis.GetMode() == ReadMode.Secondary)
        {
            fill = book.GetFloor();
        }
        else
        {
            fill = book.GetWalls();
        }

        ReadStyleRecord(fill);
        code = recordStream.ReadUInt16(buffer);
        // The trailing 4198 record is optional, so when it is absent the two bytes just read are
        // given back to the stream.
        if (code == 4198)
        {
            FlushRecords(fill);
            return;
        }

        recordStream.SeekRelative(-2);
    }

    /// <summary>
    /// Byte 6 holds three flags: 4 reversed, 1 between categories, 2 crosses at maximum. For
    /// example, 0x05 gives a reversed axis with values between categories, crossing at the value
    /// stored in bytes 0–1.
    /// </summary>
    private void ReadFlagBits(CellFormat15 axis)
    {
        ReadNextRecord();
        axis.SetReversed((recordData[6] & 4) != 0);
        axis.SetBetweenCategories((recordData[6] & 1) != 0);
        bool crossesAtMaximum = (recordData[6] & 2) != 0;
        if (crossesAtMaximum)
        {
            axis.SetCrossesAt(FillKind3.Maximum);
        }
        else
        {
            axis.SetCrossValue((double)BitConverter.ToUInt16(recordData, 0));
        }

        ushort labelInterval = BitConverter.ToUInt16(recordData, 2);
        // A label interval of 1 is not passed on, so the axis keeps whatever interval it already
        // has.
        if (labelInterval != 1)
        {
            axis.SetLabelInterval((int)labelInterval);
        }

        axis.SetMarkInterval((int)BitConverter.ToUInt16(recordData, 4));
    }

    /// <summary>
    /// A day count goes through the serial-date conversion, which honours the book's 1904 setting.
    /// Month and year counts are added to 1 January 1900, so 14 months gives 1 March 1901. Any
    /// other unit returns 1 January 1900 unchanged.
    /// </summary>
    private DateTime ShiftDate(int value, DateUnit unit)
    {
        if (unit == DateUnit.Days)
        {
            return DateConverter.FromSerial((double)value, context.GetBook().GetSettings().IsDate1904());
        }

        DateTime date = new DateTime(1900, 1, 1);
        switch (unit)
        {
            case DateUnit.Months:
                date = date.AddMonths(value);
                break;
            case DateUnit.Years:
                date = date.AddYears(value);
                break;
        }

        return date;
    }

    /// <summary>
    /// Byte 16 is a flag set. Bits 1, 2, 4 and 8, when clear, mean an explicit minimum, maximum,
    /// major unit or minor unit follows. Bit 32 sets the base unit to automatic, and bit 64 makes
    /// the crossing automatic. For example, 0x1E marks a date axis that reads only the minimum and
    /// then a cross value from bytes 14–15.
    /// </summary>
    private void ReadSheetFlags(CellFormat15 axis)
    {
        ReadNextRecord();
        bool isDateAxis = (recordData[16] & 16) != 0;
        bool isAutoDate = (recordData[16] & 128) != 0;
        // The date flag is tested before the automatic flag, so a record with both bits set
        // becomes a date axis.
        if (isDateAxis)
        {
            axis.SetAxisMode(AlignmentMode2.Date);
        }
        else if (isAutoDate)
        {
            axis.SetAxisMode(AlignmentMode2.Automatic);
        }
        else
        {
            axis.SetAxisMode(AlignmentMode2.Category);
        }

        axis.SetBaseUnit(MapAlignment((int)recordData[12]));
        axis.SetBaseUnitAuto((recordData[16] & 32) != 0);

        if ((recordData[16] & 1) != 1)
        {
            int minimum = BitConverter.ToUInt16(recordData, 0);
            // Bounds become dates only on a date axis without a numeric scale; otherwise the raw
            // 16-bit number is stored.
            if (isDateAxis && !axis.UsesNumericScale())
            {
                axis.SetMinimum(ShiftDate(minimum, axis.GetBaseUnit()));
            }
            else
            {
                axis.SetMinimum(minimum);
            }
        }

        if ((recordData[16] & 2) != 2)
        {
            int maximum = BitConverter.ToUInt16(recordData, 2);
            if (isDateAxis && !axis.UsesNumericScale())
            {
                axis.SetMaximum(ShiftDate(maximum, axis.GetBaseUnit()));
            }
            else
            {
                axis.SetMaximum(maximum);
            }
        }

        if ((recordData[16] & 4) != 4)
        {
            axis.SetMajorUnit((double)BitConverter.ToUInt16(recordData, 4));
            axis.SetMajorUnitAuto(false);
            axis.SetMajorUnitScale(MapAlignment((int)recordData[6]));
        }

        if ((recordData[16] & 8) != 8)
        {
            axis.SetMinorUnit((double)BitConverter.ToUInt16(recordData, 8));
            axis.SetMinorUnitAuto(false);
            axis.SetMinorUnitScale(MapAlignment((int)recordData[10]));
        }

        if ((recordData[16] & 64) == 64)
        {
            axis.CrossesAuto = true;
            return;
        }

        axis.SetCrossValue((double)BitConverter.ToUInt16(recordData, 14));
    }

    /// <summary>
    /// isDone becomes true only when the first byte is exactly 2, and is cleared for any other
    /// value.
    /// </summary>
    private void ReadVersion()
    {
        ReadNextRecord();
        isDone = recordData[0] == 2;
    }

    private void ReadStyles()
    {
        ReadNextRecord();
        book.SetOptionFlags(recordData[0]);
        // Manual position and size are cleared only when both bits 8 and 16 are set; a single bit
        // leaves the plot area as it is.
        if ((recordData[0] & 24) == 24)
        {
            book.GetPlotArea().SetManualX(false);
            book.GetPlotArea().SetManualY(false);
            book.GetPlotArea().SetManualSize(false);
        }

        // Byte 2 selects how blank cells are plotted. Values other than 0, 1 or 2 leave the
        // current mode unchanged.
        switch (recordData[2])
        {
            case 0:
                book.SetBlankMode(FillMode4.Gap);
                return;
            case 1:
                book.SetBlankMode(FillMode4.Zero);
                return;
            case 2:
                book.SetBlankMode(FillMode4.Interpolated);
                return;
        }
    }

    /// <summary>
    /// The four bytes form a 16.16 fixed-point value, with the fraction in the low word and the
    /// integer in the high word. It is scaled from 72 units per inch to the context resolution and
    /// rounded half up. For example, 36.0 at resolution 96 gives 36*96/72 + 0.5 = 48.5, which
    /// becomes 48.
    /// </summary>
    private int ToPoints(byte[] data, int offset)
    {
        double value = BitConverter.ToUInt16(data, offset + 2) + BitConverter.ToUInt16(data, offset) / 65536f;
        return (int)(value * context.GetResolution() / 72d + 0.5);
    }

    internal void ReadPageSetup()
    {
        // Only the first chart of a chart-only channel takes all four values as its inner plot
        // layout. In every other case only the values at offsets 8 and 12 are kept, in leftOffset
        // and pendingOffset.
        if (cellWriter.GetChannelMode() == ChannelMode.ChartOnly && object.ReferenceEquals(book, cellWriter.GetCharts().GetItem(0)))
        {
            ReadNextRecord();
            book.GetChartArea().GetPlot().GetLayout().SetLayoutTarget(AxisKind2.Inner);
            book.GetChartArea().GetPlot().GetLayout().SetLeft(ToPoints(recordData, 0));
            book.GetChartArea().GetPlot().GetLayout().SetTop(ToPoints(recordData, 4));
            book.GetChartArea().GetPlot().GetLayout().SetWidth(ToPoints(recordData, 8));
            book.GetChartArea().GetPlot().GetLayout().SetHeight(ToPoints(recordData, 12));
            return;
        }

        ReadNextRecord();
        leftOffset = ToPoints(recordData, 8);
        pendingOffset = ToPoints(recordData, 12);
    }

    private void ReadDimensions()
    {
        ReadNextRecord();
        // Width and height use the same 16.16 layout as ToPoints but are not scaled by resolution.
        book.SetWidth((double)(BitConverter.ToUInt16(recordData, 2) + BitConverter.ToUInt16(recordData, 0) / 65536f));
        book.SetHeight((double)(BitConverter.ToUInt16(recordData, 6) + BitConverter.ToUInt16(recordData, 4) / 65536f));
        recordType = recordStream.ReadUInt16(buffer);
        // When no frame record follows, the frame's line is hidden and its fill cleared before the
        // type code is given back.
        if (recordType != 4146)
        {
            book.GetFrame().GetLineFormat().SetVisible(false);
            book.GetFrame().GetFillFormat().FillType(ChangeKind.Cleared);
            recordStream.SeekRelative(-2);
            return;
        }

        ReadCellRecord((Book2)book.GetFrame());
        book.SetNoFill(!book.GetFrame().GetFillFormat().Visible());
    }

    /// <summary>
    /// The loop ends only when a 4148 brings depth back to zero, so it needs a 4147 to open the
    /// group. Reaching type 10 or 574 first means the group was never closed, and the reader
    /// throws. Records with no handler are skipped by reading their length and seeking past the
    /// payload.
    /// </summary>
    private void ReadCellRecord(Book2 frame)
    {
        ReadSheetFlags(frame);
        int depth = 0;
        while (true)
        {
            recordType = recordStream.ReadUInt16(buffer);
            ushort code = recordType;
            switch (code)
            {
                case 10:
                case 574:
                    throw new IOException(CellsColor.GetText("", 3));
                case 4103:
                    ReadFontRecord(frame.GetLineFormat());
                    continue;
                case 4106:
                    ReadStyleRecord(frame.GetFillFormat());
                    continue;
                case 4147:
                    depth++;
                    WriteEmptyRecord();
                    continue;
                case 4148:
                    WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }

                    continue;
                case 4198:
                    FlushRecords(frame.GetFillFormat());
                    continue;
            }

            payloadLength = recordStream.ReadUInt16(buffer);
            recordStream.SeekRelative((int)payloadLength);
        }
    }

    /// <summary>
    /// The first byte chooses where the parsed label goes. The next type code is consumed without a
    /// check, and ReadRecordBody then reads that record's body through ReadCell.
    /// </summary>
    private void ReadFormats()
    {
        ReadNextRecord();
        byte textKind = recordData[0];
        recordType = recordStream.ReadUInt16(buffer);
        CellRecord text = new CellRecord(context, book);
        text.SetDefault(true);
        ReadRecordBody(text, false);
        switch (textKind)
        {
            case 0:
            case 1:
                // Kinds 0 and 1 are stored only when their link carries text. They are keyed by
                // kind, and Hashtable.Add throws if the same kind arrives twice.
                if (text.GetLink() == null || !text.GetLink().HasText)
                {
                    return;
                }

                if (entryMap == null)
                {
                    entryMap = new Hashtable();
                }

                entryMap.Add((int)textKind, text);
                return;
            case 2:
                text.AttachTo((Book2)book.GetFrame(), false, false);
                return;
            case 3:
                // For kind 3 only a real font index (not -1) is copied to the frame; the rest of
                // the label is dropped.
                if (text.GetFontIndex() != -1)
                {
                    book.GetFrame().SetTextFontIndex(text.GetFontIndex());
                }

                return;
        }
    }

    /// <summary>
    /// This walks the same depth-counted group as ReadCellRecord but handles label-specific
    /// records. A nested frame (4146) runs ReadCellRecord, which keeps its own depth counter and
    /// returns once its group closes.
    /// </summary>
    private void ReadRecordBody(CellRecord text, bool isFirst)
    {
        ReadCell(text);
        int depth = 0;
        while (true)
        {
            recordType = recordStream.ReadUInt16(buffer);
            ushort code = recordType;
            switch (code)
            {
                case 10:
                case 574:
                    throw new IOException(CellsColor.GetText("", 10));
                case 2155:
                    ReadStringValue(text.GetLabelContents());
                    continue;
                case 2205:
                    ReadNextRecord();
                    // The raw payload is kept as bytes, using the length set by ReadNextRecord.
                    text.LayoutData = new byte[(int)payloadLength];
                    Array.Copy(recordData, 0, text.LayoutData, 0, (int)payloadLength);
                    continue;
                case 2213:
                    ReadNextRecord();
                    text.ExtensionData = new byte[(int)payloadLength];
                    Array.Copy(recordData, 0, text.ExtensionData, 0, (int)payloadLength);
                    continue;
                case 4109:
                    text.SetText(ReadString());
                    continue;
                case 4134:
                    text.SetFontIndex(ReadIndex());
                    text.Font = FindItem(text.GetFontIndex());
                    continue;
                case 4135:
                    ReadHeader(text.GetLink());
                    // Only links with target 4 on labels that are not deleted are collected, in a
                    // list created on first use.
                    if (text.GetLink().LinkTarget == 4 && !text.IsDeleted())
                    {
                        if (columnFormats == null)
                        {
                            columnFormats = new ArrayList();
                        }

                        columnFormats.Add(text.GetLink());
                    }

                    continue;
                case 4146:
                    text.HasFrame = true;
                    ReadCellRecord((Book2)text);
                    continue;
                case 4147:
                    WriteEmptyRecord();
                    depth++;
                    continue;
                case 4148:
                    WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }

                    continue;
                case 4175:
                    ReadShape((Book2)text, isFirst);
                    continue;
                case 4176:
                    ReadRuns(text);
                    continue;
                case 4177:
                    ReadTextRecord(text);
                    continue;
            }

            payloadLength = recordStream.ReadUInt16(buffer);
            recordStream.SeekRelative((int)payloadLength);
        }
    }

    /// <summary>
    /// The loop visits 4-byte steps from offset 2 while offset &lt; payloadLength - 4. Each run
    /// takes its font from offset+2 and ends at the position at offset+4, and starts where the
    /// previous run ended. The first run starts at 0. For example, a 14-byte payload visits offsets
    /// 2 and 6, giving two runs.
    /// </summary>
    private void ReadRuns(CellRecord text)
    {
        ReadNextRecord();
        text.SetRuns(new ArrayList());
        int start = 0;
        int end = 0;
        for (int offset = 2; offset < payloadLength - 4; offset += 4)
        {
            start = end;
            end = BitConverter.ToUInt16(recordData, offset + 4);
            CellRange2 run = new CellRange2(start, end - start, context, true);
            run.GetFormat().Apply(context.GetFont((int)BitConverter.ToUInt16(recordData, offset + 2)));
            text.GetRuns().Add(run);
        }
    }

    private void ReadStringValue(CharData data)
    {
        // The record is consumed even when there is no target, so the stream stays aligned.
        ReadNextRecord();
        if (data == null)
        {
            return;
        }

        data.HasText = true;
        data.TextFlags = recordData[12];
        int length = BitConverter.ToUInt16(recordData, 14);
        if (length == 0)
        {
            return;
        }

        // A nonzero byte 16 means UTF-16 text at two bytes per character; zero means one byte per
        // character. The text starts at offset 17, so 5 UTF-16 characters need at least 27 bytes
        // in both payloadLength and recordData.
        int byteCount = recordData[16] != 0 ? 2 * length : length;
        if (17 + byteCount > (int)payloadLength || 17 + byteCount > recordData.Length)
        {
            throw new IOException(CellsColor.GetText("", 10));
        }

        if (recordData[16] != 0)
        {
            data.Text = Encoding.Unicode.GetString(recordData, 17, 2 * length);
            return;
        }

        data.Text = Encoding.ASCII.GetString(recordData, 17, length);
    }

    private void ReadHeader(CharData data)
    {
        ReadNextRecord();
        data.LinkTarget = recordData[0];
        data.PrimaryIndex = BitConverter.ToUInt16(recordData, 2);
        data.SecondaryIndex = BitConverter.ToUInt16(recordData, 4);
    }

    private void ReadTextRecord(CellRecord text)
    {
        ReadNextRecord();
        // A clear bit 0 in byte 2 means the format follows the source data. Otherwise the index at
        // bytes 4–5 is always stored, but its format string is applied only when the lookup
        // returns a non-empty string.
        text.IsSourceLinked = (recordData[2] & 1) == 0;
        if (!text.IsSourceLinked)
        {
            int formatIndex = BitConverter.ToUInt16(recordData, 4);
            string formatCode = FindStyleName(formatIndex);
            if (formatCode != null && formatCode != "")
            {
                text.SetNumberFormat(formatCode);
            }

            text.SetNumberFormatIndex(formatIndex);
        }

        // The copy starts at offset 6, so it includes the 2-byte length itself. For example,
        // formulaLength 3 copies bytes 6–10 and requires at least 11 bytes.
        int formulaLength = BitConverter.ToUInt16(recordData, 6);
        if (formulaLength != 0)
        {
            if (6 + formulaLength + 2 > (int)payloadLength || 6 + formulaLength + 2 > recordData.Length)
            {
                throw new IOException(CellsColor.GetText("", 10));
            }

            text.Formula = new byte[formulaLength + 2];
            Array.Copy(recordData, 6, text.Formula, 0, text.Formula.Length);
        }
    }
}
