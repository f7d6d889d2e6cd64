/*
 * Holds a 20-byte record with id 224 and packs a SheetShape's cell formatting into it bit by bit.
 * The constructors and Reset fill fixed default bytes. BuildPacket then ORs or masks shape
 * properties into those bytes, hands borders and alignment to private helpers, and gathers side
 * records in a RecordCollection3, such as colors whose isDefault came back false or a transparency
 * above 15. The Resolve methods turn colors into indices. Load takes an equal-length buffer as is,
 * or remaps the bit layout of a longer buffer into this one.
 */
using System;

internal class PacketHeader : PacketBase
{
    internal PacketHeader(RecordContext context)
    {
        Context = context;
        SetId((short)224);
        SetLength(20);
        Data = new byte[20];
        Reset();
    }

    internal PacketHeader()
    {
        SetId((short)224);
        SetLength(20);
        Data = new byte[20];
        Reset();
    }

    /// <summary>
    /// Zeroes the whole buffer, then sets the default bytes. BuildPacket only ORs into many of
    /// these bytes, so calling it twice without Reset carries bits over from the first call.
    /// </summary>
    internal void Reset()
    {
        Array.Clear(Data, 0, Data.Length);
        Data[4] = 245;
        Data[5] = 255;
        Data[6] = 32;
        Data[9] = 248;
        Data[18] = 192;
        Data[19] = 32;
    }

    /// <summary>
    /// Writes the value into bytes 0-1 in the platform byte order used by BitConverter. A value of
    /// zero leaves those bytes unchanged.
    /// </summary>
    internal void SetLengthField(ushort value)
    {
        if (value != 0)
            Array.Copy(BitConverter.GetBytes(value), 0, Data, 0, 2);
    }

    /// <summary>
    /// Gives the pattern color index. None returns 64 with isDefault left true. Solid reads
    /// PatternFill against base 65, and every other placement against base 64.
    /// </summary>
    internal int ResolveStatus(SheetShape shape, out bool isDefault)
    {
        isDefault = true;
        if (shape.Placement == AlignmentCode.None)
        {
            return 64;
        }

        if (shape.Placement == AlignmentCode.Solid)
        {
            return shape.PatternFill.ReadSubValue(shape.Drawing, 65, out isDefault);
        }

        return shape.PatternFill.ReadSubValue(shape.Drawing, 64, out isDefault);
    }

    /// <summary>
    /// Gives the back color index. It returns fixed values for None (65) and Solid (64) and reads
    /// ForegroundFill only for other placements.
    /// </summary>
    internal int ResolveMode(SheetShape shape, out bool isDefault)
    {
        isDefault = true;
        switch (shape.Placement)
        {
            case AlignmentCode.None:
                return 65;
            case AlignmentCode.Solid:
                return 64;
            default:
                return shape.ForegroundFill.ReadSubValue(shape.Drawing, 65, out isDefault);
        }
    }

    /// <summary>
    /// Reads the border color against base 64. The isDefault it reports decides whether the caller
    /// also adds the color as a side record.
    /// </summary>
    internal int ResolveWithBase(SheetShape shape, ColorSpec color, out bool isDefault)
    {
        isDefault = true;
        return color.ReadSubValue(shape.Drawing, 64, out isDefault);
    }

