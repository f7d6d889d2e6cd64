/// <summary>
/// Static byte helpers: CopyBytesToWords packs bytes into a uint array least significant byte
/// first, and BytesEqual compares the leading bytes of two arrays.
/// </summary>
internal class ByteHelper
{
    private ByteHelper() { }

    public static void CopyBytesToWords(uint[] dest, uint dest_offset, byte[] src, uint src_offset, uint count)
    {
        // Byte position dest_offset maps to word dest_offset/4 at bit 8*(dest_offset%4); e.g.
        // offset 6 writes into bits 16–23 of word 1.
        uint WordIndex = dest_offset / 4;
        int ShiftIndex = (int)(dest_offset % 4), c;
        uint Mask;
        for (c = 0; c < count; ++c)
        {
            Mask = (uint)(0xff << ShiftIndex * 8);
            // The mask clears only the target byte, so bytes already stored in the other positions
            // of the word are kept.
            dest[WordIndex] = (dest[WordIndex] & ~Mask) | ((uint)src[src_offset + c] << ShiftIndex * 8);
            if (++ShiftIndex == 4)
            {
                ++WordIndex;
                ShiftIndex = 0;
            }
        }
    }

    public static bool BytesEqual(byte[] left, byte[] right, uint length)
    {
        for (uint i = 0; i < length; ++i)
            if (left[i] != right[i])
                return false;

        return true;
    }
}
