/*
 * Builds a record from workbook reference options and the sheet name. Five option texts are parsed
 * as integers: one becomes a 4-byte value at offset 4, and the others become flag bits in bytes
 * 0–1. Any sheet name is written after 8 header bytes. WriteNameField allocates data on every
 * call.
 */
using System;
using System.Text;

internal class NameInfoPacket : BiffRecord
{
    internal NameInfoPacket()
    {
        this.recordId = 153;
    }
    internal void WriteNameField(Workbook2 workbook)
    {
        int num4 = 0;
        int num5 = 0;
        int num2 = 0;
        int num3 = 0;
        int num6 = 0;
        // If options are missing or PrefixText is null, the offset-4 value defaults to 124226.
        // Every other number stays 0, so they set no flag bits.
        if (workbook.Options() == null)
        {
            num4 = 124226;
        }
        else
        {
            ReferenceUpdater updater = workbook.Options().References;
            if (updater.PrefixText == null)
            {
                num4 = 124226;
            }
            else
            {
                num4 = EnumTextConverter2.ParseInt(updater.PrefixText);
            }
            if (updater.SuffixText != null)
            {
                num5 = EnumTextConverter2.ParseInt(updater.SuffixText);
            }
            if (updater.FirstText != null)
            {
                num2 = EnumTextConverter2.ParseInt(updater.FirstText);
            }
            // SecondText is parsed only when it is a numeric literal. A value of 2 sets bit 1 of
            // byte 1, a value of 1 sets bit 128 of byte 0, and any other value sets nothing.
            if (updater.SecondText != null && SpreadsheetUtilities.IsNumericLiteral(updater.SecondText))
            {
                num3 = EnumTextConverter2.ParseInt(updater.SecondText);
            }
            if (updater.ThirdText != null)
            {
                num6 = EnumTextConverter2.ParseInt(updater.ThirdText);
            }
        }
        // The size is 8 header bytes plus 4, plus two bytes per name character. For example,
        // "Sheet1" gives 8 + 4 + 12 = 24. With no name the record is 12 bytes and its last four
        // bytes stay zero.
        int num = 8;
        if (workbook.Sheets().GetName() != null)
        {
            num += 4 + workbook.Sheets().GetName().Length * 2;
        }
        else
        {
            num += 4;
        }
        this.data = new byte[num];
        // Byte 0 starts at 32. Read-only adds 1, and a SuffixText value of 1 adds 8.
        this.data[0] = 32;
        if (workbook.Document().IsReadOnly())
        {
            this.data[0] |= 1;
        }
        if (num5 == 1)
        {
            this.data[0] |= 8;
        }
        if (num2 == 1)
        {
            this.data[1] |= 4;
        }
        if (num6 == 1)
        {
            this.data[1] |= 8;
        }
        if (num3 == 2)
        {
            this.data[1] |= 1;
        }
        else if (num3 == 1)
        {
            this.data[0] |= 128;
        }
        // Byte 2 is 1 on every call.
        this.data[2] = 1;
        Array.Copy(BitConverter.GetBytes(num4), 0, this.data, 4, 4);
        if (workbook.Sheets().GetName() != null)
        {
            int offset = 8;
            BinaryCodec.WriteString(this.data, ref offset, workbook.Sheets().GetName());
        }
    }
}
