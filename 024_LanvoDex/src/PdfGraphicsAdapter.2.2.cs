/*
 * Translates System.Drawing calls into drawing on the PDF canvas returned by GetCanvas. It covers
 * images placed in a parallelogram, raster-operation blits, polylines with compound pens, paths,
 * polygons, pies and rectangle outlines. Each public drawing method validates its arguments, calls
 * ProcessPendingRefresh, converts the pen, brush or image into its Pdf counterpart, draws, and
 * then calls ResetState2. DrawLinesOutlined sets the isOutlineMode field only around a single
 * DrawLines call, and ConvertPen and DrawDashedSegments are the helpers DrawLines uses.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;

internal partial class PdfGraphicsAdapter : IDisposable
{
	/// <summary>
	/// Treats the first three points as an axis-aligned box: x is the smaller of points[0].X and
	/// points[2].X, y is points[0].Y, width runs from points[0] to points[1] and height from
	/// points[0] to points[2]. For example, (10,20), (110,20) and (10,70) give a 100×50 box at
	/// (10,20).
	/// </summary>
	public void DrawImageInParallelogram(Image image, PointF[] points, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttributes)
	{
		if (image == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("뷖room", 2));
		}
		if (points.Length > 3)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("뷖room", 2), points, PdfNamedAction.DecodeString("뷖room", 2));
		}
		ProcessPendingRefresh();
		Image drawnImage = image;
		float x = Math.Min(points[0].X, points[2].X);
		float y = points[0].Y;
		float width = points[1].X - points[0].X;
		float height = points[2].Y - points[0].Y;
		bool resampled = false;
		// When srcRect is not the full image, only that region is resampled into a new bitmap. The
		// bitmap takes the destination size, or the image size when width or height is not
		// positive.
		if (image.Width != srcRect.Width || image.Height != srcRect.Height)
		{
			Bitmap bitmap = null;
			try
			{
				// If the constructor throws, bitmap stays null and execution falls through to the
				// unresampled path below.
				bitmap = (width > 0f && height > 0f) ? new Bitmap((int)width, (int)height) : new Bitmap(image.Width, image.Height);
			}
			catch (Exception)
			{
			}
			if (bitmap != null)
			{
				Graphics graphics = null;
				try
				{
					graphics = Graphics.FromImage(bitmap);
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					if (imageAttributes == null)
					{
						graphics.DrawImage(image, new RectangleF(0f, 0f, width, height), srcRect, srcUnit);
					}
					else
					{
						// With image attributes, the overload taking points draws at the caller's
						// destination coordinates rather than at the bitmap origin.
						graphics.DrawImage(image, points, srcRect, srcUnit, imageAttributes);
					}
				}
				finally
				{
					if (graphics != null)
					{
						graphics.Dispose();
					}
				}
				drawnImage = bitmap;
				resampled = true;
			}
		}
		// Without resampling the whole image is embedded, so a nonzero source offset is applied by
		// shifting the position by destination size over image size. For example, width 200, image
		// width 100 and srcRect.X 10 give x = 20, while y is shifted negatively.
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
		PdfImage pdfImage = PdfImage.FromImage(drawnImage);
		// Only bitmaps receive imageQuality, and the cast relies on FromImage returning a
		// PdfBitmap for them.
		if (drawnImage is Bitmap)
		{
			(pdfImage as PdfBitmap).Quality = imageQuality;
		}
		RectangleF rect = new RectangleF(x, y, width, height);
		GetCanvas().DrawImage(pdfImage, rect);
		ResetState2();
	}

	/// <summary>
	/// Emulates a GDI raster-operation code with PDF transparency and blend settings. Each
	/// recognized code has its own branch, and any other code falls to the last two branches, which
	/// are chosen by whether an image was supplied.
	/// </summary>
	public void DrawImageWithRasterOp(Image image, Brush brush, RectangleF destRect, RectangleF srcRect, uint rasterOp)
	{
		GetCanvas().AppendComment(PdfNamedAction.DecodeString("ྖ", 10));
		ProcessPendingRefresh();
		ToPdfBrush(brush);
		PdfBitmap pdfBitmap = null;
		if (image != null)
		{
			pdfBitmap = (PdfBitmap)PdfImage.FromImage(image);
			pdfBitmap.Quality = imageQuality;
		}
		RASTER_CODE rasterCode = (RASTER_CODE)rasterOp;
		if (rasterCode == RASTER_CODE.SRCAND)
		{
			if (image != null)
			{
				// Save and Restore bracket every transparency change so the altered graphics state
				// does not carry over to later drawing.
				GetCanvas().Save();
				GetCanvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
				GetCanvas().DrawImage(pdfBitmap, destRect);
				GetCanvas().Restore();
			}
		}
		else if (rasterCode == RASTER_CODE.SRCANDDST)
		{
			PdfBrush pdfBrush = ToPdfBrush(brush);
			GetCanvas().Save();
			GetCanvas().SetTransparency(0.1f);
			GetCanvas().DrawRectangle(pdfBrush, destRect);
			GetCanvas().Restore();
		}
		else if (rasterCode == RASTER_CODE.SRCCOPY)
		{
			if (image != null)
			{
				// Delegates to DrawImage with srcRect taken in pixel units.
				DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
			}
		}
		else if (rasterCode == RASTER_CODE.SRCPAINT)
		{
			if (image != null)
			{
				GetCanvas().Save();
				GetCanvas().SetTransparency(0f);
				GetCanvas().DrawImage(pdfBitmap, destRect);
				GetCanvas().Restore();
			}
		}
		else if (rasterCode == RASTER_CODE.PATCOPY)
		{
			// PATCOPY paints only the brush, so destRect is filled as a one-element rectangle
			// array.
			FillRectangles(brush, new RectangleF[1] { destRect });
		}
		else if (image == null)
		{
			PdfBrush pdfBrush2 = ToPdfBrush(brush);
			GetCanvas().Save();
			GetCanvas().SetTransparency(0.5f);
			GetCanvas().DrawRectangle(pdfBrush2, destRect);
			GetCanvas().Restore();
		}
		else
		{
			GetCanvas().Save();
			GetCanvas().SetTransparency(1f);
			GetCanvas().DrawImage(pdfBitmap, destRect);
			GetCanvas().Restore();
		}
		ResetState2();
	}

	internal void DrawLinesOutlined(Pen pen, PointF[] points, bool outline)
	{
		// The flag makes DrawLines close the figure back to the first point, and it is cleared
		// once that call returns.
		isOutlineMode = outline;
		DrawLines(pen, points);
		isOutlineMode = false;
	}

	public void DrawLines(Pen pen, PointF[] points)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 18));
		}
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 18));
		}
		int count = points.Length;
		if (count < 2)
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("", 18), PdfNamedAction.DecodeString("", 18));
		}
		ProcessPendingRefresh();
		bool vertical = false;
		// The direction is judged from the first segment only, and it decides whether compound-pen
		// bands are offset in X or in Y.
		if (points.Length > 1 && pen.CompoundArray.Length != 0 && points[0].X == points[1].X)
		{
			vertical = true;
		}
		float alpha;
		PdfPen pdfPen = ConvertPen(pen, out alpha);
		// A zero alpha, whether from a transparent color or an unreadable one, replaces the pen
		// with a white pen instead of setting transparency.
		if (alpha != 0f)
		{
			if (IsTransparencyOverridden())
			{
				GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
			}
			else
			{
				GetCanvas().SetTransparency(alpha, alpha, PdfBlendMode.Normal);
			}
		}
		else
		{
			pdfPen = new PdfPen(PdfBrushes.White);
		}
		PointF previous = points[0];
		// Plain pens stroke each consecutive pair of points, while compound pens go through
		// DrawDashedSegments, which uses only points[0] and points[1].
		if (pen.CompoundArray.Length == 0)
		{
			for (int i = 1; i < count; i++)
			{
				PointF current = points[i];
				GetCanvas().DrawLine(pdfPen, previous, current);
				previous = current;
			}
		}
		else
		{
			DrawDashedSegments(pen, points, vertical, pdfPen);
		}
		if (isOutlineMode)
		{
			GetCanvas().DrawLine(pdfPen, points[count - 1], points[0]);
		}
		PdfBrush brush = GetBrushFromPen(pdfPen);
		float halfWidth = pen.Width / 2f;
		LineCap lineCap = pen.EndCap;
		// Since count is at least 2 here, both caps are drawn: the end cap follows the last
		// segment (count-2 to count-1) and the start cap the first (0 to 1).
		if (count > 1 || lineCap == LineCap.Round)
		{
			DrawLineCap(lineCap, points, count - 2, count - 1, halfWidth, brush);
		}
		lineCap = pen.StartCap;
		if (count > 1 || lineCap == LineCap.Round)
		{
			DrawLineCap(lineCap, points, 0, 1, halfWidth, brush);
		}
		ResetState2();
	}

	/// <summary>
	/// Strokes one line per band of a compound pen, parallel to the first segment. Each pair in
	/// CompoundArray gives a band of width (end-start)*pen.Width, and the offset then advances by
	/// the following gap plus that band's width. For example, width 10 and {0,0.2,0.8,1} draw a
	/// 2-wide band at offset 0, then another 2-wide band at offset (0.8-0.2)*10+2 = 8.
	/// </summary>
	private void DrawDashedSegments(Pen pen, PointF[] points, bool vertical, PdfPen pdfPen)
	{
		float offset = 0f;
		for (int i = 0; i < pen.CompoundArray.Length; i += 2)
		{
			float penWidth = pen.Width;
			pdfPen.Width = (pen.CompoundArray[i + 1] - pen.CompoundArray[i]) * penWidth;
			if (vertical)
			{
				GetCanvas().DrawLine(pdfPen, points[0].X + offset, points[0].Y, points[1].X + offset, points[1].Y);
			}
			else
			{
				GetCanvas().DrawLine(pdfPen, points[0].X, points[0].Y + offset, points[1].X, points[1].Y + offset);
			}
			// This guard stops the last pair from reading a next start value that does not exist.
			if (i + 1 < pen.CompoundArray.Length - 1)
			{
				offset += (pen.CompoundArray[i + 2] - pen.CompoundArray[i + 1]) * penWidth + pdfPen.Width;
			}
		}
	}

	/// <summary>
	/// Copies color, dash, caps, join, miter limit and width into a PdfPen, and returns alpha in
	/// the range 0 to 1 from the color's alpha channel. A pen brush that converts to a non-solid
	/// brush, or to a solid brush with nonzero alpha, replaces the color and supplies the alpha.
	/// </summary>
	private PdfPen ConvertPen(Pen pen, out float alpha)
	{
		PdfPen pdfPen;
		try
		{
			pdfPen = new PdfPen((PdfRGBColor)pen.Color);
		}
		catch (ArgumentException)
		{
			// If an ArgumentException is raised here, Color.Empty is used, and the same failure
			// below yields an alpha of 0.
			pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
		}
		pdfPen.DashStyle = ToPdfDashStyle(pen.DashStyle);
		// Dash offset and pattern are copied only for non-solid styles.
		if (pdfPen.DashStyle != PdfDashStyle.Solid)
		{
			pdfPen.DashOffset = pen.DashOffset;
			pdfPen.DashPattern = pen.DashPattern;
		}
		pdfPen.LineCap = ToPdfLineCap(pen.StartCap);
		pdfPen.LineCap = ToPdfLineCap(pen.EndCap);
		pdfPen.LineJoin = ToPdfLineJoin(pen.LineJoin);
		pdfPen.MiterLimit = pen.MiterLimit;
		pdfPen.Width = pen.Width;
		try
		{
			Color color = pen.Color;
			alpha = color.A / 255f;
		}
		catch (ArgumentException)
		{
			alpha = 0f;
		}
		if (pen.Brush != null)
		{
			float brushAlpha;
			PdfBrush pdfBrush = ConvertBrush(pen.Brush, out brushAlpha);
			PdfSolidBrush pdfSolidBrush = pdfBrush as PdfSolidBrush;
			if (pdfSolidBrush == null || pdfSolidBrush.Color.A != 0)
			{
				pdfPen.Brush = pdfBrush;
				alpha = brushAlpha;
			}
		}
		return pdfPen;
	}

	public void DrawPath2(Pen pen, GraphicsPath path)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
		}
		if (path == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
		}
		ProcessPendingRefresh();
		PdfPen pdfPen = ToPdfPen(pen);
		// The GraphicsPath's points and point-type bytes are passed to PdfPath unchanged.
		PdfPath pdfPath = new PdfPath(path.PathPoints, path.PathTypes);
		GetCanvas().DrawPath(pdfPen, pdfPath);
		ResetState2();
	}

	public void DrawPolygon2(Pen pen, PointF[] points)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
		}
		if (points == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
		}
		ProcessPendingRefresh();
		PdfPen pdfPen = ToPdfPen(pen);
		GetCanvas().DrawPolygon(pdfPen, points);
		ResetState2();
	}

	public void DrawPie2(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
		}
		ProcessPendingRefresh();
		PdfPen pdfPen = ToPdfPen(pen);
		GetCanvas().DrawPie(pdfPen, rect, startAngle, sweepAngle);
		ResetState2();
	}

	public void DrawRectangles(Pen pen, RectangleF[] rects)
	{
		if (pen == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));
		}
		if (rects == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 1));
		}
		ProcessPendingRefresh();
		PdfPen pdfPen = ToPdfPen(pen);
		// Each rectangle is stroked separately with the same converted pen, and an empty array
		// draws nothing but still refreshes and resets state.
		foreach (RectangleF rect in rects)
		{
			GetCanvas().DrawRectangle(pdfPen, rect);
		}
		ResetState2();
	}
}
