internal partial class CellStyle9
{
    /// <summary>
    /// Returns the pixel span from startOffset within column startIndex to endOffset within column
    /// endIndex, where offsets are fractions of Units.eel and each partial product is rounded half
    /// up before truncation. If both ends share a column, only the offset difference counts: on a
    /// 64-pixel column, offsets of a quarter and three quarters of Units.eel give 32.
    /// </summary>
    internal int SumSpan(int startIndex, int startOffset, int endIndex, int endOffset)
    {
        int lastIndex = 0, cursor = 0, count = 0;
        int total = 0;
        int size = 0;
        SheetDataWriter writer = GetMetrics().jsq();
        if (endIndex == startIndex)
        {
            size = writer.GetColumnSpanPixels(startIndex);
            return (int)((endOffset - startOffset) * size / Units.eel + 0.5);
        }
        // The first column contributes only the part right of startOffset, so an offset of zero
        // counts its whole width.
        size = writer.GetColumnSpanPixels(startIndex);
        total += size - (int)(startOffset * size / Units.eel + 0.5);
        lastIndex = startIndex;
        startIndex++;
        count = 0;
        // aoge positions cursor at or before the first stored entry for startIndex, so entries
        // with vlp() below startIndex are stepped over rather than counted.
        writer.Cells.aoge(startIndex, out cursor);
        while (cursor < writer.Cells.Count)
        {
            Cell cell = writer.Cells.aogh(cursor);
            if (cell.vlp() >= startIndex)
            {
                // The break relies on writer.Cells being ordered by vlp(); entries at or past
                // endIndex are left to the range call and the final column.
                if (cell.vlp() >= endIndex)
                {
                    break;
                }
                count++;
                // Entries flagged by vlx() still raise count, so their indexes are excluded from
                // the range call below, but they add no width.
                if (!cell.vlx())
                {
                    total += TextHelper.ayjn(cell.vlr(), GetFormat());
                }
            }
            cursor++;
        }
        // The range passed to aoge starts count indexes after the first full column and ends just
        // before endIndex; the true flag is what differs from SumSpanReverse.
        total += writer.Cells.aoge(lastIndex + count + 1, endIndex - 1, true, true);
        size = writer.GetColumnSpanPixels(endIndex);
        // The last column contributes only the part left of endOffset.
        total += (int)(endOffset * size / Units.eel + 0.5);
        return total;
    }

    /// <summary>
    /// Follows the same steps as SumSpan but sizes the end columns with GetColumnWidthScaled and
    /// passes false as the range flag to aoge. Unlike SumSpan, an inverted range yields 0 instead
    /// of being summed.
    /// </summary>
    internal int SumSpanReverse(int startIndex, int startOffset, int endIndex, int endOffset)
    {
        int lastIndex = 0, cursor = 0, count = 0;
        int total = 0;
        int size = 0;
        SheetDataWriter writer = GetMetrics().jsq();
        if (endIndex == startIndex)
        {
            size = writer.GetColumnWidthScaled(startIndex);
            return (int)((endOffset - startOffset) * size / Units.eel + 0.5);
        }
        if (endIndex < startIndex)
        {
            return 0;
        }
        size = writer.GetColumnWidthScaled(startIndex);
        total += size - (int)(startOffset * size / Units.eel + 0.5);
        lastIndex = startIndex;
        startIndex++;
        count = 0;
        writer.Cells.aoge(startIndex, out cursor);
        while (cursor < writer.Cells.Count)
        {
            Cell cell = writer.Cells.aogh(cursor);
            if (cell.vlp() >= startIndex)
            {
                if (cell.vlp() >= endIndex)
                {
                    break;
                }
                count++;
                if (!cell.vlx())
                {
                    total += TextHelper.ayjn(cell.vlr(), GetFormat());
                }
            }
            cursor++;
        }
        total += writer.Cells.aoge(lastIndex + count + 1, endIndex - 1, false, true);
        size = writer.GetColumnWidthScaled(endIndex);
        total += (int)(endOffset * size / Units.eel + 0.5);
        return total;
    }

