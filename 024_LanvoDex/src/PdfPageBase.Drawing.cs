/*
 * Drawing helpers for the player: they prepare the device context, turn record geometry into GDI+
 * points and matrices, build images from pixel data held in unmanaged memory, and lay out and draw
 * text. Each helper reads its state through GetGraphicsContext(), such as the HDC, scale, current
 * position, text alignment and text colour, so it acts on whatever context the player holds at the
 * moment of the call. Text goes through two steps: CreateStringFormat turns the GDI text-align
 * flags into a StringFormat and shifts the origin, then DrawTextWithFormat either appends the
 * string to an open path or paints it on the canvas.
 */
using System;
using LanvoDex.Native;
using LanvoDex.Graphics;
using System.IO;
using LanvoDex.General;
using System.Drawing;
using LanvoDex.Annotations;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

internal partial class EmfRecordPlayer : RenderBase
{
    #region Method
    /// <summary>
    /// Switches the HDC to GM_ADVANCED unless it is already in that mode; a GetGraphicsMode result
    /// of zero or less is treated as a failed query and leaves the mode untouched.
    /// </summary>
    private void ApplyAdvancedGraphicsMode()
    {
        int mode = GdiNative.GetGraphicsMode(GetGraphicsContext().GetHdc());
        if (mode > 0)
        {
            GM_GraphicsMode graphicsMode = (GM_GraphicsMode)mode;
            if (graphicsMode != GM_GraphicsMode.GM_ADVANCED)
            {
                GdiNative.SetGraphicsMode(GetGraphicsContext().GetHdc(), (int)GM_GraphicsMode.GM_ADVANCED);
            }
        }
    }
    /// <summary>
    /// Each point is converted to PointF and then mapped through ToDevicePoint; order and length
    /// are kept, and an empty input gives an empty array.
    /// </summary>
    private PointF[] ToPointFArray(SourcePoint[] inPointF)
    {
        if (inPointF == null)
            throw new ArgumentNullException("inPointF");
        PointF[] outPointF = new PointF[inPointF.Length];
        for (int currentIndex = 0; currentIndex < inPointF.Length; currentIndex++)
            outPointF[currentIndex] = ToDevicePoint(SourcePoint.ToPointF(inPointF[currentIndex]));

        return outPointF;
    }
    private PointF[] BuildPointFArray(PointData[] inPointF)
    {
        if (inPointF == null)
            throw new ArgumentNullException("inPointF");
        PointF[] outPointF = new PointF[inPointF.Length];
        for (int currentIndex = 0; currentIndex < inPointF.Length; currentIndex++)
        {
            // Device mapping is applied only when the horizontal scale exceeds 1 and the array
            // holds more than 1360 points; otherwise raw record coordinates are copied. For
            // example, 2000 points at scale 1.5 are mapped, while 2000 points at scale 1.0 or 500
            // points at scale 1.5 are not.
            if (GetGraphicsContext().GetScale().Width > 1f && inPointF.Length > 1360)
                outPointF[currentIndex] = ToDevicePoint(PointData.ToPointF(inPointF[currentIndex]));
            else
                outPointF[currentIndex] = PointData.ToPointF(inPointF[currentIndex]);
        }

        return outPointF;
    }
    private PointData[] ToIntPointArray(SourcePoint[] inPointF)
    {
        if (inPointF == null)
            throw new ArgumentNullException("inPointF");
        PointData[] outPointF = new PointData[inPointF.Length];
        for (int currentIndex = 0; currentIndex < inPointF.Length; currentIndex++)
        {
            SourcePoint p = inPointF[currentIndex];
            // If the coordinates are floating-point, the cast drops the fraction toward zero, so
            // 2.7 becomes 2 and -2.7 becomes -2.
            outPointF[currentIndex] = new PointData((int)p.x, (int)p.y);
        }

        return outPointF;
    }
    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        if (points == null)
            throw new ArgumentNullException("points");

        // The result is one element longer: slot 0 holds the context's current position mapped to
        // device space, and the given points follow unchanged from index 1 without any mapping.
        PointF[] returnPoints = new PointF[points.Length + 1];
        returnPoints[0] = ToDevicePoint(GetGraphicsContext().GetCurrentPosition());

