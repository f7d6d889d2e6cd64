/*
 * Treats a record's bytes as image data and builds a shape at the origin, sized from the decoded
 * image's width and height.
 */
using System.Drawing;

internal class ImageFrameRecord : RecordBase
{
	public ImageFrameRecord(byte[] data)
		: base(data)
	{
	}

	protected override Shape CreateShape()
	{
		return new ImageData(default(PointF), GetImageSize(), Data());
	}

	private SizeF GetImageSize()
	{
		// The image is decoded only to read its size, and the finally block disposes it even if
		// measuring throws.
		CroppableImage image = new CroppableImage(Data());
		SizeF result;
		try
		{
			result = new SizeF(image.Width(), image.Height());
		}
		finally
		{
			if (image != null)
			{
				image.Dispose();
			}
		}
		return result;
	}
}
