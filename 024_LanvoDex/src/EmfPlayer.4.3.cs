/*
 * Draws a bitmap stretched from a source rectangle into a destination rectangle on the canvas, and
 * converts a text matrix into a rotation angle in degrees.
 */
using System;
using System.Drawing;
using LanvoDex.Native;

internal partial class EmfPlayer : EmfRecordBase
{
    private void DrawStretchedBitmap(
    int headerSize,
    uint bitsSize,
    IntPtr headerPtr,
    IntPtr bitsPtr,
    RectangleF destination,
    RectangleF source,
    RASTER_CODE rasterCode,
    int colorUsage)
    {
        Bitmap bitmap = null;
        // The bitmap is only built when the header, the bits and the destination all have positive
        // size; otherwise it stays null.
        if (headerSize > 0 && bitsSize > 0U && destination.Width > 0f && destination.Height > 0f)
        {
            bitmap = CreateBitmap(headerSize, bitsSize, headerPtr, bitsPtr, colorUsage);
        }
        if (destination.Height > 0f)
        {
            PointF location = destination.Location;
            // When the destination has height and does not start at Y zero, its vertical span is
            // recorded on the brush object.
            if (location.Y != 0f)
            {
                FloatRange range = new FloatRange(location.Y, destination.Height);
                BrushObject().AddRange(range);
            }
        }
        // A fully transparent solid brush means plain copying, so the raster code is ignored; any
        // other brush is combined with the image through the raster code.
        if (Surface().CurrentBrush() is SolidBrush && (Surface().CurrentBrush() as SolidBrush).Color.A == 0)
        {
            Canvas().DrawImage(bitmap, destination, source, GraphicsUnit.Pixel);
        }
        else
        {
            Canvas().DrawImage(bitmap, Surface().CurrentBrush(), destination, source, (uint)rasterCode);
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    /// <summary>
    /// Takes the arcsine of matrix component B, so the result lies between -90 and 90 degrees; for
    /// example, B = 0.5 gives 30.
    /// </summary>
    private float GetRotationAngle(TextMatrix matrix)
    {
        float sine = matrix.Values.B;
        return (float)(Math.Asin(sine) * 180d / Math.PI);
    }
}
