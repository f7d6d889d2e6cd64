using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
	/// <summary>
	/// True when a vertically merged run starting below rowIndex reaches the table's last row;
	/// false for a null cell, negative index or unmerged cell.
	/// </summary>
	private bool ReachesLastRowInMerge(TableCell cell, int rowIndex)
	{
		if (cell == null || rowIndex < 0)
		{
			return false;
		}
		if (cell.CellFormat.VerticalMerge == CellMerge.None)
		{
			return false;
		}
		int index = cell.GetCellIndex();
		Table ownerTable = cell.OwnerRow.OwnerTable;
		TableRow lastRow = ownerTable.Rows.LastItem as TableRow;
		// A row whose cell does not continue the merge ends the scan, so only a merge continuing
		// into the last row yields true.
		for (int i = rowIndex + 1; i < ownerTable.Rows.Count; i++)
		{
			TableRow row = ownerTable.Rows[i];
			// A shorter row has no cell at this index, which ends the search.
			if (index >= row.Cells.Count)
			{
				return false;
			}
			TableCell rowCell = row.Cells[index];
			if (rowCell.CellFormat.VerticalMerge != CellMerge.Continue)
			{
				return false;
			}
			if (row == lastRow)
			{
				return true;
			}
		}
		return false;
	}

	private void MeasureColumnEdges(Section section, LayoutBlock node)
	{
		// Runs once: either edge already set (not float.MinValue) means the positions are
		// recorded, so later nodes never overwrite them.
		if (leftBorderX != float.MinValue || rightBorderX != float.MinValue)
		{
			return;
		}
		PageSetup pageSetup = section.PageSetup;
		RectangleF bounds = node.Section.lhn().ItemAt(0).Bounds();
		float leftSpace = pageSetup.Borders.Left.Space;
		float rightSpace = pageSetup.Borders.Right.Space;
		if (pageSetup.Borders.Left.BorderType != BorderStyle.None)
		{
			leftBorderX = bounds.X - leftSpace;
		}
		if (pageSetup.Borders.Right.BorderType != BorderStyle.None)
		{
			// The right edge is measured from the content origin plus the client width, so it sits
			// Space beyond the content area; the left edge sits Space before it.
			rightBorderX = pageSetup.ClientWidth + bounds.X + rightSpace;
		}
	}

	private LayoutBlock FindRowContainer(LayoutBlock node)
	{
		LayoutBlock parent = node.Parent();
		// Climbs until an ancestor's item is a TableRow; a node with no such ancestor is never
		// guarded against here.
		while (!(parent.Owner() is TableRow))
		{
			parent = parent.Parent();
		}
		return parent;
	}

	/// <summary>
	/// Maps a cell to the cell of another row that starts at the same horizontal offset, by summing
	/// layout widths. Example: widths 50,50 before the cell give offset 100; in a row of 60,40,80
	/// the running sum hits 100 at j=1, so index 2 is returned. Falls back to 0 when the offset
	/// passes the row's total width.
	/// </summary>
	private int GetCellIndexByWidth(TableCell cell, int cellIndex, int rowIndex)
	{
		float offset = 0f;
		for (int i = 0; i < cellIndex; i++)
		{
			offset += cell.OwnerRow.Cells[i].LayoutWidth;
		}
		float rowWidth = 0f;
		for (int j = 0; j < cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count; j++)
		{
			rowWidth += cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells[j].LayoutWidth;
			if (offset == rowWidth)
			{
				// An exact match on the last cell returns that cell itself, since no cell follows
				// it.
				if (j != cell.OwnerRow.OwnerTable.Rows[rowIndex].Cells.Count - 1)
				{
					return j + 1;
				}
				return j;
			}
			if (offset < rowWidth)
			{
				return j;
			}
		}
		return 0;
	}

