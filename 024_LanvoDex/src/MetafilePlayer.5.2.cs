/*
 * Draws native raster data into a destination rectangle, and turns a stored sine into an angle in
 * degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

internal partial class MetafilePlayer : ByteSizes {
	private void DrawRasterImage(int infoSize, uint bitsSize, IntPtr info, IntPtr bits, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int usage) {
		Bitmap bitmap = null;
		// Empty data or a zero-size destination leaves bitmap null, which vkg still receives.
		if (infoSize > 0 && bitsSize > 0 && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = CreateBitmapFromDib(infoSize, bitsSize, info, bits, usage);
		}
		if (destination.Height > 0f && destination.Location.Y != 0f)
		{
			PointF location = destination.Location;
			FloatSpan span = new FloatSpan(location.Y, destination.Height);
			GetSecondaryState().rwe(span);
		}
		// A fully transparent solid brush selects the vkg overload without brush and raster code.
		SolidBrush solidBrush = (object)GetDrawingSurface().abjy() as SolidBrush;
		if (solidBrush != null && solidBrush.Color.A == 0)
		{
			oox().vkg(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			oox().vkg(bitmap, GetDrawingSurface().abjy(), destination, source, (uint)rasterCode);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float ComputeArcAngle(RotationInfo rotation) {
		double sine = rotation.amrp.amrs;
		double radians = Math.Asin(sine);
		// Asin limits results to -90..90; sine 0.5 gives 30 degrees.
		return (float)(radians * 180.0 / Math.PI);
	}
}
