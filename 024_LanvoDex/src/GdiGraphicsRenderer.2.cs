/*
 * Turns individual metafile records, given as pointers into record memory, into drawing work. Each
 * handler copies a fixed structure out of memory with ReadStructure, then either creates a font or
 * texture brush and stores it in the device context's object table by its index, draws text or a
 * line through ohn(), or forwards a mode call to GDI on the native handle from aawo(). Offsets
 * stored inside records count from two ohc-sized fields before recordPointer, so handlers subtract
 * 2 * ohc before adding them. The remaining helpers convert between logical and device coordinates
 * through LPtoDP/DPtoLP, and read Int32 values from byte buffers while advancing a shared offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using ETO = LanvoDex.Native.ETO;

internal partial class GdiGraphicsRenderer : GraphicsStateBase {
	private void CreateFontFromRecord(IntPtr recordPointer) {
		TextRunRecord record = (TextRunRecord) ReadStructure(recordPointer, typeof(TextRunRecord));
		// Drops any suffix that starts at a parenthesis, so the face name can be passed to the
		// Font constructor.
		string faceName = TrimAfterParenthesis(record.amox.amov);
		float size = record.amox.amoi;
		// When GetAbsoluteSize gives zero or less, the method returns before assigning oia or
		// touching the table slot, so the previously selected font stays in effect.
		size = GetAbsoluteSize(size);
		if (size <= 0f) {
			return;
		}
		FontStyle style = FontStyle.Regular;
		if (record.amox.amon) {
			style |= FontStyle.Italic;
		}
		if (record.amox.amoo) {
			style |= FontStyle.Underline;
		}
		if (record.amox.amop) {
			style |= FontStyle.Strikeout;
		}
		// Only weights above 600 count as bold: for example, 700 sets Bold but 600 does not.
		if ((int) record.amox.amom > 600) {
			style |= FontStyle.Bold;
		}
		Font font = null;
		try {
			font = new Font(faceName, size, style);
		} catch (ArgumentException exception) {
			if (exception.Message == PdfNamedAction.b("", 10)) {
				font = new Font(faceName, size, FontStyle.Italic);
			}
		}
		// oia holds the most recently created font; DrawTextRecord prefers it over the device
		// context's aawr() font.
		oia = font;
		FontObject fontObject = new FontObject(font, record.amox);
		int index = record.amow;
		DeviceContext().aawn().ahta(fontObject, index);
	}

	private void DrawTextRecord(IntPtr recordPointer, bool isUnicode) {
		TextOutRecord record = (TextOutRecord) ReadStructure(recordPointer, typeof(TextOutRecord));
		RectangleF bounds = GdiRect.amgx(record.amoy);
		PointF reference = GdiPoint.amgh(record.ampc.ampd);
		// A reference point with negative Y and non-negative X triggers aawq with the negated
		// aaxg() value before the point is converted.
		if (reference.Y < 0f && reference.X >= 0f) {
			DeviceContext().aawq(-DeviceContext().aaxg());
		}
		PointF devicePoint = ToDevicePoint(reference);
		int charCount = record.ampc.ampe;
		int offset = record.ampc.ampf - 2 * GraphicsStateBase.ohc;
		IntPtr textPointer = new IntPtr(recordPointer.ToInt64() + offset);
		// Unicode text takes two bytes per character, so 5 characters copy 10 bytes. Otherwise
		// charCount bytes are copied and decoded as UTF-8.
		int byteCount = isUnicode ? charCount * 2 : charCount;
		byte[] textBytes = new byte[byteCount];
		Marshal.Copy(textPointer, textBytes, 0, byteCount);
		float[] widths = null;
		// The per-character spacing array is read only when its offset is positive. Each entry is
		// converted from a logical width to a device width.
		if (record.ampc.ampi > 0) {
			offset = record.ampc.ampi - 2 * GraphicsStateBase.ohc;
			IntPtr spacingPointer = new IntPtr(recordPointer.ToInt64() + offset);
			int[] spacing = new int[charCount];
			Marshal.Copy(spacingPointer, spacing, 0, charCount);
			widths = new float[spacing.Length];
			for (int index = 0; index < spacing.Length; index++) {
				widths[index] = ToDeviceWidth((float) spacing[index]);
			}
		}
		string text;
		if (isUnicode) {
			text = System.Text.Encoding.Unicode.GetString(textBytes);
		} else {
			text = System.Text.Encoding.UTF8.GetString(textBytes);
		}
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		Font font;
		if (oia != null) {
			font = oia;
		} else {
			font = DeviceContext().aawr();
		}
		FontHandle fontHandle = CreateFontInfo(font);
		PointF location = devicePoint;
		// CreateStringFormat may move location through the ref parameter, and the bounds are
		// placed at the adjusted point.
		StringFormat format = CreateStringFormat(text, fontHandle, ref location);
		bounds.Location = location;
		ETO options = (ETO) record.ampc.ampg;
		// With neither OPAQUE nor CLIPPED set, the text may run outside the bounds: clipping,
		// wrapping and trimming are all turned off. Otherwise clipping stays on, and OPAQUE also
		// fills the bounds with the aaxd() colour first.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0) {
			format.FormatFlags |= StringFormatFlags.NoClip;
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.None;
		} else {
			format.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((options & ETO.OPAQUE) != 0) {
				using (Brush background = new SolidBrush(DeviceContext().aaxd())) {
					this.ohn().uxy(background, new RectangleF[] { bounds });
				}
			}
		}
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null) {
			text = MapTextToGlyphs(text, font);
		}
		if ((options & ETO.RTLREADING) != 0) {
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Text made only of whitespace is not drawn, and no TextBounds is pushed for it, but the
		// format is still disposed.
		string trimmed = text.Trim();
		if (!string.IsNullOrEmpty(trimmed)) {
			DrawText(text, format, bounds, fontHandle, widths);
			if (bounds.Height > 0f) {
				PointF boundsLocation = bounds.Location;
				TextBounds textBounds = new TextBounds(boundsLocation.Y, bounds.Height);
				StateStack().yqa(textBounds);
			}
			// When bit 1 of aaxa() is set, the same text is also sent through ExtTextOut on the
			// native device context, using the record's original logical point.
			if (((int) DeviceContext().aaxa() & 1) > 0) {
				offset = record.ampc.ampi - 2 * GraphicsStateBase.ohc;
				IntPtr spacingPointer = new IntPtr(recordPointer.ToInt64() + offset);
				GdiPoint point = record.ampc.ampd;
				bool succeeded = GdiApi.ExtTextOut(DeviceContext().aawo(), point.amge, point.amgf, record.ampc.ampg, ref record.ampc.amph, text, charCount, spacingPointer);
				GraphicsStateBase.__n4a44dc15364204a80fe80e90(succeeded);
			}
		}
		format.Dispose();
	}

	private void DrawBitmapBrush(IntPtr recordPointer) {
		ImageRecord record = (ImageRecord) ReadStructure(recordPointer, typeof(ImageRecord));
		// The bitmap header lies at ampl bytes from the record start, adjusted by the same 2 * ohc
		// as the text offsets.
		int offset = record.ampl;
		offset -= 2 * GraphicsStateBase.ohc;
		IntPtr headerPointer = new IntPtr(recordPointer.ToInt64() + offset);
		int usage = record.ampn;
		uint bitsSize = record.ampo;
		Bitmap bitmap = CreateBitmapFromBuffer(usage, bitsSize, recordPointer, headerPointer, record.ampk);
		// If no bitmap can be built, nothing is stored, so the table slot at ampj keeps its
		// previous object.
		if (bitmap != null) {
			TextureBrush brush = new TextureBrush(bitmap);
			int index = record.ampj;
			DeviceContext().aawn().ahta(brush, index);
		}
	}

	private void SetStretchMode(IntPtr recordPointer) {
		StretchModeRecord record = (StretchModeRecord) ReadStructure(recordPointer, typeof(StretchModeRecord));
		GdiApi.SetStretchBltMode(this.DeviceContext().aawo(), record.amgr);
	}

	private void SetLayoutMode(IntPtr recordPointer) {
		StretchModeRecord record = (StretchModeRecord) ReadStructure(recordPointer, typeof(StretchModeRecord));
		GdiApi.SetLayout(this.DeviceContext().aawo(), record.amgr);
	}
	/// <summary>
	/// Draws a zero-length line, using two copies of the same device point, in the record's
	/// COLORREF colour; the pen is disposed right after.
	/// </summary>
	private void DrawPolyline(IntPtr recordPointer) {
		PenRecord record = (PenRecord) ReadStructure(recordPointer, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(record.ampq);
		PointF point = this.ToDevicePoint(GdiPoint.amgh(record.ampp));
		PointF[] points = new PointF[] { point, point };
		using (Pen pen = new Pen(color)) {
			this.ohn().uxy(pen, points);
		}
	}
	private void ClearMetaRegion(IntPtr recordPointer) {
		GdiApi.SetMetaRgn(this.DeviceContext().aawo());
	}
	/// <summary>
	/// Builds a Type0 converter for the font and looks up each character in its CharacterMap,
	/// appending the glyph's acfm value as a char. The result has one char per input char.
	/// </summary>
	private string MapTextToGlyphs(string text, Font font) {
		PdfFontConverter converter = new PdfFontConverter(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
		((PdfFontBase2) converter).__n19581e27de7ced00ff1ce50b();
		CharacterMap characterMap = converter.rlc();
		string result = string.Empty;
		for (int index = 0; index < text.Length; index++) {
			char character = text[index];
			GlyphInfo glyph = characterMap.yrw((int) character);
			result += (char) glyph.acfm;
		}
		return result;
	}
	/// <summary>
	/// "Arial (TrueType)" becomes "Arial". A name that starts with '(' or has none is returned
	/// unchanged.
	/// </summary>
	private string TrimAfterParenthesis(string name) {
		int position = name.IndexOf('(');
		if (position > 0) {
			name = name.Substring(0, position);
			name = name.Trim();
		}
		return name;
	}
	private void ScanBytes(byte[] data, System.Drawing.Imaging.EmfPlusRecordType recordType) {
		for (int index = 0; index < data.Length; index++) {

		}
	}
	/// <summary>
	/// Returns a boxed copy of the structure read at pointer; a null type throws before any memory
	/// is read.
	/// </summary>
	private ValueType ReadStructure(IntPtr pointer, Type structureType) {
		if (structureType == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		return (ValueType) Marshal.PtrToStructure(pointer, structureType);
	}

	/// <summary>
	/// Reads public fields in GetFields order from consecutive memory, advancing by each field's
	/// marshalled size. The latest uint field read sets how many elements the next array field
	/// receives, so an array with no uint before it comes back empty. Fields are set on the boxed
	/// copy, which is unboxed on return.
	/// </summary>
	private ValueType ReadStructureFields(IntPtr pointer, ValueType structure) {
		System.Reflection.FieldInfo field;
		Type fieldType;
		object value;
		Type elementType;
		int elementSize;
		ArrayList elements;

		object boxed = structure;
		Type structureType = structure.GetType();
		IntPtr current = new IntPtr(pointer.ToInt64());
		System.Reflection.FieldInfo[] fields = structureType.GetFields();
		uint count = 0;
		for (int i = 0; i < fields.Length; i++) {
			field = fields[i];
			fieldType = field.FieldType;

			if (fieldType.IsArray) {
				elementType = fieldType.GetElementType();
				elementSize = Marshal.SizeOf(elementType);
				elements = new ArrayList();
				for (long elementIndex = 0; elementIndex < count; elementIndex++) {
					object element = null;
					element = Marshal.PtrToStructure(current, elementType);
					elements.Add(element);
					current = new IntPtr(current.ToInt64() + elementSize);
				}
				Array array = elements.ToArray(elementType);
				field.SetValue(boxed, array, System.Reflection.BindingFlags.Instance, null, System.Globalization.CultureInfo.InvariantCulture);
			} else {
				value = Marshal.PtrToStructure(current, fieldType);
				field.SetValue(boxed, value, System.Reflection.BindingFlags.Public, null, System.Globalization.CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint)) {
					count = (uint) value;
				}

				int fieldSize = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + fieldSize);
			}
		}
		structure = (ValueType) boxed;
		return structure;
	}
	/// <summary>
	/// Truncates to whole logical units before LPtoDP, so 3.7 maps the same as 3.
	/// </summary>
	private PointF ToDevicePoint(PointF point) {
		Point result = Point.Truncate(point);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.amgh(result) };
		GdiApi.LPtoDP(this.DeviceContext().aawo(), points, 1);
		result = GdiPoint.amgg(points[0]);
		return (PointF) result;
	}
	public RectangleF ToDeviceRectangle(RectangleF rectangle) {
		RectangleF result = RectangleF.Empty;
		result.Location = this.ToDevicePoint(rectangle.Location);
		result.Width = this.ToDeviceWidth(rectangle.Width);
		result.Height = this.ToDeviceHeight(rectangle.Height);
		return result;
	}
	private float ToDeviceX(float value) {
		// Both coordinates take the same value; ToDeviceX returns only the converted X and
		// ToDeviceY only the converted Y.
		Point result = new Point((int) value, (int) value);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.amgh(result) };
		GdiApi.LPtoDP(this.DeviceContext().aawo(), points, 1);
		result = GdiPoint.amgg(points[0]);
		return result.X;
	}
	private float ToDeviceY(float value) {
		Point result = new Point((int) value, (int) value);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.amgh(result) };
		GdiApi.LPtoDP(this.DeviceContext().aawo(), points, 1);
		result = GdiPoint.amgg(points[0]);
		return result.Y;
	}
	/// <summary>
	/// Subtracting the converted origin cancels any translation so that only scale remains. With
	/// scale 2 and offset 100, width 10 maps to 120 and the origin to 100, giving 20.
	/// </summary>
	private float ToDeviceWidth(float value) {
		PointF point = new PointF(value, value);
		PointF converted = this.ToDevicePoint(point);
		PointF origin = this.ToDevicePoint(PointF.Empty);
		float result = converted.X - origin.X;
		return result;
	}
	private float ToDeviceHeight(float value) {
		PointF point = new PointF(value, value);
		PointF converted = this.ToDevicePoint(point);
		PointF origin = this.ToDevicePoint(PointF.Empty);
		float result = converted.Y - origin.Y;
		return result;
	}
	/// <summary>
	/// Inverse of ToDevicePoint through DPtoLP, with the same truncation to integers.
	/// </summary>
	private PointF ToLogicalPoint(PointF point) {
		Point result = Point.Truncate(point);
		GdiPoint[] points = new GdiPoint[] { GdiPoint.amgh(result) };
		GdiApi.DPtoLP(this.DeviceContext().aawo(), points, 1);
		result = GdiPoint.amgg(points[0]);
		return (PointF) result;
	}
	private float ToLogicalWidth(float value) {
		PointF point = new PointF(value, value);
		PointF converted = this.ToLogicalPoint(point);
		PointF origin = this.ToLogicalPoint(PointF.Empty);
		float result = converted.X - origin.X;
		return result;
	}
	private float ToLogicalHeight(float value) {
		PointF point = new PointF(value, value);
		PointF converted = this.ToLogicalPoint(point);
		PointF origin = this.ToLogicalPoint(PointF.Empty);
		float result = converted.Y - origin.Y;
		return result;
	}
	private RectangleF ToLogicalRectangle(RectangleF rectangle) {
		RectangleF result = RectangleF.Empty;
		result.Location = this.ToLogicalPoint(rectangle.Location);
		result.Width = this.ToLogicalWidth(rectangle.Width);
		result.Height = this.ToLogicalHeight(rectangle.Height);
		return result;
	}
	/// <summary>
	/// Reads left, top, right and bottom as Int32 values and leaves offset four ohc steps further
	/// on.
	/// </summary>
	private GdiRect ReadRectangle(byte[] data, ref int offset) {
		if (data == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		int step = GraphicsStateBase.ohc;
		int left = BitConverter.ToInt32(data, offset);
		offset += step;
		int top = BitConverter.ToInt32(data, offset);
		offset += step;
		int right = BitConverter.ToInt32(data, offset);
		offset += step;
		int bottom = BitConverter.ToInt32(data, offset);
		offset += step;
		GdiRect rectangle = new GdiRect(left, top, right, bottom);
		return rectangle;
	}
	/// <summary>
	/// A count of zero returns an empty array and leaves offset unchanged. BitConverter throws if a
	/// value would run past the end of data.
	/// </summary>
	private int[] ReadIntArray(byte[] data, int count, ref int offset) {
		if (data == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		int[] values = new int[count];

		int value;
		for (int index = 0; index < count; ) {
			value = BitConverter.ToInt32(data, offset);
			offset += GraphicsStateBase.ohc;

			values[index] = value;
			index++;
		}

		return values;
	}
	private Point[] ReadPointArray(byte[] data, int count, ref int offset, bool compact) {
		if (data == null) {
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		Point[] points = new Point[count];
		int x;
		int y;
		Point point;
		for (int index = 0; index < count; ) {
			// How many bytes each coordinate uses depends on ReadIntValue and the compact flag.
			x = this.ReadIntValue(data, ref offset, compact);
			y = this.ReadIntValue(data, ref offset, compact);

			point = new Point(x, y);

			// Full-size points are always converted to device space. Compact points are converted
			// only when aawt().Width exceeds 1 and there are more than 1360 points; otherwise they
			// are kept as read.
			if (!compact) {
				points[index] = Point.Truncate(this.ToDevicePoint((PointF) point));
			} else if (this.DeviceContext().aawt().Width > 1f && count > 1360) {
				points[index] = Point.Truncate(this.ToDevicePoint((PointF) point));
			} else {
				points[index] = Point.Truncate((PointF) point);
			}

			index++;
		}
		return points;
	}
}
