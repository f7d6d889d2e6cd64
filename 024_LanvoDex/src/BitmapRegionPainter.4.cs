/*
 * Builds a bitmap from device-independent bitmap data and draws it into a destination rectangle.
 * Drawing skips the raster code when the current brush is a fully transparent solid brush.
 * ComputeAngleDegrees converts a stored sine into an angle in degrees.
 */
using System;
using System.Drawing;
using LanvoDex.Native;

internal partial class BitmapRegionPainter : GdiDeviceBase
{
	private void DrawBitmapRegion(int width, uint height, IntPtr bits, IntPtr bitmapInfo, RectangleF destRect, RectangleF srcRect, RASTER_CODE rasterCode, int colorUsage)
	{
		Bitmap bitmap = null;
		// The bitmap is created only for a positive source size and a positive destination size;
		// otherwise it stays null and is still passed to odx.
		if (width > 0 && height > 0u && destRect.Width > 0f && destRect.Height > 0f)
		{
			bitmap = this.CreateBitmapFromDib(width, height, bits, bitmapInfo, colorUsage);
		}
		if (destRect.Height > 0f && destRect.Location.Y != 0f)
		{
			PointF location = destRect.Location;
			VerticalSpan span = new VerticalSpan(location.Y, destRect.Height);
			this.GetBrushCache().lhc(span);
		}
		// A SolidBrush whose alpha is 0 selects the plain copy overload, so no raster code is
		// applied; any other brush is passed along with rasterCode.
		if (this.GetDeviceContextHandle().sxz() is SolidBrush && (this.GetDeviceContextHandle().sxz() as SolidBrush).Color.A == 0)
		{
			this.jnn().odx(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
		}
		else
		{
			this.jnn().odx(bitmap, this.GetDeviceContextHandle().sxz(), destRect, srcRect, (uint)rasterCode);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float ComputeAngleDegrees(SlopeInfo slope)
	{
		float sine = slope.acik.acin;
		// Asin yields -90 to 90 degrees, for example a sine of 0.5 gives 30; a sine outside -1..1
		// gives NaN.
		return (float)(Math.Asin((double)sine) * 180.0 / 3.1415926535897931);
	}
}