    /// <summary>
    /// Walks forward distance pixels from (index, offset) and returns the column reached in
    /// result[0] and the offset within it, scaled to Units.eel, in result[1]. Indexes are capped at
    /// 16383.
    /// </summary>
    internal int[] SearchPosition(int index, int offset, int distance)
    {
        int[] result = new int[2];
        int size = 0;
        SheetDataWriter writer = GetMetrics().jsq();
        if (offset != 0)
        {
            size = writer.GetColumnWidthScaled(index);
            // remainder is the width still to the right of offset in the starting column; if
            // distance fits inside it, the answer stays in that column with the offset moved
            // forward.
            int remainder = (int)(size - size * offset / Units.eel + 0.5);
            if (distance <= remainder)
            {
                result[0] = index;
                result[1] = (int)(distance * Units.eel / size + offset + 0.5);
                return result;
            }
            index++;
            // After leaving a partial column, the walk starts at the next column's left edge, so
            // the loop below always measures whole columns.
            distance -= remainder;
        }
        int cursor = 0;
        writer.Cells.aoge(index, out cursor);
        while (true)
        {
            double length;
            if (cursor >= writer.Cells.Count)
            {
                length = writer.Cells.aoge(index, false);
            }
            else
            {
                Cell cell = writer.Cells.aogh(cursor);
                // A column with no stored entry at cursor takes the width aoge gives for index;
                // the cursor only advances when it matched, so each stored entry is used at most
                // once.
                if (cell.vlp() != index)
                {
                    length = writer.Cells.aoge(index, false);
                }
                else
                {
                    cursor++;
                    if (cell.vlx())
                    {
                        length = 0d;
                    }
                    else
                    {
                        length = cell.vlm;
                    }
                }
            }
            size = TextHelper.ayjn(length, GetFormat());
            distance -= size;
            if (distance <= 0)
            {
                break;
            }
            index++;
            // Walking past 16383 clamps the result to the far edge of the last column instead of
            // returning an index out of range.
            if (index > 16383)
            {
                result[0] = 16383;
                result[1] = (int)Units.eel;
                return result;
            }
        }
        // Landing exactly on a boundary puts the result at offset 0 of the next column, except at
        // 16383, where the far edge is returned instead.
        if (distance == 0)
        {
            if (index == 16383)
            {
                result[0] = 16383;
                result[1] = (int)Units.eel;
                return result;
            }
            result[0] = index + 1;
            return result;
        }
        result[0] = index;
        // distance is negative here, so distance + size is how far into the last column the walk
        // reached: 30 pixels into a 50-pixel column gives three fifths of Units.eel.
        result[1] = (int)((distance + size) * Units.eel / size + 0.5);
        return result;
    }

    /// <summary>
    /// Walks backward distance twips from (index, offset) across rows sized by GetRowHeightTwips
    /// and returns [row, offset scaled to Units.eem]. A walk that runs past row 0, or ends exactly
    /// on row 0's top edge, returns [0, 0].
    /// </summary>
    internal int[] FindPosition(int index, int offset, int distance)
    {
        int[] result = new int[2];
        int size = 0;
        SheetDataWriter writer = GetMetrics().jsq();
        if (offset != 0)
        {
            size = writer.GetRowHeightTwips(index);
            // part is the height above offset in the starting row, which is how far the walk can
            // go without leaving it.
            int part = (int)(size * offset / Units.eem + 0.5);
            if (distance <= part)
            {
                result[0] = index;
                // The new offset equals (part - distance) rescaled to Units.eem.
                result[1] = (int)((part - distance) * Units.eem / size + 0.5);
                return result;
            }
            // Consumes the part above offset so the loop can start at the bottom of the previous
            // row.
            distance -= part;
        }
        index--;
        while (index >= 0)
        {
            size = writer.GetRowHeightTwips(index);
            distance -= size;
            if (distance <= 0)
            {
                break;
            }
            index--;
        }
        // Leftover distance means the walk ran out of rows above index 0.
        if (distance > 0)
        {
            return result;
        }
        if (distance == 0 && index <= 0)
        {
            return result;
        }
        result[0] = index;
        if (distance != 0)
        {
            // -distance is how far below the reached row's top edge the walk stopped: with 20-twip
            // rows, offset 0 and distance 30, the walk ends 10 twips into the second row above,
            // which is half of Units.eem.
            result[1] = (int)(-distance * Units.eem / size + 0.5);
        }
        return result;
    }

