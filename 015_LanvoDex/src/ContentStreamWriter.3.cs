/// <summary>
/// Passes image headers and data blocks on to the wrapped sprᶐ. WriteImageInfo sends five values in
/// a fixed order, including the constant byte 8. WriteData wraps the bytes, with three values read
/// back from the target, in a StreamData. GetStream returns null, and Close and Reset do nothing.
/// </summary>
internal class ContentStreamWriter : IStreamSink
{
    private sprᶐ target;

    internal ContentStreamWriter(sprᶐ writer)
    {
        this.target = writer;
    }

    #region 读取操作

    public System.IO.Stream GetStream()
    {
        return null;
    }

    System.IO.Stream IStreamSink.ᜀ()
    {
        return this.GetStream();
    }
    #endregion
    #region 写入操作

    public void WriteImageInfo(ImageInfo info)
    {
        this.target.ᜁ(info.ᜇ());
        this.target.ᜀ(info.ᜁ());
        this.target.ᜀ((byte)8);
        this.target.ᜁ((byte)info.ᜊ());
        this.target.ᜀ(info.ᜄ());
    }

    public void Close()
    {

    }

    public void WriteData(byte[] data)
    {
        StreamData streamData = new StreamData(data, target.ᜋ(), target.ᜈ(), target.ᜇ());
        this.target.ᜀ(streamData);
    }

    public void Reset()
    {

    }
    #endregion
}
