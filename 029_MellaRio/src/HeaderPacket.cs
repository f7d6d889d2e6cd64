/*
 * Sets record id 0x00AF; WriteHeader fills a 24-byte payload from the date spec in machine byte
 * order: year and month as 16-bit values, day in four bytes, and hour, minute and second as 16-bit
 * values.
 */
using System;
using System.Text;

class HeaderPacket : BiffRecord
{
    internal HeaderPacket()
    {
        recordId = 0x00AF;
    }

    internal void WriteHeader(DateSpec spec)
    {
        data = new byte[24];
        Array.Copy(BitConverter.GetBytes((UInt16)spec.Year()), 0, data, 0, 2); //2
        Array.Copy(BitConverter.GetBytes((UInt16)spec.Month()), 0, data, 2, 2); //2
        Array.Copy(BitConverter.GetBytes(spec.Day()), 0, data, 4, 4); //4
        Array.Copy(BitConverter.GetBytes((UInt16)spec.Hour()), 0, data, 8, 2); //2
        Array.Copy(BitConverter.GetBytes((UInt16)spec.Minute()), 0, data, 10, 2);
        Array.Copy(BitConverter.GetBytes((UInt16)spec.Second()), 0 ,data, 12, 2);
        // Bytes 14–19 stay zero; the spec's kind goes through ContentTypeCatalog to a four-byte
        // code at offset 20.
        Array.Copy(BitConverter.GetBytes(ContentTypeCatalog.ErrorCodeToCode(spec.Kind())) , 0 , data , 20 , 4);
    }
}
