/*
 * Converts individual enhanced-metafile records, each passed as a pointer to its parameters, into
 * drawing on the renderer's surface. Raster records read a marshaled structure, locate the bitmap
 * header and pixel data through the record's offsets, map both rectangles to device space and then
 * hand off to DrawRaster or Writer().DrawImage. Font, pattern-brush and similar records store new
 * objects in the surface's object table under the record's index. Text output prefers the font in
 * backBuffer, which ProcessFontRecord sets. Other records change the device context directly
 * through its HDC.
 */
using LanvoDex.Graphics;
using LanvoDex.Native;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

internal partial class MetafileRenderer : EmfRenderBase
{
	private void DrawBitBlt(IntPtr lpBuff)
	{
		BitBltRecord bitBlt = (BitBltRecord)ReadStructure(lpBuff, typeof(BitBltRecord));
		// The stored offset counts from two header sizes before lpBuff, so subtracting them makes
		// it relative to lpBuff; with a header size of 8, an offset of 76 puts the bitmap info at
		// lpBuff + 60.
		int offsetBits = bitBlt.BitmapInfoOffset - 2 * EmfRenderBase.RecordHeaderSize;
		IntPtr lpBits = new IntPtr(lpBuff.ToInt64() + offsetBits);
		int bitsOffset = bitBlt.BitsOffset;
		uint bitsSize = bitBlt.BitsSize;
		Rectangle rectangle = new Rectangle(bitBlt.SourceX, bitBlt.SourceY, bitBlt.SourceWidth, bitBlt.SourceHeight);
		Rectangle r = new Rectangle(bitBlt.DestX, bitBlt.DestY, bitBlt.DestWidth, bitBlt.DestHeight);
		// Both rectangles go through the current logical-to-device mapping and are truncated to
		// whole pixels before the blit.
		r = Rectangle.Truncate(ToDeviceRectangle(r));
		rectangle = Rectangle.Truncate(ToDeviceRectangle(rectangle));
		DrawRaster(bitsOffset, bitsSize, lpBuff, lpBits, r, rectangle, (RASTER_CODE)bitBlt.RasterOperation, bitBlt.ColorUsage);
	}

	private void ProcessStretchBlt(IntPtr lpBuff)
	{
		StretchBltRecord stretchBlt = (StretchBltRecord)ReadStructure(lpBuff, typeof(StretchBltRecord));
		int offsetBits = stretchBlt.BitmapInfoOffset - 2 * EmfRenderBase.RecordHeaderSize;
		IntPtr lpBits = new IntPtr(lpBuff.ToInt64() + offsetBits);
		int bitsOffset = stretchBlt.BitsOffset;
		uint bitsSize = stretchBlt.BitsSize;
		Rectangle rectangle = new Rectangle(stretchBlt.SourceX, stretchBlt.SourceY, stretchBlt.Width, stretchBlt.Height);
		// The record carries a single width and height, so source and destination are the same
		// size and no stretching is expressed here.
		Rectangle r = new Rectangle(stretchBlt.DestX, stretchBlt.DestY, stretchBlt.Width, stretchBlt.Height);
		r = Rectangle.Truncate(ToDeviceRectangle(r));
		rectangle = Rectangle.Truncate(ToDeviceRectangle(rectangle));
		DrawRaster(bitsOffset, bitsSize, lpBuff, lpBits, r, rectangle, stretchBlt.RasterOperation, stretchBlt.ColorUsage);
	}

	private void ProcessMaskBlt(IntPtr lpBuff)
	{
		TextMetrics3 maskBlt = (TextMetrics3)ReadStructure(lpBuff, typeof(TextMetrics3));
		int offsetBits = maskBlt.BitmapInfoOffset - 2 * EmfRenderBase.RecordHeaderSize;
		IntPtr lpBits = new IntPtr(lpBuff.ToInt64() + offsetBits);
		int bitsOffset = maskBlt.BitsOffset;
		uint bitsSize = maskBlt.BitsSize;
		Rectangle rectangle = new Rectangle(maskBlt.Depth, maskBlt.SourceY, maskBlt.Offset, maskBlt.SourceHeight);
		Rectangle r = new Rectangle(maskBlt.DestX, maskBlt.DestY, maskBlt.DestWidth, maskBlt.Descent);
		r = Rectangle.Truncate(ToDeviceRectangle(r));
		rectangle = Rectangle.Truncate(ToDeviceRectangle(rectangle));
		DrawRaster(bitsOffset, bitsSize, lpBuff, lpBits, r, rectangle, maskBlt.RasterOperation, maskBlt.ColorUsage);
	}

