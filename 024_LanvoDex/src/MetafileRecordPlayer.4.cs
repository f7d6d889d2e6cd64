/*
 * Replays individual metafile records against the current playback state. Each Play method copies
 * a native record structure from the record pointer with MarshalRecord and finds any trailing
 * data, such as bitmap headers, pixel bits, character bytes or width arrays, from offsets stored
 * in the record. It converts coordinates to device space and then either draws through pgn().wvt,
 * calls a native GDI function on the handle from GetDeviceContext().adnu(), or stores a created
 * font or texture brush in the device context's object table at the record's index. The pha field
 * carries the last font made by PlayCreateFont into PlayDrawText.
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

internal partial class MetafileRecordPlayer : MetafileRendererBase
{
	/// <summary>
	/// Fills the current path only when the context holds one and the record's aqqb value is not
	/// negative, using the context's fill mode. It then strokes the native path and clears the
	/// managed path on every call, whether or not the fill ran.
	/// </summary>
	private void DrawPathFill(IntPtr A_0)
	{
		PathRecord2 record = (PathRecord2)MarshalRecord(A_0, typeof(PathRecord2));
		if (GetDeviceContext().adoa() != null && !GetDeviceContext().adoe() && GetDeviceContext().adnz() != null && record.aqty.aqqb >= 0)
		{
			GetDeviceContext().adoa().FillMode = GetDeviceContext().adok();
			pgn().wvt(GetDeviceContext().adnz(), GetDeviceContext().adoa());
		}
		GdiNative.StrokePath(GetDeviceContext().adnu());
		GetDeviceContext().adnw((GraphicsPath)null);
	}

	/// <summary>
	/// Stored offsets count from 2 * pgc bytes before A_0, so that amount is subtracted before
	/// adding to A_0. For example, with an offset of 80 and a pgc of 4, the data starts 72 bytes
	/// past A_0.
	/// </summary>
	private void PlayDrawBitmap(IntPtr A_0)
	{
		DrawImageRecord record = (DrawImageRecord)MarshalRecord(A_0, typeof(DrawImageRecord));
		int cb = record.aqve;
		cb -= 2 * MetafileRendererBase.pgc;
		IntPtr pv = new IntPtr((long)A_0 + (long)cb);
		MarshalRecord(pv, typeof(BitmapInfo));
		int dwSrc = record.aqvg;
		uint cwDest = record.aqvh;
		Rectangle rectangle = new Rectangle(record.aqva, record.aqvb, record.aqvc, record.aqvd);
		Rectangle rectangle2 = new Rectangle(record.aquy, record.aquz, record.aqvk, record.aqvl);
		// Both rectangles are converted to device space and then truncated toward zero, so 10.7
		// becomes 10, before DrawBitmap receives them.
		rectangle2 = Rectangle.Truncate(ToDeviceRectangle(rectangle2));
		rectangle = Rectangle.Truncate(ToDeviceRectangle(rectangle));
		DrawBitmap(dwSrc, cwDest, A_0, pv, rectangle2, rectangle, (RASTER_CODE)record.aqvj, record.aqvi);
	}

	/// <summary>
	/// Both rectangles share the width and height aqvp and aqvq and differ only in origin, so this
	/// record copies without scaling.
	/// </summary>
	private void PlayDrawBitmapRect(IntPtr A_0)
	{
		DrawBitmapRecord record = (DrawBitmapRecord)MarshalRecord(A_0, typeof(DrawBitmapRecord));
		int cb = record.aqvx;
		cb -= 2 * MetafileRendererBase.pgc;
		IntPtr pv = new IntPtr((long)A_0 + (long)cb);
		MarshalRecord(pv, typeof(BitmapInfo));
		int dwSrc = record.aqvz;
		uint cwDest = record.aqwa;
		Rectangle rectangle = new Rectangle(record.aqvs, record.aqvt, record.aqvp, record.aqvq);
		Rectangle rectangle2 = new Rectangle(record.aqvn, record.aqvo, record.aqvp, record.aqvq);
		rectangle2 = Rectangle.Truncate(ToDeviceRectangle(rectangle2));
		rectangle = Rectangle.Truncate(ToDeviceRectangle(rectangle));
		DrawBitmap(dwSrc, cwDest, A_0, pv, rectangle2, rectangle, record.aqvr, record.aqvw);
	}

	/// <summary>
	/// Unlike PlayDrawBitmapRect, the two rectangles here have separate sizes, so DrawBitmap may
	/// stretch between them.
	/// </summary>
	private void PlayDrawBitmapScaled(IntPtr A_0)
	{
		FrameSettings record = (FrameSettings)MarshalRecord(A_0, typeof(FrameSettings));
		int cb = record.aqwm;
		cb -= 2 * MetafileRendererBase.pgc;
		IntPtr pv = new IntPtr((long)A_0 + (long)cb);
		MarshalRecord(pv, typeof(BitmapInfo));
		int dwSrc = record.aqwo;
		uint cwDest = record.aqwp;
		Rectangle rectangle = new Rectangle(record.aqwh, record.aqwi, record.aqwq, record.aqwr);
		Rectangle rectangle2 = new Rectangle(record.aqwc, record.aqwd, record.aqwe, record.aqwf);
		rectangle2 = Rectangle.Truncate(ToDeviceRectangle(rectangle2));
		rectangle = Rectangle.Truncate(ToDeviceRectangle(rectangle));
		DrawBitmap(dwSrc, cwDest, A_0, pv, rectangle2, rectangle, record.aqwg, record.aqwl);
	}

	/// <summary>
	/// Decodes up to two DIBs, each from its own offset pair, and skips a DIB unless both its size
	/// values are positive. Only bitmap2 is drawn; it is passed with the context's adny value, the
	/// first two rectangles and the record's aqwx value, and is disposed afterwards.
	/// </summary>
	private void PlayDrawTiledImage(IntPtr A_0)
	{
		Bitmap bitmap = null;
		Bitmap bitmap2 = null;
		TiledImageRecord record = (TiledImageRecord)MarshalRecord(A_0, typeof(TiledImageRecord));
		int cb = record.aqxd;
		cb -= 2 * MetafileRendererBase.pgc;
		IntPtr pv = new IntPtr((long)A_0 + (long)cb);
		int dxSrc = record.aqxf;
		uint dySrc = record.aqxg;
		if (dxSrc > 0 && dySrc > 0)
		{
			bitmap2 = (Bitmap)CreateBitmapFromDib(dxSrc, dySrc, A_0, pv, record.aqxc);
		}
		cb = record.aqxk;
		cb -= 2 * MetafileRendererBase.pgc;
		pv = new IntPtr((long)A_0 + (long)cb);
		MarshalRecord(pv, typeof(BitmapInfo));
		dxSrc = record.aqxm;
		dySrc = record.aqxn;
		if (dxSrc > 0 && dySrc > 0)
		{
			bitmap = (Bitmap)CreateBitmapFromDib(dxSrc, dySrc, A_0, pv, 1);
		}
		Rectangle rectangle = new Rectangle(record.aqwt, record.aqwu, record.aqwv, record.aqww);
		Rectangle rectangle2 = new Rectangle(record.aqwy, record.aqwz, record.aqwv, record.aqww);
		Rectangle rectangle3 = new Rectangle(record.aqxh, record.aqxi, record.aqwv, record.aqww);
		rectangle = Rectangle.Truncate(ToDeviceRectangle(rectangle));
		rectangle2 = Rectangle.Truncate(ToDeviceRectangle(rectangle2));
		rectangle3 = Rectangle.Truncate(ToDeviceRectangle(rectangle3));
		// The brush's stl receives the vertical span only for a rectangle with positive height.
		if (rectangle.Height > 0)
		{
			Point location = rectangle.Location;
			VerticalSpan span = new VerticalSpan(location.Y, rectangle.Height);
			GetBrush().stl(span);
		}
		if (bitmap2 != null)
		{
			pgn().wvt(bitmap2, GetDeviceContext().adny(), rectangle, rectangle2, (uint)record.aqwx);
			bitmap2.Dispose();
		}
		bitmap?.Dispose();
	}

	/// <summary>
	/// Builds a System.Drawing font from a logical font record and registers it at the record's
	/// object index. If the converted size is zero or negative, the method returns and leaves that
	/// slot and pha untouched.
	/// </summary>
	private void PlayCreateFont(IntPtr A_0)
	{
		FontRecord record = (FontRecord)MarshalRecord(A_0, typeof(FontRecord));
		string familyName = TrimAtParenthesis(record.aqyd.aqyb);
		float emSize = record.aqyd.aqxo;
		emSize = AbsoluteDeviceHeight(emSize);
		if (emSize <= 0f)
		{
			return;
		}
		FontStyle fontStyle = FontStyle.Regular;
		if (record.aqyd.aqxt)
		{
			fontStyle |= FontStyle.Italic;
		}
		if (record.aqyd.aqxu)
		{
			fontStyle |= FontStyle.Underline;
		}
		if (record.aqyd.aqxv)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		// Only weights above 600 count as bold: 700 sets Bold, while 600 does not.
		if ((int)record.aqyd.aqxs > 600)
		{
			fontStyle |= FontStyle.Bold;
		}
		Font font = null;
		try
		{
			font = new Font(familyName, emSize, fontStyle);
		}
		catch (ArgumentException ex)
		{
			// Only an exception whose message matches this particular text leads to a retry with
			// Italic style. Any other ArgumentException leaves font null, and that null is still
			// stored in pha and in the object table.
			if (ex.Message == PdfNamedAction.b("", 0))
			{
				font = new Font(familyName, emSize, FontStyle.Italic);
			}
		}
		pha = font;
		FontHolder value = new FontHolder(font, record.aqyd);
		int index = record.aqyc;
		GetDeviceContext().adnt().allm(value, index);
	}

	/// <summary>
	/// A_1 selects UTF-16 character data, two bytes per character, over single-byte UTF-8 data. For
	/// example, five characters read 10 bytes when A_1 is true and 5 bytes otherwise.
	/// </summary>
	private void PlayDrawText(IntPtr A_0, bool A_1)
	{
		TextRecord record = (TextRecord)MarshalRecord(A_0, typeof(TextRecord));
		RectangleF controlBounds = NativeRect.aqqd(record.aqye);
		PointF location = NativePoint.aqpn(record.aqyi.aqyj);
		if (location.Y < 0f && location.X >= 0f)
		{
			GetDeviceContext().adnw(-GetDeviceContext().adom());
		}
		PointF pointF = ToDevicePoint(location);
		int num = record.aqyi.aqyk;
		int cb = record.aqyi.aqyl;
		cb -= 2 * MetafileRendererBase.pgc;
		IntPtr pv = new IntPtr((long)A_0 + (long)cb);
		int byteCount = A_1 ? num * 2 : num;
		byte[] array = new byte[byteCount];
		Marshal.Copy(pv, array, 0, byteCount);
		float[] positions = null;
		// A zero width offset means no per-character widths exist. When it is set, one width per
		// character is read and each is converted to device units.
		if (record.aqyi.aqyo > 0)
		{
			cb = record.aqyi.aqyo - 2 * MetafileRendererBase.pgc;
			IntPtr widthsPtr = new IntPtr((long)A_0 + (long)cb);
			int[] widths = new int[num];
			Marshal.Copy(widthsPtr, widths, 0, num);
			positions = new float[widths.Length];
			for (int i = 0; i < widths.Length; i++)
			{
				positions[i] = ToDeviceWidth((float)widths[i]);
			}
		}
		string text = A_1 ? Encoding.Unicode.GetString(array) : Encoding.UTF8.GetString(array);
		if (text == null || text.Length == 0)
		{
			return;
		}
		// The last font from PlayCreateFont takes priority over the device context's own font.
		Font font = (pha != null) ? pha : GetDeviceContext().adnx();
		NativeTextMetrics metrics = ReadTextMetrics(font);
		PointF layoutRectangle = pointF;
		// GetStringFormat may move the layout point by reference, so the bounds are relocated to
		// whatever point it returns.
		StringFormat format = GetStringFormat(text, metrics, ref layoutRectangle);
		controlBounds.Location = layoutRectangle;
		ETO options = (ETO)record.aqyi.aqym;
		// With neither OPAQUE nor CLIPPED set, the text is drawn on one line with no clipping or
		// trimming.
		if ((options & (ETO.OPAQUE | ETO.CLIPPED)) == 0)
		{
			format.FormatFlags |= StringFormatFlags.NoClip;
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Trimming = StringTrimming.None;
		}
		else
		{
			NativeRect.aqqd(record.aqyi.aqyn);
			format.FormatFlags &= ~StringFormatFlags.NoClip;
			// OPAQUE first paints the relocated bounds with the context's adoj color, so the text
			// is drawn over that fill.
			if ((options & ETO.OPAQUE) != 0)
			{
				Brush brush = new SolidBrush(GetDeviceContext().adoj());
				try
				{
					pgn().wvt(brush, new RectangleF[1]
					{
						controlBounds
					});
				}
				finally
				{
					brush?.Dispose();
				}
			}
		}
		if ((options & ETO.GLYPH_INDEX) != 0 && font != null)
		{
			text = ApplyFontEncoding(text, font);
		}
		if ((options & ETO.RTLREADING) != 0)
		{
			format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		}
		// Text made only of whitespace is not drawn, but the format is still disposed below.
		string trimmed = text.Trim();
		if (!string.IsNullOrEmpty(trimmed))
		{
			DrawTextLines(text, format, controlBounds, metrics, positions);
			if (controlBounds.Height > 0f)
			{
				PointF location2 = controlBounds.Location;
				VerticalExtent rangeToMatch = new VerticalExtent(location2.Y, controlBounds.Height);
				GetPen().abfp(rangeToMatch);
			}
			// When bit 0 of adog() is set, the text is also sent to the native ExtTextOut using
			// the record's unconverted origin and the width array at the aqyo offset.
			if (((int)GetDeviceContext().adog() & 1) > 0)
			{
				cb = record.aqyi.aqyo - 2 * MetafileRendererBase.pgc;
				IntPtr address = new IntPtr((long)A_0 + (long)cb);
				NativePoint origin = record.aqyi.aqyj;
				bool result = GdiNative.ExtTextOut(GetDeviceContext().adnu(), origin.aqpk, origin.aqpl, record.aqyi.aqym, ref record.aqyi.aqyn, text, num, address);
				MetafileRendererBase.__n4a44dc15364204a80fe80e90(result);
			}
		}
		format.Dispose();
	}

	private void PlayDrawTextureBrush(IntPtr A_0)
	{
		TextureBrushRecord record = (TextureBrushRecord)MarshalRecord(A_0, typeof(TextureBrushRecord));
		int cb = record.aqyr;
		cb -= 2 * MetafileRendererBase.pgc;
		IntPtr pv = new IntPtr((long)A_0 + (long)cb);
		BitmapInfo bitmapInfo = (BitmapInfo)MarshalRecord(pv, typeof(BitmapInfo));
		int dxSrc = record.aqyt;
		uint dySrc = record.aqyu;
		// The height uses its absolute value because a DIB header stores a negative height for
		// top-down bitmaps.
		Rectangle rectangle = new Rectangle(0, 0, bitmapInfo.aque, Math.Abs(bitmapInfo.aquf));
		Bitmap bitmap = (Bitmap)CreateBitmapFromDib(dxSrc, dySrc, A_0, pv, record.aqyq);
		// If the DIB cannot be turned into a bitmap, nothing is stored at the object index.
		if (bitmap != null)
		{
			TextureBrush value = new TextureBrush(bitmap);
			int index = record.aqyp;
			GetDeviceContext().adnt().allm(value, index);
		}
	}

	private void PlaySetStretchBltMode(IntPtr A_0)
	{
		ModeRecord record = (ModeRecord)MarshalRecord(A_0, typeof(ModeRecord));
		GdiNative.SetStretchBltMode(GetDeviceContext().adnu(), record.aqpx);
	}

	private void PlaySetLayout(IntPtr A_0)
	{
		ModeRecord record = (ModeRecord)MarshalRecord(A_0, typeof(ModeRecord));
		GdiNative.SetLayout(GetDeviceContext().adnu(), record.aqpx);
	}

	/// <summary>
	/// Both points are the same converted position, so the pen draws a zero-length line at that
	/// point in the record's COLORREF color.
	/// </summary>
	private void PlayDrawLine(IntPtr A_0)
	{
		PenRecord record = (PenRecord)MarshalRecord(A_0, typeof(PenRecord));
		Color color = ColorTranslator.FromWin32(record.aqyw);
		PointF pointF = ToDevicePoint(NativePoint.aqpn(record.aqyv));
		PointF[] points = new PointF[2]
		{
			pointF,
			pointF
		};
		Pen pen = new Pen(color);
		try
		{
			pgn().wvt(pen, points);
		}
		finally
		{
			pen?.Dispose();
		}
	}

	private void PlayClipRegion(IntPtr A_0)
	{
		// In GDI, SetMetaRgn intersects the current clip region with the metaregion and makes the
		// result the new metaregion.
		GdiNative.SetMetaRgn(GetDeviceContext().adnu());
	}

	/// <summary>
	/// Maps each character to a glyph of a Type0 composite font built from the font, keeping the
	/// glyph's afhr value as a character. The output therefore has the same length as the input.
	/// </summary>
	private string ApplyFontEncoding(string text, Font font)
	{
		CompositeFont compositeFont = new CompositeFont(font, font.Size, CompositeFontType.Type0);
		((FontBase)compositeFont).__n19581e27de7ced00ff1ce50b();
		FontGlyphs value = compositeFont.sur();
		string text2 = string.Empty;
		int num = 0;
		while (num < text.Length)
		{
			char input = text[num];
			Glyph glyph = value.abhn((int)input);
			text2 += (char)glyph.afhr;
			num++;
		}
		return text2;
	}

	private string TrimAtParenthesis(string A_0)
	{
		// Only a parenthesis after the first character cuts the name, so "Arial (TrueType)"
		// becomes "Arial", and a name starting with '(' is returned unchanged.
		int index = A_0.IndexOf('(');
		if (index > 0)
		{
			A_0 = A_0.Substring(0, index);
			A_0 = A_0.Trim();
		}
		return A_0;
	}

	private void SkipRecordData(byte[] A_0, EmfPlusRecordType A_1)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
		}
	}

	/// <summary>
	/// Copies a structure of the given type out of unmanaged memory at A_0 and returns it boxed.
	/// The caller casts the result to the expected record type.
	/// </summary>
	private ValueType MarshalRecord(IntPtr A_0, Type A_1)
	{
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		return (ValueType)Marshal.PtrToStructure(A_0, A_1);
	}
}
