/*
 * Draws images, raster-operation blits, polylines with caps and compound lines, paths, polygons,
 * pies and rectangle outlines onto the PDF canvas returned by Canvas(). Each public drawing method
 * calls FlushPending before it draws and ResetState2 when it finishes. Between those calls, it
 * converts System.Drawing pens, brushes and images into their PDF counterparts. Pens are converted
 * through ConvertPen or ToPdfPen, and compound pens are split into parallel strokes by
 * DrawCompoundSegments. DrawPolylineOrCompound sets the shared CompoundMode flag for a single
 * DrawPolylineWithCaps call and clears it afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class FontResolver3 : IDisposable
{
	public void DrawImageTransformed(Image image, PointF[] points, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttributes)
	{
		if (image == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("49\u001a2.87N<.gA&ݔ\u0483톝挱Ձ㿵鿺\uf3b4䄤윪䖷䩺᭽袛䎢骚깦㥰䷠ㅶ⪷骸㳶䕺観뺺©맾跲\ue1b5沷㑹똿ᄽ૱澅ﾸ乜樘䡣缮褧⍲", 2));
		}
		if (points.Length > 3)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("㽭㹟㵱⹣㽥㡧⽩ᡫ㡭㵯⥱⽳ᵵᵷᵹᕻᕽᕿᡁ⭃ⵅᡇﶉ", 2), points, PdfNamedAction.DecryptString("㽭㹟㵱⹣㽥㡧⽩ᡫ㡭㵯⥱⽳ᵵᵷᵹᕻᕽᕿᡁ⭃ⵅᡇﶉ", 2));
		}
		FlushPending();
		Image source = image;
		// The destination box comes from points[0] (top-left), points[1] (top-right) and points[2]
		// (bottom-left). For example, (10,20), (110,20) and (10,70) give a 100×50 box at (10,20).
		float x = Math.Min(points[0].X, points[2].X);
		float y = points[0].Y;
		float width = points[1].X - points[0].X;
		float height = points[2].Y - points[0].Y;
		bool resampled = false;
		// Cropping is needed only when srcRect differs in size from the image; otherwise the whole
		// image goes straight to the PDF.
		if (image.Height != srcRect.Height || image.Width != srcRect.Width)
		{
			Bitmap bitmap = null;
			try
			{
				// The bitmap takes the destination size when both sides are positive, and the
				// image's own size otherwise. If construction fails, bitmap stays null and the
				// uncropped path below is taken.
				bitmap = ((width > 0f && height > 0f) ? new Bitmap((int)width, (int)height) : new Bitmap(image.Width, image.Height));
			}
			catch (Exception)
			{
			}
			if (bitmap != null)
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					if (imageAttributes != null)
					{
						graphics.DrawImage(image, points, srcRect, srcUnit, imageAttributes);
					}
					else
					{
						// Without attributes, srcRect is scaled into the bitmap from (0,0), so the
						// bitmap holds exactly the cropped region.
						graphics.DrawImage(image, new RectangleF(0f, 0f, width, height), srcRect, srcUnit);
					}
				}
				source = bitmap;
				resampled = true;
			}
		}
		// With no intermediate bitmap, the source offset is scaled into destination units. For
		// example, width 200 over a 100-pixel image with srcRect.X = 10 gives x = 20, while a
		// nonzero srcRect.Y makes y negative.
		if (!resampled)
		{
			if (srcRect.Top != 0f)
			{
				y = -(height / image.Height * srcRect.Y);
			}
			if (srcRect.Left != 0f)
			{
				x = width / image.Width * srcRect.X;
			}
		}
		PdfImage pdfImage = PdfImage.FromImage(source);
		// Only bitmaps receive ImageQuality, and the cast relies on FromImage returning a
		// PdfBitmap for a Bitmap.
		if (source is Bitmap)
		{
			(pdfImage as PdfBitmap).Quality = ImageQuality;
		}
		RectangleF bounds = new RectangleF(x, y, width, height);
		Canvas().DrawImage(pdfImage, bounds);
		ResetState2();
	}

	/// <summary>
	/// Emulates Windows raster codes with PDF transparency and blend settings. The uint is cast to
	/// RASTER_CODE, and the image is converted only when one is given.
	/// </summary>
	public void DrawImageWithRasterOp(Image image, Brush brush, RectangleF destRect, RectangleF srcRect, uint rasterOperation)
	{
		Canvas().AddComment(PdfNamedAction.DecryptString("㽟㹡㵣⹥㽧㡩⽫ᡭ", 8));
		FlushPending();
		ToPdfBrush(brush);
		PdfBitmap pdfBitmap = null;
		if (image != null)
		{
			pdfBitmap = (PdfBitmap)PdfImage.FromImage(image);
			pdfBitmap.Quality = ImageQuality;
		}
		LanvoDex.Native.RASTER_CODE rasterCode = (LanvoDex.Native.RASTER_CODE)rasterOperation;
		switch (rasterCode)
		{
		// SRCCOPY delegates to DrawImageRect in pixel units, so srcRect cropping applies. The
		// other image branches draw the whole bitmap into destRect.
		case LanvoDex.Native.RASTER_CODE.SRCCOPY:
			if (image != null)
			{
				DrawImageRect(image, destRect, srcRect, GraphicsUnit.Pixel);
			}
			break;
		case LanvoDex.Native.RASTER_CODE.SRCPAINT:
			if (image != null)
			{
				// Save/Restore keeps the transparency change from leaking into later drawing.
				Canvas().Save();
				Canvas().SetTransparency(0f);
				Canvas().DrawImage(pdfBitmap, destRect);
				Canvas().Restore();
			}
			break;
		case LanvoDex.Native.RASTER_CODE.PATCOPY:
			// PATCOPY fills destRect with the brush alone and ignores the image.
			FillRectangles(brush, new RectangleF[1]
			{
				destRect
			});
			break;
		case LanvoDex.Native.RASTER_CODE.SRCAND:
			if (image != null)
			{
				Canvas().Save();
				// SRCAND is approximated with a Multiply blend, which darkens the existing
				// content.
				Canvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
				Canvas().DrawImage(pdfBitmap, destRect);
				Canvas().Restore();
			}
			break;
		case LanvoDex.Native.RASTER_CODE.SRCANDDST:
			Canvas().Save();
			Canvas().SetTransparency(0.1f);
			Canvas().DrawRectangle(ToPdfBrush(brush), destRect);
			Canvas().Restore();
			break;
		default:
			// For any other code, a missing image gives a half-opaque brush rectangle, and a
			// present image is drawn at full opacity.
			if (image == null)
			{
				Canvas().Save();
				Canvas().SetTransparency(0.5f);
				Canvas().DrawRectangle(ToPdfBrush(brush), destRect);
				Canvas().Restore();
			}
			else
			{
				Canvas().Save();
				Canvas().SetTransparency(1f);
				Canvas().DrawImage(pdfBitmap, destRect);
				Canvas().Restore();
			}
			break;
		}
		ResetState2();
	}

	internal void DrawPolylineOrCompound(Pen pen, PointF[] points, bool compoundMode)
	{
		// DrawPolylineWithCaps reads CompoundMode to add a closing segment from the last point
		// back to the first.
		CompoundMode = compoundMode;
		DrawPolylineWithCaps(pen, points);
		CompoundMode = false;
	}

	public void DrawPolylineWithCaps(Pen pen, PointF[] points)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 12));
		}
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 12));
		}
		int count = points.Length;
		if (count < 2)
		{
			throw new ArgumentException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 12), PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 12));
		}
		FlushPending();
		// This flag decides whether compound strands are offset along X (when the first segment is
		// vertical) or along Y.
		bool vertical = pen.CompoundArray.Length != 0 && points[0].X == points[1].X;
		float opacity;
		PdfPen pdfPen = ConvertPen(pen, out opacity);
		// Zero opacity, from a fully transparent or unreadable color, swaps in a white pen. While
		// recording, transparency comes from GetScaleX, GetScaleY and GetBlendMode instead of the
		// pen's alpha.
		if (opacity != 0f)
		{
			if (GetRecording())
			{
				Canvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
			}
			else
			{
				Canvas().SetTransparency(opacity, opacity, PdfBlendMode.Normal);
			}
		}
		else
		{
			pdfPen = new PdfPen(PdfBrushes.White);
		}
		PointF start = points[0];
		if (pen.CompoundArray.Length == 0)
		{
			// Each consecutive pair of points becomes one line, so 4 points give 3 segments.
			for (int i = 1; i < count; i++)
			{
				PointF end = points[i];
				Canvas().DrawLine(pdfPen, start, end);
				start = end;
			}
		}
		else
		{
			DrawCompoundSegments(pen, points, vertical, pdfPen);
		}
		if (CompoundMode)
		{
			Canvas().DrawLine(pdfPen, points[count - 1], points[0]);
		}
		// Caps are drawn after the lines, each with half the pen width and a brush taken from the
		// PDF pen. The end cap uses the last pair of points and the start cap uses the first pair.
		PdfBrush pdfBrush = GetBrushFromPen(pdfPen);
		float halfWidth = pen.Width / 2f;
		LineCap lineCap = pen.EndCap;
		if (count > 1)
		{
			DrawLineCap(lineCap, points, count - 2, count - 1, halfWidth, pdfBrush);
		}
		lineCap = pen.StartCap;
		if (count > 1)
		{
			DrawLineCap(lineCap, points, 0, 1, halfWidth, pdfBrush);
		}
		ResetState2();
	}

	/// <summary>
	/// CompoundArray holds [start, end] fractions of the pen width. Each pair becomes a strand
	/// along points[0]→points[1] only, shifted by offset. With Width 10 and {0, 0.3, 0.7, 1}, the
	/// first strand is 3 wide at offset 0, then offset becomes 0.4×10+3 = 7 for the second strand.
	/// </summary>
	private void DrawCompoundSegments(Pen pen, PointF[] points, bool vertical, PdfPen pdfPen)
	{
		float offset = 0f;
		for (int i = 0; i < pen.CompoundArray.Length; i += 2)
		{
			float width = pen.Width;
			pdfPen.Width = (pen.CompoundArray[i + 1] - pen.CompoundArray[i]) * width;
			if (vertical)
			{
				Canvas().DrawLine(pdfPen, points[0].X + offset, points[0].Y, points[1].X + offset, points[1].Y);
			}
			else
			{
				Canvas().DrawLine(pdfPen, points[0].X, points[0].Y + offset, points[1].X, points[1].Y + offset);
			}
			if (i + 1 < pen.CompoundArray.Length - 1)
			{
				offset += (pen.CompoundArray[i + 2] - pen.CompoundArray[i + 1]) * width + pdfPen.Width;
			}
		}
	}

	/// <summary>
	/// Opacity is the color's alpha divided by 255, so A=128 gives about 0.502. If reading the
	/// color throws ArgumentException, the pen falls back to Color.Empty and opacity 0.
	/// </summary>
	private PdfPen ConvertPen(Pen pen, out float opacity)
	{
		PdfPen pdfPen = null;
		try
		{
			pdfPen = new PdfPen((PdfRGBColor)pen.Color);
		}
		catch (ArgumentException)
		{
			pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
		}
		pdfPen.DashStyle = ToDashStyle(pen.DashStyle);
		if (pdfPen.DashStyle != PdfDashStyle.Solid)
		{
			pdfPen.DashOffset = pen.DashOffset;
			pdfPen.DashPattern = pen.DashPattern;
		}
		pdfPen.LineCap = ToLineCap(pen.StartCap);
		pdfPen.LineCap = ToLineCap(pen.EndCap);
		pdfPen.LineJoin = ToLineJoin(pen.LineJoin);
		pdfPen.MiterLimit = pen.MiterLimit;
		pdfPen.Width = pen.Width;
		try
		{
			Color color = pen.Color;
			opacity = color.A / 255f;
		}
		catch (ArgumentException)
		{
			opacity = 0f;
		}
		// A pen brush replaces the pen's color and opacity, unless the brush converts to a solid
		// brush with alpha 0.
		if (pen.Brush != null)
		{
			float brushOpacity;
			PdfBrush pdfBrush = ConvertBrush(pen.Brush, out brushOpacity);
			PdfSolidBrush pdfSolidBrush = pdfBrush as PdfSolidBrush;
			if (pdfSolidBrush == null || pdfSolidBrush.Color.A != 0)
			{
				pdfPen.Brush = pdfBrush;
				opacity = brushOpacity;
			}
		}
		return pdfPen;
	}

	public void DrawPathWithPen(Pen pen, GraphicsPath path)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 2));
		}
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 2));
		}
		FlushPending();
		PdfPen pdfPen = ToPdfPen(pen);
		// Points and type bytes are passed together, so curves, subpaths and closures keep their
		// structure.
		PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
		Canvas().DrawPath(pdfPen, pdfPath);
		ResetState2();
	}

	public void DrawPolygonWithPen(Pen pen, PointF[] points)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 3));
		}
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 3));
		}
		FlushPending();
		PdfPen pdfPen = ToPdfPen(pen);
		Canvas().DrawPolygon(pdfPen, points);
		ResetState2();
	}

	public void DrawPieWithPen(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 12));
		}
		FlushPending();
		PdfPen pdfPen = ToPdfPen(pen);
		Canvas().DrawPie(pdfPen, rect, startAngle, sweepAngle);
		ResetState2();
	}

	public void DrawRectanglesWithPen(Pen pen, RectangleF[] rects)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 15));
		}
		if (rects == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("㽥㹧㵩⹫㽭㡯⽱ᡳᡵᕷ≹㙻⹽㙿㕁╃㑅㕇㱉㉋╍℟♑㑓㹕㹗㵙㉛㥝ℯ㵹㱻㑽કⱿⵁ㡃ⵅℇ㱉", 15));
		}
		FlushPending();
		PdfPen pdfPen = ToPdfPen(pen);
		// Each rectangle is outlined separately with the same pen. An empty array draws nothing
		// but still flushes and resets state.
		for (int i = 0; i < rects.Length; i++)
		{
			RectangleF rectangle = rects[i];
			Canvas().DrawRectangle(pdfPen, rectangle);
		}
		ResetState2();
	}
}
