/*
 * Handles individual metafile records read from unmanaged memory and converts coordinates between
 * logical and device space. Each record handler marshals the record into a struct, then does one
 * of three things: stores a created object (font or texture brush) in the device context's table
 * at the index the record gives, draws through omf(), or forwards a state change to the native
 * device context handle abbl(). Text output depends on the field oms, which ProcessCreateFont sets
 * to the most recently created font. The coordinate helpers call LPtoDP/DPtoLP on the current
 * handle, so their results follow whatever mapping state earlier records have set.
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

internal partial class GdiCanvasRenderer : GdiGraphicsBase
{
	private void ProcessCreateFont(IntPtr record)
	{
		Type recordType = null;
		FontRecord fontRecord;
		string faceName;
		float size;
		FontStyle style = 0;
		Font font = null;
		FontHolder holder;
		int index = 0;
		recordType = typeof(FontRecord);
		fontRecord = (FontRecord)PtrToStructure(record, recordType);
		// Only the part before a '(' is kept as the face name; the size is then scaled, and a
		// result of zero or less drops the record without creating or registering anything.
		faceName = TrimAtParenthesis(fontRecord.amub.amtz);
		size = fontRecord.amub.amtm;
		size = GetAbsoluteScaledValue(size);
		if (size <= 0.0F)
		{
			return;
		}
		style = FontStyle.Regular;
		if (fontRecord.amub.amtr == true)
		{
			style |= FontStyle.Italic;
		}
		if (fontRecord.amub.amts == true)
		{
			style |= FontStyle.Underline;
		}
		if (fontRecord.amub.amtt == true)
		{
			style |= FontStyle.Strikeout;
		}
		// Weight is compared strictly, so 700 becomes bold and 600 stays regular.
		if ((int)fontRecord.amub.amtq > 600)
		{
			style |= FontStyle.Bold;
		}
		font = null;
		try
		{
			font = new Font(faceName, size, style);
		}
		catch (ArgumentException exception)
		{
			if (exception.Message == "Style italic" + "'" + " is" + " not available")
			{
				font = new Font(faceName, size, FontStyle.Italic);
			}
		}
		// oms is overwritten on every created font, whatever index it is stored under, and
		// ProcessExtTextOut draws with it.
		oms = font;
		holder = new FontHolder(font, fontRecord.amub);
		index = fontRecord.amua;
		DeviceContext().abbk().ahya(holder, index);
	}
	private void ProcessExtTextOut(IntPtr record, bool isUnicode)
	{
		Type recordType = null;
		TextOutRecord textRecord;
		RectangleF bounds;
		PointF reference;
		PointF location;
		int charCount = 0;
		int offset = 0;
		IntPtr stringPtr;
		int byteCount = 0;
		byte[] bytes = null;
		int[] spacing = null;
		float[] widths = null;
		IntPtr spacingPtr;
		int count = 0;
		int index = 0;
		string text;
		Font font = null;
		FontHandle fontHandle;
		PointF origin;
		StringFormat format = null;
		ETO options = 0;
		Brush brush = null;
		LineSegment segment;
		NativePoint point;
		bool result = false;
		recordType = typeof(TextOutRecord);
		textRecord = (TextOutRecord)PtrToStructure(record, recordType);
		bounds = HeaderReader.ammb(textRecord.amuc);
		reference = NativePoint.amll(textRecord.amug.amuh);
		// When the reference point has a negative Y and a non-negative X, abbn is called with the
		// negation of abcd before the point is converted.
		if (reference.Y < 0 && reference.X >= 0)
		{
			DeviceContext().abbn(-1 * DeviceContext().abcd());
		}
		location = LogicalToDevice(reference);
		charCount = textRecord.amug.amui;
		// Offsets stored in the record are counted from two olu-sized fields before the pointer,
		// so they are reduced by that amount. A Unicode string takes two bytes per character.
		offset = textRecord.amug.amuj - 2 * GdiGraphicsBase.olu;
		stringPtr = new IntPtr(record.ToInt64() + offset);
		if (isUnicode == true)
		{
			byteCount = charCount * 2;
		}
		else
		{
			byteCount = charCount;
		}
		bytes = new byte[byteCount];
		Marshal.Copy(stringPtr, bytes, 0, byteCount);
		spacing = null;
		widths = null;
		// The spacing array is optional; a zero offset means no per-character widths. Each present
		// width is converted to device units as a distance, not a position.
		if (textRecord.amug.amum > 0)
		{
			offset = textRecord.amug.amum - 2 * GdiGraphicsBase.olu;
			spacingPtr = new IntPtr(record.ToInt64() + offset);
			spacing = new int[charCount];
			Marshal.Copy(spacingPtr, spacing, 0, charCount);
			count = spacing.Length;
			widths = new float[count];
			index = 0;
			while (index < count)
			{
				widths[index] = LogicalWidthToDevice(spacing[index]);
				index++;
			}
		}
		text = string.Empty;
		if (isUnicode == true)
		{
			text = Encoding.Unicode.GetString(bytes);
		}
		else
		{
			// Non-Unicode text is decoded as UTF-8.
			text = Encoding.UTF8.GetString(bytes);
		}
		if (text == null || text.Length == 0)
		{
			return;
		}
		// If no font has been created yet, the device context's own font is used instead.
		if (oms == null)
		{
			font = DeviceContext().abbo();
		}
		else
		{
			font = oms;
		}
		fontHandle = CreateFontHandle(font);
		origin = location;
		// BuildStringFormat may move origin through the ref parameter, and the drawing bounds are
		// relocated to that adjusted origin.
		format = BuildStringFormat(text, fontHandle, ref origin);
		bounds.Location = origin;
		options = (ETO)textRecord.amug.amuk;
		// With OPAQUE or CLIPPED, NoClip is removed so text is cut to the bounds. OPAQUE
		// additionally fills the bounds with a brush in abca's colour before the text is drawn.
		// Without either flag, text is neither clipped, wrapped nor trimmed.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
		{
			HeaderReader.ammb(textRecord.amug.amul);
			format.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((options & ETO.OPAQUE) != 0)
			{
				brush = new SolidBrush(DeviceContext().abca());
				try
				{
					omf().vcx(brush, new RectangleF[] { bounds });
				}
				finally
				{
					if (brush != null)
					{
						brush.Dispose();
					}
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
			text = ConvertToGlyphString(text, font);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Whitespace-only strings draw nothing and record no segment.
		if (!string.IsNullOrEmpty(text.Trim()))
		{
			DrawTextWithFormat(text, format, bounds, fontHandle, widths);
			// A drawn line with positive height is passed to BrushState() as a segment given by
			// its top Y and its height.
			if (bounds.Height > 0)
			{
				location = bounds.Location;
				segment = new LineSegment(location.Y, bounds.Height);
				BrushState().yux(segment);
			}
			// When bit 0 of abbx() is set, the same text is also sent to the native ExtTextOut on
			// the handle. This call uses the record's original logical point and options.
			if (((int)DeviceContext().abbx() & 1) > 0)
			{
				offset = textRecord.amug.amum - 2 * GdiGraphicsBase.olu;
				spacingPtr = new IntPtr(record.ToInt64() + offset);
				point = textRecord.amug.amuh;
				result = GdiNative.ExtTextOut(DeviceContext().abbl(), point.amli, point.amlj, textRecord.amug.amuk, ref textRecord.amug.amul, text, charCount, spacingPtr);
				GdiGraphicsBase.__n4a44dc15364204a80fe80e90(result);
			}
		}
		format.Dispose();
	}
	private void ProcessCreateDibPatternBrush(IntPtr record)
	{
		Bitmap bitmap = null;
		Type recordType = null;
		BitmapRecord brushRecord;
		int offset = 0;
		IntPtr infoPtr;
		int usage = 0;
		uint size = 0;
		int index = 0;
		TextureBrush brush = null;
		recordType = typeof(BitmapRecord);
		brushRecord = (BitmapRecord)PtrToStructure(record, recordType);
		offset = brushRecord.amup;
		offset -= 2 * GdiGraphicsBase.olu;
		// The bitmap info offset is reduced by two olu-sized fields, in the same way as the text
		// and spacing offsets.
		infoPtr = new IntPtr(record.ToInt64() + offset);
		usage = brushRecord.amur;
		size = brushRecord.amus;
		bitmap = CreateBitmapFromDib(usage, size, record, infoPtr, brushRecord.amuo);
		// If no bitmap can be built, nothing is stored at the record's index.
		if (bitmap != null)
		{
			brush = new TextureBrush(bitmap);
			index = brushRecord.amun;
			DeviceContext().abbk().ahya(brush, index);
		}
	}
	private void ProcessSetStretchBltMode(IntPtr record)
	{
		Type recordType = null;
		MapModeRecord modeRecord;
		recordType = typeof(MapModeRecord);
		modeRecord = (MapModeRecord)PtrToStructure(record, recordType);
		// Stretch mode and layout records share the MapModeRecord shape; only amlv is forwarded.
		GdiNative.SetStretchBltMode(DeviceContext().abbl(), modeRecord.amlv);
	}
	private void ProcessSetLayout(IntPtr record)
	{
		Type recordType = null;
		MapModeRecord modeRecord;
		recordType = typeof(MapModeRecord);
		modeRecord = (MapModeRecord)PtrToStructure(record, recordType);
		GdiNative.SetLayout(DeviceContext().abbl(), modeRecord.amlv);
	}
	private void ProcessSetPixel(IntPtr record)
	{
		Type recordType = null;
		Color color;
		PenRecord pixelRecord;
		recordType = typeof(PenRecord);
		pixelRecord = (PenRecord)PtrToStructure(record, recordType);
		color = ColorTranslator.FromWin32(pixelRecord.amuu);
		PointF point;
		point = LogicalToDevice(NativePoint.amll(pixelRecord.amut));
		// The same device point is passed twice to vcx with a pen in the record's colour, so the
		// pixel is drawn as a zero-length segment.
		PointF[] points = new PointF[2];
		points[0] = point;
		points[1] = point;
		Pen pen = new Pen(color);
		try
		{
			omf().vcx(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}
	private void ProcessSetMetaRgn(IntPtr record)
	{
		GdiNative.SetMetaRgn(DeviceContext().abbl());
	}
	/// <summary>
	/// Replaces each character with the glyph value that a Type0 composite font built from the
	/// given font maps it to. The composite font is initialised before its glyph map is read.
	/// </summary>
	private string ConvertToGlyphString(string text, Font font)
	{
		CompositeFont compositeFont = null;
		GlyphMap glyphMap = null;
		string result = null;
		char character = (char)0;
		GlyphEntry glyph = null;
		compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
		((CompositeFontBase)compositeFont).__n19581e27de7ced00ff1ce50b();
		glyphMap = compositeFont.rqb();
		result = string.Empty;
		for (int index = 0; index < text.Length; )
		{
			character = text[index];
			glyph = glyphMap.ywt((int)character);
			result += (char)glyph.ackp;
			index++;
		}
		return result;
	}
	/// <summary>
	/// The string is cut only when '(' appears after the first character. For example, "Arial
	/// (Bold)" becomes "Arial", while "(x)" is returned unchanged.
	/// </summary>
	private string TrimAtParenthesis(string faceName)
	{
		int position = faceName.IndexOf('(');
		if (position > 0)
		{
			faceName = faceName.Substring(0, position);
			faceName = faceName.Trim();
		}
		return faceName;
	}
	private void ProcessEmfPlusRecord(byte[] data, EmfPlusRecordType recordType)
	{
		int index = 0;
		index = 0;
		while (index < data.Length)
		{
			index++;
		}
	}
	/// <summary>
	/// A null type throws before any marshalling; the result is the boxed struct read from the
	/// pointer.
	/// </summary>
	private ValueType PtrToStructure(IntPtr pointer, Type structureType)
	{
		if (structureType == null)
		{
			throw new ArgumentNullException("pPtr");
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}
	/// <summary>
	/// Fills the public fields of a boxed struct sequentially from memory, in the order GetFields
	/// returns them. Each non-array field is read at the cursor, which then advances by its
	/// marshalled size. The last uint read gives the element count for any following array field.
	/// For example, a uint 3 followed by an array field reads three elements. An array field with
	/// no earlier uint gets zero elements, and the count is not reset after use. Field writes go
	/// into the box passed in, which is also what is returned.
	/// </summary>
	private ValueType ReadStructure(IntPtr pointer, ValueType structure)
	{
		Type fieldType = null;
		FieldInfo field = null;
		Type elementType = null;
		int elementSize = 0;
		ArrayList elements = null;
		int elementIndex = 0;
		object boxed;
		Type structureType;
		IntPtr current;
		FieldInfo[] fields;
		uint count;
		int fieldIndex;
		int fieldCount;
		int fieldSize;
		object value;
		Array values;
		boxed = structure;
		structureType = structure.GetType();
		current = new IntPtr(pointer.ToInt64());
		fields = structureType.GetFields();
		count = 0;
		fieldIndex = 0;
		fieldCount = fields.Length;
		while (fieldIndex < fieldCount)
		{
			field = fields[fieldIndex];
			fieldType = field.FieldType;
			if (fieldType.IsArray == true)
			{
				elementType = fieldType.GetElementType();
				elementSize = Marshal.SizeOf(elementType);
				elements = new ArrayList();
				elementIndex = 0;
				while (elementIndex < count)
				{
					value = null;
					value = Marshal.PtrToStructure(current, elementType);
					elements.Add(value);
					current = new IntPtr(current.ToInt64() + elementSize);
					elementIndex++;
				}
				values = elements.ToArray(elementType);
				field.SetValue(boxed, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				value = Marshal.PtrToStructure(current, fieldType);
				field.SetValue(boxed, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)value;
				}
				fieldSize = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + fieldSize);
			}
			fieldIndex++;
		}
		structure = (ValueType)boxed;
		return structure;
	}
	/// <summary>
	/// The point is truncated to integers before LPtoDP, so fractions are lost: (2.7, -1.2) is
	/// converted as (2, -1).
	/// </summary>
	private PointF LogicalToDevice(PointF point)
	{
		Point truncated = default(Point);
		NativePoint[] points = null;
		truncated = Point.Truncate(point);
		points = new NativePoint[1];
		points[0] = NativePoint.amll(truncated);
		GdiNative.LPtoDP(DeviceContext().abbl(), points, 1);
		truncated = NativePoint.amlk(points[0]);
		return truncated;
	}
	/// <summary>
	/// Width and height are converted as distances, so any translation in the mapping cancels out.
	/// </summary>
	public RectangleF LogicalToDevice(RectangleF rectangle)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = LogicalToDevice(rectangle.Location);
		result.Width = LogicalWidthToDevice(rectangle.Width);
		result.Height = LogicalHeightToDevice(rectangle.Height);
		return result;
	}
	/// <summary>
	/// Transforms the point (v, v) and keeps only X; TransformY keeps only Y. Both truncate v to an
	/// integer first.
	/// </summary>
	private float TransformX(float value)
	{
		Point point;
		NativePoint[] points;
		point = new Point((int)value, (int)value);
		points = new NativePoint[1];
		points[0] = NativePoint.amll(point);
		GdiNative.LPtoDP(DeviceContext().abbl(), points, 1);
		point = NativePoint.amlk(points[0]);
		return point.X;
	}
	private float TransformY(float value)
	{
		Point point;
		NativePoint[] points;
		point = new Point((int)value, (int)value);
		points = new NativePoint[1];
		points[0] = NativePoint.amll(point);
		GdiNative.LPtoDP(DeviceContext().abbl(), points, 1);
		point = NativePoint.amlk(points[0]);
		return point.Y;
	}
	/// <summary>
	/// Gives the device width as the difference between the converted (v, v) and the converted
	/// origin. If device = 2·logical + 10, a width of 5 maps to 20 − 10 = 10.
	/// </summary>
	private float LogicalWidthToDevice(float value)
	{
		PointF point;
		PointF transformed;
		PointF origin;
		float result;
		point = new PointF(value, value);
		transformed = LogicalToDevice(point);
		origin = LogicalToDevice(PointF.Empty);
		result = transformed.X - origin.X;
		return result;
	}
	private float LogicalHeightToDevice(float value)
	{
		PointF point;
		PointF transformed;
		PointF origin;
		float result;
		point = new PointF(value, value);
		transformed = LogicalToDevice(point);
		origin = LogicalToDevice(PointF.Empty);
		result = transformed.Y - origin.Y;
		return result;
	}
	/// <summary>
	/// Inverse of LogicalToDevice through DPtoLP, with the same integer truncation.
	/// </summary>
	private PointF DeviceToLogical(PointF point)
	{
		Point truncated = default(Point);
		NativePoint[] points = null;
		truncated = Point.Truncate(point);
		points = new NativePoint[1];
		points[0] = NativePoint.amll(truncated);
		GdiNative.DPtoLP(DeviceContext().abbl(), points, 1);
		truncated = NativePoint.amlk(points[0]);
		return truncated;
	}
	private float DeviceWidthToLogical(float value)
	{
		PointF point;
		PointF transformed;
		PointF origin;
		float result;
		point = new PointF(value, value);
		transformed = DeviceToLogical(point);
		origin = DeviceToLogical(PointF.Empty);
		result = transformed.X - origin.X;
		return result;
	}
	private float DeviceHeightToLogical(float value)
	{
		PointF point;
		PointF transformed;
		PointF origin;
		float result;
		point = new PointF(value, value);
		transformed = DeviceToLogical(point);
		origin = DeviceToLogical(PointF.Empty);
		result = transformed.Y - origin.Y;
		return result;
	}
	private RectangleF DeviceToLogical(RectangleF rectangle)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = DeviceToLogical(rectangle.Location);
		result.Width = DeviceWidthToLogical(rectangle.Width);
		result.Height = DeviceHeightToLogical(rectangle.Height);
		return result;
	}
	/// <summary>
	/// Reads left, top, right and bottom as four Int32 values, advancing position by olu after
	/// each. The caller continues reading from the updated position. BitConverter throws if fewer
	/// than four bytes remain at any read.
	/// </summary>
	private HeaderReader ReadHeader(byte[] data, ref int position)
	{
		int size = 0;
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;
		HeaderReader header;
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		size = GdiGraphicsBase.olu;
		left = BitConverter.ToInt32(data, position);
		position = position + size;
		top = BitConverter.ToInt32(data, position);
		position = position + size;
		right = BitConverter.ToInt32(data, position);
		position = position + size;
		bottom = BitConverter.ToInt32(data, position);
		position = position + size;
		header = new HeaderReader(left, top, right, bottom);
		return header;
	}
	/// <summary>
	/// Reads count Int32 values sequentially and leaves position after the last one; a count of
	/// zero returns an empty array.
	/// </summary>
	private int[] ReadInt32Array(byte[] data, int count, ref int position)
	{
		int[] values = null;
		int index = 0;
		int value = 0;
		if (data == null)
		{
			throw new ArgumentNullException("values");
		}
		values = new int[count];
		index = 0;
		while (index < count)
		{
			value = BitConverter.ToInt32(data, position);
			position = position + GdiGraphicsBase.olu;
			values[index] = value;
			index++;
		}
		return values;
	}
	private Point[] ReadPoints(byte[] data, int count, ref int position, bool isShort)
	{
		Point[] points = null;
		int index = 0;
		int x = 0;
		int y = 0;
		Point point = default(Point);
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		points = new Point[count];
		index = 0;
		while (index < count)
		{
			x = ReadIntAndAdvance(data, ref position, isShort);
			y = ReadIntAndAdvance(data, ref position, isShort);
			point = new Point(x, y);
			// Short-form points are converted to device space only when abbq() is wider than 1 and
			// there are more than 1360 points. For example, 1000 short points stay in logical
			// units. Long-form points are always converted.
			if (isShort == true)
			{
				if (DeviceContext().abbq().Width > 1 && count > 1360)
				{
					points[index] = Point.Truncate(LogicalToDevice(point));
				}
				else
				{
					points[index] = Point.Truncate(point);
				}
			}
			else
			{
				points[index] = Point.Truncate(LogicalToDevice(point));
			}
			index++;
		}
		return points;
	}
}
