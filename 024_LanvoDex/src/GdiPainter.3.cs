/*
 * Converts between the painter's point, matrix, bitmap and text types and the native GDI calls
 * made on the current device context, which every helper reaches through GetDeviceContext(). Point
 * helpers either map logical coordinates to device space through LogicalToDevicePoint or pass
 * device coordinates through unchanged. Three DIB helpers share one way of locating the pixel
 * bits, then return a GDI+ image, a cloned bitmap or a raw handle. Text output reads outline
 * metrics first, then CreateStringFormat turns the DC text alignment into a StringFormat and a
 * shifted origin, and DrawTextLine draws with it, so the format and point must come from
 * CreateStringFormat.
 */
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;

internal partial class GdiPainter : GraphicsBase
{
    /// <summary>
    /// A zero pointer yields a zero-filled array of the requested length instead of throwing, and a
    /// negative size fails when the array is created.
    /// </summary>
    private byte[] CopyBytesFromPointer(IntPtr p, int size)
    {
        byte[] arrData = new byte[size];
        if (p != IntPtr.Zero)
        {
            const int arrayOffset = 0;
            Marshal.Copy(p, arrData, arrayOffset, size);
        }
        return arrData;
    }

    /// <summary>
    /// Reads a little-endian 32-bit or 16-bit signed value at recordOffset and advances the offset
    /// by GraphicsBase.Int32Size or Int16Size, so successive calls walk a record field by field.
    /// </summary>
    private int ReadNumber(byte[] buffer, ref int recordOffset, bool bitWindow32)
    {
        if (buffer == null) throw new ArgumentNullException("buffer");
        int result = bitWindow32 ? BitConverter.ToInt32(buffer, recordOffset) : BitConverter.ToInt16(buffer, recordOffset);
        recordOffset += bitWindow32 ? GraphicsBase.Int32Size : GraphicsBase.Int16Size;
        return result;
    }

