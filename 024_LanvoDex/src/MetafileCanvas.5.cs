/*
 * Draws text and bitmaps through ooo(), taking font, brushes, colors, path and device handle from
 * the shared context that GetGdiContext() returns. Text is either added to the context's path,
 * when abpa() is true, or painted with a temporary solid brush. Bitmaps are built from raw
 * pointers and painted with the context's brush and a raster code. Small helpers read the GDI
 * mapping mode, copy unmanaged bytes and turn a transform term into degrees.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileCanvas : DataSizes
{
    private void DrawTextWithFormat(string A_0, StringFormat A_1, RectangleF A_2, spr1968 A_3, float[] A_4)
    {
        // Starts from the canvas's own font and falls back to the context's font when that is
        // null.
        Font font = opb;
        Brush brush = null;

        if (A_0 == null)
        {
            throw new ArgumentNullException("text");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("format");
        }

        if (font == null)
        {
            font = GetGdiContext().abot();
        }

        // In path mode the text becomes outlines in the context's path and nothing is painted, so
        // no brush is created.
        if (GetGdiContext().abpa() && font != null)
        {
            GetGdiContext().abow().AddString(A_0, font.FontFamily, (int)font.Style, font.SizeInPoints, A_2.Location, A_1);
            return;
        }

        if (font == null)
        {
            return;
        }

        brush = new SolidBrush(GetGdiContext().abpd());
        try
        {
            // This writes Far into the caller's StringFormat, so the change outlives this call.
            if (A_4 != null
                && A_1.Alignment != StringAlignment.Near
                && (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                A_1.Alignment = StringAlignment.Far;
            }

            // A nonzero opa takes priority over the context's abpi value; when both are zero, the
            // overload without the extra value is used.
            if (opa != 0f)
            {
                ooo().vlf(A_0, font, brush, A_2, A_1, opa);
            }
            else if (GetGdiContext().abpi() == 0f)
            {
                ooo().vlf(A_0, font, brush, A_2, A_1);
            }
            else
            {
                ooo().vlf(A_0, font, brush, A_2, A_1, GetGdiContext().abpi());
            }
        }
        finally
        {
            if (brush != null)
            {
                ((IDisposable)brush).Dispose();
            }
        }

        // This runs only after a draw that used abpi, because path mode has already returned.
        if (GetGdiContext().abpi() != 0f)
        {
            ooo().vlf(GetGdiContext().abor());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        int mapMode;
        mapMode = GdiApi.GetMapMode(GetGdiContext().aboq());
        return (MAPPING_MODE)mapMode;
    }

    private byte[] ReadBytesFromPointer(IntPtr A_0, int A_1)
    {
        byte[] array;
        array = new byte[A_1];
        // A null pointer yields a zero-filled array of the requested length; a negative length
        // makes the allocation throw.
        if (A_0 != IntPtr.Zero)
        {
            Marshal.Copy(A_0, array, 0, A_1);
        }
        return array;
    }

    private void DrawRasterImage(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, RectangleF A_4, RectangleF A_5, RASTER_CODE A_6, int A_7)
    {
        Bitmap bitmap = null;
        // With a zero size or an empty destination, bitmap stays null and is still handed to the
        // drawing calls below.
        if (A_0 > 0 && A_1 > 0u && A_4.Width > 0f && A_4.Height > 0f)
        {
            bitmap = __n4fc82b26aecb47d2868c4efb(A_0, A_1, A_2, A_3, A_7);
        }
        // A rectangle whose top sits at Y = 0 does not update the path bounds.
        if (A_4.Height > 0f && A_4.Y != 0f)
        {
            PointF location;
            location = A_4.Location;
            BoundsRect bounds;
            bounds = new BoundsRect(location.Y, A_4.Height);
            GetPathHandle().rwm(bounds);
        }
        if (GetGdiContext().abou() is SolidBrush)
        {
            Color color = (GetGdiContext().abou() as SolidBrush).Color;
            // With a fully transparent solid brush, the bitmap is drawn in pixel units with no
            // brush and no raster code.
            if (color.A == 0)
            {
                ooo().vlf(bitmap, A_4, A_5, GraphicsUnit.Pixel);
            }
            else
            {
                ooo().vlf(bitmap, GetGdiContext().abou(), A_4, A_5, (uint)A_6);
            }
        }
        else
        {
            ooo().vlf(bitmap, GetGdiContext().abou(), A_4, A_5, (uint)A_6);
        }
        if (bitmap != null)
        {
            bitmap.Dispose();
        }
    }

    private float GetAngleDegrees(WorldTransformRecord A_0)
    {
        float num;
        // Converts the arcsine from radians to degrees: 0.5 gives π/6, which is 30 degrees.
        // Results lie between -90 and 90, and inputs outside -1 to 1 give NaN.
        num = (float)(Math.Asin(A_0.angy.anhb) * 180.0 / Math.PI);
        return num;
    }
}
