/*
 * Replays single enhanced-metafile records by marshalling each record's fixed layout from
 * unmanaged memory, then locating its variable payload (bitmap info, bits, strings, spacing
 * arrays) through offsets stored in the record. Coordinates pass through TransformRectangle or
 * TransformPoint before anything is drawn, and the drawing goes to the renderer, to native GDI
 * calls on the device context handle, or into the device context's object table under the record's
 * object index. PlayCreateFont and PlayExtTextOut share the stateHolder field: the most recently
 * created font overrides the device context font for later text. The closing helpers do the raw
 * marshalling, glyph mapping and face-name cleanup the players rely on.
 */
#nullable enable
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

internal partial class EmfRecordPlayer : EmfRecordPlayerBase
{
	/// <summary>
	/// Builds the source and destination rectangles from separate width and height fields,
	/// transforms and truncates both, and passes them with the raster operation and color usage to
	/// DrawImage.
	/// </summary>
	private void PlayStretchBlt(IntPtr recordPtr)
	{
		Type structureType = typeof(RasterRecord);
		RasterRecord record = (RasterRecord)ReadStructure(recordPtr, structureType);
		int offset = record.BitmapInfoOffset;
		// Stored offsets count from a point 2 * RecordOffsetUnit bytes before recordPtr, so they
		// are rebased before being added. For example, a stored offset of 80 with a unit of 4
		// would land 72 bytes past recordPtr.
		offset -= 2 * EmfRecordPlayerBase.RecordOffsetUnit;
		IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		structureType = typeof(BitmapInfo);
		_ = (BitmapInfo)ReadStructure(bitmapInfoPtr, structureType);
		int infoSize = record.BitmapInfoSize;
		uint bitsSize = record.BitsSize;
		Rectangle source_ = new Rectangle(record.SourceX, record.SourceY, record.SourceWidth, record.SourceHeight);
		Rectangle destination_ = new Rectangle(record.DestX, record.DestY, record.DestWidth, record.DestHeight);
		destination_ = Rectangle.Truncate(TransformRectangle(destination_));
		source_ = Rectangle.Truncate(TransformRectangle(source_));
		// Only this player casts the raster operation to RASTER_CODE before the call.
		DrawImage(infoSize, bitsSize, recordPtr, bitmapInfoPtr, destination_, source_, (LanvoDex.Native.RASTER_CODE)record.RasterOperation, record.ColorUsage);
	}

	/// <summary>
	/// BitBlt carries a single width and height, so the source and destination rectangles share the
	/// same size before transformation.
	/// </summary>
	private void PlayBitBlt(IntPtr recordPtr)
	{
		Type structureType = typeof(BitmapRecord);
		BitmapRecord record = (BitmapRecord)ReadStructure(recordPtr, structureType);
		int offset = record.BitmapInfoOffset;
		offset -= 2 * EmfRecordPlayerBase.RecordOffsetUnit;
		IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		structureType = typeof(BitmapInfo);
		_ = (BitmapInfo)ReadStructure(bitmapInfoPtr, structureType);
		int infoSize = record.BitmapInfoSize;
		uint bitsSize = record.BitsSize;
		Rectangle source_ = new Rectangle(record.SourceX, record.SourceY, record.Width, record.Height);
		Rectangle rectangle_ = new Rectangle(record.DestX, record.DestY, record.Width, record.Height);
		rectangle_ = Rectangle.Truncate(TransformRectangle(rectangle_));
		source_ = Rectangle.Truncate(TransformRectangle(source_));
		DrawImage(infoSize, bitsSize, recordPtr, bitmapInfoPtr, rectangle_, source_, record.RasterOperation, record.ColorUsage);
	}

