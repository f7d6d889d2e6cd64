/*
 * Computes where a positioned table or text-box table sits and writes the result back into the
 * caller's rectangle through the ref parameter. Text boxes inside shapes take their bounds
 * straight from the text box format and return early. Otherwise the vertical offset is applied by
 * vertical relation (skipped when rhq is set), then the horizontal position by horizontal relation
 * and alignment. Height is then corrected for upward moves, negative tops are clamped, and some
 * page-aligned tables take the context height. Offsets and relations are read from
 * Renderer().TablePosition, which the in-shape, non-group path also writes to.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class TableRowLayout : LayoutBase2
{
	/// <summary>
	/// On entry rect holds the available area and on exit the computed bounds; margins supplies the
	/// top and left edges used by the Margin relations.
	/// </summary>
	private void ComputeTextBoxBounds(Table table, MarginsF margins, ref RectangleF rect)
	{
		if (table.IsTextBox && table.TextBoxFormat.IsInShape)
		{
			if (table.TextBoxFormat.IsInGroupShape)
			{
				// In a group shape the bounds are the group start plus the text box's own
				// position, e.g. start (100,50) with positions (10,20) gives (110,70).
				PointF groupStart = table.TextBoxFormat.StartPoint;
				rect = new RectangleF(groupStart.X + table.TextBoxFormat.HorizontalPosition, groupStart.Y + table.TextBoxFormat.VerticalPosition, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
				return;
			}
			PointF startPoint = table.TextBoxFormat.StartPoint;
			rect = new RectangleF(startPoint.X, startPoint.Y, table.TextBoxFormat.Width, table.TextBoxFormat.Height);
			// This changes the shared TablePosition object, so later readers of
			// Renderer().TablePosition see the Paragraph relation for this text box.
			Renderer().TablePosition.VertRelationTo = VerticalRelation.Paragraph;
			return;
		}

		// Kept so the final step can grow Height by however far the top moved up.
		float originalY = rect.Y;
		RowFormat.TablePositioning position = Renderer().TablePosition;
		// When rhq is true the whole vertical step is skipped and rect.Y stays as passed in; the
		// horizontal step still runs.
		if (!rhq)
		{
			switch (position.VertRelationTo)
			{
			case VerticalRelation.Margin:
				// With an absolute vertical alignment set, the Margin and Page cases leave Y
				// unchanged.
				if (position.VertPositionAbs == VerticalPosition.None)
				{
					if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
					{
						// Negative offsets are clamped, so Y never goes above rect.Y -
						// margins.Top; e.g. rect.Y 200, Top 72, offset -10 gives 118, which is
						// below 128, so Y becomes 128.
						float offsetY = rect.Y - margins.Top + position.VertPositionEx;
						if (offsetY < rect.Y - margins.Top)
						{
							rect.Y = rect.Y - margins.Top;
						}
						else
						{
							rect.Y = offsetY;
						}
					}
					else if (table.Owner is TableCell)
					{
						rect.Y += position.VertPositionEx;
					}
					else if (table.IsTextBox && table.IsTextBoxInTable && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
					{
						rect.Y = rect.Y - margins.Top + position.VertPositionEx;
					}
					else if (!(oxc as LayoutContext2).gns() && table.IsTextBox)
					{
						// The top is the larger of liq() and the top margin, so the offset is
						// never measured from above the margin.
						float top = Math.Max(oxl().eij().liq(), margins.Top);
						rect.Y = top + position.VertPositionEx;
					}
					else
					{
						rect.Y = margins.Top + position.VertPositionEx;
					}
				}
				break;
			case VerticalRelation.Page:
				if (position.VertPositionAbs == VerticalPosition.None)
				{
					if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
					{
						// For a nested table the current Y has the top margin removed before
						// adding the offset.
						rect.Y = rect.Y - margins.Top + position.VertPositionEx;
					}
					else if (table.IsTextBox && table.IsTextBoxInTable && table.TextBoxFormat.IsAllowInCell && !(table.Owner.Owner.Owner.Owner as Table).IsSDTTable)
					{
						// The outer table's TableBounds.Y is the base, so the offset is taken from
						// that table's top.
						RectangleF tableBounds = (table.Owner.Owner.Owner.Owner as Table).TableBounds;
						rect.Y = tableBounds.Y - margins.Top + position.VertPositionEx;
					}
					else
					{
						// A top-level table's Y is the offset itself, measured from the page top.
						rect.Y = position.VertPositionEx;
					}
				}
				break;
			case VerticalRelation.Paragraph:
				if (table.IsTextBox)
				{
					Paragraph paragraph = table.TextBoxFormat.OwnerBase.OwnerBase as Paragraph;
					// The base is pcj() from the owning paragraph's layout info.
					rect.Y = (((IHasIdentity)paragraph).Identity() as ParagraphLayoutInfo).pcj() + position.VertPositionEx;
				}
				else if (table.Owner is TableCell)
				{
					CellPropertyHolder cellInfo = (table.Owner as IHasIdentity).Identity() as CellPropertyHolder;
					RectangleF cellBounds = cellInfo.agya();
					float cellTop = cellBounds.Y;
					float targetY = rect.Y + position.VertPositionEx;
					// A target above the cell top is pushed down to the cell top, and Height
					// shrinks by the same amount; e.g. Y 100, cell top 110, offset 5: target 105,
					// so offset 10, Y 110, Height minus 10.
					if (targetY >= cellTop)
					{
						rect.Y += position.VertPositionEx;
						rect.Height -= position.VertPositionEx;
					}
					else
					{
						float offset = position.VertPositionEx + (cellTop - targetY);
						rect.Y += offset;
						rect.Height -= offset;
					}
				}
				else
				{
					// Height is reduced by the offset so the bottom edge stays put.
					rect.Y += position.VertPositionEx;
					rect.Height -= position.VertPositionEx;
				}
				break;
			}
		}

		if (table.IsTextBox && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Character)
		{
			// The horizontal offset is set first; the relation switch below may still override it.
			rect.X = position.HorizPositionEx;
		}

		switch (position.HorizRelationTo)
		{
		case HorizontalRelation.Column:
			// A nonzero horizontal offset wins over any alignment in the Column relation.
			if (position.HorizPositionEx != 0f)
			{
				if (table.IsTextBoxInTable)
				{
					TableCell ownerCell = table.TextBox.OwnerParagraph.Owner as TableCell;
					RectangleF ownerCellBounds = (ownerCell.hk as CellPropertyHolder).agya();
					rect.X = ownerCellBounds.X + position.HorizPositionEx;
				}
				else if (table.IsTextBox)
				{
					bool found = false;
					// lhj fills found; its X is used only when nonzero and found stays false.
					float paragraphX = oxl().eij().lhj(table.TextBox.OwnerParagraph, new PointF(rect.X, rect.Y), oxl(), default(PointF), ref found);
					if (paragraphX != 0f && !found)
					{
						rect.X = paragraphX + position.HorizPositionEx;
					}
					else if ((oxc as LayoutContext2).gns())
					{
						rect.X += position.HorizPositionEx;
					}
					else
					{
						PointF origin = oxl().elz().__n5feceb66ffc86f38d952786c().eig();
						rect.X = origin.X + position.HorizPositionEx;
					}
				}
				else
				{
					rect.X += position.HorizPositionEx;
				}
			}
			else
			{
				switch (position.HorizPositionAbs)
				{
				case HorizontalPosition.None:
				case HorizontalPosition.Left:
				{
					if (table.IsTextBox && table.IsTextBoxInTable)
					{
						// Only a positive first-line indent is subtracted; e.g. offset 20 and
						// indent 10 moves X by 10.
						float indent = 0f;
						if (table.TextBox.OwnerParagraph != null && table.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f)
						{
							indent = table.TextBox.OwnerParagraph.Format.FirstLineIndent;
						}
						rect.X += position.HorizPositionEx - indent;
					}
					else if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
					{
						float shiftedX = rect.X + position.HorizPositionEx;
						// CellSpan() limits how far left the table may move; shifts beyond it are
						// clamped to rect.X - CellSpan().
						if (shiftedX < rect.X - CellSpan())
						{
							rect.X = rect.X - CellSpan();
						}
						else
						{
							rect.X = shiftedX;
						}
					}
					else if (table.Owner is TableCell)
					{
						rect.X = rect.X + position.HorizPositionEx;
					}
					else if (table.IsTextBox)
					{
						rect.X = margins.Left + position.HorizPositionEx;
					}
					else
					{
						// The table's left padding is subtracted after margin, indent and offset
						// are summed.
						rect.X = margins.Left + table.IndentFromLeft + position.HorizPositionEx - table.TableFormat.Paddings.Left;
					}
					break;
				}
				case HorizontalPosition.Center:
				{
					// Inside a cell the centering origin is rect.X; otherwise it is the left
					// margin.
					float left = table.Owner is TableCell ? rect.X : margins.Left;
					if (table.PreferredTableWidth.vph() == ImageKind.Percentage)
					{
						// vpg() is treated as a percentage of rect.Width, and half the remainder
						// goes left; e.g. width 400 at 50% gives left + 100.
						rect.X = left + rect.Width * (100f - table.PreferredTableWidth.vpg()) / 100f / 2f;
					}
					else if (table.LayoutWidth != 0f)
					{
						// A fixed width centers within the section's client width when bzv()
						// returns a section, else within rect.Width; a zero LayoutWidth leaves X
						// unchanged.
						Section section = grid.bzv();
						if (section == null)
						{
							rect.X = left + (rect.Width - table.LayoutWidth) / 2f;
						}
						else
						{
							rect.X = left + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
						}
					}
					break;
				}
				case HorizontalPosition.Right:
					if (table.PreferredTableWidth.vph() == ImageKind.Percentage)
					{
						// The table's right edge is aligned with rect.Right; e.g. X 0, width 500
						// at 40% gives X 300.
						rect.X = rect.Right - rect.Width * table.PreferredTableWidth.vpg() / 100f;
					}
					else if (table.LayoutWidth != 0f)
					{
						// Right padding is added back after subtracting the layout width.
						rect.X = rect.Right - table.LayoutWidth + table.TableFormat.Paddings.Right;
					}
					break;
				}
			}
			break;
		case HorizontalRelation.Margin:
			// A text box inside a table uses the indent rule regardless of alignment.
			if (table.IsTextBoxInTable)
			{
				float indent = 0f;
				if (table.TextBox.OwnerParagraph != null && table.TextBox.OwnerParagraph.Format.FirstLineIndent > 0f)
				{
					indent = table.TextBox.OwnerParagraph.Format.FirstLineIndent;
				}
				rect.X += position.HorizPositionEx - indent;
			}
			else
			{
				switch (position.HorizPositionAbs)
				{
				case HorizontalPosition.None:
				case HorizontalPosition.Left:
				{
					if (table.Owner is TableCell && !(table.Owner.Owner.Owner as Table).IsSDTTable)
					{
						float shiftedX = rect.X + position.HorizPositionEx;
						if (shiftedX < rect.X - CellSpan())
						{
							rect.X = rect.X - CellSpan();
						}
						else
						{
							rect.X = shiftedX;
						}
					}
					else if (table.Owner is TableCell)
					{
						rect.X = rect.X + position.HorizPositionEx;
					}
					else if (table.IsTextBox)
					{
						rect.X = margins.Left + position.HorizPositionEx;
					}
					else
					{
						rect.X = margins.Left + table.IndentFromLeft + position.HorizPositionEx - table.TableFormat.Paddings.Left;
					}
					break;
				}
				case HorizontalPosition.Center:
				{
					float left = table.Owner is TableCell ? rect.X : margins.Left;
					if (table.PreferredTableWidth.vph() == ImageKind.Percentage)
					{
						rect.X = left + rect.Width * (100f - table.PreferredTableWidth.vpg()) / 100f / 2f;
					}
					else if (table.LayoutWidth != 0f)
					{
						Section section = grid.bzv();
						// Unlike the Column case, a table in a cell centers within rect.Width even
						// when a section is found.
						if (table.IsInCell || section == null)
						{
							rect.X = left + (rect.Width - table.LayoutWidth) / 2f;
						}
						else
						{
							rect.X = left + (section.PageSetup.ClientWidth - table.LayoutWidth) / 2f;
						}
					}
					break;
				}
				case HorizontalPosition.Right:
					if (table.PreferredTableWidth.vph() == ImageKind.Percentage)
					{
						rect.X = rect.Right - rect.Width * table.PreferredTableWidth.vpg() / 100f;
					}
					else if (table.LayoutWidth != 0f)
					{
						rect.X = rect.Right - table.LayoutWidth + table.TableFormat.Paddings.Right;
					}
					break;
				}
			}
			break;
		case HorizontalRelation.Page:
			// A Column-origin text box outside tables is placed from the lhj result plus
			// TextBoxFormat.HorizontalPosition, not the renderer offset.
			if (table.IsTextBox && !table.IsTextBoxInTable && table.TextBoxFormat.HorizontalOrigin == HorizontalOrigin.Column && table.TextBox.OwnerParagraph != null)
			{
				Paragraph ownerParagraph = table.TextBox.OwnerParagraph;
				float paragraphX = oxl().eij().lhj(ownerParagraph, ((IHasIdentity)ownerParagraph).Identity() as ParagraphLayoutInfo, rect.Location, oxl(), table.TextBoxFormat);
				if (paragraphX != 0f)
				{
					rect.X = paragraphX + table.TextBoxFormat.HorizontalPosition;
				}
				else if (table.Owner is TableCell)
				{
					rect.X += position.HorizPositionEx;
				}
				else
				{
					rect.X = position.HorizPositionEx;
				}
			}
			else
			{
				switch (position.HorizPositionAbs)
				{
				case HorizontalPosition.Center:
				{
					// Page centering starts from 0, the page edge, unless the table is in a cell.
					float left = table.Owner is TableCell ? rect.X : 0f;
					if (table.PreferredTableWidth.vph() == ImageKind.Percentage)
					{
						if (table.Owner is TableCell)
						{
							rect.X = left + rect.Width * (100f - table.PreferredTableWidth.vpg()) / 100f / 2f;
						}
						else
						{
							SizeF pageSize = table.bzv().PageSetup.PageSize;
							// The percentage width is centered across the full page width; e.g.
							// page 612, rect.Width 468 at 50% gives (612 - 234) / 2 = 189.
							rect.X = (pageSize.Width - rect.Width * table.PreferredTableWidth.vpg() / 100f) / 2f;
						}
					}
					else if (table.LayoutWidth != 0f)
					{
						Section section = grid.bzv();
						if (section == null)
						{
							rect.X = left + (rect.Width - table.LayoutWidth) / 2f;
						}
						else
						{
							SizeF sectionPageSize = section.PageSetup.PageSize;
							rect.X = left + (sectionPageSize.Width - table.LayoutWidth) / 2f;
						}
					}
					break;
				}
				case HorizontalPosition.Right:
				{
					Section section = grid.bzv();
					float right;
					// The right edge is rect.Right in a cell, the page width when a section is
					// found, and rect.Right otherwise.
					if (table.Owner is TableCell)
					{
						right = rect.Right;
					}
					else if (section != null)
					{
						SizeF sectionPageSize = section.PageSetup.PageSize;
						right = sectionPageSize.Width;
					}
					else
					{
						right = rect.Right;
					}
					if (table.PreferredTableWidth.vph() == ImageKind.Percentage)
					{
						rect.X = right - rect.Width * table.PreferredTableWidth.vpg() / 100f;
					}
					else if (table.LayoutWidth != 0f)
					{
						if (table.Owner is TableCell)
						{
							// In a cell the left padding, not the right, is added back.
							rect.X = right - table.LayoutWidth + table.TableFormat.Paddings.Left;
						}
						else
						{
							rect.X = right - table.LayoutWidth;
						}
					}
					break;
				}
				default:
					// Unaligned and left-aligned cases take the offset from the page's left edge.
					if (table.Owner is TableCell)
					{
						// The owning table's left padding is subtracted from the shifted X.
						rect.X += position.HorizPositionEx - (table.Owner as TableCell).OwnerRow.OwnerTable.TableFormat.Paddings.Left;
					}
					else if (table.IsFrame)
					{
						// A frame adds its indent without subtracting padding.
						rect.X = position.HorizPositionEx + table.IndentFromLeft;
					}
					else if (table.IsTextBox)
					{
						rect.X = position.HorizPositionEx;
					}
					else
					{
						rect.X = table.IndentFromLeft + position.HorizPositionEx - table.TableFormat.Paddings.Left;
					}
					break;
				}
			}
			break;
		}

		// When the top moved up, Height grows by the difference so the bottom stays; the Paragraph
		// branch skipped here already adjusted Height itself. E.g. 100 moved to 80 adds 20.
		if (originalY > rect.Y && (rhq || table.IsTextBox || position.VertRelationTo != VerticalRelation.Paragraph))
		{
			rect.Height = rect.Height + (originalY - rect.Y);
		}
		// Only wrapping text boxes or tables with WrapTextAround are clamped; the overshoot comes
		// off Height, e.g. Y -15 and Height 300 become 0 and 285.
		if (rect.Y < 0f)
		{
			bool clampToTop;
			if (table.IsTextBox)
			{
				TextWrappingStyle wrappingStyle = table.TextBoxFormat.TextWrappingStyle;
				clampToTop = wrappingStyle != TextWrappingStyle.Behind && wrappingStyle != TextWrappingStyle.InFrontOfText && wrappingStyle != TextWrappingStyle.Inline;
			}
			else
			{
				clampToTop = table.TableFormat.WrapTextAround;
			}
			if (clampToTop)
			{
				rect.Height += rect.Y;
				rect.Y = 0f;
			}
		}
		// This test reads grid rather than table; page-relative aligned positions with zero offset
		// take their full height from gno().
		if (!grid.IsTextBox && position.VertPositionAbs != VerticalPosition.None && position.VertPositionEx == 0f && position.VertRelationTo == VerticalRelation.Page && !(grid.OwnerTextBody is TableCell))
		{
			RectangleF contextBounds = (oxc as LayoutContext2).gno();
			rect.Height = contextBounds.Height;
		}
	}
}
