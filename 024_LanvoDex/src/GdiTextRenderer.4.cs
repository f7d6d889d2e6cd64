using System;
using System.Drawing;

internal partial class GdiTextRenderer : GdiRendererBase
{
	///  <summary>
	///  Draws a device independent bitmap into the destination rectangle.
	///  </summary>
	///  <param name="imageWidth">Width of the bitmap</param>
	///  <param name="imageHeight">Height of the bitmap</param>
	///  <param name="dibData">Bitmap data</param>
	///  <param name="dibHeader">Bitmap header</param>
	///  <param name="destRect">Destination rectangle</param>
	///  <param name="srcRect">Source rectangle within the bitmap</param>
	///  <param name="raster3">Raster operation</param>
	///  <param name="lByteWidth">Width of a bitmap row in bytes</param>
	private void DrawDib(int imageWidth, uint imageHeight, nint dibData, nint dibHeader, RectangleF destRect, RectangleF srcRect, LanvoDex.Native.RASTER_CODE raster3, int lByteWidth)
	{
		Bitmap bitmap = null;
		if (imageWidth > 0 && imageHeight > 0u && destRect.Width > 0f && destRect.Height > 0f)
		{
			bitmap = CreateBitmapFromDib(imageWidth, imageHeight, dibData, dibHeader, lByteWidth);
		}

		if (destRect.Height > 0f)
		{
			PointF location = destRect.Location;
			if (location.Y != 0f)
			{
				RectangleValue range = new RectangleValue(destRect.Location.Y, destRect.Height);
				GetRenderTarget().rmh(range);
			}
		}

		bool transparentBrush = false;
		if (GetDeviceContext().aaxz() is SolidBrush)
		{
			Color brushColor = (GetDeviceContext().aaxz() as SolidBrush).Color;
			transparentBrush = brushColor.A == 0;
		}

		if (transparentBrush)
		{
			ojw().vaa(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
		}
		else
		{
			ojw().vaa(bitmap, GetDeviceContext().aaxz(), destRect, srcRect, (uint)raster3);
		}

		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	///  <summary>
	///  Returns the italic angle in degrees.
	///  </summary>
	private float GetItalicAngle(ItalicInfo italicInfo)
	{
		float sine = italicInfo.amfx.amga;
		double value = sine;
		double radians = Math.Asin(value);
		return (float)(radians * 180.0 / Math.PI);
	}
}
