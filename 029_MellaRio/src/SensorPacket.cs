/*
 * Builds a tagged record that holds a row, a first and last column, and one pair per cell made of
 * a format and a four-byte encoded number. EncodeValue packs each double into four bytes whose two
 * low bits tell how the value was packed.
 */
using System;

internal class SensorPacket : PacketBase
{
    /// <summary>
    /// Ctor
    /// </summary>
    public SensorPacket(ushort row, byte firstColumn, byte lastColumn, System.Collections.ArrayList formats, System.Collections.ArrayList values) : base()
    {
        Tag(0xBD); //189
        // The record is six fixed bytes plus six per pair. With two formats, Size is 18, the pairs
        // fill bytes 4 to 15, lastColumn goes to byte 16, and bytes 3 and 17 stay zero. formats
        // and values need the same count and must hold boxed ushort and double values, or the
        // casts throw.
        Size((short)(6 + 6 * formats.Count));
        data = new Byte[Size()];
        Array.Copy(BitConverter.GetBytes(row), data, 2);
        data[2] = firstColumn;

        int index = 4;
        for (int i = 0; i < formats.Count; i++)
        {
            ushort xf = (ushort)formats[i];
            double rk = (double)values[i];
            Array.Copy(BitConverter.GetBytes(xf), 0, data, index, 2);
            index += 2;
            Array.Copy(EncodeValue(rk), 0, data, index, 4);
            index += 4;
        }

        data[index] = lastColumn;
    }

    internal static Byte[] EncodeValue(double value)
    {
        Byte[] buf = new Byte[4];
        Byte[] dbl = BitConverter.GetBytes((double)value);
        double num;
        Byte[] numbytes;

        //float 0
        if ((dbl[4] & 3) == 0 && dbl[0] == 0 && dbl[1] == 0 && dbl[2] == 0 && dbl[3] == 0)
        {
            // The low 32 bits are zero and bits 0 and 1 of byte 4 are clear, so the top four bytes
            // alone carry the value, with both flag bits zero.
            buf[0] = dbl[4];
            buf[1] = dbl[5];
            buf[2] = dbl[6];
            buf[3] = dbl[7];
            return buf;
        }

        //integer
        if (Math.Abs(value - (int)value) < double.Epsilon && Math.Abs((int)value) < 536870911)
        {
            // A whole number within range is stored shifted left by two with bit 1 set, so n
            // becomes n*4+2.
            numbytes = BitConverter.GetBytes((int)value << 2);
            buf[0] = (byte)(numbytes[0] + 2); //設定bit1
            buf[1] = numbytes[1];
            buf[2] = numbytes[2];
            buf[3] = numbytes[3];
            return buf;
        }

        // Otherwise the value is scaled by 100 and tried both ways again, with bit 0 set to mark
        // the scaling.
        num = value * 100.0;
        numbytes = BitConverter.GetBytes(num);
        if ((numbytes[4] & 3) == 0 && numbytes[0] == 0 && numbytes[1] == 0 && numbytes[2] == 0 &&
                numbytes[3] == 0)
        { //小數*100
            buf[0] = (byte)(numbytes[4] + 1); //設定bit0
            buf[1] = numbytes[5];
            buf[2] = numbytes[6];
            buf[3] = numbytes[7];
        }
        else
        { //整數*100
            numbytes = BitConverter.GetBytes((int)num << 2);
            buf[0] = (byte)(numbytes[0] + 3); //設定bit0、bit1
            buf[1] = numbytes[1];
            buf[2] = numbytes[2];
            buf[3] = numbytes[3];
        }

        return buf;
    }
}
