/*
 * Builds a packet tagged 0x862 that carries an int value and is 40 bytes long for Name-kind
 * colours and 20 otherwise, with that length repeated at byte 12. The value goes at offset 16 in
 * the platform's byte order. For Name kind, the low byte of the value is also stored at byte 20
 * and the colour is written from byte 24.
 */
using System;
using System.Drawing;
using System.Text;
internal class StatusPacket2 : PacketBase
{
    public StatusPacket2(int value, ColorValue2 color)
    {
        Tag(0x862);
        if (color.Kind() == FormulaErrorKind.Name)
        {
            Size(40);
            data = new byte[40];
            data[12] = 40;
            data[20] = (byte)value;
        }
        else
        {
            Size(20);
            data = new byte[20];
            data[12] = 20;
        }
        data[0] = 0x62;
        data[1] = 8;
        System.Array.Copy(BitConverter.GetBytes(value), 0, data, 16, 4);
        if (color.Kind() == FormulaErrorKind.Name)
        {
            RecordWriter4.WriteColor(color, data, 24);
        }
    }
}
