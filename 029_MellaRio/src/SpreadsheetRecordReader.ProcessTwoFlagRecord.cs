/*
 * Decodes fixed-layout chart and sheet records from the byte stream into option, format and part
 * objects. Each Process method first calls ReadPayload and then reads recordData at fixed offsets,
 * testing single bits of a flag byte to pick a FunctionId and set related options.
 * ProcessCellRecord reads the kind chosen earlier by one of the other methods and swaps in its 3D
 * counterpart, so it has to run after the record that set the base kind. ReadSheetRecord reads
 * record ids in a loop and hands each id to a handler, counting nesting depth until the outermost
 * block closes. The methods share recordId, recordData, recordLength, buffer and reader.
 */
using System;
using System.IO;

internal partial class SpreadsheetRecordReader
{
    private void ProcessTwoFlagRecord(ChartOptions options)
    {
        // ReadPayload has to run before recordData is read. Bit 0 clear gives the wireframe kind
        // and bit 0 set gives the plain surface kind; for example a flag byte of 0x03 gives
        // Surface with Reversed true.
        this.ReadPayload();
        if ((this.recordData[0] & 1) == 0)
        {
            options.SetKind(FunctionId.SurfaceWireframe);
        }
        else
        {
            options.SetKind(FunctionId.Surface);
        }
        options.Reversed(!((this.recordData[0] & 2) == 0));
    }

    /// <summary>
    /// Whatever the payload holds, the kind is always RadarFilled, and only bit 0 (Shadow) is read.
    /// </summary>
    private void ProcessSingleFlagRecord(ChartOptions options)
    {
        this.ReadPayload();
        options.Shadow(!((this.recordData[0] & 1) == 0));
        options.SetKind(FunctionId.RadarFilled);
    }

    /// <summary>
    /// Uses the same bit 0 for Shadow as the filled variant and adds bit 1 for Reversed, then
    /// always sets Radar.
    /// </summary>
    private void ProcessTwoFlagsRecord(ChartOptions options)
    {
        this.ReadPayload();
        options.Shadow(!((this.recordData[0] & 1) == 0));
        options.Reversed(!((this.recordData[0] & 2) == 0));
        options.SetKind(FunctionId.Radar);
    }

    /// <summary>
    /// Bit 0 means stacked, bit 1 means percent and bit 2 means reversed. The percent bit counts
    /// only when stacked is set: 0x02 gives Area, 0x03 gives AreaStacked100 and 0x05 gives a
    /// reversed AreaStacked.
    /// </summary>
    private void ProcessThreeFlagsRecord(ChartOptions options)
    {
        this.ReadPayload();
        bool stacked = !((this.recordData[0] & 1) == 0);
        bool percent = !((this.recordData[0] & 2) == 0);
        options.Reversed(!((this.recordData[0] & 4) == 0));
        if (!stacked)
        {
            options.SetKind(FunctionId.Area);
            return;
        }
        if (percent)
        {
            options.SetKind(FunctionId.AreaStacked100);
            return;
        }
        options.SetKind(FunctionId.AreaStacked);
    }

    /// <summary>
    /// Selectors 0 to 2 each set one side flag and choose a label; selector 3 chooses the title
    /// label with no flag. Any other selector leaves element null, so no further record is read.
    /// </summary>
    private void ProcessSubRecordSequence(ChartOptions options)
    {
        this.ReadPayload();
        ElementRecord element = null;
        byte selector = this.recordData[0];
        switch (selector)
        {
            case 0:
                options.SetTransparent(true);
                element = options.TertiaryLabel();
                break;
            case 1:
                options.SetFlagged(true);
                element = options.PrimaryLabel();
                break;
            case 2:
                options.SetAutoSize(true);
                element = options.SecondaryLabel();
                break;
            case 3:
                element = options.TitleLabel();
                break;
            default:
                break;
        }
        if (element != null)
        {
            // Once a label is chosen, the next id in the stream must be 4103 or an IOException is
            // thrown; the fill pattern that follows is then read into that element. This
            // overwrites recordId.
            this.recordId = this.reader.ReadUInt16(this.buffer);
            if (this.recordId != 4103)
            {
                throw new IOException("");
            }
            this.ReadFillPattern(element);
        }
    }

