/*
 * Builds a bitmap from a header pointer and a pixel-bits pointer, updates a render region from the
 * destination, then draws through jnx().oea, picking one of two overloads by the current brush. It
 * also converts a stored sine into an angle in degrees.
 */
using System;
using System.Drawing;
using LanvoDex.Native;

internal partial class ImageSliceDrawer : ByteSizes
{
    private void DrawBitmapSlice(
        int infoSize,
        UInt32 bitsSize,
        IntPtr infoPointer,
        IntPtr bitsPointer,
        RectangleF destination,
        RectangleF source,
        RASTER_CODE rasterCode,
        Int32 colorUsage
    )
    {
        Bitmap bitmap = null;
        // The bitmap is built only when both sizes and both destination sides are positive;
        // otherwise null goes to the draw call.
        if ((infoSize > 0) && (bitsSize > 0) && (destination.Width > 0) && (destination.Height > 0))
        {
            bitmap = this.__n6b86b273ff34fce19d6b804e(infoSize, bitsSize, infoPointer, bitsPointer, colorUsage);
        }
        // The region is updated only for a positive height at a nonzero Y.
        if ((destination.Height > 0) && (destination.Location.Y != 0))
        {
            PointF location = destination.Location;
            RenderRegion region = new RenderRegion(
                location.Y,
                destination.Height
            );
            this.GetBrushSource().lhn(
                region
            );
        }
        // A SolidBrush with alpha 0 is fully transparent, so the overload without brush and raster
        // code is used; any other brush is passed along with the raster code cast to uint.
        if ((this.GetDeviceContext().svz() is SolidBrush)
            && (((this.GetDeviceContext().svz()) as SolidBrush).Color.A == 0))
        {
            this.jnx().oea(
                bitmap,
                destination,
                source,
                GraphicsUnit.Pixel
            );
        }
        else
        {
            this.jnx().oea(
                bitmap,
                this.GetDeviceContext().svz(),
                destination,
                source,
                (uint)rasterCode
            );
        }
        // The bitmap is created in this method, so it is disposed once drawing is done.
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    /// <summary>
    /// Math.Asin returns radians in [-π/2, π/2], so the result lies between -90 and 90 degrees: a
    /// sine of 0.5 gives 30, and a value outside [-1, 1] gives NaN.
    /// </summary>
    private float GetRotationAngle(RotationInfo rotation)
    {
        float sine = rotation.acfy.acgb;
        double angle = Math.Asin(sine);
        return (float)(angle * 180d / Math.PI);
    }
}