    /// <summary>
    /// Mirrors FindPosition for columns, using GetColumnWidthScaled and Units.eel. A zero distance
    /// returns the input position unchanged instead of entering the walk.
    /// </summary>
    internal int[] FindBound(int index, int offset, int distance)
    {
        int[] result = new int[2];
        if (distance == 0)
        {
            result[0] = index;
            result[1] = offset;
            return result;
        }
        int size = 0;
        SheetDataWriter writer = GetMetrics().jsq();
        if (offset != 0)
        {
            size = writer.GetColumnWidthScaled(index);
            int part = (int)(size * offset / Units.eel + 0.5);
            if (distance <= part)
            {
                result[0] = index;
                result[1] = (int)((part - distance) * Units.eel / size + 0.5);
                return result;
            }
            distance -= part;
        }
        index--;
        while (index >= 0)
        {
            size = writer.GetColumnWidthScaled(index);
            distance -= size;
            if (distance <= 0)
            {
                break;
            }
            index--;
        }
        if (distance > 0)
        {
            return result;
        }
        if (distance == 0 && index <= 0)
        {
            return result;
        }
        result[0] = index;
        if (distance != 0)
        {
            result[1] = (int)(-distance * Units.eel / size + 0.5);
        }
        return result;
    }

    /// <summary>
    /// Scales by rfs() and rounds half up; negative values truncate toward zero instead.
    /// </summary>
    private int ScaleToInt(double value)
    {
        return (int)(value * GetFormat().rfs() + 0.5);
    }

    /// <summary>
    /// Inverse of ScaleToInt apart from its rounding.
    /// </summary>
    internal double FromUnits(double value)
    {
        return value / GetFormat().rfs();
    }

    /// <summary>
    /// ScaleRound and ToPoints undo each other up to the integer rounding in ScaleRound.
    /// </summary>
    private int ScaleRound(double value)
    {
        return (int)(value * GetFormat().rfs() / 2.5399999618530273 + 0.5);
    }

    internal double ToPoints(int value)
    {
        return value * 2.5399999618530273 / GetFormat().rfs();
    }