    private void ProcessFormatRecord(ChartOptions options)
    {
        this.ReadPayload();
        // The flag byte sits at offset 4. When bit 0 is clear the kind becomes Scatter and nothing
        // else in the payload is applied.
        bool bubbles = !((this.recordData[4] & 1) == 0);
        byte sizeMode;
        if (!bubbles)
        {
            options.SetKind(FunctionId.Scatter);
            return;
        }
        options.Reversed(!((this.recordData[4] & 4) == 0));
        options.SizeWithWindow(!((this.recordData[4] & 2) == 0));
        options.SetKind(FunctionId.Bubble);
        // The first two bytes hold the scale and byte 2 holds the size mode. Mode 1 sizes by area
        // and mode 2 by width; any other value leaves LineFormat unset.
        options.ScalePercent(BitConverter.ToUInt16(this.recordData, 0));
        sizeMode = this.recordData[2];
        if (sizeMode == 1)
        {
            options.LineFormat(GradientDirection.SizeByArea);
            return;
        }
        if (sizeMode != 2)
        {
            return;
        }
        options.LineFormat(GradientDirection.SizeByWidth);
    }

    private void ProcessNumberRecord(ChartOptions options)
    {
        this.ReadPayload();
        // A byte 0 of 0 returns before anything else is applied. A value of 1 or 2 sets a
        // split-pie kind, and any other value keeps the existing kind while the rest of the fields
        // are still read.
        byte kind = this.recordData[0];
        switch (kind)
        {
            case 0:
                return;
            case 1:
                options.SetKind(FunctionId.PieOfPie);
                break;
            case 2:
                options.SetKind(FunctionId.BarOfPie);
                break;
        }
        // When byte 1 is not 1, byte 2 selects the split mode and where its value lies: position
        // is an Int16 at offset 4, value is a double at offset 12, percent is an Int16 at offset
        // 6, and custom turns off auto scale without reading a value.
        if (this.recordData[1] != 1)
        {
            switch (this.recordData[2])
            {
                case 0:
                    options.FillFormat(ViewMode4.Position);
                    options.ScaleFactor(BitConverter.ToInt16(this.recordData, 4));
                    break;
                case 1:
                    options.FillFormat(ViewMode4.Value);
                    options.ScaleFactor(BitConverter.ToDouble(this.recordData, 12));
                    break;
                case 2:
                    options.FillFormat(ViewMode4.Percent);
                    options.ScaleFactor(BitConverter.ToInt16(this.recordData, 6));
                    break;
                case 3:
                    options.FillFormat(ViewMode4.Custom);
                    options.UseAutoScale(false);
                    break;
            }
        }
        // These fields are applied in every case except kind 0, so the payload must hold at least
        // 21 bytes (the last read is byte 20).
        options.HoleSizePercent(BitConverter.ToUInt16(this.recordData, 8));
        options.ZoomPercent(BitConverter.ToUInt16(this.recordData, 10));
        options.Reversed(!((this.recordData[20] & 1) == 0));
    }

    private void ProcessDimensionRecord(ChartOptions options)
    {
        this.ReadPayload();
        // Rotation and depth are both UInt16 values. The kind depends on the depth read back from
        // options: 0 gives Pie and any other value, such as 50, gives Doughnut.
        options.Rotation(BitConverter.ToUInt16(this.recordData, 0));
        options.DepthPercent(BitConverter.ToUInt16(this.recordData, 2));
        options.Reversed(!((this.recordData[4] & 1) == 0));
        options.ShowLabels(!((this.recordData[4] & 2) == 0));
        if (options.DepthPercent() == 0)
        {
            options.SetKind(FunctionId.Pie);
            return;
        }
        options.SetKind(FunctionId.Doughnut);
    }

