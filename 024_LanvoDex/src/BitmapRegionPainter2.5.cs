/*
 * Draws a DIB into a destination rectangle and turns a sine into an angle in degrees. DrawDibImage
 * builds a Bitmap, may pass a vertical extent to the transform state, chooses a drawing call by
 * the current brush, then disposes the bitmap.
 */
using System;
using System.Drawing;

internal partial class BitmapRegionPainter2 : EmfPlayerBase
{
    private void DrawDibImage(int headerSize, uint bitsSize, IntPtr header, IntPtr bits, RectangleF destination, RectangleF source, LanvoDex.Native.RASTER_CODE rasterOperation, int colorUsage)
    {
        Bitmap bitmap = null;
        // The bitmap stays null unless both sizes and both destination dimensions are positive,
        // and it is still passed to the drawing call below.
        if (headerSize > 0 && bitsSize > 0u && destination.Width > 0f && destination.Height > 0f)
        {
            bitmap = CreateBitmapFromDib(headerSize, bitsSize, header, bits, colorUsage);
        }
        if (destination.Height > 0f)
        {
            PointF location = destination.Location;
            if (location.Y != 0f)
            {
                PointF origin = destination.Location;
                VerticalExtent extent = new VerticalExtent(origin.Y, destination.Height);
                GetTransformState().mul(extent);
            }
        }
        SolidBrush solidBrush = GetDeviceContext().uuo() as SolidBrush;
        // A fully transparent solid brush selects the overload that takes no brush and no raster
        // operation.
        if (solidBrush != null && solidBrush.Color.A == 0)
        {
            kzm().pvb(bitmap, destination, source, GraphicsUnit.Pixel);
        }
        else
        {
            kzm().pvb(bitmap, GetDeviceContext().uuo(), destination, source, (uint)rasterOperation);
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float GetRotationAngle(RotationSource source)
    {
        float sine = source.aeol.aeoo;
        // Asin gives results from -90 to 90 degrees; for example, a sine of 0.5 gives 30.
        return (float)(Math.Asin(sine) * 180d / Math.PI);
    }
}
