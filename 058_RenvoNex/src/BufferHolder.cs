/// <summary>
/// Holds a byte-array payload plus a BlockBase header and an IndexArray trailer, and exposes each
/// through plain getters and setters that store and return the reference unchecked.
/// </summary>
internal class BufferHolder
{
    private byte[] payload;
    private BlockBase header;
    private IndexArray trailer;

    public byte[] GetPayload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    internal BlockBase GetHeader()
    {
        return header;
    }

    internal void SetHeader(BlockBase value)
    {
        header = value;
    }

    internal IndexArray GetTrailer()
    {
        return trailer;
    }

    internal void SetTrailer(IndexArray value)
    {
        trailer = value;
    }
}