	/// <summary>
	/// Reads the record the same way as PlayStretchBlt, but through the StretchRecord layout, and
	/// passes its raster operation without a cast.
	/// </summary>
	private void PlayStretchDIBits(IntPtr recordPtr)
	{
		Type structureType = typeof(StretchRecord);
		StretchRecord record = (StretchRecord)ReadStructure(recordPtr, structureType);
		int offset = record.BitmapInfoOffset;
		offset -= 2 * EmfRecordPlayerBase.RecordOffsetUnit;
		IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		structureType = typeof(BitmapInfo);
		_ = (BitmapInfo)ReadStructure(bitmapInfoPtr, structureType);
		int infoSize = record.BitmapInfoSize;
		uint bitsSize = record.BitsSize;
		Rectangle source_ = new Rectangle(record.SourceX, record.SourceY, record.SourceWidth, record.SourceHeight);
		Rectangle destination_ = new Rectangle(record.DestX, record.DestY, record.DestWidth, record.DestHeight);
		destination_ = Rectangle.Truncate(TransformRectangle(destination_));
		source_ = Rectangle.Truncate(TransformRectangle(source_));
		DrawImage(infoSize, bitsSize, recordPtr, bitmapInfoPtr, destination_, source_, record.RasterOperation, record.ColorUsage);
	}

	/// <summary>
	/// Builds the image and mask bitmaps only when their info size and bits size are both positive,
	/// so either can stay null.
	/// </summary>
	private void PlayMaskBlt(IntPtr recordPtr)
	{
		Type structureType = typeof(ClippedImageRecord);
		ClippedImageRecord record = (ClippedImageRecord)ReadStructure(recordPtr, structureType);
		int offset = record.BitmapInfoOffset;
		offset -= 2 * EmfRecordPlayerBase.RecordOffsetUnit;
		IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		int infoSize = record.BitmapInfoSize;
		uint bitsSize = record.BitsSize;
		Bitmap? bitmap2 = null;
		if (infoSize > 0 && bitsSize > 0)
		{
			bitmap2 = CreateBitmap(infoSize, bitsSize, recordPtr, bitmapInfoPtr, record.ColorUsage);
		}
		// The mask bitmap info has its own offset, which is rebased the same way as the image
		// offset.
		offset = record.MaskInfoOffset;
		offset -= 2 * EmfRecordPlayerBase.RecordOffsetUnit;
		bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		structureType = typeof(BitmapInfo);
		_ = (BitmapInfo)ReadStructure(bitmapInfoPtr, structureType);
		int maskInfoSize = record.MaskInfoSize;
		uint maskBitsSize = record.MaskBitsSize;
		Bitmap? bitmap = null;
		if (maskInfoSize > 0 && maskBitsSize > 0)
		{
			// The mask is built with color usage fixed at 1 instead of the record's ColorUsage.
			bitmap = CreateBitmap(maskInfoSize, maskBitsSize, recordPtr, bitmapInfoPtr, 1);
		}
		// The rectangle from the Dest fields is the first rectangle given to the renderer and the
		// one whose vertical extent is recorded. The rectangle from the Source fields is the
		// second.
		Rectangle source_ = new Rectangle(record.DestX, record.DestY, record.Width, record.Height);
		Rectangle rectangle_ = new Rectangle(record.SourceX, record.SourceY, record.Width, record.Height);
		Rectangle source_2 = new Rectangle(record.MaskX, record.MaskY, record.Width, record.Height);
		source_ = Rectangle.Truncate(TransformRectangle(source_));
		rectangle_ = Rectangle.Truncate(TransformRectangle(rectangle_));
		source_2 = Rectangle.Truncate(TransformRectangle(source_2));
		// A zero or negative transformed height records no range.
		if (source_.Height > 0)
		{
			PointF location_ = source_.Location;
			VerticalRange height = new VerticalRange(location_.Y, source_.Height);
			GetBrushHolder().AddRange(height);
		}
		// Each bitmap is disposed right after use, because this player owns both.
		if (bitmap2 != null)
		{
			GetRenderer().DrawImage(bitmap2, GetDeviceContext().GetDrawState(), source_, rectangle_, (uint)record.RasterOperation);
			bitmap2.Dispose();
		}
		if (bitmap != null)
		{
			bitmap.Dispose();
		}
	}