    /// <summary>
    /// Fills Data from the shape and returns the side records that the caller must emit along with
    /// it. The order matters: Data[19] is assigned in the fill branch before the moveable bit is
    /// ORed in, and the border colors are written before the border styles share bytes 13 and 16.
    /// </summary>
    internal RecordCollection3 BuildPacket(SheetShape shape, int index)
    {
        RecordCollection3 changes = new RecordCollection3();
        if (shape.IsAutoSized)
        {
            Data[9] = shape.PresenceFlags;
        }
        else
        {
            // Non-autosized shapes store the inverted flags with the two low bits cleared. For
            // example, flags 12 give ~12 & 252 = 240.
            Data[9] = (byte)(~shape.PresenceFlags & 252);
        }

        if (shape.IsAutoSized)
        {
            Data[4] = 1;
            Data[5] = 0;
            if (shape.ShapeIndex != 0)
            {
                // For example, ShapeIndex 3 gives (3 << 4) + 1 = 49. On a little-endian platform
                // bytes 4-5 become 49, 0.
                ushort parent = (ushort)((shape.ShapeIndex << 4) + 1);
                // The cast truncates, so ShapeIndex 4095 gives 65521. That value is skipped, and
                // bytes 4-5 keep 1, 0.
                if (parent != 65521)
                {
                    Array.Copy(BitConverter.GetBytes(parent), 0, Data, 4, 2);
                }
            }
        }
        else
        {
            Data[4] = 245;
            Data[5] = 255;
        }

        bool isDefault = false;
        if (shape.IsMirrored)
        {
            // Mirrored shapes always use placement code 1 in bits 2-7 of Data[17] (1 << 2 = 4),
            // and they always add a pattern Fill record.
            int pattern = 1;
            pattern <<= 2;
            Data[17] = (byte)pattern;
            int patternColor = ResolveStatus(shape, out isDefault);
            if (!isDefault)
            {
                changes.AddKeyed(FieldId.PatternFill, shape.PatternFill);
            }

            // Keeps bit 7 of Data[18] and puts the pattern color index into the low seven bits.
            Data[18] &= 128;
            Data[18] |= (byte)patternColor;
            FillStyle fill = new FillStyle(null, null);
            fill.Build(FrameKind.Pattern, shape.PatternFill, 0d, shape.ForegroundFill, shape.Effect, shape.Spacing);
            changes.AddKeyed(FieldId.Fill, fill);
        }
        else
        {
            if (!ColorHelper.IsEmpty(shape.ForegroundColor) && shape.Placement != AlignmentCode.None)
            {
                int backColor = ResolveMode(shape, out isDefault);
                if (!isDefault)
                {
                    changes.AddKeyed(FieldId.ForegroundFill, shape.ForegroundFill);
                }

                // The back color is split across two bytes. For example, 65 sets bit 7 of Data[18]
                // from its low bit and stores 65 >> 1 = 32 in Data[19].
                if (backColor != -1)
                {
                    int bits = (int)shape.Placement;
                    bits <<= 2;
                    Data[17] = (byte)bits;
                    bits = backColor & 1;
                    if (bits != 1)
                    {
                        Data[18] &= 127;
                    }
                    else
                    {
                        Data[18] |= 128;
                    }

                    bits = backColor >> 1;
                    Data[19] = (byte)bits;
                }
            }

            if (shape.Placement != AlignmentCode.None)
            {
                int pattern = (int)shape.Placement;
                pattern <<= 2;
                Data[17] = (byte)pattern;
                int foreColor = ResolveStatus(shape, out isDefault);
                if (!isDefault)
                {
                    changes.AddKeyed(FieldId.PatternFill, shape.PatternFill);
                }

                // Masking with 128 keeps the back color's low bit from the branch above while the
                // fore color replaces bits 0-6.
                Data[18] &= 128;
                Data[18] |= (byte)foreColor;
            }
        }

        if (shape.IsMoveable)
        {
            // Bit 6 of Data[19] lies above the back color's high part, which stays below 64 for
            // indices up to 127.
            Data[19] |= 64;
        }

        WriteBorderColors(shape, changes);
        WriteBorderStyles(shape);
        WriteHorizontalAlignment(shape);
        WriteVerticalAlignment(shape);

        // Context leaves both direction bits clear. LeftToRight sets bit 6 of Data[8], and any
        // other mode sets bit 7.
        if (shape.Mode != BorderStyle6.Context)
        {
            if (shape.Mode == BorderStyle6.LeftToRight)
            {
                Data[8] |= 64;
            }
            else
            {
                Data[8] |= 128;
            }
        }

        // A level of -1 leaves bytes 2-3 as they are. Any other level is cast to ushort and
        // written there.
        if (shape.Level != -1)
        {
            Array.Copy(BitConverter.GetBytes((ushort)shape.Level), 0, Data, 2, 2);
        }

        if (shape.HasShadow)
        {
            // Bit 3 of Data[6] sits between the horizontal alignment bits (0-2) and the vertical
            // ones (4-6).
            Data[6] |= 8;
        }

        if (shape.Rotation < 0)
        {
            // A negative rotation is stored as 90 minus the value. For example, -45 becomes 135.
            Data[7] = (byte)(90 - shape.Rotation);
        }
        else
        {
            Data[7] = (byte)shape.Rotation;
        }

        // These flags act on Data[4] after the autosize branch above has set it, so they adjust
        // that value rather than replace it.
        if (!shape.IsEditable)
        {
            Data[4] &= 254;
        }

        if (shape.IsEnabled)
        {
            Data[4] |= 2;
        }

        if (shape.IsLayoutLocked)
        {
            Data[4] |= 8;
        }

        if (shape.IsLinked)
        {
            Data[8] |= 16;
        }

        // Transparency takes the low nibble of Data[8]. A value above 15 saturates the nibble to
        // 15 and travels in full as an Indent side record.
        if (shape.Transparency != 0)
        {
            Data[8] &= 240;
            if (shape.Transparency <= 15)
            {
                Data[8] |= (byte)shape.Transparency;
            }
            else
            {
                Data[8] |= 15;
                changes.AddKeyed(FieldId.Indent, (short)shape.Transparency);
            }
        }

        // Bit 1 of Data[17] is set on every build, whatever the shape holds.
        Data[17] |= 2;
        return changes;
    }

