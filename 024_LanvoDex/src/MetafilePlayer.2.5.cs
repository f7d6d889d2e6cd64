/*
 * Replays individual metafile records: each handler marshals a record structure from the record
 * pointer, finds embedded data such as bitmaps, text and spacing arrays at offsets from that same
 * pointer, and converts logical coordinates to device coordinates with GDI LPtoDP before drawing
 * or storing objects. The font and pattern-brush handlers put what they create into an indexed
 * table reached through DeviceContextProperty(). The font handler also keeps its last font in oqq,
 * which the text handler uses in place of the context's default font. Several handlers pass the
 * value of DeviceContextProperty().abks() as the device context to native GDI calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using ETO = LanvoDex.Native.ETO;

internal partial class MetafilePlayer : RecordRendererBase {
	private void DrawImageRecord(IntPtr recordPtr)
	{
		ImageRecord record = (ImageRecord)ReadStructure(recordPtr, typeof(ImageRecord));
		// The offset stored in the record is reduced by twice zalnenor before it is added to
		// recordPtr; every embedded-data offset in this file is resolved the same way.
		int offset = record.anbg - 2 * zalnenor;
		IntPtr sourcePtr = new IntPtr(recordPtr.ToInt64() + offset);
		int sourceInfoSize = record.anbi;
		uint sourceBitsSize = record.anbj;
		Bitmap image = null;
		// A bitmap is decoded only when both the header size and the bits size are positive;
		// otherwise image stays null and nothing is drawn.
		if (sourceInfoSize > 0 && sourceBitsSize > 0)
		{
			image = __n4fc82b26aecb47d2868c4efb(sourceInfoSize, sourceBitsSize, recordPtr, sourcePtr, record.anbf);
		}
		offset = record.anbn - 2 * zalnenor;
		IntPtr maskPtr = new IntPtr(recordPtr.ToInt64() + offset);
		ReadStructure(maskPtr, typeof(BitmapInfo));
		int maskInfoSize = record.anbp;
		uint maskBitsSize = record.anbq;
		Bitmap mask = null;
		if (maskInfoSize > 0 && maskBitsSize > 0)
		{
			mask = __n4fc82b26aecb47d2868c4efb(maskInfoSize, maskBitsSize, recordPtr, maskPtr, 1);
		}
		// Both rectangles take width anay and height anaz; only their locations differ (anaw/anax
		// against anbb/anbc).
		Rectangle rectangle = new Rectangle(record.anaw, record.anax, record.anay, record.anaz);
		Rectangle rectangle2 = new Rectangle(record.anbb, record.anbc, record.anay, record.anaz);
		// The conversion returns float values; Truncate drops the fractions toward zero before
		// drawing.
		rectangle = Rectangle.Truncate(LogicalToDeviceRectangle(rectangle));
		rectangle2 = Rectangle.Truncate(LogicalToDeviceRectangle(rectangle2));
		// A zero or negative device height, for example one flipped by the mapping, skips this
		// call.
		if (rectangle.Height > 0)
		{
			ActiveBrush().rxj(new LineSpan(rectangle.Location.Y, rectangle.Height));
		}
		// The decoded bitmap is disposed right after the single draw call that uses it.
		if (image != null)
		{
			oqd().vll(image, DeviceContextProperty().abkw(), rectangle, rectangle2, (uint)record.anba);
			image.Dispose();
		}
		if (mask != null)
		{
			mask.Dispose();
		}
	}

	private void SelectFontRecord(IntPtr recordPtr)
	{
		FontRecord obj = (FontRecord)ReadStructure(recordPtr, typeof(FontRecord));
		// For example, the face name "Arial (TrueType)" becomes "Arial".
		string text = TrimArgumentList(obj.ancg.ance);
		float num = obj.ancg.anbr;
		num = __n4a44dc15364204a80fe80e90(num);
		// A converted size of zero or less returns early, so oqq and the indexed table keep their
		// earlier entries.
		if (num <= 0f)
		{
			return;
		}
		FontStyle fontStyle = FontStyle.Regular;
		if (obj.ancg.anbw)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (obj.ancg.anbx)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (obj.ancg.anby)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// Only weights above 600 count as bold, so 600 stays regular and 700 becomes bold.
		if ((int)obj.ancg.anbv > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		Font font = null;
		try
		{
			font = new Font(text, num, fontStyle);
		}
		catch (ArgumentException ex)
		{
			// Only an exception with this exact message gets an italic retry. Any other
			// ArgumentException leaves font null, and that null is then stored in oqq and in the
			// table.
			if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 6))
			{
				font = new Font(text, num, FontStyle.Italic);
			}
		}
		oqq = font;
		FontEntry value = new FontEntry(font, obj.ancg);
		int index = obj.ancf;
		// The entry is stored at the object index taken from the record, so later records can
		// refer to it.
		DeviceContextProperty().abkr().aiga(value, index);
	}

	private void DrawTextRecord(IntPtr recordPtr, bool isUnicode)
	{
		TextRecord record = (TextRecord)ReadStructure(recordPtr, typeof(TextRecord));
		RectangleF rectangleF = RecordReader.amug(record.anch);
		PointF pointF = NativePoint.amtq(record.ancl.ancm);
		if (pointF.Y < 0f && pointF.X >= 0f)
		{
			DeviceContextProperty().abku(-DeviceContextProperty().ablk());
		}
		PointF devicePoint = LogicalToDevicePoint(pointF);
		int count = record.ancl.ancn;
		int num = record.ancl.anco - 2 * zalnenor;
		IntPtr textPtr = new IntPtr(recordPtr.ToInt64() + num);
		// Unicode records use two bytes per character, so a count of 5 copies 10 bytes;
		// single-byte records copy exactly count bytes.
		int byteCount = isUnicode ? count * 2 : count;
		byte[] array = new byte[byteCount];
		Marshal.Copy(textPtr, array, 0, byteCount);
		float[] widths = null;
		// A positive spacing offset means a per-character advance array follows; count integers
		// are read and each one is scaled to device units.
		if (record.ancl.ancr > 0)
		{
			int num2 = record.ancl.ancr - 2 * zalnenor;
			IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + num2);
			int[] array2 = new int[count];
			Marshal.Copy(spacingPtr, array2, 0, count);
			int length = array2.Length;
			widths = new float[length];
			for (int i = 0; i < length; i++)
			{
				widths[i] = DeviceWidth(array2[i]);
			}
		}
		string text;
		if (!isUnicode)
		{
			text = Encoding.UTF8.GetString(array);
		}
		else
		{
			text = Encoding.Unicode.GetString(array);
		}
		// Empty text returns before any font, format or fill work is done.
		if (text == null || text.Length == 0)
		{
			return;
		}
		Font font;
		if (oqq == null)
		{
			font = DeviceContextProperty().abkv();
		}
		else
		{
			font = oqq;
		}
		GraphicsContext graphicsContext = __n4a44dc15364204a80fe80e90(font);
		PointF location = devicePoint;
		// The location is passed by ref, so the helper can move the drawing origin; the moved
		// value becomes the rectangle's location.
		StringFormat stringFormat = __n4a44dc15364204a80fe80e90(text, graphicsContext, ref location);
		rectangleF.Location = location;
		ETO eTO = (ETO)record.ancl.ancp;
		// When neither OPAQUE nor CLIPPED is set, the text draws unclipped and unwrapped, so it is
		// not confined to the record rectangle.
		if ((eTO & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		}
		else
		{
			RecordReader.amug(record.ancl.ancq);
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
			// With OPAQUE set, the rectangle is filled with a solid brush in the color from
			// DeviceContextProperty().ablh() before the text is drawn.
			if ((eTO & ETO.OPAQUE) != 0)
			{
				Brush brush = new SolidBrush(DeviceContextProperty().ablh());
				try
				{
					oqd().vll(brush, new RectangleF[1] { rectangleF });
				}
				finally
				{
					if (brush != null)
					{
						((IDisposable)brush).Dispose();
					}
				}
			}
		}
		// Glyph-index text holds glyph ids rather than characters, so it is remapped through the
		// font before drawing.
		if ((eTO & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = MapCharsToGlyphs(text, font);
		}
		if ((eTO & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Whitespace-only text is not drawn, although any opaque fill above has already been
		// painted.
		if (!string.IsNullOrEmpty(text.Trim()))
		{
			DrawString(text, stringFormat, rectangleF, graphicsContext, widths);
			if (rectangleF.Height > 0f)
			{
				PointF spanLocation = rectangleF.Location;
				SpanRecord value = new SpanRecord(spanLocation.Y, rectangleF.Height);
				ActivePen().zeb(value);
			}
			// When bit 0 of able() is set, the record is also replayed through native ExtTextOut
			// with its original logical reference point, options and clip rectangle.
			if (((int)DeviceContextProperty().able() & 1) > 0)
			{
				int num3 = record.ancl.ancr - 2 * zalnenor;
				IntPtr lpDx = new IntPtr(recordPtr.ToInt64() + num3);
				NativePoint reference = record.ancl.ancm;
				bool succeeded = GdiApi.ExtTextOut(DeviceContextProperty().abks(), reference.amtn, reference.amto, record.ancl.ancp, ref record.ancl.ancq, text, count, lpDx);
				RecordRendererBase.__n4a44dc15364204a80fe80e90(succeeded);
			}
		}
		// Reached only on the non-empty path, which is the only path that creates the format.
		stringFormat.Dispose();
	}

	private void FillPatternBrushRecord(IntPtr recordPtr)
	{
		TextureRecord obj = (TextureRecord)ReadStructure(recordPtr, typeof(TextureRecord));
		int num = obj.ancu - 2 * zalnenor;
		IntPtr bitmapPtr = new IntPtr(recordPtr.ToInt64() + num);
		ReadStructure(bitmapPtr, typeof(BitmapInfo));
		int infoSize = obj.ancw;
		uint bitsSize = obj.ancx;
		Bitmap image = __n4fc82b26aecb47d2868c4efb(infoSize, bitsSize, recordPtr, bitmapPtr, obj.anct);
		// When decoding yields no bitmap, no brush is stored at that index.
		if (image != null)
		{
			TextureBrush textureBrush = new TextureBrush(image);
			int index = obj.ancs;
			DeviceContextProperty().abkr().aiga(textureBrush, index);
		}
	}

	private void SetStretchModeRecord(IntPtr recordPtr)
	{
		StretchModeRecord obj = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
		GdiApi.SetStretchBltMode(DeviceContextProperty().abks(), obj.amua);
	}

	private void SetLayoutRecord(IntPtr recordPtr)
	{
		// The layout record has the same single-field shape as the stretch-mode record, so its
		// structure is reused here.
		StretchModeRecord obj = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
		GdiApi.SetLayout(DeviceContextProperty().abks(), obj.amua);
	}

	private void DrawPenLineRecord(IntPtr recordPtr)
	{
		PenRecord obj = (PenRecord)ReadStructure(recordPtr, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(obj.ancz);
		PointF pointF = LogicalToDevicePoint(NativePoint.amtq(obj.ancy));
		// Both endpoints are the same device point, so the pen draws a zero-length line at the
		// record's position.
		PointF[] points = new PointF[2] { pointF, pointF };
		Pen pen = new Pen(color);
		try
		{
			oqd().vll(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	private void ClearMetaRegion(IntPtr recordPtr)
	{
		// The record contents are not read; only the device context is used.
		GdiApi.SetMetaRgn(DeviceContextProperty().abks());
	}

	private string MapCharsToGlyphs(string text, Font font)
	{
		Type0FontBuilder fontCharacterCollection = new Type0FontBuilder(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
		((FontBase)fontCharacterCollection).__n19581e27de7ced00ff1ce50b();
		FontMetrics metrics = fontCharacterCollection.ryn();
		string result = string.Empty;
		string source = text;
		// Each character is replaced by the char value of its glyph entry, so the result has the
		// same length as the input.
		for (int i = 0; i < source.Length; i++)
		{
			char character = source[i];
			GlyphEntry glyph = metrics.zfz((int)character);
			result = result + (char)glyph.acvf;
		}
		return result;
	}

	private string TrimArgumentList(string name)
	{
		int num = name.IndexOf('(');
		// A parenthesis at index 0, or no parenthesis at all, leaves the name unchanged and
		// untrimmed.
		if (num > 0)
		{
			name = name.Substring(0, num);
			name = name.Trim();
		}
		return name;
	}

	private void SkipRecordData(byte[] data, EmfPlusRecordType recordType)
	{
	}

	private ValueType ReadStructure(IntPtr pointer, Type structureType)
	{
		if (structureType == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}

	private ValueType ReadStructureFields(IntPtr pointer, ValueType structure)
	{
		// The structure is boxed once so that FieldInfo.SetValue changes this box; setting fields
		// on the unboxed struct parameter would change only a temporary copy.
		object value = structure;
		Type type = structure.GetType();
		IntPtr intPtr = new IntPtr(pointer.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint count = 0u;
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo fieldInfo = fields[i];
			Type fieldType = fieldInfo.FieldType;
			// Fields are read one after another from a moving pointer. An array field reads as
			// many elements as the most recent uint field held, so a uint 3 followed by a Point[]
			// reads three points; with no earlier uint, the array is empty.
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				for (long j = 0L; j < count; j++)
				{
					object item = Marshal.PtrToStructure(intPtr, elementType);
					arrayList.Add(item);
					intPtr = new IntPtr(intPtr.ToInt64() + elementSize);
				}
				Array array = arrayList.ToArray(elementType);
				fieldInfo.SetValue(value, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object data = Marshal.PtrToStructure(intPtr, fieldType);
				fieldInfo.SetValue(value, data, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)data;
				}
				int size = Marshal.SizeOf(fieldType);
				intPtr = new IntPtr(intPtr.ToInt64() + size);
			}
		}
		structure = (ValueType)value;
		return structure;
	}

	private PointF LogicalToDevicePoint(PointF point)
	{
		// The point is truncated toward zero before LPtoDP, so (10.7, -3.2) is converted as (10,
		// -3).
		Point devicePoint = Point.Truncate(point);
		NativePoint[] array = new NativePoint[1] { NativePoint.amtq(devicePoint) };
		GdiApi.LPtoDP(DeviceContextProperty().abks(), array, 1);
		devicePoint = NativePoint.amtp(array[0]);
		return devicePoint;
	}

	public RectangleF LogicalToDeviceRectangle(RectangleF rectangle)
	{
		RectangleF empty = RectangleF.Empty;
		empty.Location = LogicalToDevicePoint(rectangle.Location);
		empty.Width = DeviceWidth(rectangle.Width);
		empty.Height = DeviceHeight(rectangle.Height);
		return empty;
	}

	private float LogicalToDeviceX(float value)
	{
		// The value goes into both coordinates and only X is returned, so the result still
		// includes the mapping's translation.
		Point point = new Point((int)value, (int)value);
		NativePoint[] array = new NativePoint[1] { NativePoint.amtq(point) };
		GdiApi.LPtoDP(DeviceContextProperty().abks(), array, 1);
		point = NativePoint.amtp(array[0]);
		return point.X;
	}

	private float LogicalToDeviceY(float value)
	{
		Point point = new Point((int)value, (int)value);
		NativePoint[] array = new NativePoint[1] { NativePoint.amtq(point) };
		GdiApi.LPtoDP(DeviceContextProperty().abks(), array, 1);
		point = NativePoint.amtp(array[0]);
		return point.Y;
	}

	private float DeviceWidth(float value)
	{
		// Subtracting the transformed origin cancels translation and leaves only scale. With a
		// mapping of x*2+100, a value of 5 maps to 110, the origin maps to 100, and the width is
		// 10; a negative scale gives a negative width.
		PointF pointF = new PointF(value, value);
		PointF pointF2 = LogicalToDevicePoint(pointF);
		PointF pointF3 = LogicalToDevicePoint(PointF.Empty);
		float result = pointF2.X - pointF3.X;
		return result;
	}

	private float DeviceHeight(float value)
	{
		PointF pointF = new PointF(value, value);
		PointF pointF2 = LogicalToDevicePoint(pointF);
		PointF pointF3 = LogicalToDevicePoint(PointF.Empty);
		float result = pointF2.Y - pointF3.Y;
		return result;
	}

	private PointF DeviceToLogicalPoint(PointF point)
	{
		// This mirrors LogicalToDevicePoint with DPtoLP and also truncates its input to integers
		// first.
		Point logicalPoint = Point.Truncate(point);
		NativePoint[] array = new NativePoint[1] { NativePoint.amtq(logicalPoint) };
		GdiApi.DPtoLP(DeviceContextProperty().abks(), array, 1);
		logicalPoint = NativePoint.amtp(array[0]);
		return logicalPoint;
	}

	private float DeviceToLogicalWidth(float value)
	{
		PointF pointF = new PointF(value, value);
		PointF pointF2 = DeviceToLogicalPoint(pointF);
		PointF pointF3 = DeviceToLogicalPoint(PointF.Empty);
		float result = pointF2.X - pointF3.X;
		return result;
	}

	private float DeviceToLogicalHeight(float value)
	{
		PointF pointF = new PointF(value, value);
		PointF pointF2 = DeviceToLogicalPoint(pointF);
		PointF pointF3 = DeviceToLogicalPoint(PointF.Empty);
		float result = pointF2.Y - pointF3.Y;
		return result;
	}

	private RectangleF DeviceToLogicalRectangle(RectangleF rectangle)
	{
		// The location is mapped as a point, while width and height are mapped as origin-relative
		// differences.
		RectangleF empty = RectangleF.Empty;
		empty.Location = DeviceToLogicalPoint(rectangle.Location);
		empty.Width = DeviceToLogicalWidth(rectangle.Width);
		empty.Height = DeviceToLogicalHeight(rectangle.Height);
		return empty;
	}
}
