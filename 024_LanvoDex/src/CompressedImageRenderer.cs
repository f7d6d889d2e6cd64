/// <summary>
/// Draws an image, preferring its encoded bytes: when the bounds report rasterized, those bytes
/// become a new image element that draws itself, otherwise base drawing runs; the fallback renders
/// the document's metafile records into the bounds' region.
/// </summary>
internal class CompressedImageRenderer : ImageElementBase
{
    public CompressedImageRenderer(RenderContext3 context, RenderOptions options)
        : base(context, options)
    {
    }

    public override PageObject Draw(System.Drawing.SizeF size, DrawBounds bounds)
    {
        if (bounds.IsRasterized())
        {
            byte[] data;
            EncodedImageSource source = new EncodedImageSource(GetDoc());
            data = source.GetEncodedData();
            // With no encoded data, control drops to the base drawing below.
            if (data != null)
            {
                ImageElementBase element = ImageElementBase.FromData(data, m_document);
                return element.Draw(size, bounds);
            }
        }
        return base.Draw(size, bounds);
    }
    protected override PageObject DrawFallback(System.Drawing.SizeF size, DrawBounds bounds)
    {
        MetafileRecordReader reader = new MetafileRecordReader(GetDoc(), m_document);
        return reader.Render(size, bounds.Region());
    }

}
