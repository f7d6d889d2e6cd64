/*
 * Converts between the logical and device coordinates of the player's device context, reads
 * bounds, integer and point arrays out of raw metafile record bytes, and turns embedded pixel or
 * DIB data into managed images. Every conversion goes through GDI's LPtoDP or DPtoLP on the handle
 * returned by DeviceContext(), so results follow whatever mapping mode, viewport and world
 * transform that context holds when the call runs. Points are truncated to integers before
 * conversion, so fractional logical input loses its fraction. Readers advance a shared ref offset,
 * so callers must read fields in record order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Native;
using LanvoDex.Actions;

internal partial class MetafilePlayer : ByteSizes
{
      /// <summary>
      /// Truncates the point, maps it through the context's current transform, and returns the
      /// integer device result as a PointF; e.g. (2.7, 3.9) is mapped as (2, 3).
      /// </summary>
      private PointF LogicalToDevicePoint(PointF logicalPoint)
      {
            Point point = Point.Truncate(logicalPoint);
            NativePoint[] points = new NativePoint[] { NativePoint.FromPoint(point) };
            GdiNative.LPtoDP(DeviceContext().GetHandle(), points, 1);
            point = NativePoint.ToPoint(points[0]);
            return point;
      }

      /// <summary>
      /// The location is mapped as an absolute point, while width and height are mapped as
      /// differences from the mapped origin, so the context's offset is applied only once.
      /// </summary>
      public RectangleF LogicalToDeviceRect(RectangleF logicalRect)
      {
            RectangleF empty = RectangleF.Empty;
            empty.Location = LogicalToDevicePoint(logicalRect.Location);
            empty.Width = LogicalToDeviceWidth(logicalRect.Width);
            empty.Height = LogicalToDeviceHeight(logicalRect.Height);
            return empty;
      }

        /// <summary>
        /// Sets both coordinates to the truncated size and maps them as an absolute point, so
        /// unlike LogicalToDeviceWidth the result still includes the context's origin offset.
        /// </summary>
        private float LogicalToDeviceSizeX(float size)
        {
            Point point = new Point((int)size, (int)size);
            NativePoint[] points = new NativePoint[]
            {
                  NativePoint.FromPoint(point)
            };
            GdiNative.LPtoDP(DeviceContext().GetHandle(), points, 1);
            point = NativePoint.ToPoint(points[0]);
            return (float)point.X;
        }

        private float LogicalToDeviceSizeY(float size)
        {
            Point point = new Point((int)size, (int)size);
            NativePoint[] points = new NativePoint[]
            {
                  NativePoint.FromPoint(point)
            };
            GdiNative.LPtoDP(DeviceContext().GetHandle(), points, 1);
            point = NativePoint.ToPoint(points[0]);
            return (float)point.Y;
        }

        /// <summary>
        /// Measures a width as the distance between the mapped point and the mapped origin; with a
        /// scale of 2 and an offset of 10, width 5 maps to 20 minus 10, which is 10.
        /// </summary>
        private float LogicalToDeviceWidth(float width)
        {
            PointF logicalPoint = new PointF(width, width);
            PointF ptDevice = LogicalToDevicePoint(logicalPoint);
            PointF origin = LogicalToDevicePoint(new PointF(0f, 0f));
            return ptDevice.X - origin.X;
        }

        /// <summary>
        /// Same difference-from-origin scheme as LogicalToDeviceWidth, using Y; under a flipped Y
        /// axis the result can be negative.
        /// </summary>
        private float LogicalToDeviceHeight(float height)
        {
            PointF logicalPoint = new PointF(height, height);
            PointF ptDevice = LogicalToDevicePoint(logicalPoint);
            PointF origin = LogicalToDevicePoint(new PointF(0f, 0f));
            return ptDevice.Y - origin.Y;
        }

      /// <summary>
      /// Inverse of LogicalToDevicePoint through DPtoLP, with the same truncation of the input to
      /// integers.
      /// </summary>
      private PointF DeviceToLogicalPoint(PointF devicePoint)
      {
            Point point = Point.Truncate(devicePoint);
            NativePoint[] points = new NativePoint[] { NativePoint.FromPoint(point) };
            GdiNative.DPtoLP(DeviceContext().GetHandle(), points, 1);
            point = NativePoint.ToPoint(points[0]);
            return point;
      }

        /// <summary>
        /// Gives a logical width as the difference between two converted device points, so the
        /// origin offset cancels out.
        /// </summary>
        private float DeviceToLogicalWidth(float width)
        {
            PointF devicePoint = new PointF(width, width);
            PointF ptLogical = DeviceToLogicalPoint(devicePoint);
            PointF origin = DeviceToLogicalPoint(new PointF(0f, 0f));
            return ptLogical.X - origin.X;
        }

        private float DeviceToLogicalHeight(float height)
        {
            PointF devicePoint = new PointF(height, height);
            PointF ptLogical = DeviceToLogicalPoint(devicePoint);
            PointF origin = DeviceToLogicalPoint(new PointF(0f, 0f));
            return ptLogical.Y - origin.Y;
        }

        /// <summary>
        /// Mirrors LogicalToDeviceRect in the other direction: the location is converted as a point
        /// and the sizes as origin differences.
        /// </summary>
        private RectangleF DeviceToLogicalRect(RectangleF deviceRect)
        {
            RectangleF logicalRect = RectangleF.Empty;
            logicalRect.Location = DeviceToLogicalPoint(deviceRect.Location);
            logicalRect.Width = DeviceToLogicalWidth(deviceRect.Width);
            logicalRect.Height = DeviceToLogicalHeight(deviceRect.Height);
            return logicalRect;
        }

      /// <summary>
      /// Reads four consecutive 32-bit values in the order left, top, right, bottom and leaves
      /// offset just past them, ready for the next field.
      /// </summary>
      private MetafileBounds ReadBounds(byte[] data, ref int offset)
      {
            if (data == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0e\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 18));
            }
            int size = Int32Size;
            int left = BitConverter.ToInt32(data, offset);
            offset += size;
            int top = BitConverter.ToInt32(data, offset);
            offset += size;
            int right = BitConverter.ToInt32(data, offset);
            offset += size;
            int bottom = BitConverter.ToInt32(data, offset);
            offset += size;
            return new MetafileBounds(left, top, right, bottom);
      }

      /// <summary>
      /// Reads count 32-bit values in sequence; a count of zero returns an empty array and leaves
      /// offset unchanged.
      /// </summary>
      private int[] ReadInt32Array(byte[] data, int count, ref int offset)
      {
            if (data == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 18));
            }
            int[] array = new int[count];
            for (int i = 0; i < count; i++)
            {
                  int value = BitConverter.ToInt32(data, offset);
                  offset += Int32Size;
                  array[i] = value;
            }
            return array;
        }

        /// <summary>
        /// Reads count x/y pairs. Sixteen-bit points are always mapped to device space; 32-bit
        /// points are mapped only when the context's horizontal scale exceeds 1 and there are more
        /// than 1360 points, and are otherwise kept as read.
        /// </summary>
        private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool is32Bit)
        {
            if (data == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 2));
            }
            Point[] result = new Point[count];
            for (int i = 0; i < count; i++)
            {
                  int x = ReadInteger(data, ref offset, is32Bit);
                  int y = ReadInteger(data, ref offset, is32Bit);
                  Point point = new Point(x, y);
                  if (!is32Bit)
                  {
                        result[i] = Point.Truncate(LogicalToDevicePoint(point));
                  }
                  else if (DeviceContext().GetScale().Width > 1f && count > 1360)
                  {
                        result[i] = Point.Truncate(LogicalToDevicePoint(point));
                  }
                  else
                  {
                        result[i] = Point.Truncate(point);
                  }
            }
            return result;
        }

        /// <summary>
        /// Sixteen-bit values are read as signed and widened, so 0xFFFF becomes -1; the offset then
        /// moves by the width of the value that was read.
        /// </summary>
        private int ReadInteger(byte[] data, ref int offset, bool is32Bit)
        {
            if (data == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 0));
            }
            int result;
            if (is32Bit)
            {
                  result = BitConverter.ToInt32(data, offset);
            }
            else
            {
                  result = (int)BitConverter.ToInt16(data, offset);
            }
            offset += (is32Bit ? Int32Size : Int16Size);
            return result;
        }

        /// <summary>
        /// GetGraphicsMode returns 0 on failure, and in that case the mode is left alone. Otherwise
        /// any mode other than advanced is switched to 2, the GDI value for advanced mode, which
        /// GDI needs before world transforms take effect.
        /// </summary>
        private void EnsureAdvancedGraphicsMode()
        {
            int graphicsMode = GdiNative.GetGraphicsMode(DeviceContext().GetHandle());
            if (graphicsMode <= 0)
            {
                  return;
            }
            GM_GraphicsMode gM_GraphicsMode = (GM_GraphicsMode)graphicsMode;
            if (gM_GraphicsMode == GM_GraphicsMode.GM_ADVANCED)
            {
                  return;
            }
            GdiNative.SetGraphicsMode(DeviceContext().GetHandle(), 2);
        }

      /// <summary>
      /// Converts each packed point to floating point and then to device coordinates, one LPtoDP
      /// call per point.
      /// </summary>
      private PointF[] LogicalToDevicePoints(PackedPoint[] points)
      {
            if (points == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 7));
            }
            PointF[] result = new PointF[points.Length];
            int count = points.Length;
            for (int i = 0; i < count; i++)
            {
                  result[i] = LogicalToDevicePoint(PackedPoint.ToPointF(points[i]));
            }
            return result;
        }

      /// <summary>
      /// Applies the same scale-above-1 and more-than-1360-points rule as ReadPointArray; below
      /// that, the native points are copied as they are without conversion.
      /// </summary>
      private PointF[] ConvertNativePointsToDevice(NativePoint[] points)
      {
            if (points == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 5));
            }
            PointF[] result = new PointF[points.Length];
            int count = points.Length;
            for (int i = 0; i < count; i++)
            {
                  if (DeviceContext().GetScale().Width > 1f && points.Length > 1360)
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
        /// Each coordinate is cast to int, so any fractional part is dropped.
        /// </summary>
        private NativePoint[] ToNativePoints(PackedPoint[] points)
        {
            if (points == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 16));
            }
            NativePoint[] result = new NativePoint[points.Length];
            int count = points.Length;
            for (int i = 0; i < count; i++)
            {
                  PackedPoint packedPoint = points[i];
                  result[i] = new NativePoint((int)packedPoint.X, (int)packedPoint.Y);
            }
            return result;
        }

        /// <summary>
        /// Returns an array one longer than the input, with the context's current position
        /// converted to device space in slot 0. The given points are copied after it unchanged, so
        /// they must already be in device coordinates.
        /// </summary>
        private PointF[] PrependCurrentPoint(PointF[] points)
        {
            if (points == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 11));
            }
            this.DeviceContext().GetCurrentPosition();
            PointF[] array = new PointF[points.Length + 1];
            array[0] = this.LogicalToDevicePoint(this.DeviceContext().GetCurrentPosition());
            Array.Copy(points, 0, array, 1, points.Length);
            return array;
        }

        /// <summary>
        /// Copies the six affine elements in the same order into a System.Drawing matrix.
        /// </summary>
        private Matrix ToGdiMatrix(NativeMatrix matrix)
        {
            return new Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.Dx, matrix.Dy);
        }

        /// <summary>
        /// Returns the direction from the first point to the second in degrees, in the range 0 to
        /// 360, and 0 when the points coincide. For example (0,0) to (0,5) gives acos(0), which is
        /// 90; (0,0) to (0,-5) gives -90, which is then wrapped to 270.
        /// </summary>
        private float ComputeArcAngle(float x1, float y1, float x2, float y2)
        {
            float angle = 0f;
            double length = Math.Sqrt(Math.Pow((double)(x2 - x1), 2.0) + Math.Pow((double)(y2 - y1), 2.0));
            if (length == 0.0)
            {
                  return angle;
            }
            double cosine = (double)(x2 - x1) / length;
            float radians = (float)Math.Acos(cosine);
            angle = (float)((double)radians / 3.1415926535897931 * 180.0);
            if (y2 < y1)
            {
                  angle = -angle;
            }
            if (angle < 0f)
            {
                  angle = 360f + angle;
            }
            return angle;
        }

        /// <summary>
        /// Uses ArcTo's side effect of moving the current position to the arc's end, with both
        /// radial points set to end. It reads that position and then puts the original position
        /// back, so callers see the current position unchanged.
        /// </summary>
        private PointF ArcEndPoint(Rectangle bounds, Point end)
        {
            PointF start = this.DeviceContext().GetCurrentPosition();
            GdiNative.ArcTo(this.DeviceContext().GetHandle(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, end.X, end.Y, end.X, end.Y);
            PointF result = this.DeviceContext().GetCurrentPosition();
            this.DeviceContext().SetCurrentPosition(start);
            return result;
        }

      /// <summary>
      /// The record offset is moved back by two 32-bit fields before size bytes are copied from the
      /// record. At most stride times height bytes are written into a 32bpp premultiplied ARGB
      /// bitmap. Rotate180FlipX is a vertical flip, turning bottom-up rows upright. The result is
      /// round-tripped through PNG, and the memory stream stays open because Image.FromStream
      /// relies on it for the image's lifetime.
      /// </summary>
      private Image CreateImageFromPixels(int offset, uint size, IntPtr record, IntPtr bitmapInfo, ImageAttributesRecord attributes, int usage)
        {
            offset -= 2 * Int32Size;
            IntPtr ptr = new IntPtr(record.ToInt64() + (long)offset);
            byte[] array = new byte[(int)size];
            Marshal.Copy(ptr, array, 0, array.Length);
            Bitmap bitmap = new Bitmap(attributes.Width, attributes.Height, PixelFormat.Format32bppPArgb);
            BitmapData bitmapData = new BitmapData();
            Rectangle rectangle = new Rectangle(0, 0, attributes.Width, attributes.Height);
            bitmap.LockBits(rectangle, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
            long capacity = (long)Math.Abs(bitmapData.Stride) * (long)attributes.Height;
            int copyLength = (int)Math.Min((long)array.Length, capacity);
            Marshal.Copy(array, 0, bitmapData.Scan0, copyLength);
            bitmap.UnlockBits(bitmapData);
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            MemoryStream memoryStream = new MemoryStream();
            bitmap.Save(memoryStream, ImageFormat.Png);
            bitmap.Dispose();
            Image result = Image.FromStream(memoryStream);
            return result;
        }

        /// <summary>
        /// Builds a GDI bitmap with CreateDIBitmap, where 4 is CBM_INIT so the copied bits are used
        /// to initialise it. The bitmap is then cloned into a managed Bitmap so the GDI handle can
        /// be deleted. Returns null when creation fails.
        /// </summary>
        private Bitmap CreateBitmapFromDib(int offset, uint size, IntPtr record, IntPtr bitmapInfo, int usage)
        {
            offset -= 2 * Int32Size;
            IntPtr ptr2 = new IntPtr(record.ToInt64() + (long)offset);
            byte[] array = new byte[(int)size];
            Marshal.Copy(ptr2, array, 0, array.Length);
            IntPtr ptr = GdiNative.CreateDIBitmap(this.DeviceContext().GetHandle(), bitmapInfo, 4u, array, bitmapInfo, (uint)usage);
            Bitmap bitmap = null;
            if (ptr != IntPtr.Zero)
            {
                  bitmap = Image.FromHbitmap(ptr).Clone() as Bitmap;
            }
            GdiNative.DeleteObject(ptr);
            return bitmap;
        }

      /// <summary>
      /// Same copy and CreateDIBitmap steps as CreateBitmapFromDib, but the raw GDI handle is
      /// returned, so the caller owns it and must delete it.
      /// </summary>
      private IntPtr CreateDibHandle(int offset, uint size, IntPtr record, IntPtr bitmapInfo, int usage)
        {
            offset -= 2 * Int32Size;
            IntPtr ptr = new IntPtr(record.ToInt64() + (long)offset);
            byte[] array = new byte[(int)size];
            Marshal.Copy(ptr, array, 0, array.Length);
            IntPtr result = GdiNative.CreateDIBitmap(this.DeviceContext().GetHandle(), bitmapInfo, 4u, array, bitmapInfo, (uint)usage);
            return result;
        }

        /// <summary>
        /// Takes absolute values on both sides so a flipped Y axis still yields a positive height;
        /// e.g. -10 under a Y scale of -1 maps to -10, which is returned as 10.
        /// </summary>
        private float AbsoluteLogicalToDeviceHeight(float height)
        {
            height = Math.Abs(height);
            float ptDevice = this.LogicalToDeviceHeight(height);
            float result = Math.Abs(ptDevice);
            return result;
        }

      /// <summary>
      /// Selects the font's GDI handle into the device context of a 1x1 bitmap to read its outline
      /// text metrics. It returns the default structure when the font has none.
      /// </summary>
      private LineMetrics FontToNativeFont(System.Drawing.Font font)
        {
            if (font == null)
            {
                  throw new ArgumentNullException(PdfNamedAction.DecryptString("\f\n\0\0\0\0\0W\r\0n\u0003\0\0\0jN\0U-kx:e\u0001\0y\u000e。\0cxihgu5奯\0\u0001\0B\n丽\0", 16));
            }
            LineMetrics result = default(LineMetrics);
            IntPtr hfont = font.ToHfont();
            Bitmap bitmap = new Bitmap(1, 1);
            try
            {
                  Graphics graphics = Graphics.FromImage(bitmap);
                  try
                  {
                        IntPtr hdc = graphics.GetHdc();
                        IntPtr oldFont = GdiNative.SelectObject(hdc, hfont);
                        // The first call, with no buffer, returns the size required; the second
                        // call fills a buffer of exactly that size.
                        int size = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
                        if (size != 0)
                        {
                              IntPtr buffer = Marshal.AllocHGlobal(size);
                              size = GdiNative.GetOutlineTextMetrics(hdc, size, buffer);
                              if (size != 0)
                              {
                                    result = (LineMetrics)this.PtrToStructure(buffer, typeof(LineMetrics));
                              }
                              Marshal.FreeHGlobal(buffer);
                        }
                        // The previous font is restored before the HFONT is deleted, since GDI
                        // should not delete an object that is still selected into a context.
                        GdiNative.SelectObject(hdc, oldFont);
                        GdiNative.DeleteObject(hfont);
                        graphics.ReleaseHdc(hdc);
                  }
                  finally
                  {
                        if (graphics != null)
                        {
                              graphics.Dispose();
                        }
                  }
            }
            finally
            {
                  if (bitmap != null)
                  {
                        bitmap.Dispose();
                  }
            }
            return result;
        }
}