	/// <summary>
	/// Turns a LOGFONT record into a GDI+ Font and stores it, wrapped with the original LOGFONT, in
	/// the object table at the record's index.
	/// </summary>
	private void PlayCreateFont(IntPtr recordPtr)
	{
		FontStyle fontStyle = FontStyle.Regular;
		Font? font = null;
		Type structureType = typeof(FontRecord);
		FontRecord record = (FontRecord)ReadStructure(recordPtr, structureType);
		string text = TrimFaceName(record.LogFont.FaceName);
		float num = record.LogFont.Height;
		num = ConvertFontHeight(num);
		// A non-positive converted height returns early, so nothing is stored in the object table
		// and stateHolder keeps its earlier font.
		if (num <= 0f)
		{
			return;
		}
		// Only weights above 600 count as bold: 700 sets Bold, while 600 stays regular.
		if ((int)record.LogFont.Weight > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (record.LogFont.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (record.LogFont.Underline)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (record.LogFont.StrikeOut)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		try
		{
			font = new Font(text, num, fontStyle);
		}
		catch (ArgumentException ex)
		{
			if (ex.Message == PdfNamedAction.DecodeString("", 9))
			{
				font = new Font(text, num, FontStyle.Italic);
			}
		}
		// The new font becomes the one PlayExtTextOut uses for as long as stateHolder is non-null.
		stateHolder = font;
		FontHolder value = new FontHolder(font, record.LogFont);
		int objectIndex = record.ObjectIndex;
		GetDeviceContext().GetObjectTable().SetObject(value, objectIndex);
	}

	private void PlayExtTextOut(IntPtr recordPtr, bool isUnicode)
	{
		Type structureType = typeof(TextRecord);
		TextRecord record = (TextRecord)ReadStructure(recordPtr, structureType);
		RectangleF rectangleF = RectConverter.ToRectangleF(record.Bounds);
		PointF location_2 = PointConverter.ToPointF(record.Text.Reference);
		// A negative Y paired with a non-negative X negates the stored escapement, so two such
		// records in a row restore the original sign.
		if (location_2.Y < 0f && location_2.X >= 0f)
		{
			GetDeviceContext().SetEscapement(-GetDeviceContext().GetEscapement());
		}
		PointF location_ = TransformPoint(location_2);
		int charCount = record.Text.CharCount;
		int offset = record.Text.StringOffset - 2 * EmfRecordPlayerBase.RecordOffsetUnit;
		IntPtr ptr = new IntPtr(recordPtr.ToInt64() + offset);
		// Unicode text takes two bytes per character, so 5 characters copy 10 bytes. Single-byte
		// text copies one byte per character and is decoded as UTF-8 below.
		int byteCount = isUnicode ? charCount * 2 : charCount;
		byte[] array = new byte[byteCount];
		Marshal.Copy(ptr, array, 0, byteCount);
		int[]? array2 = null;
		float[]? array3 = null;
		// When a spacing array is present, charCount integers are copied and each is converted
		// through ScaleWidth into the float advances passed to DrawText.
		if (record.Text.DxOffset > 0)
		{
			offset = record.Text.DxOffset - 2 * EmfRecordPlayerBase.RecordOffsetUnit;
			IntPtr dxPtr = new IntPtr(recordPtr.ToInt64() + offset);
			array2 = new int[charCount];
			Marshal.Copy(dxPtr, array2, 0, charCount);
			int num3 = array2.Length;
			array3 = new float[num3];
			for (int num = 0; num < num3; num++)
			{
				array3[num] = ScaleWidth(array2[num]);
			}
		}
		string str;
		if (isUnicode)
		{
			str = Encoding.Unicode.GetString(array);
		}
		else
		{
			str = Encoding.UTF8.GetString(array);
		}
		// An empty decoded string returns before any StringFormat is created, so there is nothing
		// to dispose.
		if (string.IsNullOrEmpty(str))
		{
			return;
		}
		Font fontData_;
		if (stateHolder != null)
		{
			fontData_ = stateHolder;
		}
		else
		{
			fontData_ = GetDeviceContext().GetFont();
		}
		TextFormatInfo customizedFontData_ = GetTextFormatInfo(fontData_);
		PointF reference_ = location_;
		// CreateStringFormat may move reference_. The bounds rectangle then keeps its size but
		// takes the adjusted point as its location.
		StringFormat format_ = CreateStringFormat(str, customizedFontData_, ref reference_);
		rectangleF.Location = reference_;
		ETO options_ = (ETO)record.Text.Options;
		// With neither OPAQUE nor CLIPPED set, the text is laid out unclipped, unwrapped and
		// untrimmed. Otherwise clipping is enabled.
		if ((options_ & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			format_.FormatFlags |= StringFormatFlags.NoClip;
			format_.FormatFlags |= StringFormatFlags.NoWrap;
			format_.Trimming = StringTrimming.None;
		}
		else
		{
			format_.FormatFlags &= ~StringFormatFlags.NoClip;
			// OPAQUE fills the bounds with the background color before the text is drawn, so the
			// text appears on top of the fill.
			if ((options_ & ETO.OPAQUE) != 0)
			{
				Brush brush = new SolidBrush(GetDeviceContext().GetBackgroundColor());
				try
				{
					GetRenderer().FillRectangles(brush, new RectangleF[] { rectangleF });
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
		// Glyph conversion happens after the format is chosen, so the string drawn and passed to
		// GDI holds glyph ids instead of characters.
		if ((options_ & ETO.GLYPH_INDEX) != 0 && fontData_ != null)
		{
			str = ConvertToGlyphIndices(str, fontData_);
		}
		if ((options_ & ETO.RTLREADING) != 0)
		{
			format_.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Whitespace-only strings skip drawing and span tracking, but the format is still
		// disposed.
		if (!string.IsNullOrEmpty(str.Trim()))
		{
			DrawText(str, format_, rectangleF, customizedFontData_, array3);
			if (rectangleF.Height > 0f)
			{
				PointF location = rectangleF.Location;
				VerticalSpan size_ = new VerticalSpan(location.Y, rectangleF.Height);
				GetStateHolder().AddSpan(size_);
			}
			// The lowest text-alignment bit is GDI's TA_UPDATECP. When it is set, the record is
			// also replayed through native ExtTextOut at the untransformed reference point, and
			// CheckResult inspects the returned value.
			if (((int)GetDeviceContext().GetTextAlignment() & 1) > 0)
			{
				offset = record.Text.DxOffset - 2 * EmfRecordPlayerBase.RecordOffsetUnit;
				IntPtr psrcString_ = new IntPtr(recordPtr.ToInt64() + offset);
				PointConverter reference = record.Text.Reference;
				bool value = GdiNative.ExtTextOut(GetDeviceContext().GetHandle(), reference.X, reference.Y, record.Text.Options, ref record.Text.ClipRectangle, str, charCount, psrcString_);
				EmfRecordPlayerBase.CheckResult(value);
			}
		}
		format_.Dispose();
	}

	/// <summary>
	/// Creates a bitmap from the record's DIB and stores a TextureBrush over it at the record's
	/// object index. A null bitmap stores nothing.
	/// </summary>
	private void PlayCreateDibPatternBrush(IntPtr recordPtr)
	{
		Type structureType = typeof(TextureRecord);
		TextureRecord record = (TextureRecord)ReadStructure(recordPtr, structureType);
		int offset = record.BitmapInfoOffset;
		offset -= 2 * EmfRecordPlayerBase.RecordOffsetUnit;
		IntPtr bitmapInfoPtr = new IntPtr(recordPtr.ToInt64() + offset);
		structureType = typeof(BitmapInfo);
		_ = (BitmapInfo)ReadStructure(bitmapInfoPtr, structureType);
		int infoSize = record.BitmapInfoSize;
		uint bitsSize = record.BitsSize;
		Bitmap bitmap = CreateBitmap(infoSize, bitsSize, recordPtr, bitmapInfoPtr, record.ColorUsage);
		if (bitmap != null)
		{
			TextureBrush value = new TextureBrush(bitmap);
			int objectIndex = record.ObjectIndex;
			GetDeviceContext().GetObjectTable().SetObject(value, objectIndex);
		}
	}

	/// <summary>
	/// Both this player and PlaySetLayout read the single-value LayoutRecord and pass Value
	/// unchanged to GDI on the device context handle.
	/// </summary>
	private void PlaySetStretchBltMode(IntPtr recordPtr)
	{
		Type structureType = typeof(LayoutRecord);
		LayoutRecord record = (LayoutRecord)ReadStructure(recordPtr, structureType);
		GdiNative.SetStretchBltMode(GetDeviceContext().GetHandle(), record.Value);
	}

	private void PlaySetLayout(IntPtr recordPtr)
	{
		Type structureType = typeof(LayoutRecord);
		LayoutRecord record = (LayoutRecord)ReadStructure(recordPtr, structureType);
		GdiNative.SetLayout(GetDeviceContext().GetHandle(), record.Value);
	}

	/// <summary>
	/// A pixel is drawn as a zero-length line from the transformed point to itself, using a pen of
	/// the record's color and the default width of 1.
	/// </summary>
	private void PlaySetPixel(IntPtr recordPtr)
	{
		Type structureType = typeof(PenRecord);
		PenRecord record = (PenRecord)ReadStructure(recordPtr, structureType);
		Color color_ = ColorTranslator.FromWin32(record.Color);
		PointF pointF = TransformPoint(PointConverter.ToPointF(record.Point));
		PointF[] points_ = new PointF[2] { pointF, pointF };
		Pen pen = new Pen(color_);
		try
		{
			GetRenderer().DrawLines(pen, points_);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	private void PlaySetMetaRgn(IntPtr recordPtr)
	{
		GdiNative.SetMetaRgn(GetDeviceContext().GetHandle());
	}

	/// <summary>
	/// Builds a Type0 composite font at the font's size and maps each character to its glyph id,
	/// one output character per input character. An empty input gives an empty result.
	/// </summary>
	private string ConvertToGlyphIndices(string A_0, Font A_1)
	{
		CompositeFontBuilder obj = new CompositeFontBuilder(A_1, A_1.Size, CompositeFontType.Type0);
		((CompositeFontBase)obj).Initialize();
		GlyphMap glyphMap_ = obj.GetGlyphMap();
		string text = string.Empty;
		string text2 = A_0;
		for (int num = 0; num < text2.Length; num++)
		{
			char character = text2[num];
			GlyphEntry glyphEntry_ = glyphMap_.GetGlyph(character);
			text += (char)glyphEntry_.GlyphId;
		}
		return text;
	}

	/// <summary>
	/// Cuts the name at the first '(' and trims the result, so "Arial (Bold)" becomes "Arial". A
	/// name with no '(' or with '(' at index 0 is returned unchanged.
	/// </summary>
	private string TrimFaceName(string A_0)
	{
		int num = A_0.IndexOf('(');
		if (num > 0)
		{
			A_0 = A_0.Substring(0, num);
			A_0 = A_0.Trim();
		}
		return A_0;
	}

	private void ProcessPlusRecord(byte[] A_0, EmfPlusRecordType A_1)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
		}
	}

	/// <summary>
	/// Throws ArgumentNullException when A_1 is null. Otherwise it marshals one structure of that
	/// type from A_0 and returns it boxed, for the caller to cast.
	/// </summary>
	private ValueType ReadStructure(IntPtr A_0, Type A_1)
	{
		int num = 16;
		if ((object)A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString(string.Empty, num));
		}
		return (ValueType)Marshal.PtrToStructure(A_0, A_1);
	}

	/// <summary>
	/// Reads fields in the order GetFields returns them, advancing the pointer by each field's
	/// marshalled size. The last uint read so far sets how many elements each later array field
	/// gets. For example, a uint of 3 followed by an array of 8-byte elements reads 3 elements and
	/// advances 24 bytes. Arrays before any uint get zero elements.
	/// </summary>
	private ValueType ReadStructureWithArrays(IntPtr A_0, ValueType A_1)
	{
		// Values are set on this boxed copy so that the field writes persist, and the box is
		// unboxed back into A_1 at the end.
		object valueType = A_1;
		Type type = A_1.GetType();
		IntPtr ptr = new IntPtr(A_0.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint num = 0u;
		int num3 = fields.Length;
		for (int num2 = 0; num2 < num3; num2++)
		{
			FieldInfo fieldInfo_ = fields[num2];
			Type type2 = fieldInfo_.FieldType;
			if (type2.IsArray)
			{
				Type elementType = type2.GetElementType();
				int num6 = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				for (int num5 = 0; num5 < num; num5++)
				{
					object obj = Marshal.PtrToStructure(ptr, elementType);
					arrayList.Add(obj);
					ptr = new IntPtr(ptr.ToInt64() + num6);
				}
				Array value = arrayList.ToArray(elementType);
				fieldInfo_.SetValue(valueType, value, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(ptr, type2);
				fieldInfo_.SetValue(valueType, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (type2 == typeof(uint))
				{
					num = (uint)value;
				}
				int num4 = Marshal.SizeOf(type2);
				ptr = new IntPtr(ptr.ToInt64() + num4);
			}
		}
		A_1 = (ValueType)valueType;
		return A_1;
	}
}
