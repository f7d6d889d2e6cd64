/*
 * Encodes a format's alignment and text settings into the 30-byte body of record 0x101E. The
 * constructor presets defaults, among them byte 24 as 0x23 (bits 0, 1 and 5). EncodeState
 * overwrites bytes 0–2 from the format. Only when a text format exists does it go on to adjust
 * color, rotation, reading order and background, mostly by clearing byte 24's preset bits.
 */
using System;
using System.Drawing;

internal class SpriteStateEncoder : PacketBase
{
    internal SpriteStateEncoder(SheetContext context)
    {
        this.SetCode((Int16)0x101E);
        this.Context = context;
        this.SetLength(30);
        this.Data = new Byte[30];
        this.Data[26] = 0x4D;
        this.Data[24] = 0x23;
        this.Data[0] = 1;
        this.Data[2] = 1;
        this.Data[3] = 1;
    }


    /// <summary>
    /// 写入数据
    /// </summary>
    internal void EncodeState(CellFormat15 format)
    {
        // Bytes 0 and 1 map the major and minor type the same way: None 0, Inside 1, Outside 2,
        // Cross 3. A value not listed keeps the preset byte.
        switch (format.GetMajorType())
        {
            case AlignKind2.Cross:
                this.Data[0] = 0X03;
                break;
            case AlignKind2.Inside:
                this.Data[0] = 0X01;
                break;
            case AlignKind2.None:
                this.Data[0] = 0X00;
                break;
            case AlignKind2.Outside:
                this.Data[0] = 0X02;
                break;
        }
        BorderKind2 pat = format.GetLabelPosition();
        switch (pat)
        {
            case BorderKind2.High:
                this.Data[2] = 0x02;
                break;
            case BorderKind2.Low:
                this.Data[2] = 0x01;
                break;
            case BorderKind2.NextToAxis:
                this.Data[2] = 0x03;
                break;
            case BorderKind2.None:
                this.Data[2] = 0x00;
                break;
        }
        AlignKind2 rec = format.GetMinorType();
        switch (rec)
        {
            case AlignKind2.Cross:
                this.Data[1] = 3;
                break;
            case AlignKind2.Inside:
                this.Data[1] = 1;
                break;
            case AlignKind2.None:
                this.Data[1] = 0;
                break;
            case AlignKind2.Outside:
                this.Data[1] = 2;
                break;
        }
        SampleReading arFore = format.GetTextFormat();
        // Without a text format, the remaining bytes keep the constructor's presets.
        if (arFore == null)
        {
            return;
        }

        ExcelFont font = arFore.GetFont();
        // Color applies only for a non-negative index other than 32767 and 32759, with a non-empty
        // color. It then writes the index to bytes 26–27 and RGB to bytes 4–6, and clears bit 0 of
        // byte 24.
        if (font != null
            && font.GetColorIndex() >= 0
            && font.GetColorIndex() != 32767
            && font.GetColorIndex() != 32759
            && !ByteValidator.IsEmpty(font.GetColor()))
        {
            Color corForeColor = font.GetColor();

            Array.Copy(BitConverter.GetBytes((UInt16)font.GetColorIndex()), 0, this.Data, 26, 2);
            this.Data[3] = 1;
            this.Data[4] = corForeColor.R;
            this.Data[5] = corForeColor.G;
            this.Data[6] = corForeColor.B;

            this.Data[24] &= 0xFE;
        }

        int rotation = arFore.GetRotation();
        // Rotations from -90 to 90, or 255, are stored in byte 28. A negative value becomes 90
        // minus it, so -45 becomes 135 and -90 becomes 180. Any other rotation leaves byte 28
        // unchanged.
        if ((rotation >= -90 && rotation <= 90) || rotation == 255)
        {
            if (rotation >= 0)
            {
                this.Data[28] = (Byte)rotation;
            }
            else
            {
                this.Data[28] = (Byte)(90 - rotation);
            }
        }

        // Rotation 90 sets bit 3 of byte 24, 255 sets bit 2, and -90 sets both. Bit 5 survives
        // only for rotation 0 with auto rotation.
        if (rotation == 90)
        {
            this.Data[24] |= (Byte)(1 << 3);
            this.Data[24] &= 0xDF;
        }
        else if (rotation == 255)
        {
            this.Data[24] |= (Byte)(1 << 2);
            this.Data[24] &= 0xDF;
        }
        else if (rotation == -90)
        {
            this.Data[24] |= (Byte)(1 << 2);
            this.Data[24] |= (Byte)(1 << 3);
            this.Data[24] &= 0xDF;
        }
        else if (rotation == 0)
        {
            this.Data[24] &= 0xF3;
            if (!arFore.IsAutoRotation())
            {
                this.Data[24] &= 0xDF;
            }
        }
        else
        {
            this.Data[24] &= 0xF3;
            this.Data[24] &= 0xDF;
        }

        AlignmentKind5 outline = arFore.GetReadingOrder();
        switch (outline)
        {
            case AlignmentKind5.Near:
                // Byte 25 is OR-ed, so reading-order bits from an earlier call on the same
                // instance stay set.
                this.Data[25] |= 0x40;
                break;
            case AlignmentKind5.Far:
                this.Data[25] |= 0x80;
                break;
        }

        switch (arFore.GetBackgroundMode())
        {
            // Both modes clear bit 1 of byte 24. Byte 3 becomes 2 or 1, overriding the 1 that the
            // color step may have written.
            case AlignmentKind.Opaque:
                this.Data[24] &= 0xFD;
                this.Data[3] = 2;
                break;
            case AlignmentKind.Transparent:
                this.Data[24] &= 0xFD;
                this.Data[3] = 1;
                break;
        }
    }
}
