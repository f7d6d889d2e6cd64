/*
 * Replays individual EMF records onto the renderer's drawing surfaces, each player reading a
 * fixed-layout record structure from unmanaged memory at pData with ReadStructure. Offsets stored
 * in a record count from a point two IntSize fields before pData, so every embedded bitmap, string
 * or spacing array is located as pData plus the offset minus 2 * IntSize. Coordinates are mapped
 * from logical to device space before drawing. Font records store the created font in pzu, which
 * DrawText then uses for later text records. Bitmap brushes and fonts are also registered by index
 * in Canvas().aefy() through amdv.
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
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfRecordPlayer2 : MetafileRenderer2
{
	/// <summary>
	/// Converts both rectangles to device space and truncates them to whole pixels before
	/// DrawBitmap; the destination and source each carry their own width and height.
	/// </summary>
	private void PlayBitmapRecord(IntPtr pData)
	{
		Type typeFromHandle = typeof(TextMetrics2);
		TextMetrics2 record = (TextMetrics2)ReadStructure(pData, typeFromHandle);
		// If IntSize is 4 and Bottom is 80, the bitmap header is read at pData + 72.
		int offset = record.Bottom - 2 * MetafileRenderer2.IntSize;
		IntPtr ptr = new IntPtr(pData.ToInt64() + offset);
		typeFromHandle = typeof(BitmapInfoHeader);
		_ = (BitmapInfoHeader)ReadStructure(ptr, typeFromHandle);
		int uiCOutScans = record.arny;
		uint uiTransMode = record.Flags;
		Rectangle rclDest = new Rectangle(record.arns, record.arnt, record.arnu, record.arnv);
		Rectangle rclSrc = new Rectangle(record.Ascent, record.arnr, record.aroc, record.arod);
		rclSrc = Rectangle.Truncate(LogicalToDeviceRectangle(rclSrc));
		rclDest = Rectangle.Truncate(LogicalToDeviceRectangle(rclDest));
		DrawBitmap(uiCOutScans, uiTransMode, pData, ptr, rclSrc, rclDest, (RASTER_CODE)record.arob, record.aroa);
	}

	/// <summary>
	/// Unlike PlayBitmapRecord, the source rectangle reuses the destination's size (aroh, aroi), so
	/// no scaling between the two is expressed here.
	/// </summary>
	private void PlayStretchRecord(IntPtr pData)
	{
		Type typeFromHandle = typeof(StretchRecord);
		StretchRecord record = (StretchRecord)ReadStructure(pData, typeFromHandle);
		int offset = record.arop - 2 * MetafileRenderer2.IntSize;
		IntPtr ptr = new IntPtr(pData.ToInt64() + offset);
		typeFromHandle = typeof(BitmapInfoHeader);
		_ = (BitmapInfoHeader)ReadStructure(ptr, typeFromHandle);
		int uiCOutScans = record.aror;
		uint uiTransMode = record.aros;
		Rectangle rclDest = new Rectangle(record.arok, record.arol, record.aroh, record.aroi);
		Rectangle rclSrc = new Rectangle(record.arof, record.arog, record.aroh, record.aroi);
		rclSrc = Rectangle.Truncate(LogicalToDeviceRectangle(rclSrc));
		rclDest = Rectangle.Truncate(LogicalToDeviceRectangle(rclDest));
		DrawBitmap(uiCOutScans, uiTransMode, pData, ptr, rclSrc, rclDest, record.aroj, record.aroo);
	}

	/// <summary>
	/// The DIB payload is located from arpe, and arpg and arph are passed to DrawBitmap with the
	/// record's two trailing values.
	/// </summary>
	private void PlayDibRecord(IntPtr pData)
	{
		Type typeFromHandle = typeof(DibRecord);
		DibRecord record = (DibRecord)ReadStructure(pData, typeFromHandle);
		int offset = record.arpe - 2 * MetafileRenderer2.IntSize;
		IntPtr ptr = new IntPtr(pData.ToInt64() + offset);
		typeFromHandle = typeof(BitmapInfoHeader);
		_ = (BitmapInfoHeader)ReadStructure(ptr, typeFromHandle);
		int uiCOutScans = record.arpg;
		uint uiTransMode = record.arph;
		Rectangle rclDest = new Rectangle(record.aroz, record.arpa, record.arpi, record.arpj);
		Rectangle rclSrc = new Rectangle(record.arou, record.arov, record.arow, record.arox);
		rclSrc = Rectangle.Truncate(LogicalToDeviceRectangle(rclSrc));
		rclDest = Rectangle.Truncate(LogicalToDeviceRectangle(rclDest));
		DrawBitmap(uiCOutScans, uiTransMode, pData, ptr, rclSrc, rclDest, record.aroy, record.arpd);
	}

	/// <summary>
	/// Builds the image from one DIB and a second DIB at the Pitch offset, which is decoded with 1
	/// as its last argument. Each DIB is decoded only when both of its sizes are positive.
	/// </summary>
	private void PlayDrawImageRecord(IntPtr pData)
	{
		Type typeFromHandle = typeof(RasterState);
		RasterState record = (RasterState)ReadStructure(pData, typeFromHandle);
		int offset = record.Rows - 2 * MetafileRenderer2.IntSize;
		IntPtr ptr = new IntPtr(pData.ToInt64() + offset);
		int uiCOutScans = record.Flags;
		uint uiTransMode = record.arpy;
		Bitmap bitmap = null;
		if (uiCOutScans > 0 && uiTransMode > 0u)
		{
			bitmap = CreateBitmapFromDib(uiCOutScans, uiTransMode, pData, ptr, record.arpu);
		}
		offset = record.Pitch - 2 * MetafileRenderer2.IntSize;
		ptr = new IntPtr(pData.ToInt64() + offset);
		typeFromHandle = typeof(BitmapInfoHeader);
		_ = (BitmapInfoHeader)ReadStructure(ptr, typeFromHandle);
		uiCOutScans = record.Index;
		uiTransMode = record.Mask;
		Bitmap maskBitmap = null;
		if (uiCOutScans > 0 && uiTransMode > 0u)
		{
			maskBitmap = CreateBitmapFromDib(uiCOutScans, uiTransMode, pData, ptr, 1);
		}
		Rectangle rclDest = new Rectangle(record.arpl, record.arpm, record.arpn, record.arpo);
		Rectangle rclSrc = new Rectangle(record.Width, record.arpr, record.arpn, record.arpo);
		rclDest = Rectangle.Truncate(LogicalToDeviceRectangle(rclDest));
		rclSrc = Rectangle.Truncate(LogicalToDeviceRectangle(rclSrc));
		// The vertical band is passed to BrushCache().tly even when the image could not be
		// decoded, so this happens before the null check.
		if (rclDest.Height > 0)
		{
			Point location = rclDest.Location;
			FloatRange range = new FloatRange(location.Y, rclDest.Height);
			BrushCache().tly(range);
		}
		if (bitmap == null)
		{
			maskBitmap?.Dispose();
			return;
		}
		// Both bitmaps are created in this method and are disposed here once drawing is done.
		Context().xol(bitmap, Canvas().aegd(), rclDest, rclSrc, (uint)record.arpp);
		bitmap.Dispose();
		if (maskBitmap != null)
		{
			maskBitmap.Dispose();
		}
	}

	/// <summary>
	/// Builds a GDI+ font from the record's face name, height and style flags and stores it in pzu
	/// for DrawText. It also registers a FontHolder at index arqu.
	/// </summary>
	private void PlayFontRecord(IntPtr pData)
	{
		Type typeFromHandle = typeof(IndexedValue);
		IndexedValue record = (IndexedValue)ReadStructure(pData, typeFromHandle);
		string faceName = StripArgumentList(record.Value.arqt);
		float num = record.Value.arqg;
		num = AbsoluteDeviceHeight(num);
		// A height that maps to zero or less leaves pzu holding the previous font.
		if (num <= 0f)
		{
			return;
		}
		FontStyle fontStyle = FontStyle.Regular;
		// Weight 700 sets Bold; 600 or lower stays Regular.
		if ((int)record.Value.arqk > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (record.Value.arql)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (record.Value.arqm)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (record.Value.arqn)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		Font font2 = null;
		// Only one ArgumentException message triggers an Italic retry; any other ArgumentException
		// leaves font2 null, so pzu becomes null and DrawText falls back to Canvas().aegc().
		try
		{
			font2 = new Font(faceName, num, fontStyle);
		}
		catch (ArgumentException ex)
		{
			if (ex.Message == PdfNamedAction.b(string.Empty, 17))
			{
				font2 = new Font(faceName, num, FontStyle.Italic);
			}
		}
		pzu = font2;
		FontHolder fontHolder = new FontHolder(font2, record.Value);
		int index = record.arqu;
		Canvas().aefy().amdv(fontHolder, index);
	}

	/// <summary>
	/// Reads the reference point, the character bytes and an optional per-character width array,
	/// then draws the text through DrawTextLine with a StringFormat set up from the ETO option
	/// bits.
	/// </summary>
	private void DrawText(IntPtr pData, bool unicode)
	{
		Type typeFromHandle = typeof(TextRecord);
		TextRecord textRecord = (TextRecord)ReadStructure(pData, typeFromHandle);
		RectangleF rectangleF = IntRect2.ToRectangleF(textRecord.arqw);
		PointF pointF = PackedPoint.ToPointF(textRecord.arra.arrb);
		if (pointF.Y < 0f && pointF.X >= 0f)
		{
			Canvas().aegb(-Canvas().aegr());
		}
		PointF point = LogicalToDevicePoint(pointF);
		// dx and dy hold how far the logical-to-device mapping moved the reference point; when
		// Context().xpm() is non-null, the rectangle is shifted back by this amount.
		float dx = point.X - pointF.X;
		float dy = point.Y - pointF.Y;
		int charCount = textRecord.arra.arrc;
		int offset = textRecord.arra.arrd - 2 * MetafileRenderer2.IntSize;
		IntPtr stringPtr = new IntPtr(pData.ToInt64() + offset);
		// Five characters need 10 bytes when unicode is true, and 5 bytes otherwise; non-unicode
		// bytes are decoded as UTF-8.
		int byteCount = unicode ? charCount * 2 : charCount;
		byte[] textBytes = new byte[byteCount];
		Marshal.Copy(stringPtr, textBytes, 0, byteCount);
		float[] widths = null;
		// A width offset of zero means the record carries no spacing array, so widths stays null.
		if (textRecord.arra.arrg > 0)
		{
			offset = textRecord.arra.arrg - 2 * MetafileRenderer2.IntSize;
			IntPtr dxPtr = new IntPtr(pData.ToInt64() + offset);
			int[] dxArray = new int[charCount];
			Marshal.Copy(dxPtr, dxArray, 0, charCount);
			widths = new float[dxArray.Length];
			for (int i = 0; i < dxArray.Length; i++)
			{
				widths[i] = LogicalWidthToDevice(dxArray[i]);
			}
		}
		string text = string.Empty;
		text = unicode ? Encoding.Unicode.GetString(textBytes) : Encoding.UTF8.GetString(textBytes);
		if (text == null || text.Length == 0)
		{
			return;
		}
		Font font = (pzu != null) ? pzu : Canvas().aegc();
		PageState fontData = LoadFontData(font);
		PointF location = point;
		StringFormat stringFormat = BuildStringFormat(text, fontData, ref location);
		rectangleF.Location = location;
		ETO options = (ETO)textRecord.arra.arre;
		// With neither OPAQUE nor CLIPPED set, text may overflow and must not wrap; otherwise
		// clipping is kept, and OPAQUE first fills the rectangle with the colour from
		// Canvas().aegn().
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		}
		else
		{
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((options & ETO.OPAQUE) != 0)
			{
				using (SolidBrush brush = new SolidBrush(Canvas().aegn()))
				{
					Context().xol(brush, new RectangleF[1] { rectangleF });
				}
			}
		}
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = ConvertToGlyphs(text, font);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		string trimmed = text.Trim();
		if (Context().xpm() != null)
		{
			rectangleF = new RectangleF(rectangleF.X - dx, rectangleF.Y - dy, rectangleF.Width, rectangleF.Height);
		}
		// Text made only of whitespace is not drawn, but the untrimmed text is what DrawTextLine
		// receives.
		if (!string.IsNullOrEmpty(trimmed))
		{
			DrawTextLine(text, stringFormat, rectangleF, fontData, widths);
			if (rectangleF.Height > 0f)
			{
				PointF rectLocation = rectangleF.Location;
				VerticalExtent extent = new VerticalExtent(rectLocation.Y, rectangleF.Height);
				PenCache().abxz(extent);
			}
			// When bit 1 of Canvas().aegl() is set, the text is also sent to the native ExtTextOut
			// at the unconverted logical reference point, and a failed call goes to CheckResult.
			if (((int)Canvas().aegl() & 1) > 0)
			{
				offset = textRecord.arra.arrg - 2 * MetafileRenderer2.IntSize;
				IntPtr spacingPtr = new IntPtr(pData.ToInt64() + offset);
				PackedPoint reference = textRecord.arra.arrb;
				bool result = GdiNative.ExtTextOut(Canvas().aefz(), reference.aric, reference.arid, textRecord.arra.arre, ref textRecord.arra.arrf, text, charCount, spacingPtr);
				MetafileRenderer2.CheckResult(result);
			}
		}
		stringFormat.Dispose();
	}

	/// <summary>
	/// Decodes the record's DIB into a bitmap and registers a TextureBrush over it at index arrh.
	/// Neither the brush nor the bitmap is disposed here; both stay with the registered entry.
	/// </summary>
	private void PlayTextureBrushRecord(IntPtr pData)
	{
		Type typeFromHandle = typeof(ViewportMetrics);
		ViewportMetrics record = (ViewportMetrics)ReadStructure(pData, typeFromHandle);
		int offset = record.Width - 2 * MetafileRenderer2.IntSize;
		IntPtr ptr = new IntPtr(pData.ToInt64() + offset);
		typeFromHandle = typeof(BitmapInfoHeader);
		_ = (BitmapInfoHeader)ReadStructure(ptr, typeFromHandle);
		int uiCOutScans = record.arrl;
		uint uiTransMode = record.arrm;
		Bitmap bitmap = CreateBitmapFromDib(uiCOutScans, uiTransMode, pData, ptr, record.arri);
		if (bitmap != null)
		{
			TextureBrush textureBrush = new TextureBrush(bitmap);
			int index = record.arrh;
			Canvas().aefy().amdv(textureBrush, index);
		}
	}

	/// <summary>
	/// Passes the record's single value straight to the native SetStretchBltMode on the handle from
	/// Canvas().aefz().
	/// </summary>
	private void ApplyStretchMode(IntPtr pData)
	{
		Type typeFromHandle = typeof(Counter);
		Counter record = (Counter)ReadStructure(pData, typeFromHandle);
		GdiNative.SetStretchBltMode(Canvas().aefz(), record.arip);
	}

	private void ApplyLayout(IntPtr pData)
	{
		Type typeFromHandle = typeof(Counter);
		Counter record = (Counter)ReadStructure(pData, typeFromHandle);
		GdiNative.SetLayout(Canvas().aefz(), record.arip);
	}

	/// <summary>
	/// Both points are the same mapped point, so the pen draws a zero-length line in the record's
	/// COLORREF colour.
	/// </summary>
	private void DrawLine(IntPtr pData)
	{
		Type typeFromHandle = typeof(Anchor);
		Anchor record = (Anchor)ReadStructure(pData, typeFromHandle);
		Color color = ColorTranslator.FromWin32(record.arro);
		PointF point = LogicalToDevicePoint(PackedPoint.ToPointF(record.arrn));
		PointF[] points = new PointF[2] { point, point };
		using (Pen pen = new Pen(color))
		{
			Context().xoh(pen, points);
		}
	}

	private void ResetMetaRegion(IntPtr pData)
	{
		GdiNative.SetMetaRgn(Canvas().aefz());
	}

	/// <summary>
	/// Builds a Type0 composite font from the current font and maps each character to its glyph
	/// entry, putting the entry's agaa value into the result as a char, one per input character.
	/// </summary>
	private string ConvertToGlyphs(string str, Font currentFont)
	{
		CompositeFont compositeFont = new CompositeFont(currentFont, currentFont.Size, CompositeFontType.Type0);
		((spr7571)compositeFont).__n19581e27de7ced00ff1ce50b();
		FontDataReader fontDataReader = compositeFont.tnc();
		string text = string.Empty;
		for (int i = 0; i < str.Length; i++)
		{
			char c = str[i];
			GlyphEntry2 glyphEntry = fontDataReader.abzx(c);
			text += (char)glyphEntry.agaa;
		}
		return text;
	}

	/// <summary>
	/// Cuts the name at the first '(' and trims it, so "Arial (Bold)" becomes "Arial". A '(' at
	/// index 0 or no '(' at all leaves the string unchanged.
	/// </summary>
	private string StripArgumentList(string str)
	{
		int num = str.IndexOf('(');
		if (num > 0)
		{
			str = str.Substring(0, num);
			str = str.Trim();
		}
		return str;
	}

	private void ScanEmfPlusRecord(byte[] srcBytes, EmfPlusRecordType utilEmfPlusRecord)
	{
		int num = 0;
		while (num < srcBytes.Length)
		{
			num++;
		}
	}

	/// <summary>
	/// Marshal.PtrToStructure copies the unmanaged bytes into a new boxed instance of type; a null
	/// type throws ArgumentNullException instead.
	/// </summary>
	private ValueType ReadStructure(IntPtr pData, Type type)
	{
		int num = 16;
		if (type == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, num));
		}
		return (ValueType)Marshal.PtrToStructure(pData, type);
	}

	/// <summary>
	/// Reads the public fields of target one after another from source. The pointer advances by the
	/// marshalled size of each field.
	/// </summary>
	private ValueType ReadStructureFields(IntPtr source, ValueType target)
	{
		object obj = target;
		Type type2 = target.GetType();
		IntPtr intPtr = new IntPtr(source.ToInt64());
		FieldInfo[] fields = type2.GetFields();
		uint num2 = 0u;
		for (int num3 = 0; num3 < fields.Length; num3++)
		{
			FieldInfo fieldInfo = fields[num3];
			Type type = fieldInfo.FieldType;
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				int num4 = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				for (int num6 = 0; num6 < num2; num6++)
				{
					object value2 = null;
					value2 = Marshal.PtrToStructure(intPtr, elementType);
					arrayList.Add(value2);
					intPtr = new IntPtr(intPtr.ToInt64() + num4);
				}
				Array array = arrayList.ToArray(elementType);
				fieldInfo.SetValue(obj, array, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(intPtr, type);
				fieldInfo.SetValue(obj, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				// The last uint read becomes the element count for any later array field; with a
				// uint of 3 followed by an int[] field, three ints are read and the pointer
				// advances 12 bytes. An array field with no uint before it gets an empty array.
				if (type == typeof(uint))
				{
					num2 = (uint)value;
				}
				int size = Marshal.SizeOf(type);
				intPtr = new IntPtr(intPtr.ToInt64() + size);
			}
		}
		// SetValue changed the boxed copy in obj, so that box rather than the original argument
		// holds the read values.
		target = (ValueType)obj;
		return target;
	}
}
