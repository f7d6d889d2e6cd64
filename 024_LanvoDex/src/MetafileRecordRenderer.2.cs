/*
 * Renders single metafile records (font selection, text output, bitmap brushes, stretch and layout
 * modes, single pixels, meta regions) against a GDI device context, and provides
 * coordinate-mapping and byte-parsing helpers. Each record handler copies a fixed structure from
 * the record pointer with ReadStructure. It then finds trailing variable data (string bytes,
 * spacing array, bitmap info) by adding stored offsets, each reduced by 2 * kue, to recordPtr.
 * ApplyFontRecord and DrawBitmapRecord register the font or brush they create with
 * GetDeviceContext().ulr().aajz under the record's object index. The font is also kept in kvc,
 * which DrawTextRecord uses before the context's own font. Coordinate helpers call LPtoDP or
 * DPtoLP on the context handle, so their results follow the current mapping.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using CompositeFontType = LanvoDex.Graphics.CompositeFontType;
using ETO = LanvoDex.Native.ETO;

partial class MetafileRecordRenderer : MetafileRecordBase {
	/// <summary>
	/// Builds a GDI+ Font from the record's logical-font fields, stores it in kvc and registers a
	/// GdiFontObject wrapping it and the raw aely data under the record's object number.
	/// </summary>
	void ApplyFontRecord(IntPtr recordPtr) {
		FontStyle fontStyle = FontStyle.Regular;
		Font font = null;

		Type structureType = typeof(FontRecord);
		FontRecord iSF_SELECTOBJECT = (FontRecord)ReadStructure(recordPtr, structureType);

		string fontName = TrimFontName(iSF_SELECTOBJECT.aely.aelw);
		float fontSize = iSF_SELECTOBJECT.aely.aelj;
		fontSize = __n5feceb66ffc86f38d952786c(fontSize);

		// A converted size of zero or less ends handling before any font exists, leaving kvc and
		// the object table untouched.
		if (fontSize <= 0) {
			return;
		}

		if (iSF_SELECTOBJECT.aely.aelo) {
			fontStyle |= FontStyle.Italic;
		}

		if (iSF_SELECTOBJECT.aely.aelp) {
			fontStyle |= FontStyle.Underline;
		}

		if (iSF_SELECTOBJECT.aely.aelq) {
			fontStyle |= FontStyle.Strikeout;
		}

		// Only a weight strictly above 600 counts as bold: 700 gives Bold, 600 stays Regular.
		if (iSF_SELECTOBJECT.aely.aeln > 600) {
			fontStyle |= FontStyle.Bold;
		}

		// The retry keeps name and size but uses Italic alone. When the message does not match,
		// font stays null and that null flows into kvc and the GdiFontObject.
		try {
			font = new Font(fontName, fontSize, fontStyle);
		} catch (ArgumentException ae) {
			if (ae.Message == PdfNamedAction.b("", 16)) {
				font = new Font(fontName, fontSize, FontStyle.Italic);
			}
		}

		kvc = font;

		GdiFontObject obj = new GdiFontObject(font, iSF_SELECTOBJECT.aely);
		int number = iSF_SELECTOBJECT.aelx;
		GetDeviceContext().ulr().aajz(obj, number);
	}

	/// <summary>
	/// Decodes the record's text and optional per-character spacing, lays it out with a
	/// StringFormat, applies the ETO options and draws it. When bit 0 of umg() is set, it also
	/// replays the record through native ExtTextOut.
	/// </summary>
	void DrawTextRecord(IntPtr recordPtr, bool isUnicode) {
		Type structureType = typeof(TextRecord);
		TextRecord iSF_EXTTEXTOUT = (TextRecord)ReadStructure(recordPtr, structureType);

		RectangleF stringBounds = BitmapHelper.aedy(iSF_EXTTEXTOUT.aelz);
		PointF pos = DevicePoint.aedi(iSF_EXTTEXTOUT.aemd.aeme);

		if (pos.Y < 0 && pos.X >= 0) {
			GetDeviceContext().ulu(-GetDeviceContext().umm());
		}

		PointF devicePos = ToDevicePoint(pos);
		int charCount = iSF_EXTTEXTOUT.aemd.aemf;
		// With isUnicode and charCount 5, ten bytes are copied from recordPtr + aemg - 2 * kue;
		// without isUnicode, five bytes.
		int strOffset = iSF_EXTTEXTOUT.aemd.aemg - 2 * MetafileRecordBase.kue;
		IntPtr strPtr = new IntPtr(recordPtr.ToInt64() + strOffset);
		int totalBytes = isUnicode ? charCount * 2 : charCount;
		byte[] bytes = new byte[totalBytes];
		Marshal.Copy(strPtr, bytes, 0, totalBytes);
		float[] extentArray = null;

		// An aemj of zero leaves extentArray null. Each spacing value v becomes ToDeviceWidth(v),
		// the X distance between mapped (v, v) and the mapped origin.
		if (iSF_EXTTEXTOUT.aemd.aemj > 0) {
			int extentBytes = iSF_EXTTEXTOUT.aemd.aemj - 2 * MetafileRecordBase.kue;
			IntPtr extentPtr = new IntPtr(recordPtr.ToInt64() + extentBytes);
			int[] array = new int[charCount];
			Marshal.Copy(extentPtr, array, 0, charCount);
			extentArray = new float[array.Length];

			for (int index = 0; index < array.Length; index++) {
				extentArray[index] = ToDeviceWidth(array[index]);
			}
		}

		string s;

		if (isUnicode) {
			s = Encoding.Unicode.GetString(bytes);
		} else {
			s = Encoding.UTF8.GetString(bytes);
		}

		// Returning here comes before the StringFormat is created, so nothing needs disposing.
		if (string.IsNullOrEmpty(s)) {
			return;
		}

		Font font;

		if (kvc != null) {
			font = kvc;
		} else {
			font = GetDeviceContext().ulv();
		}

		FontCharacterInfo glyphFont = __n5feceb66ffc86f38d952786c(font);
		PointF location = devicePos;
		// location is passed by ref and may be moved by the helper; the bounds keep the record
		// rectangle's size but take the adjusted position.
		StringFormat stringFormat = __n5feceb66ffc86f38d952786c(s, glyphFont, ref location);
		stringBounds.Location = location;

		ETO options = (ETO)iSF_EXTTEXTOUT.aemd.aemh;

		// Without OPAQUE or CLIPPED, text may run past the bounds: no clipping, wrapping or
		// trimming. Otherwise clipping is enabled, and OPAQUE first fills the bounds with umj() so
		// the background lies under the glyphs.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0) {
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		} else {
			BitmapHelper.aedy(iSF_EXTTEXTOUT.aemd.aemi);
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;

			if ((options & ETO.OPAQUE) != 0) {
				using (Brush brush = new SolidBrush(GetDeviceContext().umj())) {
					kup().pov(brush, new RectangleF[] { stringBounds });
				}
			}
		}

		// ToGlyphString needs a real font, and both kvc and ulv() can supply null.
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null) {
			s = ToGlyphString(s, font);
		}

		if ((options & ETO.RTLREADING) != 0) {
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}

		// The trimmed copy only decides whether to draw; the untrimmed s is what gets drawn, so
		// whitespace-only text draws nothing.
		string strCopy = s.Trim();

		if (!string.IsNullOrEmpty(strCopy)) {
			__n5feceb66ffc86f38d952786c(s, stringFormat, stringBounds, glyphFont, extentArray);

			// Only bounds with positive height are recorded in the brush cache as a LineExtent.
			if (stringBounds.Height > 0) {
				PointF rectPos = stringBounds.Location;
				LineExtent lineExtent = new LineExtent(rectPos.Y, stringBounds.Height);
				GetBrushCache().skd(lineExtent);
			}

			// The native call uses the record's original logical reference point, options, clip
			// rectangle and spacing pointer with charCount, not the transformed position or
			// s.Length.
			if (((int)GetDeviceContext().umg() & 1) > 0) {
				int dxOffset = iSF_EXTTEXTOUT.aemd.aemj - 2 * MetafileRecordBase.kue;
				IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + dxOffset);
				DevicePoint reference = iSF_EXTTEXTOUT.aemd.aeme;
				bool succeeded = GdiFunctions.ExtTextOut(GetDeviceContext().uls(), reference.aedf, reference.aedg, iSF_EXTTEXTOUT.aemd.aemh, ref iSF_EXTTEXTOUT.aemd.aemi, s, charCount, dxPtr);
				MetafileRecordBase.__n5feceb66ffc86f38d952786c(succeeded);
			}
		}

		stringFormat.Dispose();
	}

	/// <summary>
	/// Builds a bitmap from the info at offset aemm with colour code aemo and usage aemp. A
	/// non-null result is wrapped in a TextureBrush and registered under aemk; a null image
	/// registers nothing.
	/// </summary>
	void DrawBitmapRecord(IntPtr recordPtr) {
		Type structureType = typeof(BitmapRecord);
		BitmapRecord iSF_BITBLT = (BitmapRecord)ReadStructure(recordPtr, structureType);

		int structureOffset = iSF_BITBLT.aemm;
		structureOffset -= 2 * MetafileRecordBase.kue;
		IntPtr structurePtr = new IntPtr(recordPtr.ToInt64() + structureOffset);

		int colorCode = iSF_BITBLT.aemo;
		uint usage = iSF_BITBLT.aemp;
		Bitmap image = __n6b86b273ff34fce19d6b804e(colorCode, usage, recordPtr, structurePtr, iSF_BITBLT.aeml);

		if (image != null) {
			TextureBrush brush = new TextureBrush(image);

			int objectIndex = iSF_BITBLT.aemk;
			GetDeviceContext().ulr().aajz(brush, objectIndex);
		}
	}

	/// <summary>
	/// Reuses LayoutRecord because only its aeds field is needed, passed as the stretch mode.
	/// </summary>
	void SetStretchModeRecord(IntPtr recordPtr) {
		Type structureType = typeof(LayoutRecord);
		LayoutRecord iSF_STRETCHBLT = (LayoutRecord)ReadStructure(recordPtr, structureType);
		GdiFunctions.SetStretchBltMode(GetDeviceContext().uls(), iSF_STRETCHBLT.aeds);
	}

	void SetLayoutRecord(IntPtr recordPtr) {
		Type structureType = typeof(LayoutRecord);
		LayoutRecord iSF_SETLAYOUT = (LayoutRecord)ReadStructure(recordPtr, structureType);
		GdiFunctions.SetLayout(GetDeviceContext().uls(), iSF_SETLAYOUT.aeds);
	}

	/// <summary>
	/// Draws a single pixel as a zero-length line whose two endpoints are the same mapped point;
	/// the COLORREF is converted with ColorTranslator.FromWin32.
	/// </summary>
	void DrawPenPoint(IntPtr recordPtr) {
		Type structureType = typeof(PenRecord);
		PenRecord iSF_SETDIBITSTODEVICE = (PenRecord)ReadStructure(recordPtr, structureType);

		Color color = ColorTranslator.FromWin32(iSF_SETDIBITSTODEVICE.aemr);
		PointF point = ToDevicePoint(DevicePoint.aedi(iSF_SETDIBITSTODEVICE.aemq));

		PointF[] array = {
			point,
			point
		};

		using (Pen pen = new Pen(color)) {
			kup().pov(pen, array);
		}
	}

	/// <summary>
	/// The record's contents are not read; only the current handle is needed.
	/// </summary>
	void SetMetaRegionRecord(IntPtr recordPtr) {
		GdiFunctions.SetMetaRgn(GetDeviceContext().uls());
	}

	/// <summary>
	/// Maps each character to the vpa value of its entry in the Type0 composite font's map.
	/// __nef2d127de37b942baad06145 is called before mqn(). Output length always equals input
	/// length.
	/// </summary>
	string ToGlyphString(string text, Font font) {
		CompositeFont fontExTM = new CompositeFont(font, font.Size, CompositeFontType.Type0);
		fontExTM.__nef2d127de37b942baad06145();
		GlyphMap cMapEx = fontExTM.mqn();
		string result = string.Empty;

		for (int i = 0; i < text.Length; i++) {
			char ch = text[i];
			GlyphEntry glyphItemEx = cMapEx.slo(ch);
			result += (char)glyphItemEx.vpa;
		}

		return result;
	}

	/// <summary>
	/// A '(' at index 0 gives num 0 and leaves the name as is. Because each cut drops the first '('
	/// and everything after it, the second pass finds none and stops: "Arial (Body)" becomes
	/// "Arial".
	/// </summary>
	string TrimFontName(string fontName) {
		for (; ; ) {
			int num = fontName.IndexOf('(');

			if (num > 0) {
				fontName = fontName.Substring(0, num);
				fontName = fontName.Trim();
			} else {
				break;
			}
		}

		return fontName;
	}

	void SkipRecordData(byte[] data, EmfPlusRecordType recordType) {
	}

	/// <summary>
	/// Copies unmanaged bytes at recordPtr into a new boxed structure of the given type; only a
	/// null type is checked.
	/// </summary>
	ValueType ReadStructure(IntPtr recordPtr, Type structureType) {
		int argCode = 17;

		if (null == structureType) {
			throw new ArgumentNullException(PdfNamedAction.b("", argCode));
		}

		return (ValueType)Marshal.PtrToStructure(recordPtr, structureType);
	}

	/// <summary>
	/// target is boxed once into structure so every SetValue changes that same box. Fields are read
	/// from consecutive memory in GetFields order. The last uint read sets the element count for
	/// the next array field. An array before any uint gets zero elements. Example: a uint 3
	/// followed by an array of 8-byte elements reads 24 bytes after the count.
	/// </summary>
	ValueType ReadStructureWithArrays(IntPtr recordPtr, ValueType target) {
		object structure = target;
		Type type = target.GetType();
		IntPtr intPtr = new IntPtr(recordPtr.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint num = 0u;

		for (int index = 0; index < fields.Length; index++) {
			FieldInfo fieldInfo = fields[index];
			Type fieldType = fieldInfo.FieldType;

			if (fieldType.IsArray) {
				Type elementType = fieldType.GetElementType();
				int tSize = Marshal.SizeOf(elementType);
				ArrayList arrayLists = new ArrayList();

				for (int index2 = 0; index2 < num; index2++) {
					object obj = null;
					obj = Marshal.PtrToStructure(intPtr, elementType);
					arrayLists.Add(obj);
					intPtr = new IntPtr(intPtr.ToInt64() + tSize);
				}

				Array value = arrayLists.ToArray(elementType);
				fieldInfo.SetValue(structure, value, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			} else {
				object fieldValue = Marshal.PtrToStructure(intPtr, fieldType);
				fieldInfo.SetValue(structure, fieldValue, BindingFlags.Public, null, CultureInfo.InvariantCulture);

				if (fieldType == typeof(uint)) {
					num = (uint)fieldValue;
				}

				int tSize2 = Marshal.SizeOf(fieldType);
				intPtr = new IntPtr(intPtr.ToInt64() + tSize2);
			}
		}

		return (ValueType)structure;
	}

	/// <summary>
	/// Coordinates are truncated toward zero before mapping, so (10.7, -3.2) maps as (10, -3).
	/// </summary>
	PointF ToDevicePoint(PointF point) {
		Point location = Point.Truncate(point);
		DevicePoint[] points = { DevicePoint.aedi(location) };
		GdiFunctions.LPtoDP(GetDeviceContext().uls(), points, 1);
		location = DevicePoint.aedh(points[0]);
		return location;
	}

	public RectangleF ToDeviceRectangle(RectangleF rectangle) {
		RectangleF result = RectangleF.Empty;
		result.Location = ToDevicePoint(rectangle.Location);
		result.Width = ToDeviceWidth(rectangle.Width);
		result.Height = ToDeviceHeight(rectangle.Height);
		return result;
	}

	/// <summary>
	/// Maps (v, v) and keeps X without subtracting the origin, so this is an absolute position,
	/// unlike ToDeviceWidth.
	/// </summary>
	float ToDeviceX(float value) {
		Point location = new Point((int)value, (int)value);
		DevicePoint[] points = { DevicePoint.aedi(location) };
		GdiFunctions.LPtoDP(GetDeviceContext().uls(), points, 1);
		location = DevicePoint.aedh(points[0]);
		return location.X;
	}

	float ToDeviceY(float value) {
		Point location = new Point((int)value, (int)value);
		DevicePoint[] points = { DevicePoint.aedi(location) };
		GdiFunctions.LPtoDP(GetDeviceContext().uls(), points, 1);
		location = DevicePoint.aedh(points[0]);
		return location.Y;
	}

	/// <summary>
	/// Subtracting the mapped origin removes translation and keeps scaling. If the mapping doubles
	/// and adds 100, a value of 5 gives 110 - 100 = 10.
	/// </summary>
	float ToDeviceWidth(float value) {
		PointF point = new PointF(value, value);
		PointF mapped = ToDevicePoint(point);
		PointF origin = ToDevicePoint(PointF.Empty);
		float width = mapped.X - origin.X;
		return width;
	}

	float ToDeviceHeight(float value) {
		PointF point = new PointF(value, value);
		PointF mapped = ToDevicePoint(point);
		PointF origin = ToDevicePoint(PointF.Empty);
		float height = mapped.Y - origin.Y;
		return height;
	}

	/// <summary>
	/// Inverse of ToDevicePoint through DPtoLP, with the same truncation.
	/// </summary>
	PointF ToLogicalPoint(PointF point) {
		Point location = Point.Truncate(point);
		DevicePoint[] points = { DevicePoint.aedi(location) };
		GdiFunctions.DPtoLP(GetDeviceContext().uls(), points, 1);
		location = DevicePoint.aedh(points[0]);
		return location;
	}

	float ToLogicalWidth(float value) {
		PointF point = new PointF(value, value);
		PointF mapped = ToLogicalPoint(point);
		PointF origin = ToLogicalPoint(PointF.Empty);
		float width = mapped.X - origin.X;
		return width;
	}

	float ToLogicalHeight(float value) {
		PointF point = new PointF(value, value);
		PointF mapped = ToLogicalPoint(point);
		PointF origin = ToLogicalPoint(PointF.Empty);
		float height = mapped.Y - origin.Y;
		return height;
	}

	/// <summary>
	/// Location is converted as an absolute point, while width and height are converted as
	/// origin-relative lengths.
	/// </summary>
	RectangleF ToLogicalRectangle(RectangleF rectangle) {
		RectangleF result = RectangleF.Empty;
		result.Location = ToLogicalPoint(rectangle.Location);
		result.Width = ToLogicalWidth(rectangle.Width);
		result.Height = ToLogicalHeight(rectangle.Height);
		return result;
	}

	/// <summary>
	/// Reads left, top, right and bottom as consecutive Int32 values, moving the caller's offset
	/// forward by four kue steps; BitConverter throws if too few bytes remain.
	/// </summary>
	BitmapHelper ReadRectangle(byte[] data, ref int offset) {
		int argCode = 13;

		if (null == data) {
			throw new ArgumentNullException(PdfNamedAction.b("", argCode));
		}

		int intNum = MetafileRecordBase.kue;
		int left = BitConverter.ToInt32(data, offset);
		offset = offset + intNum;
		int top = BitConverter.ToInt32(data, offset);
		offset = offset + intNum;
		int right = BitConverter.ToInt32(data, offset);
		offset = offset + intNum;
		int bottom = BitConverter.ToInt32(data, offset);
		offset = offset + intNum;
		BitmapHelper result = new BitmapHelper(left, top, right, bottom);
		return result;
	}

	/// <summary>
	/// A count of zero returns an empty array and leaves offset unchanged.
	/// </summary>
	int[] ReadInt32Array(byte[] data, int count, ref int offset) {
		int argCode = 3;

		if (null == data) {
			throw new ArgumentNullException(PdfNamedAction.b("", argCode));
		}

		int[] result = new int[count];

		for (int index = 0; index < count; index++) {
			int num2 = BitConverter.ToInt32(data, offset);
			offset = offset + MetafileRecordBase.kue;
			result[index] = num2;
		}

		return result;
	}

	/// <summary>
	/// Each point is two coordinates of 16 or 32 bits. 16-bit points are always mapped to device
	/// space; 32-bit points are mapped only when ulz().Width exceeds 1 and count exceeds 1360, and
	/// otherwise stay as read.
	/// </summary>
	Point[] ReadPoints(byte[] data, int count, ref int offset, bool isInt32) {
		int argCode = 17;

		if (null == data) {
			throw new ArgumentNullException(PdfNamedAction.b("", argCode));
		}

		Point[] result = new Point[count];

		for (int index = 0; index < count; index++) {
			int x = ReadCoordinate(data, ref offset, isInt32);
			int y = ReadCoordinate(data, ref offset, isInt32);
			Point point = new Point(x, y);

			if (!isInt32 || (GetDeviceContext().ulz().Width > 1 && count > 1360)) {
				result[index] = Point.Truncate(ToDevicePoint(point));
			} else {
				result[index] = point;
			}
		}

		return result;
	}

	/// <summary>
	/// 16-bit values are sign-extended to int. The offset advances by kuf for 16-bit reads and kue
	/// for 32-bit reads.
	/// </summary>
	int ReadCoordinate(byte[] data, ref int offset, bool isInt32) {
		int argCode = 8;
		int num;

		if (null == data) {
			throw new ArgumentNullException(PdfNamedAction.b("", argCode));
		}

		if (isInt32) {
			num = BitConverter.ToInt32(data, offset);
		} else {
			num = BitConverter.ToInt16(data, offset);
		}

		offset = offset + (isInt32 ? MetafileRecordBase.kue : MetafileRecordBase.kuf);
		return num;
	}
}