    /// <summary>
    /// GetGraphicsMode returns 0 on failure, so the mode is switched only when the query worked and
    /// reported something other than advanced mode, which world transforms require.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        int gm = GdiNative.GetGraphicsMode(GetDeviceContext().GetHdc());
        if (gm > 0 && (GM_GraphicsMode)gm != GM_GraphicsMode.GM_ADVANCED)
            GdiNative.SetGraphicsMode(GetDeviceContext().GetHdc(), (int)GM_GraphicsMode.GM_ADVANCED);
    }

    /// <summary>
    /// Each point goes through LogicalToDevicePoint, so the result is in device space and has the
    /// same length as the input.
    /// </summary>
    private PointF[] ToPointFArray(PdfPoint[] points)
    {
        if (points == null) throw new ArgumentNullException("points");
        PointF[] pointsF;
        int i = 0;
        int count;

        pointsF = new PointF[points.Length];
        for (count = points.Length; i < count; i++)
            pointsF[i] = LogicalToDevicePoint(PdfPoint.ToPointF(points[i]));
        return pointsF;
    }

    private PointF[] ToPointFArrayFromDevice(DevicePoint[] points)
    {
        if (points == null) throw new ArgumentNullException("points");
        PointF[] pointsF = new PointF[points.Length];

        for (int i = 0; i < points.Length; i++)
        {
            // The mapping is applied only when the DC width exceeds 1 and the array has more than
            // 1360 points; otherwise device points are copied as they are. The condition is the
            // same for every point in one call.
            if (GetDeviceContext().GetDCSize().Width > 1.0f && points.Length > 1360)
                pointsF[i] = LogicalToDevicePoint(DevicePoint.ToPointF(points[i]));
            else
                pointsF[i] = DevicePoint.ToPointF(points[i]);
        }

        return pointsF;
    }

    private DevicePoint[] ToDevicePoints(PdfPoint[] points)
    {
        if (points == null) throw new ArgumentNullException("points");

        DevicePoint[] pointsF = new DevicePoint[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            PdfPoint data = points[i];
            // The casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
            pointsF[i] = new DevicePoint((int)data.X, (int)data.Y);
        }

        return pointsF;
    }

    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        if (points == null) throw new ArgumentNullException("points");

        GetDeviceContext().GetCurrentPosition();
        PointF[] pointArray = new PointF[points.Length + 1];

        // Only the current position is mapped to device space; the given points are copied after
        // it unchanged, so three points give a four-element array that starts at the pen position.
        pointArray[0] = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
        Array.Copy(points, 0, pointArray, 1, points.Length);
        return pointArray;
    }

    private Matrix CreateMatrix(MatrixElements lpParam)
    {
        // Element order follows the GDI+ Matrix constructor: m11, m12, m21, m22, dx, dy.
        return new Matrix(lpParam.eM11, lpParam.eM12, lpParam.eM21, lpParam.eM22, lpParam.eDx, lpParam.eDy);
    }

    private float ComputeArcAngle(float left, float top, float right, float bottom)
    {
        float result = 0;
        // Returns the direction of the vector from (left, top) to (right, bottom) in degrees 0 to
        // 360. For (0,0) to (1,1), distance is √2, acos(0.7071) is 45°, and bottom is not above
        // top, so 45; with bottom -1 the sign flips to -45 and becomes 315. A zero-length vector
        // gives 0.
        double distance = Math.Sqrt(Math.Pow((right - left), 2) + Math.Pow((bottom - top), 2));
        if (distance != 0)
        {
            double a = (right - left) / distance;
            float radian = (float)Math.Acos(a);
            result = (float)((radian / Math.PI) * 180);
        }

        result = bottom < top ? -result : result;
        if (result < 0) result = 360 + result;
        return result;
    }

    private PointF ArcToAndGetPosition(Rectangle rect, Point endPoint)
    {
        PointF point = GetDeviceContext().GetCurrentPosition();
        // Both radial points equal endPoint, so the arc ends at endPoint's direction; the new
        // current position is read and the old one restored, leaving the DC pen position as it
        // was.
        GdiNative.ArcTo(GetDeviceContext().GetHdc(), rect.Left, rect.Top, rect.Right, rect.Bottom, endPoint.X, endPoint.Y, endPoint.X,
            endPoint.Y);
        PointF newPoint = GetDeviceContext().GetCurrentPosition();
        GetDeviceContext().SetCurrentPosition(point);
        return newPoint;
    }


    private Image CreateImageFromDib(int bitsLength, uint paramLength, IntPtr bitsPtr,
        nint biCompressionPtr, BitmapInfo bitmapInfoHeader,
        int bitmapInfoHeaderLength)
    {
        // The pixel bits begin bitsLength bytes into bitsPtr less two Int32Size fields, and
        // paramLength bytes are copied from there.
        bitsLength = bitsLength - 2 * GraphicsBase.Int32Size;
        IntPtr ptr = new IntPtr(bitsPtr.ToInt64() + bitsLength);

        byte[] buffer = new byte[(long)paramLength];

        Marshal.Copy(ptr, buffer, 0, buffer.Length);

        Bitmap image = new Bitmap(bitmapInfoHeader.biWidth, bitmapInfoHeader.biHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

        System.Drawing.Imaging.BitmapData bmpdata = new System.Drawing.Imaging.BitmapData();
        Rectangle rect = new Rectangle(0, 0, bitmapInfoHeader.biWidth, bitmapInfoHeader.biHeight);
        image.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, bmpdata);
        // The copy is capped at stride times height, so a buffer longer than the locked area
        // cannot overrun it.
        Marshal.Copy(buffer, 0, bmpdata.Scan0, Math.Min(buffer.Length, Math.Abs(bmpdata.Stride) * bmpdata.Height));
        image.UnlockBits(bmpdata);
        // Rotate180FlipX equals a vertical flip, turning bottom-up DIB rows into the top-down
        // order GDI+ uses.
        image.RotateFlip(RotateFlipType.Rotate180FlipX);

        MemoryStream mstream = new MemoryStream();
        image.Save(mstream, System.Drawing.Imaging.ImageFormat.Png);
        image.Dispose();

        // The stream stays open because GDI+ needs the source stream for the whole life of an
        // image loaded from it.
        Image imageFromStream = Image.FromStream(mstream);

        return imageFromStream;
    }

    private Bitmap CreateBitmapFromDib(int bitsLength, uint paramLength, IntPtr bitsPtr,
       nint biCompressionPtr, int bitmapInfoHeaderLength)
    {
        bitsLength = bitsLength - 2 * GraphicsBase.Int32Size;
        IntPtr ptr = new IntPtr(bitsPtr.ToInt64() + bitsLength);

        byte[] buffer = new byte[(long)paramLength];

        Marshal.Copy(ptr, buffer, 0, buffer.Length);

        IntPtr hic = GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(), biCompressionPtr, 4, buffer, biCompressionPtr, (uint)bitmapInfoHeaderLength);

        Bitmap image = null;

        if (hic != IntPtr.Zero)
        {
            // The clone is taken before DeleteObject releases the GDI bitmap, so the returned
            // Bitmap no longer depends on that handle. A zero handle leaves the result null.
            image = Image.FromHbitmap(hic);
            image = image.Clone() as Bitmap;
        }

        GdiNative.DeleteObject(hic);
        return image;
    }

    private IntPtr CreateDibHandle(int bitsLength, uint paramLength, IntPtr bitsPtr,
     nint biCompressionPtr, int bitmapInfoHeaderLength)
    {
        bitsLength = bitsLength - 2 * GraphicsBase.Int32Size;
        IntPtr ptr = new IntPtr(bitsPtr.ToInt64() + bitsLength);

        byte[] buffer = new byte[(long)paramLength];

        Marshal.Copy(ptr, buffer, 0, buffer.Length);

        IntPtr hic = GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(), biCompressionPtr, 4, buffer, biCompressionPtr, (uint)bitmapInfoHeaderLength);

        // The handle is not deleted here, so ownership passes to the caller.
        return hic;
    }

    private float ScaleLength(float fSize)
    {
        // Taking the absolute value before and after DeviceHeightDelta makes the result
        // non-negative for either sign, so -12 and 12 give the same length.
        fSize = Math.Abs(fSize);
        float temp = DeviceHeightDelta(fSize);
        float switchTemp = Math.Abs(temp);
        return switchTemp;
    }

    private FontTypeface ReadFontMetrics(Font tempSysFont)
    {
        if (tempSysFont == null) throw new ArgumentNullException("font");
        FontTypeface lProp = default(FontTypeface);
        IntPtr hFont = tempSysFont.ToHfont();

        // A 1x1 bitmap supplies a scratch Graphics whose HDC receives the font, so the metrics
        // come from the font itself.
        Bitmap bitmap = new Bitmap(1, 1);
        try
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                IntPtr hdc = graphics.GetHdc();
                IntPtr previousFontPtr = IntPtr.Zero;
                try
                {
                    previousFontPtr = GdiNative.SelectObject(hdc, hFont);

                    // The first call, with no buffer, returns the needed size; the second fills
                    // the allocated block. A zero result at either step leaves lProp at its
                    // default value.
                    int size = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
                    if (size != 0)
                    {
                        IntPtr p = Marshal.AllocHGlobal(size);

                        try
                        {
                            size = GdiNative.GetOutlineTextMetrics(hdc, size, p);
                            if (size != 0)
                                lProp = (FontTypeface)ReadStructure(p, typeof(FontTypeface));
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(p);
                        }
                    }

                    GdiNative.SelectObject(GetDeviceContext().GetHdc(), previousFontPtr);
                    GdiNative.DeleteObject(hFont);
                }
                finally
                {
                    graphics.ReleaseHdc(hdc);
                }
            }
        }
        finally
        {
            bitmap.Dispose();
        }
        return lProp;
    }

    private StringFormat CreateStringFormat(string text, FontTypeface lProp, ref PointF point)
    {
        if (text == null) throw new ArgumentNullException("text");
        TextExtent sizeMetaFile;
        // The extent is measured in logical units on the painter's DC and converted to a device
        // width, which the alignment shifts below use.
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHdc(), text, text.Length, out sizeMetaFile);
        float width = DeviceWidthDelta((float)sizeMetaFile.Width);
        TA_TEXT_ALIGN align = GetDeviceContext().GetTextAlign();
        StringFormat fmt = StringFormat.GenericTypographic.Clone() as StringFormat;

        // With update-current-position set, the passed point is replaced by the DC's current
        // position mapped to device space.
        if ((align & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            point = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
        }

        TA_TEXT_ALIGN horizontal = align & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            // Center
            fmt.Alignment = StringAlignment.Center;
            // Centered text shifts left by half its width: width 40 at X 100 starts at 80; right
            // alignment below gives 60.
            point.X = point.X - (width / 2);
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            // Right
            fmt.Alignment = StringAlignment.Far;
            point.X = point.X - width;
        }
        else if (horizontal == 0)
        {
            // Left
            fmt.Alignment = StringAlignment.Near;
        }

        TA_TEXT_ALIGN vertical = align & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font tempFont = _font;

            // Ascent in points is size divided by em height times cell ascent; for 12 pt, em 2048
            // and ascent 1854 that is about 10.86, so Y moves up by about 11.36.
            float ascent = tempFont.SizeInPoints / tempFont.FontFamily.GetEmHeight(tempFont.Style) *
                           tempFont.FontFamily.GetCellAscent(tempFont.Style);
            point.Y -= ascent + 0.5f;
            fmt.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // Bottom alignment raises the origin by the TEXTMETRIC ascent minus internal leading.
            float height = lProp.TextMetrics.tmAscent - lProp.TextMetrics.tmInternalLeading;
            point.Y = point.Y - height;
            fmt.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == 0)
        {
            fmt.LineAlignment = StringAlignment.Near;
        }

        if ((TA_TEXT_ALIGN.TA_RTLREADING & align) > 0)
        {
            fmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        return fmt;
    }

    private void DrawTextLine(string text, StringFormat fmt, RectangleF textBox, FontTypeface lProp, float[] characterWidths)
    {
        if (text == null) throw new ArgumentNullException("text");
        if (fmt == null) throw new ArgumentNullException("fmt");

        Font font = _font != null ? _font : GetDeviceContext().GetFont();

        // While a path is open the text is added as outlines to the path and nothing is painted.
        if (GetDeviceContext().IsPathOpen() && font != null)
        {
            GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, textBox.Location, fmt);
            return;
        }

        if (font == null) return;

        using (Brush brush = new SolidBrush(GetDeviceContext().GetTextColor()))
        {
            // Right-to-left text drawn with explicit character widths is aligned Far whenever its
            // alignment is not Near.
            if (characterWidths != null && fmt.Alignment != StringAlignment.Near &&
                (fmt.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                fmt.Alignment = StringAlignment.Far;
            }

            // The painter's own character spacing takes precedence over the DC's character-extra
            // value; with neither set the plain overload is used.
            if (_characterSpacing != 0f)
            {
                GetRenderer().Draw(text, font, brush, textBox, fmt, _characterSpacing);
            }
            else if (GetDeviceContext().GetCharacterExtra() == 0f)
            {
                GetRenderer().Draw(text, font, brush, textBox, fmt);
            }
            else
            {
                GetRenderer().Draw(text, font, brush, textBox, fmt, GetDeviceContext().GetCharacterExtra());
            }
        }

        // After a draw with a non-zero character extra, the renderer is also drawn onto the DC
        // canvas.
        if (GetDeviceContext().GetCharacterExtra() != 0f)
        {
            GetRenderer().Draw(GetDeviceContext().GetCanvas());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        // The raw GetMapMode result is cast unchanged, so a zero failure result becomes the enum
        // value zero.
        int iMapModeBefore = GdiNative.GetMapMode(GetDeviceContext().GetHdc());
        return (MAPPING_MODE)iMapModeBefore;
    }
}
