/*
 * Converts coordinates between logical and device space through the device context returned by
 * DeviceContext(), and decodes rectangles, integers and points from metafile record bytes. Point
 * conversions call LPtoDP or DPtoLP on that context's acmt() handle. Length conversions are built
 * on top of point conversions by subtracting the converted origin. Every byte reader takes a
 * shared ref offset and advances it past what it read, so callers must read fields in the order
 * the record lays them out. The remaining helpers build bitmaps from record memory, read font
 * data, compute line angles, and turn the context's text alignment into a StringFormat and an
 * adjusted drawing origin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class GdiCoordinateHelper : MetafileSizes
{
   private float LogicalToDeviceX(float value)
   {
      // The input is truncated to an int and used for both coordinates, and only the X of the
      // converted point is returned, so 3.9 is converted as 3.
      Point point = new Point((int)value, (int)value);
      NativePoint[] points = new NativePoint[] {NativePoint.aoxy(point)};
      GdiNative.LPtoDP(DeviceContext().acmt(), points, 1);
      point = NativePoint.aoxx(points[0]);
      return point.X;
   }

   private float LogicalToDeviceY(float value)
   {
      Point point = new Point((int)value, (int)value);
      NativePoint[] points = new NativePoint[] {NativePoint.aoxy(point)};
      GdiNative.LPtoDP(DeviceContext().acmt(), points, 1);
      point = NativePoint.aoxx(points[0]);
      return point.Y;
   }

   private float LogicalToDeviceDeltaX(float value)
   {
      // Subtracting the converted origin removes any offset from the mapping and leaves only its
      // scale. For a mapping x*2+10, a value of 5 maps to 20 and the origin maps to 10, so the
      // delta is 10.
      PointF point = new PointF(value, value);
      PointF devicePoint = ToDevicePoint(point);
      PointF origin = ToDevicePoint(PointF.Empty);
      float delta = devicePoint.X - origin.X;
      return delta;
   }

   private float LogicalToDeviceDeltaY(float value)
   {
      PointF point = new PointF(value, value);
      PointF devicePoint = ToDevicePoint(point);
      PointF origin = ToDevicePoint(PointF.Empty);
      float delta = devicePoint.Y - origin.Y;
      return delta;
   }

   private PointF DeviceToLogicalPoint(PointF point)
   {
      // Truncation drops fractional device coordinates before DPtoLP runs, so 3.7 becomes 3, and
      // the returned logical point is always whole.
      Point logicalPoint = Point.Truncate(point);
      NativePoint[] points = new NativePoint[] {NativePoint.aoxy(logicalPoint)};
      GdiNative.DPtoLP(DeviceContext().acmt(), points, 1);
      logicalPoint = NativePoint.aoxx(points[0]);
      return logicalPoint;
   }

   private float DeviceToLogicalDeltaX(float value)
   {
      PointF point = new PointF(value, value);
      PointF logicalPoint = DeviceToLogicalPoint(point);
      PointF origin = DeviceToLogicalPoint(PointF.Empty);
      float delta = logicalPoint.X - origin.X;
      return delta;
   }

   private float DeviceToLogicalDeltaY(float value)
   {
      PointF point = new PointF(value, value);
      PointF logicalPoint = DeviceToLogicalPoint(point);
      PointF origin = DeviceToLogicalPoint(PointF.Empty);
      float delta = logicalPoint.Y - origin.Y;
      return delta;
   }

   private RectangleF DeviceToLogicalRectangle(RectangleF rectangle)
   {
      RectangleF result = RectangleF.Empty;
      // The location is mapped as a point, but the size is mapped as deltas so the origin offset
      // is not added to the width and height a second time.
      result.Location = DeviceToLogicalPoint(rectangle.Location);
      result.Width = DeviceToLogicalDeltaX(rectangle.Width);
      result.Height = DeviceToLogicalDeltaY(rectangle.Height);
      return result;
   }

   /// <summary>
   /// Reads four consecutive Int32 values in platform byte order (left, top, right, bottom) and
   /// moves offset past all four. BitConverter throws if fewer bytes remain after offset.
   /// </summary>
   private ImageConverter ReadRect(byte[] data, ref int offset)
   {
      int size, left, top, right, bottom;
      ImageConverter result;

      if (data == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 8));
      }

      size = MetafileSizes.ots;
      left = BitConverter.ToInt32(data, offset);
      offset = offset + size;
      top = BitConverter.ToInt32(data, offset);
      offset = offset + size;
      right = BitConverter.ToInt32(data, offset);
      offset = offset + size;
      bottom = BitConverter.ToInt32(data, offset);
      offset = offset + size;
      result = new ImageConverter(left, top, right, bottom);
      return result;
   }

   private int[] ReadIntArray(byte[] data, int count, ref int offset)
   {
      if (data == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 3));
      }

      // A count of zero returns an empty array and leaves offset unchanged. A negative count makes
      // this allocation throw.
      int[] values = new int[count];

      for (int index = 0; index < count; index++)
      {
         int value = BitConverter.ToInt32(data, offset);
         offset = offset + MetafileSizes.ots;
         values[index] = value;
      }

      return values;
   }

   /// <summary>
   /// Reads each point as X then Y through ReadInt, so isLong chooses 32-bit or 16-bit fields for
   /// both coordinates.
   /// </summary>
   private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool isLong)
   {
      if (data == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 0));
      }

      Point[] points = new Point[count];

      for (int index = 0; index < count; index++)
      {
         int x = ReadInt(data, ref offset, isLong);
         int y = ReadInt(data, ref offset, isLong);
         Point point = new Point(x, y);

         // Short points always pass through ToDevicePoint. Long points pass through it only when
         // acmy().Width is above 1 and there are more than 1360 points. Otherwise they are kept as
         // read.
         if (!isLong || (DeviceContext().acmy().Width > 1f && count > 1360))
         {
            points[index] = Point.Truncate(ToDevicePoint(point));
         }
         else
         {
            points[index] = Point.Truncate(point);
         }
      }

      return points;
   }

   private int ReadInt(byte[] data, ref int offset, bool isLong)
   {
      if (data == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 3));
      }

      int value;

      if (isLong)
      {
         value = BitConverter.ToInt32(data, offset);
      }
      else
      {
         // The 16-bit value is sign-extended to int, so 0xFFFF reads as -1, not 65535.
         value = BitConverter.ToInt16(data, offset);
      }

      // Offset moves by ots after a 32-bit read and by ott after a 16-bit read, keeping it in step
      // with the width actually read.
      offset = offset + (isLong ? MetafileSizes.ots : MetafileSizes.ott);
      return value;
   }

   private void EnsureAdvancedGraphicsMode()
   {
      int mode = GdiNative.GetGraphicsMode(DeviceContext().acmt());

      // A result of 0 means GetGraphicsMode failed, so the mode is changed only when the query
      // succeeded and reported something other than advanced mode.
      if (mode > 0 && (GM_GraphicsMode)mode != GM_GraphicsMode.GM_ADVANCED)
      {
         GdiNative.SetGraphicsMode(DeviceContext().acmt(), (int)GM_GraphicsMode.GM_ADVANCED);
      }
   }

   private PointF[] ConvertToPointFArray(NativePointF[] points)
   {
      if (points == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 1));
      }

      PointF[] result = new PointF[points.Length];
      int count = points.Length;

      for (int index = 0; index < count; index++)
      {
         // Unlike ToPointFArray, every point here goes through ToDevicePoint, whatever the array
         // length.
         result[index] = ToDevicePoint(NativePointF.aoyc(points[index]));
      }

      return result;
   }

   private PointF[] ToPointFArray(NativePoint[] points)
   {
      if (points == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 7));
      }

      PointF[] result = new PointF[points.Length];
      int count = points.Length;

      for (int index = 0; index < count; index++)
      {
         // This uses the same rule as ReadPointArray: device conversion happens only when
         // acmy().Width is above 1 and the array holds more than 1360 points. Smaller arrays are
         // copied as they are.
         if (DeviceContext().acmy().Width > 1f && points.Length > 1360)
         {
            result[index] = ToDevicePoint(NativePoint.aoxy(points[index]));
         }
         else
         {
            result[index] = NativePoint.aoxy(points[index]);
         }
      }

      return result;
   }

   private NativePoint[] ToNativePoints(NativePointF[] points)
   {
      if (points == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 9));
      }

      NativePoint[] result = new NativePoint[points.Length];
      int count = points.Length;

      for (int index = 0; index < count; index++)
      {
         NativePointF point = points[index];
         // The float-to-int cast truncates toward zero, so -2.7 becomes -2 and 2.7 becomes 2. No
         // coordinate conversion is applied.
         result[index] = new NativePoint((int)point.aoxz, (int)point.aoya);
      }

      return result;
   }

   private PointF[] PrependCurrentPoint(PointF[] points)
   {
      PointF[] result;

      if (points == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 6));
      }

      DeviceContext().acnc();
      // The result is one element longer than the input. An empty input yields a single element
      // holding the current position.
      result = new PointF[points.Length + 1];
      result[0] = ToDevicePoint(DeviceContext().acnc());
      // Only the prepended current position is converted. The input points are copied unchanged
      // after it.
      Array.Copy(points, 0, result, 1, points.Length);
      return result;
   }

   private Matrix ToMatrix(NativeMatrix matrix)
   {
      // The six fields are passed in order as m11, m12, m21, m22, dx and dy of the System.Drawing
      // matrix.
      Matrix result = new Matrix(matrix.aoww, matrix.aowx, matrix.aowy, matrix.aowz, matrix.aoxa, matrix.aoxb);
      return result;
   }

   /// <summary>
   /// Returns the direction from the first point to the second in degrees, folded into 0 to 360.
   /// Coincident points give 0. From (0,0) to (0,-1), the length is 1 and the cosine is 0, so Acos
   /// gives 90 degrees. Because y2 is less than y1, the angle is negated to -90, then folded to
   /// 270.
   /// </summary>
   private float ComputeAngleDegrees(float x1, float y1, float x2, float y2)
   {
      double length = Math.Sqrt(Math.Pow((double)(x2 - x1), 2d) + Math.Pow((double)(y2 - y1), 2d));
      float angle = 0f;

      if (length != 0d)
      {
         double cosine = (x2 - x1) / length;
         float radians = (float)Math.Acos(cosine);
         angle = (float)(radians / Math.PI * 180d);

         if (y2 < y1)
         {
            angle = -angle;
         }

         if (angle < 0f)
         {
            angle = 360f + angle;
         }
      }

      return angle;
   }

   /// <summary>
   /// Both radial arguments of ArcTo receive end. The position ArcTo leaves is read before the
   /// previous position is restored, so the caller gets the arc's end point while the context's
   /// current position stays unchanged.
   /// </summary>
   private PointF ArcToCurrentPoint(Rectangle bounds, Point end)
   {
      // Get the current position of the GDI logic pointer.
      PointF previous = DeviceContext().acnc();
      // Draw the arc.
      GdiNative.ArcTo(DeviceContext().acmt(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, end.X, end.Y, end.X, end.Y);
      // Store the current position of the GDI logic pointer.
      PointF current = DeviceContext().acnc();
      //Move the gdi pointer to its old position
      DeviceContext().acmv(previous);
      // Return the ArcTo end point
      return current;
   }

   private Image CreateBitmapFromRaw(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, BitmapInfo info, int usage)
   {
      // The start of the bits is found by moving bitsOffset back by two ots-sized fields and
      // adding it to the record address. Exactly bitsSize bytes are then copied out of unmanaged
      // memory.
      bitsOffset -= 2 * MetafileSizes.ots;
      IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
      byte[] bits = new byte[(long)bitsSize];
      Marshal.Copy(bitsPointer, bits, 0, bits.Length);

      Bitmap bitmap = new Bitmap(info.apcp, info.apcq,
         PixelFormat.Format32bppPArgb);

      BitmapData bitmapData = new BitmapData();

      Rectangle bounds = new Rectangle(0, 0, info.apcp, info.apcq);
      bitmap.LockBits(bounds, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
      // Math.Abs guards against a negative stride. Copying at most stride times height bytes means
      // extra source bytes are dropped. With width 10 and height 4 at 32 bits, the capacity is
      // 160, so a 200-byte source copies only 160.
      long capacity = (long)Math.Abs(bitmapData.Stride) * bitmapData.Height;
      int copyLength = (int)Math.Min((long)bits.Length, capacity);
      Marshal.Copy(bits, 0, bitmapData.Scan0, copyLength);
      bitmap.UnlockBits(bitmapData);
      // Rotate180FlipX is the same as a vertical flip, so this reverses the row order of the
      // copied pixels.
      bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);

      MemoryStream stream = new MemoryStream();
      // The bitmap is round-tripped through PNG in memory. The stream is left open because an
      // image loaded with Image.FromStream needs its stream for its whole lifetime.
      bitmap.Save(stream, ImageFormat.Png);
      bitmap.Dispose();
      Image image = Image.FromStream(stream);
      return image;
   }

   private Bitmap CreateBitmapFromDib(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, int usage)
   {
      bitsOffset -= 2 * MetafileSizes.ots;
      IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
      byte[] bits = new byte[(long)bitsSize];
      Marshal.Copy(bitsPointer, bits, 0, bits.Length);
      IntPtr bitmapHandle = GdiNative.CreateDIBitmap(DeviceContext().acmt(), header, 4u, bits, header, (uint)usage);
      Bitmap bitmap = null;

      // A zero handle means CreateDIBitmap failed, in which case the method returns null.
      if (bitmapHandle != IntPtr.Zero)
      {
         bitmap = Image.FromHbitmap(bitmapHandle);
         bitmap = bitmap.Clone() as Bitmap;
      }

      // The GDI bitmap handle is deleted here after conversion, so the returned Bitmap does not
      // depend on it.
      GdiNative.DeleteObject(bitmapHandle);
      return bitmap;
   }

   private IntPtr CreateDibHandle(int bitsOffset, uint bitsSize, IntPtr record, IntPtr header, int usage)
   {
      bitsOffset -= 2 * MetafileSizes.ots;
      IntPtr bitsPointer = new IntPtr(record.ToInt64() + bitsOffset);
      byte[] bits = new byte[(long)bitsSize];
      Marshal.Copy(bitsPointer, bits, 0, bits.Length);
      // The handle is returned without being deleted, so the caller owns it and must release it.
      IntPtr bitmapHandle = GdiNative.CreateDIBitmap(DeviceContext().acmt(), header, 4u, bits, header, (uint)usage);
      return bitmapHandle;
   }

   private float AbsoluteLengthX(float length)
   {
      // The sign is removed both before and after conversion, so the result is never negative even
      // when the mapping flips an axis.
      length = Math.Abs(length);
      float deviceLength = LogicalToDeviceDeltaY(length);
      float result = Math.Abs(deviceLength);
      return result;
   }

   private NativeFontHandle CreateFontHandle(Font font)
   {
      if (font == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 10));
      }

      NativeFontHandle metrics = default(NativeFontHandle);

      IntPtr fontHandle = font.ToHfont();

      using (Bitmap bitmap = new Bitmap(1, 1))
      {
         using (Graphics graphics = Graphics.FromImage(bitmap))
         {
            // The font is selected into a throwaway 1x1 bitmap's device context just to query it.
            // The previous font is restored, the font handle from ToHfont is deleted, and the
            // context is released afterwards.
            IntPtr deviceHandle = graphics.GetHdc();
            IntPtr previousFont = GdiNative.SelectObject(deviceHandle, fontHandle);
            // The first call, with size 0 and no buffer, returns the size needed. The second call
            // fills a buffer of that size. If either call returns 0, the default value is
            // returned.
            int size = GdiNative.grl(deviceHandle, 0, IntPtr.Zero);

            if (size != 0)
            {
               IntPtr buffer = Marshal.AllocHGlobal(size);
               size = GdiNative.grl(deviceHandle, size, buffer);

               if (size != 0)
               {
                  metrics = (NativeFontHandle)ReadStructure(buffer, typeof(NativeFontHandle));
               }

               Marshal.FreeHGlobal(buffer);
            }

            GdiNative.SelectObject(deviceHandle, previousFont);
            GdiNative.DeleteObject(fontHandle);
            graphics.ReleaseHdc(deviceHandle);
         }
      }

      return metrics;
   }

   private StringFormat CreateStringFormat(string text, NativeFontHandle metrics, ref PointF origin)
   {
      if (text == null)
      {
         throw new ArgumentNullException(PdfNamedAction.b("", 10));
      }

      NativeSize size = new NativeSize();

      GdiNative.GetTextExtentPoint32(DeviceContext().acmt(), text, text.Length, out size);

      // The measured text width is converted to a device-space length and then used to shift the
      // origin for centred or right-aligned text.
      float width = LogicalToDeviceDeltaX((float)size.aoyr);

      TA_TEXT_ALIGN alignment = DeviceContext().acnf();
      StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;

      if ((alignment & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
      {
         // When the update-current-position flag is set, the caller's origin is replaced by the
         // context's current position converted to device space.
         origin = ToDevicePoint(DeviceContext().acnc());
      }

      TA_TEXT_ALIGN horizontal = alignment & TA_TEXT_ALIGN.TA_CENTER;

      if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
      {
         format.Alignment = StringAlignment.Center;
         // With a width of 100 and an origin X of 50, centring moves X to 0.
         origin.X -= width / 2f;
      }
      else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
      {
         format.Alignment = StringAlignment.Far;
         origin.X -= width;
      }
      else if (horizontal == 0)
      {
         // Any other horizontal combination leaves the alignment from GenericTypographic as it is.
         format.Alignment = StringAlignment.Near;
      }

      TA_TEXT_ALIGN vertical = alignment & TA_TEXT_ALIGN.TA_BASELINE;

      if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
      {
         Font font = ownedResource;
         // Ascent is the font size scaled by cell ascent over em height. At 12 points with an em
         // height of 2048 and a cell ascent of 1854, this is about 10.86, so Y moves up by about
         // 11.36.
         float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
         origin.Y -= ascent + 0.5f;
         format.LineAlignment = StringAlignment.Center;
      }
      else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
      {
         // For bottom alignment, Y moves up by the difference between the two metric fields aoyk
         // and aoym.
         float descent = metrics.aphy.aoyk - metrics.aphy.aoym;
         origin.Y -= descent;
         format.LineAlignment = StringAlignment.Far;
      }
      else if (vertical == 0)
      {
         format.LineAlignment = StringAlignment.Near;
      }

      if ((alignment & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
      {
         // The right-to-left flag is OR-ed in, so it is added to the format's flags without
         // clearing any others.
         format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
      }

      return format;
   }
}