    private void ProcessBorderRecord(ChartOptions options)
    {
        this.ReadPayload();
        // Uses the same bit layout as the area method: bit 0 stacked, bit 1 percent (only when
        // stacked) and bit 2 reversed. For example 0x01 gives LineStacked.
        bool stacked = !((this.recordData[0] & 1) == 0);
        bool percent = !((this.recordData[0] & 2) == 0);
        options.Reversed(!((this.recordData[0] & 4) == 0));
        FunctionId kind = FunctionId.Line;
        if (stacked)
        {
            if (percent)
            {
                kind = FunctionId.LineStacked100;
            }
            else
            {
                kind = FunctionId.LineStacked;
            }
        }
        options.SetKind(kind);
    }

    /// <summary>
    /// Reads no payload and leaves options untouched; it only advances the reader past 12 bytes.
    /// </summary>
    private void SkipPadding(ChartOptions options)
    {
        this.reader.SkipBytes(12);
    }

    private void ProcessCellRecord(ChartOptions options)
    {
        this.ReadPayload();
        // Six Int16 values sit at the even offsets 0 to 10, and the flag bits sit in byte 12.
        this.Workbook.pva(BitConverter.ToInt16(this.recordData, 0));
        this.Workbook.ptj(BitConverter.ToInt16(this.recordData, 2));
        this.Workbook.ptz(BitConverter.ToInt16(this.recordData, 4));
        this.Workbook.ptd(BitConverter.ToInt16(this.recordData, 6));
        this.Workbook.ptm(BitConverter.ToInt16(this.recordData, 8));
        this.Workbook.pve(BitConverter.ToInt16(this.recordData, 10));
        this.Workbook.pvw(!((this.recordData[12] & 4) == 0));
        this.Workbook.ptm(!((this.recordData[12] & 32) == 0));
        // Bit 0 is passed inverted: a set bit gives false.
        this.Workbook.pta((this.recordData[12] & 1) == 0);
        bool clustered = !((this.recordData[12] & 2) == 0);
        // Maps the kind set by an earlier record to its 3D form. Kinds not listed here stay
        // unchanged.
        FunctionId kind = options.Kind();
        switch (kind)
        {
            case FunctionId.Area:
                options.SetKind(FunctionId.Area3D);
                return;
            case FunctionId.AreaStacked:
                options.SetKind(FunctionId.AreaStacked3D);
                return;
            case FunctionId.AreaStacked100:
                options.SetKind(FunctionId.AreaStacked100_3D);
                return;
            case FunctionId.Bar:
                options.SetKind(FunctionId.Bar3D);
                return;
            case FunctionId.BarStacked:
                options.SetKind(FunctionId.BarStacked3D);
                return;
            case FunctionId.BarStacked100:
                options.SetKind(FunctionId.BarStacked100_3D);
                return;
            case FunctionId.Column:
                // Bit 1 of byte 12 is the only thing that picks the clustered 3D column kind over
                // the plain 3D column kind.
                if (clustered)
                {
                    options.SetKind(FunctionId.Column3DClustered);
                    return;
                }
                options.SetKind(FunctionId.Column3D);
                return;
            case FunctionId.ColumnStacked:
                options.SetKind(FunctionId.ColumnStacked3D);
                return;
            case FunctionId.ColumnStacked100:
                options.SetKind(FunctionId.ColumnStacked100_3D);
                return;
            // All six line variants, with or without markers or stacking, collapse to the single
            // Line3D kind.
            case FunctionId.LineMarkers:
            case FunctionId.LineMarkersStacked:
            case FunctionId.LineMarkersStacked100:
            case FunctionId.Line:
            case FunctionId.LineStacked:
            case FunctionId.LineStacked100:
                options.SetKind(FunctionId.Line3D);
                return;
            case FunctionId.Pie:
                options.SetKind(FunctionId.Pie3D);
                return;
            case FunctionId.PieExploded:
                options.SetKind(FunctionId.PieExploded3D);
                return;
            case FunctionId.Surface:
                // A surface becomes a contour only when pvv() returns 90 and pvt() returns 0;
                // otherwise it stays Surface.
                if (this.Workbook.pvv() == 90 && this.Workbook.pvt() == 0)
                {
                    options.SetKind(FunctionId.SurfaceContour);
                }
                return;
            case FunctionId.SurfaceWireframe:
                if (this.Workbook.pvv() == 90 && this.Workbook.pvt() == 0)
                {
                    options.SetKind(FunctionId.SurfaceContourWireframe);
                }
                return;
        }
    }

