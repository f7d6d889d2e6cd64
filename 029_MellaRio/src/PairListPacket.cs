using System;
using System.Collections;

internal class PairListPacket : PacketBase
{
    public PairListPacket(ushort A_0, byte A_1, byte A_2, ArrayList A_3, ArrayList A_4)
    {
        Tag(189);
        // Six bytes per pair plus six for the header and trailer; A_3 and A_4 must have the same
        // count, or indexing A_4 throws.
        Size((short)(6 + 6 * A_3.Count));
        data = new byte[Size()];
        Array.Copy(BitConverter.GetBytes(A_0), data, 2);
        data[2] = A_1;
        int num = 4;
        for (int i = 0; i < A_3.Count; i++)
        {
            ushort value = (ushort)A_3[i];
            double value2 = (double)A_4[i];
            Array.Copy(BitConverter.GetBytes(value), 0, data, num, 2);
            num += 2;
            Array.Copy(EncodeDouble(value2), 0, data, num, 4);
            num += 4;
        }
        // Offset 4 + 6n is the last byte of the buffer only when the size works out to 6 + 6n.
        data[num] = A_2;
    }

    /// <summary>
    /// Packs a double into 4 bytes, with the low two bits of the first byte tagging how the value
    /// is stored.
    /// </summary>
    internal static byte[] EncodeDouble(double A_0)
    {
        byte[] array2 = new byte[4];
        byte[] array = BitConverter.GetBytes(A_0);
        // Tag 0: the low 32 bits are zero and the high word's low two bits are free, so the upper
        // 4 bytes are kept as they are.
        if ((array[4] & 3) == 0 && array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0)
        {
            array2[0] = array[4];
            array2[1] = array[5];
            array2[2] = array[6];
            array2[3] = array[7];
            return array2;
        }
        // Tag 2: a whole number that fits after a shift of 2, e.g. 5 becomes 20 + 2, which is 22.
        if (Math.Abs(A_0 - (int)A_0) < double.Epsilon && Math.Abs((int)A_0) < 536870911)
        {
            int value = (int)A_0 << 2;
            array = BitConverter.GetBytes(value);
            array2[0] = (byte)(array[0] + 2);
            array2[1] = array[1];
            array2[2] = array[2];
            array2[3] = array[3];
            return array2;
        }
        double value2 = A_0 * 100.0;
        array = BitConverter.GetBytes(value2);
        if ((array[4] & 3) == 0 && array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0)
        {
            // Tag 1: the value times 100 as a truncated double; the +1 relies on the low two bits
            // being zero.
            array2[0] = (byte)(array[4] + 1);
            array2[1] = array[5];
            array2[2] = array[6];
            array2[3] = array[7];
            return array2;
        }
        // Tag 3: the value times 100 as a shifted int; fractions beyond hundredths are truncated.
        array = BitConverter.GetBytes((int)value2 << 2);
        array2[0] = (byte)(array[0] + 3);
        array2[1] = array[1];
        array2[2] = array[2];
        array2[3] = array[3];
        return array2;
    }
}
