/*
 * Paints table, cell, paragraph and plain rectangle borders and cell backgrounds from layout
 * items, and measures where a paragraph's content starts vertically. Each border side goes through
 * DrawBorderLine or DrawColoredBorderLine, which skip invisible borders and then draw either
 * through elf().hfb, when UsePsCoversion() is true, or through elw().DrawLine. DrawCellBackground
 * shrinks the cell's layout bounds before it fills them and stores the result in cell.Bounds.
 * InsetCellBounds moves a rectangle inward from the cell to the left and the cell above.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using LanvoDex.Graphics;
using System.Drawing.Imaging;
using WelriTec.Collections;
using System.Xml.Serialization;

internal partial class FontResolver : PageLayouter, IDisposable
{
	/// <summary>
	/// True only when the type, the color and the line width all match; the width is compared
	/// exactly, and System.Drawing color equality also compares how a color was named, so a named
	/// color and the same ARGB value differ.
	/// </summary>
	private bool BordersEquivalent(Border first, Border second)
	{
		bool result;
		if (first.BorderType != second.BorderType)
		{
			result = false;
		}
		else
		{
			if (first.Color != second.Color)
			{
				result = false;
			}
			else
			{
				if (first.LineWidth != second.LineWidth)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Starts from the item's top and returns it unchanged unless the item wraps a Paragraph that
	/// has no borders or for which pbc() is true.
	/// </summary>
	private float ComputeBorderOffset(LayoutItem item)
	{
		int stringKey = 16;
		float offset = item.itg().Top;
		if (!(item.itk() is Paragraph))
		{
			return offset;
		}
		if (!(item.itk() as Paragraph).Format.Borders.NoBorder && !(item.itk().__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).pbc())
		{
			return offset;
		}
		LayoutItem parent = item;
		// Leading children that match the key string and have no width push the offset to their
		// bottom, and the scan moves on to the first child that does not match.
		item = item.itl().iue(0);
		if (item.ite() == BookmarkStart.b("", stringKey) && FloatComparer.taldaren((double)item.itg().Width, 0d, 0.005) <= 0)
		{
			offset = item.itg().Bottom;
			int index = 1;
			int count = parent.itl().Count;
			while (index < count)
			{
				LayoutItem sibling = parent.itl().iue(index);
				if (sibling.ite() != BookmarkStart.b("", stringKey) || FloatComparer.taldaren((double)item.itg().Width, 0d, 0.005) > 0)
				{
					item = sibling;
					break;
				}
				offset = sibling.itg().Bottom;
				index++;
			}
		}
		if (item.itl().Count > 0 && item.itl().iue(0).itk() is DocumentElement2)
		{
			offset = item.itl().iue(0).itg().Y;
		}
		int childCount = item.itl().Count;
		// Text ranges, symbols, fragments of text ranges and inline pictures can only lower the
		// offset, to their own top; for example an offset of 50 and a TextRange at 42 give 42.
		for (int i = 0; i < childCount; i++)
		{
			LayoutItem2 element = item.itl().iue(i).itk();
			if (element is TextRange || element is Symbol || (element is TextFragment && (element as TextFragment).mku() is TextRange) || (element is DocPicture && (element as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline))
			{
				offset = System.Math.Min(offset, item.itl().iue(i).itg().Top);
			}
			else if (item.ite() == BookmarkStart.b("", stringKey) && item.itg().Width <= 0f)
			{
				offset = item.itg().Bottom;
			}
		}
		return offset;
	}

	/// <summary>
	/// Draws the sides in the order left, top, right, bottom along the item's layout bounds;
	/// DrawBorderLine drops any side that is not visible.
	/// </summary>
	private void DrawTableBorders(Borders borders, LayoutItem item)
	{
		RectangleF layoutBounds = item.itg();
		this.DrawBorderLine(borders.Left, new PointF(layoutBounds.Left, layoutBounds.Top), new PointF(layoutBounds.Left, layoutBounds.Bottom));
		this.DrawBorderLine(borders.Top, new PointF(layoutBounds.Left, layoutBounds.Top), new PointF(layoutBounds.Right, layoutBounds.Top));
		this.DrawBorderLine(borders.Right, new PointF(layoutBounds.Right, layoutBounds.Top), new PointF(layoutBounds.Right, layoutBounds.Bottom));
		this.DrawBorderLine(borders.Bottom, new PointF(layoutBounds.Left, layoutBounds.Bottom), new PointF(layoutBounds.Right, layoutBounds.Bottom));
	}

	private void DrawRectangleBorders(Borders borders, RectangleF bounds)
	{
		this.DrawBorderLine(borders.Left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
		this.DrawBorderLine(borders.Top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
		this.DrawBorderLine(borders.Right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
		this.DrawBorderLine(borders.Bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
	}

	/// <summary>
	/// Draws a one-unit black vertical line down the left edge of the item's bounds, from its
	/// top-left corner to its bottom-left corner.
	/// </summary>
	internal void DrawSeparatorLine(LayoutItem item)
	{
		Color black = Color.Black;
		PointF location = item.itg().Location;
		PointF pointF = new PointF(item.itg().X, item.itg().Bottom);
		if (this.UsePsCoversion())
		{
			this.elf().hfb(new Pen(black, 1f), location, pointF);
		}
		else
		{
			this.elw().DrawLine(new Pen(black, 1f), location, pointF);
		}
	}

	private void DrawBorderLine(Border border, PointF start, PointF end)
	{
		Pen pen = null;
		// Cleared borders are never drawn, and a None border is drawn only when HasNoneStyle is
		// false and LineWidth is above zero.
		if (border.BorderType != BorderStyle.Cleared)
		{
			if (border.BorderType != BorderStyle.None || (!border.HasNoneStyle && border.LineWidth > 0f))
			{
				pen = this.CreateBorderPen(border);
				if (this.UsePsCoversion())
				{
					this.elf().hfb(pen, start, end);
				}
				else
				{
					this.elw().DrawLine(pen, start, end);
				}
			}
		}
	}

	private void DrawColoredBorderLine(Border border, PointF start, PointF end, Color color)
	{
		Pen pen = null;
		if (border.BorderType != BorderStyle.Cleared)
		{
			// A None border is drawn here whenever HasNoneStyle is false, without a width check,
			// and the pen from CreateBorderPen is recolored with the given color before use.
			if (border.BorderType != BorderStyle.None || !border.HasNoneStyle)
			{
				pen = this.CreateBorderPen(border);
				pen.Color = color;
				if (this.UsePsCoversion())
				{
					this.elf().hfb(pen, start, end);
				}
				else
				{
					this.elw().DrawLine(pen, start, end);
				}
			}
		}
	}

	/// <summary>
	/// Rectangle.Ceiling rounds each value up, so (1.2, 3.7, 10.1, 5.0) becomes (2, 4, 11, 5); this
	/// always draws through elw(), and the pen is disposed in the finally block even if drawing
	/// throws.
	/// </summary>
	internal void DrawRectangleOutline(Color color, RectangleF bounds)
	{
		Pen pen = new Pen(color);
		try
		{
			this.elw().DrawRectangle(pen, Rectangle.Ceiling(bounds));
		}
		finally
		{
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}

	internal virtual void ApplyTableBorders(Table table, LayoutItem item)
	{
		// The table's own borders are drawn only when CellSpacingEx is above -1.
		if (table.TableFormat.CellSpacingEx > -1f)
		{
			this.DrawTableBorders(table.TableFormat.Borders, item);
		}
		// The first child's context is flagged with ped(true) and the last child's with pef(true);
		// with a single child, both flags land on the same context.
		if (item.itl().Count > 0)
		{
			(item.itl().iue(0).itk().__n6b86b273ff34fce19d6b804e() as CellContext).ped(true);
			(item.itl().iue(item.itl().Count - 1).itk().__n6b86b273ff34fce19d6b804e() as CellContext).pef(true);
		}
	}

	/// <summary>
	/// Does nothing at this level; derived layouters can override it to draw row borders.
	/// </summary>
	internal virtual void ApplyRowBorders(TableRow row, LayoutItem item)
	{
	}

	internal virtual void DrawCellBackground(TableCell cell, LayoutItem item)
	{
		int stringKey = 16;
		if (cell == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", stringKey));
		}
		if (item == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", stringKey));
		}
		RectangleF cellBounds = item.itg();
		if (item.ite() == BookmarkStart.b("", stringKey) && cellBounds.Width > 0f)
		{
			// Moves the right edge to isj(); for example X 10, Width 100 and isj() 105 give Width
			// 95.
			cellBounds.Width -= cellBounds.Right - item.isj();
		}
		float spacing = 0f;
		// A positive cell spacing is doubled and subtracted from each of the four inset values
		// below.
		if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			spacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
		}
		float top = (float)(item.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipd() - spacing);
		float bottom = (float)(item.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().iph() - spacing);
		float left = (float)(item.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipa() - spacing);
		float right = (float)(item.itk().__n6b86b273ff34fce19d6b804e().__ne29c9c180c6279b0b02abd6a().ipf() - spacing);
		// Insets the bounds by the four values; for example insets of 5 with spacing 1 take a
		// width of 100 down to 92, and an inset that is too large makes the rectangle empty, which
		// skips the fill.
		cellBounds = new RectangleF(cellBounds.X + left, cellBounds.Y + top, cellBounds.Width - left - right, cellBounds.Height - top - bottom);
		if (!cellBounds.IsEmpty)
		{
			cell.Bounds = cellBounds;
			// Text-box fill effects take priority over the cell's texture, and a plain back color
			// is used only when it is set and not fully transparent.
			if (cell.OwnerRow.OwnerTable.IsTextBox && cell.OwnerRow.OwnerTable.TextBoxFormat.FillEfects.ShapeType == ShapeType.TextBox && cell.OwnerRow.OwnerTable.TextBoxFormat.FillEfects.Type != BackgroundType.NoBackground)
			{
				TextBoxFormat textBoxFormat = cell.OwnerRow.OwnerTable.TextBoxFormat;
				this.PaintBackground(textBoxFormat.FillEfects, cellBounds);
			}
			else if (cell.TextureStyle != TextureStyle.TextureNone)
			{
				this.PaintTextureStyle(cell.CellFormat.TextureStyle, cell.CellFormat.ForeColor, cell.CellFormat.BackColor, cellBounds);
			}
			else
			{
				Color backColor = new Color();
				if (!cell.CellFormat.BackColor.IsEmpty)
				{
					backColor = cell.CellFormat.BackColor;
				}
				if (!backColor.IsEmpty && backColor.A != 0)
				{
					this.PaintCellBorders(backColor, cellBounds, cell);
				}
			}
		}
		if (item.itl().Count > 0)
		{
			// Paragraph back colors in the first child are painted over the cell background; a
			// framed paragraph uses its own bounds, and any other paragraph spans the cell width
			// from X + 0.5 at its own Y and height.
			for (int i = 0; i < item.itl().iue(0).itl().Count; i++)
			{
				Paragraph paragraph = item.itl().iue(0).itl().iue(i).itk() as Paragraph;
				if (paragraph != null && !paragraph.Format.BackColor.IsEmpty)
				{
					RectangleF paragraphBounds = RectangleF.Empty;
					if (paragraph.Format.IsFrame)
					{
						paragraphBounds = item.itl().iue(0).itl().iue(i).itg();
					}
					else
					{
						paragraphBounds = new RectangleF(item.itg().X + 0.5f, item.itl().iue(0).itl().iue(i).itg().Y, item.itg().Width, item.itl().iue(0).itl().iue(i).itg().Height);
					}
					this.eli(paragraph.Format.BackColor, paragraphBounds);
				}
			}
		}
	}

	private RectangleF InsetCellBounds(TableCell cell, RectangleF bounds)
	{
		RectangleF rectangleF = bounds;
		int cellIndex = cell.GetCellIndex();
		int rowIndex = cell.OwnerRow.GetRowIndex();
		TableCell previousCell = null;
		TableCell upperCell = null;
		Table ownerTable = cell.OwnerRow.OwnerTable;
		// The neighbour to the left comes from the same row, and the cell above is used only when
		// the upper row has a cell at the same index.
		if (ownerTable != null && cellIndex > 0)
		{
			previousCell = ownerTable.Rows[rowIndex].Cells[cellIndex - 1];
		}
		if (ownerTable != null && rowIndex > 0)
		{
			TableRow upperRow = ownerTable.Rows[rowIndex - 1];
			if (cellIndex < upperRow.Cells.Count)
			{
				upperCell = ownerTable.Rows[rowIndex - 1].Cells[cellIndex];
			}
		}
		if (previousCell != null)
		{
			CellLayout previousLayout = ((LayoutItem2)previousCell).__n6b86b273ff34fce19d6b804e() as CellLayout;
			// When agxr() is true for the left neighbour, the rectangle shifts right by agxm() ×
			// 0.65 and narrows by the same amount; for example agxm() 2 gives an offset of 1.3.
			if (previousLayout.agxr())
			{
				float offset = FloatComparer.taldaren(previousLayout.agxm() * 0.65f);
				rectangleF = new RectangleF(new PointF(FloatComparer.taldaren(rectangleF.X + offset), rectangleF.Y), new SizeF(FloatComparer.taldaren(rectangleF.Width - offset), rectangleF.Height));
			}
		}
		if (upperCell != null)
		{
			CellLayout upperLayout = ((LayoutItem2)upperCell).__n6b86b273ff34fce19d6b804e() as CellLayout;
			// When agxo() is true for the cell above, the top moves down by agxk() × 0.65 and the
			// height shrinks to match.
			if (upperLayout.agxo())
			{
				float offset = FloatComparer.taldaren(upperLayout.agxk() * 0.65f);
				rectangleF = new RectangleF(new PointF(rectangleF.X, FloatComparer.taldaren(rectangleF.Y + offset)), new SizeF(rectangleF.Width, FloatComparer.taldaren(rectangleF.Height - offset)));
			}
		}
		return rectangleF;
	}
}
