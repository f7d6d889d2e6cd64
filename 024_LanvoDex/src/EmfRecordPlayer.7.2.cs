/*
 * Converts coordinates between logical and device space on the graphics buffer's device context,
 * and decodes raw record bytes into bounds, integer arrays and points. It also turns DIB bytes at
 * an offset in shared memory into images or bitmap handles, computes angles and arc end points,
 * and reads font data. Every conversion goes through GetGraphicsBuffer().GetDeviceContext(), so
 * results depend on that context's current mapping and transform. The readers all advance one
 * caller-owned ref index, so their call order must match the byte layout.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

using LanvoDex.Native;

internal partial class EmfRecordPlayer : EmfRecordBase
{
  /// <summary>
  /// Location goes through point conversion, while width and height are converted as differences of
  /// two points so the origin offset cancels; a flipped axis yields a negative size.
  /// </summary>
  public RectangleF LogicalToDeviceRectangle(RectangleF lRect)
  {
    RectangleF lRectangleF = RectangleF.Empty;
    lRectangleF.Location = this.LogicalToDevicePoint(lRect.Location);
    lRectangleF.Width = this.LogicalToDeviceWidth(lRect.Width);
    lRectangleF.Height = this.LogicalToDeviceHeight(lRect.Height);
    return lRectangleF;
  }

  /// <summary>
  /// The value is truncated to int and placed in both coordinates, and only X of the LPtoDP result
  /// is kept; 2.7 becomes 2 before conversion.
  /// </summary>
  private float LogicalToDeviceX(float width)
  {
    Point lPoint = new Point((int) width, (int) width);
    NativePoint[] lNativePoints = new NativePoint[1]
    {
      NativePoint.Convert(lPoint)
    };
    GdiNative.LPtoDP(this.GetGraphicsBuffer().GetDeviceContext(), lNativePoints, 1);
    lPoint = NativePoint.ToPoint(lNativePoints[0]);
    return (float) lPoint.X;
  }

  /// <summary>
  /// Same as the X variant, but keeps the Y of the converted point.
  /// </summary>
  private float LogicalToDeviceY(float height)
  {
    Point lPoint = new Point((int) height, (int) height);
    NativePoint[] lNativePoints = new NativePoint[1]
    {
      NativePoint.Convert(lPoint)
    };
    GdiNative.LPtoDP(this.GetGraphicsBuffer().GetDeviceContext(), lNativePoints, 1);
    lPoint = NativePoint.ToPoint(lNativePoints[0]);
    return (float) lPoint.Y;
  }

  /// <summary>
  /// Converts (w,w) and (0,0) and subtracts their X values. With a mapping x' = 2x + 10, a width of
  /// 5 gives (20 - 10) = 10, so translation drops out.
  /// </summary>
  private float LogicalToDeviceWidth(float width)
  {
    PointF sizeF = new PointF(width, width);
    PointF pointF1 = this.LogicalToDevicePoint(sizeF);
    PointF pointF2 = this.LogicalToDevicePoint(PointF.Empty);
    float widthLToD = pointF1.X - pointF2.X;
    return widthLToD;
  }

  /// <summary>
  /// Same difference method on Y; negative when the device Y axis runs opposite to the logical one.
  /// </summary>
  private float LogicalToDeviceHeight(float height)
  {
    PointF sizeF = new PointF(height, height);
    PointF pointF1 = this.LogicalToDevicePoint(sizeF);
    PointF pointF2 = this.LogicalToDevicePoint(PointF.Empty);
    float heightLToD = pointF1.Y - pointF2.Y;
    return heightLToD;
  }

  /// <summary>
  /// Truncates toward zero before DPtoLP, so the result always has whole-number coordinates.
  /// </summary>
  private PointF DeviceToLogicalPoint(PointF pDevicePoint)
  {
    Point point = Point.Truncate(pDevicePoint);
    NativePoint[] lNativePoints = new NativePoint[1]
    {
      NativePoint.Convert(point)
    };
    GdiNative.DPtoLP(this.GetGraphicsBuffer().GetDeviceContext(), lNativePoints, 1);
    point = NativePoint.ToPoint(lNativePoints[0]);
    return (PointF) point;
  }

  /// <summary>
  /// Because DeviceToLogicalPoint truncates, a width below one device unit, such as 0.5, becomes 0
  /// before conversion and yields 0.
  /// </summary>
  private float DeviceToLogicalWidth(float width)
  {
    PointF sizeF = new PointF(width, width);
    PointF pointF1 = this.DeviceToLogicalPoint(sizeF);
    PointF pointF2 = this.DeviceToLogicalPoint(PointF.Empty);
    float widthDToL = pointF1.X - pointF2.X;
    return widthDToL;
  }

  private float DeviceToLogicalHeight(float height)
  {
    PointF sizeF = new PointF(height, height);
    PointF pointF1 = this.DeviceToLogicalPoint(sizeF);
    PointF pointF2 = this.DeviceToLogicalPoint(PointF.Empty);
    float heightDToL = pointF1.Y - pointF2.Y;
    return heightDToL;
  }

  /// <summary>
  /// Mirrors LogicalToDeviceRectangle in the opposite direction; size is again a difference of
  /// converted points.
  /// </summary>
  private RectangleF DeviceToLogicalRectangle(RectangleF lRect)
  {
    RectangleF rectangleF1 = RectangleF.Empty;
    rectangleF1.Location = this.DeviceToLogicalPoint(lRect.Location);
    rectangleF1.Width = this.DeviceToLogicalWidth(lRect.Width);
    rectangleF1.Height = this.DeviceToLogicalHeight(lRect.Height);
    return rectangleF1;
  }

  /// <summary>
  /// Reads four consecutive Int32 values in stream order and passes them to BoundsRecord in that
  /// order, advancing pIndex by four IntSize steps; BitConverter throws if fewer bytes remain.
  /// </summary>
  private BoundsRecord ReadBoundsRecord(byte[] pArray, ref int pIndex)
  {
    if (pArray == null)
      throw new ArgumentNullException("pArray");
    int num = EmfRecordBase.IntSize;
    int int32_1 = BitConverter.ToInt32(pArray, pIndex);
    pIndex += num;
    int int32_2 = BitConverter.ToInt32(pArray, pIndex);
    pIndex += num;
    int int32_3 = BitConverter.ToInt32(pArray, pIndex);
    pIndex += num;
    int int32_4 = BitConverter.ToInt32(pArray, pIndex);
    pIndex += num;
    BoundsRecord boundsRecord = new BoundsRecord(int32_1, int32_2, int32_3, int32_4);
    return boundsRecord;
  }

  /// <summary>
  /// byteNum is used as an element count, not a byte count: it reads that many Int32 values and
  /// advances pIndex by byteNum * IntSize. A count of zero returns an empty array and leaves pIndex
  /// unchanged.
  /// </summary>
  private int[] ReadIntegerArray(byte[] pShadow, int byteNum, ref int pIndex)
  {
    if (pShadow == null)
    {
      throw new ArgumentNullException("GetIntegerArray");
    }
    int[] intArray = new int[byteNum];
    int index = 0;
    while (index < byteNum)
    {
      int num = BitConverter.ToInt32(pShadow, pIndex);
      pIndex += EmfRecordBase.IntSize;
      intArray[index] = num;
      ++index;
    }
    return intArray;
  }

  /// <summary>
  /// Each point is read as X then Y, both 16-bit or both 32-bit depending on isInt32, so a call
  /// consumes count * 2 values.
  /// </summary>
  private Point[] ReadPoints(
    byte[] pShadow,
    int count,
    ref int pIndex,
    bool isInt32)
  {
    if (pShadow == null)
    {
      throw new ArgumentNullException("pShadow");
    }
    Point[] pointArray = new Point[count];
    for (int index = 0; index < count; ++index)
    {
      int num1 = this.ReadInt(pShadow, ref pIndex, isInt32);
      int num2 = this.ReadInt(pShadow, ref pIndex, isInt32);
      Point point = new Point(num1, num2);
      // 16-bit points are always converted to device space. 32-bit points are converted only when
      // the buffer's horizontal scale exceeds 1 and there are more than 1360 points. For example,
      // 2000 points at scale 1.5 are converted, but 100 points at the same scale are kept as read.
      if (!isInt32 || (this.GetGraphicsBuffer().GetScale().Width > 1f && count > 1360))
        pointArray[index] = Point.Truncate(this.LogicalToDevicePoint((PointF) point));
      else
        pointArray[index] = Point.Truncate((PointF) point);
    }
    return pointArray;
  }

  /// <summary>
  /// A 16-bit value is sign-extended to int, and the index advances by ShortSize or IntSize to
  /// match the width read.
  /// </summary>
  private int ReadInt(byte[] pShadow, ref int pIndex, bool isInt32)
  {
    if (pShadow == null)
      throw new ArgumentNullException("GetINT");
    int value = !isInt32 ? (int) BitConverter.ToInt16(pShadow, pIndex) : BitConverter.ToInt32(pShadow, pIndex);
    pIndex += isInt32 ? EmfRecordBase.IntSize : EmfRecordBase.ShortSize;
    return value;
  }

  /// <summary>
  /// A non-positive result from GetGraphicsMode returns early without changing anything; otherwise
  /// the mode is set only when it is not already GM_ADVANCED.
  /// </summary>
  private void SetAdvancedGraphicsMode()
  {
    int graphicsMode = GdiNative.GetGraphicsMode(this.GetGraphicsBuffer().GetDeviceContext());
    if (graphicsMode <= 0)
      return;
    GM_GraphicsMode mode = (GM_GraphicsMode) graphicsMode;
    if (mode == GM_GraphicsMode.GM_ADVANCED)
      return;
    GdiNative.SetGraphicsMode(this.GetGraphicsBuffer().GetDeviceContext(), 2);
  }

  /// <summary>
  /// Every fixed point is turned into a PointF and then always converted to device space, unlike
  /// the NativePoint overload.
  /// </summary>
  private PointF[] ToPointFArray(FixedPoint[] pPoints)
  {
    if (pPoints == null)
      throw new ArgumentNullException("points");
    PointF[] pointFArray = new PointF[pPoints.Length];
    for (int index = 0; index < pPoints.Length; ++index)
      pointFArray[index] = this.LogicalToDevicePoint(FixedPoint.ToPointF(pPoints[index]));
    return pointFArray;
  }

  /// <summary>
  /// Follows the same threshold as ReadPoints for 32-bit data: points are converted only when the
  /// scale width exceeds 1 and there are more than 1360 of them.
  /// </summary>
  private PointF[] ToPointFArray(NativePoint[] pPoints)
  {
    if (pPoints == null)
      throw new ArgumentNullException("PointLDToDP[]");
    PointF[] pointFArray = new PointF[pPoints.Length];
    for (int index = 0; index < pPoints.Length; ++index)
      pointFArray[index] = this.GetGraphicsBuffer().GetScale().Width <= 1f || pPoints.Length <= 1360 ? (PointF) NativePoint.Convert(pPoints[index]) : this.LogicalToDevicePoint(NativePoint.Convert(pPoints[index]));
    return pointFArray;
  }

  /// <summary>
  /// Copies coordinates into NativePoint by int casts without any logical-to-device conversion.
  /// </summary>
  private NativePoint[] ToNativePoints(FixedPoint[] pPoints)
  {
    if (pPoints == null)
      throw new ArgumentNullException("PointF[]");
    NativePoint[] nativePointArray = new NativePoint[pPoints.Length];
    for (int index = 0; index < pPoints.Length; ++index)
    {
      FixedPoint point = pPoints[index];
      nativePointArray[index] = new NativePoint((int) point.X, (int) point.Y);
    }
    return nativePointArray;
  }

  /// <summary>
  /// The result is one element longer than the input. Element 0 is the buffer's current position
  /// converted to device space, followed by the input points copied unchanged.
  /// </summary>
  private PointF[] PrependCurrentPosition(PointF[] pPoints)
  {
    if (pPoints == null)
      throw new ArgumentNullException("pPoints");
    this.GetGraphicsBuffer().GetCurrentPosition();
    PointF[] pointFArray = new PointF[pPoints.Length + 1];
    pointFArray[0] = this.LogicalToDevicePoint(this.GetGraphicsBuffer().GetCurrentPosition());
    Array.Copy((Array) pPoints, 0, (Array) pointFArray, 1, pPoints.Length);
    return pointFArray;
  }

  /// <summary>
  /// Passes the elements in the order M11, M12, M21, M22, Dx, Dy that the Matrix constructor
  /// expects.
  /// </summary>
  private Matrix ToMatrix(AffineMatrixData contTransform)
  {
    return new Matrix(contTransform.M11, contTransform.M12, contTransform.M21, contTransform.M22, contTransform.Dx, contTransform.Dy);
  }

  /// <summary>
  /// Returns the direction of the vector from (startx, starty) to (x, y) in degrees within [0,
  /// 360). Acos gives 0 to 180, and the sign is flipped when y &lt; starty. For example, (0,0) to
  /// (0,-1) gives 90, then -90, then 270. Coincident points return 0.
  /// </summary>
  private float GetShearRotateAngle(float startx, float starty, float x, float y)
  {
    double distance = Math.Sqrt(Math.Pow((double) (x - startx), 2.0) + Math.Pow((double) (y - starty), 2.0));
    float angle = 0.0f;
    if (distance == 0.0)
      return angle;
    double cosine = (double) (x - startx) / distance;
    float radians = (float) Math.Acos(cosine);
    angle = (float) ((double) radians / 3.141592653589793 * 180.0);
    if (y < starty)
      angle = -angle;
    if (angle < 0.0f)
      angle = 360f + angle;
    return angle;
  }

  /// <summary>
  /// Saves the buffer's current position, calls ArcTo with both radials at endPoint, reads the
  /// position afterwards, then restores the saved one, so the caller's position is unchanged.
  /// </summary>
  private PointF GetArcEndPoint(Rectangle rect, Point endPoint)
  {
    PointF current = this.GetGraphicsBuffer().GetCurrentPosition();
    GdiNative.ArcTo(this.GetGraphicsBuffer().GetDeviceContext(), rect.Left, rect.Top, rect.Right, rect.Bottom, endPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
    PointF pointF = this.GetGraphicsBuffer().GetCurrentPosition();
    this.GetGraphicsBuffer().SetCurrentPosition(current);
    return pointF;
  }

  /// <summary>
  /// The offset is reduced by two IntSize before being added to shareAddress, and DWSize bytes are
  /// copied from there. At most stride * height bytes go into the 32bpp bitmap. Rotate180FlipX
  /// flips the rows vertically. The returned image reads from the PNG stream, which stays open for
  /// that reason.
  /// </summary>
  private Image CreateImageFromDib(
    int offset,
    uint DWSize,
    IntPtr shareAddress,
    IntPtr bitmapInfoHeader,
    BitmapHeader bitmapHeader,
    int DIBUsage)
  {
    offset -= 2 * EmfRecordBase.IntSize;
    IntPtr pointer = new IntPtr(shareAddress.ToInt64() + (long) offset);
    byte[] destination = new byte[(long) DWSize];
    Marshal.Copy(pointer, destination, 0, destination.Length);
    Bitmap bitmap = new Bitmap(bitmapHeader.Width, bitmapHeader.Height, PixelFormat.Format32bppPArgb);
    System.Drawing.Imaging.BitmapData bitmapdata = new System.Drawing.Imaging.BitmapData();
    Rectangle rect = new Rectangle(0, 0, bitmapHeader.Width, bitmapHeader.Height);
    bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapdata);
    Marshal.Copy(destination, 0, bitmapdata.Scan0, Math.Min(destination.Length, Math.Abs(bitmapdata.Stride) * bitmapdata.Height));
    bitmap.UnlockBits(bitmapdata);
    bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
    MemoryStream memoryStream = new MemoryStream();
    bitmap.Save((Stream) memoryStream, ImageFormat.Png);
    bitmap.Dispose();
    return Image.FromStream((Stream) memoryStream);
  }

  /// <summary>
  /// Uses the same offset and copy as CreateImageFromDib, but builds the bitmap through
  /// CreateDIBitmap. Returns null when no handle is created; otherwise it clones the bitmap before
  /// the GDI handle is deleted.
  /// </summary>
  private Bitmap CreateBitmapFromDib(
    int offset,
    uint DWSize,
    IntPtr shareAddress,
    nint bitmapInfoHeader,
    int DIBUsage)
  {
    offset -= 2 * EmfRecordBase.IntSize;
    IntPtr pointer = new IntPtr(shareAddress.ToInt64() + (long) offset);
    byte[] destination = new byte[(long) DWSize];
    Marshal.Copy(pointer, destination, 0, destination.Length);
    nint HBITMAP = GdiNative.CreateDIBitmap(this.GetGraphicsBuffer().GetDeviceContext(), bitmapInfoHeader, 4U, destination, bitmapInfoHeader, (uint) DIBUsage);
    Bitmap bitmap;
    if (!(HBITMAP != IntPtr.Zero))
    {
      bitmap = (Bitmap) null;
    }
    else
    {
      bitmap = Image.FromHbitmap(HBITMAP);
      bitmap = bitmap.Clone() as Bitmap;
    }
    GdiNative.DeleteObject(HBITMAP);
    return bitmap;
  }

  /// <summary>
  /// Same copy and CreateDIBitmap call, but the handle is returned undeleted, so the caller owns it
  /// and must release it.
  /// </summary>
  private nint CreateDibHandle(
    int offset,
    uint DWSize,
    IntPtr shareAddress,
    nint bitmapInfoHeader,
    int DIBUsage)
  {
    offset -= 2 * EmfRecordBase.IntSize;
    IntPtr pointer = new IntPtr(shareAddress.ToInt64() + (long) offset);
    byte[] destination = new byte[(long) DWSize];
    Marshal.Copy(pointer, destination, 0, destination.Length);
    nint hbitmap = GdiNative.CreateDIBitmap(this.GetGraphicsBuffer().GetDeviceContext(), bitmapInfoHeader, 4U, destination, bitmapInfoHeader, (uint) DIBUsage);
    return hbitmap;
  }

  /// <summary>
  /// Absolute values are taken before and after conversion, so the arc height stays positive even
  /// when the device Y axis is flipped.
  /// </summary>
  private float GetArcHeight(float w)
  {
    w = Math.Abs(w);
    float heightLToD = this.LogicalToDeviceHeight(w);
    float num = Math.Abs(heightLToD);
    return num;
  }

  /// <summary>
  /// Selects the font into a temporary 1x1 bitmap's context and calls GetFontData twice: first with
  /// a zero size and null buffer to get the length, then to fill an unmanaged buffer that is
  /// marshalled into FontMetrics. If either call returns 0, the default FontMetrics is returned.
  /// </summary>
  private FontMetrics GetFontMetrics(Font xfont)
  {
    if (xfont == null)
      throw new ArgumentNullException("GetPwFont");
    FontMetrics fontMetrics = default(FontMetrics);
    nint HGDIOBJ = xfont.ToHfont();
    using (Bitmap bitmap = new Bitmap(1, 1))
    {
      using (Graphics graphics1 = Graphics.FromImage((Image) bitmap))
      {
        IntPtr hdc = graphics1.GetHdc();
        nint HGDIOBJ_1 = GdiNative.SelectObject(hdc, HGDIOBJ);
        int fontDataSize = GdiNative.GetFontData(hdc, 0, IntPtr.Zero);
        if (fontDataSize != 0)
        {
          IntPtr hGlobal = Marshal.AllocHGlobal(fontDataSize);
          fontDataSize = GdiNative.GetFontData(hdc, fontDataSize, hGlobal);
          if (fontDataSize != 0)
            fontMetrics = (FontMetrics) this.PtrToStructure(hGlobal, typeof (FontMetrics));
          Marshal.FreeHGlobal(hGlobal);
        }
        GdiNative.SelectObject(this.GetGraphicsBuffer().GetDeviceContext(), HGDIOBJ_1);
        // The HFONT made by ToHfont is deleted here, before the temporary context is released.
        GdiNative.DeleteObject(HGDIOBJ);
        graphics1.ReleaseHdc(hdc);
      }
    }
    return fontMetrics;
  }
}