    /// <summary>
    /// Packs each border color index that has a nonzero style. Left goes into Data[12]; right puts
    /// its low bit in bit 7 of Data[12] and the rest in Data[13]; top goes into Data[14]; bottom
    /// puts its low bit in bit 7 of Data[14] and the rest in Data[15]; the diagonal uses bits 6-7
    /// of Data[15] and then Data[16].
    /// </summary>
    private void WriteBorderColors(SheetShape shape, RecordCollection3 changes)
    {
        int colorIndex = -1;
        bool isDefault = false;
        ColorSpec color = shape.TextBody[BorderEdge.Left].Color;
        BitField style = shape.TextBody[BorderEdge.Left].Style;
        if (style != 0)
        {
            colorIndex = ResolveWithBase(shape, color, out isDefault);
            if (!isDefault)
            {
                changes.AddKeyed(FieldId.LeftBorderColor, color);
            }

            Data[12] |= (byte)colorIndex;
        }

        color = shape.TextBody[BorderEdge.Right].Color;
        style = shape.TextBody[BorderEdge.Right].Style;
        if (style != 0)
        {
            colorIndex = ResolveWithBase(shape, color, out isDefault);
            if (!isDefault)
            {
                changes.AddKeyed(FieldId.RightBorderColor, color);
            }

            int lowBit = colorIndex & 1;
            colorIndex >>= 1;
            if (lowBit != 0)
            {
                Data[12] |= 128;
            }
            else
            {
                Data[12] &= 127;
            }

            Data[13] |= (byte)colorIndex;
        }

        color = shape.TextBody[BorderEdge.Top].Color;
        style = shape.TextBody[BorderEdge.Top].Style;
        if (style != 0)
        {
            colorIndex = ResolveWithBase(shape, color, out isDefault);
            if (!isDefault)
            {
                changes.AddKeyed(FieldId.TopBorderColor, color);
            }

            Data[14] |= (byte)colorIndex;
        }

        color = shape.TextBody[BorderEdge.Bottom].Color;
        style = shape.TextBody[BorderEdge.Bottom].Style;
        if (style != 0)
        {
            colorIndex = ResolveWithBase(shape, color, out isDefault);
            if (!isDefault)
            {
                changes.AddKeyed(FieldId.BottomBorderColor, color);
            }

            int lowBit = colorIndex & 1;
            if (lowBit != 0)
            {
                Data[14] |= 128;
            }
            else
            {
                Data[14] &= 127;
            }

            colorIndex >>= 1;
            Data[15] |= (byte)colorIndex;
        }

        color = shape.TextBody.DiagonalColor;
        style = shape.TextBody.DiagonalStyle;
        if (style != 0)
        {
            colorIndex = ResolveWithBase(shape, color, out isDefault);
            if (!isDefault)
            {
                changes.AddKeyed(FieldId.DiagonalBorderColor, color);
            }

            // The diagonal index puts its two low bits in bits 6-7 of Data[15] and the rest in
            // Data[16]. For example, 64 has no low bits and adds 64 >> 2 = 16 to Data[16].
            int lowBits = colorIndex & 3;
            if (lowBits != 0)
            {
                Data[15] |= (byte)(lowBits << 6);
            }

            int highBits = colorIndex & 65532;
            Data[16] |= (byte)(highBits >> 2);
        }
    }

