using System;

internal class NameEntryPacket : BiffRecord
{
    internal NameEntryPacket()
    {
        recordId = 48;
    }

    internal void WriteNameEntry(IndexRange A_0)
    {
        string text = A_0.Label;
        data = new byte[12 + text.Length * 2];
        int num2 = 0;
        // A trailing "_<digits>" suffix is split off as an index, e.g. "Print_Area_3" gives the
        // name "Print_Area" and index 3. An underscore at position 0 is ignored.
        int num3 = text.LastIndexOf('_');
        if (num3 != -1 && num3 != 0)
        {
            string value = text.Substring(num3 + 1);
            if (SpreadsheetUtilities.IsNumericLiteral(value) && value.IndexOf('.') == -1)
            {
                num2 = int.Parse(value);
                text = text.Substring(0, num3);
            }
        }
        int num6 = ContentTypeCatalog.LookupRecordIndex(text);
        Array.Copy(BitConverter.GetBytes(A_0.FirstIndex), 0, data, 0, 4);
        int num7 = 0;
        if (num6 != -1)
        {
            num7 |= 1;
        }
        data[4] = (byte)num7;
        if (num6 != -1)
        {
            // The catalog index is stored only when it is found, which is also signalled by bit 0
            // at offset 4.
            data[6] = (byte)num6;
        }
        // The index is truncated to one byte.
        data[7] = (byte)num2;
        int total_bytes_written = 8;
        // The full label, suffix included, is written, not the stripped name.
        BinaryCodec.WriteString(data, ref total_bytes_written, A_0.Label);
    }
}
