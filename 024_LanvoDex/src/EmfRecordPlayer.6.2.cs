/*
 * Draws a bitmap built from raw bitmap-info and pixel buffers into a destination rectangle, and
 * records that rectangle's vertical span on the pen object. The brush in the graphics context
 * picks the draw overload: a fully transparent solid brush gives a plain draw, and any other brush
 * gives a draw with the brush and the raster operation. A separate helper turns an animation
 * direction's Y component into an angle in degrees.
 */
using System;
using System.Drawing;

internal partial class EmfRecordPlayer : RenderBase
{
    private void DrawBitmapRegion(int bitmapInfoSize, uint bitsSize, nint bitmapInfo, nint bits, RectangleF destRect, RectangleF srcRect, LanvoDex.Native.RASTER_CODE rasterOperation, int usage)
    {
        Bitmap bitmap = null;

        // The bitmap is only built when both buffer sizes and both destination dimensions are
        // positive; otherwise it stays null.
        if (bitmapInfoSize > 0 && bitsSize > 0u && destRect.Width > 0f && destRect.Height > 0f)
        {
            bitmap = CreateBitmapFromBuffer(bitmapInfoSize, bitsSize, bitmapInfo, bits, usage);
        }

        if (destRect.Height > 0f)
        {
            PointF location = destRect.Location;
            // A span is recorded only for a positive height and a nonzero top edge, so a
            // destination whose Y is 0 adds none.
            if (location.Y != 0f)
            {
                PointF start = destRect.Location;
                ScanSpan span = new ScanSpan(start.Y, destRect.Height);
                GetPenObject().AddSpan(span);
            }
        }

        bool drawPlain = false;
        if (GetGraphicsContext().GetBrush() is SolidBrush)
        {
            Color color = (GetGraphicsContext().GetBrush() as SolidBrush).Color;
            // Alpha 0 selects the overload without brush or raster operation; a non-solid brush
            // always takes the other branch.
            drawPlain = color.A == 0;
        }

        if (drawPlain)
        {
            GetRenderer().DrawImage(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
        }
        else
        {
            GetRenderer().DrawImage(bitmap, GetGraphicsContext().GetBrush(), destRect, srcRect, (uint)rasterOperation);
        }

        // The bitmap was created here, so it is disposed once drawing is done.
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float ComputeAngleDegrees(AnimationState state)
    {
        float sine = state.Direction.Y;
        double value = sine;
        // Asin returns radians in [-π/2, π/2], so the result lies in [-90, 90]; a Y of 1 gives 90,
        // and a Y outside [-1, 1] gives NaN.
        double radians = Math.Asin(value);
        float degrees = (float)(radians * 180.0 / 3.1415926535897931);

        return degrees;
    }
}
