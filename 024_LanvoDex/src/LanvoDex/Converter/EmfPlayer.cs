/*
 * Helpers for playing back EMF records: they turn record points and transforms into GDI+ types,
 * copy DIB bits out of record memory into bitmaps or GDI handles, and work out where and how text
 * is drawn. Most of them go through Surface(): its aayv() handle is passed to GDI calls such as
 * GetGraphicsMode, ArcTo, GetTextExtentPoint32 and CreateDIBitmap, and its aaze() position is read
 * by several helpers. GetStringFormat shifts the text origin and builds a StringFormat from the
 * surface's alignment flags. RenderText takes that format and either adds the text to a path or
 * draws it. The three DIB helpers all reduce the given offset by twice EmfRecordBase.ojo before
 * reading from the record pointer.
 */
using String = System.String;
using System;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Native;
using LanvoDex.TrueType;
using LanvoDex.General;
using Spire.License;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.FileAttachments;
using LanvoDex.Adapter;
using LanvoDex.Utilities;
using LanvoDex.Fields;
using LanvoDex.Annotations;
using LanvoDex.Actions;
using LanvoDex.Widget;
using Spire.Preview;
using System.Drawing;
using System.Web;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Image = System.Drawing.Image;


#nullable disable
namespace LanvoDex.Converter;
#pragma warning disable
internal partial class EmfPlayer : EmfRecordBase
{
	/// <summary>
	/// Switches to advanced mode (value 2) only when GetGraphicsMode reports a positive mode other
	/// than GM_ADVANCED. A zero or negative result is taken as failure, and nothing is changed.
	/// </summary>
	private void EnsureAdvancedGraphicsMode()
	{
		int mode = GdiNative.GetGraphicsMode(Surface().aayv());
		if (mode <= 0)
		{
			return;
		}
		GM_GraphicsMode graphicsMode = (GM_GraphicsMode)mode;
		if (graphicsMode != GM_GraphicsMode.GM_ADVANCED)
		{
			GdiNative.SetGraphicsMode(Surface().aayv(), 2);
		}
	}

