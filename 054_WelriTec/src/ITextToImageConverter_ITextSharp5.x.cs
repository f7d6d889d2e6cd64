/*
 * Draws table, cell and paragraph borders and backgrounds, sending each line to either a canvas or
 * a Graphics surface depending on IsCanvasMode. Single edges go through DrawBorderSegment or
 * DrawColoredBorderSegment, which build a pen with CreateBorderPen; the cell and rectangle helpers
 * split one rectangle into four such edges. ApplyTableLayout draws table borders and flags the
 * first and last rows. ApplyCellLayout insets the cell by its paddings, fills the cell background,
 * then fills paragraph backgrounds. ComputeBorderExtent finds the top y at which a paragraph's
 * border starts, and ComputeCellBounds trims a cell rectangle against its left and upper
 * neighbours.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ParagraphLayouter : RendererBase, System.IDisposable
{
	/// <summary>
	/// Two borders count as equal when type, color and line width match; no other property is
	/// compared.
	/// </summary>
	private bool BordersEqual(WelriTec.Formatting.Border A_0, WelriTec.Formatting.Border A_1)
	{
		return A_0.BorderType == A_1.BorderType && A_0.Color == A_1.Color && A_0.LineWidth == A_1.LineWidth;
	}

	/// <summary>
	/// Starts from the block's top and returns it unchanged for non-paragraph owners; otherwise it
	/// scans the first line's children for a higher top.
	/// </summary>
	private float ComputeBorderExtent(LayoutBlock A_0)
	{
		float num = A_0.Bounds().Top;
		if (!(A_0.Owner() is Paragraph))
		{
			return num;
		}
		// A paragraph that has borders but whose layout info says not to draw the top border keeps
		// the block's top.
		if (!(A_0.Owner() as Paragraph).Format.Borders.NoBorder && !(A_0.Owner().GetLayoutInfo() as ParagraphLayoutInfo).DrawTopBorder)
		{
			return num;
		}
		// parentBlock holds on to the paragraph block, because A_0 is rebound to its first child
		// and the loop below still needs the parent's other children.
		LayoutBlock parentBlock = A_0;
		A_0 = A_0.Children().ItemAt(0);
		// A first child with this label and a width within 0.005 of zero counts as empty: num
		// moves to its bottom, and the loop moves on through the following children until one
		// fails the test and becomes A_0.
		if (A_0.Label == BookmarkStart.DecryptString("", 9) && FloatComparer.Compare((double)A_0.Bounds().Width, 0.0, 0.005) <= 0)
		{
			num = A_0.Bounds().Bottom;
			int num2 = 1;
			int count = parentBlock.Children().Count;
			while (num2 < count)
			{
				LayoutBlock nextBlock = parentBlock.Children().ItemAt(num2);
				if (nextBlock.Label != BookmarkStart.DecryptString("", 9) || FloatComparer.Compare((double)A_0.Bounds().Width, 0.0, 0.005) > 0)
				{
					A_0 = nextBlock;
					break;
				}
				num = nextBlock.Bounds().Bottom;
				num2++;
			}
		}
		// When the chosen line starts with a shape, that shape's Y replaces num outright.
		if (A_0.Children().Count > 0 && A_0.Children().ItemAt(0).Owner() is ShapeLayout)
		{
			num = A_0.Children().ItemAt(0).Bounds().Y;
		}
		int num4 = 0;
		int count3 = A_0.Children().Count;
		// Text ranges, symbols, drawing shapes inside a text range and inline pictures can only
		// raise the start: with num 100 and child tops 102 and 98, Math.Min leaves 98.
		while (num4 < count3)
		{
			LayoutElement2 element = A_0.Children().ItemAt(num4).Owner();
			if (element is WelriTec.Fields.TextRange || element is WelriTec.Fields.Symbol || (element is DrawingShape && (element as DrawingShape).ParentObject is WelriTec.Fields.TextRange) || (element is WelriTec.Fields.DocPicture && (element as WelriTec.Fields.DocPicture).TextWrappingStyle == TextWrappingStyle.Inline))
			{
				num = Math.Min(num, A_0.Children().ItemAt(num4).Bounds().Top);
			}
			else if (A_0.Label == BookmarkStart.DecryptString("", 9) && A_0.Bounds().Width <= 0f)
			{
				num = A_0.Bounds().Bottom;
			}
			num4++;
		}
		return num;
	}

	/// <summary>
	/// The four edges share corner points, and each edge is drawn with its own border from A_0;
	/// DrawRectangleBorders does the same for a plain rectangle.
	/// </summary>
	private void DrawCellBorders(Borders A_0, LayoutBlock A_1)
	{
		RectangleF rectangleF = A_1.Bounds();
		this.DrawBorderSegment(A_0.Left, new PointF(rectangleF.Left, rectangleF.Top), new PointF(rectangleF.Left, rectangleF.Bottom));
		this.DrawBorderSegment(A_0.Top, new PointF(rectangleF.Left, rectangleF.Top), new PointF(rectangleF.Right, rectangleF.Top));
		this.DrawBorderSegment(A_0.Right, new PointF(rectangleF.Right, rectangleF.Top), new PointF(rectangleF.Right, rectangleF.Bottom));
		this.DrawBorderSegment(A_0.Bottom, new PointF(rectangleF.Left, rectangleF.Bottom), new PointF(rectangleF.Right, rectangleF.Bottom));
	}

	private void DrawRectangleBorders(Borders A_0, RectangleF A_1)
	{
		this.DrawBorderSegment(A_0.Left, new PointF(A_1.Left, A_1.Top), new PointF(A_1.Left, A_1.Bottom));
		this.DrawBorderSegment(A_0.Top, new PointF(A_1.Left, A_1.Top), new PointF(A_1.Right, A_1.Top));
		this.DrawBorderSegment(A_0.Right, new PointF(A_1.Right, A_1.Top), new PointF(A_1.Right, A_1.Bottom));
		this.DrawBorderSegment(A_0.Bottom, new PointF(A_1.Left, A_1.Bottom), new PointF(A_1.Right, A_1.Bottom));
	}

	/// <summary>
	/// Draws a 1-point black vertical line down the block's left edge, from its top to its bottom.
	/// </summary>
	internal void DrawLeadingLine(LayoutBlock A_0)
	{
		Color black = Color.Black;
		PointF location = A_0.Bounds().Location;
		PointF pointF = new PointF(A_0.Bounds().X, A_0.Bounds().Bottom);
		if (this.IsCanvasMode())
		{
			this.GetCanvas().DrawLine(new Pen(black, 1f), location, pointF);
		}
		else
		{
			this.GetGraphics().DrawLine(new Pen(black, 1f), location, pointF);
		}
	}

	private void DrawBorderSegment(WelriTec.Formatting.Border A_0, PointF A_1, PointF A_2)
	{
		// Cleared borders never draw; a None-style border draws only when HasNoneStyle is false
		// and its width is above zero.
		if (A_0.BorderType != BorderStyle.Cleared)
		{
			if (A_0.BorderType != BorderStyle.None || (!A_0.HasNoneStyle && A_0.LineWidth > 0f))
			{
				Pen pen = this.CreateBorderPen(A_0);
				if (this.IsCanvasMode())
				{
					this.GetCanvas().DrawLine(pen, A_1, A_2);
				}
				else
				{
					this.GetGraphics().DrawLine(pen, A_1, A_2);
				}
			}
		}
	}

	private void DrawColoredBorderSegment(WelriTec.Formatting.Border A_0, PointF A_1, PointF A_2, Color A_3)
	{
		if (A_0.BorderType != BorderStyle.Cleared)
		{
			// Unlike DrawBorderSegment, the width is not checked here, and the pen color is
			// replaced by A_3.
			if (A_0.BorderType != BorderStyle.None || !A_0.HasNoneStyle)
			{
				Pen pen = this.CreateBorderPen(A_0);
				pen.Color = A_3;
				if (this.IsCanvasMode())
				{
					this.GetCanvas().DrawLine(pen, A_1, A_2);
				}
				else
				{
					this.GetGraphics().DrawLine(pen, A_1, A_2);
				}
			}
		}
	}

	/// <summary>
	/// Rectangle.Ceiling rounds X, Y, width and height up one by one, so (1.2, 3.5, 10.1, 4)
	/// becomes (2, 4, 11, 4); this method always draws on the Graphics, never on the canvas.
	/// </summary>
	internal void DrawRectangleOutline(Color A_0, RectangleF A_1)
	{
		using (Pen pen = new Pen(A_0))
		{
			this.GetGraphics().DrawRectangle(pen, Rectangle.Ceiling(A_1));
		}
	}

	internal virtual void ApplyTableLayout(Table A_0, LayoutBlock A_1)
	{
		// Any spacing above -1, including 0, draws the table's borders around the whole block.
		if (A_0.TableFormat.CellSpacingEx > -1f)
		{
			this.DrawCellBorders(A_0.TableFormat.Borders, A_1);
		}
		// With a single row, both the first-row and last-row flags land on the same row.
		if (A_1.Children().Count > 0)
		{
			(A_1.Children().ItemAt(0).Owner().GetLayoutInfo() as CellBorderState).SetIsFirstRow(true);
			(A_1.Children().ItemAt(A_1.Children().Count - 1).Owner().GetLayoutInfo() as CellBorderState).SetIsLastRow(true);
		}
	}

	internal virtual void ApplyRowLayout(TableRow A_0, LayoutBlock A_1)
	{
	}

	internal virtual void ApplyCellLayout(TableCell A_0, LayoutBlock A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("cell");
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(BookmarkStart.DecryptString("", 15));
		}
		RectangleF rectangleF = A_1.Bounds();
		if (A_1.Label == BookmarkStart.DecryptString("", 15) && rectangleF.Width > 0f)
		{
			rectangleF.Width -= rectangleF.Right - A_1.Ascent();
		}
		// When spacing is positive, twice its value comes off each padding before the inset, so
		// spacing 1 and top padding 5 move the top down by 3.
		float num3 = 0f;
		if (A_0.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
		{
			num3 = A_0.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
		}
		float num4 = (float)(A_1.Owner().GetLayoutInfo().Paddings().Top() - num3);
		float num5 = (float)(A_1.Owner().GetLayoutInfo().Paddings().Bottom() - num3);
		float num6 = (float)(A_1.Owner().GetLayoutInfo().Paddings().Left() - num3);
		float num7 = (float)(A_1.Owner().GetLayoutInfo().Paddings().Right() - num3);
		rectangleF = new RectangleF(rectangleF.X + num6, rectangleF.Y + num4, rectangleF.Width - num6 - num7, rectangleF.Height - num4 - num5);
		// An empty result leaves the cell bounds unchanged and draws no cell background, but
		// paragraph backgrounds below are still filled.
		if (!rectangleF.IsEmpty)
		{
			A_0.Bounds = rectangleF;
			// Order of precedence: a text-box fill, then a texture, then a solid back color whose
			// alpha is not zero.
			if (A_0.OwnerRow.OwnerTable.IsTextBox && A_0.OwnerRow.OwnerTable.TextBoxFormat.FillEfects.ShapeType == ShapeType.TextBox && A_0.OwnerRow.OwnerTable.TextBoxFormat.FillEfects.Type != BackgroundType.NoBackground)
			{
				WelriTec.Formatting.TextBoxFormat textBoxFormat = A_0.OwnerRow.OwnerTable.TextBoxFormat;
				this.DrawBackground(textBoxFormat.FillEfects, rectangleF);
			}
			else if (A_0.TextureStyle != TextureStyle.TextureNone)
			{
				this.DrawTextureWithPercent(A_0.CellFormat.TextureStyle, A_0.CellFormat.ForeColor, A_0.CellFormat.BackColor, rectangleF);
			}
			else
			{
				Color backColor = A_0.CellFormat.BackColor;
				if (!backColor.IsEmpty && backColor.A != 0)
				{
					this.DrawCellBorders(backColor, rectangleF, A_0);
				}
			}
		}
		// Only paragraphs directly under the first child are filled; non-frame paragraphs span the
		// block's full width shifted 0.5 to the right, while frames use their own bounds.
		if (A_1.Children().Count > 0)
		{
			int num = 0;
			while (num < A_1.Children().ItemAt(0).Children().Count)
			{
				LayoutBlock childBlock = A_1.Children().ItemAt(0).Children().ItemAt(num);
				Paragraph paragraph = childBlock.Owner() as Paragraph;
				if (paragraph != null && !paragraph.Format.BackColor.IsEmpty)
				{
					RectangleF empty2 = RectangleF.Empty;
					if (!paragraph.Format.IsFrame)
					{
						empty2 = new RectangleF(A_1.Bounds().X + 0.5f, childBlock.Bounds().Y, A_1.Bounds().Width, childBlock.Bounds().Height);
					}
					else
					{
						empty2 = childBlock.Bounds();
					}
					this.FillSolidRectangle(paragraph.Format.BackColor, empty2);
				}
				num++;
			}
		}
	}

	/// <summary>
	/// A_1 is trimmed on the left when the left neighbour's borders are resolved, and on the top
	/// when the upper neighbour continues a horizontal merge.
	/// </summary>
	private RectangleF ComputeCellBounds(TableCell A_0, RectangleF A_1)
	{
		RectangleF rectangleF = A_1;
		int cellIndex = A_0.GetCellIndex();
		int rowIndex = A_0.OwnerRow.GetRowIndex();
		TableCell tableCell = null;
		TableCell upperCell = null;
		Table ownerTable = A_0.OwnerRow.OwnerTable;
		if (ownerTable != null && cellIndex > 0)
		{
			tableCell = ownerTable.Rows[rowIndex].Cells[cellIndex - 1];
		}
		if (ownerTable != null && rowIndex > 0)
		{
			TableRow tableRow = ownerTable.Rows[rowIndex - 1];
			// The upper row may have fewer cells, so the same index is used only when it exists
			// there.
			if (cellIndex < tableRow.Cells.Count)
			{
				upperCell = ownerTable.Rows[rowIndex - 1].Cells[cellIndex];
			}
		}
		if (tableCell != null)
		{
			CellLayout cellLayout = ((LayoutElement2)tableCell).GetLayoutInfo() as CellLayout;
			if (cellLayout.IsBordersResolved)
			{
				// With PaddingBottom 20 the offset is 13: X moves right by 13 and the width
				// shrinks by 13, so the right edge stays put.
				float num = NumericHelper.Round(cellLayout.PaddingBottom * 0.65f);
				rectangleF = new RectangleF(new PointF(NumericHelper.Round(rectangleF.X + num), rectangleF.Y), new SizeF(NumericHelper.Round(rectangleF.Width - num), rectangleF.Height));
			}
		}
		if (upperCell != null)
		{
			CellLayout cellLayout2 = ((LayoutElement2)upperCell).GetLayoutInfo() as CellLayout;
			// Same 0.65 factor, applied to the upper cell's PaddingRight, moves the top down and
			// shrinks the height by that amount.
			if (cellLayout2.IsHorizontalMergeContinue)
			{
				float num2 = NumericHelper.Round(cellLayout2.PaddingRight * 0.65f);
				rectangleF = new RectangleF(new PointF(rectangleF.X, NumericHelper.Round(rectangleF.Y + num2)), new SizeF(rectangleF.Width, NumericHelper.Round(rectangleF.Height - num2)));
			}
		}
		return rectangleF;
	}
}