    /// <summary>
    /// Left and right styles become the low and high nibbles of Data[10], and top and bottom those
    /// of Data[11].
    /// </summary>
    private void WriteBorderStyles(SheetShape shape)
    {
        RecordIndex2 edges = shape.TextBody;
        BitField style = edges[BorderEdge.Left].Style;
        if (style != 0)
        {
            Data[10] |= (byte)style;
        }

        style = edges[BorderEdge.Right].Style;
        if (style != 0)
        {
            Data[10] |= (byte)((byte)style << 4);
        }

        style = edges[BorderEdge.Top].Style;
        if (style != 0)
        {
            Data[11] |= (byte)style;
        }

        style = edges[BorderEdge.Bottom].Style;
        if (style != 0)
        {
            Data[11] |= (byte)((byte)style << 4);
        }

        style = shape.TextBody.DiagonalStyle;
        if (style != 0)
        {
            // The diagonal style is shifted left by five. The byte cast keeps style bits 0-2 in
            // bits 5-7 of Data[16], and style bit 3 moves to bit 0 of Data[17]. For example, style
            // 9 gives 288: 32 goes into Data[16], and 288 & 256 sets Data[17] bit 0.
            int bits = (byte)style << 5;
            Data[16] |= (byte)bits;
            bits &= 256;
            if (bits != 0)
            {
                Data[17] |= 1;
            }
            else
            {
                Data[17] &= 254;
            }

            // DiagonalFlags fill bits 6-7 of Data[13], above the right border color written
            // earlier.
            Data[13] |= (byte)(shape.TextBody.DiagonalFlags << 6);
        }
    }

    private void WriteHorizontalAlignment(SheetShape shape)
    {
        // Horizontal alignment takes bits 0-2 of Data[6]. Mask 248 clears them before each code
        // from 0 to 7, and a category not listed leaves them unchanged.
        switch (shape.Category)
        {
            case Alignment7.Fill:
                Data[6] &= 248;
                Data[6] |= 4;
                break;
            case Alignment7.Right:
                Data[6] &= 248;
                Data[6] |= 3;
                break;
            case Alignment7.General:
                Data[6] &= 248;
                break;
            case Alignment7.CenterAcrossSelection:
                Data[6] &= 248;
                Data[6] |= 6;
                break;
            case Alignment7.Justify:
                Data[6] &= 248;
                Data[6] |= 5;
                break;
            case Alignment7.Center:
                Data[6] &= 248;
                Data[6] |= 2;
                break;
            case Alignment7.Left:
                Data[6] &= 248;
                Data[6] |= 1;
                break;
            case Alignment7.Distributed:
                Data[6] &= 248;
                Data[6] |= 7;
                break;
        }
    }

