/*
 * Draws a stretched device-independent bitmap and converts a stored sine into an angle.
 * PlayStretchDib builds a Bitmap from the header and bits pointers, records the destination's
 * vertical span through GetBrushHolder, then draws through jnq().odt and disposes the bitmap.
 * GetAngle turns a sine in GraphicState into degrees.
 */
using LanvoDex.Native;
using System;
using System.Drawing;

internal partial class EmfPlayer : ByteSizes
{
	private void PlayStretchDib(int headerSize, uint bitsSize, nint headerPointer, nint bitsPointer, RectangleF destination, RectangleF source, RASTER_CODE rasterCode, int usage)
	{
		Bitmap bitmap = null;
		// The bitmap stays null when either size is zero or the destination has no area, and it is
		// still handed to odt below.
		if (headerSize > 0 && bitsSize > 0 && destination.Width > 0f && destination.Height > 0f)
		{
			bitmap = CreateBitmapFromDib(headerSize, bitsSize, headerPointer, bitsPointer, usage);
		}
		if (destination.Height > 0f)
		{
			PointF location = destination.Location;
			if (location.Y != 0f)
			{
				FloatRange item = new FloatRange(location.Y, destination.Height);
				GetBrushHolder().lhg(item);
			}
		}
		// A SolidBrush with alpha 0 selects the overload that takes no brush or raster code; every
		// other brush goes with rasterCode.
		if (GetDeviceContext().swi() is SolidBrush && (GetDeviceContext().swi() as SolidBrush).Color.A == 0)
		{
			jnq().odt(bitmap, destination, source, GraphicsUnit.Pixel);
		}
		else
		{
			jnq().odt(bitmap, GetDeviceContext().swi(), destination, source, (uint)rasterCode);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float GetAngle(GraphicState state)
	{
		float sine = state.acgk.acgn;
		double a = sine;
		double num = Math.Asin(a);
		// Asin gives -90 to 90 degrees, for example a sine of 0.5 gives 30; values outside -1 to 1
		// give NaN.
		float result = (float)(num * 180.0 / Math.PI);
		return result;
	}
}
