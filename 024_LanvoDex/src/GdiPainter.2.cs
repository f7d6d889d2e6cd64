/*
 * Replays recorded GDI drawing records as GDI+ objects and drawing calls. Each record handler
 * copies its fixed-layout struct out of unmanaged memory with ReadStructure, then builds a font,
 * brush, pen or drawn text, and stores the created object in the device context's handle table
 * under the record's index. Coordinates and lengths pass through the LPtoDP/DPtoLP helpers, so
 * they follow whatever mapping the native device context holds at that moment. Offsets stored
 * inside records are reduced by twice GraphicsBase.ohc before being added to the record pointer.
 * Text drawing uses the font ApplyFont last stored in oia, and the byte-array readers advance a
 * shared position by reference so calls can be chained.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class GdiPainter : GraphicsBase
{
	/// <summary>
	/// Builds a GDI+ Font from a font record, makes it the current text font in oia, and registers
	/// a TextFontItem under record.amnm. A size that scales to zero or below returns before
	/// anything changes, so the previous oia stays in effect.
	/// </summary>
	private void ApplyFont(IntPtr recordPointer)
	{
		FontStyle style = FontStyle.Regular;
		Font font = null;
		FontRecord record = (FontRecord)this.ReadStructure(recordPointer, typeof(FontRecord));
		// Cuts off any parenthesised suffix, so "Arial (Bold)" becomes "Arial".
		string familyName = this.StripArgumentList(record.amnn.amnl);
		float size = record.amnn.ammy;
		size = this.ScaleLength(size);
		if (size <= 0f)
		{
			return;
		}
		if (record.amnn.amnd)
		{
			style |= FontStyle.Italic;
		}
		if (record.amnn.amne)
		{
			style |= FontStyle.Underline;
		}
		// The weight must exceed 600 to count as bold: 600 stays regular, 700 becomes bold.
		if ((int)record.amnn.amnc > 600)
		{
			style |= FontStyle.Bold;
		}
		if (record.amnn.amnf)
		{
			style |= FontStyle.Strikeout;
		}
		// Only an ArgumentException with one specific message is retried, using Italic as the only
		// style. Any other ArgumentException leaves font null, and that null is still stored in
		// oia and in the handle table.
		try
		{
			font = new Font(familyName, size, style);
		}
		catch (ArgumentException exception)
		{
			if (exception.Message == PdfNamedAction.b("DA5F4D7B82DD9172176DB51982B59F620EFD733CB2BB2BA50777C5EC2392B788", 13))
			{
				font = new Font(familyName, size, FontStyle.Italic);
			}
		}
		this.oia = font;
		TextFontItem fontItem = new TextFontItem(font, record.amnn);
		int handleIndex = record.amnm;
		this.GetDeviceContext().aavu().ahsk(fontItem, handleIndex);
	}

	/// <summary>
	/// Draws a text record. It reads the reference point, character count and string offset,
	/// decodes the bytes as UTF-16 or UTF-8, and converts any per-character spacing to device
	/// units. It then chooses clipping and fill from the record's options and passes everything to
	/// DrawTextLine.
	/// </summary>
	private void DrawText(IntPtr recordPointer, bool isUnicode)
	{
		PointF devicePoint;
		int charCount;
		IntPtr textPointer;
		byte[] textBytes;
		int[] spacing = null;
		float[] advances = null;
		Font font;
		FontTypeface typeface;
		StringFormat format;
		ETO options;
		Brush brush = null;
		string text;
		TextRecord record = (TextRecord)this.ReadStructure(recordPointer, typeof(TextRecord));
		RectangleF bounds = BoundsReader.amfn(record.amno);
		PointF reference = DevicePoint.amex(record.amns.amnt);
		// A negative Y with a non-negative X makes the device context's aavx receive the negation
		// of aawn() before the point is converted.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			this.GetDeviceContext().aavx(-this.GetDeviceContext().aawn());
		}
		devicePoint = this.LogicalToDevicePoint(reference);
		charCount = record.amns.amnu;
		// For example, with ohc of 4 a stored offset of 76 is read at recordPointer + 68.
		int textOffset = record.amns.amnv - 2 * GraphicsBase.ohc;
		textPointer = new IntPtr(recordPointer.ToInt64() + textOffset);
		int byteCount;
		if (isUnicode)
		{
			// Unicode text takes two bytes per character, so 5 characters copy 10 bytes.
			byteCount = charCount * 2;
		}
		else
		{
			byteCount = charCount;
		}
		textBytes = new byte[byteCount];
		Marshal.Copy(textPointer, textBytes, 0, byteCount);
		// Spacing is read only when its offset is positive. Each integer becomes a device-width
		// delta, so the advances match the converted bounds.
		if (record.amns.amny > 0)
		{
			int spacingOffset = record.amns.amny - 2 * GraphicsBase.ohc;
			IntPtr spacingPointer = new IntPtr(recordPointer.ToInt64() + spacingOffset);
			spacing = new int[charCount];
			Marshal.Copy(spacingPointer, spacing, 0, charCount);
			int spacingCount = spacing.Length;
			advances = new float[spacingCount];
			for (int index = 0; index < spacingCount; index++)
			{
				advances[index] = this.DeviceWidthDelta((float)spacing[index]);
			}
		}
		text = string.Empty;
		if (isUnicode)
		{
			text = Encoding.Unicode.GetString(textBytes);
		}
		else
		{
			text = Encoding.UTF8.GetString(textBytes);
		}
		// Empty text returns before the StringFormat exists, so nothing needs disposing here.
		if (text == null || text.Length == 0)
		{
			return;
		}
		if (this.oia != null)
		{
			font = this.oia;
		}
		else
		{
			font = this.GetDeviceContext().aavy();
		}
		typeface = this.ReadFontMetrics(font);
		PointF location = devicePoint;
		format = this.CreateStringFormat(text, typeface, ref location);
		bounds.Location = location;
		options = (ETO)record.amns.amnw;
		// With neither OPAQUE nor CLIPPED set, clipping, wrapping and trimming are all turned off,
		// so the text can run past the bounds.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			format.FormatFlags |= StringFormatFlags.NoClip;
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.None;
		}
		else
		{
			BoundsReader.amfn(record.amns.amnx);
			format.FormatFlags &= ~StringFormatFlags.NoClip;
			// OPAQUE fills the bounds with the device context's aawk() colour before the text is
			// drawn over it, and the brush is disposed right after the fill.
			if ((options & ETO.OPAQUE) != 0)
			{
				brush = new SolidBrush(this.GetDeviceContext().aawk());
				try
				{
					this.ohn().uxv(brush, new RectangleF[] { bounds });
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
		// With GLYPH_INDEX set, each character is replaced by the glyph value from the font's
		// character map.
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = this.MapToGlyphs(text, font);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Whitespace-only text is not drawn, records no extent and makes no native call. When text
		// is drawn, the untrimmed string is used.
		string trimmedText = text.Trim();
		if (!string.IsNullOrEmpty(trimmedText))
		{
			this.DrawTextLine(text, format, bounds, typeface, advances);
			// Only a positive height adds a vertical extent to the object cache.
			if (bounds.Height > 0f)
			{
				PointF boundsLocation = bounds.Location;
				VerticalExtent extent = new VerticalExtent(boundsLocation.Y, bounds.Height);
				this.GetObjectCache().ypk(extent);
			}
			// When the low bit of aawh() is set, the record is also replayed on the native device
			// context. The original logical origin, options, clip rectangle and spacing pointer
			// are passed unchanged.
			if (((int)this.GetDeviceContext().aawh() & 1) > 0)
			{
				int dxOffset = record.amns.amny - 2 * GraphicsBase.ohc;
				IntPtr dxPointer = new IntPtr(recordPointer.ToInt64() + dxOffset);
				DevicePoint origin = record.amns.amnt;
				bool succeeded = GdiNative.ExtTextOut(this.GetDeviceContext().aavv(), origin.ameu, origin.amev, record.amns.amnw, ref record.amns.amnx, text, charCount, dxPointer);
				GraphicsBase.__n4a44dc15364204a80fe80e90(succeeded);
			}
		}
		format.Dispose();
	}

	/// <summary>
	/// Builds a TextureBrush from the record's DIB and registers it under amnz. If
	/// CreateBitmapFromDib returns null, nothing is stored for that index.
	/// </summary>
	private void DrawImageBrush(IntPtr recordPointer)
	{
		ImageRecord record = (ImageRecord)this.ReadStructure(recordPointer, typeof(ImageRecord));
		int bitmapInfoOffset = record.amob;
		bitmapInfoOffset -= 2 * GraphicsBase.ohc;
		IntPtr bitmapInfoPointer = new IntPtr(recordPointer.ToInt64() + bitmapInfoOffset);
		BitmapInfo bitmapInfo = (BitmapInfo)this.ReadStructure(bitmapInfoPointer, typeof(BitmapInfo));
		int usage = record.amod;
		uint bitsOffset = record.amoe;
		Image image = this.CreateBitmapFromDib(usage, bitsOffset, recordPointer, bitmapInfoPointer, record.amoa);
		if (image != null)
		{
			TextureBrush brush = new TextureBrush(image);
			int handleIndex = record.amnz;
			this.GetDeviceContext().aavu().ahsk(brush, handleIndex);
		}
	}

	/// <summary>
	/// Passes the record's amfh value straight to the native SetStretchBltMode.
	/// </summary>
	private void SetStretchMode(IntPtr recordPointer)
	{
		StretchModeRecord record = (StretchModeRecord)this.ReadStructure(recordPointer, typeof(StretchModeRecord));
		GdiNative.SetStretchBltMode(this.GetDeviceContext().aavv(), record.amfh);
	}

	/// <summary>
	/// Reads the same StretchModeRecord layout as SetStretchMode and passes amfh to SetLayout.
	/// </summary>
	private void SetLayoutMode(IntPtr recordPointer)
	{
		StretchModeRecord record = (StretchModeRecord)this.ReadStructure(recordPointer, typeof(StretchModeRecord));
		GdiNative.SetLayout(this.GetDeviceContext().aavv(), record.amfh);
	}

	/// <summary>
	/// Draws a line whose two endpoints are the same converted point, using a pen in the record's
	/// COLORREF colour.
	/// </summary>
	private void DrawPenLine(IntPtr recordPointer)
	{
		PenRecord record = (PenRecord)this.ReadStructure(recordPointer, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(record.amog);
		PointF point = this.LogicalToDevicePoint(DevicePoint.amex(record.amof));
		PointF[] points = new PointF[2]
		{
			point,
			point
		};
		Pen pen = new Pen(color);
		try
		{
			this.ohn().uxv(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	/// <summary>
	/// The record pointer is not read; SetMetaRgn acts on the device context's current state.
	/// </summary>
	private void ClearMetaRegion(IntPtr recordPointer)
	{
		GdiNative.SetMetaRgn(this.GetDeviceContext().aavv());
	}

	/// <summary>
	/// Builds a Type0 composite font at the font's size and maps each character to its glyph's acew
	/// value. The result has one character per input character, so its length is preserved.
	/// </summary>
	private string MapToGlyphs(string text, Font font)
	{
		CompositeFont compositeFont = new CompositeFont(font, font.Size, LanvoDex.Graphics.CompositeFontType.Type0);
		((FontBase)compositeFont).__n19581e27de7ced00ff1ce50b();
		FontCharMap charMap = compositeFont.rlf();
		string result = string.Empty;
		string source = text;
		for (int index = 0; index < source.Length; index++)
		{
			char character = source[index];
			CharGlyph glyph = charMap.yrc((int)character);
			result += (char)glyph.acew;
		}
		return result;
	}

	/// <summary>
	/// A '(' at index 0, or no '(' at all, returns the name unchanged and untrimmed.
	/// </summary>
	private string StripArgumentList(string name)
	{
		int bracketIndex = name.IndexOf('(');
		if (bracketIndex > 0)
		{
			name = name.Substring(0, bracketIndex);
			name = name.Trim();
		}
		return name;
	}

	private void SkipEmfPlusRecord(byte[] data, EmfPlusRecordType recordType)
	{
		int index = 0;
		while (index < data.Length)
		{
			index++;
		}
	}

	/// <summary>
	/// A null type throws before any memory is read. Otherwise the bytes at pointer are copied into
	/// a new boxed struct of that type.
	/// </summary>
	private ValueType ReadStructure(IntPtr pointer, Type structureType)
	{
		if (structureType == null)
		{
			string paramName = PdfNamedAction.b("EBCF0F1C333F06BA07C56F3665C4C5FC", 11);
			throw new ArgumentNullException(paramName);
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}

	/// <summary>
	/// Walks the public fields of target and reads each scalar from consecutive memory. The most
	/// recent uint read sets the element count for any following array field: a uint of 3 followed
	/// by a Point[] reads three points. An array field that comes before any uint gets an empty
	/// array. The fields are set on a boxed copy, and that box is what is returned.
	/// </summary>
	private ValueType ReadFields(IntPtr pointer, ValueType target)
	{
		object boxedTarget = target;
		Type targetType = target.GetType();
		IntPtr current = new IntPtr(pointer.ToInt64());
		FieldInfo[] fields = targetType.GetFields();
		uint elementCount = 0u;
		int fieldCount = fields.Length;
		for (int fieldIndex = 0; fieldIndex < fieldCount; fieldIndex++)
		{
			FieldInfo field = fields[fieldIndex];
			Type fieldType = field.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int elementSize = Marshal.SizeOf(elementType);
				ArrayList items = new ArrayList();
				for (int itemIndex = 0; itemIndex < elementCount; itemIndex++)
				{
					object item = Marshal.PtrToStructure(current, elementType);
					items.Add(item);
					current = new IntPtr(current.ToInt64() + elementSize);
				}
				Array values = items.ToArray(elementType);
				field.SetValue(boxedTarget, values, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value = Marshal.PtrToStructure(current, fieldType);
				field.SetValue(boxedTarget, value, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					elementCount = (uint)value;
				}
				int fieldSize = Marshal.SizeOf(fieldType);
				current = new IntPtr(current.ToInt64() + fieldSize);
			}
		}
		target = (ValueType)boxedTarget;
		return target;
	}

	/// <summary>
	/// Truncates toward zero before converting, so (10.7, -3.2) becomes (10, -3) and the fractions
	/// are lost.
	/// </summary>
	private PointF LogicalToDevicePoint(PointF point)
	{
		Point result = Point.Truncate(point);
		DevicePoint[] points = new DevicePoint[1]
		{
			DevicePoint.amex(result)
		};
		GdiNative.LPtoDP(this.GetDeviceContext().aavv(), points, 1);
		result = DevicePoint.amew(points[0]);
		return result;
	}

	public RectangleF LogicalToDeviceRect(RectangleF rectangle)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = this.LogicalToDevicePoint(rectangle.Location);
		result.Width = this.DeviceWidthDelta(rectangle.Width);
		result.Height = this.DeviceHeightDelta(rectangle.Height);
		return result;
	}

	/// <summary>
	/// Converts the point (value, value) and keeps X. Unlike DeviceWidthDelta, the result includes
	/// the mapping's origin offset.
	/// </summary>
	private float LogicalToDeviceWidth(float value)
	{
		Point result = new Point((int)value, (int)value);
		DevicePoint[] points = new DevicePoint[1]
		{
			DevicePoint.amex(result)
		};
		GdiNative.LPtoDP(this.GetDeviceContext().aavv(), points, 1);
		result = DevicePoint.amew(points[0]);
		return result.X;
	}

	private float LogicalToDeviceHeight(float value)
	{
		Point result = new Point((int)value, (int)value);
		DevicePoint[] points = new DevicePoint[1]
		{
			DevicePoint.amex(result)
		};
		GdiNative.LPtoDP(this.GetDeviceContext().aavv(), points, 1);
		result = DevicePoint.amew(points[0]);
		return result.Y;
	}

	/// <summary>
	/// Subtracting the converted origin leaves only the scale. With a scale of 2 and an offset of
	/// 100, a value of 5 gives 110 - 100 = 10.
	/// </summary>
	private float DeviceWidthDelta(float value)
	{
		PointF point = new PointF(value, value);
		PointF converted = this.LogicalToDevicePoint(point);
		PointF origin = this.LogicalToDevicePoint(PointF.Empty);
		float delta = converted.X - origin.X;
		return delta;
	}

	private float DeviceHeightDelta(float value)
	{
		PointF point = new PointF(value, value);
		PointF converted = this.LogicalToDevicePoint(point);
		PointF origin = this.LogicalToDevicePoint(PointF.Empty);
		float delta = converted.Y - origin.Y;
		return delta;
	}

	/// <summary>
	/// The inverse of LogicalToDevicePoint: it also truncates first, then applies DPtoLP.
	/// </summary>
	private PointF DeviceToLogicalPoint(PointF point)
	{
		Point result = Point.Truncate(point);
		DevicePoint[] points = new DevicePoint[1]
		{
			DevicePoint.amex(result)
		};
		GdiNative.DPtoLP(this.GetDeviceContext().aavv(), points, 1);
		result = DevicePoint.amew(points[0]);
		return result;
	}

	/// <summary>
	/// Works like DeviceWidthDelta but in the device-to-logical direction.
	/// </summary>
	private float LogicalWidthDelta(float value)
	{
		PointF point = new PointF(value, value);
		PointF converted = this.DeviceToLogicalPoint(point);
		PointF origin = this.DeviceToLogicalPoint(PointF.Empty);
		float delta = converted.X - origin.X;
		return delta;
	}

	private float LogicalHeightDelta(float value)
	{
		PointF point = new PointF(value, value);
		PointF converted = this.DeviceToLogicalPoint(point);
		PointF origin = this.DeviceToLogicalPoint(PointF.Empty);
		float delta = converted.Y - origin.Y;
		return delta;
	}

	private RectangleF DeviceToLogicalRect(RectangleF rectangle)
	{
		RectangleF result = RectangleF.Empty;
		result.Location = this.DeviceToLogicalPoint(rectangle.Location);
		result.Width = this.LogicalWidthDelta(rectangle.Width);
		result.Height = this.LogicalHeightDelta(rectangle.Height);
		return result;
	}

	/// <summary>
	/// Reads left, top, right and bottom as four integers, advancing position by ohc after each.
	/// BitConverter throws if fewer than four bytes remain at any read.
	/// </summary>
	private BoundsReader ReadClipRectangle(byte[] data, ref int position)
	{
		if (data == null)
		{
			string paramName = PdfNamedAction.b("F2574A3F1A9A4D439E9FCFFB999A9A26", 16);
			throw new ArgumentNullException(paramName);
		}
		int size = GraphicsBase.ohc;
		int left = BitConverter.ToInt32(data, position);
		position += size;
		int top = BitConverter.ToInt32(data, position);
		position += size;
		int right = BitConverter.ToInt32(data, position);
		position += size;
		int bottom = BitConverter.ToInt32(data, position);
		position += size;
		BoundsReader bounds = new BoundsReader(left, top, right, bottom);
		return bounds;
	}

	/// <summary>
	/// A count of 0 returns an empty array without moving position. A negative count fails when the
	/// array is created.
	/// </summary>
	private int[] ReadInt32Array(byte[] data, int count, ref int position)
	{
		if (data == null)
		{
			string paramName = PdfNamedAction.b("7C77F14EB6F691AEF2707AE9C6D1F93E", 8);
			throw new ArgumentNullException(paramName);
		}
		int[] values = new int[count];
		for (int index = 0; index < count; index++)
		{
			int value = BitConverter.ToInt32(data, position);
			position += GraphicsBase.ohc;
			values[index] = value;
		}
		return values;
	}

	/// <summary>
	/// Long-form points are always converted to device space. Short-form points are converted only
	/// when the device context's aawa() width exceeds 1 and count exceeds 1360. With width 2, a
	/// count of 2000 is converted and a count of 100 is kept raw.
	/// </summary>
	private Point[] ReadPointArray(byte[] data, int count, ref int position, bool isShort)
	{
		if (data == null)
		{
			string paramName = PdfNamedAction.b("997B15A59630EA3522FD126B31AACC48", 13);
			throw new ArgumentNullException(paramName);
		}
		Point[] points = new Point[count];
		for (int index = 0; index < count; index++)
		{
			int x = this.ReadNumber(data, ref position, isShort);
			int y = this.ReadNumber(data, ref position, isShort);
			Point point = new Point(x, y);
			if (!isShort)
			{
				points[index] = Point.Truncate(this.LogicalToDevicePoint(point));
				continue;
			}
			if (this.GetDeviceContext().aawa().Width <= 1f || count <= 1360)
			{
				points[index] = Point.Truncate(point);
				continue;
			}
			points[index] = Point.Truncate(this.LogicalToDevicePoint(point));
		}
		return points;
	}
}
