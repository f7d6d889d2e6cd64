/*
 * Writes a cell record as the 16-byte body of record 0x2F. Bytes 0–9 hold the id and four bounds.
 * Bytes 10–12 come from the record's Style when present and otherwise from its Format. Byte 13
 * combines wrap, position and source flags. Byte 14 holds state flags whose sense depends on
 * whether the record has an id, and byte 15 stays zero.
 */
using System;

internal class StatusFramePacket : RecordBase2
{
    internal StatusFramePacket()
    {
        this.Code = 0x2F;
    }

    internal void WriteStatus(CellRecord4 record)
    {
        this.Data = new byte[0x10];
        if (record.HasId)
        {
            Array.Copy(BitConverter.GetBytes(record.Id), 0, this.Data, 0, 2);
        }
        else
        {
            this.Data[0] = 0xff;
            this.Data[1] = 0xff;
        }
        Array.Copy(BitConverter.GetBytes(record.Left), 0, this.Data, 2, 2);
        // Top above 4 is stored one lower, so 7 becomes 6 while 4 stays 4.
        if (record.Top <= 4)
        {
            Array.Copy(BitConverter.GetBytes(record.Top), 0, this.Data, 4, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes(record.Top - 1), 0, this.Data, 4, 2);
        }
        Array.Copy(BitConverter.GetBytes(record.Right), 0, this.Data, 6, 2);
        Array.Copy(BitConverter.GetBytes(record.Bottom), 0, this.Data, 8, 2);
        int num = 0;
        CellFormat7 format = record.Format;

        if (record.Style != null)
        {
            // Column and row are cut to one byte each. In the Format branch, bytes 10–11 stay
            // zero.
            this.Data[10] = (Byte)record.Style.Column;
            this.Data[11] = (Byte)record.Style.Row;
            // Byte 12 packs the horizontal code in the low bits and the vertical weight from bit
            // 3. Only this branch can add 0x40 for locked.
            num |= ValueConverter2.ToCode(record.Style.HorizontalAlignment);
            num |= ValueConverter2.GetBorderWeight(record.Style.VerticalAlignment) << 3;
            if (record.Style.IsLocked)
            {
                num = num | 0x40;
            }
            this.Data[12] = (byte)num;
            // num is reset and now builds byte 13, starting with wrap (1) and position (Near 4,
            // Far 8).
            num = 0;
            if (record.Style.IsWrapped)
            {
                num = num | 1;
            }
            if (record.Style.Position == AlignmentKind5.Near)
            {
                num = num | 4;
            }
            else if (record.Style.Position == AlignmentKind5.Far)
            {
                num = num | 8;
            }
        }
        else
        {
            // Format is read only when Style is null, and it is dereferenced here, so it must be
            // non-null in that case.
            Alignment2 horizontal = format.GetHorizontalAlignment();
            Alignment2 vertical = format.GetVerticalAlignment();
            num = num | ValueConverter2.ToCode(horizontal);
            num = num | (ValueConverter2.GetBorderWeight(vertical) << 3);
            this.Data[12] = (byte)num;
            num = 0;
            if (format.IsWrapped())
            {
                num = num | 1;
            }
            if (format.GetPosition() == AlignmentKind5.Near)
            {
                num = num | 4;
            }
            else if (format.GetPosition() == AlignmentKind5.Far)
            {
                num = num | 8;
            }
        }

        // A missing Source counts as visible and sets 0x10.
        if (record.Source != null)
        {
            if (record.Source.IsVisible)
            {
                num = num | 0x10;
            }
            if (record.Source.IsLinked)
            {
                num = num | 0x20;
            }
        }
        else
        {
            num = num | 0x10;
        }
        this.Data[13] = (byte)num;
        num = 0;

        // With an id, flags are set when a property is true, and formula and hidden are not
        // written. Without an id, each flag is set when its property is false, which adds 8 for
        // not formula and 0x10 for not hidden.
        if (record.HasId)
        {
            if (record.IsDefault)
            {
                num = num | 1;
            }
            if (record.IsProtected)
            {
                num = num | 2;
            }
            if (record.IsShown)
            {
                num = num | 4;
            }
            if (record.IsText)
            {
                num = num | 0x20;
            }
        }
        else
        {
            if (!record.IsDefault)
            {
                num = num | 1;
            }
            if (!record.IsProtected)
            {
                num = num | 2;
            }
            if (!record.IsShown)
            {
                num = num | 4;
            }
            if (!record.IsFormula)
            {
                num = num | 8;
            }
            if (!record.IsHidden)
            {
                num = num | 0x10;
            }
            if (!record.IsText)
            {
                num = num | 0x20;
            }
        }
        this.Data[14] = (byte)num;
    }
}
