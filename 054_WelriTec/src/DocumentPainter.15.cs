/*
 * Paints borders, cell shading and backgrounds for laid-out blocks onto the inherited Canvas.
 * Border edges go through DrawBorderLine, which skips cleared or unset borders and draws with the
 * pen from CreateBorderPen; the element and rectangle helpers trace the left, top, right and
 * bottom edges in that order. DrawCell shrinks a cell block by per-side values read from its
 * layout info and stores the result on the cell. It then fills the cell with exactly one of the
 * text-box fill effects, a texture or a plain back colour, and afterwards paints paragraph shading
 * and any text-box picture. DrawBackground dispatches on the background type and scales a solid
 * colour's alpha by its opacity.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Only type, colour and width are compared; any other border property is ignored.
	/// </summary>
	private bool AreBordersEqual(Border first, Border second)
	{
		return first.BorderType == second.BorderType && first.Color == second.Color && first.LineWidth == second.LineWidth;
	}

	/// <summary>
	/// Non-paragraph blocks return their own top. For a paragraph, leading child lines that carry
	/// the label and have no positive width are skipped, and the bottom of the last skipped one is
	/// remembered. The first other line is then scanned, and the top of its first text range or
	/// inline picture is returned. If neither is found, the remembered value is returned.
	/// </summary>
	private float GetContentBottom(LayoutBlock block)
	{
		float bottom = block.Bounds().Top;
		if (!(block.Owner() is Paragraph))
		{
			return bottom;
		}
		LayoutBlock paragraphBlock = block;
		// Assumes the paragraph block has at least one child line; an empty child list throws
		// here.
		block = block.Children()[0];
		if (block.Label() == Spire.CompoundFile.Doc.ClipboardData.b("", 14) && block.Bounds().Width <= 0f)
		{
			bottom = block.Bounds().Bottom;
			int lineCount = paragraphBlock.Children().Count;
			for (int i = 1; i < lineCount; i++)
			{
				LayoutBlock line = paragraphBlock.Children()[i];
				if (line.Label() == Spire.CompoundFile.Doc.ClipboardData.b("", 14) && line.Bounds().Width <= 0f)
				{
					bottom = line.Bounds().Bottom;
				}
				else
				{
					block = line;
					break;
				}
			}
		}
		int itemCount = block.Children().Count;
		for (int j = 0; j < itemCount; j++)
		{
			LayoutBlock item = block.Children()[j];
			if (item.Owner() is TextRange)
			{
				return item.Bounds().Top;
			}
			// Pictures with any other wrapping style do not end the scan.
			if (item.Owner() is DocPicture && (item.Owner() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return item.Bounds().Top;
			}
			if (block.Label() == Spire.CompoundFile.Doc.ClipboardData.b("", 14) && block.Bounds().Width <= 0f)
			{
				bottom = block.Bounds().Bottom;
			}
		}
		return bottom;
	}

	private void DrawBordersForElement(Borders borders, LayoutBlock block)
	{
		RectangleF rectangleF = block.Bounds();
		DrawBorderLine(borders.Left, new PointF(rectangleF.Left, rectangleF.Top), new PointF(rectangleF.Left, rectangleF.Bottom));
		DrawBorderLine(borders.Top, new PointF(rectangleF.Left, rectangleF.Top), new PointF(rectangleF.Right, rectangleF.Top));
		DrawBorderLine(borders.Right, new PointF(rectangleF.Right, rectangleF.Top), new PointF(rectangleF.Right, rectangleF.Bottom));
		DrawBorderLine(borders.Bottom, new PointF(rectangleF.Left, rectangleF.Bottom), new PointF(rectangleF.Right, rectangleF.Bottom));
	}

	private void DrawBordersForRect(Borders borders, RectangleF bounds)
	{
		DrawBorderLine(borders.Left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
		DrawBorderLine(borders.Top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
		DrawBorderLine(borders.Right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
		DrawBorderLine(borders.Bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
	}

	/// <summary>
	/// Draws a one-pixel black vertical line down the block's left edge, from its top-left corner
	/// to its bottom-left corner.
	/// </summary>
	internal void DrawLeftLine(LayoutBlock block)
	{
		Color black = Color.Black;
		PointF pointF = block.Bounds().Location;
		PointF pointF2 = new PointF(block.Bounds().X, block.Bounds().Bottom);
		Canvas.DrawLine(new Pen(black), pointF, pointF2);
	}

	private void DrawBorderLine(Border border, PointF start, PointF end)
	{
		if (border.BorderType == BorderStyle.Cleared)
		{
			return;
		}
		// A None border is skipped when it is flagged HasNoneStyle or has no positive width, so an
		// unflagged None border with positive width still draws.
		if (border.BorderType == BorderStyle.None && (border.HasNoneStyle || border.LineWidth <= 0f))
		{
			return;
		}
		Pen pen = CreateBorderPen(border);
		Canvas.DrawLine(pen, start, end);
	}

	private void DrawColoredBorderLine(Border border, PointF start, PointF end, Color color)
	{
		if (border.BorderType == BorderStyle.Cleared)
		{
			return;
		}
		// Unlike DrawBorderLine, width is not checked here, so an unflagged None border of zero
		// width still reaches the pen.
		if (border.BorderType == BorderStyle.None && border.HasNoneStyle)
		{
			return;
		}
		Pen pen = CreateBorderPen(border);
		// The pen keeps the border's style and width; only its colour is replaced.
		pen.Color = color;
		Canvas.DrawLine(pen, start, end);
	}

	internal void DrawRectangleOutline(Color color, RectangleF bounds)
	{
		Pen pen = new Pen(color);
		try
		{
			// Rectangle.Ceiling rounds every component up, so (1.2, 3.5, 10.1, 4.0) becomes (2, 4,
			// 11, 4), shifting the outline right and down.
			Canvas.DrawRectangle(pen, Rectangle.Ceiling(bounds));
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	internal virtual void DrawTableBorders(Table table, LayoutBlock block)
	{
		// With cell spacing, the table outlines its own block. Otherwise it only calls aot(true)
		// on the first child's cell layout info and aov(true) on the last; a single child receives
		// both calls.
		if (table.TableFormat.CellSpacing > 0f)
		{
			DrawBordersForElement(table.TableFormat.Borders, block);
		}
		else if (block.Children().Count > 0)
		{
			(block.Children()[0].Owner().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo).aot(true);
			(block.Children()[block.Children().Count - 1].Owner().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo).aov(true);
		}
	}

	/// <summary>
	/// Empty here; because it is virtual, a derived painter may supply row drawing.
	/// </summary>
	internal virtual void DrawTableRow(TableRow row, LayoutBlock block)
	{
	}

	internal virtual void DrawCell(TableCell cell, LayoutBlock block)
	{
		if (cell == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 17));
		}
		if (block == null)
		{
			throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 17));
		}
		RectangleF bounds = block.Bounds();
		if (block.Label() == Spire.CompoundFile.Doc.ClipboardData.b("", 17) && bounds.Width > 0f)
		{
			bounds.Width -= bounds.Right - block.Padding();
		}
		// Spacing is doubled before it is subtracted from each side, so a CellSpacing of 1.5
		// removes 3 from every side value.
		float spacing = 0f;
		if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
		{
			spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
		}
		float top = (float)(block.Owner().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().udg() - spacing);
		float bottom = (float)(block.Owner().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().udh() - spacing);
		float left = (float)(block.Owner().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().ude() - spacing);
		float right = (float)(block.Owner().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().udf() - spacing);
		// Example with zero spacing: bounds (10, 20, 100, 50) with left 2, right 3, top 1 and
		// bottom 4 becomes (12, 21, 95, 45).
		bounds = new RectangleF(bounds.X + left, bounds.Y + top, bounds.Width - left - right, bounds.Height - top - bottom);
		// Empty bounds skip storing and filling, but the paragraph shading and picture steps below
		// still run.
		if (!bounds.IsEmpty)
		{
			cell.Bounds = bounds;
			// Requires the cell's grandparent to be a Table; the as cast yields null otherwise.
			Table ownerTable = cell.Owner.Owner as Table;
			if (ownerTable.IsTextBox && ownerTable.TextBoxFormat.FillEfects.Type != BackgroundType.NoBackground)
			{
				TextBoxFormat textBoxFormat = ownerTable.TextBoxFormat;
				DrawBackground(textBoxFormat.FillEfects, bounds);
			}
			else if (cell.TextureStyle != TextureStyle.TextureNone)
			{
				PaintTexture(cell.CellFormat.TextureStyle, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, bounds);
			}
			else
			{
				Color backColor = default(Color);
				if (!cell.CellFormat.BackColor.IsEmpty)
				{
					backColor = cell.CellFormat.BackColor;
				}
				// An unset colour or one with zero alpha paints nothing.
				if (!backColor.IsEmpty && backColor.A != 0)
				{
					FillCellBackground(backColor, bounds, cell);
				}
			}
		}
		if (block.Children().Count > 0)
		{
			// Only children of the cell block's first child are checked for shading.
			for (int i = 0; i < block.Children()[0].Children().Count; i++)
			{
				LayoutBlock child = block.Children()[0].Children()[i];
				Paragraph paragraph = child.Owner() as Paragraph;
				if (paragraph == null || paragraph.Format.BackColor.IsEmpty)
				{
					continue;
				}
				RectangleF paragraphBounds;
				if (paragraph.Format.IsFrame)
				{
					paragraphBounds = child.Bounds();
				}
				else
				{
					// Non-frame shading spans the full width of the cell block, shifted 0.5 to the
					// right, over the paragraph's own vertical extent.
					paragraphBounds = new RectangleF(block.Bounds().X + 0.5f, child.Bounds().Y, block.Bounds().Width, child.Bounds().Height);
				}
				Canvas.FillRectangle(new SolidBrush(paragraph.Format.BackColor), paragraphBounds);
			}
		}
		if (IsPictureTextBoxCell(cell))
		{
			Canvas.DrawImage((cell.Owner.Owner as Table).TextBoxFormat.FillEfects.Picture, block.Bounds());
		}
	}

	private void FillCellBackground(Color color, RectangleF bounds, TableCell cell)
	{
		// The loop stops at the nearest earlier sibling whose HorizontalMerge is not Continue, or
		// at null if every earlier sibling continues a merge or none exists.
		TableCell previousCell = cell;
		while (previousCell != null)
		{
			previousCell = previousCell.PreviousSibling as TableCell;
			if (previousCell == null || previousCell.CellFormat.HorizontalMerge != CellMerge.Continue)
			{
				break;
			}
		}
		if (previousCell != null)
		{
			bool adjustLeft = (((LayoutItem)previousCell).__n6b86b273ff34fce19d6b804e() as TableCell.f).anj();
			float offset = (((LayoutItem)previousCell).__n6b86b273ff34fce19d6b804e() as TableCell.f).ane();
			RectangleF previousBounds = previousCell.Bounds;
			// Example: previous right edge 100, offset 0.5 and bounds.X 99 give newLeft 100.5 and
			// shift 1.5. The width shrinks by 1.5, so the right edge stays where it was.
			float newLeft = previousBounds.Right + offset;
			if (adjustLeft && newLeft != bounds.Left)
			{
				float shift = newLeft - bounds.X;
				bounds = new RectangleF(newLeft, bounds.Y, bounds.Width - shift, bounds.Height);
			}
		}
		Canvas.FillRectangle(new SolidBrush(color), bounds);
		// halfWidth is half the thicker of the top and bottom border widths; widths 3 and 1 give
		// 1.5.
		float halfWidth = Math.Max(cell.CellFormat.Borders.Top.LineWidth / 2f, cell.CellFormat.Borders.Bottom.LineWidth / 2f);
		int cellIndex = cell.GetCellIndex();
		// The first cell with a cleared left border, and below it the last cell with a cleared
		// right border, get an extra strip of halfWidth so the fill extends outward past that
		// edge.
		if (cellIndex == 0 && cell.CellFormat.Borders.Left.BorderType == BorderStyle.Cleared)
		{
			Canvas.FillRectangle(new SolidBrush(color), new RectangleF(bounds.X - halfWidth, bounds.Y, halfWidth, bounds.Height));
		}
		if (cellIndex == cell.OwnerRow.Cells.Count - 1 && cell.CellFormat.Borders.Right.BorderType == BorderStyle.Cleared)
		{
			Canvas.FillRectangle(new SolidBrush(color), new RectangleF(bounds.Right, bounds.Y, halfWidth, bounds.Height));
		}
	}

	private void DrawBackground(Background background, RectangleF bounds)
	{
		switch (background.Type)
		{
		case BackgroundType.Gradient:
			FillGradientRectangle(background.Gradient, bounds);
			break;
		case BackgroundType.Picture:
			DrawEmptyBackground(background, bounds);
			break;
		case BackgroundType.Texture:
			DrawNoBackground(background, bounds);
			break;
		case BackgroundType.Color:
			// Zero or negative opacity paints nothing. Opacity in (0, 1] scales alpha with
			// truncation, so A 255 at 0.5 becomes 127; opacity above 1 keeps the original alpha.
			if (background.Opacity > 0f)
			{
				Color color = background.Color;
				int alpha = color.A;
				if (background.Opacity <= 1f)
				{
					alpha = (int)(color.A * background.Opacity);
				}
				if (alpha != color.A)
				{
					color = Color.FromArgb(alpha, color.R, color.G, color.B);
				}
				FillColorRectangle(color, bounds);
			}
			break;
		}
	}

	private void FillColorRectangle(Color color, RectangleF bounds)
	{
		Canvas.FillRectangle(new SolidBrush(color), bounds);
	}

	private void FillGradientRectangle(BackgroundGradient gradient, RectangleF bounds)
	{
		// Blends from Color1 at the left edge of the bounds to Color2 at the right edge.
		LinearGradientBrush brush = new LinearGradientBrush(bounds, gradient.Color1, gradient.Color2, LinearGradientMode.Horizontal);
		Canvas.FillRectangle(brush, bounds);
	}

	private void DrawEmptyBackground(Background background, RectangleF bounds)
	{
	}

	private void DrawNoBackground(Background background, RectangleF bounds)
	{
	}
}
