internal partial class GdiTextPainter : GraphicsRenderBase
{
	private void DrawImagePart(int width, uint height, nint bitmapInfo, nint bits, System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, LanvoDex.Native.RASTER_CODE rasterCode, int colorUsage)
	{
		System.Drawing.Bitmap bitmap = null;
		// The bitmap is built only when the source size and the target rectangle are both
		// positive; otherwise it stays null and is still passed to the draw call.
		if (width > 0 && height > 0u && destRect.Width > 0f && destRect.Height > 0f)
		{
			bitmap = this.CreateBitmapFromBits(width, height, bitmapInfo, bits, colorUsage);
		}
		// For a rectangle at Y=20 with height 50, the current brush gets a range that starts at 20
		// and spans 50.
		if (destRect.Height > 0f && destRect.Location.Y != 0f)
		{
			System.Drawing.PointF location = destRect.Location;
			VerticalRange range = new VerticalRange(location.Y, destRect.Height);
			this.CurrentBrush().rlg(range);
		}
		// A fully transparent solid brush draws the bitmap without a raster operation.
		if (this.Surface().aaxg() is System.Drawing.SolidBrush && (this.Surface().aaxg() as System.Drawing.SolidBrush).Color.A == 0)
		{
			this.oir().uzc(bitmap, destRect, srcRect, System.Drawing.GraphicsUnit.Pixel);
		}
		else
		{
			this.oir().uzc(bitmap, this.Surface().aaxg(), destRect, srcRect, (uint)rasterCode);
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	private float GetAngleDegrees(SkewInfo skew)
	{
		// A skew component of 0.5 gives Asin 0.5236 radians, which is 30 degrees.
		return (float)(System.Math.Asin(skew.amgg.amgj) * 180.0 / System.Math.PI);
	}
}
