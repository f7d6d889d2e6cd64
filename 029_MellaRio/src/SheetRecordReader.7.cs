/*
 * Decodes fixed-layout binary records into fill, line and shape settings. ReadStyleRecord and
 * ReadFillRecord load the next record into recordData, read flag bits from byte 10 and a type code
 * from byte 8, and take each colour either as a palette index or as raw RGB bytes. ReadRecords
 * walks recordStream, skipping each payload by its length prefix and tracking nesting with a depth
 * counter until the counter returns to zero. The Apply methods inspect a shape's text-body format
 * and change its ShapeType to a more specific variant (3D, markers, exploded, wrapped, bordered)
 * when the format calls for it.
 */
using System;
using System.Drawing;
using System.IO;
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    /// <summary>
    /// Fills a FillFormat2 from the next record. Bit 0 of byte 10 makes the fill automatic and ends
    /// the method. Otherwise byte 8 selects none, custom or one of the pattern presets, and colours
    /// are read only when the fill is custom and its details are a pattern.
    /// </summary>
    private void ReadStyleRecord(FillFormat2 fill)
    {
        // ReadNextRecord must run first because every read below indexes recordData, and offsets
        // up to byte 15 are used.
        ReadNextRecord();
        bool automatic = (recordData[10] & 1) != 0;
        // Visibility comes from bit 1 and is set before the automatic check, so it is kept even
        // when the method returns early.
        fill.Visible = (recordData[10] & 2) != 0;
        if (automatic)
        {
            fill.FillType = ChangeKind.Automatic;
            return;
        }

        // Byte 8 values 2 to 18 map to pattern presets. A value above 18 matches no case and
        // leaves FillType and Details as they were.
        switch (recordData[8])
        {
            case 0:
                fill.FillType = ChangeKind.None;
                break;
            case 1:
                fill.FillType = ChangeKind.Custom;
                break;
            case 2:
                fill.Details.SetPattern(RecordCode2.Percent50);
                break;
            case 3:
                fill.Details.SetPattern(RecordCode2.Percent75);
                break;
            case 4:
                fill.Details.SetPattern(RecordCode2.Percent25);
                break;
            case 5:
                fill.Details.SetPattern(RecordCode2.DarkHorizontal);
                break;
            case 6:
                fill.Details.SetPattern(RecordCode2.DarkVertical);
                break;
            case 7:
                fill.Details.SetPattern(RecordCode2.DarkDownwardDiagonal);
                break;
            case 8:
                fill.Details.SetPattern(RecordCode2.DarkUpwardDiagonal);
                break;
            case 9:
                fill.Details.SetPattern(RecordCode2.DiagonalCross);
                break;
            case 10:
                fill.Details.SetPattern(RecordCode2.Trellis);
                break;
            case 11:
                fill.Details.SetPattern(RecordCode2.LightHorizontal);
                break;
            case 12:
                fill.Details.SetPattern(RecordCode2.LightVertical);
                break;
            case 13:
                fill.Details.SetPattern(RecordCode2.LightDownwardDiagonal);
                break;
            case 14:
                fill.Details.SetPattern(RecordCode2.LightUpwardDiagonal);
                break;
            case 15:
                fill.Details.SetPattern(RecordCode2.SmallGrid);
                break;
            case 16:
                fill.Details.SetPattern(RecordCode2.ThinDiagonalCross);
                break;
            case 17:
                fill.Details.SetPattern(RecordCode2.Percent12);
                break;
            case 18:
                fill.Details.SetPattern(RecordCode2.Percent6);
                break;
        }

        // Colours are read only for a custom fill whose details are a pattern. Any other
        // combination leaves the existing colours untouched.
        if (fill.FillType != ChangeKind.Custom)
        {
            return;
        }
        if (fill.Details.Kind != FillKind.Pattern)
        {
            return;
        }

        // For the foreground, the 32-bit value at offset 0 holds the RGB bytes and the 16-bit
        // value at offset 12 holds an index. A zero RGB with an index below 64 becomes an indexed
        // colour: RGB 0 with index 10 gives ColorKind.Indexed 10, while RGB 0 with index 64 falls
        // through to RGB black.
        int foreRgb = BitConverter.ToInt32(recordData, 0);
        int foreIndex = BitConverter.ToUInt16(recordData, 12);
        if (foreRgb == 0 && foreIndex < 64)
        {
            fill.Details.GetColors().ForeColor.SetColor(ColorKind.Indexed, (int)BitConverter.ToUInt16(recordData, 12));
        }
        else
        {
            ColorFormat foreColor = fill.Details.GetColors().ForeColor;
            // ReadRgbColor reads bytes 0, 1 and 2 as red, green and blue with full alpha, so byte
            // 3 of the 32-bit value affects only the zero test above.
            Color color = ReadRgbColor(recordData, 0);
            foreColor.SetColor(ColorKind.Rgb, color.ToArgb());
        }

        // The background follows the same rule, using the RGB bytes at offset 4 and the index at
        // offset 14.
        int backRgb = BitConverter.ToInt32(recordData, 4);
        int backIndex = BitConverter.ToUInt16(recordData, 14);
        if (backRgb == 0 && backIndex < 64)
        {
            fill.Details.GetColors().BackColor.SetColor(ColorKind.Indexed, (int)BitConverter.ToUInt16(recordData, 14));
            return;
        }
        ColorFormat backColor = fill.Details.GetColors().BackColor;
        Color background = ReadRgbColor(recordData, 4);
        backColor.SetColor(ColorKind.Rgb, background.ToArgb());
    }

    /// <summary>
    /// Reads the next record and passes the line pattern, line width, fill colour and line colour
    /// to the StyleWriter, in that order. When bit 0 of byte 10 is set, nothing is written.
    /// </summary>
    private void ReadFillRecord(StyleWriter writer)
    {
        ReadNextRecord();
        if ((recordData[10] & 1) != 0)
        {
            return;
        }

        // Byte 8 selects the line pattern. Values above 9 make no SetLine call here, so the writer
        // keeps whatever pattern it had.
        switch (recordData[8])
        {
            case 0:
                writer.SetLine(CellAttribute.Solid);
                break;
            case 1:
                writer.SetLine(CellAttribute.Dash);
                break;
            case 2:
                writer.SetLine(CellAttribute.Dot);
                break;
            case 3:
                writer.SetLine(CellAttribute.DashDot);
                break;
            case 4:
                writer.SetLine(CellAttribute.DashDotDot);
                break;
            case 5:
                writer.SetLine(CellAttribute.None);
                break;
            case 6:
                writer.SetLine(CellAttribute.DarkGray);
                break;
            case 7:
                writer.SetLine(CellAttribute.MediumGray);
                break;
            case 8:
                writer.SetLine(CellAttribute.LightGray);
                break;
            case 9:
                writer.SetLine(CellAttribute.LongDash);
                break;
        }

        // The 16-bit value at offset 16 is divided by 20 with integer division, so 30 yields 1 and
        // any value below 20 yields 0.
        writer.SetLine(BitConverter.ToUInt16(recordData, 16) / 20);

        // Bit 4 of byte 10 turns the fill off. Otherwise the index at offset 14 is looked up in
        // the palette field, and index 255 means the colour comes from bytes 4 to 6 as RGB
        // instead.
        if ((recordData[10] & 16) != 0)
        {
            writer.SetFill(ChangeKind.None);
        }
        else
        {
            int fillIndex = BitConverter.ToUInt16(recordData, 14);
            if (fillIndex != 255)
            {
                writer.SetFill(palette.GetColor(fillIndex));
            }
            else
            {
                writer.SetFill(Color.FromArgb((int)recordData[4], (int)recordData[5], (int)recordData[6]));
            }
        }

        // Bit 5 of byte 10 turns the line colour off and ends the method. Otherwise the index at
        // offset 12 is resolved: 79 maps directly to black, 255 means RGB from bytes 0 to 2, and
        // any other value is looked up in the palette.
        if ((recordData[10] & 32) != 0)
        {
            writer.SetLine(ChangeKind.None);
            return;
        }

        int lineIndex = BitConverter.ToUInt16(recordData, 12);
        if (lineIndex == 79)
        {
            writer.SetLine(Color.Black);
            return;
        }
        if (lineIndex != 255)
        {
            writer.SetLine(palette.GetColor(lineIndex));
            return;
        }
        writer.SetLine(Color.FromArgb((int)recordData[0], (int)recordData[1], (int)recordData[2]));
    }

    /// <summary>
    /// Each of these four helpers only advances recordStream by a fixed number of bytes without
    /// reading them. ReadRecords uses the 2-byte skips for record types 4147 and 4148.
    /// </summary>
    private void WriteBlankRecord()
    {
        recordStream.SeekRelative(2);
    }

    /// <summary>
    /// Advances 18 bytes, unlike the 2-byte skips around it.
    /// </summary>
    private void WriteSpecialRecord()
    {
        recordStream.SeekRelative(18);
    }

    private void WriteEmptyRecord()
    {
        recordStream.SeekRelative(2);
    }

    private void WriteRowMarker()
    {
        recordStream.SeekRelative(2);
    }

    /// <summary>
    /// Grows book.Shapes with new ShapeFormat entries until index is in range, then returns the
    /// entry at index. For example, with 2 shapes and index 4, missing is 3, so shapes 2, 3 and 4
    /// are created. An index already in range adds nothing.
    /// </summary>
    private ShapeFormat GetOrAddSheet(int index)
    {
        if (index >= book.Shapes.Count)
        {
            int missing = index - book.Shapes.Count + 1;
            for (int i = 0; i < missing; i++)
            {
                ShapeFormat sheet = new ShapeFormat(book.Shapes);
                book.Shapes.Add(sheet);
            }
        }
        return book.Shapes.GetItem(index);
    }

    /// <summary>
    /// Searches context.StyleNames in order and returns the text of the first entry whose Index
    /// matches. An index with no match yields an empty string rather than null.
    /// </summary>
    private string FindStyleName(int index)
    {
        foreach (StringRecord3 entry in context.StyleNames)
        {
            if (entry.Index == index)
            {
                return entry.Text;
            }
        }
        return "";
    }

    /// <summary>
    /// Skips records until the nesting opened by type 4147 is closed by a matching 4148. Depth
    /// starts at 0, so the method returns only when a 4148 brings it back to 0. A 4148 seen before
    /// any 4147 takes depth to -1, and the loop continues.
    /// </summary>
    private void ReadRecords()
    {
        int depth = 0;
        while (true)
        {
            // The type is written to the recordType field and also copied into a local for the
            // tests below.
            recordType = recordStream.ReadUInt16(buffer);
            ushort type = recordType;
            // Types 10 and 574 stop the scan by throwing an IOException with an empty message.
            if (type == 10 || type == 574)
            {
                throw new IOException("");
            }

            switch (type)
            {
                // Records of type 4147 and 4148 are stepped over by a fixed 2 bytes rather than by
                // a length prefix.
                case 4147:
                    WriteEmptyRecord();
                    depth++;
                    break;
                case 4148:
                    WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        return;
                    }
                    break;
                // Every other type is followed by a 16-bit payload length, which is stored in
                // payloadLength and then skipped.
                default:
                    payloadLength = recordStream.ReadUInt16(buffer);
                    recordStream.SeekRelative((int)payloadLength);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps 0, 1 and 2 to days, months and years. Any other value, including a negative one, falls
    /// back to days.
    /// </summary>
    private DateUnit MapAlignment(int value)
    {
        switch (value)
        {
            case 0:
                return DateUnit.Days;
            case 1:
                return DateUnit.Months;
            case 2:
                return DateUnit.Years;
        }
        return DateUnit.Days;
    }

    /// <summary>
    /// Builds an opaque colour from three consecutive bytes read as red, green and blue, so offset
    /// + 2 must lie within data.
    /// </summary>
    private Color ReadRgbColor(byte[] data, int offset)
    {
        return Color.FromArgb((int)data[offset], (int)data[offset + 1], (int)data[offset + 2]);
    }

    /// <summary>
    /// Reads a signed 16-bit index at offset and resolves it through context.Palette, whereas
    /// ReadFillRecord uses the palette field.
    /// </summary>
    private Color ReadPaletteColor(byte[] data, int offset)
    {
        int index = BitConverter.ToInt16(data, offset);
        return context.Palette.GetColor(index);
    }

    /// <summary>
    /// Promotes a column, bar, area, cone, cylinder, pyramid or line type to its 3D variant when
    /// the text-body format is 3D, choosing standard, stacked or percent-stacked from the grouping.
    /// Shapes without a format, non-3D formats, other shape types and unlisted groupings keep their
    /// type.
    /// </summary>
    private void ApplyCellStyles(ShapeFormat shape)
    {
        CellFormat12 format = shape.PeekTextBody();
        if (format == null)
        {
            return;
        }

        switch (shape.ShapeType)
        {
            case CellChar.Column:
                if (!format.Is3D)
                {
                    return;
                }
                switch (format.GetGrouping())
                {
                    case ValueKind9.Standard:
                        shape.AssignShapeType(CellChar.Column3D);
                        return;
                    case ValueKind9.Stacked:
                        shape.AssignShapeType(CellChar.Column3DStacked);
                        return;
                    case ValueKind9.PercentStacked:
                        shape.AssignShapeType(CellChar.Column3DPercentStacked);
                        return;
                }
                return;
            case CellChar.Bar:
                if (!format.Is3D)
                {
                    return;
                }
                switch (format.GetGrouping())
                {
                    case ValueKind9.Standard:
                        shape.AssignShapeType(CellChar.Bar3D);
                        return;
                    case ValueKind9.Stacked:
                        shape.AssignShapeType(CellChar.Bar3DStacked);
                        return;
                    case ValueKind9.PercentStacked:
                        shape.AssignShapeType(CellChar.Bar3DPercentStacked);
                        return;
                }
                return;
            case CellChar.Area:
                if (!format.Is3D)
                {
                    return;
                }
                // Area and line also treat Clustered as standard and StackedPercent as
                // percent-stacked, while the other families ignore those two groupings.
                switch (format.GetGrouping())
                {
                    case ValueKind9.Standard:
                    case ValueKind9.Clustered:
                        shape.AssignShapeType(CellChar.Area3D);
                        return;
                    case ValueKind9.Stacked:
                        shape.AssignShapeType(CellChar.Area3DStacked);
                        return;
                    case ValueKind9.PercentStacked:
                    case ValueKind9.StackedPercent:
                        shape.AssignShapeType(CellChar.Area3DPercentStacked);
                        return;
                }
                return;
            case CellChar.Cone:
                if (!format.Is3D)
                {
                    return;
                }
                switch (format.GetGrouping())
                {
                    case ValueKind9.Standard:
                        shape.AssignShapeType(CellChar.Cone3D);
                        return;
                    case ValueKind9.Stacked:
                        shape.AssignShapeType(CellChar.Cone3DStacked);
                        return;
                    case ValueKind9.PercentStacked:
                        shape.AssignShapeType(CellChar.Cone3DPercentStacked);
                        return;
                }
                return;
            case CellChar.Cylinder:
                if (!format.Is3D)
                {
                    return;
                }
                switch (format.GetGrouping())
                {
                    case ValueKind9.Standard:
                        shape.AssignShapeType(CellChar.Cylinder3D);
                        return;
                    case ValueKind9.Stacked:
                        shape.AssignShapeType(CellChar.Cylinder3DStacked);
                        return;
                    case ValueKind9.PercentStacked:
                        shape.AssignShapeType(CellChar.Cylinder3DPercentStacked);
                        return;
                }
                return;
            case CellChar.Pyramid:
                if (!format.Is3D)
                {
                    return;
                }
                switch (format.GetGrouping())
                {
                    case ValueKind9.Standard:
                        shape.AssignShapeType(CellChar.Pyramid3D);
                        return;
                    case ValueKind9.Stacked:
                        shape.AssignShapeType(CellChar.Pyramid3DStacked);
                        return;
                    case ValueKind9.PercentStacked:
                        shape.AssignShapeType(CellChar.Pyramid3DPercentStacked);
                        return;
                }
                return;
            case CellChar.Line:
                if (!format.Is3D)
                {
                    return;
                }
                switch (format.GetGrouping())
                {
                    case ValueKind9.Standard:
                    case ValueKind9.Clustered:
                        shape.AssignShapeType(CellChar.Line3D);
                        return;
                    case ValueKind9.Stacked:
                        shape.AssignShapeType(CellChar.Line3DStacked);
                        return;
                    case ValueKind9.PercentStacked:
                    case ValueKind9.StackedPercent:
                        shape.AssignShapeType(CellChar.Line3DPercentStacked);
                        return;
                }
                return;
        }
    }

    /// <summary>
    /// Switches the three scatter types to their marker variants only when the format has a line
    /// format and its line pattern is Solid. A missing format or line format, or any other pattern,
    /// returns without change.
    /// </summary>
    private void ApplyFontStyle(ShapeFormat shape)
    {
        CellFormat12 format = shape.PeekTextBody();
        if (format == null)
        {
            return;
        }
        if (format.GetLineFormat() == null)
        {
            return;
        }
        if (format.GetLineStyle().GetLinePattern() != CellAttribute.Solid)
        {
            return;
        }

        switch (shape.ShapeType)
        {
            case CellChar.Scatter:
                shape.AssignShapeType(CellChar.ScatterMarkers);
                return;
            case CellChar.ScatterSmooth:
                shape.AssignShapeType(CellChar.ScatterSmoothMarkers);
                return;
            case CellChar.ScatterStraight:
                shape.AssignShapeType(CellChar.ScatterStraightMarkers);
                return;
        }
    }

    /// <summary>
    /// Marks pie, 3D pie and doughnut shapes as exploded when the format has a pie format with a
    /// non-zero explosion. A zero explosion or a missing pie format leaves the type alone.
    /// </summary>
    private void ApplyFillStyle(ShapeFormat shape)
    {
        CellFormat12 format = shape.PeekTextBody();
        if (format == null)
        {
            return;
        }
        if (format.GetPieFormat() == null)
        {
            return;
        }
        if (format.GetPieLayout().GetExplosion() == 0)
        {
            return;
        }

        CellChar type = shape.ShapeType;
        // Pie3D is tested before the switch, so it always maps to Pie3DExploded and never reaches
        // the Pie case.
        if (type == CellChar.Pie3D)
        {
            shape.AssignShapeType(CellChar.Pie3DExploded);
            return;
        }
        switch (type)
        {
            case CellChar.Pie:
                shape.AssignShapeType(CellChar.PieExploded);
                return;
            case CellChar.Doughnut:
                shape.AssignShapeType(CellChar.DoughnutExploded);
                return;
        }
    }

    /// <summary>
    /// Sets the type to Wrapped whenever the format reports wrapping, whatever the current
    /// ShapeType is. A shape without a format is skipped.
    /// </summary>
    private void ApplyWrapFlag(ShapeFormat shape)
    {
        CellFormat12 format = shape.PeekTextBody();
        if (format == null)
        {
            return;
        }
        if (format.IsWrapped())
        {
            shape.AssignShapeType(CellChar.Wrapped);
        }
    }

    /// <summary>
    /// Applies the same solid-line test as ApplyFontStyle. A line format whose pattern is Solid
    /// gives Bordered, whatever the current ShapeType is.
    /// </summary>
    private void ApplyAlignmentFlags(ShapeFormat shape)
    {
        CellFormat12 format = shape.PeekTextBody();
        if (format == null)
        {
            return;
        }
        // Because || short-circuits, GetLineStyle is called only when GetLineFormat is not null.
        bool unchanged = format.GetLineFormat() == null
            || format.GetLineStyle().GetLinePattern() != CellAttribute.Solid;
        if (!unchanged)
        {
            shape.AssignShapeType(CellChar.Bordered);
        }
    }
}
