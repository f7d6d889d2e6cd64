/// <summary>
/// Maps an index to a byte in a mode picked by the byte that DefaultValue and SetDefaultValue read
/// and write. In mode 0, Lookup returns table[index]. In mode 3, a two-byte header is followed by
/// runs of one value byte and a big-endian 16-bit exclusive end, with each run starting where the
/// previous one ended, from 0. For example, runs (5, end 10) and (7, end 20) give 7 for index 12,
/// and the public range fields then cache start 10, length 10. Other modes, and indexes past the
/// last run, give 0. HasEntry is true for any nonzero mode.
/// </summary>
internal class ByteTableReader
{
    private byte[] table;
    private byte format;

    public uint rangeStart;
    public uint rangeLength;
    public byte rangeValue;

    public byte[] Table()
    {
        return table;
    }

    public void SetTable(byte[] value)
    {
        table = value;
    }

    public byte DefaultValue()
    {
        return format;
    }

    public void SetDefaultValue(byte value)
    {
        format = value;
    }

    internal bool HasEntry(int index)
    {
        if (format != 0)
        {
            return true;
        }
        if (index >= table.Length)
        {
            return false;
        }
        return true;
    }

    public byte Lookup(int index)
    {
        byte result = 0;
        int position = 0;
        byte currentFormat = format;
        if (currentFormat == 0)
        {
            return table[index];
        }
        if (currentFormat != 3)
        {
            return result;
        }
        if ((uint)(index - (long)rangeStart) < rangeLength)
        {
            return rangeValue;
        }
        int length = table.Length;
        byte value = 0;
        uint start = 0u;
        uint end = 0u;
        position += 2;
        while (index >= start)
        {
            value = table[position];
            position++;
            end = (uint)(ushort)(table[position] << 8) | table[position + 1];
            position += 2;
            if (index < end)
            {
                result = value;
                rangeStart = start;
                rangeLength = end - start;
                rangeValue = value;
                return result;
            }
            start = end;
            if (position >= length)
            {
                break;
            }
        }
        return result;
    }
}
