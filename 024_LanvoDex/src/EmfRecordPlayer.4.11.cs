/*
 * Helpers for EmfRecordPlayer that turn raw record data into GDI+ drawing inputs: reading integers
 * from byte arrays at an advancing offset, converting point arrays (some through
 * LogicalToDevicePoint), building a Matrix, computing angles and creating images from bitmap bytes
 * found relative to a header pointer. Several wrap GdiNative calls on Context().vai(), such as the
 * graphics-mode and mapping-mode queries, ArcTo, and font and text-extent queries. Text output
 * takes two steps: _CreateStringFormat reads the alignment flags from Context().vaw() and moves
 * the caller's point through its ref parameter, then _TextOut uses that StringFormat to add the
 * string to Context().vap() or to draw it through ldx().pzw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing.Text;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : DrawingBase
{
    #region Utility Methods

    /// <summary>
    /// Reads a 4-byte int when bool32Bit is true, otherwise a 2-byte short sign-extended to int
    /// (bytes FF FF give -1), then advances intOffset by ldm or ldn so that consecutive calls walk
    /// through the record; BitConverter uses the machine's byte order and throws if fewer bytes
    /// than needed remain after intOffset.
    /// </summary>
    private int Int16At(byte[] byteArray, ref int intOffset, bool bool32Bit)
    {
        if (byteArray == null)
        {
            throw new ArgumentNullException("byteArray");
        }

        int iVal;

        if (bool32Bit)
        {
            iVal = BitConverter.ToInt32(byteArray, intOffset);
            intOffset += ldm;
        }
        else
        {
            iVal = BitConverter.ToInt16(byteArray, intOffset);
            intOffset += ldn;
        }

        return iVal;
    }

    private void EnableAdvancedGraphicsMode()
    {
        int iMode = GdiNative.GetGraphicsMode(Context().vai());
        // GetGraphicsMode returns 0 on failure, so the mode is switched only when the query
        // succeeded and the context is not already in advanced mode, which GDI needs before world
        // transforms apply.
        if (iMode > 0 && iMode != (int)GM_GraphicsMode.GM_ADVANCED)
        {
            GdiNative.SetGraphicsMode(Context().vai(), (int)GM_GraphicsMode.GM_ADVANCED);
        }
    }

    private PointF[] ConvertSourcePoints(SourcePoint[] PointFExArray)
    {
        PointF[] list;

        if (PointFExArray == null)
        {
            throw new ArgumentNullException("PointFExArray");
        }

        // Output keeps the input's length and order; each point is first converted by
        // SourcePoint.aexi and then mapped to device space.
        list = new PointF[PointFExArray.Length];
        for (int i=0; i<PointFExArray.Length; i++)
            list[i] = LogicalToDevicePoint(SourcePoint.aexi(PointFExArray[i]));
        return list;
    }

    private PointF[] _POINT2PointFList(GdiPoint[] ptlArray)
    {
        PointF[] list;

        if (ptlArray == null)
        {
            throw new ArgumentNullException("PointArray");
        }

        list = new PointF[ptlArray.Length];

        // Points are mapped through LogicalToDevicePoint only when Context().vao().Width exceeds 1
        // and there are more than 1360 points; a 1000-point array, for example, is converted by
        // GdiPoint.aexe alone and stays in logical units.
        if (Context().vao().Width > 1 && ptlArray.Length > 1360)
        {
            for (int i = 0; i < ptlArray.Length; i++)
                list[i] = LogicalToDevicePoint(GdiPoint.aexe(ptlArray[i]));
        }
        else
        {
            for (int i = 0; i < ptlArray.Length; i++)
                list[i] = GdiPoint.aexe(ptlArray[i]);
        }

        return list;
    }

    private GdiPoint[] _PointF2POINTList(SourcePoint[] PointFList)
    {
        GdiPoint[] list;

        if (PointFList == null)
        {
            throw new ArgumentNullException("PointList");
        }

        list = new GdiPoint[PointFList.Length];

        int i = 0;
        // Each coordinate is cast to int, which truncates toward zero: 2.7 becomes 2 and -2.7
        // becomes -2.
        foreach (SourcePoint p in PointFList)
        {
            list[i] = new GdiPoint((int)p.aexf, (int)p.aexg);
            i++;
        }

        return list;
    }

    private PointF[] _POINT2PointFPath(PointF[] PointFList)
    {
        if (PointFList == null)
        {
            throw new ArgumentNullException("PointFList");
        }

        Context().vat();
        PointF[] lpf;

        // The result holds one more entry than the input: index 0 is the current position from
        // Context().vat() mapped to device space, and the given points follow unchanged, so three
        // points yield four.
        lpf = new PointF[PointFList.Length + 1];
        lpf[0] = LogicalToDevicePoint(Context().vat());

        Array.Copy(PointFList, 0, lpf, 1, PointFList.Length);
        return lpf;
    }

    private Matrix _Convert2Matrix(NativeMatrix matrix)
    {
        // The six fields are passed in the order of the Matrix constructor, m11, m12, m21, m22, dx
        // and dy.
        return new Matrix(matrix.aewc, matrix.aewd, matrix.aewe,
            matrix.aewf, matrix.aewg, matrix.aewh);
    }

    private float _ArcTangent(float xOrigin, float yOrigin, float aX, float aY)
    {
        double l;
        float result = 0;

        // Returns the angle in degrees of the vector from the origin to (aX, aY), in the range 0
        // to under 360; coincident points return 0 rather than dividing by zero.
        l = Math.Sqrt(Math.Pow(aX - xOrigin, 2) + Math.Pow(aY - yOrigin, 2));
        if (l == 0)
            return result;

        double cos = (aX - xOrigin) / l;
        float arc = (float)Math.Acos(cos);
        result = (float)((arc / Math.PI) * 180);

        // Acos only yields 0 to 180 degrees, so the sign comes from the y comparison and negatives
        // wrap: origin (0,0) and point (0,-5) give cos 0, 90 degrees, then -90, then 270.
        if (aY < yOrigin)
            result = -result;

        if (result < 0)
            result = 360 + result;

        return result;
    }

    private PointF ArcTo(Rectangle Bounds, Point Start)
    {
        PointF old;
        PointF end;

        // The position from Context().vat() is saved before ArcTo, which moves the current
        // position to the arc's end; the position read afterwards is the result, and the saved
        // value is then passed to Context().vak.
        old = Context().vat();
        // Both radial points are Start, and GDI draws a complete ellipse when the start and end
        // radials coincide.
        GdiNative.ArcTo(Context().vai(),
            Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Bottom,
            (int)Start.X, (int)Start.Y, (int)Start.X, (int)Start.Y);
        end = Context().vat();
        Context().vak(old);

        return end;
    }

    private Image CreateImage(int intOffset, uint ucSize, IntPtr header, IntPtr bits, BitmapHeader dibInfo, int Usage)
    {
        IntPtr pBits = IntPtr.Zero;
        byte[] arr;

        // The same 2 * ldm adjustment appears in each bitmap helper, so the offset is counted from
        // a point two ldm units before header.
        intOffset = intOffset - (2 * ldm);

        pBits = new IntPtr(header.ToInt64() + intOffset);
        arr = new byte[ucSize];
        Marshal.Copy(pBits, arr, 0, arr.Length);
        
        Bitmap image = new Bitmap(dibInfo.afbv, dibInfo.afbw, PixelFormat.Format32bppPArgb);
        BitmapData bitmapData = new BitmapData();
        Rectangle rectImage = new Rectangle(0, 0, dibInfo.afbv, dibInfo.afbw);
        image.LockBits(rectImage, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);

        // The copy is capped at stride times height so that oversized data cannot run past the
        // locked pixel buffer; when the data is shorter, the rest of the bitmap keeps its initial
        // contents. The bytes are copied as they are, so they are read as 32-bit premultiplied
        // ARGB pixels.
        Marshal.Copy(arr, 0, bitmapData.Scan0, Math.Min(arr.Length, Math.Abs(bitmapData.Stride) * bitmapData.Height));
        image.UnlockBits(bitmapData);
        // Rotate180FlipX amounts to a vertical flip, which puts the first copied row at the bottom
        // as in a bottom-up DIB.
        image.RotateFlip(RotateFlipType.Rotate180FlipX);

        MemoryStream mss = new MemoryStream();
        image.Save(mss, ImageFormat.Png);
        image.Dispose();

        // The image is rebuilt from a PNG copy and the stream is left open, because
        // Image.FromStream needs its stream for the whole lifetime of the image.
        Image image1 = Image.FromStream(mss);

        return image1;
    }

    private Bitmap CreateBitmapFromDib(int intOffset, uint ucSize, IntPtr header, IntPtr bits, int Usage)
    {
        Bitmap result;
        IntPtr pBits;
        byte[] arr;
        IntPtr hBitMap;

        intOffset = intOffset - (2 * ldm);

        pBits = new IntPtr(header.ToInt64() + intOffset);
        arr = new byte[ucSize];
        Marshal.Copy(pBits, arr, 0, arr.Length);
        // The copied bytes go to CreateDIBitmap as pixel data, while the bits pointer is passed as
        // both header and bitmap-info arguments; the result is a GDI handle or IntPtr.Zero on
        // failure.
        hBitMap = GdiNative.CreateDIBitmap(Context().vai(), bits, 4u, arr, bits, (uint)Usage);

        if (hBitMap != IntPtr.Zero)
        {
            result = Image.FromHbitmap(hBitMap);
            // The clone yields a bitmap independent of the GDI handle, which is deleted just
            // below; a failed creation returns null.
            result = result.Clone() as System.Drawing.Bitmap;
        }
        else
            result = null;

        GdiNative.DeleteObject(hBitMap);

        return result;
    }

    private IntPtr CreateIntPtrBitmap(int intOffset, uint ucSize, IntPtr header, IntPtr bits, int Usage)
    {
        IntPtr pBits;
        byte[] arr;
        IntPtr hBitMap;

        intOffset = intOffset - (2 * ldm);

        pBits = new IntPtr(header.ToInt64() + intOffset);
        arr = new byte[ucSize];
        Marshal.Copy(pBits, arr, 0, arr.Length);
        hBitMap = GdiNative.CreateDIBitmap(Context().vai(), bits, 4u, arr, bits, (uint)Usage);
        // The returned GDI bitmap handle is owned by the caller, since nothing here deletes it;
        // IntPtr.Zero means creation failed.
        return hBitMap;
	}

    private float GetLogFontHeight(float height)
    {
        float newheight;

        // Taking the absolute value both before and after LogicalHeight makes the sign of the
        // height irrelevant: -12 and 12 give the same non-negative result.
        height = Math.Abs(height);
        newheight = LogicalHeight(height);
        
        return Math.Abs(newheight);
    }

    private FontInfo2 _CreateLogFont(System.Drawing.Font font)
    {
        FontInfo2 result;
        IntPtr hFnt;
        IntPtr hDlgMemTemplate;
        Bitmap bmp;

        if (font == null)
        {
            throw new ArgumentNullException("font");
        }

        result = new FontInfo2();

        // The font becomes a GDI handle that is selected into the HDC of a throwaway 1x1 bitmap,
        // so GdiNative.emo can be queried without touching the playback context.
        hFnt = font.ToHfont();
        bmp = new Bitmap(1, 1);

        try
        {
            using (Graphics g = Graphics.FromImage(bmp))
            {
                int iSize;
                IntPtr oldFont;
                IntPtr hdc;

                hdc = g.GetHdc();
                oldFont = GdiNative.SelectObject(hdc, hFnt);
                // Two-call pattern: the first emo call with size 0 and a null buffer returns the
                // needed size, and the second fills an unmanaged buffer of that size. If either
                // call returns 0, a default FontInfo2 is returned.
                iSize = GdiNative.emo(hdc, 0, IntPtr.Zero);

                if (iSize != 0)
                {
                    hDlgMemTemplate = Marshal.AllocHGlobal(iSize);
                    iSize = GdiNative.emo(hdc, iSize, hDlgMemTemplate);

                    if (iSize != 0)
                    {
                        result = (FontInfo2)Marshal.PtrToStructure(hDlgMemTemplate, typeof(FontInfo2));
                    }
                    
                    Marshal.FreeHGlobal(hDlgMemTemplate);
                }

                // The old font is selected back before the handle is deleted, because a GDI object
                // should not be deleted while it is selected, and the HDC is released before the
                // Graphics is disposed.
                GdiNative.SelectObject(hdc, oldFont);
                GdiNative.DeleteObject(hFnt);
                g.ReleaseHdc(hdc);
            }

        }
        finally
        {
            bmp.Dispose();
        }

        return result;
    }

    private StringFormat _CreateStringFormat(string strString, FontInfo2 lf, ref PointF pt)
    {
        if (strString == null)
        {
            throw new ArgumentNullException("strString");
        }

        SizeL size;

        size = new SizeL();
        // The string is measured in the playback context, and its width cx, converted through
        // LogicalWidth, drives the horizontal shift below.
        GdiNative.GetTextExtentPoint32(Context().vai(), strString, strString.Length, out size);

        float cx = LogicalWidth((float)size.aexx);
        TA_TEXT_ALIGN taFlags = Context().vaw();

        StringFormat strFormat = (System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat);

        // With update-current-position set, the passed point is ignored and replaced by the mapped
        // current position; since pt is ref, the caller sees every adjustment made here.
        if ((taFlags & TA_TEXT_ALIGN.TA_UPDATECP) != 0)     // Update CP
        {
            pt = LogicalToDevicePoint(Context().vat());
        }

        TA_TEXT_ALIGN taAlignFlags = taFlags & TA_TEXT_ALIGN.TA_CENTER;
        // Centered text moves left by half its width and right-aligned text by all of it: pt.X 100
        // with cx 40 becomes 80 or 60. If no case matches, the cloned format keeps its default
        // alignment.
        if (taAlignFlags == TA_TEXT_ALIGN.TA_CENTER)
        {
            strFormat.Alignment = StringAlignment.Center;
            pt.X -= cx / 2;
        }
        else if (taAlignFlags == TA_TEXT_ALIGN.TA_RIGHT)
        {
            strFormat.Alignment = StringAlignment.Far;
            pt.X -= cx;
        }
        else if (taAlignFlags == TA_TEXT_ALIGN.TA_LEFT)
        {
            strFormat.Alignment = StringAlignment.Near;
        }

        TA_TEXT_ALIGN taVertFlags = taFlags & TA_TEXT_ALIGN.TA_BASELINE;

        if (taVertFlags == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font lgFont = lek;
            // Baseline alignment subtracts the font's ascent in points, SizeInPoints / EmHeight *
            // CellAscent, plus 0.5; a 12 pt font with em height 2048 and ascent 1854 moves pt.Y up
            // by about 11.36.
            float fSize = (lgFont.SizeInPoints / lgFont.FontFamily.GetEmHeight(lgFont.Style)) * lgFont.FontFamily.GetCellAscent(lgFont.Style);
            pt.Y -= fSize + 0.5f;
            strFormat.LineAlignment = StringAlignment.Center;
        }
        else if (taVertFlags == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            // Bottom alignment moves the point up by the difference of the two FontInfo2 metrics
            // aexq and aexs.
            float iHeight = lf.afhe.aexq - lf.afhe.aexs;
            pt.Y -= iHeight;
            strFormat.LineAlignment = StringAlignment.Far;
        }
        else if (taVertFlags == 0)
        {
            strFormat.LineAlignment = StringAlignment.Near;
        }

        if ((taFlags & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
        {
            strFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
        }

        return strFormat;
    }

    // TextOut utility
    private void _TextOut(string strString, StringFormat stringFormat, RectangleF opaqueRectangle, FontInfo2 lf, float[] rgSize)
    {
        if (strString == null)
        {
            throw new ArgumentNullException("strString");
        }

        if (stringFormat == null)
        {
            throw new ArgumentNullException("strString");
        }

        Font font;
        SolidBrush brush = null;
        RectangleF rcPrecise = opaqueRectangle;

        // The font is lek when set, otherwise Context().vam(); with neither, nothing is drawn.
        if (lek != null)
        {
            font = lek;
        }
        else
        {
            font = Context().vam();
        }

        // When Context().vau() is true, the string is only appended to Context().vap() at the
        // rectangle's location, with SizeInPoints as the em size, and no brush is created.
        if (Context().vau() && font != null)
        {
            Context().vap().AddString(strString, font.FontFamily, (int)font.Style, font.SizeInPoints, opaqueRectangle.Location, stringFormat);
            return;
        }

        if (font == null)
        {
            return;
        }

        brush = new SolidBrush(Context().vax());

        try
        {
            // Placement is recomputed only for right-to-left text that has per-character advances
            // and is not near-aligned; the advances in rgSize are summed into the text width, and
            // the caller's StringFormat is changed in place.
            if (rgSize != null)
            {
                bool rightToLeft = (stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;

                if ((stringFormat.Alignment != StringAlignment.Near) && rightToLeft)
                {
                    float textWidth = 0;

                    for (int i = 0; i < rgSize.Length; i++)
                    {
                        float fAdvance = (float)rgSize[i];
                        textWidth += fAdvance;
                    }

                    if (stringFormat.Alignment == StringAlignment.Center)
                    {
                        // The rectangle is shifted by half its unused width: width 100 with
                        // advances totalling 60 moves X by 20.
                        rcPrecise.X += (rcPrecise.Width - textWidth) / 2;
                        stringFormat.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        bool alignToEnd;

                        if ((stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                        {
                            alignToEnd = (stringFormat.Alignment == StringAlignment.Near);
                        }
                        else
                        {
                            alignToEnd = (stringFormat.Alignment == StringAlignment.Far);
                        }

                        if (alignToEnd)
                        {
                            rcPrecise.X += rcPrecise.Width - textWidth;
                        }
                    }

                    // Inside this branch the right-to-left flag is always set, so the alignment
                    // always ends up as Far.
                    if ((stringFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
                    {
                        stringFormat.Alignment = StringAlignment.Far;
                    }
                    else
                    {
                        stringFormat.Alignment = StringAlignment.Near;
                    }
                }
            }

            // A nonzero lej takes precedence over Context().vbc() as the extra argument of
            // ldx().pzw; when both are zero, the overload without it is used.
            if (lej != 0)
            {
                ldx().pzw(strString, font, brush, rcPrecise, stringFormat, lej);
            }
            else if (Context().vbc() != 0)
            {
                ldx().pzw(strString, font, brush, rcPrecise, stringFormat, Context().vbc());
            }
            else
            {
                ldx().pzw(strString, font, brush, rcPrecise, stringFormat);
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }

        // After drawing, a nonzero Context().vbc() leads to a further pzw call with
        // Context().vaj().
        if (Context().vbc() != 0)
        {
            ldx().pzw(Context().vaj());
        }
    }

    // Get current mapping mode 
    private MAPPING_MODE GetMappingMode()
    {
        // GetMapMode returns 0 on failure, which gives the MAPPING_MODE value 0 instead of an
        // error.
        int iMapMode = GdiNative.GetMapMode(Context().vai());
        return (MAPPING_MODE)iMapMode; 
    }

    private byte[] _GetSPEvents(IntPtr buffer, int len)
    {
        byte[] arr;

        // A zero buffer yields a zero-filled array of length len rather than null, and a negative
        // len throws OverflowException.
        arr = new byte[len];

        if (buffer != System.IntPtr.Zero)
        {
            Marshal.Copy(buffer, arr, 0, len);
        }

        return arr;
    }

	#endregion
}