    private void WriteVerticalAlignment(SheetShape shape)
    {
        // Vertical alignment takes bits 4-6 of Data[6]. Mask 143 clears them, and Top leaves the
        // code at 0. Reset's default of 32 equals the code written for Bottom.
        switch (shape.Kind)
        {
            case Alignment7.Bottom:
                Data[6] &= 143;
                Data[6] |= 32;
                break;
            case Alignment7.Center:
                Data[6] &= 143;
                Data[6] |= 16;
                break;
            case Alignment7.Distributed:
                Data[6] &= 143;
                Data[6] |= 64;
                break;
            case Alignment7.Justify:
                Data[6] &= 143;
                Data[6] |= 48;
                break;
            case Alignment7.Top:
                Data[6] &= 143;
                break;
        }
    }

    /// <summary>
    /// Takes a same-length buffer by reference, so later writes to Data also change the caller's
    /// array. A shorter buffer is ignored. A longer one is remapped into the current array, and
    /// bytes 16-19 keep their earlier contents.
    /// </summary>
    internal void Load(byte[] data)
    {
        if (Data.Length == data.Length)
        {
            Data = data;
            return;
        }

        if (data.Length <= Data.Length)
        {
            return;
        }

        // Bytes 0-6 carry over unchanged. Bytes 7-15 are cleared before the remapped bits are ORed
        // into them.
        Array.Copy(data, 0, Data, 0, 7);
        for (int i = 7; i < 16; i++)
        {
            Data[i] = 0;
        }

        // Only 90, 180 and 255 map to rotation codes 2, 3 and 1. Any other value leaves code 0 in
        // the low two bits.
        byte rotation = data[7];
        if (rotation == 90)
        {
            Data[7] = 2;
        }
        else if (rotation == 180)
        {
            Data[7] = 3;
        }
        else if (rotation == 255)
        {
            Data[7] = 1;
        }

        // Together these tests copy bits 2-7 of data[9] into the same bits of Data[7], beside the
        // rotation code.
        if ((data[9] & 4) != 0)
        {
            Data[7] |= 4;
        }

        if ((data[9] & 8) != 0)
        {
            Data[7] |= 8;
        }

        if ((data[9] & 16) != 0)
        {
            Data[7] |= 16;
        }

        if ((data[9] & 32) != 0)
        {
            Data[7] |= 32;
        }

        if ((data[9] & 64) != 0)
        {
            Data[7] |= 64;
        }

        if ((data[9] & 128) != 0)
        {
            Data[7] |= 128;
        }

        Data[8] = data[18];
        Data[9] = data[19];
        // Bits 2-7 of data[17] move down into bits 0-5 of Data[10], and bits 4-5 of data[11] move
        // up into bits 6-7.
        byte bits = (byte)(data[17] & 252);
        bits >>= 2;
        Data[10] = bits;
        bits = (byte)(data[11] & 48);
        bits <<= 2;
        Data[10] |= bits;
        // Data[11] is built from three sources: bit 6 of data[11] goes to bit 0, bit 7 of data[12]
        // to bit 1, and the low six bits of data[13] to bits 2-7.
        bits = (byte)(data[11] & 64);
        bits >>= 6;
        Data[11] = bits;
        bits = (byte)(data[12] & 128);
        if (bits != 0)
        {
            Data[11] |= 2;
        }

        bits = (byte)(data[13] & 63);
        bits <<= 2;
        Data[11] |= bits;
        // Data[12] takes the low three bits of data[11] in bits 0-2, those of data[10] in bits
        // 3-5, and bits 4-5 of data[10] in bits 6-7.
        bits = (byte)(data[11] & 7);
        Data[12] = bits;
        bits = (byte)(data[10] & 7);
        bits <<= 3;
        Data[12] |= bits;
        bits = (byte)(data[10] & 48);
        bits <<= 2;
        Data[12] |= bits;
        bits = (byte)(data[10] & 64);
        bits >>= 6;
        Data[13] = bits;
        // The low seven bits of data[14] fill bits 1-7 of Data[13], above the bit taken from
        // data[10].
        bits = (byte)(data[14] & 127);
        bits <<= 1;
        Data[13] |= bits;
        Data[14] = data[12];
        Data[15] = data[13];
    }
}
