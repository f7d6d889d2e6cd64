/*
 * Plays individual EMF records (masked blits, font creation, extended text output, DIB pattern
 * brushes, stretch mode, layout, single pixels and the meta region) and provides the marshalling
 * and coordinate helpers they share. Each Play method reads the record's fixed structure at
 * recordPtr and resolves embedded offsets against that same pointer. It then either draws through
 * GetGraphics, passes the call to the device context's HDC, or stores a created font or brush in
 * the object table under the record's index. Text output reads currentFont, which font creation
 * sets. All logical-to-device conversions go through LPtoDP or DPtoLP, so they follow whatever
 * transform the HDC holds at the moment of the call.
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

internal partial class MetafileRecordPlayer : MetafileRecordBase
{
	private void PlayMaskBlt(IntPtr recordPtr)
	{
		ImageRecord record = (ImageRecord)ReadStructure(recordPtr, typeof(ImageRecord));
		int offset = record.OffBmiSrc;
		// Embedded offsets are shifted back by two integers' width so they are relative to
		// recordPtr rather than to the start of the record header; every offset read in this file
		// applies the same shift.
		offset -= 2 * MetafileRecordBase.IntSize;
		IntPtr infoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		int offBits = record.OffBitsSrc;
		uint cbBits = record.CbBitsSrc;
		Bitmap source = null;
		// A source bitmap is decoded only when both its bit offset and byte count are positive;
		// otherwise source stays null and nothing is drawn.
		if (offBits > 0 && cbBits > 0u)
		{
			source = CreateBitmap(offBits, cbBits, recordPtr, infoPtr, record.UsageSrc);
		}

		offset = record.OffBmiMask;
		offset -= 2 * MetafileRecordBase.IntSize;
		infoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		offBits = record.OffBitsMask;
		cbBits = record.CbBitsMask;
		Bitmap mask = null;
		if (offBits > 0 && cbBits > 0u)
		{
			mask = CreateBitmap(offBits, cbBits, recordPtr, infoPtr, 1);
		}

		Rectangle destination = new Rectangle(record.XDest, record.YDest, record.CxDest, record.CyDest);
		// The source rectangle borrows the destination extents because the record supplies no
		// separate source size.
		Rectangle sourceRect = new Rectangle(record.XSrc, record.YSrc, record.CxDest, record.CyDest);
		destination = Rectangle.Truncate(LogicalToDevice((RectangleF)destination));
		sourceRect = Rectangle.Truncate(LogicalToDevice((RectangleF)sourceRect));
		// Records the vertical extent of the drawn area in the transform state, but only for a
		// positive device height.
		if (destination.Height > 0)
		{
			Point location = destination.Location;
			VerticalSpan span = new VerticalSpan((float)location.Y, (float)destination.Height);
			GetTransformState().AddSpan(span);
		}

		// The mask bitmap is released on both exit paths.
		if (source == null)
		{
			mask?.Dispose();
			return;
		}
		GetGraphics().Draw(source, GetDeviceContext().GetStretchMode(), destination, sourceRect, (uint)record.Rop);
		source.Dispose();
		if (mask == null)
		{
			return;
		}
		mask.Dispose();
	}

	private void PlayExtCreateFontIndirect(IntPtr recordPtr)
	{
		FontRecord record = (FontRecord)ReadStructure(recordPtr, typeof(FontRecord));
		string faceName = TrimFaceName(record.LogFont.FaceName);
		float size = record.LogFont.Height;
		size = ToFontSize(size);
		// A height that maps to zero or less creates no font and leaves the object table slot
		// untouched.
		if (size <= 0f)
		{
			return;
		}

		FontStyle style = FontStyle.Regular;
		if (record.LogFont.Italic)
		{
			style |= FontStyle.Italic;
		}
		if (record.LogFont.Underline)
		{
			style |= FontStyle.Underline;
		}
		if (record.LogFont.StrikeOut)
		{
			style |= FontStyle.Strikeout;
		}
		// Weight must exceed 600 to count as bold, so 700 is bold and 600 is not.
		if ((int)record.LogFont.Weight > 600)
		{
			style |= FontStyle.Bold;
		}

		Font font = null;
		try
		{
			font = new Font(faceName, size, style);
		}
		catch (ArgumentException ex)
		{
			if (ex.Message == "")
			{
				font = new Font(faceName, size, FontStyle.Italic);
			}
		}
		// If construction failed and the fallback branch was not taken, font is still null here,
		// so currentFont is cleared and PlayExtTextOut falls back to the device context's font.
		currentFont = font;
		FontHandle handle = new FontHandle(font, record.LogFont);
		int index = record.Index;
		GetDeviceContext().GetObjectTable().SetObject(handle, index);
	}

	private void PlayExtTextOut(IntPtr recordPtr, bool unicode)
	{
		TextRecord2 record = (TextRecord2)ReadStructure(recordPtr, typeof(TextRecord2));
		RectangleF bounds = Bounds2.ToRectangleF(record.Bounds);
		PointF reference = DevicePoint.Convert(record.Text.Reference);
		// A reference point with negative Y and non-negative X negates the device context's text
		// offset, and each such record flips it again.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			GetDeviceContext().SetTextOffset(-GetDeviceContext().GetTextOffset());
		}

		PointF location = LogicalToDevice(reference);
		int charCount = record.Text.CharCount;
		int offset = record.Text.OffString - 2 * MetafileRecordBase.IntSize;
		IntPtr stringPtr = new IntPtr(recordPtr.ToInt64() + offset);
		// Unicode records use two bytes per character, so 5 characters copy 10 bytes; other
		// records copy one byte per character and are decoded as UTF-8.
		int byteCount = unicode ? charCount * 2 : charCount;
		byte[] bytes = new byte[byteCount];
		Marshal.Copy(stringPtr, bytes, 0, byteCount);
		int[] dx = null;
		float[] advances = null;
		// Per-character spacing values are logical widths; each is converted to a device width
		// with LengthToDeviceX so it matches the device-space location.
		if (record.Text.OffDx > 0)
		{
			offset = record.Text.OffDx - 2 * MetafileRecordBase.IntSize;
			IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + offset);
			dx = new int[charCount];
			Marshal.Copy(dxPtr, dx, 0, charCount);
			int count = dx.Length;
			advances = new float[count];
			for (int i = 0; i < count; i++)
			{
				advances[i] = LengthToDeviceX((float)dx[i]);
			}
		}

		string text = string.Empty;
		if (unicode)
		{
			text = Encoding.Unicode.GetString(bytes);
		}
		else
		{
			text = Encoding.UTF8.GetString(bytes);
		}
		// Empty text returns before any StringFormat is created, so there is nothing to dispose.
		if (text == null || text.Length == 0)
		{
			return;
		}

		Font font;
		if (currentFont == null)
		{
			font = GetDeviceContext().GetFont();
		}
		else
		{
			font = currentFont;
		}
		FontInfo fontInfo = GetFontInfo(font);
		PointF origin = location;
		// CreateStringFormat may move origin, and the adjusted point becomes the top-left corner
		// of the text bounds.
		StringFormat format = CreateStringFormat(text, fontInfo, ref origin);
		bounds.Location = origin;
		ETO options = (ETO)record.Text.Options;
		// Opaque or clipped output allows clipping to the bounds, and opaque output also fills the
		// bounds with the background colour before the text is drawn; other output draws
		// unclipped, unwrapped and untrimmed.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
		{
			format.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((options & ETO.OPAQUE) != 0)
			{
				using (Brush brush = new SolidBrush(GetDeviceContext().GetBackgroundColor()))
				{
					GetGraphics().Draw(brush, new RectangleF[] { bounds });
				}
			}
		}
		else
		{
			format.FormatFlags |= StringFormatFlags.NoClip;
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.None;
		}

		if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			// With the glyph-index option set, each character is replaced by its glyph index from
			// the current font's glyph table.
			text = MapToGlyphIndices(text, font);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}

		// Whitespace-only text is neither drawn nor recorded as a span.
		string trimmed = text.Trim();
		if (!string.IsNullOrEmpty(trimmed))
		{
			DrawString(text, format, bounds, fontInfo, advances);
			if (bounds.Height > 0f)
			{
				PointF boundsLocation = bounds.Location;
				VerticalSpan2 span = new VerticalSpan2(boundsLocation.Y, bounds.Height);
				GetGraphicsState().AddSpan(span);
			}
			// When bit 1 of the text alignment (TA_UPDATECP in GDI) is set, the text is also sent
			// to the native ExtTextOut with the record's original logical reference point and
			// rectangle, so the HDC handles the call itself.
			if (((int)GetDeviceContext().GetTextAlign() & 1) > 0)
			{
				offset = record.Text.OffDx - 2 * MetafileRecordBase.IntSize;
				IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + offset);
				DevicePoint point = record.Text.Reference;
				bool result = GdiNative.ExtTextOut(GetDeviceContext().GetHdc(), point.X, point.Y, record.Text.Options, ref record.Text.Rectangle, text, charCount, dxPtr);
				MetafileRecordBase.CheckResult(result);
			}
		}
		format.Dispose();
	}

	private void PlayCreateDibPatternBrush(IntPtr recordPtr)
	{
		PatternRecord record = (PatternRecord)ReadStructure(recordPtr, typeof(PatternRecord));
		int offset = record.OffBmi;
		offset -= 2 * MetafileRecordBase.IntSize;
		IntPtr infoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		int offBits = record.OffBits;
		uint cbBits = record.CbBits;
		Bitmap bitmap = CreateBitmap(offBits, cbBits, recordPtr, infoPtr, record.Usage);
		// If no bitmap can be decoded, no brush is created and the object table slot keeps its
		// previous content.
		if (bitmap == null)
		{
			return;
		}
		TextureBrush brush = new TextureBrush(bitmap);
		int index = record.Index;
		GetDeviceContext().GetObjectTable().SetObject(brush, index);
	}

	private void PlaySetStretchBltMode(IntPtr recordPtr)
	{
		StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
		GdiNative.SetStretchBltMode(GetDeviceContext().GetHdc(), record.Mode);
	}

	private void PlaySetLayout(IntPtr recordPtr)
	{
		StretchModeRecord record = (StretchModeRecord)ReadStructure(recordPtr, typeof(StretchModeRecord));
		// The layout value is taken from the Mode field of the same structure used for the stretch
		// mode record.
		GdiNative.SetLayout(GetDeviceContext().GetHdc(), record.Mode);
	}

	private void PlaySetPixel(IntPtr recordPtr)
	{
		PenRecord record = (PenRecord)ReadStructure(recordPtr, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(record.Color);
		PointF point = LogicalToDevice(DevicePoint.Convert(record.Pixel));
		// Drawing a line between two identical points marks a single device pixel in the record's
		// COLORREF colour.
		PointF[] points = new PointF[] { point, point };
		using (Pen pen = new Pen(color))
		{
			GetGraphics().Draw(pen, points);
		}
	}

	private void PlaySetMetaRgn(IntPtr recordPtr)
	{
		GdiNative.SetMetaRgn(GetDeviceContext().GetHdc());
	}

	private string MapToGlyphIndices(string text, Font font)
	{
		// Builds the font's glyph table and maps each character code to its glyph index, which is
		// returned as a character of the result string.
		FontGlyphMap glyphMap = new FontGlyphMap(font, font.Size, CompositeFontType.Type0);
		((LayoutBase)glyphMap).Initialize();
		GlyphTable2 table = glyphMap.GetGlyphTable();
		string result = string.Empty;
		foreach (char c in text)
		{
			GlyphEntry glyph = table.GetGlyph((int)c);
			result = result + (char)glyph.GlyphIndex;
		}
		return result;
	}

	private string TrimFaceName(string faceName)
	{
		// Drops a parenthesised suffix, so "Arial (TrueType)" becomes "Arial"; a name that begins
		// with '(' has index 0 and is returned unchanged.
		int index = faceName.IndexOf('(');
		if (index > 0)
		{
			faceName = faceName.Substring(0, index);
			faceName = faceName.Trim();
		}
		return faceName;
	}

	private void ProcessPlusRecord(byte[] data, EmfPlusRecordType recordType)
	{
	}

	private ValueType ReadStructure(IntPtr ptr, Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException("");
		}
		// Copies the unmanaged bytes at ptr into a new boxed instance of the given structure type.
		return (ValueType)Marshal.PtrToStructure(ptr, type);
	}

	/// <summary>
	/// Reads fields one after another from ptr, advancing by each field's marshalled size. The most
	/// recent uint field gives the element count for the next array field: a uint of 3 followed by
	/// an array of 8-byte elements reads 24 more bytes. A uint of 0 yields an empty array.
	/// </summary>
	private ValueType ReadVariableStructure(IntPtr ptr, ValueType value)
	{
		// Fields are set on this boxed copy because reflection cannot modify an unboxed struct
		// argument in place; the box is unboxed again on return.
		object boxed = value;
		Type type = value.GetType();
		IntPtr current = new IntPtr(ptr.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint count = 0u;
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo field = fields[i];
			Type fieldType = field.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList items = new ArrayList();
				for (int k = 0; k < count; k++)
				{
					object item = Marshal.PtrToStructure(current, elementType);
					items.Add(item);
					current = new IntPtr(current.ToInt64() + elementSize);
				}
				Array array = items.ToArray(elementType);
				field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object fieldValue = Marshal.PtrToStructure(current, fieldType);
				field.SetValue(boxed, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)fieldValue;
				}
				int size = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + size);
			}
		}
		value = (ValueType)boxed;
		return value;
	}

	private PointF LogicalToDevice(PointF point)
	{
		// The point is truncated to whole logical units before mapping, so 10.7 maps as 10.
		Point truncated = Point.Truncate(point);
		DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(truncated) };
		GdiNative.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
		truncated = DevicePoint.ToPoint(points[0]);
		return truncated;
	}

	public RectangleF LogicalToDevice(RectangleF rect)
	{
		RectangleF result = RectangleF.Empty;
		// Location is mapped as a point, while width and height are mapped as lengths, so the
		// viewport origin never adds to the size.
		result.Location = LogicalToDevice(rect.Location);
		result.Width = LengthToDeviceX(rect.Width);
		result.Height = LengthToDeviceY(rect.Height);
		return result;
	}

	private float PointToDeviceX(float value)
	{
		// Both coordinates are set to value and only the mapped X is returned; PointToDeviceY does
		// the same and returns Y.
		Point point = new Point((int)value, (int)value);
		DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(point) };
		GdiNative.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
		point = DevicePoint.ToPoint(points[0]);
		return point.X;
	}

	private float PointToDeviceY(float value)
	{
		Point point = new Point((int)value, (int)value);
		DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(point) };
		GdiNative.LPtoDP(GetDeviceContext().GetHdc(), points, 1);
		point = DevicePoint.ToPoint(points[0]);
		return point.Y;
	}

	private float LengthToDeviceX(float value)
	{
		// Maps (value, value) and the origin and subtracts them: with a scale of 2 and an offset
		// of 100, value 5 gives 110 − 100 = 10, so the length is free of translation.
		PointF point = new PointF(value, value);
		PointF converted = LogicalToDevice(point);
		PointF origin = LogicalToDevice(PointF.Empty);
		float length = converted.X - origin.X;
		return length;
	}

	private float LengthToDeviceY(float value)
	{
		PointF point = new PointF(value, value);
		PointF converted = LogicalToDevice(point);
		PointF origin = LogicalToDevice(PointF.Empty);
		float length = converted.Y - origin.Y;
		return length;
	}

	/// <summary>
	/// Inverse of LogicalToDevice using DPtoLP, with the same truncation to whole device units
	/// first.
	/// </summary>
	private PointF DeviceToLogical(PointF point)
	{
		Point truncated = Point.Truncate(point);
		DevicePoint[] points = new DevicePoint[] { DevicePoint.Convert(truncated) };
		GdiNative.DPtoLP(GetDeviceContext().GetHdc(), points, 1);
		truncated = DevicePoint.ToPoint(points[0]);
		return truncated;
	}

	/// <summary>
	/// Mirrors LengthToDeviceX in the device-to-logical direction.
	/// </summary>
	private float LengthToLogicalX(float value)
	{
		PointF point = new PointF(value, value);
		PointF converted = DeviceToLogical(point);
		PointF origin = DeviceToLogical(PointF.Empty);
		float length = converted.X - origin.X;
		return length;
	}

	private float LengthToLogicalY(float value)
	{
		PointF point = new PointF(value, value);
		PointF converted = DeviceToLogical(point);
		PointF origin = DeviceToLogical(PointF.Empty);
		float length = converted.Y - origin.Y;
		return length;
	}

	private RectangleF DeviceToLogical(RectangleF rect)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = DeviceToLogical(rect.Location);
		result.Width = LengthToLogicalX(rect.Width);
		result.Height = LengthToLogicalY(rect.Height);
		return result;
	}

	/// <summary>
	/// Reads four consecutive 32-bit integers in the order left, top, right, bottom starting at
	/// offset, and leaves offset just past the fourth integer for the caller's next read.
	/// </summary>
	private Bounds2 ReadBounds(byte[] data, ref int offset)
	{
		if (data == null)
		{
			throw new ArgumentNullException("");
		}
		int size = MetafileRecordBase.IntSize;
		int left = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int top = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int right = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		int bottom = BitConverter.ToInt32(data, offset);
		offset = offset + size;
		Bounds2 bounds = new Bounds2(left, top, right, bottom);
		return bounds;
	}
}
