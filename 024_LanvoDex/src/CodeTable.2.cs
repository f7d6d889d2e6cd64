/*
 * Maps an integer index to a byte code in one of two ways, chosen by Mode. Mode 0 reads data
 * directly. Mode 3 treats data as a list of runs and keeps the last matched run in Offset, Length
 * and Kind, so repeated lookups in the same run skip the scan. Any other mode returns 0.
 */
using System.Drawing.Drawing2D;
using Spire.Common;

internal class CodeTable
{
    #region 属性

    private byte[] data;

    private byte mode;

    public uint Offset;

    public uint Length;

    public byte Kind;

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(byte[] value)
    {
        data = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Mode()
    {
        return mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Mode(byte value)
    {
        mode = value;
    }

    #endregion

    /// <summary>
    /// Any non-zero mode reports every index as present; only mode 0 checks the index against the
    /// data length.
    /// </summary>
    internal bool HasEntry(int index)
    {
        if (mode != 0)
        {
            return true;
        }
        return index < data.Length;
    }

    public byte GetValue(int index)
    {
        byte result = 0;
        int position = 0;
        byte tableMode = mode;
        if (tableMode == 0)
        {
            result = data[index];
            return result;
        }
        if (tableMode != 3)
        {
            return result;
        }
        // The uint cast makes an index below Offset wrap to a huge value, so one comparison checks
        // both ends: with Offset 10 and Length 5, index 12 gives 2 and hits, while index 8 gives
        // 4294967294 and misses.
        if ((uint)(index - (long)Offset) < Length)
        {
            result = Kind;
            return result;
        }
        int count = data.Length;
        byte kind = 0;
        uint start = 0u;
        uint end = 0u;
        // Skips a two-byte header. Each run after it is three bytes: a kind, then a big-endian end
        // index. Each run starts where the previous one ended, so the bytes 07 00 10 give kind 7
        // for indices 0 to 15.
        position += 2;
        do
        {
            // A negative index fails this test on the first pass and returns 0.
            if (index < start)
            {
                return result;
            }
            kind = data[position];
            position++;
            end = (uint)((data[position] << 8) | data[position + 1]);
            position += 2;
            if (index < end)
            {
                result = kind;
                // Caches the run so the next lookup inside it returns through the range check
                // above.
                Offset = start;
                Length = end - start;
                Kind = kind;
                return result;
            }
            start = end;
        }
        while (position < count);
        // An index at or past the last run's end yields 0.
        return result;
    }
}
