/*
 * Replays individual metafile records that sit in unmanaged memory: each Play method marshals the
 * record into its struct, resolves the record's offsets against the record pointer, maps
 * coordinates through TransformPoint, TransformRect or TransformLength, and then draws through
 * GetRenderer() or passes the call on to GDI on the graphics HDC. Every method reads and updates
 * the shared state returned by GetGraphics(), such as the current path, brush, font, object table
 * and HDC. PlayCreateFont sets lastCreatedFont, and PlayExtTextOut uses it ahead of the graphics
 * font, so the font a text record gets depends on the order the records are played. Each offset is
 * reduced by two field sizes before it is added to the record pointer, so offsets count from a
 * point two fields before the pointer passed in.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfRecordRenderer : MetafileRenderBase
{
	/// <summary>
	/// Fills only when a path exists, is closed, a brush is set and the record's bounds bottom is
	/// not negative. The graphics fill mode is copied onto the path first, so the fill follows the
	/// current fill mode. StrokePath on the HDC and clearing the current path run in every case, so
	/// the path is used up whether or not it was filled.
	/// </summary>
	private void PlayFillPath(IntPtr record)
	{
		Type typeFromHandle = typeof(FillPathRecord);
		FillPathRecord fillPath = (FillPathRecord)Marshal.PtrToStructure(record, typeFromHandle);
		if (this.GetGraphics().GetPath() != null && !this.GetGraphics().IsPathOpen() && this.GetGraphics().GetBrush() != null && fillPath.Bounds.Bottom >= 0)
		{
			this.GetGraphics().GetPath().FillMode = this.GetGraphics().GetFillMode();
			this.GetRenderer().Render(this.GetGraphics().GetBrush(), this.GetGraphics().GetPath());
		}
		GdiNative.StrokePath(this.GetGraphics().GetHdc());
		this.GetGraphics().SetCurrent((GraphicsPath)null);
	}

	/// <summary>
	/// Finds the bitmap info header by offset. For example, with FieldSize 4 and BitmapInfoOffset
	/// 76, the header is read at record+68. Both rectangles go through TransformRect and are then
	/// truncated toward zero before DrawBitmap gets the raw bits offset and size, the record and
	/// the header pointer.
	/// </summary>
	private void PlayBitmapBlit(IntPtr record)
	{
		Type typeFromHandle = typeof(BitmapBlitRecord);
		BitmapBlitRecord blit = (BitmapBlitRecord)Marshal.PtrToStructure(record, typeFromHandle);
		int num = blit.BitmapInfoOffset;
		num -= 2 * MetafileRenderBase.FieldSize;
		IntPtr ptr = new IntPtr(record.ToInt64() + (long)num);
		typeFromHandle = typeof(BitmapInfoHeader);
		BitmapInfoHeader header = (BitmapInfoHeader)Marshal.PtrToStructure(ptr, typeFromHandle);
		int bitsOffset = blit.BitsOffset;
		uint bitsSize = blit.BitsSize;
		Rectangle source = new Rectangle(blit.SourceX, blit.SourceY, blit.SourceWidth, blit.SourceHeight);
		Rectangle dest = new Rectangle(blit.DestX, blit.DestY, blit.DestWidth, blit.DestHeight);
		dest = Rectangle.Truncate(this.TransformRect(dest));
		source = Rectangle.Truncate(this.TransformRect(source));
		this.DrawBitmap(bitsOffset, bitsSize, record, ptr, dest, source, (RASTER_CODE)blit.RasterOperation, blit.Usage);
	}

	/// <summary>
	/// Same steps as PlayBitmapBlit, except that source and destination share the record's single
	/// Width and Height, so before transformation the two rectangles differ only in position.
	/// </summary>
	private void PlayStretchBlt(IntPtr record)
	{
		Type typeFromHandle = typeof(StretchBltRecord);
		StretchBltRecord blit = (StretchBltRecord)Marshal.PtrToStructure(record, typeFromHandle);
		int num = blit.BitmapInfoOffset;
		num -= 2 * MetafileRenderBase.FieldSize;
		IntPtr ptr = new IntPtr(record.ToInt64() + (long)num);
		typeFromHandle = typeof(BitmapInfoHeader);
		BitmapInfoHeader header = (BitmapInfoHeader)Marshal.PtrToStructure(ptr, typeFromHandle);
		int bitsOffset = blit.BitsOffset;
		uint bitsSize = blit.BitsSize;
		Rectangle source = new Rectangle(blit.SourceX, blit.SourceY, blit.Width, blit.Height);
		Rectangle dest = new Rectangle(blit.DestX, blit.DestY, blit.Width, blit.Height);
		dest = Rectangle.Truncate(this.TransformRect(dest));
		source = Rectangle.Truncate(this.TransformRect(source));
		this.DrawBitmap(bitsOffset, bitsSize, record, ptr, dest, source, blit.RasterOperation, blit.Usage);
	}

	/// <summary>
	/// Same offset and rectangle handling as PlayBitmapBlit, with separate source and destination
	/// sizes taken from the record.
	/// </summary>
	private void PlayMaskBlt(IntPtr record)
	{
		Type typeFromHandle = typeof(MaskBltRecord);
		MaskBltRecord blit = (MaskBltRecord)Marshal.PtrToStructure(record, typeFromHandle);
		int num = blit.BitmapInfoOffset;
		num -= 2 * MetafileRenderBase.FieldSize;
		IntPtr ptr = new IntPtr(record.ToInt64() + (long)num);
		typeFromHandle = typeof(BitmapInfoHeader);
		BitmapInfoHeader header = (BitmapInfoHeader)Marshal.PtrToStructure(ptr, typeFromHandle);
		int bitsOffset = blit.BitsOffset;
		uint bitsSize = blit.BitsSize;
		Rectangle source = new Rectangle(blit.SourceX, blit.SourceY, blit.SourceWidth, blit.SourceHeight);
		Rectangle dest = new Rectangle(blit.DestX, blit.DestY, blit.DestWidth, blit.DestHeight);
		dest = Rectangle.Truncate(this.TransformRect(dest));
		source = Rectangle.Truncate(this.TransformRect(source));
		this.DrawBitmap(bitsOffset, bitsSize, record, ptr, dest, source, blit.RasterOperation, blit.Usage);
	}

	private void PlayDrawImage(IntPtr record)
	{
		Type typeFromHandle = typeof(DrawImageRecord);
		DrawImageRecord image = (DrawImageRecord)Marshal.PtrToStructure(record, typeFromHandle);
		int num = image.SourceInfoOffset;
		num -= 2 * MetafileRenderBase.FieldSize;
		IntPtr ptr = new IntPtr(record.ToInt64() + (long)num);
		int bitsOffset = image.SourceBitsOffset;
		uint bitsSize = image.SourceBitsSize;
		Bitmap bitmap = null;
		// A source bitmap is built only when both its bits offset and its size are positive.
		// Otherwise nothing is rendered for the source.
		if (bitsOffset > 0 && bitsSize > 0u)
		{
			bitmap = this.CreateBitmap(bitsOffset, bitsSize, record, ptr, image.SourceUsage);
		}
		int maskInfoOffset = image.MaskInfoOffset;
		maskInfoOffset -= 2 * MetafileRenderBase.FieldSize;
		ptr = new IntPtr(record.ToInt64() + (long)maskInfoOffset);
		typeFromHandle = typeof(BitmapInfoHeader);
		BitmapInfoHeader header = (BitmapInfoHeader)Marshal.PtrToStructure(ptr, typeFromHandle);
		int maskBitsOffset = image.MaskBitsOffset;
		uint maskBitsSize = image.MaskBitsSize;
		Bitmap mask = null;
		if (maskBitsOffset > 0 && maskBitsSize > 0u)
		{
			// The mask is decoded with usage 1 rather than the record's source usage.
			mask = this.CreateBitmap(maskBitsOffset, maskBitsSize, record, ptr, 1);
		}
		Rectangle rectangle = new Rectangle(image.DestX, image.DestY, image.DestWidth, image.DestHeight);
		// Source and mask rectangles reuse the destination width and height, so all three
		// rectangles start the same size before transformation.
		Rectangle rectangle2 = new Rectangle(image.SourceX, image.SourceY, image.DestWidth, image.DestHeight);
		Rectangle rectangle3 = new Rectangle(image.MaskX, image.MaskY, image.DestWidth, image.DestHeight);
		rectangle = Rectangle.Truncate(this.TransformRect(rectangle));
		rectangle2 = Rectangle.Truncate(this.TransformRect(rectangle2));
		rectangle3 = Rectangle.Truncate(this.TransformRect(rectangle3));
		// Only a destination with positive transformed height is recorded as a vertical span on
		// the brush object.
		if (rectangle.Height > 0)
		{
			Point location = rectangle.Location;
			VerticalSpan span = new VerticalSpan(location.Y, rectangle.Height);
			this.GetBrushObject().AddSpan(span);
		}
		if (bitmap != null)
		{
			this.GetRenderer().Render(bitmap, this.GetGraphics().GetImageAttributes(), rectangle, rectangle2, (uint)image.RasterOperation);
			bitmap.Dispose();
		}
		// The mask bitmap, when built, is disposed here without being drawn.
		if (mask != null)
		{
			mask.Dispose();
		}
	}

	/// <summary>
	/// Converts a LOGFONT record into a Font and stores it in the object table at the record's
	/// index.
	/// </summary>
	private void PlayCreateFont(IntPtr record)
	{
		Type typeFromHandle = typeof(FontRecord);
		FontRecord fontRecord = (FontRecord)Marshal.PtrToStructure(record, typeFromHandle);
		string fontFamilyName = this.StripArgumentList(fontRecord.LogFont.FaceName);
		float num = fontRecord.LogFont.Height;
		num = this.ToFontSize(num);
		// A non-positive size returns before anything is stored, so that table slot and
		// lastCreatedFont keep their earlier values.
		if (num <= 0f)
		{
			return;
		}
		FontStyle fontStyle = FontStyle.Regular;
		// Only weights above 600 count as bold: 700 gives Bold, 600 stays Regular.
		if (fontRecord.LogFont.Weight > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (fontRecord.LogFont.StrikeOut)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		if (fontRecord.LogFont.Italic)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (fontRecord.LogFont.Underline)
		{
			fontStyle |= FontStyle.Underline;
		}
		Font font;
		try
		{
			font = new Font(fontFamilyName, num, fontStyle);
		}
		catch (ArgumentException ex)
		{
			// When construction fails with this specific message, the font is retried with Italic
			// as its only style. Any other ArgumentException leaves the font null, and the null is
			// still cached and stored.
			if (ex.Message == LanvoDex.Actions.PdfNamedAction.b_)
			{
				font = new Font(fontFamilyName, num, FontStyle.Italic);
			}
			else
			{
				font = null;
			}
		}
		this.lastCreatedFont = font;
		FontCacheEntry entry = new FontCacheEntry(font, fontRecord.LogFont);
		int index = fontRecord.Index;
		this.GetGraphics().GetObjectTable().Store(entry, index);
	}

	/// <summary>
	/// Draws one text record: it decodes the string, applies the optional per-character advance
	/// widths, prepares a StringFormat from the option flags, and may also replay the call natively
	/// on the HDC.
	/// </summary>
	private void PlayExtTextOut(IntPtr record, bool isUnicode)
	{
		Type typeFromHandle = typeof(ExtTextRecord);
		ExtTextRecord textRecord = (ExtTextRecord)Marshal.PtrToStructure(record, typeFromHandle);
		RectangleF rect = MetafileHelper.ToRectangleF(textRecord.Bounds);
		PointF pointF = NativePoint.ToPointF(textRecord.Text.Reference);
		// A reference point with negative Y and non-negative X resets the current position to the
		// negated graphics offset.
		if (pointF.Y < 0f && pointF.X >= 0f)
		{
			this.GetGraphics().SetCurrent(-this.GetGraphics().GetOffset());
		}
		PointF coords = this.TransformPoint(pointF);
		int cChars = textRecord.Text.CharCount;
		int num = textRecord.Text.StringOffset;
		num -= 2 * MetafileRenderBase.FieldSize;
		IntPtr intPtr = new IntPtr(record.ToInt64() + (long)num);
		int cbCount;
		if (isUnicode)
		{
			// Unicode text uses two bytes per character, so 5 characters copy 10 bytes.
			// Non-Unicode text copies one byte each.
			cbCount = cChars * 2;
		}
		else
		{
			cbCount = cChars;
		}
		byte[] bytes = new byte[cbCount];
		Marshal.Copy(intPtr, bytes, 0, cbCount);
		float[] widths = null;
		if (textRecord.Text.DxOffset > 0)
		{
			// The widths array holds one int per character, each converted with TransformLength
			// into device units.
			int num2 = textRecord.Text.DxOffset - 2 * MetafileRenderBase.FieldSize;
			IntPtr ptr = new IntPtr(record.ToInt64() + (long)num2);
			int[] array = new int[cChars];
			Marshal.Copy(ptr, array, 0, cChars);
			int num3 = array.Length;
			widths = new float[num3];
			int num4 = 0;
			while (num4 < num3)
			{
				widths[num4] = this.TransformLength(array[num4]);
				num4++;
			}
		}
		string text;
		if (isUnicode)
		{
			text = Encoding.Unicode.GetString(bytes);
		}
		else
		{
			// Non-Unicode bytes are decoded as UTF-8.
			text = Encoding.UTF8.GetString(bytes);
		}
		if (text == null || text.Length == 0)
		{
			// Empty text returns before any StringFormat is created, so nothing needs disposing on
			// this path.
			return;
		}
		Font font;
		if (this.lastCreatedFont != null)
		{
			font = this.lastCreatedFont;
		}
		else
		{
			font = this.GetGraphics().GetFont();
		}
		StringFormatState state = this.CreateFormatState(font);
		PointF location = coords;
		// CreateStringFormat may move the location through ref, and the moved location becomes the
		// layout rectangle's origin.
		StringFormat stringFormat = this.CreateStringFormat(text, state, ref location);
		rect.Location = location;
		ETO eto = (ETO)textRecord.Text.Options;
		if ((eto & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			// With neither OPAQUE nor CLIPPED set, the text is laid out on one line with no
			// clipping, wrapping or trimming.
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		}
		else
		{
			MetafileHelper.ToRectangleF(textRecord.Text.Rectangle);
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
			// OPAQUE fills the layout rectangle with the background colour before the text is
			// drawn over it.
			if ((eto & ETO.OPAQUE) != 0)
			{
				Brush brush = new SolidBrush(this.GetGraphics().GetBackgroundColor());
				try
				{
					this.GetRenderer().Render(brush, new RectangleF[] { rect });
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
		if ((eto & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			// Glyph mapping replaces each character with exactly one character, so the count
			// cChars passed to the native call below still matches.
			text = this.MapTextToGlyphs(text, font);
		}
		if ((eto & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		string text2 = text.Trim();
		// Text made only of whitespace is skipped, but when text remains, the untrimmed string is
		// drawn.
		if (!string.IsNullOrEmpty(text2))
		{
			this.DrawTextLine(text, stringFormat, rect, state, widths);
			if (rect.Height > 0f)
			{
				PointF spanLocation = rect.Location;
				VerticalSpanF span = new VerticalSpanF(spanLocation.Y, rect.Height);
				this.GetPenObject().AddSpan(span);
			}
			// When bit 1 of the text alignment is set, the record is also replayed on the HDC with
			// the untransformed reference point, the original options and rectangle, and the
			// record's dx array, and the GDI result is checked.
			if ((this.GetGraphics().GetTextAlign() & 1u) > 0u)
			{
				int num5 = textRecord.Text.DxOffset - 2 * MetafileRenderBase.FieldSize;
				IntPtr intPtr2 = new IntPtr(record.ToInt64() + (long)num5);
				NativePoint reference = textRecord.Text.Reference;
				bool result = GdiNative.ExtTextOut(this.GetGraphics().GetHdc(), reference.X, reference.Y, textRecord.Text.Options, ref textRecord.Text.Rectangle, text, cChars, intPtr2);
				MetafileRenderBase.CheckGdiResult(result);
			}
		}
		stringFormat.Dispose();
	}

	/// <summary>
	/// Decodes the record's bitmap and, when that succeeds, stores a TextureBrush built from it at
	/// the record's index. A null bitmap leaves the table slot untouched.
	/// </summary>
	private void PlayTextureBrush(IntPtr record)
	{
		Type typeFromHandle = typeof(TextureBrushRecord);
		TextureBrushRecord brushRecord = (TextureBrushRecord)Marshal.PtrToStructure(record, typeFromHandle);
		int num = brushRecord.BitmapInfoOffset;
		num -= 2 * MetafileRenderBase.FieldSize;
		IntPtr ptr = new IntPtr(record.ToInt64() + (long)num);
		typeFromHandle = typeof(BitmapInfoHeader);
		BitmapInfoHeader header = (BitmapInfoHeader)Marshal.PtrToStructure(ptr, typeFromHandle);
		int bitsOffset = brushRecord.BitsOffset;
		uint bitsSize = brushRecord.BitsSize;
		Bitmap bitmap = this.CreateBitmap(bitsOffset, bitsSize, record, ptr, brushRecord.Usage);
		if (bitmap != null)
		{
			TextureBrush textureBrush = new TextureBrush(bitmap);
			int indexInBrushArray = brushRecord.Index;
			this.GetGraphics().GetObjectTable().Store(textureBrush, indexInBrushArray);
		}
	}

	/// <summary>
	/// Forwards the record's value to SetStretchBltMode on the HDC.
	/// </summary>
	private void PlayStretchMode(IntPtr record)
	{
		Type typeFromHandle = typeof(StretchModeRecord);
		StretchModeRecord modeRecord = (StretchModeRecord)Marshal.PtrToStructure(record, typeFromHandle);
		GdiNative.SetStretchBltMode(this.GetGraphics().GetHdc(), modeRecord.Value);
	}

	/// <summary>
	/// Reads a single value through the StretchModeRecord layout and forwards it to SetLayout on
	/// the HDC.
	/// </summary>
	private void PlaySetLayout(IntPtr record)
	{
		Type typeFromHandle = typeof(StretchModeRecord);
		StretchModeRecord modeRecord = (StretchModeRecord)Marshal.PtrToStructure(record, typeFromHandle);
		GdiNative.SetLayout(this.GetGraphics().GetHdc(), modeRecord.Value);
	}

	private void PlayPenLine(IntPtr record)
	{
		Type typeFromHandle = typeof(PenRecord);
		PenRecord penRecord = (PenRecord)Marshal.PtrToStructure(record, typeFromHandle);
		// FromWin32 reads the value as a COLORREF, with red in the low byte.
		Color color = ColorTranslator.FromWin32(penRecord.Color);
		PointF point = this.TransformPoint(NativePoint.ToPointF(penRecord.Pixel));
		// Both endpoints are the same transformed point, so the render is a zero-length line at
		// that pixel.
		PointF[] points = new PointF[]
		{
			point,
			point
		};
		Pen pen = new Pen(color);
		try
		{
			this.GetRenderer().Render(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}

	/// <summary>
	/// Forwards to SetMetaRgn on the HDC, with no record data read.
	/// </summary>
	private void PlaySetMetaRgn(IntPtr record)
	{
		GdiNative.SetMetaRgn(this.GetGraphics().GetHdc());
	}

	/// <summary>
	/// Loads a Type0 composite mapper for the font at its own size, then replaces each character
	/// with the character whose code equals that character's glyph index. The output therefore has
	/// the same length as the input.
	/// </summary>
	private string MapTextToGlyphs(string value, Font font)
	{
		CompositeFontMapper mapper = new CompositeFontMapper(font, font.Size, CompositeFontType.Type0);
		((IFontLoader)mapper).Load();
		GlyphMap glyphMap = mapper.GetGlyphMap();
		string text = string.Empty;
		string text2 = value;
		for (int i = 0; i < text2.Length; i++)
		{
			char c = text2[i];
			GlyphEntry glyph = glyphMap.GetGlyph(c);
			text = string.Concat(text, (char)glyph.GlyphIndex);
		}
		return text;
	}

	/// <summary>
	/// Cuts the face name at the first '(' and trims it, so "Arial (Bold)" becomes "Arial". When
	/// there is no '(' or it is the first character, the name is returned unchanged and untrimmed.
	/// </summary>
	private string StripArgumentList(string value)
	{
		int startIndex = value.IndexOf('(');
		if (startIndex > 0)
		{
			value = value.Substring(0, startIndex);
			value = value.Trim();
		}
		return value;
	}

	private void ScanEmfPlusBytes(byte[] data, EmfPlusRecordType recordType)
	{
		for (int i = 0; i < data.Length; i++)
		{
		}
	}

	/// <summary>
	/// Throws ArgumentNullException for a null type. Otherwise it marshals one boxed struct from
	/// the pointer.
	/// </summary>
	private ValueType ReadStructure(IntPtr source, Type structureType)
	{
		if (structureType == null)
		{
			throw new ArgumentNullException(spr3815.Action_109);
		}
		return (ValueType)Marshal.PtrToStructure(source, structureType);
	}

	/// <summary>
	/// Fills the struct field by field from memory, advancing the pointer by each field's
	/// marshalled size. The last uint read is kept as the element count for the next array field.
	/// For example, a uint of 3 followed by an array of 8-byte elements uses 4 + 24 bytes. An array
	/// that comes before any uint gets zero elements.
	/// </summary>
	private ValueType ReadStructureFields(IntPtr source, ValueType structure)
	{
		// SetValue writes into this one box, and that box is the value returned, so the caller
		// gets the filled copy while the argument's original value is left as it was.
		object obj = structure;
		Type type = structure.GetType();
		IntPtr intPtr = new IntPtr(source.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint num = 0u;
		int i = 0;
		int num2 = fields.Length;
		while (i < num2)
		{
			FieldInfo fieldInfo = fields[i];
			Type fieldType = fieldInfo.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int cb = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				for (long num3 = 0L; num3 < (long)((ulong)num); num3 += 1L)
				{
					object value = Marshal.PtrToStructure(intPtr, elementType);
					arrayList.Add(value);
					intPtr = new IntPtr(intPtr.ToInt64() + (long)cb);
				}
				Array value2 = arrayList.ToArray(elementType);
				fieldInfo.SetValue(obj, value2, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(intPtr, fieldType);
				fieldInfo.SetValue(obj, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					num = (uint)value;
				}
				int cb2 = Marshal.SizeOf(fieldType);
				intPtr = new IntPtr(intPtr.ToInt64() + (long)cb2);
			}
			i++;
		}
		structure = (ValueType)obj;
		return structure;
	}
}