#if WELRITEC_FONTRESOLVER23_BORDERDOMINANCE_UNUSED // the four border-dominance tests: named by nothing (nor their twins in DocumentPainter, ParagraphLayouter.25, FontResolver.24.2/.22.3); their provider FontResolver.CellBorderProvider is declared nowhere
	/// <summary>
	/// Decides which of two touching borders wins: a missing side is compared through the
	/// provider's default width. Left/top use a strict less-than and right/bottom use
	/// less-or-equal, so on equal widths the right or lower neighbour's border wins, never both.
	/// </summary>
	private bool IsLeftBorderDominant(TableCell cell, FontResolver.CellBorderProvider provider, int cellIndex)
	{
		bool result = false;
		Borders borders = cell.CellFormat.Borders;
		if (cellIndex > 0)
		{
			Border previousRight = cell.OwnerRow.Cells[cellIndex - 1].CellFormat.Borders.Right;
			if (borders.Left.BorderType != BorderStyle.None)
			{
				if (previousRight.BorderType != BorderStyle.None)
				{
					result = (borders.Left.LineWidth < previousRight.LineWidth);
				}
				else
				{
					result = (borders.Left.LineWidth < provider.emq().LineWidth);
				}
			}
			else
			{
				result = (provider.emq().LineWidth < previousRight.LineWidth);
			}
		}
		return result;
	}

	private bool IsRightBorderDominant(TableCell cell, FontResolver.CellBorderProvider provider, int cellIndex, int lastCellIndex, int nextCellIndex)
	{
		bool result = false;
		Borders borders = cell.CellFormat.Borders;
		if (cellIndex < lastCellIndex)
		{
			Border nextLeft = cell.OwnerRow.Cells[nextCellIndex].CellFormat.Borders.Left;
			if (borders.Right.BorderType != BorderStyle.None)
			{
				if (nextLeft.BorderType != BorderStyle.None)
				{
					result = (borders.Right.LineWidth <= nextLeft.LineWidth);
				}
				else
				{
					result = (borders.Right.LineWidth <= provider.emq().LineWidth);
				}
			}
			else
			{
				result = (provider.emq().LineWidth <= nextLeft.LineWidth);
			}
		}
		return result;
	}

	private bool IsTopBorderDominant(TableCell cell, FontResolver.CellBorderProvider provider, int cellIndex, int rowIndex, LayoutBlock node)
	{
		bool result = false;
		Borders borders = cell.CellFormat.Borders;
		// Presumably itq() is true when the previous row is not drawn next to this one (e.g. on an
		// earlier page), so no neighbour is compared; rows with fewer cells are skipped too.
		if (!node.IsMeasured && rowIndex > 0 && cellIndex < cell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells.Count)
		{
			Border previousBottom = cell.OwnerRow.OwnerTable.Rows[rowIndex - 1].Cells[cellIndex].CellFormat.Borders.Bottom;
			if (borders.Top.BorderType != BorderStyle.None)
			{
				if (previousBottom.BorderType != BorderStyle.None)
				{
					result = (borders.Top.LineWidth < previousBottom.LineWidth);
				}
				else
				{
					result = (borders.Top.LineWidth < provider.emr().LineWidth);
				}
			}
			else
			{
				result = (provider.emr().LineWidth < previousBottom.LineWidth);
			}
		}
		return result;
	}

	private bool IsBottomBorderDominant(TableCell cell, FontResolver.CellBorderProvider provider, int cellIndex, int rowIndex, int lastRowIndex, int nextRowIndex)
	{
		bool result = false;
		Borders borders = cell.CellFormat.Borders;
		if (rowIndex < lastRowIndex && cellIndex < cell.OwnerRow.OwnerTable.Rows[nextRowIndex].Cells.Count)
		{
			Border nextTop = cell.OwnerRow.OwnerTable.Rows[nextRowIndex].Cells[cellIndex].CellFormat.Borders.Top;
			if (borders.Bottom.BorderType != BorderStyle.None)
			{
				if (nextTop.BorderType != BorderStyle.None)
				{
					result = (borders.Bottom.LineWidth <= nextTop.LineWidth);
				}
				else
				{
					result = (borders.Bottom.LineWidth <= provider.emr().LineWidth);
				}
			}
			else
			{
				result = (provider.emr().LineWidth <= nextTop.LineWidth);
			}
		}
		return result;
	}
