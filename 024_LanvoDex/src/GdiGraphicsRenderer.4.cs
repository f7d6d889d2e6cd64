/*
 * Draws a raster image from a bitmap-info buffer and a pixel-bits buffer into a destination
 * rectangle, and converts a rotation value into an arc-sine angle in degrees. DrawRasterImage
 * builds a bitmap, may record the vertical span of the destination, picks a draw call based on the
 * current brush, then disposes the bitmap.
 */
using System;
using System.Drawing;

internal partial class GdiGraphicsRenderer : GraphicsStateBase
{
	private void DrawRasterImage(int bitmapInfoSize, uint bitsSize, nint bitmapInfo, nint bits, RectangleF destination, RectangleF source, LanvoDex.Native.RASTER_CODE rasterCode, int colorUsage)
	{
		Bitmap bitmap = null;
		// If either buffer size or either destination side is zero, the bitmap stays null and the
		// draw call below still runs with null.
		if (bitmapInfoSize > 0 && bitsSize > 0 && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = CreateBitmapFromBuffer(bitmapInfoSize, bitsSize, bitmapInfo, bits, colorUsage);
		}
		// The vertical range is recorded only for a positive height whose top edge is not at Y =
		// 0.
		if (destination.Height > 0f && destination.Location.Y != 0f)
		{
			VerticalRange range = new VerticalRange(destination.Location.Y, destination.Height);
			ObjectTable().rjy(range);
		}
		SolidBrush solidBrush = DeviceContext().aaws() as SolidBrush;
		// A solid brush with alpha 0 takes the overload that passes no brush and no raster code.
		if (solidBrush != null && solidBrush.Color.A == 0)
		{
			ohn().uxy(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			ohn().uxy(bitmap, DeviceContext().aaws(), destination, source, (uint)rasterCode);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float ComputeArcSineDegrees(RotationInfo rotation)
	{
		float num = rotation.amfd.amfg;
		double value = num;
		double num2 = Math.Asin(value);
		// For example, 0.5 gives Math.Asin(0.5) = π/6, and π/6 · 180 / π = 30 degrees; inputs
		// outside [-1, 1] give NaN.
		return (float)(num2 * 180.0 / Math.PI);
	}
}
