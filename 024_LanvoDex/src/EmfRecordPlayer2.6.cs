/*
 * Turns text and bitmap drawing from the GDI device context behind Canvas() into GDI+ calls on
 * Context(). BuildStringFormat measures a string, maps the context's TA_* alignment flags to a
 * StringFormat and shifts the origin passed by reference; its result is the kind of format
 * DrawTextLine takes. DrawTextLine then adds the text to an open path or paints it, rotated when
 * an angle applies. DrawBitmap decodes DIB data, records the vertical span of its destination and
 * draws it. The remaining helpers read the map mode, copy unmanaged bytes and derive an angle from
 * a matrix.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using LanvoDex.Actions;
using LanvoDex.Native;

internal partial class EmfRecordPlayer2 : MetafileRenderer2
{
	/// <summary>
	/// Measures A_0 with GetTextExtentPoint32 in logical units and converts the width to device
	/// units before moving the origin A_2 in place.
	/// </summary>
	private StringFormat BuildStringFormat(string A_0, PageState A_1, ref PointF A_2)
	{
		if (A_0 == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		IntSize2 extent;
		GdiNative.GetTextExtentPoint32(Canvas().DeviceContext(), A_0, A_0.Length, out extent);
		float width = LogicalWidthToDevice(extent.Width);
		TA_TEXT_ALIGN alignment = Canvas().TextAlign();
		StringFormat stringFormat = StringFormat.GenericTypographic.Clone() as StringFormat;
		// With TA_UPDATECP the context's current position replaces the origin the caller passed.
		if ((alignment & TA_TEXT_ALIGN.TA_UPDATECP) > 0)
			A_2 = LogicalToDevicePoint(Canvas().CurrentPosition());
		// Right and center alignment move X left by the full or half measured width; e.g. width 40
		// at X 100 starts at 60 for right and 80 for center.
		switch (alignment & (TA_TEXT_ALIGN.TA_LEFT | TA_TEXT_ALIGN.TA_RIGHT | TA_TEXT_ALIGN.TA_CENTER))
		{
		case TA_TEXT_ALIGN.TA_LEFT:
			stringFormat.Alignment = StringAlignment.Near;
			break;
		case TA_TEXT_ALIGN.TA_RIGHT:
			stringFormat.Alignment = StringAlignment.Far;
			A_2.X -= width;
			break;
		case TA_TEXT_ALIGN.TA_CENTER:
			stringFormat.Alignment = StringAlignment.Center;
			A_2.X -= width / 2;
			break;
		}
		switch (alignment & (TA_TEXT_ALIGN.TA_TOP | TA_TEXT_ALIGN.TA_BOTTOM | TA_TEXT_ALIGN.TA_BASELINE))
		{
		case TA_TEXT_ALIGN.TA_TOP:
			stringFormat.LineAlignment = StringAlignment.Near;
			break;
		case TA_TEXT_ALIGN.TA_BOTTOM:
			// Descent is derived as height minus ascent from the page metrics and lifts the origin
			// by that amount.
			float descent = A_1.Metrics.Height - A_1.Metrics.Ascent;
			A_2.Y -= descent;
			stringFormat.LineAlignment = StringAlignment.Far;
			break;
		case TA_TEXT_ALIGN.TA_BASELINE:
			Font font = currentFont;
			// Ascent in points is size times cell ascent over em height; e.g. 12 pt, em 2048,
			// ascent 1854 gives about 10.86, and 11.36 after the extra 0.5 below.
			float ascent = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
			// At -90° escapement the baseline offset is applied to X instead of Y.
			if (Canvas().Escapement() == -90f)
				A_2.X -= ascent + 0.5f;
			else
				A_2.Y -= ascent + 0.5f;
			stringFormat.LineAlignment = StringAlignment.Center;
			break;
		}
		if ((alignment & TA_TEXT_ALIGN.TA_RTLREADING) > 0)
			stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
		return stringFormat;
	}

	/// <summary>
	/// Uses the canvas default font when none is selected and returns without drawing if there is
	/// still none. A_4 is only tested for null.
	/// </summary>
	private void DrawTextLine(string A_0, StringFormat A_1, RectangleF A_2, PageState A_3, float[] A_4)
	{
		if (A_0 == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		if (A_1 == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		Font font;
		if (currentFont == null)
			font = Canvas().DefaultFont();
		else if (currentFont.Bold && currentFont.Name == PdfNamedAction.b("", 19))
			font = new Font(PdfNamedAction.b("", 19), currentFont.Size, FontStyle.Bold);
		else
			font = currentFont;
		if (font == null)
			return;
		// While a path is open, the glyph outlines are added to it and nothing is painted.
		if (Canvas().IsPathOpen())
		{
			Canvas().Path().AddString(A_0, font.FontFamily, (int)font.Style, font.SizeInPoints, A_2.Location, A_1);
			return;
		}
		using (Brush brush = new SolidBrush(Canvas().TextColor()))
		{
			// This changes the caller's StringFormat, so the Far alignment persists on that
			// object.
			if (A_4 != null && A_1.Alignment == StringAlignment.Center && (A_1.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0)
				A_1.Alignment = StringAlignment.Far;
			// textAngle takes precedence over the context's escapement.
			if (textAngle != 0f)
				Context().DrawString(A_0, font, brush, A_2, A_1, textAngle);
			else if (Canvas().Escapement() != 0f)
				Context().DrawString(A_0, font, brush, A_2, A_1, Canvas().Escapement());
			else
				Context().DrawString(A_0, font, brush, A_2, A_1);
		}
		// After drawing with escapement, the context transform is reset from the canvas transform.
		if (Canvas().Escapement() != 0f)
			Context().SetTransform(Canvas().Transform());
	}

	private MAPPING_MODE GetMappingMode()
	{
		int mode = GdiNative.GetMapMode(Canvas().DeviceContext());
		return (MAPPING_MODE)mode;
	}

	/// <summary>
	/// Returns a zero-filled array when the pointer is zero; a negative A_1 throws when the array
	/// is created.
	/// </summary>
	private byte[] CopyBytes(IntPtr A_0, int A_1)
	{
		byte[] data = new byte[A_1];
		if (A_0 != IntPtr.Zero)
			Marshal.Copy(A_0, data, 0, A_1);
		return data;
	}

	private void DrawBitmap(int A_0, uint A_1, IntPtr A_2, IntPtr A_3, RectangleF A_4, RectangleF A_5, RASTER_CODE A_6, int A_7)
	{
		Bitmap bitmap = null;
		// A bitmap is decoded only when both DIB dimensions and the destination size are positive.
		if (A_0 > 0 && A_1 > 0u && A_4.Width > 0f && A_4.Height > 0f)
			bitmap = CreateBitmapFromDib(A_0, A_1, A_2, A_3, A_7);
		// Destinations at Y 0 or with zero height are not recorded in BrushCache.
		if (A_4.Height > 0f && A_4.Location.Y != 0f)
		{
			PointF location = A_4.Location;
			FloatRange range = new FloatRange(location.Y, A_4.Height);
			BrushCache().Add(range);
		}
		SolidBrush solidBrush = Canvas().Brush() as SolidBrush;
		// A fully transparent solid brush selects the plain draw, so neither the brush nor the
		// raster code A_6 is passed.
		if (solidBrush != null && solidBrush.Color.A == 0)
			Context().DrawImage(bitmap, A_4, A_5, GraphicsUnit.Pixel);
		else
			Context().DrawImage(bitmap, Canvas().Brush(), A_4, A_5, (uint)A_6);
		if (bitmap != null)
			bitmap.Dispose();
	}

	/// <summary>
	/// Treats M12 as the sine of the rotation; Asin limits results to -90..90, e.g. M12 0.5 gives
	/// 30.
	/// </summary>
	private float GetAngleDegrees(MwtEntry A_0)
	{
		float sine = A_0.Region.M12;
		return (float)(Math.Asin(sine) * 180d / Math.PI);
	}
}