#endif

	internal void FillBackground(Color color, int width, int height)
	{
		if (GetUsePsConversion())
		{
			GetPsRenderer().FillRectangle(color, new RectangleF(0f, 0f, width, height));
			return;
		}
		using (SolidBrush brush = new SolidBrush(color))
		{
			// White is treated as the blank page and not painted on the GDI+ path; the PS path
			// always fills.
			if (color != Color.White)
			{
				eml().FillRectangle(brush, new Rectangle(0, 0, width, height));
			}
		}
	}

	internal void DrawPageImage(Image image, PageSetup pageSetup)
	{
		eml().DrawImage(image, 0f, 0f, pageSetup.PageSize.Width, pageSetup.PageSize.Height);
	}

	internal void DrawWatermark(WatermarkBase watermark, PageLayoutCalculator layout)
	{
		if (watermark == null)
		{
			return;
		}
		// The watermark area spans from the content origin down to the Y of layout area 1, using
		// the section's client width.
		RectangleF bounds = new RectangleF(layout.lhn().ItemAt(2).Bounds().X, layout.lhn().ItemAt(2).Bounds().Y, layout.lif().ClientWidth, layout.lhn().ItemAt(1).Bounds().Y - layout.lhn().ItemAt(2).Bounds().Y);
		switch (watermark.Type)
		{
		case WatermarkType.NoWatermark:
			return;
		case WatermarkType.PictureWatermark:
			DrawPictureWatermark(watermark as PictureWatermark, layout, bounds);
			break;
		case WatermarkType.TextWatermark:
			DrawTextWatermark(watermark as TextWatermark, bounds);
			break;
		}
	}

	private void DrawTextWatermark(TextWatermark watermark, RectangleF bounds)
	{
		float fontSize;
		// Font size 1 or a pixel width that, divided by 20, disagrees with ShapeSize.Width means
		// the stored size is unusable and the font is refitted to the shape.
		if (watermark.FontSize == 1f || (watermark.ShapeWidthInPixels != -1 && (int)(watermark.ShapeWidthInPixels / 20f) != (int)watermark.ShapeSize.Width))
		{
			fontSize = FitTextWatermarkFont(watermark);
		}
		else
		{
			fontSize = watermark.FontSize;
		}
		System.Drawing.Font font = new System.Drawing.Font(watermark.FontName, fontSize);
		SizeF size = bounds.Size;
		if (watermark.ShapeWidthInPixels != -1)
		{
			// Pixel sizes are divided by 20; without them the shape size is scaled by fixed
			// factors, e.g. a width of 100 gives 69.34.
			size.Width = watermark.ShapeWidthInPixels / 20f;
		}
		else
		{
			size.Width = watermark.ShapeSize.Width * 0.6934f;
		}
		if (watermark.ShapeHeightInPixels != -1)
		{
			size.Height = watermark.ShapeHeightInPixels / 20f;
		}
		else
		{
			size.Height = watermark.ShapeSize.Height * 0.67f;
		}
		// Centres the watermark box inside the area before shrinking it to the watermark size.
		bounds.X += (bounds.Width - size.Width) / 2f;
		bounds.Y += (bounds.Height - size.Height) / 2f;
		bounds.Height = size.Height;
		bounds.Width = size.Width;
		int width = 0;
		int height = 0;
		using (Bitmap measureBitmap = new Bitmap(1, 1))
		{
			using (System.Drawing.Graphics measureGraphics = System.Drawing.Graphics.FromImage(measureBitmap))
			{
				SizeF textSize = measureGraphics.MeasureString(watermark.Text, font);
				width = (int)textSize.Width;
				textSize = measureGraphics.MeasureString(watermark.Text, font);
				height = (int)textSize.Height;
			}
		}
		if (width <= 0 || height <= 0)
		{
			font.Dispose();
			return;
		}
		// Text is rasterised onto white, so the watermark covers what lies under its box rather
		// than blending with it.
		Bitmap image = new Bitmap(width, height);
		using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
		{
			graphics.Clear(Color.White);
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			using (SolidBrush textBrush = new SolidBrush(watermark.Color))
			{
				graphics.DrawString(watermark.Text, font, textBrush, 0f, 0f);
			}
		}
		font.Dispose();
		if (watermark.Semitransparent)
		{
			Bitmap fadedImage = new Bitmap(width, height);
			using (System.Drawing.Graphics fadedGraphics = System.Drawing.Graphics.FromImage(fadedImage))
			{
				fadedGraphics.Clear(Color.White);
				ColorMatrix colorMatrix = new ColorMatrix();
				// Halves the alpha channel; over the white background this fades the text toward
				// white.
				colorMatrix.Matrix33 = 0.5f;
				using (ImageAttributes imageAttributes = new ImageAttributes())
				{
					imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
					fadedGraphics.DrawImage(image, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, imageAttributes);
				}
			}
			// The unfaded bitmap is disposed once replaced; the final image is disposed below.
			image.Dispose();
			image = fadedImage;
		}
		if (watermark.Layout != WatermarkLayout.Diagonal)
		{
			if (GetUsePsConversion())
			{
				GetPsRenderer().DrawImage(image, bounds);
			}
			else
			{
				eml().DrawImage(image, bounds);
			}
		}
		else if (GetUsePsConversion())
		{
			float centerX = bounds.X + bounds.Width / 2f;
			float centerY = bounds.Y + bounds.Height / 2f;
			// Rotation is about the box centre: translate to it, turn -45 degrees, translate back,
			// matching the GDI+ branch.
			TransformMatrix matrix = new TransformMatrix();
			matrix.Translate(centerX, centerY);
			matrix.Rotate(-45f);
			matrix.Translate(-centerX, -centerY);
			GetPsRenderer().DrawImage(image, bounds, matrix);
		}
		else
		{
			// The saved state is restored so the rotation and interpolation mode do not leak into
			// later drawing.
			GraphicsState state = eml().Save();
			eml().InterpolationMode = InterpolationMode.HighQualityBicubic;
			float x = bounds.X + bounds.Width / 2f;
			float y = bounds.Y + bounds.Height / 2f;
			eml().TranslateTransform(x, y);
			eml().RotateTransform(-45f);
			eml().TranslateTransform(-x, -y);
			eml().DrawImage(image, bounds);
			eml().Restore(state);
		}
		image.Dispose();
	}
}
