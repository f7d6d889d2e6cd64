/*
 * Builds a bitmap from device-independent bitmap data and draws it into a destination rectangle,
 * choosing the draw call by the device context's current brush. It also converts an input value
 * from an arcsine in radians to degrees.
 */
using LanvoDex.Native;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.NewRender.Common;
using System.Drawing.Drawing2D;
using System;
using System.Drawing;

internal partial class EmfRecordPlayer : GdiRecordBase
{
    private void DrawRasterImage(int width, uint height, nint bits, nint bitmapInfo, RectangleF destRect, RectangleF sourceRect, RASTER_CODE rasterCode, int colorUsage)
    {
        Bitmap bitmap = null;
        // The bitmap is built only for positive source and destination sizes; otherwise it stays
        // null but is still passed to the draw call below.
        if (width > 0 && height > 0 && destRect.Width > 0f && destRect.Height > 0f)
        {
            bitmap = CreateBitmapFromDib(width, height, bits, bitmapInfo, colorUsage);
        }
        if (destRect.Height > 0f && destRect.Location.Y != 0f)
        {
            VerticalRange verticalRange = new VerticalRange(destRect.Location.Y, destRect.Height);
            GetPen().rlb(verticalRange);
        }
        bool transparentBrush = false;
        if (GetDeviceContext().aaxq() is SolidBrush)
        {
            Color color = (GetDeviceContext().aaxq() as SolidBrush).Color;
            transparentBrush = color.A == 0;
        }
        // Only a SolidBrush with alpha 0 takes the brush-less overload; any other brush, including
        // non-solid ones, is passed with the raster code.
        if (transparentBrush)
        {
            oiq().uza(bitmap, destRect, sourceRect, GraphicsUnit.Pixel);
        }
        else
        {
            oiq().uza(bitmap, GetDeviceContext().aaxq(), destRect, sourceRect, (uint)rasterCode);
        }
        // The bitmap is created here, so it is released here after drawing.
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float ArcSineDegrees(ArcInput input)
    {
        float val = input.amgc.amgf;
        double num = val;
        double num2 = Math.Asin(num);
        // Example: 0.5 gives Math.Asin 0.5236 radians, which becomes 30 degrees; inputs outside -1
        // to 1 give NaN.
        float num3 = (float)(num2 * 180.0 / Math.PI);
        return num3;
    }
}
