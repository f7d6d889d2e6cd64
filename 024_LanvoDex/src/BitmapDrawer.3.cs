/*
 * Draws part of a device-independent bitmap into a destination rectangle and works out a rotation
 * angle from a transform. DrawBitmapPart builds a temporary Bitmap only when both the source size
 * and the destination size are positive. It reports the destination's vertical span to the font
 * cache and picks a draw overload from the current brush. Finally it disposes the bitmap.
 */
using System;
using System.Drawing;
using LanvoDex.Native;

internal partial class BitmapDrawer : DataSizes
{
	private void DrawBitmapPart(int width, uint height, nint bitmapInfo, nint bits, RectangleF destination, RectangleF source, RASTER_CODE rasterOperation, int usage)
	{
		Bitmap bitmap = null;
		if (width > 0 && height > 0 && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = CreateBitmapFromDib(width, height, bitmapInfo, bits, usage);
		}
		// The span is reported only for a positive height and a nonzero top edge, so a destination
		// starting at Y = 0 is never reported.
		if (destination.Height > 0f)
		{
			PointF pointF = destination.Location;
			if (pointF.Y != 0f)
			{
				VerticalSpan span = new VerticalSpan(destination.Location.Y, destination.Height);
				GetFontCache().rkk(span);
			}
		}
		// Only a SolidBrush whose alpha is 0 counts as transparent; any other brush type takes the
		// raster-operation overload with the brush.
		bool transparentBrush = false;
		if (GetDeviceContext().aawl() is SolidBrush)
		{
			Color color = (GetDeviceContext().aawl() as SolidBrush).Color;
			transparentBrush = color.A == 0;
		}
		if (transparentBrush)
		{
			ohx().uyg(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			ohx().uyg(bitmap, GetDeviceContext().aawl(), destination, source, (uint)rasterOperation);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	/// <summary>
	/// Returns asin of transform.amfc.amff in degrees, in the range -90 to 90. For example, 0.5
	/// gives π/6 radians, which is 30 degrees. Inputs outside -1 to 1 make Math.Asin return NaN.
	/// </summary>
	private float GetAngleDegrees(TransformInfo transform)
	{
		float num = transform.amfc.amff;
		double value = num;
		double value2 = Math.Asin(value);
		float num2 = (float)(value2 * 180.0 / Math.PI);
		return num2;
	}
}
