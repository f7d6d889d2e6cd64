/*
 * Helpers for the metafile renderer that turn record data into drawing inputs. Points, lengths and
 * rectangles are mapped between logical and device space through GDI's LPtoDP and DPtoLP on the
 * renderer's device context, so every result depends on that context's current mapping and
 * transform. The Read methods take parameters from a record's byte array through a shared ref
 * offset cursor, so they must be called in the order the fields appear in the record. Other
 * methods build images or GDI bitmap handles from DIB bits inside a record, fill structures from
 * native memory, and read a font's outline text metrics.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using LanvoDex.Native;

internal partial class MetafileRenderer : GdiDeviceBase
{
	/// <summary>
	/// Fills a boxed copy of target field by field from native memory, advancing the pointer by
	/// each field's marshaled size, and returns that copy; the caller's value is not changed. A
	/// uint field sets the element count for any array field after it, so a uint of 3 followed by
	/// an array makes the array get three elements. An array with no uint before it gets none.
	/// </summary>
	private ValueType FillStructFromPointer(IntPtr pointer, ValueType target)
	{
		object boxed = target;
		Type targetType = target.GetType();
		IntPtr current = new IntPtr(pointer.ToInt64());
		FieldInfo[] fields = targetType.GetFields();
		uint count = 0u;
		for (int index = 0; index < fields.Length; index++)
		{
			FieldInfo field = fields[index];
			Type fieldType = field.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList items = new ArrayList();
				for (int item = 0; item < count; item++)
				{
					object element = Marshal.PtrToStructure(current, elementType);
					items.Add(element);
					current = new IntPtr(current.ToInt64() + elementSize);
				}
				Array values = items.ToArray(elementType);
				field.SetValue(boxed, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				// Each value is marshaled at the current address and the pointer then moves past
				// it, so fields must follow each other in memory with no padding between them.
				object value = Marshal.PtrToStructure(current, fieldType);
				field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)value;
				}
				int fieldSize = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + fieldSize);
			}
		}
		return (ValueType)boxed;
	}

	/// <summary>
	/// Coordinates are truncated before mapping, so fractions are lost: (3.7, -2.4) is mapped as
	/// (3, -2), and the result is always a whole-number point.
	/// </summary>
	private PointF LogicalToDevicePoint(PointF logicalPoint)
	{
		Point point = Point.Truncate(logicalPoint);
		PointConverter[] points = new PointConverter[] { PointConverter.Convert(point) };
		GdiNative.LPtoDP(GetDeviceContext().GetHandle(), points, 1);
		point = PointConverter.ToPoint(points[0]);
		return (PointF)point;
	}

	public RectangleF LogicalToDeviceRectangle(RectangleF logicalRectangle)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = LogicalToDevicePoint(logicalRectangle.Location);
		result.Width = LogicalToDeviceWidth(logicalRectangle.Width);
		result.Height = LogicalToDeviceHeight(logicalRectangle.Height);
		return result;
	}

	/// <summary>
	/// The mapped X of the point (length, length) is returned without subtracting the mapped
	/// origin, so any translation in the mapping is part of the result.
	/// </summary>
	private float LogicalToDeviceLengthX(float length)
	{
		Point point = new Point((int)length, (int)length);
		PointConverter[] points = new PointConverter[] { PointConverter.Convert(point) };
		GdiNative.LPtoDP(GetDeviceContext().GetHandle(), points, 1);
		point = PointConverter.ToPoint(points[0]);
		return point.X;
	}

	/// <summary>
	/// Same as the X version but returns the mapped Y, again including any translation.
	/// </summary>
	private float LogicalToDeviceLengthY(float length)
	{
		Point point = new Point((int)length, (int)length);
		PointConverter[] points = new PointConverter[] { PointConverter.Convert(point) };
		GdiNative.LPtoDP(GetDeviceContext().GetHandle(), points, 1);
		point = PointConverter.ToPoint(points[0]);
		return point.Y;
	}

	/// <summary>
	/// Maps the width as a point and subtracts the mapped origin, so translation cancels and only
	/// scale stays. With device x = 2·logical + 10, a width of 5 gives 20 − 10 = 10. A negative
	/// scale gives a negative width.
	/// </summary>
	private float LogicalToDeviceWidth(float width)
	{
		PointF point = new PointF(width, width);
		PointF devicePoint = LogicalToDevicePoint(point);
		PointF deviceOrigin = LogicalToDevicePoint(PointF.Empty);
		float result = devicePoint.X - deviceOrigin.X;
		return result;
	}

	private float LogicalToDeviceHeight(float height)
	{
		PointF point = new PointF(height, height);
		PointF devicePoint = LogicalToDevicePoint(point);
		PointF deviceOrigin = LogicalToDevicePoint(PointF.Empty);
		float result = devicePoint.Y - deviceOrigin.Y;
		return result;
	}

	/// <summary>
	/// The inverse of LogicalToDevicePoint. The input is truncated to integers before DPtoLP is
	/// applied.
	/// </summary>
	private PointF DeviceToLogicalPoint(PointF devicePoint)
	{
		Point point = Point.Truncate(devicePoint);
		PointConverter[] points = new PointConverter[] { PointConverter.Convert(point) };
		GdiNative.DPtoLP(GetDeviceContext().GetHandle(), points, 1);
		point = PointConverter.ToPoint(points[0]);
		return (PointF)point;
	}

	/// <summary>
	/// Mapping a point and the origin and taking the difference removes the translation, so only
	/// the inverse scale acts on the width.
	/// </summary>
	private float DeviceToLogicalWidth(float width)
	{
		PointF point = new PointF(width, width);
		PointF logicalPoint = DeviceToLogicalPoint(point);
		PointF logicalOrigin = DeviceToLogicalPoint(PointF.Empty);
		float result = logicalPoint.X - logicalOrigin.X;
		return result;
	}

	private float DeviceToLogicalHeight(float height)
	{
		PointF point = new PointF(height, height);
		PointF logicalPoint = DeviceToLogicalPoint(point);
		PointF logicalOrigin = DeviceToLogicalPoint(PointF.Empty);
		float result = logicalPoint.Y - logicalOrigin.Y;
		return result;
	}

	private RectangleF DeviceToLogicalRectangle(RectangleF deviceRectangle)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = DeviceToLogicalPoint(deviceRectangle.Location);
		result.Width = DeviceToLogicalWidth(deviceRectangle.Width);
		result.Height = DeviceToLogicalHeight(deviceRectangle.Height);
		return result;
	}

	/// <summary>
	/// Reads four integers in the order left, top, right, bottom, moving offset past each one, so
	/// after the call offset points just past the rectangle.
	/// </summary>
	private GeometryConverter ReadBounds(byte[] data, ref int offset)
	{
		const int paramNameKey = 14;
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		int size = GdiDeviceBase.IntSize;
		int left = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int top = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int right = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int bottom = BitConverter.ToInt32(data, offset);
		offset = offset + size;

		GeometryConverter bounds = new GeometryConverter(left, top, right, bottom);
		return bounds;
	}

	/// <summary>
	/// Reads count consecutive integers. A count of zero returns an empty array and leaves offset
	/// unchanged.
	/// </summary>
	private int[] ReadIntArray(byte[] data, int count, ref int offset)
	{
		const int paramNameKey = 4;
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		int[] values = new int[count];
		for (int index = 0; index < count; index++)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset = offset + GdiDeviceBase.IntSize;
			values[index] = value;
		}
		return values;
	}

	/// <summary>
	/// Reads count x,y pairs, each value 16 or 32 bits wide depending on isInt32. Points with
	/// 16-bit values are always mapped to device space. Points with 32-bit values are mapped only
	/// when the context's horizontal scale exceeds 1 and there are more than 1360 points; otherwise
	/// they are kept as read.
	/// </summary>
	private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool isInt32)
	{
		const int paramNameKey = 14;
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		Point[] points = new Point[count];
		for (int index = 0; index < count; index++)
		{
			int x = ReadShortOrInt(data, ref offset, isInt32);
			int y = ReadShortOrInt(data, ref offset, isInt32);
			Point point = new Point(x, y);
			if (!isInt32 || (GetDeviceContext().GetScale().Width > 1f && count > 1360))
			{
				points[index] = Point.Truncate(LogicalToDevicePoint((PointF)point));
			}
			else
			{
				points[index] = Point.Truncate((PointF)point);
			}
		}
		return points;
	}

	/// <summary>
	/// A 16-bit value is sign-extended to int. The offset advances by the width that was read.
	/// </summary>
	private int ReadShortOrInt(byte[] data, ref int offset, bool isInt32)
	{
		const int paramNameKey = 15;
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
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
		offset = offset + (isInt32 ? GdiDeviceBase.IntSize : GdiDeviceBase.ShortSize);
		return value;
	}

	/// <summary>
	/// A non-positive result from GetGraphicsMode is treated as failure and the mode is left alone.
	/// SetGraphicsMode is only called when the mode is not already advanced.
	/// </summary>
	private void EnsureAdvancedGraphicsMode()
	{
		int mode = GdiNative.GetGraphicsMode(GetDeviceContext().GetHandle());
		if (mode <= 0)
		{
			return;
		}
		GM_GraphicsMode graphicsMode = (GM_GraphicsMode)mode;
		if (graphicsMode == GM_GraphicsMode.GM_ADVANCED)
		{
			return;
		}
		GdiNative.SetGraphicsMode(GetDeviceContext().GetHandle(), (int)GM_GraphicsMode.GM_ADVANCED);
	}

	/// <summary>
	/// Every point is mapped through LogicalToDevicePoint, so each one is truncated to integers
	/// first.
	/// </summary>
	private PointF[] LogicalToDevicePoints(PathPoint[] points)
	{
		const int paramNameKey = 4;
		if (points == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		PointF[] result = new PointF[points.Length];
		for (int index = 0; index < points.Length; index++)
		{
			result[index] = LogicalToDevicePoint(PathPoint.ToPointF(points[index]));
		}
		return result;
	}

	/// <summary>
	/// Points are mapped to device space only when the context's horizontal scale exceeds 1 and the
	/// array has more than 1360 entries; otherwise they are converted unchanged. The test gives the
	/// same answer for every element.
	/// </summary>
	private PointF[] ToPointFArray(PointConverter[] points)
	{
		const int paramNameKey = 3;
		if (points == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		PointF[] result = new PointF[points.Length];
		for (int index = 0; index < points.Length; index++)
		{
			if (GetDeviceContext().GetScale().Width > 1f && points.Length > 1360)
			{
				result[index] = LogicalToDevicePoint(PointConverter.Convert(points[index]));
			}
			else
			{
				result[index] = PointConverter.Convert(points[index]);
			}
		}
		return result;
	}

	/// <summary>
	/// Casting to int truncates each coordinate toward zero, so (2.9, -1.9) becomes (2, -1).
	/// </summary>
	private PointConverter[] ToNativePoints(PathPoint[] points)
	{
		const int paramNameKey = 13;
		if (points == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		PointConverter[] result = new PointConverter[points.Length];
		for (int index = 0; index < points.Length; index++)
		{
			PathPoint point = points[index];
			result[index] = new PointConverter((int)point.X, (int)point.Y);
		}
		return result;
	}

	/// <summary>
	/// The result has one more element than the input. Its first entry is the context's current
	/// position mapped to device space, and the input points follow unchanged.
	/// </summary>
	private PointF[] PrependCurrentPoint(PointF[] points)
	{
		const int paramNameKey = 3;
		if (points == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		GetDeviceContext().GetCurrentPosition();
		PointF[] result = new PointF[points.Length + 1];
		result[0] = LogicalToDevicePoint(GetDeviceContext().GetCurrentPosition());
		Array.Copy(points, 0, result, 1, points.Length);
		return result;
	}

	/// <summary>
	/// The native fields are passed in the order the System.Drawing Matrix constructor expects:
	/// M11, M12, M21, M22, then the offsets.
	/// </summary>
	private Matrix ToMatrix(NativeMatrix nativeMatrix)
	{
		Matrix matrix = new Matrix(nativeMatrix.M11, nativeMatrix.M12, nativeMatrix.M21, nativeMatrix.M22, nativeMatrix.Dx, nativeMatrix.Dy);
		return matrix;
	}

	/// <summary>
	/// Returns the direction from (x1,y1) to (x2,y2) in degrees within [0, 360), and 0 when the two
	/// points coincide. For (0,0) to (0,-1), acos(0) is 90; y2 &lt; y1 makes it −90, which becomes
	/// 270.
	/// </summary>
	private float ComputeAngle(float x1, float y1, float x2, float y2)
	{
		double length = Math.Sqrt(Math.Pow(x2 - x1, 2d) + Math.Pow(y2 - y1, 2d));
		float angle = 0f;
		if (length == 0d)
		{
			return angle;
		}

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
		return angle;
	}

	/// <summary>
	/// ArcTo gets the end point for both radial points. The wrapper's current position is read
	/// before and after the call and then restored, so the call leaves it unchanged while returning
	/// where the arc ended.
	/// </summary>
	private PointF ArcToPoint(Rectangle bounds, Point endPoint)
	{
		PointF previousPosition = GetDeviceContext().GetCurrentPosition();
		GdiNative.ArcTo(GetDeviceContext().GetHandle(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, endPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
		PointF arcEnd = GetDeviceContext().GetCurrentPosition();
		GetDeviceContext().SetCurrentPosition(previousPosition);
		return arcEnd;
	}

	/// <summary>
	/// Copies bitsSize bytes starting two int sizes before bitsOffset in the record, writes them
	/// into a 32-bit premultiplied ARGB bitmap, and returns a PNG-decoded image of it. header and
	/// bitmapInfo only supply the size; no other part of the format is read.
	/// </summary>
	private Image CreateImageFromDib(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, BitmapHeader header, int usage)
	{
		bitsOffset -= 2 * GdiDeviceBase.IntSize;
		IntPtr bits = new IntPtr(record.ToInt64() + bitsOffset);
		byte[] data = new byte[bitsSize];
		Marshal.Copy(bits, data, 0, data.Length);
		Bitmap bitmap = new Bitmap(header.Width, header.Height, PixelFormat.Format32bppPArgb);
		BitmapData bitmapData = new BitmapData();
		Rectangle area = new Rectangle(0, 0, header.Width, header.Height);
		bitmap.LockBits(area, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapData);
		// The copy is capped at the locked buffer's size, so longer data is cut off and shorter
		// data leaves the remaining pixels as they were.
		long bufferSize = (long)Math.Abs(bitmapData.Stride) * bitmapData.Height;
		int copyLength = (int)Math.Min((long)data.Length, bufferSize);
		Marshal.Copy(data, 0, bitmapData.Scan0, copyLength);
		bitmap.UnlockBits(bitmapData);
		// Rotate180FlipX equals a vertical flip, reversing the row order of the copied pixels.
		bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		MemoryStream stream = new MemoryStream();
		bitmap.Save(stream, ImageFormat.Png);
		bitmap.Dispose();
		Image image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// CreateDIBitmap gets flag 4 (CBM_INIT), so the copied bits fill the new bitmap. A zero handle
	/// returns null; otherwise the caller gets a clone of the converted bitmap.
	/// </summary>
	private Bitmap CreateBitmapFromDib(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, int usage)
	{
		bitsOffset -= 2 * GdiDeviceBase.IntSize;
		IntPtr bits = new IntPtr(record.ToInt64() + bitsOffset);
		byte[] data = new byte[bitsSize];
		Marshal.Copy(bits, data, 0, data.Length);

		IntPtr bitmapHandle = GdiNative.CreateDIBitmap(GetDeviceContext().GetHandle(), bitmapInfo, 4u, data, bitmapInfo, (uint)usage);

		Bitmap bitmap = null;
		if (bitmapHandle != IntPtr.Zero)
		{
			bitmap = Image.FromHbitmap(bitmapHandle);
			bitmap = bitmap.Clone() as Bitmap;
		}
		GdiNative.DeleteObject(bitmapHandle);
		return bitmap;
	}

	/// <summary>
	/// Builds the same GDI bitmap as CreateBitmapFromDib but returns the raw handle. Nothing here
	/// deletes it, so the caller owns it.
	/// </summary>
	private IntPtr CreateDibBitmapHandle(int bitsOffset, uint bitsSize, IntPtr record, IntPtr bitmapInfo, int usage)
	{
		bitsOffset -= 2 * GdiDeviceBase.IntSize;
		IntPtr bits = new IntPtr(record.ToInt64() + bitsOffset);
		byte[] data = new byte[bitsSize];
		Marshal.Copy(bits, data, 0, data.Length);

		IntPtr bitmapHandle = GdiNative.CreateDIBitmap(GetDeviceContext().GetHandle(), bitmapInfo, 4u, data, bitmapInfo, (uint)usage);
		return bitmapHandle;
	}

	/// <summary>
	/// Taking the absolute value before and after mapping makes the result non-negative even for
	/// negative input or a flipped Y axis. For −12 with a Y scale of −0.5 the steps are 12, −6, 6.
	/// </summary>
	private float DeviceLengthMagnitude(float length)
	{
		length = Math.Abs(length);
		float deviceLength = LogicalToDeviceHeight(length);
		float result = Math.Abs(deviceLength);
		return result;
	}

	/// <summary>
	/// Selects the font's HFONT into the HDC of a 1×1 bitmap's Graphics and reads OUTLINETEXTMETRIC
	/// in two calls: the first asks for the needed size, the second fills a buffer of that size. If
	/// either call returns 0 the default structure is returned.
	/// </summary>
	private FontHandle2 GetFontMetrics(Font font)
	{
		const int paramNameKey = 19;
		if (font == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", paramNameKey));
		}

		FontHandle2 metrics = default(FontHandle2);
		IntPtr fontHandle = font.ToHfont();
		Bitmap bitmap = new Bitmap(1, 1);
		try
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				IntPtr previousFont = GdiNative.SelectObject(hdc, fontHandle);
				int size = GdiNative.GetOutlineTextMetrics(hdc, 0, IntPtr.Zero);
				if (size != 0)
				{
					IntPtr buffer = Marshal.AllocHGlobal(size);
					size = GdiNative.GetOutlineTextMetrics(hdc, size, buffer);
					if (size != 0)
					{
						metrics = (FontHandle2)ReadStructure(buffer, typeof(FontHandle2));
					}
					Marshal.FreeHGlobal(buffer);
				}
				// The previous font is selected back before the font handle is deleted and the HDC
				// is released, so the handle is not deleted while it is still selected.
				GdiNative.SelectObject(hdc, previousFont);
				GdiNative.DeleteObject(fontHandle);
				graphics.ReleaseHdc(hdc);
			}
		}
		finally
		{
			if (bitmap != null)
			{
				((IDisposable)bitmap).Dispose();
			}
		}

		return metrics;
	}
}
