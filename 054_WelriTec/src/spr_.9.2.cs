/*
 * Draws section page borders and prepares watermarks for drawing. The first border routine places
 * each side either relative to the text area, using the two rectangles and the border spaces, or
 * relative to the page edge. The section overload repeats only the page-edge layout. Each visible
 * side goes to a line-drawing overload of the same name. A text watermark's font size grows until
 * the measured text outgrows a width limit, and a picture watermark is scaled, optionally washed
 * out and drawn.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Drawing;

internal partial class spr᪺ : RendererBase, IDisposable
{
	internal void ᜀ(PageSetup A_0, RectangleF A_1, RectangleF A_2)
	{
		float leftSpace = A_0.Borders.Left.Space;
		float rightSpace = A_0.Borders.Right.Space;
		float topSpace = A_0.Borders.Top.Space;
		float bottomSpace = A_0.Borders.Bottom.Space;
		switch (A_0.PageBorderOffsetFrom)
		{
			case PageBorderOffsetFrom.Text:
			{
				bool includeHeader = A_0.PageBorderIncludeHeader;
				bool includeFooter = A_0.PageBorderIncludeFooter;
				// The vertical lines sit outside the text column, e.g. X 72, ClientWidth 468 and
				// spaces of 4 give x 68 and x 544.
				float left = A_1.X - leftSpace;
				float right = A_0.ClientWidth + A_1.X + rightSpace;
				float top;
				if (includeHeader)
				{
					top = A_1.Y - topSpace;
				}
				else
				{
					// Without the header, the top line sits below the lower of A_1's bottom and
					// the top margin, plus the top space.
					float textTop;
					if (includeFooter)
					{
						// With the footer included, the test also uses the header bottom.
						// Either way the top border never sits above the top margin.
						textTop = A_1.Bottom < A_0.Margins.Top ? A_0.Margins.Top : A_1.Bottom;
					}
					else
					{
						textTop = A_1.Bottom < A_0.Margins.Top ? A_0.Margins.Top : A_1.Bottom;
					}
					top = textTop + topSpace;
				}
				// With the footer included the bottom line goes below A_2, otherwise above A_2's
				// top.
				float bottom = includeFooter ? A_2.Bottom + bottomSpace : A_2.Y - bottomSpace;

				if (A_0.Borders.Left.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Left, new PointF(left, top), new PointF(left, bottom));
					// The left line's x is stored in lastPageWidth, and the right line's x goes
					// into lastPageHeight below.
					lastPageWidth = left;
				}
				if (A_0.Borders.Right.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Right, new PointF(right, top), new PointF(right, bottom));
					lastPageHeight = right;
				}
				if (A_0.Borders.Top.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Top, new PointF(left, top), new PointF(right, top));
				}
				if (A_0.Borders.Bottom.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Bottom, new PointF(left, bottom), new PointF(right, bottom));
				}
				break;
			}
			case PageBorderOffsetFrom.PageEdge:
			{
				// Each space is an inset from the page edge: left and top use it directly as
				// coordinates, while right and bottom subtract it from the page size.
				float pageRight = A_0.PageSize.Width - rightSpace;
				float pageBottom = A_0.PageSize.Height - bottomSpace;
				if (A_0.Borders.Left.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, pageBottom));
				}
				if (A_0.Borders.Right.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Right, new PointF(pageRight, topSpace), new PointF(pageRight, pageBottom));
				}
				if (A_0.Borders.Top.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Top, new PointF(leftSpace, topSpace), new PointF(pageRight, topSpace));
				}
				if (A_0.Borders.Bottom.BorderType != BorderStyle.None)
				{
					ᜀ(A_0.Borders.Bottom, new PointF(leftSpace, pageBottom), new PointF(pageRight, pageBottom));
				}
				break;
			}
		}
	}

	internal void ᜀ(Section A_0, RectangleF A_1)
	{
		// Text-relative borders return here without drawing anything.
		if (A_0.PageSetup.PageBorderOffsetFrom != PageBorderOffsetFrom.PageEdge)
		{
			return;
		}
		float leftSpace = A_0.PageSetup.Borders.Left.Space;
		float rightSpace = A_0.PageSetup.Borders.Right.Space;
		float topSpace = A_0.PageSetup.Borders.Top.Space;
		float bottomSpace = A_0.PageSetup.Borders.Bottom.Space;
		if (A_0.PageSetup.Borders.Left.BorderType != BorderStyle.None)
		{
			ᜀ(A_0.PageSetup.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, A_0.PageSetup.PageSize.Height - bottomSpace));
		}
		if (A_0.PageSetup.Borders.Right.BorderType != BorderStyle.None)
		{
			ᜀ(A_0.PageSetup.Borders.Right, new PointF(A_0.PageSetup.PageSize.Width - rightSpace, topSpace), new PointF(A_0.PageSetup.PageSize.Width - rightSpace, A_0.PageSetup.PageSize.Height - bottomSpace));
		}
		if (A_0.PageSetup.Borders.Top.BorderType != BorderStyle.None)
		{
			ᜀ(A_0.PageSetup.Borders.Top, new PointF(leftSpace, topSpace), new PointF(A_0.PageSetup.PageSize.Width - rightSpace, topSpace));
		}
		if (A_0.PageSetup.Borders.Bottom.BorderType != BorderStyle.None)
		{
			ᜀ(A_0.PageSetup.Borders.Bottom, new PointF(leftSpace, A_0.PageSetup.PageSize.Height - bottomSpace), new PointF(A_0.PageSetup.PageSize.Width - rightSpace, A_0.PageSetup.PageSize.Height - bottomSpace));
		}
	}

	private float ᜀ(TextWatermark A_0)
	{
		// Keeps the last size that fit, so 5 is returned even when size 5 is already too wide.
		float fittingSize = 5f;
		float measuredWidth = 0f;
		float fontSize = 5f;
		// For example, a shape width of 2000 pixels gives a limit of 100.
		float maxWidth = A_0.ShapeWidthInPixels / 20f;
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				while (measuredWidth <= maxWidth)
				{
					using (Font font = new Font(A_0.FontName, fontSize))
					{
						SizeF size = graphics.MeasureString(A_0.Text, font);
						// Truncation lets a width of 100.7 still count as fitting a limit of 100.
						measuredWidth = (int)size.Width;
						// A zero width, as for empty text, would never pass the limit, so the loop
						// stops here.
						if (size.Width <= 0f)
						{
							break;
						}
					}
					if (measuredWidth <= maxWidth)
					{
						fittingSize = fontSize;
						fontSize += 0.5f;
					}
				}
			}
		}
		return fittingSize;
	}

	private void ᜀ(PictureWatermark A_0, sprⅸ A_1, RectangleF A_2)
	{
		if (A_0.ScalingAuto)
		{
			float clientWidth = A_0.Document.LastSection.PageSetup.ClientWidth;
			// The percent scale fits the picture width to the last section's client width, e.g.
			// 450 over 900 gives 50.
			float scale = clientWidth / A_0.WordPicture.Width * 100f;
			// Pictures taller than wide fit the client height instead.
			if (A_0.WordPicture.Width < A_0.WordPicture.Height)
			{
				float clientHeight = A_0.Document.LastSection.PageSetup.ClientHeight;
				scale = clientHeight / A_0.WordPicture.Height * 100f;
			}
			A_0.WordPicture.WidthScale = scale;
			A_0.WordPicture.HeightScale = scale;
			// Clearing the flag keeps this scale for later draws instead of recomputing it.
			A_0.ScalingAuto = false;
		}
		Bitmap bitmap = new Bitmap(A_0.Picture);
		A_2 = GetPictureWatermarkBounds(A_0, A_2, A_1);
		// The position comes from GetPictureWatermarkBounds, but the size is replaced by the
		// picture size times its percent scales.
		A_2.Height = A_0.WordPicture.Height * (A_0.WordPicture.HeightScale / 100f);
		A_2.Width = A_0.WordPicture.Width * (A_0.WordPicture.WidthScale / 100f);
		if (A_0.IsWashout)
		{
			bitmap = ᜀ(bitmap, 0.5f, A_2);
		}
		if (bya())
		{
			ᜍ().ᜀ(bitmap, A_2);
		}
		else
		{
			ᜐ().DrawImage(bitmap, A_2);
		}
	}
}