	/// <summary>
	/// Maps each point through LogicalToDevicePoint, keeping order and length. A null array throws,
	/// and an empty one gives an empty result.
	/// </summary>
	private PointF[] LogicalToDevicePoints(spr4116[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 5));
		}
		PointF[] pointFArray = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			pointFArray[i] = LogicalToDevicePoint(spr4116.amiu(points[i]));
		}
		return pointFArray;
	}

	private PointF[] ToPointArray(DevicePoint[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		PointF[] pointFArray = new PointF[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			// Points go through LogicalToDevicePoint only when aaza()'s width is above 1 and there
			// are more than 1360 points. Otherwise they are converted as they stand. The test is
			// repeated for each element.
			if (Surface().aaza().Width > 1f && points.Length > 1360)
			{
				pointFArray[i] = LogicalToDevicePoint(DevicePoint.amiq(points[i]));
			}
			else
			{
				pointFArray[i] = DevicePoint.amiq(points[i]);
			}
		}
		return pointFArray;
	}

	private DevicePoint[] ToDevicePoints(spr4116[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		DevicePoint[] result = new DevicePoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			spr4116 point = points[i];
			// If the coordinates are fractional, the int cast truncates toward zero, e.g. 3.7
			// becomes 3 and -3.7 becomes -3.
			result[i] = new DevicePoint((int)point.amir, (int)point.amis);
		}
		return result;
	}

	private PointF[] PrependCurrentPosition(PointF[] points)
	{
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		Surface().aaze();
		PointF[] pointFArray = new PointF[points.Length + 1];
		// Element 0 is the surface's current position mapped to device space, and the given points
		// follow unchanged. So n points give n+1, and a figure drawn from the result starts at the
		// current position.
		pointFArray[0] = LogicalToDevicePoint(Surface().aaze());
		Array.Copy(points, 0, pointFArray, 1, points.Length);
		return pointFArray;
	}

	private Matrix ToMatrix(spr2105 transform)
	{
		// The six record fields fill the matrix in order: m11, m12, m21, m22, dx, dy.
		Matrix matrix = new Matrix(transform.amho, transform.amhp, transform.amhq, transform.amhr, transform.amhs, transform.amht);
		return matrix;
	}

	/// <summary>
	/// Gets the direction from (x1,y1) to (x2,y2) in degrees from the arccosine of dx over the
	/// distance, negates it when y2 &lt; y1, then wraps negatives by adding 360. Coincident points
	/// return 0. Example: (0,0) to (0,-1) gives acos(0) = 90, negated to -90, returned as 270.
	/// </summary>
	private float GetAngle(float x1, float y1, float x2, float y2)
	{
		double distance = Math.Sqrt(Math.Pow(x2 - x1, 2.0) + Math.Pow(y2 - y1, 2.0));
		float angle = 0f;
		if (distance == 0.0)
		{
			return angle;
		}
		double cosine = (x2 - x1) / distance;
		float radians = (float)Math.Acos(cosine);
		angle = (float)(radians / Math.PI * 180.0);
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
	/// ArcTo is used here to find where the arc ends. The aaze() position is read before and after
	/// the call, and the earlier value is handed back to aayx(). The radial point is passed as both
	/// start and end.
	/// </summary>
	private PointF GetArcEndPoint(Rectangle bounds, Point point)
	{
		PointF pointF = Surface().aaze();
		GdiNative.ArcTo(Surface().aayv(), bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, point.X, point.Y, point.X, point.Y);
		PointF result = Surface().aaze();
		Surface().aayx(pointF);
		return result;
	}

	private Image CreateImageFromBits(int offset, uint size, IntPtr record, nint header, DibRecord info, int usage)
	{
		// The other two DIB helpers make the same offset adjustment, so all three expect offsets
		// measured the same way.
		offset -= 2 * EmfRecordBase.ojo;
		nint source = new IntPtr(record.ToInt64() + offset);
		byte[] array = new byte[size];
		Marshal.Copy(source, array, 0, array.Length);
		Bitmap bitmap = new Bitmap(info.amnh, info.amni, PixelFormat.Format32bppPArgb);
		BitmapData bitmapdata = new BitmapData();
		Rectangle rect = new Rectangle(0, 0, info.amnh, info.amni);
		// The bytes are written as 32bpp premultiplied ARGB rows, and the copy is capped at stride
		// times height, so surplus bytes are dropped. Rotate180FlipX amounts to a vertical flip,
		// which reverses the row order.
		bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb, bitmapdata);
		Marshal.Copy(array, 0, bitmapdata.Scan0, Math.Min(array.Length, Math.Abs(bitmapdata.Stride) * bitmapdata.Height));
		bitmap.UnlockBits(bitmapdata);
		bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Png);
		bitmap.Dispose();
		// The PNG round trip leaves the MemoryStream open, which Image.FromStream needs for as
		// long as the image lives.
		Image result = Image.FromStream(memoryStream);
		return result;
	}

	private Bitmap CreateBitmapFromDib(int offset, uint size, IntPtr record, nint header, int usage)
	{
		offset -= 2 * EmfRecordBase.ojo;
		nint source = new IntPtr(record.ToInt64() + offset);
		byte[] array = new byte[size];
		Marshal.Copy(source, array, 0, array.Length);
		nint val = GdiNative.CreateDIBitmap(Surface().aayv(), header, 4u, array, header, (uint)usage);
		Bitmap bitmap = null;
		if (val != IntPtr.Zero)
		{
			// The GDI bitmap is copied into a managed Bitmap and cloned before its handle is
			// deleted. A failed CreateDIBitmap returns null.
			bitmap = Image.FromHbitmap(val);
			bitmap = bitmap.Clone() as Bitmap;
		}
		GdiNative.DeleteObject(val);
		return bitmap;
	}

	private nint CreateDibHandle(int offset, uint size, IntPtr record, nint header, int usage)
	{
		offset -= 2 * EmfRecordBase.ojo;
		nint source = new IntPtr(record.ToInt64() + offset);
		byte[] array = new byte[size];
		Marshal.Copy(source, array, 0, array.Length);
		// Unlike CreateBitmapFromDib, this does not delete the handle, so the caller owns it.
		nint handle = GdiNative.CreateDIBitmap(Surface().aayv(), header, 4u, array, header, (uint)usage);
		return handle;
	}

	private float AbsoluteDeviceHeight(float height)
	{
		// Absolute values are taken before and after LogicalToDeviceHeight, so the result is
		// non-negative whatever sign the record or the mapping uses.
		height = Math.Abs(height);
		float deviceHeight = LogicalToDeviceHeight(height);
		float result = Math.Abs(deviceHeight);
		return result;
	}

	private FontMetrics GetFontMetrics(Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		FontMetrics result = default(FontMetrics);
		// ToHfont makes a GDI font that is deleted at the end; the 1x1 bitmap only supplies a DC
		// to select it into. gms is called first with size 0 to get the buffer size, then to fill
		// the buffer. A zero result at either step leaves the metrics at default. The old font is
		// selected back before deleting and releasing.
		nint fontHandle = font.ToHfont();
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				nint hdc = graphics.GetHdc();
				nint oldFont = GdiNative.SelectObject(hdc, fontHandle);
				int size = GdiNative.gms(hdc, 0, IntPtr.Zero);
				if (size != 0)
				{
					nint buffer = Marshal.AllocHGlobal(size);
					size = GdiNative.gms(hdc, size, buffer);
					if (size != 0)
					{
						result = (FontMetrics)__n5feceb66ffc86f38d952786c(buffer, typeof(FontMetrics));
					}
					Marshal.FreeHGlobal(buffer);
				}
				GdiNative.SelectObject(hdc, oldFont);
				GdiNative.DeleteObject(fontHandle);
				graphics.ReleaseHdc(hdc);
			}
		}
		return result;
	}

	private StringFormat GetStringFormat(string text, FontMetrics metrics, ref PointF origin)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		SizeRecord extent = default(SizeRecord);
		GdiNative.GetTextExtentPoint32(Surface().aayv(), text, text.Length, out extent);
		float width = LogicalToDeviceWidth((float)extent.amjj);
		TA_TEXT_ALIGN textAlign = Surface().aazh();
		StringFormat format = StringFormat.GenericTypographic.Clone() as StringFormat;
		// With TA_UPDATECP, the surface's current position replaces the origin passed in.
		if ((textAlign & TA_TEXT_ALIGN.TA_UPDATECP) != 0)
		{
			origin = LogicalToDevicePoint(Surface().aaze());
		}
		// Masking with TA_CENTER keeps the horizontal bits. Center moves the origin left by half
		// the measured width, e.g. width 40 at x=100 gives 80, and right moves it by the full
		// width.
		TA_TEXT_ALIGN horizontal = textAlign & TA_TEXT_ALIGN.TA_CENTER;
		if (horizontal == TA_TEXT_ALIGN.TA_CENTER)
		{
			format.Alignment = StringAlignment.Center;
			origin.X -= width / 2f;
		}
		else if (horizontal == TA_TEXT_ALIGN.TA_RIGHT)
		{
			format.Alignment = StringAlignment.Far;
			origin.X -= width;
		}
		else if (horizontal == 0)
		{
			format.Alignment = StringAlignment.Near;
		}
		TA_TEXT_ALIGN vertical = textAlign & TA_TEXT_ALIGN.TA_BASELINE;
		if (vertical == TA_TEXT_ALIGN.TA_BASELINE)
		{
			Font font = okm;
			// The ascent in points is size times cell ascent over em height; e.g. 12pt with ascent
			// 1854 and em 2048 gives about 10.86, and the origin rises by that plus 0.5.
			float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
			origin.Y -= ascent + 0.5f;
			format.LineAlignment = StringAlignment.Center;
		}
		else if (vertical == TA_TEXT_ALIGN.TA_BOTTOM)
		{
			float offset = metrics.amsq.amjc - metrics.amsq.amje;
			origin.Y -= offset;
			format.LineAlignment = StringAlignment.Far;
		}
		else if (vertical == 0)
		{
			format.LineAlignment = StringAlignment.Near;
		}
		if ((textAlign & TA_TEXT_ALIGN.TA_RTLREADING) != 0)
		{
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		return format;
	}

	private void RenderText(string text, StringFormat format, RectangleF layoutRect, FontMetrics metrics, float[] widths)
	{
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		if (format == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 11));
		}
		Font font;
		// Uses okm, falling back to aayy(). When aazf() is true, the text goes into the path from
		// aazb() instead of being drawn. With no font, nothing happens.
		if (okm == null)
		{
			font = Surface().aayy();
		}
		else
		{
			font = okm;
		}
		if (Surface().aazf() && font != null)
		{
			Surface().aazb().AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, layoutRect.Location, format);
			return;
		}
		if (font == null)
		{
			return;
		}
		using (Brush brush = new SolidBrush(Surface().aazi()))
		{
			// When widths are given for right-to-left text that is not near-aligned, the caller's
			// StringFormat is changed in place, ending with Far alignment.
			if (widths != null)
			{
				RectangleF rect = layoutRect;
				bool rightToLeft = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
				if (format.Alignment != StringAlignment.Near && rightToLeft)
				{
					float totalWidth = 0f;
					for (int i = 0; i < widths.Length; i++)
					{
						totalWidth += widths[i];
					}
					if (format.Alignment == StringAlignment.Center)
					{
						rect.X += (rect.Width - totalWidth) / 2f;
						format.Alignment = StringAlignment.Near;
					}
					else
					{
						bool alignedToEnd = rightToLeft ? format.Alignment == StringAlignment.Near : format.Alignment == StringAlignment.Far;
						if (alignedToEnd)
						{
							rect.X += rect.Width - totalWidth;
						}
					}
					format.Alignment = rightToLeft ? StringAlignment.Far : StringAlignment.Near;
				}
			}
			// A nonzero okl is used as the extra vai argument first, then a nonzero aazn().
			// Otherwise the overload without it is used.
			if (okl != 0f)
			{
				ojz().vai(text, font, brush, layoutRect, format, okl);
			}
			else if (Surface().aazn() != 0f)
			{
				ojz().vai(text, font, brush, layoutRect, format, Surface().aazn());
			}
			else
			{
				ojz().vai(text, font, brush, layoutRect, format);
			}
		}
		if (Surface().aazn() != 0f)
		{
			ojz().vai(Surface().aayw());
		}
	}

	private MAPPING_MODE GetMapMode()
	{
		// The raw GDI result is cast unchecked, so a failure value of 0 becomes an enum value of
		// 0.
		int mapMode = GdiNative.GetMapMode(Surface().aayv());
		return (MAPPING_MODE)mapMode;
	}

	private byte[] ReadBytes(nint source, int length)
	{
		// A null source yields a zero-filled array of the requested length, and a negative length
		// throws here.
		byte[] result = new byte[length];
		if (source != IntPtr.Zero)
		{
			Marshal.Copy(source, result, 0, length);
		}
		return result;
	}
}

#pragma warning restore
