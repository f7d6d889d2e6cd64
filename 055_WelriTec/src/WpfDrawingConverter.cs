/*
 * Converts System.Drawing values (colors, pens, rectangles, sizes, points, fonts, string formats
 * and images) into their WPF counterparts, and builds tiled WPF hatch brushes from pixel patterns.
 * The class keeps no fields, so each method works only from its arguments and the calls can come
 * in any order. Image conversion encodes a GDI+ image into a memory stream and decodes it through
 * LoadBitmapSource; if that yields null for a Bitmap, ToLockedBitmapSource copies it through a GDI
 * bitmap handle instead. CreateHatchBrush builds its tile from one-pixel line and dot geometries
 * made by the private helpers, stacks them over a background rectangle, and freezes the result.
 */
using WelriTec.Documents.Rendering;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>
/// Stateless converter between GDI+ and WPF drawing types. Each GDI handle it obtains is created
/// and deleted within a single method call, so no unmanaged resource outlives a call and the
/// IDisposable implementation has nothing to release.
/// </summary>
internal class WpfDrawingConverter : IDisposable
{
    /// <summary>
    /// Frees the GDI bitmap handle returned by Bitmap.GetHbitmap. That handle is a new GDI object
    /// owned by the caller, so ToHBitmapSource and ToLockedBitmapSource call this in a finally
    /// block; skipping it would leak one GDI object per conversion. The boolean result is ignored.
    /// </summary>
    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    /// <summary>
    /// No setup is needed, because every conversion reads only its own arguments.
    /// </summary>
    public WpfDrawingConverter()
    {
    }

    /// <summary>
    /// Left empty because no handle or stream is held between calls; every one is released inside
    /// the method that created it. Disposing an instance therefore changes nothing, and using it
    /// afterwards behaves as before.
    /// </summary>
    public void Dispose()
    {
    }

