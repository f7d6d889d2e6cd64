/*
 * Replays enhanced-metafile records onto a GDI+ drawing surface. Each Play method copies a record
 * structure from an unmanaged pointer with ReadStructure and maps logical coordinates to device
 * coordinates. It then draws through pfv(), stores a new object in the device context's object
 * table, or forwards the call to native GDI on the handle from admv(). Offsets stored in a record
 * are made relative to recordPointer by subtracting 2 * pfk. PlayCreateFont stores its font in
 * auxiliaryContext, and PlayTextOut uses that font in preference to the device context's font.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class EmfPlayer : RecordPlayerBase
{
	/// <summary>
	/// Fills only when a path (adnb) and a brush (adna) exist, adnf() is false and aqpl is
	/// non-negative. The path takes the fill mode from adnl() just before filling. Native
	/// StrokePath and the clearing of the path run in every case, so the path is consumed even when
	/// nothing is filled.
	/// </summary>
	private void PlayFillPath2(IntPtr recordPointer)
	{
		FillPathRecord record = (FillPathRecord)ReadStructure(recordPointer, typeof(FillPathRecord));
		if (GetDeviceContext().adnb() != null && !GetDeviceContext().adnf() && GetDeviceContext().adna() != null && record.aqti.aqpl >= 0)
		{
			GetDeviceContext().adnb().FillMode = GetDeviceContext().adnl();
			pfv().wuz(GetDeviceContext().adna(), GetDeviceContext().adnb());
		}
		GdiNative.StrokePath(GetDeviceContext().admv());
		// Clearing the path here means the next path record starts from an empty path.
		GetDeviceContext().admx((GraphicsPath)null);
	}

	private void PlayBitBlt(IntPtr recordPointer)
	{
		BitBltRecord record = (BitBltRecord)ReadStructure(recordPointer, typeof(BitBltRecord));
		// The stored offset counts from a point 2 * pfk bytes before recordPointer. For example,
		// an offset of 76 with pfk of 4 puts the bits 68 bytes past recordPointer.
		int cbBits = record.aquo - 2 * RecordPlayerBase.pfk;
		IntPtr bitsPointer = new IntPtr(recordPointer.ToInt64() + cbBits);
		ReadStructure(bitsPointer, typeof(BitmapHeader));
		int dwRop = record.aquq;
		uint bitsSize = record.aqur;
		Rectangle source = new Rectangle(record.aquk, record.aqul, record.aqum, record.aqun);
		Rectangle destination = new Rectangle(record.aqui, record.aquj, record.aquu, record.aquv);
		// Both rectangles go through the current logical-to-device mapping. Rectangle.Truncate
		// then cuts each value toward zero to whole pixels.
		destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
		source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
		DrawBitmap(dwRop, bitsSize, recordPointer, bitsPointer, destination, source, (RASTER_CODE)record.aqut, record.aqus);
	}

	private void PlayStretchBlt(IntPtr recordPointer)
	{
		MaskBltRecord record = (MaskBltRecord)ReadStructure(recordPointer, typeof(MaskBltRecord));
		int cbBits = record.aqvh - 2 * RecordPlayerBase.pfk;
		IntPtr bitsPointer = new IntPtr(recordPointer.ToInt64() + cbBits);
		ReadStructure(bitsPointer, typeof(BitmapHeader));
		int dwRop = record.aqvj;
		uint bitsSize = record.aqvk;
		// Source and destination share the size fields aquz and aqva, so before mapping they
		// differ only in position.
		Rectangle source = new Rectangle(record.aqvc, record.aqvd, record.aquz, record.aqva);
		Rectangle destination = new Rectangle(record.aqux, record.aquy, record.aquz, record.aqva);
		destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
		source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
		DrawBitmap(dwRop, bitsSize, recordPointer, bitsPointer, destination, source, record.aqvb, record.aqvg);
	}

	private void PlayMaskBlt(IntPtr recordPointer)
	{
		TransparentBltRecord record = (TransparentBltRecord)ReadStructure(recordPointer, typeof(TransparentBltRecord));
		int cbBits = record.aqvw - 2 * RecordPlayerBase.pfk;
		IntPtr bitsPointer = new IntPtr(recordPointer.ToInt64() + cbBits);
		ReadStructure(bitsPointer, typeof(BitmapHeader));
		int dwRop = record.aqvy;
		uint bitsSize = record.aqvz;
		// Here the source has its own size fields (aqwa, aqwb), separate from the destination's
		// aqvo and aqvp.
		Rectangle source = new Rectangle(record.aqvr, record.aqvs, record.aqwa, record.aqwb);
		Rectangle destination = new Rectangle(record.aqvm, record.aqvn, record.aqvo, record.aqvp);
		destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
		source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
		DrawBitmap(dwRop, bitsSize, recordPointer, bitsPointer, destination, source, record.aqvq, record.aqvv);
	}

	private void PlayImageDraw(IntPtr recordPointer)
	{
		ImageDrawRecord record = (ImageDrawRecord)ReadStructure(recordPointer, typeof(ImageDrawRecord));
		int cbBits = record.aqwn - 2 * RecordPlayerBase.pfk;
		IntPtr bitsPointer = new IntPtr(recordPointer.ToInt64() + cbBits);
		int xSrc = record.aqwp;
		uint ySrc = record.aqwq;
		Bitmap bitmap = null;
		// The main image is built only when both aqwp and aqwq are positive. Otherwise bitmap
		// stays null and nothing is drawn.
		if (xSrc > 0 && ySrc > 0)
		{
			bitmap = CreateBitmapFromDib(xSrc, ySrc, recordPointer, bitsPointer, record.aqwm);
		}
		// A second bitmap block follows at its own offset (aqwu) and is built with 1 as the last
		// argument.
		cbBits = record.aqwu - 2 * RecordPlayerBase.pfk;
		bitsPointer = new IntPtr(recordPointer.ToInt64() + cbBits);
		ReadStructure(bitsPointer, typeof(BitmapHeader));
		xSrc = record.aqww;
		ySrc = record.aqwx;
		Bitmap maskBitmap = null;
		if (xSrc > 0 && ySrc > 0)
		{
			maskBitmap = CreateBitmapFromDib(xSrc, ySrc, recordPointer, bitsPointer, 1);
		}
		Rectangle rectangle = new Rectangle(record.aqwd, record.aqwe, record.aqwf, record.aqwg);
		Rectangle rectangle2 = new Rectangle(record.aqwi, record.aqwj, record.aqwf, record.aqwg);
		rectangle = Rectangle.Truncate(LogicalToDeviceRectangle(rectangle));
		rectangle2 = Rectangle.Truncate(LogicalToDeviceRectangle(rectangle2));
		// The brush resource receives the destination's vertical span only when the mapped height
		// is positive.
		if (rectangle.Height > 0)
		{
			VerticalSpan span = new VerticalSpan((float)rectangle.Location.Y, rectangle.Height);
			GetBrushResource().ssq(span);
		}
		if (bitmap != null)
		{
			// Draws with admz(), the destination, the source and the raster code aqwh. Both
			// bitmaps are disposed at the end of the method.
			pfv().wuz(bitmap, GetDeviceContext().admz(), rectangle, rectangle2, (uint)record.aqwh);
			bitmap.Dispose();
		}
		if (maskBitmap != null)
		{
			maskBitmap.Dispose();
		}
	}

	private void PlayCreateFont(IntPtr recordPointer)
	{
		int iHue = 16;
		FontRecord2 record = (FontRecord2)ReadStructure(recordPointer, typeof(FontRecord2));
		string text = StripArgumentList(record.aqxn.aqxl);
		float num = record.aqxn.aqwy;
		// When the converted height is zero or negative, the method returns early, so no font is
		// created and no object-table slot is filled.
		num = AbsoluteLogicalHeight(num);
		if (num <= 0f)
		{
			return;
		}
		FontStyle fontStyle = FontStyle.Regular;
		if (record.aqxn.aqxd)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (record.aqxn.aqxe)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (record.aqxn.aqxf)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// Only weights above 600 count as bold: 700 gives Bold, 600 does not.
		if ((int)record.aqxn.aqxc > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		Font font = null;
		try
		{
			font = new Font(text, num, fontStyle);
		}
		catch (ArgumentException exception)
		{
			// Only an ArgumentException with this exact message causes a retry with
			// FontStyle.Italic alone. Any other ArgumentException leaves font null, and that null
			// is still stored below.
			if (exception.Message == PdfNamedAction.b("屨徫屭徣屯徣山徣屨徢す徺屨徢デ徃屧徢屲徠屭徙", iHue))
			{
				font = new Font(text, num, FontStyle.Italic);
			}
		}
		// Later TextOut records take this font ahead of the device context's font.
		auxiliaryContext = font;
		FontHandle value = new FontHandle(font, record.aqxn);
		int iChar = record.aqxm;
		// The FontHandle is stored in the object table under index aqxm, so later records can
		// select it by that index.
		GetDeviceContext().admu().alko(value, iChar);
	}

	private void PlayTextOut(IntPtr recordPointer, bool isUnicode)
	{
		TextOutRecord record = (TextOutRecord)ReadStructure(recordPointer, typeof(TextOutRecord));
		RectangleF rectangle = EmfRect.aqpn(record.aqxo);
		PointF point = DcOrigin.aqox(record.aqxs.aqxt);
		// When the reference point has a negative Y and a non-negative X, admx() is called with
		// the negated adnn() before the point is mapped.
		if (point.Y < 0f && point.X >= 0f)
		{
			GetDeviceContext().admx(-GetDeviceContext().adnn());
		}
		PointF devicePoint = LogicalToDevicePoint(point);
		int num = record.aqxs.aqxu;
		int num2 = record.aqxs.aqxv - 2 * RecordPlayerBase.pfk;
		IntPtr textPointer = new IntPtr(recordPointer.ToInt64() + num2);
		// Unicode records store two bytes per character and others one. For example, 5 characters
		// read 10 or 5 bytes.
		int num3 = isUnicode ? num * 2 : num;
		byte[] array = new byte[num3];
		Marshal.Copy(textPointer, array, 0, num3);
		int[] spacing = null;
		float[] widths = null;
		// Spacing is read only when the spacing offset aqxy is positive. One int is read per
		// character, and each is converted to a device width.
		if (record.aqxs.aqxy > 0)
		{
			int num4 = record.aqxs.aqxy - 2 * RecordPlayerBase.pfk;
			IntPtr spacingPointer = new IntPtr(recordPointer.ToInt64() + num4);
			spacing = new int[num];
			Marshal.Copy(spacingPointer, spacing, 0, num);
			int num5 = spacing.Length;
			widths = new float[num5];
			for (int i = 0; i < num5; i++)
			{
				widths[i] = LogicalToDeviceWidth((float)spacing[i]);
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
		// Empty text returns before any drawing.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Font font;
		if (auxiliaryContext != null)
		{
			font = auxiliaryContext;
		}
		else
		{
			font = GetDeviceContext().admy();
		}
		FontMetricsRecord metrics = ReadFontMetrics(font);
		PointF location = devicePoint;
		// CreateStringFormat can move location, and the rectangle is placed at the adjusted point.
		StringFormat stringFormat = CreateStringFormat(text, metrics, ref location);
		rectangle.Location = location;
		ETO eTO = (ETO)record.aqxs.aqxw;
		// When neither OPAQUE nor CLIPPED is set, clipping, wrapping and trimming are all turned
		// off, so text may run past the rectangle. With OPAQUE, the rectangle is first filled with
		// the colour from adnk().
		if ((eTO & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.NoClip;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.None;
		}
		else
		{
			stringFormat.FormatFlags &= ~StringFormatFlags.NoClip;
			if ((eTO & ETO.OPAQUE) != 0)
			{
				SolidBrush solidBrush = new SolidBrush(GetDeviceContext().adnk());
				try
				{
					pfv().wuz(solidBrush, new RectangleF[1] { rectangle });
				}
				finally
				{
					if (solidBrush != null)
					{
						((IDisposable)solidBrush).Dispose();
					}
				}
			}
		}
		// With GLYPH_INDEX set, each code is remapped through the font's glyph map before drawing.
		if ((eTO & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = MapGlyphs(text, font);
		}
		if ((eTO & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Text that is only whitespace is not drawn, although an OPAQUE background has already
		// been painted by this point.
		if (text.Trim().Length != 0)
		{
			DrawText(text, stringFormat, rectangle, metrics, widths);
			if (rectangle.Height > 0f)
			{
				VerticalRange range = new VerticalRange(rectangle.Location.Y, rectangle.Height);
				GetPenResource().abeq(range);
			}
			// When bit 1 of adnh() is set, the text is also sent to native ExtTextOut. That call
			// uses the unmapped logical origin, the original character count and the spacing
			// offset, and its result goes to the helper below.
			if (((int)GetDeviceContext().adnh() & 1) > 0)
			{
				int num6 = record.aqxs.aqxy - 2 * RecordPlayerBase.pfk;
				IntPtr spacingPointer2 = new IntPtr(recordPointer.ToInt64() + num6);
				DcOrigin origin = record.aqxs.aqxt;
				bool flag = GdiNative.ExtTextOut(GetDeviceContext().admv(), origin.aqou, origin.aqov, record.aqxs.aqxw, ref record.aqxs.aqxx, text, num, spacingPointer2);
				RecordPlayerBase.__n4a44dc15364204a80fe80e90(flag);
			}
		}
		stringFormat.Dispose();
	}

	private void PlayCreateTextureBrush(IntPtr recordPointer)
	{
		TextureBrushRecord record = (TextureBrushRecord)ReadStructure(recordPointer, typeof(TextureBrushRecord));
		int num = record.aqyb - 2 * RecordPlayerBase.pfk;
		IntPtr bitsPointer = new IntPtr(recordPointer.ToInt64() + num);
		ReadStructure(bitsPointer, typeof(BitmapHeader));
		int dwRop = record.aqyd;
		uint bitsSize = record.aqye;
		// A texture brush is stored under index aqxz only when the bitmap could be built.
		Bitmap bitmap = CreateBitmapFromDib(dwRop, bitsSize, recordPointer, bitsPointer, record.aqya);
		if (bitmap != null)
		{
			TextureBrush item = new TextureBrush(bitmap);
			int num2 = record.aqxz;
			GetDeviceContext().admu().alko(item, num2);
		}
	}

	private void PlaySetStretchBltMode(IntPtr recordPointer)
	{
		DwordValueRecord record = (DwordValueRecord)ReadStructure(recordPointer, typeof(DwordValueRecord));
		GdiNative.SetStretchBltMode(GetDeviceContext().admv(), record.aqph);
	}

	private void PlaySetLayout(IntPtr recordPointer)
	{
		DwordValueRecord record = (DwordValueRecord)ReadStructure(recordPointer, typeof(DwordValueRecord));
		GdiNative.SetLayout(GetDeviceContext().admv(), record.aqph);
	}

	private void PlayDrawLine(IntPtr recordPointer)
	{
		PenRecord record = (PenRecord)ReadStructure(recordPointer, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(record.aqyg);
		// Both endpoints are the single mapped point from aqyf. The COLORREF in aqyg is converted
		// with ColorTranslator.FromWin32, and the pen keeps the default width of 1.
		PointF point = LogicalToDevicePoint(DcOrigin.aqox(record.aqyf));
		PointF[] points = new PointF[2] { point, point };
		Pen pen = new Pen(color);
		try
		{
			pfv().wuz(pen, points);
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	private void PlaySetMetaRgn(IntPtr recordPointer)
	{
		GdiNative.SetMetaRgn(GetDeviceContext().admv());
	}

	private string MapGlyphs(string source, Font font)
	{
		// The font is wrapped as a Type0 composite font and prepared by the following call, so
		// that stw() can return its glyph map.
		CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
		((FontBase)compositeFont).__n19581e27de7ced00ff1ce50b();
		GlyphMap cMap = compositeFont.stw();
		string text = string.Empty;
		string text2 = source;
		int num = 0;
		while (num < text2.Length)
		{
			char charcode = text2[num];
			// Each input character is replaced by its entry's afgy value, so the output has the
			// same length as the input, and an empty input gives an empty string.
			GlyphEntry entry = cMap.abgo(charcode);
			text += (char)entry.afgy;
			num++;
		}
		return text;
	}

	private string StripArgumentList(string name)
	{
		// The name is cut only when '(' appears after the first position: "Arial (Body)" becomes
		// "Arial", while "(x)" and names without '(' are returned unchanged and untrimmed.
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
	/// Throws when structureType is null. Otherwise Marshal.PtrToStructure reads the unmanaged
	/// bytes into a boxed instance of that type, and the caller casts it back.
	/// </summary>
	private ValueType ReadStructure(IntPtr pointer, Type structureType)
	{
		int key = 1;
		if (structureType == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("睆硔睤睪睊硘硞硪睨硪睔硄睿睧睽睔睪睨", key));
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}
}
