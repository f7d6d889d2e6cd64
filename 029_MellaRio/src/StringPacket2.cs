/*
 * Builds a record with a leading zero byte, the raw data length at offset 1, the raw bytes, and
 * four trailing zero bytes. Null raw data gives nine zero bytes.
 */
using System;
using System.Text;

internal class StringPacket2 : BiffRecord
{
    internal StringPacket2(ChartSeries5 series) 
    {
        this.recordId = 352;
        int num = 0;
        if (series.RawData != null)
        {
            num = series.RawData.Length;
        }
        this.data = new byte[5 + num + 4];
        if (series.RawData != null)
        {
            System.Array.Copy(System.BitConverter.GetBytes(num), 0, this.data, 1, 4);
            Array.Copy(series.RawData, 0, this.data, 5, num);
        }
    }
}
