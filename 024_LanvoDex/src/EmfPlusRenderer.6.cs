/*
 * Draws an EMF record's DIB into a destination rectangle, building a bitmap only when the sizes
 * allow it, and converts transform state into a rotation angle in degrees.
 */
using System;
using System.Drawing;
using LanvoDex.Native;

internal partial class EmfPlusRenderer
  : EmfRecordBase
{
    private void DrawRasterImage(
      int infoSize,
      uint bitsSize,
      IntPtr infoPointer,
      IntPtr bitsPointer,
      RectangleF destination,
      RectangleF source,
      RASTER_CODE rasterCode,
      int usage)
    {
        Bitmap bitmap = null;
        if (infoSize > 0 && bitsSize > 0U && destination.Width > 0f && destination.Height > 0f)
            bitmap = this.CreateBitmapFromDib(infoSize, bitsSize, infoPointer, bitsPointer, usage);

        if (destination.Height > 0f && destination.Location.Y != 0f)
        {
            PointF location = destination.Location;
            VerticalRange range = new VerticalRange(location.Y, destination.Height);
            this.GetBrushObject().syg(range);
        }

        // A solid brush with zero alpha selects the overload without brush or raster code; in any
        // other case the current brush and the raster operation are passed on.
        if (this.GetDeviceContext().adum() is SolidBrush
            && (this.GetDeviceContext().adum() as SolidBrush).Color.A == (byte)0)
            this.plh().xcm(bitmap, destination, source, GraphicsUnit.Pixel);
        else
            this.plh().xcm(bitmap, this.GetDeviceContext().adum(), destination, source, (uint)rasterCode);

        if (bitmap != null)
            bitmap.Dispose();
    }

    private float ComputeRotationAngle(TransformState state)
    {
        // Arcsine in radians scaled to degrees: an input of 0.5 gives 30, and inputs outside -1..1
        // give NaN.
        float num = (float)(Math.Asin((double)state.aqvc.aqvf) * 180.0 / Math.PI);
        return num;
    }
}
