/// <summary>
/// Returns a byte for an index from a table whose layout depends on the flags byte: 0 indexes data
/// directly, 3 scans a run list, and any other value gives 0. For the run list, the public offset,
/// length and value fields cache the last matched run.
/// </summary>
class ByteTableReader
{
    private byte[] data;

    private byte flags;

    public uint offset;

    public uint length;

    public byte value;

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetData(byte[] newData)
    {
        data = newData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte Flags()
    {
        return flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFlags(byte newFlags)
    {
        flags = newFlags;
    }

    internal bool HasEntry(int index)
    {
        // When flags is non-zero every index counts as present; otherwise only indexes below the
        // array length do.
        return flags != 0 || index < data.Length;
    }

    /// <summary>
    /// Returns the value in the table, or 0 if the value is outside the input range.
    /// </summary>
    public byte ReadByte(int index)
    {
        byte result = 0;
        int position = 0;
        byte format = flags;

        if (format == 0)
        {
            return data[index];
        }

        if (format != 3)
        {
            return result;
        }

        // The unsigned cast makes an index below offset wrap to a large number and miss. While
        // length is still 0, the cache never hits.
        if ((uint)(index - (long)offset) < length)
        {
            return value;
        }

        int end = data.Length;
        uint rangeStart = 0u;
        uint rangeEnd = 0u;
        // Skips a two-byte header. Each run is then a value byte and a big-endian exclusive end,
        // and starts where the previous run ended, beginning at 0.
        position += 2;

        do
        {
            if (index < (long)rangeStart)
            {
                return result;
            }

            byte entryValue = data[position];
            position++;
            rangeEnd = (uint)(ushort)(data[position] << 8) | data[position + 1];
            position += 2;

            // With runs (7, end 5) and (9, end 10), index 6 misses the first run and matches the
            // second. It returns 9 and caches offset 5, length 5.
            if (index < (long)rangeEnd)
            {
                result = entryValue;
                offset = rangeStart;
                length = rangeEnd - rangeStart;
                value = entryValue;
                return result;
            }

            rangeStart = rangeEnd;
        }
        while (position < end);

        return result;
    }
}
