/// <summary>
/// Holds data as an array of single bits
/// </summary>
internal class BitBuffer
{
    private readonly DirectoryEntryData _bits;
    /// <summary>
    /// Despite its name, this holds the unpacked bits, one byte per bit with value 0 or 1, most
    /// significant bit first. Bits returns this same array, so edits made through it show up in
    /// ToBytes.
    /// </summary>
    private readonly byte[] _originalArray;

    /// <summary>
    /// Creates the bit buffer
    /// </summary>
    internal BitBuffer(byte[] original, DirectoryEntryData bits)
    {
        _bits = bits;
        _originalArray = ToBitArray(original);
    }

    /// <summary>
    /// Gets original bit array
    /// </summary>
    public byte[] Bits
    {
        get { return _originalArray; }
    }

    /// <summary>
    /// Gets the source entry
    /// </summary>
    internal DirectoryEntryData Source
    {
        get { return _bits; }
    }

    /// <summary>
    /// Packs the bit array back into bytes
    /// </summary>
    public byte[] ToBytes()
    {
        return ToByteArray(_originalArray);
    }

    private byte[] ToBitArray(byte[] data)
    {
        // Each input byte becomes eight entries, so empty input gives an empty array.
        byte[] result = new byte[data.Length*8];

        for (int i = 0; i < data.Length; i++)
        {
            byte found = 0;
            // The mask walks 128, 64, down to 1 while found counts positions 0 to 7, so input byte
            // 5 becomes 0,0,0,0,0,1,0,1.
            int theByte = 128;
            while (theByte > 0)
            {
                if ((data[i] & theByte) == 0)
                {
                    result[i*8 + found] = 0;
                }
                else
                {
                    result[i*8 + found] = 1;
                }
                theByte = theByte/2;
                found ++;
            }
        }
        return result;
    }

    private byte[] ToByteArray(byte[] data)
    {
        // Rounds up, so ten bits need two bytes, and the unused low bits of the last byte stay
        // zero.
        int length = data.Length/8;
        if (data.Length%8 != 0)
        {
            length ++;
        }

        byte[] result = new byte[length];

        int index = 0;
        int bit = 0;
        for (int i = 0; i < data.Length; i++)
        {
            // Only an entry of exactly 1 sets a bit, and any other value packs as 0.
            if (data[i] == 1)
            {
                // Position 0 maps to the high bit, matching ToBitArray, so unpacking then packing
                // returns the original bytes.
                result[index] |= (byte) (1 << (7 - bit));
            }
            bit ++;
            if (bit == 8)
            {
                bit = 0;
                index ++;
            }
        }
        return result;
    }
}
