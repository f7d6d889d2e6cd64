/// <summary>
/// Keeps the byte array it is given, without copying it, and hands it out as one raw data item.
/// </summary>
internal class ByteDataSource : DataSource {
    private readonly byte[] data;

    public ByteDataSource(byte[] data)
    {
        this.data = data;
    }

    public byte[] Data
    {
        get { return data; }
    }

    internal override DataItem[] GetItems()
    {
        return new DataItem[1] { new RawDataItem(data) };
    }
}
