/*
 * Reads glyph offsets in short or long form, chosen by the head table's IndexToLocFormat, so Head
 * must be loaded before Read. BuildData encodes Offsets into a padded big-endian buffer and
 * records the length and checksum, and Write emits that buffer, so BuildData must run before
 * Write.
 */
using System;

internal class LocaTable : FontTable
{
    public const string LocaTag = "loca";

    internal int[] Offsets;

    public bool IsShortFormat;

    private byte[] data;

    public void Read()
    {
        try
        {
            this.IsShortFormat = FontFile.Head.IndexToLocFormat == 0;
            byte[] fontData = FontFile.GetData();
            if (TableRecord.Offset < 0 || TableRecord.Length < 0 || TableRecord.Length > fontData.Length - TableRecord.Offset)
            {
                throw new ArgumentOutOfRangeException("TableRecord");
            }
            // Unlike the other tables, this one seeks to its own start before reading.
            FontFile.Seek(TableRecord.Offset);
            if (this.IsShortFormat)
            {
                int num3 = TableRecord.Length / 2;
                Offsets = new int[num3];
                for (int num4 = 0; num4 < num3; num4++)
                {
                    // Short entries store half the offset, so a stored 336 becomes 672.
                    Offsets[num4] = 2 * FontFile.ReadUFWord();
                }
            }
            else
            {
                int num = TableRecord.Length / 4;
                Offsets = new int[num];
                for (int num2 = 0; num2 < num; num2++)
                {
                    Offsets[num2] = FontFile.ReadInt32();
                }
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    public override void BuildData()
    {
        // The record's offset is reset to zero here, and Length is recomputed from the entry
        // count.
        TableRecord.Offset = 0;
        if (this.IsShortFormat)
        {
            TableRecord.Length = Offsets.Length * 2;
        }
        else
        {
            TableRecord.Length = Offsets.Length * 4;
        }
        // The buffer has the padded length, so bytes past the encoded entries stay zero and are
        // included in the checksum.
        this.data = new byte[TableRecord.GetPaddedLength()];
        int num = Offsets.Length;
        int num2 = 0;
        if (this.IsShortFormat)
        {
            for (int i = 0; i < num; i++)
            {
                // Halves the offset back to its stored form and writes it high byte first: 672
                // becomes 336, written as 0x01 0x50.
                int num6 = Offsets[i] / 2;
                this.data[num2++] = (byte)(num6 >> 8);
                this.data[num2++] = (byte)num6;
            }
        }
        else
        {
            for (int num3 = 0; num3 < num; num3++)
            {
                int num4 = Offsets[num3];
                // Long entries are written as four bytes, most significant first.
                this.data[num2++] = (byte)(num4 >> 24);
                this.data[num2++] = (byte)(num4 >> 16);
                this.data[num2++] = (byte)(num4 >> 8);
                this.data[num2++] = (byte)num4;
            }
        }
        TableRecord.Checksum = FontTable.CalculateChecksum(this.data);
    }

    public override void Write(FourCcWriter writer)
    {
        writer.Write(this.data, 0, TableRecord.GetPaddedLength());
    }
}
