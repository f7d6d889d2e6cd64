/*
 * Wraps encoded image bytes as a record whose frame is an ImageElement at the origin. The
 * element's size comes from decoding those same bytes with BitmapImage.
 */
using System.Drawing;

internal class BitmapRecord : ImageObject2
{
	public BitmapRecord(byte[] data)
		: base(data)
	{
	}

	protected override ContentElement CreateFrame()
	{
		return new ImageElement(default(PointF), GetSize(), GetData());
	}

	private SizeF GetSize()
	{
		using (BitmapImage bitmap = new BitmapImage(GetData()))
		{
			return new SizeF(bitmap.GetWidth(), bitmap.GetHeight());
		}
	}
}
