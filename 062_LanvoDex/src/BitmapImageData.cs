/*
 * Wraps encoded image bytes and turns them into an ImageElement at the origin, sized by the
 * image's pixel width and height.
 */
using System.Drawing;

internal class BitmapImageData : MetafileData
{
    public BitmapImageData(byte[] imageBytes) : base(imageBytes)
    {
    }

    protected override sprᯩ CreateRecord()
    {
        return new ImageElement(new PointF(0f, 0f), GetSize(), Bytes);
    }

    private SizeF GetSize()
    {
        SizeF result;
        // The RasterImage is loaded only to read its dimensions, then disposed.
        using (var image = new RasterImage(Bytes))
        {
            result = new SizeF((float)image.Width, (float)image.Height);
        }

        return result;
    }
}
