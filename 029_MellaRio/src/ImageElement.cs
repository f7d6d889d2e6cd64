/*
 * Holds an image stream and its size and, when drawn, builds image content from them and adds it
 * to the target shape group.
 */
using System.Drawing;
using System.IO;

internal class ImageElement : DrawableElement
{
	private MemoryStream imageStream;

	private SizeF imageSize;

	public ImageElement(MemoryStream stream, SizeF size)
	{
		OffsetX = size.Height;
		OffsetY = size.Width;
		imageStream = stream;
		imageSize = size;
	}

	public override void Draw(ref ShapeGroup target, PointF location)
	{
		// Subtracting the height treats location as the image's bottom edge, giving the point
		// passed to ImageContent.
		PointF pointF = new PointF(location.X, location.Y - imageSize.Height);
		ImageContent content = ImageContent.FromStream(pointF, imageSize, imageStream);
		((PaintTarget)target).Add((ChartPageData)content);
	}
}
