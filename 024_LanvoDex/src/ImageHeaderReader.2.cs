/// <summary>
/// Builds a header object as an ImageFrame at the origin. Its size comes from an ImageSizeReader,
/// which is disposed after use, over the same loh() data.
/// </summary>
internal class ImageHeaderReader : ImageReaderBase
{
    public ImageHeaderReader(byte[] data) : base(data)
    {
    }
    protected override IPanelChild CreateHeader()
    {
        return new ImageFrame(new System.Drawing.PointF(), GetSize(), loh());
    }
    private System.Drawing.SizeF GetSize()
    {
        using (ImageSizeReader reader = new ImageSizeReader(loh()))
        {
            return new System.Drawing.SizeF((float)reader.agag(), (float)reader.agah());
        }
    }
}
