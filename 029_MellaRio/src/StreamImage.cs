/*
 * Holds an in-memory image and its size, and on Translate adds it to the paint target as image
 * content.
 */
using System.Drawing;
using System.IO;

internal class StreamImage : PositionedElement
{
    private MemoryStream imageStream;
    private SizeF imageSize;

    public StreamImage(MemoryStream stream, SizeF size)
    {
        OffsetX = size.Height;
        OffsetY = size.Width;
        imageStream = stream;
        imageSize = size;
    }

    public override void Translate(ref ShapeGroup context, PointF location)
    {
        // Moves the anchor up by the image height, so location marks the image's lower edge.
        PointF position = new PointF(location.X, location.Y - imageSize.Height);
        ImageContent image = ImageContent.FromStream(position, imageSize, imageStream);
        ((PaintTarget)context).Add((ChartPageData)image);
    }
}