    private void ProcessMarginRecord(ChartOptions options)
    {
        this.ReadPayload();
        // The Int16 at offset 0 is negated before it is stored as Overlap, so a stored 25 becomes
        // -25.
        options.Overlap(-BitConverter.ToInt16(this.recordData, 0));
        options.ZoomPercent(BitConverter.ToInt16(this.recordData, 2));
        bool transposed = !((this.recordData[4] & 1) == 0);
        bool stacked = !((this.recordData[4] & 2) == 0);
        bool percent = !((this.recordData[4] & 4) == 0);
        options.Reversed(!((this.recordData[4] & 8) == 0));
        FunctionId kind;
        // Bit 0 of byte 4 picks bar over column, then stacked and percent choose among three kinds
        // each. For example 0x03 gives BarStacked and 0x06 gives ColumnStacked100.
        if (transposed)
        {
            if (!stacked)
            {
                kind = FunctionId.Bar;
            }
            else if (!percent)
            {
                kind = FunctionId.BarStacked;
            }
            else
            {
                kind = FunctionId.BarStacked100;
            }
        }
        else if (!stacked)
        {
            kind = FunctionId.Column;
        }
        else if (!percent)
        {
            kind = FunctionId.ColumnStacked;
        }
        else
        {
            kind = FunctionId.ColumnStacked100;
        }
        options.SetKind(kind);
    }

    private void ReadSheetRecord()
    {
        // The position record has to be read before the loop, because the loop reads record ids
        // straight after it.
        this.Workbook.pva(true);
        BinaryPart binaryPart = this.Workbook.put();
        this.ProcessPositionRecord(binaryPart);
        int depth = 0;
        StyledCell2 styledCell = new StyledCell2(this.Styles, this.Workbook);
        while (true)
        {
            this.recordId = this.reader.ReadUInt16(this.buffer);
            ushort id = this.recordId;
            switch (id)
            {
                // Either of these ids inside the block aborts the read with an IOException.
                case 10:
                case 574:
                    throw new IOException("");
                case 2205:
                    this.ReadPayload();
                    // The payload is copied into an array of its own, sized to recordLength, and
                    // kept on styledCell.
                    styledCell.leadingBytes = new byte[this.recordLength];
                    Array.Copy(this.recordData, 0, styledCell.leadingBytes, 0, this.recordLength);
                    break;
                case 2213:
                    this.ReadPayload();
                    styledCell.trailingBytes = new byte[this.recordLength];
                    Array.Copy(this.recordData, 0, styledCell.trailingBytes, 0, this.recordLength);
                    break;
                case 4133:
                    this.ReadRecordValue(styledCell, false);
                    break;
                case 4146:
                    this.ReadRecordChain(styledCell);
                    break;
                case 4147:
                    // Ids 4147 and 4148 open and close nested blocks. For the sequence 4147, 4147,
                    // 4148, 4148, depth goes 1, 2, 1, 0, and only the final close copies the data
                    // into binaryPart and returns.
                    depth++;
                    this.WriteEndOfBlock();
                    break;
                case 4148:
                    this.WriteTerminator();
                    depth--;
                    if (depth == 0)
                    {
                        styledCell.CopyBinaryData(binaryPart, true);
                        return;
                    }
                    break;
                case 4175:
                    this.PositionRenderTarget(binaryPart);
                    break;
                // An unrecognised id is stepped over by reading its length and skipping that many
                // bytes. The loop ends only by return or by an exception.
                default:
                    this.recordLength = this.reader.ReadUInt16(this.buffer);
                    this.reader.SkipBytes(this.recordLength);
                    break;
            }
        }
    }