        Array.Copy(points, 0, returnPoints, 1, points.Length);
        return returnPoints;
    }
    private Matrix CreateMatrix(MatrixData xf)
    {
        // MatrixData fields map one to one onto the Matrix constructor order m11, m12, m21, m22,
        // dx, dy; the caller owns the returned Matrix and must dispose it.
        return new Matrix(xf.eM11, xf.eM12, xf.eM21, xf.eM22, xf.eDx, xf.eDy);
    }
    /// <summary>
    /// Returns the direction from start to end in degrees within [0, 360): acos of the x difference
    /// over the length gives 0 to 180, the sign flips when endY &lt; startY, and negatives wrap by
    /// adding 360. For example, (0,0) to (0,-1) gives 90, then -90, then 270. Coincident points
    /// skip the division and return 0.
    /// </summary>
    private float CalculateAngle(float startX, float startY, float endX, float endY)
    {
        double dLen = Math.Sqrt(Math.Pow(endX - startX, 2) + Math.Pow(endY - startY, 2));
        double srcangle = 0.0;
        float angle = 0;
        if (dLen != 0)
        {
            srcangle = (endX - startX) / dLen;

            angle = (float)Math.Acos(srcangle);
            angle = (float)(angle / Math.PI * 180);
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
    /// <summary>
    /// Saves the context's current position, calls ArcTo on the HDC with the bounding rectangle and
    /// both radial points set to point, reads the position again as the result, then writes the
    /// saved position back so the context ends where it started.
    /// </summary>
    private PointF ArcToCurrentPoint(Rectangle rectangle, Point point)
    {
        PointF currentPoint = GetGraphicsContext().GetCurrentPosition();

        GdiNative.ArcTo(GetGraphicsContext().GetHdc(), rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom, point.X, point.Y, point.X, point.Y);
        PointF pt = GetGraphicsContext().GetCurrentPosition();

        GetGraphicsContext().SetCurrentPosition(currentPoint);
        return pt;
    }
    private Image CreateImageFromBuffer(int infoHeaderSize, uint imageSize, IntPtr handle, IntPtr pSourceData, BitmapHeader lpInFoHeader, int lineSize)
    {
        // The offset is infoHeaderSize less twice UseDIB, and imageSize bytes must be readable at
        // handle plus that offset.
        infoHeaderSize -= 2 * UseDIB;
        IntPtr srcInfoAdd = new IntPtr(handle.ToInt64() + infoHeaderSize);
        byte[] srcImageByte = new byte[imageSize];
        System.Runtime.InteropServices.Marshal.Copy(srcInfoAdd, srcImageByte, 0, srcImageByte.Length);
        // The bitmap is sized from the header and is always 32bpp premultiplied ARGB, so source
        // bytes are copied as they are, with no palette or bit-depth conversion.
        System.Drawing.Bitmap bitmap = new Bitmap(lpInFoHeader.bitmWidth, lpInFoHeader.bitmHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        System.Drawing.Imaging.BitmapData bitData = new System.Drawing.Imaging.BitmapData();
        Rectangle bitRect = new Rectangle(0, 0, (int)lpInFoHeader.bitmWidth, (int)(lpInFoHeader.bitmHeight));
        bitmap.LockBits(bitRect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, bitData);
        // The copy is capped at stride times height, so a larger imageSize cannot overrun the
        // locked buffer, while a smaller one leaves the remaining rows uncopied.
        System.Runtime.InteropServices.Marshal.Copy(srcImageByte, 0, bitData.Scan0, System.Math.Min(srcImageByte.Length, System.Math.Abs(bitData.Stride) * bitData.Height));
        bitmap.UnlockBits(bitData);
        // Rotate180FlipX is equivalent to a vertical flip, so the first source row ends up at the
        // bottom of the image.
        bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
        ////PNG picture have transparent part
        System.IO.MemoryStream ms = new MemoryStream();
        // Saving to PNG in a MemoryStream keeps the alpha channel; the stream stays open because
        // Image.FromStream needs it for the lifetime of the image.
        bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        bitmap.Dispose();
        System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
        return image;

    }
    private Bitmap CreateBitmapFromBuffer(int infoHeaderSize, uint imageSize, IntPtr handle, IntPtr pSourceData, int lineSize)
    {
        infoHeaderSize -= 2 * UseDIB;
        IntPtr srcInfoAdd = new IntPtr(handle.ToInt64() + infoHeaderSize);
        byte[] srcImageByte = new byte[imageSize];
        System.Runtime.InteropServices.Marshal.Copy(srcInfoAdd, srcImageByte, 0, srcImageByte.Length);
        // Pixel bytes are copied out the same way as in CreateImageFromBuffer, then passed with
        // pSourceData to CreateDIBitmap on the context's HDC.
        IntPtr hBitmap = GdiNative.CreateDIBitmap(GetGraphicsContext().GetHdc(), pSourceData, 4, srcImageByte, pSourceData, (uint)lineSize);
        Bitmap srcImage = null;
        // A zero handle means creation failed, and null is returned.
        if (hBitmap != IntPtr.Zero)
        {
            srcImage = System.Drawing.Image.FromHbitmap(hBitmap) as Bitmap;
            // The clone is what is returned; the GDI handle is deleted right after, in every case.
            srcImage = srcImage.Clone() as Bitmap;
        }
        GdiNative.DeleteObject(hBitmap);
        return srcImage;
    }
    private IntPtr CreateDibHandle(int infoHeaderSize, uint imageSize, IntPtr handle, IntPtr pSourceData, int lineSize)
    {
        infoHeaderSize -= 2 * UseDIB;
        IntPtr srcInfoAdd = new IntPtr(handle.ToInt64() + infoHeaderSize);
        byte[] srcImageByte = new byte[imageSize];
        System.Runtime.InteropServices.Marshal.Copy(srcInfoAdd, srcImageByte, 0, srcImageByte.Length);
        // Same copy and CreateDIBitmap call as CreateBitmapFromBuffer, but the raw handle is
        // returned, so the caller must release it with DeleteObject; zero means creation failed.
        IntPtr hBitmap = GdiNative.CreateDIBitmap(GetGraphicsContext().GetHdc(), pSourceData, 4, srcImageByte, pSourceData, (uint)lineSize);
        return hBitmap;
    }
    private float ConvertToDeviceLength(float f)
    {
        // The sign is dropped before DeviceDeltaHeight and the result is made non-negative again
        // afterwards, so -12 and 12 give the same device length.
        f = Math.Abs(f);
        float ff = DeviceDeltaHeight(f);
        float f2 = Math.Abs(ff);
        return f2;
    }
    private FontHandle CreateFontHandle(Font font)
    {
        if (font == null)
            throw new ArgumentNullException("font");
        FontHandle lf = default(FontHandle);

        // The font becomes an HFONT, which is selected into the HDC of a throwaway 1x1 bitmap.
        // GetObject is then called on that HDC, first with size 0 to get the byte count and then
        // with a buffer of that size, which is read into FontHandle. If either call returns 0, the
        // default FontHandle is returned.
        IntPtr hFont = font.ToHfont();

        using (Bitmap Dummy = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(Dummy))
            {
                IntPtr hdc = graphics.GetHdc();
                IntPtr hOldFont = GdiNative.SelectObject(hdc, hFont);
                int retVal = GdiNative.GetObject(hdc, 0, IntPtr.Zero);
                if (retVal != 0)
                {
                    IntPtr lplf = Marshal.AllocHGlobal(retVal);
                    retVal = GdiNative.GetObject(hdc, retVal, lplf);
                    if (retVal != 0)
                    {
                        lf = (FontHandle)ReadStructure(lplf, typeof(FontHandle));
                    }
                    // The buffer is freed whether or not the second call succeeded.
                    Marshal.FreeHGlobal(lplf);
                }

                GdiNative.SelectObject(GetGraphicsContext().GetHdc(), hOldFont);
                // The HFONT from ToHfont is deleted here, so the returned FontHandle carries no
                // handle for the caller to free.
                GdiNative.DeleteObject(hFont);
                graphics.ReleaseHdc(hdc);
            }
        }
        return lf;

    }
    private StringFormat CreateStringFormat(string text, FontHandle lf, ref PointF strPos)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        SizeData size = new SizeData();
        // The text is measured with the font selected in the context's HDC, and the width is
        // converted to device units for the horizontal shifts.
        GdiNative.GetTextExtentPoint32(GetGraphicsContext().GetHdc(), text, text.Length, out size);
        float width = DeviceWidth(size.cx);
        TA_TEXT_ALIGN ta_text_align = GetGraphicsContext().GetTextAlign();
        StringFormat strfmt = StringFormat.GenericTypographic.Clone() as StringFormat;
        // With TA_UPDATECP the given origin is discarded and replaced by the device-mapped current
        // position.
        if ((ta_text_align & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            strPos = ToDevicePoint(GetGraphicsContext().GetCurrentPosition());
        }

        // Masking with TA_CENTER isolates the horizontal alignment, which is then compared with
        // the centre, right and left values.
        TA_TEXT_ALIGN horizontal = ta_text_align & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            strfmt.Alignment = StringAlignment.Center;
            // Centred text starts half its width to the left of the reference point: width 40 at X
            // 100 starts at X 80.
            strPos.X -= width / 2;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            strfmt.Alignment = StringAlignment.Far;
            strPos.X -= width;

        }
        else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
        {
            strfmt.Alignment = StringAlignment.Near;

        }

        TA_TEXT_ALIGN vertical = ta_text_align & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = m_Font;
            // Ascent in points is size times cell ascent over em height. A 12 pt font with em
            // height 2048 and ascent 1854 gives about 10.86, so Y moves up by about 11.36
            // including the 0.5.
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            strPos.Y -= ascent + 0.5f;

            strfmt.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // For bottom alignment, Y moves up by the descent taken from the FontHandle metrics,
            // height minus ascent.
            float CellBelow = lf.Metrics.Height - lf.Metrics.Ascent;
            strPos.Y -= CellBelow;
            strfmt.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_TOP)
        {
            strfmt.LineAlignment = StringAlignment.Near;
        }

        if ((ta_text_align & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            // DrawTextWithFormat reads this right-to-left flag to decide whether to reposition the
            // text.
            strfmt.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

        }
        return strfmt;
    }
    private void DrawTextWithFormat(string text, StringFormat strFormat, RectangleF rect, FontHandle lf, float[] charWidths)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (strFormat == null)
            throw new ArgumentNullException("strFormat");
        Font font = null;
        // m_Font is used when set, otherwise the context's default font. With an open path, the
        // string is added to the path at the rectangle's location and nothing is painted; with no
        // font, nothing happens.
        if (this.m_Font != null)
        {
            font = m_Font;
        }
        else
        {
            font = GetGraphicsContext().GetDefaultFont();
        }
        if (GetGraphicsContext().IsPathOpen() && font != null)
        {
            GetGraphicsContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, rect.Location, strFormat);
            return;
        }
        if (font == null)
            return;
        using (Brush textBrush = new SolidBrush(GetGraphicsContext().GetTextColor()))
        {
            RectangleF bounds = rect;
            bool rightToLeft = (strFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
            // Only right-to-left text with per-character widths and non-near alignment is
            // repositioned. For Center, X advances by half the gap between the rectangle's width
            // and the summed widths, so width 100 and total 60 moves X by 20. Either way the
            // alignment ends as Far, and the caller's StringFormat object is changed.
            if (charWidths != null && strFormat.Alignment != StringAlignment.Near && rightToLeft)
            {
                float total = 0;
                for (int i = 0; i < charWidths.Length; i++)
                {
                    total = total + charWidths[i];
                }
                if (strFormat.Alignment == StringAlignment.Center)
                {
                    bounds.X += (bounds.Width - total) / 2f;
                    strFormat.Alignment = StringAlignment.Near;
                }
                else
                {
                    bool alignedToEnd = rightToLeft
                        ? strFormat.Alignment == StringAlignment.Near
                        : strFormat.Alignment == StringAlignment.Far;
                    if (alignedToEnd)
                    {
                        bounds.X += bounds.Width - total;
                    }
                }
                strFormat.Alignment = rightToLeft ? StringAlignment.Far : StringAlignment.Near;
            }
            // Spacing order: m_TextSpacing when non-zero, else the context's character spacing
            // when non-zero, else the plain DrawText overload.
            if (this.m_TextSpacing != 0f)
            {
                GetCanvas().DrawText(text, font, textBrush, bounds, strFormat, this.m_TextSpacing);
            }
            else if (GetGraphicsContext().GetCharacterSpacing() != 0f)
            {
                GetCanvas().DrawText(text, font, textBrush, bounds, strFormat, GetGraphicsContext().GetCharacterSpacing());
            }
            else
            {
                GetCanvas().DrawText(text, font, textBrush, bounds, strFormat);
            }
        }
    }

    #endregion
}
