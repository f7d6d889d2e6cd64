/*
 * Builds an image's element node at a requested size, either through a renderer made from
 * PixelBuffer bytes or through the base path; RenderScaled delegates to a ScaleFilter.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class ImageScaler : ImageRenderer
{
    public ImageScaler(ByteArrayStream stream, PlayerOptions options) : base(stream, options)
    {
    }

    public override ElementNode3 GetOutput(SizeF size,
            MeasureOptions options)
    {
        byte[] h = null;
        if (options.ajzl())
        {
            PixelBuffer j = new PixelBuffer(kqo());
            h = j.kqj();
        }

        // h is still null when ajzl() is false or when kqj() returns null, and both cases fall
        // back to base.kqo.
        if (h != null)
        {
            ImageRenderer l = ImageRenderer.kqp(h, kqm);
            return l.kqo(size, options);
        }
        else
        {
            return base.kqo(size, options);
        }
    }

    protected override ElementNode3 RenderScaled(SizeF size, MeasureOptions options)
    {
        ScaleFilter i = new ScaleFilter(kqo(), kqm);
        return i.kou(size, options.ajzm());
    }
}