	private void ProcessImageRecord(IntPtr lpBuff)
	{
		RenderState2 record = (RenderState2)ReadStructure(lpBuff, typeof(RenderState2));
		int offsetBits = record.BitmapInfoOffset - 2 * EmfRenderBase.RecordHeaderSize;
		IntPtr lpBits = new IntPtr(lpBuff.ToInt64() + offsetBits);
		int bitsOffset = record.BitsOffset;
		uint bitsSize = record.BitsSize;
		Bitmap image = null;
		// A zero offset or zero size means the record has no colour bitmap, and image stays null.
		if (bitsOffset > 0 && bitsSize > 0u)
		{
			image = CreateBitmapFromHandle(bitsOffset, bitsSize, lpBuff, lpBits, record.ColorUsage);
		}
		offsetBits = record.MaskInfoOffset - 2 * EmfRenderBase.RecordHeaderSize;
		lpBits = new IntPtr(lpBuff.ToInt64() + offsetBits);
		// The mask's bits offset is taken from Count, and it is decoded with colour usage 1.
		bitsOffset = record.Count;
		bitsSize = record.MaskBitsSize;
		Bitmap mask = null;
		if (bitsOffset > 0 && bitsSize > 0u)
		{
			mask = CreateBitmapFromHandle(bitsOffset, bitsSize, lpBuff, lpBits, 1);
		}
		Rectangle destination = new Rectangle(record.DestX, record.DestY, record.Width, record.Height);
		Rectangle source = new Rectangle(record.SourceX, record.Stride, record.Width, record.Height);
		destination = Rectangle.Truncate(ToDeviceRectangle(destination));
		source = Rectangle.Truncate(ToDeviceRectangle(source));
		// The destination's vertical extent is recorded in BrushTable even when no image is drawn.
		if (destination.Height > 0)
		{
			Point location = destination.Location;
			Span span = new Span(location.Y, destination.Height);
			BrushTable().AddSpan(span);
		}
		// Without a colour bitmap nothing is drawn, but a decoded mask is still disposed before
		// returning.
		if (image == null)
		{
			mask?.Dispose();
			return;
		}
		Writer().DrawImage(image, Surface().GetCurrentState(), destination, source, (uint)record.Raster);
		image.Dispose();
		if (mask != null)
		{
			mask.Dispose();
		}
	}

