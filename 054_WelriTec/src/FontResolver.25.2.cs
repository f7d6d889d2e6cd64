/*
 * Draws page and section border lines and picture watermarks, and picks a font size for text
 * watermarks. DrawPageBorders places each enabled side either a Space distance in from the page
 * edge or around the text area given by the header and footer bounds. In the text case it also
 * records the X of the left and right lines. DrawSectionBorders handles only the page-edge case.
 * DrawPictureWatermark sizes the picture from its stored scale percentages and then draws to the
 * PDF canvas or to Graphics.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FontResolver : DocumentLayouter, IDisposable
{
	internal void DrawPageBorders(PageSetup pageSetup, RectangleF headerBounds, RectangleF footerBounds)
	{
		float leftSpace = pageSetup.Borders.Left.Space;
		float rightSpace = pageSetup.Borders.Right.Space;
		float topSpace = pageSetup.Borders.Top.Space;
		float bottomSpace = pageSetup.Borders.Bottom.Space;
		PageBorderOffsetFrom pageBorderOffsetFrom = pageSetup.PageBorderOffsetFrom;
		// Page-edge mode measures each Space in from the page edge; for example, a width of 612
		// with a right space of 24 puts the right line at x 588.
		if (pageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
		{
			float pageRight = pageSetup.PageSize.Width - rightSpace;
			float pageBottom = pageSetup.PageSize.Height - bottomSpace;
			if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(pageSetup.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, pageBottom));
			}
			if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(pageSetup.Borders.Right, new PointF(pageRight, topSpace), new PointF(pageRight, pageBottom));
			}
			if (pageSetup.Borders.Top.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(pageSetup.Borders.Top, new PointF(leftSpace, topSpace), new PointF(pageRight, topSpace));
			}
			if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(pageSetup.Borders.Bottom, new PointF(leftSpace, pageBottom), new PointF(pageRight, pageBottom));
			}
		}
		else if (pageBorderOffsetFrom == PageBorderOffsetFrom.Text)
		{
			// Text mode works from the header rectangle: with header X 72, ClientWidth 468 and
			// spaces of 4, the left line is at 68 and the right line at 544.
			float left = headerBounds.X - leftSpace;
			float right = pageSetup.ClientWidth + headerBounds.X + rightSpace;
			float headerTop = headerBounds.Y - topSpace;
			// footerTop lies bottomSpace above the footer and footerBottom lies bottomSpace below
			// it; footer inclusion chooses between them.
			float footerTop = footerBounds.Y - bottomSpace;
			float footerBottom = footerBounds.Bottom + bottomSpace;
			float topByHeight;
			// topByHeight tests the header's height against the top margin, while topByBottom
			// tests the header's bottom. Each falls back to the margin when the header is smaller.
			if (headerBounds.Height < pageSetup.Margins.Top)
			{
				topByHeight = pageSetup.Margins.Top;
			}
			else
			{
				topByHeight = headerBounds.Bottom;
			}
			float topByBottom;
			if (headerBounds.Bottom < pageSetup.Margins.Top)
			{
				topByBottom = pageSetup.Margins.Top;
			}
			else
			{
				topByBottom = headerBounds.Bottom;
			}
			// With the header included, a side line starts at headerTop; otherwise it starts
			// topSpace below the margin or header bottom. It ends at footerBottom or footerTop
			// depending on footer inclusion.
			if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
			{
				if (pageSetup.PageBorderIncludeHeader)
				{
					if (pageSetup.PageBorderIncludeFooter)
					{
						this.DrawBorderLine(pageSetup.Borders.Left, new PointF(left, headerTop), new PointF(left, footerBottom));
					}
					else
					{
						this.DrawBorderLine(pageSetup.Borders.Left, new PointF(left, headerTop), new PointF(left, footerTop));
					}
				}
				else if (pageSetup.PageBorderIncludeFooter)
				{
					this.DrawBorderLine(pageSetup.Borders.Left, new PointF(left, topByHeight + topSpace), new PointF(left, footerBottom));
				}
				else
				{
					this.DrawBorderLine(pageSetup.Borders.Left, new PointF(left, topByBottom + topSpace), new PointF(left, footerTop));
				}
				// Stored only when the left line is drawn in text mode; other paths leave the
				// previous value.
				this.leftBorderX = left;
			}
			if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
			{
				if (pageSetup.PageBorderIncludeHeader)
				{
					if (pageSetup.PageBorderIncludeFooter)
					{
						this.DrawBorderLine(pageSetup.Borders.Right, new PointF(right, headerTop), new PointF(right, footerBottom));
					}
					else
					{
						this.DrawBorderLine(pageSetup.Borders.Right, new PointF(right, headerTop), new PointF(right, footerTop));
					}
				}
				else if (pageSetup.PageBorderIncludeFooter)
				{
					this.DrawBorderLine(pageSetup.Borders.Right, new PointF(right, topByHeight + topSpace), new PointF(right, footerBottom));
				}
				else
				{
					this.DrawBorderLine(pageSetup.Borders.Right, new PointF(right, topByBottom + topSpace), new PointF(right, footerTop));
				}
				this.rightBorderX = right;
			}
			if (pageSetup.Borders.Top.BorderType != BorderStyle.None)
			{
				// Without the header, the top line uses the same start Y as the side lines in each
				// footer case, so the corners meet.
				if (pageSetup.PageBorderIncludeHeader)
				{
					this.DrawBorderLine(pageSetup.Borders.Top, new PointF(left, headerTop), new PointF(right, headerTop));
				}
				else if (pageSetup.PageBorderIncludeFooter)
				{
					this.DrawBorderLine(pageSetup.Borders.Top, new PointF(left, topByHeight + topSpace), new PointF(right, topByHeight + topSpace));
				}
				else
				{
					this.DrawBorderLine(pageSetup.Borders.Top, new PointF(left, topByBottom + topSpace), new PointF(right, topByBottom + topSpace));
				}
			}
			if (pageSetup.Borders.Bottom.BorderType != BorderStyle.None)
			{
				// The bottom line ends where the side lines end, for the same footer setting.
				if (pageSetup.PageBorderIncludeFooter)
				{
					this.DrawBorderLine(pageSetup.Borders.Bottom, new PointF(left, footerBottom), new PointF(right, footerBottom));
				}
				else
				{
					this.DrawBorderLine(pageSetup.Borders.Bottom, new PointF(left, footerTop), new PointF(right, footerTop));
				}
			}
		}
	}

	internal void DrawSectionBorders(Section section, RectangleF bounds)
	{
		// Only page-edge offsets draw anything; any other offset mode returns without drawing.
		PageBorderOffsetFrom pageBorderOffsetFrom = section.PageSetup.PageBorderOffsetFrom;
		if (pageBorderOffsetFrom == PageBorderOffsetFrom.PageEdge)
		{
			float leftSpace = section.PageSetup.Borders.Left.Space;
			float rightSpace = section.PageSetup.Borders.Right.Space;
			float topSpace = section.PageSetup.Borders.Top.Space;
			float bottomSpace = section.PageSetup.Borders.Bottom.Space;
			if (section.PageSetup.Borders.Left.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(section.PageSetup.Borders.Left, new PointF(leftSpace, topSpace), new PointF(leftSpace, section.PageSetup.PageSize.Height - bottomSpace));
			}
			if (section.PageSetup.Borders.Right.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(section.PageSetup.Borders.Right, new PointF(section.PageSetup.PageSize.Width - rightSpace, topSpace), new PointF(section.PageSetup.PageSize.Width - rightSpace, section.PageSetup.PageSize.Height - bottomSpace));
			}
			if (section.PageSetup.Borders.Top.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(section.PageSetup.Borders.Top, new PointF(leftSpace, topSpace), new PointF(section.PageSetup.PageSize.Width - rightSpace, topSpace));
			}
			if (section.PageSetup.Borders.Bottom.BorderType != BorderStyle.None)
			{
				this.DrawBorderLine(section.PageSetup.Borders.Bottom, new PointF(leftSpace, section.PageSetup.PageSize.Height - bottomSpace), new PointF(section.PageSetup.PageSize.Width - rightSpace, section.PageSetup.PageSize.Height - bottomSpace));
			}
		}
	}

	/// <summary>
	/// Grows the size from 5 in 0.5 steps while the measured width stays within ShapeWidthInPixels
	/// / 20, and returns the last size that fit. For example, a 600-pixel shape allows 30 units. If
	/// size 5 is already too wide, it returns 5.
	/// </summary>
	private float FitTextWatermarkFont(TextWatermark watermark)
	{
		float fittingSize = 5f;
		float maxWidth = 0f;
		float textWidth = 0f;
		float fontSize = 5f;
		maxWidth = watermark.ShapeWidthInPixels / 20f;
		// A 1x1 bitmap supplies a Graphics only for measuring text.
		using (Bitmap bitmap = new Bitmap(1, 1))
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				while (textWidth <= maxWidth)
				{
					Font font = new Font(watermark.FontName, fontSize);
					SizeF sizeF = graphics.MeasureString(watermark.Text, font);
					font.Dispose();
					// The width is truncated to a whole number, so a width of 30.9 counts as 30
					// and still fits a limit of 30.
					textWidth = (float)((int)sizeF.Width);
					// A zero width would never exceed maxWidth, so without this break the loop
					// would not end.
					if (textWidth == 0f)
					{
						break;
					}
					if (textWidth <= maxWidth)
					{
						fittingSize = fontSize;
						fontSize += 0.5f;
					}
				}
			}
		}
		return fittingSize;
	}

	private void DrawPictureWatermark(PictureWatermark watermark, DocumentLayout layout, RectangleF bounds)
	{
		// Auto scaling fits the longer side of the picture to the last section's client area. For
		// example, a height of 400 with a client height of 648 gives 162 percent. Clearing
		// ScalingAuto makes later calls reuse the stored scale.
		if (watermark.ScalingAuto)
		{
			float scale;
			if (watermark.WordPicture.Width < watermark.WordPicture.Height)
			{
				float clientHeight = watermark.Document.LastSection.PageSetup.ClientHeight;
				scale = clientHeight / watermark.WordPicture.Height * 100f;
			}
			else
			{
				float clientWidth = watermark.Document.LastSection.PageSetup.ClientWidth;
				scale = clientWidth / watermark.WordPicture.Width * 100f;
			}
			watermark.WordPicture.WidthScale = scale;
			watermark.WordPicture.HeightScale = scale;
			watermark.ScalingAuto = false;
		}
		Bitmap bitmap = new Bitmap(watermark.Picture);
		// The position comes from CalculateWatermarkBounds; the size is then replaced by the
		// picture size multiplied by its percentage scales.
		bounds = this.CalculateWatermarkBounds(watermark, bounds, layout);
		bounds.Height = watermark.WordPicture.Height * (watermark.WordPicture.HeightScale / 100f);
		bounds.Width = watermark.WordPicture.Width * (watermark.WordPicture.WidthScale / 100f);
		if (watermark.IsWashout)
		{
			// Washout passes 0.5 to ApplyColorMatrix, which returns the bitmap that is drawn.
			bitmap = this.ApplyColorMatrix(bitmap, 0.5f, bounds);
		}
		// The PDF canvas takes precedence, and the early return keeps the image from being drawn
		// twice.
		if (this.UsePdfCanvas())
		{
			this.GetPdfCanvas().DrawImage(bitmap, bounds);
			return;
		}
		this.GetGraphics().DrawImage(bitmap, bounds);
	}
}
