/*
 * Plays back individual metafile records against the current drawing context, reading each record
 * from an unmanaged pointer with marshaling or from a byte array with a moving ref offset. Font
 * and bitmap-brush records build GDI+ objects and register them in the context's object table
 * under the record's own index. DrawFontRecord also stores its font in currentFont, which
 * DrawTextRecord then prefers over the context font, so text drawn after a font record uses that
 * font. All logical/device conversions go through LPtoDP or DPtoLP on the context's DC, so they
 * follow whatever mapping earlier records have set.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfRecordPlayer : DrawingBase
{
	private void DrawFontRecord(IntPtr dataPtr)
	{
		FontStyle fStyle = FontStyle.Regular;

		FontRecord record = (FontRecord)ReadStructure(dataPtr, typeof(FontRecord));

		string faceName = GetFaceName(record.LogFont.FaceName);

		// A height that converts to zero or less ends the method before anything is created or
		// registered, so that object slot keeps its old contents.
		float emSize = record.LogFont.Height;
		emSize = ToFontSize(emSize);
		if (emSize <= 0f)
		{
			return;
		}

		if (record.LogFont.Italic)
		{
			fStyle |= FontStyle.Italic;
		}

		if (record.LogFont.Underline)
		{
			fStyle |= FontStyle.Underline;
		}

		if (record.LogFont.StrikeOut)
		{
			fStyle |= FontStyle.Strikeout;
		}

		// Only weights above 600 count as bold; 700 sets Bold, 600 does not.
		if ((int)record.LogFont.Weight > 600)
		{
			fStyle |= FontStyle.Bold;
		}

		Font cFont = null;
		try
		{
			cFont = new Font(faceName, emSize, fStyle);
		}
		catch (ArgumentException ae)
		{
			// Only this exact message triggers a retry with Italic alone; any other
			// ArgumentException leaves cFont null, and that null is stored and wrapped as is.
			if (ae.Message == "Font 'Italic 50.5' does not have an instance for GDI+ style '3'.")
			{
				cFont = new Font(faceName, emSize, FontStyle.Italic);
			}
		}

		// Store latest font
		currentFont = cFont;

		FontHandle gFont = new FontHandle(cFont, record.LogFont);

		int ihObj_Font = record.ObjectIndex;
		Context().GetObjectTable().AddObject((object)gFont, ihObj_Font);
	}

	private void DrawTextRecord(IntPtr dataPtr, bool unicode)
	{
		TextRecord edpsd = (TextRecord)ReadStructure(dataPtr, typeof(TextRecord));

		RectangleF boundingBox = BoundsRecord.ToRectangleF(edpsd.Bounds);
		PointF reference = GdiPoint.ToPointF(edpsd.Text.Reference);

		// A negative Y with a non-negative X flips the sign of the vertical offset, and each such
		// record flips it again.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			Context().SetVerticalOffset(-Context().GetVerticalOffset());
		}

		PointF devicePoint = LogicalToDevicePoint(reference);
		int charCount = edpsd.Text.CharCount;
		// The record's offsets count from two ints before dataPtr, so subtracting 2 * IntSize
		// rebases them; with an IntSize of 4, a StringOffset of 76 lands 68 bytes past dataPtr.
		int offset = edpsd.Text.StringOffset - 2 * DrawingBase.IntSize;
		IntPtr stringPtr = new IntPtr(dataPtr.ToInt64() + offset);

		// Unicode text takes two bytes per character; otherwise the single-byte buffer is decoded
		// as UTF-8.
		int byteCount = unicode ? charCount * 2 : charCount;
		byte[] szStrBuf = new byte[byteCount];
		Marshal.Copy(stringPtr, szStrBuf, 0, byteCount);

		float[] widths = null;
		// One int spacing value per character is read and scaled to device units through
		// LogicalWidth, which keeps the scale and drops the translation.
		if (edpsd.Text.DxOffset > 0)
		{
			offset = edpsd.Text.DxOffset - 2 * DrawingBase.IntSize;
			IntPtr spacingPtr = new IntPtr(dataPtr.ToInt64() + offset);
			int[] spacing = new int[charCount];
			Marshal.Copy(spacingPtr, spacing, 0, charCount);

			widths = new float[spacing.Length];
			for (int i = 0; i < spacing.Length; i++)
			{
				widths[i] = LogicalWidth((float)spacing[i]);
			}
		}

		string stringToDisplay = String.Empty;
		if (unicode)
		{
			stringToDisplay = Encoding.Unicode.GetString(szStrBuf);
		}
		else
		{
			stringToDisplay = Encoding.UTF8.GetString(szStrBuf);
		}

		if (null == stringToDisplay || stringToDisplay.Length == 0)
		{
			return;
		}

		Font font = (null != currentFont) ? currentFont : Context().GetFont();
		FontInfo2 fontInfo = GetFontInfo(font);

		PointF pointF = devicePoint;
		// CreateStringFormat may move pointF, and the adjusted point becomes the box's location.
		StringFormat gdipsf = CreateStringFormat(stringToDisplay, fontInfo, ref pointF);
		boundingBox.Location = pointF;

		ETO options = (ETO)edpsd.Text.Options;

		// With neither OPAQUE nor CLIPPED the text may spill past the box, unwrapped and
		// untrimmed; otherwise it is clipped and, for OPAQUE, the box is filled with the
		// background colour first.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			gdipsf.FormatFlags |= StringFormatFlags.NoClip;
			gdipsf.FormatFlags |= StringFormatFlags.NoWrap;
			gdipsf.Trimming = StringTrimming.None;
		}
		else
		{
			gdipsf.FormatFlags &= ~StringFormatFlags.NoClip;

			if ((options & ETO.OPAQUE) != 0)
			{
				using (Brush brush = new SolidBrush(Context().GetBackgroundColor()))
				{
					Canvas().Draw(brush, new RectangleF[] { boundingBox });
				}
			}
		}

		// Glyph mapping replaces the string before drawing, so the later ExtTextOut call also
		// receives the mapped characters.
		if ((options & ETO.GLYPH_INDEX) != 0 && null != font)
		{
			stringToDisplay = MapGlyphs(stringToDisplay, font);
		}

		if ((options & ETO.RTLREADING) != 0)
		{
			gdipsf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}

		// Whitespace-only text skips drawing, the line span and the position update, but still
		// reaches the Dispose call.
		string trimmed = stringToDisplay.Trim();
		if (!string.IsNullOrEmpty(trimmed))
		{
			DrawText(stringToDisplay, gdipsf, boundingBox, fontInfo, widths);

			if (boundingBox.Height > 0f)
			{
				PointF location = boundingBox.Location;
				ObjectTable().AddLineSpan(new LineSpan(location.Y, boundingBox.Height));
			}

			// Update current position when the text alignment asks for it
			if (((int)Context().GetTextAlign() & 1) > 0)
			{
				offset = edpsd.Text.DxOffset - 2 * DrawingBase.IntSize;
				IntPtr dxPtr = new IntPtr(dataPtr.ToInt64() + offset);
				GdiPoint origin = edpsd.Text.Reference;

				bool result = GdiNative.ExtTextOut(
					Context().GetDC(), origin.X, origin.Y,
					edpsd.Text.Options, ref edpsd.Text.Rectangle, stringToDisplay, charCount, dxPtr);
				DrawingBase.CheckResult(result);
			}
		}

		gdipsf.Dispose();
	}

	private void DrawBitmapRecord(IntPtr dataPtr)
	{
		BitmapBrushRecord record = (BitmapBrushRecord)ReadStructure(dataPtr, typeof(BitmapBrushRecord));

		int imgOffset = record.BitmapInfoOffset;
		// BitmapInfoOffset is rebased the same way as the text offsets, while BitsOffset is passed
		// unchanged alongside dataPtr.
		imgOffset -= 2 * DrawingBase.IntSize;
		IntPtr bmiPtr = new IntPtr(dataPtr.ToInt64() + imgOffset);

		Bitmap destImage = CreateBitmapFromDib(record.BitsOffset, record.BitsSize, dataPtr, bmiPtr, record.Usage);
		// If no bitmap can be built, no brush is registered for this index.
		if (destImage == null)
		{
			return;
		}

		TextureBrush tBrush = new TextureBrush((Image)destImage);
		int ihObj_Brush = record.ObjectIndex;
		Context().GetObjectTable().AddObject((object)tBrush, ihObj_Brush);
	}

	private void SetStretchMode(IntPtr dataPtr)
	{
		ModeRecord record = (ModeRecord)ReadStructure(dataPtr, typeof(ModeRecord));
		GdiNative.SetStretchBltMode(Context().GetDC(), record.Mode);
	}

	private void SetLayout(IntPtr dataPtr)
	{
		ModeRecord record = (ModeRecord)ReadStructure(dataPtr, typeof(ModeRecord));
		GdiNative.SetLayout(Context().GetDC(), record.Mode);
	}

	private void DrawPenLine(IntPtr dataPtr)
	{
		PenRecord record = (PenRecord)ReadStructure(dataPtr, typeof(PenRecord));

		Color color = ColorTranslator.FromWin32(record.Color);
		PointF point = LogicalToDevicePoint(GdiPoint.ToPointF(record.Point));
		// A two-point line that starts and ends at the same device point, drawn with a one-unit
		// pen of the record's colour.
		PointF[] points = new PointF[] { point, point };

		using (Pen pen = new Pen(color))
		{
			Canvas().Draw(pen, points);
		}
	}

	private void SetMetaRegion(IntPtr dataPtr)
	{
		GdiNative.SetMetaRgn(Context().GetDC());
	}

	/// <summary>
	/// Each character is looked up in the font's glyph map, and its glyph index is used as the
	/// output character, so the result has the same length as the input.
	/// </summary>
	private string MapGlyphs(string szStrBuf, Font cFont)
	{
		CompositeFontWrapper wrapper = new CompositeFontWrapper(cFont, cFont.Size, CompositeFontType.Type0);
		((FontBase)wrapper).Initialize();
		GlyphMap glyphMap = wrapper.GetGlyphMap();

		string result = string.Empty;
		foreach (char character in szStrBuf)
		{
			GlyphEntry glyph = glyphMap.GetGlyph((int)character);
			result = result + (char)glyph.GlyphIndex;
		}

		return result;
	}

	private string TrimAtParenthesis(string faceName)
	{
		// The cut happens only when '(' is past position 0, and only then is the name trimmed;
		// "Arial (Bold)" becomes "Arial", while "(Bold)" is returned unchanged.
		int index = faceName.IndexOf('(');
		if (index > 0)
		{
			faceName = faceName.Substring(0, index);
			faceName = faceName.Trim();
		}

		return faceName;
	}

	private void TraceRecord(byte[] data, EmfPlusRecordType recordType)
	{
	}

	private ValueType ReadStructure(IntPtr dataPtr, Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException("type");
		}

		return (ValueType)Marshal.PtrToStructure(dataPtr, type);
	}

	/// <summary>
	/// Fills a structure field by field, in the order GetFields returns them, reading each one at a
	/// pointer that advances by its marshaled size. Fields are set on a boxed copy, which is then
	/// unboxed and returned. An array field takes its length from the most recent uint field, so an
	/// array that comes before any uint field gets zero elements.
	/// </summary>
	private ValueType ReadStructureWithArrays(IntPtr dataPtr, ValueType structure)
	{
		object boxed = structure;
		Type structureType = structure.GetType();
		IntPtr currentPtr = new IntPtr(dataPtr.ToInt64());
		FieldInfo[] fields = structureType.GetFields();

		// Arrays take their length from the last unsigned field read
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

				for (int i = 0; i < elementCount; i++)
				{
					object element = Marshal.PtrToStructure(currentPtr, elementType);
					elements.Add(element);
					currentPtr = new IntPtr(currentPtr.ToInt64() + elementSize);
				}

				Array array = elements.ToArray(elementType);
				field.SetValue(boxed, (object)array, BindingFlags.Instance, (Binder)null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(currentPtr, fieldType);
				field.SetValue(boxed, value, BindingFlags.Public, (Binder)null, CultureInfo.InvariantCulture);

				if ((object)fieldType == (object)typeof(uint))
				{
					elementCount = (uint)value;
				}

				int fieldSize = Marshal.SizeOf(fieldType);
				currentPtr = new IntPtr(currentPtr.ToInt64() + fieldSize);
			}
		}

		structure = (ValueType)boxed;
		return structure;
	}

	private PointF LogicalToDevicePoint(PointF pointF)
	{
		// The point is truncated toward zero before mapping, so 10.7 becomes 10 and any fractional
		// part is lost.
		Point point = Point.Truncate(pointF);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.FromPoint(point) };
		GdiNative.LPtoDP(Context().GetDC(), points, 1);
		point = GdiPoint.ToPoint(points[0]);
		return (PointF)point;
	}

	public RectangleF LogicalToDeviceRect(RectangleF rect)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = LogicalToDevicePoint(rect.Location);
		result.Width = LogicalWidth(rect.Width);
		result.Height = LogicalHeight(rect.Height);
		return result;
	}

	private float LogicalToDeviceX(float value)
	{
		// The value is used for both coordinates, and only X is kept; LogicalToDeviceY mirrors
		// this and keeps Y.
		Point point = new Point((int)value, (int)value);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.FromPoint(point) };
		GdiNative.LPtoDP(Context().GetDC(), points, 1);
		point = GdiPoint.ToPoint(points[0]);
		return point.X;
	}

	private float LogicalToDeviceY(float value)
	{
		Point point = new Point((int)value, (int)value);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.FromPoint(point) };
		GdiNative.LPtoDP(Context().GetDC(), points, 1);
		point = GdiPoint.ToPoint(points[0]);
		return point.Y;
	}

	private float LogicalWidth(float value)
	{
		// Mapping (v, v) and subtracting the mapped origin cancels the translation and leaves only
		// the scale. With scale 2 and offset 100, a value of 5 maps to 110 against 100, giving 10,
		// and a flipped axis gives a negative result.
		PointF end = LogicalToDevicePoint(new PointF(value, value));
		PointF origin = LogicalToDevicePoint(PointF.Empty);
		return end.X - origin.X;
	}

	private float LogicalHeight(float value)
	{
		PointF end = LogicalToDevicePoint(new PointF(value, value));
		PointF origin = LogicalToDevicePoint(PointF.Empty);
		return end.Y - origin.Y;
	}

	private PointF DeviceToLogicalPoint(PointF pointF)
	{
		Point point = Point.Truncate(pointF);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.FromPoint(point) };
		GdiNative.DPtoLP(Context().GetDC(), points, 1);
		point = GdiPoint.ToPoint(points[0]);
		return (PointF)point;
	}

	private float DeviceToLogicalWidth(float value)
	{
		// Same origin-difference method as LogicalWidth, using the inverse mapping.
		PointF end = DeviceToLogicalPoint(new PointF(value, value));
		PointF origin = DeviceToLogicalPoint(PointF.Empty);
		return end.X - origin.X;
	}

	private float DeviceToLogicalHeight(float value)
	{
		PointF end = DeviceToLogicalPoint(new PointF(value, value));
		PointF origin = DeviceToLogicalPoint(PointF.Empty);
		return end.Y - origin.Y;
	}

	private RectangleF DeviceToLogicalRect(RectangleF rect)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = DeviceToLogicalPoint(rect.Location);
		result.Width = DeviceToLogicalWidth(rect.Width);
		result.Height = DeviceToLogicalHeight(rect.Height);
		return result;
	}

	private BoundsRecord ReadBounds(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		// Reads left, top, right, bottom in that order, leaving offset 4 * IntSize further on; too
		// few bytes makes BitConverter throw.
		int size = DrawingBase.IntSize;
		int left = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int top = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int right = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int bottom = BitConverter.ToInt32(data, offset);
		offset = offset + size;

		return new BoundsRecord(left, top, right, bottom);
	}

	private int[] ReadInt32Array(byte[] data, int count, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		// A count of zero returns an empty array and leaves offset unchanged.
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			int value = BitConverter.ToInt32(data, offset);
			offset = offset + DrawingBase.IntSize;
			values[i] = value;
		}

		return values;
	}

	private Point[] ReadPoints(byte[] data, int count, ref int offset, bool compact)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}

		Point[] points = new Point[count];
		for (int i = 0; i < count; i++)
		{
			// Each point reads X then Y through ReadCoordinate, which advances the shared offset.
			int x = ReadCoordinate(data, ref offset, compact);
			int y = ReadCoordinate(data, ref offset, compact);
			Point point = new Point(x, y);

			// Full-size points are always mapped to device space. Compact points are mapped only
			// when the horizontal scale exceeds 1 and there are more than 1360 points; otherwise
			// they are kept in their raw coordinates.
			if (!compact)
			{
				points[i] = Point.Truncate(LogicalToDevicePoint((PointF)point));
			}
			else if (Context().GetScale().Width > 1f && count > 1360)
			{
				points[i] = Point.Truncate(LogicalToDevicePoint((PointF)point));
			}
			else
			{
				points[i] = Point.Truncate((PointF)point);
			}
		}

		return points;
	}
}
