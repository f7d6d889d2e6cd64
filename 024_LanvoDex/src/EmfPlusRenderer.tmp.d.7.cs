/*
 * Helpers for a renderer that replays GDI metafile records onto GDI+: reading integers from record
 * bytes, mapping logical coordinates to device space, turning embedded DIB bits into images,
 * reading font metrics, and laying out and drawing text. Most methods share the device context
 * returned by GetDeviceContext(), reading its HDC, current position, text alignment, open path and
 * character extra. Text output is two steps: CreateTextFormat moves the origin and builds a
 * StringFormat from the GDI alignment flags, and DrawTextLine then draws it with the current font,
 * or adds it to an open path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfPlusRenderer : EmfRecordBase
{
    /// <summary>
    /// Reads a 16- or 32-bit integer at offset and advances offset past it, so repeated calls walk
    /// a record in order; a 16-bit value is sign-extended, and offset moves by
    /// EmfRecordBase.Int16Size or Int32Size.
    /// </summary>
    private int ReadIntegerAt(byte[] data, ref int offset, bool isInt32)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        int value;
        if (isInt32)
        {
            value = BitConverter.ToInt32(data, offset);
        }
        else
        {
            value = BitConverter.ToInt16(data, offset);
        }
        offset = offset + (isInt32 ? EmfRecordBase.Int32Size : EmfRecordBase.Int16Size);
        return value;
    }

    private void EnsureAdvancedGraphicsMode()
    {
        int mode = GdiNative.GetGraphicsMode(GetDeviceContext().GetHdc());
        // GetGraphicsMode returns zero on failure; the mode is then left untouched rather than
        // cast and compared.
        if (mode <= 0)
        {
            return;
        }
        GM_GraphicsMode graphicsMode = (GM_GraphicsMode)mode;
        if (graphicsMode == GM_GraphicsMode.GM_ADVANCED)
        {
            return;
        }
        // The value 2 is GDI's advanced graphics mode.
        GdiNative.SetGraphicsMode(GetDeviceContext().GetHdc(), 2);
    }

    private PointF[] ConvertToPointFs(PathSegment[] segments)
    {
        if (segments == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        PointF[] points = new PointF[segments.Length];
        for (int index = 0; index < segments.Length; index++)
        {
            // Each segment becomes a PointF and is then mapped from logical to device space.
            points[index] = LogicalToDevicePoint(PathSegment.ToPointF(segments[index]));
        }
        return points;
    }

    private PointF[] ConvertIntPointsToPointFs(IntPoint[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        PointF[] result = new PointF[points.Length];
        for (int index = 0; index < points.Length; index++)
        {
            // The test does not depend on index, so all points are treated alike: mapped to device
            // space only when the horizontal scale exceeds 1 and there are more than 1360 points,
            // otherwise copied as raw coordinates.
            if (GetDeviceContext().GetScale().Width > 1f && points.Length > 1360)
            {
                result[index] = LogicalToDevicePoint(IntPoint.ToPointF(points[index]));
            }
            else
            {
                result[index] = IntPoint.ToPointF(points[index]);
            }
        }
        return result;
    }

    private IntPoint[] ToIntPoints(PathSegment[] segments)
    {
        if (segments == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        }
        IntPoint[] points = new IntPoint[segments.Length];
        for (int index = 0; index < segments.Length; index++)
        {
            PathSegment segment = segments[index];
            // The casts truncate toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
            points[index] = new IntPoint((int)segment.X, (int)segment.Y);
        }
        return points;
    }

    private PointF[] PrependCurrentPoint(PointF[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        GetDeviceContext().GetCurrentPosition();
        // One slot longer than the input: the current position, mapped to device space, goes
        // first, then the given points unchanged, so 3 points yield 4.
        PointF[] result = new PointF[points.Length + 1];
        result[0] = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
        Array.Copy(points, 0, result, 1, points.Length);
        return result;
    }

    private Matrix ToMatrix(MatrixElements elements)
    {
        // Argument order follows the GDI+ Matrix constructor: m11, m12, m21, m22, dx, dy.
        return new Matrix(elements.M11, elements.M12, elements.M21, elements.M22, elements.Dx, elements.Dy);
    }

    /// <summary>
    /// Returns the direction of the vector from (x1,y1) to (x2,y2) in degrees within [0, 360), or 0
    /// when the points coincide.
    /// </summary>
    private float ComputeArcAngle(float x1, float y1, float x2, float y2)
    {
        double distance = Math.Sqrt(Math.Pow(x2 - x1, 2d) + Math.Pow(y2 - y1, 2d));
        float angle = 0f;
        if (distance == 0d)
        {
            return angle;
        }
        double cosine = (x2 - x1) / distance;
        float radians = (float)Math.Acos(cosine);
        angle = (float)(radians / Math.PI * 180d);
        // Acos only yields 0 to 180 degrees, so the sign comes from y; e.g. (0,0) to (0,-1) gives
        // 90, negated to -90, then wrapped to 270.
        if (y2 < y1)
        {
            angle = -angle;
        }
        angle = angle >= 0f ? angle : 360f + angle;
        return angle;
    }

    private PointF ArcToPoint(Rectangle bounds, Point end)
    {
        PointF savedPosition = GetDeviceContext().GetCurrentPosition();
        // Both radial points are the end point; the position the context reports after the arc is
        // captured and the saved position restored, so the caller gets the arc's end without
        // moving the tracked position.
        GdiNative.ArcTo(GetDeviceContext().GetHdc(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, end.X, end.Y, end.X, end.Y);
        PointF endPosition = GetDeviceContext().GetCurrentPosition();
        GetDeviceContext().SetCurrentPosition(savedPosition);
        return endPosition;
    }

    private Image CreateImageFromDib(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, BitmapInfoRecord info, int usage)
    {
        // The offset counts from a point two Int32 fields before record, so that amount is
        // subtracted before it is added to record's address.
        bitsOffset -= 2 * EmfRecordBase.Int32Size;
        IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
        byte[] bits = new byte[bitsSize];
        Marshal.Copy(bitsPointer, bits, 0, bits.Length);
        Bitmap bitmap = new Bitmap(info.Width, info.Height, PixelFormat.Format32bppPArgb);
        BitmapData bitmapData = new BitmapData();
        Rectangle area = new Rectangle(0, 0, info.Width, info.Height);
        // The DIB bytes go into the 32bpp premultiplied buffer byte for byte, with no format
        // conversion.
        bitmap.LockBits(area, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
        long capacity = (long)Math.Abs(bitmapData.Stride) * bitmapData.Height;
        // The copy is capped at |stride| × height, e.g. 10 × 4 pixels with stride 40 gives 160
        // bytes, so a larger bitsSize cannot overrun the locked buffer.
        int copyLength = (int)Math.Min((long)bits.Length, capacity);
        Marshal.Copy(bits, 0, bitmapData.Scan0, copyLength);
        bitmap.UnlockBits(bitmapData);
        // Rotate180FlipX equals a vertical flip, turning the DIB's bottom-up rows into top-down
        // order.
        bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        // The bitmap is re-encoded as PNG and reloaded; the stream is left open because GDI+ needs
        // it for the lifetime of an image loaded from a stream.
        MemoryStream stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        bitmap.Dispose();
        Image image = Image.FromStream(stream);
        return image;
    }

    private Bitmap CreateBitmapFromDib(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, int usage)
    {
        bitsOffset -= 2 * EmfRecordBase.Int32Size;
        IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
        byte[] bits = new byte[bitsSize];
        Marshal.Copy(bitsPointer, bits, 0, bits.Length);
        // The flag 4 asks CreateDIBitmap to initialise the bitmap from bits; header serves as both
        // the info header and the bitmap info.
        IntPtr bitmapHandle = GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(), header, 4u, bits, header, (uint)usage);
        Bitmap bitmap = null;
        if (bitmapHandle != IntPtr.Zero)
        {
            bitmap = Image.FromHbitmap(bitmapHandle);
            // A clone is kept so the returned Bitmap no longer depends on the GDI handle, which is
            // deleted next; null is returned if creation failed.
            bitmap = bitmap.Clone() as Bitmap;
        }
        GdiNative.DeleteObject(bitmapHandle);
        return bitmap;
    }

    private IntPtr CreateDibHandle(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, int usage)
    {
        bitsOffset -= 2 * EmfRecordBase.Int32Size;
        IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
        byte[] bits = new byte[bitsSize];
        Marshal.Copy(bitsPointer, bits, 0, bits.Length);
        // The caller owns the returned handle and must delete it; it is zero when creation fails.
        IntPtr bitmapHandle = GdiNative.CreateDIBitmap(GetDeviceContext().GetHdc(), header, 4u, bits, header, (uint)usage);
        return bitmapHandle;
    }

    /// <summary>
    /// Both the input and the mapped result are made non-negative, so a logical height of -12 and
    /// 12 give the same device size.
    /// </summary>
    private float GetAbsoluteScale(float value)
    {
        value = Math.Abs(value);
        float scaled = LogicalToDeviceHeight(value);
        return Math.Abs(scaled);
    }

    private FontHandle CreateFontHandle(Font font)
    {
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 15));
        }
        FontHandle metrics = default(FontHandle);
        IntPtr fontHandle = font.ToHfont();
        // Metrics come from a throwaway 1×1 bitmap's HDC, so they do not depend on the target
        // device context.
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                IntPtr hdc = graphics.GetHdc();
                IntPtr previousFont = GdiNative.SelectObject(hdc, fontHandle);
                // Two-call pattern: a null buffer first returns the needed size, and a second call
                // fills the buffer; if either call returns 0 the default structure is returned.
                int size = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
                if (size != 0)
                {
                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    size = GdiNative.GetOutlineTextMetrics(hdc, size, buffer);
                    if (size != 0)
                    {
                        metrics = (FontHandle)ReadStructure(buffer, typeof(FontHandle));
                    }
                    Marshal.FreeHGlobal(buffer);
                }
                // The previous font is reselected before the HFONT is deleted, since GDI objects
                // should not be deleted while selected.
                GdiNative.SelectObject(hdc, previousFont);
                GdiNative.DeleteObject(fontHandle);
                graphics.ReleaseHdc(hdc);
            }
        }
        return metrics;
    }

    private StringFormat CreateTextFormat(string text, FontHandle metrics, ref PointF origin)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        SizeStruct extent = default(SizeStruct);
        GdiNative.GetTextExtentPoint32(GetDeviceContext().GetHdc(), text, text.Length, out extent);
        float textWidth = LogicalToDeviceWidth((float)extent.Width);
        TA_TEXT_ALIGN textAlign = GetDeviceContext().GetTextAlign();
        StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;

        // With update-current-position set, the passed origin is ignored and the current position,
        // mapped to device space, is used.
        if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) == TA_TEXT_ALIGN.TA_UPDATECP)
        {
            origin = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
        }

        // TA_CENTER's bits cover both horizontal flags, so the mask leaves exactly one of left,
        // right or center; e.g. width 100 centered moves origin.X back by 50.
        TA_TEXT_ALIGN horizontal = textAlign & TA_TEXT_ALIGN.TA_CENTER;
        if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
        {
            format.Alignment = StringAlignment.Center;
            origin.X -= textWidth / 2f;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
        {
            format.Alignment = StringAlignment.Far;
            origin.X -= textWidth;
        }
        else if (horizontal == TA_TEXT_ALIGN.TA_LEFT)
        {
            format.Alignment = StringAlignment.Near;
        }

        // Same masking for the vertical flags; for baseline the origin moves up by the font's cell
        // ascent in points plus half a unit, e.g. 12 pt with em 2048 and ascent 1854 gives about
        // 10.86.
        TA_TEXT_ALIGN vertical = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
        if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = CurrentFont;
            float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
            origin.Y -= ascent + 0.5f;
            format.LineAlignment = StringAlignment.Center;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // Height minus descent is the font's ascent taken from the outline metrics.
            float offset = metrics.TextMetrics.Height - metrics.TextMetrics.Descent;
            origin.Y -= offset;
            format.LineAlignment = StringAlignment.Far;
        }
        else if (vertical == TA_TEXT_ALIGN.TA_TOP)
        {
            format.LineAlignment = StringAlignment.Near;
        }

        if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) == TA_TEXT_ALIGN.TA_RTLREADING)
        {
            format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }
        return format;
    }

    private void DrawTextLine(string text, StringFormat format, RectangleF bounds, FontHandle metrics, float[] widths)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        Font font;
        if (CurrentFont == null)
        {
            font = GetDeviceContext().GetFont();
        }
        else
        {
            font = CurrentFont;
        }

        // While a path is open, text becomes part of the path instead of being drawn.
        if (GetDeviceContext().IsPathOpen() && font != null)
        {
            GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, bounds.Location, format);
            return;
        }
        if (font == null)
        {
            return;
        }

        RectangleF layout = bounds;
        using (Brush brush = new SolidBrush(GetDeviceContext().GetTextColor()))
        {
            // Only for right-to-left text with non-near alignment and per-character widths: the
            // widths are summed and the layout box moved, e.g. box width 200, widths totalling
            // 120, centered, so X moves right by 40.
            if (widths != null
                && format.Alignment != StringAlignment.Near
                && (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
            {
                float totalWidth = 0f;
                foreach (float width in widths)
                {
                    totalWidth += width;
                }
                if (format.Alignment == StringAlignment.Center)
                {
                    layout.X += (layout.Width - totalWidth) / 2f;
                    format.Alignment = StringAlignment.Near;
                }
                else
                {
                    bool alignToEnd = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                        ? format.Alignment == StringAlignment.Near
                        : format.Alignment == StringAlignment.Far;
                    if (alignToEnd)
                    {
                        layout.X += layout.Width - totalWidth;
                    }
                }
                format.Alignment = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0
                    ? StringAlignment.Far
                    : StringAlignment.Near;
            }

            // Spacing has priority: the renderer's CharacterSpacing, then the context's character
            // extra, else a plain DrawString.
            if (CharacterSpacing != 0f)
            {
                GetGraphics().DrawString(text, font, brush, layout, format, CharacterSpacing);
            }
            else if (GetDeviceContext().GetCharacterExtra() != 0f)
            {
                GetGraphics().DrawString(text, font, brush, layout, format, GetDeviceContext().GetCharacterExtra());
            }
            else
            {
                GetGraphics().DrawString(text, font, brush, layout, format);
            }
        }

        // Whenever character extra is set, the graphics state saved by the device context is
        // restored after drawing.
        if (GetDeviceContext().GetCharacterExtra() != 0f)
        {
            GetGraphics().Restore(GetDeviceContext().GetSavedState());
        }
    }

    private MAPPING_MODE GetMappingMode()
    {
        int mode = GdiNative.GetMapMode(GetDeviceContext().GetHdc());
        // GetMapMode returns 0 on failure, which is cast through unchanged.
        return (MAPPING_MODE)mode;
    }

    private byte[] CopyFromPointer(IntPtr source, int length)
    {
        byte[] bytes = new byte[length];
        // A zero pointer yields a zero-filled array of the requested length instead of a copy.
        if (source != IntPtr.Zero)
        {
            Marshal.Copy(source, bytes, 0, length);
        }
        return bytes;
    }
}