    private void ProcessPositionRecord(BinaryPart part)
    {
        this.ReadPayload();
        // Bit 4 of byte 18 sets IsLocked. It is applied even when the position below is ignored.
        part.IsLocked = !((this.recordData[18] & 16) == 0);
        int left = BitConverter.ToInt32(this.recordData, 0);
        int top = BitConverter.ToInt32(this.recordData, 4);
        // The bounds and auto flags are applied only when both left and top are non-negative. A
        // zero bottom or right leaves that edge as it was.
        if (left >= 0 && top >= 0)
        {
            part.SetLeftRaw(left);
            part.SetTopRaw(top);
            int extent = BitConverter.ToInt32(this.recordData, 8);
            if (extent != 0)
            {
                part.SetBottomRaw(extent);
            }
            extent = BitConverter.ToInt32(this.recordData, 12);
            if (extent != 0)
            {
                part.SetRightRaw(extent);
            }
            part.SetIsHorizontalAuto(!((this.recordData[18] & 4) == 0));
            part.SetIsVerticalAuto(!((this.recordData[18] & 8) == 0));
        }
        // Byte 16 selects the alignment. Values 0 to 4 map directly, and 7 gives Distributed
        // unless the part is auto-sized, in which case it gives Right. Values 5, 6 and above 7
        // leave the mode unchanged.
        byte mode = this.recordData[16];
        switch (mode)
        {
            case 0:
                part.SetModeDirect(AlignmentKind.General);
                return;
            case 1:
                part.SetModeDirect(AlignmentKind.Left);
                return;
            case 2:
                part.SetModeDirect(AlignmentKind.Center);
                return;
            case 3:
                part.SetModeDirect(AlignmentKind.Right);
                return;
            case 4:
                part.SetModeDirect(AlignmentKind.Fill);
                return;
            case 7:
                if (!part.GetIsAutoSized())
                {
                    part.SetModeDirect(AlignmentKind.Distributed);
                    return;
                }
                part.SetModeDirect(AlignmentKind.Right);
                return;
            default:
                return;
        }
    }

    private void ReadBeginRecord()
    {
        // hasPending is set first, then 2 bytes are skipped. The id that follows must be 4146 or
        // an IOException is thrown, and the chain is read into the object returned by pul().
        this.hasPending = true;
        this.reader.SkipBytes(2);
        ushort id = this.reader.ReadUInt16(this.buffer);
        if (id != 4146)
        {
            throw new IOException("");
        }
        this.ReadRecordChain(this.Workbook.pul());
    }

    private void ProcessDoubleRecord(ChartElementFormat format)
    {
        this.ReadPayload();
        // Byte 40 holds the flags. Bit 5 goes to IsHidden and also makes each applied value 10
        // raised to the stored double, so a stored 2.0 becomes 100.
        byte flags = this.recordData[40];
        bool logScale = !((flags & 32) == 0);
        format.IsHidden(logScale);
        // Each of bits 0 to 4 guards one double, at offsets 0, 8, 16, 24 and 32 in turn. A clear
        // bit applies the value and a set bit leaves that property untouched.
        if ((flags & 1) == 0)
        {
            if (logScale)
            {
                format.NumericValue(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 0)));
            }
            else
            {
                format.NumericValue(BitConverter.ToDouble(this.recordData, 0));
            }
        }
        if ((flags & 2) == 0)
        {
            if (logScale)
            {
                format.AlternateValue(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 8)));
            }
            else
            {
                format.AlternateValue(BitConverter.ToDouble(this.recordData, 8));
            }
        }
        if ((flags & 4) == 0)
        {
            if (logScale)
            {
                format.Width(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 16)));
            }
            else
            {
                format.Width(BitConverter.ToDouble(this.recordData, 16));
            }
        }
        if ((flags & 8) == 0)
        {
            if (logScale)
            {
                format.MinimumSize(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 24)));
            }
            else
            {
                format.MinimumSize(BitConverter.ToDouble(this.recordData, 24));
            }
        }
        if ((flags & 16) == 0)
        {
            if (logScale)
            {
                format.ScaleRaw(Math.Pow(10.0, BitConverter.ToDouble(this.recordData, 32)));
            }
            else
            {
                format.ScaleRaw(BitConverter.ToDouble(this.recordData, 32));
            }
        }
        // Bit 6 sets IsLocked. Bit 7 switches ValueMode2 to Double; when bit 7 is clear,
        // ValueMode2 is not called at all.
        format.IsLocked(!((flags & 64) == 0));
        if ((flags & 128) != 0)
        {
            format.ValueMode2(ValueKind5.Double);
        }
    }
}
