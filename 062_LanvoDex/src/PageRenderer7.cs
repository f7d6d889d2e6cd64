/*
 * Renders the reader's stream to image bytes and wraps them in a document node whose transform
 * scales the image's measured size onto this session's Size(). On any exception it marks the host
 * failed and returns null.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class PageRenderer7 : DrawingSessionBase
{
    public PageRenderer7(MetafileReader reader, RenderContext host) : base(reader, host)
    {
    }

    protected override DocumentNode CreateDecoder()
    {
        try
        {
            SizeF size = new SizeF(Stream().GetRawWidth(), Stream().GetRawHeight());
            // A zero side takes the other side's value, so 0×50 becomes 50×50; if both are zero,
            // 96×96 is used.
            if (size.Width == 0)
            {
                if (size.Height == 0)
                {
                    size = new SizeF(96f, 96f);
                }
                else
                {
                    size = new SizeF(size.Height, size.Height);
                }
            }
            else if (size.Height == 0)
            {
                size = new SizeF(size.Width, size.Width);
            }
            // Rewinds the stream so rendering starts from its first byte.
            Stream().GetStream().Position = 0L;
            byte[] buffer = GraphicsFactory.RenderToBytes(Stream().GetStream(), size);
            SizeF size3 = ImageData.LoadFromBytes(buffer).GetSize();
            SizeF size2 = Size();
            ImageElement image = new ImageElement(default(PointF), size3, buffer);
            DocumentNode result = new DocumentNode();
            result.SetElement(image);
            // Maps the rendered image's own size onto Size().
            result.SetParent(TransformMatrix.FromRectangles(new RectangleF(default(PointF), size3), new RectangleF(default(PointF), size2)));
            return result;
        }
        catch (Exception)
        {
            Host().SetFailed(true);
            return null;
        }
    }
}