	private void ProcessFontRecord(IntPtr lpBuff)
	{
		FontRecord fontRecord = (FontRecord)ReadStructure(lpBuff, typeof(FontRecord));
		string faceName = TrimAfterParenthesis(fontRecord.LogFont.FaceName);
		float size = fontRecord.LogFont.Height;
		// The height is converted to an absolute device length, so a negative height is treated
		// like a positive one; a result of zero or less leaves the object table unchanged.
		size = AbsoluteDeviceLength(size);
		if (size <= 0f)
		{
			return;
		}
		FontStyle style = FontStyle.Regular;
		if (fontRecord.LogFont.Italic)
		{
			style |= FontStyle.Italic;
		}
		if (fontRecord.LogFont.Underline)
		{
			style |= FontStyle.Underline;
		}
		if (fontRecord.LogFont.StrikeOut)
		{
			style |= FontStyle.Strikeout;
		}
		// Only weights above 600 become bold: 700 is bold, 600 is not.
		if ((int)fontRecord.LogFont.Weight > 600)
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
			// Any other ArgumentException leaves font null, and that null is still stored in
			// backBuffer and in the object table.
			if (ex.Message == "")
			{
				font = new Font(faceName, size, FontStyle.Italic);
			}
		}
		// ProcessTextOut uses this font ahead of the surface's own font.
		backBuffer = font;
		ContextState state = new ContextState(font, fontRecord.LogFont);
		Surface().GetObjectTable().SetObject(state, fontRecord.ObjectIndex);
	}

	private void ProcessTextOut(IntPtr lpBuff, bool isUnicode)
	{
		TextOutRecord textOut = (TextOutRecord)ReadStructure(lpBuff, typeof(TextOutRecord));
		RectangleF bounds = RectangleConverter.ToRectangleF(textOut.Bounds);
		PointF reference = DevicePoint.Convert(textOut.Text.Reference);
		// A reference point above the origin (negative Y, non-negative X) shifts the surface by
		// minus its current Y offset before the point is mapped.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			Surface().TranslateY(-Surface().GetOffsetY());
		}
		PointF point = ToDevicePoint(reference);
		int len = textOut.Text.CharCount;
		int offsetString = textOut.Text.StringOffset - 2 * EmfRenderBase.RecordHeaderSize;
		IntPtr lpString = new IntPtr(lpBuff.ToInt64() + offsetString);
		// UTF-16 text takes two bytes per character, so 5 characters read 10 bytes; other text
		// takes one byte each.
		int byteCount = isUnicode ? len * 2 : len;
		byte[] array = new byte[byteCount];
		Marshal.Copy(lpString, array, 0, byteCount);
		float[] lpDx = null;
		if (textOut.Text.DxOffset > 0)
		{
			int offsetDx = textOut.Text.DxOffset - 2 * EmfRenderBase.RecordHeaderSize;
			IntPtr lpDxBuff = new IntPtr(lpBuff.ToInt64() + offsetDx);
			int[] array2 = new int[len];
			// One spacing value per character is read, and each is converted to a logical width
			// for DrawText.
			Marshal.Copy(lpDxBuff, array2, 0, len);
			int num2 = array2.Length;
			lpDx = new float[num2];
			for (int i = 0; i < num2; i++)
			{
				lpDx[i] = ToLogicalWidth(array2[i]);
			}
		}
		string text = isUnicode ? Encoding.Unicode.GetString(array) : Encoding.UTF8.GetString(array);
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Font font = backBuffer ?? Surface().GetFont();
		DeviceContextInfo context = CreateFontHandle(font);
		PointF origin = point;
		StringFormat genericTypographic = BuildTextFormat(text, context, ref origin);
		bounds.Location = origin;
		ETO eTO = (ETO)textOut.Text.Options;
		// When opaque or clipped output is requested, GDI+ clipping is re-enabled, and opaque
		// output first fills the bounds with the background colour.
		if ((eTO & (ETO.OPAQUE | ETO.CLIPPED)) != 0)
		{
			genericTypographic.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((eTO & ETO.OPAQUE) != 0)
			{
				using (Brush brush = new SolidBrush(Surface().GetBackgroundColor()))
				{
					Writer().FillRectangles(brush, new RectangleF[1] { bounds });
				}
			}
		}
		else
		{
			// Otherwise the text is neither clipped, wrapped nor trimmed, so it lays out as a
			// single unbounded run.
			genericTypographic.FormatFlags |= StringFormatFlags.NoClip;
			genericTypographic.FormatFlags |= StringFormatFlags.NoWrap;
			genericTypographic.Trimming = StringTrimming.None;
		}
		if ((eTO & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = MapGlyphIndices(text, font);
		}
		if ((eTO & ETO.RTLREADING) != 0)
		{
			genericTypographic.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		string trimmed = text.Trim();
		// Whitespace-only text is not drawn, but the format is still disposed below.
		if (!string.IsNullOrEmpty(trimmed))
		{
			DrawText(text, genericTypographic, bounds, context, lpDx);
			if (bounds.Height > 0f)
			{
				PointF location = bounds.Location;
				Interval interval = new Interval(location.Y, bounds.Height);
				PenTable().AddInterval(interval);
			}
			// When bit 1 of the text alignment is set, the text is also issued through ExtTextOut
			// on the HDC, using the unmapped reference point and the record's own spacing buffer.
			if (((int)Surface().GetTextAlign() & 1) != 0)
			{
				int offsetDx = textOut.Text.DxOffset - 2 * EmfRenderBase.RecordHeaderSize;
				IntPtr lpDxBuff = new IntPtr(lpBuff.ToInt64() + offsetDx);
				DevicePoint start = textOut.Text.Reference;
				bool bSucceed = GdiNative.ExtTextOut(Surface().GetHdc(), start.X, start.Y, textOut.Text.Options, ref textOut.Text.Rectangle, text, len, lpDxBuff);
				EmfRenderBase.CheckResult(bSucceed);
			}
		}
		genericTypographic.Dispose();
	}

	private void ProcessPatternBrush(IntPtr lpBuff)
	{
		MetricsRecord3 record = (MetricsRecord3)ReadStructure(lpBuff, typeof(MetricsRecord3));
		int offsetBits = record.BitmapInfoOffset - 2 * EmfRenderBase.RecordHeaderSize;
		IntPtr lpBits = new IntPtr(lpBuff.ToInt64() + offsetBits);
		int bitsOffset = record.BitsOffset;
		uint bitsSize = record.BitsSize;
		// The Y field supplies the colour usage for decoding the brush bitmap.
		Bitmap bitmap = CreateBitmapFromHandle(bitsOffset, bitsSize, lpBuff, lpBits, record.Y);
		if (bitmap != null)
		{
			TextureBrush brush = new TextureBrush(bitmap);
			// The texture brush goes into the object table at the record's index; no bitmap means
			// no entry is stored.
			Surface().GetObjectTable().SetObject(brush, record.ObjectIndex);
		}
	}

	private void ProcessStretchMode(IntPtr lpBuff)
	{
		LayoutModeRecord record = (LayoutModeRecord)ReadStructure(lpBuff, typeof(LayoutModeRecord));
		GdiNative.SetStretchBltMode(Surface().GetHdc(), record.Mode);
	}

	private void ProcessLayout(IntPtr lpBuff)
	{
		LayoutModeRecord setLayout = (LayoutModeRecord)ReadStructure(lpBuff, typeof(LayoutModeRecord));
		GdiNative.SetLayout(Surface().GetHdc(), setLayout.Mode);
	}

	private void ProcessPen(IntPtr lpBuff)
	{
		PenRecord penRecord = (PenRecord)ReadStructure(lpBuff, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(penRecord.Color);
		PointF point = ToDevicePoint(DevicePoint.Convert(penRecord.Point));
		// Both ends are the same point, so the pen draws a zero-length line there.
		PointF[] points = new PointF[2] { point, point };
		using (Pen pen = new Pen(color))
		{
			Writer().DrawLines(pen, points);
		}
	}

	private void ClipToMetaRegion(IntPtr lpBuff)
	{
		// The record's parameters are not read; only the HDC's current clip becomes the meta
		// region.
		GdiNative.SetMetaRgn(Surface().GetHdc());
	}

	/// <summary>
	/// Treats each character as a glyph index, looks it up in the font's TrueType data and replaces
	/// it with the glyph's id, so the result has the same length as the input.
	/// </summary>
	private string MapGlyphIndices(string str, Font tempFont)
	{
		FontGlyphSource glyphSource = new FontGlyphSource(tempFont, tempFont.Size, CompositeFontType.Type0);
		((IFontMetrics)glyphSource).Prepare();
		TrueTypeFontReader reader = glyphSource.GetFontReader();
		int num = 0;
		string text = string.Empty;
		while (num < str.Length)
		{
			char ch = str[num];
			GlyphInfo glyph = reader.FindGlyphByIndex(ch);
			text += (char)glyph.GlyphId;
			num++;
		}
		return text;
	}

	/// <summary>
	/// Drops everything from the first '(' onward and trims the remainder, so "Arial (Bold)"
	/// becomes "Arial"; a name with no '(' or one that starts with '(' is returned unchanged and
	/// untrimmed.
	/// </summary>
	private string TrimAfterParenthesis(string word)
	{
		int length = word.IndexOf('(');
		if (length > 0)
		{
			word = word.Substring(0, length);
			word = word.Trim();
		}
		return word;
	}

	private void SkipBytes(byte[] unicode_char, EmfPlusRecordType recordType)
	{
		for (int i = 0; i < unicode_char.Length; i++)
		{
		}
	}

	/// <summary>
	/// Copies a structure of lpType out of native memory at lpBuff and returns it boxed, so callers
	/// unbox to the concrete record type.
	/// </summary>
	private ValueType ReadStructure(IntPtr lpBuff, Type lpType)
	{
		if (lpType == null)
		{
			throw new ArgumentNullException("lpType");
		}
		return (ValueType)Marshal.PtrToStructure(lpBuff, lpType);
	}

	/// <summary>
	/// Fills the public fields in reflection order from consecutive native memory, advancing by
	/// each field's marshaled size. A uint field sets the element count for the array fields after
	/// it: a uint of 3 followed by an int[] reads 4 bytes, then three 4-byte ints. The count starts
	/// at zero, so arrays before any uint come back empty.
	/// </summary>
	private ValueType ReadStructureFields(IntPtr data, ValueType structure)
	{
		// The structure is boxed here, so SetValue changes this copy, which is returned; the
		// caller's original value is untouched.
		object obj = structure;
		Type type = structure.GetType();
		IntPtr intPtr = new IntPtr(data.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint count = 0u;
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo fieldInfo = fields[i];
			Type fieldType = fieldInfo.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int num = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				for (int num3 = 0; num3 < count; num3++)
				{
					object obj2 = Marshal.PtrToStructure(intPtr, elementType);
					arrayList.Add(obj2);
					intPtr = new IntPtr(intPtr.ToInt64() + num);
				}
				Array value = arrayList.ToArray(elementType);
				fieldInfo.SetValue(obj, value, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value2 = Marshal.PtrToStructure(intPtr, fieldType);
				fieldInfo.SetValue(obj, value2, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					count = (uint)value2;
				}
				int offset = Marshal.SizeOf(fieldType);
				intPtr = new IntPtr(intPtr.ToInt64() + offset);
			}
		}
		return (ValueType)obj;
	}

	private PointF ToDevicePoint(PointF x)
	{
		// The point is truncated to integers before mapping, so (10.7, 3.2) is mapped as (10, 3),
		// and the device result is whole pixels.
		Point point = Point.Truncate(x);
		DevicePoint[] points = new DevicePoint[1] { DevicePoint.Convert(point) };
		GdiNative.LPtoDP(Surface().GetHdc(), points, 1);
		point = DevicePoint.ToPoint(points[0]);
		return point;
	}
}
