/*
 * Plays back metafile records for bitmaps, fonts, text, texture brushes and a few GDI state
 * settings, drawing through the canvas's graphics target or calling GDI on the context handle.
 * Each Play method copies a fixed record structure out of unmanaged memory with ReadStructure. It
 * then finds trailing data such as the image header, pixel bits, text and spacing by adding
 * offsets stored in the record to the record's address. Logical coordinates become device
 * coordinates through LPtoDP before drawing. PlayFontRecord stores its font in opb, and later
 * PlayTextRecord calls draw with it, falling back to the context's font while opb is null.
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

internal partial class MetafileCanvas : DataSizes
{
	/// <summary>
	/// The header offset in the record is reduced by 2 * DataSizes.ood and added to the record
	/// address to reach the image header. Source and destination have separate sizes, so the image
	/// can be stretched, and the raster operation is cast to RASTER_CODE.
	/// </summary>
	private void PlayBitmapRecord(IntPtr recordPtr)
	{
		BitmapRecord record = (BitmapRecord)this.ReadStructure(recordPtr, typeof(BitmapRecord));
		int num = record.annt;
		num -= 2 * DataSizes.ood;
		IntPtr ptr = new IntPtr(recordPtr.ToInt64() + (long)num);
		this.ReadStructure(ptr, typeof(ImageInfo));
		int cbBuffer = record.annv;
		uint offBits = record.annw;
		Rectangle destination = new Rectangle(record.annp, record.annq, record.annr, record.anns);
		Rectangle source = new Rectangle(record.annn, record.anno, record.annz, record.anoa);
		source = Rectangle.Truncate(this.ToDeviceRectangle(source));
		destination = Rectangle.Truncate(this.ToDeviceRectangle(destination));
		this.DrawRasterImage(cbBuffer, offBits, recordPtr, ptr, source, destination, (RASTER_CODE)record.anny, record.annx);
	}

	private void PlayStretchRecord(IntPtr recordPtr)
	{
		StretchRecord record = (StretchRecord)this.ReadStructure(recordPtr, typeof(StretchRecord));
		int num = record.anom;
		num -= 2 * DataSizes.ood;
		IntPtr ptr = new IntPtr(recordPtr.ToInt64() + (long)num);
		this.ReadStructure(ptr, typeof(ImageInfo));
		int cbBuffer = record.anoo;
		uint offBits = record.anop;
		Rectangle destination = new Rectangle(record.anoh, record.anoi, record.anoe, record.anof);
		// Source and destination use the same width and height fields, so only their origins
		// differ.
		Rectangle source = new Rectangle(record.anoc, record.anod, record.anoe, record.anof);
		source = Rectangle.Truncate(this.ToDeviceRectangle(source));
		destination = Rectangle.Truncate(this.ToDeviceRectangle(destination));
		this.DrawRasterImage(cbBuffer, offBits, recordPtr, ptr, source, destination, record.anog, record.anol);
	}

	private void PlayBitmapExRecord(IntPtr recordPtr)
	{
		BitmapExRecord record = (BitmapExRecord)this.ReadStructure(recordPtr, typeof(BitmapExRecord));
		int num = record.anpb;
		num -= 2 * DataSizes.ood;
		IntPtr ptr = new IntPtr(recordPtr.ToInt64() + (long)num);
		this.ReadStructure(ptr, typeof(ImageInfo));
		int cbBuffer = record.anpd;
		uint offBits = record.anpe;
		Rectangle destination = new Rectangle(record.anow, record.anox, record.anpf, record.anpg);
		Rectangle source = new Rectangle(record.anor, record.anos, record.anot, record.anou);
		source = Rectangle.Truncate(this.ToDeviceRectangle(source));
		destination = Rectangle.Truncate(this.ToDeviceRectangle(destination));
		this.DrawRasterImage(cbBuffer, offBits, recordPtr, ptr, source, destination, record.anov, record.anpa);
	}

	/// <summary>
	/// Two images can be read: the main bitmap, decoded with record.anpr, and a mask decoded with
	/// 1. Each is decoded only when both its buffer size and bits offset are positive.
	/// </summary>
	private void PlayDrawImageRecord(IntPtr recordPtr)
	{
		DrawImageRecord record = (DrawImageRecord)this.ReadStructure(recordPtr, typeof(DrawImageRecord));
		int num = record.anps;
		num -= 2 * DataSizes.ood;
		IntPtr ptr = new IntPtr(recordPtr.ToInt64() + (long)num);
		int cbBuffer = record.anpu;
		uint offBits = record.anpv;
		Bitmap image = null;
		if (cbBuffer > 0 && offBits > 0U)
		{
			image = this.__n4fc82b26aecb47d2868c4efb(cbBuffer, offBits, recordPtr, ptr, record.anpr);
		}
		num = record.anpz;
		num -= 2 * DataSizes.ood;
		ptr = new IntPtr(recordPtr.ToInt64() + (long)num);
		this.ReadStructure(ptr, typeof(ImageInfo));
		cbBuffer = record.anqb;
		offBits = record.anqc;
		Bitmap maskImage = null;
		if (cbBuffer > 0 && offBits > 0U)
		{
			maskImage = this.__n4fc82b26aecb47d2868c4efb(cbBuffer, offBits, recordPtr, ptr, 1);
		}
		Rectangle source = new Rectangle(record.anpi, record.anpj, record.anpk, record.anpl);
		Rectangle destination = new Rectangle(record.anpn, record.anpo, record.anpk, record.anpl);
		Rectangle source2 = new Rectangle(record.anpw, record.anpx, record.anpk, record.anpl);
		source = Rectangle.Truncate(this.ToDeviceRectangle(source));
		destination = Rectangle.Truncate(this.ToDeviceRectangle(destination));
		source2 = Rectangle.Truncate(this.ToDeviceRectangle(source2));
		// A source band is registered on the path handle only when its height is positive, using
		// its top Y and height.
		if (source.Height > 0)
		{
			Point location = source.Location;
			BoundsRect boundsRect = new BoundsRect((float)location.Y, (float)source.Height);
			this.GetPathHandle().rwm(boundsRect);
		}
		if (image != null)
		{
			this.ooo().vlf(image, this.GetGdiContext().abou(), source, destination, (uint)record.anpm);
			image.Dispose();
		}
		if (maskImage != null)
		{
			maskImage.Dispose();
		}
	}

	/// <summary>
	/// A computed size of zero or below returns early, so opb keeps whatever font was set before.
	/// </summary>
	private void PlayFontRecord(IntPtr recordPtr)
	{
		FontRecord record = (FontRecord)this.ReadStructure(recordPtr, typeof(FontRecord));
		string text = this.TrimAfterParenthesis(record.anqs.anqq);
		float num = record.anqs.anqd;
		num = this.__n4a44dc15364204a80fe80e90(num);
		if (num <= 0f)
		{
			return;
		}
		FontStyle fontStyle = FontStyle.Regular;
		// Weight must exceed 600 to count as bold: 700 sets Bold, but 600 stays Regular.
		if ((int)record.anqs.anqh > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		if (record.anqs.anqk)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		if (record.anqs.anqj)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (record.anqs.anqi)
		{
			fontStyle |= FontStyle.Italic;
		}
		Font font = null;
		try
		{
			font = new Font(text, num, fontStyle);
		}
		catch (ArgumentException ex)
		{
			// Only an ArgumentException with this exact message is retried as Italic. Any other
			// message leaves font null, and null is still stored in opb below.
			if (ex.Message == PdfNamedAction.b("", 2))
			{
				font = new Font(text, num, FontStyle.Italic);
			}
		}
		this.opb = font;
		FontHolder mFont = new FontHolder(font, record.anqs);
		int mBrush = record.anqr;
		this.GetGdiContext().abop().aiqz(mFont, mBrush);
	}

	/// <summary>
	/// The reference point, text bytes and optional spacing array are all read from offsets inside
	/// the record. The text is then drawn with a StringFormat chosen from the ETO option bits.
	/// </summary>
	private void PlayTextRecord(IntPtr recordPtr, bool isUnicode)
	{
		TextRecord record = (TextRecord)this.ReadStructure(recordPtr, typeof(TextRecord));
		RectangleF rectangleF = RectConverter.anis(record.anqt);
		PointF point = DevicePoint.anic(record.anqx.anqy);
		// A reference point with negative Y and non-negative X changes a context value by the
		// negated abpi() before the point is converted.
		if (point.Y < 0f && point.X >= 0f)
		{
			this.GetGdiContext().abos(-this.GetGdiContext().abpi());
		}
		PointF devicePoint = this.ToDevicePoint(point);
		int charCount = record.anqx.anqz;
		int num = record.anqx.anra - 2 * DataSizes.ood;
		IntPtr textPtr = new IntPtr(recordPtr.ToInt64() + (long)num);
		// Unicode text takes two bytes per character: a count of 5 reads 10 bytes. Otherwise one
		// byte per character is read and decoded as UTF-8.
		int byteCount = isUnicode ? charCount * 2 : charCount;
		byte[] array = new byte[byteCount];
		Marshal.Copy(textPtr, array, 0, byteCount);
		int[] spacing = null;
		float[] glyphWidths = null;
		// Spacing is read only when its offset is positive, and holds one int per character. Each
		// value is converted through opf, the same conversion ToDeviceRectangle applies to widths.
		if (record.anqx.anrd > 0)
		{
			num = record.anqx.anrd - 2 * DataSizes.ood;
			IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + (long)num);
			spacing = new int[charCount];
			Marshal.Copy(spacingPtr, spacing, 0, charCount);
			int num2 = spacing.Length;
			glyphWidths = new float[num2];
			for (int i = 0; i < num2; i++)
			{
				glyphWidths[i] = this.opf((float)spacing[i]);
			}
		}
		string text;
		if (isUnicode)
		{
			text = Encoding.Unicode.GetString(array);
		}
		else
		{
			text = Encoding.UTF8.GetString(array);
		}
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Font drawFont;
		if (this.opb != null)
		{
			drawFont = this.opb;
		}
		else
		{
			drawFont = this.GetGdiContext().abot();
		}
		spr1968 pdfFont = this.__n4a44dc15364204a80fe80e90(drawFont);
		PointF location = devicePoint;
		StringFormat stringFormat = this.__n4a44dc15364204a80fe80e90(text, pdfFont, ref location);
		rectangleF.Location = location;
		ETO options = (ETO)record.anqx.anrb;
		// With neither OPAQUE nor CLIPPED set, text may overflow its rectangle and is never
		// wrapped or trimmed. Setting either flag turns clipping back on.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		}
		else
		{
			RectConverter.anis(record.anqx.anrc);
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
			// OPAQUE fills the text rectangle with the context's background colour before the text
			// is drawn over it.
			if ((options & ETO.OPAQUE) != 0)
			{
				Brush brush = new SolidBrush(this.GetGdiContext().abpf());
				try
				{
					this.ooo().vlf(brush, new RectangleF[]
					{
						rectangleF
					});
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
		// With GLYPH_INDEX set, the characters are replaced by glyph identifiers from the current
		// font.
		if ((options & ETO.GLYPH_INDEX) != 0 && drawFont != null)
		{
			text = this.ToGlyphString(text, drawFont);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Text made only of whitespace is not drawn and adds no line position, although the
		// untrimmed text is what gets drawn.
		string trimmedText = text.Trim();
		if (!string.IsNullOrEmpty(trimmedText))
		{
			this.DrawTextWithFormat(text, stringFormat, rectangleF, pdfFont, glyphWidths);
			if (rectangleF.Height > 0f)
			{
				this.GetBrushHandle().zhv(new LinePosition(rectangleF.Location.Y, rectangleF.Height));
			}
			// When bit 0 of abpc() is set, the record is also replayed into the GDI handle with
			// ExtTextOut, using the original logical reference point and options.
			if (((int)this.GetGdiContext().abpc() & 1) > 0)
			{
				num = record.anqx.anrd - 2 * DataSizes.ood;
				IntPtr spacingPtr = new IntPtr(recordPtr.ToInt64() + (long)num);
				DevicePoint reference = record.anqx.anqy;
				bool result = GdiApi.ExtTextOut(this.GetGdiContext().aboq(), reference.anhz, reference.ania, record.anqx.anrb, ref record.anqx.anrc, text, charCount, spacingPtr);
				DataSizes.__n4a44dc15364204a80fe80e90(result);
			}
		}
		stringFormat.Dispose();
	}

	private void PlayTextureBrushRecord(IntPtr recordPtr)
	{
		// The bitmap is decoded with record.anrf. When decoding yields null, no brush is stored.
		// Otherwise the brush goes through the same abop().aiqz call that stores fonts, keyed by
		// record.anre.
		TextureBrushRecord record = (TextureBrushRecord)this.ReadStructure(recordPtr, typeof(TextureBrushRecord));
		int num = record.anrg;
		num -= 2 * DataSizes.ood;
		IntPtr ptr = new IntPtr(recordPtr.ToInt64() + (long)num);
		this.ReadStructure(ptr, typeof(ImageInfo));
		int cbBuffer = record.anri;
		uint offBits = record.anrj;
		Bitmap image = this.__n4fc82b26aecb47d2868c4efb(cbBuffer, offBits, recordPtr, ptr, record.anrf);
		if (image != null)
		{
			TextureBrush mBrush = new TextureBrush(image);
			int num2 = record.anre;
			this.GetGdiContext().abop().aiqz(mBrush, num2);
		}
	}

	/// <summary>
	/// The record's integer goes straight to GDI on the context handle. PlaySetLayout below works
	/// the same way.
	/// </summary>
	private void PlayStretchMode(IntPtr recordPtr)
	{
		IntegerRecord record = (IntegerRecord)this.ReadStructure(recordPtr, typeof(IntegerRecord));
		GdiApi.SetStretchBltMode(this.GetGdiContext().aboq(), record.anim);
	}

	private void PlaySetLayout(IntPtr recordPtr)
	{
		IntegerRecord record = (IntegerRecord)this.ReadStructure(recordPtr, typeof(IntegerRecord));
		GdiApi.SetLayout(this.GetGdiContext().aboq(), record.anim);
	}

	/// <summary>
	/// Both points are the same converted device point, so the drawn line covers a single position
	/// in the record's colour.
	/// </summary>
	private void PlayDrawLine(IntPtr recordPtr)
	{
		PenRecord record = (PenRecord)this.ReadStructure(recordPtr, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32((int)record.anrl);
		PointF dY = this.ToDevicePoint(DevicePoint.anic(record.anrk));
		PointF[] mPoints = new PointF[]
		{
			dY,
			dY
		};
		Pen mPen = new Pen(color);
		try
		{
			this.ooo().vlf(mPen, mPoints);
		}
		finally
		{
			if (mPen != null)
			{
				((IDisposable)mPen).Dispose();
			}
		}
	}

	private void PlaySetMetaRegion(IntPtr recordPtr)
	{
		GdiApi.SetMetaRgn(this.GetGdiContext().aboq());
	}

	/// <summary>
	/// The font is wrapped as a Type0 composite font, and each character is looked up in its glyph
	/// map. The glyph entry's adbi value becomes the output character, so the result has as many
	/// characters as the input.
	/// </summary>
	private string ToGlyphString(string text, Font font)
	{
		CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
		((IFontInitializer)compositeFont).__n19581e27de7ced00ff1ce50b();
		GlyphMap glyphMap = compositeFont.rxq();
		string result = string.Empty;
		string source = text;
		int num = 0;
		while (num < source.Length)
		{
			char index = source[num];
			GlyphEntry glyph = glyphMap.zjt((int)index);
			result += (char)glyph.adbi;
			num++;
		}
		return result;
	}

	/// <summary>
	/// Drops everything from the first '(' onward and trims the rest: "Arial (Western)" becomes
	/// "Arial". A name starting with '(' has index 0 and is returned unchanged.
	/// </summary>
	private string TrimAfterParenthesis(string name)
	{
		int num = name.IndexOf('(');
		if (num > 0)
		{
			name = name.Substring(0, num);
			name = name.Trim();
		}
		return name;
	}

	private void ScanRecordBytes(byte[] data, EmfPlusRecordType recordType)
	{
		int num = 0;
		while (num < data.Length)
		{
			num++;
		}
	}

	/// <summary>
	/// Copies the memory at pointer into a new boxed instance of structureType, which must be a
	/// marshalable value type.
	/// </summary>
	private ValueType ReadStructure(IntPtr pointer, Type structureType)
	{
		if (structureType == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}

	/// <summary>
	/// Reads the public fields in the order reflection returns them from consecutive memory, moving
	/// the pointer by each field's marshalled size. Each uint field read sets the element count for
	/// any array field after it. For example, a uint 3 followed by a short[] reads three shorts,
	/// six bytes. An array with no uint before it gets zero elements.
	/// </summary>
	private ValueType FillStructureFields(IntPtr pointer, ValueType structure)
	{
		object obj = structure;
		Type type = structure.GetType();
		IntPtr ptr = new IntPtr(pointer.ToInt64());
		FieldInfo[] fields = type.GetFields();
		uint num = 0U;
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo fieldInfo = fields[i];
			Type fieldType = fieldInfo.FieldType;
			if (fieldType.IsArray)
			{
				Type elementType = fieldType.GetElementType();
				int size = Marshal.SizeOf(elementType);
				ArrayList arrayList = new ArrayList();
				for (ulong num2 = 0UL; num2 < (ulong)num; num2 += 1UL)
				{
					object value = Marshal.PtrToStructure(ptr, elementType);
					arrayList.Add(value);
					ptr = new IntPtr(ptr.ToInt64() + (long)size);
				}
				Array value2 = arrayList.ToArray(elementType);
				fieldInfo.SetValue(obj, value2, BindingFlags.Instance, null, CultureInfo.InvariantCulture);
			}
			else
			{
				object value3 = Marshal.PtrToStructure(ptr, fieldType);
				fieldInfo.SetValue(obj, value3, BindingFlags.Public, null, CultureInfo.InvariantCulture);
				if (fieldType == typeof(uint))
				{
					num = (uint)value3;
				}
				int size2 = Marshal.SizeOf(fieldType);
				ptr = new IntPtr(ptr.ToInt64() + (long)size2);
			}
		}
		structure = (ValueType)obj;
		return structure;
	}

	/// <summary>
	/// The point is truncated to whole logical units before conversion: (10.7, 3.2) is converted as
	/// (10, 3).
	/// </summary>
	private PointF ToDevicePoint(PointF logicalPoint)
	{
		Point point = Point.Truncate(logicalPoint);
		DevicePoint[] points = new DevicePoint[]
		{
			DevicePoint.anic(point)
		};
		GdiApi.LPtoDP(this.GetGdiContext().aboq(), points, 1);
		point = DevicePoint.anib(points[0]);
		return point;
	}

	/// <summary>
	/// Only the location goes through LPtoDP. Width and height are scaled separately by opf and
	/// oph, so the rectangle's size does not depend on where it sits.
	/// </summary>
	public RectangleF ToDeviceRectangle(RectangleF logicalRect)
	{
		RectangleF empty = RectangleF.Empty;
		empty.Location = this.ToDevicePoint(logicalRect.Location);
		empty.Width = this.opf(logicalRect.Width);
		empty.Height = this.oph(logicalRect.Height);
		return empty;
	}
}
