/// <summary>
/// Holds raw bytes with a width and height, writes the bytes as stream content, then hands off to
/// the base writer, and supplies a fixed set of named entries.
/// </summary>
internal class RawStreamData : PdfContentWriter
{
    #region Variables

    #region private
    private byte[] data;
    private int width;
    private int height;
    #endregion
    #endregion

    #region Constructor
    internal RawStreamData(RenderContext context, byte[] data, int width, int height)
        : base(context)
    {
        this.data = data;
        this.width = width;
        this.height = height;
    }
    #endregion

    public override void WriteTo(XrefWriter writer)
    {
        // The raw bytes are buffered before base.Write runs, and a null data array throws here.
        WriteBytes(data, 0, data.Length);
        base.Write(writer);
    }

    internal override void WriteEntries(XrefWriter writer)
    {
        writer.WriteNamedValue("", "");
        writer.WriteNamedValue("", "");
        writer.WriteNamedInt("", width);
        writer.WriteNamedInt("", height);
        writer.WriteNamedValue("", "");
        writer.WriteNamedInt("", 8);
    }
}
