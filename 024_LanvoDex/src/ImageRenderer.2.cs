/// <summary>
/// Renders an image element. When aofs() is set, it re-encodes the image with ImageEncoder and
/// renders through a renderer created from the resulting bytes. When the flag is off or encoding
/// returns null, it falls back to the base rendering.
/// </summary>
internal class ImageRenderer : ImageRendererBase
{
    public ImageRenderer(LayoutContext2 context, LayoutOptions options)
        : base(context, options)
    {
    }

    public override ElementNode RenderImage(System.Drawing.SizeF size, FormatOptions options)
    {
        if (!options.aofs())
        {
            return base.lir(size, options);
        }
        ImageEncoder encoder = new ImageEncoder(this.lir());
        byte[] data = encoder.lim();
        if (data != null)
        {
            ImageRendererBase renderer = ImageRendererBase.lis(data, this.lip);
            return renderer.lir(size, options);
        }
        return base.lir(size, options);
    }

    protected override ElementNode RenderFallback(System.Drawing.SizeF size, FormatOptions options)
    {
        // Scales the image through ScaledImageRenderer, using the aoft() option.
        ScaledImageRenderer renderer = new ScaledImageRenderer(this.lir(), this.lip);
        return renderer.lgw(size, options.aoft());
    }
}
