internal partial class IndexRangeRecord
{
    [FieldLayout(0, 2)]
    private ushort firstIndex;
    [FieldLayout(2, 2)]
    private ushort lastIndex;

    public ushort FirstIndex
    {
        get
        {
            return firstIndex;
        }
        set
        {
            firstIndex = value;
        }
    }

    public ushort LastIndex
    {
        get
        {
            return lastIndex;
        }
        set
        {
            lastIndex = value;
        }
    }

    /// <summary>
    /// Writes the two indices as 16-bit values starting at offset, then eight zero bytes; offset is
    /// advanced only inside this method, so the caller's value stays unchanged.
    /// </summary>
    public void WriteTo(
        MellaRio.Core.Parser.Biff_Records.DataProvider provider,
        int offset,
        MellaRio.ExcelVersion version
    )
    {
        provider.WriteUInt16(offset, FirstIndex);
        offset += 2;
        provider.WriteUInt16(offset, LastIndex);
        offset += 2;
        // The zero-filled 64-bit value pads the record after the two indices.
        provider.WriteInt64(offset, 0L);
    }

    public int GetSize()
    {
        // 2 + 2 + 8 = 12 bytes, matching exactly what WriteTo writes.
        return 12;
    }
}
