/*
 * Helpers for a GDI-style text and drawing renderer. They read 16- or 32-bit integers from byte
 * buffers, convert point arrays and matrices into GDI+ forms, compute angles and arc end points,
 * and turn DIB data in native memory into GDI+ images or GDI bitmap handles. They also query
 * outline text metrics and draw text. Most members act on the shared device context from
 * GetDeviceContext(). CreateStringFormat turns the context's text-alignment flags into a
 * StringFormat and a shifted position. DrawText may rewrite that format's Alignment before
 * rendering through GetCanvas().
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Native;

internal partial class GdiTextRenderer : GdiRendererBase
{
    /// <summary>
    /// Passed to CreateDIBitmap as its init flag, so the new bitmap is filled from the supplied
    /// bits.
    /// </summary>
    private const uint CbmInit = 4;

    /// <summary>
    /// Text-align bit that makes output start at the current position instead of the given point.
    /// </summary>
    private const int TextAlignUpdateCp = 1;

    /// <summary>
    /// Text-align bit requesting right-to-left reading order.
    /// </summary>
    private const int TextAlignRtlReading = 256;

    /// <summary>
    /// Reads a value at `current` and advances `current` past it, so repeated calls walk a buffer
    /// sequentially. Values use the machine's byte order. A 16-bit read is sign-extended, so bytes
    /// FF FF give -1. Throws if fewer bytes remain than the value's size.
    /// </summary>
    private int ReadInteger(byte[] array, ref int current, bool x32)
    {
        int retVal;

        if (array == null)
        {
            throw new ArgumentNullException("array");
        }

        if (x32)
        {
            retVal = BitConverter.ToInt32(array, current);
        }
        else
        {
            retVal = BitConverter.ToInt16(array, current);
        }

        current += (x32 ? DwordSize : WordSize);
        return retVal;
    }

    /// <summary>
    /// Switches the device context to advanced graphics mode, which GDI requires before world
    /// transforms apply. A failed query (result of 0 or less) leaves the mode untouched.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        GM_GraphicsMode saved;
        int oldGM;

        oldGM = GdiNative.GetGraphicsMode(GetDeviceContext().GetHdc());

        if (oldGM <= 0)
        {
            return;
        }

        saved = (GM_GraphicsMode)oldGM;

        if (saved != GM_GraphicsMode.GM_ADVANCED)
        {
            GdiNative.SetGraphicsMode(GetDeviceContext().GetHdc(), 2);
        }
    }

    /// <summary>
    /// Maps every point from logical to device coordinates, keeping the input order and length.
    /// </summary>
    private PointF[] ConvertFloatPoints(FloatPoint[] points)
    {
        PointF[] retVal;
        int pos, count;

        if (points == null)
        {
            throw new ArgumentNullException("points");
        }

        retVal = new PointF[points.Length];
        count = points.Length;

        for (pos = 0; pos < count; pos++)
        {
            retVal[pos] = LogicalToDevicePoint(FloatPoint.ToPointF(points[pos]));
        }

        return retVal;
    }

    private PointF[] ConvertIntPoints(IntPoint[] points)
    {
        PointF[] retVal;
        int pos, count;

        if (points == null)
        {
            throw new ArgumentNullException("points");
        }

        retVal = new PointF[points.Length];
        count = points.Length;

        for (pos = 0; pos < count; pos++)
        {
            // Device conversion is applied only when the current pen is wider than one unit and
            // the array has more than 1360 points. Otherwise the points are copied unconverted.
            if (GetDeviceContext().GetPen().Width > 1f && points.Length > 1360)
            {
                retVal[pos] = LogicalToDevicePoint(IntPoint.ToPointF(points[pos]));
            }
            else
            {
                retVal[pos] = IntPoint.ToPointF(points[pos]);
            }
        }

        return retVal;
    }

    /// <summary>
    /// Casting truncates toward zero, so (2.7, -2.7) becomes (2, -2).
    /// </summary>
    private IntPoint[] ToIntPoints(FloatPoint[] points)
    {
        IntPoint[] retVal;
        FloatPoint point;
        int counter, count;

        if (points == null)
        {
            throw new ArgumentNullException("points");
        }

        retVal = new IntPoint[points.Length];
        count = points.Length;

        for (counter = 0; counter < count; counter++)
        {
            point = points[counter];
            retVal[counter] = new IntPoint((int)point.X, (int)point.Y);
        }

        return retVal;
    }

    /// <summary>
    /// Returns an array one longer than the input: the current position, converted to device
    /// coordinates, first, then the given points unchanged. Three points give four.
    /// </summary>
    private PointF[] PrependCurrentPosition(PointF[] points)
    {
        PointF[] retVal;

        if (points == null)
        {
            throw new ArgumentNullException("points");
        }

        GetDeviceContext().GetCurrentPosition();

        retVal = new PointF[points.Length + 1];
        retVal[0] = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());

        Array.Copy(points, 0, retVal, 1, points.Length);

        return retVal;
    }

    /// <summary>
    /// Arguments follow the GDI transform order m11, m12, m21, m22, dx, dy.
    /// </summary>
    private Matrix ToMatrix(MatrixData mtr)
    {
        Matrix retVal = new Matrix(mtr.M11, mtr.M12, mtr.M21, mtr.M22, mtr.Dx, mtr.Dy);

        return retVal;
    }

    /// <summary>
    /// Returns the direction from the origin point to (dX, dY) in degrees within [0, 360). Acos
    /// only yields 0 to 180, so the sign comes from comparing Y values. For example, (0,0) to
    /// (0,-5) gives acos(0) = 90, negated to -90, then wrapped to 270. Coincident points give 0.
    /// </summary>
    private float GetAngle(float originalX, float originalY, float dX, float dY)
    {
        double length;

        float angle;

        double arccos;

        float realAngle;

        length = Math.Sqrt(Math.Pow((dX - originalX), 2) + Math.Pow((dY - originalY), 2));

        angle = 0;

        if (length != 0)
        {
            arccos = (dX - originalX) / length;

            realAngle = (float)Math.Acos(arccos);

            angle = (float)(realAngle / Math.PI * 180);

            if (dY < originalY)
            {
                angle = -angle;
            }

            if (angle < 0)
            {
                angle = 360 + angle;
            }
        }

        return angle;
    }

    /// <summary>
    /// ArcTo leaves the current position at the arc's end point. That position is captured and the
    /// previous one restored, so callers get the end point without the pen moving.
    /// </summary>
    private PointF GetArcEndPoint(Rectangle rect, Point pt)
    {
        PointF oldPen = GetDeviceContext().GetCurrentPosition();

        GdiNative.ArcTo(GetDeviceContext().GetHdc(),
            rect.Left, rect.Top,
            rect.Right, rect.Bottom,
            pt.X, pt.Y,
            pt.X, pt.Y);

        PointF retVal = GetDeviceContext().GetCurrentPosition();

        GetDeviceContext().SetCurrentPosition(oldPen);

        return retVal;

    }

    private Image CreateImageFromDib(int ibits, uint bmsize, IntPtr info, IntPtr pointer, BitmapSize rect, int startScan)
    {
        // The bits offset is reduced by two DWORDs before being added to the info pointer to find
        // the pixel data.
        ibits -= 2 * DwordSize;

        IntPtr bm = new IntPtr(info.ToInt64() + ibits);

        byte[] buffer = new byte[bmsize];

        Marshal.Copy(bm, buffer, 0, buffer.Length);

        // The bits are copied raw into a 32bpp premultiplied ARGB bitmap. The copy is capped at
        // stride times height, so extra source bytes are ignored.
        Bitmap image = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppPArgb);

        System.Drawing.Imaging.BitmapData data = new System.Drawing.Imaging.BitmapData();
        Rectangle rct =new Rectangle(0, 0, rect.Width, rect.Height);
        image.LockBits(rct, System.Drawing.Imaging.ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, data);

        Marshal.Copy(buffer, 0, data.Scan0, Math.Min(buffer.Length, Math.Abs(data.Stride) * data.Height));

        image.UnlockBits(data);
        // DIB rows are commonly stored bottom-up, and Rotate180FlipX amounts to a vertical flip
        // that puts them top-down.
        image.RotateFlip(RotateFlipType.Rotate180FlipX);
        
        // The image is re-created from a PNG in memory. The stream stays open because an Image
        // loaded from a stream needs that stream for its lifetime.
        System.IO.MemoryStream memstream = new System.IO.MemoryStream();
        image.Save(memstream, System.Drawing.Imaging.ImageFormat.Png);
        image.Dispose();
        Image retVal = Image.FromStream(memstream);

        return retVal;

    }

    private Bitmap CreateBitmapFromDib(int ibits, uint bmsize, IntPtr info, IntPtr pointer, int startScan)
    {
        ibits -= 2 * DwordSize;

        IntPtr bm = new IntPtr(info.ToInt64() + ibits);

        byte[] buffer = new byte[bmsize];

        Marshal.Copy(bm, buffer, 0, buffer.Length);

        // The same pointer serves as both the header and the info argument.
        IntPtr bitmap = GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(), pointer, CbmInit, buffer, pointer, (uint)startScan);

        Bitmap retVal = null;
        if (bitmap != IntPtr.Zero)
        {
            // FromHbitmap builds a GDI+ copy, and Clone gives an independent bitmap, so the GDI
            // handle can be deleted right after.
            retVal = Image.FromHbitmap(bitmap);
            retVal = retVal.Clone() as Bitmap;
        }

        GdiNative.DeleteObject(bitmap);

        return retVal;

    }

    /// <summary>
    /// Returns a raw GDI bitmap handle (zero if creation fails). The caller owns it and must delete
    /// it.
    /// </summary>
    private IntPtr CreateDibHandle(int ibits, uint bmsize, IntPtr info, IntPtr pointer, int startScan)
    {
        ibits -= 2 * DwordSize;

        IntPtr bm = new IntPtr(info.ToInt64() + ibits);

        byte[] buffer = new byte[bmsize];

        Marshal.Copy(bm, buffer, 0, buffer.Length);
        
        IntPtr retVal = GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(), pointer, CbmInit, buffer, pointer, (uint)startScan);

        return retVal;
    }

    /// <summary>
    /// The absolute value is taken before and after conversion because the mapping mode may flip
    /// the axis sign. For example, -12 becomes 12, and a negative device result is made positive
    /// again.
    /// </summary>
    private float GetAbsoluteDeviceHeight(float value)
    {
        value = Math.Abs(value);
        value = LogicalToDeviceHeight(value);
        float retVal = Math.Abs(value);

        return retVal;
    }

    /// <summary>
    /// Uses a throwaway 1x1 bitmap only to obtain an HDC that can hold the font. Returns a default
    /// FontHandle if the metrics cannot be read, for example when the first size query returns 0.
    /// </summary>
    private FontHandle GetFontMetrics(Font fnt)
    {
        FontHandle retVal;

        IntPtr oldFont;

        int size;

        IntPtr buffer;

        if (fnt == null)
        {
            throw new System.ArgumentNullException("fnt");
        }

        retVal = default(FontHandle);

        IntPtr hFont = fnt.ToHfont();

        using (Bitmap bmp = new Bitmap(1, 1))
        {
            using (Graphics graph = Graphics.FromImage(bmp))
            {
                IntPtr hdc = graph.GetHdc();
                
                oldFont = GdiNative.SelectObject(hdc, hFont);
                
                // First call with no buffer returns the required size; the second fills the
                // buffer.
                size = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);

                if (size != 0)
                {
                    buffer = Marshal.AllocHGlobal(size);
                        
                    size = GdiNative.GetOutlineTextMetrics(hdc, size, buffer);

                    if (size != 0)
                    {
                        retVal = (FontHandle)ReadStructure(buffer, typeof(FontHandle));
                    }

                    Marshal.FreeHGlobal(buffer);
                }
                    
                // The old font is selected back before the HFONT is deleted, since GDI should not
                // delete an object still selected into a DC.
                GdiNative.SelectObject(hdc, oldFont);
                GdiNative.DeleteObject(hFont);
                    
                graph.ReleaseHdc(hdc);
            }
        }

        return retVal;
    }

    /// <summary>
    /// May overwrite `position`: with the current position when the update-current-position bit is
    /// set, then shifted for alignment. Width is measured in logical units and then converted to
    /// device units.
    /// </summary>
    private StringFormat CreateStringFormat(string text, FontHandle fontInfo, ref PointF position)
    {
        PointValue sz;

        float width;
        
        TA_TEXT_ALIGN textAlign, horAlign, verAlign;
        
        StringFormat format;

        Font font;

        if (text == null)
        {
            throw new ArgumentNullException("text");
        }

        sz = new PointValue();
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHdc(), text, text.Length, out sz);

        width = LogicalToDeviceWidth((float)sz.X);

        textAlign = GetDeviceContext().GetTextAlign();

        format = StringFormat.GenericTypographic.Clone() as StringFormat;

        if (((int)textAlign & TextAlignUpdateCp) > 0)
        {
            position = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
        }

        // Masking with the center flag yields center, right or left. Example: centered text 100
        // device units wide moves X left by 50.
        horAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;

        if (horAlign == TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = StringAlignment.Center;
            position.X -= width / 2;
        }
        else if (horAlign == TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = StringAlignment.Far;
            position.X -= width;
        }
        else if (horAlign == TA_TEXT_ALIGN.TA_LEFT)
        {
            format.Alignment = StringAlignment.Near;
        }

        verAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;

        if (verAlign == TA_TEXT_ALIGN.TA_BASELINE)
        {
            font = CurrentFont;
            // Ascent in points is size × cell ascent ÷ em height. A 12pt font with em 2048 and
            // ascent 1854 gives about 10.86, so Y moves up about 11.36.
            float size = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);

            position.Y -= (size + 0.5f);

            format.LineAlignment = StringAlignment.Center;
        }
        else if (verAlign == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // Height minus descent is the ascent, which lifts bottom-aligned text so its bottom
            // sits at the original Y.
            float height = fontInfo.TextMetrics.tmHeight - fontInfo.TextMetrics.tmDescent;
            position.Y -= height;

            format.LineAlignment = StringAlignment.Far;
        }
        else if (verAlign == TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = StringAlignment.Near;
        }

        if (((int)textAlign & TextAlignRtlReading) > 0)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        return format;
    }

    /// <summary>
    /// Falls back from CurrentFont to the device context's font. While a path is open, the text is
    /// added to the path as an outline instead of being painted. Note that this method may change
    /// the Alignment of the caller's format object.
    /// </summary>
    private void DrawText(string text, StringFormat format, RectangleF rect, FontHandle fontInfo, float[] scaling)
    {
        Font font;

        Brush brush;

        RectangleF arect;

        float pointsWidth;

        bool drawLeft;

        int i;

        float small;

        if (text == null)
        {
            throw new ArgumentNullException("text");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        font = CurrentFont;
        if (font == null)
        {
            font = GetDeviceContext().GetFont();
        }

        if (GetDeviceContext().IsPathOpen() && font != null)
        {
            GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, rect.Location, format);
            return;
        }

        if (font == null)
        {
            return;
        }

        using (brush = new SolidBrush(GetDeviceContext().GetTextColor()))
        {
            if (scaling != null)
            {
                arect = rect;

                // Per-character widths are used only for right-to-left text that is not
                // near-aligned. Their sum replaces the rectangle's alignment with an explicit X
                // offset.
                if (format.Alignment != StringAlignment.Near
                    && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                {
                    pointsWidth = 0;

                    for (i = 0; i < scaling.Length; i++)
                    {
                        small = scaling[i];
                        pointsWidth += small;
                    }

                    if (format.Alignment == StringAlignment.Center)
                    {
                        // Example: a rectangle 200 wide with widths summing to 150 moves X right
                        // by 25.
                        arect.X += (arect.Width - pointsWidth) / 2;

                        format.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                        {
                            drawLeft = format.Alignment == StringAlignment.Near;
                        }
                        else
                        {
                            drawLeft = format.Alignment == StringAlignment.Far;
                        }

                        if (drawLeft)
                        {
                            arect.X += arect.Width - pointsWidth;
                        }
                    }

                    // Right-to-left text ends up far-aligned; other text is near-aligned.
                    if ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        format.Alignment = StringAlignment.Far;
                    }
                    else
                    {
                        format.Alignment = StringAlignment.Near;
                    }
                }
            }

            // A renderer rotation takes precedence over the device context's escapement.
            if (RotationAngle != 0f)
            {
                GetCanvas().Render(text, font, brush, rect, format, RotationAngle);
            }
            else if (GetDeviceContext().GetEscapement() == 0f)
            {
                GetCanvas().Render(text, font, brush, rect, format);
            }
            else
            {
                GetCanvas().Render(text, font, brush, rect, format, GetDeviceContext().GetEscapement());
            }
        }

        // After text drawn with escapement, the device context's world transform is passed back to
        // the canvas.
        if (GetDeviceContext().GetEscapement() != 0f)
        {
            GetCanvas().Render(GetDeviceContext().GetWorldTransform());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        // The raw result is cast unchecked, so a failure value of 0 is returned as-is.
        int mode = GdiNative.GetMapMode(GetDeviceContext().GetHdc());

        return (MAPPING_MODE)mode;
    }

    /// <summary>
    /// A zero pointer yields a zero-filled array of `count` bytes rather than an exception. A
    /// negative count throws when the array is created.
    /// </summary>
    private byte[] ReadBytes(IntPtr ptr, int count)
    {
        byte[] result = new byte[count];
        if (ptr != IntPtr.Zero)
        {
            Marshal.Copy(ptr, result, 0, count);
        }

        return result;
    }
}
