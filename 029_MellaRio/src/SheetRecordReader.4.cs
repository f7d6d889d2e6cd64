/*
 * Decodes binary chart records from recordStream into ShapeFormat, CellFormat15, the layout writer
 * and the book. Most methods call ReadNextRecord, then read bit flags and little-endian fields at
 * fixed offsets of the shared recordData buffer, so each call overwrites the previous record's
 * bytes. Several methods pick a 2D shape type, and WriteRecord later maps that type to its 3D
 * counterpart, so it must run after them. ReadSheetRecord and ReadHeader read record type words
 * directly, and ReadSheetRecord dispatches on them in a loop. That loop tracks begin/end nesting
 * and stops when the nesting closes.
 */
using System;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
    private void WriteFlagRecord(ShapeFormat format)
    {
        // Bit 0 picks between solid and wireframe 3D surface, and bit 1 sets selection. Masking
        // with 1 leaves only 0 or 1, so the switch covers every value.
        byte textBoxFormat;
        ReadNextRecord();
        switch ((textBoxFormat = recordData[0]) & 1)
        {
            case 1:
                format.AssignShapeType(CellChar.Surface3D);
                break;
            case 0:
                format.AssignShapeType(CellChar.SurfaceWireframe3D);
                break;
        }
        format.IsSelected((textBoxFormat & 2) != 0);
    }

    private void WriteVisibility(ShapeFormat format)
    {
        ReadNextRecord();
        // Bit 0 drives IsLocked. The shape type is always RadarFilled, whatever the flags say.
        format.IsLocked((recordData[0] & 1) != 0);
        format.AssignShapeType(CellChar.RadarFilled);
    }

    private void WriteVisibilityAndLock(ShapeFormat format)
    {
        ReadNextRecord();
        // Same record layout as WriteVisibility, plus bit 1 for selection. The type here is plain
        // Radar.
        format.IsLocked((recordData[0] & 1) != 0);
        format.IsSelected((recordData[0] & 2) != 0);
        format.AssignShapeType(CellChar.Radar);
    }

    private void WriteBorderStyle(ShapeFormat format)
    {
        ReadNextRecord();
        // The type comes from bits 0 and 1, with bit 0 checked first. Bit 0 clear gives Area,
        // whatever bit 1 holds. Bit 0 set with bit 1 clear gives AreaStacked, and both set gives
        // Area100. Bit 2 sets selection on its own.
        bool logarithmicScaleH = (recordData[0] & 1) != 0;
        bool logarithmicScaleV = (recordData[0] & 2) != 0;
        format.IsSelected((recordData[0] & 4) != 0);
        if (!logarithmicScaleH)
        {
            format.AssignShapeType(CellChar.Area);
        }
        else if (!logarithmicScaleV)
        {
            format.AssignShapeType(CellChar.AreaStacked);
        }
        else
        {
            format.AssignShapeType(CellChar.Area100);
        }
    }

    private void ReadCellValue(ShapeFormat format)
    {
        ReadNextRecord();
        CellValue4 lineFormat = null;
        byte mergeFlags;
        // Byte 0 values 0 to 2 set a flag and pick the matching sub-object. Value 3 picks the
        // soft-edge object with no flag. Any other value leaves lineFormat null, and the method
        // returns without reading further.
        switch (mergeFlags = recordData[0])
        {
            case 0:
                format.SetSelectableFlag(true);
                lineFormat = format.Shadow();
                break;
            case 1:
                format.SetLinkedFlag(true);
                lineFormat = format.Outline();
                break;
            case 2:
                format.SetConnectorFlag(true);
                lineFormat = format.Fill();
                break;
            case 3:
                lineFormat = format.GetOrCreateSoftEdge();
                break;
        }
        if (lineFormat == null)
        {
            return;
        }
        // The next type word is read and consumed here, before ReadBorderStyle. It must equal
        // 4103, or the method throws IOException.
        recordType = recordStream.ReadUInt16(buffer);
        if (recordType != 4103)
        {
            throw new IOException(CellsColor.b("뽵碗읓䉙쐛\x185d蕟䤡☣\x2299ㅥ麧ᙩ\u2cab꜀\ua7c8졂铆ꭀ㑉簉㵋\u2a4d잏릑\uad53蹕돗랙ꕋ븋", 16));
        }
        ReadBorderStyle(lineFormat);
    }

    private void WriteCellAttributes(ShapeFormat format)
    {
        ReadNextRecord();
        // Byte 4 bit 0 selects Bubble; otherwise the type is Scatter. In the Scatter case, the
        // size, container and other bits of byte 4 are ignored.
        if ((recordData[4] & 1) != 0)
        {
            format.IsSelected((recordData[4] & 4) != 0);
            format.IsHorizontallyFlipped((recordData[4] & 2) != 0);
            format.AssignShapeType(CellChar.Bubble);
            format.Size(BitConverter.ToUInt16(recordData, 0));
            // Byte 2 picks the container kind. Values other than 1 and 2 leave it unchanged.
            switch (recordData[2])
            {
                case 1:
                    format.Container(CodeKind.Area);
                    break;
                case 2:
                    format.Container(CodeKind.Width);
                    break;
            }
        }
        else
        {
            format.AssignShapeType(CellChar.Scatter);
        }
    }

    private void WriteNumericValue(ShapeFormat format)
    {
        ReadNextRecord();
        // Byte 0 equal to 0 returns at once and applies nothing else. Values 1 and 2 pick the
        // type. Any other value keeps the current type but still applies the fields below.
        switch (recordData[0])
        {
            case 0:
                return;
            case 1:
                format.AssignShapeType(CellChar.PieOfPie);
                break;
            case 2:
                format.AssignShapeType(CellChar.BarOfPie);
                break;
        }
        // When byte 1 is not 1, byte 2 chooses the geometry and where the weight is read from.
        // Value 0 reads an Int16 at offset 4, value 1 an Int16 at offset 6, and value 2 a double
        // at offset 12. Value 3 reads no weight and turns automatic weight off.
        if (recordData[1] != 1)
        {
            switch (recordData[2])
            {
                case 0:
                    format.Geometry(NumericKind.Position);
                    format.LineWeight(BitConverter.ToInt16(recordData, 4));
                    break;
                case 1:
                    format.Geometry(NumericKind.Value);
                    format.LineWeight(BitConverter.ToInt16(recordData, 6));
                    break;
                case 2:
                    format.Geometry(NumericKind.Percent);
                    format.LineWeight(BitConverter.ToDouble(recordData, 12));
                    break;
                case 3:
                    format.Geometry(NumericKind.Custom);
                    format.IsAutoWeight(false);
                    break;
            }
        }
        // These three fields are applied whenever byte 0 is nonzero. The read at offset 20 needs a
        // payload of at least 21 bytes.
        format.Scale(BitConverter.ToUInt16(recordData, 8));
        format.Width(BitConverter.ToUInt16(recordData, 10));
        format.IsSelected((recordData[20] & 1) != 0);
    }

    private void WriteRowInfo(ShapeFormat format)
    {
        ReadNextRecord();
        format.Rotation(BitConverter.ToUInt16(recordData, 0));
        format.Inset(BitConverter.ToUInt16(recordData, 2));
        format.IsSelected((recordData[4] & 1) != 0);
        format.IsResizable((recordData[4] & 2) != 0);
        // Reads back the inset set two lines above. A zero inset gives Pie, and any nonzero inset,
        // such as 50, gives Doughnut.
        if (format.Inset() == 0)
        {
            format.AssignShapeType(CellChar.Pie);
        }
        else
        {
            format.AssignShapeType(CellChar.Doughnut);
        }
    }

    private void WriteCellStyle(ShapeFormat format)
    {
        ReadNextRecord();
        // Decoded the same way as WriteBorderStyle, with bit 0 checked before bit 1, but for the
        // line-with-markers types.
        bool styleTemplate = (recordData[0] & 1) != 0;
        bool textureTemplate = (recordData[0] & 2) != 0;
        format.IsSelected((recordData[0] & 4) != 0);
        CellChar y;
        if (!styleTemplate)
        {
            y = CellChar.LineMarkers;
        }
        else if (!textureTemplate)
        {
            y = CellChar.LineMarkersStacked;
        }
        else
        {
            y = CellChar.LineMarkers100;
        }
        format.AssignShapeType(y);
    }

    private void SkipPadding(ShapeFormat format)
    {
        // Advances the stream by 12 bytes without calling ReadNextRecord, so recordData and format
        // are left untouched.
        recordStream.SeekRelative(12);
    }

    private void WriteRecord(ShapeFormat format)
    {
        ReadNextRecord();
        // Six consecutive Int16 fields fill offsets 0 to 11, and byte 12 holds the flags.
        // Right-angle axes are set when bit 0 is clear, which is the inverse of the other flags.
        book.SetRotation(BitConverter.ToInt16(recordData, 0));
        book.SetElevation(BitConverter.ToInt16(recordData, 2));
        book.SetPerspective(BitConverter.ToInt16(recordData, 4));
        book.SetHeightPercent(BitConverter.ToInt16(recordData, 6));
        book.SetDepthPercent(BitConverter.ToInt16(recordData, 8));
        book.SetGapDepth(BitConverter.ToInt16(recordData, 10));
        book.SetAutoScaling((recordData[12] & 4) != 0);
        book.SetWalls2D((recordData[12] & 32) != 0);
        book.SetRightAngleAxes((recordData[12] & 1) == 0);
        bool axisOrientation = (recordData[12] & 2) != 0;
        // Converts the 2D type assigned by an earlier record into its 3D form. Types without a
        // case, such as Radar or Scatter, are left unchanged. Column becomes Column3DClustered
        // when flag bit 1 is set, and Column3D otherwise.
        switch (format.ShapeType())
        {
            case CellChar.Area:
                format.AssignShapeType(CellChar.Area3D);
                return;
            case CellChar.AreaStacked:
                format.AssignShapeType(CellChar.Area3DStacked);
                return;
            case CellChar.Area100:
                format.AssignShapeType(CellChar.Area3D100);
                return;
            case CellChar.Bar:
                format.AssignShapeType(CellChar.Bar3D);
                return;
            case CellChar.BarStacked:
                format.AssignShapeType(CellChar.Bar3DStacked);
                return;
            case CellChar.Bar100:
                format.AssignShapeType(CellChar.Bar3D100);
                return;
            case CellChar.Column:
                if (axisOrientation)
                {
                    format.AssignShapeType(CellChar.Column3DClustered);
                    return;
                }
                format.AssignShapeType(CellChar.Column3D);
                return;
            case CellChar.ColumnStacked:
                format.AssignShapeType(CellChar.Column3DStacked);
                return;
            case CellChar.Column100:
                format.AssignShapeType(CellChar.Column3D100);
                return;
            case CellChar.Line:
            case CellChar.LineStacked:
            case CellChar.Line100:
            case CellChar.LineMarkers:
            case CellChar.LineMarkersStacked:
            case CellChar.LineMarkers100:
                format.AssignShapeType(CellChar.Line3D);
                return;
            case CellChar.Pie:
                format.AssignShapeType(CellChar.Pie3D);
                return;
            case CellChar.PieExploded:
                format.AssignShapeType(CellChar.Pie3DExploded);
                return;
            case CellChar.Surface3D:
                // Uses the elevation and rotation just stored on the book. For example, elevation
                // 90 with rotation 0 gives the contour type; any other view keeps Surface3D.
                if (book.GetElevation() == 90 && book.GetRotation() == 0)
                {
                    format.AssignShapeType(CellChar.SurfaceContour);
                }
                return;
            case CellChar.SurfaceWireframe3D:
                if (book.GetElevation() == 90 && book.GetRotation() == 0)
                {
                    format.AssignShapeType(CellChar.SurfaceContourWireframe);
                }
                return;
        }
    }

    private void WriteAlignment(ShapeFormat format)
    {
        ReadNextRecord();
        // The Int16 at offset 0 is negated before it is stored, so a stored 25 gives a brightness
        // of -25. The negation happens in int, so -32768 becomes 32768 rather than overflowing.
        format.Brightness(-BitConverter.ToInt16(recordData, 0));
        format.Width(BitConverter.ToInt16(recordData, 2));
        bool picF = (recordData[4] & 1) != 0;
        bool sourceLinked = (recordData[4] & 2) != 0;
        bool addRemoveFormat = (recordData[4] & 4) != 0;
        format.IsSelected((recordData[4] & 8) != 0);
        CellChar y;
        // Bit 0 chooses the Bar family over the Column family. Within either family, bit 1 clear
        // gives the plain type, bit 1 set with bit 2 clear gives stacked, and both set gives the
        // 100 variant.
        if (picF)
        {
            if (!sourceLinked)
            {
                y = CellChar.Bar;
            }
            else if (!addRemoveFormat)
            {
                y = CellChar.BarStacked;
            }
            else
            {
                y = CellChar.Bar100;
            }
        }
        else if (!sourceLinked)
        {
            y = CellChar.Column;
        }
        else if (!addRemoveFormat)
        {
            y = CellChar.ColumnStacked;
        }
        else
        {
            y = CellChar.Column100;
        }
        format.AssignShapeType(y);
    }

    private void ReadSheetRecord()
    {
        int depth;
        ILayoutWriter chBeg;
        CellRecord cellRecord;
        ushort recType;
        // The legend is filled from the first record via ReadStyleData. Then the loop reads type
        // words until the matching end record closes the nesting.
        book.SetChartFlag(true);
        chBeg = book.GetLegend();
        ReadStyleData(chBeg);
        depth = 0;
        cellRecord = new CellRecord(context, book);
        while (true)
        {
            // The type word is stored in recordType and kept locally. Each case either handles the
            // body itself or, by default, reads a UInt16 length and skips that many bytes.
            recType = (recordType = recordStream.ReadUInt16(buffer));
            switch (recType)
            {
                case 4146:
                    ReadCellRecord(cellRecord);
                    break;
                case 4147:
                    // Type 4147 increases the nesting depth and 4148 decreases it. When 4148
                    // brings the depth back to 0, the collected cellRecord is applied to the
                    // legend and the method returns. For example, the sequence 4147, 4147, 4148,
                    // 4148 returns on the fourth record.
                    depth++;
                    WriteEmptyRecord();
                    break;
                case 4148:
                    WriteRowMarker();
                    depth--;
                    if (depth == 0)
                    {
                        cellRecord.ApplyTo(chBeg, true);
                        return;
                    }
                    break;
                case 4133:
                    ReadRecordBody(cellRecord, false);
                    break;
                case 4175:
                    WriteLayout(chBeg);
                    break;
                case 2213:
                    ReadNextRecord();
                    // The payload is copied into a fresh array because recordData is reused by the
                    // next ReadNextRecord call.
                    cellRecord.TextPropertiesData = new byte[payloadLength];
                    Array.Copy(recordData, 0, cellRecord.TextPropertiesData, 0, (int)payloadLength);
                    break;
                case 2205:
                    ReadNextRecord();
                    cellRecord.LayoutData = new byte[payloadLength];
                    Array.Copy(recordData, 0, cellRecord.LayoutData, 0, (int)payloadLength);
                    break;
                case 10:
                case 574:
                    // Type values 10 and 574 end parsing with an IOException instead of being
                    // skipped.
                    throw new IOException(CellsColor.b("잞ᙠၢ齤\u0ae6뵨Ｊꩬﲮ거ꅲ꡴氶\u070f碡ᩣ﷥ꡧҩ뭫ꡭꋯꡱෳ\u2db5ꅷ什ﶋ㕽辿㦁\u0b03㬅空勇ꘉ媋κ쾏恑ї᎓㊕㦗⦙䞛\u2b1d", 0));
                default:
                    payloadLength = recordStream.ReadUInt16(buffer);
                    recordStream.SeekRelative((int)payloadLength);
                    break;
            }
        }
    }

    private void ReadStyleData(ILayoutWriter layout)
    {
        ReadNextRecord();
        // The flags byte at offset 18 sets the vertical flag unconditionally.
        byte flags = recordData[18];
        layout.SetVertical((flags & 16) != 0);
        int x = BitConverter.ToInt32(recordData, 0);
        int y = BitConverter.ToInt32(recordData, 4);
        // Position, size and auto flags are applied only when both X and Y are non-negative. A
        // negative X or Y leaves them all as they were.
        if (x >= 0 && y >= 0)
        {
            layout.SetX(x);
            layout.SetY(y);
            int width = BitConverter.ToInt32(recordData, 8);
            // A zero width or height is not written, so the layout keeps its existing value.
            if (width != 0)
            {
                layout.SetWidth(width);
            }
            int height = BitConverter.ToInt32(recordData, 12);
            if (height != 0)
            {
                layout.SetHeight(height);
            }
            layout.SetAutoX((flags & 4) != 0);
            layout.SetAutoY((flags & 8) != 0);
        }
        // Byte 16 selects the docking position, and values not listed leave the position
        // unchanged. Value 7 depends on IsAutoPositioned, read after the flags above have been
        // applied: it gives NotDocked when the layout is not auto-positioned, and Right when it
        // is.
        switch (recordData[16])
        {
            case 0:
                layout.SetPosition(AlignmentKind2.Bottom);
                break;
            case 1:
                layout.SetPosition(AlignmentKind2.Corner);
                break;
            case 2:
                layout.SetPosition(AlignmentKind2.Top);
                break;
            case 3:
                layout.SetPosition(AlignmentKind2.Right);
                break;
            case 4:
                layout.SetPosition(AlignmentKind2.Left);
                break;
            case 7:
                if (!layout.IsAutoPositioned())
                {
                    layout.SetPosition(AlignmentKind2.NotDocked);
                }
                else
                {
                    layout.SetPosition(AlignmentKind2.Right);
                }
                break;
        }
    }

    private void ReadHeader()
    {
        // Marks a record as pending, then skips two bytes before the type word. The next type must
        // be 4146, or the method throws IOException. The cast to Book2 throws InvalidCastException
        // if the plot area is of another type.
        hasPendingRecord = true;
        recordStream.SeekRelative(2);
        ushort recType;
        if ((recType = recordStream.ReadUInt16(buffer)) != 4146)
        {
            throw new IOException(CellsColor.b("鶮謰颲蕶ꂸചഺﶼ\u0afe\ue540빂\u0f44코ڦᖸﲺ㩼ꩾ㉀ࡂຄⅆ㩈ڊᑌ\u200f轒༔葖藘࿚補쁞ꕠ뭢솤울㙦䍨៪唬恮᭰\u0db2烴甶飸꽺≼逾쥀܂㍄ω儈ᅊड़\u2e4c෎摐癒ᥔ⥖", 8));
        }
        ReadCellRecord((Book2)book.GetPlotArea());
    }

    private void WriteNumericCell(CellFormat15 format)
    {
        ReadNextRecord();
        // Byte 40 carries the flags. For bits 0 to 4, a clear bit means the matching double
        // (minimum, maximum, major unit, minor unit, cross value at offsets 0, 8, 16, 24 and 32)
        // is taken from the record. A set bit leaves that value untouched.
        byte frameType = recordData[40];
        bool logScale = (frameType & 32) != 0;
        format.IsLogarithmic(logScale);
        if ((frameType & 1) == 0)
        {
            // With logarithmic scale (bit 5), the stored double is an exponent of ten. For
            // example, a stored 2.0 gives a minimum of 100, and a stored -1.0 gives 0.1.
            if (logScale)
            {
                format.MinimumValue(Math.Pow(10.0, BitConverter.ToDouble(recordData, 0)));
            }
            else
            {
                format.MinimumValue(BitConverter.ToDouble(recordData, 0));
            }
        }
        if ((frameType & 2) == 0)
        {
            if (logScale)
            {
                format.MaximumValue(Math.Pow(10.0, BitConverter.ToDouble(recordData, 8)));
            }
            else
            {
                format.MaximumValue(BitConverter.ToDouble(recordData, 8));
            }
        }
        if ((frameType & 4) == 0)
        {
            if (logScale)
            {
                format.MajorUnit(Math.Pow(10.0, BitConverter.ToDouble(recordData, 16)));
            }
            else
            {
                format.MajorUnit(BitConverter.ToDouble(recordData, 16));
            }
        }
        if ((frameType & 8) == 0)
        {
            if (logScale)
            {
                format.MinorUnit(Math.Pow(10.0, BitConverter.ToDouble(recordData, 24)));
            }
            else
            {
                format.MinorUnit(BitConverter.ToDouble(recordData, 24));
            }
        }
        if ((frameType & 16) == 0)
        {
            if (logScale)
            {
                format.CrossValue(Math.Pow(10.0, BitConverter.ToDouble(recordData, 32)));
            }
            else
            {
                format.CrossValue(BitConverter.ToDouble(recordData, 32));
            }
        }
        format.IsReversed((frameType & 64) != 0);
        // Bit 6 sets reversal. Bit 7 set makes the axis cross at the maximum; when it is clear,
        // the crossing setting is left unchanged.
        if ((frameType & 128) != 0)
        {
            format.CrossesAt(FillKind3.Maximum);
        }
    }
}
