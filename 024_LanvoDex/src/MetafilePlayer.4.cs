/*
 * Replays individual metafile records onto the player's drawing surface. Each handler reads the
 * record at lpEmr into a marshalled struct and finds embedded data (DIB headers and bits, text,
 * spacing arrays) from offsets stored in that struct. It converts logical coordinates to device
 * coordinates and then passes the result to the shared drawing helpers or to native GDI calls on
 * DeviceContext().adon(). Created fonts and texture brushes go into the device context's object
 * table at the index the record gives. CreateFontRecord also keeps the last font in phq, and
 * PlayExtTextOut draws with it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using LanvoDex.Native;

internal partial class MetafilePlayer : ByteSizes {

	private void DrawImageRecord(IntPtr lpEmr) {
		DrawImageRecordData record = (DrawImageRecordData)ReadStructure(lpEmr, typeof(DrawImageRecordData));
		// Stored offsets count from a point 2 * ByteSizes.pgs bytes before lpEmr, so that amount
		// is subtracted: an offset of 80 puts the bitmap info 80 - 2 * pgs bytes past lpEmr.
		int offset = record.aqvy;
		offset -= 2 * ByteSizes.pgs;
		IntPtr bitmapInfo = new IntPtr(lpEmr.ToInt64() + offset);
		int bitmapInfoSize = record.aqwa;
		uint bitsSize = record.aqwb;
		Rectangle source = new Rectangle(record.aqvu, record.aqvv, record.aqvw, record.aqvx);
		// Destination and source take separate sizes here, so the image can be stretched.
		Rectangle destination = new Rectangle(record.aqvs, record.aqvt, record.aqwe, record.aqwf);
		destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
		source = Rectangle.Truncate(LogicalToDeviceRect(source));
		DrawImage(bitmapInfoSize, bitsSize, lpEmr, bitmapInfo, destination, source, (RASTER_CODE)record.aqwd, record.aqwc);
	}

	private void DrawBitmapRecord(IntPtr lpEmr) {
		DrawBitmapRecordData record = (DrawBitmapRecordData)ReadStructure(lpEmr, typeof(DrawBitmapRecordData));
		int offset = record.aqwr;
		offset -= 2 * ByteSizes.pgs;
		IntPtr bitmapInfo = new IntPtr(lpEmr.ToInt64() + offset);
		int bitmapInfoSize = record.aqwt;
		uint bitsSize = record.aqwu;
		Rectangle source = new Rectangle(record.aqwm, record.aqwn, record.aqwj, record.aqwk);
		// Both rectangles take their size from aqwj and aqwk, so the source is copied at its own
		// size and never scaled.
		Rectangle destination = new Rectangle(record.aqwh, record.aqwi, record.aqwj, record.aqwk);
		destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
		source = Rectangle.Truncate(LogicalToDeviceRect(source));
		DrawImage(bitmapInfoSize, bitsSize, lpEmr, bitmapInfo, destination, source, record.aqwl, record.aqwq);
	}

	private void DrawImagePointsRecord(IntPtr lpEmr) {
		GlyphMetrics3 record = (GlyphMetrics3)ReadStructure(lpEmr, typeof(GlyphMetrics3));
		int offset = record.Advance;
		offset -= 2 * ByteSizes.pgs;
		IntPtr bitmapInfo = new IntPtr(lpEmr.ToInt64() + offset);
		int bitmapInfoSize = record.Flags;
		uint bitsSize = record.Checksum;
		// The GlyphMetrics3 fields are used only as positions in the record:
		// Ascent/Descent/Reserved1/Reserved2 give the source rectangle and
		// Width/Height/Stride/Pitch give the destination.
		Rectangle source = new Rectangle(record.Ascent, record.Descent, record.Reserved1, record.Reserved2);
		Rectangle destination = new Rectangle(record.Width, record.Height, record.Stride, record.Pitch);
		destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
		source = Rectangle.Truncate(LogicalToDeviceRect(source));
		DrawImage(bitmapInfoSize, bitsSize, lpEmr, bitmapInfo, destination, source, record.Code, record.Top);
	}

	private void DrawImageRectsRecord(IntPtr lpEmr) {
		RasterState record = (RasterState)ReadStructure(lpEmr, typeof(RasterState));
		int offset = record.aqxx;
		offset -= 2 * ByteSizes.pgs;
		IntPtr bitmapInfo = new IntPtr(lpEmr.ToInt64() + offset);
		int bitmapInfoSize = record.aqxz;
		uint bitsSize = record.aqya;
		// A source DIB is decoded only when its header size and bit count are both positive.
		// Otherwise sourceImage stays null and nothing is drawn.
		Bitmap sourceImage = null;
		if (bitmapInfoSize > 0 && bitsSize > 0u) {
			sourceImage = CreateBitmapFromDib(bitmapInfoSize, bitsSize, lpEmr, bitmapInfo, record.aqxw);
		}
		// The mask DIB has its own offset, header size and bit size in the same record and is
		// resolved in the same way.
		offset = record.aqye;
		offset -= 2 * ByteSizes.pgs;
		bitmapInfo = new IntPtr(lpEmr.ToInt64() + offset);
		bitmapInfoSize = record.aqyg;
		bitsSize = record.aqyh;
		Bitmap maskImage = null;
		if (bitmapInfoSize > 0 && bitsSize > 0u) {
			maskImage = CreateBitmapFromDib(bitmapInfoSize, bitsSize, lpEmr, bitmapInfo, 1);
		}
		Rectangle destination = new Rectangle(record.aqxn, record.aqxo, record.aqxp, record.aqxq);
		Rectangle source = new Rectangle(record.aqxs, record.aqxt, record.aqxp, record.aqxq);
		destination = Rectangle.Truncate(LogicalToDeviceRect(destination));
		source = Rectangle.Truncate(LogicalToDeviceRect(source));
		// The destination rows are marked dirty before the null check, so the area is recorded
		// even when no source image exists.
		if (destination.Height > 0) {
			Point location = destination.Location;
			DirtyRect dirty = new DirtyRect(location.Y, destination.Height);
			PenObject().suc(dirty);
		}
		// Both bitmaps are disposed on every path, whether drawing happens or not.
		if (sourceImage == null) {
			maskImage?.Dispose();
			return;
		}
		phd().wwj(sourceImage, DeviceContext().ador(), destination, source, (uint)record.aqxr);
		sourceImage.Dispose();
		if (maskImage != null) {
			maskImage.Dispose();
		}
	}

	private void CreateFontRecord(IntPtr lpEmr) {
		DrawStringRecordData record = (DrawStringRecordData)ReadStructure(lpEmr, typeof(DrawStringRecordData));
		string faceName = StripFontSuffix(record.aqyx.aqyv);
		float size = record.aqyx.aqyi;
		// If the converted height is zero or negative, the handler returns without registering
		// anything, so the object-table slot and phq keep their earlier values.
		size = AbsoluteLogicalToDeviceHeight(size);
		if (size <= 0f) {
			return;
		}
		FontStyle style = FontStyle.Regular;
		if (record.aqyx.aqyn) {
			style |= FontStyle.Italic;
		}
		if (record.aqyx.aqyo) {
			style |= FontStyle.Underline;
		}
		if (record.aqyx.aqyp) {
			style |= FontStyle.Strikeout;
		}
		// A weight above 600 means bold: 700 sets Bold, but 600 does not.
		if ((int)record.aqyx.aqym > 600) {
			style |= FontStyle.Bold;
		}
		Font font = null;
		try {
			font = new Font(faceName, size, style);
		} catch (ArgumentException ex) {
			if (ex.Message == LanvoDex.Actions.PdfNamedAction.b("", 19)) {
				font = new Font(faceName, size, FontStyle.Italic);
			}
		}
		phq = font;
		FontHolder holder = new FontHolder(font, record.aqyx);
		int index = record.aqyw;
		DeviceContext().adom().almf(holder, index);
	}

	private void PlayExtTextOut(IntPtr lpEmr, bool isUnicode) {
		Placement record = (Placement)ReadStructure(lpEmr, typeof(Placement));
		RectangleF bounds = MetafileBounds.aqqx(record.Anchor);
		PointF reference = NativePoint.aqqh(record.Target.aqzd);
		if (reference.Y < 0f && reference.X >= 0f) {
			DeviceContext().adop(-DeviceContext().adpf());
		}
		PointF origin = LogicalToDevicePoint(reference);
		int charCount = record.Target.aqze;
		int offset = record.Target.aqzf - 2 * ByteSizes.pgs;
		IntPtr textPtr = new IntPtr(lpEmr.ToInt64() + offset);
		// Unicode records take two bytes per character and others take one, so 5 characters copy
		// 10 or 5 bytes.
		int byteCount = isUnicode ? charCount * 2 : charCount;
		byte[] bytes = new byte[byteCount];
		Marshal.Copy(textPtr, bytes, 0, byteCount);
		float[] widths = null;
		// The spacing array exists only when its offset is positive. It holds one int per
		// character, and each value is converted to a device width.
		if (record.Target.aqzi > 0) {
			offset = record.Target.aqzi - 2 * ByteSizes.pgs;
			IntPtr spacingPtr = new IntPtr(lpEmr.ToInt64() + offset);
			int[] spacing = new int[charCount];
			Marshal.Copy(spacingPtr, spacing, 0, charCount);
			widths = new float[spacing.Length];
			for (int i = 0; i < spacing.Length; i++) {
				widths[i] = LogicalToDeviceWidth(spacing[i]);
			}
		}
		string text;
		if (isUnicode) {
			text = Encoding.Unicode.GetString(bytes);
		} else {
			text = Encoding.UTF8.GetString(bytes);
		}
		// This early return happens before any StringFormat is created, so nothing needs
		// disposing.
		if (text == null || text.Length == 0) {
			return;
		}
		Font font = phq != null ? phq : DeviceContext().adoq();
		LineMetrics metrics = FontToNativeFont(font);
		PointF location = origin;
		StringFormat format = CreateTextFormat(text, metrics, ref location);
		bounds.Location = location;
		ETO options = (ETO)record.Target.aqzg;
		// With neither OPAQUE nor CLIPPED set, the text may run past the bounds unclipped,
		// unwrapped and untrimmed. With either flag set, clipping stays on, and OPAQUE also fills
		// the bounds with the adpc() colour.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0) {
			format.FormatFlags |= StringFormatFlags.NoClip;
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.None;
		} else {
			format.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((options & ETO.OPAQUE) != 0) {
				using (Brush background = new SolidBrush(DeviceContext().adpc())) {
					phd().wwj(background, new RectangleF[] { bounds });
				}
			}
		}
		// With GLYPH_INDEX set, the text is rebuilt from the current font's glyph map before
		// drawing.
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null) {
			text = ToGlyphString(text, font);
		}
		if ((options & ETO.RTLREADING) != 0) {
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		string trimmed = text.Trim();
		// Text that is all whitespace is neither drawn nor added as a line span. The untrimmed
		// text is still what gets drawn.
		if (!string.IsNullOrEmpty(trimmed)) {
			DrawText(text, format, bounds, metrics, widths);
			if (bounds.Height > 0f) {
				PointF start = bounds.Location;
				TextLineSpan span = new TextLineSpan(start.Y, bounds.Height);
				BrushObject().abgi(span);
			}
			// When the low bit of adoz() is set, the text is also sent to native ExtTextOut at the
			// record's untransformed reference point, using the same options, rectangle and
			// spacing.
			if (((int)DeviceContext().adoz() & 1) > 0) {
				offset = record.Target.aqzi - 2 * ByteSizes.pgs;
				IntPtr spacingPtr = new IntPtr(lpEmr.ToInt64() + offset);
				NativePoint point = record.Target.aqzd;
				bool result = GdiNative.ExtTextOut(DeviceContext().adon(), point.aqqe, point.aqqf, record.Target.aqzg, ref record.Target.aqzh, text, charCount, spacingPtr);
				ByteSizes.__n4a44dc15364204a80fe80e90(result);
			}
		}
		format.Dispose();
	}

	private void DrawTextureBrushRecord(IntPtr lpEmr) {
		ViewportInfo record = (ViewportInfo)ReadStructure(lpEmr, typeof(ViewportInfo));
		int offset = record.right;
		offset -= 2 * ByteSizes.pgs;
		IntPtr bitmapInfo = new IntPtr(lpEmr.ToInt64() + offset);
		int bitmapInfoSize = record.depth;
		uint bitsSize = record.flags;
		// The last argument comes from the record's top field and is passed through to
		// CreateBitmapFromDib. The brush is stored only if a bitmap was created.
		Bitmap image = CreateBitmapFromDib(bitmapInfoSize, bitsSize, lpEmr, bitmapInfo, record.top);
		if (image != null) {
			TextureBrush brush = new TextureBrush(image);
			int index = record.left;
			DeviceContext().adom().almf(brush, index);
		}
	}

	private void SetStretchBltModeRecord(IntPtr lpEmr) {
		IntValueRecord record = (IntValueRecord)ReadStructure(lpEmr, typeof(IntValueRecord));
		GdiNative.SetStretchBltMode(DeviceContext().adon(), record.aqqr);
	}

	private void SetLayoutRecord(IntPtr lpEmr) {
		IntValueRecord record = (IntValueRecord)ReadStructure(lpEmr, typeof(IntValueRecord));
		GdiNative.SetLayout(DeviceContext().adon(), record.aqqr);
	}

	private void SetPixelRecord(IntPtr lpEmr) {
		PageRecord record = (PageRecord)ReadStructure(lpEmr, typeof(PageRecord));
		// FromWin32 reads the value as a COLORREF, with red in the low byte.
		Color color = ColorTranslator.FromWin32(record.pageNumber);
		PointF point = LogicalToDevicePoint(NativePoint.aqqh(record.pageSettings));
		// A line whose two ends are the same point draws the single pixel in the record's colour.
		PointF[] points = new PointF[] { point, point };
		using (Pen pen = new Pen(color)) {
			phd().wwj(pen, points);
		}
	}

	private void SetMetaRegionRecord(IntPtr lpEmr) {
		GdiNative.SetMetaRgn(DeviceContext().adon());
	}

	private string ToGlyphString(string text, Font font) {
		GlyphFontEncoder encoder = new GlyphFontEncoder(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
		((FontBase)encoder).__n19581e27de7ced00ff1ce50b();
		GlyphMap map = encoder.svh();
		string result = string.Empty;
		// Each character is replaced by the char value of its glyph's afie, so the result has the
		// same length as the input.
		foreach (char ch in text) {
			GlyphInfo glyph = map.abig(ch);
			result = string.Concat(result, (char)glyph.afie);
		}
		return result;
	}

	private string StripFontSuffix(string name) {
		// The index must be above zero, so "Arial (TrueType)" becomes "Arial", while a name
		// starting with '(' is kept whole.
		int index = name.IndexOf('(');
		if (index > 0) {
			name = name.Substring(0, index);
			name = name.Trim();
		}
		return name;
	}

	private void PlayEmfPlusRecord(byte[] data, EmfPlusRecordType recordType) {
	}

	private ValueType ReadStructure(IntPtr ptr, Type type) {
		if (type == null) {
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		// PtrToStructure copies the unmanaged bytes into a new boxed instance of the given struct
		// type.
		return (ValueType)Marshal.PtrToStructure(ptr, type);
	}

	private ValueType ReadStructureFields(IntPtr ptr, ValueType value) {
		// The struct is boxed once so that each SetValue call changes that box. Setting fields on
		// the unboxed value would only change a copy.
		object boxed = value;
		Type type = value.GetType();
		IntPtr current = new IntPtr(ptr.ToInt64());
		// Fields are read in the order GetFields returns them, and current moves forward by each
		// field's marshalled size.
		FieldInfo[] fields = type.GetFields();
		uint count = 0u;
		for (int i = 0; i < fields.Length; i++) {
			FieldInfo field = fields[i];
			Type fieldType = field.FieldType;
			if (fieldType.IsArray) {
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList items = new ArrayList();
				// The array takes its length from the most recent uint field. For example, a uint
				// of 3 followed by an int[] reads three ints (12 bytes). With no uint before it,
				// count is 0 and the array is empty.
				for (int j = 0; j < count; j++) {
					object item = Marshal.PtrToStructure(current, elementType);
					items.Add(item);
					current = new IntPtr(current.ToInt64() + elementSize);
				}
				Array array = items.ToArray(elementType);
				field.SetValue(boxed, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			} else {
				object fieldValue = Marshal.PtrToStructure(current, fieldType);
				field.SetValue(boxed, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				// Only uint fields set count. Values of any other type are stored but do not
				// affect later array lengths.
				if (fieldType == typeof(uint)) {
					count = (uint)fieldValue;
				}
				int size = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + size);
			}
		}
		value = (ValueType)boxed;
		return value;
	}
}
