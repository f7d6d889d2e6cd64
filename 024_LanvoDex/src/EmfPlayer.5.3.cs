using System;
using LanvoDex.Native;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// The derived class for drawing graphics using GDI.
/// </summary>
internal partial class EmfPlayer : ByteSizes
{
    #region Methods

    /// <summary>
    /// Reads a value from native data.
    /// </summary>
    /// <param name="data">Native data.</param>
    /// <param name="offset">Offset of the value; moved past the value read.</param>
    /// <param name="isInt32">Whether a 32-bit value is read; otherwise a 16-bit value.</param>
    /// <returns>Read value.</returns>
    private int ReadValue(byte[] data, ref int offset, bool isInt32)
    {
        if (data == null)
            throw new ArgumentNullException("data");

        int ret = isInt32 ? BitConverter.ToInt32(data, offset) : BitConverter.ToInt16(data, offset);
        offset += (isInt32 ? ByteSizes.Int32Size : ByteSizes.Int16Size);
        return ret;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Sets Graphics Mode Advanced for the device context.
    /// </summary>
    private void EnsureAdvancedGraphicsMode()
    {
        int mode = GdiFunctions.GetGraphicsMode(this.GetDeviceContext().GetHdc());
        if (mode > 0 && (GM_GraphicsMode)mode != GM_GraphicsMode.GM_ADVANCED)
            GdiFunctions.SetGraphicsMode(this.GetDeviceContext().GetHdc(), (int)GM_GraphicsMode.GM_ADVANCED);
    }

    /// <summary>
    /// Converts <see cref="PathElement"/> array to PointF array.
    /// </summary>
    /// <param name="ptls">Structures that specify the x- and y-coordinates, in logical units, of the endpoints.</param>
    /// <returns>Converted array.</returns>
    private System.Drawing.PointF[] ConvertPathElements(PathElement[] ptls)
    {
        if (ptls == null)
            throw new ArgumentNullException("ptls");

        System.Drawing.PointF[] result = new System.Drawing.PointF[ptls.Length];
        for (int i = 0, end = ptls.Length; i < end; ++i)
            result[i] = LogicalToDevicePoint(PathElement.ToPointF(ptls[i]));
        return result;
    }

    /// <summary>
    /// Converts <see cref="IntPoint"/> array to PointF array.
    /// </summary>
    /// <param name="points">Points that are endpoints or control points of the curves.</param>
    /// <returns>Converted array.</returns>
    private System.Drawing.PointF[] ConvertPoints(IntPoint[] points)
    {          
        if (points == null)
            throw new ArgumentNullException("points");
        
        System.Drawing.PointF[] result = new System.Drawing.PointF[points.Length];
        for (int i = 0, end = points.Length; i < end; ++i)
        {
            if (GetDeviceContext().GetPen().Width <= 1 || (points.Length <= 1360))
                result[i] = IntPoint.ToPointF(points[i]);
            else result[i] = LogicalToDevicePoint(IntPoint.ToPointF(points[i]));
        }
        return result;
    }

    /// <summary>
    /// Converts <see cref="PathElement"/> array to <see cref="IntPoint"/> array.
    /// </summary>
    /// <remarks>
    /// This method ignores the coordinate ratio between 
    /// device (or logical) unit and point, because the points 
    /// in PDF document are measured in units of 1/72 inch.
    /// </remarks>
    /// <param name="ptls">Structures that specify the x- and y-coordinates, in logical units, of the endpoints.</param>
    /// <returns>Converted array.</returns>
    private IntPoint[] ToIntPoints(PathElement[] ptls)
    {
        if (ptls == null)
            throw new ArgumentNullException("ptls");

        IntPoint[] result = new IntPoint[ptls.Length];
        for (int i = 0, end = ptls.Length; i < end; ++i)
        {
            PathElement pointl = ptls[i];
            result[i] = new IntPoint((int)pointl.X, (int)pointl.Y);
        }
        return result;
    }

    /// <summary>
    /// Adds start point of image to point array.
    /// </summary>
    /// <param name="points">Points array.</param>
    /// <returns>Resulting array.</returns>
    private System.Drawing.PointF[] PrependCurrentPosition(System.Drawing.PointF[] points)
    {
        if (points == null)
            throw new ArgumentNullException("points");

        // Add starting points of image to PointF array to form a closed path.
        System.Drawing.PointF startPoint = this.GetDeviceContext().GetCurrentPosition();
        System.Drawing.PointF[] imagePoints = new System.Drawing.PointF[points.Length + 1];
        imagePoints[0] = LogicalToDevicePoint(startPoint);
        Array.Copy(points, 0, imagePoints, 1, points.Length);
        return imagePoints;
    }

    /// <summary>
    /// Converts <see cref="MatrixElements"/> object to System.Drawing.Drawing2D.Matrix object.
    /// </summary>
    /// <param name="xform">Structure that contains world-space to page-space linear transformations.</param>
    /// <returns>Converted object.</returns>
    private System.Drawing.Drawing2D.Matrix ToMatrix(MatrixElements xform)
    {
        return new System.Drawing.Drawing2D.Matrix(xform.M11,
                                                   xform.M12,
                                                   xform.M21,
                                                   xform.M22,
                                                   xform.Dx,
                                                   xform.Dy);
    }

    /// <summary>
    /// Computes rotate angle of line.
    /// </summary>
    /// <param name="pt1x">X-coordinate of start point on the line.</param>
    /// <param name="pt1y">Y-coordinate of start point on the line.</param>
    /// <param name="pt2x">X-coordinate of end point on the line.</param>
    /// <param name="pt2y">Y-coordinate of end point on the line.</param>
    /// <returns>The angle in degrees that the line rotates.</returns>
    private float GetLineAngle(float pt1x, float pt1y, float pt2x, float pt2y)
    {
        double length = Math.Sqrt(Math.Pow(pt2x - pt1x, 2) + Math.Pow(pt2y - pt1y, 2));
        float angle = 0f;
        double ratio;

        if (length != 0)
        {
            ratio = (pt2x - pt1x) / length;
            float rad = (float)Math.Acos(ratio);
            angle = (float)(rad / Math.PI * 180);
            if (pt1y > pt2y)
                angle = -angle;
            if (angle < 0)
                angle = 360 + angle;
        }

        return angle;
    }

    /// <summary>
    /// Computes the end point of an arc.
    /// </summary>
    /// <param name="boundary">Bounding rectangle that defines the elliptical arc's size and location.</param>
    /// <param name="start">Starting point of arc.</param>
    /// <returns>The position reached after the arc.</returns>
    private System.Drawing.PointF GetArcEndPoint(System.Drawing.Rectangle boundary, System.Drawing.Point start)
    {
        System.Drawing.PointF current = this.GetDeviceContext().GetCurrentPosition();
        //Must use current position to finish drawing, so here uses start point as terminate point.
        GdiFunctions.ArcTo(this.GetDeviceContext().GetHdc(),
                          boundary.Left, boundary.Top,
                          boundary.Right, boundary.Bottom,
                          start.X, start.Y,
                          start.X, start.Y);

        System.Drawing.PointF result = this.GetDeviceContext().GetCurrentPosition();
        this.GetDeviceContext().SetCurrentPosition(current); //Reset current position.

        return result;
    }

    /// <summary>
    /// Returns bitmap from raw data.
    /// </summary>
    /// <param name="begin">Begin offset to the source for data array.</param>
    /// <param name="size">Size of data.</param>
    /// <param name="ptr">Memory pointer to read from.</param>
    /// <param name="bits">Pointer to the location of the DIB bit values.</param>
    /// <param name="header">Structure that specify the DIB information.</param>
    /// <param name="usage">The type of color indexes to use in the color table.</param>
    /// <returns>Requested image.</returns>
    private System.Drawing.Image CreateImageFromDib(int begin, uint size, System.IntPtr ptr, System.IntPtr bits, BitmapInfoRecord header, int usage)
    {
        //Allocate unmanaged memory for buffer and copy all data into memory.
        begin -= ByteSizes.Int32Size * 2;
        System.IntPtr src = new IntPtr(ptr.ToInt64() + begin);
        byte[] buffer = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy(src, buffer, 0, buffer.Length);

        //Copy image data into Bitmap.
        Bitmap image = new Bitmap(header.Width, header.Height, PixelFormat.Format32bppPArgb);
        BitmapData imageData = new BitmapData();
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, header.Width, header.Height);
        image.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, imageData);
        int count = (int)Math.Min((long)buffer.Length, (long)Math.Abs(imageData.Stride) * imageData.Height);
        System.Runtime.InteropServices.Marshal.Copy(buffer, 0, imageData.Scan0, count);
        image.UnlockBits(imageData);
        image.RotateFlip(RotateFlipType.Rotate180FlipX); //flip y axis; 

