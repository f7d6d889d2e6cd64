using System;

internal partial class StringPacket : BiffRecord
{
    internal StringPacket()
    {
        recordId = 19;
    }

    internal void WriteString(string A_0)
    {
        // Room for a UTF-16 string plus its header, starting after byte 0.
        data = new byte[5 + A_0.Length * 2];
        int total_bytes_written = 1;
        BinaryCodec.WriteString(data, ref total_bytes_written, A_0);
    }

    internal void WriteTable(PayloadResource A_0, Workbook2 A_1)
    {
        byte[] array = A_0.GetPayload();
        int num2 = array.Length;
        // Name, a 4-byte entry count, and 4 bytes per payload entry; the payload length is
        // expected to be a multiple of 4.
        data = new byte[5 + A_0.Name.Length * 2 + 4 + num2];
        data[0] = 1;
        int num3 = 1;
        BinaryCodec.WriteString(data, ref num3, A_0.Name);
        Array.Copy(BitConverter.GetBytes(array.Length / 4), 0, data, num3, 4);
        num3 += 4;
        for (int num4 = 0; num4 < num2; num4 += 4)
        {
            int num6 = EnumTextConverter2.ReadUInt16(array, num4);
            int num7 = EnumTextConverter2.ReadUInt16(array, num4 + 2);
            // Swaps the stored font index for its position in the sheet font list; -1 if it is
            // absent.
            int num8 = FindFontPosition(num7, A_1.Sheets());
            Array.Copy(BitConverter.GetBytes(num6), 0, data, num3, 2);
            num3 += 2;
            // Only the low 2 bytes are copied, so -1 is written as 0xFFFF.
            Array.Copy(BitConverter.GetBytes(num8), 0, data, num3, 2);
            num3 += 2;
        }
    }

    private int FindFontPosition(int A_0, WorkbookContext A_1)
    {
        for (int num = 0; num < A_1.rht().Count; num++)
        {
            FontInfo2 spr = (FontInfo2)A_1.rht()[num];
            if (A_0 == spr.Index())
            {
                return num;
            }
        }
        return -1;
    }
}
