/*
 * Plays individual metafile records onto a managed drawing surface and, for some records, onto the
 * native device context returned by aduv(). Each Play method first copies the raw record into a
 * structure through ReadStructure. It then subtracts 2 * GdiDeviceBase.pln from each offset stored
 * in the record before adding it to the record pointer, converts logical coordinates to device
 * space, and passes the result to shared helpers such as DrawBitmap, CreateBitmapFromDib or
 * DrawTextRun. PlaySetFont stores its font in ownedHandle, and PlayExtTextOut prefers that font
 * over the device context's, so a font record must play before the text records that rely on it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class MetafileRenderer : GdiDeviceBase
{
	private void PlayFillPath(IntPtr record)
	{
		Type recordType = typeof(PathRecord);
		PathRecord pathRecord = (PathRecord)ReadStructure(record, recordType);
		// The managed fill runs only when advb() and adva() are both non-null, advg() is false and
		// the record's aqxt is zero or more; when any of these fails, only the native call below
		// runs.
		if (GetDeviceContext().advb() != null && !GetDeviceContext().advg() && GetDeviceContext().adva() != null && pathRecord.arbq.aqxt >= 0)
		{
			GetDeviceContext().advb().FillMode = GetDeviceContext().advm();
			ply().xda(GetDeviceContext().adva(), GetDeviceContext().advb());
		}
		// The native stroke and the null GraphicsPath handed to adux happen whether or not the
		// fill ran.
		GdiNative.StrokePath(GetDeviceContext().aduv());
		GetDeviceContext().adux((GraphicsPath)null);
	}

	private void PlayBitBlt(IntPtr record)
	{
		Type recordType = typeof(BitBltRecord);
		BitBltRecord bitBlt = (BitBltRecord)ReadStructure(record, recordType);
		int offset = bitBlt.arcw;
		// Rebasing example with pln taken as 8: a stored offset of 80 becomes 64, so the bitmap
		// data starts 64 bytes past the record pointer.
		offset -= 2 * GdiDeviceBase.pln;
		IntPtr bitmapPointer = new IntPtr(record.ToInt64() + offset);
		int headerSize = bitBlt.arcy;
		uint bitsSize = bitBlt.arcz;
		Rectangle source = new Rectangle(bitBlt.arcs, bitBlt.arct, bitBlt.arcu, bitBlt.arcv);
		Rectangle destination = new Rectangle(bitBlt.arcq, bitBlt.arcr, bitBlt.ardc, bitBlt.ardd);
		// Both rectangles are converted to device space and then truncated toward zero, so a
		// device X of 10.7 becomes 10.
		destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
		source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
		// The raster code is cast from ardb to RASTER_CODE before being passed on.
		DrawBitmap(headerSize, bitsSize, record, bitmapPointer, destination, source, (RASTER_CODE)bitBlt.ardb, bitBlt.arda);
	}

	private void PlayStretchBlt(IntPtr record)
	{
		Type recordType = typeof(StretchBltRecord);
		StretchBltRecord stretchBlt = (StretchBltRecord)ReadStructure(record, recordType);
		int offset = stretchBlt.ardp;
		offset -= 2 * GdiDeviceBase.pln;
		IntPtr bitmapPointer = new IntPtr(record.ToInt64() + offset);
		int headerSize = stretchBlt.ardr;
		uint bitsSize = stretchBlt.ards;
		Rectangle source = new Rectangle(stretchBlt.ardk, stretchBlt.ardl, stretchBlt.ardh, stretchBlt.ardi);
		Rectangle destination = new Rectangle(stretchBlt.ardf, stretchBlt.ardg, stretchBlt.ardh, stretchBlt.ardi);
		destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
		source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
		DrawBitmap(headerSize, bitsSize, record, bitmapPointer, destination, source, stretchBlt.ardj, stretchBlt.ardo);
	}

	private void PlayAlphaBlend(IntPtr record)
	{
		Type recordType = typeof(AlphaBlendRecord);
		AlphaBlendRecord alphaBlend = (AlphaBlendRecord)ReadStructure(record, recordType);
		int offset = alphaBlend.aree;
		offset -= 2 * GdiDeviceBase.pln;
		IntPtr bitmapPointer = new IntPtr(record.ToInt64() + offset);
		int headerSize = alphaBlend.areg;
		uint bitsSize = alphaBlend.areh;
		Rectangle source = new Rectangle(alphaBlend.ardz, alphaBlend.area, alphaBlend.arei, alphaBlend.arej);
		Rectangle destination = new Rectangle(alphaBlend.ardu, alphaBlend.ardv, alphaBlend.ardw, alphaBlend.ardx);
		destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
		source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
		DrawBitmap(headerSize, bitsSize, record, bitmapPointer, destination, source, alphaBlend.ardy, alphaBlend.ared);
	}

	private void PlayDrawImage(IntPtr record)
	{
		Type recordType = typeof(DrawImageRecord);
		DrawImageRecord drawImage = (DrawImageRecord)ReadStructure(record, recordType);
		int offset = drawImage.arev;
		offset -= 2 * GdiDeviceBase.pln;
		IntPtr bitmapPointer = new IntPtr(record.ToInt64() + offset);
		int headerSize = drawImage.arex;
		uint bitsSize = drawImage.arey;
		Bitmap bitmap = null;
		// The image is decoded only when both the header size and the bits size are positive;
		// otherwise bitmap stays null and the drawing step below is skipped.
		if (headerSize > 0 && bitsSize > 0)
		{
			bitmap = CreateBitmapFromDib(headerSize, bitsSize, record, bitmapPointer, drawImage.areu);
		}
		offset = drawImage.arfc;
		offset -= 2 * GdiDeviceBase.pln;
		bitmapPointer = new IntPtr(record.ToInt64() + offset);
		headerSize = drawImage.arfe;
		bitsSize = drawImage.arff;
		Bitmap mask = null;
		if (headerSize > 0 && bitsSize > 0)
		{
			// The mask's DIB is decoded with 1 as the final argument, while the image uses areu.
			mask = CreateBitmapFromDib(headerSize, bitsSize, record, bitmapPointer, 1);
		}
		Rectangle destination = new Rectangle(drawImage.arel, drawImage.arem, drawImage.aren, drawImage.areo);
		Rectangle source = new Rectangle(drawImage.areq, drawImage.arer, drawImage.aren, drawImage.areo);
		destination = Rectangle.Truncate(LogicalToDeviceRectangle(destination));
		source = Rectangle.Truncate(LogicalToDeviceRectangle(source));
		// A span is recorded with the region only for a positive device height, so empty or
		// flipped destinations add nothing.
		if (destination.Height > 0)
		{
			Point location = destination.Location;
			LineSpan span = new LineSpan(location.Y, destination.Height);
			GetRegion().syu(span);
		}
		if (bitmap != null)
		{
			// Each bitmap is created for a single record and is disposed as soon as it has been
			// drawn.
			ply().xda(bitmap, GetDeviceContext().aduz(), destination, source, (uint)drawImage.arep);
			bitmap.Dispose();
		}
		if (mask != null)
		{
			mask.Dispose();
		}
	}

	private void PlaySetFont(IntPtr record)
	{
		FontStyle fontStyle = FontStyle.Regular;
		Font font = null;
		Type recordType = typeof(FontRecord);
		FontRecord fontRecord = (FontRecord)ReadStructure(record, recordType);
		string familyName = TrimSignature(fontRecord.arfv.arft);
		float size = fontRecord.arfv.arfg;
		// Font sizes that are zero or negative after conversion produce no font state, and no
		// object-table entry is written.
		size = DeviceLengthMagnitude(size);
		if (size > 0f)
		{
			if (fontRecord.arfv.arfl)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (fontRecord.arfv.arfn)
			{
				fontStyle |= FontStyle.Strikeout;
			}
			// The bold flag needs a weight strictly above 600: a weight of 700 gives Bold, while
			// 600 stays regular.
			if (fontRecord.arfv.arfk > 600)
			{
				fontStyle |= FontStyle.Bold;
			}
			if (fontRecord.arfv.arfm)
			{
				fontStyle |= FontStyle.Underline;
			}
			try
			{
				font = new Font(familyName, size, fontStyle);
			}
			catch (ArgumentException ex)
			{
				// Only this one exception message triggers a retry with Italic alone. Any other
				// ArgumentException leaves font null, and that null still goes into ownedHandle
				// and the FontState.
				if (ex.Message == PdfNamedAction.b("¾Á²ùÈÚó¬Èé́ßèñÝåíç", 18))
				{
					font = new Font(familyName, size, FontStyle.Italic);
				}
			}
			ownedHandle = font;
			FontState fontState = new FontState(font, fontRecord.arfv);
			int index = fontRecord.arfu;
			// The font state is stored in the object table at the index arfu that the record
			// carries.
			GetDeviceContext().aduu().altb(fontState, index);
		}
	}

	private void PlayExtTextOut(IntPtr record, bool unicode)
	{
		Type recordType = typeof(ExtTextRecord);
		ExtTextRecord textRecord = (ExtTextRecord)ReadStructure(record, recordType);
		RectangleF bounds = GeometryConverter.aqxv(textRecord.arfw);
		PointF reference = PointConverter.aqxf(textRecord.arga.argb);
		// When the reference point has a negative Y and a non-negative X, adux receives the
		// negated advo() value before the point is converted.
		if (reference.Y < 0f && reference.X >= 0f)
		{
			GetDeviceContext().adux(-GetDeviceContext().advo());
		}
		PointF devicePoint = LogicalToDevicePoint(reference);
		int charCount = textRecord.arga.argc;
		int offset = textRecord.arga.argd - 2 * GdiDeviceBase.pln;
		IntPtr textPointer = new IntPtr(record.ToInt64() + offset);
		// Unicode text takes two bytes per character, so 5 characters copy 10 bytes; otherwise one
		// byte per character is copied.
		int byteCount = (unicode ? (charCount * 2) : charCount);
		byte[] bytes = new byte[byteCount];
		Marshal.Copy(textPointer, bytes, 0, byteCount);
		float[] widths = null;
		// Spacing is read only when its offset is positive: one int per character, each converted
		// to a device width.
		if (textRecord.arga.argg > 0)
		{
			offset = textRecord.arga.argg - 2 * GdiDeviceBase.pln;
			IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
			int[] spacing = new int[charCount];
			Marshal.Copy(spacingPointer, spacing, 0, charCount);
			int spacingCount = spacing.Length;
			widths = new float[spacingCount];
			for (int i = 0; i < spacingCount; i++)
			{
				widths[i] = LogicalToDeviceWidth(spacing[i]);
			}
		}
		string text;
		if (unicode)
		{
			text = Encoding.Unicode.GetString(bytes);
		}
		else
		{
			// Non-Unicode bytes are decoded as UTF-8.
			text = Encoding.UTF8.GetString(bytes);
		}
		// Empty text returns before any font lookup or drawing.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		Font font = ((ownedHandle != null) ? ownedHandle : GetDeviceContext().aduy());
		FontHandle2 fontHandle = GetFontMetrics(font);
		PointF location = devicePoint;
		StringFormat stringFormat = GetStringFormat(text, fontHandle, ref location);
		bounds.Location = location;
		ETO options = (ETO)textRecord.arga.arge;
		// When the record is neither opaque nor clipped, clipping, wrapping and trimming are all
		// turned off, so the text draws past the bounds.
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
				// Opaque text first fills its bounds with the advl() colour, so the background
				// sits under the glyphs.
				SolidBrush solidBrush = new SolidBrush(GetDeviceContext().advl());
				try
				{
					ply().xda(solidBrush, new RectangleF[] { bounds });
				}
				finally
				{
					((IDisposable)solidBrush)?.Dispose();
				}
			}
		}
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			// Glyph-index text is mapped to glyph values before drawing; this needs a non-null
			// font.
			text = ToGlyphString(text, font);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		string trimmed = text.Trim();
		// Text that is only whitespace is not drawn, but the StringFormat is still disposed at the
		// end.
		if (!string.IsNullOrEmpty(trimmed))
		{
			DrawTextRun(text, stringFormat, bounds, fontHandle, widths);
			if (bounds.Height > 0f)
			{
				PointF boundsLocation = bounds.Location;
				LineSpanF span = new LineSpanF(boundsLocation.Y, bounds.Height);
				GetPen().abmq(span);
			}
			// When bit 0 of advi() is set, the text is also sent to the native device context
			// using the record's logical origin rather than the converted point.
			if (((int)GetDeviceContext().advi() & 1) > 0)
			{
				offset = textRecord.arga.argg - 2 * GdiDeviceBase.pln;
				IntPtr spacingPointer = new IntPtr(record.ToInt64() + offset);
				PointConverter origin = textRecord.arga.argb;
				bool result = GdiNative.ExtTextOut(GetDeviceContext().aduv(), origin.aqxc, origin.aqxd, textRecord.arga.arge, ref textRecord.arga.argf, text, charCount, spacingPointer);
				GdiDeviceBase.__n4a44dc15364204a80fe80e90(result);
			}
		}
		stringFormat.Dispose();
	}

	private void PlaySetTextureBrush(IntPtr record)
	{
		Type recordType = typeof(PatternBrushRecord);
		PatternBrushRecord brushRecord = (PatternBrushRecord)ReadStructure(record, recordType);
		int offset = brushRecord.argj;
		offset -= 2 * GdiDeviceBase.pln;
		IntPtr bitmapPointer = new IntPtr(record.ToInt64() + offset);
		int headerSize = brushRecord.argl;
		uint bitsSize = brushRecord.argm;
		// A texture brush is registered at index argh only when the DIB produces a bitmap.
		Bitmap bitmap = CreateBitmapFromDib(headerSize, bitsSize, record, bitmapPointer, brushRecord.argi);
		if (bitmap != null)
		{
			TextureBrush textureBrush = new TextureBrush(bitmap);
			int index = brushRecord.argh;
			GetDeviceContext().aduu().altb(textureBrush, index);
		}
	}

	private void PlaySetStretchBltMode(IntPtr record)
	{
		// The record is read as BackgroundModeRecord only for its single value aqxp, which goes
		// straight to the native call.
		Type recordType = typeof(BackgroundModeRecord);
		BackgroundModeRecord modeRecord = (BackgroundModeRecord)ReadStructure(record, recordType);
		GdiNative.SetStretchBltMode(GetDeviceContext().aduv(), modeRecord.aqxp);
	}

	private void PlaySetLayout(IntPtr record)
	{
		Type recordType = typeof(BackgroundModeRecord);
		BackgroundModeRecord modeRecord = (BackgroundModeRecord)ReadStructure(record, recordType);
		GdiNative.SetLayout(GetDeviceContext().aduv(), modeRecord.aqxp);
	}

	private void PlayDrawLine(IntPtr record)
	{
		Type recordType = typeof(PenRecord);
		PenRecord penRecord = (PenRecord)ReadStructure(record, recordType);
		Color color = ColorTranslator.FromWin32(penRecord.argo);
		PointF point = PointConverter.aqxf(penRecord.argn);
		PointF devicePoint = LogicalToDevicePoint(point);
		// Both end points are the same converted point, so the pen draws a zero-length line there.
		PointF[] points = new PointF[2] { devicePoint, devicePoint };
		Pen pen = new Pen(color);
		try
		{
			ply().xda(pen, points);
		}
		finally
		{
			((IDisposable)pen)?.Dispose();
		}
	}

	private void PlaySetMetaRgn(IntPtr record)
	{
		GdiNative.SetMetaRgn(GetDeviceContext().aduv());
	}

	private string ToGlyphString(string text, Font font)
	{
		// A Type0 composite font is built at the font's own size, and __n19581e27de7ced00ff1ce50b
		// runs on it before its glyph table is read.
		CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
		((FontComponent)compositeFont).__n19581e27de7ced00ff1ce50b();
		GlyphTable glyphTable = compositeFont.szy();
		string glyphs = string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			GlyphEntry entry = glyphTable.aboo(c);
			// Each character is replaced by its entry's afpa value cast to char, so the result has
			// the same length as the input.
			glyphs = string.Concat(glyphs, (char)entry.afpa);
		}
		return glyphs;
	}

	private string TrimSignature(string name)
	{
		// The name is cut at the first '(' only when that bracket is not the first character:
		// "Arial (TrueType)" becomes "Arial". A name with no '(' is returned untrimmed.
		int index = name.IndexOf('(');
		if (index > 0)
		{
			name = name.Substring(0, index);
			name = name.Trim();
		}
		return name;
	}

	private void ReadEmfPlusRecord(byte[] data, EmfPlusRecordType recordType)
	{
	}

	private ValueType ReadStructure(IntPtr pointer, Type structureType)
	{
		// A null type throws ArgumentNullException. Otherwise the unmanaged memory is copied into
		// a boxed value of the requested structure type.
		if ((object)structureType == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("éä³Õíç£íèØûé÷ÅÜô", 17));
		}
		return (ValueType)Marshal.PtrToStructure(pointer, structureType);
	}
}
