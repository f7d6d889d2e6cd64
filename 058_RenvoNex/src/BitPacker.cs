/// <summary>
/// Bit packing and unpacking for an element.
/// </summary>
internal class BitPacker
{
    private readonly ElementInfo flag;
    private readonly byte[] flagByte;

    /// <summary>
    /// Expands the bytes once at construction; Bits returns this same array, so changes made
    /// through it are seen by ToBytes.
    /// </summary>
    internal BitPacker(byte[] bytes, ElementInfo flag)
    {
        this.flag = flag;
        flagByte = BytesArray2BoolArray(bytes);
    }

    /// <summary>
    /// Unpacked bits, one entry per bit.
    /// </summary>
    public byte[] Bits
    {
        get
        {
            return flagByte;
        }
    }

    /// <summary>
    /// Associated element.
    /// </summary>
    internal ElementInfo Context
    {
        get
        {
            return flag;
        }
    }

    /// <summary>
    /// Packs the bits back into bytes.
    /// </summary>
    /// <returns>Byte Array.</returns>
    public byte[] ToBytes()
    {
        return BoolArray2BytesArray(flagByte);
    }

    /// <summary>
    /// Change bool byte arrays to byte arrays.
    /// </summary>
    /// <returns>Byte Array.</returns>
    /// <param name="src">Bool Array module.</param>
    private byte[] BoolArray2BytesArray(byte[] src)
    {
        // Rounds up to whole bytes, so 10 bits give 2 bytes and the last 6 bits of the second byte
        // stay zero.
        var size = src.Length / 8;
        if (src.Length % 8 != 0)
        {
            size++;
        }
        var dec = new byte[size];
        var index = 0;
        var bit = 0;
        for (var i = 0; i < src.Length; i++)
        {
            // Only an entry equal to 1 sets a bit; any other value, including 2 or 255, packs as
            // zero.
            if (src[i] == 1)
            {
                // The first entry of each group of eight goes to the high bit, matching the
                // unpacking order.
                dec[index] |=
                    (byte)(1 << (7 - bit));
            }
            bit++;
            if (bit == 8)
            {
                bit = 0;
                index++;
            }
        }

        return dec;
    }

    //Conversion function

    /// <summary>
    /// Change byte arrays to bool byte arrays.
    /// </summary>
    /// <returns>Bool Array.</returns>
    /// <param name="src">Byte Array module.</param>
    private byte[] BytesArray2BoolArray(byte[] src)
    {
        // Every input byte yields exactly eight entries, so an empty input gives an empty array.
        var size = src.Length * 8;
        var dec = new byte[size];
        var count = 0;
        int i = 0, temp = 0x80;
        for (i = 0; i < src.Length; i++)
        {
            // The mask starts at 0x80 and halves each step, so entry 0 is the most significant
            // bit: 0xA0 unpacks to 1,0,1,0,0,0,0,0.
            for (count = 0, temp = 0x80; count < 8; count++, temp /= 2)
            {
                if ((src[i] & temp) != 0)
                {
                    dec[i * 8 + count] = 1;
                    continue;
                }
                dec[i * 8 + count] = 0;
            }
        }

        return dec;
    }
}
