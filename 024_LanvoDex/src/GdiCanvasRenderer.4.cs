/*
 * Draws a bitmap tile built from raw pixel data onto the canvas and converts an arcsine to
 * degrees.
 */
using System;
using System.Drawing;
using LanvoDex.Native;

internal partial class GdiCanvasRenderer : GdiGraphicsBase
{
	/// <summary>
	/// The bitmap is built only when both pixel sizes and both destination sizes are positive;
	/// otherwise it stays null and the drawing call below still runs with it.
	/// </summary>
	private void DrawImageTile(int width, uint height, nint bits, nint bitmapInfo, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int usage)
	{
		Bitmap bitmap = null;
		if (width > 0 && height > 0u && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = CreateBitmapFromDib(width, height, bits, bitmapInfo, usage);
		}
		if (destination.Height > 0f && destination.Location.Y != 0f)
		{
			PointF location = destination.Location;
			PenState().rox(new VerticalSpan(location.Y, destination.Height));
		}
		// A solid brush with zero alpha takes the pixel-unit overload without the brush or raster
		// code; any other brush, or none, goes through the raster-code overload.
		SolidBrush solidBrush = DeviceContext().abbp() as SolidBrush;
		if (solidBrush != null && solidBrush.Color.A == 0)
		{
			omf().vcx(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			omf().vcx(bitmap, DeviceContext().abbp(), destination, source, (uint)rasterCode);
		}
		// The bitmap is disposed here after drawing.
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float ComputeArcSineDegrees(SineSource source)
	{
		// Radians become degrees, so a value of 0.5 gives about 0.5236 radians and then 30
		// degrees; values outside -1 to 1 give NaN.
		return (float)(Math.Asin(source.amkh.amkk) * 180.0 / Math.PI);
	}
}