        //Convert Bitmap image to Image.
        MemoryStream mstream = new MemoryStream();
        image.Save(mstream, ImageFormat.Png);
        image.Dispose();
        Image result = Image.FromStream(mstream);

        return result;
    }

    /// <summary>
    /// Returns bitmap from raw data.
    /// </summary>
    /// <param name="begin">Begin offset to the source for data array.</param>
    /// <param name="size">Size of data.</param>
    /// <param name="ptr">Memory pointer to read from.</param>
    /// <param name="bits">Pointer to the location of the DIB bit values.</param>
    /// <param name="usage">The type of color indexes to use in the color table.</param>
    /// <returns>Requested bitmap.</returns>
    private Bitmap CreateBitmapFromDib(int begin, uint size, System.IntPtr ptr, IntPtr bits, int usage)
    {
        //创建私有内存块、复制数据
        begin -= ByteSizes.Int32Size * 2;
        System.IntPtr src = new IntPtr(ptr.ToInt64() + begin);
        byte[] buffer = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy(src, buffer, 0, buffer.Length);

        //创建Bitmap
        IntPtr handle = GdiFunctions.CreateDIBitmap(this.GetDeviceContext().GetHdc(), bits, 4u, buffer, bits, (uint)usage); // CBM_INIT
        Bitmap result = null;
        if (handle != System.IntPtr.Zero)
        {
            result = Bitmap.FromHbitmap(handle);
            result = result.Clone() as Bitmap;
        }
        GdiFunctions.DeleteObject(handle);
        return result;
    }

    /// <summary>
    /// Returns a bitmap handle from raw data.
    /// </summary>
    /// <param name="begin">Begin offset to the source for data array.</param>
    /// <param name="size">Size of data.</param>
    /// <param name="ptr">Memory pointer to read from.</param>
    /// <param name="bits">Pointer to the location of the DIB bit values.</param>
    /// <param name="usage">The type of color indexes to use in the color table.</param>
    /// <returns>The device-dependent bitmap handle.</returns>
    private IntPtr CreateBitmapHandleFromDib(int begin, uint size, IntPtr ptr, IntPtr bits, int usage)
    {
        begin -= ByteSizes.Int32Size * 2;
        System.IntPtr src = new IntPtr(ptr.ToInt64() + begin);
        byte[] buffer = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy(src, buffer, 0, buffer.Length);

        IntPtr result = GdiFunctions.CreateDIBitmap(this.GetDeviceContext().GetHdc(), bits, 4u, buffer, bits, (uint)usage); // CBM_INIT
        return result;
    }

    /// <summary>
    /// Converts a logical length to an absolute device length along the y-axis.
    /// </summary>
    /// <param name="device">Logical length.</param>
    /// <returns>Absolute device length.</returns>
    private float GetAbsoluteDeviceLengthY(float device)
    {
        float val = Math.Abs(device);
        float ret = LogicalToDeviceLengthY(val);

        return Math.Abs(ret);
    }

    /// <summary>
    /// Create GDI font handle.
    /// </summary>
    /// <param name="font">The font to create.</param>
    /// <returns>The created font.</returns>
    private FontHandle CreateFontHandle(System.Drawing.Font font)
    {
        if (font == null)
            throw new ArgumentNullException("font");

        FontHandle result = default(FontHandle);
        IntPtr hFont = font.ToHfont();

        using (Bitmap bitmap = new Bitmap(1, 1))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            IntPtr hdc = graphics.GetHdc();                
            IntPtr hOldFont = GdiFunctions.SelectObject(hdc, hFont);
            int size = GdiFunctions.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);

            if (size != 0)
            {
                IntPtr ptr = Marshal.AllocHGlobal(size);
                size = GdiFunctions.GetOutlineTextMetrics(hdc, size, ptr);
                if (size != 0)
                    result = (FontHandle)this.ReadStructure(ptr, typeof(FontHandle));
                Marshal.FreeHGlobal(ptr);
            }

            GdiFunctions.SelectObject(hdc, hOldFont);
            GdiFunctions.DeleteObject(hFont);
            graphics.ReleaseHdc(hdc);
        }
        return result;
    }

    /// <summary>
    /// Gets string format.
    /// </summary>
    /// <param name="text">The text to be drawn.</param>
    /// <param name="tm">Specifies the text metrics for font.</param>
    /// <param name="location">Where to draw the text.</param>
    /// <returns>String format.</returns>
    private System.Drawing.StringFormat GetStringFormat(string text, FontHandle tm, ref System.Drawing.PointF location)
    {
        if (text == null)
            throw new ArgumentNullException("text");

        IntPairRecord size;
        GdiFunctions.GetTextExtentPoint32(this.GetDeviceContext().GetHdc(), text, text.Length, out size);
        float width = LogicalToDeviceLengthX(size.Width);            
        TA_TEXT_ALIGN align = this.GetDeviceContext().GetTextAlign();
        System.Drawing.StringFormat result = System.Drawing.StringFormat.GenericTypographic.Clone() as System.Drawing.StringFormat;

        if ((align & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
        {
            location = LogicalToDevicePoint(this.GetDeviceContext().GetCurrentPosition());
        }

        TA_TEXT_ALIGN horiz = align & TA_TEXT_ALIGN.TA_CENTER;
        if (horiz == TA_TEXT_ALIGN.TA_CENTER)
        {
            result.Alignment = System.Drawing.StringAlignment.Center;
            location.X -= width / 2;
        }
        else if (horiz == TA_TEXT_ALIGN.TA_RIGHT)
        {
            result.Alignment = System.Drawing.StringAlignment.Far;
            location.X -= width;
        }
        else if (horiz == TA_TEXT_ALIGN.TA_LEFT)
        {
            result.Alignment = System.Drawing.StringAlignment.Near;
        }

        TA_TEXT_ALIGN vert = align & TA_TEXT_ALIGN.TA_BASELINE;
        if (vert == TA_TEXT_ALIGN.TA_BASELINE)
        {
            Font font = this.CurrentFont;
            float fAtversion = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style)
                             * font.FontFamily.GetCellAscent(font.Style);
            location.Y -= fAtversion + 0.5f;
            result.LineAlignment = System.Drawing.StringAlignment.Center;
        }
        else if (vert == TA_TEXT_ALIGN.TA_BOTTOM)
        {
            float height = tm.TextMetrics.Height - tm.TextMetrics.Descent;
            location.Y -= height;
            result.LineAlignment = System.Drawing.StringAlignment.Far;
        }
        else if (vert == TA_TEXT_ALIGN.TA_TOP)
        {
            result.LineAlignment = System.Drawing.StringAlignment.Near;
        }

        if ((align & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
        {
            result.FormatFlags |= System.Drawing.StringFormatFlags.DirectionRightToLeft;
        }

        return result;
    }

    /// <summary>
    /// Draws a text string at the specifed page-space location, with the specified brush, and using the specified font.
    /// </summary>
    /// <param name="text">The text to be drawn.</param>
    /// <param name="format">String format for text.</param>
    /// <param name="location">The location to draw the text.</param>
    /// <param name="tm">Specifies the text metrics for font.</param>
    /// <param name="offsets">Offsets for each character.</param>
    private void DrawText(string text, System.Drawing.StringFormat format, System.Drawing.RectangleF location, FontHandle tm, float[] offsets)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (format == null)
            throw new ArgumentNullException("text");

        Font font = this.CurrentFont;
        if (font == null)
            font = this.GetDeviceContext().GetFont();

        if (this.GetDeviceContext().IsPathOpen() && font != null)
        {
            this.GetDeviceContext().GetPath().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, location.Location, format);
            return;
        }
        if (font == null)
            return;

        using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(this.GetDeviceContext().GetTextColor()))
        {
            if (offsets != null
                && format.Alignment != System.Drawing.StringAlignment.Near
                && (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionRightToLeft) != 0)
            {
                format.Alignment = System.Drawing.StringAlignment.Far;
            }

            if (this.FontAngle != 0)
            {
                this.GetRenderer().DrawString(text, font, brush, location, format, this.FontAngle);
            }
            else if (this.GetDeviceContext().GetTextAngle() != 0)
            {
                this.GetRenderer().DrawString(text, font, brush, location, format, this.GetDeviceContext().GetTextAngle());
            }
            else
            {
                this.GetRenderer().DrawString(text, font, brush, location, format);
            }
        }

        if (this.GetDeviceContext().GetTextAngle() != 0)
            this.GetRenderer().SetTransform(this.GetDeviceContext().GetTransform());
    }

    /// <summary>
    /// Gets the mapping mode for a device context.
    /// </summary>
    /// <returns>The current mapping mode.</returns>
    private MAPPING_MODE GetMappingMode()
    {
        int mode = GdiFunctions.GetMapMode(this.GetDeviceContext().GetHdc());
        return (MAPPING_MODE)mode;
    }

    /// <summary>
    /// Copies the bits of an unmanaged memory area to a managed array.
    /// </summary>
    /// <param name="source">The memory pointer to read from.</param>
    /// <param name="length">The number of array elements to copy.</param>
    /// <returns>The managed bits that requested.</returns>
    private byte[] CopyBytes(IntPtr source, int length)
    {
        byte[] result = new byte[length];
        if (source != IntPtr.Zero)
            Marshal.Copy(source, result, 0, length);

        return result;
    }

    #endregion
}