    #region Private Methods
    /// <summary>
    /// Lays out a UIElement at its unconstrained natural size and renders it into a 96 DPI
    /// premultiplied BGRA bitmap. At 96 DPI one device-independent unit equals one pixel, so the
    /// bitmap's pixel size is the element's render size rounded up.
    /// </summary>
    private RenderTargetBitmap RenderToBitmap(UIElement element)
    {
        // Measuring against infinite space asks the element for its natural size with no
        // constraint. An element outside a visual tree gets no layout pass of its own, so without
        // this Measure and the Arrange below its RenderSize stays zero and nothing is rendered.
        element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
        // Arranging at the origin with exactly DesiredSize makes RenderSize equal the measured
        // size, which is the value the bitmap dimensions are taken from.
        element.Arrange(new System.Windows.Rect(new Point(0, 0), element.DesiredSize));
        var size = element.RenderSize;
        // Math.Ceiling rounds fractional sizes up so the last partial pixel is not cut off. For
        // example, a render size of 100.2 by 19.6 gives a 101 by 20 pixel bitmap. An element that
        // measures to zero width or height yields a zero pixel dimension, which RenderTargetBitmap
        // does not accept.
        var renderBitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width), (int)Math.Ceiling(element.RenderSize.Height), 96, 96, PixelFormats.Pbgra32);
        // Render draws the element's visual into the bitmap in place, using the layout fixed by
        // the Measure and Arrange calls above.
        renderBitmap.Render(element);
        return renderBitmap;
    }

    /// <summary>
    /// Converts a WPF render target to a GDI+ Bitmap by going through an encoded BMP image in
    /// memory: the WPF encoder writes BMP bytes and the GDI+ Bitmap constructor decodes them back
    /// into pixels.
    /// </summary>
    private System.Drawing.Bitmap ToDrawingBitmap(RenderTargetBitmap renderBitmap)
    {
        MemoryStream memoryStream;
        BmpBitmapEncoder bmpBitmapEncoder = new BmpBitmapEncoder();
        // An encoder needs at least one frame before Save. Here it gets exactly one, a BitmapFrame
        // wrapping the rendered bitmap.
        bmpBitmapEncoder.Frames.Add(BitmapFrame.Create(renderBitmap));
        memoryStream = new MemoryStream();
        // Writes the whole BMP file, header and pixels, into the memory stream. The stream's
        // position then sits at the end of the written data.
        bmpBitmapEncoder.Save(memoryStream);
        // The GDI+ Bitmap reads its pixel data from the BMP bytes held in the memory stream.
        var bmp = new System.Drawing.Bitmap(memoryStream);
        memoryStream.Close();
        memoryStream.Dispose();
        return bmp;
    }

    /// <summary>
    /// Builds a line between two pixel coordinates whose far end is pushed one unit further along
    /// every axis that changes. With the one-unit pen the hatch brush uses, this makes the stroke
    /// cover the last pixel as well. For example, CreateLine(0, 0, 7, 0) becomes (0, 0) to (8, 0),
    /// spanning all eight pixels of an 8-wide tile, and CreateLine(0, 4, 11, 15) becomes (0, 4) to
    /// (12, 16). When both ends are equal the line is left with zero length.
    /// </summary>
    private System.Windows.Media.LineGeometry CreateLine(int x1, int y1, int x2, int y2)
    {
        // The check is done per axis, so a horizontal line is lengthened only in x and a vertical
        // one only in y. A diagonal is lengthened in both x and y.
        if (x1 != x2)
        {
            // The checked context throws OverflowException if x2 is int.MaxValue, instead of
            // wrapping to a negative coordinate.
            x2 = checked(x2 + 1);
        }
        if (y1 != y2)
        {
            // Same extension for y. CreateLine(0, 0, 0, 7) becomes (0, 0) to (0, 8), covering the
            // whole height of an 8-tall tile.
            y2 = checked(y2 + 1);
        }
        return new System.Windows.Media.LineGeometry(new System.Windows.Point((double)x1, (double)y1), new System.Windows.Point((double)x2, (double)y2));
    }

    /// <summary>
    /// Wraps integer pixel bounds in a rectangle geometry. The checkerboard styles fill it, while
    /// DiagonalCross strokes it and both diamond styles rotate it. A negative width or height makes
    /// the WPF Rect constructor throw ArgumentException.
    /// </summary>
    private System.Windows.Media.RectangleGeometry CreateRectangle(int x, int y, int width, int height)
    {
        return new System.Windows.Media.RectangleGeometry(new Rect(x, y, width, height));
    }

    /// <summary>
    /// Marks one pixel cell by drawing a one-unit diagonal from the cell's top-left corner (x, y)
    /// to its bottom-right corner (x + 1, y + 1). The hatch brush strokes it with a one-unit pen
    /// and aliased edges, so CreateDot(2, 3) puts a single mark in the cell whose corner is (2, 3).
    /// The coordinates are added as doubles, so there is no integer overflow here.
    /// </summary>
    private System.Windows.Media.LineGeometry CreateDot(int x, int y)
    {
        return new System.Windows.Media.LineGeometry(new System.Windows.Point((double)x, (double)y), new System.Windows.Point((double)x + 1, (double)y + 1));
    }

    /// <summary>
    /// Exchanges the two colors through their references, so the caller's locals change. The dense
    /// hatch styles use this so that the few geometries they add are drawn in the background color
    /// over a background rectangle painted in the foreground color. Percent75, for example, adds
    /// only 2 dots to a 16-cell tile, and after the swap the other 14 cells show the original
    /// foreground color.
    /// </summary>
    private void SwapColors(ref System.Windows.Media.Color first, ref System.Windows.Media.Color second)
    {
        System.Windows.Media.Color color = second;
        second = first;
        first = color;
    }
    #endregion

    #region Internal Methods

    /// <summary>
    /// Produces a frozen WPF bitmap from any GDI+ image in two stages. It first encodes the image
    /// into memory, trying PNG, then BMP if PNG throws, then JPEG if BMP throws, and decodes the
    /// bytes with LoadBitmapSource. That call returns null instead of throwing, and a null result
    /// for a Bitmap triggers the handle-based ToLockedBitmapSource copy. If all three Save calls
    /// throw, the last exception escapes after the stream has been disposed. A null image fails on
    /// the first Save.
    /// </summary>
    internal System.Windows.Media.Imaging.BitmapSource ToBitmapSource(System.Drawing.Image image)
    {
        // Stays null unless decoding succeeds; the fallback check further down relies on that.
        System.Windows.Media.Imaging.BitmapSource textureName = null;
        // The memory stream is owned by this method alone and is disposed in the finally block
        // whatever happens.
        MemoryStream memoryStream = new System.IO.MemoryStream();
        try
        {
            try
            {
                // PNG is tried first because it is lossless and keeps transparency. An encoder
                // failure moves on to the next format instead of failing the call.
                image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
            }
            catch
            {
                try
                {
                    // BMP is the second try. It has no compression, and only an exception from the
                    // PNG attempt leads here.
                    image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                catch
                {
                    // JPEG is the last resort and is lossy. Nothing catches an exception from it,
                    // so a failure here propagates to the caller.
                    image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }

            // Rewinds so the decoder starts at the first encoded byte rather than at the end,
            // where Save left the position. LoadBitmapSource also seeks to the start itself.
            memoryStream.Position = 0;
            // LoadBitmapSource decodes with the OnLoad cache option, which reads the whole stream
            // during EndInit. That is why the finally block can dispose the stream right after
            // this call and the returned image still has its pixels.
            textureName = LoadBitmapSource(memoryStream);
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
        // The fallback applies only when decoding gave null and the image really is a Bitmap,
        // because GetHbitmap exists only on Bitmap. Any other Image subclass that fails to decode
        // returns null.
        if (textureName == null && image is System.Drawing.Bitmap)
        {
            textureName = ToLockedBitmapSource(image as System.Drawing.Bitmap);
        }
        return textureName;
    }

    /// <summary>
    /// Copies a GDI+ Bitmap into a WPF BitmapSource through a GDI bitmap handle. GetHbitmap creates
    /// a new GDI bitmap from the pixels, and CreateBitmapSourceFromHBitmap copies that into WPF
    /// memory. The handle can therefore be deleted as soon as the copy exists, which the finally
    /// block does even if the copy throws. Unlike ToLockedBitmapSource, this method takes no lock
    /// and does not check for null.
    /// </summary>
    internal BitmapSource ToHBitmapSource(System.Drawing.Bitmap bitmap)
    {
        IntPtr hBitmap = bitmap.GetHbitmap();
        try
        {
            // A zero palette handle, Int32Rect.Empty as the source rectangle and empty size
            // options together copy the whole bitmap at its native pixel size.
            System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            return bitmapSource;
        }
        finally
        {
            DeleteObject(hBitmap);
        }
    }

    /// <summary>
    /// Copies the alpha, red, green and blue bytes one for one. For example, a GDI+ color with A
    /// 128, R 255, G 0, B 0 becomes a WPF color with the same four bytes.
    /// </summary>
    internal Color ToMediaColor(System.Drawing.Color color)
    {
        return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    /// <summary>
    /// Rebuilds a GDI+ pen as a WPF pen. It keeps the same solid color, width and miter limit, then
    /// maps the start cap, dash cap, end cap, line join and dash style one at a time. Only the
    /// pen's Color is read, never its brush. Any enum value that has no case below leaves the WPF
    /// pen's own default for that property untouched; for example, an arrow or anchor cap leaves
    /// StartLineCap at WPF's default Flat.
    /// </summary>
    internal Pen ToMediaPen(System.Drawing.Pen drawingPen)
    {
        Pen pen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(ToMediaColor(drawingPen.Color)), drawingPen.Width);
        // Copied unchanged, because both libraries express the miter limit as a ratio of the pen
        // width.
        pen.MiterLimit = drawingPen.MiterLimit;
        {
            System.Drawing.Drawing2D.LineCap startCap = drawingPen.StartCap;
            // Only four GDI+ line caps have a direct WPF counterpart. Other values, such as the
            // anchor, arrow, NoAnchor and custom caps, fall through without changing the start
            // cap.
            switch (startCap)
            {
                case System.Drawing.Drawing2D.LineCap.Flat:
                    pen.StartLineCap = System.Windows.Media.PenLineCap.Flat;
                    break;
                case System.Drawing.Drawing2D.LineCap.Square:
                    pen.StartLineCap = System.Windows.Media.PenLineCap.Square;
                    break;
                case System.Drawing.Drawing2D.LineCap.Round:
                    pen.StartLineCap = System.Windows.Media.PenLineCap.Round;
                    break;
                case System.Drawing.Drawing2D.LineCap.Triangle:
                    pen.StartLineCap = System.Windows.Media.PenLineCap.Triangle;
                    break;
            }
        }
        {
            System.Drawing.Drawing2D.DashCap dashCap = drawingPen.DashCap;
            // GDI+ has three dash caps. The default branch maps any other value to Square, so
            // unlike the line caps this property is always set.
            switch (dashCap)
            {
                case System.Drawing.Drawing2D.DashCap.Flat:
                    pen.DashCap = System.Windows.Media.PenLineCap.Flat;
                    break;
                case System.Drawing.Drawing2D.DashCap.Round:
                    pen.DashCap = System.Windows.Media.PenLineCap.Round;
                    break;
                case System.Drawing.Drawing2D.DashCap.Triangle:
                    pen.DashCap = System.Windows.Media.PenLineCap.Triangle;
                    break;
                default:
                    pen.DashCap = System.Windows.Media.PenLineCap.Square;
                    break;
            }
        }
        {
            System.Drawing.Drawing2D.LineCap endCap = drawingPen.EndCap;
            // Same four-way mapping as the start cap, applied to the end of the line. Unmatched
            // caps again leave the WPF default in place.
            switch (endCap)
            {
                case System.Drawing.Drawing2D.LineCap.Flat:
                    pen.EndLineCap = System.Windows.Media.PenLineCap.Flat;
                    break;
                case System.Drawing.Drawing2D.LineCap.Square:
                    pen.EndLineCap = System.Windows.Media.PenLineCap.Square;
                    break;
                case System.Drawing.Drawing2D.LineCap.Round:
                    pen.EndLineCap = System.Windows.Media.PenLineCap.Round;
                    break;
                case System.Drawing.Drawing2D.LineCap.Triangle:
                    pen.EndLineCap = System.Windows.Media.PenLineCap.Triangle;
                    break;
            }
        }
        {
            System.Drawing.Drawing2D.LineJoin lineJoin = drawingPen.LineJoin;
            // MiterClipped and any other unmatched join leave the WPF default join, which is
            // Miter.
            switch (lineJoin)
            {
                case System.Drawing.Drawing2D.LineJoin.Miter:
                    pen.LineJoin = System.Windows.Media.PenLineJoin.Miter;
                    break;
                case System.Drawing.Drawing2D.LineJoin.Bevel:
                    pen.LineJoin = System.Windows.Media.PenLineJoin.Bevel;
                    break;
                case System.Drawing.Drawing2D.LineJoin.Round:
                    pen.LineJoin = System.Windows.Media.PenLineJoin.Round;
                    break;
            }
        }
        {
            System.Drawing.Drawing2D.DashStyle dashStyle = drawingPen.DashStyle;
            // The preset GDI+ styles map to the WPF DashStyles presets. Dot is built by hand, and
            // Custom copies the pen's own pattern. Both libraries measure dash and gap lengths in
            // multiples of the pen width.
            switch (dashStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Solid:
                    pen.DashStyle = System.Windows.Media.DashStyles.Solid;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Dash:
                    pen.DashStyle = System.Windows.Media.DashStyles.Dash;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Dot:
                    // The pattern is a zero-length dash, a gap of one pen width, and another
                    // zero-length dash. For a 2-unit pen the gaps are 2 units long. The
                    // zero-length dashes are only visible as far as the dash cap extends them.
                    pen.DashStyle = new System.Windows.Media.DashStyle(new double[3] { 0, 1.0, 0 }, 0);
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                    pen.DashStyle = System.Windows.Media.DashStyles.DashDot;
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    pen.DashStyle = System.Windows.Media.DashStyles.DashDotDot;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Custom:
                    {
                        // Custom patterns are copied element by element from float to double, and
                        // DashOffset is passed along unchanged. For example, a pattern {3, 1}
                        // becomes {3.0, 1.0}: three widths of dash, then one width of gap.
                        int lengthPattern = drawingPen.DashPattern.Length;
                        var arrayDash = new double[lengthPattern];
                        int i = 0;
                        while (i < lengthPattern)
                        {
                            arrayDash[i] = drawingPen.DashPattern[i];
                            // The index stays below the pattern length, so the checked increment
                            // can never overflow.
                            i = checked(i + 1);
                        }
                        pen.DashStyle = new System.Windows.Media.DashStyle(arrayDash, drawingPen.DashOffset);
                    }
                    break;

            }
        }
        return pen;
    }

    /// <summary>
    /// Builds a solid pen with a fixed thickness of 0.1 device-independent units, whatever scale it
    /// is later drawn at.
    /// </summary>
    internal Pen CreateHairlinePen(System.Drawing.Color color)
    {
        return new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(ToMediaColor(color)), 0.1);
    }

    /// <summary>
    /// Passes the thickness through unchanged. Only the color is converted.
    /// </summary>
    internal System.Windows.Media.Pen CreatePen(System.Drawing.Color color, System.Double thickness)
    {
        return new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(ToMediaColor(color)), thickness);
    }

    /// <summary>
    /// Converts a GDI+ rectangle while taking the absolute value of its size, because WPF Rect
    /// throws on a negative width or height where GDI+ accepts one. X and Y are kept as given, so a
    /// negative size is flipped to extend right or down from the origin. For example, X 10 and
    /// Width -4 gives a rect spanning 10 to 14, not 6 to 10.
    /// </summary>
    internal Rect ToWpfRect(System.Drawing.Rectangle rectangle)
    {
        return new System.Windows.Rect((double)rectangle.X, (double)rectangle.Y, Math.Abs(rectangle.Width), Math.Abs(rectangle.Height));
    }

    /// <summary>
    /// Float variant with the same absolute-size rule. Each float is widened to double.
    /// </summary>
    internal Rect ToWpfRect(System.Drawing.RectangleF rectangle)
    {
        return new System.Windows.Rect((double)rectangle.X, (double)rectangle.Y, Math.Abs(rectangle.Width), Math.Abs(rectangle.Height));
    }

    /// <summary>
    /// Applies the same absolute-size rule to raw doubles. For example, width -3 and height 2 give
    /// a 3 by 2 rect at (x, y).
    /// </summary>
    internal Rect CreateRect(System.Double x, System.Double y, System.Double width, System.Double height)
    {
        return new Rect(x, y, Math.Abs(width), Math.Abs(height));
    }

    /// <summary>
    /// Traces the rectangle as a closed, filled path, starting at (X, Y) and going to (X+W, Y),
    /// then (X+W, Y+H), then (X, Y+H). Unlike ToWpfRect, the sizes are not made absolute, so a
    /// negative width produces a figure lying to the left of X. For example, (2, 3, 4, 5) gives the
    /// corners (2,3), (6,3), (6,8) and (2,8).
    /// </summary>
    internal PathGeometry ToRectanglePath(System.Drawing.Rectangle rectangle)
    {
        PathFigure pathFigure = new System.Windows.Media.PathFigure();
        pathFigure.StartPoint = new System.Windows.Point((double)rectangle.X, (double)rectangle.Y);
        // The sums are done in int before the cast to double, so the corner coordinates are whole
        // numbers. Each segment is created stroked, which is what the true argument sets.
        LineSegment item = new System.Windows.Media.LineSegment(new System.Windows.Point((double)(rectangle.X + rectangle.Width), (double)rectangle.Y), true);
        LineSegment item2 = new System.Windows.Media.LineSegment(new System.Windows.Point((double)(rectangle.X + rectangle.Width), (double)(rectangle.Y + rectangle.Height)), true);
        LineSegment item3 = new System.Windows.Media.LineSegment(new System.Windows.Point((double)rectangle.X, (double)(rectangle.Y + rectangle.Height)), true);
        pathFigure.Segments.Add(item);
        pathFigure.Segments.Add(item2);
        pathFigure.Segments.Add(item3);
        // IsClosed adds the fourth edge back to the start point without an explicit segment.
        // IsFilled lets the figure be painted by a fill brush as well as by a pen.
        pathFigure.IsFilled = true;
        pathFigure.IsClosed = true;
        PathGeometry pathGeometry = new System.Windows.Media.PathGeometry();
        pathGeometry.Figures.Add(pathFigure);
        return pathGeometry;
    }

    /// <summary>
    /// Same path as the integer overload, with the float sums widened to double after they are
    /// added.
    /// </summary>
    internal PathGeometry ToRectanglePath(System.Drawing.RectangleF rectangle)
    {
        PathFigure pathFigure = new System.Windows.Media.PathFigure();
        pathFigure.StartPoint = new System.Windows.Point(rectangle.X, rectangle.Y);
        LineSegment item = new System.Windows.Media.LineSegment(new System.Windows.Point(rectangle.X + rectangle.Width, rectangle.Y), true);
        LineSegment item2 = new System.Windows.Media.LineSegment(new System.Windows.Point(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height), true);
        LineSegment item3 = new System.Windows.Media.LineSegment(new System.Windows.Point(rectangle.X, rectangle.Y + rectangle.Height), true);
        pathFigure.Segments.Add(item);
        pathFigure.Segments.Add(item2);
        pathFigure.Segments.Add(item3);
        pathFigure.IsFilled = true;
        pathFigure.IsClosed = true;
        PathGeometry pathGeometry = new System.Windows.Media.PathGeometry();
        pathGeometry.Figures.Add(pathFigure);
        return pathGeometry;
    }

    /// <summary>
    /// Same path built from a WPF Rect. Rect.Empty has infinite X and Y and negative-infinite size,
    /// so its corners come out as NaN or infinite coordinates.
    /// </summary>
    internal PathGeometry ToRectanglePath(Rect rectangle)
    {
        PathFigure pathFigure = new System.Windows.Media.PathFigure();
        pathFigure.StartPoint = new System.Windows.Point(rectangle.X, rectangle.Y);
        LineSegment item = new System.Windows.Media.LineSegment(new System.Windows.Point(rectangle.X + rectangle.Width, rectangle.Y), true);
        LineSegment item2 = new System.Windows.Media.LineSegment(new System.Windows.Point(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height), true);
        LineSegment item3 = new System.Windows.Media.LineSegment(new System.Windows.Point(rectangle.X, rectangle.Y + rectangle.Height), true);
        pathFigure.Segments.Add(item);
        pathFigure.Segments.Add(item2);
        pathFigure.Segments.Add(item3);
        pathFigure.IsFilled = true;
        pathFigure.IsClosed = true;
        PathGeometry pathGeometry = new System.Windows.Media.PathGeometry();
        pathGeometry.Figures.Add(pathFigure);
        return pathGeometry;
    }

    /// <summary>
    /// Widens an integer GDI+ size to double. Unlike ToWpfRect, it does not take absolute values,
    /// and the WPF Size constructor throws ArgumentException for a negative width or height.
    /// </summary>
    internal System.Windows.Size ToWpfSize(System.Drawing.Size size)
    {
        return new System.Windows.Size((double)size.Width, (double)size.Height);
    }

    /// <summary>
    /// Float variant with the same rule: a negative dimension throws instead of being flipped.
    /// </summary>
    internal System.Windows.Size ToWpfSize(System.Drawing.SizeF size)
    {
        return new System.Windows.Size((double)size.Width, (double)size.Height);
    }

    /// <summary>
    /// Passes both values straight to Size, so a negative width or height throws here too.
    /// </summary>
    internal System.Windows.Size CreateSize(System.Double width, System.Double height)
    {
        return new System.Windows.Size(width, height);
    }

    /// <summary>
    /// Converts an array element by element into a new array of the same length. An empty array
    /// gives an empty array, a null array throws on its Length, and any negative element throws
    /// from the Size constructor partway through the loop.
    /// </summary>
    internal System.Windows.Size[] ToWpfSizes(System.Drawing.SizeF[] sizes)
    {
        System.Windows.Size[] array = new System.Windows.Size[sizes.Length];
        int index = 0;
        while (index < sizes.Length)
        {
            array[index] = new System.Windows.Size((double)sizes[index].Width, (double)sizes[index].Height);
            index = checked(index + 1);
        }
        return array;
    }

    /// <summary>
    /// Widens integer coordinates to double. Negative coordinates are kept as they are.
    /// </summary>
    internal System.Windows.Point ToWpfPoint(System.Drawing.Point point)
    {
        return new System.Windows.Point((double)point.X, (double)point.Y);
    }

    internal System.Windows.Point ToWpfPoint(System.Drawing.PointF point)
    {
        return new System.Windows.Point((double)point.X, (double)point.Y);
    }

    internal System.Windows.Point CreatePoint(System.Double x, System.Double y)
    {
        return new System.Windows.Point(x, y);
    }

    /// <summary>
    /// Builds a new array with the same length and order as the input. An empty input gives an
    /// empty array, and a null input throws when its Length is read.
    /// </summary>
    internal System.Windows.Point[] ToWpfPoints(System.Drawing.PointF[] points)
    {
        System.Windows.Point[] array = new System.Windows.Point[points.Length];
        int index = 0;
        while (index < points.Length)
        {
            array[index] = new System.Windows.Point((double)points[index].X, (double)points[index].Y);
            index = checked(index + 1);
        }
        return array;
    }

    /// <summary>
    /// Turns a string into a WPF FormattedText for drawing at a point. text and font are required;
    /// brush defaults to black and format to WpfStringFormat.ᜄ(). The horizontal alignment read
    /// from format.ᜆ() becomes the text's TextAlignment, and the font's style bits add underline or
    /// strikethrough decorations. The result is built by WpfFontHelper.CreateFormattedText.
    /// </summary>
    internal System.Windows.Media.FormattedText CreateFormattedText(System.String text, WpfFont font, System.Windows.Media.Brush brush, WpfStringFormat format, System.Windows.Point origin)
    {
        double left = origin.X;
        double top = origin.Y;
        Rect rect = new Rect(left, top, 0, 0);
        // A null text or font throws ArgumentNullException before any font data is read. Neither
        // brush nor format is checked this way, because both have fallbacks below.
        if (text == null)
        {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("뇼떯褱", 5));
        }
        if (font == null)
        {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("뇼떯褱", 5));
        }
        // A missing brush falls back to the shared black brush from Brushes rather than to a new
        // one.
        if (brush == null)
        {
            brush = System.Windows.Media.Brushes.Black;
        }
        if (format == null)
        {
            format = WpfStringFormat.ᜄ();
        }
        double size = font.ᜇ();
        double ascent = size * font.jdi / font.jdh;
        double descent = size * font.jdj / font.jdh;
        font.ᜅ();
        font.ᜅ();
        // Each style flag is tested with a bitwise AND, so a combined style such as Underline
        // together with Strikeout sets both booleans.
        bool isStrikeOut = (font.ᜅ() & WpfFontStyle.Strikeout) != 0;
        bool isUnderline = (font.ᜅ() & WpfFontStyle.Underline) != 0;
        // From here on the method only changes properties of this FormattedText. It was built from
        // the text, the font's jde and ᜌ() values and the brush.
        System.Windows.Media.FormattedText formattedText = WpfFontHelper.CreateFormattedText(text, font.jde, font.ᜌ(), brush);
        // Near maps to Left, Center to Center and Far to Right. A value matching none of these
        // leaves the TextAlignment the FormattedText was created with.
        switch (format.ᜆ())
        {
            case WpfStringAlignment.Near:
                formattedText.TextAlignment = System.Windows.TextAlignment.Left;
                break;
            case WpfStringAlignment.Center:
                left += rect.Width / 2;
                formattedText.TextAlignment = System.Windows.TextAlignment.Center;
                break;
            case WpfStringAlignment.Far:
                left += rect.Width;
                formattedText.TextAlignment = System.Windows.TextAlignment.Right;
                break;
        }
        switch (format.ᜇ())
        {
            case WpfLineAlignment.Near:
                top += ascent;
                break;
            case WpfLineAlignment.Center:
                top += -formattedText.Baseline + ascent * 1.0 / 3 + rect.Height / 2;
                break;
            case WpfLineAlignment.Far:
                top += -formattedText.Baseline - descent + rect.Height;
                break;
            default:
                top -= formattedText.Baseline;
                break;
        }
        // TextDecorations.Underline and Strikethrough are the shared collections that WPF
        // provides, so SetTextDecorations receives them without a new collection being built.
        if (isUnderline)
        {
            formattedText.SetTextDecorations(TextDecorations.Underline);
        }
        if (isStrikeOut)
        {
            formattedText.SetTextDecorations(TextDecorations.Strikethrough);
        }
        return formattedText;
    }

    /// <summary>
    /// Follows the point overload step for step. The only difference is where the box comes from:
    /// here its origin and size come from bounds, while the point overload uses a zero-size
    /// rectangle at the origin. Validation, the brush and format defaults, the TextAlignment
    /// mapping and the decorations are all the same.
    /// </summary>
    internal FormattedText CreateFormattedText(string text, WpfFont font, Brush brush, WpfStringFormat format, Rect bounds)
    {
        Rect r = bounds;
        double left = bounds.X;
        double top = bounds.Y;
        // As in the point overload, a null text or font throws before any work, while a null brush
        // or format is replaced by a default.
        if (text == null)
        {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("뇼떯褱", 18));
        }
        if (font == null)
        {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("뇼떯褱", 18));
        }
        if (brush == null)
        {
            brush = System.Windows.Media.Brushes.Black;
        }
        if (format == null)
        {
            format = WpfStringFormat.ᜄ();
        }

        double size = font.ᜇ();
        double ascent = size * font.jdi / font.jdh;
        double descent = size * font.jdj / font.jdh;
        font.ᜅ();
        font.ᜅ();
        bool isStrikeOut = (font.ᜅ() & WpfFontStyle.Strikeout) != 0;
        bool isUnderline = (font.ᜅ() & WpfFontStyle.Underline) != 0;
        FormattedText formattedText = WpfFontHelper.CreateFormattedText(text, font.jde, font.ᜌ(), brush);

        // Same three-way mapping to Left, Center or Right. Any other value keeps the
        // FormattedText's initial alignment.
        switch (format.ᜆ())
        {
            case WpfStringAlignment.Near:
                formattedText.TextAlignment = System.Windows.TextAlignment.Left;
                break;
            case WpfStringAlignment.Center:
                left += r.Width / 2;
                formattedText.TextAlignment = System.Windows.TextAlignment.Center;
                break;
            case WpfStringAlignment.Far:
                left += r.Width;
                formattedText.TextAlignment = System.Windows.TextAlignment.Right;
                break;
        }

        switch (format.ᜇ())
        {
            case WpfLineAlignment.Near:
                top += ascent;
                break;
            case WpfLineAlignment.Center:
                top += -formattedText.Baseline + ascent * 1.0 / 3 + r.Height / 2;
                break;
            case WpfLineAlignment.Far:
                top += -formattedText.Baseline - descent + r.Height;
                break;
            default:
                top -= formattedText.Baseline;
                break;
        }

        if (isUnderline)
        {
            formattedText.SetTextDecorations(TextDecorations.Underline);
        }

        if (isStrikeOut)
        {
            formattedText.SetTextDecorations(TextDecorations.Strikethrough);
        }

        return formattedText;
    }

    /// <summary>
    /// Passes the family name and size straight to the WpfFont constructor without checking them.
    /// </summary>
    internal WpfFont CreateWpfFont(System.String familyName, System.Double size)
    {
        return new WpfFont(familyName, size);
    }

    /// <summary>
    /// Maps a single FontStyle flag to the matching WpfFontStyle. The style starts as Regular, and
    /// only exact single values have cases, so a combined value such as Bold and Italic together
    /// (numeric 3) matches nothing and the font is created as Regular. CreateWpfFont(Font) below
    /// handles combinations.
    /// </summary>
    internal WpfFont CreateWpfFont(System.String familyName, System.Double size, System.Drawing.FontStyle fontStyle)
    {
        WpfFontStyle style = WpfFontStyle.Regular;
        switch (fontStyle)
        {
            case System.Drawing.FontStyle.Regular:
                style = WpfFontStyle.Regular;
                break;
            case System.Drawing.FontStyle.Bold:
                style = WpfFontStyle.Bold;
                break;
            case System.Drawing.FontStyle.Italic:
                style = WpfFontStyle.Italic;
                break;
            case System.Drawing.FontStyle.Underline:
                style = WpfFontStyle.Underline;
                break;
            case System.Drawing.FontStyle.Strikeout:
                style = WpfFontStyle.Strikeout;
                break;
        }
        return new WpfFont(familyName, size, style);
    }

    /// <summary>
    /// Converts a GDI+ Font using its Name, its Size and a style mapped from the exact Style value.
    /// The size is passed as it is, in whatever GraphicsUnit the Font was created with. Nine style
    /// values are listed explicitly. Anything else, such as Bold together with Strikeout, takes the
    /// default branch and becomes BoldItalic.
    /// </summary>
    internal WpfFont CreateWpfFont(System.Drawing.Font font)
    {
        WpfFontStyle style = WpfFontStyle.Regular;
        switch (font.Style)
        {
            case System.Drawing.FontStyle.Regular:
                style = WpfFontStyle.Regular;
                break;
            case System.Drawing.FontStyle.Bold:
                style = WpfFontStyle.Bold;
                break;
            case System.Drawing.FontStyle.Italic:
                style = WpfFontStyle.Italic;
                break;
            // Case labels are compared as whole enum values, so a combination is matched only when
            // exactly those flags are set and no others.
            case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
                style = WpfFontStyle.BoldItalic;
                break;
            case System.Drawing.FontStyle.Underline:
                style = WpfFontStyle.Underline;
                break;
            case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline:
                style = WpfFontStyle.Bold | WpfFontStyle.Underline;
                break;
            case System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline:
                style = WpfFontStyle.Italic | WpfFontStyle.Underline;
                break;
            case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline:
                style = WpfFontStyle.Bold | WpfFontStyle.Italic | WpfFontStyle.Underline;
                break;
            case System.Drawing.FontStyle.Strikeout:
                style = WpfFontStyle.Strikeout;
                break;
            default:
                style = WpfFontStyle.BoldItalic;
                break;
        }
        WpfFont fontFace = new WpfFont(font.Name, font.Size, style);
        return fontFace;
    }

    /// <summary>
    /// Maps a GDI+ StringFormat onto a fresh WpfStringFormat. A null input returns the new object
    /// exactly as its constructor left it. Otherwise three settings are copied across: Alignment,
    /// FormatFlags and LineAlignment.
    /// </summary>
    internal WpfStringFormat ToWpfStringFormat(System.Drawing.StringFormat format)
    {
        var wpfStringFormat = new WpfStringFormat();

        if (format == null)
        {
            return wpfStringFormat;
        }
        var alignment = format.Alignment;
        // StringAlignment has only Near, Center and Far, so the default branch runs only for
        // out-of-range numeric values. It carries the number over by casting.
        switch (alignment)
        {
            case System.Drawing.StringAlignment.Near:
                wpfStringFormat.ᜀ(WpfStringAlignment.Near);
                break;
            case System.Drawing.StringAlignment.Center:
                wpfStringFormat.ᜀ(WpfStringAlignment.Center);
                break;
            case System.Drawing.StringAlignment.Far:
                wpfStringFormat.ᜀ(WpfStringAlignment.Far);
                break;
            default:
                wpfStringFormat.ᜀ((WpfStringAlignment)format.Alignment);
                break;
        }
        var formatFlags = format.FormatFlags;
        // The switch compares the whole flags value, so only a value holding exactly one flag hits
        // a named case. Combinations, and the zero value a StringFormat has when no flags are set,
        // go to the default branch, which casts the raw number unchanged.
        switch (formatFlags)
        {
            case System.Drawing.StringFormatFlags.DirectionRightToLeft:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.DirectionRightToLeft);
                break;
            case System.Drawing.StringFormatFlags.DirectionVertical:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.DirectionVertical);
                break;
            case System.Drawing.StringFormatFlags.FitBlackBox:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.FitBlackBox);
                break;
            case System.Drawing.StringFormatFlags.DisplayFormatControl:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.DisplayFormatControl);
                break;
            case System.Drawing.StringFormatFlags.NoFontFallback:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.NoFontFallback);
                break;
            case System.Drawing.StringFormatFlags.MeasureTrailingSpaces:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.MeasureTrailingSpaces);
                break;
            case System.Drawing.StringFormatFlags.NoWrap:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.NoWrap);
                break;
            case System.Drawing.StringFormatFlags.LineLimit:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.LineLimit);
                break;
            case System.Drawing.StringFormatFlags.NoClip:
                wpfStringFormat.ᜀ(WpfStringFormatFlags.NoClip);
                break;
            default:
                wpfStringFormat.ᜀ((WpfStringFormatFlags)format.FormatFlags);
                break;
        }
        var lineAlignment = format.LineAlignment;
        // Line alignment uses the same three names. An out-of-range value is mapped to BaseLine
        // instead of being cast.
        switch (lineAlignment)
        {
            case System.Drawing.StringAlignment.Near:
                wpfStringFormat.ᜀ(WpfLineAlignment.Near);
                break;
            case System.Drawing.StringAlignment.Center:
                wpfStringFormat.ᜀ(WpfLineAlignment.Center);
                break;
            case System.Drawing.StringAlignment.Far:
                wpfStringFormat.ᜀ(WpfLineAlignment.Far);
                break;
            default:
                wpfStringFormat.ᜀ(WpfLineAlignment.BaseLine);
                break;
        }
        return wpfStringFormat;
    }

    /// <summary>
    /// Returns a new solid brush on each call. It is not frozen, so the caller may still change it.
    /// </summary>
    internal System.Windows.Media.Brush CreateSolidBrush(System.Drawing.Color color)
    {
        return new System.Windows.Media.SolidColorBrush(ToMediaColor(color));
    }

    /// <summary>
    /// Builds a tiled, frozen DrawingBrush for a hatch style. The switch chooses a tile size and
    /// fills geometryGroup with one-pixel lines, dots or rectangles, and a few styles also add a
    /// shape to geometryGroup2. The tile is then drawn as geometryGroup2 in red, the background
    /// rectangle in backColor, and the pattern in foreColor, stroked or filled according to
    /// wpfHatchtype. Stretch None with an absolute viewport repeats the tile at its exact pixel
    /// size. A style without a case leaves the tile size at 0 and adds no geometry.
    /// </summary>
    internal DrawingBrush CreateHatchBrush(WelriTec.Documents.Rendering.WpfHatchstyle hatchStyle, Color foreColor, Color backColor)
    {
        DrawingBrush drawingBrush = new System.Windows.Media.DrawingBrush();
        // geometryGroup collects the visible pattern. geometryGroup2 is drawn only when a style
        // adds something to it, and it is painted first so that the layers after it cover it.
        GeometryGroup geometryGroup = new System.Windows.Media.GeometryGroup();
        GeometryGroup geometryGroup2 = new System.Windows.Media.GeometryGroup();
        int tileWidth = 0;
        int tileHeight = 0;
        // Line means the group is stroked with the one-unit pen and not filled; Rectangle means it
        // is filled with the brush and not stroked.
        WpfHatchtype wpfHatchtype = WpfHatchtype.Line;
        // Aliased rendering snaps the one-unit geometries to whole pixels, so dots and lines stay
        // crisp instead of blurring across neighbouring pixels. Only DiagonalCross turns it off.
        bool aliased = true;
        switch (hatchStyle)
        {
            case WelriTec.Documents.Rendering.WpfHatchstyle.Min:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 7, 0));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            case WelriTec.Documents.Rendering.WpfHatchstyle.Vertical:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 0, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // A 16 by 16 tile with four 45 degree segments, each going down one step for every
            // step right. After extension they lie on x minus y equal to -12, -4, 4 and 12. Modulo
            // the 16-pixel period these are 4 and 12, so the repeated tile shows continuous
            // diagonals spaced 8 pixels apart.
            case WelriTec.Documents.Rendering.WpfHatchstyle.ForwardDiagonal:
                tileWidth = 16;
                tileHeight = 16;
                geometryGroup.Children.Add(this.CreateLine(0, 12, 3, 15));
                geometryGroup.Children.Add(this.CreateLine(0, 4, 11, 15));
                geometryGroup.Children.Add(this.CreateLine(4, 0, 15, 11));
                geometryGroup.Children.Add(this.CreateLine(12, 0, 15, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // The same four segments rotated 90 degrees about the tile centre (8, 8). Each segment
            // now rises one step for every step right, still 8 pixels apart.
            case WelriTec.Documents.Rendering.WpfHatchstyle.BackwardDiagonal:
                tileWidth = 16;
                tileHeight = 16;
                geometryGroup.Children.Add(this.CreateLine(0, 12, 3, 15));
                geometryGroup.Children.Add(this.CreateLine(0, 4, 11, 15));
                geometryGroup.Children.Add(this.CreateLine(4, 0, 15, 11));
                geometryGroup.Children.Add(this.CreateLine(12, 0, 15, 3));
                geometryGroup.Transform = new System.Windows.Media.RotateTransform(90.0, 8.0, 8.0);
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // The top row plus the left column of an 8 by 8 tile. Repeated, they form a square
            // grid with 8-pixel cells.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Max:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 7, 0));
                geometryGroup.Children.Add(this.CreateLine(0, 0, 0, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // A 5 by 5 square at (1, 1), rotated 45 degrees about (3, 3) in a 7 by 7 tile and
            // stroked rather than filled. Anti-aliasing is left on here because the rotated edges
            // do not fall on pixel boundaries.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DiagonalCross:
                tileWidth = 7;
                tileHeight = 7;
                geometryGroup.Children.Add(this.CreateRectangle(1, 1, 5, 5));
                geometryGroup.Transform = new System.Windows.Media.RotateTransform(45.0, 3.0, 3.0);
                wpfHatchtype = WpfHatchtype.Line;
                aliased = false;
                break;
            // Two dots in a 64-cell tile, at (0, 4) and (4, 0).
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent05:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 4));
                geometryGroup.Children.Add(this.CreateDot(4, 0));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Four dots in a 64-cell tile, placed in alternating columns 0 and 4 on rows 0, 2, 4
            // and 6.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent10:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                geometryGroup.Children.Add(this.CreateDot(4, 0));
                geometryGroup.Children.Add(this.CreateDot(0, 6));
                geometryGroup.Children.Add(this.CreateDot(4, 4));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two dots on the diagonal of a 4 by 4 tile, which is 2 of 16 cells.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent20:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Four dots in a 16-cell tile: two in column 0 and two in column 2, offset by one row.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent25:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                geometryGroup.Children.Add(this.CreateDot(2, 1));
                geometryGroup.Children.Add(this.CreateDot(2, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Six dots in a 16-cell tile: the four-cell main diagonal plus (2, 0) and (0, 2).
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent30:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                geometryGroup.Children.Add(this.CreateDot(2, 0));
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Thirty dots in a 64-cell tile, alternating between even and odd columns from row to
            // row.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent40:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(2, 0));
                geometryGroup.Children.Add(this.CreateDot(4, 0));
                geometryGroup.Children.Add(this.CreateDot(6, 0));
                geometryGroup.Children.Add(this.CreateDot(3, 1));
                geometryGroup.Children.Add(this.CreateDot(5, 1));
                geometryGroup.Children.Add(this.CreateDot(7, 1));
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(4, 2));
                geometryGroup.Children.Add(this.CreateDot(6, 2));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                geometryGroup.Children.Add(this.CreateDot(5, 3));
                geometryGroup.Children.Add(this.CreateDot(7, 3));
                geometryGroup.Children.Add(this.CreateDot(0, 4));
                geometryGroup.Children.Add(this.CreateDot(2, 4));
                geometryGroup.Children.Add(this.CreateDot(4, 4));
                geometryGroup.Children.Add(this.CreateDot(6, 4));
                geometryGroup.Children.Add(this.CreateDot(1, 5));
                geometryGroup.Children.Add(this.CreateDot(3, 5));
                geometryGroup.Children.Add(this.CreateDot(7, 5));
                geometryGroup.Children.Add(this.CreateDot(0, 6));
                geometryGroup.Children.Add(this.CreateDot(2, 6));
                geometryGroup.Children.Add(this.CreateDot(4, 6));
                geometryGroup.Children.Add(this.CreateDot(6, 6));
                geometryGroup.Children.Add(this.CreateDot(1, 7));
                geometryGroup.Children.Add(this.CreateDot(3, 7));
                geometryGroup.Children.Add(this.CreateDot(5, 7));
                geometryGroup.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // A 2 by 2 tile with two diagonal dots, so the cells alternate like a checkerboard: 2
            // of 4 cells.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent50:
                tileWidth = 2;
                tileHeight = 2;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Ten dots in a 16-cell tile.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent60:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(2, 0));
                geometryGroup.Children.Add(this.CreateDot(3, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                geometryGroup.Children.Add(this.CreateDot(3, 1));
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                geometryGroup.Children.Add(this.CreateDot(1, 2));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Twelve dots in a 16-cell tile.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent70:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(1, 0));
                geometryGroup.Children.Add(this.CreateDot(2, 0));
                geometryGroup.Children.Add(this.CreateDot(3, 0));
                geometryGroup.Children.Add(this.CreateDot(0, 1));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                geometryGroup.Children.Add(this.CreateDot(3, 1));
                geometryGroup.Children.Add(this.CreateDot(1, 2));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(3, 2));
                geometryGroup.Children.Add(this.CreateDot(0, 3));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two dots in a 16-cell tile, with the colors swapped. The dots therefore show the
            // background color, and the remaining 14 cells show the foreground color.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent75:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(2, 0));
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                this.SwapColors(ref foreColor, ref backColor);
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Four dots in an 8 wide by 7 tall tile, with the colors swapped, so 52 of the 56
            // cells show the foreground color.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent80:
                tileWidth = 8;
                tileHeight = 7;
                geometryGroup.Children.Add(this.CreateDot(3, 0));
                geometryGroup.Children.Add(this.CreateDot(3, 4));
                geometryGroup.Children.Add(this.CreateDot(7, 2));
                geometryGroup.Children.Add(this.CreateDot(7, 6));
                this.SwapColors(ref foreColor, ref backColor);
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two dots in a 64-cell tile, with the colors swapped, so 62 cells show the foreground
            // color.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Percent90:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 5));
                geometryGroup.Children.Add(this.CreateDot(4, 1));
                this.SwapColors(ref foreColor, ref backColor);
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // One dot on each cell of the main diagonal of a 4 by 4 tile. Repeated, these form
            // one-pixel lines running down and to the right every 4 pixels.
            case WelriTec.Documents.Rendering.WpfHatchstyle.LightDownwardDiagonal:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // One dot on each cell of the anti-diagonal, x plus y equal to 3. Repeated, these form
            // one-pixel lines rising to the right every 4 pixels.
            case WelriTec.Documents.Rendering.WpfHatchstyle.LightUpwardDiagonal:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 3));
                geometryGroup.Children.Add(this.CreateDot(1, 2));
                geometryGroup.Children.Add(this.CreateDot(2, 1));
                geometryGroup.Children.Add(this.CreateDot(3, 0));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Eight dots: the main diagonal, where x minus y is 0, plus the cells where x minus y
            // is 1 modulo 4, namely (1,0), (2,1), (3,2) and (0,3). Together they form a diagonal
            // band two pixels wide.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DarkDownwardDiagonal:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 3));
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                geometryGroup.Children.Add(this.CreateDot(1, 0));
                geometryGroup.Children.Add(this.CreateDot(2, 1));
                geometryGroup.Children.Add(this.CreateDot(3, 2));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Eight dots whose x plus y is 0 or 1 modulo 4. For example, (1,3) has a sum of 4,
            // which is 0 modulo 4, and (2,3) has 5, which is 1. They form a rising band two pixels
            // wide.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DarkUpwardDiagonal:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(0, 1));
                geometryGroup.Children.Add(this.CreateDot(1, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(3, 1));
                geometryGroup.Children.Add(this.CreateDot(2, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 2));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Short horizontal runs stepping one pixel down and right per row. For example,
            // CreateLine(3, 0, 5, 0) becomes (3,0)-(6,0) and covers x from 3 to 5. The single dot
            // in geometryGroup2 is drawn in red first, so the background painted after it covers
            // it wherever backColor is opaque.
            case WelriTec.Documents.Rendering.WpfHatchstyle.WideDownwardDiagonal:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(3, 0, 5, 0));
                geometryGroup.Children.Add(this.CreateLine(4, 1, 6, 1));
                geometryGroup.Children.Add(this.CreateLine(5, 2, 7, 2));
                geometryGroup.Children.Add(this.CreateDot(0, 3));
                geometryGroup.Children.Add(this.CreateLine(6, 3, 7, 3));
                geometryGroup.Children.Add(this.CreateLine(0, 4, 1, 4));
                geometryGroup.Children.Add(this.CreateDot(7, 4));
                geometryGroup.Children.Add(this.CreateLine(0, 5, 2, 5));
                geometryGroup.Children.Add(this.CreateLine(1, 6, 3, 6));
                geometryGroup.Children.Add(this.CreateLine(2, 7, 4, 7));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // The mirror of WideDownwardDiagonal: runs step one pixel left per row. The
            // full-length line in geometryGroup2 is drawn in red underneath the background layer.
            case WelriTec.Documents.Rendering.WpfHatchstyle.WideUpwardDiagonal:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(4, 0, 6, 0));
                geometryGroup.Children.Add(this.CreateLine(3, 1, 5, 1));
                geometryGroup.Children.Add(this.CreateLine(2, 2, 4, 2));
                geometryGroup.Children.Add(this.CreateLine(1, 3, 3, 3));
                geometryGroup.Children.Add(this.CreateLine(0, 4, 2, 4));
                geometryGroup.Children.Add(this.CreateLine(0, 5, 1, 5));
                geometryGroup.Children.Add(this.CreateDot(7, 5));
                geometryGroup.Children.Add(this.CreateDot(0, 6));
                geometryGroup.Children.Add(this.CreateLine(6, 6, 7, 6));
                geometryGroup.Children.Add(this.CreateLine(5, 7, 7, 7));
                geometryGroup2.Children.Add(this.CreateLine(0, 0, 7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Column 0 of a 4 by 4 tile, giving vertical lines every 4 pixels.
            case WelriTec.Documents.Rendering.WpfHatchstyle.LightVertical:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 0, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Row 0 of a 4 by 4 tile, giving horizontal lines every 4 pixels.
            case WelriTec.Documents.Rendering.WpfHatchstyle.LightHorizontal:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 3, 0));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Column 1 of a 2 by 2 tile, extended from (1,0)-(1,1) to (1,0)-(1,2), so every other
            // pixel column is drawn.
            case WelriTec.Documents.Rendering.WpfHatchstyle.NarrowVertical:
                tileWidth = 2;
                tileHeight = 2;
                geometryGroup.Children.Add(this.CreateLine(1, 0, 1, 1));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Row 1 of a 2 by 2 tile, extended to the full tile width, so every other pixel row is
            // drawn.
            case WelriTec.Documents.Rendering.WpfHatchstyle.NarrowHorizontal:
                tileWidth = 2;
                tileHeight = 2;
                geometryGroup.Children.Add(this.CreateLine(0, 1, 1, 1));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Columns 0 and 1 of a 4 by 4 tile, giving two-pixel-wide vertical stripes every 4
            // pixels.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DarkVertical:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 0, 3));
                geometryGroup.Children.Add(this.CreateLine(1, 0, 1, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Rows 0 and 1 of a 4 by 4 tile, giving two-pixel-wide horizontal stripes every 4
            // pixels.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DarkHorizontal:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 3, 0));
                geometryGroup.Children.Add(this.CreateLine(0, 1, 3, 1));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two four-dot diagonal dashes on rows 2 to 5, one starting in column 0 and one in
            // column 4. Repeated, they make a dashed line running down to the right.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DashedDownwardDiagonal:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(2, 4));
                geometryGroup.Children.Add(this.CreateDot(3, 5));
                geometryGroup.Children.Add(this.CreateDot(4, 2));
                geometryGroup.Children.Add(this.CreateDot(5, 3));
                geometryGroup.Children.Add(this.CreateDot(6, 4));
                geometryGroup.Children.Add(this.CreateDot(7, 5));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two four-dot dashes rising to the right, in columns 0 to 3 and 4 to 7, on rows 4 to
            // 7.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DashedUpwardDiagonal:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 7));
                geometryGroup.Children.Add(this.CreateDot(1, 6));
                geometryGroup.Children.Add(this.CreateDot(2, 5));
                geometryGroup.Children.Add(this.CreateDot(3, 4));
                geometryGroup.Children.Add(this.CreateDot(4, 7));
                geometryGroup.Children.Add(this.CreateDot(5, 6));
                geometryGroup.Children.Add(this.CreateDot(6, 5));
                geometryGroup.Children.Add(this.CreateDot(7, 4));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Four-pixel dashes on row 0 at x 4 to 7 and on row 4 at x 0 to 3, so the dashes
            // alternate halves every 4 rows. The red dot is drawn underneath the background layer.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DashedHorizontal:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(4, 0, 7, 0));
                geometryGroup.Children.Add(this.CreateLine(0, 4, 3, 4));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // The two short pieces in column 0, rows 0 to 1 and rows 6 to 7, join across the
            // vertical tile edge into one four-pixel dash. It is offset from the dash in column 4,
            // rows 2 to 5.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DashedVertical:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 0, 1));
                geometryGroup.Children.Add(this.CreateLine(0, 6, 0, 7));
                geometryGroup.Children.Add(this.CreateLine(4, 2, 4, 5));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Eight dots, exactly one in every row and one in every column of the 8 by 8 tile,
            // placed at x 0, 4, 1, 6, 3, 7, 2 and 5 for rows 0 to 7.
            case WelriTec.Documents.Rendering.WpfHatchstyle.SmallConfetti:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(4, 1));
                geometryGroup.Children.Add(this.CreateDot(1, 2));
                geometryGroup.Children.Add(this.CreateDot(6, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 4));
                geometryGroup.Children.Add(this.CreateDot(7, 5));
                geometryGroup.Children.Add(this.CreateDot(2, 6));
                geometryGroup.Children.Add(this.CreateDot(5, 7));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Twelve vertical pieces, each two pixels tall, arranged so that neighbouring columns
            // form small blocks. Some pieces wrap across the tile edges.
            case WelriTec.Documents.Rendering.WpfHatchstyle.LargeConfetti:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(0, 1, 0, 2));
                geometryGroup.Children.Add(this.CreateLine(0, 6, 0, 7));
                geometryGroup.Children.Add(this.CreateLine(1, 6, 1, 7));
                geometryGroup.Children.Add(this.CreateLine(2, 2, 2, 3));
                geometryGroup.Children.Add(this.CreateLine(3, 2, 3, 3));
                geometryGroup.Children.Add(this.CreateLine(3, 5, 3, 6));
                geometryGroup.Children.Add(this.CreateLine(4, 0, 4, 1));
                geometryGroup.Children.Add(this.CreateLine(4, 5, 4, 6));
                geometryGroup.Children.Add(this.CreateLine(5, 0, 5, 1));
                geometryGroup.Children.Add(this.CreateLine(6, 4, 6, 5));
                geometryGroup.Children.Add(this.CreateLine(7, 1, 7, 2));
                geometryGroup.Children.Add(this.CreateLine(7, 4, 7, 5));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two rows of V shapes: dots descend to a two-pixel bottom at row 3, then rise again,
            // and the same shape repeats four rows lower.
            case WelriTec.Documents.Rendering.WpfHatchstyle.ZigZag:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateLine(3, 3, 4, 3));
                geometryGroup.Children.Add(this.CreateDot(5, 2));
                geometryGroup.Children.Add(this.CreateDot(6, 1));
                geometryGroup.Children.Add(this.CreateDot(7, 0));
                geometryGroup.Children.Add(this.CreateDot(0, 4));
                geometryGroup.Children.Add(this.CreateDot(1, 5));
                geometryGroup.Children.Add(this.CreateDot(2, 6));
                geometryGroup.Children.Add(this.CreateLine(3, 7, 4, 7));
                geometryGroup.Children.Add(this.CreateDot(5, 6));
                geometryGroup.Children.Add(this.CreateDot(6, 5));
                geometryGroup.Children.Add(this.CreateDot(7, 4));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Dots and two-pixel runs that make a wavy line repeating every 4 rows. Two dots in
            // geometryGroup2 are drawn in red underneath the background layer.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Wave:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(2, 0));
                geometryGroup.Children.Add(this.CreateDot(5, 0));
                geometryGroup.Children.Add(this.CreateDot(7, 0));
                geometryGroup.Children.Add(this.CreateLine(0, 2, 1, 2));
                geometryGroup.Children.Add(this.CreateLine(3, 4, 4, 4));
                geometryGroup.Children.Add(this.CreateDot(2, 4));
                geometryGroup.Children.Add(this.CreateDot(5, 4));
                geometryGroup.Children.Add(this.CreateDot(7, 4));
                geometryGroup.Children.Add(this.CreateLine(0, 6, 1, 6));
                geometryGroup.Children.Add(this.CreateLine(3, 8, 4, 8));
                geometryGroup2.Children.Add(this.CreateDot(0, 0));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // A full rising diagonal of eight dots plus a half-length falling diagonal from (4,4)
            // to (7,7). The two meet to form brick corners.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DiagonalBrick:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 7));
                geometryGroup.Children.Add(this.CreateDot(1, 6));
                geometryGroup.Children.Add(this.CreateDot(2, 5));
                geometryGroup.Children.Add(this.CreateDot(3, 4));
                geometryGroup.Children.Add(this.CreateDot(4, 3));
                geometryGroup.Children.Add(this.CreateDot(5, 2));
                geometryGroup.Children.Add(this.CreateDot(6, 1));
                geometryGroup.Children.Add(this.CreateDot(7, 0));
                geometryGroup.Children.Add(this.CreateDot(4, 4));
                geometryGroup.Children.Add(this.CreateDot(5, 5));
                geometryGroup.Children.Add(this.CreateDot(6, 6));
                geometryGroup.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Horizontal mortar lines on rows 2 and 6, each running from x 1 and extended to the
            // tile edge at 8. Vertical joints sit at x 0 on rows 1 to 5 and at x 4 on rows 0, 1, 6
            // and 7.
            case WelriTec.Documents.Rendering.WpfHatchstyle.HorizontalBrick:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(4, 0));
                geometryGroup.Children.Add(this.CreateDot(4, 1));
                geometryGroup.Children.Add(this.CreateLine(0, 1, 0, 5));
                geometryGroup.Children.Add(this.CreateDot(4, 6));
                geometryGroup.Children.Add(this.CreateDot(4, 7));
                geometryGroup.Children.Add(this.CreateLine(1, 2, 7, 2));
                geometryGroup.Children.Add(this.CreateLine(1, 6, 7, 6));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Nineteen dots tracing crossing diagonal strands in an 8 by 8 tile.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Weave:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(1, 1));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(0, 4));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 1));
                geometryGroup.Children.Add(this.CreateDot(4, 0));
                geometryGroup.Children.Add(this.CreateDot(5, 1));
                geometryGroup.Children.Add(this.CreateDot(6, 2));
                geometryGroup.Children.Add(this.CreateDot(7, 3));
                geometryGroup.Children.Add(this.CreateDot(5, 3));
                geometryGroup.Children.Add(this.CreateDot(4, 4));
                geometryGroup.Children.Add(this.CreateDot(3, 5));
                geometryGroup.Children.Add(this.CreateDot(2, 6));
                geometryGroup.Children.Add(this.CreateDot(1, 7));
                geometryGroup.Children.Add(this.CreateDot(3, 7));
                geometryGroup.Children.Add(this.CreateDot(5, 5));
                geometryGroup.Children.Add(this.CreateDot(6, 6));
                geometryGroup.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Solid two-row bars on rows 0 to 1 and 6 to 7 in the left half, with alternating dots
            // on rows 2 to 5. A red dot is drawn underneath the background layer.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Plaid:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 3, 0));
                geometryGroup.Children.Add(this.CreateLine(0, 1, 3, 1));
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(4, 2));
                geometryGroup.Children.Add(this.CreateDot(6, 2));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                geometryGroup.Children.Add(this.CreateDot(5, 3));
                geometryGroup.Children.Add(this.CreateDot(7, 3));
                geometryGroup.Children.Add(this.CreateDot(0, 4));
                geometryGroup.Children.Add(this.CreateDot(2, 4));
                geometryGroup.Children.Add(this.CreateDot(4, 4));
                geometryGroup.Children.Add(this.CreateDot(6, 4));
                geometryGroup.Children.Add(this.CreateDot(1, 5));
                geometryGroup.Children.Add(this.CreateDot(3, 5));
                geometryGroup.Children.Add(this.CreateDot(5, 5));
                geometryGroup.Children.Add(this.CreateDot(7, 5));
                geometryGroup.Children.Add(this.CreateLine(0, 6, 3, 6));
                geometryGroup.Children.Add(this.CreateLine(0, 7, 3, 7));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Six scattered dots in an 8 by 8 tile, plus a red dot drawn underneath the background
            // layer.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Divot:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 1));
                geometryGroup.Children.Add(this.CreateDot(0, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 5));
                geometryGroup.Children.Add(this.CreateDot(3, 7));
                geometryGroup.Children.Add(this.CreateDot(4, 6));
                geometryGroup.Children.Add(this.CreateDot(7, 2));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Every other cell along row 6 and along column 7, with (7, 6) shared by both.
            // Repeated, these form a dotted grid with 8-pixel cells.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DottedGrid:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(1, 6));
                geometryGroup.Children.Add(this.CreateDot(3, 6));
                geometryGroup.Children.Add(this.CreateDot(5, 6));
                geometryGroup.Children.Add(this.CreateDot(7, 6));
                geometryGroup.Children.Add(this.CreateDot(7, 4));
                geometryGroup.Children.Add(this.CreateDot(7, 2));
                geometryGroup.Children.Add(this.CreateDot(7, 0));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Six dots lying on both diagonals of an 8 by 8 tile, two pixels apart. Repeated, they
            // form a dotted diamond lattice.
            case WelriTec.Documents.Rendering.WpfHatchstyle.DottedDiamond:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 0));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(4, 4));
                geometryGroup.Children.Add(this.CreateDot(6, 6));
                geometryGroup.Children.Add(this.CreateDot(2, 6));
                geometryGroup.Children.Add(this.CreateDot(6, 2));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Thirteen dots forming overlapping curved scales in an 8 by 8 tile.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Shingle:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 3));
                geometryGroup.Children.Add(this.CreateDot(1, 4));
                geometryGroup.Children.Add(this.CreateDot(2, 5));
                geometryGroup.Children.Add(this.CreateDot(3, 5));
                geometryGroup.Children.Add(this.CreateDot(4, 6));
                geometryGroup.Children.Add(this.CreateDot(5, 6));
                geometryGroup.Children.Add(this.CreateDot(6, 7));
                geometryGroup.Children.Add(this.CreateDot(4, 4));
                geometryGroup.Children.Add(this.CreateDot(5, 3));
                geometryGroup.Children.Add(this.CreateDot(6, 2));
                geometryGroup.Children.Add(this.CreateDot(7, 2));
                geometryGroup.Children.Add(this.CreateDot(7, 0));
                geometryGroup.Children.Add(this.CreateDot(7, 1));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two full four-pixel rows, a two-pixel run between them, and two corner dots in a 4
            // by 4 tile.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Trellis:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 3, 0));
                geometryGroup.Children.Add(this.CreateLine(1, 1, 2, 1));
                geometryGroup.Children.Add(this.CreateLine(0, 2, 3, 2));
                geometryGroup.Children.Add(this.CreateDot(0, 3));
                geometryGroup.Children.Add(this.CreateDot(3, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Short runs and dots forming a rounded shape, with the colors swapped so the shape
            // takes the background color over a foreground-colored tile. The red dot is still
            // drawn underneath the background layer.
            case WelriTec.Documents.Rendering.WpfHatchstyle.Sphere:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateLine(1, 0, 3, 0));
                geometryGroup.Children.Add(this.CreateLine(1, 1, 3, 1));
                geometryGroup.Children.Add(this.CreateDot(0, 2));
                geometryGroup.Children.Add(this.CreateDot(4, 2));
                geometryGroup.Children.Add(this.CreateLine(1, 3, 2, 3));
                geometryGroup.Children.Add(this.CreateDot(0, 6));
                geometryGroup.Children.Add(this.CreateDot(4, 6));
                geometryGroup.Children.Add(this.CreateLine(1, 7, 3, 7));
                geometryGroup.Children.Add(this.CreateLine(5, 7, 6, 7));
                geometryGroup.Children.Add(this.CreateLine(5, 3, 7, 3));
                geometryGroup.Children.Add(this.CreateLine(5, 4, 7, 4));
                geometryGroup.Children.Add(this.CreateLine(5, 5, 7, 5));
                geometryGroup2.Children.Add(this.CreateDot(7, 7));
                this.SwapColors(ref foreColor, ref backColor);
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Row 0 and column 0 of a 4 by 4 tile, giving a grid with 4-pixel cells.
            case WelriTec.Documents.Rendering.WpfHatchstyle.SmallGrid:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateLine(0, 0, 3, 0));
                geometryGroup.Children.Add(this.CreateLine(0, 0, 0, 3));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // Two 2 by 2 squares on the diagonal of a 4 by 4 tile. The Rectangle type fills them
            // instead of stroking them, which gives a checkerboard with 2-pixel squares.
            case WelriTec.Documents.Rendering.WpfHatchstyle.SmallCheckerBoard:
                tileWidth = 4;
                tileHeight = 4;
                geometryGroup.Children.Add(this.CreateRectangle(0, 0, 2, 2));
                geometryGroup.Children.Add(this.CreateRectangle(2, 2, 2, 2));
                wpfHatchtype = WpfHatchtype.Rectangle;
                break;
            // The same checkerboard scaled up: two 4 by 4 squares in an 8 by 8 tile.
            case WelriTec.Documents.Rendering.WpfHatchstyle.LargeCheckerBoard:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateRectangle(0, 0, 4, 4));
                geometryGroup.Children.Add(this.CreateRectangle(4, 4, 4, 4));
                wpfHatchtype = WpfHatchtype.Rectangle;
                break;
            // Fourteen dots outlining a diamond whose points touch the tile edges, so neighbouring
            // tiles join into a diamond lattice.
            case WelriTec.Documents.Rendering.WpfHatchstyle.OutlinedDiamond:
                tileWidth = 8;
                tileHeight = 8;
                geometryGroup.Children.Add(this.CreateDot(0, 4));
                geometryGroup.Children.Add(this.CreateDot(1, 3));
                geometryGroup.Children.Add(this.CreateDot(2, 2));
                geometryGroup.Children.Add(this.CreateDot(3, 1));
                geometryGroup.Children.Add(this.CreateDot(4, 0));
                geometryGroup.Children.Add(this.CreateDot(5, 1));
                geometryGroup.Children.Add(this.CreateDot(6, 2));
                geometryGroup.Children.Add(this.CreateDot(7, 3));
                geometryGroup.Children.Add(this.CreateDot(7, 5));
                geometryGroup.Children.Add(this.CreateDot(6, 6));
                geometryGroup.Children.Add(this.CreateDot(5, 7));
                geometryGroup.Children.Add(this.CreateDot(3, 7));
                geometryGroup.Children.Add(this.CreateDot(2, 6));
                geometryGroup.Children.Add(this.CreateDot(1, 5));
                wpfHatchtype = WpfHatchtype.Line;
                break;
            // The same rotated square as DiagonalCross, but filled rather than stroked, and drawn
            // with aliasing left on.
            case WelriTec.Documents.Rendering.WpfHatchstyle.SolidDiamond:
                tileWidth = 7;
                tileHeight = 7;
                geometryGroup.Children.Add(this.CreateRectangle(1, 1, 5, 5));
                geometryGroup.Transform = new System.Windows.Media.RotateTransform(45.0, 3.0, 3.0);
                wpfHatchtype = WpfHatchtype.Rectangle;
                break;
        }

        // The background covers the whole tile in backColor and has no pen. It is built after the
        // switch, so styles that swapped colors already have their swapped values here.
        GeometryDrawing backgroundDrawing = new System.Windows.Media.GeometryDrawing(new System.Windows.Media.SolidColorBrush(backColor), null, new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0.0, 0.0, (double)tileWidth, (double)tileHeight)));
        SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(foreColor);
        // A one-unit pen makes every CreateLine and CreateDot mark exactly one pixel wide, which
        // is what the coordinate extension in CreateLine assumes.
        Pen pen = new System.Windows.Media.Pen(brush, 1.0);
        // Freezing makes the brush and pen immutable. The final drawingBrush.Freeze requires
        // everything it contains to be freezable.
        brush.Freeze();
        pen.Freeze();
        // The red brush and pen are used only for geometryGroup2.
        SolidColorBrush brush2 = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
        Pen pen2 = new System.Windows.Media.Pen(brush2, 1.0);
        brush2.Freeze();
        pen2.Freeze();
        GeometryDrawing geometryDrawing = null;
        GeometryDrawing geometryDrawing2 = null;
        // Rectangle styles are filled with no outline, and Line styles are stroked with no fill.
        // The second drawing is created only when geometryGroup2 has children, so it stays null
        // for the other styles.
        switch (wpfHatchtype)
        {
            case WpfHatchtype.Rectangle:
                geometryDrawing = new System.Windows.Media.GeometryDrawing(brush, null, geometryGroup);
                if (geometryGroup2.Children.Count > 0)
                {
                    geometryDrawing2 = new System.Windows.Media.GeometryDrawing(brush2, null, geometryGroup2);
                }
                break;
            case WpfHatchtype.Line:
                geometryDrawing = new System.Windows.Media.GeometryDrawing(null, pen, geometryGroup);
                if (geometryGroup2.Children.Count > 0)
                {
                    geometryDrawing2 = new System.Windows.Media.GeometryDrawing(null, pen2, geometryGroup2);
                }
                break;
        }

        DrawingGroup drawingGroup = new System.Windows.Media.DrawingGroup();
        if (aliased)
        {
            // EdgeMode.Aliased is an attached render option. Set on the group, it applies to every
            // drawing inside it and turns off anti-aliasing for the whole tile.
            drawingGroup.SetValue(System.Windows.Media.RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }
        // Children paint in the order they are added. geometryGroup2 goes first, so the background
        // drawn next covers it, and the pattern is drawn last on top.
        if (geometryDrawing2 != null)
        {
            drawingGroup.Children.Add(geometryDrawing2);
        }
        drawingGroup.Children.Add(backgroundDrawing);
        drawingGroup.Children.Add(geometryDrawing);
        drawingBrush.Drawing = drawingGroup;
        // Stretch None with an absolute viewport makes each tile exactly tileWidth by tileHeight
        // device-independent units, repeated without scaling. For example, Percent50 repeats its 2
        // by 2 tile every 2 units in both directions.
        drawingBrush.Stretch = System.Windows.Media.Stretch.None;
        drawingBrush.ViewportUnits = BrushMappingMode.Absolute;
        drawingBrush.Viewport = new System.Windows.Rect(0.0, 0.0, (double)tileWidth, (double)tileHeight);
        drawingBrush.TileMode = System.Windows.Media.TileMode.Tile;
        // The returned brush is frozen and immutable, so callers cannot change it but may share it
        // between threads.
        drawingBrush.Freeze();
        return drawingBrush;
    }

    /// <summary>
    /// Decodes an encoded image from a stream into a frozen BitmapImage, or returns null if
    /// anything throws. That includes a stream that cannot seek or bytes no decoder recognises. The
    /// stream stays owned by the caller, who must dispose it.
    /// </summary>
    internal System.Windows.Media.Imaging.BitmapSource LoadBitmapSource(System.IO.Stream stream)
    {
        System.Windows.Media.Imaging.BitmapSource result;
        try
        {
            // Decoding always starts from the beginning of the stream, whatever its current
            // position. A non-seekable stream throws here and so yields null.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = stream;
            // OnLoad decodes the whole image during EndInit, so the pixels no longer depend on the
            // stream afterwards and the caller may close it straight away.
            bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            bitmapImage.EndInit();
            // Freezing lets the decoded image be used from threads other than the one that created
            // it.
            bitmapImage.Freeze();
            result = bitmapImage;
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }
    #endregion

    /// <summary>
    /// Copies a GDI+ Bitmap into a WPF BitmapSource through a GDI handle while holding a lock on
    /// the Bitmap. A null bitmap returns null instead of throwing. The lock only excludes other
    /// code that also locks on the same Bitmap instance.
    /// </summary>
    internal System.Windows.Media.Imaging.BitmapSource ToLockedBitmapSource(System.Drawing.Bitmap bitmap)
    {
        if (bitmap == null)
        {
            return null;
        }
        lock (bitmap)
        {
            // GetHbitmap reads the bitmap's pixels into a new GDI bitmap owned by this method.
            // Taking it inside the lock keeps other code that locks the same Bitmap out while the
            // pixels are read.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                // The pixels are copied into WPF memory, so the returned source stays valid after
                // the handle is deleted in the finally block.
                System.Windows.Media.Imaging.BitmapSource result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                return result;
            }
            finally
            {
                // Runs whether the copy succeeds or throws, so the GDI handle is always released
                // before the lock is let go.
                WpfDrawingConverter.DeleteObject(hBitmap);
            }
        }
    }
}