    /// <summary>
    /// Writes an 8-byte header, four 32-bit values and an 8-byte trailer, so the 32 returned always
    /// matches the bytes advanced. Only bytes 2 to 4 of the header and bytes 2 and 3 of the trailer
    /// are set; the rest keep whatever the buffer held.
    /// </summary>
    internal int WriteSpacing(byte[] buffer, int offset, RectangleBounds bounds)
    {
        buffer[offset + 2] = 15;
        buffer[offset + 3] = 240;
        buffer[offset + 4] = 16;
        offset += 8;
        // Each value adds a share of Top or Bottom, weighted by an atzc() getter over 4000, to the
        // previous anchor. The third and fourth values build on first and second, so they must be
        // computed in this order.
        int first = bounds.Left + (int)(bounds.Top * (GetView().atzc().efi() / 4000f) + 0.5);
        // BitConverter writes in the platform's byte order.
        System.Array.Copy(System.BitConverter.GetBytes(first), 0, buffer, offset, 4);
        offset += 4;
        int second = bounds.Right + (int)(bounds.Bottom * (GetView().atzc().efg() / 4000f) + 0.5);
        System.Array.Copy(System.BitConverter.GetBytes(second), 0, buffer, offset, 4);
        offset += 4;
        int value = 0;
        value = (int)(bounds.Top * (GetView().atzc().efl() / 4000f) + 0.5) + first;
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, offset, 4);
        offset += 4;
        value = (int)(bounds.Bottom * (GetView().atzc().eez() / 4000f) + 0.5) + second;
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, buffer, offset, 4);
        offset += 4;
        buffer[offset + 2] = 17;
        buffer[offset + 3] = 240;
        offset += 8;
        return 32;
    }

    internal int WriteHeader(byte[] buffer, int offset)
    {
        buffer[offset + 2] = 16;
        buffer[offset + 3] = 240;
        buffer[offset + 4] = 18;
        offset += 8;
        // One byte encodes the placement; the byte after it is skipped and never written, and a
        // default placement with efa() false leaves even the first byte as it was.
        Alignment5 placement = GetView().atzc().efe();
        switch (placement)
        {
            case Alignment5.FreeFloating:
                buffer[offset] = 3;
                break;
            case Alignment5.Move:
                buffer[offset] = 2;
                break;
            default:
                if (GetView().atzc().efa())
                {
                    buffer[offset] = 1;
                }
                break;
        }
        offset += 2;
        // WriteValue always advances 16 bytes, so 8 + 2 + 16 + 8 gives the fixed 34 returned.
        if (Mode() == Alignment5.MoveAndSize)
        {
            offset = WriteValue(buffer, offset);
        }
        else
        {
            // The eight atzc() values and the mode are captured before SetMode, because switching
            // to MoveAndSize can change them; they are passed back through the setters after
            // WriteValue has run.
            int a = GetView().atzc().efg();
            int b = GetView().atzc().efi();
            int c = GetView().atzc().eez();
            int d = GetView().atzc().efl();
            int e = GetView().atzc().eff();
            int g = GetView().atzc().efh();
            int i = GetView().atzc().efj();
            int l = GetView().atzc().efk();
            Alignment5 mode = Mode();
            SetMode(Alignment5.MoveAndSize);
            offset = WriteValue(buffer, offset);
            GetView().atzc().efb(a);
            GetView().atzc().efe(e);
            GetView().atzc().efi(b);
            GetView().atzc().eez(g);
            GetView().atzc().efk(c);
            GetView().atzc().efd(i);
            GetView().atzc().efh(d);
            GetView().atzc().efg(l);
            GetView().atzc().eez(mode);
        }
        buffer[offset + 2] = 17;
        buffer[offset + 3] = 240;
        offset += 8;
        return 34;
    }

    /// <summary>
    /// Writes 16 bytes in either branch and returns the advanced offset. The protected branch
    /// writes four 32-bit values; the other writes four 4-byte slots, each holding two 16-bit
    /// values or a fixed byte pattern.
    /// </summary>
    internal int WriteValue(byte[] buffer, int offset)
    {
        if (IsProtected())
        {
            System.Array.Copy(System.BitConverter.GetBytes(GetView().atzc().efi()), 0, buffer, offset, 4);
            offset += 4;
            System.Array.Copy(System.BitConverter.GetBytes(GetView().atzc().efg()), 0, buffer, offset, 4);
            offset += 4;
            System.Array.Copy(System.BitConverter.GetBytes(GetView().atzc().efl()), 0, buffer, offset, 4);
            offset += 4;
            System.Array.Copy(System.BitConverter.GetBytes(GetView().atzc().eez()), 0, buffer, offset, 4);
            offset += 4;
            return offset;
        }

        // The first value of each pair is range-checked, 255 for the first and third pairs and
        // 65535 for the second and fourth; above that limit, the fixed pattern replaces both
        // halves of the slot.
        if (GetView().atzc().efh() <= 255)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().efh()), 0, buffer, offset, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().efi()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 0;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 4;
        }
        offset += 4;

        if (GetView().atzc().eff() <= 65535)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().eff()), 0, buffer, offset, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().efg()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 255;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 1;
        }
        offset += 4;

        if (GetView().atzc().efk() <= 255)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().efk()), 0, buffer, offset, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().efl()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 0;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 4;
        }
        offset += 4;

        if (GetView().atzc().efj() <= 65535)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().efj()), 0, buffer, offset, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)GetView().atzc().eez()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 255;
            buffer[offset + 1] = 255;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 1;
        }
        offset += 4;
        return offset;
    }

    /// <summary>
    /// Returns the first GroupBox shape in GetBook() whose bounds pass the checks below against
    /// this shape, or null when none does. Extents are read with the mode switched to MoveAndSize
    /// and restored right after, for both this shape and each candidate.
    /// </summary>
    internal SheetGroup FindOwner()
    {
        Alignment5 mode = Mode();
        SetMode(Alignment5.MoveAndSize);
        int startX = StartX();
        int startY = StartY();
        int endX = EndX();
        int endY = EndY();
        int totalExtent = ComputeTotalExtent();
        int baseline = ComputeBaseline();
        int startPixels = ComputeStartPixels();
        int endPixels = ComputeEndPixels();
        Mode(mode);
        int firstOffset = -1;
        int secondOffset = -1;
        int secondEnd = -1;
        int firstEnd = -1;
        foreach (CellStyle9 shape in GetBook())
        {
            if (shape.Source() != RecordKind.GroupBox)
            {
                continue;
            }
            Alignment5 shapeMode = shape.Mode();
            // Free-floating groups are compared by twip rectangles; this shape's rectangle is
            // computed once, on the first such group, and reused.
            if (shapeMode == Alignment5.FreeFloating)
            {
                if (firstOffset == -1)
                {
                    firstOffset = GetAlignedOffset();
                    secondOffset = GetEndOffsetTwips();
                    secondEnd = secondOffset + GetWidthTwips();
                    firstEnd = firstOffset + GetHeightTwips();
                }
                int shapeFirstOffset = shape.GetAlignedOffset();
                int shapeSecondOffset = shape.GetEndOffsetTwips();
                int shapeSecondEnd = shapeSecondOffset + shape.GetWidthTwips();
                int shapeFirstEnd = shapeFirstOffset + shape.GetHeightTwips();
                // A free-floating group matches only when this shape's rectangle lies entirely
                // within its rectangle on both axes.
                if (firstOffset < shapeFirstOffset || firstEnd > shapeFirstEnd
                    || secondOffset < shapeSecondOffset || secondEnd > shapeSecondEnd)
                {
                    continue;
                }
                return (SheetGroup)(object)shape;
            }
            // Groups in any other mode besides Move and MoveAndSize are skipped.
            if (shapeMode != Alignment5.Move && shapeMode != Alignment5.MoveAndSize)
            {
                continue;
            }
            int shapeStartX = shape.StartX();
            int shapeStartY = shape.StartY();
            int shapeEndX = shape.EndX();
            int shapeEndY = shape.EndY();
            // Anchors are compared as (X, Y) pairs: X decides, and Y breaks a tie.
            if (startX < shapeStartX || (startX == shapeStartX && startY < shapeStartY))
            {
                continue;
            }
            if (endX < shapeEndX || (endX == shapeEndX && endY < shapeEndY))
            {
                continue;
            }
            Alignment5 savedMode = shape.Mode();
            shape.SetMode(Alignment5.MoveAndSize);
            int shapeTotalExtent = shape.ComputeTotalExtent();
            int shapeBaseline = shape.ComputeBaseline();
            int shapeStartPixels = shape.ComputeStartPixels();
            int shapeEndPixels = shape.ComputeEndPixels();
            shape.Mode(savedMode);
            // The extent and pixel checks use the same tie-breaking order: baseline breaks a tie
            // in total extent, and end pixels break a tie in start pixels.
            if (totalExtent > shapeTotalExtent || (totalExtent == shapeTotalExtent && baseline > shapeBaseline))
            {
                continue;
            }
            if (startPixels > shapeStartPixels || (startPixels == shapeStartPixels && endPixels > shapeEndPixels))
            {
                continue;
            }
            // The cast through object throws InvalidCastException if a GroupBox shape is not a
            // SheetGroup.
            return (SheetGroup)(object)shape;
        }
        return null;
    }
}
