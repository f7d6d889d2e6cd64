/*
 * Plays back metafile drawing records through the device context returned by GetDeviceContext and
 * the drawing target returned by ojd. DrawString either adds the text through the AddString call
 * on aaxw, or paints it with a temporary solid brush. DrawImage builds a bitmap from the record's
 * data, notes its vertical extent on the transform state, and then draws it. The remaining helpers
 * read the mapping mode, copy unmanaged bytes into a managed array, and turn a glyph value into an
 * angle.
 */
using System;
using System.Drawing;

internal partial class MetafileRecordPlayer : MetafileRecordBase
{
    void DrawString(string A_0, StringFormat A_1, RectangleF A_2, FontInfo A_3, float[] A_4)
    {
        Font a_font;
        SolidBrush b = null;

        if ( A_0 == null )
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));

        if ( A_1 == null )
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));

        // A font stored in ojq takes priority, and the device context's aaxt font is the fallback;
        // with neither, nothing is added or drawn.
        a_font = ojq;

        if ( a_font == null )
            a_font = GetDeviceContext().aaxt();

        // When aaya is true, the text is only passed to AddString and the method returns, so no
        // brush is made and the closing aaxr step is skipped.
        if ( GetDeviceContext().aaya() && a_font != null )
        {
            GetDeviceContext().aaxw().AddString
                (
                    A_0,
                    a_font.FontFamily,
                    (int)a_font.Style,
                    a_font.SizeInPoints,
                    A_2.Location,
                    A_1
                );
            return;
        }

        if ( a_font == null )
            return;

        try
        {
            RectangleF a_rect;
            float t;
            b = new SolidBrush(GetDeviceContext().aayd());

            // The width adjustment runs only when per-character widths are given, the alignment is
            // not Near and right-to-left is set; it changes the caller's StringFormat in place.
            if ( A_4 != null )
            {
                a_rect = A_2;
                if ( A_1.Alignment != StringAlignment.Near &&
                     (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0 )
                {
                    t = 0f;
                    foreach ( float a in A_4 )
                        t = t + a;

                    if ( A_1.Alignment == StringAlignment.Center )
                    {
                        // Example: Width 100, widths summing to 60 and X 10 give a_rect.X = 10 +
                        // (100 - 60) / 2 = 30.
                        a_rect.X = a_rect.X + ((a_rect.Width - t) / 2f);
                        A_1.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        bool fillRightToLeft = (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                            ? A_1.Alignment == StringAlignment.Near
                            : A_1.Alignment == StringAlignment.Far;
                        if ( fillRightToLeft )
                            a_rect.X = a_rect.X + a_rect.Width - t;
                    }

                    A_1.Alignment = (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                        ? StringAlignment.Far
                        : StringAlignment.Near;
                }
            }

            // A nonzero ojp wins; otherwise the device context's aayi value is passed when
            // nonzero; with both zero, the overload without that extra value is used.
            if ( ojp == 0f )
            {
                if ( GetDeviceContext().aayi() == 0f )
                    ojd().uzp(A_0, a_font, b, A_2, A_1);
                else
                    ojd().uzp(A_0, a_font, b, A_2, A_1, GetDeviceContext().aayi());
            }
            else
                ojd().uzp(A_0, a_font, b, A_2, A_1, ojp);
        }
        finally
        {
            // The brush is disposed even if drawing throws.
            if ( b != null )
                ((IDisposable)b).Dispose();
        }

        // This extra call depends only on aayi and happens after the brush is disposed.
        if ( GetDeviceContext().aayi() != 0f )
            ojd().uzp(GetDeviceContext().aaxr());
    }


    LanvoDex.Native.MAPPING_MODE GetMappingMode()
    {
        // GetMapMode is the GDI call that takes the handle returned by aaxq; its integer result is
        // cast straight to MAPPING_MODE.
        return (LanvoDex.Native.MAPPING_MODE)GdiNative.GetMapMode(GetDeviceContext().aaxq());
    }
    
    byte[] ReadBytes(IntPtr A_0, int A_1)
    {    
        byte[] a;
        // The array always has A_1 bytes; with a zero pointer it is returned all zero, and a
        // negative length throws.
        a = new byte[A_1];
        if ( A_0 != System.IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.Copy(A_0, a, 0, A_1); 
        return a;
    }
        
    void DrawImage(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, System.Drawing.RectangleF A_4, System.Drawing.RectangleF A_5, LanvoDex.Native.RASTER_CODE A_6, int A_7)
    {
        Bitmap a = null;

        // A bitmap is built only when A_0 and A_1 are positive and the destination has a positive
        // size; otherwise a null image is passed on to uzp.
        if ( A_0 > 0 &&
             A_1 > 0 &&
             A_4.Width > 0 &&
             A_4.Height > 0
           )
            a = GetEnumerateProc(A_0, A_1, A_2, A_3, A_7);

        if ( A_4.Height > 0 && A_4.Location.Y != 0f )
            GetTransformState().rlt(new VerticalSpan(A_4.Location.Y, A_4.Height));

        Color color;

        // A fully transparent solid brush selects the overload without brush or raster code; any
        // other brush is passed along with the raster code cast to uint.
        if ( GetDeviceContext().aaxu() is SolidBrush && (color = ((SolidBrush)GetDeviceContext().aaxu()).Color).A == 0)
            ojd().uzp((Image)a, A_4, A_5, GraphicsUnit.Pixel);
        else
            ojd().uzp((Image)a, GetDeviceContext().aaxu(), A_4, A_5, (uint)A_6);

        if ( a != null )
            a.Dispose();
    }

    float ComputeAngleDegrees(GlyphMetrics A_0)
    {    
        // Converts the arcsine from radians to degrees, so 0.5 gives 30; a value outside -1 to 1
        // gives NaN.
        return (float)(Math.Asin(A_0.amgf.amgi) * 180.0 / 3.1415926535897931);
    }
}
