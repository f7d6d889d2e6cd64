/*
 * Translates GDI+-style drawing calls (images, raster-op blits, polylines, compound pens, paths,
 * polygons, pies and rectangles) into operations on the PDF canvas returned by GetCanvas. Each
 * public drawing method validates its arguments, calls FlushPending before drawing and ResetState
 * afterward. Pens become PdfPen objects through CreatePdfPen, which also reports an alpha used for
 * transparency, or through ConvertPen. The suppressCaps field carries a flag from
 * DrawPolylineNoCaps into DrawLines.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Native;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
internal partial class FontResolver : IDisposable
{
	/// <summary>
	/// A_1 must hold exactly three points, and the destination rectangle is read from them. Its x
	/// is the smaller of the first and third X, its y is the first Y, its width is p1.X - p0.X and
	/// its height is p2.Y - p0.Y. For example, (10,20),(110,20),(10,70) gives (10,20,100,50).
	/// </summary>
	public void DrawImageTransformed(Image A_0, PointF[] A_1, RectangleF A_2, GraphicsUnit A_3, ImageAttributes A_4)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("╗岐崾㖨涼㤼㦦㜔岀㐾", 13));
		}
		if (A_1.Length < 3 || A_1.Length > 3)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("╗岐崾㖨涼㤼㦦㜔岀㐾", 13), A_1, PdfNamedAction.DecodeString("╚岚崎㖰販㤾㦠㜈岈㐮", 13));
		}
		this.FlushPending();
		Image image = A_0;
		float num = Math.Min(A_1[0].X, A_1[2].X);
		float num2 = A_1[0].Y;
		float num3 = A_1[1].X - A_1[0].X;
		float num4 = A_1[2].Y - A_1[0].Y;
		bool flag = false;
		// A source rectangle that differs from the image size is rendered into a temporary bitmap
		// of the destination size, or of the image size if that size is not positive. Failures to
		// create the bitmap are swallowed, and the offset fallback below is used instead.
		if (A_2.Height != A_0.Height || A_2.Width != A_0.Width)
		{
			Bitmap bitmap = null;
			try
			{
				if (num3 > 0f && num4 > 0f)
				{
					bitmap = new Bitmap((int)num3, (int)num4);
				}
				else
				{
					bitmap = new Bitmap(A_0.Width, A_0.Height);
				}
			}
			catch (Exception)
			{
			}
			if (bitmap != null)
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					if (A_4 != null)
					{
						graphics.DrawImage(A_0, A_1, A_2, A_3, A_4);
					}
					else
					{
						graphics.DrawImage(A_0, new RectangleF(0f, 0f, num3, num4), A_2, A_3);
					}
					image = bitmap;
					flag = true;
				}
			}
		}
		// With no temporary bitmap, the whole image is drawn and the origin is shifted by the
		// source offset, scaled by the destination-to-image ratio. For example, a dest width of
		// 100, an image width of 200 and A_2.X of 40 give x = 20. A dest height of 50, an image
		// height of 100 and Y of 10 give y = -5.
		if (!flag)
		{
			if (A_2.Top != 0f)
			{
				num2 = -(num4 / A_0.Height * A_2.Y);
			}
			if (A_2.Left != 0f)
			{
				num = num3 / A_0.Width * A_2.X;
			}
		}
		PdfImage image2 = PdfImage.FromImage(image);
		// The cast assumes that PdfImage.FromImage returns a PdfBitmap for every Bitmap input.
		if (image is Bitmap)
		{
			(image2 as PdfBitmap).Quality = this.imageQuality;
		}
		RectangleF destRect = new RectangleF(num, num2, num3, num4);
		this.GetCanvas().DrawImage(image2, destRect);
		this.ResetState();
	}
	/// <summary>
	/// The numeric A_4 is cast to RASTER_CODE, and each code is approximated with PDF transparency
	/// or blend settings. Only SRCCOPY uses the source rectangle A_3.
	/// </summary>
	public void DrawImageWithRasterOp(Image A_0, Brush A_1, RectangleF A_2, RectangleF A_3, uint A_4)
	{
		LanvoDex.Native.RASTER_CODE rasterCode = (LanvoDex.Native.RASTER_CODE)A_4;
		PdfBitmap pdfBitmap = null;
		this.GetCanvas().WriteComment(PdfNamedAction.DecodeString("╗岐崾㖨涼㤼㦦㜔岀㐾", 10));
		this.FlushPending();
		this.ConvertBrush(A_1);
		if (A_0 != null)
		{
			pdfBitmap = (PdfBitmap)PdfImage.FromImage(A_0);
			pdfBitmap.Quality = this.imageQuality;
		}
		switch (rasterCode)
		{
		case LanvoDex.Native.RASTER_CODE.SRCCOPY:
			if (A_0 != null)
			{
				// SRCCOPY goes through DrawImage in pixel units, so the A_3 crop is applied there.
				this.DrawImage(A_0, A_2, A_3, GraphicsUnit.Pixel);
			}
			break;
		case LanvoDex.Native.RASTER_CODE.SRCPAINT:
			if (A_0 != null)
			{
				// Save and Restore bracket the transparency change so that it affects only this
				// image.
				this.GetCanvas().Save();
				this.GetCanvas().SetTransparency(0f);
				this.GetCanvas().DrawImage(pdfBitmap, A_2);
				this.GetCanvas().Restore();
			}
			break;
		case LanvoDex.Native.RASTER_CODE.PATCOPY:
			this.FillRectangles(A_1, new RectangleF[]
			{
				A_2
			});
			break;
		case LanvoDex.Native.RASTER_CODE.SRCAND:
			if (A_0 != null)
			{
				this.GetCanvas().Save();
				// SRCAND is approximated with a Multiply blend, which darkens the content
				// underneath.
				this.GetCanvas().SetTransparency(1.1f, 1.1f, PdfBlendMode.Multiply);
				this.GetCanvas().DrawImage(pdfBitmap, A_2);
				this.GetCanvas().Restore();
			}
			break;
		case LanvoDex.Native.RASTER_CODE.SRCANDDST:
		{
			PdfBrush brush = this.ConvertBrush(A_1);
			this.GetCanvas().Save();
			this.GetCanvas().SetTransparency(0.1f);
			this.GetCanvas().DrawRectangle(brush, A_2);
			this.GetCanvas().Restore();
			break;
		}
		default:
			// For unlisted codes, the image is drawn with transparency 1. With no image, the brush
			// fills A_2 at 0.5 transparency.
			if (A_0 != null)
			{
				this.GetCanvas().Save();
				this.GetCanvas().SetTransparency(1f);
				this.GetCanvas().DrawImage(pdfBitmap, A_2);
				this.GetCanvas().Restore();
			}
			else
			{
				PdfBrush brush2 = this.ConvertBrush(A_1);
				this.GetCanvas().Save();
				this.GetCanvas().SetTransparency(0.5f);
				this.GetCanvas().DrawRectangle(brush2, A_2);
				this.GetCanvas().Restore();
			}
			break;
		}
		this.ResetState();
	}
	internal void DrawPolylineNoCaps(Pen A_0, PointF[] A_1, bool A_2)
	{
		// When A_2 is true, DrawLines also strokes a closing segment from the last point back to
		// the first.
		this.suppressCaps = A_2;
		this.DrawLines(A_0, A_1);
		this.suppressCaps = false;
	}
	public void DrawLines(Pen A_0, PointF[] A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("遐蚼蚴螎扨旺扦拴", 0));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("遐蚼蚴螎扨旺扦拴", 0));
		}
		int num = A_1.Length;
		// A line needs at least two points.
		if (num < 2)
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("遐蚼蚴螎扨旺扦拴", 0), PdfNamedAction.DecodeString("遐蚼蚴螎扨旺扦拴", 0));
		}
		this.FlushPending();
		bool flag = false;
		// For a compound pen whose first segment is vertical, the strips are offset along X
		// instead of Y.
		if (A_1.Length > 1 && A_0.CompoundArray.Length != 0 && A_1[0].X == A_1[1].X)
		{
			flag = true;
		}
		float num2;
		PdfPen pdfPen = this.CreatePdfPen(A_0, out num2);
		// A zero alpha, including the case where the pen color could not be read, replaces the pen
		// with a white one. Otherwise stroke and fill transparency come from the custom state or
		// from the pen alpha.
		if (num2 != 0f)
		{
			if (this.HasCustomTransparency())
			{
				this.GetCanvas().SetTransparency(this.GetStrokeAlpha(), this.GetFillAlpha(), this.GetBlendMode());
			}
			else
			{
				this.GetCanvas().SetTransparency(num2, num2, PdfBlendMode.Normal);
			}
		}
		else
		{
			pdfPen = new PdfPen(PdfBrushes.White);
		}
		// A compound pen draws only the first segment, A_1[0] to A_1[1], as parallel strips.
		if (A_0.CompoundArray.Length != 0)
		{
			this.DrawCompoundLines(A_0, A_1, flag, pdfPen);
		}
		else
		{
			PointF pointF = A_1[0];
			for (int i = 1; i < num; i++)
			{
				PointF pointF2 = A_1[i];
				this.GetCanvas().DrawLine(pdfPen, pointF, pointF2);
				pointF = pointF2;
			}
		}
		if (this.suppressCaps)
		{
			this.GetCanvas().DrawLine(pdfPen, A_1[num - 1], A_1[0]);
		}
		PdfBrush brush = this.GetBrushFromPen(pdfPen);
		// Caps are drawn at half the pen width. The end cap uses the last two points and the start
		// cap uses the first two.
		float num3 = A_0.Width / 2f;
		System.Drawing.Drawing2D.LineCap lineCap = A_0.EndCap;
		if (num > 1 || lineCap == System.Drawing.Drawing2D.LineCap.Round)
		{
			this.DrawLineCap(lineCap, A_1, num - 2, num - 1, num3, brush);
		}
		lineCap = A_0.StartCap;
		if (num > 1 || lineCap == System.Drawing.Drawing2D.LineCap.Round)
		{
			this.DrawLineCap(lineCap, A_1, 0, 1, num3, brush);
		}
		this.ResetState();
	}
	/// <summary>
	/// CompoundArray holds pairs of start and end fractions of the pen width. Each strip is drawn
	/// (end - start) * width wide, and the offset grows by the following gap plus the strip width.
	/// With width 10 and {0,0.3,0.7,1}, two strips of width 3 are drawn at offsets 0 and 7.
	/// </summary>
	private void DrawCompoundLines(Pen A_0, PointF[] A_1, bool A_2, PdfPen A_3)
	{
		float width = A_0.Width;
		float num = 0f;
		for (int i = 0; i < A_0.CompoundArray.Length; i += 2)
		{
			float num2 = A_0.CompoundArray[i + 1] - A_0.CompoundArray[i];
			A_3.Width = num2 * width;
			if (A_2)
			{
				this.GetCanvas().DrawLine(A_3, A_1[0].X + num, A_1[0].Y, A_1[1].X + num, A_1[1].Y);
			}
			else
			{
				this.GetCanvas().DrawLine(A_3, A_1[0].X, A_1[0].Y + num, A_1[1].X, A_1[1].Y + num);
			}
			if (i + 1 < A_0.CompoundArray.Length - 1)
			{
				num += (A_0.CompoundArray[i + 2] - A_0.CompoundArray[i + 1]) * width + A_3.Width;
			}
		}
	}
	/// <summary>
	/// The PdfPen copies the color, dash, caps, join, miter limit and width. A_1 receives the color
	/// alpha divided by 255, so A = 128 gives about 0.502, or 0 if reading the color throws
	/// ArgumentException.
	/// </summary>
	private PdfPen CreatePdfPen(Pen A_0, out float A_1)
	{
		PdfPen pdfPen = null;
		try
		{
			pdfPen = new PdfPen((PdfRGBColor)A_0.Color);
		}
		catch (ArgumentException)
		{
			pdfPen = new PdfPen((PdfRGBColor)Color.Empty);
		}
		pdfPen.DashStyle = ConvertDashStyle(A_0.DashStyle);
		if (pdfPen.DashStyle != PdfDashStyle.Solid)
		{
			pdfPen.DashOffset = A_0.DashOffset;
			pdfPen.DashPattern = A_0.DashPattern;
		}
		pdfPen.LineCap = ConvertLineCap(A_0.StartCap);
		pdfPen.LineCap = ConvertLineCap(A_0.EndCap);
		pdfPen.LineJoin = ConvertLineJoin(A_0.LineJoin);
		pdfPen.MiterLimit = A_0.MiterLimit;
		pdfPen.Width = A_0.Width;
		try
		{
			Color color = A_0.Color;
			A_1 = color.A / 255f;
		}
		catch (ArgumentException)
		{
			A_1 = 0f;
		}
		// A pen brush replaces the stroke and supplies its own alpha, unless it converts to a
		// fully transparent solid brush.
		if (A_0.Brush != null)
		{
			float num;
			PdfBrush brush = this.ConvertBrush(A_0.Brush, out num);
			PdfSolidBrush pdfSolidBrush = brush as PdfSolidBrush;
			if (pdfSolidBrush == null || pdfSolidBrush.Color.A != 0)
			{
				pdfPen.Brush = brush;
				A_1 = num;
			}
		}
		return pdfPen;
	}
	public void DrawPath2(Pen A_0, System.Drawing.Drawing2D.GraphicsPath A_1)
	{
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("則緰緪緾聨舀耨肪肮", 7));
		}
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("則緰緪緾聨舀耨肪肮", 7));
		}
		this.FlushPending();
		PdfPen pen = this.ConvertPen(A_0);
		// The path's points and type bytes are passed unchanged to build the PDF path.
		PdfPath path = new PdfPath(A_1.PathPoints, A_1.PathTypes);
		this.GetCanvas().DrawPath(pen, path);
		this.ResetState();
	}
	public void DrawPolygon2(Pen A_0, PointF[] A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("涜涮殰毲毺毼殶殨殺殬殾殤殴", 9));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("涜涮殰毲毺毼殶殨殺殬殾殤殴", 9));
		}
		this.FlushPending();
		PdfPen pen = this.ConvertPen(A_0);
		this.GetCanvas().DrawPolygon(pen, A_1);
		this.ResetState();
	}
	public void DrawPie2(Pen A_0, RectangleF A_1, float A_2, float A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("ﻆ﹀ﹾﺎ﹄ﺪﺒ﹎ﺆﻦ", 1));
		}
		this.FlushPending();
		PdfPen pen = this.ConvertPen(A_0);
		// The start and sweep angles are passed straight to the canvas.
		this.GetCanvas().DrawPie(pen, A_1, A_2, A_3);
		this.ResetState();
	}
	public void DrawRectangles(Pen A_0, RectangleF[] A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("攀扦戲戸曂攨忮扞戞攴散敦昊攬愼", 3));
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("攀扦戲戸曂攨忮扞戞攴散敦昊攬愼", 3));
		}
		this.FlushPending();
		PdfPen pen = this.ConvertPen(A_0);
		int i = 0;
		// Every rectangle is stroked with the same converted pen, and an empty array draws
		// nothing.
		while (i < A_1.Length)
		{
			RectangleF rectangleF = A_1[i];
			this.GetCanvas().DrawRectangle(pen, rectangleF);
			i++;
		}
		this.ResetState();
	}
}
