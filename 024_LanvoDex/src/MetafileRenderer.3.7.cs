/*
 * Turns raw GDI metafile record data into GDI+ drawing. It reads integers from record buffers,
 * maps points and sizes from logical to device units, and rebuilds matrices, bitmaps, font metrics
 * and text layouts from the record contents. Canvas() supplies the shared GDI state: the HDC, the
 * current point, text alignment, character spacing and the open path. Surface() receives the final
 * drawing calls. For text, the caller runs BuildStringFormat first, which adjusts the anchor
 * position in place, and then passes its StringFormat and the adjusted point to DrawTextLayout.
 */
using System;
using LanvoDex.Native;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal partial class MetafileRenderer : BaseRenderer
{
    /// <summary>
    /// Passed to CreateDIBitmap as the init flag, so the new bitmap is filled from the supplied
    /// bits rather than left uninitialised.
    /// </summary>
    private const uint CBM_INIT = 4;

    #region Internal Mtd
    /// <summary>
    /// Reads a signed Int32 or a sign-extended Int16 at offset, in machine byte order, and advances
    /// offset past it. Successive calls therefore walk a record field by field. For example, offset
    /// 8 with isInt32 true reads bytes 8–11 and leaves offset at 8 + IntSize. BitConverter throws
    /// if the value would run past the buffer end.
    /// </summary>
    private int ReadValueAt(byte[] buffer, ref int offset, bool isInt32)
    {
        if (buffer == null) throw new ArgumentNullException("buffer");
        int value = isInt32 ? BitConverter.ToInt32(buffer, offset) : BitConverter.ToInt16(buffer, offset);
        offset += isInt32 ? BaseRenderer.IntSize : BaseRenderer.ShortSize;
        return value;
    }
    #endregion
    /// <summary>
    /// A non-positive result from GetGraphicsMode is treated as failure, and the mode is then left
    /// untouched. Otherwise the DC is switched to GM_ADVANCED only when it is not already in it.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        GM_GraphicsMode oldGMode;
        int result = (int)GdiNative.GetGraphicsMode(Canvas().GetHdc());
        if (result <= 0)
        {
            return;
        }

        oldGMode = (GM_GraphicsMode)result;
        if (oldGMode != GM_GraphicsMode.GM_ADVANCED)
        {
            GdiNative.SetGraphicsMode(Canvas().GetHdc(), (int)GM_GraphicsMode.GM_ADVANCED);
        }
    }

    #region Private Mtd
    /// <summary>
    /// Each PathPoint is converted and then mapped to device space, giving a new array of the same
    /// length.
    /// </summary>
    private PointF[] ToNestedPointFs(PathPoint[] points)
    {
        if (points == null) throw new ArgumentNullException("point array can not be null.");
        PointF[] result = new PointF[points.Length];
        for (int i = 0, j = points.Length; i < j; i++)
        {
            result[i] = LogicalToDevicePoint(PathPoint.ToPointF(points[i]));
        }
        return result;
    }

    private PointF[] ToPointFs(NativePoint[] points)
    {
        if (points == null) throw new ArgumentNullException("point array can not be null.");
        PointF[] result = new PointF[points.Length];
        for (int i = 0, j = points.Length; i < j; i++)
        {
            // Points are mapped to device space only when the clip width exceeds 1 and the array
            // has more than 1360 points. A 100-point array, for example, is copied without
            // mapping.
            if (Canvas().GetClipBounds().Width > 1f && points.Length > 1360)
            {
                result[i] = LogicalToDevicePoint(NativePoint.ToPointF(points[i]));
            }
            else
            {
                result[i] = NativePoint.ToPointF(points[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// The int casts truncate toward zero, so (2.7, -2.7) becomes (2, -2). No device mapping is
    /// applied here.
    /// </summary>
    private NativePoint[] ToPointDataArray(PathPoint[] points)
    {
        if (points == null) throw new ArgumentNullException("point array can not be null.");
        NativePoint[] result = new NativePoint[points.Length];
        for (int i = 0, j = points.Length; i < j; i++)
        {
            PathPoint point = points[i];
            result[i] = new NativePoint((int)point.X, (int)point.Y);
        }
        return result;
    }

    /// <summary>
    /// Result has length n + 1, with the canvas current point, mapped to device space, at index 0.
    /// An empty input yields just that one point.
    /// </summary>
    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        if(points == null) throw new ArgumentNullException("point array can not be null.");

        PointF[] result = new PointF[points.Length + 1];
        result[0] = LogicalToDevicePoint(Canvas().GetCurrentPoint());
        Array.Copy(points, 0, result, 1, points.Length);
        return result;            
    }

    /// <summary>
    /// Fields map in order to the matrix elements, with the offsets as the translation. The
    /// returned Matrix is disposable and owned by the caller.
    /// </summary>
    private Matrix ToMatrix(MatrixData matrix)
    {
        return new Matrix(
            matrix.M11, matrix.M12, 
            matrix.M21, matrix.M22, 
            matrix.OffsetX, matrix.OffsetY);
    }

    /// <summary>
    /// Returns the direction of the vector from start to end in degrees, in the range [0, 360).
    /// Acos gives 0–180, the sign is flipped when endY &lt; startY, and negatives are wrapped. For
    /// example, (0,0)→(0,-1) gives cos 0 = 90, which is negated to -90 and wrapped to 270. A
    /// zero-length vector returns 0.
    /// </summary>
    private float ComputeAngle(float startX, float startY, float endX, float endY)
    {
        double width = Math.Sqrt(Math.Pow((endX - startX), 2) + Math.Pow((endY - startY), 2));
        float angle = 0;
        if (width == 0)
            return angle;
        else
        {
            double cosA = (endX - startX) / width;
            float ang = (float)Math.Acos(cosA);
            angle = (float)((ang / Math.PI) * 180);
            if (endY < startY)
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

    private PointF ArcToAndGetPosition(Rectangle rect, Point intersectPoint)
    {
        //Save the orginal CurrentPoint.
        PointF originalPoint = Canvas().GetCurrentPoint();
        // ArcTo moves the current point to the arc's end. That end is read back, and the earlier
        // current point is then restored, so the caller gets the arc end while the canvas position
        // is unchanged.
        GdiNative.ArcTo(Canvas().GetHdc(), rect.Left, rect.Top, rect.Right, rect.Bottom, 
            intersectPoint.X, intersectPoint.Y, intersectPoint.X, intersectPoint.Y);
         
        //Get the end point of arc;
        PointF endOfArc = Canvas().GetCurrentPoint();
        //Restore the original CurrentPoint.
        Canvas().MoveTo(originalPoint);
        return endOfArc;
    }

    /// <summary>
    /// length, minus the two leading Int32 counts, is the offset of the pixel bits from intPtr, and
    /// compress is the number of bytes copied from there.
    /// </summary>
    private Image CreateImageFromDib(int length, uint compress, IntPtr intPtr, IntPtr hBmp, BitmapHeader header, int colorUsed)
    {
        //length - 2 X byteSize is to remove datacount at begin. 
        length -= 2 * BaseRenderer.IntSize;

        ////read source data to byte array
        IntPtr srcPtr = new IntPtr(intPtr.ToInt64() + length);
        // compress bytes are read from unmanaged memory, so they must all lie inside the record.
        byte[] srcByteArray = new byte[compress];
        Marshal.Copy(srcPtr, srcByteArray, 0, srcByteArray.Length);

        //write datas to bitmap, and then a png stream. 
        Bitmap hBitmap = new Bitmap(header.Width, header.Height, PixelFormat.Format32bppPArgb);
        BitmapData bmpData = new BitmapData();
        Rectangle rect1 = new Rectangle(0, 0, header.Width, header.Height);

        hBitmap.LockBits(rect1, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bmpData);
        // Abs covers a negative stride, and the long product avoids int overflow. The copy is
        // clamped to what the bitmap holds: a 10x4 bitmap has stride 40, so capacity is 160, and a
        // 200-byte source copies only 160.
        long bitmapCapacity = (long)Math.Abs(bmpData.Stride) * bmpData.Height;
        int copyLength = (int)Math.Min((long)srcByteArray.Length, bitmapCapacity);
        Marshal.Copy(srcByteArray, 0, bmpData.Scan0, copyLength);
        hBitmap.UnlockBits(bmpData);
        // Rotate180FlipX amounts to a vertical flip, reversing the row order of the copied bits.
        hBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);

        // The PNG round trip produces a stream-backed Image. The MemoryStream is not disposed here
        // because Image.FromStream needs it for the image's lifetime.
        MemoryStream ms = new MemoryStream();
        hBitmap.Save(ms, ImageFormat.Png);
        hBitmap.Dispose();

        System.Drawing.Image resultImage = System.Drawing.Image.FromStream(ms);
        return resultImage;
    }

    /// <summary>
    /// Builds an HBITMAP from the record bits and copies it into a managed Bitmap, so the GDI
    /// handle can be deleted before returning. It returns null when CreateDIBitmap fails.
    /// </summary>
    private Bitmap CreateBitmapFromDib(int length, uint compress, IntPtr intPtr, IntPtr bitmapInfo, int colorUsed)
    {
        System.Drawing.Bitmap resultbmp = null;

        //length - 2 X byteSize is to remove datacount at begin. 
        length -= 2 * BaseRenderer.IntSize;

        ////read source data to byte array
        IntPtr srcPtr = new IntPtr(intPtr.ToInt64() + length);
        byte[] srcByteArray = new byte[compress];
        Marshal.Copy(srcPtr, srcByteArray, 0, srcByteArray.Length);

        //create handle to reprensent the bitmap
        IntPtr hBmp = GdiNative.CreateDIBitmap(
            Canvas().GetHdc(),
            bitmapInfo,
            CBM_INIT,
            srcByteArray,
            bitmapInfo,
            (uint)colorUsed);

        if (hBmp != IntPtr.Zero)
        {
            resultbmp = System.Drawing.Image.FromHbitmap(hBmp);
            resultbmp = resultbmp.Clone() as System.Drawing.Bitmap;
        }

        GdiNative.DeleteObject(hBmp);
        return resultbmp;
    }

    /// <summary>
    /// Same bit extraction as CreateBitmapFromDib, but returns the raw HBITMAP, or zero on failure.
    /// The caller owns the handle and must delete it.
    /// </summary>
    private IntPtr CreateDibHandle(int length, uint compress, IntPtr intPtr, IntPtr bitmapInfo, int colorUsed)
    {
        //length - 2 X byteSize is to remove datacount at begin. 
        length -= 2 * BaseRenderer.IntSize;

        ////read source data to byte array
        IntPtr srcPtr = new IntPtr(intPtr.ToInt64() + length);
        byte[] srcByteArray = new byte[compress];
        Marshal.Copy(srcPtr, srcByteArray, 0, srcByteArray.Length);

        //create handle to reprensent the bitmap
        IntPtr hbmpResult = GdiNative.CreateDIBitmap(
            Canvas().GetHdc(),
            bitmapInfo,
            CBM_INIT,
            srcByteArray,
            bitmapInfo,
            (uint)colorUsed);


        return hbmpResult;

    }

    /// <summary>
    /// Taking Abs before and after the mapping yields a positive device height even for negative
    /// logical heights, such as -12, and for axes that flip sign.
    /// </summary>
    private float GetAbsoluteScaled(float pt)
    {
        pt = Math.Abs(pt);
        float result = LogicalToDeviceHeight(pt);
        return Math.Abs(result);
    }
    /// <summary>
    /// Selects the font into a throwaway 1x1 bitmap DC and calls GetOutlineTextMetrics twice: first
    /// with no buffer to get the size, then to fill it. If either call returns 0, a default
    /// FontHandle is returned. The old font is reselected before the HFONT is deleted, and then the
    /// HDC is released.
    /// </summary>
    private FontHandle CreateFontHandle(Font font)
    {
        if (font == null) throw new ArgumentNullException("font");
        FontHandle fontInfo = default(FontHandle);

        //get metrics of font;
        IntPtr hFont = font.ToHfont();
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                IntPtr hDC = graphics.GetHdc();
                IntPtr oldFont = GdiNative.SelectObject(hDC, hFont);
                int size = GdiNative.GetOutlineTextMetrics(hDC, 0, IntPtr.Zero);
                if (size != 0)
                {
                    IntPtr metricBuffer = Marshal.AllocHGlobal(size);
                    size = GdiNative.GetOutlineTextMetrics(hDC, size, metricBuffer);
                    if (size != 0)
                    {
                        fontInfo = (FontHandle)ReadStructure(metricBuffer, typeof(FontHandle));
                    }
                    Marshal.FreeHGlobal(metricBuffer);
                }
                GdiNative.SelectObject(hDC, oldFont);
                GdiNative.DeleteObject(hFont);
                graphics.ReleaseHdc(hDC);
            }
        }
        return fontInfo;
    }

    /// <summary>
    /// Measures the text on the canvas DC in logical units and maps the width to device units. It
    /// then shifts position by ref so that GDI+ draws at the spot GDI alignment implies.
    /// </summary>
    private StringFormat BuildStringFormat(string text, FontHandle fontInfo, ref PointF position)
    {
        if(text == null) throw new ArgumentNullException("text can not be null");
        TextExtent size;
        GdiNative.GetTextExtentPoint32(Canvas().GetHdc(), text, text.Length, out size);
        float textWidth = LogicalToDeviceWidth((float)size.Width);
        TA_TEXT_ALIGN textAlign = Canvas().GetTextAlign();
        StringFormat stringAlign = StringFormat.GenericTypographic.Clone() as StringFormat;

        if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            position = LogicalToDevicePoint(Canvas().GetCurrentPoint());
        }

        // Masking with TA_CENTER isolates the horizontal bits. With textWidth 80 and X 100, centre
        // alignment gives X 60 and right alignment gives X 20.
        TA_TEXT_ALIGN horzAlign = textAlign & TA_TEXT_ALIGN.TA_CENTER;
        if (horzAlign == TA_TEXT_ALIGN.TA_CENTER)
        {
            stringAlign.Alignment = StringAlignment.Center;
            //If is TA_CENTER, the X point need to minus the half of the textExtent 
            //to make the center of the string in the 'world' x position.
            position.X -= textWidth / 2;
        }
        else if (horzAlign == TA_TEXT_ALIGN.TA_RIGHT)
        {
            stringAlign.Alignment = StringAlignment.Far;
            position.X -= textWidth;
        }
        else if (horzAlign == TA_TEXT_ALIGN.TA_LEFT)
        {
            stringAlign.Alignment = StringAlignment.Near;
        }

        // Masking with TA_BASELINE isolates the vertical bits.
        TA_TEXT_ALIGN VertAlign = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
        if (VertAlign == TA_TEXT_ALIGN.TA_BASELINE)
        {
            //If is baseline, the Y point need to minus the distance of the top to baseline
            //to make the 'world' Y postion as a baseline
            Font font = selectedFont;
            // This is the cell ascent in points. For example, 12 pt with em height 2048 and ascent
            // 1854 gives about 10.86, so Y drops by about 11.36.
            float lineSpace = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            position.Y -=(float)lineSpace + 0.5f;
            stringAlign.LineAlignment = StringAlignment.Center;
        }
        else if (VertAlign == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            //if the text is drawn from bottom 
            //change the Y position;
            float height = fontInfo.TextMetric.Ascent - fontInfo.TextMetric.InternalLeading;
            position.Y -= height;
            stringAlign.LineAlignment = StringAlignment.Far;
        }
        else if (VertAlign == TA_TEXT_ALIGN.TA_TOP)
        {
            stringAlign.LineAlignment = StringAlignment.Near;
        }

        if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            stringAlign.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }


        return stringAlign;
    }

    /// <summary>
    /// Draws a string with the chosen font, falling back from selectedFont to the canvas font, and
    /// does nothing if neither exists. While a path is open the text is added to the path as an
    /// outline instead of being painted.
    /// </summary>
    private void DrawTextLayout(string s, StringFormat sf, RectangleF rect, FontHandle fontInfo, float[] lengthArray)
    {
        if (s == null) throw new ArgumentNullException("s");
        if (sf == null) throw new ArgumentNullException("sf");

        Font font = selectedFont;
        if (font == null)
        {
            font = Canvas().GetFont();
        }
        if (font == null)
        {
            return;
        }

        if (Canvas().IsPathOpen())
        {
            // Only rect.Location is used for the path, with SizeInPoints as the em size.
            Canvas().GetPath().AddString(s, font.FontFamily, (int)font.Style, font.SizeInPoints, rect.Location, sf);
            return;
        }

        RectangleF layoutRect = rect;
        Brush brush = null;
        try
        {
            brush = new SolidBrush(Canvas().GetTextColor());

            bool isRightToLeft = (sf.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
            // For right-to-left text with explicit character widths, the summed widths replace
            // GDI+ measurement when positioning. For example, with a rect width 200, text width
            // 120 and centre alignment, X moves right by 40.
            if (lengthArray != null && sf.Alignment != StringAlignment.Near && isRightToLeft)
            {
                float textWidth = 0;
                foreach (float w in lengthArray)
                {
                    textWidth += w;
                }

                if (sf.Alignment == StringAlignment.Center)
                {
                    layoutRect.X += (layoutRect.Width - textWidth) / 2;
                    sf.Alignment = StringAlignment.Near;
                }
                else
                {
                    bool alignToEnd = (sf.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                        ? sf.Alignment == StringAlignment.Near
                        : sf.Alignment == StringAlignment.Far;
                    if (alignToEnd)
                    {
                        layoutRect.X += layoutRect.Width - textWidth;
                    }
                }

                // Alignment ends as Far, which in right-to-left layout is the left edge, so the
                // text starts at the shifted X.
                sf.Alignment = (sf.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                    ? StringAlignment.Far
                    : StringAlignment.Near;
            }

            // The charSpacing field takes precedence over the canvas character spacing, and plain
            // DrawString is used only when both are zero.
            if (charSpacing != 0)
            {
                Surface().DrawString(s, font, brush, layoutRect, sf, charSpacing);
            }
            else if (Canvas().GetCharSpace() == 0)
            {
                Surface().DrawString(s, font, brush, layoutRect, sf);
            }
            else
            {
                Surface().DrawString(s, font, brush, layoutRect, sf, Canvas().GetCharSpace());
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }

        // Surface state is restored whenever the canvas character spacing is nonzero, including
        // when the charSpacing field drove the draw.
        if (Canvas().GetCharSpace() != 0)
        {
            Surface().RestoreState(Canvas().GetState());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        // The raw GetMapMode result is cast without any check.
        int result = GdiNative.GetMapMode(Canvas().GetHdc());
        return (MAPPING_MODE)result;
    }


    /// <summary>
    /// A null pointer yields a zero-filled array of the requested length. Otherwise exactly length
    /// bytes are copied, and a negative length throws when the array is created.
    /// </summary>
    private byte[] CopyBytesFromPointer(IntPtr strPtr, int length)
    {
        if (strPtr != IntPtr.Zero)
        {
            byte[] byteArray = new byte[length];
            Marshal.Copy(strPtr, byteArray, 0, length);
            return byteArray;
        }
        return new byte[length];
    }
    #endregion
}
