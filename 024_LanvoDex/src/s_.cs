/*
 * Helpers for a partial class that convert between logical and device coordinates through LPtoDP
 * and DPtoLP on the handle from ᜈ().ᜏ(). They read integers and points from byte buffers,
 * advancing a caller-owned ref offset after each value so calls can be chained over one record.
 * They also fill structs from unmanaged memory, build bitmaps from pixel bytes inside a record,
 * compute line angles and query font metrics. The rectangle and size conversions all go through
 * the single-point conversions, so every result picks up their truncation to whole units.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class spr᫉ : spr⃡
{
	/// <summary>
	/// Fills each public field of target, in GetFields order, from consecutive memory at source,
	/// advancing by Marshal.SizeOf of each field. The struct is boxed once so reflection's SetValue
	/// changes that one object rather than a discarded copy. An array field takes as many elements
	/// as the last uint field read before it; an array with no uint before it gets zero elements.
	/// </summary>
	private ValueType ᜀ(IntPtr source, ValueType target)
	{
		object boxedTarget = target;
		Type targetType = target.GetType();
		IntPtr current = new IntPtr(source.ToInt64());
		FieldInfo[] fields = targetType.GetFields();
		uint elementCount = 0u;
		for (int fieldIndex = 0; fieldIndex < fields.Length; fieldIndex++)
		{
			FieldInfo field = fields[fieldIndex];
			Type fieldType = field.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList elements = new ArrayList();
				for (int elementIndex = 0; elementIndex < elementCount; elementIndex++)
				{
					object element = null;
					element = Marshal.PtrToStructure(current, elementType);
					elements.Add(element);
					current = new IntPtr(current.ToInt64() + elementSize);
				}
				Array values = elements.ToArray(elementType);
				field.SetValue(boxedTarget, values, BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(current, fieldType);
				field.SetValue(boxedTarget, value, BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					// The stored count applies to the next array field, so a uint field placed
					// after its array has no effect on that array.
					elementCount = (uint)value;
				}
				int fieldSize = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + fieldSize);
			}
		}
		target = (ValueType)boxedTarget;
		return target;
	}
	/// <summary>
	/// The input is truncated before conversion, so (2.7, 3.9) is mapped as (2, 3).
	/// </summary>
	private PointF ᜁ(PointF logicalPoint)
	{
		Point point = Point.Truncate(logicalPoint);
		sprᦌ[] points = new sprᦌ[]
		{
			sprᦌ.ᜀ(point)
		};
		spr᷋.LPtoDP(this.ᜈ().ᜏ(), points, 1);
		point = sprᦌ.ᜁ(points[0]);
		return point;
	}
	public RectangleF ᜁ(RectangleF logicalRect)
	{
		RectangleF deviceRect = RectangleF.Empty;
		deviceRect.Location = this.ᜁ(logicalRect.Location);
		deviceRect.Width = this.ᜄ(logicalRect.Width);
		deviceRect.Height = this.ᜃ(logicalRect.Height);
		return deviceRect;
	}
	/// <summary>
	/// Unlike ᜄ, this maps the single point (v, v) and does not subtract the mapped origin, so the
	/// result includes any offset in the mapping.
	/// </summary>
	private float ᜆ(float value)
	{
		Point point = new Point((int)value, (int)value);
		sprᦌ[] points = new sprᦌ[]
		{
			sprᦌ.ᜀ(point)
		};
		spr᷋.LPtoDP(this.ᜈ().ᜏ(), points, 1);
		point = sprᦌ.ᜁ(points[0]);
		return (float)point.X;
	}
	private float ᜅ(float value)
	{
		Point point = new Point((int)value, (int)value);
		sprᦌ[] points = new sprᦌ[]
		{
			sprᦌ.ᜀ(point)
		};
		spr᷋.LPtoDP(this.ᜈ().ᜏ(), points, 1);
		point = sprᦌ.ᜁ(points[0]);
		return (float)point.Y;
	}
	/// <summary>
	/// Converts a width by mapping (w, w) and the origin and subtracting, which cancels the offset.
	/// For example, if the mapping doubles and adds 10, then 5 maps to 20, the origin to 10, and
	/// the width is 10.
	/// </summary>
	private float ᜄ(float width)
	{
		PointF point = new PointF(width, width);
		PointF devicePoint = this.ᜁ(point);
		PointF deviceOrigin = this.ᜁ(PointF.Empty);
		float deviceWidth = devicePoint.X - deviceOrigin.X;
		return deviceWidth;
	}
	private float ᜃ(float height)
	{
		PointF point = new PointF(height, height);
		PointF devicePoint = this.ᜁ(point);
		PointF deviceOrigin = this.ᜁ(PointF.Empty);
		float deviceHeight = devicePoint.Y - deviceOrigin.Y;
		return deviceHeight;
	}
	private PointF ᜀ(PointF devicePoint)
	{
		Point point = Point.Truncate(devicePoint);
		sprᦌ[] points = new sprᦌ[]
		{
			sprᦌ.ᜀ(point)
		};
		spr᷋.DPtoLP(this.ᜈ().ᜏ(), points, 1);
		point = sprᦌ.ᜁ(points[0]);
		return point;
	}
	/// <summary>
	/// Mirror of ᜄ using DPtoLP, so the logical origin offset cancels in the difference.
	/// </summary>
	private float ᜂ(float width)
	{
		PointF point = new PointF(width, width);
		PointF logicalPoint = this.ᜀ(point);
		PointF logicalOrigin = this.ᜀ(PointF.Empty);
		float logicalWidth = logicalPoint.X - logicalOrigin.X;
		return logicalWidth;
	}
	private float ᜁ(float height)
	{
		PointF point = new PointF(height, height);
		PointF logicalPoint = this.ᜀ(point);
		PointF logicalOrigin = this.ᜀ(PointF.Empty);
		float logicalHeight = logicalPoint.Y - logicalOrigin.Y;
		return logicalHeight;
	}
	private RectangleF ᜀ(RectangleF deviceRect)
	{
		RectangleF logicalRect = RectangleF.Empty;
		logicalRect.Location = this.ᜀ(deviceRect.Location);
		logicalRect.Width = this.ᜂ(deviceRect.Width);
		logicalRect.Height = this.ᜁ(deviceRect.Height);
		return logicalRect;
	}
	/// <summary>
	/// Reads four Int32 values in sequence and passes them to the cfm constructor in that order.
	/// Offset advances by four steps even though only the result is returned.
	/// </summary>
	private cfm ᜀ(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		int size = spr⃡.jse;
		int first = BitConverter.ToInt32(data, offset);
		offset += size;
		int second = BitConverter.ToInt32(data, offset);
		offset += size;
		int third = BitConverter.ToInt32(data, offset);
		offset += size;
		int fourth = BitConverter.ToInt32(data, offset);
		offset += size;
		cfm bounds = new cfm(first, second, third, fourth);
		return bounds;
	}
	/// <summary>
	/// Reads count Int32 values starting at offset. A count of zero returns an empty array and
	/// leaves offset unchanged.
	/// </summary>
	private int[] ᜀ(byte[] data, int count, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 4));
		}
		int[] values = new int[count];
		int index = 0;
		while (index < count)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset += spr⃡.jse;
			values[index] = value;
			index++;
		}
		return values;
	}
	/// <summary>
	/// Each point reads x then y, relying on C#'s left-to-right argument evaluation, as 16-bit
	/// values when wide is false or 32-bit values when true.
	/// </summary>
	private System.Drawing.Point[] ᜀ(byte[] data, int count, ref int offset, bool wide)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		System.Drawing.Point[] points = new System.Drawing.Point[count];
		for (int index = 0; index < count; index++)
		{
			Point point = new Point(this.ᜀ(data, ref offset, wide), this.ᜀ(data, ref offset, wide));
			if (!wide)
			{
				// Narrow points are always passed through the logical-to-device conversion.
				points[index] = Point.Truncate(this.ᜁ((PointF)point));
			}
			else if (this.ᜈ().ᜂ().Width > 1f && count > 1360)
			{
				points[index] = Point.Truncate(this.ᜁ((PointF)point));
			}
			else
			{
				points[index] = Point.Truncate((PointF)point);
			}
		}
		return points;
	}
	/// <summary>
	/// Reads one signed coordinate and advances offset by the matching size, spr⃡.ᜃ for 16-bit or
	/// spr⃡.jse for 32-bit.
	/// </summary>
	private int ᜀ(byte[] data, ref int offset, bool wide)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		int size = ((!wide) ? spr⃡.ᜃ : spr⃡.jse);
		int value = ((!wide) ? BitConverter.ToInt16(data, offset) : BitConverter.ToInt32(data, offset));
		offset += size;
		return value;
	}

	/// <summary>
	/// A GetGraphicsMode result of zero or less, or a mode already equal to GM_ADVANCED, leaves the
	/// handle untouched.
	/// </summary>
	private void ᜄ()
	{
		int mode = spr᷋.GetGraphicsMode(this.ᜈ().ᜏ());
		if (mode <= 0)
		{
			return;
		}
		if ((GM_GraphicsMode)mode == GM_GraphicsMode.GM_ADVANCED)
		{
			return;
		}
		spr᷋.SetGraphicsMode(this.ᜈ().ᜏ(), 2);
	}
	private PointF[] ᜁ(cfi[] source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		PointF[] points = new PointF[source.Length];
		for (int index = 0; index < source.Length; index++)
		{
			points[index] = this.ᜁ(cfi.ᜀ(source[index]));
		}
		return points;
	}
	private PointF[] ᜀ(sprᦌ[] source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		PointF[] points = new PointF[source.Length];
		for (int index = 0; index < source.Length; index++)
		{
			// The same Width and 1360 test as in the point reader decides, per element, whether
			// points are converted or copied as they are.
			if (this.ᜈ().ᜂ().Width > 1f && source.Length > 1360)
			{
				points[index] = this.ᜁ(sprᦌ.ᜀ(source[index]));
			}
			else
			{
				points[index] = sprᦌ.ᜀ(source[index]);
			}
		}
		return points;
	}
	/// <summary>
	/// The vcu and vcv values are cast to int, which drops any fraction.
	/// </summary>
	private sprᦌ[] ᜀ(cfi[] source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		sprᦌ[] points = new sprᦌ[source.Length];
		for (int index = 0; index < source.Length; index++)
		{
			cfi point = source[index];
			points[index] = new sprᦌ((int)point.vcu, (int)point.vcv);
		}
		return points;
	}
	private PointF[] ᜀ(PointF[] source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		this.ᜈ().ᜃ();
		// The result is one element longer than source; index 0 holds the converted value from
		// ᜈ().ᜃ() and the source points follow unchanged.
		PointF[] points = new PointF[source.Length + 1];
		points[0] = this.ᜁ(this.ᜈ().ᜃ());
		Array.Copy(source, 0, points, 1, source.Length);
		return points;
	}
	private System.Drawing.Drawing2D.Matrix ᜀ(sprὣ transform)
	{
		// The six fields map in order to the Matrix elements m11, m12, m21, m22, dx and dy.
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(transform.vcr, transform.ᜁ, transform.ᜂ, transform.ᜃ, transform.ᜄ, transform.ᜅ);
		return matrix;
	}
	/// <summary>
	/// Returns the direction from the first point to the second in degrees within [0, 360), taken
	/// from acos of dx over the distance and negated when y2 &lt; y1. For example, (0, 0) to (0,
	/// -1) gives 90, then -90, then 270. Coincident points return 0.
	/// </summary>
	private float ᜀ(float x1, float y1, float x2, float y2)
	{
		double distance = Math.Sqrt(Math.Pow((double)(x2 - x1), 2.0) + Math.Pow((double)(y2 - y1), 2.0));
		float angle = 0f;
		if (distance != 0.0)
		{
			double cosine = (double)(x2 - x1) / distance;
			float radians = (float)Math.Acos(cosine);
			angle = (float)(radians / 3.1415926535897931 * 180.0);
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
	/// The value from ᜈ().ᜃ() is read before and after ArcTo. The earlier value is handed back
	/// through ᜈ().ᜀ, and the later one is returned as the arc end.
	/// </summary>
	private PointF ᜀ(System.Drawing.Rectangle bounds, System.Drawing.Point endPoint)
	{
		PointF previousPosition = this.ᜈ().ᜃ();
		spr᷋.ArcTo(this.ᜈ().ᜏ(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, endPoint.X, endPoint.Y, endPoint.X, endPoint.Y);
		PointF arcEnd = this.ᜈ().ᜃ();
		this.ᜈ().ᜀ(previousPosition);
		return arcEnd;
	}
	private Image ᜀ(int offset, uint size, IntPtr record, IntPtr info, sprK header, int usage)
	{
		// The offset is moved back by two spr⃡.jse steps before being added to the record address
		// to locate the pixel bytes.
		offset -= 2 * spr⃡.jse;
		IntPtr bits = new IntPtr(record.ToInt64() + offset);
		byte[] pixels = new byte[size];
		Marshal.Copy(bits, pixels, 0, pixels.Length);
		Bitmap bitmap = new Bitmap(header.ᜁ, header.ᜂ, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
		System.Drawing.Imaging.BitmapData bitmapData = new System.Drawing.Imaging.BitmapData();
		System.Drawing.Rectangle area = new System.Drawing.Rectangle(0, 0, header.ᜁ, header.ᜂ);
		bitmap.LockBits(area, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, bitmapData);
		long bufferLength = (long)Math.Abs(bitmapData.Stride) * (long)bitmapData.Height;
		// Copies the smaller of the supplied byte count and the locked buffer size. For a 4×2
		// bitmap with stride 16 and size 40, only 32 bytes are copied.
		int copyLength = (int)Math.Min((long)pixels.Length, bufferLength);
		Marshal.Copy(pixels, 0, bitmapData.Scan0, copyLength);
		bitmap.UnlockBits(bitmapData);
		// Rotate180FlipX flips the image vertically, reversing the row order of the copied data.
		bitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
		// The stream is not disposed, because Image.FromStream needs it open for the life of the
		// returned image.
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
		bitmap.Dispose();
		return Image.FromStream(stream);
	}
	private Bitmap ᜁ(int offset, uint size, IntPtr record, IntPtr info, int usage)
	{
		offset -= 2 * spr⃡.jse;
		IntPtr bits = new IntPtr(record.ToInt64() + offset);
		byte[] pixels = new byte[size];
		Marshal.Copy(bits, pixels, 0, pixels.Length);
		// The same memory is passed as both header and info arguments. If creation fails, null is
		// returned.
		IntPtr hBitmap = spr᷋.CreateDIBitmap(this.ᜈ().ᜏ(), info, 4u, pixels, info, (uint)usage);
		Bitmap bitmap = null;
		if (hBitmap != IntPtr.Zero)
		{
			bitmap = Image.FromHbitmap(hBitmap);
			bitmap = bitmap.Clone() as Bitmap;
		}
		// The GDI handle is deleted once the managed Bitmap has been built, so the returned image
		// does not depend on it.
		spr᷋.DeleteObject(hBitmap);
		return bitmap;
	}
	/// <summary>
	/// Returns the raw handle from CreateDIBitmap, so the caller owns it and must delete it.
	/// </summary>
	private IntPtr ᜀ(int offset, uint size, IntPtr record, IntPtr info, int usage)
	{
		offset -= 2 * spr⃡.jse;
		IntPtr bits = new IntPtr(record.ToInt64() + offset);
		byte[] pixels = new byte[size];
		Marshal.Copy(bits, pixels, 0, pixels.Length);
		return spr᷋.CreateDIBitmap(this.ᜈ().ᜏ(), info, 4u, pixels, info, (uint)usage);
	}
	/// <summary>
	/// Returns the absolute device height for a height of either sign.
	/// </summary>
	private float ᜀ(float height)
	{
		height = Math.Abs(height);
		float deviceHeight = this.ᜃ(height);
		float absoluteHeight = Math.Abs(deviceHeight);
		return absoluteHeight;
	}
	/// <summary>
	/// Selects the font into a throwaway 1×1 bitmap's DC. It first calls spr᷋.ᜀ with size 0 to
	/// learn the buffer size, then fills the buffer and parses it. If either call returns 0,
	/// default metrics are returned.
	/// </summary>
	private sprᡟ ᜀ(Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		sprᡟ metrics = default(sprᡟ);
		IntPtr hFont = font.ToHfont();
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				IntPtr hdc = graphics.GetHdc();
				IntPtr previousFont = spr᷋.SelectObject(hdc, hFont);
				int bufferSize = spr᷋.ᜀ(hdc, 0, IntPtr.Zero);
				if (bufferSize != 0)
				{
					IntPtr buffer = Marshal.AllocHGlobal(bufferSize);
					bufferSize = spr᷋.ᜀ(hdc, bufferSize, buffer);
					if (bufferSize != 0)
					{
						metrics = (sprᡟ)this.ᜀ(buffer, typeof(sprᡟ));
					}
					Marshal.FreeHGlobal(buffer);
				}
				// The previous font is reselected before hFont is deleted, since a font still
				// selected into a DC should not be deleted. The DC is released last.
				spr᷋.SelectObject(hdc, previousFont);
				spr᷋.DeleteObject(hFont);
				graphics.ReleaseHdc(hdc);
			}
		}
		return metrics;
	}
}
